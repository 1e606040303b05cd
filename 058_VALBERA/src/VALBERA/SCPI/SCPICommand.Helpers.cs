using System;
using System.IO;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;

namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// The first parameter of ACMAC2:CALibrate:DATA? that asks for the factory calibration
        /// data rather than the local one: the factory records' data type code, 'F' (0x46).
        /// </summary>
        private const string factorCalibrationCode = "F";

        /// <summary>
        /// The files of dir matching pattern; null when dir does not exist.
        /// </summary>
        private static FileInfo[] SearchFiles(string pattern, string dir)
        {
            return Directory.Exists(dir) ? new DirectoryInfo(dir).GetFiles(pattern) : null;
        }

        /// <summary>
        /// The function of that name, as CALibrator:OUTPut:FUNCtion? writes it; throws for an
        /// unknown name.
        /// </summary>
        private static FunctionType GetFunctionType(string name)
        {
            return (FunctionType)Enum.Parse(typeof(FunctionType), name);
        }

        /// <summary>
        /// The loaded channel's function under the remote name that the calibrator commands
        /// compare with and answer (FunctionTypes.RemoteName): the channel that a name loads
        /// carries the code of the function the name means. Where several names mean it, this is
        /// the first; a handler that tests for another (ElectricESVT, ElectricESFM) compares the
        /// channel's code with FunctionTypes.Meaning of that name.
        /// </summary>
        private static FunctionType RemoteFunction(BaseChannel channel)
        {
            return FunctionTypes.RemoteName(channel.FunctionType);
        }

        /// <summary>
        /// The RTD of that name (case ignored), null when none has it.
        /// </summary>
        private static RTD GetRTDSensorBySensorName(string name)
        {
            return RTD.GetRTDByName(name);
        }

        /// <summary>
        /// The thermocouple of that name (case ignored), null when none has it.
        /// </summary>
        private static TC GetTCSensorBySensorName(string name)
        {
            return TC.GetTCByName(name);
        }
    }
}

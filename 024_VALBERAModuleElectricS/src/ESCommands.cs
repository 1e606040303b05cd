using System.Collections.Generic;

using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.Protocols.Cppi;

using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Module.ElectricS
{
    /// <summary>
    /// The CPPI V2 commands of the electrical source module. The codes follow the measure
    /// module's command set (30 auto upload, 42 live data, calibration 0x47..0x52); the source
    /// item, the slope and the clock take the codes beside them.
    /// </summary>
    public class ESCommands : CppiCommands_V2
    {
        public ESCommands(iSerialCommClient serialCommClient, byte address)
            : base(serialCommClient, 32, address)
        {
        }

        private bool Execute(ushort code, byte[] block)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, code, block)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        public bool SetAutoUpload(bool enable, bool diagnosis, int millSeconds)
        {
            List<byte> lst = new List<byte>();
            lst.Add((byte)(enable ? 0x01 : 0x00));
            lst.Add((byte)(diagnosis ? 0x01 : 0x00));
            lst.AddRange(IBitConverter.GetBytes(millSeconds, false));
            return Execute(30, lst.ToArray());
        }

        /// <summary>
        /// Sets the source item and its output: flags bit 0 marks a raw value, bit 7 a falling
        /// edge; amplitude, frequency and duty cycle apply to the frequency and pulse items.
        /// </summary>
        public bool SetSourceItem(byte item, byte flags, float value, float amplitude, float frequency, float dutyCycle)
        {
            List<byte> lst = new List<byte>();
            lst.Add(item);
            lst.Add(flags);
            lst.AddRange(IBitConverter.GetBytes(value, false));
            lst.AddRange(IBitConverter.GetBytes(amplitude, false));
            lst.AddRange(IBitConverter.GetBytes(frequency, false));
            lst.AddRange(IBitConverter.GetBytes(dutyCycle, false));
            return Execute(40, lst.ToArray());
        }

        /// <summary>
        /// Starts a slope between Lower and Upper (in the unit UnitID) with its dwell, rise and
        /// fall times in seconds, CycleTime times.
        /// </summary>
        public bool StartSlope(SlopeConfig config)
        {
            List<byte> lst = new List<byte>();
            lst.AddRange(IBitConverter.GetBytes(config.CycleTime, false));
            lst.AddRange(IBitConverter.GetBytes((float)config.Lower, false));
            lst.AddRange(IBitConverter.GetBytes((float)config.Upper, false));
            lst.AddRange(IBitConverter.GetBytes(config.UnitID, false));
            lst.AddRange(IBitConverter.GetBytes(config.LowerDwellTime, false));
            lst.AddRange(IBitConverter.GetBytes(config.UpperDwellTime, false));
            lst.AddRange(IBitConverter.GetBytes(config.RiseTime, false));
            lst.AddRange(IBitConverter.GetBytes(config.FallTime, false));
            return Execute(41, lst.ToArray());
        }

        public bool GetLiveData(bool diagnosis, out LiveData liveData)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 42,
                new byte[] { (byte)(diagnosis ? 0x01 : 0x00) })) as iCppiV2Telegram;
            if (iCppiV2Telegram.IsStatusOk(resp))
                return LiveData.Parse(resp.Block, out liveData);
            liveData = default(LiveData);
            return false;
        }

        /// <summary>
        /// 1 pauses the slope, 2 continues it, 3 stops it.
        /// </summary>
        public bool SetSlopeState(byte state)
        {
            return Execute(43, new byte[] { state });
        }

        public bool ClockEnable(bool enable)
        {
            return Execute(44, new byte[] { (byte)(enable ? 0x01 : 0x00) });
        }

        /// <summary>
        /// Sets the output DAC to a raw code (service use).
        /// </summary>
        public bool SetDACode(ushort code)
        {
            return Execute(45, IBitConverter.GetBytes(code, false));
        }

        public bool SetCalibrationData(CalibrationRole role, CalibrationData data)
        {
            data.DataType = (role == CalibrationRole.Normal ? (byte)0x55 : (byte)0x46);
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x48 : 0x47);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, CalibrationData.ConvertToTelegram(data)),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        public bool GetCalibrationData(CalibrationRole role, byte itemID, out CalibrationData data)
        {
            data = null;
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x52 : 0x51);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            if (!iCppiV2Telegram.IsStatusOk(resp))
                return false;
            data = CalibrationData.ConvertToData(resp.Block);
            return true;
        }

        public bool RestoreCalibrationData(CalibrationRole role, byte itemID)
        {
            ushort parameter = (ushort)(role == CalibrationRole.Normal ? 0x4F : 0x4E);
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, parameter, new byte[] { itemID }),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        /// <summary>
        /// An output's linear correction (points and the readings against them), in the layout
        /// and with the codes the external modules' linear correction uses (0x49 write, 0x53 read).
        /// </summary>
        public bool SetLinearCorrectData(CalibrationData data)
        {
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 0x0049, CalibrationData.ConvertToLinearCorrectTelegram(data)),
                new iCppiV2Policy(1000)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(resp);
        }

        public bool GetLinearCorrectData(byte itemID, out CalibrationData data)
        {
            data = null;
            iCppiV2Telegram resp = Dispatcher.Execute(new iCppiV2Telegram(this.Address, 0x0053, new byte[] { itemID }),
                new iCppiV2Policy(2000)) as iCppiV2Telegram;
            if (!iCppiV2Telegram.IsStatusOk(resp))
                return false;
            data = CalibrationData.ConvertToLinearCorrectData(resp.Block);
            return true;
        }

        /// <summary>
        /// Restores the item's factory data; for a role other than Normal the Normal data too.
        /// </summary>
        public bool ClearCalibrationData(CalibrationRole role, byte itemID)
        {
            if (!RestoreCalibrationData(role, itemID))
                return false;
            return role == CalibrationRole.Normal || RestoreCalibrationData(CalibrationRole.Normal, itemID);
        }
    }
}

/*
 * Holds one analog transmitter simulator setup and saves it to a profile file in the profiles
 * config folder. The setup covers the transmitter type, the input and output channel configs, the
 * range ends for each side, their units and the transfer function type. SaveConfig writes the
 * type-specific channel settings into a section chosen by the transmitter type. It then writes the
 * shared range, unit and transfer values into that same section, and finally records the type
 * itself under pressureSection. GetConfig reverses this for a requested type, rebuilding each
 * sensor by name from the built-in RTD or thermocouple tables, then the custom sensor library,
 * then a fixed default. Both static methods share one lazily created profile object and report
 * failure as false rather than throwing, while Type reads back the last saved type so a caller can
 * pick which section to load.
 */
using System;
using System.Collections.Generic;
using VALBERA.App.Base;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Base;
using VALBERA.Resources;
using VALBERA.Module;
using VALBERA.Core;
using SelreFen.Formulae;
using VALBERA.UI.Components;
using SelreFen.IO.Profile;
using SelreFen.SensorLib;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Module.BaseChannels;
using SelreFen.OS;

namespace VALBERA.App.AnologTransmitter
{
    /// <summary>
    /// config for transmitter simulator
    /// </summary>
    class AnologTransmitterConfig
    {
        private Module.Common.XferFunType _xferType;
        private ConfigForm.TransType _transType;
        private Module.ChannelConfigs.ChannelConfig _inConfig;
        private Module.ChannelConfigs.ChannelConfig _outConfig;
        /// <summary>
        /// Range ends of the input and output sides; each profile section stores its own pair for
        /// each side.
        /// </summary>
        private double _inLrv;
        private double _inUrv;
        private double _outLrv;
        private double _outUrv;
        private Unit _inputUnit;
        private Unit _outputUnit;

        /// <summary>
        /// Created on first use of Profile and then shared by every static member; nothing in this
        /// class resets it, so all reads and writes go through the same profile object.
        /// </summary>
        static iProfile _profile = null;
        /// <summary>
        /// Profile section names, one per transmitter type; pressureSection also holds the last
        /// saved transmitter type under the key tansType, whatever type was saved.
        /// </summary>
        public static readonly string pressureSection = "pressureSection";
        public static readonly string RTDSection = "RTDSection";
        public static readonly string TCSection = "TCSection";
        public static readonly string OtherSection = "OtherSection";

        public VALBERA.Module.Common.XferFunType xferType
        {
            set
            {
                _xferType = value;
            }
            get
            {
                return _xferType;
            }
        }

        public ConfigForm.TransType tansType
        {
            set
            {
                _transType = value;
            }
            get
            {
                return _transType;
            }
        }

        public Module.ChannelConfigs.ChannelConfig InConfig
        {
            set
            {
                _inConfig = value;
            }
            get
            {
                return _inConfig;
            }
        }

        public Module.ChannelConfigs.ChannelConfig OutConfig
        {
            set
            {
                _outConfig = value;
            }
            get
            {
                return _outConfig;
            }
        }

        public double InLrv
        {
            set
            {
                _inLrv = value;
            }
            get
            {
                return _inLrv;
            }
        }

        public double InUrv
        {
            set
            {
                _inUrv = value;
            }
            get
            {
                return _inUrv;
            }
        }

        public double OutLrv
        {
            set
            {
                _outLrv = value;
            }
            get
            {
                return _outLrv;
            }
        }

        public double OutUrv
        {
            set
            {
                _outUrv = value;
            }
            get
            {
                return _outUrv;
            }
        }

        public Unit InputUnit
        {
            set
            {
                _inputUnit = value;
            }
            get
            {
                return _inputUnit;
            }
        }

        public Unit OutputUnit
        {
            set
            {
                _outputUnit = value;
            }
            get
            {
                return _outputUnit;
            }
        }

        public static ConfigForm.TransType Type
        {
            get
            {
                // Reads the type written last by SaveConfig; if the stored text does not parse as
                // an integer, the result falls back to pressureTransmitter. A parsed integer is
                // cast without a range check.
                int resutl = 0;
                if (TextConverter.TryParse(Profile.GetValue(pressureSection, "tansType"), out resutl))
                    return (ConfigForm.TransType)resutl;
                return ConfigForm.TransType.pressureTransmitter;
            }
        }

        public static iProfile Profile
        {
            get
            {
                if (null == _profile)
                {
                    // The file is AnologTransmitterConfig.config inside the folder given by
                    // FilePath.Profiles_Config, joined with a backslash.
                    _profile = new iProfile(string.Format("{0}\\AnologTransmitterConfig.config", FilePath.Profiles_Config));
                }

                return _profile;
            }
        }

        /// <summary>
        /// simulator
        /// </summary>
        /// <param name="transType"></param>
        /// <param name="inputConfig"></param>
        /// <param name="outputConnfig"></param>
        /// <param name="inputLrv"></param>
        /// <param name="inputUrv"></param>
        /// <param name="inputUnit"></param>
        /// <param name="outLrv"></param>
        /// <param name="outUrv"></param>
        /// <param name="outputUnit"></param>
        /// <param name="xferType"></param>
        public AnologTransmitterConfig(ConfigForm.TransType transType, Module.ChannelConfigs.ChannelConfig inputConfig, Module.ChannelConfigs.ChannelConfig outputConnfig,
            double inputLrv, double inputUrv, Unit inputUnit, double outLrv, double outUrv, Unit outputUnit, VALBERA.Module.Common.XferFunType xferType)
        {
            tansType = transType;
            InConfig = inputConfig;
            OutConfig = outputConnfig;
            InLrv = inputLrv;
            InUrv = inputUrv;
            InputUnit = inputUnit;
            OutLrv = outLrv;
            OutUrv = outUrv;
            OutputUnit = outputUnit;
            this.xferType = xferType;
        }

        /// <summary>
        /// Default setup: pressure type with no channel configs; the ranges stay 0, and the unit
        /// and transfer type fields keep their default values until GetConfig or a caller fills
        /// them.
        /// </summary>
        public AnologTransmitterConfig()
        {
            tansType = ConfigForm.TransType.pressureTransmitter;
            InConfig = null;
            OutConfig = null;
        }

        /// <summary>
        /// save transmitter config
        /// </summary>
        /// <param name="transConfig"></param>
        /// <returns></returns>
        public static bool SaveConfig(AnologTransmitterConfig transConfig)
        {
            // Any exception in the writes below ends the save with false; settings written before
            // the failing call are not undone here.
            try
            {
                string section = null;
                // Only the type-specific settings differ per case; each case also picks the
                // section that receives the shared values after the switch.
                switch (transConfig.tansType)
                {
                    case ConfigForm.TransType.pressureTransmitter:
                        // InConfig must be the config class matching tansType: the as-cast gives
                        // null for any other class, the member access then throws, and the catch
                        // turns that into false.
                        Profile.SetValue(pressureSection, "PDecimals", (transConfig.InConfig as VALBERA.Module.ChannelConfigs.PressureConfig).Digits);
                        section = pressureSection;
                        break;
                    case ConfigForm.TransType.RTDTransmitter:
                        Profile.SetValue(RTDSection, "Sensor", (transConfig.InConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Sensor.Name);
                        // The wire count is stored as the integer value of the enum, and GetConfig
                        // casts the parsed integer straight back.
                        Profile.SetValue(RTDSection, "Wires", (int)(transConfig.InConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Wire);
                        section = RTDSection;
                        break;
                    case ConfigForm.TransType.TCTransmitter:
                        Profile.SetValue(TCSection, "Sensor", (transConfig.InConfig as VALBERA.Module.ChannelConfigs.TCConfig).Sensor.Name);
                        // The cold-junction mode is stored as a bool: true for FixedValue_Celsius
                        // and false for any other mode, which GetConfig restores as
                        // ExternalSensor. The fixed value is stored in both cases.
                        Profile.SetValue(TCSection, "CJCType", (transConfig.InConfig as VALBERA.Module.ChannelConfigs.TCConfig).CjcType == VALBERA.Module.ChannelConfigs.CJCType.FixedValue_Celsius);
                        Profile.SetValue(TCSection, "CJCValue", (transConfig.InConfig as VALBERA.Module.ChannelConfigs.TCConfig).FixedCJCValue_Celsius);
                        section = TCSection;
                        break;
                    case ConfigForm.TransType.other:
                        // For the other type only the output side carries sensor settings; its
                        // InConfig is neither saved here nor restored by GetConfig.
                        if (null != transConfig.OutConfig)
                        {
                            // OutType tells GetConfig which config class to rebuild: TC for a
                            // thermocouple config, and RTD for anything else, which is then read
                            // as an RTDConfig.
                            if (transConfig.OutConfig is VALBERA.Module.ChannelConfigs.TCConfig)
                            {
                                Profile.SetValue(OtherSection, "OutType", "TC");

                                Profile.SetValue(OtherSection, "Sensor", (transConfig.OutConfig as VALBERA.Module.ChannelConfigs.TCConfig).Sensor.Name);
                                Profile.SetValue(OtherSection, "CJCType", (transConfig.OutConfig as VALBERA.Module.ChannelConfigs.TCConfig).CjcType == VALBERA.Module.ChannelConfigs.CJCType.FixedValue_Celsius);
                                Profile.SetValue(OtherSection, "CJCValue", (transConfig.OutConfig as VALBERA.Module.ChannelConfigs.TCConfig).FixedCJCValue_Celsius);
                            }
                            else
                            {
                                Profile.SetValue(OtherSection, "OutType", "RTD");

                                Profile.SetValue(OtherSection, "Sensor", (transConfig.OutConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Sensor.Name);
                                Profile.SetValue(OtherSection, "Wires", (int)(transConfig.OutConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Wire);
                            }
                        }
                        else
                        {
                            // An electric output: no sensor settings to reload.
                            Profile.SetValue(OtherSection, "OutType", string.Empty);
                        }
                        // The shared values below go to this section, so each transmitter type
                        // keeps its own ranges, units and transfer type.
                        section = OtherSection;
                        break;
                    default:
                        break;
                }
                Profile.SetValue(section, "InLrv", transConfig.InLrv);
                Profile.SetValue(section, "InUrv", transConfig.InUrv);
                // The unit objects are passed as they are; GetConfig reads them back through
                // Units.GetUnitByName.
                Profile.SetValue(section, "InputUnit", transConfig.InputUnit);
                Profile.SetValue(section, "OutLrv", transConfig.OutLrv);
                Profile.SetValue(section, "OutUrv", transConfig.OutUrv);
                Profile.SetValue(section, "OutputUnit", transConfig.OutputUnit);
                Profile.SetValue(section, "XferType", (int)transConfig.xferType);

                // Written last, so it is reached only after every earlier write succeeded, and
                // always to pressureSection, so Type reports this save's type.
                Profile.SetValue(pressureSection, "tansType", (int)transConfig.tansType);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// get transmitter config
        /// </summary>
        /// <param name="transType"></param>
        /// <param name="tansConfig"></param>
        /// <returns></returns>
        public static bool GetConfig(ConfigForm.TransType transType, out AnologTransmitterConfig tansConfig)
        {
            // Any parse or lookup failure below ends the load with tansConfig set to null and a
            // false result; int.Parse, double.Parse and bool.Parse throw on any stored text they
            // cannot read.
            try
            {
                // Starts from the default setup, so a case that does not set InConfig or OutConfig
                // leaves it null.
                AnologTransmitterConfig analogTransmitterConfig = new AnologTransmitterConfig();
                string section = null;
                switch (transType)
                {
                    case ConfigForm.TransType.pressureTransmitter:
                        // The digits count is the PDecimals value that SaveConfig wrote from
                        // PressureConfig.Digits.
                        analogTransmitterConfig.InConfig = new Module.ChannelConfigs.PressureConfig();
                        (analogTransmitterConfig.InConfig as VALBERA.Module.ChannelConfigs.PressureConfig).Digits = int.Parse(Profile.GetValue(pressureSection, "PDecimals"));
                        section = pressureSection;
                        break;
                    case ConfigForm.TransType.RTDTransmitter:
                        analogTransmitterConfig.InConfig = new Module.ChannelConfigs.RTDConfig();
                        SelreFen.Formulae.Temperature.TemperatureSensor rtdSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                        // Sensor lookup order: the built-in RTD table by stored name, then the
                        // custom sensor library through FindCustemSensor, then Pt100_385. For
                        // example, a stored name that no built-in sensor has but a library entry
                        // matches yields that library sensor.
                        rtdSensor = SelreFen.Formulae.Temperature.RTDS.RTD.GetRTDByName(Profile.GetValue(RTDSection, "Sensor"),false);
                        if (null == rtdSensor)
                        {
                            if (!FindCustemSensor(ref rtdSensor, Profile.GetValue(RTDSection, "Sensor")))
                                rtdSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                        }
                        (analogTransmitterConfig.InConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Sensor = rtdSensor;
                        (analogTransmitterConfig.InConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Wire = (Module.Common.Wires)int.Parse(Profile.GetValue(RTDSection, "Wires"));
                        section = RTDSection;
                        break;
                    case ConfigForm.TransType.TCTransmitter:
                        analogTransmitterConfig.InConfig = new Module.ChannelConfigs.TCConfig();
                        SelreFen.Formulae.Temperature.TemperatureSensor tcSensor = SelreFen.Formulae.Temperature.TCS.TC.S;
                        // Same lookup order for thermocouples, ending in TC.S when neither the
                        // built-in table nor the library knows the stored name.
                        tcSensor = SelreFen.Formulae.Temperature.TCS.TC.GetTCByName(Profile.GetValue(TCSection, "Sensor"));
                        if (null == tcSensor)
                        {
                            if (!FindCustemSensor(ref tcSensor, Profile.GetValue(TCSection, "Sensor")))
                                tcSensor = SelreFen.Formulae.Temperature.TCS.TC.S;
                        }
                        (analogTransmitterConfig.InConfig as VALBERA.Module.ChannelConfigs.TCConfig).Sensor = tcSensor;
                        (analogTransmitterConfig.InConfig as VALBERA.Module.ChannelConfigs.TCConfig).CjcType = bool.Parse(Profile.GetValue(TCSection, "CJCType")) ? VALBERA.Module.ChannelConfigs.CJCType.FixedValue_Celsius : VALBERA.Module.ChannelConfigs.CJCType.ExternalSensor;
                        (analogTransmitterConfig.InConfig as VALBERA.Module.ChannelConfigs.TCConfig).FixedCJCValue_Celsius = double.Parse(Profile.GetValue(TCSection, "CJCValue"));
                        section = TCSection;
                        break;
                    case ConfigForm.TransType.other:
                        // An empty or null OutType means the output had no sensor config when
                        // saved, so OutConfig stays null.
                        string typeString = Profile.GetValue(OtherSection, "OutType");
                        if (!string.IsNullOrEmpty(typeString))
                        {
                            // Only the exact text TC selects a thermocouple; any other non-empty
                            // text rebuilds an RTD output, matching SaveConfig writing RTD for
                            // every non-thermocouple output config.
                            if (typeString.Equals("TC"))
                            {
                                analogTransmitterConfig.OutConfig = new Module.ChannelConfigs.TCConfig();
                                SelreFen.Formulae.Temperature.TemperatureSensor tSensor = SelreFen.Formulae.Temperature.TCS.TC.S;
                                tSensor = SelreFen.Formulae.Temperature.TCS.TC.GetTCByName(Profile.GetValue(OtherSection, "Sensor"));
                                if (null == tSensor)
                                {
                                    if (!FindCustemSensor(ref tSensor, Profile.GetValue(OtherSection, "Sensor")))
                                    {
                                        tSensor = SelreFen.Formulae.Temperature.TCS.TC.S;
                                    }
                                }
                                (analogTransmitterConfig.OutConfig as VALBERA.Module.ChannelConfigs.TCConfig).Sensor = tSensor;
                                (analogTransmitterConfig.OutConfig as VALBERA.Module.ChannelConfigs.TCConfig).CjcType = bool.Parse(Profile.GetValue(OtherSection, "CJCType")) ? VALBERA.Module.ChannelConfigs.CJCType.FixedValue_Celsius : VALBERA.Module.ChannelConfigs.CJCType.ExternalSensor;
                                (analogTransmitterConfig.OutConfig as VALBERA.Module.ChannelConfigs.TCConfig).FixedCJCValue_Celsius = double.Parse(Profile.GetValue(OtherSection, "CJCValue"));
                            }
                            else
                            {
                                analogTransmitterConfig.OutConfig = new Module.ChannelConfigs.RTDConfig();
                                SelreFen.Formulae.Temperature.TemperatureSensor rtSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                                rtSensor = SelreFen.Formulae.Temperature.RTDS.RTD.GetRTDByName(Profile.GetValue(OtherSection, "Sensor"),false);
                                if (null == rtSensor)
                                {
                                    if (!FindCustemSensor(ref rtSensor, Profile.GetValue(OtherSection, "Sensor")))
                                        rtSensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                                }
                                (analogTransmitterConfig.OutConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Sensor = rtSensor;
                                (analogTransmitterConfig.OutConfig as VALBERA.Module.ChannelConfigs.RTDConfig).Wire = (Module.Common.Wires)int.Parse(Profile.GetValue(OtherSection, "Wires"));
                            }
                        }
                        section = OtherSection;
                        break;
                    default:
                        break;
                }

                // The shared values are read from the section of the requested type, so loading
                // one type never sees the ranges saved for another.
                analogTransmitterConfig.InLrv = double.Parse(Profile.GetValue(section, "InLrv"));
                analogTransmitterConfig.InUrv = double.Parse(Profile.GetValue(section, "InUrv"));
                analogTransmitterConfig.OutLrv = double.Parse(Profile.GetValue(section, "OutLrv"));
                analogTransmitterConfig.OutUrv = double.Parse(Profile.GetValue(section, "OutUrv"));
                analogTransmitterConfig.InputUnit = Units.GetUnitByName(Profile.GetValue(section, "InputUnit"));
                analogTransmitterConfig.OutputUnit = Units.GetUnitByName(Profile.GetValue(section, "OutputUnit"));
                // The transfer type is cast from the stored integer, mirroring the int cast in
                // SaveConfig.
                analogTransmitterConfig.xferType = (Module.Common.XferFunType)int.Parse(Profile.GetValue(section, "XferType"));

                // The type is the one just loaded; the last saved type is what Type gives.
                analogTransmitterConfig.tansType = transType;
                tansConfig = analogTransmitterConfig;
            }
            catch (Exception)
            {
                // The out parameter must be assigned on every path, so the failure path sets it to
                // null.
                tansConfig = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Find custem sensor
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="sensorName"></param>
        /// <returns></returns>
        static bool FindCustemSensor(ref SelreFen.Formulae.Temperature.TemperatureSensor sensor, string sensorName)
        {
            // get uut sensor name info
            SearchCondition condition = new SearchCondition();
            // Searches TableUUTSensor with SearchAll off, the read-only filter enabled and set to
            // false, and the name as the search text.
            condition.SearchAll = false;
            condition.IsReadOnlyEnable = true;
            condition.IsReadOnly = false;
            condition.SensorString = sensorName;
            List<TemperatureSensorInfo> sInfosUUT = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensorInfo(condition);
            // get detail sensor by id
            TemperatureSensorInfo sensorInfo = null;
            // Only an entry whose name equals sensorName ignoring case is accepted, and the first
            // such entry wins; for pt100, an entry named PT100 matches and one named PT100-A does
            // not.
            foreach (var item in sInfosUUT)
            {
                if (item.Name.Equals(sensorName, StringComparison.OrdinalIgnoreCase))
                {
                    // Full details are fetched by the matching entry's Id before conversion to a
                    // temperature sensor.
                    sensorInfo = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(item.Id);
                    break;
                }
            }

            // On a match the caller's sensor is replaced with the converted one; otherwise it is
            // left as passed in, and false tells the caller to apply its own default.
            if (null != sensorInfo)
            {
                sensor = VALBERA.Core.Module.SensorInfosMgr.GetSensor(sensorInfo);
                return true;
            }
            return false;
        }
    }
}

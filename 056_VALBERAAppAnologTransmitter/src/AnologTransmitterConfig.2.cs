/*
 * Holds one analog transmitter setup (kind, input and output channel configs, input and output
 * ranges, units and transfer function) and stores it in a single profile file. SaveConfig writes
 * the settings specific to the kind into that kind's section, then writes the shared ranges, units
 * and transfer function into the same section and records the kind under the pressure section.
 * GetConfig reads one kind's section back and rebuilds its channel config, falling back to default
 * sensors when a stored name is not found. All static members share the lazily created Profile.
 * Scale settings live apart in a SCALE section.
 */
using System;
using System.Collections.Generic;
using SelreFen.IO.Profile;
using SelreFen.Conversion;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Application.Core;
using SelreFen.Formulae;
using VALBERA.Module.Common;
using System.Windows.Forms;
using VALBERA.Module.Functions;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.Core;
using SelreFen.SensorLib;
using VALBERA.Core.Module;
using DataAccess = SelreFen.SensorLib.DataAccess;

namespace VALBERA.App.AnologTransmitter
{
    /// <summary>
    /// One instance describes one transmitter kind; the instance members only carry values, and the
    /// static methods convert between an instance and the profile file.
    /// </summary>
    class AnologTransmitterConfig
    {
        //xferFuncType
        private XferFunType _xferType;
        //the tansmitter output type
        private ConfigForm.TransType _tansType;

        //the input signal type configuration
        private ChannelConfig _inConfig;
        //the output signal type configuration
        private ChannelConfig _outConfig;

        //input low range
        private double _inLrv;
        //input up range
        private double _inUrv;
        //output low range
        private double _outLrv;
        //output up range
        private double _outUrv;

        //the unit of icput
        private Unit _inputUnit;
        //the unit of output 
        private Unit _outputUnit;

        public XferFunType xferType
        {
            get { return _xferType; }
            set { _xferType = value; }
        }

        public ConfigForm.TransType tansType
        {
            get { return _tansType; }
            set { _tansType = value; }
        }
        public ChannelConfig InConfig
        {
            get { return _inConfig; }
            set { _inConfig = value; }
        }

        public ChannelConfig OutConfig
        {
            get { return _outConfig; }
            set { _outConfig = value; }
        }

        public double InLrv
        {
            get { return _inLrv; }
            set { _inLrv = value; }
        }

        public double InUrv
        {
            get { return _inUrv; }
            set { _inUrv = value; }
        }

        public double OutLrv
        {
            get { return _outLrv; }
            set { _outLrv = value; }
        }

        public double OutUrv
        {
            get { return _outUrv; }
            set { _outUrv = value; }
        }

        public Unit InputUnit
        {
            get { return _inputUnit; }
            set { _inputUnit = value; }
        }

        public Unit OutputUnit
        {
            get { return _outputUnit; }
            set { _outputUnit = value; }
        }

        /// <summary>
        /// Returns the kind most recently saved, since SaveConfig always writes it under
        /// pressureSection. If TryParse reports failure, pressureTransmitter is returned. Any
        /// stored integer is cast without a range check, so a value with no matching member still
        /// comes back as a TransType.
        /// </summary>
        public static ConfigForm.TransType Type
        {
            get
            {
                int type = 0;
                if (TextConverter.TryParse(Profile.GetValue(pressureSection, "tansType"), out type))
                    return (ConfigForm.TransType)type;
                else
                    return ConfigForm.TransType.pressureTransmitter;
            }
        }

        private static iProfile _profile = null;
        /// <summary>
        /// Created on first access from the config file under FilePath.Profiles_Config, then
        /// reused, so every read and write in this class goes through the same instance.
        /// </summary>
        public static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\AnologTransmitterConfig.config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        //Default catgory name
        public static readonly string pressureSection = "pressureSection";
        public static readonly string RTDSection = "RTDSection";
        public static readonly string TCSection = "TCSection";

        /// <summary>
        /// Unlike the other three sections, this one can hold sensor settings for the output
        /// channel rather than the input.
        /// </summary>
        public static readonly string OtherSection = "OtherSection";

        //profile construct
        public AnologTransmitterConfig(ConfigForm.TransType transType, ChannelConfig inputConfig, ChannelConfig outputConnfig
            , double inputLrv, double inputUrv, Unit inputUnit, double outLrv, double outUrv, Unit outputUnit, XferFunType xferType)
        {
            // Values are stored as given; nothing here checks that a lower range value is below
            // its upper one or that the channel configs match the kind.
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
        /// GetConfig starts from this and then fills in every other member; until then the ranges
        /// stay 0 and the units and xferType keep their default values.
        /// </summary>
        public AnologTransmitterConfig()
        {
            //Default transmitter is Pressure Transmitter
            tansType = ConfigForm.TransType.pressureTransmitter;

            InConfig = null;
            OutConfig = null;
        }

        //Save scale configuration
        public static void SaveScaleConfig(ScaleConfig config)
        {
            // Kept in its own category, so it is independent of which transmitter kind is saved.
            string category = "SCALE";
            Profile.SetValue(category, "Enable", config.ScaleEnable);
            // Stored as the enum's integer value; getScaleConfig casts it back with int.Parse.
            Profile.SetValue(category, "XferFuc", (int)(config.XferFuncType));
            Profile.SetValue(category, "OutLrv", config.OutputLrv);
            Profile.SetValue(category, "OutUrV", config.OutputUrv);
            Profile.SetValue(category, "UnitID", config.OutputUnitID);
            Profile.SetValue(category, "Digits", config.OutputDigits);
        }

        //Get scale configuration
        public static ScaleConfig getScaleConfig(TRange inRange)
        {
            // Each key has a default, so a profile with nothing saved gives: disabled, transfer
            // type 0, output 0 to 100, unit id 0, 7 digits. Text that does fail to parse throws,
            // because there is no try block here.
            string category = "SCALE";
            bool sEnable = bool.Parse(Profile.GetValue(category, "Enable", "False"));
            XferFunType xferType = (XferFunType)(int.Parse(Profile.GetValue(category, "XferFuc", "0")));
            double outputLrv = double.Parse(Profile.GetValue(category, "OutLrv", "0"));
            double outputUrv = double.Parse(Profile.GetValue(category, "OutUrv", "100"));
            int outputUnitId = int.Parse(Profile.GetValue(category, "UnitID", "0"));
            int outputDigits = int.Parse(Profile.GetValue(category, "Digits", "7"));

            // Only the output range is stored; the input range comes from the caller and is passed
            // into ScaleConfig unchanged.
            TRange outRange = new TRange(outputDigits, outputLrv, outputUrv, Units.GetUnitById(outputUnitId), string.Empty);
            ScaleConfig config = new ScaleConfig(sEnable, xferType, inRange, outRange);
            return config;
        }

        //Save all configuration
        public static bool SaveConfig(AnologTransmitterConfig transConfig)
        {
            // Any exception makes the method return false. One example: InConfig or OutConfig is
            // not the class that matches tansType, so the `as` cast gives null and reading a
            // member from it throws.
            try
            {
                string category = null;
                switch (transConfig.tansType)
                {
                    case ConfigForm.TransType.pressureTransmitter:
                        // A pressure input has no sensor, so only its digit count is stored.
                        Profile.SetValue(pressureSection, "PDecimals", (transConfig.InConfig as PressureConfig).Digits);

                        category = pressureSection;
                        break;
                    case ConfigForm.TransType.RTDTransmitter:
                        // Sensors are stored by name only; GetConfig finds them again by name,
                        // first among the built-in RTDs and then in the sensor library.
                        Profile.SetValue(RTDSection, "Sensor", (transConfig.InConfig as RTDConfig).Sensor.Name);
                        Profile.SetValue(RTDSection, "Wires", (int)(transConfig.InConfig as RTDConfig).Wire);

                        category = RTDSection;
                        break;
                    case ConfigForm.TransType.TCTransmitter:
                        Profile.SetValue(TCSection, "Sensor", (transConfig.InConfig as TCConfig).Sensor.Name);
                        // Stored as an integer, which getCJCType maps back from the codes 0 to 3.
                        Profile.SetValue(TCSection, "CJCType", (int)(transConfig.InConfig as TCConfig).CjcType);
                        Profile.SetValue(TCSection, "CJCValue", (transConfig.InConfig as TCConfig).FixedCJCValue_Celsius);
                        Profile.SetValue(TCSection, "ExtSensor", (transConfig.InConfig as TCConfig).ExtCJCSensor.Name);
                        Profile.SetValue(TCSection, "CJCWire", (int)(transConfig.InConfig as TCConfig).CjcWire);

                        category = TCSection;
                        break;
                    case ConfigForm.TransType.other:
                        // Only a TC or RTD output has sensor settings; the ranges and units go
                        // to OtherSection in every case.
                        if (transConfig.OutConfig != null)
                        {
                            // An output config that is not a TCConfig is handled as an RTDConfig
                            // in the branch below.
                            if (transConfig.OutConfig is TCConfig)
                            {
                                Profile.SetValue(OtherSection, "OutType", "TC");
                                Profile.SetValue(OtherSection, "Sensor", (transConfig.OutConfig as TCConfig).Sensor.Name);
                                Profile.SetValue(OtherSection, "CJCType", (int)(transConfig.OutConfig as TCConfig).CjcType);
                                Profile.SetValue(OtherSection, "CJCValue", (transConfig.OutConfig as TCConfig).FixedCJCValue_Celsius);
                                Profile.SetValue(OtherSection, "ExtSensor", (transConfig.OutConfig as TCConfig).ExtCJCSensor.Name);
                                Profile.SetValue(OtherSection, "CJCWire", (int)(transConfig.OutConfig as TCConfig).CjcWire);
                            }
                            else
                            {
                                Profile.SetValue(OtherSection, "OutType", "RTD");
                                Profile.SetValue(OtherSection, "Sensor", (transConfig.OutConfig as RTDConfig).Sensor.Name);
                                Profile.SetValue(OtherSection, "Wires", (int)(transConfig.OutConfig as RTDConfig).Wire);
                            }
                        }
                        else
                        {
                            // An electric output: no sensor settings to reload.
                            Profile.SetValue(OtherSection, "OutType", string.Empty);
                        }
                        category = OtherSection;
                        break;
                }

                // These keys go into the kind's own section, so each kind keeps separate ranges,
                // units and transfer function. For example, saving a TC setup leaves the pressure
                // ranges untouched.
                Profile.SetValue(category, "InLrv", transConfig.InLrv);
                Profile.SetValue(category, "InUrv", transConfig.InUrv);
                // GetConfig reads this back with Units.GetUnitByName, so the text stored for a
                // unit has to be accepted by that lookup.
                Profile.SetValue(category, "InputUnit", transConfig.InputUnit);
                Profile.SetValue(category, "OutLrv", transConfig.OutLrv);
                Profile.SetValue(category, "OutUrv", transConfig.OutUrv);
                Profile.SetValue(category, "OutputUnit", transConfig.OutputUnit);
                Profile.SetValue(category, "XferType", (int)transConfig.xferType);

                // The kind is always stored under the pressure section, whatever section the
                // ranges went to. The Type property reads it from there.
                Profile.SetValue(pressureSection, "tansType", (int)transConfig.tansType);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        //Get last configuration
        public static bool GetConfig(ConfigForm.TransType transType, out AnologTransmitterConfig tansConfig)
        {
            // A parse failure or any other exception in any step makes this return false, with
            // tansConfig set to null, so callers get either a complete config or none.
            try
            {
                AnologTransmitterConfig config = new AnologTransmitterConfig();
                string category = null;
                // Only the section for the requested kind is read, and the result is of that
                // kind.
                switch (transType)
                {
                    case ConfigForm.TransType.pressureTransmitter:
                        config.InConfig = new PressureConfig();
                        (config.InConfig as PressureConfig).Digits = int.Parse(Profile.GetValue(pressureSection, "PDecimals"));

                        category = pressureSection;
                        break;

                    case ConfigForm.TransType.RTDTransmitter:
                        config.InConfig = new RTDConfig();
                        TemperatureSensor rtdSensor = RTD.Pt100_385;
                        // When no built-in RTD has the stored name, the custom sensor library is
                        // searched. Pt100_385 is used only when that search also fails.
                        rtdSensor = RTD.GetRTDByName(Profile.GetValue(RTDSection, "Sensor"), false);
                        if (rtdSensor == null)
                        {
                            if (!FindCustemSensor(ref rtdSensor, Profile.GetValue(RTDSection, "Sensor")))
                            {
                                rtdSensor = RTD.Pt100_385;
                            }
                            
                        }
                        (config.InConfig as RTDConfig).Sensor = rtdSensor;
                        (config.InConfig as RTDConfig).Wire = (Wires)int.Parse(Profile.GetValue(RTDSection, "Wires"));

                        category = RTDSection;
                        break;

                    // For TC, the CJC type goes through getCJCType, a missing ExtSensor key
                    // defaults to the Pt100_385 name and a missing CJCWire defaults to 2 wires.
                    case ConfigForm.TransType.TCTransmitter:
                        config.InConfig = new TCConfig();
                        TemperatureSensor tcSensor = TC.S;
                        // Built-in thermocouple names are tried first, then the library. Type S
                        // is the fallback when neither knows the name.
                        tcSensor = TC.GetTCByName(Profile.GetValue(TCSection, "Sensor"));
                        if (tcSensor == null)
                        {
                            if (!FindCustemSensor(ref tcSensor, Profile.GetValue(TCSection, "Sensor")))
                            {
                                tcSensor = TC.S;
                            }
                        }
                        (config.InConfig as TCConfig).Sensor = tcSensor;
                        (config.InConfig as TCConfig).CjcType = getCJCType(Profile.GetValue(TCSection, "CJCType"));
                        (config.InConfig as TCConfig).FixedCJCValue_Celsius = double.Parse(Profile.GetValue(TCSection, "CJCValue"));
                        (config.InConfig as TCConfig).ExtCJCSensor = RTD.GetRTDByName(Profile.GetValue(TCSection, "ExtSensor", RTD.Pt100_385.Name), false);
                        (config.InConfig as TCConfig).CjcWire = (Wires)int.Parse(Profile.GetValue(TCSection, "CJCWire", "2"));

                        category = TCSection;
                        break;
                    case ConfigForm.TransType.other:
                        // An empty or missing OutType means an electric output; OutConfig then
                        // stays null, as it was after the constructor.
                        string outType = Profile.GetValue(OtherSection, "OutType");
                        if (!string.IsNullOrEmpty(outType))
                        {
                            // Only the exact text "TC" selects a thermocouple; every other
                            // non-empty value is loaded as an RTD.
                            if (outType == "TC")
                            {
                                config.OutConfig = new TCConfig();
                                TemperatureSensor outsensor = TC.S;
                                outsensor = TC.GetTCByName(Profile.GetValue(OtherSection, "Sensor"));
                                if (outsensor == null)
                                {
                                    if (!FindCustemSensor(ref outsensor, Profile.GetValue(OtherSection, "Sensor")))
                                    {
                                        outsensor = TC.S;
                                    }
                                }
                                (config.OutConfig as TCConfig).Sensor = outsensor;
                                (config.OutConfig as TCConfig).CjcType = getCJCType(Profile.GetValue(OtherSection, "CJCType"));
                                (config.OutConfig as TCConfig).FixedCJCValue_Celsius = double.Parse(Profile.GetValue(OtherSection, "CJCValue"));
                                (config.OutConfig as TCConfig).ExtCJCSensor = RTD.GetRTDByName(Profile.GetValue(OtherSection, "ExtSensor", RTD.Pt100_385.Name), false);
                                (config.OutConfig as TCConfig).CjcWire = (Wires)int.Parse(Profile.GetValue(OtherSection, "CJCWire", "2"));
                            }
                            else
                            {
                                config.OutConfig = new RTDConfig();
                                TemperatureSensor outSensor = RTD.Pt100_385;
                                // Uses the same lookup order as the RTD input: built-in name, then
                                // the library, then Pt100_385.
                                outSensor = RTD.GetRTDByName(Profile.GetValue(OtherSection, "Sensor"), false);
                                if (outSensor == null)
                                {
                                    if (!FindCustemSensor(ref outSensor, Profile.GetValue(OtherSection, "Sensor")))
                                    {
                                        outSensor = RTD.Pt100_385;
                                    }
                                }
                                (config.OutConfig as RTDConfig).Sensor = outSensor;
                                (config.OutConfig as RTDConfig).Wire = (Wires)int.Parse(Profile.GetValue(OtherSection, "Wires"));
                            }
                        }
                        category = OtherSection;
                        break;
                }

                // These keys have no defaults here, so a section that was never saved normally
                // leads to a parse failure, and the method returns false.
                config.InLrv = double.Parse(Profile.GetValue(category, "InLrv"));
                config.InUrv = double.Parse(Profile.GetValue(category, "InUrv"));
                config.OutLrv = double.Parse(Profile.GetValue(category, "OutLrv"));
                config.OutUrv = double.Parse(Profile.GetValue(category, "OutUrv"));
                config.InputUnit = Units.GetUnitByName(Profile.GetValue(category, "InputUnit"));
                config.OutputUnit = Units.GetUnitByName(Profile.GetValue(category, "OutputUnit"));
                // Cast back from the integer that SaveConfig wrote, with no range check.
                config.xferType = (XferFunType)int.Parse(Profile.GetValue(category, "XferType"));

                // The kind is the one just loaded; the last saved kind is what Type gives.
                config.tansType = transType;
                // Assigned only after every read has succeeded, so a partly loaded config never
                // reaches the caller.
                tansConfig = config;
            }
            catch (Exception)
            {
                // An out parameter has to be set on every path, so it is cleared here before
                // returning false.
                tansConfig = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts both boolean text and integer codes, compared without regard to case. For
        /// example, "true" or "0" gives Internal, "False" or "1" gives Fixed, "2" gives External
        /// and "3" gives LocalRTD. Any other text falls through to Internal. A null argument throws
        /// on ToUpper, which GetConfig catches.
        /// </summary>
        private static CJCType getCJCType(string describeStr)
        {
            switch (describeStr.ToUpper())
            {
                case "TRUE":
                case "0":
                    return CJCType.Internal;
                case "FALSE":
                case "1":
                    return CJCType.Fixed;
                case "2":
                    return CJCType.External;
                case "3":
                    return CJCType.LocalRTD;
            }
            return CJCType.Internal;
        }

        /// <summary>
        /// Looks a sensor up in the sensor library by name. The search results are filtered in the
        /// loop to the first entry whose name matches exactly, ignoring case. The full record is
        /// then loaded by its Id and turned into a TemperatureSensor.
        /// </summary>
        private static bool FindCustemSensor(ref TemperatureSensor sensor,string sensorName)
        {
            // The condition turns off SearchAll, turns on the read-only filter with IsReadOnly
            // false, and uses the name as the search string.
            SearchCondition _sCondition = new SearchCondition();
            _sCondition.SearchAll = false;
            _sCondition.IsReadOnlyEnable = true;
            _sCondition.IsReadOnly = false;
            _sCondition.SensorString = sensorName;
            List<TemperatureSensorInfo> sensorInfos = DataAccess.TableUUTSensor.GetSensorInfo(_sCondition);
            TemperatureSensorInfo info = null;
            foreach (TemperatureSensorInfo item in sensorInfos)
            {
                if (item.Name.Equals(sensorName,StringComparison.OrdinalIgnoreCase))
                {
                    // If this returns null, info stays null after the break, and the method
                    // reports false.
                    info = DataAccess.TableUUTSensor.GetSensor(item.Id);
                    break;
                }
            }
            // On failure the ref argument is left as the caller passed it, so the caller still has
            // to choose its own fallback sensor.
            if (info != null)
            {
                sensor = SensorInfosMgr.GetSensor(info);
                return true;
            }
            return false;
        }
    }
}

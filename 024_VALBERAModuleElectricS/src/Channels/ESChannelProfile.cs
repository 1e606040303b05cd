/*
 * Keeps the ES module's help settings (channel type, frequency and pulse output options, and the
 * unit chosen for each voltage range) in static fields. The fields are read once from
 * ESSettings.Config and written back through the same iProfile whenever a property changes. The
 * static constructor parses the stored values and supplies string defaults for missing keys, and
 * each property setter writes only its own key. Keys are grouped into sections: one for the
 * channel type, one for frequency options, one for pulse options, and one for each voltage range's
 * unit.
 */
using System;
using VALBERA.Module;
using VALBERA.Resources;
using static VALBERA.Module.ElectricS.ElectricityS;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALBERA.Module.ElectricS.Channels
{
    public class ESChannelProfile
    {
        /// <summary>
        /// Backing field for the lazily created profile; it stays null until Profile is first read,
        /// and that first read happens inside the static constructor.
        /// </summary>
        private static iProfile _profile = null;

        /// <summary>
        /// Opens the settings file under the configured profiles folder on first use; every read
        /// and write in this class goes through this one instance.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\ESSettings.Config", Core.FilePath.Profiles_Config));
                }
                return _profile;
            }
        }
        #region 电压帮助参数

        /// <summary>
        /// Section name for the channel type. Like the other static readonly section names, it is
        /// set by its field initializer, which runs before the static constructor body, so the name
        /// is ready when loading starts.
        /// </summary>
        private readonly static string ES_Module = "ES";

        private static Base.FunctionType _channelType = Base.FunctionType.ESV;
        /// <summary>
        /// Every property here follows the same setter pattern: compare with the field, and only on
        /// a change update it and write the key, so assigning the current value causes no file
        /// write. Enums are stored as their int value, which matches the Int32.Parse and cast used
        /// at load.
        /// </summary>
        public static Base.FunctionType ChannelType
        {
            get { return _channelType; }
            set
            {
                if (_channelType != value)
                {
                    _channelType = value;
                    Profile.SetValue(ES_Module, "ChannelType", (int)value);
                }
            }
        }

        #endregion

        #region 频率帮助参数
        /// <summary>
        /// Frequency and pulse options both use a key named WaveShape; only their different
        /// sections keep the two apart.
        /// </summary>
        private readonly static string Frequency = "Frequency";

        private static double _frequencyAmplitude;
        public static double FrequencyAmplitude
        {
            get { return _frequencyAmplitude; }
            set
            {
                if (_frequencyAmplitude != value)
                {
                    _frequencyAmplitude = value;
                    Profile.SetValue(Frequency, "FrequencyAmplitude", value);
                }
            }
        }

        private static int _frequencyUnitID;
        public static int FrequencyUnitID
        {
            get { return _frequencyUnitID; }
            set
            {
                if (_frequencyUnitID != value)
                {
                    _frequencyUnitID = value;
                    Profile.SetValue(Frequency, "FrequencyUnitID", value);
                }
            }
        }

        private static ChannelConfigs.ESWaveShape _frequencyWaveShape;
        public static ChannelConfigs.ESWaveShape FrequencyWaveShape
        {
            get { return _frequencyWaveShape; }
            set
            {
                if (_frequencyWaveShape != value)
                {
                    _frequencyWaveShape = value;
                    Profile.SetValue(Frequency, "WaveShape", (int)value);
                }
            }
        }

        private static ChannelConfigs.ESWaveShapeAmplitudeType _ampType;
        public static ChannelConfigs.ESWaveShapeAmplitudeType AmpType
        {
            get { return _ampType; }
            set
            {
                if (_ampType != value)
                {
                    _ampType = value;
                    Profile.SetValue(Frequency, "AmpType", ((int)value));
                }
            }
        }

        private static double _dutyCycle = 50;
        public static double DutyCycle
        {
            get { return _dutyCycle; }
            set
            {
                if (_dutyCycle != value)
                {
                    _dutyCycle = value;
                    Profile.SetValue(Frequency, "DutyCycle", value);
                }
            }
        }
        #endregion

        #region 脉冲帮助参数
        /// <summary>
        /// Section that holds the pulse options.
        /// </summary>
        private readonly static string Pulse = "PULSE";

        private static double _pulseAmplitude;
        public static double PulseAmplitude
        {
            get { return _pulseAmplitude; }
            set
            {
                if (_pulseAmplitude != value)
                {
                    _pulseAmplitude = value;
                    Profile.SetValue(Pulse, "PulseAmplitude", value);
                }
            }
        }

        private static double _pulseFrequency;
        public static double PulseFrequency
        {
            get { return _pulseFrequency; }
            set
            {
                if (_pulseFrequency != value)
                {
                    _pulseFrequency = value;
                    Profile.SetValue(Pulse, "PulseFrequency", value);
                }
            }
        }

        private static ChannelConfigs.ESWaveShape _pulseWareShape;
        public static ChannelConfigs.ESWaveShape PulseWareShape
        {
            get { return _pulseWareShape; }
            set
            {
                if (_pulseWareShape != value)
                {
                    _pulseWareShape = value;
                    Profile.SetValue(Pulse, "WaveShape", (int)value);
                }
            }
        }

        /// <summary>
        /// Read back at load with Boolean.Parse, which accepts true or false in any letter case.
        /// </summary>
        private static bool _isRisingEdge = true;
        public static bool IsRisingEdge
        {
            get { return _isRisingEdge; }
            set
            {
                if (_isRisingEdge != value)
                {
                    _isRisingEdge = value;
                    Profile.SetValue(Pulse, "IsRisingEdge", value);
                }

            }
        }
        #endregion

        #region 电压单位帮助参数
        /// <summary>
        /// Each voltage range has its own section but the same key name, unit, so the three unit
        /// choices are saved independently.
        /// </summary>
        private readonly static string ESV = "ESV";
        private static int unitID = 0;
        public static int ESVUnitID
        {
            get { return unitID; }
            set
            {
                if (unitID != value)
                {
                    unitID = value;
                    Profile.SetValue(ESV, "unit", value);
                }
            }
        }
        private readonly static string ES15V = "ES15V";
        private static int unitID15V = 0;
        public static int ES15VUnitID
        {
            get { return unitID15V; }
            set
            {
                if (unitID15V != value)
                {
                    unitID15V = value;
                    Profile.SetValue(ES15V, "unit", value);
                }
            }
        }

        private readonly static string ES150mV = "ES150mV";
        private static int unitID150mV = 0;
        public static int ES150mVUnitID
        {
            get { return unitID150mV; }
            set
            {
                if (unitID150mV != value)
                {
                    unitID150mV = value;
                    Profile.SetValue(ES150mV, "unit", value);
                }
            }
        }

        #endregion

        /// <summary>
        /// Loads all fields once, before the class is first used. Defaults are given as strings
        /// because the stored text is parsed afterwards; the unit defaults are built from the Id of
        /// ElectricUnit.V or ElectricUnit.mV.
        /// </summary>
        static ESChannelProfile()
        {
            // Loading runs in the order written. If any Parse throws, the empty catch ends
            // loading: fields loaded earlier keep their stored values, while that field and every
            // later one keep their initializer values.
            try
            {
                // The stored integer is cast to FunctionType without a range check, so any integer
                // in the file is accepted as a channel type.
                _channelType = (Base.FunctionType)Int32.Parse(Profile.GetValue(ES_Module, "ChannelType", "21"));
                _frequencyAmplitude = Double.Parse(Profile.GetValue(Frequency, "FrequencyAmplitude", "1"));
                _frequencyUnitID = Int32.Parse(Profile.GetValue(Frequency, "FrequencyUnitID", "1077"));
                _pulseAmplitude = Double.Parse(Profile.GetValue(Pulse, "PulseAmplitude", "1"));
                _pulseFrequency = Double.Parse(Profile.GetValue(Pulse, "PulseFrequency", "1"));
                _isRisingEdge =Boolean.Parse(Profile.GetValue(Pulse, "IsRisingEdge", "true"));
                _frequencyWaveShape = (ChannelConfigs.ESWaveShape)Int32.Parse(Profile.GetValue(Frequency, "WaveShape", "0"));
                _pulseWareShape = (ChannelConfigs.ESWaveShape)Int32.Parse(Profile.GetValue(Pulse, "WaveShape", "0"));
                _ampType = (ChannelConfigs.ESWaveShapeAmplitudeType)Int32.Parse(Profile.GetValue(Frequency, "AmpType", "0"));
                _dutyCycle = Double.Parse(Profile.GetValue(Frequency, "DutyCycle", "0.5"));
                unitID = Int32.Parse(Profile.GetValue(ESV, "unit", ElectricUnit.V.Id.ToString()));
                unitID15V = Int32.Parse(Profile.GetValue(ES15V, "unit", ElectricUnit.V.Id.ToString()));
                unitID150mV = Int32.Parse(Profile.GetValue(ES150mV, "unit", ElectricUnit.mV.Id.ToString()));
            }
            catch { }
        }
    }
}

/*
 * Persists the temperature module's channel settings in the TMSettings.Config profile and serves
 * them as static properties. The properties fall into module-wide entries plus main (M) and
 * secondary (S) thermocouple and RTD sections, each stored under its own profile section name. The
 * static constructor loads every key once and falls back to built-in default strings for missing
 * keys. Each scalar setter updates its static field and writes the key back only when the value
 * changes. The TCConfig and RTDConfig properties build fresh config objects from the stored
 * scalars on read, and on write split an incoming config into the scalar setters so each changed
 * part is saved under its own key.
 */
using System;
using VALBERA.Module.Common;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using SelreFen.Formulae.Temperature;
using VALBERA.Core;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Conversion;
using VALBERA.Module.Base;

namespace VALBERA.Module.Temperature.Channels
{
    public class TMChannelProfile
    {
        /// <summary>
        /// Created lazily on first access. That first access happens inside the static constructor,
        /// so the file is opened when the class is first used.
        /// </summary>
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    // The file name is appended to FilePath.Profiles_Config with a backslash
                    // separator.
                    _profile = new iProfile(
                        String.Format(@"{0}\TMSettings.Config", FilePath.Profiles_Config)
                        );
                }
                return _profile;
            }
        }

        #region TM
        /// <summary>
        /// Section name for the module-wide entries. TCM, TCS, RTDM and RTDS name the other four
        /// sections.
        /// </summary>
        readonly static string TM_Module = "TM";
        /// <summary>
        /// These field initializers are the values kept for any field the static constructor does
        /// not reach.
        /// </summary>
        static FunctionType _mChannelType = FunctionType.Temperature;
        static FunctionType _sChannelType = FunctionType.Temperature_Compact;
        static byte _LoadChannelcode = 2;//负载通道

        public static FunctionType MChannelType
        {
            get { return TMChannelProfile._mChannelType; }
            set 
            {
                // Unchanged values write nothing, so repeated assignments of the same value cost
                // no file access.
                if (_mChannelType != value)
                {
                    _mChannelType = value;
                    // Enums are saved as their integer value, which the static constructor reads
                    // back with int.Parse and a cast.
                    Profile.SetValue(TM_Module, "MChannelType", (int)value);
                }
            }
        }

        public static FunctionType SChannelType
        {
            get { return TMChannelProfile._sChannelType; }
            set 
            {
                if (_sChannelType != value)
                {
                    _sChannelType = value;
                    Profile.SetValue(TM_Module, "SChannelType", (int)value);
                }
            }
        }

        public static byte LoadChannelcode
        {
            get { return TMChannelProfile._LoadChannelcode; }
            set 
            {
                if (_LoadChannelcode != value)
                {
                    _LoadChannelcode = value;
                    // Saved under "LoadChannelCode", the same key the static constructor reads.
                    Profile.SetValue(TM_Module, "LoadChannelCode", _LoadChannelcode);
                }
            }
        }

        #endregion
        #region TC

        readonly static string TCM = "TC_M";
        static CJCType _mCJCType = CJCType.Fixed;
        static string _mTCName = "K";
        static int _mTCUnitID = 1001;
        static double _mTC_FixedCJC_C = 0;
        static int _mTCDecimals = 2;
        static Wires _mTCCJCWires = Wires.Four;
        static string _mTCCJCRTDName = "Pt100(385)";

        public static TCConfig MTCConfig
        {
            // Builds a new TCConfig on each read, so changing the returned object changes nothing
            // until it is assigned back through this property.
            get 
            {
                TCConfig c=new TCConfig(
                    TC.GetTCByName(MTCName),
                    (TemperatureUnit)(object)Units.GetUnitById(MTCUnitID),
                    MTCDecimals,
                    MCJCType,
                    MTC_FixedCJC_C,
                    RTD.GetRTDByName(MTCCJCRTDName,false),
                    MTCCJCWires);
                return c;
            }
            set
            {
                // A null value is ignored. For a non-null value, Sensor, TUnit and ExtCJCSensor
                // must be non-null, since their names or ids are read directly.
                if (value != null)
                {
                    // Each part is compared with the stored field, and only differing parts go
                    // through their property setters, each writing one key. For example, a config
                    // that differs only in DecimalsForSensor writes just MTCDecimals.
                    if (_mTCName != value.Sensor.Name)
                        MTCName = value.Sensor.Name;
                    if (_mCJCType != value.CjcType)
                        MCJCType = value.CjcType;
                    if (_mTCUnitID != value.TUnit.Id)
                        MTCUnitID = value.TUnit.Id;
                    // The fixed CJC value is compared with TextConverter.IsEqual rather than ==.
                    // The property setter then applies its own exact comparison before writing.
                    if (!TextConverter.IsEqual(_mTC_FixedCJC_C, value.FixedCJCValue_Celsius))
                        MTC_FixedCJC_C = value.FixedCJCValue_Celsius;
                    if (_mTCDecimals != value.DecimalsForSensor)
                        MTCDecimals = value.DecimalsForSensor;
                    if (_mTCCJCRTDName != value.ExtCJCSensor.Name)
                        MTCCJCRTDName = value.ExtCJCSensor.Name;
                    if (_mTCCJCWires != value.CjcWire)
                        MTCCJCWires = value.CjcWire;
                }
            }
        }


        public static CJCType MCJCType
        {
            get { return TMChannelProfile._mCJCType; }
            set 
            {
                if (_mCJCType != value)
                {
                    _mCJCType = value;
                    // Keys of the main thermocouple go to the TCM section, while the secondary
                    // ones go to TCS under S-prefixed names.
                    Profile.SetValue(TCM, "MCJCType", (int)value);
                }
            }
        }

        public static string MTCName
        {
            get { return TMChannelProfile._mTCName; }
            set 
            {
                if (_mTCName != value)
                {
                    _mTCName = value;
                    Profile.SetValue(TCM, "MTCName", value);
                }
            }
        }

        public static int MTCUnitID
        {
            get { return TMChannelProfile._mTCUnitID; }
            set 
            {
                if (_mTCUnitID != value)
                {
                    _mTCUnitID = value;
                    // This id is what MTCConfig later passes to Units.GetUnitById.
                    Profile.SetValue(TCM, "MTCUnitID", value);
                }
            }
        }

        public static double MTC_FixedCJC_C
        {
            get { return TMChannelProfile._mTC_FixedCJC_C; }
            set 
            {
                if (_mTC_FixedCJC_C != value)
                {
                    _mTC_FixedCJC_C = value;
                    // The double is handed to the profile as is; the static constructor reads it
                    // back with double.Parse.
                    Profile.SetValue(TCM, "MTC_FixedCJC_C", value);
                }
            }
        }

        public static int MTCDecimals
        {
            get { return TMChannelProfile._mTCDecimals; }
            set 
            {
                if (_mTCDecimals != value)
                {
                    _mTCDecimals = value;
                    Profile.SetValue(TCM, "MTCDecimals", value);
                }
            }
        }
        public static Wires MTCCJCWires
        {
            get { return TMChannelProfile._mTCCJCWires; }
            set
            {
                if (_mTCCJCWires != value)
                {
                    _mTCCJCWires = value;
                    // Saved as an int, and cast back to Wires on load.
                    Profile.SetValue(TCM, "MTCCJCWires", (int)value);
                }
            }
        }
        public static string MTCCJCRTDName
        {
            get { return TMChannelProfile._mTCCJCRTDName; }
            set
            {
                if (_mTCCJCRTDName != value)
                {
                    _mTCCJCRTDName = value;
                    // This name is what MTCConfig passes to RTD.GetRTDByName for the external CJC
                    // sensor.
                    Profile.SetValue(TCM, "MTCCJCRTDName", value);
                }
            }
        }


        /// <summary>
        /// The secondary thermocouple section. Its fields start from the same initial values as the
        /// main section's.
        /// </summary>
        readonly static string TCS = "TC_S";
        static CJCType _sCJCType = CJCType.Fixed;
        static string _sTCName = "K";
        static int _sTCUnitID = 1001;
        static double _sTC_FixedCJC_C = 0;
        static int _sTCDecimals = 2;
        static Wires _sTCCJCWires = Wires.Four;
        static string _sTCCJCRTDName = "Pt100(385)";

        public static TCConfig STCConfig
        {
            get
            {
                // Built like MTCConfig, except that the CJC RTD lookup below passes true as its
                // second argument where MTCConfig passes false.
                TCConfig c = new TCConfig(
                    TC.GetTCByName(STCName),
                    (TemperatureUnit)(object)Units.GetUnitById(STCUnitID),
                    STCDecimals,
                    SCJCType,
                    STC_FixedCJC_C,
                    RTD.GetRTDByName(STCCJCRTDName,true),
                    STCCJCWires);
                return c;
            }
            set
            {
                // Follows the same part-by-part comparison as MTCConfig's setter, but every write
                // lands in the TCS section.
                if (value != null)
                {
                    if (_sTCName != value.Sensor.Name)
                        STCName = value.Sensor.Name;
                    if (_sCJCType != value.CjcType)
                        SCJCType = value.CjcType;
                    if (_sTCUnitID != value.TUnit.Id)
                        STCUnitID = value.TUnit.Id;
                    if (!TextConverter.IsEqual(_sTC_FixedCJC_C, value.FixedCJCValue_Celsius))
                        STC_FixedCJC_C = value.FixedCJCValue_Celsius;
                    if (_sTCDecimals != value.DecimalsForSensor)
                        STCDecimals = value.DecimalsForSensor;
                    if (_sTCCJCRTDName != value.ExtCJCSensor.Name)
                        STCCJCRTDName = value.ExtCJCSensor.Name;
                    if (_sTCCJCWires != value.CjcWire)
                        STCCJCWires = value.CjcWire;
                }
            }
        }

        public static CJCType SCJCType
        {
            get { return TMChannelProfile._sCJCType; }
            set 
            {
                if (_sCJCType != value)
                {
                    _sCJCType = value;
                    // Saved as an int in TCS, matching the cast used when loading.
                    Profile.SetValue(TCS, "SCJCType", (int)value);
                }
            }
        }

        public static string STCName
        {
            get { return TMChannelProfile._sTCName; }
            set 
            {
                if (_sTCName != value)
                {
                    _sTCName = value;
                    Profile.SetValue(TCS, "STCName", value);
                }
            }
        }

        public static int STCUnitID
        {
            get { return TMChannelProfile._sTCUnitID; }
            set 
            {
                if (_sTCUnitID != value)
                {
                    _sTCUnitID = value;
                    // Feeds Units.GetUnitById when STCConfig is built.
                    Profile.SetValue(TCS, "STCUnitID", value);
                }
            }
        }

        public static double STC_FixedCJC_C
        {
            get { return TMChannelProfile._sTC_FixedCJC_C; }
            set 
            {
                if (_sTC_FixedCJC_C != value)
                {
                    _sTC_FixedCJC_C = value;
                    // Read back with double.Parse from the TCS section.
                    Profile.SetValue(TCS, "STC_FixedCJC_C", value);
                }
            }
        }

        public static int STCDecimals
        {
            get { return TMChannelProfile._sTCDecimals; }
            set 
            {
                if (_sTCDecimals != value)
                {
                    _sTCDecimals = value;
                    Profile.SetValue(TCS, "STCDecimals", value);
                }
            }
        }
        public static Wires STCCJCWires
        {
            get { return TMChannelProfile._sTCCJCWires; }
            set
            {
                if (_sTCCJCWires != value)
                {
                    _sTCCJCWires = value;
                    Profile.SetValue(TCS, "STCCJCWires", (int)value);
                }
            }
        }
        public static string STCCJCRTDName
        {
            get { return TMChannelProfile._sTCCJCRTDName; }
            set
            {
                if (_sTCCJCRTDName != value)
                {
                    _sTCCJCRTDName = value;
                    // Passed to RTD.GetRTDByName when STCConfig is built.
                    Profile.SetValue(TCS, "STCCJCRTDName", value);
                }
            }
        }

        #endregion
        #region RTD

        /// <summary>
        /// The main RTD section holds wiring, sensor name, unit id and decimals, with no auto flag.
        /// </summary>
        readonly static string RTDM = "RTD_M";
        static Wires _mRTDWires = Wires.Four;
        static string _mRTDName = "Pt100(385)";
        static int _mRTDUnitID = 1001;
        static int _mRTDDecimals = 2;

        public static RTDConfig MRTDConfig
        {
            get 
            {
                // Builds a new RTDConfig on each read, and it carries no auto flag, unlike
                // SRTDConfig.
                RTDConfig c = new RTDConfig(
                    RTD.GetRTDByName(MRTDName,false),
                    (TemperatureUnit)(object)Units.GetUnitById(MRTDUnitID),
                    MRTDWires,
                    MRTDDecimals);
                return c;
            }
            set
            {
                // Null is ignored, and a non-null value needs non-null Sensor and TUnit. Only
                // differing parts are written.
                if (value != null)
                {
                    if (_mRTDName != value.Sensor.Name)
                        MRTDName = value.Sensor.Name;
                    if (_mRTDUnitID != value.TUnit.Id)
                        MRTDUnitID = value.TUnit.Id;
                    if (_mRTDWires != value.Wire)
                        MRTDWires = value.Wire;
                    if (_mRTDDecimals != value.DecimalsForSensor)
                        MRTDDecimals = value.DecimalsForSensor;
                }

            }
        }


        public static Wires MRTDWires
        {
            get { return TMChannelProfile._mRTDWires; }
            set 
            {
                if (_mRTDWires != value)
                {
                    _mRTDWires = value;
                    // Saved as an int, which the static constructor casts back to Wires.
                    Profile.SetValue(RTDM, "MRTDWires", (int)value);
                }
            }
        }

        public static string MRTDName
        {
            get { return TMChannelProfile._mRTDName; }
            set 
            {
                if (_mRTDName != value)
                {
                    _mRTDName = value;
                    Profile.SetValue(RTDM, "MRTDName", value);
                }
            }
        }

        public static int MRTDUnitID
        {
            get { return TMChannelProfile._mRTDUnitID; }
            set 
            {
                if (_mRTDUnitID != value)
                {
                    _mRTDUnitID = value;
                    Profile.SetValue(RTDM, "MRTDUnitID", value);
                }
            }
        }

        public static int MRTDDecimals
        {
            get { return TMChannelProfile._mRTDDecimals; }
            set 
            {
                if (_mRTDDecimals != value)
                {
                    _mRTDDecimals = value;
                    Profile.SetValue(RTDM, "MRTDDecimals", value);
                }
            }
        }


        /// <summary>
        /// The secondary RTD section adds the SRTDAuto flag to the same four settings.
        /// </summary>
        readonly static string RTDS = "RTD_S";
        static bool _sRTDAuto = false;
        static Wires _sRTDWires = Wires.Four;
        static string _sRTDName = "Pt100(385)";
        static int _sRTDUnitID = 1001;
        static int _sRTDDecimals = 2;


        public static RTDConfig SRTDConfig
        {
            get
            {
                // Reads the auto flag from its field and passes it as a fifth argument.
                RTDConfig c = new RTDConfig(
                    RTD.GetRTDByName(SRTDName, false),
                    (TemperatureUnit)(object)Units.GetUnitById(SRTDUnitID),
                    SRTDWires,
                    SRTDDecimals,
                    _sRTDAuto);
                return c;
            }
            set
            {
                if (value != null)
                {
                    if (_sRTDName != value.Sensor.Name)
                        SRTDName = value.Sensor.Name;
                    if (_sRTDUnitID != value.TUnit.Id)
                        SRTDUnitID = value.TUnit.Id;
                    if (_sRTDWires != value.Wire)
                        SRTDWires = value.Wire;
                    if (_sRTDDecimals != value.DecimalsForSensor)
                        SRTDDecimals = value.DecimalsForSensor;
                    // AutoRTD is the only part this setter handles that the main RTD setter lacks.
                    if (_sRTDAuto != value.AutoRTD)
                        SRTDAuto = value.AutoRTD;
                }
            }
        }

        public static bool SRTDAuto
        {
            get { return TMChannelProfile._sRTDAuto; }
            set
            {
                if (_sRTDAuto != value)
                {
                    _sRTDAuto = value;
                    // Saved as the bool's text rather than an int, which bool.Parse in the static
                    // constructor reads back.
                    Profile.SetValue(RTDS, "SRTDAuto", _sRTDAuto.ToString());
                }
            }
        }

        public static Wires SRTDWires
        {
            get { return TMChannelProfile._sRTDWires; }
            set 
            {
                if (_sRTDWires != value)
                {
                    _sRTDWires = value;
                    Profile.SetValue(RTDS, "SRTDWires", (int)value);
                }
            }
        }

        public static string SRTDName
        {
            get { return TMChannelProfile._sRTDName; }
            set 
            {
                if (_sRTDName != value)
                {
                    _sRTDName = value;
                    Profile.SetValue(RTDS, "SRTDName", value);
                }
            }
        }

        public static int SRTDUnitID
        {
            get { return TMChannelProfile._sRTDUnitID; }
            set 
            {
                if (_sRTDUnitID != value)
                {
                    _sRTDUnitID = value;
                    // Feeds Units.GetUnitById when SRTDConfig is built.
                    Profile.SetValue(RTDS, "SRTDUnitID", value);
                }
            }
        }

        public static int SRTDDecimals
        {
            get { return TMChannelProfile._sRTDDecimals; }
            set 
            {
                if (_sRTDDecimals != value)
                {
                    _sRTDDecimals = value;
                    Profile.SetValue(RTDS, "SRTDDecimals", value);
                }
            }
        }

        #endregion


        /// <summary>
        /// Loads every key, passing each default as a string so a missing key yields it. For
        /// example, an absent MTCUnitID parses "1001" to 1001.
        /// </summary>
        static TMChannelProfile()
        {
            // The loads run in a fixed order. If a parse throws, fields read before it keep their
            // loaded values, the rest keep their initializers, and the exception is swallowed.
            try
            {
                #region tm
                _mChannelType = (FunctionType)int.Parse(Profile.GetValue(TM_Module, "MChannelType", "30"));
                _sChannelType = (FunctionType)int.Parse(Profile.GetValue(TM_Module, "SChannelType", "41"));
                _LoadChannelcode = byte.Parse(Profile.GetValue(TM_Module, "LoadChannelCode", "2"));//负载通道

                #endregion
                #region TCM

                _mCJCType = (CJCType)int.Parse(Profile.GetValue(TCM, "MCJCType", "0"));
                _mTCName = Profile.GetValue(TCM, "MTCName", "K");
                _mTCUnitID = int.Parse(Profile.GetValue(TCM, "MTCUnitID", "1001"));
                // double.Parse without a format provider uses the current culture's number format.
                _mTC_FixedCJC_C = double.Parse(Profile.GetValue(TCM, "MTC_FixedCJC_C", "0"));
                _mTCDecimals = int.Parse(Profile.GetValue(TCM, "MTCDecimals", "2"));
                _mTCCJCRTDName = Profile.GetValue(TCM, "MTCCJCRTDName", "Pt100(385)");
                // A stored value is cast to Wires as is, without checking that it names a defined
                // member.
                _mTCCJCWires = (Wires)(int.Parse(Profile.GetValue(TCM, "MTCCJCWires", "0")));
                #endregion
                #region TCS
                _sCJCType = (CJCType)(int.Parse(Profile.GetValue(TCS, "SCJCType", "0")));
                _sTCName = Profile.GetValue(TCS, "STCName", "K");
                _sTCUnitID = int.Parse(Profile.GetValue(TCS, "STCUnitID", "1001"));
                _sTC_FixedCJC_C = double.Parse(Profile.GetValue(TCS, "STC_FixedCJC_C", "0"));
                _sTCDecimals = int.Parse(Profile.GetValue(TCS, "STCDecimals", "2"));
                _sTCCJCRTDName = Profile.GetValue(TCS, "STCCJCRTDName", "Pt100(385)");
                _sTCCJCWires =(Wires)(int.Parse(Profile.GetValue(TCS, "STCCJCWires", "0")));
                #endregion
                #region RTDM
                // The RTD wiring defaults here are "4", while the thermocouple CJC wiring defaults
                // above are "0".
                _mRTDWires = (Wires)(int.Parse(Profile.GetValue(RTDM, "MRTDWires", "4")));
                _mRTDName = Profile.GetValue(RTDM, "MRTDName", "Pt100(385)");
                _mRTDUnitID = int.Parse(Profile.GetValue(RTDM, "MRTDUnitID", "1001"));
                _mRTDDecimals = int.Parse(Profile.GetValue(RTDM, "MRTDDecimals", "2"));
                #endregion
                #region RTDS
                _sRTDWires = (Wires)(int.Parse(Profile.GetValue(RTDS, "SRTDWires", "4")));
                _sRTDName = Profile.GetValue(RTDS, "SRTDName", "Pt100(385)");
                _sRTDUnitID = int.Parse(Profile.GetValue(RTDS, "SRTDUnitID", "1001"));
                _sRTDDecimals = int.Parse(Profile.GetValue(RTDS, "SRTDDecimals", "2"));
                // The default is written as false.ToString() so it matches the text form that
                // SRTDAuto saves.
                _sRTDAuto = bool.Parse(Profile.GetValue(RTDS, "SRTDAuto",false.ToString()));
                #endregion
            }
            catch
            {
            }
        }
    }
}

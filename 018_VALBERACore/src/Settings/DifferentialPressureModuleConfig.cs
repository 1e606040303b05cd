/*
 * Keeps the differential pressure module settings in a profile file and caches each value in a
 * static field. The static constructor loads every key once from the profile, and each field keeps
 * its initial value whenever a key cannot be read or parsed. Reads return only the cache. Writes
 * go to the profile first and reach the cache only when the profile reports success, so the cache
 * and the file stay in step.
 */
using SelreFen.IO.Profile;

namespace VALBERA.Core.Settings
{
    public class DifferentialPressureModuleConfig
    {
        #region IProfile Settings

        private static iProfile _profile = null;

        /// <summary>
        /// The profile is created on first access, so the file path is resolved only when a value
        /// is first read or written.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format("{0}\\DPModuleConfig.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }

        /// <summary>
        /// Every key of this class lives in this one section of the profile.
        /// </summary>
        private static readonly string GeneralSection = "General";

        /// <summary>
        /// The cached fields start with these initial values, which stay in effect when the profile
        /// lacks a key, when its text does not parse, or at design time.
        /// </summary>
        private static bool _enable = false;
        public static bool Enable
        {
            get { return DifferentialPressureModuleConfig._enable; }
            set 
            {
                // The profile is written first and the cache changes only when SetValue reports
                // success, so a failed write leaves the old value readable.
                if (Profile.SetValue(GeneralSection, "Enable", value))
                {
                    _enable = value;
                }
            }
        }

        private static int _resolution = 6;
        public static int Resolution
        {
            get { return DifferentialPressureModuleConfig._resolution; }
            set
            {
                if (Profile.SetValue(GeneralSection, "Resolution", value))
                {
                    _resolution = value;
                }
            }
        }

        private static double _LRV = -100.0;
        public static double LRV
        {
            get { return DifferentialPressureModuleConfig._LRV; }
            set
            {
                // Besides needing a successful profile write, this rejects NaN, both infinities
                // and double.MinValue and double.MaxValue themselves, since each of those fails
                // one of the two strict comparisons.
                if (value > double.MinValue && value < double.MaxValue && Profile.SetValue(GeneralSection, "LRV",value))
                {
                    _LRV = value;
                }
            }
        }

        private static double _URV = 100.0;
        public static double URV
        {
            get { return DifferentialPressureModuleConfig._URV; }
            set
            {
                // This uses the same range check as LRV. No ordering between LRV and URV is
                // enforced here.
                if (value > double.MinValue && value < double.MaxValue && Profile.SetValue(GeneralSection, "URV", value))
                {
                    _URV = value;
                }
            }
        }

        /// <summary>
        /// The unit defaults to the id of the kPa pressure unit.
        /// </summary>
        private static int _unitID = SelreFen.Application.Core.PressureUnit.kPa.Id;
        public static int UnitID
        {
            get { return DifferentialPressureModuleConfig._unitID; }
            set
            {
                if (Profile.SetValue(GeneralSection, "UnitID", value))
                {
                    _unitID = value;
                }
            }
        }

        private static bool _isATOB = true;
        public static bool IsATOB
        {
            get { return DifferentialPressureModuleConfig._isATOB; }
            set 
            {
                if (Profile.SetValue(GeneralSection, "IsATOB", value))
                {
                    _isATOB = value;
                }
            }
        }

        private static double _zeroOffset = 0.0;
        public static double ZeroOffset
        {
            get { return DifferentialPressureModuleConfig._zeroOffset; }
            set
            {
                if (Profile.SetValue(GeneralSection, "ZeroOffset", value))
                {
                    _zeroOffset = value;
                }
            }
        }

        /// <summary>
        /// This field has no initial value, so it stays null until the static constructor loads it.
        /// </summary>
        private static string _PASN;
        public static string PASN
        {
            get { return DifferentialPressureModuleConfig._PASN; }
            set
            {
                if (Profile.SetValue(GeneralSection, "PASN", value))
                {
                    _PASN = value;
                }
            }
        }

        private static string _PBSN;
        public static string PBSN
        {
            get { return DifferentialPressureModuleConfig._PBSN; }
            set
            {
                if (Profile.SetValue(GeneralSection, "PBSN", value))
                {
                    _PBSN = value;
                }
            }
        }
        #endregion

        static DifferentialPressureModuleConfig()
        {
            // At design time the profile is never touched and every field keeps its initializer.
            if (SelreFen.OS.Utility.IsDesignTime == false)
            {
                bool b;
                double d;
                int x;
                // Each boolean, integer or double key overwrites its field only when TextConverter
                // parses it; otherwise the initial value stays.
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "Enable"), out b))
                    _enable = b;
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "Resolution"), out x))
                    _resolution = x;
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "LRV"), out d))
                    _LRV = d;
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "URV"), out d))
                    _URV = d;
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "UnitID"), out x))
                    _unitID = x;
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "IsATOB"), out b))
                    _isATOB = b;
                if (SelreFen.Conversion.TextConverter.TryParse(Profile.GetValue(GeneralSection, "ZeroOffset"), out d))
                    _zeroOffset = d;

                // The two serial strings are taken exactly as the profile returns them, with no
                // parsing and no fallback value.
                _PASN = Profile.GetValue(GeneralSection, "PASN");
                _PBSN = Profile.GetValue(GeneralSection, "PBSN");
            }
        }
    }
}

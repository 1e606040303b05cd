/*
 * Keeps the leak test parameters (wait time, test time, set point and leak-rate unit) in static
 * fields backed by a config file. The static constructor loads each value once, using a default
 * when the key is absent. Each setter writes to the file only when the value actually changes.
 */
using SelreFen.IO.Profile;

namespace VALBERA.App.LeakTest
{
    /// <summary>气密性测试应用程序配置管理
    /// </summary>
    class LeakTestProfile
    {
        /// <summary>
        /// The file lives in the profiles config folder, and all keys are read from and written to
        /// the one section below.
        /// </summary>
        private static string _filePath = string.Format("{0}\\LeakTest.config", VALBERA.Core.FilePath.Profiles_Config);
        private static readonly string _section = "TestParameters";
        private static iProfile _profile = null;

        /// <summary>
        /// The profile object is created on first use and reused for every later read and write.
        /// </summary>
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                    _profile = new iProfile(_filePath);
                return _profile;
            }
        }

        /// <summary>
        /// The default is 10 seconds, kept when the key is absent or parsing fails. The same
        /// compare-then-write pattern applies to all four properties.
        /// </summary>
        private static int _waitTimeSeconds = 10;
        public static int WaitTimeSeconds
        {
            get { return LeakTestProfile._waitTimeSeconds; }
            set
            {
                if (LeakTestProfile._waitTimeSeconds != value)
                {
                    LeakTestProfile._waitTimeSeconds = value;
                    Profile.SetValue(_section, "WaitTime", value);
                }
            }
        }

        private static int _testTimeSeconds = 60;
        public static int TestTimeSeconds
        {
            get { return LeakTestProfile._testTimeSeconds; }
            set
            {
                if (LeakTestProfile._testTimeSeconds != value)
                {
                    LeakTestProfile._testTimeSeconds = value;
                    Profile.SetValue(_section, "TestTime", value);
                }
            }
        }

        private static double _setPoint = 0;
        public static double SetPoint
        {
            get { return LeakTestProfile._setPoint; }
            set
            {
                if (LeakTestProfile._setPoint != value)
                {
                    LeakTestProfile._setPoint = value;
                    Profile.SetValue(_section, "SetPoint", value);
                }
            }
        }

        private static int _leakRateUnit = 0;
        public static int LeakRateUnit
        {
            get { return LeakTestProfile._leakRateUnit; }
            set
            {
                if (LeakTestProfile._leakRateUnit != value)
                {
                    LeakTestProfile._leakRateUnit = value;
                    Profile.SetValue(_section, "LeakRateUnit", value);
                }
            }
        }
        /// <summary>
        /// Values are parsed in order inside a single try. If one fails, it and every value after
        /// it keep their field defaults, and the error is swallowed.
        /// </summary>
        static LeakTestProfile()
        {
            try
            {
                _waitTimeSeconds=int.Parse(Profile.GetValue(_section, "WaitTime", "10"));
                _testTimeSeconds=int.Parse(Profile.GetValue(_section, "TestTime", "60"));
                // The set point is parsed as a float and widened into the double field, so
                // precision beyond float is lost on load.
                _setPoint=float.Parse(Profile.GetValue(_section, "SetPoint", "0"));
                _leakRateUnit=int.Parse(Profile.GetValue(_section, "LeakRateUnit", "0"));
            }
            catch
            { }
        }
    }
}

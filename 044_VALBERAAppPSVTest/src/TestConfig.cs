/*
 * Keeps the PSV test duration in seconds as a static setting stored in a profile file in the
 * profiles config folder. The static constructor loads "TestTime" from the "TestParameters"
 * section, with 60 as the default. The setter writes changes back to the same section.
 */
using VALBERA.Core;

namespace VALBERA.App.PSVTest
{
    public class TestConfig
    {

        private static SelreFen.IO.Profile.iProfile _profile = null;

        private static readonly string _section;

        private static int _testTimeSeconds;

        private static SelreFen.IO.Profile.iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new SelreFen.IO.Profile.iProfile(string.Format(@"{0}\PSVTest.Config", VALBERA.Core.FilePath.Profiles_Config));
                }

                return _profile;
            }
        }

        public static int TestTimeSeconds
        {
            set
            {
                // Unchanged values skip the profile write.
                if (_testTimeSeconds != value)
                {
                    _testTimeSeconds = value;
                    Profile.SetValue(_section, "TestTime", value);
                }
            }
            get
            {
                return _testTimeSeconds;
            }
        }

        static TestConfig()
        {
            _profile = null;
            _section = "TestParameters";
            _testTimeSeconds = 60;

            // Any read or parse failure keeps the default of 60 seconds.
            try { _testTimeSeconds = int.Parse(Profile.GetValue(_section, "TestTime", "60")); }
            catch { }
        }
    }
}

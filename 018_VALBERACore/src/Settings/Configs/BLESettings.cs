/*
 * Holds two process-wide settings, an open flag and a name, backed by a lazily created profile
 * file. Each setter writes to the file only when the value changes. Unless running at design time,
 * the static constructor loads both values directly into the fields, so loading writes nothing
 * back.
 */
namespace VALBERA.Core.Settings.Configs
{
    using SelreFen.IO.Profile;
    using SelreFen.OS;
    public class BLESettings
    {
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\BLESettings.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }
        private static readonly string Section = "BLE";
        private static bool _isOpened = false;
        public static bool IsOpened
        {
            get { return _isOpened; }
            set
            {
                // Assigning the current value skips the file write. The SetValue result is
                // ignored, so the field changes even if the write fails.
                if (_isOpened != value)
                {
                    _isOpened = value;
                    Profile.SetValue(Section, "IsOpened", value);
                }
            }
        }
        private static string _name = null;
        public static string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Profile.SetValue(Section, "Name", value);
                }
            }
        }

        static BLESettings()
        {
            if (!Utility.IsDesignTime)
            {
                try
                {
                    // If parsing the stored flag throws, the name line is never reached and Name
                    // stays null rather than falling back to "VALBERA_BLE".
                    _isOpened = bool.Parse(Profile.GetValue(Section, "IsOpened", "false"));
                    // A missing key yields "VALBERA_BLE" instead of null.
                    _name = Profile.GetValue(Section, "Name", "VALBERA_BLE");
                }
                catch 
                {
                }
            }
        }
    }
}

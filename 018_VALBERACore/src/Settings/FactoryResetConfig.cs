namespace VALBERA.Core.Settings
{
    using SelreFen.IO.Profile;

    /// <summary>
    /// The pending reset requests, run at the next start. The profile sits beside the settings
    /// files rather than among them, so the reset does not delete its own request.
    /// </summary>
    public class FactoryResetConfig
    {
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\FactoryReset.setting", FilePath.Profiles));
                }
                return _profile;
            }
        }
        private static readonly string Section = "FactoryReset";

        /// <summary>
        /// Settings files are reset at the next start.
        /// </summary>
        public static bool FactoryReset
        {
            get { return GetFlag("FactoryReset"); }
            set { Profile.SetValue(Section, "FactoryReset", value); }
        }

        /// <summary>
        /// Tasks, data and maintenance records go too; it acts only together with FactoryReset.
        /// </summary>
        public static bool ManufactureReset
        {
            get { return GetFlag("ManufactureReset"); }
            set { Profile.SetValue(Section, "ManufactureReset", value); }
        }

        private static bool GetFlag(string key)
        {
            bool value;
            return bool.TryParse(Profile.GetValue(Section, key, "false"), out value) && value;
        }
    }
}

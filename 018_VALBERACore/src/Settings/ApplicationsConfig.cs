namespace VALBERA.Core.Settings
{
    using SelreFen.IO.Profile;

    /// <summary>
    /// Which applications this instrument shows, from Profiles\Applications.setting. Each switch
    /// is keyed by the application's assembly name; an application with no key is shown.
    /// </summary>
    public class ApplicationsConfig
    {
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\Applications.setting", FilePath.Profiles));
                }
                return _profile;
            }
        }
        private static readonly string Section = "Applications";

        public static bool TaskEnable { get { return GetAppVisible("VALBERA.App.Task"); } }
        public static bool DataLoggerEnable { get { return GetAppVisible("VALBERA.App.DataLogger"); } }
        public static bool SensorLibraryEnable { get { return GetAppVisible("VALBERA.App.SensorLibrary"); } }

        /// <summary>
        /// Text that is not a bool, or no key, counts as shown. Only read: the start's backup thread
        /// may be copying the file meanwhile, so a missing key is not written.
        /// </summary>
        public static bool GetAppVisible(string appAssemblyName)
        {
            bool visible;
            return !bool.TryParse(Profile.GetValue(Section, appAssemblyName), out visible) || visible;
        }
    }
}

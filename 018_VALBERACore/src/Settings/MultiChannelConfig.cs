using SelreFen.IO.Profile;

namespace VALBERA.Core.Settings
{
    /// <summary>
    /// The multi-channel configuration last chosen: its name, its id, and its channels (function
    /// types, comma separated), kept in Profiles\Config\MultiChannelConfig.config.
    /// </summary>
    public static class MultiChannelConfig
    {
        private static readonly string GeneralSection = "General";
        private static readonly object _locker = new object();
        private static iProfile _profile = null;

        private static iProfile Profile
        {
            get
            {
                lock (_locker)
                {
                    if (_profile == null)
                        _profile = new iProfile(string.Format("{0}\\MultiChannelConfig.config", FilePath.Profiles_Config));
                    return _profile;
                }
            }
        }

        public static string Name
        {
            get { return Profile.GetValue(GeneralSection, "Name", ""); }
            set { Profile.SetValue(GeneralSection, "Name", value ?? string.Empty); }
        }

        public static string Guid
        {
            get { return Profile.GetValue(GeneralSection, "Guid", ""); }
            set { Profile.SetValue(GeneralSection, "Guid", value ?? string.Empty); }
        }

        public static string Channels
        {
            get { return Profile.GetValue(GeneralSection, "Channels", ""); }
            set { Profile.SetValue(GeneralSection, "Channels", value ?? string.Empty); }
        }
    }
}

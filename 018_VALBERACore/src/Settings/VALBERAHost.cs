namespace VALBERA.Core.Settings
{
    using System;
    using SelreFen.IO.Profile;

    /// <summary>
    /// The host profile (Profiles\VALBERA.Host): the program version, the language and the
    /// feature switches that say which hardware and functions this instrument carries.
    /// </summary>
    public class VALBERAHost
    {
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\VALBERA.Host", FilePath.Profiles));
                }
                return _profile;
            }
        }
        private static readonly string HostSection = "Host";
        private static readonly string FeatureSection = "Features";

        /// <summary>
        /// The version of the running program.
        /// </summary>
        public static Version AppVersion
        {
            get { return typeof(VALBERAHost).Assembly.GetName().Version; }
        }

        /// <summary>
        /// The language text the host reports, for example English.
        /// </summary>
        public static string Language
        {
            get { return Profile.GetValue(HostSection, "Language", "English"); }
            set { Profile.SetValue(HostSection, "Language", value); }
        }

        /// <summary>
        /// The culture name the strings are shown in, for example en-US (General/CurrentLanguage,
        /// which the updaters read too).
        /// </summary>
        public static string CurrentLanguage
        {
            get { return Profile.GetValue("General", "CurrentLanguage", "en-US"); }
            set { Profile.SetValue("General", "CurrentLanguage", value); }
        }

        public static bool HARTEnable { get { return GetFeature("HARTEnable", true); } }
        public static bool FieldbusEnable { get { return GetFeature("FieldbusEnable", true); } }
        public static bool FieldbusFFEnable { get { return GetFeature("FieldbusFFEnable", true); } }
        public static bool FieldbusPAEnable { get { return GetFeature("FieldbusPAEnable", true); } }
        public static bool BTEnable { get { return GetFeature("BTEnable", true); } }
        public static bool ACMEnable { get { return GetFeature("ACMEnable", true); } }
        public static bool TemperatureEnable { get { return GetFeature("TemperatureEnable", true); } }
        public static bool PressureEnable { get { return GetFeature("PressureEnable", true); } }
        public static bool BatteryIconEnable { get { return GetFeature("BatteryIconEnable", true); } }
        /// <summary>
        /// Whether a pressure channel may show gauge readings as absolute and back.
        /// </summary>
        public static bool IsSupportPTypeChange { get { return GetFeature("IsSupportPTypeChange", false); } }

        /// <summary>
        /// A missing key, or text that is not a bool, gives the default.
        /// </summary>
        private static bool GetFeature(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(Profile.GetValue(FeatureSection, key, defaultValue.ToString()), out value) ? value : defaultValue;
        }
    }
}

namespace VALBERA.Core.Settings
{
    using System;
    using SelreFen.IO.Profile;

    /// <summary>
    /// The user's system settings (SystemSettings.config): sounds, display, power timeouts, data
    /// security. Each value is read once and written back to the profile when it changes. The
    /// date, time-zone and CSV formats keep their own keys in the same Profile.
    /// </summary>
    public class SystemSettings
    {
        private static iProfile _profile = null;
        public static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\SystemSettings.config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }
        private static readonly string Section = "System";

        /// <summary>
        /// Seconds of inactivity before the backlight goes off, by option index; 0 is never.
        /// </summary>
        public static readonly int[] BacklightOffTimeoutOptions = new int[] { 0, 15, 30, 60, 120, 300 };
        /// <summary>
        /// Seconds with the backlight off before the device sleeps, by option index; 0 is never.
        /// </summary>
        public static readonly int[] AutoSleepTimeoutOptions = new int[] { 0, 60, 300, 600, 1800 };
        /// <summary>
        /// Seconds asleep before the device powers off, by option index; 0 is never.
        /// </summary>
        public static readonly int[] PowerOffTimeoutOptions = new int[] { 0, 600, 1800, 3600, 7200, 14400 };

        private static bool _TouchBeepEnable = Get("TouchBeepEnable", true);
        public static bool TouchBeepEnable { get { return _TouchBeepEnable; } set { Set(ref _TouchBeepEnable, "TouchBeepEnable", value); } }

        private static bool _PromptBeepEnable = Get("PromptBeepEnable", true);
        public static bool PromptBeepEnable { get { return _PromptBeepEnable; } set { Set(ref _PromptBeepEnable, "PromptBeepEnable", value); } }

        private static bool _OverRangeBeepEnable = Get("OverRangeBeepEnable", true);
        public static bool OverRangeBeepEnable { get { return _OverRangeBeepEnable; } set { Set(ref _OverRangeBeepEnable, "OverRangeBeepEnable", value); } }

        private static bool _CameraBeepEnable = Get("CameraBeepEnable", true);
        public static bool CameraBeepEnable { get { return _CameraBeepEnable; } set { Set(ref _CameraBeepEnable, "CameraBeepEnable", value); } }

        private static bool _StableBeepEnable = Get("StableBeepEnable", true);
        public static bool StableBeepEnable { get { return _StableBeepEnable; } set { Set(ref _StableBeepEnable, "StableBeepEnable", value); } }

        private static uint _Brightness = Get("Brightness", 80u);
        public static uint Brightness { get { return _Brightness; } set { Set(ref _Brightness, "Brightness", value); } }

        private static int _AutoBacklightOffOption = Get("AutoBacklightOffOption", 3);
        public static int AutoBacklightOffOption { get { return _AutoBacklightOffOption; } set { Set(ref _AutoBacklightOffOption, "AutoBacklightOffOption", value); } }

        private static int _AutoSleepOption = Get("AutoSleepOption", 2);
        public static int AutoSleepOption { get { return _AutoSleepOption; } set { Set(ref _AutoSleepOption, "AutoSleepOption", value); } }

        private static int _PowerOffOption = Get("PowerOffOption", 0);
        public static int PowerOffOption { get { return _PowerOffOption; } set { Set(ref _PowerOffOption, "PowerOffOption", value); } }

        private static int _TempUnitID = Get("TempUnitID", 0);
        public static int TempUnitID { get { return _TempUnitID; } set { Set(ref _TempUnitID, "TempUnitID", value); } }

        private static bool _CSVWithBOM = Get("CSVWithBOM", true);
        public static bool CSVWithBOM { get { return _CSVWithBOM; } set { Set(ref _CSVWithBOM, "CSVWithBOM", value); } }

        private static DoubleDisplayStyle _DoubleDisplayFormat = Get("DoubleDisplayFormat", DoubleDisplayStyle.ScientificNotation);
        public static DoubleDisplayStyle DoubleDisplayFormat { get { return _DoubleDisplayFormat; } set { Set(ref _DoubleDisplayFormat, "DoubleDisplayFormat", value); } }

        private static SensorDisplay _RTDDisplay = Get("RTDDisplay", SensorDisplay.Name);
        public static SensorDisplay RTDDisplay { get { return _RTDDisplay; } set { Set(ref _RTDDisplay, "RTDDisplay", value); } }

        private static SensorDisplay _SPRTDisplay = Get("SPRTDisplay", SensorDisplay.Name);
        public static SensorDisplay SPRTDisplay { get { return _SPRTDisplay; } set { Set(ref _SPRTDisplay, "SPRTDisplay", value); } }

        private static string _SelectedThemeName = Get("SelectedThemeName", "Default");
        public static string SelectedThemeName { get { return _SelectedThemeName; } set { Set(ref _SelectedThemeName, "SelectedThemeName", value); } }

        /// <summary>
        /// The MD5 text of the data password; empty when none is set.
        /// </summary>
        private static string _DataPassword = Get("DataPassword", string.Empty);
        public static string DataPassword { get { return _DataPassword; } set { Set(ref _DataPassword, "DataPassword", value); } }

        private static bool _EnabledTaskDataSecurity = Get("EnabledTaskDataSecurity", false);
        public static bool EnabledTaskDataSecurity { get { return _EnabledTaskDataSecurity; } set { Set(ref _EnabledTaskDataSecurity, "EnabledTaskDataSecurity", value); } }

        private static bool _EnabledSensorDataSecurity = Get("EnabledSensorDataSecurity", false);
        public static bool EnabledSensorDataSecurity { get { return _EnabledSensorDataSecurity; } set { Set(ref _EnabledSensorDataSecurity, "EnabledSensorDataSecurity", value); } }

        private static bool _EnabledBlockDataSecurity = Get("EnabledBlockDataSecurity", false);
        public static bool EnabledBlockDataSecurity { get { return _EnabledBlockDataSecurity; } set { Set(ref _EnabledBlockDataSecurity, "EnabledBlockDataSecurity", value); } }

        private static bool _EnabledLeakTestSecurity = Get("EnabledLeakTestSecurity", false);
        public static bool EnabledLeakTestSecurity { get { return _EnabledLeakTestSecurity; } set { Set(ref _EnabledLeakTestSecurity, "EnabledLeakTestSecurity", value); } }

        private static bool _EnabledPressureSafetyValveSecurity = Get("EnabledPressureSafetyValveSecurity", false);
        public static bool EnabledPressureSafetyValveSecurity { get { return _EnabledPressureSafetyValveSecurity; } set { Set(ref _EnabledPressureSafetyValveSecurity, "EnabledPressureSafetyValveSecurity", value); } }

        /// <summary>
        /// A missing key, or text that does not convert, gives the default.
        /// </summary>
        private static T Get<T>(string key, T defaultValue)
        {
            try
            {
                string text = Profile.GetValue(Section, key, defaultValue.ToString());
                if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), text, true);
                return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Writes to the profile only on a change.
        /// </summary>
        private static void Set<T>(ref T field, string key, T value)
        {
            if (!object.Equals(field, value))
            {
                field = value;
                Profile.SetValue(Section, key, value);
            }
        }
    }
}

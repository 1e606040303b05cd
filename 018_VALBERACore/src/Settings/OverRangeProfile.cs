namespace VALBERA.Core.Settings
{
    using System;
    using SelreFen.IO.Profile;

    /// <summary>
    /// The over-range margins, as fractions of a channel's span (OverRange.Config): the High/Low
    /// limits warn, the HighHigh/LowLow limits alarm. ModuleZeroLimit is the largest zero offset,
    /// as a fraction of URV, that a pressure module accepts.
    /// </summary>
    public class OverRangeProfile
    {
        private static iProfile _profile = null;
        private static iProfile Profile
        {
            get
            {
                if (_profile == null)
                {
                    _profile = new iProfile(string.Format(@"{0}\OverRange.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }
        private static readonly string PressureSection = "Pressure";
        private static readonly string FieldbusSection = "Fieldbus";

        public static double PHighLimit { get; private set; }
        public static double PHighHighLimit { get; private set; }
        public static double PLowLimit { get; private set; }
        public static double PLowLowLimit { get; private set; }
        public static double ModuleZeroLimit { get; private set; }

        public static bool ApplyFielbusOverrangeAlarm { get; private set; }
        public static double FieldbusHighLimit { get; private set; }
        public static double FieldbusHighHighLimit { get; private set; }
        public static double FieldbusLowLimit { get; private set; }
        public static double FieldbusLowLowLimit { get; private set; }

        static OverRangeProfile()
        {
            PHighLimit = GetDouble(PressureSection, "PHighLimit", 0.05);
            PHighHighLimit = GetDouble(PressureSection, "PHighHighLimit", 0.1);
            PLowLimit = GetDouble(PressureSection, "PLowLimit", 0.05);
            PLowLowLimit = GetDouble(PressureSection, "PLowLowLimit", 0.1);
            ModuleZeroLimit = GetDouble(PressureSection, "ModuleZeroLimit", 0.1);

            bool apply;
            ApplyFielbusOverrangeAlarm = !bool.TryParse(Profile.GetValue(FieldbusSection, "ApplyOverrangeAlarm", "true"), out apply) || apply;
            FieldbusHighLimit = GetDouble(FieldbusSection, "HighLimit", 0.05);
            FieldbusHighHighLimit = GetDouble(FieldbusSection, "HighHighLimit", 0.1);
            FieldbusLowLimit = GetDouble(FieldbusSection, "LowLimit", 0.05);
            FieldbusLowLowLimit = GetDouble(FieldbusSection, "LowLowLimit", 0.1);
        }

        /// <summary>
        /// Values are written with a dot; text that does not parse gives the default.
        /// </summary>
        private static double GetDouble(string section, string key, double defaultValue)
        {
            double value;
            string text = Profile.GetValue(section, key, defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}

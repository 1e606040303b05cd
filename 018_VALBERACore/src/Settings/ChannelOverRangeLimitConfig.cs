/*
 * Loads paired lower and upper limits from a profile file once per process and exposes them
 * read-only. Each pair starts at compiled default bounds, which are also the outer edges every
 * loaded value must fall inside. The static constructor reads each key as text and parses it. It
 * then assigns the value through a private setter that checks it against those edges and the other
 * limit of its pair, writes it back to the profile, and keeps it only when that write reports
 * success. Lower limits are loaded before their upper limits, so each upper limit is checked
 * against the lower limit just loaded.
 */
namespace VALBERA.Core.Settings
{
    using System;
    using SelreFen.Conversion;
    using SelreFen.IO.Profile;
    using SelreFen.OS;

    public class ChannelOverRangeLimitConfig
    {
        /// <summary>
        /// The defaults also act as hard bounds. A lower limit can never go below its default and
        /// an upper limit can never go above its default, so loading can only narrow each range.
        /// </summary>
        private const double EM_V_LRV_DEFAULT = -31;
        private const double EM_V_URV_DEFAULT = 31;
        private const double EM_mV_LRV_DEFAULT = -310;
        private const double EM_mV_URV_DEFAULT = 310;
        private const double EM_mA_LRV_DEFAULT = -31;
        private const double EM_mA_URV_DEFAULT = 31;
        private const double EM_Hz_LRV_DEFAULT = 0;
        private const double EM_Hz_URV_DEFAULT = 50050;
        private const double EM_Pulse_LRV_DEFAULT = 0;
        private const double EM_Pulse_URV_DEFAULT = 9999999;
        private const double TM_TC_LRV_DEFAULT = -15;
        private const double TM_TC_URV_DEFAULT = 80;
        private const double TM_RTD_LRV_DEFAULT = -1;
        private const double TM_RTD400_URV_DEFAULT = 410;
        private const double TM_RTD4K_URV_DEFAULT = 4100;
        /// <summary>
        /// Every key is read from and written to this one section name.
        /// </summary>
        private static string GeneralSection = "GeneralSection";
        /// <summary>
        /// Created on the first use of Profile rather than when the type loads, so design-time
        /// runs, which skip loading, never build it.
        /// </summary>
        private static iProfile _profile = null;
        private static iProfile Profile {
            get {
                if (_profile == null)
                {
                    // The path joins the profiles configuration directory and a fixed file name
                    // with a backslash.
                    _profile = new iProfile(string.Format(@"{0}\ChannelOverRangeLimit.Config", FilePath.Profiles_Config));
                }
                return _profile;
            }
        }
        /// <summary>
        /// Starts at the default and stays there unless the static constructor assigns an accepted
        /// value. The setter is private, so no other class can change it.
        /// </summary>
        private static double _EM_V_LRV = EM_V_LRV_DEFAULT;
        public static double EM_V_LRV {
            get { return _EM_V_LRV; }
            private set {
                // Accepts values from the default lower bound up to the current upper limit, both
                // ends included. For example, with the upper limit still at 31, -10 passes, while
                // -40 or 35 is ignored silently and the limit keeps its previous value.
                if (value >= EM_V_LRV_DEFAULT && value <= _EM_V_URV)
                {
                    // The profile write comes first and its result gates the update, so a failed
                    // write leaves the in-memory limit unchanged even when the value was in range.
                    if (Profile.SetValue(GeneralSection, "EM_V_LRV", value))
                    {
                        _EM_V_LRV = value;
                    }
                }
            }
        }

        private static double _EM_V_URV = EM_V_URV_DEFAULT;
        public static double EM_V_URV
        {
            get { return _EM_V_URV; }
            private set
            {
                // The lower edge is the lower limit already loaded. With EM_V_LRV at -10, a stored
                // upper limit of -20 is rejected and 31 stays.
                if (value >= EM_V_LRV && value <= EM_V_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "EM_V_URV", value))
                    {
                        _EM_V_URV = value;
                    }
                }
            }
        }

        private static double _EM_mV_LRV = EM_mV_LRV_DEFAULT;
        public static double EM_mV_LRV
        {
            get { return _EM_mV_LRV; }
            private set
            {
                if (value >= EM_mV_LRV_DEFAULT && value <= _EM_mV_URV)
                {
                    if (Profile.SetValue(GeneralSection, "EM_mV_LRV", value))
                    {
                        _EM_mV_LRV = value;
                    }
                }
            }
        }

        private static double _EM_mV_URV = EM_mV_URV_DEFAULT;
        public static double EM_mV_URV
        {
            get { return _EM_mV_URV; }
            private set
            {
                if (value >= EM_mV_LRV && value <= EM_mV_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "EM_mV_URV", value))
                    {
                        _EM_mV_URV = value;
                    }
                }
            }
        }

        private static double _EM_mA_LRV = EM_mA_LRV_DEFAULT;
        public static double EM_mA_LRV
        {
            get { return _EM_mA_LRV; }
            private set
            {
                if (value >= EM_mA_LRV_DEFAULT && value <= _EM_mA_URV)
                {
                    if (Profile.SetValue(GeneralSection, "EM_mA_LRV", value))
                    {
                        _EM_mA_LRV = value;
                    }
                }
            }
        }

        private static double _EM_mA_URV = EM_mA_URV_DEFAULT;
        public static double EM_mA_URV
        {
            get { return _EM_mA_URV; }
            private set
            {
                if (value >= EM_mA_LRV && value <= EM_mA_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "EM_mA_URV", value))
                    {
                        _EM_mA_URV = value;
                    }
                }
            }
        }

        private static double _EM_Hz_LRV = EM_Hz_LRV_DEFAULT;
        public static double EM_Hz_LRV
        {
            get { return _EM_Hz_LRV; }
            private set
            {
                // Because the default 0 is also the lower bound, any negative stored limit here is
                // rejected.
                if (value >= EM_Hz_LRV_DEFAULT && value <= _EM_Hz_URV)
                {
                    if (Profile.SetValue(GeneralSection, "EM_Hz_LRV", value))
                    {
                        _EM_Hz_LRV = value;
                    }
                }
            }
        }

        private static double _EM_Hz_URV = EM_Hz_URV_DEFAULT;
        public static double EM_Hz_URV
        {
            get { return _EM_Hz_URV; }
            private set
            {
                if (value >= EM_Hz_LRV && value <= EM_Hz_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "EM_Hz_URV", value))
                    {
                        _EM_Hz_URV = value;
                    }
                }
            }
        }

        private static double _EM_Pulse_LRV = EM_Pulse_LRV_DEFAULT;
        public static double EM_Pulse_LRV
        {
            get { return _EM_Pulse_LRV; }
            private set
            {
                if (value >= EM_Pulse_LRV_DEFAULT && value <= _EM_Pulse_URV)
                {
                    if (Profile.SetValue(GeneralSection, "EM_Pulse_LRV", value))
                    {
                        _EM_Pulse_LRV = value;
                    }
                }
            }
        }

        private static double _EM_Pulse_URV = EM_Pulse_URV_DEFAULT;
        public static double EM_Pulse_URV
        {
            get { return _EM_Pulse_URV; }
            private set
            {
                if (value >= EM_Pulse_LRV && value <= EM_Pulse_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "EM_Pulse_URV", value))
                    {
                        _EM_Pulse_URV = value;
                    }
                }
            }
        }

        private static double _TM_TC_LRV = TM_TC_LRV_DEFAULT;
        public static double TM_TC_LRV
        {
            get { return _TM_TC_LRV; }
            private set
            {
                if (value >= TM_TC_LRV_DEFAULT && value <= _TM_TC_URV)
                {
                    if (Profile.SetValue(GeneralSection, "TM_TC_LRV", value))
                    {
                        _TM_TC_LRV = value;
                    }
                }
            }
        }

        private static double _TM_TC_URV = TM_TC_URV_DEFAULT;
        public static double TM_TC_URV
        {
            get { return _TM_TC_URV; }
            private set
            {
                if (value >= TM_TC_LRV && value <= TM_TC_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "TM_TC_URV", value))
                    {
                        _TM_TC_URV = value;
                    }
                }
            }
        }

        private static double _TM_RTD_LRV = TM_RTD_LRV_DEFAULT;
        public static double TM_RTD_LRV
        {
            get { return _TM_RTD_LRV; }
            private set
            {
                // This single lower limit is bounded above only by TM_RTD400_URV, while
                // TM_RTD400_URV and TM_RTD4K_URV both use it as their lower edge.
                if (value >= TM_RTD_LRV_DEFAULT && value <= _TM_RTD400_URV)
                {
                    if (Profile.SetValue(GeneralSection, "TM_RTD_LRV", value))
                    {
                        _TM_RTD_LRV = value;
                    }
                }
            }
        }

        private static double _TM_RTD400_URV = TM_RTD400_URV_DEFAULT;
        public static double TM_RTD400_URV
        {
            get { return _TM_RTD400_URV; }
            private set
            {
                if (value >= TM_RTD_LRV && value <= TM_RTD400_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "TM_RTD400_URV", value))
                    {
                        _TM_RTD400_URV = value;
                    }
                }
            }
        }

        private static double _TM_RTD4K_URV = TM_RTD4K_URV_DEFAULT;
        public static double TM_RTD4K_URV
        {
            get { return _TM_RTD4K_URV; }
            private set
            {
                // Uses the same shared lower limit as TM_RTD400_URV, which is already in place
                // when this value is loaded last.
                if (value >= TM_RTD_LRV && value <= TM_RTD4K_URV_DEFAULT)
                {
                    if (Profile.SetValue(GeneralSection, "TM_RTD4K_URV", value))
                    {
                        _TM_RTD4K_URV = value;
                    }
                }
            }
        }

        /// <summary>
        /// Field initializers, including the defaults and the null profile, run before this body.
        /// Until a counterpart is loaded, every setter below compares against its default value.
        /// Order matters: moving an upper limit ahead of its lower limit would check it against the
        /// default lower bound instead of the loaded one.
        /// </summary>
        static ChannelOverRangeLimitConfig()
        {
            // At design time nothing is read or written, and every limit keeps its default.
            if (!Utility.IsDesignTime)
            {
                // Any exception silently stops the rest of the sequence. Limits already assigned
                // keep their loaded values and the remaining ones keep their defaults.
                try
                {
                    double Result;

                    // When parsing fails, the default is assigned through the setter, which also
                    // writes that default back to the profile. A parsed value out of range is
                    // dropped with no fallback assignment, and a NaN fails both comparisons, so it
                    // is rejected too.
                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_V_LRV"), out Result)) EM_V_LRV = Result;
                    else EM_V_LRV = EM_V_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_V_URV"), out Result)) EM_V_URV = Result;
                    else EM_V_URV = EM_V_URV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_mV_LRV"), out Result)) EM_mV_LRV = Result;
                    else EM_mV_LRV = EM_mV_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_mV_URV"), out Result)) EM_mV_URV = Result;
                    else EM_mV_URV = EM_mV_URV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_mA_LRV"), out Result)) EM_mA_LRV = Result;
                    else EM_mA_LRV = EM_mA_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_mA_URV"), out Result)) EM_mA_URV = Result;
                    else EM_mA_URV = EM_mA_URV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_Hz_LRV"), out Result)) EM_Hz_LRV = Result;
                    else EM_Hz_LRV = EM_Hz_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_Hz_URV"), out Result)) EM_Hz_URV = Result;
                    else EM_Hz_URV = EM_Hz_URV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_Pulse_LRV"), out Result)) EM_Pulse_LRV = Result;
                    else EM_Pulse_LRV = EM_Pulse_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "EM_Pulse_URV"), out Result)) EM_Pulse_URV = Result;
                    else EM_Pulse_URV = EM_Pulse_URV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "TM_TC_LRV"), out Result)) TM_TC_LRV = Result;
                    else TM_TC_LRV = TM_TC_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "TM_TC_URV"), out Result)) TM_TC_URV = Result;
                    else TM_TC_URV = TM_TC_URV_DEFAULT;

                    // Loaded before both upper limits that depend on it. At this point it is
                    // checked against TM_RTD400_URV's default of 410.
                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "TM_RTD_LRV"), out Result)) TM_RTD_LRV = Result;
                    else TM_RTD_LRV = TM_RTD_LRV_DEFAULT;

                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "TM_RTD400_URV"), out Result)) TM_RTD400_URV = Result;
                    else TM_RTD400_URV = TM_RTD400_URV_DEFAULT;

                    // Accepted only between the loaded TM_RTD lower limit and 4100, whatever
                    // TM_RTD400_URV holds.
                    if (TextConverter.TryParse(Profile.GetValue(GeneralSection, "TM_RTD4K_URV"), out Result)) TM_RTD4K_URV = Result;
                    else TM_RTD4K_URV = TM_RTD4K_URV_DEFAULT;

                }
                catch (Exception)
                {
                }
            }
        }
    }
}

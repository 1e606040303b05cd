/*
 * Holds limit-switch run settings in one shared static instance, IndicatorRunInfo, which starts
 * with fixed defaults. GetCategoryRunningInfo refreshes that instance from the
 * LimitSwitchRunInfoSettings section of its own profile file. If the file is absent, the current
 * values stay. If any value fails to parse, the shared instance is replaced by a new default one.
 */
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using System;
using System.IO;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.RunningSettings
{
    class LimitSwitchRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;      
        private Stroke _stroke;
        private ushort _readingCount;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;
        private ReadoutFormatType _readoutFormat;

        /// <summary>
        /// Only six category values are read and parsed here, so Repeat and AutoZeroBeforeTest keep
        /// whatever IndicatorRunInfo already holds.
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                // IndicatorRunInfo cannot be null here, because the static field initializer runs
                // before this static method first executes.
                string path = IndicatorRunInfo.FileName;

                if (File.Exists(path))
                {
                    iProfile sourceProfile = new iProfile(path);
                    // Each value goes straight into a field. If a later key throws, the earlier
                    // assignments are thrown away anyway when the catch replaces the whole object.
                    IndicatorRunInfo._dwellTimeSeconds = ushort.Parse(sourceProfile.GetValue("LimitSwitchRunInfoSettings", "DwellTimeSeconds"));
                    IndicatorRunInfo._readingCount = ushort.Parse(sourceProfile.GetValue("LimitSwitchRunInfoSettings", "ReadingCount"));
                    IndicatorRunInfo._readingIntervalSeconds = ushort.Parse(sourceProfile.GetValue("LimitSwitchRunInfoSettings", "ReadingIntervalSeconds"));
                    IndicatorRunInfo._setPointsCount = int.Parse(sourceProfile.GetValue("LimitSwitchRunInfoSettings", "SetPointsCount"));
                    // The int cast to Stroke is unchecked, so a number with no matching member
                    // gives an undefined enum value rather than an exception.
                    IndicatorRunInfo._stroke = (Stroke)int.Parse(sourceProfile.GetValue("LimitSwitchRunInfoSettings", "Stroke"));
                    IndicatorRunInfo.ReadoutFormat = (ReadoutFormatType)int.Parse(sourceProfile.GetValue("LimitSwitchRunInfoSettings", "ReadoutFormat"));
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                // Any parse error lands here and swaps in the same defaults as the static
                // initializer. Examples are a missing key, non-numeric text, or a negative number
                // or one above 65535 for a ushort field.
                IndicatorRunInfo = new LimitSwitchRunInfoSettings(false, 1, 5,Stroke.Up, 5, 1, 2, ReadoutFormatType.MA);
            }
        }

        [iProfileBinding]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set { _setPointsCount = value; }
        }

        [iProfileBinding]
        public Stroke Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }

        [iProfileBinding]
        public ushort ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        [iProfileBinding]
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set { _dwellTimeSeconds = value; }
        }

        [iProfileBinding]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set { _readingIntervalSeconds = value; }
        }

        [iProfileBinding]
        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
            set { _readoutFormat = value; }
        }

        /// <summary>
        /// The default call (false, 1, 5, Up, 5, 1, 2, MA) sets no auto zero, one repeat, five set
        /// points, Up stroke, a 5 s dwell, one reading and a 2 s interval.
        /// </summary>
        public LimitSwitchRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds, ReadoutFormatType readoutFormat)
            : base(InstrumentCategory.LimitSwitch,repeat,autoZero)
        {           
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadoutFormat = readoutFormat;
        }

        public static LimitSwitchRunInfoSettings IndicatorRunInfo =  new LimitSwitchRunInfoSettings(false, 1, 5,Stroke.Up, 5, 1, 2, ReadoutFormatType.MA);
    }
}

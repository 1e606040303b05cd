/*
 * Holds the run settings for the loop displayer category: set-point count, stroke, reading count,
 * dwell and interval seconds and readout format, on top of the repeat count and auto-zero flag
 * kept by the base. LoopDisplayerRunInfo is a shared static instance that starts from fixed
 * defaults. GetCategoryRunningInfo then refreshes its fields from the profile file named by its
 * FileName, using the section "LoopDisplayerRunInfoSettings". The static field is initialized
 * before that method can run, so FileName is read from an existing instance.
 */
using System;
using SelreFen.IO.Profile;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.App.Task.RunningSettings
{
    public class LoopDisplayerRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _readingCount;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;
        private ReadoutFormatType _readoutFormat;

        /// <summary>
        /// A missing file leaves the shared instance unchanged. Each key is parsed in turn, and the
        /// first key that fails to parse or is out of range throws. The catch then replaces the
        /// shared instance with a new one built from the same defaults as its initializer.
        /// </summary>
        public static void GetCategoryRunningInfo() 
        {
            try
            {
                string filePath = LoopDisplayerRunInfo.FileName;
                if (System.IO.File.Exists(filePath))
                {
                    iProfile profile = new iProfile(filePath);
                    LoopDisplayerRunInfo._dwellTimeSeconds = ushort.Parse(profile.GetValue("LoopDisplayerRunInfoSettings", "DwellTimeSeconds"));
                    LoopDisplayerRunInfo._readingCount = ushort.Parse(profile.GetValue("LoopDisplayerRunInfoSettings", "ReadingCount"));
                    LoopDisplayerRunInfo._readingIntervalSeconds = ushort.Parse(profile.GetValue("LoopDisplayerRunInfoSettings", "ReadingIntervalSeconds"));
                    LoopDisplayerRunInfo._setPointsCount = int.Parse(profile.GetValue("LoopDisplayerRunInfoSettings", "SetPointsCount"));
                    // The stored integer is cast straight to Stroke. The cast accepts any int, so
                    // a value outside the enum still loads without error.
                    LoopDisplayerRunInfo._stroke = (Stroke)int.Parse(profile.GetValue("LoopDisplayerRunInfoSettings", "Stroke"));
                    // This line goes through the property instead of the field. The setter only
                    // assigns, so the effect is the same.
                    LoopDisplayerRunInfo.ReadoutFormat = (ReadoutFormatType)int.Parse(profile.GetValue("LoopDisplayerRunInfoSettings", "ReadoutFormat"));
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                // Gives autoZero false, repeat 1, 5 set points, stroke UP, dwell 5 s, 1 reading, 2
                // s interval and Scaled readout.
                LoopDisplayerRunInfo = new LoopDisplayerRunInfoSettings(false, 1, 5, Stroke.UP, 5, 1, 2,ReadoutFormatType.Scaled);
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
        /// Dwell comes before reading count in the argument list, so the defaults (…, 5, 1, 2, …)
        /// mean dwell 5 s, 1 reading and 2 s interval.
        /// </summary>
        public LoopDisplayerRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds, ReadoutFormatType readoutFormat)
            : base(InstrumentCategory.LoopDisplayer, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadoutFormat = readoutFormat;
        }

        public static LoopDisplayerRunInfoSettings LoopDisplayerRunInfo = new LoopDisplayerRunInfoSettings(false, 1, 5, Stroke.UP, 5, 1, 2,ReadoutFormatType.Scaled);
    }
}

/*
 * Holds the run settings for a dial gauge test: set point count, stroke, reading count, dwell
 * time, reading interval, readout format and tapping flag. The constructor registers them under
 * InstrumentCategory.PressureGauge. A single public static instance, DialGaugeRunInfo, is what
 * callers use. GetCategoryRunningInfo reloads its seven fields from the profile file when that
 * file exists, leaves them untouched when it does not, and swaps in a default instance if any read
 * or parse throws.
 */
using System;
using VALBERA.App.Base;
using VALBERA.Documenting.Common;
using SelreFen.IO.Profile;
using VALBERA.Module.Common;
using VALBERA.Core;
using System.IO;

namespace VALBERA.App.Task.RunningSettings
{
    public class DialGaugeRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _readingCount;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;
        private ReadoutFormatType _readoutFormat;
        private bool _tapping;

        /// <summary>
        /// Traced through the constructor: auto-zero off, repeat 1, 5 set points, forward stroke, 5
        /// s dwell, 1 reading, 2 s interval, FSR readout format, tapping off.
        /// </summary>
        public static DialGaugeRunInfoSettings DialGaugeRunInfo = new DialGaugeRunInfoSettings(false, 1, 5, Stroke.Forward, 5, 1, 2, ReadoutFormatType.FSR, false);

        /// <summary>
        /// Keys are read from a section named "DialGaugeRunInfoSettings", matching the property
        /// names. If one parse fails, the values already written stay on the old object, and
        /// DialGaugeRunInfo is replaced by a new default object. The base repeat and auto-zero
        /// values are not reloaded.
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                // The file the settings are saved to (named after their category).
                string filePath = DialGaugeRunInfo.FileName;
                if (File.Exists(filePath))
                {
                    iProfile runningInfo = new iProfile(filePath);
                    // The three ushort values must be whole numbers from 0 to 65535; anything else
                    // throws and triggers the default fallback.
                    DialGaugeRunInfo._dwellTimeSeconds = ushort.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "DwellTimeSeconds"));
                    DialGaugeRunInfo._readingCount = ushort.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "ReadingCount"));
                    DialGaugeRunInfo._readingIntervalSeconds = ushort.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "ReadingIntervalSeconds"));
                    // The readout format is stored as the enum's integer value, and the cast
                    // accepts any int without checking that it names a member.
                    DialGaugeRunInfo._readoutFormat = (ReadoutFormatType)int.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "ReadoutFormat"));
                    DialGaugeRunInfo._setPointsCount = int.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "SetPointsCount"));
                    DialGaugeRunInfo._stroke = (Stroke)int.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "Stroke"));
                    // bool.Parse accepts "True" or "False" in any letter case, with surrounding
                    // whitespace. Text like "1" or "yes" throws, which resets every setting to its
                    // default.
                    DialGaugeRunInfo._tapping = bool.Parse(runningInfo.GetValue(typeof(DialGaugeRunInfoSettings).Name, "Tapping"));
                }
            }
            catch (Exception)
            {
                // This default object must match the one in the static initializer so both paths
                // yield the same settings; a change to one should be copied to the other.
                DialGaugeRunInfo = new DialGaugeRunInfoSettings(false, 1, 5, Stroke.Forward, 5, 1, 2, ReadoutFormatType.FSR, false);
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
        [iProfileBinding]
        public bool Tapping
        {
            get { return _tapping; }
            set { _tapping = value; }
        }

        /// <summary>
        /// The category passed to the base is InstrumentCategory.PressureGauge; this class adds
        /// readout format and tapping to the fields the DP flowmeter settings also have.
        /// </summary>
        public DialGaugeRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds,
            ReadoutFormatType readoutFormat, bool tapping)
            : base(InstrumentCategory.PressureGauge, repeat, autoZero)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
            ReadingCount = readingCount;
            ReadingIntervalSeconds = readingIntervalSeconds;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadoutFormat = readoutFormat;
            Tapping = tapping;
        }
    }
}

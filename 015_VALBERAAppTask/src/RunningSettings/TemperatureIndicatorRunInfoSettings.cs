/*
 * Holds the temperature-indicator run settings in one shared static instance and reloads them from
 * a profile file. GetCategoryRunningInfo reads the file named by the shared instance's FileName
 * and parses six keys from the "TemperatureIndicatorRunInfoSettings" section into it. Callers then
 * read IndicatorRunInfo. A missing file leaves the current values in place, while any read or
 * parse error replaces the instance with the defaults.
 */
using System;
using SelreFen.IO.Profile;
using VALBERA.Documenting.Common;
using VALBERA.Core;
using Stroke = VALBERA.Module.Common.Stroke;
using System.IO;

namespace VALBERA.App.Task.RunningSettings
{
    internal class TemperatureIndicatorRunInfoSettings : RunInfoSettings
    {
        /// <summary>
        /// Defaults by constructor order: autoZero false, repeat 1, 5 set points, Upscale stroke, 5
        /// s dwell, 1 reading and a 2 s reading interval, with Analog readout.
        /// </summary>
        public static TemperatureIndicatorRunInfoSettings IndicatorRunInfo = new TemperatureIndicatorRunInfoSettings(false, 1, 5, Stroke.Upscale, 5, 1, 2, ReadoutFormatType.Analog);
        public static void GetCategoryRunningInfo()
        {
            try
            {
                // The file name comes from the shared instance itself, so a replaced instance
                // supplies its own name.
                string filePathWithName = IndicatorRunInfo.FileName;

                if (File.Exists(filePathWithName))
                {
                    iProfile iProfileObject = new iProfile(filePathWithName);

                    // ushort.Parse throws on non-numeric text or on values outside 0–65535, such
                    // as "70000", and the catch below handles that.
                    IndicatorRunInfo.DwellTimeSeconds = ushort.Parse(iProfileObject.GetValue("TemperatureIndicatorRunInfoSettings", "DwellTimeSeconds"));
                    IndicatorRunInfo.ReadingCount = ushort.Parse(iProfileObject.GetValue("TemperatureIndicatorRunInfoSettings", "ReadingCount"));
                    IndicatorRunInfo.ReadingIntervalSeconds = ushort.Parse(iProfileObject.GetValue("TemperatureIndicatorRunInfoSettings", "ReadingIntervalSeconds"));
                    IndicatorRunInfo.SetPointsCount = int.Parse(iProfileObject.GetValue("TemperatureIndicatorRunInfoSettings", "SetPointsCount"));
                    // Casting an int to an enum is not range-checked, so a number with no named
                    // Stroke or ReadoutFormatType member is stored as is.
                    IndicatorRunInfo.Stroke = (Stroke)int.Parse(iProfileObject.GetValue("TemperatureIndicatorRunInfoSettings", "Stroke"));
                    IndicatorRunInfo.ReadoutFormat = (ReadoutFormatType)int.Parse(iProfileObject.GetValue("TemperatureIndicatorRunInfoSettings", "ReadoutFormat"));
                }
                else
                {
                    // A missing file is not an error: the instance and its current values stay
                    // untouched.
                    return;
                }
            }
            catch (Exception)
            {
                // Reassigning the field drops any keys already parsed before the failure, and
                // references taken earlier still point at the old object.
                IndicatorRunInfo = new TemperatureIndicatorRunInfoSettings(false, 1, 5, Stroke.Upscale, 5, 1, 2, ReadoutFormatType.Analog);
            }

        }

        /// <summary>
        /// The bound properties below only wrap their backing fields, with no validation or change
        /// notification.
        /// </summary>
        private int _setPointsCount;
        [iProfileBinding]
        public int SetPointsCount
        {
            get
            {
                return _setPointsCount;
            }
            set
            {
                _setPointsCount = value;
            }
        }

        private Stroke _stroke;
        [iProfileBinding]
        public Stroke Stroke
        {
            get
            {
                return _stroke;
            }
            set
            {
                _stroke = value;
            }
        }

        private UInt16 _readingCount;
        [iProfileBinding]
        public UInt16 ReadingCount
        {
            get
            {
                return _readingCount;
            }
            set
            {
                _readingCount = value;
            }
        }

        private UInt16 _dwellTimeSeconds;
        [iProfileBinding]
        public UInt16 DwellTimeSeconds
        {
            get
            {
                return _dwellTimeSeconds;
            }
            set
            {
                _dwellTimeSeconds = value;
            }
        }

        private UInt16 _readingIntervalSeconds;
        [iProfileBinding]
        public UInt16 ReadingIntervalSeconds
        {
            get
            {
                return _readingIntervalSeconds;
            }
            set
            {
                _readingIntervalSeconds = value;
            }
        }

        private ReadoutFormatType _readoutFormat;
        [iProfileBinding]
        public ReadoutFormatType ReadoutFormat
        {
            get
            {
                return _readoutFormat;
            }
            set
            {
                _readoutFormat = value;
            }
        }

        /// <summary>
        /// Category, repeat and autoZero go to the base class. Note that dwellTimeSeconds comes
        /// before readingCount in the parameter list, which differs from the order of the
        /// assignments below.
        /// </summary>
        public TemperatureIndicatorRunInfoSettings(bool autoZero, UInt16 repeat,int setpointsCount,Stroke stroke, UInt16 dwellTimeSeconds, UInt16 readingCount, UInt16 readingIntervalSeconds, ReadoutFormatType readoutFormat)
            : base(InstrumentCategory.TemperatureIndicator, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadoutFormat = readoutFormat;
        }
    }
}

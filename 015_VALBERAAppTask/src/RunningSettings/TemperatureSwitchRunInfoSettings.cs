/*
 * Holds run settings for temperature switch tests and reloads a shared default instance from a
 * profile file. GetCategoryRunningInfo reads six keys from the section named after the class into
 * IndicatorRunInfo. It leaves that instance untouched when the file is absent, and replaces it
 * with fresh defaults when any read or parse fails. The constructor hands category, repeat and
 * auto-zero to the base class and keeps the rest in its own properties.
 */
using System;
using System.IO;
using VALBERA.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module;
using VALBERA.Module.Common;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.RunningSettings
{
    internal class TemperatureSwitchRunInfoSettings : RunInfoSettings
    {
        /// <summary>
        /// Default values in constructor order are auto-zero off, repeat 1, 5 set points, up
        /// stroke, dwell 5 s, 1 reading, reading interval 2 s and analog readout.
        /// </summary>
        public static TemperatureSwitchRunInfoSettings IndicatorRunInfo = new TemperatureSwitchRunInfoSettings
            (false, 1, 5, Stroke.Up, 5, 1, 2, ReadoutFormatType.Analog);

        public static void GetCategoryRunningInfo()
        {
            try
            {

                // The file the settings are saved to, in the RunInfo subfolder of the task
                // profiles path.
                string configFilePath = IndicatorRunInfo.FileName;
                // A missing file is not an error: the method returns, and whatever values
                // IndicatorRunInfo already holds stay in use.
                if (File.Exists(configFilePath))
                {
                    iProfile iPro = new iProfile(configFilePath);
                    // UInt16.Parse throws on text that is not a number or that lies outside 0 to
                    // 65535, for example 70000, and the throw sends control to the catch block.
                    IndicatorRunInfo.DwellTimeSeconds = UInt16.Parse(iPro.GetValue("TemperatureSwitchRunInfoSettings", "DwellTimeSeconds"));

                    IndicatorRunInfo.ReadingCount = UInt16.Parse(iPro.GetValue("TemperatureSwitchRunInfoSettings", "ReadingCount"));

                    IndicatorRunInfo.ReadingIntervalSeconds = UInt16.Parse(iPro.GetValue("TemperatureSwitchRunInfoSettings", "ReadingIntervalSeconds"));

                    IndicatorRunInfo.SetPointsCount = Int32.Parse(iPro.GetValue("TemperatureSwitchRunInfoSettings", "SetPointsCount"));

                    // Stroke and ReadoutFormat are cast from raw integers with no range check, so
                    // an integer outside the enum's named values is stored as it is.
                    IndicatorRunInfo.Stroke = (Stroke)Int32.Parse(iPro.GetValue("TemperatureSwitchRunInfoSettings", "Stroke"));

                    IndicatorRunInfo.ReadoutFormat = (ReadoutFormatType)Int32.Parse(iPro.GetValue("TemperatureSwitchRunInfoSettings", "ReadoutFormat"));
                }
                else
                    return;

            }
            catch (System.Exception)
            {
                // The catch assigns a new instance instead of resetting fields, so values parsed
                // before the failure are dropped. Any caller still holding the old reference keeps
                // the partly updated object.
                IndicatorRunInfo = new TemperatureSwitchRunInfoSettings
                (false, 1, 5, Stroke.Up, 5, 1, 2, ReadoutFormatType.Analog);
            }
        }

        private int _setPointsCount;

        [iProfileBinding]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set { _setPointsCount = value; }
        }

        private Stroke _stroke;

        [iProfileBinding]
        public Stroke Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }

        private ushort _readingCount;

        [iProfileBinding]
        public ushort ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        private ushort _dwellTimeSeconds;

        [iProfileBinding]
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set { _dwellTimeSeconds = value; }
        }

        private ushort _readingIntervalSeconds;

        [iProfileBinding]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set { _readingIntervalSeconds = value; }
        }

        private ReadoutFormatType _readoutFormat;

        [iProfileBinding]
        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
            set { _readoutFormat = value; }
        }

        /// <summary>
        /// Dwell time comes before reading count and reading interval here, which is a different
        /// order from the property declarations.
        /// </summary>
        public TemperatureSwitchRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount,
            ushort readingIntervalSeconds, ReadoutFormatType readoutFormat)
            : base(InstrumentCategory.TemperatureSwitch, repeat, autoZero)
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

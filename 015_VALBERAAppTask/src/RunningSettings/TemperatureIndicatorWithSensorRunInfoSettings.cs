/*
 * Holds the temperature-indicator-with-sensor run settings in the static IndicatorRunInfo
 * instance. GetCategoryRunningInfo refreshes that instance from the profile file it names. Keys
 * come from the "TemperatureIndicatorWithSensorRunInfoSettings" section and are parsed into the
 * instance, and any exception replaces it with a fresh instance built from the initializer's
 * defaults. The class has no access modifier, so it is internal to its assembly. It carries a
 * ManualInput flag that only the profile load sets.
 */
using System;
using VALBERA.Core;
using VALBERA.Module.Common;
using SelreFen.IO.Profile;
using VALBERA.Module.ExternalModules;
using VALBERA.Documenting.Common;
using System.IO;

namespace VALBERA.App.Task.RunningSettings
{
    class TemperatureIndicatorWithSensorRunInfoSettings : RunInfoSettings
    {
        public static void GetCategoryRunningInfo()
        {
            try
            {
                // The path comes from the current instance, so a missing file leaves every value
                // as it is.
                string path = IndicatorRunInfo.FileName;

                if (File.Exists(path))
                {
                    iProfile runInfoProfile = new iProfile(path);

                    // Each key is assigned as soon as it parses. Text that is not a number, or one
                    // out of range for ushort or int, throws and jumps to the catch after the
                    // earlier keys are already written.
                    IndicatorRunInfo._dwellTimeSeconds = ushort.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "DwellTimeSeconds"));
                    IndicatorRunInfo._readingCount = ushort.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "ReadingCount"));
                    IndicatorRunInfo._readingIntervalSeconds = ushort.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "ReadingIntervalSeconds"));
                    IndicatorRunInfo._setPointsCount = int.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "SetPointsCount"));
                    // The cast accepts any integer, even one that Stroke does not define.
                    IndicatorRunInfo._stroke = (Stroke)int.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "Stroke"));
                    IndicatorRunInfo.ReadoutFormat = (ReadoutFormatType)int.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "ReadoutFormat"));
                    // ManualInput is the only key read with an extra "False" argument to GetValue.
                    // Whatever comes back must still be text that bool.Parse accepts.
                    IndicatorRunInfo.ManualInput = bool.Parse(runInfoProfile.GetValue("TemperatureIndicatorWithSensorRunInfoSettings", "ManualInput", "False"));
                }

            }
            catch (Exception)
            {
                // The new instance drops every value parsed before the failure. ManualInput is
                // false in it, because the constructor takes no argument for that flag.
                IndicatorRunInfo = new TemperatureIndicatorWithSensorRunInfoSettings(false, 1, 5, Stroke.Down, 5, 1, 2, ReadoutFormatType.AverageOf1);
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
        /// No constructor argument sets this flag, so it stays false until a profile value is
        /// loaded.
        /// </summary>
        private bool _manualInput;
        [iProfileBinding]
        public bool ManualInput { get => _manualInput; set => _manualInput = value; }


        #region RunInfoSetting

        /// <summary>
        /// readingCount follows dwellTimeSeconds here, so the arguments 5, 1, 2 mean a 5 s dwell,
        /// one reading and a 2 s interval.
        /// </summary>
        public TemperatureIndicatorWithSensorRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds,
            ushort readingCount, ushort readingIntervalSeconds, ReadoutFormatType readoutFormat)
            :
            base(InstrumentCategory.TemperatureIndicatorWithSensor, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadoutFormat = readoutFormat;
        }
        #endregion

        /// <summary>
        /// These defaults are the same as the catch fallback: no auto zero, one repeat, five set
        /// points, Stroke.Down, and the AverageOf1 readout.
        /// </summary>
        public static TemperatureIndicatorWithSensorRunInfoSettings IndicatorRunInfo = new TemperatureIndicatorWithSensorRunInfoSettings(false, 1, 5, Stroke.Down, 5, 1, 2, ReadoutFormatType.AverageOf1);
    }
}

/*
 * Holds the loop-transmitter run settings in one shared static instance and refreshes it from a
 * profile file. GetCategoryRunningInfo gets the file path from that instance and parses each key
 * of the "LoopTransmitterRunInfoSettings" section into it. On any exception it swaps in a new
 * instance built from the same defaults as the static initializer. If the file is absent, the
 * instance keeps the values it already has.
 */
using System;
using System.IO;
using VALBERA.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using VALBERA.Module.ExternalModules;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.RunningSettings
{
    public class LoopTransmitterRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _readingCount;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;
        private ReadoutFormatType _readoutFormat;

        /// <summary>
        /// The shared instance already exists when this runs, because the static field initializer
        /// executes before any static member of the class is used.
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                string path = LoopTransmitterRunInfo.FileName;

                if (File.Exists(path))
                {
                    iProfile runInfoProfile = new iProfile(path);
                    // Some keys are written straight to the private fields and others go through
                    // the setters, but both reach the same fields. A value that is not a number,
                    // or one above 65535 for the ushort keys, throws and sends control to the
                    // catch.
                    LoopTransmitterRunInfo._dwellTimeSeconds = ushort.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "DwellTimeSeconds"));
                    LoopTransmitterRunInfo._readingCount = ushort.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "ReadingCount"));
                    LoopTransmitterRunInfo._readingIntervalSeconds = ushort.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "ReadingIntervalSeconds"));
                    LoopTransmitterRunInfo._setPointsCount = int.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "SetPointsCount"));
                    // The cast does not check the number against the defined Stroke members, so an
                    // unknown integer is stored as it is.
                    LoopTransmitterRunInfo._stroke = (Stroke)int.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "Stroke"));
                    LoopTransmitterRunInfo.ReadoutFormat = (VALBERA.Documenting.Common.ReadoutFormatType)int.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "ReadoutFormat"));
                    LoopTransmitterRunInfo.LoopCurrent = bool.Parse(runInfoProfile.GetValue("LoopTransmitterRunInfoSettings", "LoopCurrent"));
                }
            }
            catch (Exception)
            {
                // The earlier assignments went into the old instance, so replacing it drops any
                // values read before the failing key. Code that kept a reference to the old
                // instance still sees those partial values.
                LoopTransmitterRunInfo = new LoopTransmitterRunInfoSettings(false, 1, 5, Stroke.Down, 5, 1, 2, ReadoutFormatType.AverageOf1, false);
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
        /// The constructor assigns LoopCurrent from its loopcurrent argument, so this true is
        /// overwritten for every instance built through it.
        /// </summary>
        private bool _loopCurrent = true;
        [iProfileBinding]
        public bool LoopCurrent
        {
            get { return _loopCurrent; }
            set { _loopCurrent = value; }
        }



        #region RunInfoSetting

        /// <summary>
        /// dwellTimeSeconds comes before readingCount in this parameter list, unlike the property
        /// order, so call sites must follow this order. The category passed to the base is fixed.
        /// </summary>
        public LoopTransmitterRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds,
            ushort readingCount, ushort readingIntervalSeconds, ReadoutFormatType readoutFormat, bool loopcurrent)
            :
            base(InstrumentCategory.LoopTransmitter, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadoutFormat = readoutFormat;
            this.LoopCurrent = loopcurrent;
        }
        #endregion

        /// <summary>
        /// These defaults match the catch fallback: no auto zero, one repeat, five set points,
        /// Stroke.Down, 5 s dwell, one reading, a 2 s interval, AverageOf1, and loop current off.
        /// </summary>
        public static LoopTransmitterRunInfoSettings LoopTransmitterRunInfo = new LoopTransmitterRunInfoSettings(false, 1, 5, Stroke.Down, 5, 1, 2, ReadoutFormatType.AverageOf1, false);
    }
}

/*
 * Holds the run settings for a DP flowmeter test: set point count, stroke, reading count, dwell
 * time and reading interval. A single public static instance, DPFRuningInfo, is what callers read.
 * GetCategoryRunningInfo refreshes that instance from the profile file named by the base FileName,
 * reading the section named after this class. If the file is absent, the instance stays as it is.
 * Any exception while reading or parsing replaces the instance with a fresh copy of the built-in
 * defaults.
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
    public class DPFlowmeterRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _readingCount;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;

        /// <summary>
        /// Traced through the constructor: auto-zero off, repeat 1, 5 set points, forward stroke, 5
        /// s dwell, 1 reading, 2 s between readings.
        /// </summary>
        public static DPFlowmeterRunInfoSettings DPFRuningInfo = new DPFlowmeterRunInfoSettings(false, 1, 5, Stroke.Forward, 5, 1, 2);

        /// <summary>
        /// The load writes straight into the fields of the existing instance. If a later parse
        /// fails, code holding the old reference keeps the values already written, while
        /// DPFRuningInfo itself points to a new default object. Only the five fields declared here
        /// are read; repeat and auto-zero keep their values.
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                string filePath = DPFRuningInfo.FileName;
                if (File.Exists(filePath))
                {
                    iProfile runningInfo = new iProfile(filePath);
                    // ushort.Parse throws on non-numeric text, on negatives and on values above
                    // 65535. For example, "70000" ends in the catch block and all settings revert
                    // to defaults.
                    DPFRuningInfo._dwellTimeSeconds = ushort.Parse(runningInfo.GetValue(typeof(DPFlowmeterRunInfoSettings).Name, "DwellTimeSeconds"));
                    DPFRuningInfo._readingCount = ushort.Parse(runningInfo.GetValue(typeof(DPFlowmeterRunInfoSettings).Name, "ReadingCount"));
                    DPFRuningInfo._readingIntervalSeconds = ushort.Parse(runningInfo.GetValue(typeof(DPFlowmeterRunInfoSettings).Name, "ReadingIntervalSeconds"));
                    DPFRuningInfo._setPointsCount = int.Parse(runningInfo.GetValue(typeof(DPFlowmeterRunInfoSettings).Name, "SetPointsCount"));
                    // Stroke is stored as its integer value and cast back to the enum; the cast
                    // does not check that the number is a defined Stroke member.
                    DPFRuningInfo._stroke = (Stroke)int.Parse(runningInfo.GetValue(typeof(DPFlowmeterRunInfoSettings).Name, "Stroke"));
                }
            }
            catch (Exception)
            {
                DPFRuningInfo = new DPFlowmeterRunInfoSettings(false, 1, 5, Stroke.Forward, 5, 1, 2);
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

        /// <summary>
        /// Repeat and auto-zero go to the RunInfoSettings base along with
        /// InstrumentCategory.DP_Flowmeter. Dwell time comes before reading count in the parameter
        /// list, the opposite of the assignment order below.
        /// </summary>
        public DPFlowmeterRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds)
            : base(InstrumentCategory.DP_Flowmeter, repeat, autoZero)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
            ReadingCount = readingCount;
            ReadingIntervalSeconds = readingIntervalSeconds;
            DwellTimeSeconds = dwellTimeSeconds;
        }
    }
}

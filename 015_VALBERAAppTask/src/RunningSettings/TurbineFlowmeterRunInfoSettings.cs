/*
 * Holds the run settings for the turbine flowmeter category: set points, stroke, reading count,
 * dwell and interval seconds, plus the repeat count and auto-zero flag kept by the base. The
 * shared static DPFRuningInfo starts from defaults. GetCategoryRunningInfo refreshes its fields
 * from the profile section "TurbineFlowmeterRunInfoSettings" in the file at its FileName when that
 * file exists. If reading fails, the shared instance is rebuilt with the same defaults.
 */
using System;
using SelreFen.IO.Profile;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.App.Task.RunningSettings
{
    public class TurbineFlowmeterRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _readingCount;
        private ushort _dwellTimeSeconds;
        private ushort _readingIntervalSeconds;

        /// <summary>
        /// The section name is the class name, and the method writes the backing fields directly. A
        /// missing file returns without change, and a value that fails to parse as ushort or int
        /// throws into the catch.
        /// </summary>
        public static void GetCategoryRunningInfo() 
        {
            try
            {
                string filePath = DPFRuningInfo.FileName;
                if (System.IO.File.Exists(filePath))
                {
                    iProfile profile = new iProfile(filePath);
                    DPFRuningInfo._dwellTimeSeconds = ushort.Parse(profile.GetValue("TurbineFlowmeterRunInfoSettings", "DwellTimeSeconds"));
                    DPFRuningInfo._readingCount = ushort.Parse(profile.GetValue("TurbineFlowmeterRunInfoSettings", "ReadingCount"));
                    DPFRuningInfo._readingIntervalSeconds = ushort.Parse(profile.GetValue("TurbineFlowmeterRunInfoSettings", "ReadingIntervalSeconds"));
                    DPFRuningInfo._setPointsCount = int.Parse(profile.GetValue("TurbineFlowmeterRunInfoSettings", "SetPointsCount"));
                    // Any integer is accepted by the cast to Stroke.
                    DPFRuningInfo._stroke = (Stroke)int.Parse(profile.GetValue("TurbineFlowmeterRunInfoSettings", "Stroke"));
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                // Gives autoZero false, repeat 1, 5 set points, stroke UP, dwell 5 s, 1 reading
                // and 2 s interval.
                DPFRuningInfo = new TurbineFlowmeterRunInfoSettings(false, 1, 5, Stroke.UP, 5, 1, 2);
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
        /// Dwell is passed before reading count, so the defaults (…, 5, 1, 2) mean dwell 5 s, 1
        /// reading and 2 s interval.
        /// </summary>
        public TurbineFlowmeterRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds)
            : base(InstrumentCategory.TurbineFlowmeter, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.DwellTimeSeconds = dwellTimeSeconds;
        }

        public static TurbineFlowmeterRunInfoSettings DPFRuningInfo = new TurbineFlowmeterRunInfoSettings(false, 1, 5, Stroke.UP, 5, 1, 2);
    }
}

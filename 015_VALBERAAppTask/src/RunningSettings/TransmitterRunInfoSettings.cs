/*
 * Holds the run settings for the transmitter category: set points, stroke, dwell, reading count
 * and interval, plus a HART supply type and a loop-current flag, on top of the base repeat and
 * auto-zero values. The shared static TransmitterRunInfo starts from defaults.
 * GetCategoryRunningInfo overwrites its fields from the profile section
 * "TransmitterRunInfoSettings" when the file at its FileName exists. Any parse failure swaps in a
 * fresh default instance.
 */
using System;
using SelreFen.IO.Profile;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.App.Task.RunningSettings
{
    public class TransmitterRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _dwellTimeSeconds;
        private ushort _readingCount;
        private ushort _readingIntervalSeconds;
        /// <summary>
        /// The constructor always assigns this field, so the initializer is overwritten.
        /// </summary>
        private int _hartSupplyType = 0;
        /// <summary>
        /// Both the static instance and the fallback pass false for this flag, which replaces the
        /// true default.
        /// </summary>
        private bool _loopCurrent = true;

        /// <summary>
        /// Returns early and changes nothing when the file is absent. Otherwise the keys are read
        /// one by one, and any exception from parsing them triggers the default replacement in the
        /// catch.
        /// </summary>
        public static void GetCategoryRunningInfo() 
        {
            try
            {
                string filePath = TransmitterRunInfo.FileName;
                if (System.IO.File.Exists(filePath))
                {
                    iProfile profile = new iProfile(filePath);
                    TransmitterRunInfo._dwellTimeSeconds = ushort.Parse(profile.GetValue("TransmitterRunInfoSettings", "DwellTimeSeconds"));
                    TransmitterRunInfo._hartSupplyType = int.Parse(profile.GetValue("TransmitterRunInfoSettings", "HartSupplyType"));
                    // bool.Parse accepts "True" or "False" in any letter case. Any other text
                    // throws and leads to the fallback.
                    TransmitterRunInfo._loopCurrent = bool.Parse(profile.GetValue("TransmitterRunInfoSettings", "LoopCurrent"));
                    TransmitterRunInfo._readingCount = ushort.Parse(profile.GetValue("TransmitterRunInfoSettings", "ReadingCount"));
                    TransmitterRunInfo._readingIntervalSeconds = ushort.Parse(profile.GetValue("TransmitterRunInfoSettings", "ReadingIntervalSeconds"));
                    TransmitterRunInfo._setPointsCount = int.Parse(profile.GetValue("TransmitterRunInfoSettings", "SetPointsCount"));
                    // The integer is cast straight to Stroke without a range check.
                    TransmitterRunInfo._stroke = (Stroke)int.Parse(profile.GetValue("TransmitterRunInfoSettings", "Stroke"));

                    // HartSupplyType is read a second time and assigned through the property. The
                    // setter only stores the value, so the result matches the earlier field
                    // assignment.
                    TransmitterRunInfo.HartSupplyType = int.Parse(profile.GetValue("TransmitterRunInfoSettings", "HartSupplyType"));
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                // Gives autoZero false, repeat 1, 5 set points, stroke UP, dwell 5 s, 1 reading, 2
                // s interval, HART supply type 0 and loop current false.
                TransmitterRunInfo = new TransmitterRunInfoSettings(false, 1, 5, Stroke.UP, 5, 1, 2,0,false);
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
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set { _dwellTimeSeconds = value; }
        }

        [iProfileBinding]
        public ushort ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        [iProfileBinding]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set { _readingIntervalSeconds = value; }
        }

        [iProfileBinding]
        public int HartSupplyType
        {
            get { return _hartSupplyType; }
            set { _hartSupplyType = value; }
        }

        [iProfileBinding]
        public bool LoopCurrent
        {
            get { return _loopCurrent; }
            set { _loopCurrent = value; }
        }

        /// <summary>
        /// Dwell seconds come before reading count in the arguments. With (…, 5, 1, 2, …) that
        /// means dwell 5 s, 1 reading and 2 s interval.
        /// </summary>
        public TransmitterRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds, ushort readingCount, ushort readingIntervalSeconds,int hartSupplyType,bool loopcurrent)
            : base(InstrumentCategory.Transmitter, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.HartSupplyType = hartSupplyType;
            this.LoopCurrent = loopcurrent;
        }

        public static TransmitterRunInfoSettings TransmitterRunInfo = new TransmitterRunInfoSettings(false, 1, 5, Stroke.UP, 5, 1, 2,0,false);
    }
}

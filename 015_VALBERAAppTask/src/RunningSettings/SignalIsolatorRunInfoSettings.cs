/*
 * Keeps the signal-isolator run settings in one shared static instance and reloads it from the
 * profile file named by that instance. When the file exists, GetCategoryRunningInfo parses six
 * keys of the "SignalIsolatorRunInfoSettings" section into the instance. On any exception it
 * replaces the instance with one built from the same defaults as its initializer. Unlike the
 * loop-transmitter settings, this class has no readout format.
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
    public class SignalIsolatorRunInfoSettings : RunInfoSettings
    {
        public static void GetCategoryRunningInfo()
        {
            try
            {
                string path = SignalIsolatorRunInfo.FileName;

                if (File.Exists(path))
                {
                    iProfile runInfoProfile = new iProfile(path);

                    // Values overwrite the current instance one key at a time. A failure midway
                    // jumps to the catch: non-numeric text, a number outside the ushort or int
                    // range, or LoopCurrent text that bool.Parse rejects.
                    SignalIsolatorRunInfo._dwellTimeSeconds = ushort.Parse(runInfoProfile.GetValue("SignalIsolatorRunInfoSettings", "DwellTimeSeconds"));
                    SignalIsolatorRunInfo._readingCount = ushort.Parse(runInfoProfile.GetValue("SignalIsolatorRunInfoSettings", "ReadingCount"));
                    SignalIsolatorRunInfo._readingIntervalSeconds = ushort.Parse(runInfoProfile.GetValue("SignalIsolatorRunInfoSettings", "ReadingIntervalSeconds"));
                    SignalIsolatorRunInfo._setPointsCount = int.Parse(runInfoProfile.GetValue("SignalIsolatorRunInfoSettings", "SetPointsCount"));
                    // The integer is cast without checking that Stroke defines it.
                    SignalIsolatorRunInfo._stroke = (Stroke)int.Parse(runInfoProfile.GetValue("SignalIsolatorRunInfoSettings", "Stroke"));
                    SignalIsolatorRunInfo.LoopCurrent = bool.Parse(runInfoProfile.GetValue("SignalIsolatorRunInfoSettings", "LoopCurrent"));
                }

            }
            catch (Exception)
            {
                // Replacing the instance discards the keys already parsed into the old one.
                // Holders of the old reference keep those partial values.
                SignalIsolatorRunInfo = new SignalIsolatorRunInfoSettings(false, 1, 5, Stroke.Down, 5, 1, 2, false);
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

        private ushort _dwellTimeSeconds;
        [iProfileBinding]
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set { _dwellTimeSeconds = value; }
        }

        private ushort _readingCount;
        [iProfileBinding]
        public ushort ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        private ushort _readingIntervalSeconds;
        [iProfileBinding]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set { _readingIntervalSeconds = value; }
        }



        /// <summary>
        /// The constructor always sets LoopCurrent from its argument, so this initial true does not
        /// survive construction.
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
        /// The parameter order is dwell, then reading count, then interval. The fallback arguments
        /// 5, 1, 2 therefore mean a 5 s dwell, one reading and a 2 s interval.
        /// </summary>
        public SignalIsolatorRunInfoSettings(bool autoZero, ushort repeat, int setpointsCount, Stroke stroke, ushort dwellTimeSeconds,
            ushort readingCount, ushort readingIntervalSeconds, bool loopcurrent)
            :
            base(InstrumentCategory.SignalIsolator, repeat, autoZero)
        {
            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.LoopCurrent = loopcurrent;
        }
        #endregion

        /// <summary>
        /// The defaults are identical to the catch fallback: no auto zero, one repeat, five set
        /// points, Stroke.Down, and loop current off.
        /// </summary>
        public static SignalIsolatorRunInfoSettings SignalIsolatorRunInfo = new SignalIsolatorRunInfoSettings(false, 1, 5, Stroke.Down, 5, 1, 2, false);
    }
}

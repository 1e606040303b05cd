/*
 * Holds the run settings for a valve-opening test and keeps one shared static instance. It has the
 * same step settings as the I/P converter plus a HART supply type and a loop-current flag.
 * GetCategoryRunningInfo reloads that instance from the profile file under the section
 * ValveOpeningRunInfoSettings. The instance is left unchanged if the file is absent and replaced
 * by a default instance if any value cannot be parsed. Its base category is ValveGauge, and
 * auto-zero is a constructor argument.
 */
#region

using System;
using System.IO;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using SelreFen.IO.Log;
using SelreFen.IO.Profile;

#endregion

namespace VALBERA.App.Task.RunningSettings {
    public class ValveOpeningRunInfoSettings : RunInfoSettings {
        /// <summary>
        /// These initial values are overwritten by the constructor, which always receives both.
        /// </summary>
        private int _hartSupplyType = 0;
        private bool _loopCurrent = true;

        public ValveOpeningRunInfoSettings(bool autoZero,
                                                 ushort repeat,
                                                 int setpointsCount,
                                                 Stroke stroke,
                                                 ushort dwellTimeSeconds,
                                                 ushort readingCount,
                                                 ushort readingIntervalSeconds,
            int hartSupplyType, bool loopcurrent
            ) : base(InstrumentCategory.ValveGauge, repeat, autoZero) {

            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            this.HartSupplyType = hartSupplyType;
            this.LoopCurrent = loopcurrent;
        }

        /// <summary>
        /// Default: no auto-zero, repeat 1, 5 set points, upscale, 5 s dwell, 1 reading, 2 s
        /// interval, HART supply type 2 and loop current off.
        /// </summary>
        public static ValveOpeningRunInfoSettings ValveGaugeRunInfo = new ValveOpeningRunInfoSettings(
                false, 1, 5, Stroke.Upscale, 5, 1, 2,2, false);


        /// <summary>
        /// Assigns parsed values straight to the fields. Every key must be present and parseable,
        /// because a single failure discards the whole load.
        /// </summary>
        static public void GetCategoryRunningInfo() {
            try {
                string file = ValveGaugeRunInfo.FileName;
                if (File.Exists(file)) {
                    iProfile profile = new iProfile(file);
                    ValveGaugeRunInfo._dwellTimeSeconds = ushort.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "DwellTimeSeconds"));
                    ValveGaugeRunInfo._hartSupplyType = int.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "HartSupplyType"));
                    // bool.Parse accepts only "True" or "False" in any letter case, with
                    // surrounding whitespace allowed. Any other text throws and triggers the
                    // default reset.
                    ValveGaugeRunInfo._loopCurrent = bool.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "LoopCurrent"));
                    ValveGaugeRunInfo._readingCount = ushort.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "ReadingCount"));
                    ValveGaugeRunInfo._readingIntervalSeconds = ushort.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "ReadingIntervalSeconds"));
                    ValveGaugeRunInfo._setPointsCount = int.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "SetPointsCount"));
                    ValveGaugeRunInfo._stroke = (Stroke)int.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "Stroke"));
                    // HartSupplyType is read a second time, now through its setter, and ends equal
                    // to the value written a few steps earlier.
                    ValveGaugeRunInfo.HartSupplyType = int.Parse(profile.GetValue("ValveOpeningRunInfoSettings", "HartSupplyType"));
                }
                else {
                    return;
                }
            } catch (Exception ex) {
                // This fallback uses HART supply type 0, whereas the initial static default uses
                // 2. A failed load therefore changes that value as well as discarding the parsed
                // ones.
                ValveGaugeRunInfo = new ValveOpeningRunInfoSettings(false, 1, 5, Stroke.Upscale, 5, 1, 2, 0, false);
            }
        }
        #region Properties In File
        private int _setPointsCount;
        [iProfileBinding()]
        public int SetPointsCount {
            get {
                return this._setPointsCount;
            }
            set {
                this._setPointsCount = value;
            }
        }

        private Stroke _stroke;
        [iProfileBinding()]
        public Stroke Stroke {
            get {
                return this._stroke;
            }
            set {
                this._stroke = value;
            }
        }

        private ushort _dwellTimeSeconds;
        [iProfileBinding()]
        public ushort DwellTimeSeconds {
            get {
                return this._dwellTimeSeconds;
            }
            set {
                this._dwellTimeSeconds = value;
            }
        }

        private ushort _readingCount;
        [iProfileBinding()]
        public ushort ReadingCount {
            get {
                return this._readingCount;
            }
            set {
                this._readingCount = value;
            }
        }
        private ushort _readingIntervalSeconds;
        [iProfileBinding()]
        public ushort ReadingIntervalSeconds {
            get {
                return this._readingIntervalSeconds;
            }
            set {
                this._readingIntervalSeconds = value;
            }
        }
        [iProfileBinding()]
        public int HartSupplyType {
            get {
                return this._hartSupplyType;
            }
            set {
                this._hartSupplyType = value;
            }
        }

        [iProfileBinding()]
        public bool LoopCurrent {
            get {
                return this._loopCurrent;
            }
            set {
                this._loopCurrent = value;
            }
        }
        #endregion
    }

}

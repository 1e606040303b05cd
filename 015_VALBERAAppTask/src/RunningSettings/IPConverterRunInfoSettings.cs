/*
 * Holds the run settings for an I/P converter test and keeps one shared static instance of them.
 * The settings are repeat count, set-point count, stroke direction, dwell time, and reading count
 * and interval. GetCategoryRunningInfo refreshes that instance from the profile file named by its
 * FileName, parsing each value under the section IPConverterRunInfoSettings. If the file is absent
 * nothing changes; if any value fails to parse, the static field is replaced by a fresh default
 * instance.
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
    public class IPConverterRunInfoSettings : RunInfoSettings {
        /// <summary>
        /// Passes category IPConverter and the repeat count to the base, with auto-zero always
        /// false.
        /// </summary>
        public IPConverterRunInfoSettings(ushort repeat,
                                                 int setpointsCount,
                                                 Stroke stroke,
                                                 ushort dwellTimeSeconds,
                                                 ushort readingCount,
                                                 ushort readingIntervalSeconds
            ) : base(InstrumentCategory.IPConverter, repeat, false) {

                                                         

            this.SetPointsCount = setpointsCount;
            this.Stroke = stroke;
            this.DwellTimeSeconds = dwellTimeSeconds;
            this.ReadingCount = readingCount;
            this.ReadingIntervalSeconds = readingIntervalSeconds;
            
        }

        /// <summary>
        /// Default: repeat 1, 5 set points, upscale stroke, 5 s dwell, 1 reading and 2 s between
        /// readings.
        /// </summary>
        public static IPConverterRunInfoSettings IPConverterRunInfo = new IPConverterRunInfoSettings(
            1, 5, Stroke.Upscale, 5, 1, 2);

        /// <summary>
        /// Writes the private fields directly, bypassing the setters. The stored values replace the
        /// defaults only after this is called.
        /// </summary>
        static public void GetCategoryRunningInfo() {
            try {
                string file = IPConverterRunInfo.FileName;
                if (File.Exists(file)) {
                    iProfile profile = new iProfile(file);
                    // ushort.Parse throws for missing, non-numeric or out-of-range text. For
                    // example, "70000" exceeds 65535 and raises OverflowException, which sends
                    // control to the catch block.
                    IPConverterRunInfo._dwellTimeSeconds = ushort.Parse(profile.GetValue("IPConverterRunInfoSettings", "DwellTimeSeconds"));
                    IPConverterRunInfo._readingCount = ushort.Parse(profile.GetValue("IPConverterRunInfoSettings", "ReadingCount"));
                    IPConverterRunInfo._readingIntervalSeconds = ushort.Parse(profile.GetValue("IPConverterRunInfoSettings", "ReadingIntervalSeconds"));
                    IPConverterRunInfo._setPointsCount = int.Parse(profile.GetValue("IPConverterRunInfoSettings", "SetPointsCount"));
                    // Stroke is stored as an integer and cast without a range check, so any
                    // integer becomes a Stroke value.
                    IPConverterRunInfo._stroke = (Stroke)int.Parse(profile.GetValue("IPConverterRunInfoSettings", "Stroke"));
                }
                else {
                    return;
                }
            }
            catch (Exception ex) {
                // Values parsed before the failure are lost with the old instance. Anyone still
                // holding that old reference keeps its partly updated fields.
                IPConverterRunInfo = new IPConverterRunInfoSettings(
           1, 5, Stroke.Upscale, 5, 1, 2);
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


        #endregion
    }

}

/*
 * Holds the run settings for digital gauge records: set-point count, stroke, dwell time, reading
 * count and reading interval, on top of the RunInfoSettings base. A single shared static instance
 * starts with fixed defaults. GetCategoryRunningInfo refreshes that instance from a profile file.
 * If the file is missing, the instance is left as it was; if the file exists, its values overwrite
 * the instance's fields. If any read or parse fails, the instance is replaced with the defaults.
 */
using VALBERA.App.Task.RunningSettings;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using System;
using System.IO;
using SelreFen.IO.Profile;

namespace VALBERA.UI.Documenting.RunInfoProfile
{
    //数字压力表记录信息设置
    public class DigitalGaugeRunInfoSettings : RunInfoSettings 
    {
        /// <summary>
        /// The category is fixed to Digital in the base call; repeat and autoZero go to the base
        /// class, and the remaining arguments go to this class's properties.
        /// </summary>
        public DigitalGaugeRunInfoSettings(bool autoZero,
                                      ushort repeat,
                                      int setpointsCount,
                                      Stroke stroke,
                                      ushort dwellTimeSeconds,
                                      ushort readingCount,
                                      ushort readingIntervalSeconds)
            : base(InstrumentCategory.Digital, repeat,autoZero)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadingCount = readingCount;
            ReadingIntervalSeconds = readingIntervalSeconds;
        }

        /// <summary>
        /// 获取种类运行信息
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                // The file the settings are saved to, in the RunInfo folder of the task profiles
                // directory.
                string path = DigitalGaugeRunInfo.FileName;
                if (File.Exists(path))
                {
                    // All five values are read from the "DialGaugeRunInfoSettings" section; the
                    // base settings autoZero and repeat are not read from the file.
                    iProfile profile = new iProfile(path);
                    // These lines write the backing fields of the shared instance directly, so the
                    // property setters are bypassed. If a later key fails to parse, the fields
                    // already written are discarded when the catch replaces the whole instance.
                    DigitalGaugeRunInfo._dwellTimeSeconds = ushort.Parse(profile.GetValue("DialGaugeRunInfoSettings", "DwellTimeSeconds"));
                    DigitalGaugeRunInfo._readingCount = ushort.Parse(profile.GetValue("DialGaugeRunInfoSettings", "ReadingCount"));
                    DigitalGaugeRunInfo._readingIntervalSeconds = ushort.Parse(profile.GetValue("DialGaugeRunInfoSettings", "ReadingIntervalSeconds"));
                    DigitalGaugeRunInfo._setPointsCount = int.Parse(profile.GetValue("DialGaugeRunInfoSettings", "SetPointsCount"));
                    // The stored integer is cast to Stroke without a range check, so an integer
                    // that matches no named Stroke value still loads.
                    DigitalGaugeRunInfo._stroke = (Stroke)int.Parse(profile.GetValue("DialGaugeRunInfoSettings", "Stroke"));
                }
                else
                    return;
            }
            catch (Exception)
            {
                // Any exception, for example non-numeric text or a value such as 70000 that
                // overflows ushort, replaces the shared instance. The replacement uses the same
                // defaults as the field initializer: 5 set points, UpAndDown, 5 s dwell, 1 reading
                // every 2 s, repeat 1 and no auto-zero.
                DigitalGaugeRunInfo = new DigitalGaugeRunInfoSettings(
                        autoZero: false,
                        repeat: 1,
                        setpointsCount: 5,
                        stroke: Stroke.UpAndDown,
                        dwellTimeSeconds: 5,
                        readingCount: 1,
                        readingIntervalSeconds: 2);
            }
        }

        /// <summary>
        /// This is the only count kept as an int; the other numeric settings are ushort.
        /// </summary>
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

        /// <summary>
        /// As a ushort, the dwell time ranges from 0 to 65535 seconds; a negative value in the
        /// profile makes ushort.Parse throw, which leads to the defaults.
        /// </summary>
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

        /// <summary>
        /// 当前压力仪表的记录信息
        /// </summary>
        public static DigitalGaugeRunInfoSettings DigitalGaugeRunInfo = new DigitalGaugeRunInfoSettings(
                                                               autoZero: false,
                                                               repeat: 1,
                                                               setpointsCount: 5,
                                                               stroke: Stroke.UpAndDown,
                                                               dwellTimeSeconds: 5,
                                                               readingCount: 1,
                                                               readingIntervalSeconds: 2);
    }
}

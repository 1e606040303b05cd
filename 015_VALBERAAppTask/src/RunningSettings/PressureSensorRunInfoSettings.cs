/*
 * Keeps the pressure sensor run settings in one static instance, PressureSensoRunInfo, which
 * starts with default values. GetCategoryRunningInfo reads each value from that instance's file
 * into the same instance. If the file is missing, the current values stay. If any read or parse
 * fails, the instance is replaced with a fresh default one. The properties carry iProfileBinding
 * so the profile code can find them.
 */
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Core;

namespace VALBERA.App.Task.RunningSettings
{
    internal class PressureSensorRunInfoSettings : RunInfoSettings
    {
        private int _setPointsCount;
        private Stroke _stroke;
        private ushort _dwellTimeSeconds;
        private ushort _readingCount;
        private ushort _readingIntervalSeconds;

        /// <summary>
        /// 读取配置文件
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                // The settings are read from the file they are saved to, and every key sits under
                // the section "PressureSensorRunInfoSettings".
                string path = PressureSensoRunInfo.FileName;

                // A missing file is not an error. The method returns and the values already in
                // memory stay in use.
                if (System.IO.File.Exists(path))
                {
                    iProfile config = new iProfile(path);


                    // Values are written one at a time. If a later key fails to parse, the earlier
                    // ones are already set, but the catch then replaces the whole instance, which
                    // discards them.
                    PressureSensoRunInfo._dwellTimeSeconds = ushort.Parse(config.GetValue("PressureSensorRunInfoSettings", "DwellTimeSeconds"));
                    PressureSensoRunInfo._readingCount = ushort.Parse(config.GetValue("PressureSensorRunInfoSettings", "ReadingCount"));
                    PressureSensoRunInfo._readingIntervalSeconds = ushort.Parse(config.GetValue("PressureSensorRunInfoSettings", "ReadingIntervalSeconds"));
                    PressureSensoRunInfo._setPointsCount = int.Parse(config.GetValue("PressureSensorRunInfoSettings", "SetPointsCount"));
                    // Stroke is stored in the file as an integer and cast back to the enum.
                    PressureSensoRunInfo._stroke = (Stroke)int.Parse(config.GetValue("PressureSensorRunInfoSettings", "Stroke"));
                    PressureSensoRunInfo.LoopCurrent = bool.Parse(config.GetValue("PressureSensorRunInfoSettings", "LoopCurrent"));
                }
                else
                {
                    return;
                }
            }
            catch (System.Exception)
            {
                // This uses the same defaults as the static initializer: no auto zero, repeat 1, 5
                // set points, one-way stroke, dwell 5 s, 1 reading, interval 2 s and loop current
                // on. A new object is assigned, so code that kept the old reference still sees the
                // old values.
                PressureSensoRunInfo = new PressureSensorRunInfoSettings(false, 1, 5, Stroke.Oneway, 5, 1, 2, true);
            }
        }

        [iProfileBinding()]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set
            {
                _setPointsCount = value;
            }
        }
        [iProfileBinding()]
        public Stroke Stroke
        {
            get { return _stroke; }
            set
            {
                _stroke = value;
            }
        }
        [iProfileBinding()]
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set
            {
                _dwellTimeSeconds = value;
            }
        }
        [iProfileBinding()]
        public ushort ReadingCount
        {
            get { return _readingCount; }
            set
            {
                _readingCount = value;
            }
        }
        [iProfileBinding()]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set
            {
                _readingIntervalSeconds = value;
            }
        }
        /// <summary>
        /// The initializer is overwritten by the constructor, which always sets LoopCurrent from
        /// its argument.
        /// </summary>
        private bool _loopCurrent = true; 
        [iProfileBinding()]
        public bool LoopCurrent
        {
            get { return _loopCurrent; }
            set
            {
                _loopCurrent = value;
            }
        }



        /// <summary>
        /// Created when the type is first used. GetCategoryRunningInfo fills it in or replaces it.
        /// </summary>
        public static PressureSensorRunInfoSettings PressureSensoRunInfo = new PressureSensorRunInfoSettings(false, 1, 5, Stroke.Oneway, 5, 1, 2, true);

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="autoZero">自动调零</param>
        /// <param name="setPointsCount">测试点数量</param>
        /// <param name="repeat">重复次数</param>
        /// <param name="stroke">测试模式</param>
        public PressureSensorRunInfoSettings(bool autoZero, ushort repeat,int setpointsCount, Stroke stroke, ushort dwellTimeSeconds,
            ushort readingCount, ushort readingIntervalSeconds, bool loopCurrent)
            : base(VALBERA.Documenting.Common.InstrumentCategory.PressureSensor, repeat, autoZero)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadingCount = readingCount;
            ReadingIntervalSeconds = readingIntervalSeconds;
            LoopCurrent = loopCurrent;
        }
    }
}

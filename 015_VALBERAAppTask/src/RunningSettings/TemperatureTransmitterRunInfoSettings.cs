/*
 * Holds the run parameters for temperature transmitter tests in one shared static instance and
 * reloads them from a profile file. GetCategoryRunningInfo reads each key of the
 * TemperatureTransmitterRunInfoSettings section into the fields of TransmitterRunInfo. A missing
 * file leaves the current values as they are. Any parse failure replaces the whole instance with
 * one built from the same defaults as the field initializer, so keep those two argument lists
 * identical.
 */
using VALBERA.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using System;
using System.IO;
using SelreFen.IO.Profile;

namespace VALBERA.App.Task.RunningSettings
{
    class TemperatureTransmitterRunInfoSettings : RunInfoSettings
    {
        /// <summary>
        /// Defaults in order: autoZero false, repeat 1, five set points, Up stroke, 5 s dwell, 1
        /// reading, 2 s interval, Current readout, HART supply 0 and loop current false, the last
        /// overriding the field's true initializer.
        /// </summary>
        public static TemperatureTransmitterRunInfoSettings TransmitterRunInfo = new TemperatureTransmitterRunInfoSettings(false, 1, 5, Stroke.Up, 5, 1, 2, ReadoutFormatType.Current, 0, false);

        int _setPointsCount;
        Stroke _stroke;
        ushort _dwellTimeSeconds;
        ushort _readingCount;
        ushort _readingIntervalSeconds;
        ReadoutFormatType _readoutFormat;

        /// <summary>
        /// Fields are written into the shared instance one at a time. If a later key fails to
        /// parse, some fields would already hold new values and others old ones, which is why the
        /// catch replaces the instance outright.
        /// </summary>
        public static void GetCategoryRunningInfo()
        {
            try
            {
                string path = TransmitterRunInfo.FileName;
                // With no file the method returns and every existing value, defaults included,
                // stays untouched.
                if (File.Exists(path))
                {
                    iProfile ip = new iProfile(path);
                    // ushort.Parse throws on text that is not a whole number or lies outside 0 to
                    // 65535, for example 70000, which lands in the catch and resets every setting.
                    TransmitterRunInfo._dwellTimeSeconds = ushort.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "DwellTimeSeconds"));
                    TransmitterRunInfo._hartSupplyType = int.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "HartSupplyType"));
                    TransmitterRunInfo._loopCurrent = bool.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "LoopCurrent"));
                    TransmitterRunInfo._readingCount = ushort.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "ReadingCount"));
                    TransmitterRunInfo._readingIntervalSeconds = ushort.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "ReadingIntervalSeconds"));
                    // The enum casts accept any integer, so a stored 7 becomes a ReadoutFormatType
                    // value with no named member rather than an error.
                    TransmitterRunInfo._readoutFormat = (ReadoutFormatType)int.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "ReadoutFormat"));
                    TransmitterRunInfo._setPointsCount = int.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "SetPointsCount"));
                    TransmitterRunInfo._stroke = (Stroke)int.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "Stroke"));
                    // ManualInput is the only key read with a "False" third argument; bool.Parse
                    // accepts True or False in any letter case.
                    TransmitterRunInfo.ManualInput = bool.Parse(ip.GetValue("TemperatureTransmitterRunInfoSettings", "ManualInput", "False"));
                }
                else
                    return;
            }
            catch (Exception)
            {
                // This replaces the object rather than its fields, so any holder of the previous
                // TransmitterRunInfo reference keeps the old object. ManualInput returns to false
                // because the constructor does not set it.
                TransmitterRunInfo = new TemperatureTransmitterRunInfoSettings(false, 1, 5, Stroke.Up, 5, 1, 2, ReadoutFormatType.Current, 0, false);
            }
        }

        /// <summary>
        /// 检测点数
        /// </summary>
        [iProfileBinding]
        public int SetPointsCount
        {
            get { return _setPointsCount; }
            set { _setPointsCount = value; }
        }

        /// <summary>
        /// 校准模式
        /// </summary>
        [iProfileBinding]
        public Stroke Stroke
        {
            get { return _stroke; }
            set { _stroke = value; }
        }


        /// <summary>
        /// 驻留时间
        /// </summary>
        [iProfileBinding]
        public ushort DwellTimeSeconds
        {
            get { return _dwellTimeSeconds; }
            set { _dwellTimeSeconds = value; }
        }

        /// <summary>
        /// 读取次数
        /// </summary>
        [iProfileBinding]
        public ushort ReadingCount
        {
            get { return _readingCount; }
            set { _readingCount = value; }
        }

        /// <summary>
        /// 读取间隔
        /// </summary>
        [iProfileBinding]
        public ushort ReadingIntervalSeconds
        {
            get { return _readingIntervalSeconds; }
            set { _readingIntervalSeconds = value; }
        }

        int _hartSupplyType = 0; //0:外供 1:内供
        /// <summary>
        /// HART供电模式
        /// </summary>
        [iProfileBinding]
        public int HartSupplyType
        {
            get { return _hartSupplyType; }
            set { _hartSupplyType = value; }
        }

        bool _loopCurrent = true;
        /// <summary>
        /// 回路电流恒流
        /// </summary>
        [iProfileBinding]
        public bool LoopCurrent
        {
            get { return _loopCurrent; }
            set { _loopCurrent = value; }
        }

        /// <summary>
        /// 表单打印
        /// </summary>
        [iProfileBinding]
        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
            set { _readoutFormat = value; }
        }

        [iProfileBinding]
        public bool ManualInput { get; set; }

        /// <summary>
        /// autoZero and repeat go to the base class with the instrument category. The other
        /// arguments pass through setters that store them without checks, so assignment order does
        /// not matter.
        /// </summary>
        public TemperatureTransmitterRunInfoSettings(bool autoZero, ushort repeat,
          int setpointsCount,
            Stroke stroke,
            ushort dwellTimeSeconds,
            ushort readingCount,
            ushort readingIntervalSeconds,
            ReadoutFormatType readoutFormat,
            int hartSupplyType,
            bool loopcurrent) : base(InstrumentCategory.TemperatureTransmitter, repeat, autoZero)
        {
            SetPointsCount = setpointsCount;
            Stroke = stroke;
            ReadingCount = readingCount;
            ReadingIntervalSeconds = readingIntervalSeconds;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadoutFormat = readoutFormat;
            HartSupplyType = hartSupplyType;
            LoopCurrent = loopcurrent;
        }

       

    }
}

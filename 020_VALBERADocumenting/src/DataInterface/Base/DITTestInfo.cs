using System.Collections.Generic;
using ProtoBuf;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Base.TestInfo;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.DataInterface.Base
{
    /// <summary>
    /// How an instrument was last tested, as stored (TTestInfo).
    /// </summary>
    [ProtoContract]
    public class DITTestInfo
    {
        /// <summary>
        /// Which kind of process settings is stored.
        /// </summary>
        public enum SettingsKind
        {
            Process = 0,
            Transmitter = 1,
            DialGauge = 2
        }

        [ProtoMember(1)]
        public bool IndicationEnable { get; set; }
        [ProtoMember(2)]
        public bool HasProcessSetting { get; set; }
        [ProtoMember(3)]
        public SettingsKind Kind { get; set; }
        [ProtoMember(4)]
        public ushort Repeats { get; set; }
        [ProtoMember(5)]
        public Stroke ProcessMode { get; set; }
        [ProtoMember(6)]
        public ushort ReadingTimes { get; set; }
        [ProtoMember(7)]
        public ushort DwellTimeSeconds { get; set; }
        [ProtoMember(8)]
        public ushort ReadingIntervalSeconds { get; set; }
        [ProtoMember(9)]
        public List<double> PointValues { get; set; }
        [ProtoMember(10)]
        public List<int> PointDecimals { get; set; }
        [ProtoMember(11)]
        public bool LoopCurrent { get; set; }
        [ProtoMember(12)]
        public ReadoutFormatType ReadoutFormat { get; set; }
        [ProtoMember(13)]
        public bool TapEnable { get; set; }

        public DITTestInfo()
        {
            PointValues = new List<double>();
            PointDecimals = new List<int>();
        }

        public DITTestInfo(TTestInfo info)
            : this()
        {
            IndicationEnable = info.IndicationEnable;
            TProcessTestSettings settings = info.ProcessSetting;
            HasProcessSetting = settings != null;
            if (settings == null)
                return;
            Repeats = settings.Repeats;
            ProcessMode = settings.ProcessMode;
            ReadingTimes = settings.ReadingTimes;
            DwellTimeSeconds = settings.DwellTimeSeconds;
            ReadingIntervalSeconds = settings.ReadingIntervalSeconds;
            foreach (TPoint point in settings.TestPointList)
            {
                PointValues.Add(point.Value);
                PointDecimals.Add(point.Decimals);
            }
            if (settings is TTransmitterProcessTestSettings)
            {
                Kind = SettingsKind.Transmitter;
                LoopCurrent = ((TTransmitterProcessTestSettings)settings).LoopCurrent;
            }
            else if (settings is TDialGaugeProcessTestSettings)
            {
                Kind = SettingsKind.DialGauge;
                ReadoutFormat = ((TDialGaugeProcessTestSettings)settings).ReadoutFormat;
                TapEnable = ((TDialGaugeProcessTestSettings)settings).TapEnable;
            }
        }

        public static implicit operator DITTestInfo(TTestInfo info)
        {
            return info == null ? null : new DITTestInfo(info);
        }

        public static implicit operator TTestInfo(DITTestInfo info)
        {
            if (info == null)
                return null;
            TProcessTestSettings settings = null;
            if (info.HasProcessSetting)
            {
                List<TPoint> points = new List<TPoint>();
                for (int i = 0; info.PointValues != null && i < info.PointValues.Count; i++)
                {
                    int decimals = info.PointDecimals != null && i < info.PointDecimals.Count ? info.PointDecimals[i] : 0;
                    points.Add(new TPoint(info.PointValues[i], decimals));
                }
                switch (info.Kind)
                {
                    case SettingsKind.Transmitter:
                        settings = new TTransmitterProcessTestSettings(info.Repeats, info.ProcessMode, info.ReadingTimes,
                            info.DwellTimeSeconds, info.ReadingIntervalSeconds, points, info.LoopCurrent);
                        break;
                    case SettingsKind.DialGauge:
                        settings = new TDialGaugeProcessTestSettings(info.Repeats, info.ProcessMode, info.ReadingTimes,
                            info.DwellTimeSeconds, info.ReadingIntervalSeconds, info.ReadoutFormat, info.TapEnable, points);
                        break;
                    default:
                        settings = new TProcessTestSettings(info.Repeats, info.ProcessMode, info.ReadingTimes,
                            info.DwellTimeSeconds, info.ReadingIntervalSeconds, points);
                        break;
                }
            }
            return new TTestInfo(info.IndicationEnable, settings);
        }
    }
}

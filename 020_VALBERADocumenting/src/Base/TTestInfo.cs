using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;

namespace VALBERA.Documenting.Base
{
    /// <summary>
    /// How an instrument was last tested: the process settings, and whether the indication is
    /// recorded too.
    /// </summary>
    public class TTestInfo
    {
        public TTestInfo(TProcessTestSettings processSetting)
            : this(true, processSetting)
        {
        }

        public TTestInfo(bool indicationEnable, TProcessTestSettings processSetting)
        {
            IndicationEnable = indicationEnable;
            ProcessSetting = processSetting;
        }

        public bool IndicationEnable { get; set; }

        public TProcessTestSettings ProcessSetting { get; set; }
    }

    /// <summary>
    /// A process test: the set points, run Repeats times in the stroke ProcessMode, each point
    /// held DwellTimeSeconds and read ReadingTimes times ReadingIntervalSeconds apart.
    /// </summary>
    public class TProcessTestSettings
    {
        public TProcessTestSettings(ushort repeats, Stroke processMode, ushort readingTimes, ushort dwellTimeSeconds,
            ushort readingIntervalSeconds, List<TPoint> testPointList)
        {
            Repeats = repeats;
            ProcessMode = processMode;
            ReadingTimes = readingTimes;
            DwellTimeSeconds = dwellTimeSeconds;
            ReadingIntervalSeconds = readingIntervalSeconds;
            TestPointList = testPointList == null ? new List<TPoint>() : new List<TPoint>(testPointList);
        }

        public ushort Repeats { get; set; }
        public Stroke ProcessMode { get; set; }
        public ushort ReadingTimes { get; set; }
        public ushort DwellTimeSeconds { get; set; }
        public ushort ReadingIntervalSeconds { get; set; }
        public List<TPoint> TestPointList { get; private set; }
    }

    /// <summary>
    /// A set point of a test, with the decimals it is shown with.
    /// </summary>
    public class TPoint : TValue
    {
        public TPoint(double value, int decimals)
            : base(value, decimals)
        {
        }

        public TPoint(TValue value)
            : base(value == null ? 0 : value.Value, value == null ? 0 : value.Decimals)
        {
        }

        /// <summary>
        /// The set value the point stands for.
        /// </summary>
        public TValue SetValue
        {
            get { return this; }
        }
    }

    /// <summary>
    /// A dial gauge's process test: how the readout is entered, and whether the gauge is tapped
    /// before it is read. (It sits in this namespace, where the dial gauge forms look for it.)
    /// </summary>
    public class TDialGaugeProcessTestSettings : TProcessTestSettings
    {
        public TDialGaugeProcessTestSettings(ushort repeats, Stroke processMode, ushort readingTimes, ushort dwellTimeSeconds,
            ushort readingIntervalSeconds, ReadoutFormatType readoutFormat, bool tapEnable, List<TPoint> testPointList)
            : base(repeats, processMode, readingTimes, dwellTimeSeconds, readingIntervalSeconds, testPointList)
        {
            ReadoutFormat = readoutFormat;
            TapEnable = tapEnable;
        }

        public ReadoutFormatType ReadoutFormat { get; set; }
        public bool TapEnable { get; set; }
    }
}

namespace VALBERA.Documenting.Base.TestInfo
{
    /// <summary>
    /// A transmitter's process test; LoopCurrent tells whether the calibrator powers the loop.
    /// </summary>
    public class TTransmitterProcessTestSettings : TProcessTestSettings
    {
        public TTransmitterProcessTestSettings(ushort repeats, Stroke processMode, ushort readingTimes, ushort dwellTimeSeconds,
            ushort readingIntervalSeconds, List<TPoint> testPointList, bool loopCurrent)
            : base(repeats, processMode, readingTimes, dwellTimeSeconds, readingIntervalSeconds, testPointList)
        {
            LoopCurrent = loopCurrent;
        }

        public bool LoopCurrent { get; set; }
    }
}

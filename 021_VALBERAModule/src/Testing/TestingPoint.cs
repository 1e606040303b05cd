using SelreFen.Application.Core;

using VALBERA.Module.Base;

namespace VALBERA.Module.Testing
{
    /// <summary>
    /// One point of an auto test: the value to output, its unit, how long to dwell there and
    /// where the point stands in the test (repeat, position in the process, direction).
    /// </summary>
    public class TestingPoint
    {
        public TestingPoint(TValue point, Unit pointUnit, int dwellTimeSeconds)
        {
            Point = point;
            PointUnit = pointUnit;
            DwellTimeSeconds = dwellTimeSeconds;
            Repeats = 1;
            ProcessCount = 1;
            IsUpProcess = true;
        }

        public TValue Point { get; private set; }

        public Unit PointUnit { get; private set; }

        public int DwellTimeSeconds { get; private set; }

        /// <summary>
        /// Raised when the dwell time at this point has passed.
        /// </summary>
        public OnTargetArrivalChangedEventHandler TargetDelayArrivedTick { get; set; }

        public int RepeatIndex { get; set; }

        public int Repeats { get; set; }

        public int ProcessIndex { get; set; }

        public int ProcessCount { get; set; }

        public bool IsUpProcess { get; set; }

        public bool IsLastInProcess { get; set; }
    }
}

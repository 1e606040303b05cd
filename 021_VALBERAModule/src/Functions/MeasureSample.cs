using System;

using VALBERA.Core.Stability;

namespace VALBERA.Module.Functions
{
    /// <summary>
    /// The most recent readings of a channel in a ring buffer, with the statistics the stability
    /// check reads: stable while the readings' peak-to-peak stays within twice the tolerance.
    /// </summary>
    public class MeasureSample
    {
        private readonly object locker = new object();
        private SampledData data;
        private TypicalStatistics statistics;
        private double stability = double.NaN;
        private double deviation = double.NaN;

        public MeasureSample()
        {
            Configure(330, 2, double.NaN, double.NaN);
        }

        public IStatistics Statistics
        {
            get { return statistics; }
        }

        /// <summary>
        /// Keeps stableSeconds of samples taken every intervalMs; old samples are dropped.
        /// </summary>
        public void Configure(int intervalMs, int stableSeconds, double upperTolerance, double lowerTolerance)
        {
            int capacity = Math.Max(2, (int)Math.Ceiling(stableSeconds * 1000.0 / Math.Max(1, intervalMs)));
            lock (locker)
            {
                stability = upperTolerance;
                deviation = lowerTolerance;
                data = new SampledData(capacity);
                statistics = new TypicalStatistics(data, -1, 0);
                statistics.UpdateStatisticInfo(stability, deviation);
            }
        }

        public void Add(double value)
        {
            lock (locker)
            {
                int next = (statistics.Head + 1) % data.Capacity;
                data.Datas[next] = value;
                if (statistics.Count < data.Capacity)
                    statistics.EndIncrement();
                else
                    statistics.MoveForward();
            }
        }

        public void Clear()
        {
            lock (locker)
            {
                statistics = new TypicalStatistics(data, -1, 0);
                statistics.UpdateStatisticInfo(stability, deviation);
            }
        }
    }
}

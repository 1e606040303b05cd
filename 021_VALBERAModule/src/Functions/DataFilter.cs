using System;
using System.Collections.Generic;

namespace VALBERA.Module.Functions
{
    /// <summary>
    /// Smooths a channel's readings while its filter is enabled: FirstOrder moves 1/Depth of the
    /// way to each new reading, Average takes the mean of the last Depth readings. A step larger
    /// than JumpFraction of the span restarts the filter so real changes show at once.
    /// </summary>
    public class DataFilter
    {
        public const double JumpFraction = 0.01;

        private readonly object locker = new object();
        private readonly Queue<double> window = new Queue<double>();
        private double last = double.NaN;
        private FilterConfig config;

        public bool ChannelSupport { get; private set; }

        public FilterConfig Config
        {
            get { return config; }
            set
            {
                if (value != null && value != config)
                {
                    config = value;
                    Clear();
                }
            }
        }

        public bool IsRunning
        {
            get { return ChannelSupport && config != null && config.Enable; }
        }

        public DataFilter(bool support, FilterConfig config)
        {
            ChannelSupport = support;
            Config = config;
        }

        public void Clear()
        {
            lock (locker)
            {
                window.Clear();
                last = double.NaN;
            }
        }

        /// <summary>
        /// The filtered value for a new reading; the reading itself while the filter is off.
        /// </summary>
        public double GetFilterResult(double value, double span)
        {
            if (!IsRunning || double.IsNaN(value) || double.IsInfinity(value))
            {
                Clear();
                return value;
            }
            lock (locker)
            {
                if (double.IsNaN(last) || Math.Abs(value - last) > Math.Abs(span) * JumpFraction)
                {
                    window.Clear();
                    window.Enqueue(value);
                    last = value;
                    return value;
                }
                int depth = Math.Max(1, config.Depth);
                if (config.FilterType == FilterType.Average)
                {
                    window.Enqueue(value);
                    while (window.Count > depth)
                        window.Dequeue();
                    double sum = 0;
                    foreach (double v in window)
                        sum += v;
                    last = sum / window.Count;
                }
                else
                {
                    last = last + (value - last) / depth;
                }
                return last;
            }
        }
    }
}

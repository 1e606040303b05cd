using System;
using System.Drawing;

using VALBERA.Module.Base;
using VALBERA.Module.Functions;

namespace VALBERA.Module.BaseChannels
{
    /// <summary>
    /// Base of the current clamp channels: a measuring channel with filter, tare and stability
    /// detection over its recent samples.
    /// </summary>
    public abstract class CurrentClampChannel : BaseChannel
    {
        private DataFilter filter;
        private TareFunction tareFunc;

        protected CurrentClampChannel(Guid id, string name, FunctionType functionType, Image image, Image activeImage)
            : base(id, name, functionType, image, activeImage)
        {
            MeasureFuncSample = new MeasureSample();
        }

        public override ChannelType ChannelType { get { return ChannelType.CurrentClamp; } }

        public override bool IsCanMeasure { get { return true; } }

        public virtual DataFilter Filter
        {
            get
            {
                if (filter == null)
                    filter = new DataFilter(FilterSupport, ChannelSettings != null ? ChannelSettings.FilterConfig : null);
                return filter;
            }
        }

        public virtual TareFunction TareFunc
        {
            get
            {
                if (tareFunc == null)
                    tareFunc = new TareFunction(TareSupport, ChannelSettings != null ? ChannelSettings.TareConfig : null);
                return tareFunc;
            }
        }

        public MeasureSample MeasureFuncSample { get; private set; }

        /// <summary>
        /// Takes a reading from the clamp: raw then trimmed value.
        /// </summary>
        public abstract bool SetProcessValues(params double[] processValues);

        public bool IsStableRunning
        {
            get
            {
                return StableSupport && ChannelSettings != null && ChannelSettings.StableConfig != null
                    && ChannelSettings.StableConfig.Enable;
            }
        }

        protected void UpdateMeasureSamples(int intervalMs, int stableSeconds, double upperTolerance, double lowerTolerance)
        {
            MeasureFuncSample.Configure(intervalMs, stableSeconds, upperTolerance, lowerTolerance);
        }

        protected void AddMeasureSampleData(double value)
        {
            MeasureFuncSample.Add(value);
        }

        protected void ClearMeasureSampleData()
        {
            MeasureFuncSample.Clear();
        }
    }
}

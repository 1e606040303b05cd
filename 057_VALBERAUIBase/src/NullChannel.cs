using System;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;

namespace VALBERA.UI.Base
{
    /// <summary>
    /// The placeholder ChannelManager parks in a calibrator slot that no channel holds (when a
    /// temperature channel gives way to its counterpart): it measures and sources nothing; its
    /// range is the one given and its value is what SetProcessValues last set (NaN at start).
    /// </summary>
    public class NullChannel : BaseChannel
    {
        public NullChannel(string name, TRange range)
            : this(name, range, false)
        {
        }

        public NullChannel(string name, TRange range, bool isSource)
            : base(Guid.Empty, name, FunctionType.Unknown, null, null)
        {
            IsSource = isSource;
            Range = range;
            InnerRange = range;
            PV = new TVar(range);
            PV.Value = double.NaN;
        }

        /// <summary>
        /// Whether it stands in the source slot (else in the measure slot).
        /// </summary>
        public bool IsSource { get; private set; }

        /// <summary>
        /// Shows the first value given as the process value.
        /// </summary>
        public bool SetProcessValues(params double[] processValues)
        {
            if (processValues == null || processValues.Length == 0)
                return false;
            PV.Value = processValues[0];
            TriggerOnProcessValueChanged();
            return true;
        }
    }
}

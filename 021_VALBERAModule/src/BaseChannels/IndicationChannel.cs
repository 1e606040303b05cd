using System;

using VALBERA.Module.Base;
using VALBERA.Module.Common;

namespace VALBERA.Module.BaseChannels
{
    /// <summary>
    /// What an instrument indicates and the operator reads off it (a dial gauge's pointer, a
    /// display), as a channel: no module measures it; its value is the one entered
    /// (SetProcessValues), in the instrument's range. A channel the operator sets by hand, the
    /// input of a loop instrument, can source (SetCanSource).
    /// </summary>
    public class IndicationChannel : BaseChannel
    {
        private bool canSource = false;

        public IndicationChannel(string taskName, TRange range)
            : base(Guid.NewGuid(), taskName, FunctionType.Unknown, null, null)
        {
            Range = range;
            PV = new TVar(range);
            TaredVar = PV;
            IsOnline = true;
        }

        public override bool IsIndication { get { return true; } }

        public override bool IsCanSource { get { return canSource; } }

        /// <summary>
        /// Makes the channel one the operator sets: a value to reach is then entered as its
        /// value.
        /// </summary>
        public void SetCanSource()
        {
            canSource = true;
        }

        /// <summary>
        /// Takes the value indicated (the first given) in the range's unit.
        /// </summary>
        public bool SetProcessValues(params double[] processValues)
        {
            if (processValues == null || processValues.Length == 0)
                return false;
            TVar.SetValue(PV, processValues[0]);
            TriggerOnProcessValueChanged();
            TriggerOnTaredVarChanged(TaredVar);
            return true;
        }
    }
}

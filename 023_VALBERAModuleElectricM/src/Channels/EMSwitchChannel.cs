using System;
using System.Collections.Generic;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Resources;
using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricM.Channels
{
    /// <summary>
    /// The switch input of the electrical measure module: the module reports the contact on its
    /// switch item (non-zero is closed). Each change of the contact is an action; while a source
    /// channel is attached (OnGetSourceValue), the action holds the value the source gave at that
    /// moment, which the switch tests read as the set and reset points.
    /// </summary>
    public class EMSwitchChannel : ElectricMChannel
    {
        private readonly List<SwitchAction> _actionList = new List<SwitchAction>();

        public event OnSwitchStatusChangedEventHandler OnSwitchStatusChanged;

        /// <summary>
        /// The source whose value is taken at each switch action; null records no actions.
        /// </summary>
        public IGetSourceValue OnGetSourceValue { get; set; }

        public SwitchStatus CurrentStatus { get; private set; }

        /// <summary>
        /// The actions since the last LoadData or Clear, oldest first.
        /// </summary>
        public List<SwitchAction> ActionList { get { return _actionList; } }

        public EMSwitchChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 5), "Switch", FunctionType.EM_Switch, (int)ElectricityM.ItemCodes.Switch,
            new TRange("", 1, 0, 1, Unit.Empty, "", 0, 1, 1), new TRange("", 1, 0, 1, Unit.Empty, "", 0, 1, 1),
            ImagesManager.Channel.Ch_Switch_Small, ImagesManager.Channel.Ch_Switch_Small_Active)
        {
            StatisticSupport = FilterSupport = ScaleSupport = TareSupport = false;
            TaskName = StringsManager.GetString("Switch");
        }

        public override bool Load(bool noSave, ChannelConfig config)
        {
            bool isEnabled = OnGetLoopPowerEnabled != null && OnGetLoopPowerEnabled();
            if (!ElectricityM.Commands.SetMeasureItem(ItemCode, false, isEnabled))
                return false;
            if (!noSave)
                EMChannelProfile.ChannelType = FunctionType;
            return true;
        }

        /// <summary>
        /// Starts a new record of actions from the present contact.
        /// </summary>
        public void LoadData()
        {
            _actionList.Clear();
            Raise(null);
        }

        public void Clear()
        {
            _actionList.Clear();
        }

        public override bool SetProcessValues(params double[] processValues)
        {
            if (processValues == null || processValues.Length < 2)
                return false;
            SwitchStatus status = processValues[1] != 0 ? SwitchStatus.Closed : SwitchStatus.Open;
            if (status == CurrentStatus)
                return true;
            CurrentStatus = status;
            SwitchAction[] actions = null;
            IGetSourceValue source = OnGetSourceValue;
            if (source != null)
            {
                TValue value;
                Unit unit;
                bool isAbsolute;
                source.GetSourceValue(out value, out unit, out isAbsolute);
                SwitchAction action = new SwitchAction(status, value, unit, isAbsolute);
                _actionList.Add(action);
                actions = new SwitchAction[] { action };
            }
            Raise(actions);
            return true;
        }

        private void Raise(SwitchAction[] actions)
        {
            OnSwitchStatusChangedEventHandler handler = OnSwitchStatusChanged;
            if (handler != null)
                handler(CurrentStatus, actions);
        }
    }
}

/*
 * Adapts an EMSwitchChannel to the TestChannel base: nearly every overridden property reads
 * straight through to the wrapped channel, so values reflect its current state rather than a copy.
 * The constructor subscribes to the channel's switch-status event, and the handler caches the
 * latest status and re-raises it with one action. UnRegisterEvents detaches that handler.
 */
using System;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Channels;

namespace VALBERA.App.Task.TestForm.Channels
{
    public class SwitchTestChannel : TestChannel
    {
        /// <summary>
        /// Assigned only in the constructor; a null channel makes the constructor throw when
        /// UnRegisterEvents dereferences it.
        /// </summary>
        private readonly EMSwitchChannel _channel = null;

        public EMSwitchChannel Channel
        {
            get { return _channel; }
        }

        public override double Lrv
        {
            get { return _channel.LRV; }
        }


        public override double Urv
        {
            get { return _channel.URV; }
        }

        /// <summary>
        /// Changed only by the event handler, so it holds the enum's default until the first
        /// notification arrives.
        /// </summary>
        private SwitchStatus _switchStatus;

        public SwitchStatus SwitchStatus
        {
            get { return _switchStatus; }
        }

        public override System.Drawing.Image Image
        {
            get { return _channel.Image; }
        }

        public override System.Drawing.Image ActiveImage
        {
            get { return _channel.ActiveImage; }
        }

        public override string RangeTextWithoutUnit
        {
            get { return _channel.Range.Name; }
        }

        public override string RangeText
        {
            get { return _channel.Range.RangeText; }
        }

        public override bool IsOverRange
        {
            get { return _channel.IsOverRange; }
        }

        public override bool IsCanMeasure
        {
            get { return _channel.IsCanMeasure; }
        }

        public override bool IsCanSource
        {
            get { return _channel.IsCanSource; }
        }

        public override bool IsCanAutoSource
        {
            get { return _channel.IsCanAutoSource; }
        }

        public override bool ZeroEnable
        {
            get { return _channel.ZeroEnable; }
        }

        public override bool IsIndication { get { return _channel.IsIndication; } }

        public SwitchTestChannel(EMSwitchChannel channel)
        {
            _channel = channel;
            // Removing before adding means this handler is attached once; removing a handler that
            // was never attached does nothing.
            UnRegisterEvents();
            channel.OnSwitchStatusChanged += Entity_OnSwitchStatusChanged;
        }

        private void Entity_OnSwitchStatusChanged(SwitchStatus status, params SwitchAction[] swActions)
        {
            _switchStatus = status;
            // The status is stored even with no actions, but the event is raised only when at
            // least one action arrives; with two actions, only the first is forwarded.
            if (swActions != null && swActions.Length > 0)
            {
                var action = swActions[0];
                TriggerSwitchStatusChangedEvent(status, action);
            }
        }

        public override void UnRegisterEvents()
        {
            // After this, SwitchStatus stops updating while the pass-through properties keep
            // working.
            _channel.OnSwitchStatusChanged -= Entity_OnSwitchStatusChanged;
        }
    }
}

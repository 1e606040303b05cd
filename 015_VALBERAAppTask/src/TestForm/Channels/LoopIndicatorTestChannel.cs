/*
 * Adapts an ElectricSChannel to the TestChannel interface for a loop indicator. Range, images,
 * unit, PV and capability flags are read straight from the wrapped channel on each access. The
 * constructor subscribes to the channel's OnTaredVarChanged and calls the handler once at once.
 * Each tared-value change then raises the PV-text-changed event with the current PVText and PV.
 * Output requests are forwarded only when the channel reports it can source or auto-source.
 */
using System;
using SelreFen.Application.Core;
using VALBERA.Module.Base;
using VALBERA.Module.ElectricS.Channels;
using System.Drawing;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;


namespace VALBERA.App.Task.TestForm.Channels
{    public class LoopIndicatorTestChannel : TestChannel    
        
    {        
        private ElectricSChannel _channel = null;
        /// <summary>
        /// ScaledValue is a plain stored int; no method here reads or writes it.
        /// </summary>
        private int _scaledValue;

        public ElectricSChannel Channel { get { return _channel; } }
        public override double Lrv { get { return _channel.Range.LRV; } }
        public override double Urv { get { return _channel.Range.URV; } }
        public override Image Image { get { return _channel.Image; } }
        public override Image ActiveImage { get { return _channel.ActiveImage; } }
        public override string RangeTextWithoutUnit { get { return _channel.Range.RangeTextWithoutUnit; } }
        public override string RangeText { get { return _channel.Range.RangeText; } }
        public override String UnitText { get { return _channel.UnitName; } }
        public override String PVText { get { return _channel.PVText; } }
        /// <summary>
        /// A new TValue is built on every read from the channel PV's value and decimals, so callers
        /// get a snapshot rather than the live object.
        /// </summary>
        public override TValue PV { get { return new TValue(_channel.PV.Value, _channel.PV.Decimals); } }
        public override bool IsOverRange { get { return false; } }
        public override bool IsCanMeasure { get { return _channel.IsCanMeasure; } }
        public override bool IsCanSource { get { return _channel.IsCanSource; } }
        public override bool IsCanAutoSource { get { return _channel.IsCanAutoSource; } }
        public override bool ZeroEnable { get { return _channel.ZeroEnable; } }
        public override bool IsIndication
        {
            get { return true; }
        }

        public int ScaledValue
        {
            get { return _scaledValue; }
            set { _scaledValue = value; }
        }

        #region ctor
        public LoopIndicatorTestChannel(ElectricSChannel channel)
        {
            _channel = channel;
            // Removing the handler first means a second subscription cannot stack on the channel.
            // C# delegates compare equal by target and method, so removing a freshly made delegate
            // detaches the earlier one, and removing one that was never added does nothing.
            this.UnRegisterEvents();
            _channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
            // Calling the handler once here fires the PV text event for the current value, so
            // listeners get an initial reading without waiting for the first change.
            _channel_OnTaredVarChanged(_channel, _channel.TaredVar);
        }

        void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            this.TriggerPVTextChangedEvent(PVText, PV);
        }

        #endregion

        #region Methods
        /// <summary>
        /// When IsCanSource is false, the channel is not touched and false is returned.
        /// </summary>
        public override bool StartOutput(double tartgetValue)
        {
            if (IsCanSource)
            {
                return Channel.StartOutput(tartgetValue);
            }
            return false;
        }
        /// <summary>
        /// This overload checks IsCanAutoSource rather than IsCanSource, then calls the same
        /// single-argument StartOutput on the channel with the target value.
        /// </summary>
        public override bool StartOutput(double targetValue, int delaySec, TargetDelayArrivedTick targetDelayArrivedTick)
        {
            if (IsCanAutoSource)
            {
                return Channel.StartOutput(targetValue);
            }
            return false;
        }
        /// <summary>
        /// The result is the channel's IsCanSource flag; no call is made on the channel.
        /// </summary>
        public override bool StopSource()
        {
            return IsCanSource;
        }
        public override void UnRegisterEvents()
        {
            // The null check covers a call made before a channel is assigned; the removal matches
            // the constructor's handler through delegate equality.
            if (_channel != null)
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
        }
        #endregion
    }
}

/*
 * Adapts an IndicationChannel to the TestChannel interface. Range limits, images, texts, PV and
 * capability flags are read straight from the wrapped channel. The tapped, readout-format and
 * temperature-coefficient settings are fixed at construction. The constructor subscribes to the
 * channel's tared-value change and fires the handler once, so PV text listeners receive the
 * current reading immediately. UnRegisterEvents detaches that handler.
 */
using System;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.Common;
using System.Drawing;

namespace VALBERA.App.Task.TestForm.Channels {
    public class IndicationTestChannel : TestChannel {
        /// <summary>
        /// Set only by the constructor, and dereferenced by every delegating member; a null channel
        /// fails in the constructor at the event subscription.
        /// </summary>
        private IndicationChannel _channel = null;
        public IndicationChannel Channel { get { return _channel; } }

        public override double Lrv {
            get { return _channel.Range.LRV; }
        }

        public override double Urv {
            get { return _channel.Range.URV; }
        }

        private bool _tappedEnable = false;
        public bool TappedEnable {
            get { return _tappedEnable; }
        }
        private ReadoutFormatType _readoutFormat;
        public ReadoutFormatType ReadoutFormat {
            get { return _readoutFormat; }
        }

        private bool _temCoeffiEnable = false;
        public bool TemCoeffiEnable {
            get { return _temCoeffiEnable; }
        }

        public override Image Image {
            get { return _channel.Image; }
        }

        public override Image ActiveImage {
            get { return _channel.ActiveImage; }
        }
        public override string RangeTextWithoutUnit {
            get { return _channel.Range.RangeTextWithoutUnit; }
        }

        public override string RangeText {
            get { return _channel.Range.RangeText; }
        }

        public override string UnitText {
            get { return _channel.UnitName; }
        }

        public override string PVText {
            get { return _channel.PVText; }
        }

        /// <summary>
        /// Returns a new TValue on each read, built from the wrapped PV's value and decimal count.
        /// </summary>
        public override TValue PV {
            get { return new TValue(_channel.PV.Value, _channel.PV.Decimals); }
        }

        /// <summary>
        /// Fixed to false: this channel type never reports over-range.
        /// </summary>
        public override bool IsOverRange { get { return false; } }

        public override bool IsCanMeasure { get { return _channel.IsCanMeasure; } }

        public override bool IsCanSource { get { return _channel.IsCanSource; } }

        public override bool IsCanAutoSource { get { return _channel.IsCanAutoSource; } }

        public override bool ZeroEnable { get { return _channel.ZeroEnable; } }

        public override bool IsIndication { get { return _channel.IsIndication; } }

        private int _scaledValue;
        public int ScaledValue {
            get { return _scaledValue; }
            set { _scaledValue = value; }
        }

        public IndicationTestChannel(IndicationChannel channel, bool tapped, ReadoutFormatType readoutFormat, bool temCoeffiEnable) : base() {
            this._channel = channel;
            this._tappedEnable = tapped;
            this._readoutFormat = readoutFormat;
            this._temCoeffiEnable = temCoeffiEnable;
            // Detaches the tared-value handler before attaching it, so the handler ends up
            // registered once.
            UnRegisterEvents();
            _channel.OnTaredVarChanged += _channel_OnTaredVarChanged;
            // Invokes the handler directly once, so the current PV text and value reach listeners
            // without waiting for the first change.
            _channel_OnTaredVarChanged(_channel, _channel.TaredVar);
        }

        /// <summary>
        /// Ignores the sender and the new value; it re-reads PVText and PV from the wrapped channel
        /// and raises the base PV-text event.
        /// </summary>
        private void _channel_OnTaredVarChanged(Module.Base.IChannel sender, TVar value) {
            TriggerPVTextChangedEvent(PVText, PV);
        }

        /// <summary>
        /// Forwards the target to SetProcessValues only when the channel can source; otherwise it
        /// reports failure without touching the channel.
        /// </summary>
        public override bool StartOutput(double tartgetValue) {
            if (IsCanSource) {
                return Channel.SetProcessValues(tartgetValue);
            }
            return false;
        }

        /// <summary>
        /// The delay and tick callback are not used; the auto-source capability gates the same
        /// SetProcessValues call.
        /// </summary>
        public override bool StartOutput(double targetValue, int delaySec, TargetDelayArrivedTick targetDelayArrivedTick) {
            if (IsCanAutoSource) {
                return Channel.SetProcessValues(targetValue);
            }
            return false;
        }

        public override bool StopSource() {
            return IsCanSource;
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect in .NET, so repeated calls do no
        /// harm; the null check covers a missing channel.
        /// </summary>
        public override void UnRegisterEvents() {
            if (_channel != null)
                _channel.OnTaredVarChanged -= _channel_OnTaredVarChanged;
        }
    }
}

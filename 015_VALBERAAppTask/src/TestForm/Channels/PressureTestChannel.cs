/*
 * Wraps a PressureChannel so it can be used as a TestChannel, passing most properties straight
 * through to the wrapped channel. The constructor subscribes to the channel's tared-value,
 * stability and over-range events and forwards them as this object's PV, IsStabled and over-range
 * notifications. UnRegisterEvents detaches them again, which matters if the channel outlives the
 * wrapper, because its events keep referring to it. Range text without unit comes from the channel
 * for I/P converters; for other categories it is rebuilt from the channel's inner range in the
 * channel's own pressure unit and type.
 */
using System.Drawing;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Documenting.Common;
using SelreFen.Application.Core;
using SelreFen.Formulae;
using System;
using VALBERA.Module.Base;

namespace VALBERA.App.Task.TestForm.Channels {
    public class PressureTestChannel : TestChannel {
        /// <summary>
        /// Set only by the constructor. A null channel makes the first event subscription there
        /// throw NullReferenceException.
        /// </summary>
        private PressureChannel _channel = null;

        public PressureChannel Channel {
            get {
                return this._channel;
            }
        }

        private InstrumentCategory _category;
        public InstrumentCategory Category {
            get {
                return _category;
            }
            private set {
                _category = value;
            }
        }

        public override double Lrv {
            get {
                return this._channel.LRV;
            }
        }

        public override double Urv {
            get {
                return this._channel.URV;
            }
        }

        public override Image Image {
            get {
                return _channel.Image;
            }
        }

        public override Image ActiveImage {
            get {
                return this._channel.ActiveImage;
            }
        }

        /// <summary>
        /// I/P converters use the channel's own text. Every other category recomputes it from
        /// InnerRange, converted to the channel's current PUnit and PType.
        /// </summary>
        public override string RangeTextWithoutUnit {
            get {
                if (this.Category == InstrumentCategory.IPConverter)
                    return this._channel.RangeTextWithoutUnit;
                return GetPressureModuleDisplayRangeTextWithoutUnit(
                    _channel,
                    _channel.PUnit,
                    _channel.PType,
                    true);
            }
        }

        public override string RangeText {
            get {
                return this._channel.RangeText;
            }
        }

        public override string UnitText {
            get {
                return this._channel.UnitName;
            }
        }

        public override string PVText {
            get {
                return this._channel.PV.ValueText;
            }
        }

        /// <summary>
        /// Builds a new TValue on each read from the channel's current value and decimals.
        /// </summary>
        public override TValue PV {
            get {
                return new TValue(_channel.PV.Value, _channel.PV.Decimals);
            }
        }

        public override bool IsOverRange {
            get {
                return this._channel.IsOverRange;
            }
        }

        public override bool IsCanMeasure {
            get {
                return this._channel.IsCanMeasure;
            }
        }

        public override bool IsCanSource {
            get {
                return this._channel.IsCanSource;
            }
        }

        /// <summary>
        /// Always false here, whatever the channel supports.
        /// </summary>
        public override bool IsCanAutoSource {
            get {
                return false;
            }
        }

        public override bool ZeroEnable {
            get {
                return this._channel.ZeroEnable;
            }
        }

        public override bool IsIndication {
            get {
                return this._channel.IsIndication;
            }
        }
        

        /// <summary>
        /// Handlers are detached before they are attached. Removing a handler that was never added
        /// has no effect on a field-like event.
        /// </summary>
        public PressureTestChannel(InstrumentCategory category, PressureChannel channel)
            : base() {
            this.Category = category;
            this._channel = channel;
            //注册事件
            UnRegisterEvents();
            this._channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
            this._channel.OnStabledStatusChanged += new OnStabledStatusChangedEventHandler(_channel_OnStabledStatusChanged);
            this._channel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(_channel_OnOverpressureChanged);
            // Runs both handlers once with the channel's current state, so IsStabled and
            // over-range listeners start in step instead of waiting for the first change.
            _channel_OnStabledStatusChanged(this._channel, this._channel.Stabled);
            _channel_OnOverpressureChanged(this._channel, this._channel.IsOverRange);
        }

        /// <summary>
        /// Ignores the passed value and re-reads PVText and PV from the channel.
        /// </summary>
        void _channel_OnTaredVarChanged(IChannel sender, Module.Common.TVar value) {
            this.TriggerPVTextChangedEvent(this.PVText, this.PV);
        }

        void _channel_OnStabledStatusChanged(IChannel sender, bool stabled) {
            this.IsStabled = stabled;
        }

        /// <summary>
        /// Uses IsOverRange, read from the channel, instead of the isOverrange argument.
        /// </summary>
        void _channel_OnOverpressureChanged(IChannel sender, bool isOverrange) {
            this.TriggerPVOverRangedEvent(this.IsOverRange);
        }

        public override bool Zero() {
            // When zeroing is not enabled, the channel is not touched and false is returned.
            if (this.ZeroEnable)
                return this._channel.Zero();
            return false;
        }

        public override void UnRegisterEvents()
        {
            if (this._channel != null)
            {
                // A new delegate for the same method and target compares equal to the one added,
                // so this removal detaches the original handler.
                this._channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                this._channel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(_channel_OnStabledStatusChanged);
                this._channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_channel_OnOverpressureChanged);
            }
        }


        public string GetPressureModuleDisplayRangeTextWithoutUnit(PressureChannel module,
                                                 PressureUnit targetUnit,
            PressureType targetPType,
                                                 bool supportExtendVacuum
            ) {

             
                string str = string.Empty;
                // Returns an empty string when the module or unit is null or the pressure type is
                // None.
                if (module == null || targetUnit == null || targetPType == PressureType.None)
                    return str;

                TPressureRange tmpPressure = null;
                // The conversion runs on a new TPressureRange built from the module's inner range.
                // That object is passed as both source and target of SetPUnitAndPType.
                tmpPressure = new TPressureRange(module.InnerRange);
                //模块内部unit
                TPressureRange.SetPUnitAndPType(tmpPressure, targetUnit, targetPType, tmpPressure);
                // Limits are rounded to 7 decimal places and then narrowed to float before
                // formatting. For example, 0.123456789 becomes 0.1234568 before the float cast.
                str = string.Format("{0}", Core.TextFormat.FormatRange(tmpPressure.Digits,
                                       (float)Math.Round(tmpPressure.LRV, 7),
                                       (float)Math.Round(tmpPressure.URV, 7)));
          
            return str;
        }

    }
}

/*
 * Wraps a temperature channel from the measurement module as a test-form TestChannel. Range,
 * image, text, PV and capability properties read straight through to the wrapped channel. Zeroing,
 * output and slope commands are forwarded to it, with capability checks on some. The constructor
 * subscribes to the channel's tared-value and over-range events and re-raises them as the base
 * class's PV-text and over-range events, so the form is notified without polling.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Temperature.Channels;
using System.Drawing;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.TestForm.Channels
{
    /// <summary>
    /// 温度指示通道
    /// </summary>
    internal class TemperatureIndicatorTestChannel : TestChannel
    {

        /// <summary>
        /// Assigned once in the constructor, and every override below reads through it, so the
        /// constructor must receive a non-null channel.
        /// </summary>
        private BaseChannel _channel = null;

        public BaseChannel Channel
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

        public override Image Image
        {
            get { return _channel.Image; }
        }

        public override Image ActiveImage
        {
            get { return _channel.ActiveImage; }
        }

        public override string RangeTextWithoutUnit
        {
            get { return _channel.RangeTextWithoutUnit; }
        }

        public override string RangeText
        {
            get { return _channel.RangeText; }
        }

        public override string UnitText
        {
            // The unit comes from the channel's Range object rather than from the channel itself.
            get { return _channel.Range.UnitName; }
        }

        public override string PVText
        {
            get { return _channel.PVText; }
        }
        /// <summary>
        /// Builds a new TValue on each read from the channel's current raw PV and its decimal
        /// count, so callers get the display precision with the value.
        /// </summary>
        public override TValue PV
        {
            get { return new TValue(_channel.PV.Value, _channel.Decimals); }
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

        /// <summary>
        /// Always reports true, which marks this wrapper as an indication channel whatever channel
        /// it holds.
        /// </summary>
        public override bool IsIndication
        {
            get { return true; }
        }

        /// <summary>
        /// Channels that are not IOutputable pass straight through as reset; for outputable ones a
        /// failed slope stop plays the error sound and reports failure.
        /// </summary>
        public override bool Reset()
        {
            if (_channel is IOutputable)
            {
                if (!((_channel as IOutputable).OutputManagerEntity as VALBERA.Module.Output.OutputManagerWithSlope).StopSlope())
                {
                    VALBERA.Core.Sound.Error();
                    return false;
                }
            }

            return true;
        }



        public TemperatureIndicatorTestChannel(BaseChannel channel)
        {
            _channel = channel;

            // Detaching before attaching keeps each handler subscribed at most once from this
            // instance.
            UnRegisterEvents();

            _channel.OnTaredVarChanged += _channel_OnTaredVarChanged;
            _channel.OnOverrangeChanged += _channel_OnOverrangeChanged;

            //第一次调用
            _channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        /// <summary>
        /// A tared-value change re-raises the PV text event with the freshly read PVText and PV,
        /// not with the value passed in.
        /// </summary>
        private void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            TriggerPVTextChangedEvent(PVText, PV);
        }

        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            // Reports the channel's current over-range state read through the property.
            TriggerPVOverRangedEvent(IsOverRange);
        }

        public override bool Zero()
        {
            // Returns false without touching the channel when zeroing is disabled.
            if (ZeroEnable) return _channel.Zero();

            return false;
        }

        /// <summary>
        /// Delegates only when the channel reports auto-source capability; otherwise returns false.
        /// </summary>
        public override bool StartOutput(double tartgetValue)
        {
            if (IsCanAutoSource) return (_channel as TemperatureSChannel).StartOutput(tartgetValue);

            return false;
        }

        public override bool StartOutput(double targetValue, int delaySec, TargetDelayArrivedTick targetDelayArrivedTick)
        {
            // Wraps the caller's callback in the channel's arrival handler so it runs when the
            // channel signals the target after the delay.
            if (IsCanAutoSource) return (_channel as TemperatureSChannel).StartOutput(targetValue, delaySec, 
                new OnTargetArrivalChangedEventHandler(targetDelayArrivedTick.Invoke));

            return false;
        }

        public override bool StopSource()
        {
            if (IsCanAutoSource) return (_channel as TemperatureSChannel).StopAllOutputs();

            return false;
        }

        /// <summary>
        /// Slope commands cast straight to IOutputable with no capability check, unlike the source
        /// methods above.
        /// </summary>
        public override bool StartSlope(SlopeConfig config)
        {
            return (_channel as IOutputable).StartSlope(config);
        }

        public override bool PauseSlope()
        {
            return (_channel as IOutputable).PauseSlope();
        }

        public override bool ContinueSlope()
        {
            return (_channel as IOutputable).ContinueSlope();
        }

        public override bool StopSlope()
        {
            return (_channel as IOutputable).StopSlope();
        }

        public override void UnRegisterEvents()
        {
            // Guards against a null channel before removing handlers.
            if (_channel != null)
            {
                _channel.OnTaredVarChanged -= _channel_OnTaredVarChanged;
                _channel.OnOverrangeChanged -= _channel_OnOverrangeChanged;
            }
        }
    } // class TemperatureIndicatorTestChannel
} // namespace VALBERA.App.Task.TestForm.Channels

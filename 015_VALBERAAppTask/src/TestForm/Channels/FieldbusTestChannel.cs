/*
 * Wraps a BaseChannel for the test form. It forwards range, image and capability properties and
 * the zero, source and slope commands, with source commands gated by IsCanAutoSource and zeroing
 * by ZeroEnable. Its readings come from the channel's PVText string rather than its tared value:
 * PV parses that text. The channel's tared-value and over-range events are relayed as the base
 * class's PV-text and over-range notifications.
 */
using System.Drawing;

using SelreFen.Application.Core;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.ExternalModules;
using VALBERA.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;

namespace VALBERA.App.Task.TestForm.Channels
{
    public class FieldbusTestChannel : TestChannel
    {
        private BaseChannel _channel = null;
        public BaseChannel Channel { get { return _channel; } }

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
            // The unit is the channel's own UnitName, not the unit of its Range.
            get { return _channel.UnitName; }
        }

        public override string PVText
        {
            get { return _channel.PVText; }
        }

        public override TValue PV
        {
            get
            {
                // double.Parse uses the current culture, so "12.5" reads as 12.5 where the dot is
                // the decimal separator. Text that is empty or not a number throws FormatException
                // out of this getter and out of the tared-value handler that reads it.
                return new TValue(double.Parse(_channel.PVText), _channel.Decimals);
            }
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
            get
            {
                return _channel.ZeroEnable;

            }
        }

        public override bool IsIndication
        {
            get
            {
                return _channel.IsIndication;
            }
        }

        #region Public
        /// <summary>
        /// Stops any running slope through the output manager; a failed stop plays the error sound
        /// and returns false, and a successful one returns true.
        /// </summary>
        public override bool Reset()
        {
            // 停止slope
            if (!((_channel as IOutputable).OutputManagerEntity as OutputManagerWithSlope).StopSlope())
            {
                Sound.Error();
                return false;
            }

            return true;
        }
        #endregion

        public FieldbusTestChannel(BaseChannel channel)
        {
            _channel = channel;
            UnRegisterEvents();

            _channel.OnTaredVarChanged += _channel_OnTaredVarChanged;
            _channel.OnOverrangeChanged += _channel_OnOverrangeChanged;

            // Sends the current over-range state once at construction so subscribers need not wait
            // for a change.
            _channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        #region API
        private void _channel_OnTaredVarChanged(IChannel sender, VALBERA.Module.Common.TVar value)
        {
            // This fires on tared-value changes, but both arguments are rebuilt from PVText, so PV
            // here is the parsed text, not the tared value.
            TriggerPVTextChangedEvent(PVText, PV);
        }

        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            TriggerPVOverRangedEvent(IsOverRange);
        }

        public override bool Zero()
        {
            if (ZeroEnable)
                return _channel.Zero();
            else
                return false;
        }

        public override bool StartOutput(double tartgetValue)
        {
            // Channels that cannot auto-source get false and nothing is sent; otherwise the
            // channel is treated as an ElectricSChannel.
            if (IsCanAutoSource)
                return (_channel as ElectricSChannel).StartOutput(tartgetValue);
            else
                return false;
        }

        public override bool StartOutput(double targetValue, int delaySec, TargetDelayArrivedTick targetDelayArrivedTick)
        {
            if (IsCanAutoSource)
                return (_channel as ElectricSChannel).StartOutput(targetValue, delaySec, new OnTargetArrivalChangedEventHandler(targetDelayArrivedTick));
            else
                return false;
        }

        public override bool StopSource()
        {
            if (IsCanAutoSource)
                return (_channel as ElectricSChannel).StopOutput();
            else
                return false;
        }


        /// <summary>
        /// Slope control has no capability check and returns the IOutputable result directly.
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
            // Detaches the two handlers added by the constructor so the channel stops calling into
            // this wrapper.
            if (_channel != null)
            {
                _channel.OnTaredVarChanged -= _channel_OnTaredVarChanged;
                _channel.OnOverrangeChanged -= _channel_OnOverrangeChanged;
            }
        }
        #endregion
    }
}

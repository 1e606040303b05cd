/*
 * Adapts a module BaseChannel to the test form's TestChannel contract. Range, unit, image and
 * capability properties read straight through to the wrapped channel, and commands are forwarded
 * after checking the matching capability flag. The constructor subscribes to the channel's
 * tared-value and over-range events and relays each as the base class's PV-text and over-range
 * notifications, re-reading current values instead of using the event arguments. Source commands
 * go through the ElectricSChannel type and slope commands through IOutputable, so the wrapped
 * channel must be of those types for such calls.
 */
using System;
using System.Drawing;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS.Channels;

using SelreFen.Application.Core;
using VALBERA.Module.ExternalModules;
using VALBERA.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using SelreFen.Formulae;
using VALBERA.Module.Output;

namespace VALBERA.App.Task.TestForm.Channels
{
    public class ElectricTestChannel : TestChannel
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

        /// <summary>
        /// The unit comes from the channel's Range, unlike PVUnitText, which uses the channel's own
        /// UnitName.
        /// </summary>
        public override string UnitText
        {
            get { return _channel.Range.UnitName; }
        }

        public override string PVUnitText
        {
            get
            {
                // Only a HART channel reports a PV unit; any other channel type, and a null
                // channel, yields an empty string.
                if (_channel != null && _channel is EMHartChannel)
                {
                    return _channel.UnitName;
                }
                else
                    return string.Empty;
            }
        }

        public override string PVText
        {
            get { return _channel.TaredVar.ValueText; }
        }

        public override TValue PV
        {
            // Pairs the tared value with the channel's decimal count, so a value of 4.0 on a
            // channel with 3 decimals is carried as 4.0 with 3 decimals for display.
            get { return new TValue(_channel.TaredVar.Value, _channel.Decimals); }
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
        /// Reset only stops a running slope through the output manager; a false result from
        /// StopSlope sounds the error tone and reports failure.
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

        public ElectricTestChannel(BaseChannel channel)
        {
            _channel = channel;
            UnRegisterEvents();

            _channel.OnTaredVarChanged += _channel_OnTaredVarChanged;
            _channel.OnOverrangeChanged += _channel_OnOverrangeChanged;

            // Pushes the present over-range state once so listeners start in step with the channel
            // instead of waiting for the first change.
            _channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        #region API
        /// <summary>
        /// The value argument is ignored; PVText and PV are read back from the channel so both
        /// notifications carry the same tared value.
        /// </summary>
        private void _channel_OnTaredVarChanged(IChannel sender, VALBERA.Module.Common.TVar value)
        {
            TriggerPVTextChangedEvent(PVText, PV);
        }

        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            TriggerPVOverRangedEvent(IsOverRange);
        }

        public override bool Zero()
        {
            // When zeroing is disabled the call returns false without touching the channel.
            if (ZeroEnable)
                return _channel.Zero();
            else
                return false;
        }

        public override bool StartOutput(double tartgetValue)
        {
            // Channels that cannot auto-source get false, so the cast is reached only when
            // IsCanAutoSource is true.
            if (IsCanAutoSource)
                return (_channel as ElectricSChannel).StartOutput(tartgetValue);
            else
                return false;
        }

        /// <summary>
        /// The caller's TargetDelayArrivedTick is wrapped in an OnTargetArrivalChangedEventHandler
        /// delegate and passed with delaySec to the ElectricSChannel.
        /// </summary>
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
        /// 线性运行
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override bool StartSlope(SlopeConfig config)
        {
            // Unlike the source commands, the slope commands check no capability flag and return
            // the IOutputable result directly.
            return (_channel as IOutputable).StartSlope(config);
        }


        /// <summary>
        /// 暂停线性运行
        /// </summary>
        /// <returns></returns>
        public override bool PauseSlope()
        {
            return (_channel as IOutputable).PauseSlope();
        }

        /// <summary>
        /// 继续线性运行
        /// </summary>
        /// <returns></returns>
        public override bool ContinueSlope()
        {
            return (_channel as IOutputable).ContinueSlope();
        }

        /// <summary>
        /// 停止线性运行
        /// </summary>
        /// <returns></returns>
        public override bool StopSlope()
        {
            return (_channel as IOutputable).StopSlope();
        }

        public override void UnRegisterEvents()
        {
            // Skips detaching when no channel is wrapped.
            if (_channel != null)
            {
                _channel.OnTaredVarChanged -= _channel_OnTaredVarChanged;
                _channel.OnOverrangeChanged -= _channel_OnOverrangeChanged;
            }
        }
        #endregion
    }
}

/*
 * Adapts a temperature module channel to the TestChannel shape used by the test form. Most
 * properties read straight through to the wrapped BaseChannel. The constructor subscribes to the
 * channel's tared-value and over-range events and re-raises them through the base class triggers.
 * Output commands are gated by IsCanAutoSource and sent to the channel as a TemperatureSChannel,
 * while slope commands go to it as IOutputable. UnRegisterEvents detaches the handlers; while they
 * stay attached, the channel keeps a reference to this wrapper through its event lists.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;
using VALBERA.Module.Temperature.Channels;
using System;
using System.Drawing;
using SelreFen.Application.Core;

namespace VALBERA.App.Task.TestForm.Channels
{
    //温控模块的通道
    public class TemperatureTestChannel : TestChannel
    {
        /// <summary>
        /// The wrapped channel is assigned once in the constructor and read by every property and
        /// command below.
        /// </summary>
        private BaseChannel _channel = null;
        public BaseChannel Channel
        {
            get { return _channel; }
        }

        //构造函数
        public TemperatureTestChannel(BaseChannel channel)
        {
            _channel = channel;
            // Removing a handler that was never added does nothing in .NET, so this call is
            // harmless here, and the two subscriptions that follow attach each handler once.
            UnRegisterEvents();
            _channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
            _channel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);
            // The handler is invoked once by hand so the base class receives the channel's current
            // over-range state at creation rather than only after the next change.
            _channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        public override double Lrv
        {
            get { return _channel.LRV; }
        }

        /// <summary>
        /// 上限值
        /// </summary>
        public override double Urv
        {
            get { return _channel.URV; }
        }

        /// <summary>
        /// 默认图标
        /// </summary>
        public override System.Drawing.Image Image
        {
            get
            {
                return _channel.Image;
            }
        }

        /// <summary>
        /// 活动图标
        /// </summary>
        public override System.Drawing.Image ActiveImage
        {
            get { return _channel.ActiveImage; }
        }

        /// <summary>
        /// 不带单位的量程文本
        /// </summary>
        public override string RangeTextWithoutUnit
        {
            get { return _channel.RangeTextWithoutUnit; }
        }

        /// <summary>
        /// 量程文本
        /// </summary>
        public override string RangeText
        {
            get { return _channel.RangeText; }
        }

        /// <summary>
        /// 单位文本
        /// </summary>
        public override string UnitText
        {
            get { return _channel.Range.UnitName; }
        }

        /// <summary>
        /// 测量值文本
        /// </summary>
        public override string PVText
        {
            get { return _channel.PVText; }
        }

        /// <summary>
        /// 测量值
        /// </summary>
        public override TValue PV
        {
            // A new TValue is built on each read from the raw PV value and the channel's decimal
            // count, so the value carries the channel's display precision.
            get { return new TValue(_channel.PV.Value, _channel.Decimals); }
        }

        /// <summary>
        /// 超量程标志
        /// </summary>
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

        public override bool IsIndication
        {
            get { return _channel.IsIndication; }
        }

        /// <summary>
        /// 复位(输出复位)
        /// </summary>
        /// <returns></returns>
        public override bool Reset()
        {
            // Only output-capable channels have a slope to stop; for any other channel, Reset
            // returns true without touching the channel.
            if (_channel is IOutputable)
            {
                if (!(((IOutputable)_channel).OutputManagerEntity as OutputManagerWithSlope).StopSlope())
                {
                    // A failed slope stop is signalled with the error sound and reported as false.
                    VALBERA.Core.Sound.Error();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 测量值变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            // Both the text and the value are re-read from the channel at event time; the value
            // argument passed with the event is not used.
            TriggerPVTextChangedEvent(PVText, PV);
        }

        /// <summary>
        /// 超量程状态改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isOverrange"></param>
        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            // IsOverRange is read back from the same channel that raised the event, so it matches
            // the isOverrange argument.
            TriggerPVOverRangedEvent(IsOverRange);
        }

        /// <summary>
        /// 调零
        /// </summary>
        /// <returns></returns>
        public override bool Zero()
        {
            // When zeroing is disabled, the method returns false without calling the channel.
            if (ZeroEnable)
                return _channel.Zero();

            return false;
        }

        /// <summary>
        /// 开始输出
        /// </summary>
        /// <param name="tartgetValue"></param>
        /// <returns></returns>
        public override bool StartOutput(double tartgetValue)
        {
            // Returns false when auto-sourcing is not available; otherwise the target goes to the
            // channel's own StartOutput.
            if (IsCanAutoSource)
                return (_channel as TemperatureSChannel).StartOutput(tartgetValue);

            return false;
        }

        /// <summary>
        /// 开始输出，带延迟达到目标值
        /// </summary>
        /// <param name="targetValue"></param>
        /// <param name="delaySec"></param>
        /// <param name="targetDelayArrivedTick"></param>
        /// <returns></returns>
        public override bool StartOutput(double targetValue, int delaySec, TargetDelayArrivedTick targetDelayArrivedTick)
        {
            if (IsCanAutoSource)
                return (_channel as TemperatureSChannel).StartOutput(targetValue, delaySec, new OnTargetArrivalChangedEventHandler(targetDelayArrivedTick));

            return false;
        }

        /// <summary>
        /// 停止当前模块所有通道的输出
        /// </summary>
        /// <returns></returns>
        public override bool StopSource()
        {
            // This has the same gate as StartOutput; the call stops every output of the channel's
            // module, not only this channel.
            if (IsCanAutoSource)
                return (_channel as TemperatureSChannel).StopAllOutputs();

            return false;
        }

        /// <summary>
        /// 启动斜坡输出
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override bool StartSlope(SlopeConfig config)
        {
            // The slope commands have no capability check here; each one returns whatever the
            // channel's IOutputable implementation returns.
            return (_channel as IOutputable).StartSlope(config);
        }

        /// <summary>
        /// 暂停斜坡输出
        /// </summary>
        /// <returns></returns>
        public override bool PauseSlope()
        {
            return (_channel as IOutputable).PauseSlope();
        }

        /// <summary>
        /// 继续斜坡输出
        /// </summary>
        /// <returns></returns>
        public override bool ContinueSlope()
        {
            return (_channel as IOutputable).ContinueSlope();
        }

        /// <summary>
        /// 停止斜坡输出
        /// </summary>
        /// <returns></returns>
        public override bool StopSlope()
        {
            return (_channel as IOutputable).StopSlope();
        }

        /// <summary>
        /// 反注册事件
        /// </summary>
        public override void UnRegisterEvents()
        {
            // The null check makes the method callable before a channel is set.
            if (_channel != null)
            {
                // Unsubscribing with a new delegate instance works because .NET delegate equality
                // compares the target object and the method.
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);
            }
        }
    }
}

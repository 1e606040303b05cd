/*
 * Defines the abstract base for one channel under test, where every property and command is
 * virtual with an inert default: a zero range, null images, empty texts, false capability flags
 * except IsIndication, and commands that return false or do nothing. A subclass overrides only
 * what its channel supports. Subclasses push readings and status out through the protected Trigger
 * methods, and each of these raises its matching event only when a handler is attached. The only
 * state the base keeps is the stable flag, and setting IsStabled raises OnStableChanged only when
 * the value actually changes.
 */
using System.Drawing;

using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using VALBERA.Module.Functions;

namespace VALBERA.App.Task.TestForm.Channels
{
    /// <summary>
    /// 待测的一路通道
    /// </summary>
    public abstract class TestChannel
    {
        #region "字 段"
        // Stabled
        private bool _stabled = false;
        #endregion

        #region "属 性"
        /// <summary>
        /// 测量量程的下限值
        /// </summary>
        public virtual double Lrv
        {
            // The default range is 0 to 0, so a channel that does not override both Lrv and Urv
            // reports an empty span.
            get { return 0; }
        }

        /// <summary>
        /// 测量量程的上限值
        /// </summary>
        public virtual double Urv
        {
            get { return 0; }
        }

        /// <summary>
        /// 正常状态下的图标
        /// </summary>
        /// <returns></returns>
        public virtual Image Image
        {
            get
            {
                // Null means no icon, so code drawing a channel that does not override Image has
                // to handle a null result.
                return null;
            }
        }

        /// <summary>
        /// 激活状态下的图标
        /// </summary>
        public virtual Image ActiveImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 返回RangeText而不带单位
        /// </summary>
        /// <returns></returns>
        public virtual string RangeTextWithoutUnit
        {
            get
            {
                // Both range texts and the unit texts default to empty strings rather than null,
                // so callers can concatenate them without checks.
                return string.Empty;
            }
        }

        /// <summary>
        /// 返回RangeText带单位
        /// </summary>
        /// <returns></returns>
        public virtual string RangeText
        {
            get
            {
                return string.Empty;
            }
        }
        
        /// <summary>
        /// 返回单位的文本
        /// </summary>
        public virtual string UnitText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// PV单位
        /// </summary>
        public virtual string PVUnitText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// PV值
        /// </summary>
        public virtual string PVText
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// PV
        /// </summary>
        public virtual TValue PV
        {
            get
            {
                // The null string is passed through TValue's conversion from string, so the
                // default PV is whatever that conversion yields for null, not necessarily a null
                // reference.
                return (string)null;
            }
        }

        /// <summary>
        /// 是否超出量程
        /// </summary>
        public virtual bool IsOverRange
        {
            get
            {
                // The base channel never reports over-range; subclasses announce changes through
                // TriggerPVOverRangedEvent.
                return false;
            }
        }

        /// <summary>
        /// 是否已稳定下来
        /// </summary>
        public virtual bool IsStabled
        {
            get
            {
                return _stabled;
            }
            // The setter is protected, so only subclasses can change stability, and outside code
            // can only read it or listen to OnStableChanged.
            protected set
            {
                // The event fires only on a transition. Setting true, true, false raises
                // OnStableChanged twice, once for each change.
                if (_stabled != value)
                {
                    _stabled = value;
                    // The field is updated before the event is raised, so a handler that reads
                    // IsStabled through the base getter already sees the new value.
                    TriggerStableChangedEvent(_stabled);
                }
            }
        }

        /// <summary>
        /// 属性：可否测量
        /// </summary>
        public virtual bool IsCanMeasure
        {
            get
            {
                // All three output and measure flags default to false, matching the default
                // commands below, which also return false.
                return false;
            }
        }

        /// <summary>
        /// 属性：可否输出
        /// </summary>
        public virtual bool IsCanSource
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 属性：可否自动输出
        /// </summary>
        public virtual bool IsCanAutoSource
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 属性：可否指示
        /// </summary>
        public virtual bool IsIndication
        {
            // Unlike the other capability flags, indication defaults to true, so every channel
            // counts as able to indicate unless a subclass says otherwise.
            get { return true; }
        }

        /// <summary>
        /// 属性：可否零位
        /// </summary>
        public virtual bool ZeroEnable
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region "构 造"
        public TestChannel()
        {
        }
        #endregion

        #region "方 法"
        /// <summary>
        /// 启动输出
        /// </summary>
        /// <param name="tartgetValue"></param>
        /// <returns></returns>
        public virtual bool StartOutput(double tartgetValue)
        {
            // Returning false tells the caller that no output was started; the base channel cannot
            // source.
            return false;
        }

        /// <summary>
        /// 启动输出，并在延时后回调目标到达状态
        /// </summary>
        /// <param name="targetValue"></param>
        /// <param name="delaySec"></param>
        /// <param name="targetDelayArrivedTick"></param>
        /// <returns></returns>
        public virtual bool StartOutput(double targetValue, int delaySec, TargetDelayArrivedTick targetDelayArrivedTick)
        {
            // The base overload ignores the delay and never invokes the callback, so a caller
            // waiting on targetDelayArrivedTick gets no tick from a channel that does not override
            // this.
            return false;
        }

        /// <summary>
        /// 停止输出
        /// </summary>
        /// <returns></returns>
        public virtual bool StopSource()
        {
            return false;
        }

        /// <summary>
        /// 开始斜坡输出
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public virtual bool StartSlope(SlopeConfig config)
        {
            // The slope commands (start, pause, continue and stop) all report failure by default.
            // A subclass that supports slopes needs to override each one it uses.
            return false;
        }

        /// <summary>
        /// 暂停斜坡输出
        /// </summary>
        /// <returns></returns>
        public virtual bool PauseSlope()
        {
            return false;
        }

        /// <summary>
        /// 继续斜坡输出
        /// </summary>
        /// <returns></returns>
        public virtual bool ContinueSlope()
        {
            return false;
        }

        /// <summary>
        /// 停止斜坡输出
        /// </summary>
        /// <returns></returns>
        public virtual bool StopSlope()
        {
            return false;
        }

        /// <summary>
        /// 复位
        /// </summary>
        /// <returns></returns>
        public virtual bool Reset()
        {
            return false;
        }

        /// <summary>
        /// 零位
        /// </summary>
        /// <returns></returns>
        public virtual bool Zero()
        {
            // Zero fails by default, consistent with ZeroEnable also defaulting to false.
            return false;
        }

        /// <summary>
        /// 撤消事件注册
        /// </summary>
        public virtual void UnRegisterEvents()
        {
        }
        #endregion

        #region "事件与触发方法"
        #region "事 件"
        /// <summary>
        /// Each handler receives the raising channel as its first argument, so one handler can
        /// serve many channels and tell them apart.
        /// </summary>
        public delegate void OnPVTextChangeHandler(TestChannel testCh, string pvText, TValue pv);
        /// <summary>
        /// PV文本变化事件
        /// </summary>
        public event OnPVTextChangeHandler OnPVTextChanged;

        public delegate void OnPVOverRangeHandler(TestChannel testCh, bool isOverRange);
        /// <summary>
        /// PV超出量程的事件
        /// </summary>
        public event OnPVOverRangeHandler OnPVOverRanged;

        public delegate void OnStableChangeHandler(TestChannel testCh, bool stabled);
        /// <summary>
        /// 稳定状态改变事件
        /// </summary>
        public event OnStableChangeHandler OnStableChanged;

        /// <summary>
        /// Switch events carry both the resulting status and the action that caused it.
        /// </summary>
        public delegate void OnSwitchStatusChangeHandler(TestChannel testCh, SwitchStatus status, SwitchAction action);
        /// <summary>
        /// 通道输出接通/断开事件
        /// </summary>
        public event OnSwitchStatusChangeHandler OnSwitchStatusChanged;

        /// <summary>
        /// The external-reference value and stable events are separate from the PV events, so PV
        /// listeners are not notified of reference-junction changes.
        /// </summary>
        public delegate void OnExtRefIntCtrlValueChangeHandler(TestChannel testCh, string pvText, TValue pv);
        /// <summary>
        /// 当外部参考接头控制温度改变时，标准9000抛此事件
        /// </summary>
        public event OnExtRefIntCtrlValueChangeHandler OnExtRefIntCtrlValueChanged;

        public delegate void OnExtRefIntCtrlStableChangeHandler(TestChannel testCh, bool stabled);
        /// <summary>
        /// 当外部参考接头控制温度Stable改变时，标准9000抛此事件
        /// </summary>
        public event OnExtRefIntCtrlStableChangeHandler OnExtRefIntCtrlStableChanged;
        #endregion

        #region "触 发"
        /// <summary>
        /// 触发PV文本改变事件
        /// </summary>
        /// <param name="pvText"></param>
        /// <param name="pv"></param>
        protected void TriggerPVTextChangedEvent(string pvText, TValue pv)
        {
            // The null check is needed because invoking an event with no subscribers would throw
            // NullReferenceException. With no handlers attached, the trigger does nothing.
            if (this.OnPVTextChanged != null)
                this.OnPVTextChanged(this, pvText, pv);
        }

        /// <summary>
        /// 触发PV超出量程Event
        /// </summary>
        /// <param name="isOver"></param>
        protected void TriggerPVOverRangedEvent(bool isOver)
        {
            if (this.OnPVOverRanged != null)
                this.OnPVOverRanged(this, isOver);
        }

        /// <summary>
        /// 触发状态改变Event
        /// </summary>
        /// <param name="stabled"></param>
        protected void TriggerStableChangedEvent(bool stabled)
        {
            // Calling this directly does not update _stabled; going through the IsStabled setter
            // keeps the field and the event in step.
            if (this.OnStableChanged != null)
                this.OnStableChanged(this, stabled);
        }

        /// <summary>
        /// 触发输出接通/断开状态改变Event
        /// </summary>
        /// <param name="status"></param>
        /// <param name="action"></param>
        protected void TriggerSwitchStatusChangedEvent(SwitchStatus status, SwitchAction action)
        {
            if (this.OnSwitchStatusChanged != null)
                this.OnSwitchStatusChanged(this, status, action);
        }

        /// <summary>
        /// 触发ExtRefIntCtrlValueChanged事件
        /// </summary>
        /// <param name="pvText"></param>
        /// <param name="pv"></param>
        protected void TriggerExtRefIntCtrlValueChanged(string pvText, TValue pv)
        {
            if (this.OnExtRefIntCtrlValueChanged != null)
                this.OnExtRefIntCtrlValueChanged(this, pvText, pv);
        }

        /// <summary>
        /// 触发OnExtRefIntCtrlStableChanged事件
        /// </summary>
        /// <param name="stabled"></param>
        protected void TriggerExtRefIntCtrlStableChanged(bool stabled)
        {
            if (this.OnExtRefIntCtrlStableChanged != null)
                this.OnExtRefIntCtrlStableChanged(this, stabled);
        }
        #endregion
        #endregion

        /// <summary>
        /// The ref isStop parameter lets the handler write a value back to the code that invokes
        /// the tick.
        /// </summary>
        public delegate void TargetDelayArrivedTick(IOutputable ch, bool isArrived, ref bool isStop);
    }
}

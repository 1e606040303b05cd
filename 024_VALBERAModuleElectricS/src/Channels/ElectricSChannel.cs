/*
 * Base channel for the electric source box. It holds the chain of process variables, an optional
 * scaling transfer function and the output state (target, arrival timer, slope manager) used by
 * the specific source and measurement channels. Readings from the box enter through
 * SetProcessValues and pass raw, trimmed, filter, tared and scaled variables. Outputs go the other
 * way through StartOutput, InternalSetTargetValue and CalculateOutputValue into
 * ElectricityS.Commands.SetSourceItem. Output changes and stops are serialized on OutputLocker.
 * Several paths cast this to ESCurrentChannel or ESPulseChannel when FunctionType is Source__mA or
 * Source__Pulse, so they rely on those function types being used only by those subclasses.
 */
using System;
using System.Text;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using System.Drawing;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Module.ChannelConfigs;
using System.Diagnostics;

using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;
using VALBERA.Module.Testing;

namespace VALBERA.Module.ElectricS.Channels
{
    public class ElectricSChannel : BaseChannels.BaseChannel, IOutputable, IGetSourceValue
    {
        /// <summary>
        /// The channel target has changed.
        /// </summary>
        public event OnTargetChangedEventHandler OnTargetChanged;

        /// <summary>
        /// Created unsignalled in the constructor; this class only exposes it.
        /// </summary>
        private System.Threading.AutoResetEvent _BoardSlopeStateFresh_ResetEvent;

        public System.Threading.AutoResetEvent BoardSlopeStateFresh_ResetEvent
        {
            get { return _BoardSlopeStateFresh_ResetEvent; }
        }

        private ChannelConfigs.ElectricSChannelSettings _channelSettins;

        /// <summary>
        /// Non-null only while scaling is enabled. Its presence switches Unit, UnitName,
        /// SetProcessValues, target back-conversion and slope limits to scaled handling.
        /// </summary>
        protected VALBERA.Module.Functions.TXferFunction _tXferFunction;

        public override SelreFen.Application.Core.Unit Unit
        {
            get
            {
                if (_tXferFunction != null)
                    return ScaledVar.Unit;
                else
                    return base.Unit;
            }
        }

        /// <summary>
        /// 设置显示单位
        /// </summary>
        public override string UnitName
        {
            get
            {
                if (_tXferFunction != null)
                    return ScaledVar.Unit.Name;
                else
                {
                    return base.UnitName;
                }
            }
        }

        public override bool IsOnline
        {
            // Counts as online only when the box is online and its current channel has this
            // channel's function type, so only the channel matching the box's active function
            // reads as online.
            get { return ElectricityS.Entity.IsOnline && ElectricityS.Entity.CurrentChannel.FunctionType == FunctionType; }
        }

        public override ChannelType ChannelType { get { return ChannelType.InputOutput; } }

        public override ModuleType ModuleType { get { return ModuleType.ElectricS; } }

        public override bool IsCanSource { get { return true; } }

        public override bool IsCanAutoSource { get { return true; } }

        private byte itemCode;

        public byte ItemCode
        {
            get { return itemCode; }
            protected set { itemCode = value; }
        }

        private byte sourceMode;

        public byte SourceMode
        {
            get { return sourceMode; }
            protected set { sourceMode = value; }
        }

        public override ChannelSettings ChannelSettings
        {
            get
            {
                // Loaded on first access. The field is assigned before the scale handler runs
                // because that handler reads ChannelSettings again and would otherwise reload; the
                // handler then builds or clears the transfer function and saves the settings.
                if (_channelSettins == null)
                {
                    _channelSettins = ChannelConfigs.ElectricSChannelSettings.GetElectricChSettings(this);
                    _channelSettins.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Scale);
                }
                return _channelSettins;
            }
        }

        /// <summary>
        /// The cast holds for this getter because its backing field is typed
        /// ElectricSChannelSettings.
        /// </summary>
        public ChannelConfigs.ElectricSChannelSettings ESChannelSettings { get { return (ChannelConfigs.ElectricSChannelSettings)ChannelSettings; } }

        /// <summary>
        /// A channel with its ranges; the first is the one it outputs in.
        /// </summary>
        public ElectricSChannel(Guid id, String name, FunctionType funcType, byte itemCode, TRange[] ranges, Image normal, Image active)
            : this(id, name, funcType, itemCode, ranges[0], normal, active)
        {
        }

        public ElectricSChannel(Guid id, String name, FunctionType funcType, byte itemCode, TRange range, Image normal, Image active)
            : base(id, name, funcType, normal, active)
        {
            // The constructor resets every output-related field before Range is set, and it builds
            // the process variables from Range.
            _BoardSlopeStateFresh_ResetEvent = new System.Threading.AutoResetEvent(false);
            _channelSettins = null;
            _tXferFunction = null;
            OnProcessOutputStatusChanged = null;
            OnTargetArrivalChanged = null;

            this.itemCode = itemCode;
            this.Range = range;
            this.sourceMode = 0;

            this.SensorRawVar = new TVar(this.Range);
            this.SensorTrimmedVar = new TVar(this.Range);
            this.FilterVar = new TVar(this.Range);
            this.TaredVar = new TVar(this.Range);
            this.ScaledVar = new TVar(this.Range);

            // FV, TV, SV and PV all refer to ScaledVar, so reading PV returns the scaled value
            // that SetProcessValues writes last.
            this.FV = this.TV = this.SV = this.PV = this.ScaledVar;

            // Only the scale, step and slope features are offered, which matches SetProcessValues
            // passing the value on without filtering or taring.
            FilterSupport = false;
            StableSupport = false;
            TareSupport = false;
            StatisticSupport = false;
            ScaleSupport = true;
            StepSupport = true;
            SlopeSupport = true;

            IsExitAutoStep = IsExitSlope = false;
            // StopAllOutputs and StopSlope cast OutputManagerEntity back to this slope-capable
            // type.
            _OutputManagerEntity = new OutputManagerWithSlope(this);
        }

        /// <summary>
        /// 标记当前通道是否是ES2
        /// </summary>
        public bool isES2 { get; private set; }

        /// <summary>
        /// 刷新源设置
        /// </summary>
        internal virtual void RefreshItemCode(bool isEs2)
        {
            isES2 = isEs2;
        }

        /// <summary>
        /// Load ChannelFunc on a Channel
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            // Uses the stored source mode, allows saving and passes no config.
            return Load(sourceMode, false, null);
        }

        /// <summary>
        /// Control the channel to load up or out.
        /// </summary>
        /// <param name="sourceMode"></param>
        /// <param name="noSave"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public virtual bool Load(byte sourceMode, bool noSave, ChannelConfig config)
        {
            bool result = false;
            // Source mode 1 starts a raw output of 0, mA measurement starts nothing and counts as
            // success, and any other mode starts a display-unit output of 0.
            if (sourceMode == 1)
                result = StartOutput(0, true, config, noSave);
            else if (FunctionType == FunctionType.Measurement__mA)
            {
                result = true;
            }
            else
                result = StartOutput(0, false, config, noSave);

            if (result)
            {
                this.SourceMode = sourceMode;
                // On success the source mode is stored. Unless noSave is set, ItemCode selects the
                // function type written to the profile. Item code 8 and unlisted codes return
                // false after the zero output has already been sent, while 13 succeeds without
                // changing the profile. With noSave the result of the output start is returned
                // unchanged.
                if (!noSave)
                {
                    switch (ItemCode)
                    {
                        case 1:
                            ESChannelProfile.ChannelType = FunctionType.Source__mA;
                            break;
                        case 2:
                            ESChannelProfile.ChannelType = FunctionType.Source__V;
                            break;
                        case 5:
                            ESChannelProfile.ChannelType = FunctionType.Measuure__V;
                            break;
                        case 6:
                            ESChannelProfile.ChannelType = FunctionType.Measurement__Ohm;
                            break;
                        case 7:
                            ESChannelProfile.ChannelType = FunctionType.Measurement__Pulse;
                            break;
                        case 8:
                            result = false;
                            break;
                        case 3:
                        case 9:
                        case 11:
                            ESChannelProfile.ChannelType = FunctionType.Source__Ohm;
                            break;
                        case 4:
                        case 10:
                        case 12:
                            ESChannelProfile.ChannelType = FunctionType.Source__Pulse;
                            break;
                        case 13:
                            break;
                        default:
                            result = false;
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 设置从电械盒查询到的数据，进行相关转换，查表
        /// </summary>
        /// <param name="processValues"></param>
        /// <returns></returns>
        public virtual bool SetProcessValues(params double[] processValues)
        {
            // Only processValues[0] is read; an empty array throws an index exception here.
            if (SensorRawVar != null)
                TVar.SetValue(this.SensorRawVar, processValues[0], Unit);

            if (SensorTrimmedVar != null)
                TVar.SetValue(this.SensorTrimmedVar, processValues[0], Unit);


            //Filter
            double filteredValue = processValues[0];
            // No filtering is applied: FilterVar and TaredVar get the same value, the latter in
            // InnerRange's unit.
            TVar.SetValue(this.FilterVar, filteredValue, this.Unit);

            TVar.SetValue(TaredVar, filteredValue, InnerRange.Unit);

            // With scaling, the reading is converted from InnerRange's unit into the transfer
            // function's input unit and mapped to its nominal output. For a linear 4–20 mA to
            // 0–100 mapping, 12 mA would give 50. The cast holds because only
            // TStandardXferFunction is ever assigned to the field.
            TXferFunction txferfunc = this.TxferFunc;
            if (txferfunc != null)
            {
                filteredValue = SelreFen.Application.Core.Unit.Convert(filteredValue, InnerRange.Unit, (txferfunc as TStandardXferFunction).InputUnit);
                filteredValue = txferfunc.GetNominalOutput(filteredValue);
                TVar.SetValue(this.ScaledVar, filteredValue, ScaledVar.Unit);
            }
            else
            {
                TVar.SetValue(this.ScaledVar, filteredValue, InnerRange.Unit);
            }

            // Events fire after ScaledVar is written, so listeners reading PV see the new value.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();

            return true;
        }

        /// <summary>
        /// 传递函数对象
        /// </summary>
        public override VALBERA.Module.Functions.TXferFunction TxferFunc
        {
            get { return _tXferFunction; }
        }

        /// <summary>
        /// 处理Item配置项改变
        /// </summary>
        /// <param name="item"></param>
        private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            // Only Scale is handled; other feature types still reach SaveChannelSettings.
            switch (item)
            {
                case FeatureType.Scale:
                    ScaleConfig sc = ChannelSettings.ScaleConfig;
                    // A missing or disabled ScaleConfig clears the transfer function and copies
                    // TaredVar's unit and format back onto ScaledVar.
                    if (sc != null && sc.ScaleEnable)
                    {
                        _tXferFunction = new TStandardXferFunction(sc);

                        Unit u = SelreFen.Application.Core.Units.GetUnitById(sc.OutputUnitID);

                        //如果是文本单位，生效保存的用户单位名称
                        if (u is TextualUnit)
                            u.Name = sc.OutputUnitName;
                        // ScaledVar takes the configured output unit, digit count and decimals.
                        TVar.SetUnit(ScaledVar, u, sc.OutputDigits, sc.OutputDecimals);
                    }
                    else
                    {
                        _tXferFunction = null;
                        TVar.SetUnit(ScaledVar, TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
                    }
                    TriggerOnChannelUnitChanged(ScaledVar.Unit);
                    TriggerOnChannelFeatureStateChanged(item, _tXferFunction != null);
                    break;
            }
            // Saves on every call, including the call made by the ChannelSettings getter on first
            // load.
            SaveChannelSettings();
        }

        /// <summary>
        /// 退出标定
        /// </summary>
        public void ExitScale()
        {
            // Drops scaling without changing or saving ScaleConfig, so LoadScale can rebuild it
            // from the stored settings.
            _tXferFunction = null;
            TVar.SetUnit(ScaledVar, TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
            TriggerOnChannelUnitChanged(ScaledVar.Unit);
            TriggerOnChannelFeatureStateChanged(FeatureType.Scale, _tXferFunction != null);
        }

        public void LoadScale()
        {
            ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Scale);
        }

        /// <summary>
        /// 保存通道设置
        /// </summary>
        public override void SaveChannelSettings()
        {
            // Settings are saved under this channel's function type.
            ChannelConfigs.ElectricSChannelSettings.SaveProfile(FunctionType, ESChannelSettings);
        }

        /// <summary>
        /// Process output status changed
        /// </summary>
        public event OnProcessOutputStatusChangedEventHandler OnProcessOutputStatusChanged;

        /// <summary>
        /// Target arrival status changed
        /// </summary>
        public event OnTargetArrivalChangedEventHandler OnTargetArrivalChanged;

        /// <summary>
        /// Slope status changed
        /// </summary>
        public event OnSlopeStatusChangedEventHandler OnSlopeStatusChanged;

        public void TriggerOnProcessOutputStatusChanged(IOutputable output, OnTargetArrivalChangedEventHandler preAction, OnTargetArrivalChangedEventHandler currentAction)
        {
            if (OnProcessOutputStatusChanged != null)
            {
                // The status event fires only when the arrival callback actually changed, and it
                // reports whether auto-step output is active.
                if (currentAction != preAction)
                    OnProcessOutputStatusChanged(output, OutputManagerEntity.IsAutoStepOutput);
            }
        }

        public void TriggerOnTargetArrivalChanged(bool isArrived, ref bool isStop)
        {
            if (OnTargetArrivalChanged != null)
                OnTargetArrivalChanged(this, isArrived, ref isStop);
        }

        public void TriggerOnSlopeStatusChanged(SourceType outputType, byte slopeStage, byte slopeState, uint cycleCount)
        {
            if (OnSlopeStatusChanged != null)
                OnSlopeStatusChanged(FunctionType, outputType, slopeStage, slopeState, cycleCount);
        }

        private object _OutputLocker = new object();

        private OutputManagerWithSlope _OutputManagerEntity = null;

        public object OutputLocker { get { return _OutputLocker; } }

        public OutputManager OutputManagerEntity { get { return _OutputManagerEntity; } }

        private TargetArrivalTimer _TargetArrivalTmr = null;

        protected TargetArrivalTimer TargetArrivalTmr
        {
            get
            {
                // Double-checked locking on OutputLocker creates a single timer even when several
                // threads read this first.
                if (_TargetArrivalTmr == null)
                {
                    lock (_OutputLocker)
                    {
                        if (_TargetArrivalTmr == null)
                            _TargetArrivalTmr = new TargetArrivalTimer(this);
                    }
                }
                return _TargetArrivalTmr;
            }
        }

        /// <summary>
        /// Indicates whether the channel reached the target.
        /// </summary>
        private bool _TargetArrived = false;

        /// <summary>
        /// Indicates whether the channel reached the target.
        /// </summary>
        public bool TargetArrived
        {
            get { return _TargetArrived; }
            protected set
            {
                // Only a real change notifies listeners and then starts the arrival timer on true
                // or stops it on false.
                if (!_TargetArrived.Equals(value))
                {
                    _TargetArrived = value;
                    bool isStop = false;
                    if(OnTargetArrivalChanged!=null)
                        OnTargetArrivalChanged(this, _TargetArrived, ref isStop);
                    if (_TargetArrived)
                        TargetArrivalTmr.Start();
                    else
                        TargetArrivalTmr.Stop();
                }
            }
        }

        /// <summary>
        /// Target values of output
        /// </summary>
        private double _target = 0;

        /// <summary>
        /// Target values of output
        /// </summary>
        public double Target
        {
            get { return _target; }
            protected set
            {
                // Listeners are told only when the target really changes.
                if (!_target.Equals(value))
                {
                    _target = value;
                    if (OnTargetChanged != null)
                        OnTargetChanged(this, value);
                }
            }
        }

        /// <summary>
        /// TargetVaue in displayUnit
        /// </summary>
        private double _targetInDisplayUnit = 0;

        /// <summary>
        /// TargetVaue in displayUnit
        /// </summary>
        public double TargetInDisplayUnit
        {
            get { return _targetInDisplayUnit; }
            protected set
            {
                if (!_targetInDisplayUnit.Equals(value))
                {
                    _targetInDisplayUnit = value;
                }
            }
        }

        private bool isExitAutoStep = true;

        public bool IsExitAutoStep
        {
            get { return isExitAutoStep; }
            set
            {
                isExitAutoStep = value;
                // In valve mode, any assignment copies the current PV into Output_mA_Value, where
                // the setter clamps it to 3.8–21.
                if (this.FunctionType == FunctionType.Source__mA
                    && (this as ESCurrentChannel).Mode == CurrentMode.Valve)
                {
                    (this as ESCurrentChannel).Output_mA_Value = this.PV.Value;
                }
            }
        }

        public bool IsExitSlope { get; set; }

        /// <summary>
        /// Start a new target value output.
        /// </summary>
        /// <param name="tartgetValue">Target val(display value).</param>
        /// <returns></returns>
        public bool StartOutput(double tartgetValue)
        {
            // No dwell delay (-1), no callback and no config, with saving allowed.
            return StartOutput(tartgetValue, null, false);
        }

        public bool StartOutput(double tartgetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            return StartOutput(tartgetValue, delaySec, targetDelayArrivedTick, null, false);
        }

        public bool StartOutput(double targetValue, SelreFen.Application.Core.Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            return StartOutput(targetValue, unit, delaySec, targetDelayArrivedTick, null, false);
        }

        public bool StartOutput(double tartgetValue, bool isRawValue)
        {
            return StartOutput(tartgetValue, isRawValue, null, false);
        }

        /// <summary>
        /// Start a new target value output.
        /// </summary>
        /// <param name="targetValue">Target val(display value).</param>
        /// <param name="config">Channel configure.(can be null)</param>
        /// <param name="noSave"></param>
        /// <returns></returns>
        public bool StartOutput(double targetValue, ChannelConfig config, bool noSave)
        {
            return StartOutput(targetValue, -1, null, config, noSave);
        }

        public bool StartOutput(double targetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave)
        {
            return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config, noSave);
        }

        public bool StartOutput(double targetValue, SelreFen.Application.Core.Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave)
        {
            double value = 0;
            if (unit == null)
                return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config, noSave);
            // Converts from the given unit into Range's unit. A null unit or a failed conversion
            // sends the value unchanged.
            if (unit.Convert(targetValue, Range.Unit, out  value))
                return InternalSetTargetValue(value, delaySec, false, targetDelayArrivedTick, config, noSave);
            else
                return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config, noSave);
        }

        /// <summary>
        /// Start a new target value output.
        /// </summary>
        /// <param name="targetValue">Target val(display value).</param>
        /// <param name="isRawValue">Whether the targetValue is RawValue.</param>
        /// <param name="config">Channel configure.(can be null)</param>
        /// <param name="noSave"></param>
        /// <returns></returns>
        public bool StartOutput(double targetValue, bool isRawValue, ChannelConfig config, bool noSave)
        {
            return InternalSetTargetValue(targetValue, -1, isRawValue, null, config, noSave);
        }

        public bool StartOutput(TestingPoint testPoints)
        {
            // An illegal test point reuses the last display-unit target, so that step repeats the
            // previous output.
            if (testPoints != null)
                return StartOutput(testPoints.Point.IsIllegalValue ? TargetInDisplayUnit : (double)testPoints.Point, testPoints.PointUnit, testPoints.DwellTimeSeconds, testPoints.TargetDelayArrivedTick, null, false );
            else
                return false;
        }

        /// <summary>
        /// 处理输出值
        /// </summary>
        /// <param name="outputValueInDisplayUnit"></param> 当前设置的输出值,这里是显示单位
        /// <param name="config">通道相关的配置类，这里指的是电械源，通道配置中的脉冲类</param>
        /// <param name="amptitude"></param> 脉冲的幅度值
        /// <param name="frequency"></param> 脉冲的频率值
        /// <param name="dutyCycle"></param> 脉冲的占空比
        /// <returns>返回处理后的输出值</returns>
        /// <remarks>把输入参数处理后再发回电械盒，包括单位换算，查表等操作</remarks>
        public virtual double CalculateOutputValue(double outputValueInDisplayUnit, ChannelConfig config, out double amptitude, out double frequency, out double dutyCycle)
        {
            // This base version passes the display value through and sends zero amplitude,
            // frequency and duty cycle; it is virtual so derived channels can compute other
            // values.
            dutyCycle = frequency = amptitude = 0;
            return outputValueInDisplayUnit;
        }

        /// <summary>
        /// 设置输出目标值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delaySec"></param>
        /// <param name="isRawValue"></param>
        /// <param name="targetDelayArrivedTick"></param>
        /// <param name="config"></param>
        /// <param name="noSave"></param>
        protected virtual bool InternalSetTargetValue(double value, int delaySec, bool isRawValue, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave)
        {
            lock (OutputLocker)
            {
                // A new target is refused while a slope is running.
                if (OutputManagerEntity.IsSlopeOutput)
                {
                    return false;
                }
                // The old arrival callback is kept so that the status event fires only if the
                // callback changes; the timer is cleared before the send.
                OnTargetArrivalChangedEventHandler preAction = TargetArrivalTmr.TargetArrivalTick;
                TargetArrivalTmr.Reset(-1, null);
                TargetArrivalTmr.Stop();

                //查返回显示单位值的值
                if (_tXferFunction != null)
                {
                    double rawV = _tXferFunction.GetNominalInput(value);
                    rawV = SelreFen.Application.Core.Unit.Convert(rawV, (TxferFunc as TStandardXferFunction).InputUnit, InnerRange.Unit);
                    if (rawV >= InnerRange.LRV && rawV <= InnerRange.URV)
                    {
                        value = rawV;
                    }
                }
                //处理输出值
                double amptitude, frequency, dutyCycle;
                double processValue = CalculateOutputValue(value, config, out amptitude, out frequency, out dutyCycle);
                // Bit 0 marks a raw value. For square pulses, bit 7 (0x80) is added for a falling
                // edge, so a raw falling-edge output sends 0x81.
                byte rawInt = isRawValue ? (byte)1 : (byte)0;
                if (FunctionType == FunctionType.Source__Pulse
                    && (this as ESPulseChannel).Wave ==ESWaveShape.Square )
                {
                    rawInt = (byte)(rawInt | ((this as ESPulseChannel).IsRisingEdge ? 0x0 : 0x80));
                }

                //电械源输出
                if (ElectricityS.Commands.SetSourceItem(ItemCode, rawInt, SelreFen.Conversion.NumericConverter.ConvertToFloat(processValue), SelreFen.Conversion.NumericConverter.ConvertToFloat(amptitude), SelreFen.Conversion.NumericConverter.ConvertToFloat(frequency), SelreFen.Conversion.NumericConverter.ConvertToFloat(dutyCycle)))
                {
                    // The field is cleared without events, so the later TargetArrived = true
                    // always counts as a change and restarts the timer with the new delay.
                    _TargetArrived = false;
                    if (config != null)
                        OnConfigChanged(config, noSave);
                    // Target stores the processed value sent to the box, and TargetInDisplayUnit
                    // stores the value that was passed to CalculateOutputValue.
                    Target = processValue;
                    TargetInDisplayUnit = value;
                    TargetArrivalTmr.Reset(delaySec, targetDelayArrivedTick);
                    TargetArrived = true;
                    TriggerOnProcessOutputStatusChanged(this, preAction, TargetArrivalTmr.TargetArrivalTick);
                    return true;
                }
                // If the box rejects the command, the target is left unchanged, the timer stays
                // reset, and the status event compares against the requested callback.
                TriggerOnProcessOutputStatusChanged(this, preAction, targetDelayArrivedTick);
                return false;
            }
        }

        /// <summary>
        /// Stop a target value output.
        /// </summary>
        /// <returns></returns>
        public bool StopOutput()
        {
            lock (OutputLocker)
            {
                // Only the arrival timer is reset and listeners are told output stopped; no
                // command goes to the box.
                TargetArrivalTmr.Reset(-1, null);
                if (OnProcessOutputStatusChanged != null)
                {
                    OnProcessOutputStatusChanged(this, false);
                }
            }
            return true;
        }

        /// <summary>
        /// Stop output the devices.
        /// </summary>
        /// <returns></returns>
        public virtual bool CloseOutput()
        {
            lock (OutputLocker)
            {
                TargetArrivalTmr.Reset(-1, null);
                // Target is cleared before the valve check, so it reads 0 even when valve mode
                // keeps the output running.
                Target = 0;

                //电流输出的阀位模式
                if (FunctionType == FunctionType.Source__mA && (this as ESCurrentChannel).Mode == CurrentMode.Valve)
                {
                    return true;
                }
                // Sends a zero output in the stored source mode; the status event fires only if
                // the box accepts it.
                bool ok = ElectricityS.Commands.SetSourceItem(ItemCode, sourceMode, 0, 0, 0, 50);
                if (ok)
                {
                    if (OnProcessOutputStatusChanged != null)
                    {
                        OnProcessOutputStatusChanged(this, false);
                    }
                }
                return ok;
            }
        }

        /// <summary>
        /// Stop
        /// </summary>
        /// <returns></returns>
        public bool PauseProcessOutput()
        {
            lock (OutputLocker)
            {
                TargetArrivalTmr.Reset(-1, null);
            }
            return true;
        }

        public bool StopAllOutputs()
        {
            bool result = true;
            lock (OutputLocker)
            {
                //电流输出的阀位模式的退出
                if (FunctionType == FunctionType.Source__mA && (this as ESCurrentChannel).Mode == CurrentMode.Valve)
                {
                    (this as ESCurrentChannel).Output_mA_Value = PV.Value;
                }
                // A slope is stopped through the slope manager, and its state is reset to None
                // only on success. With no managed output, CloseOutput zeroes the box. Any other
                // type stops auto-step.
                switch (OutputManagerEntity.Type)
                {
                    case OutputType.Slope:
                    case OutputType.SlopeConfig:
                        {
                            OutputManagerWithSlope osm = (OutputManagerWithSlope)OutputManagerEntity;
                            result = osm.StopSlope();
                            if (result)
                            {
                                osm.OnModuleSlopeStatusChanged(SourceType.Null, 0, 0, 0);
                                osm.Type = OutputType.None;
                            }
                        }
                        break;
                    case OutputType.None:
                        result = CloseOutput();
                        break;
                    default:
                        result = OutputManagerEntity.StopAutoStep();
                        
                        break;
                }
            }
            return result;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="slopeConfig"></param>
        /// <returns></returns>
        public virtual bool StartSlope(SlopeConfig slopeConfig)
        {
            // Works on a copy so the stored config keeps its display-unit limits. With scaling,
            // the bounds and unit are mapped back to the transfer function's input side.
            SlopeConfig tempSlopeConfig = new SlopeConfig(slopeConfig);
            if (this.TxferFunc != null)
            {
                //The setting is given in display unit.convert it to NominalInput
                double lower = this.TxferFunc.GetNominalInput(slopeConfig.ScaleLower);
                double upper = this.TxferFunc.GetNominalInput(slopeConfig.ScaleUpper);
                tempSlopeConfig.Lower = lower;
                tempSlopeConfig.Upper = upper;
                tempSlopeConfig.UnitID = (this.TxferFunc as TStandardXferFunction).InputUnit.Id;
            }
            return ElectricityS.Commands.StartSlope(tempSlopeConfig);
        }


        public bool PauseSlope()
        {
            return ElectricityS.Commands.SetSlopeState(1);
        }

        public bool ContinueSlope()
        {
            // If the box reports no active source, the slope is restarted from the saved config
            // instead of being resumed.
            if (ElectricityS.Entity.LiveData.SourceType == SourceType.Null)
                return StartSlope(ChannelSettings.SlopeConfig);
            else
                return ElectricityS.Commands.SetSlopeState(2);
        }

        public bool StopSlope()
        {
            // With no active source on the box, only the manager's slope status is reset and no
            // command is sent.
            if (ElectricityS.Entity.LiveData.SourceType == SourceType.Null)
            {
                OutputManagerWithSlope osm = (OutputManagerWithSlope)OutputManagerEntity;
                if (osm != null)
                {
                    osm.OnModuleSlopeStatusChanged(SourceType.Null, 0, 0, 0);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //电流输出的阀位模式的退出
                if (FunctionType == FunctionType.Source__mA && (this as ESCurrentChannel).Mode == CurrentMode.Valve)
                {
                    (this as ESCurrentChannel).Output_mA_Value = 3.8;
                }
                return ElectricityS.Commands.SetSlopeState(3); //Stop slope
            }
        }

        public void GetSourceValue(out SelreFen.Application.Core.TValue outputValue, out SelreFen.Application.Core.Unit outputUnit, out bool isAbsolutePressure)
        {
            // During a slope, and always for pulse channels, the live PV is reported; otherwise
            // the last display-unit target is reported. Both use PV's decimals and unit.
            if (OutputManagerEntity.IsSlopeOutput || FunctionType == FunctionType.Source__Pulse)
            { 
                outputValue = new SelreFen.Application.Core.TValue(PV.Value, PV.Decimals);
            }
            else
            {
                outputValue = new SelreFen.Application.Core.TValue(TargetInDisplayUnit, PV.Decimals);
            }
            outputUnit = PV.Unit;
            isAbsolutePressure = false;
        }
    }
}

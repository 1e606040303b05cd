/*
 * Models one source/measure channel of the temperature module. It keeps the output target in two
 * forms: `Target` holds the electrical value and `TargetInDisplayUnit` holds the value in the
 * display unit. It also holds the unit, the optional scaling transfer function and lazily loaded
 * settings. Every `StartOutput` overload, and `Load`, ends in `InternalSetTargetValue`, which
 * returns false here, so real output depends on a derived class overriding it. Stop, close and
 * pause paths take `OutputLocker`, reset the arrival timer and notify listeners. Slope commands
 * and the close command go through `Temperature.Commands`, and `IsRTDChannel` selects the target.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;

using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Output;
using VALBERA.Module.Testing;

namespace VALBERA.Module.Temperature.Channels
{
    /// <summary>
    /// 供應測量-溫度類模組測量通道。
    /// 其類型有（紅底白字只作用供應測量，黑字只做為測量通道，功能模式參考ModuleType、ChannelType）：
    /// TemperatureS&TemperatureM ： 測溫模块(熱電偶)
    /// TemperatureS&RTDM：測溫模塊(熱電阻)
    /// NUM0S&NUM0M： 數字万用表
    /// </summary>
    public class TemperatureSChannel : BaseChannel, IOutputable, IGetSourceValue
    {
        /// <summary>
        /// Shared by every instance and filled once by the static constructor with C, K and F, all
        /// enabled. `UnitOptions` hands it out only while the sensor is temperature-convertible.
        /// </summary>
        protected static Dictionary<Unit, bool> _UnitOptions;

        static TemperatureSChannel()
        {
            Dictionary<Unit, bool> options = new Dictionary<Unit, bool>();
            options.Add(TemperatureUnit.C, true);
            options.Add(TemperatureUnit.K, true);
            options.Add(TemperatureUnit.F, true);
            _UnitOptions = options;
        }

        #region 測量

        #region 診斷

        /// <summary>
        /// Raised by the `TargetInDisplayUnit` setter on every assignment, including one that
        /// repeats the current value.
        /// </summary>
        public event OnTargetChangedEventHandler OnTargetChanged = null;

        protected object _syncObject = new object();

        /// <summary>
        /// Auto-reset and initially unsignalled, so a waiter blocks until the next Set, and each
        /// Set releases a single waiter.
        /// </summary>
        private AutoResetEvent _BoardSlopeStateFresh_ResetEvent = new AutoResetEvent(false);
        public AutoResetEvent BoardSlopeStateFresh_ResetEvent { get { return _BoardSlopeStateFresh_ResetEvent; } }

        /// <summary>
        /// Volatile because `SetTMSSomeDiagnosis` may write these flags from another thread. The
        /// getter counts the raw flag only while the channel function is VAuxI, so a leftover flag
        /// reads false under any other function.
        /// </summary>
        protected volatile bool _excitingCurrentHigh = false;
        public bool ExcitingCurrentHigh
        {
            get
            {
                return FunctionType == FunctionType.VAuxI && _excitingCurrentHigh;
            }
        }
        /// <summary>
        /// Same masking as the high flag: reported only under VAuxI.
        /// </summary>
        protected volatile bool _excitingCurrentLow = false;
        public bool ExcitingCurrentLow
        {
            get
            {
                return FunctionType == FunctionType.VAuxI && _excitingCurrentLow;
            }
        }
        /// <summary>
        /// 电流短路
        /// </summary>
        protected volatile bool _currentShortOut = false;
        /// <summary>
        /// 电流短路
        /// </summary>
        public bool CurrentShortOut
        {
            // The short-out flag is reported only while the function is UmATC_I.
            get
            {
                return FunctionType == FunctionType.UmATC_I && _currentShortOut;
            }
        }
        /// <summary>
        /// Stores the raw flags with no function-type check; the property getters do the filtering.
        /// The three writes are separate, so a concurrent reader can see a mix of old and new
        /// flags.
        /// </summary>
        public void SetTMSSomeDiagnosis(bool currentHigh, bool currentLow, bool currentShortOut)
        {
            _excitingCurrentHigh = currentHigh;
            _excitingCurrentLow = currentLow;
            _currentShortOut = currentShortOut;
        }

        #endregion

        /// <summary>
        /// Non-null only while the stored ScaleConfig has scaling enabled. It is rebuilt or cleared
        /// in `ChannelSetting_OnChFuncItemConfigChanged`, and while it is set, `Unit` and
        /// `UnitName` come from `ScaledVar`.
        /// </summary>
        protected TXferFunction _tXferFunction = null;

        public override bool IsOnline
        {
            get
            {
                // 判断当前的功能是否是Temperature类的功能，比如热电偶与热电阻
                return Temperature.Entity.IsOnline && Temperature.Entity.CurrentSChannel.FunctionType == FunctionType;
            }
        }

        public override Unit Unit
        {
            get
            {
                if (_tXferFunction != null)
                    return ScaledVar.Unit;
                else
                    return base.Unit;
            }
        }

        public override string UnitName
        {
            get
            {
                if (_tXferFunction != null)
                    return ScaledVar.Unit.Name ;
                else
                {
                    return base.UnitName;
                }
            }
        }

        public override VALBERA.Module.Functions.TXferFunction TxferFunc
        {
            get
            {
                return _tXferFunction;
            }
        }

        public bool IsRunning { get; set; }

        #endregion

        #region 信號源

        /// <summary>
        /// Returns null for a non-convertible sensor, so callers must handle a null dictionary.
        /// </summary>
        public override Dictionary<Unit, bool> UnitOptions
        {
            get
            {
                if (Sensor.IsTemperatureConvertible)
                    return _UnitOptions;
                else
                    return null;
            }
        }

        public override bool SVVisible
        {
            get
            {
                return Sensor.IsTemperatureConvertible;
            }
        }

        public override string SVItemText
        {
            get
            {
                // Empty text whenever the SV item is hidden, that is, when the sensor is not
                // temperature-convertible.
                if (SVVisible)
                    return SensorTrimmedVar.UnitName;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 通道類型
        /// </summary>
        public override ChannelType ChannelType
        {
            get
            {
                return ChannelType.SourceMeasure;
            }
        }

        /// <summary>
        /// 模块类型
        /// </summary>
        public override VALBERA.Module.Base.ModuleType ModuleType
        {
            get
            {
                return VALBERA.Module.Base.ModuleType.Temperature;
            }
        }

        /// <summary>
        /// 是否可供應
        /// </summary>
        public override bool IsCanSource
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 是否可自動供應
        /// </summary>
        public override bool IsCanAutoSource
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set only by this class or derived classes. `Load` maps it to the saved source function,
        /// and `CloseOutput` passes it to `SetSourceItem`.
        /// </summary>
        public byte ItemCode { get; protected set; }
        /// <summary>
        /// Stored by `Load`. The value 1 routes the default output through the raw-value path, and
        /// any other value routes it through the display-unit path.
        /// </summary>
        public byte SourceMode { get; protected set; }

        private TemperatureSensor _sensor = null;
        public virtual TemperatureSensor Sensor
        {
            get
            {
                return _sensor;
            }
            // Ignores null and the same reference, so once assigned the sensor can be replaced but
            // never cleared.
            protected set
            {
                if (_sensor != value && value != null)
                {
                    _sensor = value;
                }
            }
        }

        public virtual bool IsRTDChannel { get { return false; } }

        public TRange InnerRange { get; protected set; }

        public TemperatureUnit TUnit
        {
            get
            {
                // Null when the range unit is not a `TemperatureUnit`, because of the `as` cast.
                return Range.Unit as TemperatureUnit;
            }
        }

        #endregion

        #region 儲存

        private TemperatureSChannelSettings _channelSettins = null;
        /// <summary>
        /// 當檔類比測量通道的配置檔
        /// </summary>
        public override ChannelSettings ChannelSettings
        {
            // First access loads the settings, hooks the change callback and immediately replays
            // ScaleConfig. This makes `_tXferFunction` and the `ScaledVar` unit match the stored
            // scaling, and the replay also saves the settings. The callback reads
            // `ChannelSettings` again, but the field is already set by then, so there is no
            // recursion.
            get
            {
                if (_channelSettins == null)
                {
                    _channelSettins = TemperatureSChannelSettings.GetElectricChSettings(this);
                    _channelSettins.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;

                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.ScaleConfig);
                }

                return _channelSettins;
            }
        }

        public TemperatureSChannelSettings TSChannelSettings
        {
            // Loads without hooking the callback or replaying scaling. If this getter runs first,
            // `ChannelSettings` later finds the field set and skips both steps.
            get
            {
                if (_channelSettins == null)
                {
                    _channelSettins = TemperatureSChannelSettings.GetElectricChSettings(this);
                }

                return _channelSettins;
            }
        }

        #endregion

        /// <summary>
        /// 建構通道
        /// </summary>
        /// <param name="id">模塊內通道編號。從0開始</param>
        /// <param name="name">通道名稱</param>
        /// <param name="functionType">通道功用類型</param>
        /// <param name="image">正常圖形</param>
        /// <param name="active">活動圖形</param>
        public TemperatureSChannel(Guid id, string name, FunctionType functionType, Image image, Image active)
            : base(id, name, functionType, image, active)
        {
            // Creates the manager as `OutputManagerWithSlope`, so `OutputManagerEntity` is
            // non-null after construction and the cast in `StopAllOutputs` holds.
            _OutputManagerEntity = new OutputManagerWithSlope(this);
            IsExitAutoStep = IsExitAutoStep = false;
        }

        /// <summary>
        /// Handles only ScaleConfig; any other feature type skips straight to saving. Every call
        /// ends with `SaveChannelSettings`.
        /// </summary>
        private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            switch (item)
            {
                case FeatureType.ScaleConfig:
                    // Enabled scaling builds a `TStandardXferFunction` and gives `ScaledVar` the
                    // configured unit, digits and decimals. Disabled scaling copies the unit,
                    // digits and decimals of `TaredVar`. Either way, unit-changed and
                    // feature-state events follow, the latter carrying whether scaling is now
                    // active.
                    ScaleConfig scaleConfig = this.ChannelSettings.ScaleConfig;
                    if (scaleConfig != null && scaleConfig.ScaleEnable)
                    {
                        _tXferFunction = new TStandardXferFunction(scaleConfig);
                        Unit unit = Units.GetUnitById(scaleConfig.OutputUnitID);
                        // A `TextualUnit` takes its displayed name from the config, written onto
                        // the unit object returned by the lookup.
                        if (unit is TextualUnit)
                            unit.Name = scaleConfig.OutputUnitName;
                        TVar.SetUnit(ScaledVar, unit, scaleConfig.OutputDigits, scaleConfig.OutputDecimals);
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

            SaveChannelSettings();
        }

        /// <summary>
        /// 打開信號源開始工作
        /// </summary>
        /// <returns>是否成功</returns>
        public bool Load(byte sourceMode)
        {
            return Load(sourceMode, false, null);
        }

        /// <summary>
        /// 打開信號源開始工作
        /// </summary>
        /// <returns>是否成功</returns>
        public virtual bool Load(byte sourceMode, bool noSave, ChannelConfig config)
        {
            // The default value is 0 °C expressed in the active unit (for example 32 in °F), or 0
            // for a non-convertible sensor, passed through scaling if enabled.
            bool retValue = false;
            SourceMode = sourceMode;
            double defValue = GetDefaultOutputValue(config);
            if (SourceMode == 1)
                retValue = StartOutput(defValue, true, config, noSave);
            else
                retValue = StartOutput(defValue, config, noSave);
            // With `noSave` false, ItemCode 8, 9 or 11 records VAuxI and 10 records UmATC_I as the
            // profile's source function. Any other code makes `Load` return false even when output
            // started, and leaves the profile as it was. With `noSave` true, ItemCode is not
            // checked.
            if (!noSave)
            {
                switch (ItemCode)
                {
                    case 8:
                    case 9:
                    case 11:
                        TMChannelProfile.SChannelType = FunctionType.VAuxI;
                        break;
                    case 10:
                        TMChannelProfile.SChannelType = FunctionType.UmATC_I;
                        break;
                    default:
                        retValue = false;
                        break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// 設置單位
        /// </summary>
        /// <param name="unit">新單位</param>
        /// <returns>是否設置成功</returns>
        public override bool SetUnit(Unit unit)
        {
            // A non-temperature unit is refused with false, and the current unit returns true
            // without changing anything.
            TemperatureUnit newUnit = unit as TemperatureUnit;
            if (newUnit == null)
                return false;
            if (newUnit == Unit)
                return true;

            // The target is converted out of the current unit before the range switches. For
            // example, a target of 100 becomes 212 when switching from °C to °F.
            double targetValue = Unit.Convert(TargetInDisplayUnit, Unit, newUnit);
            // Decimals are read before the range changes unit, so the new digit count keeps the
            // decimal count that was in effect before.
            int decimals = Range.Decimals;
            if (TRange.SetUnit(Range, newUnit))
            {
                // Digits become `TextConverter.Integerbits` of the larger absolute limit,
                // truncated to long, plus those decimals. For limits -200 and 1372 that is
                // `Integerbits(1372)` plus the decimals.
                TRange.SetDigits(Range, TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + decimals);
                TargetInDisplayUnit = targetValue;
                // The filtered, tared and scaled variables all take the new unit with the range's
                // digits and decimals, then derived classes get the `OnTemperatureUnitChanged`
                // hook.
                TVar.SetUnit(FilterVar, newUnit, Range.Digits, Range.Decimals);
                TVar.SetUnit(TaredVar, newUnit, Range.Digits, Range.Decimals);
                TVar.SetUnit(ScaledVar, newUnit, Range.Digits, Range.Decimals);
                OnTemperatureUnitChanged(newUnit);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Override point for derived classes; the base only raises the channel unit-changed event.
        /// </summary>
        protected virtual void OnTemperatureUnitChanged(TemperatureUnit unit)
        {
            TriggerOnChannelUnitChanged(unit);
        }

        /// <summary>
        /// 設置供應參數；主要針對RTD等熱電阻式的溫度模塊的特殊供應實現
        /// </summary>
        /// <returns>是否設置成功</returns>
        public virtual bool SetProcessValues(params double[] processValues)
        {
            // The base channel has no multi-value source mode and always reports failure; derived
            // classes override it.
            return false;
        }

        /// <summary>
        /// 保存通道的犖重設定檔
        /// </summary>
        public override void SaveChannelSettings()
        {
            // Stored under this channel's `FunctionType`. It goes through `TSChannelSettings`, so
            // saving never hooks the callback.
            TemperatureSChannelSettings.SaveProfile(FunctionType, TSChannelSettings);
        }

        #region 實現供應IOutputable介面

        // Members
        private OnProcessOutputStatusChangedEventHandler _OnProcessOutputStatusChanged = null;
        public event OnProcessOutputStatusChangedEventHandler OnProcessOutputStatusChanged
        {
            add { _OnProcessOutputStatusChanged += value; }
            remove { _OnProcessOutputStatusChanged -= value; }
        }

        private OnTargetArrivalChangedEventHandler _OnTargetArrivalChanged = null;
        public event OnTargetArrivalChangedEventHandler OnTargetArrivalChanged
        {
            add { _OnTargetArrivalChanged += value; }
            remove { _OnTargetArrivalChanged -= value; }
        }

        private OnSlopeStatusChangedEventHandler _OnSlopeStatusChanged = null;
        public event OnSlopeStatusChangedEventHandler OnSlopeStatusChanged
        {
            add { _OnSlopeStatusChanged += value; }
            remove { _OnSlopeStatusChanged -= value; }
        }

        public void TriggerOnProcessOutputStatusChanged(IOutputable output, OnTargetArrivalChangedEventHandler preAction, OnTargetArrivalChangedEventHandler currentAction)
        {
            // Fires only when the new action delegate differs from the previous one, passing
            // whether auto-step output is running.
            if (_OnProcessOutputStatusChanged != null )
            {
                if (currentAction != preAction)
                    _OnProcessOutputStatusChanged(output, OutputManagerEntity.IsAutoStepOutput);
            }
        }

        public void TriggerOnTargetArrivalChanged(bool isArrived, ref bool isStop)
        {
            // Handlers can set `isStop` through the ref parameter, and the result flows back to
            // the caller.
            if (_OnTargetArrivalChanged != null)
                _OnTargetArrivalChanged(this, isArrived, ref isStop);
        }

        public void TriggerOnSlopeStatusChanged(SourceType outputType, byte slopeStage, byte slopeState, uint cycleCount)
        {
            if (_OnSlopeStatusChanged != null)
                _OnSlopeStatusChanged(FunctionType, outputType, slopeStage, slopeState, cycleCount);
        }

        /// <summary>
        /// Guards the stop, close, pause and stop-all paths and the lazy timer creation.
        /// `StopAllOutputs` calls `CloseOutput` while holding it, which works because C# `lock` is
        /// reentrant on the same thread.
        /// </summary>
        private object _OutputLocker = new object();
        public object OutputLocker { get { return _OutputLocker; } }

        private OutputManagerWithSlope _OutputManagerEntity = null;
        public OutputManager OutputManagerEntity { get { return _OutputManagerEntity; } }

        private TargetArrivalTimer _TargetArrivalTmr = null;
        protected TargetArrivalTimer TargetArrivalTmr
        {
            get
            {
                // Double-checked creation under `OutputLocker`, so concurrent first callers end up
                // sharing one timer.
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

        protected bool _TargetArrived = false;
        public bool TargetArrived
        {
            get
            {
                return _TargetArrived;
            }
            protected set
            {
                // Acts only on a real change: it notifies handlers, then starts the arrival timer
                // on arrival or stops it on leaving. The `isStop` value from handlers is not used
                // here.
                if (_TargetArrived != value)
                {
                    _TargetArrived = value;
                    bool isStop = false;
                    if (_OnTargetArrivalChanged != null)
                        _OnTargetArrivalChanged(this, _TargetArrived, ref isStop);
                    if (_TargetArrived)
                        TargetArrivalTmr.Start();
                    else
                        TargetArrivalTmr.Stop();
                }
            }
        }

        /// <summary>
        /// Holds the electrical value; `CloseOutput` stores the result of `CalculateOutputValue`
        /// here, while `TargetInDisplayUnit` keeps the display value.
        /// </summary>
        double _target = 0;
        public double Target
        {
            get { return _target; }
            protected set
            {
                if (_target != value)
                {
                    _target = value;
                }
            }
        }

        private double _TargetInDisplayUnit = 0;
        public double TargetInDisplayUnit
        {
            get { return _TargetInDisplayUnit; }
            protected set
            {
                _TargetInDisplayUnit = value;
                if (OnTargetChanged != null)
                    OnTargetChanged(this, value);
            }
        }

        public bool IsExitAutoStep { get; set; }
        public bool IsExitSlope { get; set; }

        /// <summary>
        /// 開始輸出
        /// </summary>
        /// <param name="targetValue">輸出測值。用顯示單位</param>
        /// <returns></returns>
        public bool StartOutput(double targetValue)
        {
            // Display-unit value, no delay (-1), no config, and settings saved.
            return StartOutput(targetValue, null, false);
        }

        /// <summary>
        /// 開始輸出延時n秒后，輸出測設定值
        /// 1 設成0默認直接輸出目標設定值
        /// </summary>
        /// <param name="targetValue">輸出測值。用顯示單位</param>
        /// <param name="delaySec">延時n秒才輸出測設定值</param>
        /// <param name="targetDelayArrivedTick">輸出開始計時結束輸出時委托</param>
        /// <returns></returns>
        public bool StartOutput(double targetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            return StartOutput(targetValue, delaySec, targetDelayArrivedTick, null, false);
        }

        /// <summary>
        /// 開始輸出延時n秒后，輸出測設定值
        /// 1 設成0默認直接輸出目標設定值
        /// </summary>
        /// <param name="targetValue">輸出測值。用顯示單位</param>
        /// <param name="unit">輸出測值的單位</param>
        /// <param name="delaySec">延時n秒才輸出測設定值</param>
        /// <param name="targetDelayArrivedTick">輸出開始計時結束輸出時委托</param>
        /// <returns></returns>
        public bool StartOutput(double targetValue, Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick)
        {
            return StartOutput(targetValue, unit, delaySec, targetDelayArrivedTick, null, false);
        }

        /// <summary>
        /// 開始輸出
        /// </summary>
        /// <param name="targetValue">測標設定值</param>
        /// <param name="isRawValue">是否傳入的是電器值還是顯示值。ture:是電器值，false:是顯示值</param>
        /// <returns></returns>
        public bool StartOutput(double targetValue, bool isRawValue)
        {
            return StartOutput(targetValue, isRawValue, null, false);
        }

        public bool StartOutput(double targetValue, ChannelConfig config, bool noSave)
        {
            return StartOutput(targetValue, -1, null, config, noSave);
        }

        public bool StartOutput(double targetValue, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave)
        {
            return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config as SensorConfig, noSave);
        }

        public bool StartOutput(double targetValue, Unit unit, int delaySec, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, ChannelConfig config, bool noSave)
        {
            // A null unit means the value is already in the range unit. Otherwise it is converted
            // into `Range.Unit` first, so 212 in °F becomes 100 for a °C range. A failed
            // conversion returns false without touching the output.
            if (unit == null)
                return InternalSetTargetValue(targetValue, delaySec, false, targetDelayArrivedTick, config as SensorConfig, noSave);
            double newValue = 0;
            if (unit.Convert(targetValue, Range.Unit, out newValue))
                return InternalSetTargetValue(newValue, delaySec, false, targetDelayArrivedTick, config as SensorConfig, noSave);
            else
                return false;
        }

        public bool StartOutput(double targetValue, bool isRawValue, ChannelConfig config, bool noSave)
        {
            return InternalSetTargetValue(targetValue, -1, isRawValue, null, config as SensorConfig, noSave);
        }

        public bool StartOutput(TestingPoint testPoints)
        {
            // A null point returns false. An illegal point value keeps the current display target
            // while still applying the point's unit, dwell time and tick.
            if (testPoints != null)
            {
                return StartOutput(testPoints.Point.IsIllegalValue ? TargetInDisplayUnit : (double)testPoints.Point, testPoints.PointUnit, testPoints.DwellTimeSeconds, testPoints.TargetDelayArrivedTick, null, false);
            }
            else
                return false;
        }

        /// <summary>
        /// 獲得預設供應輸出值
        /// </summary>
        /// <returns>顯示單位值</returns>
        public virtual double GetDefaultOutputValue(ChannelConfig config)
        {
            // Produces 0 °C in the config's unit when a `SensorConfig` is given, otherwise in the
            // channel unit: 32 for °F, 273.15 for K. A non-convertible sensor gives 0. An active
            // transfer function then maps the value to its nominal output, even when a config was
            // supplied.
            double newValue = 0;
            SensorConfig sensorConfig = config as SensorConfig;
            if (sensorConfig != null)
            {
                if (sensorConfig.Sensor.IsTemperatureConvertible)
                    newValue = TemperatureUnit.ConvertFromCelsius(0, sensorConfig.TUnit);
            }
            else if (Sensor.IsTemperatureConvertible)
            {
                newValue = TemperatureUnit.ConvertFromCelsius(0, TUnit);
            }

            if (TxferFunc != null)
            {
                newValue = TxferFunc.GetNominalOutput(newValue);
            }

            return newValue;
        }

        /// <summary>
        /// 設置目標值
        /// </summary>
        /// <param name="outputValueInDisplayUnit">輸出值。顯示單位</param>
        /// <param name="config">輸出設置參數。多用做氣壓模塊設定檔配置</param>
        /// <param name="innerColdEnabled">是否需要內冷端補償：默認內冷端補償補償算法设置點溫度為零。</param>
        /// <returns>實際輸出對應的電器值</returns>
        public virtual double CalculateOutputValue(double outputValueInDisplayUnit, SensorConfig config, out bool innerColdEnabled)
        {
            // Always false in the base class; overrides may request internal cold-junction
            // compensation.
            innerColdEnabled = false;
            SensorConfig sConfig = config as SensorConfig;
            if (sConfig != null)
            {
                // Display value goes to °C, then through the sensor's electrical conversion. For
                // example, 212 °F becomes 100 °C and then `ConvertToElectrical(100)`. A
                // non-convertible sensor passes the value through unchanged.
                if (sConfig.Sensor.IsTemperatureConvertible)
                {
                    double c = TemperatureUnit.ConvertToCelsius(outputValueInDisplayUnit, sConfig.TUnit);
                    return sConfig.Sensor.ConvertToElectrical(c);
                }
                else
                    return outputValueInDisplayUnit;
            }
            else
            {
                if (!Sensor.IsTemperatureConvertible)
                    return outputValueInDisplayUnit;
                double c = TemperatureUnit.ConvertToCelsius(outputValueInDisplayUnit, TUnit);
                return Sensor.ConvertToElectrical(c);
            }
        }

        protected virtual bool InternalSetTargetValue(double value, int delaySec, bool isRawValue, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, SensorConfig config, bool noSave)
        {
            // Every `StartOutput` overload and `Load` end here. With this base body they all
            // report false, so a working channel needs a derived override.
            return false;
        }

        /// <summary>
        /// 停止供應輸出
        /// </summary>
        /// <returns>停止成功</returns>
        public bool StopOutput()
        {
            // Only resets the arrival timer and reports output stopped; no module command is sent,
            // and the result is always true.
            lock (OutputLocker)
            {
                TargetArrivalTmr.Reset(-1,null);
                if (_OnProcessOutputStatusChanged != null)
                {
                    _OnProcessOutputStatusChanged(this, false);
                }
            }
            return true;
        }

        /// <summary>
        /// 關閉供應輸出。
        /// </summary>
        /// <returns></returns>
        public virtual bool CloseOutput()
        {
            lock (OutputLocker)
            {
                // Computes the default display value and its electrical equivalent.
                TargetArrivalTmr.Reset(-1, null);
                double ret = GetDefaultOutputValue(null);
                bool innerColdEnabled;
                double newValue = CalculateOutputValue(ret, null, out innerColdEnabled);
                bool b = true;
                // The module is commanded only for the pairs VAuxI source with TC_I measure, or
                // UmATC_I source with UmATD_I measure. For any other pair, `b` stays true and only
                // local state is reset.
                if ((FunctionType == FunctionType.VAuxI && Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.Temperature_TC_I) ||
                    (FunctionType == FunctionType.UmATC_I && Temperature.Entity.CurrentMChannel.FunctionType == FunctionType.UmATD_I))
                {
                    b = Temperature.Commands.SetSourceItem(IsRTDChannel, ItemCode, SourceMode, innerColdEnabled, false, (float)newValue);
                }
                // On success, `Target` gets the electrical value and listeners get a stopped
                // notification. A failed command leaves both targets unchanged and returns false.
                if (b)
                {
                    Target = newValue;
                    // Assigning the default display value raises OnTargetChanged so listeners
                    // refresh.
                    TargetInDisplayUnit = ret;
                    if (_OnProcessOutputStatusChanged != null)
                    {
                        _OnProcessOutputStatusChanged(this, false);
                    }
                }

                return b;
            }
        }

        /// <summary>
        /// 暫停供應輸出
        /// </summary>
        /// <returns>暫停成功</returns>
        public bool PauseProcessOutput()
        {
            lock (OutputLocker)
            {
                // Only the arrival timer is reset; the source output itself keeps its value.
                TargetArrivalTmr.Reset(-1, null);
            }
            return true;
        }

        /// <summary>
        /// 停止所有輸出器
        /// </summary>
        /// <returns></returns>
        public bool StopAllOutputs()
        {
            bool ret = true;
            lock (OutputLocker)
            {
                // Dispatches on the manager's current mode. Slope and rate control stop the slope
                // and, on success, report a simple source with zero stage, state and cycle before
                // clearing the mode. None closes the output, and any other mode stops auto-step.
                OutputType outputType = OutputManagerEntity.Type;
                if (outputType == OutputType.Slope || outputType == OutputType.RateCtrl)
                {
                    OutputManagerWithSlope mgr = (OutputManagerWithSlope)OutputManagerEntity;

                    ret = mgr.StopSlope();
                    if (ret)
                    {
                        mgr.OnModuleSlopeStatusChanged(SourceType.Simple, 0, 0, 0);

                        mgr.Type = OutputType.None;
                    }
                }
                else if (outputType == OutputType.None)
                {
                    ret = CloseOutput();
                }
                else
                {
                    ret = OutputManagerEntity.StopAutoStep();
                }
            }
            return ret;
        }

        public virtual bool StartSlope(SlopeConfig slopeConfig)
        {
            // The third argument is true for a non-temperature-convertible sensor, and NaN is
            // passed as the final float value.
            return Temperature.Commands.StartSlope(IsRTDChannel, slopeConfig, !Sensor.IsTemperatureConvertible, Sensor, float.NaN);
        }

        /// <summary>
        /// 暫停斜率波供應輸出
        /// </summary>
        /// <returns></returns>
        public bool PauseSlope()
        {
            // Sends slope state code 1 for pause; `ContinueSlope` sends 2 and `StopSlope` sends 3.
            return Temperature.Commands.SetSlopeState(IsRTDChannel, 1);
        }

        /// <summary>
        /// 繼續斜率波供應輸出
        /// </summary>
        /// <returns></returns>
        public virtual bool ContinueSlope()
        {
            return Temperature.Commands.SetSlopeState(IsRTDChannel, 2);
        }

        /// <summary>
        /// 停止斜率波供應輸出
        /// </summary>
        /// <returns>停止成功</returns>
        public virtual bool StopSlope()
        {
            return Temperature.Commands.SetSlopeState(IsRTDChannel, 3);
        }
        #endregion

        public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            // During slope output the live PV value is reported; otherwise it is the set display
            // target. Both use PV's decimals and unit, and the absolute-pressure flag is always
            // false for temperature.
            if (OutputManagerEntity.IsSlopeOutput)
            {
                outputValue = new TValue(PV.Value, PV.Decimals);
            }
            else
            {
                outputValue = new TValue(TargetInDisplayUnit, PV.Decimals);
            }
            outputUnit = PV.Unit;
            isAbsolutePressure = false;
        }
    }
}

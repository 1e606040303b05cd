/*
 * Turns live readings from an AC/DC voltage and frequency module into channel values for display
 * and for use as a source. SetProcessValues stores each reading in its own AC, DC or Hz variable,
 * then picks one primary value by PVSetting. It then resizes the range, either from the device's
 * channel code or from voltage thresholds, and passes that value through the optional filter into
 * the filtered, tared and scaled variables and the statistics. SetConfig, Load and OnConfigChanged
 * switch the measure type, primary value, range, units and secondary display together. Channel
 * settings load lazily on first access; that access wires the feature-change callback and applies
 * every feature once.
 */
namespace VALBERA.Module.ADCurrent.Channels
{
    using VALBERA.Core;
    using VALBERA.Module;
    using VALBERA.Module.Base;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Module.Functions;
    using VALBERA.Resources;
    using System;
    using SelreFen.Application.Core;

    public class ACMChannel : BaseChannel, IGetSourceValue
    {
        // 业务实体是否在线
        public override bool IsOnline => ADCurrent.Entity.IsOnline;

        public override string ItemText => base.Name;

        #region 界面配置

        /// <summary>
        /// The V and V~ ranges share bounds; only the labels and the last constructor argument
        /// differ, so AC and DC ranges of the same size format values the same way.
        /// </summary>
        public static readonly TRange InnerDC300 = new TRange("(-300 ~ 300) V", (byte)5, (byte)2, -300, 300, ElectricUnit.V, "", -360, 360, 5);
        public static readonly TRange InnerDC30 = new TRange("(-30 ~ 30) V", (byte)5, (byte)3, -30, 30, ElectricUnit.V, "", -36, 36, 5);
        public static readonly TRange InnerDC3 = new TRange("(-3 ~ 3) V", (byte)5, (byte)4, -3, 3, ElectricUnit.V, "", -3.6, 3.6, 5);
        public static readonly TRange InnerAC300 = new TRange("(-300 ~ 300) V~", (byte)5, (byte)2, -300, 300, ElectricUnit.V, "", -360, 360, 4);
        public static readonly TRange InnerAC30 = new TRange("(-30 ~ 30) V~", (byte)5, (byte)3, -30, 30, ElectricUnit.V, "", -36, 36, 4);
        public static readonly TRange InnerAC3 = new TRange("(-3 ~ 3) V~", (byte)5, (byte)4, -3, 3, ElectricUnit.V, "", -3.6, 3.6, 4);
        public static readonly TRange InnerHz = new TRange("(1 ~ 1100) Hz", 6, 2, 0, 1100, ElectricUnit.Hz, "", 0, 1210, 6);

        /// <summary>
        /// Each array is ordered narrowest to widest, so index 0/1/2 picks the 3, 30 or 300 range;
        /// UpdateAutoRange and UpdateRangeByInternalItemCode both rely on this order.
        /// </summary>
        public static readonly TRange[] InnerDCRanges = new TRange[] { InnerDC3, InnerDC30, InnerDC300 };
        public static readonly TRange[] InnerACRanges = new TRange[] { InnerAC3, InnerAC30, InnerAC300 };

        #endregion 界面配置

        #region 属性，字段
        protected DataFilter _dataFilter = null;
        protected TareFunction _tareFunction = null;
        protected DataStatistics _dataStatisticFunc = null;

        protected TXferFunction _tXferFunction = null;
        /// <summary>
        /// Only the guarded setter writes this value, and only when it differs.
        /// </summary>
        int _internalElectricItemCode = 0;
        ACMPV _pvSetting;
        ACMType _measureType;

        public int InternalElectricItemCode
        {
            get
            {
                return _internalElectricItemCode;
            }
            protected set
            {
                if (_internalElectricItemCode != value)
                {
                    _internalElectricItemCode = value;
                }
            }
        }

        public ACMPV PVSetting
        {
            get => _pvSetting;
            private set => _pvSetting = value;
        }

        public ACMType ACMMeasureType
        {
            get => _measureType;
            private set => _measureType = value;
        }

        public override ModuleType ModuleType => ModuleType.ADCurrent;

        public override bool ZeroEnable
        {
            // Zeroing is offered only when the device measures DC and the primary value is the DC
            // voltage; any AC or Hz combination reports false.
            get
            {
                //只在DC状态使用清零功能
                if (ACMMeasureType == ACMType.DC && PVSetting == ACMPV.DC300)
                    return true;
                return false;
            }
        }

        public TVar DCVar { get; private set; }
        public TVar ACVar { get; private set; }
        public TVar HzVar { get; private set; }

        // 原始值
        public TVar DCVar_Raw { get; private set; }

        public TVar ACVar_Raw { get; private set; }
        public TVar ACVar_Fitted { get; private set; }
        public TVar HzVar_Raw { get; private set; }

        #region IChannel

        public override string UnitName
        {
            get
            {
                // The unit text follows the primary value choice, not the measure type; any
                // PVSetting outside the three listed falls back to plain volts.
                switch (PVSetting)
                {
                    case ACMPV.AC300:
                        return "V~";

                    case ACMPV.DC300:
                        return "V";

                    case ACMPV.Hz:
                        return "Hz";

                    default:
                        return "V";
                }
            }
        }

        public bool IsAutoRange { get; protected set; } = true;

        /// <summary>
        /// Secondary slots shift with the mode: in AC mode SV shows a live reading and TV/FV/Fifth
        /// show Max/Min/Average while statistics run; in DC mode SV/TV/FV show Max/Min/Average and
        /// the fifth slot stays hidden.
        /// </summary>
        public override bool SVVisible => ACMMeasureType == ACMType.AC || DataStatisticFunc.IsRunning;

        public override string SVItemText
        {
            get
            {
                if (ACMMeasureType == ACMType.AC)
                    return GetValueItemText(SV);
                if (DataStatisticFunc.IsRunning)
                    return DataStatistics.MAX_ITEMTEXT;
                return String.Empty;
            }
        }

        public override string SVText
        {
            get
            {
                if (ACMMeasureType == ACMType.AC)
                    return SV.ValueText;
                if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Max, Decimals);
                }
                return String.Empty;
            }
        }

        public override bool TVVisible => DataStatisticFunc.IsRunning;

        public override string TVItemText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (ACMMeasureType == ACMType.AC)
                        return DataStatistics.MAX_ITEMTEXT;
                    else
                        return DataStatistics.MIN_ITEMTEXT;
                }
                return String.Empty;
            }
        }

        public override string TVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (ACMMeasureType == ACMType.AC)
                        return TextFormat.Format(DataStatisticFunc.Max, Decimals);
                    else
                        return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                }
                return String.Empty;
            }
        }

        public override bool FVVisible => DataStatisticFunc.IsRunning;

        public override string FVItemText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (ACMMeasureType == ACMType.AC)
                        return DataStatistics.MIN_ITEMTEXT;
                    else
                        return DataStatistics.AVG_ITEMTEXT;
                }
                return String.Empty;
            }
        }

        public override string FVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    if (ACMMeasureType == ACMType.AC)
                        return TextFormat.Format(DataStatisticFunc.Min, Decimals);
                    else
                        return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                return String.Empty;
            }
        }

        public override bool FifthVVisible => DataStatisticFunc.IsRunning && ACMMeasureType == ACMType.AC;

        public override string FifthVItemText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.AVG_ITEMTEXT;
                }
                return String.Empty;
            }
        }

        public override string FifthVText
        {
            get
            {
                if (DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Average, Decimals);
                }
                return String.Empty;
            }
        }

        public override ChannelType ChannelType => ChannelType.ADCurrent;

        // 是否可以作为输入通道
        public override bool IsCanMeasure => true;

        #endregion IChannel

        /// <summary>
        /// Built fresh on every read from the current PVSetting and measure type, so each call
        /// returns a new object.
        /// </summary>
        public override ChannelConfig CurrentConfig => new ACMConfig(PVSetting, ACMMeasureType);

        /// <summary>
        /// Built from the stored profile's primary value and default measure type rather than from
        /// the live state.
        /// </summary>
        public override ChannelConfig ProfileConfig => new ACMConfig((ACMPV)ACMChannelProfile.PVSetting, ACMChannelProfile.DefaultMeasureType);

        /// <summary>
        /// Created on first use with the filter config from ChannelSettings, so the first access
        /// may also trigger the settings load below.
        /// </summary>
        public virtual DataFilter Filter
        {
            get
            {
                if (_dataFilter == null)
                    _dataFilter = new DataFilter(this.FilterSupport, ChannelSettings.FilterConfig);
                return _dataFilter;
            }
        }

        public virtual TareFunction TareFunc
        {
            get
            {
                if (this._tareFunction == null)
                {
                    _tareFunction = new TareFunction(this.TareSupport, ChannelSettings.TareConfig);
                }
                return this._tareFunction;
            }
        }

        /// <summary>
        /// Statistics are created lazily like the filter; several display getters read this, so the
        /// first UI refresh can create it.
        /// </summary>
        public override DataStatistics DataStatisticFunc
        {
            get
            {
                if (_dataStatisticFunc == null)
                    _dataStatisticFunc = new DataStatistics(this.StatisticSupport, ChannelSettings.DataStatisticsConfig);
                return _dataStatisticFunc;
            }
        }

        public override TXferFunction TxferFunc => _tXferFunction;

        ACMChannelSettings _channelSettins = null;

        public override ChannelSettings ChannelSettings
        {
            get
            {
                // The field is assigned before the four feature callbacks run, because each
                // callback reads ChannelSettings again; with the field still null that read would
                // start a second load.
                if (_channelSettins == null)
                {
                    _channelSettins = ACMChannelSettings.GetACMChSettings(this);
                    _channelSettins.OnChannelFeatureSettingsChanged = this.ChannelSetting_OnChFuncItemConfigChanged;
                    // Applies filter, scale, statistics and tare once so the feature objects match
                    // the loaded settings; each call ends in SaveChannelSettings, so the first
                    // access saves the profile four times.
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Scale);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.DataStatics);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Tare);
                }
                return _channelSettins;
            }
        }

        public ACMChannelSettings ACMChannelSettings => (ACMChannelSettings)ChannelSettings;

        /// <summary>
        /// Runs for each feature change raised by the settings object and for the initial pass
        /// above; it copies the new config into the matching feature, raises the state-changed
        /// event with that feature's running state, then saves.
        /// </summary>
        private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            switch (item)
            {
                case FeatureType.Filter:
                    Filter.Config = ChannelSettings.FilterConfig;
                    TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);
                    break;

                case FeatureType.Tare:
                    TareFunc.TareConfig = ChannelSettings.TareConfig;
                    TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
                    break;

                case FeatureType.Scale:
                    ScaleConfig conf = ChannelSettings.ScaleConfig;
                    // With scaling on, a standard transfer is built from the config; a textual
                    // output unit takes its name from the config before ScaledVar adopts the unit
                    // and output format.
                    if (conf != null && conf.ScaleEnable)
                    {
                        this._tXferFunction = new TStandardXferFunction(conf);
                        Unit ut = Units.GetUnitById(conf.OutputUnitID);
                        if (ut is TextualUnit)
                            ut.Name = conf.OutputUnitName;

                        TVar.SetUnit(ScaledVar, ut, conf.OutputDigits, conf.OutputDecimals);
                        // Scaling changes what ScaledVar holds, and statistics are fed from
                        // ScaledVar, so earlier min/max/average values are cleared in both
                        // branches.
                        DataStatisticFunc.Reset();
                    }
                    else
                    {
                        this._tXferFunction = null;
                        //因为当量值关闭的时候， Filter显示的时候是用 ScaledVar 显示的，所以在这里需要回复小数点位置
                        TVar.SetUnit(ScaledVar, TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
                        DataStatisticFunc.Reset();
                    }
                    // For scale, the reported state is whether a transfer object now exists.
                    TriggerOnChannelFeatureStateChanged(item, this._tXferFunction != null);
                    break;

                case FeatureType.DataStatics:
                    DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;
                    TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                    break;
            }
            SaveChannelSettings();
        }

        public override void SaveChannelSettings()
        {
            // Stores the settings under this channel's function type.
            ACMChannelSettings.SaveProfile(this.FunctionType, this.ACMChannelSettings);
        }

        #endregion 属性，字段

        #region Construct

        /// <summary>
        /// Starts on the narrowest AC range with the AC primary value; the measure type keeps its
        /// enum default until a config is applied.
        /// </summary>
        public ACMChannel() : base(new Guid("00000000-0064-0001-0000-00000000003c"), "300V", FunctionType.ADCurrentIn, ImagesManager.Channel.ACMIn, ImagesManager.Channel.ACMIn_Active)
        {
            this.Range = InnerAC3;
            // Every value in the pipeline (raw, trimmed, filtered, tared, scaled) starts with the
            // same range, so they share digits and decimals until a range update changes them.
            this.SensorRawVar = new TVar(Range);
            this.SensorTrimmedVar = new TVar(Range);
            this.FilterVar = new TVar(Range);
            this.TaredVar = new TVar(Range);
            this.ScaledVar = new TVar(Range);

            this.DCVar = new TVar(InnerDC3);
            this.ACVar = new TVar(InnerAC3);
            this.HzVar = new TVar(InnerHz);

            this.DCVar_Raw = new TVar(InnerDC3);
            this.ACVar_Raw = new TVar(InnerAC3);
            this.ACVar_Fitted = new TVar(InnerAC3);

            this.HzVar_Raw = new TVar(InnerHz);

            // PV is the tared value, which SetProcessValues fills with the filtered primary
            // reading; SV/TV/FV start on frequency, DC and AC and are reassigned by
            // OnConfigChanged.
            this.PV = TaredVar;
            this.SV = HzVar;
            this.TV = DCVar;
            this.FV = ACVar;
            this.PVSetting = ACMPV.AC300;//默认测交流
            // Only filtering and statistics are supported; tare, scaling, stable detection, step
            // and slope are off.
            this.FilterSupport = true;
            this.StableSupport = false;
            this.TareSupport = false;
            this.StatisticSupport = true;
            this.ScaleSupport = false;
            this.StepSupport = false;
            this.SlopeSupport = false;

            IsAutoRange = true;
        }

        #endregion Construct

        #region Methods

        /// <summary>
        /// With no config, this only resends the current measure type to the device.
        /// </summary>
        public bool Load()
        {
            return Load(false, null);
        }

        public bool Load(bool noSave, ChannelConfig config)
        {
            ACMConfig conf = config as ACMConfig;
            lock (this)
            {
                // With a config, local state changes only after the device accepts the new measure
                // type; on failure the channel keeps its old PVSetting, range and units and
                // returns false.
                if (conf != null)
                {
                    if (ADCurrent.Commands.SetMeasureItem(conf.ACMtype, true))
                    {
                        OnConfigChanged(conf, noSave);
                        return true;
                    }
                    return false;
                }
                return ADCurrent.Commands.SetMeasureItem(this.ACMMeasureType, true);
            }
        }

        /// <summary>
        /// The AC variable gets a fixed " V~" label, leading space included; any other variable
        /// uses its own unit name, and null gives an empty string.
        /// </summary>
        protected string GetValueItemText(TVar var)
        {
            if (var == null)
                return String.Empty;
            if (var == ACVar)
                return " V~";
            return var.UnitName;
        }

        /// <summary>
        /// Threshold-based range choice used when the device does not report a channel code. The AC
        /// and DC readings are each placed in a range and their variables get that range's format,
        /// but Range itself changes only for the voltage chosen as primary.
        /// </summary>
        public void UpdateAutoRange(LiveData liveData)
        {
            int tempIndex = 0;
            // Checks from widest to narrowest: outside the 30 range means the 300 range (index 2),
            // else outside the 3 range means the 30 range (index 1), else index 0.
            if (liveData.ACVoltage < InnerAC30.LRV ||
                liveData.ACVoltage > InnerAC30.URV)
            {
                TVar.SetDigits(ACVar, InnerAC300.Digits, InnerAC300.Decimals);
                tempIndex = 2;
            }
            else if (liveData.ACVoltage < InnerAC3.LRV ||
              liveData.ACVoltage > InnerAC3.URV)
            {
                TVar.SetDigits(ACVar, InnerAC30.Digits, InnerAC30.Decimals);
                tempIndex = 1;
            }
            else
            {
                TVar.SetDigits(ACVar, InnerAC3.Digits, InnerAC3.Decimals);
                tempIndex = 0;
            }
            // tempIndex is reused for the DC block below, so the AC result must be applied here
            // first.
            if (this.PVSetting == ACMPV.AC300)
                this.Range = InnerACRanges[tempIndex];

            if (liveData.DCVoltage < InnerDC30.LRV ||
                liveData.DCVoltage > InnerDC30.URV)
            {
                TVar.SetDigits(DCVar, InnerDC300.Digits, InnerDC300.Decimals);
                tempIndex = 2;
            }
            else if (liveData.DCVoltage < InnerDC3.LRV ||
                  liveData.DCVoltage > InnerDC3.URV)
            {
                TVar.SetDigits(DCVar, InnerDC30.Digits, InnerDC30.Decimals);
                tempIndex = 1;
            }
            else
            {
                TVar.SetDigits(DCVar, InnerDC3.Digits, InnerDC3.Decimals);
                tempIndex = 0;
            }
            // With Hz as primary, neither block changes Range, so it keeps InnerHz as set by
            // OnConfigChanged, and the five pipeline variables still get InnerHz's format.
            if (this.PVSetting == ACMPV.DC300)
                this.Range = InnerDCRanges[tempIndex];

            // The five pipeline variables always follow the current Range's digits and decimals,
            // whichever branch set it.
            TVar.SetDigits(SensorRawVar, Range.Digits, Range.Decimals);
            TVar.SetDigits(SensorTrimmedVar, Range.Digits, Range.Decimals);
            TVar.SetDigits(FilterVar, Range.Digits, Range.Decimals);
            TVar.SetDigits(TaredVar, Range.Digits, Range.Decimals);
            TVar.SetDigits(ScaledVar, Range.Digits, Range.Decimals);
        }

        /// <summary>
        /// Entry point for each live update; it always returns true.
        /// </summary>
        public virtual bool SetProcessValues(LiveData liveData)
        {
            ACMPV acmpv = this.PVSetting;
            // Only the readings of the active measure type are stored; in AC mode the DC variables
            // keep their last values and the other way round.
            switch (liveData.ACMMeasureType)
            {
                case ACMType.AC:
                    TVar.SetValue(ACVar, liveData.ACVoltage, ElectricUnit.V);
                    TVar.SetValue(ACVar_Raw, liveData.ACVoltage_Original, ElectricUnit.V);
                    TVar.SetValue(ACVar_Fitted, liveData.ACVoltage_Fitted, ElectricUnit.V);

                    TVar.SetValue(HzVar, liveData.Frequency_Hz, ElectricUnit.Hz);
                    TVar.SetValue(HzVar_Raw, liveData.Frequency_Hz_Original, ElectricUnit.Hz);
                    break;

                case ACMType.DC:
                    TVar.SetValue(DCVar, liveData.DCVoltage, ElectricUnit.V);
                    TVar.SetValue(DCVar_Raw, liveData.DCVoltage_Original, ElectricUnit.V);
                    break;
            }

            // 默认情况下，显示的是相应的测量的原始值

            double originalValue = double.NaN;
            double orgValue = double.NaN;
            Unit valueUnit = null;
            // Picks the primary value from PVSetting, independent of the device's measure type;
            // e.g. PVSetting Hz with an AC reading uses Frequency_Hz. A PVSetting outside the
            // three cases leaves both values NaN and the unit null.
            switch (acmpv)
            {
                case ACMPV.AC300:
                    originalValue = liveData.ACVoltage;
                    orgValue = liveData.ACVoltage_Original;
                    valueUnit = ElectricUnit.V;
                    break;

                case ACMPV.DC300:
                    originalValue = liveData.DCVoltage;
                    orgValue = liveData.DCVoltage_Original;
                    valueUnit = ElectricUnit.V;
                    break;

                case ACMPV.Hz:
                    originalValue = liveData.Frequency_Hz;
                    orgValue = liveData.Frequency_Hz_Original;
                    valueUnit = ElectricUnit.Hz;
                    break;
            }
            // The range must be updated before the values are written and the over-range test
            // runs, because both use the new Range.
            if (ADCurrent.Entity.SupportAutoChannel)
            {
                this.UpdateRangeByInternalItemCode(liveData, acmpv);
            }
            else
            {
                this.UpdateAutoRange(liveData);
            }

            // Raw values are written only when the live data reports that it carries them;
            // otherwise SensorRawVar keeps its last value.
            if (liveData.IsContainOriginal)
            {
                if (this.SensorRawVar != null)
                    TVar.SetValue(SensorRawVar, orgValue, valueUnit);
            }

            if (SensorTrimmedVar != null)
                TVar.SetValue(SensorTrimmedVar, originalValue, valueUnit);

            // Both flags use the same test on the unfiltered value against the range's limits, not
            // its nominal bounds.
            this.IsOverRange = originalValue < Range.LrvLimit || originalValue > Range.UrvLimit;
            this.IsOverRangeAlarm = originalValue < Range.LrvLimit || originalValue > Range.UrvLimit;

            // The filter gets the range span; when it is not running the trimmed value passes
            // through unchanged.
            if (Filter.IsRunning)
                originalValue = Filter.GetFilterResult(originalValue, this.Range.Span);

            // The filtered, tared and scaled variables all receive the same value here; tare and
            // the scale transfer are not applied in this method.
            TVar.SetValue(FilterVar, originalValue, valueUnit);
            TVar.SetValue(TaredVar, originalValue, valueUnit);
            TVar.SetValue(ScaledVar, originalValue, valueUnit);

            // Statistics are fed from ScaledVar after it is set, so they see this update's value.
            if (DataStatisticFunc.IsRunning)
                DataStatisticFunc.AddNewValue(ScaledVar.Value);

            // Subscribers are told of the tared value first, then of the whole update.
            TriggerOnTaredVarChanged(TaredVar);

            TriggerOnProcessValueChanged();

            return true;
        }

        public override bool SetConfig(ChannelConfig config)
        {
            // Anything that is not an ACMConfig is rejected with false; a config equal to the
            // current one returns true without work.
            ACMConfig conf = config as ACMConfig;
            if (conf != null)
            {
                if (conf != CurrentConfig)
                {
                    // A new measure type needs the device command through Load; a change only in
                    // primary value is applied locally without a device call. Both paths reset
                    // running statistics, because the value being tracked may change.
                    if (conf.ACMtype != this.ACMMeasureType)
                    {
                        bool r = Load(false, conf);
                        if (this.DataStatisticFunc.IsRunning)
                        {
                            this.DataStatisticFunc.Reset();
                        }
                        return r;
                    }
                    else
                    {
                        OnConfigChanged(conf, false);

                        if (this.DataStatisticFunc.IsRunning)
                        {
                            this.DataStatisticFunc.Reset();
                        }
                        return true;
                    }
                }
                return true;
            }
            return false;
        }

        public override bool Zero()
        {
            // Passing false asks the device to zero; statistics are reset only when the command
            // succeeds, so a failed zero keeps the collected values.
            bool r = ADCurrent.Commands.Zero(false);
            if (DataStatisticFunc.IsRunning && r)
            {
                DataStatisticFunc.Reset();
            }
            return r;
        }

        public override bool CancelZero()
        {
            // The same device command with true cancels the zero.
            return ADCurrent.Commands.Zero(true);
        }

        public bool SetRangeIndex(byte rangeIndex)
        {
            // Indexes above 3 are refused locally; anything else is passed to the device command.
            if (rangeIndex > 3)
                return false;
            return ADCurrent.Commands.SetRangeIndex(rangeIndex);
        }

        /// <summary>
        /// The measure type is always taken from the config, but range and units are rebuilt only
        /// when the primary value choice changes, so a same-PV config keeps the current range and
        /// its auto-range digits.
        /// </summary>
        protected override void OnConfigChanged(ChannelConfig newConfig, bool noSave)
        {
            ACMConfig conf = newConfig as ACMConfig;
            if (conf != null)
            {
                ACMMeasureType = conf.ACMtype;
                if (conf.PVSetting != this.PVSetting)
                {
                    PVSetting = conf.PVSetting;

                    // The units are set using the channel's Digits and Decimals as read after
                    // Range was reassigned.
                    if (PVSetting == ACMPV.Hz)
                    {
                        Range = InnerHz;
                        TVar.SetUnit(SensorRawVar, ElectricUnit.Hz, Digits, Decimals);
                        TVar.SetUnit(SensorTrimmedVar, ElectricUnit.Hz, Digits, Decimals);
                        TVar.SetUnit(FilterVar, ElectricUnit.Hz, Digits, Decimals);
                        TVar.SetUnit(TaredVar, ElectricUnit.Hz, Digits, Decimals);
                        TVar.SetUnit(ScaledVar, ElectricUnit.Hz, Digits, Decimals);
                    }
                    else
                    {
                        // A switch to DC300 starts on InnerDCRanges[0], the narrowest DC range,
                        // and anything else non-Hz starts on the narrowest AC range; the next live
                        // update rescales from there.
                        Range = PVSetting == ACMPV.DC300 ? InnerDCRanges[0] : InnerACRanges[0];

                        TVar.SetUnit(SensorRawVar, ElectricUnit.V, Digits, Decimals);
                        TVar.SetUnit(SensorTrimmedVar, ElectricUnit.V, Digits, Decimals);
                        TVar.SetUnit(FilterVar, ElectricUnit.V, Digits, Decimals);
                        TVar.SetUnit(TaredVar, ElectricUnit.V, Digits, Decimals);
                        TVar.SetUnit(ScaledVar, ElectricUnit.V, Digits, Decimals);
                    }
                }
                // With frequency as primary, SV shows the voltage for the active measure type;
                // with a voltage as primary, SV shows frequency. Other PVSetting values leave SV
                // unchanged.
                switch (PVSetting)
                {
                    case ACMPV.Hz:
                        if (ACMMeasureType == ACMType.AC)
                        {
                            this.SV = ACVar;
                        }
                        else
                        {
                            this.SV = DCVar;
                        }
                        break;

                    case ACMPV.AC300:
                    case ACMPV.DC300:
                        this.SV = HzVar;
                        break;
                }

                // Passing noSave true applies the config without writing it to the profile.
                if (noSave == false)
                {
                    ACMChannelProfile.ACMConfig = conf;
                }
                TriggerOnChannelConfigChanged(conf);
            }
        }

        /// <summary>
        /// Range choice used when the module reports its active channel code; codes outside 1 to 3
        /// return early, keeping the previous range and formats.
        /// </summary>
        public void UpdateRangeByInternalItemCode(LiveData liveData, ACMPV pvSetting)
        {
            if (liveData.ACMChannelCode < 1 || liveData.ACMChannelCode > 3)
                return;
            TRange tr = null;
            // Any measure type other than DC is treated as AC. The code maps to an array index by
            // subtracting one, e.g. code 2 selects InnerACRanges[1] or InnerDCRanges[1], the 30
            // ranges.
            switch (liveData.ACMMeasureType)
            {
                case ACMType.AC:
                default:
                    tr = InnerACRanges[liveData.ACMChannelCode - 1];
                    TVar.SetDigits(ACVar, tr.Digits, tr.Decimals);
                    TVar.SetDigits(ACVar_Fitted, tr.Digits, tr.Decimals);
                    TVar.SetDigits(ACVar_Raw, tr.Digits, tr.Decimals);
                    break;

                case ACMType.DC:
                    tr = InnerDCRanges[liveData.ACMChannelCode - 1];
                    TVar.SetDigits(DCVar, tr.Digits, tr.Decimals);
                    TVar.SetDigits(DCVar_Raw, tr.Digits, tr.Decimals);
                    break;
            }

            TRange tr1 = null;
            // Range follows the PVSetting property; Hz always uses InnerHz whatever the code, and
            // any unlisted setting falls back to the DC range for the code.
            switch (PVSetting)
            {
                case ACMPV.AC300:
                    tr1 = Range = InnerACRanges[liveData.ACMChannelCode - 1];
                    break;

                case ACMPV.Hz:
                    tr1 = Range = InnerHz;
                    break;

                case ACMPV.DC300:
                default:
                    tr1 = Range = InnerDCRanges[liveData.ACMChannelCode - 1];
                    break;
            }

            if (tr1 != null)
            {
                TVar.SetDigits(SensorRawVar, tr1.Digits, tr1.Decimals);
                TVar.SetDigits(SensorTrimmedVar, tr1.Digits, tr1.Decimals);
                TVar.SetDigits(FilterVar, tr1.Digits, tr1.Decimals);
                TVar.SetDigits(TaredVar, tr1.Digits, tr1.Decimals);
                TVar.SetDigits(ScaledVar, tr1.Digits, tr1.Decimals);
            }
        }

        /// <summary>
        /// Hands out PV's current value with its decimals and unit; the absolute-pressure flag is
        /// always false for this channel.
        /// </summary>
        public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            outputValue = new TValue(this.PV.Value, this.PV.Decimals);
            outputUnit = this.PV.Unit;
            isAbsolutePressure = false;
        }

        #endregion Methods
    }
}

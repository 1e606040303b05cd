using System;
using System.Drawing;

using SelreFen.Application.Core;

using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Module.ElectricM.Channels
{
    /// <summary>
    /// Base of the electrical measure module's channels. A channel is one measure item of the
    /// module (ItemCode); the module's live data hands it the raw and trimmed reading, which
    /// passes the over-range check, the filter, the tare and the scale into PV, and the
    /// statistics. Its settings are kept per channel in ElectricMChannelSettings.
    /// </summary>
    public abstract class ElectricMChannel : BaseChannel
    {
        /// <summary>
        /// Asks whether the module powers the loop; the channels send it with their measure item.
        /// </summary>
        public static OnGetLoopPowerEnabledEventHandler OnGetLoopPowerEnabled;

        protected DataFilter _dataFilter = null;
        protected TareFunction _tareFunction = null;
        protected DataStatistics _dataStatisticFunc = null;
        protected TXferFunction _tXferFunction = null;
        private ElectricMChannelSettings _channelSettings = null;

        protected ElectricMChannel(Guid id, string name, FunctionType functionType, int itemCode, TRange range, TRange innerRange, Image image, Image activeImage)
            : base(id, name, functionType, image, activeImage)
        {
            ItemCode = (byte)itemCode;
            Range = range;
            InnerRange = innerRange;
            SensorRawVar = new TVar(range);
            SensorTrimmedVar = new TVar(range);
            FilterVar = new TVar(range);
            TaredVar = new TVar(range);
            ScaledVar = new TVar(range);
            PV = ScaledVar;
            FilterSupport = true;
            StableSupport = false;
            TareSupport = true;
            StatisticSupport = true;
            ScaleSupport = true;
            StepSupport = false;
            SlopeSupport = false;
        }

        /// <summary>
        /// The module's code of this channel's measure item.
        /// </summary>
        public byte ItemCode { get; private set; }

        public override bool IsOnline { get { return ElectricityM.Entity.IsOnline; } }

        public override ModuleType ModuleType { get { return ModuleType.ElectricityM; } }

        public override ChannelType ChannelType { get { return ChannelType.Electrical; } }

        public override bool IsCanMeasure { get { return true; } }

        /// <summary>
        /// True on the second generation of the module (hardware version 2 and later), which
        /// also reports the frequency's duty cycle.
        /// </summary>
        protected bool isEM2
        {
            get
            {
                iVersion hw = ElectricityM.Entity.HWVersion;
                return hw != null && hw.Major >= 2;
            }
        }

        /// <summary>
        /// The decimals shown, kept in the channel's settings.
        /// </summary>
        public override int Decimals
        {
            get { return base.Decimals; }
            set
            {
                base.Decimals = value;
                ElectricMChannelSettings settings = ChannelSettings as ElectricMChannelSettings;
                if (settings != null && settings.Decimals != value)
                {
                    settings.Decimals = value;
                    SaveChannelSettings();
                }
            }
        }

        /// <summary>
        /// Whether the reading is filtered: the Enable of the channel's filter config, saved with
        /// its settings.
        /// </summary>
        public bool FilterSignal
        {
            get { return ChannelSettings.FilterConfig != null && ChannelSettings.FilterConfig.Enable; }
            set
            {
                if (ChannelSettings.FilterConfig == null || ChannelSettings.FilterConfig.Enable == value)
                    return;
                FilterConfig config = new FilterConfig(ChannelSettings.FilterConfig);
                config.Enable = value;
                ChannelSettings.FilterConfig = config;
            }
        }

        public virtual DataFilter Filter
        {
            get
            {
                if (_dataFilter == null)
                    _dataFilter = new DataFilter(FilterSupport, ChannelSettings.FilterConfig);
                return _dataFilter;
            }
        }

        public virtual TareFunction TareFunc
        {
            get
            {
                if (_tareFunction == null)
                    _tareFunction = new TareFunction(TareSupport, ChannelSettings.TareConfig);
                return _tareFunction;
            }
        }

        public override DataStatistics DataStatisticFunc
        {
            get
            {
                if (_dataStatisticFunc == null)
                    _dataStatisticFunc = new DataStatistics(StatisticSupport, ChannelSettings.DataStatisticsConfig);
                return _dataStatisticFunc;
            }
        }

        public override TXferFunction TxferFunc { get { return _tXferFunction; } }

        public override ChannelSettings ChannelSettings
        {
            get
            {
                // Loaded on first use; each feature is then applied once from the loaded settings.
                if (_channelSettings == null)
                {
                    _channelSettings = ElectricMChannelSettings.GetEMChSettings(this);
                    _channelSettings.OnChannelFeatureSettingsChanged = ChannelSettings_OnFeatureSettingsChanged;
                    ApplyFeature(FeatureType.Filtering);
                    ApplyFeature(FeatureType.Tare);
                    ApplyFeature(FeatureType.Scale);
                    ApplyFeature(FeatureType.Statistic);
                }
                return _channelSettings;
            }
        }

        private void ChannelSettings_OnFeatureSettingsChanged(FeatureType item)
        {
            ApplyFeature(item);
            SaveChannelSettings();
        }

        private void ApplyFeature(FeatureType item)
        {
            ChannelSettings settings = _channelSettings;
            switch (item)
            {
                case FeatureType.Filtering:
                    Filter.Config = settings.FilterConfig;
                    TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);
                    break;
                case FeatureType.Tare:
                    TareFunc.TareConfig = settings.TareConfig;
                    TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
                    break;
                case FeatureType.Scale:
                    ScaleConfig conf = settings.ScaleConfig;
                    if (conf != null && conf.ScaleEnable)
                    {
                        _tXferFunction = new TStandardXferFunction(conf);
                        Unit unit = Units.GetUnitById(conf.OutputUnitID) ?? new TextualUnit(conf.OutputUnitName);
                        if (unit is TextualUnit)
                            unit.Name = conf.OutputUnitName;
                        TVar.SetUnit(ScaledVar, unit, conf.OutputDigits, conf.OutputDecimals);
                    }
                    else
                    {
                        _tXferFunction = null;
                        TVar.SetUnit(ScaledVar, TaredVar.Unit, TaredVar.Digits, TaredVar.Decimals);
                    }
                    DataStatisticFunc.Reset();
                    TriggerOnChannelFeatureStateChanged(item, _tXferFunction != null);
                    break;
                case FeatureType.Statistic:
                    DataStatisticFunc.DataStatisticConfig = settings.DataStatisticsConfig;
                    TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                    break;
            }
        }

        public override void SaveChannelSettings()
        {
            if (_channelSettings != null)
                ElectricMChannelSettings.SaveProfile(FunctionType, _channelSettings);
        }

        /// <summary>
        /// Sets the module to this channel's measure item, with the channel's config.
        /// </summary>
        public abstract bool Load(bool noSave, ChannelConfig config);

        /// <summary>
        /// Takes a reading from the module: processValues[0] is the raw value, [1] the trimmed
        /// one, both in the inner range's unit. A reading past the inner range's limits shows as
        /// plus or minus infinity and skips filter, tare, scale and statistics.
        /// </summary>
        public virtual bool SetProcessValues(params double[] processValues)
        {
            if (processValues == null || processValues.Length < 2)
                return false;
            Unit unit = InnerRange.Unit;
            TVar.SetValue(SensorRawVar, processValues[0], unit);
            TVar.SetValue(SensorTrimmedVar, processValues[1], unit);

            double val = processValues[1];
            IsOverRange = val < InnerRange.LrvLimit || val > InnerRange.UrvLimit;
            if (IsOverRange)
            {
                val = val > InnerRange.UrvLimit ? double.PositiveInfinity : double.NegativeInfinity;
                TVar.SetValue(TaredVar, val, unit);
                TVar.SetValue(ScaledVar, val, unit);
            }
            else
            {
                if (Filter.IsRunning)
                    val = Filter.GetFilterResult(val, InnerRange.Span);
                TVar.SetValue(FilterVar, val, unit);

                if (TareFunc.IsRunning)
                    val = TareFunc.GetTaredValue(val, unit);
                TVar.SetValue(TaredVar, val, unit);

                if (_tXferFunction != null)
                    TVar.SetValue(ScaledVar, _tXferFunction.GetNominalOutput(val), ScaledVar.Unit);
                else
                    TVar.SetValue(ScaledVar, val, unit);

                if (DataStatisticFunc.IsRunning)
                    DataStatisticFunc.AddNewValue(ScaledVar.Value);
            }
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }
    }
}

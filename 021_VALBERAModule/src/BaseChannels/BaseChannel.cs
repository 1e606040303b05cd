using System;
using System.Collections.Generic;
using System.Drawing;

using SelreFen.Application.Core;

using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;

namespace VALBERA.Module.BaseChannels
{
    /// <summary>
    /// Common base of the module channels: identity, ranges, the chain of process values
    /// (raw, trimmed, filtered, tared, scaled), feature switches and the channel events.
    /// Subclasses fill the values from their module and raise the Trigger* methods.
    /// </summary>
    public abstract class BaseChannel : IChannel
    {
        private bool isOverRange;
        private bool isOverRangeAlarm;
        private bool stabled;
        private DataStatistics dataStatisticFunc;

        public event OnProcessValueChangedEventHandler OnProcessValueChanged;
        public event OnTaredVarChangedEventHandler OnTaredVarChanged;
        public event OnUnitChangedEventHandler OnChannelUnitChanged;
        public event OnChannelFeatureStateChangedEventHandler OnChannelFeatureStateChanged;
        public event OnConfigChangedEventHandler OnChannelConfigChanged;
        public event OnOverrangeChangedEventHandler OnOverrangeChanged;
        public event OnOverrangeAlarmChangedEventHandler OnOverrangeAlarmChanged;
        public event OnStabledStatusChangedEventHandler OnStabledStatusChanged;
        public event OnResolutionChangedEventHandler OnResolutionChanged;

        protected BaseChannel(Guid id, string name, FunctionType functionType, Image image, Image activeImage)
        {
            Id = id;
            Name = name;
            TaskName = name;
            FunctionType = functionType;
            Image = image;
            ActiveImage = activeImage;
        }

        #region identity

        public Guid Id { get; protected set; }
        public string Name { get; protected set; }
        public string TaskName { get; protected set; }
        public FunctionType FunctionType { get; protected set; }
        public Image Image { get; protected set; }
        public Image ActiveImage { get; protected set; }

        private bool isOnline;
        private string accuracy = string.Empty;

        public virtual bool IsOnline { get { return isOnline; } protected set { isOnline = value; } }
        public virtual ChannelType ChannelType { get { return ChannelType.None; } }
        public virtual ModuleType ModuleType { get { return ModuleType.Unknown; } }
        public virtual string Accuracy { get { return accuracy; } protected set { accuracy = value ?? string.Empty; } }
        public virtual DateTime? CalDate { get { return null; } }

        #endregion

        #region ranges and values

        public virtual TRange Range { get; protected set; }
        public virtual TRange InnerRange { get; protected set; }

        public virtual Unit Unit { get { return PV != null ? PV.Unit : (Range != null ? Range.Unit : null); } }
        /// <summary>
        /// Significant digits the channel's values are shown with: the range's until set.
        /// </summary>
        public virtual int Digits
        {
            get { return digits ?? (Range != null ? Range.Digits : 0); }
            set { digits = value; ApplyResolution(); }
        }

        /// <summary>
        /// Decimals the channel's values are shown with: the range's until set.
        /// </summary>
        public virtual int Decimals
        {
            get { return decimals ?? (Range != null ? Range.Decimals : 0); }
            set { decimals = value; ApplyResolution(); }
        }

        private int? digits;
        private int? decimals;

        /// <summary>
        /// Shows the measured values with the channel's resolution and reports it.
        /// </summary>
        private void ApplyResolution()
        {
            int dg = Digits, dc = Decimals;
            foreach (TVar var in new TVar[] { SensorTrimmedVar, FilterVar, TaredVar, ScaledVar })
            {
                // a scaled value keeps the resolution of its scale settings
                if (var != null && !(var == ScaledVar && TxferFunc != null))
                    TVar.SetDigits(var, dg, dc);
            }
            TriggerOnResolutionChanged(dg, dc);
        }
        public virtual string UnitName { get { return PV != null ? PV.UnitName : (Range != null ? Range.UnitName : string.Empty); } }
        public virtual string RangeText { get { return Range != null ? Range.RangeText : string.Empty; } }
        public virtual string RangeTextWithoutUnit { get { return Range != null ? Range.RangeTextWithoutUnit : string.Empty; } }

        public TVar PV { get; protected set; }
        public TVar SV { get; protected set; }
        public TVar TV { get; protected set; }
        public TVar FV { get; protected set; }
        public TVar FifthV { get; protected set; }
        public TVar SixthV { get; protected set; }

        public TVar ScaledVar { get; protected set; }
        public TVar TaredVar { get; protected set; }
        public TVar FilterVar { get; protected set; }
        public TVar SensorTrimmedVar { get; protected set; }
        public TVar SensorRawVar { get; protected set; }

        /// <summary>
        /// Maps each unit to whether the channel offers it; a plain channel offers its range's unit.
        /// </summary>
        public virtual Dictionary<Unit, bool> UnitOptions
        {
            get
            {
                Dictionary<Unit, bool> options = new Dictionary<Unit, bool>();
                if (Range != null && Range.Unit != null)
                    options[Range.Unit] = true;
                return options;
            }
        }

        #endregion

        #region capabilities

        public virtual bool IsCanMeasure { get { return false; } }
        public virtual bool IsCanSource { get { return false; } }
        public virtual bool IsCanAutoSource { get { return false; } }
        public virtual bool IsIndication { get { return false; } }
        public virtual bool ZeroEnable { get { return false; } }

        public bool FilterSupport { get; protected set; }
        public bool StableSupport { get; protected set; }
        public bool TareSupport { get; protected set; }
        public bool StatisticSupport { get; protected set; }
        public bool ScaleSupport { get; protected set; }
        public bool StepSupport { get; protected set; }
        public bool SlopeSupport { get; protected set; }

        #endregion

        #region display texts

        public virtual string ItemText { get { return Name; } }
        public virtual string PVText { get { return Text(PV); } }
        public virtual string SVText { get { return Text(SV); } }
        public virtual string TVText { get { return Text(TV); } }
        public virtual string FVText { get { return Text(FV); } }
        public virtual string FifthVText { get { return Text(FifthV); } }
        public virtual string SixthVText { get { return Text(SixthV); } }
        public virtual string SVItemText { get { return string.Empty; } }
        public virtual string TVItemText { get { return string.Empty; } }
        public virtual string FVItemText { get { return string.Empty; } }
        public virtual string FifthVItemText { get { return string.Empty; } }
        public virtual string SixthVItemText { get { return string.Empty; } }

        public virtual bool SVVisible { get { return false; } }
        public virtual bool TVVisible { get { return false; } }
        public virtual bool FVVisible { get { return false; } }
        public virtual bool FifthVVisible { get { return false; } }
        public virtual bool SixthVVisible { get { return false; } }

        private static string Text(TVar var)
        {
            return var == null ? string.Empty : var.ValueText;
        }

        #endregion

        #region settings and features

        public virtual ChannelConfig CurrentConfig { get { return null; } }
        public virtual ChannelConfig ProfileConfig { get { return null; } }
        public virtual ChannelSettings ChannelSettings { get { return null; } }
        public virtual TXferFunction TxferFunc { get { return null; } }

        public virtual DataStatistics DataStatisticFunc
        {
            get
            {
                if (dataStatisticFunc == null)
                    dataStatisticFunc = new DataStatistics(StatisticSupport,
                        ChannelSettings != null ? ChannelSettings.DataStatisticsConfig : null);
                return dataStatisticFunc;
            }
        }

        /// <summary>
        /// Writes the channel settings to the channel's profile; channels with settings override it.
        /// </summary>
        public virtual void SaveChannelSettings()
        {
        }

        /// <summary>
        /// Applies a configuration and saves it.
        /// </summary>
        public virtual bool SetConfig(ChannelConfig config)
        {
            if (config == null)
                return false;
            OnConfigChanged(config, false);
            return true;
        }

        protected virtual void OnConfigChanged(ChannelConfig newConfig, bool noSave)
        {
            if (!noSave)
                SaveChannelSettings();
            TriggerOnChannelConfigChanged(newConfig);
        }

        /// <summary>
        /// Shows the channel's values in another unit: the range and the displayed values are
        /// converted.
        /// </summary>
        public virtual bool SetUnit(Unit unit)
        {
            if (unit == null || Range == null)
                return false;
            TRange.SetUnit(Range, unit);
            foreach (TVar var in new TVar[] { TaredVar, ScaledVar, FilterVar })
            {
                if (var != null)
                    TVar.SetUnit(var, unit, Range.Digits, Range.Decimals);
            }
            DataStatisticFunc.Reset();
            TriggerOnChannelUnitChanged(unit);
            return true;
        }

        public virtual bool Zero()
        {
            return false;
        }

        public virtual bool CancelZero()
        {
            return false;
        }

        /// <summary>
        /// Clears the statistics and the values derived from past readings.
        /// </summary>
        public virtual void Reset()
        {
            DataStatisticFunc.Reset();
        }

        #endregion

        #region status

        public bool IsOverRange
        {
            get { return isOverRange; }
            protected set
            {
                if (isOverRange != value)
                {
                    isOverRange = value;
                    TriggerOnOverrangeChanged(value);
                }
            }
        }

        /// <summary>
        /// Whether the module raises its over-range alarm for this channel; the channel manager
        /// switches it on for a channel in use.
        /// </summary>
        public bool OverRangeAlarmEnabled { get; set; }

        /// <summary>
        /// The limits of the channel's range; NaN without a range.
        /// </summary>
        public double LRV { get { return Range != null ? Range.LRV : double.NaN; } }

        public double URV { get { return Range != null ? Range.URV : double.NaN; } }

        public bool IsOverRangeAlarm
        {
            get { return isOverRangeAlarm; }
            protected set
            {
                if (isOverRangeAlarm != value)
                {
                    isOverRangeAlarm = value;
                    OnOverrangeAlarmChanged?.Invoke(this, value);
                }
            }
        }

        public bool Stabled
        {
            get { return stabled; }
            protected set
            {
                if (stabled != value)
                {
                    stabled = value;
                    OnStabledStatusChanged?.Invoke(this, value);
                }
            }
        }

        #endregion

        #region triggers

        protected void TriggerOnProcessValueChanged()
        {
            OnProcessValueChanged?.Invoke(this);
        }

        protected void TriggerOnTaredVarChanged(TVar value)
        {
            OnTaredVarChanged?.Invoke(this, value);
        }

        protected void TriggerOnChannelUnitChanged(Unit unit)
        {
            OnChannelUnitChanged?.Invoke(this, unit);
        }

        protected void TriggerOnChannelFeatureStateChanged(FeatureType item, bool isRunning)
        {
            OnChannelFeatureStateChanged?.Invoke(this, item, isRunning);
        }

        protected void TriggerOnChannelConfigChanged(ChannelConfig config)
        {
            OnChannelConfigChanged?.Invoke(this, config);
        }

        protected void TriggerOnOverrangeChanged(bool isOverrange)
        {
            OnOverrangeChanged?.Invoke(this, isOverrange);
        }

        protected void TriggerOnResolutionChanged(int digits, int decimals)
        {
            OnResolutionChanged?.Invoke(this, digits, decimals);
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}

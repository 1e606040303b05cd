/*
 * Drives one serial pressure module as a measurement channel. A handshake matches the baud rate
 * and reads the firmware version, which sets the model category and the quartz flag. Initialize
 * then reads the serial number and range, derives the over-range limits and any auto-range set,
 * and builds the value chain. During polling, GetLiveData reads a sample in burst,
 * PressureModelSelmetra750, PressureModelSelmetra700P or plain mode. SetProcessValues passes the
 * sample through filter, auto-range, over-range checks, tare and statistics, and a background
 * thread feeds stability samples. Channel settings are loaded once by serial number, edited
 * through SetConfig and saved in general and advanced parts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using VALBERA.Core;
using Settings = VALBERA.Core.Settings;
using VALBERA.Core.Platform;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using SelreFen.Application.Core;
using SelreFen.Comm;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;
using SelreFen.Conversion;
using SelreFen.IO.Log;
using SelreFen.Protocols.Ascii;
namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// Pressure
    /// </summary>
    public partial class PressureModule : PressureChannel, IGetSourceValue
    {
        /// <summary>
        /// Software zero offset in kPa. ZeroLimitedMatched overwrites it with the current filtered
        /// reading each time it is read. The PressureModelSelmetra750 and PressureModelSelmetra700P
        /// read paths subtract it after converting it into the range unit. GetPressureTypeDelta
        /// adds it for absolute ranges. The handshakes reset it to 0.
        /// </summary>
        private double delta_kPa = 0;
        /// <summary>
        /// Cache for the ChannelSettings getter. It is null until the first access, which loads the
        /// settings from the serial number and wires the feature-change handler.
        /// </summary>
        private ChannelConfigs.PressureChannelSettings _channelSettings = null;//hold the position
        /// <summary>
        /// All eight limits start as NaN. A comparison with NaN is always false, so
        /// SetProcessValues reports no over-range until SetOverrangeLimits has filled them.
        /// </summary>
        private double _OverRangeHighLimitInkPaG = double.NaN, _OverRangeHighHighLimitInkPaG = double.NaN, _OverRangeLowLimitInkPaG = double.NaN, _OverRangeLowLowLimitInkPaG = double.NaN,
          _OverRangeHighLimitInkPaA = double.NaN, _OverRangeHighHighLimitInkPaA = double.NaN, _OverRangeLowLimitInkPaA = double.NaN, _OverRangeLowLowLimitInkPaA = double.NaN;

        /// <summary>
        /// MatchBaudRate probes these rates in array order, so the order decides which rate is
        /// tried first. Their index also sets how many plain firmware queries are sent at each
        /// rate.
        /// </summary>
        public static readonly int[] BaudRates = { 4800, 9600 };

        /// <summary>
        /// Holds the scaling values and coefficient matrix read during the
        /// PressureModelSelmetra700P handshake. GetLiveData uses them to turn raw counts into a
        /// pressure.
        /// </summary>
        Selmetra700PHelper selmetra700PHelper = new Selmetra700PHelper();

        /// <summary>
        /// Created in Start and removed from StabilizationManager in Stop. Stop therefore expects
        /// Start to have run first.
        /// </summary>
        StabilzingTask _StabilizingTask = null;
        Thread _stabilizingUpdateTask = null;
        /// <summary>
        /// Pres constructor
        /// </summary>
        public PressureModule(Guid id, string name, FunctionType funcType,
            System.Drawing.Image normal, System.Drawing.Image active,
            IDispatcher dispatcher, iSerialCommClient client, byte address, bool isProxied)
            : base(id, name, funcType, normal, active)
        {
            // Copies a host-wide flag at construction time, so a later change to the host setting
            // does not reach modules that already exist.
            IsSupportPressureTypeChange = Core.Settings.VALBERAHost.IsSupportPTypeChange;
            // Every module command goes through this object. Dispatcher, burst, rate, zero and
            // range reads all depend on it being set here before any other call.
            PMCommands = new PModuleCommands(address, dispatcher, client, isProxied);

            #region Max DigitLimits display
            // The value holders start with an Invalid type, an empty unit and zero digits.
            // Initialize or the PressureModelSelmetra700P handshake replaces them once the real
            // range is known.
            SensorRawVar = new TPressureVar(PressureType.Invalid, Unit.Empty, 0, 0);
            SensorTrimmedVar = new TPressureVar(PressureType.Invalid, Unit.Empty, 0, 0);
            FilterVar = new TPressureVar(PressureType.Invalid, Unit.Empty, 0, 0);
            TaredVar = new TPressureVar(PressureType.Invalid, Unit.Empty, 0, 0);
            ScaledVar = new TVar(Unit.Empty, 0, 0);
            // All four names point at the same TaredVar object. Initialize later points PV and SV
            // at the new TaredVar, but TV and FV keep this first instance.
            SV = TV = PV = FV = TaredVar;
            #endregion
            // The filter, stability, tare and statistics features are turned on, and scaling, step
            // and slope are turned off. Other code can test these flags to decide which features
            // to offer.
            FilterSupport = true;
            StableSupport = true;
            TareSupport = true;
            StatisticSupport = true;
            ScaleSupport = false;
            StepSupport = false;
            SlopeSupport = false;
        }



        public override string ItemText
        {
            // Shows the range text only once PRange exists. Before Initialize it shows an empty
            // string.
            get { return PRange != null ? PRange.RangeText : string.Empty; }
        }
        #region PMCommands
        /// <summary>
        /// PressureModule
        /// </summary>
        public PModuleCommands PMCommands { get; private set; }
        /// <summary>
        /// Whether can sero or cancel zero
        /// </summary>
        public virtual bool ZeroLimitedMatched
        {
            get
            {
                // Absolute ranges always give false, so Zero and CancelZero refuse them. For gauge
                // ranges the limit is InnerRange.URV times ModuleZeroLimit in kPa. For example, a
                // URV of 200 kPa with a limit factor of 0.05 gives 10 kPa.
                bool res = false;
                if (!PRange.IsAbsolute)
                {
                    res = true;
                    // The check uses delta_kPa as stored by the previous read. After the check,
                    // the current filtered reading is stored. Each read of this property therefore
                    // changes the state that the next read and the PressureModelSelmetra read
                    // paths see.
                    double nowkPa = PressureUnit.ConverttoKPa(FilterVar.Value, FilterVar.Unit as PressureUnit);
                    if (Math.Abs(delta_kPa) > PressureUnit.ConverttoKPa(InnerRange.URV * Settings.OverRangeProfile.ModuleZeroLimit, InnerRange.PUnit)) res = false;
                    delta_kPa = nowkPa;
                }
                return res;
            }
        }
        /// <summary>
        /// IsSupportDirectCalibrator
        /// </summary>
        /// <param name="PM"></param>
        /// <returns></returns>
        static public bool isSupportDirectCalibrator(PressureModule PM)
        {
            // && binds tighter than ||. The result is true for the
            // PressureModelNewWithoutStableSwitch model, or for category "CDP" firmware whose
            // first token is 3 or lies in 5 through 8. A first token of 4 or 9 gives false.
            if (PM.Model == PressureModelCategory.PressureModelNewWithoutStableSwitch || PM.SWVersion.Category == "CDP" && (PM.SWVersion.Token[0] == 3 || PM.SWVersion.Token[0] > 4 && PM.SWVersion.Token[0] < 9))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// IsSupportRateSetting
        /// </summary>
        /// <param name="PM"></param>
        /// <returns></returns>
        static public bool isSupportRateSetting(PressureModule PM)
        {
            // Only the PressureModelNewWithoutStableSwitch model accepts rate commands. GetPMRate,
            // SetPMRate, InitPMRate and CurrentConfig all branch on this test.
            if (PM.Model == PressureModelCategory.PressureModelNewWithoutStableSwitch) return true;
            return false;
        }
        /// <summary>
        /// Get default rate
        /// </summary>
        /// <returns></returns>
        public int GetDefaultRate()
        {
            // Gives a fixed default rate for each model. The exception is
            // PressureModelNewWithoutStableSwitch, which asks the module. Old DPS firmware with
            // first token 1 gives 8, and every unlisted model gives 3.
            switch (Model)
            {
                case PressureModelCategory.PressureModelPPG:
                    return 3;
                case PressureModelCategory.PressureModelOldDPS:
                    return SWVersion.Token[0] == 1 ? 8 : 3;
                case PressureModelCategory.PressureModelNewWithDecimalPoint:
                case PressureModelCategory.PressureModelPMK:
                    return 3;
                case PressureModelCategory.PressureModelNewWithoutStableSwitch:
                    int pmpr = 3;
                    // The module's own speed is returned only when the query succeeds. Otherwise
                    // the default of 3 is returned, so a failed query still yields a usable rate.
                    bool res = PMCommands.GetMeasurementSpeed(out pmpr);
                    LogHelper.WriteInfo(typeof(int), "" + res + pmpr);
                    if (res)
                    {
                        return pmpr;
                    }
                    return 3;
            }
            return 3;
        }
        public override bool ZeroEnable
        {
            // Zeroing is offered only for non-absolute ranges, the same rule ZeroLimitedMatched
            // applies.
            get { return !PRange.IsAbsolute; }
        }
        /// <summary>
        /// Read multi ranges
        /// </summary>
        /// <param name="digitUpper"></param>
        /// <param name="ranges"></param>
        /// <returns></returns>
        public bool GetMultiRanges(int digitUpper, out TPressureRange[] ranges)
        {
            ranges = null;
            // Fewer than 4 digits is rejected before the module is queried. ranges stays null on
            // every false return.
            if (digitUpper < 4) return false;
            int rangesCount = 0;
            // A count of 0 or 1 is treated as a single-range module and returns false, so
            // AutoRangeManager is not created.
            if (PMCommands.GetMultiRangesCount(out rangesCount) && rangesCount > 1)
            {
                List<TPressureRange> rangeList = new List<TPressureRange>();
                for (int i = 0; i < rangesCount; i++)
                {
                    double plr;
                    double pur;
                    PressureUnit pu;
                    PressureType pt;
                    string acc;
                    if (PMCommands.GetMultiRangeInfo(i, out plr, out pur, out pu, out pt, out acc))
                    {
                        // Ranges are named "Auto" plus their index, for example Auto0 and Auto1,
                        // and all share the digit count passed in.
                        rangeList.Add(new TPressureRange("Auto" + i, plr, pur, pu, pt, digitUpper));
                    }
                    else
                    {
                        LogHelper.WriteInfo(typeof(int), "rangeerror");
                        // One failed range query aborts the whole list, so a partial set of ranges
                        // is never returned.
                        return false;
                    }
                }
                ranges = rangeList.ToArray();
                return true;
            }
            else
            {
                LogHelper.WriteInfo(typeof(int), "counterror");
                return false;
            }
        }

        public override string GetPressureModuleDisplayRangeTextSupportMultiRange(bool supportExtendVacuum)
        {
            // The default text is a range with NaN bounds. It is returned when the unit or
            // pressure type is not yet valid.
            string text = TextConverter.FormatRange(6, float.NaN, float.NaN);
            if (this == null || Range.Unit == null || PType == PressureType.Invalid) return text;

            TPressureRange tpr = null;

            // Without an active auto range, the text comes from a copy of InnerRange shown in the
            // display unit and type. The copy leaves InnerRange itself unchanged.
            if (AutoRangeManager == null || AutoRangeManager.CurrentRange == null)
            {
                tpr = new TPressureRange(InnerRange);
                TPressureRange.SetPUnitAndPType(tpr, Range.Unit as PressureUnit, PType, tpr);
                // The bounds are rounded to 7 decimals before the cast to float, which trims
                // conversion noise such as 99.99999998 before formatting.
                text = string.Format("{0} {1}", TextConverter.FormatRange(Range.Digits, (float)Math.Round(tpr.LRV, 7), (float)Math.Round(tpr.URV, 7)), tpr.UnitName);
            }
            else
            {
                tpr = new TPressureRange(AutoRangeManager.CurrentRange);
                TPressureRange.SetPUnitAndPType(tpr, Range.Unit as PressureUnit, PType, tpr);
                // The "Auto:" prefix is added only when SelectIndex equals 0x80. Any other index
                // shows the chosen range alone.
                text = string.Format("{0}{1} {2}", AutoRangeManager.SelectIndex == 0x80 ? "Auto:" : string.Empty, TextConverter.FormatRange(tpr.Digits, (float)Math.Round(tpr.LRV, 7), (float)Math.Round(tpr.URV, 7)), tpr.UnitName);
            }
            return text;
        }


        public void GetSourceValue(out TValue outputValue, out Unit outputUnit, out bool isAbsolutePressure)
        {
            // Reports the current value with its decimals and unit, and whether its pressure type
            // is absolute.
            outputValue = new TValue(PV.Value, PV.Decimals);
            outputUnit = PV.Unit;
            isAbsolutePressure = (PV as TPressureVar).PType == PressureType.Absolute;
        }

        #endregion
        /// <summary>
        /// ChannelSettings
        /// </summary>
        public override ChannelConfigs.ChannelSettings ChannelSettings
        {
            get
            {
                // The first access loads the settings by serial number, wires the change callback
                // and pushes all four feature configs to their functions. The result is then
                // cached, so SN must be final before that first access.
                if (_channelSettings == null)
                {
                    _channelSettings = ChannelConfigs.PressureChannelSettings.GetPressureChSettings(this, SN);
                    _channelSettings.OnChannelFeatureSettingsChanged = ChannelSetting_OnChFuncItemConfigChanged;
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Filter);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Tare);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Stable);
                    ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Statistics);
                }
                return _channelSettings;
            }
        }
        /// <summary>
        /// PMChannelSettings
        /// </summary>
        public PressureChannelSettings PMChannelSettings
        {
            // Narrows the cached settings to the pressure type. Reading it triggers the same lazy
            // load as ChannelSettings.
            get { return (PressureChannelSettings)ChannelSettings; }
        }
        /// <summary>
        /// Configuration
        /// </summary>
        public override ChannelConfigs.ChannelConfig CurrentConfig
        {
            get
            {
                // Each read builds a new PressureConfig from the cached settings. Changing the
                // returned object does not alter the channel until it is passed to SetConfig.
                return new PressureConfig(ChannelSettings.Digits, PMChannelSettings.UnitID,isSupportRateSetting(this),PMChannelSettings.PMReadingRate,
                    PMChannelSettings.PType, ChannelSettings.FilterConfig, ChannelSettings.TareConfig, ChannelSettings.StableConfig, ChannelSettings.DataStatisticsConfig
                    );
            }
        }
        /// <summary>
        /// Profile Configuration
        /// </summary>
        public override ChannelConfigs.ChannelConfig ProfileConfig
        {
            get
            {
                // Unlike CurrentConfig, this reloads the settings from the store on every read. It
                // reflects what was saved, not unsaved in-memory values.
                ChannelConfigs.PressureChannelSettings pcs = ChannelConfigs.PressureChannelSettings.GetPressureChSettings(this, SN);
                return new PressureConfig(pcs.Digits, pcs.UnitID,isSupportRateSetting(this), pcs.PMReadingRate,
                    pcs.PType, pcs.FilterConfig, pcs.TareConfig, pcs.StableConfig, pcs.DataStatisticsConfig
                    );
            }
        }
        /// <summary>
        /// SetConfig
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override bool SetConfig(ChannelConfigs.ChannelConfig config)
        {
            try
            {
                bool ok = false;
                bool savePMConfgToFile = false;

                // A config that is not a PressureConfig leaves every setting untouched and returns
                // false.
                PressureConfig pc = config as PressureConfig;
                PressureChannelSettings pcs = (PressureChannelSettings)ChannelSettings;
                bool PTypeUnitChanged = false;
                if (pc != null)
                {
                    // A change of unit or pressure type is recorded so that statistics are reset
                    // at the end. Values gathered in one unit are not mixed with values in
                    // another.
                    if (pcs.UnitID != pc.UnitID) { pcs.UnitID = pc.UnitID;PTypeUnitChanged = true;}
                    if (pcs.PType != pc.PType) { pcs.PType = pc.PType; PTypeUnitChanged = true;}

                    // Digits are copied on every call, changed or not, and only the general
                    // settings store them.
                    pcs.Digits = pc.Digits;
                    LogHelper.WriteInfo(typeof(int),"bool:"+(IsMultiRangeModule && AutoRangeManager.CurrentRange!=null));
                    // On a multi-range module, PRange is rebuilt from the current auto range and
                    // then given the configured unit and type. Otherwise PRange takes its unit and
                    // type from InnerRange, with bounds converted from it.
                    if (IsMultiRangeModule && AutoRangeManager.CurrentRange != null)
                    {
                        PRange = new TPressureRange(AutoRangeManager.CurrentRange);
                        TPressureRange.SetPUnitAndPType(PRange, Units.GetUnitById(pcs.UnitID) as PressureUnit, pcs.PType,PRange);
                        LogHelper.WriteInfo(typeof(int),"1 pp:"+AutoRangeManager.CurrentRange.RangeText);
                    }
                    else
                    {
                        TPressureRange.SetPUnitAndPType(PRange, Units.GetUnitById(pcs.UnitID) as PressureUnit, pcs.PType,InnerRange);
                    }
                    LogHelper.WriteInfo(typeof(int),"1 pp:"+PRange.RangeText);
                    // The digits are applied after the unit change because SetPUnitAndPType yields
                    // a fresh range whose digits would otherwise be used.
                    TPressureRange.SetDigits(PRange, pcs.Digits);
                    TVar.SetUnit(FilterVar, PRange.Unit, PRange.Digits, PRange.Decimals);
                    TVar.SetUnit(TaredVar, PRange.Unit, PRange.Digits, PRange.Decimals);
                    // GetAtmosphere supplies the atmosphere used to switch FilterVar and TaredVar
                    // between gauge and absolute. Without it, 100 is used.
                    double atm = 100;
                    if (GetAtmosphere != null) atm = GetAtmosphere.Invoke();
                    TPressureVar.SetPType(FilterVar, PRange.PType, atm);
                    TPressureVar.SetPType(TaredVar, PRange.PType, atm);

                    // Each feature config is compared with != and copied when it differs. Any such
                    // change also forces the advanced settings to be saved, not just the general
                    // ones.
                    if (pcs.DataStatisticsConfig != pc.DataStatisticsConfig)
                    {
                        savePMConfgToFile = true;
                        pcs.DataStatisticsConfig = pc.DataStatisticsConfig;
                    }
                    if (pcs.FilterConfig != pc.FilterConfig)
                    {
                        savePMConfgToFile = true;
                        pcs.FilterConfig = pc.FilterConfig;
                    }
                    // A tare change is treated like a unit change, so statistics restart. Tared
                    // values before and after the change would not be comparable.
                    if (pcs.TareConfig != pc.TareConfig)
                    {
                        PTypeUnitChanged = true;
                        savePMConfgToFile = true;
                        pcs.TareConfig = pc.TareConfig;
                    }
                    if (pcs.StableConfig != pc.StableConfig)
                    {
                        savePMConfgToFile = true;
                        pcs.StableConfig = pc.StableConfig;
                    }


                    if (PTypeUnitChanged) this.DataStatisticFunc.Reset();

                    // Listeners are told the new config before it is saved. Saving writes the
                    // general part always and the advanced part only when a feature config
                    // changed.
                    TriggerOnChannelConfigChanged(CurrentConfig);
                    SaveChannelSettings(savePMConfgToFile);
                    ok = true;
                }
                return ok;
            }
            catch (Exception ee)
            {
                // Any exception is logged with its stack trace and reported as false. Settings
                // already copied before the throw remain changed in memory.
                LogHelper.WriteInfo(typeof(int),"ee: " + ee.Message + ee.StackTrace);

                return false;
            }
        }

        #region  提供Pressure模块过限的计算

        /// <summary>
        /// Gauge limits, in kPa, that SetProcessValues compares with the reading when the channel
        /// is not absolute and no auto-range manager exists.
        /// </summary>
        public double OverRangeHighLimitInkPaG { get { return _OverRangeHighLimitInkPaG; } protected set { _OverRangeHighLimitInkPaG = value; } }//判OverRange的上限
        public double OverRangeHighHighLimitInkPaG { get { return _OverRangeHighHighLimitInkPaG; } protected set { _OverRangeHighHighLimitInkPaG = value; } }//判OverRangeAlarm的上限
        public double OverRangeLowLimitInkPaG { get { return _OverRangeLowLimitInkPaG; } protected set { _OverRangeLowLimitInkPaG = value; } }//判OverRange的下限
        public double OverRangeLowLowLimitInkPaG { get { return _OverRangeLowLowLimitInkPaG; } protected set { _OverRangeLowLowLimitInkPaG = value; } }//判OverRangeAlarm的下限

        /// <summary>
        /// Absolute counterparts in kPa. SetOverRangeLimitInkPaNonRawType fills whichever set
        /// SetOverrangeLimits did not compute directly.
        /// </summary>
        public double OverRangeHighLimitInkPaA { get { return _OverRangeHighLimitInkPaA; } protected set { _OverRangeHighLimitInkPaA = value; } }
        public double OverRangeHighHighLimitInkPaA { get { return _OverRangeHighHighLimitInkPaA; } protected set { _OverRangeHighHighLimitInkPaA = value; } }
        public double OverRangeLowLimitInkPaA { get { return _OverRangeLowLimitInkPaA; } protected set { _OverRangeLowLimitInkPaA = value; } }
        public double OverRangeLowLowLimitInkPaA { get { return _OverRangeLowLowLimitInkPaA; } protected set { _OverRangeLowLowLimitInkPaA = value; } }

        /// <summary>
        /// 设置 Pressure模块的 过限值，  以InnerRange为原始Unit。
        /// </summary>
        /// <param name="innerRange">需要设置的Pressure模块的InnerRange</param>
        /// <returns>是否能设置过限 InnerRange为非法时将返回false</returns>
        protected bool SetOverrangeLimits(TPressureRange innerRange)
        {
            // Limits are computed for the range's own pressure type and in kPa, then converted to
            // the other type. The method returns true whenever innerRange is non-null.
            bool res = false;
            PressureType rawType = innerRange.PType;//侧量的真正 PType //判定是否属于真空类型
            // The absolute branch computes the low limits into these first, so a negative result
            // can be clamped to 0 before storing.
            double threshold = double.NaN;
            double thresholdll = double.NaN;

            if (innerRange != null)
            {
                if (innerRange.IsAbsolute)//绝压
                {
                    //根据总量程的百分比来扩量程判过限
                    if (innerRange.LRV > 0)//0~1000kPaA
                    {
                        // Limits extend the range by a fraction of its span. For example, with 100
                        // to 1100 kPa absolute and PLowLimit of 0.2, the low limit is 100 -
                        // 1000*0.2 = -100, which is clamped to 0.
                        threshold = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * Settings.OverRangeProfile.PLowLimit, innerRange.PUnit);
                        thresholdll = PressureUnit.ConverttoKPa(innerRange.LRV - innerRange.Span * Settings.OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);

                        // Absolute pressure cannot go below zero, so any negative low limit
                        // becomes 0.
                        OverRangeLowLimitInkPaA = threshold > 0 ? threshold : 0;
                        OverRangeLowLowLimitInkPaA = thresholdll > 0 ? thresholdll : 0;
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        res = true;
                    }
                    else//-101~101kPaA
                    {
                        // When an absolute range starts at or below zero, only the high limits
                        // grow with the span, and both low limits are set to 0.
                        OverRangeHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaA = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaA = 0;
                        OverRangeLowLowLimitInkPaA = 0;
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        res = true;
                    }
                }
                else//表压
                {
                    //根据总量程的百分比来扩量程判过限
                    if (innerRange.LRV < 0)
                    {
                        // Gauge ranges with a negative bottom are extended by |LRV| rather than
                        // the span, and then floored at -100 kPa. For example, with -80 kPa and
                        // PLowLimit 0.5, -80 - 40 = -120, which becomes -100.
                        double tmp = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PLowLimit, innerRange.PUnit);
                        OverRangeLowLimitInkPaG = tmp >= -100 ? tmp : -100;
                        tmp = PressureUnit.ConverttoKPa(innerRange.LRV - Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PLowLowLimit, innerRange.PUnit);
                        OverRangeLowLowLimitInkPaG = tmp >= -100 ? tmp : -100;

                        // A positive top is extended by |URV|. A range lying wholly below zero
                        // takes its high limits from |LRV| times the factor, giving a small
                        // positive margin above zero.
                        if (innerRange.URV > 0)
                        {
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + Math.Abs(innerRange.URV) * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }
                        else
                        {
                            OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                            OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(Math.Abs(innerRange.LRV) * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        }
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        res = true;
                    }
                    else
                    {
                        // Gauge ranges starting at zero or above get fixed low limits of -50 kPa.
                        // Their high limits grow by the span fraction, as in the absolute case.
                        OverRangeLowLowLimitInkPaG = -50;
                        OverRangeLowLimitInkPaG = -50;
                        OverRangeHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighLimit, innerRange.PUnit);
                        OverRangeHighHighLimitInkPaG = PressureUnit.ConverttoKPa(innerRange.URV + innerRange.Span * Settings.OverRangeProfile.PHighHighLimit, innerRange.PUnit);
                        SetOverRangeLimitInkPaNonRawType(rawType);
                        res = true;
                    }
                }
            }
            // Stays false only when innerRange is null. Every branch for a valid range returns
            // true.
            return res;
        }
        /// <summary>
        /// SetOverRangeLimitInkPaNonRawType
        /// </summary>
        /// <param name="rawType"></param>
        protected void SetOverRangeLimitInkPaNonRawType(PressureType rawType)
        {
            // The target type is always the opposite of rawType, despite the variable's name.
            // Absolute input yields gauge limits, and gauge input yields absolute ones.
            PressureType absoluteType = (rawType == PressureType.Absolute) ? PressureType.Gauge : PressureType.Absolute;
            if (rawType == PressureType.Absolute)
            {
                // Absolute limits are converted to gauge in kPa through Helper.PTypeConvert, one
                // limit at a time.
                OverRangeHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighLimitInkPaA, PressureUnit.kPa, rawType, absoluteType);
                OverRangeHighHighLimitInkPaG = Helper.PTypeConvert(OverRangeHighHighLimitInkPaA, PressureUnit.kPa, rawType, absoluteType);
                OverRangeLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLimitInkPaA, PressureUnit.kPa, rawType, absoluteType);
                OverRangeLowLowLimitInkPaG = Helper.PTypeConvert(OverRangeLowLowLimitInkPaA, PressureUnit.kPa, rawType, absoluteType);
            }
            else
            {
                // Any non-absolute raw type takes this branch and fills the absolute limits from
                // the gauge ones.
                OverRangeHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighLimitInkPaG, PressureUnit.kPa, rawType, absoluteType);
                OverRangeHighHighLimitInkPaA = Helper.PTypeConvert(OverRangeHighHighLimitInkPaG, PressureUnit.kPa, rawType, absoluteType);
                OverRangeLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLimitInkPaG, PressureUnit.kPa, rawType, absoluteType);
                OverRangeLowLowLimitInkPaA = Helper.PTypeConvert(OverRangeLowLowLimitInkPaG, PressureUnit.kPa, rawType, absoluteType);
            }
        }

        #endregion
        /// <summary>
        /// Live Data
        /// </summary>
        public PMLiveData Livedata { get; private set; }
        /// <summary>
        ///  Burst state
        /// </summary>
        public bool IsBurst { get; private set; }
        /// <summary>
        /// The variable holds the temperature of the pressure module.
        /// </summary>
        public TVar TemperatureVar { get; protected set; }

        /// <summary>
        /// set/get SVVisible
        /// </summary>
        public override bool SVVisible { get { return DataStatisticFunc.IsRunning; } }
        /// <summary>
        /// set/get SVItemText
        /// </summary>
        public override string SVItemText
        { get { return DataStatisticFunc.IsRunning ? VALBERA.Module.Functions.DataStatistics.MAX_ITEMTEXT : string.Empty; } }
        /// <summary>
        /// set/get SVText
        /// </summary>
        public override string SVText
        { get { return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Max, Decimals) : string.Empty; } }
        /// <summary>
        /// set/get TVVisible
        /// </summary>
        public override bool TVVisible { get { return DataStatisticFunc.IsRunning; } }
        /// <summary>
        /// set/get TVItemText
        /// </summary>
        public override string TVItemText
        { get { return DataStatisticFunc.IsRunning ? VALBERA.Module.Functions.DataStatistics.MIN_ITEMTEXT : string.Empty; } }
        /// <summary>
        /// set/get TVText
        /// </summary>
        public override string TVText
        { get { return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Min, Decimals) : string.Empty; } }
        /// <summary>
        /// set/get FVVisible
        /// </summary>
        public override bool FVVisible { get { return DataStatisticFunc.IsRunning; } }
        /// <summary>
        /// set/get FVItemText
        /// </summary>
        public override string FVItemText
        { get { return DataStatisticFunc.IsRunning ? VALBERA.Module.Functions.DataStatistics.AVG_ITEMTEXT : string.Empty; } }
        /// <summary>
        /// set/get FVText
        /// </summary>
        public override string FVText
        { get { return DataStatisticFunc.IsRunning ? TextFormat.Format(DataStatisticFunc.Average, Decimals) : string.Empty; } }
    }

    #region IModule
    partial class PressureModule : IModule
    {
        public override bool SetUnit(Unit targetUnit)
        {
            PressureUnit pu = targetUnit as PressureUnit;
            // Only pressure units listed in UnitOptions with a true flag are accepted. Anything
            // else returns false with no change.
            if (pu != null && UnitOptions.ContainsKey(pu) && UnitOptions[pu])
            {
                // The unit is changed through a fresh config copy and SetConfig, so PRange, the
                // value holders and the saved settings all follow the new unit.
                PressureConfig cfg = (PressureConfig)CurrentConfig;
                cfg.UnitID = targetUnit.Id;
                SetConfig(cfg);
                return true;
            }
            return false;
        }
        private void ChannelSetting_OnChFuncItemConfigChanged(FeatureType item)
        {
            // Pushes one feature's config from the settings into its function and reports that
            // feature's running state. ChannelSettings calls it once per feature on first load,
            // and the settings object calls it on change.
            switch (item)
            {
                case FeatureType.Filter:
                    this.Filter.Config = ChannelSettings.FilterConfig;
                    TriggerOnChannelFeatureStateChanged(item, Filter.IsRunning);
                    break;
                case FeatureType.Tare:
                    this.TareFunc.TareConfig = ChannelSettings.TareConfig;
                    TriggerOnChannelFeatureStateChanged(item, TareFunc.IsRunning);
                    break;
                case FeatureType.Stable:
                    if (IsStableRunning)
                    {//if Stable  start,measure again.
                        // The tolerance is a percent of the range span in kPa. For example, a
                        // tolerance of 0.05 with a 2000 kPa span gives 0.05 * 0.01 * 2000 = 1 kPa,
                        // used for both bounds.
                        this.UpdateMeasureSamples(updateStabilizeInterval, this.ChannelSettings.StableConfig.StableTimeSeconds,
                            ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit),
                            ChannelSettings.StableConfig.StableTolerance * 0.01 * PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
                        // Old samples are cleared after the window changes, so the stability
                        // verdict is not based on data gathered under the previous settings.
                        this.ClearMeasureSampleData();
                    }
                    TriggerOnChannelFeatureStateChanged(item, IsStableRunning);
                    break;
                case FeatureType.Statistics:
                    this.DataStatisticFunc.DataStatisticConfig = ChannelSettings.DataStatisticsConfig;
                    TriggerOnChannelFeatureStateChanged(item, DataStatisticFunc.IsRunning);
                    break;
            }
        }

        /// <summary>
        /// Save All settings
        /// </summary>
        public override void SaveChannelSettings()
        {
            // Writes both the general and the advanced parts keyed by serial number. The bool
            // overload calls this when feature configs changed.
            PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
            PressureChannelSettings.SaveAdvancedConfig(SN, PMChannelSettings);
        }
        /// <summary>
        /// Save General settings
        /// </summary>
        public void SaveChannelSettings(bool SaveAdvanceConfig)
        {
            // False writes only the general part, which SetConfig uses when no feature config
            // changed and SetPMRate uses after a rate change.
            if (SaveAdvanceConfig)
            {
                SaveChannelSettings();
            }
            else
            {
                PressureChannelSettings.SaveGeneralConfig(SN, PMChannelSettings);
            }
        }

        #region for Runtime     
        protected bool SetCommClientBaudRate(IDispatcher dispacther, int baudRate)
        {
            // Only AsciiDispatcher and AsyncAsciiDispatcher are handled. Any other dispatcher, or
            // a client that is not an iSerialCommClient, returns false and leaves the port rate
            // unchanged.
            iSerialCommClient client = null;
            if (dispacther is AsciiDispatcher)
            {
                AsciiDispatcher ascii = dispacther as AsciiDispatcher;
                client = ascii.Client as iSerialCommClient;
            }
            else if (dispacther is AsyncAsciiDispatcher)
            {
                AsyncAsciiDispatcher async = dispacther as AsyncAsciiDispatcher;
                // The async dispatcher's received data is cleared before the rate switch, so bytes
                // buffered at the old rate are not parsed afterwards.
                async.ClearReceived();
                client = async.Client as iSerialCommClient;
            }

            if (client != null)
            {
                // Only the local port rate changes here. The module's own rate must already match,
                // as ChangeBaudRate arranges.
                client.Client.BaudRate = baudRate;
                return true;
            }
            return false;
        }
        /// <summary>
        /// change baudrate
        /// </summary>
        /// <param name="baudrate"></param>
        /// <returns></returns>
        public bool ChangeBaudRate(int baudrate)
        {

            // PressureModelSelmetra750 and PressureModelSelmetra700P modules refuse a rate change
            // and report false.
            if (Model == PressureModelCategory.PressureModelSelmetra750 || Model == PressureModelCategory.PressureModelSelmetra700P)
            {
                return false;
            }
            else
            {
                // The module is told the new rate first, and the local port follows only if the
                // module accepted. A refused command leaves both sides at the old rate.
                if ((PMCommands.SetBaudRate(baudrate)))
                {
                    SetCommClientBaudRate(Dispatcher, baudrate);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Match baudrate
        /// </summary>
        /// <returns></returns>
        public int MatchBaudRate()
        {
            try
            {
                string version;
                int index = 0;
                // 4800 baud is probed first with two firmware queries, then 9600 with one. The
                // Selmetra 750 and 700P queries are tried only at 9600. Returns 0 when nothing
                // answers or any exception is thrown.
                for (; index < BaudRates.Length; index++)
                {
                    SetCommClientBaudRate(Dispatcher, BaudRates[index]);
                    for (int i = 2 - index; i > 0; i--)
                    {
                        if (PMCommands.GetFirmwareVersion(100, out version))
                        {
                            // Setting SWVersion reclassifies Model and the quartz flag through
                            // SetPressureModuleFeatures. The rate match therefore also decides
                            // which read and range commands are used later.
                            SWVersion = new iVersion(version);//firmware
                            return BaudRates[index];
                        }
                    }
                    if (BaudRates[index] == 9600 && PMCommands.GetSelmetra750FirmwareVersion(out version))
                    {
                        SWVersion = new iVersion(version);//selmetra750
                        // The software zero offset is cleared for a newly found Selmetra 750.
                        delta_kPa = 0;
                        return BaudRates[index];
                    }
                    if (BaudRates[index] == 9600 && Selmetra700PHandShank())
                    {
                        return BaudRates[index];
                    }
                }
            }
            catch (System.Exception) { }
            return 0;
        }
        /// <summary>
        /// handshake , match baudrate by timer
        /// </summary>
        /// <returns></returns>
        public bool Handshake()
        {
            int baudRateRes = 0;

            baudRateRes = MatchBaudRate();

            // Succeeds when MatchBaudRate found any answering rate. A result of 0 means no module
            // answered at either rate.
            return (baudRateRes > 0) ? true : false;
        }
        /// <summary>
        /// Start Burst
        /// </summary>
        /// <returns></returns>
        public bool StartBurst()
        {
            if (Model == PressureModelCategory.PressureModelSelmetra750 || Model == PressureModelCategory.PressureModelSelmetra700P)
            {
                return false;
            }
            else
            {
                // IsBurst is cleared first, so a failed start leaves the module in polled mode.
                // Selmetra modules have no burst mode.
                IsBurst = false;
                if (PMCommands.SetBurstStart())
                {
                    IsBurst = true;
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Stop Burst
        /// </summary>
        /// <returns></returns>
        public bool StopBurst()
        {
            if (Model == PressureModelCategory.PressureModelSelmetra750 || Model == PressureModelCategory.PressureModelSelmetra700P)
            {
                return false;
            }
            // IsBurst is cleared only when the module confirms the stop. A failed stop leaves
            // GetLiveData reading burst data.
            if (PMCommands.SetBurstStop())
            {
                IsBurst = false;
                return true;
            }
            return false;
        }

        public double GetPressureTypeDelta()
        {
            // For absolute ranges the stored zero offset is added in kPa before converting to the
            // channel unit. For example, a reading of 101.3 kPa with delta_kPa 0.2 gives 101.5
            // kPa.
            if (InnerRange.PType == PressureType.Absolute)
            {
                double delta_abs_kPa = Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PUnit, PressureUnit.kPa);
                delta_abs_kPa += delta_kPa;
                return Unit.Convert(delta_abs_kPa, PressureUnit.kPa, PUnit);
            }
            // Gauge ranges get the reading converted to the channel unit, with no offset added.
            return Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PUnit, PUnit);
        }
        /// <summary>
        /// zero
        /// </summary>
        /// <returns></returns>
        public override bool Zero()
        {
            // Reading ZeroLimitedMatched also stores the current reading as delta_kPa, so this
            // check updates the offset state even when zeroing is refused with an error sound.
            if (ZeroLimitedMatched)
            {
                return PMCommands.Zero(this);
            }
            else
            {
                Sound.Error();
                return false;
            }
        }
        /// <summary>
        /// cancel zero
        /// </summary>
        /// <returns></returns>
        public override bool CancelZero()
        {
            // Uses the same limit check as Zero, but fails silently with no sound.
            if (ZeroLimitedMatched)
            {
                return PMCommands.CancelZero();
            }
            else
            {
                return false;
            }
        }

        public static bool PowerOn()
        {
            // Both power methods are static and switch one GPIO output shared by every instance.
            // They always report true.
            Gpios.SetExtABEnable(true);
            return true;
        }

        public static bool PowerOff()
        {
            Gpios.SetExtABEnable(false);
            return true;
        }
        #endregion

        #region Fluuke
        /// <summary>
        /// Selmetra 700P handshake
        /// </summary>
        /// <returns></returns>
        public bool Selmetra700PHandShank()
        {
            // A module that answers the Selmetra 750 version query is not a 700P, so the handshake
            // stops here.
            string version;
            if (PMCommands.GetSelmetra750FirmwareVersion(out version))
            {
                return false;
            }
            else
            {
                #region Selmetra P700
                // Runs the PressureModelSelmetra700P setup as a numbered state machine. Each step
                // either advances or jumps to 100, which returns false. A successful walk visits 0
                // through 10, then 18, which builds the value chain and returns true.
                int taskPath = 0;
                while (true)
                {
                    switch (taskPath)
                    {
                        // Step1 is sent in both state 0 and state 1, so it must succeed twice
                        // before state 2 is reached.
                        case 0:
                            {
                                taskPath = PMCommands.Step1() ? 1 : 100;
                                break;
                            }
                        case 1:
                            {
                                taskPath = PMCommands.Step1() ? 2 : 100;
                                break;
                            }
                        case 2:
                            {
                                int tkrough, tknull, pknull, pkrough, temperatureCount;
                                // The four 16-bit values are scaled to fractions of
                                // ushort.MaxValue. For example, 32768 becomes about 0.5. They are
                                // stored even when Step2 fails, though the walk then stops.
                                taskPath = PMCommands.Step2(out tkrough, out tknull, out pkrough, out pknull, out temperatureCount) ? 3 : 100;
                                this.selmetra700PHelper.Pknull = (double)pknull / ushort.MaxValue;
                                this.selmetra700PHelper.Tkrough = (double)tkrough / ushort.MaxValue;
                                this.selmetra700PHelper.Tknull = (double)tknull / ushort.MaxValue;
                                this.selmetra700PHelper.Pkrough = (double)pkrough / ushort.MaxValue;
                                break;
                            }
                        case 3:
                            {
                                taskPath = PMCommands.Step3() ? 4 : 100;
                                break;
                            }
                        case 4:
                            {
                                string versionStr;
                                iVersion swVersion;
                                taskPath = PMCommands.Step4(out versionStr, out swVersion) ? 5 : 100;
                                // The serial number arrives NUL-padded. Setting SWVersion
                                // reclassifies Model, and the sequence goes on only if that gives
                                // Selmetra700P.
                                SN = versionStr.Trim('\0');
                                SWVersion = swVersion;
                                if (Model != PressureModelCategory.PressureModelSelmetra700P)
                                {
                                    taskPath = 100;
                                }
                                break;
                            }
                        case 5:
                            {
                                taskPath = PMCommands.Step5() ? 6 : 100;
                                break;
                            }
                        case 6:
                            {
                                float lpRange, hpRange;
                                int PunitID;
                                PressureType type;
                                string errorScaler;
                                taskPath = PMCommands.Step6(out lpRange, out hpRange, out PunitID, out type, out errorScaler) ? 7 : 100;
                                if (taskPath == 7)
                                {
                                    PressureUnit pUnit = Units.GetUnitById(PunitID) as PressureUnit;
                                    this.Accuracy = errorScaler;
                                    int digitLower, digitUpper;
                                    GetDigitLimits(this, SWVersion, out digitLower, out digitUpper);
                                    // The ramp bounds are 5% beyond the range. For example, -100
                                    // to 200 gives -105 and 210. An absolute range's negative low
                                    // ramp is clamped to 0.
                                    double val1 = lpRange * 1.05f;
                                    double val2 = hpRange * 1.05f;
                                    if ((type == PressureType.Absolute) && (val1 < 0)) val1 = 0;
                                    // The range is built with rounded bounds in the module's unit,
                                    // the scaler text as accuracy and the upper digit limit from
                                    // GetDigitLimits.
                                    this.InnerRange = new TPressureRange("", digitUpper, Math.Round((double)lpRange, 7), Math.Round((double)hpRange, 7), pUnit, errorScaler, val1, val2, digitUpper, type);
                                }
                                break;
                            }
                        case 7:
                            {
                                taskPath = PMCommands.Step7() ? 8 : 100;
                                break;
                            }
                        case 8:
                            {
                                float k, b, pDivide, tDivide, pSubstract, tSubstract;
                                // The linear and offset values are copied into the helper
                                // unconditionally. On failure the walk ends at 100, so they are
                                // not used.
                                taskPath = PMCommands.Step8(out k, out b, out pDivide, out tDivide, out pSubstract, out tSubstract) ? 9 : 100;
                                this.selmetra700PHelper.K = k;
                                this.selmetra700PHelper.B = b;
                                this.selmetra700PHelper.PDivide = pDivide;
                                this.selmetra700PHelper.TDivide = tDivide;
                                this.selmetra700PHelper.Psubstract = pSubstract;
                                this.selmetra700PHelper.TSubstract = tSubstract;
                                break;
                            }
                        case 9:
                            {
                                taskPath = PMCommands.Step9() ? 10 : 100;
                                break;
                            }
                        case 10:
                            {
                                int matrixRows, matrixColumns;
                                string matrixTxt;
                                int Hl_flag;
                                taskPath = PMCommands.Step10(out matrixRows, out matrixColumns, out matrixTxt, out Hl_flag) ? 11 : 100;
                                // A failed Step10 leaves the switch here, and the next loop pass
                                // reaches state 100 and returns false.
                                if (taskPath == 100) break;
                                this.selmetra700PHelper.matrixRows = matrixRows;
                                this.selmetra700PHelper.matrixColumns = matrixColumns;

                                //query the coefficient matrix value
                                List<double> coefficientList = new List<double>();
                                // The code sent for each row cycles through 33, 1, 97 and 65: each
                                // step subtracts 32, wrapping to 'a' when the result would be
                                // negative.
                                int code = '!';
                                int dataPointSize = 5; //If the number of temperature compensation pressure calibration is less than or equal to 4
                                for (int row = 0; row < matrixRows; row++)
                                {
                                    double a, b, c, d;
                                    // One failed row ends the handshake with false at once,
                                    // without visiting state 100.
                                    if (PMCommands.StepGetCoeff(code, dataPointSize, out a, out b, out c, out d))
                                    {
                                        // Zero coefficients are dropped, so the list holds only
                                        // non-zero values in row order. SetCoeffMatric receives
                                        // them as one flat array.
                                        if (a != 0) coefficientList.Add(a);
                                        if (b != 0) coefficientList.Add(b);
                                        if (c != 0) coefficientList.Add(c);
                                        if (d != 0) coefficientList.Add(d);
                                        code = (code - 32) < 0 ? 'a' : (code - 32);
                                        // Each row asks for two more data points than the previous
                                        // one.
                                        dataPointSize += 2;//dataPointSize: 5,7,9,11...
                                    }
                                    else
                                        return false;
                                }
                                selmetra700PHelper.SetCoeffMatric(matrixTxt, coefficientList.ToArray());
                                taskPath = 18;
                                break;
                            }
                        case 18:
                            {
                                // Limits, name and value holders are set up as in Initialize. A
                                // name over 20 characters is replaced by the upper value and unit.
                                SetOverrangeLimits(this.InnerRange);
                                Name = InnerRange.ToString().Length > 20 ? string.Format("{0}{1}", InnerRange.URV, InnerRange.Unit) : InnerRange.ToString();
                                PRange = new TPressureRange(InnerRange);
                                SensorRawVar = new TPressureVar(InnerRange);
                                SensorTrimmedVar = new TPressureVar(PRange);
                                FilterVar = new TPressureVar(PRange);
                                TaredVar = new TPressureVar(PRange);
                                ScaledVar = new TVar(PRange);
                                // Only PV and SV are pointed at the new TaredVar here, and the
                                // zero offset is cleared for the newly found module.
                                PV = SV = TaredVar;
                                delta_kPa = 0;
                                return true;
                            }
                        case 100:
                        default:
                            {
                                return false;
                            }
                    }
                }
                #endregion
            }
        }
        #endregion

        #region IDataSource.members
        private int runMode = 0;
        /// <summary>
        /// GetLiveData passes runMode == 0 to the burst read, so this value changes how burst data
        /// is fetched.
        /// </summary>
        public int RunMode { get => runMode; set => runMode = value; }
        public bool DoOnlineWork()
        {
            // On success the reading is passed to SetProcessValues as display and raw value, with
            // the atmosphere in kPa as the third value, and listeners are then notified.
            PMLiveData liveData = default(PMLiveData);
            if (GetLiveData(out liveData))
            {
                Livedata = liveData;
                // Livedata.PressurekPa feeds both the first and second values, so the raw and
                // trimmed holders receive the same reading.
                SetProcessValues(PType, Livedata.PressurekPa, Livedata.PressurekPa, Unit.Convert(BMP.Entity.PV.Value, BMP.Entity.PV.Unit, PressureUnit.kPa));
                TriggerOnProcessValueChanged();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {
            // The stabilizing task is registered with the shared StabilizationManager, which is
            // expected to call ControllerStabilizingTask. The sampling thread adds a point every
            // updateStabilizeInterval milliseconds.
            _StabilizingTask = new StabilzingTask(null, ControllerStabilizingTask);
            StabilizationManager.Entity.Add(_StabilizingTask);
            stabilizeUpdateThreadRunning = true;
            _stabilizingUpdateTask = new Thread(UpdateSamplePoint);
            // A background thread, as the polling threads that start the module are: a module
            // left running does not keep the program from ending.
            _stabilizingUpdateTask.IsBackground = true;
            // Affinity is set before Start, while the thread is still unstarted.
            Helper.SetThreadAffinity(_stabilizingUpdateTask);
            _stabilizingUpdateTask.Start();
        }
        /// <summary>
        /// Stop
        /// </summary>
        public void Stop()
        {
            // The running flag is cleared without joining the thread, so UpdateSamplePoint ends
            // after its current sleep of up to 330 ms.
            Reset();

            stabilizeUpdateThreadRunning = false;
            UninitializeMultiRanges();

            Stabled = false;
            // Stabled is cleared and the task removed. Start must have run before, since
            // _StabilizingTask is created there.
            StabilizationManager.Entity.Remove(_StabilizingTask);
            _stabilizingUpdateTask = null;
        }
        /// <see cref="IPressureDataSourceTarget.SetProcessValues"/>
        public override bool SetProcessValues(PressureType dataPType, params double[] processValues)
        {
            #region PressureType switch
            // Expects at least three values: [0] the reading in kPa, [1] the raw sensor value in
            // kPa and [2] the atmosphere in kPa. The atmosphere index is read first, so shorter
            // arrays throw.
            float atm = (float)processValues[2];
            double displayValue = processValues[0];
            if (processValues.Length > 1 && SensorRawVar != null) TVar.SetValue(SensorRawVar, processValues[1], PressureUnit.kPa);
            TVar.SetValue(SensorTrimmedVar, displayValue, PressureUnit.kPa);

            if (Filter.IsRunning)
            {
                // The filter gets the range span in kPa along with the value, so its behaviour
                // scales with the sensor's range.
                displayValue = Filter.GetFilterResult(displayValue, PressureUnit.ConverttoKPa(InnerRange.Span, InnerRange.PUnit));
            }
            // FilterVar is stored in kPa with the inner range's pressure type, using the
            // atmosphere when its type needs converting.
            TPressureVar.SetTypeAndValue(FilterVar, displayValue, PressureUnit.kPa, InnerRange.PType, atm);
            #endregion

            #region SetOverRangeLimit
            if (AutoRangeManager != null)
            {
                double currentPressure = displayValue;//this.PressureType修改轻易不要修改 当手动转换PressureType时，会有2次版本转换，第一次是在Process中转换，当切换Autorange,重新GetLiveData，会根据当前量程转换一次（此时是PV的绝对值），所以必须做绝对转化
                // The auto-range manager needs the value in the inner range's type. For example, a
                // gauge 50 kPa reading with 101.3 kPa atmosphere becomes 151.3 kPa for an absolute
                // inner range.
                if (InnerRange.IsAbsolute && dataPType != PressureType.Absolute)
                    currentPressure += atm;
                else if (!InnerRange.IsAbsolute && dataPType == PressureType.Absolute)
                    currentPressure -= atm;
                // When the manager switches range, PRange takes the new bounds but keeps its unit,
                // type and previous digit count. SetPUnitAndPType would otherwise bring the new
                // range's digits.
                if (AutoRangeManager.UpdateCurrentRange(currentPressure))
                {
                    int digits = PRange.Digits;
                    VALBERA.Module.Common.TPressureRange.SetPUnitAndPType(PRange, PRange.Unit as PressureUnit, PRange.PType, AutoRangeManager.CurrentRange);
                    TPressureRange.SetDigits(PRange, digits);

                }
                // Over-range checks compare the filtered kPa value, before tare, with the
                // manager's limits for the channel's current type. Low and high breaches both
                // count.
                if (this.PType == PressureType.Absolute)
                {
                    IsOverRange = displayValue < AutoRangeManager.OverRangeLowLimitInkPaA || displayValue > AutoRangeManager.OverRangeHighLimitInkPaA;
                    IsOverRangeAlarm = displayValue < AutoRangeManager.OverRangeLowLowLimitInkPaA || displayValue > AutoRangeManager.OverRangeHighHighLimitInkPaA;
                }
                else
                {
                    IsOverRange = displayValue < AutoRangeManager.OverRangeLowLimitInkPaG || displayValue > AutoRangeManager.OverRangeHighLimitInkPaG;
                    IsOverRangeAlarm = displayValue < AutoRangeManager.OverRangeLowLowLimitInkPaG || displayValue > AutoRangeManager.OverRangeHighHighLimitInkPaG;
                }
            }
            else
            {
                // Without auto ranges, the module's own limits from SetOverrangeLimits are used.
                // Both sets stay NaN until computed, so both flags stay false.
                if (this.PType == PressureType.Absolute)
                {
                    IsOverRange = displayValue < OverRangeLowLimitInkPaA || displayValue > OverRangeHighLimitInkPaA;
                    IsOverRangeAlarm = displayValue < OverRangeLowLowLimitInkPaA || displayValue > OverRangeHighHighLimitInkPaA;
                }
                else
                {
                    IsOverRange = displayValue < OverRangeLowLimitInkPaG || displayValue > OverRangeHighLimitInkPaG;
                    IsOverRangeAlarm = displayValue < OverRangeLowLowLimitInkPaG || displayValue > OverRangeHighHighLimitInkPaG;
                }
            }
            #endregion

            // The stability sampler reads this field from its own thread. It holds the filtered
            // value before tare, so taring does not disturb the stability verdict.
            stabilizingPoint = (float)displayValue;
            #region Tare
            // Both branches store the value the same way. Only the running tare function changes
            // the number first.
            if (TareFunc.IsRunning)
            {
                displayValue = TareFunc.GetTaredValue(displayValue, PressureUnit.kPa);//用膜片压力去皮
                TPressureVar.SetTypeAndValue(TaredVar, displayValue, PressureUnit.kPa, InnerRange.PType, atm);
            }
            else
            {
                TPressureVar.SetTypeAndValue(TaredVar, displayValue, PressureUnit.kPa, InnerRange.PType, atm);
            }
            TriggerOnTaredVarChanged(TaredVar);
            #endregion
            // Statistics receive the tared value, so the Max, Min and Average on the display
            // follow taring.
            if (DataStatisticFunc.IsRunning) DataStatisticFunc.AddNewValue(TaredVar.Value);

            return true;
        }

        private void ControllerStabilizingTask()
        {
            var pm = this;
            // Offline modules keep their last Stabled value. Online modules are stable only while
            // stability is running and the sample statistics say so.
            if (pm.IsOnline)
            {
                if (pm.IsStableRunning)
                {
                    pm.Stabled = pm.MeasureFuncSample.Statistics.StatisticInfo.IsStabled();
                }
                else
                {
                    pm.Stabled = false;
                }
            }
        }

        public bool GetLiveData(out PMLiveData liveData)
        {
            float pv;
            string unitText = string.Empty;
            if (IsBurst)
            {
                //if (burst is read PM, burst read, with data, analize; if not, read.
                string tempStr = (Dispatcher as AsyncAsciiDispatcher).ReadLastBurstData(runMode==0);
                // Burst data is used only when it is non-empty and starts with "*P". Any other
                // content falls through to the NaN result. The burst path expects Dispatcher to be
                // an AsyncAsciiDispatcher.
                if (!string.IsNullOrEmpty(tempStr) && tempStr.StartsWith("*P"))
                {
                    AnalizeStr(tempStr, out pv, out unitText);
                    PressureUnit pu = Units.GetUnitByName(unitText) as PressureUnit;
                    liveData = new PMLiveData(pv, pu);
                    float t;
                    // The temperature read here is not stored, and its result does not affect the
                    // return value.
                    GetModuleTemperature(out t);
                    return true;
                }
            }
            else
            {
                // Polled reads are routed by model. The two PressureModelSelmetra types have their
                // own commands and subtract the zero offset, while all other models use ReadPV.
                if (Model == PressureModelCategory.PressureModelSelmetra750)
                {
                    if (PMCommands.ReadSelmetra750PV(out pv, out unitText))
                    {
                        PressureUnit pu = Units.GetUnitByName(unitText) as PressureUnit;
                        // Selmetra readings have the software zero offset (kept in kPa) subtracted
                        // after it is converted into the range unit.
                        liveData = new PMLiveData(pv - (float)Units.Convert(delta_kPa, PressureUnit.kPa, InnerRange.Unit), pu);
                        return true;
                    }
                }
                else if (Model == PressureModelCategory.PressureModelSelmetra700P)
                {
                    ushort tkrough, tknull, pknull, pkrough, tempCoeffBegunAt, tempCoeffEnd, hl_flag;
                    if (PMCommands.ReadSelmetra700P(out tkrough, out tknull, out pknull, out pkrough, out tempCoeffBegunAt, out tempCoeffEnd, out hl_flag))
                    {
                        // PressureModelSelmetra700P readings are computed from raw counts by the
                        // helper filled during the handshake, and are given in InnerRange's unit.
                        pv = (float)(selmetra700PHelper.GetPressureValue(tkrough, tknull, pknull, pkrough, tempCoeffBegunAt, tempCoeffEnd, hl_flag) - Units.Convert(delta_kPa, PressureUnit.kPa, InnerRange.Unit));
                        liveData = new PMLiveData(pv, InnerRange.Unit as PressureUnit);
                        return true;
                    }
                }
                else if (PMCommands.ReadPV(out pv, out unitText))
                {
                    PressureUnit pu = Units.GetUnitByName(unitText) as PressureUnit;
                    liveData = new PMLiveData(pv, pu);
                    return true;
                }
            }
            // Every failed path reports NaN in kPa and returns false.
            liveData = new PMLiveData(float.NaN, PressureUnit.kPa);
            return false;
        }

        public bool GetContinuousLiveData(out List<float> datas)
        {
            PressureUnit unit = null;
            float pv;
            string unitText = string.Empty;
            datas = new List<float>();
            // Takes all buffered burst replies at once and keeps only those starting with "*P".
            // The result is always true, even when the list is empty.
            List<string> replys = (Dispatcher as AsyncAsciiDispatcher).ReadBurstDataList();
            for (int i = 0; i < replys.Count; i++)
            {
                if (!string.IsNullOrEmpty(replys[i]) && replys[i].StartsWith("*P"))
                {
                    AnalizeStr(replys[i], out pv, out unitText);
                    // The unit is resolved from the first valid reply and reused for the rest. If
                    // that name is not a pressure unit, no value is added at all.
                    if (unit == null)
                        unit = Units.GetUnitByName(unitText) as PressureUnit;
                    if (unit != null)
                        datas.Add(Unit.Convert(pv, unit, PUnit));
                }
            }
            return true;
        }

        /// <summary>
        /// Analize the Input string;
        /// </summary>
        /// <param name="temp">the string from module</param>
        /// <param name="pv"></param>
        /// <param name="unitText"></param>
        private void AnalizeStr(string temp, out float pv, out string unitText)
        {
            // Parses a reply like "*P 12.345 kPa G". The two prefix characters are dropped and the
            // text trimmed, giving "12.345 kPa G". Digits, '-' and '.' are collected up to the
            // first other character, so pv is 12.345.
            pv = float.NaN;
            unitText = "";
            string tempValue = temp.Substring(2).Trim();
            StringBuilder valusStr = new StringBuilder();
            for (int index = 0, len = tempValue.Length; index < len; index++)
            {
                char ch = tempValue[index];
                if (ch == '-' || ch == '.' || (ch >= '0' && ch <= '9')) valusStr.Append(ch);
                else
                {
                    // The unit is the first word after the number. In the example, " kPa G" is
                    // trimmed and split, giving "kPa". With no trailing text, unitText stays
                    // empty.
                    unitText = tempValue.Substring(index).Trim().Split(' ')[0];// trim the ' '
                    break;
                }
            }
            // The parse result is ignored, so pv stays NaN when the collected text is not a valid
            // number.
            TextConverter.TryParse(valusStr.ToString(), out pv);
        }
        #region Stabilizing task

        /// <summary>
        /// Written by SetProcessValues on the polling thread and read by UpdateSamplePoint on the
        /// sampling thread. It is NaN until the first sample arrives.
        /// </summary>
        private float stabilizingPoint = float.NaN;
        private void UpdateSamplePoint()
        {
            // The loop keeps running while the flag is set. Samples are added only while stability
            // is running, but the thread sleeps in either case.
            while (stabilizeUpdateThreadRunning)
            {
                if (IsStableRunning) AddMeasureSampleData(stabilizingPoint);
                Thread.Sleep(updateStabilizeInterval);            
            }
        }
        private bool firstTem = true;
        private int temperatureReadCount = 0;
        private bool stabilizeUpdateThreadRunning = false;
        /// <summary>
        /// The sampling period in milliseconds, also passed to UpdateMeasureSamples. It keeps the
        /// sampler and the stability window on the same timing.
        /// </summary>
        private int updateStabilizeInterval = 330;
        #endregion

        #region PMRate
        public int GetPMRate()
        {
            // For rate-capable modules the live rate is read. On success it replaces the rate in a
            // fresh config copy only, so the stored settings are not changed.
            if (isSupportRateSetting(this))
            {
                int pmpr=3;
                bool speedRead = PMCommands.GetMeasurementSpeed(out pmpr);
                PressureConfig conf = (PressureConfig)CurrentConfig;
                if (speedRead)
                {
                    conf.PMReadingRate = pmpr;
                }
                // If the speed query fails, the stored rate from the settings is returned.
                return  conf.PMReadingRate;
            }else{
                // Other modules report the stored rate, which InitPMRate sets.
                PressureChannelSettings pcs = (PressureChannelSettings)ChannelSettings;
                return pcs.PMReadingRate;
            }
        }
        public bool SetPMRate(int rate)
        {
            if (isSupportRateSetting(this))
            {
                // The model and firmware version travel with the command. The stored rate changes
                // and is saved only after the module accepts it.
                bool res = PMCommands.SetMeasurementSpeed(rate,this.Model,this.SWVersion);
                if (res)
                {
                    PressureChannelSettings pcs = (PressureChannelSettings)ChannelSettings;
                    pcs.PMReadingRate = rate;
                    SaveChannelSettings(false);
                }
                return res;
            }
            return false;
        }
        /// <summary>
        /// InitPMRate
        /// </summary>
        public void InitPMRate()
        {
            // Rate-capable modules get the stored rate pushed back to them. Other modules get a
            // fixed rate of 3, or 10 for category "PMK2005", written into settings and saved.
            if (isSupportRateSetting(this))
            {
                PressureChannelSettings pcs = (PressureChannelSettings)ChannelSettings;
                int value = pcs.PMReadingRate;
                SetPMRate(value);
            }else{
                PressureChannelSettings pcs = (PressureChannelSettings)ChannelSettings;
                pcs.PMReadingRate = 3;
                if (SWVersion.Category == "PMK2005"){
                    pcs.PMReadingRate = 10;
                }
                SaveChannelSettings(false);
                // When stability is running, its sampling window is rebuilt after the rate is
                // stored, through the same path a stable-config change uses.
                if(IsStableRunning) ChannelSetting_OnChFuncItemConfigChanged(FeatureType.Stable);
            }
        }
        #endregion
        #endregion
    }
    #endregion

    #region pm module info

    partial class PressureModule
    {
        #region Events


        /// <summary>
        /// Raised from the ModuleStatus setter, and only when the status actually changes.
        /// </summary>
        public event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

        #endregion

        #region Properties


        public override ModuleType ModuleType
        {
            get
            {
                // Maps three function types to module types. Every other function type reports
                // Undefined.
                var mt = ModuleType.Undefined;
                switch (FunctionType)
                {
                    case FunctionType.Pressure_PPCH2:
                        mt = ModuleType.PPCPM;
                        break;
                    case FunctionType.Pressure_CPCH2:
                        mt = ModuleType.CPCPM;
                        break;
                    case FunctionType.Pressure_Typical:
                        mt = ModuleType.Documentary;
                        break;
                    default:
                        break;
                }
                return mt;
            }
        }
        public SelreFen.Comm.Dispatcher.IDispatcher Dispatcher
        {
            get
            {
                // The dispatcher comes from PMCommands. SetCommClientBaudRate and the burst reads
                // cast it to the concrete ASCII dispatchers.
                return PMCommands.Dispatcher;
            }
        }
        string sn = string.Empty;
        /// <summary>
        /// Initialize and the PressureModelSelmetra700P handshake fill this, and ChannelSettings
        /// keys its first load on it.
        /// </summary>
        public string SN
        {
            get
            {
                return sn;
            }
            protected set
            {
                sn = value;
            }
        }
        iVersion swVersion = iVersion.Default;
        /// <summary>
        ///  solfware version
        /// </summary>
        public virtual iVersion SWVersion
        {
            get
            {
                return swVersion;
            }
            protected set
            {
                swVersion = value;
                // Every assignment reclassifies the module. Model, factory calibration, the quartz
                // flag and InnerRange digits all follow the firmware category and version.
                SetPressureModuleFeatures(this, value);
            }
        }
        private iVersion hwVersion = iVersion.Default;
        public virtual iVersion HWVersion
        {
            get
            {
                return hwVersion;
            }
            private set
            {
                hwVersion = value;
            }
        }
        ModuleStatus moduleStatus = ModuleStatus.Unknown;
        public virtual ModuleStatus ModuleStatus
        {
            get
            {
                return moduleStatus;
            }
            protected set
            {
                // Only real changes are applied. A status of Unknown or Offline also clears
                // InnerRange to the empty range before listeners are told.
                if (moduleStatus != value)
                {
                    moduleStatus = value;
                    if (moduleStatus == ModuleStatus.Unknown || moduleStatus == ModuleStatus.Offline)
                        InnerRange = TPressureRange.Empty;
                    if (OnModuleStatusChanged != null) OnModuleStatusChanged(this, value);
                }
            }
        }
        public virtual VALBERA.Module.Base.IChannel[] Channels
        {
            get
            {
                // A new one-element array holding this module is returned on each read, so the
                // module acts as its own single channel.
                return new VALBERA.Module.Base.IChannel[] { this };
            }
        }
        /// <summary>
        /// set/get on line state
        /// </summary>
        public override bool IsOnline
        {
            get
            {
                return ModuleStatus == ModuleStatus.Online;
            }
            protected set
            {
                // Setting true means Online and false means Offline. Going offline therefore also
                // clears InnerRange through the ModuleStatus setter.
                ModuleStatus = value ? ModuleStatus.Online : ModuleStatus.Offline;
            }
        }

        #endregion

        #region IModule.Members

        public VALBERA.Module.Base.IChannel Channel
        {
            get { return this; }
        }

        #endregion

        #region Methods

        #region Pressure multi-range

        protected void InitializeMultiRanges(int digitUpper)
        {
            TPressureRange[] ranges;
            // The manager is created only when the module reports more than one range. Its
            // range-changed event is forwarded as an auto-range change on this channel.
            if (GetMultiRanges(digitUpper, out ranges))
            {
                this.RawAutoRanges = ranges;
                // The manager keeps its values in kPa, which matches the kPa comparisons in
                // SetProcessValues.
                this.AutoRangeManager = PressureMultiRangeManager.CreateManager(IsQuartzSensor, ranges, PressureUnit.kPa);
                if (AutoRangeManager != null)
                    AutoRangeManager.OnMultiRangeModuleRangeChanged += AutoRangeManager_OnMultiRangeModuleRangeChanged;
            }
        }

        protected void AutoRangeManager_OnMultiRangeModuleRangeChanged()
        {
            TriggerOnAutoPressureRangeChanged();
        }

        protected void UninitializeMultiRanges()
        {
            // The event is detached before the manager is dropped, so a released manager does not
            // keep calling into this module.
            if (AutoRangeManager != null)
            {
                AutoRangeManager.OnMultiRangeModuleRangeChanged -= AutoRangeManager_OnMultiRangeModuleRangeChanged;
                AutoRangeManager = null;
                RawAutoRanges = null;
            }
        }

        #endregion


        public virtual bool Initialize()
        {
            // Steps run in order: quartz work mode (only for quartz sensors), serial number, then
            // range. The walk ends at int.MaxValue.
            int taskPath = 0;
            int i = 0;
            int oldTaskPath = taskPath;
            while (true)
            {
                switch (taskPath)
                {
                    #region is quartz sensor
                    case 0:
                        {
                            // SWVersion, set during the handshake, decides IsQuartzSensor, so the
                            // handshake must run before Initialize.
                            taskPath = (IsQuartzSensor) ? 1 : 10;
                            break;
                        }
                    case 1:
                        {
                            PressureType wokMode = PressureType.Invalid;
                            // A quartz sensor not already in absolute mode is switched to
                            // absolute. If reading or switching fails, taskPath stays 1 and the
                            // step is retried.
                            if (PMCommands.GetQuartzSensorWorkMode(out wokMode))
                            {
                                if (wokMode == PressureType.Absolute)
                                    taskPath = 10;
                                else if (PMCommands.SetQuartzSensorWorkMode(PressureType.Absolute))
                                    taskPath = 10;
                            }
                            break;
                        }
                    #endregion

                    #region sn
                    case 10:
                        {
                            // GetSN writes the sn field directly, so SN is known before the range
                            // step and before any settings lookup.
                            if (GetSN(out sn))
                                taskPath = 20;
                            break;
                        }
                    #endregion

                    #region range
                    case 20:
                        {
                            float lpRange, hpRange;
                            int unitID;
                            PressureType type;
                            string accuracy;
                            if (GetRange(out lpRange, out hpRange, out unitID, out type, out accuracy))
                            {
                                PressureUnit pUnit = Units.GetUnitById(unitID) as PressureUnit;
                                this.Accuracy = accuracy;

                                int digitLower, digitUpper;
                                GetDigitLimits(this, SWVersion, out digitLower, out digitUpper);
                                // The ramp bounds are the range widened by 5%. For example, 0 to
                                // 700 gives 0 and 735. For absolute ranges a negative low ramp
                                // becomes 0.
                                double rampLow = lpRange * 1.05f;
                                double rampHigh = hpRange * 1.05f;
                                if ((type == PressureType.Absolute) && (rampLow < 0)) rampLow = 0;
                                this.InnerRange = new TPressureRange("", digitUpper, Math.Round((double)lpRange, 7), Math.Round((double)hpRange, 7), pUnit, accuracy, rampLow, rampHigh, digitUpper, type);//此处转换后的值应该为InnerRange.rampLow
                                // The over-range limits are set once the inner range exists.
                                // Multi-range setup runs after naming, with the same upper digit
                                // limit.
                                SetOverrangeLimits(this.InnerRange);
                                taskPath = int.MaxValue;

                                //限制SensorRaw 数值格式
                                Name = InnerRange.ToString().Length > 20 ? string.Format("{0}{1}", hpRange, Units.GetUnitById(unitID)) : InnerRange.ToString();
                                InitializeMultiRanges(digitUpper);
                            }
                            break;
                        }
                        #endregion
                }
                // A step that does not advance is repeated. i counts the failures: the check i++ >
                // 2 lets a step run four times before Initialize returns false.
                if (taskPath == int.MaxValue)
                {
                    break;
                }
                else if (oldTaskPath == taskPath)
                {
                    if (i++ > 2) return false;
                }
                else
                {
                    i = 0;
                    oldTaskPath = taskPath;
                }
            }

            string res;
            // The date query's result is ignored. MFRDate takes whatever text the call gave back.
            PMCommands.GetMFRDate(this, out res);
            MFRDate = res;
            // PRange starts as a copy of InnerRange, and all value holders are rebuilt from the
            // new ranges. The rate is then set up, which may load ChannelSettings for the first
            // time.
            PRange = new TPressureRange(InnerRange);
            LogHelper.WriteInfo(typeof(int),"0 pp:" + PRange.RangeText);
            SensorRawVar = new TPressureVar(InnerRange);
            SensorTrimmedVar = new TPressureVar(PRange);
            FilterVar = new TPressureVar(PRange);
            TaredVar = new TPressureVar(PRange);
            ScaledVar = new TVar(PRange);
            PV = SV = TaredVar;
            InitPMRate();
            return true;
        }

        #region private
        public void SetModuleStatus(ModuleStatus status)
        {
            // Public entry to the protected ModuleStatus setter, so outside code triggers the same
            // range clearing and event.
            ModuleStatus = status;
        }

        private void SetPressureModuleFeatures(PressureModule pm, iVersion swVersion)
        {
            if (pm == null || swVersion == null) return;
            // Category tests use substrings in order. "DPS-EX" must be tested before "DPS",
            // because it also contains "DPS". An empty category maps to PPG, and any unmatched one
            // to OldDPS.
            if (swVersion.Category.IndexOf("DPS-EX") != -1)
            {
                pm.Model = PressureModelCategory.PressureModelNewWithoutStableSwitch;//081662
            }
            else if (swVersion.Category.IndexOf("DPS") != -1)
            {
                pm.Model = PressureModelCategory.PressureModelNewWithDecimalPoint;//081100
            }
            else if (swVersion.Category.IndexOf("PMK") != -1)
            {
                pm.Model = PressureModelCategory.PressureModelPMK;
            }
            else if (swVersion.Category.IndexOf("273") != -1)
            {
                pm.Model = PressureModelCategory.PressureModelHI273;
            }
            else if (swVersion.Category.IndexOf("SELMETRA750") != -1)
            {
                pm.Model = PressureModelCategory.PressureModelSelmetra750;
            }
            else if (swVersion.Category.IndexOf("SELMETRA-700") != -1)
            {
                pm.Model = PressureModelCategory.PressureModelSelmetra700P;
            }
            else if (string.IsNullOrEmpty(swVersion.Category))
            {
                pm.Model = PressureModelCategory.PressureModelPPG;
            }
            else
            {
                pm.Model = PressureModelCategory.PressureModelOldDPS;
            }

            // Factory calibration is turned off for PPG, for OldDPS 1.0 and 1.1, for PMK before
            // 1.3, and for both PressureModelSelmetra models. Every other case turns it on.
            if (pm.Model == PressureModelCategory.PressureModelPPG
                || (pm.Model == PressureModelCategory.PressureModelOldDPS && (swVersion.Major == 1 && swVersion.Minor < 2))
                )
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else if (pm.Model == PressureModelCategory.PressureModelPMK && (swVersion.Major == 1 && swVersion.Minor < 3))
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else if (pm.Model == PressureModelCategory.PressureModelSelmetra750 || pm.Model == PressureModelCategory.PressureModelSelmetra700P)
            {
                pm.IsFactoryCalibrationEnable = false;
            }
            else
                pm.IsFactoryCalibrationEnable = true;

            // OldDPS firmware with major version 3, 4 or 8 marks a quartz sensor and gives
            // InnerRange 7 digits. Every other case gives 6 digits.
            if (pm.Model == PressureModelCategory.PressureModelOldDPS && (swVersion.Major == 3 || swVersion.Major == 4 || swVersion.Major == 8))
            {
                pm.IsQuartzSensor = true;
                if (pm.InnerRange != null) TPressureRange.SetDigits(pm.InnerRange, 7);
            }
            else
            {
                pm.IsQuartzSensor = false;
                if (pm.InnerRange != null) TPressureRange.SetDigits(pm.InnerRange, 6);
            }
        }
        private void GetDigitLimits(PressureModule pm, iVersion swVersion, out int digitLower, out int digitUpper)
        {
            // Default limits are 4 to 6 digits. Quartz-class OldDPS firmware raises the upper
            // limit to 7 and also sets IsQuartzSensor as a side effect.
            digitLower = 4; digitUpper = 6;
            if (pm == null || swVersion == null) return;
            if (pm.Model == PressureModelCategory.PressureModelOldDPS && (swVersion.Major == 3 || swVersion.Major == 4 || swVersion.Major == 8))
            {
                pm.IsQuartzSensor = true;
                digitLower = 4; digitUpper = 7;
            }
        }
        #endregion

        #region PressureModule access
        private bool GetRange(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            // The Model chosen from the firmware picks the range command, so SWVersion must be set
            // before this is called.
            lower = upper = float.NaN; pressureUnitId = 0; type = PressureType.Gauge; accuracy = string.Empty;
            accuracy = "----";
            if (Model == PressureModelCategory.PressureModelSelmetra750)
                return PMCommands.GetSelmetra750Range(out lower, out upper, out pressureUnitId, out type, out accuracy);
            else
                return PMCommands.GetRange(out lower, out upper, out pressureUnitId, out type, out accuracy);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool GetSN(out string sn)
        {
            sn = string.Empty;
            // PressureModelSelmetra750 uses its own serial number command. Other models pass the
            // model so PMCommands can choose the request.
            if (Model == PressureModelCategory.PressureModelSelmetra750)
                return PMCommands.GetSelmetra750SN(out sn);
            else
                return PMCommands.GetSerialNumber(this.Model, out sn);
        }

        /// <summary>
        /// Gets the temperature of this module.
        /// </summary>
        public bool GetModuleTemperature(out float temperatrue)
        {
            temperatrue = 0f;
            // Routed by model like GetSN. The temperature is 0 when the call fails.
            if (Model == PressureModelCategory.PressureModelSelmetra750)
                return PMCommands.GetSelmetra750Temperature(out temperatrue);
            else
                return PMCommands.GetModuleTemperature(out temperatrue);
        }

        public bool GetModuleFirmwareVersion(out string value)
        {
            value = string.Empty;
            // The standard firmware query is tried first and the Selmetra 750 query second.
            if (PMCommands.GetFirmwareVersion(out value)) return true;
            if (PMCommands.GetSelmetra750FirmwareVersion(out value)) return true;
            return false;
        }
        #endregion



        #endregion

    }


    #endregion
}

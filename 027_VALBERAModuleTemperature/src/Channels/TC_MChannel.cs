/*
 * Runs a thermocouple measurement channel in a temperature module. The constructor picks the
 * sensor, builds an electrical inner range and a temperature range, creates the CJC channel and
 * wires the display slots to shared TVar objects. Load sends measure-item commands to the
 * instrument and, on success, calls OnConfigChanged, which rebuilds ranges, units and digits from
 * the new TCConfig. SetProcessValues takes each pair of raw and trimmed electrical readings and
 * turns them into a temperature using the CJC value. The result passes through the filter, tare,
 * transfer function and statistics, and the SV to SixthV properties show either CJC data or
 * statistics depending on the sensor kind.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VALBERA.Module.Temperature.Channels {
    using Base;
    using ChannelConfigs;
    using Common;
    using Functions;

    using SelreFen.Formulae.Temperature;
    using SelreFen.Formulae.Temperature.RTDS;
    using SelreFen.Formulae.Temperature.TCS;
    using SelreFen.Application.Core;
    using SelreFen.Conversion;
    using SensorLib = SelreFen.SensorLib;

    using VALBERA.Core;
    using VALBERA.Core.Module;
    using VALBERA.Core.Settings;

    using VALBERA.Resources;

    public class TC_MChannel:TemperatureMChannel {
        public override string ItemText {
            get {
                // Returns an empty string when no sensor is set. The constructor always falls back
                // to TC.K, so the other properties read Sensor without a null check.
                return string.Format("{0}", (Sensor != null) ? Sensor.Name : string.Empty);
            }
        }
        public override bool IsRTDChannel {
            get {
                return false;
            }
        }
        /// <summary>
        /// Over-range state of the last sample, written only by SetProcessValues: 0 means in range,
        /// 1 means below InnerRange.LrvLimit and 2 means above InnerRange.UrvLimit.
        /// </summary>
        private byte _mVOverRange = 0;
        #region SV,TV,PV,DV

        /// <summary>
        /// sensor trimmed value
        /// </summary>
        public override bool SVVisible {
            // A temperature-convertible sensor uses the SV and TV slots for the trimmed electrical
            // reading and the CJC value. Any other sensor reuses them for the statistics maximum
            // and minimum while statistics run.
            get {
                return Sensor.IsTemperatureConvertible
                    || this.DataStatisticFunc.IsRunning;
            }
        }

        public override string SVItemText {
            get {
                if(Sensor.IsTemperatureConvertible)
                    return SensorTrimmedVar.UnitName;
                else if(this.DataStatisticFunc.IsRunning)
                    return DataStatistics.MAX_ITEMTEXT;
                else
                    return string.Empty;
            }
        }

        public override string SVText {
            get {
                if(Sensor.IsTemperatureConvertible) {
                    // A code of 2 shows "+OL" and a code of 1 shows "-OL" in place of the trimmed
                    // value. For example, a sample above UrvLimit stores 2 and the slot reads
                    // "+OL" until an in-range sample resets it to 0.
                    return _mVOverRange == 0 ? SV.ValueText : ( _mVOverRange > 1 ? "+OL" : "-OL" );
                }
                else if(this.DataStatisticFunc.IsRunning)
                    return TextFormat.Format(this.DataStatisticFunc.Max,this.Decimals);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// cjc value
        /// </summary>
        public override bool TVVisible {
            get {
                return Sensor.IsTemperatureConvertible
                    || this.DataStatisticFunc.IsRunning;
            }
        }

        public override string TVItemText {
            get {
                if(Sensor.IsTemperatureConvertible) {
                    // The label combines the CJC unit with the localized name of the active CJC
                    // mode, taken from getCJCtypeStr.
                    return "CJC(" + TV.UnitName + ") " + getCJCtypeStr();
                }
                else if(this.DataStatisticFunc.IsRunning)
                    return DataStatistics.MIN_ITEMTEXT;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Maps the CJC channel's current mode to a localized label. A CJCType that matches none of
        /// the four branches gives an empty string.
        /// </summary>
        private string getCJCtypeStr() {
            if(cjcChannel.CjcType == CJCType.AUTO) {
                return StringsManager.GetString("Sensor_TCAuto");
            }
            else if(cjcChannel.CjcType == CJCType.FIXED) {
                return StringsManager.GetString("Sensor_TCFixed");
            }
            else if(cjcChannel.CjcType == CJCType.EXTRTD) {
                return StringsManager.GetString("Sensor_TCExt");
            }
            else if(cjcChannel.CjcType == CJCType.ADAPTER) {
                return StringsManager.GetString("Sensor_TCAdapter");
            }
            else
                return string.Empty;
        }
        public override string TVText {
            get {
                if(Sensor.IsTemperatureConvertible) {
                    return TV.ValueText;
                }
                else if(this.DataStatisticFunc.IsRunning)
                    return TextFormat.Format(this.DataStatisticFunc.Min,this.Decimals);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// FV is visible only while statistics run. Its content depends on the sensor: convertible
        /// sensors show the maximum here, because SV and TV are taken by the CJC data, and other
        /// sensors show the average.
        /// </summary>
        public override bool FVVisible {
            get {
                return this.DataStatisticFunc.IsRunning;
            }
        }

        public override string FVItemText {
            get {
                if(this.DataStatisticFunc.IsRunning) {
                    if(Sensor.IsTemperatureConvertible)
                        return DataStatistics.MAX_ITEMTEXT;
                    else
                        return DataStatistics.AVG_ITEMTEXT;
                }
                else
                    return string.Empty;
            }
        }

        public override string FVText {
            get {
                if(this.DataStatisticFunc.IsRunning) {
                    if(Sensor.IsTemperatureConvertible) {
                        return TextFormat.Format(this.DataStatisticFunc.Max,this.Decimals);
                    }
                    else
                        return TextFormat.Format(this.DataStatisticFunc.Average,this.Decimals);
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The fifth and sixth slots are used only when a convertible sensor has statistics
        /// running. They hold the minimum and average that do not fit in the SV, TV and FV slots.
        /// </summary>
        public override bool FifthVVisible {
            get {
                return this.DataStatisticFunc.IsRunning && ( Sensor.IsTemperatureConvertible );
            }
        }

        public override string FifthVItemText {
            get {
                if(FifthVVisible) {
                    return DataStatistics.MIN_ITEMTEXT;
                }
                else
                    return string.Empty;
            }
        }

        public override string FifthVText {
            get {
                if(FifthVVisible) {
                    return TextFormat.Format(this.DataStatisticFunc.Min,this.Decimals);
                }
                else
                    return string.Empty;
            }
        }

        public override bool SixthVVisible {
            get {
                return this.DataStatisticFunc.IsRunning && ( Sensor.IsTemperatureConvertible );
            }
        }

        public override string SixthVItemText {
            get {
                if(SixthVVisible) {
                    return DataStatistics.AVG_ITEMTEXT;
                }
                else
                    return string.Empty;
            }
        }

        public override string SixthVText {
            get {
                if(SixthVVisible) {
                    return TextFormat.Format(this.DataStatisticFunc.Average,this.Decimals);
                }
                else
                    return string.Empty;
            }
        }
        #endregion SV,TV,PV,DV

        /// <summary>
        /// Owns the CJC values: the current, inner (auto) and fixed TVars plus the CJC mode,
        /// external RTD sensor and wire count. TV points at its CurrentCjc, so that reference must
        /// be refreshed whenever the CJC type changes.
        /// </summary>
        protected CJCChannel cjcChannel;
        public CJCChannel CjcChannel {
            get {
                return cjcChannel;
            }
        }

        public double CalibrationPV {
            get {
                // For a convertible sensor the trimmed electrical value is converted with the
                // instrument's raw auto-CJC Celsius reading, whatever CJC mode is selected. A
                // non-convertible sensor returns the electrical value unchanged.
                double pv = SensorTrimmedVar.Value;
                if(Sensor.IsTemperatureConvertible)
                    pv = Sensor.ConvertToTemperature(new double[] {
                        SensorTrimmedVar.Value,Temperature.Entity.AutoCJC_Raw_Celsius
                    });
                return pv;
            }
        }

        public override bool ZeroEnable {
            get {
                // Zeroing is offered only for sensors that cannot be converted to temperature,
                // that is, channels that display the electrical value.
                return !Sensor.IsTemperatureConvertible;
            }
        }

        public override ChannelConfig CurrentConfig {
            get {
                // Builds a new TCConfig from the live channel state on every call. The unit is the
                // channel's temperature unit for convertible sensors, otherwise the unit stored in
                // the profile under MTCUnitID.
                return new TCConfig(
                    Sensor,
                    (Sensor.IsTemperatureConvertible) ?
                    TUnit : 
                    (TemperatureUnit)Units.GetUnitById(TMChannelProfile.MTCUnitID),
                    TMChannelProfile.MTCDecimals,
                    TMChannelProfile.MCJCType,
                    cjcChannel.FixedCJC_Celsius,
                    cjcChannel.ExtCJCSensor,
                    TMChannelProfile.MTCCJCWires
                    );
            }
        }

        /// <summary>
        /// get profile config
        /// </summary>
        public override ChannelConfig ProfileConfig {
            get {
                return TMChannelProfile.MTCConfig;
            }
        }

        public TC_MChannel()
            : base(new Guid("00000000-0064-0001-0000-00000000001E"), "TC", FunctionType.TC, ImagesManager.Channel.Ch_TCIn, ImagesManager.Channel.Ch_TCIn_Active) {
            // The channel starts from whatever the profile stores. Its temperature unit is applied
            // at the end of the constructor, and only for convertible sensors.
            TaskName = "TCM";

            // This item code identifies the thermocouple measurement in the
            // Temperature.Commands.SetMeasureItem calls made by Load.
            ItemCode = (byte)0x06;

            // The sensor is looked up first among the built-in thermocouples and then, when
            // enabled, in the sensor library by case-insensitive exact name. If both fail, the
            // channel takes type K, the profile's default.
            Sensor = TC.GetTCByName(TMChannelProfile.MTCName);
            if(Sensor == null && ApplicationsConfig.SensorLibraryEnable) {
                // The library search skips read-only entries and filters by the stored name. Its
                // results are then checked for a case-insensitive exact name match, and the first
                // match is loaded by Id.
                SensorLib.SearchCondition condi = new SensorLib.SearchCondition();
                condi.SearchAll = false;
                condi.IsReadOnlyEnable = true;
                condi.IsReadOnly = false;
                condi.SensorString = TMChannelProfile.MTCName;
                List<SensorLib.TemperatureSensorInfo> list = SensorLib.DataAccess.TableUUTSensor.GetSensorInfo(condi);
                SensorLib.TemperatureSensorInfo uuttc = null;
                foreach(var info in list) {
                    if(info.Name.Equals(TMChannelProfile.MTCName,StringComparison.OrdinalIgnoreCase)) {
                        uuttc = SensorLib.DataAccess.TableUUTSensor.GetSensor(info.Id);
                        break;
                    }
                }
                if(uuttc != null) {
                    Sensor = SensorInfosMgr.GetSensor(uuttc);
                }
            }
            if(Sensor == null) {
                Sensor = TC.K;
            }
            Unit eUnit = Units.GetUnitById(Sensor.ElectricalUnitId);

            // The inner range covers the sensor's electrical span EMin to EMax. Its over-range
            // limits come from ChannelOverRangeLimitConfig, and SetProcessValues checks each
            // trimmed reading against UrvLimit and LrvLimit.
            InnerRange = new TRange("",ItemCode,Sensor.EMin,Sensor.EMax,eUnit
                ,"",ChannelOverRangeLimitConfig.TM_TC_LRV,ChannelOverRangeLimitConfig.TM_TC_URV);

            if(!Sensor.IsTemperatureConvertible) {
                Range = new TRange(InnerRange);
            }
            else {
                TemperatureUnit tUnit = (TemperatureUnit)Units.GetUnitById(Sensor.TemperatureUnitId);
                // The temperature range spans TMin to TMax in the sensor's native temperature unit
                // with the profile's decimals. SetDigits then sets the digit count to the integer
                // digits of the larger absolute bound plus the decimals. For example, if
                // Integerbits yields 4 for a bound of 1372 and decimals is 2, the range gets 6
                // digits.
                Range = new TRange("",ItemCode,TMChannelProfile.MTCDecimals,Sensor.TMin,Sensor.TMax,tUnit,""
                    ,Sensor.TMin,Sensor.TMax,7);

                TRange.SetDigits(Range,
                    TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV),Math.Abs(Range.URV)))
                    + TMChannelProfile.MTCDecimals);
            }

            cjcChannel = new CJCChannel(TMChannelProfile.MCJCType,
                TMChannelProfile.MTC_FixedCJC_C,TMChannelProfile.MTCDecimals,
                TMChannelProfile.MTCCJCRTDName,TMChannelProfile.MTCCJCWires);

            // The raw and trimmed readings live in the electrical inner range. The filtered, tared
            // and scaled values live in the display Range.
            this.SensorRawVar = new TVar(InnerRange);
            this.SensorTrimmedVar = new TVar(InnerRange);

            this.FilterVar = new TVar(Range);
            this.TaredVar = new TVar(Range);
            this.ScaledVar = new TVar(Range);
            
            // FV, PV, SV and TV are references to these TVar objects, so every TVar.SetValue in
            // SetProcessValues updates the displayed slots directly.
            this.FV = PV = ScaledVar;
            this.SV = SensorTrimmedVar;
            this.TV = cjcChannel.CurrentCjc;

            FilterSupport = true;
            StableSupport = false;
            TareSupport = false;
            StatisticSupport = true;
            ScaleSupport = false;
            StepSupport = false;
            SlopeSupport = false;

            // Goes through this class's SetUnit, which also resets statistics and writes the unit
            // id back to the profile.
            if(Sensor.IsTemperatureConvertible)
                SetUnit(Units.GetUnitById(TMChannelProfile.MTCUnitID));
        }

        #region Config


        /// <summary>
        /// load config
        /// </summary>
        /// <param name="noSave"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public override bool Load(bool noSave,ChannelConfig config) {
            bool ret = false;
            TCConfig tcConfig = config as TCConfig;
            if(tcConfig != null) {
                // The last argument is true only for AUTO CJC. A given TCConfig is applied, and
                // the live cjcChannel settings are used when config is null or not a TCConfig.
                ret = Temperature.Commands.SetMeasureItem(IsRTDChannel,ItemCode,false,tcConfig.CjcType == CJCType.AUTO);
                if(ret && (
                    tcConfig.CjcType == CJCType.EXTRTD
                    || tcConfig.CjcType == CJCType.ADAPTER)
                ) {
                    // External RTD and adapter CJC modes also need the instrument to measure the
                    // RTD item, whose code comes from the CJC sensor and wire count. It is tried
                    // up to three times, and ret ends false if all three attempts fail.
                    byte itemCode = RTD_MChannel.GetItemCode(tcConfig.ExtCJCSensor,tcConfig.CjcWire);
                    ret = false;
                    for(int i = 0;i < 3;i++) {
                        ret = Temperature.Commands.SetMeasureItem(true,itemCode,false,tcConfig.CjcType == CJCType.AUTO);
                        if(ret) {
                            break;
                        }
                    }
                }

            }
            else {
                ret = Temperature.Commands.SetMeasureItem(IsRTDChannel,ItemCode,false,cjcChannel.CjcType == CJCType.AUTO);
                if(ret && (
                    CjcChannel.CjcType == CJCType.EXTRTD
                    || CjcChannel.CjcType == CJCType.ADAPTER)
                ) {
                    byte itemCode = RTD_MChannel.GetItemCode(cjcChannel.ExtCJCSensor,cjcChannel.CjcWire);
                    ret = false;
                    for(int i = 0;i < 3;i++) {
                        ret = Temperature.Commands.SetMeasureItem(true,itemCode,false,cjcChannel.CjcType == CJCType.AUTO);
                        if(ret) {
                            break;
                        }
                    }
                }
                // Only this branch writes to the profile here. The TCConfig branch is persisted
                // later by OnConfigChanged when noSave is false.
                if(ret && !noSave) {
                    TMChannelProfile.MChannelType = FunctionType.TC;
                    TVar.SetValue(cjcChannel.FixedCJC,cjcChannel.FixedCJC_Celsius,TemperatureUnit.C);
                }
            }
            if(ret) {
                // When config is not a TCConfig, tcConfig is null, and OnConfigChanged then does
                // nothing because it checks for null itself.
                OnConfigChanged(tcConfig,noSave);
            }
            return ret;
        }
        #endregion

        #region Unit support
        public override bool SetUnit(Unit targetUnit) {
            bool ret = base.SetUnit(targetUnit);
            if(ret) {
                // Statistics are reset because the values they have gathered are in the previous
                // unit and would mix with values in the new one.
                DataStatisticFunc.Reset();
                TMChannelProfile.MTCUnitID = targetUnit.Id;
            }
            return ret;
        }
        #endregion Unit support

        #region ProcessValue
        public override bool SetProcessValues(params double[] processValues) {
            // processValues[0] is the raw and processValues[1] the trimmed electrical reading. The
            // array must hold at least two values, or the indexing throws.
            if(SensorRawVar != null)
                TVar.SetValue(SensorRawVar,processValues[0],InnerRange.Unit);
            if(SensorTrimmedVar != null)
                TVar.SetValue(SensorTrimmedVar,processValues[1],InnerRange.Unit);

            // The fixed CJC TVar is refreshed from its Celsius setting on every sample, so it
            // follows changes to FixedCJC_Celsius.
            TVar.SetValue(cjcChannel.FixedCJC,cjcChannel.FixedCJC_Celsius,TemperatureUnit.C);

            double val = processValues[1];

            // An out-of-range sample skips the filter, the FilterVar update, tare and statistics.
            // A convertible sensor yields NaN but still updates the inner CJC, while an
            // electrical-only channel yields positive or negative infinity depending on the side.
            if(SensorTrimmedVar.Value > InnerRange.UrvLimit
                || SensorTrimmedVar.Value < InnerRange.LrvLimit) {
                if(Sensor.IsTemperatureConvertible) {
                    val = double.NaN;
                    TVar.SetValue(cjcChannel.InnerCJC,Temperature.Entity.AutoCJC_Celsius,TemperatureUnit.C);
                }
                else {
                    val = SensorTrimmedVar.Value > InnerRange.UrvLimit ? double.PositiveInfinity : double.NegativeInfinity;
                }

                // IsOverRangeAlarm and IsOverRange are set here, so the events fire only on the
                // first out-of-range sample after an in-range one that cleared them.
                if(!IsOverRangeAlarm) {
                    IsOverRangeAlarm = true;
                    IsOverRange = true;
                }

                // Records the over-range side for SVText: 2 means above UrvLimit and 1 means below
                // LrvLimit.
                _mVOverRange = (byte)(SensorTrimmedVar.Value > InnerRange.UrvLimit ? 2 : 1);

                TVar.SetValue(TaredVar,val,TaredVar.Unit);
                TXferFunction xferFunc = TxferFunc;
                if(xferFunc != null)
                    val = xferFunc.GetNominalOutput(val);
                TVar.SetValue(ScaledVar,val,ScaledVar.Unit);
            }
            else {
                // The filter works on the electrical value before CJC conversion, scaled by the
                // inner range span.
                if(Filter.IsRunning)
                    val = Filter.GetFilterResult(val,InnerRange.Span);

                _mVOverRange = 0;

                bool isOverRange = false;

                if(Sensor.IsTemperatureConvertible) {
                    TVar.SetValue(cjcChannel.InnerCJC,Temperature.Entity.AutoCJC_Celsius,TemperatureUnit.C);
                    // Converts the electrical value to Celsius using whichever CJC value
                    // CurrentCjc_Celsius gives for the active mode. The result is then converted
                    // from Celsius into the display range unit.
                    val = Sensor.ConvertToTemperature(new double[] {
                        val,cjcChannel.CurrentCjc_Celsius
                    });

                    val = SelreFen.Application.Core.Unit.Convert(val,TemperatureUnit.C,Range.Unit);

                    // Only the upper side is checked, with 5 display units of headroom. For
                    // example, with UrvLimit 1372 a value of 1378 sets the flag and 1376 does not.
                    isOverRange = val > Range.UrvLimit + 5;
                }

                // Every in-range sample clears both flags, which lets the next out-of-range sample
                // raise the alarm again.
                this.IsOverRange = isOverRange;
                this.IsOverRangeAlarm = isOverRange;

                TVar.SetValue(FilterVar,val,Range.Unit);
                if(TareFunc.IsRunning)
                    val = TareFunc.GetTaredValue(val,Unit);

                TVar.SetValue(TaredVar,val,TaredVar.Unit);
                TXferFunction xferFunc = TxferFunc;
                if(xferFunc != null)
                    val = xferFunc.GetNominalOutput(val);
                TVar.SetValue(ScaledVar,val,ScaledVar.Unit);

                // Only in-range samples feed statistics, so NaN and infinity never reach the max,
                // min or average.
                if(DataStatisticFunc.IsRunning)
                    DataStatisticFunc.AddNewValue(ScaledVar.Value);
            }

            // Both events fire for every sample, in range or not, and the method returns true in
            // every case.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }
        #endregion

        #region public interface
        /// <summary>
        /// Set config
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override bool SetConfig(ChannelConfig config) {
            bool ret = false;
            TCConfig tcconfig = config as TCConfig;
            if(tcconfig != null) {
                // A config equal to the current snapshot returns true without sending commands.
                // Anything else goes through Load with saving enabled. A non-TC config returns
                // false.
                if(tcconfig != (TCConfig)CurrentConfig) {
                    ret = Load(false,tcconfig);
                }
                else
                    ret = true;
            }
            return ret;
        }

        #region cjctype
        /// <summary>
        /// by setchannelconfig call
        /// </summary>
        /// <param name="newConfig"></param>
        /// <param name="noSave"></param>
        protected override void OnConfigChanged(ChannelConfig newConfig,bool noSave) {
            TCConfig tcConfig = newConfig as TCConfig;
            if(tcConfig != null) {
                // Adapter mode forces a Pt100_385 2-wire CJC sensor into the passed config object
                // itself. That object is what gets saved to the profile below.
                if(tcConfig.CjcType == CJCType.ADAPTER) {
                    tcConfig.ExtCJCSensor = RTD.Pt100_385;
                    tcConfig.CjcWire = Wires.W2;
                }
                Sensor = tcConfig.Sensor;
                cjcChannel.SetCjcType(tcConfig.CjcType);
                // TV must be reassigned after SetCjcType because CurrentCjc can point to a
                // different TVar for the new mode.
                TV = cjcChannel.CurrentCjc;
                cjcChannel.FixedCJC_Celsius = tcConfig.FixedCJCValue_Celsius;
                Unit eUnit = Units.GetUnitById(Sensor.ElectricalUnitId);

                InnerRange = new TRange("",ItemCode,Sensor.EMin,Sensor.EMax,eUnit
                    ,"",ChannelOverRangeLimitConfig.TM_TC_LRV,ChannelOverRangeLimitConfig.TM_TC_URV);

                // The raw and trimmed TVars keep their identity, since SV still points at the
                // trimmed one. Only their digits and decimals follow the rebuilt inner range.
                TVar.SetDigits(SensorRawVar,InnerRange.Digits,InnerRange.Decimals);
                TVar.SetDigits(SensorTrimmedVar,InnerRange.Digits,InnerRange.Decimals);

                if(Sensor.IsTemperatureConvertible) {
                    TemperatureUnit tUnit =
                        (TemperatureUnit)Units.GetUnitById(Sensor.TemperatureUnitId);

                    // The range is built in the sensor's native unit, then moved to the configured
                    // unit. Its digits come from the larger absolute bound plus the configured
                    // sensor decimals.
                    Range = new TRange("",ItemCode,Sensor.TMin,Sensor.TMax,tUnit,""
                        ,Sensor.TMin,Sensor.TMax);

                    TRange.SetUnit(Range,tcConfig.TUnit);
                    TRange.SetDigits(Range,
                        TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV),Math.Abs(Range.URV)))
                        + tcConfig.DecimalsForSensor);

                    // The external CJC sensor is copied only for convertible sensors. The
                    // electrical-only branch leaves the previous one in place.
                    cjcChannel.ExtCJCSensor = tcConfig.ExtCJCSensor;

                    TVar.SetUnit(FilterVar,TUnit,Digits,Decimals);
                    TVar.SetUnit(TaredVar,TUnit,Digits,Decimals);
                    TVar.SetUnit(ScaledVar,TUnit,Digits,Decimals);

                    TVar.SetUnit(cjcChannel.InnerCJC,TUnit,Digits,Decimals);
                    TVar.SetUnit(cjcChannel.FixedCJC,TUnit,Digits,Decimals);
                }
                else {
                    Range = new TRange("",ItemCode,Sensor.EMin,Sensor.EMax,eUnit
                        ,"",Sensor.EMin,Sensor.EMax);

                    // Electrical-only sensors show the electrical value, so the display range
                    // matches EMin to EMax and the CJC TVars get only new digits, not a new unit.
                    TVar.SetUnit(FilterVar,Unit,Digits,Decimals);
                    TVar.SetUnit(TaredVar,Unit,Digits,Decimals);
                    TVar.SetUnit(ScaledVar,Unit,Digits,Decimals);

                    TVar.SetDigits(cjcChannel.InnerCJC,Digits,Decimals);
                    TVar.SetDigits(cjcChannel.FixedCJC,Digits,Decimals);
                }


                // Called after all ranges and units are rebuilt, so the channel functions start
                // again from the new configuration.
                ResetChannelFunctions(true,true);

                if(!noSave) {
                    TMChannelProfile.MTCConfig = tcConfig;
                    TMChannelProfile.MChannelType = FunctionType.TC;
                }
                base.OnConfigChanged(newConfig,noSave);
            }
        }

        protected override void OnTemperatureUnitChanged(TemperatureUnit unit) {
            // Keeps both CJC TVars in the new temperature unit while preserving their own digits
            // and decimals, before the base class handles the rest of the channel.
            TVar.SetUnit(cjcChannel.FixedCJC,unit,cjcChannel.FixedCJC.Digits,cjcChannel.FixedCJC.Decimals);
            TVar.SetUnit(cjcChannel.InnerCJC,unit,cjcChannel.InnerCJC.Digits,cjcChannel.InnerCJC.Decimals);
            base.OnTemperatureUnitChanged(unit);
        }
        #endregion cjctype

        /// <summary>
        /// zero channel
        /// </summary>
        /// <returns></returns>
        public override bool Zero() {
            // Zeroing is refused when the trimmed electrical reading is above 0.085 in magnitude.
            // For example, 0.1 returns false without sending a command and 0.05 proceeds.
            if(Math.Abs(this.SensorTrimmedVar.Value) > 0.085) {
                return false;
            }
            else {
                bool ret = Temperature.Commands.Zero(IsRTDChannel,false);
                if(ret) {
                    if(DataStatisticFunc.IsRunning)
                        DataStatisticFunc.Reset();
                }
                return ret;
            }

        }

        /// <summary>
        /// reset zero
        /// </summary>
        /// <returns></returns>
        public override bool CancelZero() {
            // Sends the same zero command with the second argument true. Statistics are not reset
            // here.
            return Temperature.Commands.Zero(IsRTDChannel,true);
        }
        #endregion public interface

    }
}

/*
 * Implements a frequency measurement channel: it tells the instrument to measure frequency, takes
 * raw, trimmed and optional duty-cycle readings through SetProcessValues, and passes the trimmed
 * value through an overload check, filter, tare and an optional transfer function into the
 * variables the display reads. Unit changes arrive through SetUnit or Load and end in SetConfig,
 * which moves the dependent variables to the new unit, resets running statistics and stores the
 * choice in EMChannelProfile so the constructor can restore it. The display text properties pick
 * which value goes in which slot from whether a transfer function and statistics are running, and
 * on EM2 instruments duty cycle takes the first extra slot. Shown decimals follow the size of the
 * value through per-unit band tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using VALBERA.Resources;
using VALBERA.Module.ChannelConfigs;

namespace VALBERA.Module.ElectricM.Channels
{
    public class EMFrequencyChannel : ElectricMChannel
    {
        #region Field

        /// <summary>
        /// Band tables keyed by display unit, shared by all instances and read only by
        /// GetDynamicDecimals, which compares a value against each entry's Urv and takes that
        /// entry's Digits and Decimals. Each unit has six entries. The order matters: for units
        /// whose Reference is Hz the scan takes the first band whose Urv is above the value, so
        /// those tables rise; for the other units it takes the first band whose Urv is below the
        /// value, so those tables fall.
        /// </summary>
        private static readonly Dictionary<Unit, RangeInfo[]> _InnerRangeDics = new Dictionary<Unit, RangeInfo[]>()
                        { 
                            {   ElectricUnit.Hz,
                                new RangeInfo[]
                                {
                                    new RangeInfo(0.01,   0.5,       7, 6),
                                    new RangeInfo(0.5,    5,         6, 5),
                                    new RangeInfo(5,      50,        6, 4),
                                    new RangeInfo(50,     500,       6, 3),
                                    new RangeInfo(500,    5000,      6, 2),
                                    new RangeInfo(5000,   50000,     6, 1)
                                }
                            },
                            {   ElectricUnit.KHz,
                                new RangeInfo[]
                                {
                                    new RangeInfo(0.00001,    0.0005,     7, 6),
                                    new RangeInfo(0.0005,     0.005,      7, 6),
                                    new RangeInfo(0.005,      0.05,       7, 6),
                                    new RangeInfo(0.05,       0.5,        7, 6),
                                    new RangeInfo(0.5,        5,          6, 5),
                                    new RangeInfo(5,          50,         6, 4)
                                }
                            },
                            {   ElectricUnit.MHz,
                                new RangeInfo[]
                                {
                                    new RangeInfo(0.00000001,   0.0000005,   7, 6),
                                    new RangeInfo(0.0000005,    0.000005,    7, 6),
                                    new RangeInfo(0.000005,     0.00005,     7, 6),
                                    new RangeInfo(0.00005,      0.0005,      7, 6),
                                    new RangeInfo(0.0005,       0.005,       7, 6),
                                    new RangeInfo(0.005,        0.05,        7, 6)
                                }
                            },
                            {   ElectricUnit.cpm,
                                new RangeInfo[]
                                {
                                    new RangeInfo(0.6,            30,          7, 5),
                                    new RangeInfo(30,             300,         7, 4),
                                    new RangeInfo(300,            3000,        7, 3),
                                    new RangeInfo(3000,           30000,       7, 2),
                                    new RangeInfo(30000,          300000,      7, 1),
                                    new RangeInfo(300000,         3000000,     7, 0)
                                }
                            },
                            {   ElectricUnit.cph,
                                new RangeInfo[]
                                {
                                    new RangeInfo(36,              1800,         7, 3),
                                    new RangeInfo(1800,            18000,        7, 2),
                                    new RangeInfo(18000,           180000,       7, 1),
                                    new RangeInfo(180000,          1800000,      7, 0),
                                    new RangeInfo(1800000,         18000000,     7, 0),
                                    new RangeInfo(18000000,        180000000,    7, 0)
                                }
                            },
                            {   ElectricUnit._1_Hz,
                                new RangeInfo[]
                                {
                                    new RangeInfo(100,         2,         7, 4),
                                    new RangeInfo(2,           0.2,        7, 6),
                                    new RangeInfo(0.2,         0.02,      7, 6),
                                    new RangeInfo(0.02,        0.002,     7, 6),
                                    new RangeInfo(0.002,       0.0002,     7, 6),
                                    new RangeInfo(0.0002,      0.00002,     7, 6)
                                }
                            },
                            {   ElectricUnit._1_KHz,
                                new RangeInfo[]
                                {
                                    new RangeInfo(100000,      2000,    7, 1),
                                    new RangeInfo(2000,        200,     7, 3),
                                    new RangeInfo(200,         20,      7, 4),
                                    new RangeInfo(20,          2,       7, 5),
                                    new RangeInfo(2,           0.2,       7, 6),
                                    new RangeInfo(0.2,         0.02,      7, 6)
                                }
                            },
                            {   ElectricUnit._1_MHz,
                                new RangeInfo[]
                                {
                                    new RangeInfo(100000000,     2000000,     7, 0),
                                    new RangeInfo(2000000,       200000,      7, 0),
                                    new RangeInfo(200000,        20000,       7, 1),
                                    new RangeInfo(20000,         2000,        7, 2),
                                    new RangeInfo(2000,          200,         7, 3),
                                    new RangeInfo(200,           20,          7, 4)
                                }
                            }
                        };

        /// <summary>
        /// The keys are the only units SetUnit accepts; the bool values are not read here.
        /// UnitOptions hands this dictionary out only while scaling is off.
        /// </summary>
        private readonly Dictionary<Unit, bool> _UnitOptions = new Dictionary<Unit, bool>()
                        {
                            { ElectricUnit.KHz, false },
                            { ElectricUnit.cpm, false },
                            { ElectricUnit.cph, false },
                            { ElectricUnit.Hz, false },
                            { ElectricUnit._1_MHz, false },
                            { ElectricUnit._1_KHz, false },
                            { ElectricUnit._1_Hz, false },
                        };

        /// <summary>
        /// Latest duty cycle in percent, written only by SetProcessValues after clamping and
        /// rounding, and shown in the SV slot on EM2 instruments.
        /// </summary>
        private double dutyCycle;
        /// <summary>
        /// Static, so every frequency channel writes the same field; SetProcessValues refreshes it
        /// from PV on each in-range sample.
        /// </summary>
        private static volatile float hzValue;

        #endregion

        #region Construct

        /// <summary>
        /// Range and the second TRange both span 0 to 50000 in Hz with 6 decimals, while InnerRange
        /// keeps the same span but takes its limits from the over-range settings, so readings can
        /// go past the nominal span before SetProcessValues reports them as overload.
        /// </summary>
        public EMFrequencyChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 3), "(0.01~50K)Hz", FunctionType.Frequency, (int)ElectricityM.ItemCodes.Frequency,
            new TRange("Hz", 6, 0d, 50000d, ElectricUnit.Hz, "", 0d, 50000d, 6),
            new TRange("Hz", 6, 0d, 50000d, ElectricUnit.Hz, "", 0d, 50000d, 6),
            ImagesManager.Channel.Ch_HzIn, ImagesManager.Channel.Ch_HzIn_Active)
        {
            // InnerRange stays in Hz, so every raw value is stored in Hz whatever the display
            // unit; only Range changes when the user picks another unit.
            InnerRange = new TRange("Hz", 6, 0d, 50000d, ElectricUnit.Hz, "", VALBERA.Core.Settings.ChannelOverRangeLimitConfig.EM_Hz_LRV, VALBERA.Core.Settings.ChannelOverRangeLimitConfig.EM_Hz_URV, 6);
            TaskName = StringsManager.GetString("Measure_Frequency");
            // The unit last chosen is shown again.
            ElectricUnit unit = Units.GetUnitById(EMChannelProfile.FrequencyUnitID) as ElectricUnit;
            // Hz is skipped because Range already starts in Hz. A null result, from an unknown
            // stored ID, also leaves Range as it is.
            if (unit != null && unit != ElectricUnit.Hz)
                TRange.SetUnit(Range, unit);
        }

        #endregion

        #region Property

        /// <summary>
        /// With a transfer function the label shows the scaled output range with its decimals and
        /// unit name, taken from the scale settings; without one it shows the fixed input span.
        /// </summary>
        public override string ItemText
        {
            get
            {
                if (_tXferFunction != null)
                {
                    return TextConverter.FormatRange((float)ChannelSettings.ScaleConfig.OutputLrv, (float)ChannelSettings.ScaleConfig.OutputUrv, ChannelSettings.ScaleConfig.OutputDecimals) + ChannelSettings.ScaleConfig.OutputUnitName;
                }
                else
                {
                    return "(0.01 ~ 50K)Hz";
                }
            }
        }

        /// <summary>
        /// Returning null while scaling is on gives callers no unit list, because the output unit
        /// then comes from the scale settings and not from Range.
        /// </summary>
        public override Dictionary<Unit, bool> UnitOptions
        {
            get
            {
                if (ChannelSettings.ScaleConfig != null && ChannelSettings.ScaleConfig.ScaleEnable)
                    return null;
                else
                    return _UnitOptions;
            }
        }

        /// <summary>
        /// Reads the unit straight from Range, so it changes as soon as SetConfig has switched
        /// Range.
        /// </summary>
        public ElectricUnit FrequencyUnit
        {
            get { return Range.Unit as ElectricUnit; }
        }

        /// <summary>
        /// Builds a new config object on each read, so a caller such as SetUnit can change its unit
        /// without touching the channel until the config is passed to SetConfig.
        /// </summary>
        public override ChannelConfig CurrentConfig
        {
            get
            {
                var config = new EMFrequencyConfig(FrequencyUnit);

                return config;
            }
        }

        /// <summary>
        /// Rebuilt from the stored unit ID; if that ID names no ElectricUnit the config carries a
        /// null unit, and SetConfig then returns false.
        /// </summary>
        public override ChannelConfig ProfileConfig
        {
            get
            {
                var config = new EMFrequencyConfig(Units.GetUnitById(EMChannelProfile.FrequencyUnitID) as ElectricUnit);

                return config;
            }
        }

        public double DutyCycle
        {
            get { return dutyCycle; }
            private set { dutyCycle = value; }
        }
         
        /// <summary>
        /// The percent range and precision that SetProcessValues clamps and rounds duty cycle to;
        /// static so other code can get the same limits without an instance.
        /// </summary>
        public static void GetDutyCycleInfo(out int decimals, out double lowLimit, out double highLimit)
        {
            decimals = 2;
            lowLimit = 0.01;
            highLimit = 99.99;
        }

        #region PVVar

        /// <summary>
        /// With a transfer function PV formats itself; without one GetValueText adds the overload
        /// markers and the over-width check. Empty text when there is no PV.
        /// </summary>
        public override string PVText
        {
            get
            {
                if (PV != null)
                {
                    if (_tXferFunction != null)
                    {
                        return PV.ValueText;
                    }
                    else
                    {
                        return GetValueText(PV);
                    }
                }
                else
                    return string.Empty;
            }
        }

        #endregion

        #region SVVar

        public override bool SVVisible
        {
            get { return true; }
        }

        /// <summary>
        /// The extra slots shift by one on EM2: SV shows duty cycle there, and the tared value and
        /// statistics move down to TV and below. On other instruments SV shows the tared value when
        /// a transfer function is set, else the maximum while statistics run.
        /// </summary>
        public override string SVItemText
        {
            get
            {
                if (isEM2)
                {
                    return StringsManager.GetString("DutyCycle");
                }
                else
                {
                    if (_tXferFunction != null)
                    {
                        return TaredVar.UnitName;
                    }
                    else if (DataStatisticFunc.IsRunning)
                    {
                        return DataStatistics.MAX_ITEMTEXT;
                    }
                    else return string.Empty;
                }
            }
        }

        /// <summary>
        /// Duty cycle is shown with the default ToString format; its two-decimal rounding comes
        /// from SetProcessValues.
        /// </summary>
        public override string SVText
        {
            get
            {
                if (isEM2)
                {
                    return dutyCycle.ToString() + "%";
                }
                else
                {
                    if (_tXferFunction != null)
                    {
                        return GetValueText(TaredVar);
                    }
                    else if (DataStatisticFunc.IsRunning)
                    {
                        // Without a transfer function the statistics hold values in the display
                        // unit, so they go through GetValueText with ScaledVar's unit and decimals
                        // to get overload text.
                        return GetValueText(DataStatisticFunc.Max, ScaledVar.Unit as ElectricUnit, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
            }
        }

        #endregion

        #region TVVar

        /// <summary>
        /// TV is visible once a transfer function is set or statistics run, on both instrument
        /// kinds.
        /// </summary>
        public override bool TVVisible
        {
            get { return _tXferFunction != null || DataStatisticFunc.IsRunning; }
        }

        /// <summary>
        /// Labels must match TVText branch for branch: EM2 shows the tared unit name or the
        /// maximum; other instruments show the maximum when a transfer function has pushed the
        /// tared value into SV, else the minimum.
        /// </summary>
        public override string TVItemText
        {
            get
            {
                if (isEM2)
                {
                    if (_tXferFunction != null)
                    {
                        return TaredVar.UnitName;
                    }
                    else if (DataStatisticFunc.IsRunning)
                    {
                        return DataStatistics.MAX_ITEMTEXT;
                    }
                    else return string.Empty;
                }
                else
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return DataStatistics.MAX_ITEMTEXT;
                        }
                        else return DataStatistics.MIN_ITEMTEXT;
                    }
                    else return string.Empty;
                }
            }
        }

        /// <summary>
        /// Scaled statistics, with a transfer function, use plain TextFormat with ScaledVar's
        /// digits; unscaled ones go through GetValueText to keep the overload markers.
        /// </summary>
        public override string TVText
        {
            get
            {
                if (isEM2)
                {
                    if (_tXferFunction != null)
                    {
                        return GetValueText(TaredVar);
                    }
                    else if (DataStatisticFunc.IsRunning)
                    {
                        return GetValueText(DataStatisticFunc.Max, ScaledVar.Unit as ElectricUnit, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
                else
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return TextFormat.Format(DataStatisticFunc.Max, ScaledVar.Digits, ScaledVar.Decimals);
                        }
                        else return GetValueText(DataStatisticFunc.Min, ScaledVar.Unit as ElectricUnit, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
            }
        }

        #endregion

        #region FVVar

        /// <summary>
        /// FV is only visible while statistics run, since every value it can show comes from the
        /// statistics.
        /// </summary>
        public override bool FVVisible
        {
            get { return DataStatisticFunc.IsRunning; }
        }

        /// <summary>
        /// Each branch names the statistic the matching FVText branch prints, one step further down
        /// the same max, min, average order that SV and TV started.
        /// </summary>
        public override string FVItemText
        {
            get
            {
                if (isEM2)
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return DataStatistics.MAX_ITEMTEXT;
                        }
                        else return DataStatistics.MIN_ITEMTEXT;
                    }
                    else return string.Empty;
                }
                else
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return DataStatistics.MIN_ITEMTEXT;
                        }
                        else return DataStatistics.AVG_ITEMTEXT;
                    }
                    else return string.Empty;
                }
            }
        }

        /// <summary>
        /// Keep these branches in step with FVItemText, or a label will sit beside a different
        /// statistic.
        /// </summary>
        public override string FVText
        {
            get
            {
                if (isEM2)
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return TextFormat.Format(DataStatisticFunc.Max, ScaledVar.Digits, ScaledVar.Decimals);
                        }
                        else return GetValueText(DataStatisticFunc.Min, ScaledVar.Unit as ElectricUnit, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
                else
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return TextFormat.Format(DataStatisticFunc.Min, ScaledVar.Digits, ScaledVar.Decimals);
                        }
                        else return GetValueText(DataStatisticFunc.Average, ScaledVar.Unit as ElectricUnit, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
            }
        }

        #endregion

        #region FifthVVar

        /// <summary>
        /// Fifth slot is only visible while statistics run; on non-EM2 instruments its text is
        /// still empty unless a transfer function is also set.
        /// </summary>
        public override bool FifthVVisible
        {
            get { return DataStatisticFunc.IsRunning; }
        }

        /// <summary>
        /// EM2 shows min or average here, depending on whether the transfer function took a slot;
        /// other instruments only need this slot for the average once the tared value has taken SV.
        /// </summary>
        public override string FifthVItemText
        {
            get
            {
                if (isEM2)
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return DataStatistics.MIN_ITEMTEXT;
                        }
                        else return DataStatistics.AVG_ITEMTEXT;
                    }
                    else return string.Empty;
                }
                else
                {
                    if (_tXferFunction != null && DataStatisticFunc.IsRunning)
                    {
                        return DataStatistics.AVG_ITEMTEXT;
                    }
                    else return string.Empty;
                }
            }
        }

        /// <summary>
        /// Follows FifthVItemText case by case; the scaled average or minimum is formatted plainly,
        /// and the unscaled average goes through GetValueText.
        /// </summary>
        public override string FifthVText
        {
            get
            {
                if (isEM2)
                {
                    if (DataStatisticFunc.IsRunning)
                    {
                        if (_tXferFunction != null)
                        {
                            return TextFormat.Format(DataStatisticFunc.Min, ScaledVar.Digits, ScaledVar.Decimals);
                        }
                        else return GetValueText(DataStatisticFunc.Average, ScaledVar.Unit as ElectricUnit, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
                else
                {
                    if (_tXferFunction != null && DataStatisticFunc.IsRunning)
                    {
                        return TextFormat.Format(DataStatisticFunc.Average, ScaledVar.Digits, ScaledVar.Decimals);
                    }
                    else return string.Empty;
                }
            }
        }

        #endregion

        #region SixthVVar

        /// <summary>
        /// The sixth slot is needed only on EM2 with both a transfer function and statistics, where
        /// duty cycle, tared value, max and min fill SV to the fifth slot and the average is left
        /// over.
        /// </summary>
        public override bool SixthVVisible
        {
            get { return isEM2 && _tXferFunction != null && DataStatisticFunc.IsRunning; }
        }

        /// <summary>
        /// The isEM2 test sits in SixthVVisible, so this label can be non-empty on other
        /// instruments even while the slot stays hidden.
        /// </summary>
        public override string SixthVItemText
        {
            get
            {
                if (_tXferFunction != null && DataStatisticFunc.IsRunning)
                {
                    return DataStatistics.AVG_ITEMTEXT;
                }
                else return string.Empty;
            }
        }

        public override string SixthVText
        {
            get
            {
                if (_tXferFunction != null && DataStatisticFunc.IsRunning)
                {
                    return TextFormat.Format(DataStatisticFunc.Average, ScaledVar.Digits, ScaledVar.Decimals);
                }
                else return string.Empty;
            }
        }

        #endregion

        #endregion

        #region Method
      
        /// <summary>
        /// Only a unit listed in _UnitOptions is accepted. The check does not look at UnitOptions,
        /// so it passes even while scaling hides the list. The change is saved to the profile
        /// because SetConfig(config) passes noSave as false.
        /// </summary>
        public override bool SetUnit(Unit targetUnit)
        {
            var eu = targetUnit as ElectricUnit;

            if (eu != null && _UnitOptions.ContainsKey(eu))
            {
                var config = CurrentConfig as EMFrequencyConfig;
                config.FrequencyUnit = eu;
                return SetConfig(config);
            }
            else
                return false;
        }

        public override bool SetConfig(ChannelConfig config)
        {
            return SetConfig(false, config);
        }

        /// <summary>
        /// noSave lets Load and other callers apply a config without writing EMChannelProfile. The
        /// result is false for a missing or null unit and when TRange.SetUnit refuses the new unit;
        /// in those cases no variable or event is touched.
        /// </summary>
        public bool SetConfig(bool noSave, ChannelConfig config)
        {
            bool result = false;
            var cfg = config as EMFrequencyConfig;

            if (cfg != null && cfg.FrequencyUnit != (Unit)null)
            {
                // 如果单位不一样，则需要设置，并更新其它值的单位
                if (Range.Unit != cfg.FrequencyUnit)
                {
                    // Filter and tared variables follow Range so their values and decimals read in
                    // the new unit. ScaledVar follows only while scaling is off, because with
                    // scaling on its unit comes from the scale settings.
                    if (TRange.SetUnit(Range, cfg.FrequencyUnit))
                    {
                        TVar.SetUnit(FilterVar, Range.Unit, Range.Digits, Range.Decimals);
                        TVar.SetUnit(TaredVar, Range.Unit, Range.Digits, Range.Decimals);
                        if ((ChannelSettings.ScaleConfig == null || !ChannelSettings.ScaleConfig.ScaleEnable))
                            TVar.SetUnit(ScaledVar, Range.Unit, Range.Digits, Range.Decimals);

                        // Running statistics are reset because their stored samples are in the old
                        // unit and would mix with new ones.
                        if (DataStatisticFunc.IsRunning)
                            DataStatisticFunc.Reset();

                        // The unit event fires before the profile save and the config event, so
                        // listeners see the new unit before they are told the config changed.
                        TriggerOnChannelUnitChanged(Range.Unit);

                        if (!noSave)
                            EMChannelProfile.FrequencyUnitID = cfg.FrequencyUnit.Id;

                        TriggerOnChannelConfigChanged(config);

                        return true;
                    }
                }
                else // 即使单位一样，也需要保存
                {
                    // An unchanged unit is still saved, so choosing the current unit again keeps
                    // the profile in step; no events fire in this branch.
                    if (!noSave)
                        EMChannelProfile.FrequencyUnitID = cfg.FrequencyUnit.Id;

                    return true;
                }
            }

            return result;
        }

        /// <summary>
        /// Switches the instrument to this channel's item code first, with loop power taken from
        /// the callback if one is set and otherwise off. Only if that command succeeds is the
        /// channel type saved and the config applied. The result is true once the command succeeds,
        /// even if SetConfig rejects the config.
        /// </summary>
        public override bool Load(bool noSave, ChannelConfig config)
        {
            var freCfg = config as EMFrequencyConfig;
            bool loopPower = false;

            if (ElectricMChannel.OnGetLoopPowerEnabled != null)
                loopPower = ElectricMChannel.OnGetLoopPowerEnabled();

            if (ElectricityM.Commands.SetMeasureItem(ItemCode, false, loopPower))// 不考虑其它初始化因素
            {
                if (!noSave)
                    EMChannelProfile.ChannelType = FunctionType.Frequency;

                if (freCfg != null)
                    SetConfig(noSave, config);

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Expects processValues[0] as the raw reading and processValues[1] as the trimmed reading,
        /// both in InnerRange's unit; an optional processValues[2] is the duty cycle in percent.
        /// Fewer than two values make the index fail.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            if (SensorRawVar != null)
                TVar.SetValue(SensorRawVar, processValues[0], InnerRange.Unit);

            if (SensorTrimmedVar != null)
                TVar.SetValue(SensorTrimmedVar, processValues[1], InnerRange.Unit);

            // Digits and decimals come from the raw value and are put on both raw and trimmed
            // variables, so the two always show the same precision.
            int digits;
            int decimals = GetDynamicDecimals(SensorRawVar, out digits);

            TVar.SetDigits(SensorRawVar, digits, decimals);
            TVar.SetDigits(SensorTrimmedVar, digits, decimals);

            double val = processValues[1];
            // The overload test uses InnerRange's limits, not its LRV/URV. A trimmed value above
            // UrvLimit becomes +Infinity, one below LrvLimit becomes -Infinity, and GetValueText
            // later shows these as +OL and -OL.
            bool outsideRange = SensorTrimmedVar.Value < InnerRange.LrvLimit || SensorTrimmedVar.Value > InnerRange.UrvLimit;

            if (outsideRange)
            {
                // On overload the filter, tare, statistics, PV copy and duty cycle are all
                // skipped, so the filter state and statistics receive no out-of-range samples.
                val = SensorTrimmedVar.Value > InnerRange.UrvLimit ? double.PositiveInfinity : double.NegativeInfinity;

                TVar.SetValue(TaredVar, val, InnerRange.Unit);
                TVar.SetValue(ScaledVar, val, InnerRange.Unit);
            }
            else
            {
                // Order is filter, then tare, then transfer: FilterVar keeps the filtered value
                // before tare, and TaredVar holds the value after tare.
                if (Filter.IsRunning)
                    val = Filter.GetFilterResult(val, InnerRange.Span);

                TVar.SetValue(FilterVar, val, InnerRange.Unit);

                if (TareFunc.IsRunning)
                    val = TareFunc.GetTaredValue(val, InnerRange.Unit);

                TVar.SetValue(TaredVar, val, InnerRange.Unit);

                int tem;
                // Precision is worked out once from the filtered value and shared by the filtered
                // and tared variables, and by ScaledVar when there is no transfer function.
                int tea = GetDynamicDecimals(FilterVar, out tem);

                TVar.SetDigits(FilterVar, tem, tea);
                TVar.SetDigits(TaredVar, tem, tea);

                // TxferFunc is read into a local once, so the null check and the call use the same
                // object. Its output is stored in ScaledVar's own unit with ScaledVar's own
                // digits.
                var xferFunc = TxferFunc;
                if (xferFunc != null)
                {
                    val = xferFunc.GetNominalOutput(val);
                    TVar.SetValue(ScaledVar, val, ScaledVar.Unit);
                }
                else
                {
                    TVar.SetValue(ScaledVar, val, InnerRange.Unit);
                    TVar.SetDigits(ScaledVar, tem, tea);
                }

                // Statistics receive ScaledVar, so max, min and average are in the output unit
                // when a transfer function is set and in the display unit otherwise; the display
                // properties format them to match.
                if (DataStatisticFunc.IsRunning)
                    DataStatisticFunc.AddNewValue(ScaledVar.Value);

                hzValue = NumericConverter.ConvertToFloat(PV.Value);

                int dutyCycleDecimals;
                double lowLimit, highLimit;

                GetDutyCycleInfo(out dutyCycleDecimals, out lowLimit, out highLimit);
                // Duty cycle updates only when a third value is present; otherwise the previous
                // value stays. It is clamped to 0.01 to 99.99 and rounded to 2 decimals, so 100.5
                // gives 99.99, 0 gives 0.01 and 45.678 gives 45.68.
                if (processValues.Count() > 2)
                {
                    var freqVal = processValues[2];

                    if (freqVal < lowLimit)
                    {
                        freqVal = lowLimit;
                    }
                    else if (freqVal > highLimit)
                    {
                        freqVal = highLimit;
                    }

                    dutyCycle = Math.Round(freqVal, dutyCycleDecimals);    
                }                
            }

            // Both events fire on both branches, so listeners also hear about overload samples.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();

            return true;
        }

        #endregion

        #region Helper

        protected int GetDynamicDecimals(TVar var, out int digits)
        {
            return GetDynamicDecimals(var.Value, var.Unit, out digits);
        }

        /// <summary>
        /// Returns decimals and sets digits from the band tables. NaN, infinity, a non-electric
        /// unit or a unit without a table gives 0 decimals with the default 7 digits. A value that
        /// matches no band takes the last band's digits and decimals, so values past either end of
        /// the table reuse the last entry.
        /// </summary>
        public static int GetDynamicDecimals(double valueInDisplayUnit, Unit displayUnit, out int digits)
        {
            var displayElectricUnit = displayUnit as ElectricUnit;

            digits = 7;// 默认使用最大的位数
            if (double.IsNaN(valueInDisplayUnit) || double.IsInfinity(valueInDisplayUnit) || displayElectricUnit == null || !_InnerRangeDics.ContainsKey(displayElectricUnit))
                return 0;

            int indice = 0;
            var rangeInfos = _InnerRangeDics[displayUnit as ElectricUnit];

            // Units whose Reference is Hz take the first band whose Urv is above the value, so
            // bigger values get fewer decimals. The other units scan their falling tables for the
            // first Urv below the value, so on the _1_KHz table a value of 150 passes 2000 and 200
            // and stops at 20.
            if (displayElectricUnit.Reference == ElectricUnit.Hz)
            {
                for (indice = 0; indice < rangeInfos.Length; indice++)
                {
                    if (valueInDisplayUnit < rangeInfos[indice].Urv)
                    {
                        digits = rangeInfos[indice].Digits;
                        return rangeInfos[indice].Decimals;
                    }
                }
            }
            else
            {
                for (indice = 0; indice < rangeInfos.Length; indice++)
                {
                    if (valueInDisplayUnit > rangeInfos[indice].Urv)
                    {
                        digits = rangeInfos[indice].Digits;
                        return rangeInfos[indice].Decimals;
                    }
                }
            }

            digits = rangeInfos[rangeInfos.Length - 1].Digits;
            return rangeInfos[rangeInfos.Length - 1].Decimals;
        }

        /// <summary>
        /// Overload markers come first: null gives "---" and the infinities set by SetProcessValues
        /// give -OL or +OL. A value whose Integerbits exceeds DigitsLimit is also shown as
        /// overload, with a space in place of the sign for positive values. A nonzero value between
        /// -1 and 1 that rounds to zero at the variable's decimals is shown as "-OL"; anything else
        /// is formatted to DigitsLimit and Decimals.
        /// </summary>
        protected string GetValueText(TVar var)
        {
            if (var == null)
                return "---";
            else if (double.IsNegativeInfinity(var.Value))
                return "-OL";
            else if (double.IsPositiveInfinity(var.Value))
                return "+OL";

            if (var.Integerbits > var.DigitsLimit)
                return string.Format("{0}{1}", var.Value > 0 ? " " : "-", "OL");
            else
            {
                if (var.Value > -1 && var.Value < 1 && !TextConverter.IsEqual(var.Value,0))
                {
                    double tmp = Math.Round(var.Value, var.Decimals);
                    if (TextConverter.IsEqual(tmp, 0))
                        return "-OL";
                    else
                        return TextFormat.Format(var.Value, var.DigitsLimit, var.Decimals);
                }

                return TextFormat.Format(var.Value, var.DigitsLimit, var.Decimals);
            }
        }

        /// <summary>
        /// Same rules as the TVar version for bare statistic values, but with a fixed limit of 7
        /// digits and the caller's decimals. The unit is only checked for null, and a null unit
        /// gives "---".
        /// </summary>
        protected string GetValueText(double value, ElectricUnit unit, int valueDecimals)
        {
            if (unit == null)
                return "---";
            else if (double.IsNegativeInfinity(value))
                return "-OL";
            else if (double.IsPositiveInfinity(value))
                return "+OL";

            if (TextConverter.Integerbits(value) > 7)
                return string.Format("{0}{1}", value > 0 ? " " : "-", "OL");
            else
            {
                if (value > -1 && value < 1 && !TextConverter.IsEqual(value,0))
                {
                    double tmp = Math.Round(value, valueDecimals);
                    if (TextConverter.IsEqual(tmp, 0))
                        return "-OL";
                    else
                        return TextFormat.Format(value, 7, valueDecimals);
                }

                return TextFormat.Format(value, 7, valueDecimals);
            }
        }

        #endregion
    }
}

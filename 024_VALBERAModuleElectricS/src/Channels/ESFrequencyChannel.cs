/*
 * Drives a frequency source output. It keeps the output unit, amplitude, wave shape, amplitude
 * type and duty cycle, restarts the output with a new configuration, and formats readings for
 * display. Load and SetUnit both lead into SetConfig, which converts the current target into the
 * new unit, picks an item code per wave shape on ES2 hardware, clamps the amplitude and calls
 * ReLoad; ReLoad calls StartOutput and records the source mode only if that succeeds. Settings are
 * read from ESChannelProfile in the constructor and written back only when a caller does not pass
 * noSave. Readings arrive through SetProcessValues, which sizes each displayed variable with
 * GetDynamicDecimals; that static method looks up the live frequency channel to choose between two
 * decimal tables.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using SelreFen.Conversion;

using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;

using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Functions;
using VALBERA.Resources;

namespace VALBERA.Module.ElectricS.Channels
{
    public class ESFrequencyChannel : ElectricSChannel
    {
        /// <summary>
        /// Output range per unit. SetFrequencyUnit assigns an entry to Range when the unit changes,
        /// and IsOverNewUnitRange reads its LRV and URV to reject a converted target. Any unit
        /// handed to IsOverNewUnitRange must be a key here, or the dictionary indexer throws.
        /// </summary>
        static readonly Dictionary<Unit, TRange> _RangeDics = new Dictionary<Unit, TRange>() {
            {ElectricUnit.Hz,   new TRange("Hz", 6, 5, 0.010, 50000, ElectricUnit.Hz, "", 0,50050, 7)},
            {ElectricUnit.KHz,  new TRange("KHz", 6, 5, 0.00001, 50, ElectricUnit.KHz, "", 0, 50.05, 7)},
            {ElectricUnit.cpm,  new TRange("cpm", 7, 1, 0.6, 3000000, ElectricUnit.cpm, "", 0,834.166, 7)},
            {ElectricUnit.cph,  new TRange("cph", 7, 36.0, 9999999, ElectricUnit.cph, "", 0,13.9028, 7)},

            {ElectricUnit._1_Hz,  new TRange("1/Hz", 6, 5, 0.00002, 100, ElectricUnit._1_Hz, "", 0,100.1, 7)},
            {ElectricUnit._1_KHz,  new TRange("1/KHz", 6, 2, 0.02, 100000, ElectricUnit._1_KHz, "", 0,100100, 7)},
        };

        /// <summary>
        /// Units that SetUnit accepts, exposed through UnitOptions. The two reciprocal units in the
        /// range tables are absent, so SetUnit returns false for them. This class hands the bool
        /// values out as they stand and never reads them itself.
        /// </summary>
        private readonly Dictionary<Unit, bool> _UnitOptions = new Dictionary<Unit, bool> {
            { ElectricUnit.KHz, true },
            { ElectricUnit.Hz, false },
            { ElectricUnit.cpm, true },
            { ElectricUnit.cph, false },
        };

        /// <summary>
        /// Rows that GetDynamicDecimals uses instead of _InnerRangeDics when the frequency channel
        /// is online, on ES2 and not set to a square wave. For the reciprocal units the bounds fall
        /// from row to row, which is why their lookup compares with greater-than.
        /// </summary>
        static readonly Dictionary<Unit, RangeInfo[]> _InnerRangeDicsForNoSquare = new Dictionary<Unit, RangeInfo[]> {            
            { ElectricUnit.Hz,  new RangeInfo[]{
                    new RangeInfo(0.010,    50,     5,  3),
                    new RangeInfo(50,       500,    5,  2),
                    new RangeInfo(500,      5000,   5,  1),
                    new RangeInfo(5000,     50000,  5,  0),
                }
            },
            { ElectricUnit.KHz,  new RangeInfo[]{
                    new RangeInfo(0.0001,   0.05,   5,  4),
                    new RangeInfo(0.05,     0.5,    5,  4),
                    new RangeInfo(0.5,      5,      5,  4),
                    new RangeInfo(5,        50,     5,  3),
                }
            },
            { ElectricUnit.cpm,  new RangeInfo[]{
                    new RangeInfo(0.6,  3000,       7,  2),
                    new RangeInfo(3000,     30000,  7,  1),
                    new RangeInfo(30000,    300000, 7,  0),
                    new RangeInfo(300000,   3000000,7,  0),
                }
            },
            {ElectricUnit.cph,  new RangeInfo[]{
                    new RangeInfo(36,           180000,     7,  0),
                    new RangeInfo(180000,       1800000,    7,  0),
                    new RangeInfo(1800000,      18000000,   7,  0),
                    new RangeInfo(18000000,     180000000,  7,  0),
                }
            },
            { ElectricUnit._1_Hz,  new RangeInfo[]{
                    new RangeInfo(100,  0.2,    5,  2),
                    new RangeInfo(0.2,    0.02,     5,  3),
                    new RangeInfo(0.02, 0.002,   5,  4),
                    new RangeInfo(0.002, 0.0002,  5,  4),
                    new RangeInfo(0.0002, 0.00002, 5, 4),
                }
            },

            { ElectricUnit._1_KHz,  new RangeInfo[]{
                    new RangeInfo(100000,     200,    5,  0),
                    new RangeInfo(200,      20,     5,  2),
                    new RangeInfo(20,       2,      5,  3),
                    new RangeInfo(2,        0.2,    5,  4),
                    new RangeInfo(0.2,    0.02,     5,  4),
                }
            },
        };

        /// <summary>
        /// Default rows for GetDynamicDecimals. Both tables are keyed by the same six units, so the
        /// cast lookup there finds a row set in either table for any unit that passes its
        /// ContainsKey check.
        /// </summary>
        static readonly Dictionary<Unit, RangeInfo[]> _InnerRangeDics = new Dictionary<Unit, RangeInfo[]> {            
            { ElectricUnit.Hz,  new RangeInfo[]{
                    new RangeInfo(0.010,    5,      7,  5),
                    new RangeInfo(5,        50,     6,  4),
                    new RangeInfo(50,       500,    6,  3),
                    new RangeInfo(500,      5000,   6,  2),
                    new RangeInfo(5000,     50000,  6,  1),
                }
            },
            { ElectricUnit.KHz,  new RangeInfo[]{
                    new RangeInfo(0.00001,  0.0005, 6,  5),
                    new RangeInfo(0.0005,     0.05,   6,  4),
                    new RangeInfo(0.5,      5,      6,  3),
                    new RangeInfo(5,        50,     6,  2),
                    new RangeInfo(50,       500,    6,  1),
                }
            },
            { ElectricUnit.cpm,  new RangeInfo[]{
                    new RangeInfo(0.6,  300,    7,  4),
                    new RangeInfo(300,      3000,   7,  3),
                    new RangeInfo(3000,     30000,  7,  2),
                    new RangeInfo(30000,    300000, 7,  1),
                    new RangeInfo(300000,   3000000,7,  0),
                }
            },
            {ElectricUnit.cph,  new RangeInfo[]{
                    new RangeInfo(36,           18000,      7,  2),
                    new RangeInfo(18000,        180000,     7,  1),
                    new RangeInfo(180000,       1800000,    7,  0),
                    new RangeInfo(1800000,      18000000,   7,  0),
                    new RangeInfo(18000000,     180000000,  7,  0),
                }
            },
            { ElectricUnit._1_Hz,  new RangeInfo[]{
                    new RangeInfo(100,  0.2,    6,  3),
                    new RangeInfo(0.2,    0.02,     6,  5),
                    new RangeInfo(0.02, 0.002,   6,  5),
                    new RangeInfo(0.002, 0.0002,  6,  5),
                    new RangeInfo(0.0002, 0.00002, 6, 5),
                }
            },

            { ElectricUnit._1_KHz,  new RangeInfo[]{
                    new RangeInfo(100000,     200,    6,  0),
                    new RangeInfo(200,      20,     6,  3),
                    new RangeInfo(20,       2,      6,  4),
                    new RangeInfo(2,        0.2,    6,  5),
                    new RangeInfo(0.2,    0.02,     6,  5),
                }
            },
        };


        public override string ItemText
        {
            get
            {
                // With a transfer function attached, the list text is the scaled output range
                // followed by its unit name. Without one it falls back to the base name.
                return _tXferFunction != null ? TextConverter.FormatRange((float)this.ChannelSettings.ScaleConfig.OutputLrv,
                    (float)this.ChannelSettings.ScaleConfig.OutputUrv, this.ChannelSettings.ScaleConfig.OutputDecimals) + this.ChannelSettings.ScaleConfig.OutputUnitName : base.Name;
            }
        }

        public override Dictionary<Unit, bool> UnitOptions
        {
            get
            {
                return _UnitOptions;
            }
        }

        /// <summary>
        /// Starts at the Hz range. Restoring the saved unit goes through SetFrequencyUnit with
        /// noSave true, so construction never writes the profile back. If the saved unit is already
        /// Hz, that call returns early without converting the target.
        /// </summary>
        public ESFrequencyChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 22), "(0.01~50K)Hz", FunctionType.ESFrequency, 3,
                new TRange(_RangeDics[ElectricUnit.Hz]), ImagesManager.Channel.Ch_HzOut, ImagesManager.Channel.Ch_HzOut_Active)
        {
            InnerRange = new TRange(_RangeDics[ElectricUnit.Hz]);
            TaskName = StringsManager.GetString("Source_Frequency");
            // The output starts with the settings last saved.
            AmplitudeVar = new TVar(new TRange("V", 5, 0, 20, ElectricUnit.V, "", 0, 20, 5));
            TVar.SetValue(AmplitudeVar, ESChannelProfile.FrequencyAmplitude, ElectricUnit.V);
            Wave = ESChannelProfile.FrequencyWaveShape;
            AmpType = ESChannelProfile.AmpType;
            DutyCycle = ESChannelProfile.DutyCycle;
            SetFrequencyUnit(true, Units.GetUnitById(ESChannelProfile.FrequencyUnitID));
        }

        // 15V or 5V
        private TVar av;

        /// <summary>
        /// Last PV value as a float, overwritten on every SetProcessValues call. Because it is
        /// static, all instances share it; because it is volatile, reads on other threads see the
        /// latest write.
        /// </summary>
        private static volatile float hzValue;

        /// <summary>
        /// Holds the amplitude in volts, and SVText and CalculateOutputValue read it as a
        /// peak-to-peak value. Only the constructor replaces the variable; OnConfigChanged updates
        /// its value.
        /// </summary>
        public TVar AmplitudeVar
        {
            get
            {
                return av;
            }
            private set
            {
                av = value;
            }
        }

        public ElectricUnit FrequencyUnit
        {
            get
            {
                // The cast holds for every entry of _RangeDics, since each one is built with an
                // ElectricUnit.
                return (ElectricUnit)this.Range.Unit;
            }
        }

        private ESWaveShape aw;

        private ESWaveShapeAmplitudeType ax;

        public ESWaveShape Wave
        {
            get { return aw; }
            private set { aw = value; }
        }

        public ESWaveShapeAmplitudeType AmpType 
        {
            get { return ax; }
            private set { ax = value; }
        }

        /// <summary>
        /// Changes only after a successful SetConfig, and then always rounded to the decimals from
        /// GetDutyCycleInfo.
        /// </summary>
        private double dutyCycle;

        public double DutyCycle
        {
            get { return dutyCycle; }
            private set { dutyCycle = value; }
        }

        /// <summary>
        /// Fixed duty-cycle settings: 0 decimals, limits 1 and 99. SetConfig and
        /// CalculateOutputValue use only the decimals, to round the requested value.
        /// </summary>
        public static void GetDutyCycleInfo(out int decimals, out double lowLimit, out double highLimit) 
        {
            decimals = 0;
            lowLimit = 1;
            highLimit = 99;
        }

        public override ChannelConfig CurrentConfig
        {
            get
            {
                // Builds a new object on each call, so callers such as SetUnit can change it
                // without touching the channel. The amplitude is rounded to the variable's own
                // decimals.
                return new ESFrequencyConfig(FrequencyUnit, Math.Round(AmplitudeVar.Value, AmplitudeVar.Decimals), Wave, AmpType, DutyCycle);
            }
        }

        public override ChannelConfig ProfileConfig
        {
            get
            {
                // Built from the saved profile, not live state. It can differ from CurrentConfig
                // after a configuration was applied with noSave.
                return new ESFrequencyConfig((ElectricUnit)Units.GetUnitById(ESChannelProfile.FrequencyUnitID), ESChannelProfile.FrequencyAmplitude, ESChannelProfile.FrequencyWaveShape,
                    ESChannelProfile.AmpType, ESChannelProfile.DutyCycle);
            }
        }

        public override bool TVVisible
        {
            get
            {
                // The three wave-shape items (square, sine, triangle) appear only on ES2 hardware,
                // and their value texts below are always empty.
                return this.isES2;
            }
        }

        public override bool FVVisible
        {
            get
            {
                return this.isES2;
            }
        }

        public override bool FifthVVisible
        {
            get
            {
                return this.isES2;
            }
        }

        public override string TVItemText
        {
            get
            {
                return StringsManager.GetString("SquareWave");
            }
        }

        public override string FVItemText
        {
            get
            {
                return StringsManager.GetString("Sine");
            }
        }

        public override string FifthVItemText
        {
            get
            {
                return StringsManager.GetString("TriangleWave");
            }
        }

        public override string TVText
        {
            get
            {
                return string.Empty;
            }
        }

        public override string FVText
        {
            get
            {
                return string.Empty;
            }
        }

        public override string FifthVText
        {
            get
            {
                return string.Empty;
            }
        }

        public override bool SVVisible
        {
            get
            {
                return true;
            }
        }

        public override string SVItemText
        {
            get
            {
                // A square wave is always labelled Vpp, whatever AmpType holds; the other shapes
                // show the stored amplitude type.
                return this.Wave == ESWaveShape.Square ? ESWaveShapeAmplitudeType.Vpp.ToString() : this.AmpType.ToString();
            }
        }

        public override string SVText
        {
            get
            {
                // On ES2 with Vrms selected, the peak-to-peak amplitude is converted per wave
                // shape before display; otherwise it is shown unchanged.
                double v = (this.isES2 && this.AmpType == ESWaveShapeAmplitudeType.Vrms) ? ESFrequencyConfig.ConvertVppToRMS(AmplitudeVar.Value, Wave) : AmplitudeVar.Value;
                // Magnitudes up to 1 V are shown in whole millivolts. For example, 0.25 becomes
                // "250 mV", exactly 1 becomes "1000 mV", and 1.5 becomes "1.500 V".
                if (TextConverter.IsLessEqual(Math.Abs(v), 1))
                    return TextConverter.Format(v * 1000, 0) + " " + ElectricUnit.mV.Name;
                else
                    return TextConverter.Format(v, 3) + " " + ElectricUnit.V.Name;
            }
        }

        public override string PVText
        {
            get
            {
                if (this.PV != null)
                {
                    return GetValueText(this.PV);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour. The ES2-specific item codes are chosen in SetConfig.
        /// </summary>
        internal override void RefreshItemCode(bool isEs2)
        {
            base.RefreshItemCode(isEs2);
        }

        /// <summary>
        /// Applies a configuration by restarting the output. The current display target moves into
        /// the config's unit, then the item code and amplitude are adjusted for ES2, and ReLoad
        /// starts the output. Wave, AmpType and DutyCycle change only if ReLoad succeeds; on
        /// failure the item code is restored. A non-frequency config returns false and changes
        /// nothing.
        /// </summary>
        public override bool SetConfig(ChannelConfig config)
        {
            bool result = false;
            ESFrequencyConfig frequencyConfig = config as ESFrequencyConfig;
            if (frequencyConfig != null)
            {
                double targetInNewUnit = 0.0;
                double valueInCurrentUnit = TargetInDisplayUnit;
                Unit sourceUnit = Range.Unit;
                Unit targetUnit = frequencyConfig.FrequencyUnit;

                targetInNewUnit = SelreFen.Application.Core.Unit.Convert(valueInCurrentUnit, sourceUnit, targetUnit);
                // An infinite conversion result, or one outside the new unit's range, resets the
                // target to 0, so the output restarts from zero instead of rejecting the change.
                if (double.IsInfinity(targetInNewUnit)) targetInNewUnit = 0;
                else if (IsOverNewUnitRange(targetInNewUnit, targetUnit)) targetInNewUnit = 0;

                // Saved so a failed ReLoad leaves the item code as it was.
                byte curItemCode = ItemCode;

                if (isES2)
                {
                    switch (frequencyConfig.Wave)
                    {
                        case ESWaveShape.Square:
                            ItemCode = 0x03;
                            break;
                        case ESWaveShape.Sine:
                            ItemCode = 0x09;
                            break;
                        case ESWaveShape.Triangular:
                            ItemCode = 0x0B;
                            break;
                        default:
                            ItemCode = 0x03;
                            break;
                    }

                    // The clamp writes into the caller's config object, so the caller sees the
                    // adjusted amplitude afterwards. A square wave is capped at 15 V, and a
                    // negative amplitude on the other shapes becomes 5 V.
                    if (frequencyConfig.Wave == ESWaveShape.Square && frequencyConfig.AmplitudeV > 15) {
                        frequencyConfig.AmplitudeV = 15;
                    } else if(frequencyConfig.Wave != ESWaveShape.Square && frequencyConfig.AmplitudeV < 0) {
                        frequencyConfig.AmplitudeV = 5;
                    }
                }

                // noSave is false here, so every SetConfig call asks for the settings to be saved.
                result = ReLoad(this.SourceMode, targetInNewUnit, frequencyConfig, false);
                if (!result)
                {
                    ItemCode = curItemCode;
                }
                else
                {
                    Wave = frequencyConfig.Wave;
                    AmpType = frequencyConfig.AmpType;
                    int decimals; double lowLimit, highLimit;
                    GetDutyCycleInfo(out decimals, out lowLimit, out highLimit);
                    // Math.Round rounds halves to even, so 32.5 becomes 32, 33.5 becomes 34, and
                    // 40.7 becomes 41.
                    DutyCycle = Math.Round(frequencyConfig.DutyCycle, decimals);
                }
            }
            return result;
        }

        /// <summary>
        /// Source mode 1 starts output with the flag set; every other mode passes false. SourceMode
        /// is recorded only if StartOutput succeeds, so a failed start keeps the previous mode.
        /// </summary>
        public bool ReLoad(byte sourceMode, double targetInNewUnit, ChannelConfig newConfig, bool noSave)
        {
            bool result = false;
            if (sourceMode == 1) result = StartOutput(targetInNewUnit, true, newConfig, noSave);
            else result = StartOutput(targetInNewUnit, false, newConfig, noSave);
            if (result)
            {
                this.SourceMode = sourceMode;
            }
            return result;
        }
        
        /// <summary>
        /// Starts output in the given source mode from zero frequency. A null config means the
        /// current one. On failure, both SourceMode and the display target are put back as they
        /// were.
        /// </summary>
        public override bool Load(byte sourceMode, bool noSave, ChannelConfig config)
        {
            byte tempSourceMode = this.SourceMode;
            this.SourceMode = sourceMode;
            if (config == null)
            {
                config = CurrentConfig;
            }

            double originalTarget = TargetInDisplayUnit;
            double initialTarget;
            // Zero in Hz, converted into the config's unit, becomes the starting target. The
            // config must be an ESFrequencyConfig, since the cast result is dereferenced here.
            ElectricUnit.Hz.Convert(0, (config as ESFrequencyConfig).FrequencyUnit, out initialTarget);
            TargetInDisplayUnit = initialTarget;
            if (!SetConfig(config))
            {
                this.SourceMode = tempSourceMode;
                TargetInDisplayUnit = originalTarget;
                return false;
            }

            if (!noSave)
            {
                // Records in the profile that the frequency function is the active one; skipped
                // when noSave is set.
                ESChannelProfile.ChannelType = VALBERA.Module.Base.FunctionType.ESFrequency;
            }

            return true;
        }

        /// <summary>
        /// Returns true when value lies outside the unit's range. The bounds are swapped first when
        /// URV is below LRV, so ranges stored high-to-low are checked the same way.
        /// </summary>
        public bool IsOverNewUnitRange(double value, Unit unit)
        {
            double min = _RangeDics[unit].LRV;
            double max = _RangeDics[unit].URV;
            if (TextConverter.Compare(max, min) < 0) {
                double tempt = min;
                min = max;
                max = tempt;
            }

            return TextConverter.Compare(min, value) > 0 || TextConverter.Compare(max, value) < 0;
        }

        /// <summary>
        /// Accepts only units listed in _UnitOptions. It changes the unit through a full SetConfig
        /// with the current amplitude, wave and duty cycle, so the output is restarted.
        /// </summary>
        public override bool SetUnit(Unit targetUnit)
        {
            ElectricUnit up = targetUnit as ElectricUnit;
            if (up != null && _UnitOptions.ContainsKey(up))
            {
                ESFrequencyConfig cfg = (ESFrequencyConfig)this.CurrentConfig;
                cfg.FrequencyUnit = up;
                return this.SetConfig(cfg);
            }
            return false;
        }

        #region private methods
        /// <summary>
        /// Returns false for a null unit or a unit missing from _RangeDics. If the unit is already
        /// current, it only saves the unit id (unless noSave) and returns true.
        /// </summary>
        protected bool SetFrequencyUnit(bool noSave, Unit unit)
        {
            if (unit != null)
            {
                if (Range.Unit != unit)
                {
                    if (_RangeDics.ContainsKey(unit))
                    {
                        Range = _RangeDics[unit];

                        // Target is kept in Hz, and the display target is derived from it. For
                        // example, a Target of 2500 becomes 2.5 after switching to KHz.
                        TargetInDisplayUnit = SelreFen.Application.Core.Unit.Convert(Target, ElectricUnit.Hz, unit);
                        // The filtered, tared and process-value variables take the new range's
                        // unit, digits and decimals, so their display follows the unit change.
                        TVar.SetUnit(this.FilterVar, Range.Unit, Range.Digits, Range.Decimals);
                        TVar.SetUnit(this.TaredVar, Range.Unit, Range.Digits, Range.Decimals);
                        TVar.SetUnit(this.PV, Range.Unit, Range.Digits, Range.Decimals);
                        // The unit-changed event fires before the profile is written.
                        TriggerOnChannelUnitChanged(unit);

                        if (!noSave) ESChannelProfile.FrequencyUnitID = unit.Id;
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (!noSave) ESChannelProfile.FrequencyUnitID = unit.Id;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region override methods
        /// <summary>
        /// Returns the frequency in Hz to send to the hardware. Amplitude and duty cycle come from
        /// the config when it is an ESFrequencyConfig, otherwise from the channel. The frequency
        /// out-parameter is always 0.
        /// </summary>
        public override double CalculateOutputValue(double outputValueInDisplayUnit, ChannelConfig config,
            out double amptitude, out double frequency, out double dutyCycle)
        {
            amptitude = AmplitudeVar.Value;
            frequency = 0;
            dutyCycle = DutyCycle;

            ElectricUnit frequencyUnit = (ElectricUnit)Range.Unit;
            ESFrequencyConfig fc = config as ESFrequencyConfig;
            if (fc != null)
            {
                amptitude = fc.AmplitudeV;
                frequency = 0;
                frequencyUnit = fc.FrequencyUnit;
                int decimals; double lowLimit, highLimit;
                GetDutyCycleInfo(out decimals, out lowLimit, out highLimit);
                dutyCycle = Math.Round(fc.DutyCycle, decimals);
            }

            // For units whose reference is not Hz, a zero value returns 0 directly and skips the
            // conversion. Every other value is converted from the display unit to Hz.
            if (frequencyUnit.Reference != ElectricUnit.Hz && TextConverter.IsEqual(outputValueInDisplayUnit, 0))
                return 0;
            else
                return SelreFen.Application.Core.Unit.Convert(outputValueInDisplayUnit, frequencyUnit, ElectricUnit.Hz);
        }

        /// <summary>
        /// Applies unit and amplitude without saving the unit in SetFrequencyUnit. When noSave is
        /// false, all five settings are then written to the profile together. Configs of another
        /// type are ignored, and the base is not called for them.
        /// </summary>
        protected override void OnConfigChanged(ChannelConfig newConfig, bool noSave)
        {
            ESFrequencyConfig frequencyConfig = newConfig as ESFrequencyConfig;
            if (frequencyConfig != null)
            {
                SetFrequencyUnit(true, frequencyConfig.FrequencyUnit);
                TVar.SetValue(AmplitudeVar, frequencyConfig.AmplitudeV, ElectricUnit.V);

                if (!noSave)
                {
                    ESChannelProfile.FrequencyWaveShape = frequencyConfig.Wave;
                    ESChannelProfile.FrequencyAmplitude = frequencyConfig.AmplitudeV;
                    ESChannelProfile.FrequencyUnitID = frequencyConfig.FrequencyUnit.Id;
                    ESChannelProfile.AmpType = frequencyConfig.AmpType;
                    ESChannelProfile.DutyCycle = frequencyConfig.DutyCycle;
                }

                base.OnConfigChanged(newConfig, noSave);
            }
        }

        /// <summary>
        /// processValues must hold at least one element; the first is the raw reading. Each call
        /// always returns true.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            double rawValueInDisplayUnit = processValues[0];

            if (this.SensorRawVar != null)
                TVar.SetValue(this.SensorRawVar, rawValueInDisplayUnit, this.Unit);
            if (this.SensorTrimmedVar != null)
                TVar.SetValue(this.SensorTrimmedVar, rawValueInDisplayUnit, this.Unit);

            int digits;
            // Sensor digits and decimals are computed as if the raw value were in Hz, whatever the
            // channel unit.
            int sdds = GetDynamicDecimals(rawValueInDisplayUnit, ElectricUnit.Hz, out digits);
            TVar.SetDigits(this.SensorRawVar, digits, sdds);
            TVar.SetDigits(this.SensorTrimmedVar, digits, sdds);

            TVar.SetValue(this.FilterVar, rawValueInDisplayUnit, ElectricUnit.Hz);
            TVar.SetValue(this.TaredVar, rawValueInDisplayUnit, ElectricUnit.Hz);

            int filterDigits;
            // Filtered, tared and scaled variables share digits taken from FilterVar's own value
            // and unit, so the three display alike.
            int filterDecimals = GetDynamicDecimals(this.FilterVar, out filterDigits);
            TVar.SetDigits(this.FilterVar, filterDigits, filterDecimals);
            TVar.SetDigits(this.TaredVar, filterDigits, filterDecimals);
            TVar.SetDigits(this.ScaledVar, filterDigits, filterDecimals);

            hzValue = NumericConverter.ConvertToFloat(this.PV.Value);
            TXferFunction txferFunc = this.TxferFunc;
            double value;
            if (txferFunc != null)
            {
                // ES频率传递函数添加 工程单位 任意 转换 不是固定的
                value = SelreFen.Application.Core.Unit.Convert(rawValueInDisplayUnit, this.InnerRange.Unit, ((TStandardXferFunction)txferFunc).InputUnit);
                // The transfer function must be a TStandardXferFunction, because its input unit is
                // read through that cast.
                value = txferFunc.GetNominalOutput(value);
                TVar.SetValue(this.ScaledVar, value, this.ScaledVar.Unit);
            }
            else
                TVar.SetValue(this.ScaledVar, rawValueInDisplayUnit, this.InnerRange.Unit);

            // Tared change is announced before the general process-value event.
            this.TriggerOnTaredVarChanged(this.TaredVar);
            this.TriggerOnProcessValueChanged();
            return true;
        }

        protected int GetDynamicDecimals(TVar var, out int digits)
        {
            return GetDynamicDecimals(var.Value, var.Unit, out digits);
        }

        /// <summary>
        /// Picks display digits and decimals for a reading. NaN, infinity, an unknown unit, or no
        /// registered channels give 0 decimals with 7 digits.
        /// </summary>
        public static int GetDynamicDecimals(double valueInDisplayUnit, Unit displayUnit, out int digits)
        {
            ElectricUnit electricUnit = displayUnit as ElectricUnit;
            digits = 7;
            if (double.IsNaN(valueInDisplayUnit) || double.IsInfinity(valueInDisplayUnit) ||
                electricUnit == null || !_InnerRangeDics.ContainsKey(electricUnit))
                return 0;

            int decimals = 0;

            if (ElectricityS.ChannelDic == null) {
                return 0;
            }

            // Reads the live frequency channel from the shared dictionary, so the result depends
            // on that channel's online state, hardware kind and wave.
            ESFrequencyChannel frequencyChannel = (ESFrequencyChannel)ElectricityS.ChannelDic[VALBERA.Module.Base.FunctionType.ESFrequency];
            RangeInfo[] ranges = frequencyChannel.IsOnline && frequencyChannel.isES2 && frequencyChannel.Wave != ESWaveShape.Square ? _InnerRangeDicsForNoSquare[(ElectricUnit)displayUnit] : _InnerRangeDics[(ElectricUnit)displayUnit];
            // Units referenced to Hz take the first row whose Urv exceeds the value. For example,
            // a reading of 123.4 against rows with Urv 5, 50 and 500 passes the first two and
            // returns the third row.
            if (electricUnit.Reference == ElectricUnit.Hz)
            {
                for (decimals = 0; decimals < ranges.Length; decimals++)
                {
                    if (valueInDisplayUnit < ranges[decimals].Urv)
                    {
                        digits = ranges[decimals].Digits;
                        return ranges[decimals].Decimals;
                    }
                }
            }
            else
            {
                // Reciprocal units list falling bounds, so the search takes the first row whose
                // Urv the value exceeds.
                for (decimals = 0; decimals < ranges.Length; decimals++)
                {
                    if (valueInDisplayUnit > ranges[decimals].Urv)
                    {
                        digits = ranges[decimals].Digits;
                        return ranges[decimals].Decimals;
                    }
                }
            }

            // A value past every row uses the last row.
            digits = ranges[ranges.Length - 1].Digits;
            return ranges[ranges.Length - 1].Decimals;
        }

        /// <summary>
        /// Produces the process-value text. A null variable gives "---", and infinities give "-OL"
        /// or "+OL".
        /// </summary>
        protected string GetValueText(TVar var)
        {
            if (var == null)
                return "---";

            if (double.IsNegativeInfinity(var.Value))
                return "-OL";

            if (double.IsPositiveInfinity(var.Value))
                return "+OL";

            // Too many integer digits gives "OL" with a leading space when positive and "-" when
            // zero or negative.
            if (var.Integerbits > var.DigitsLimit)
                return string.Format("{0}{1}", var.Value > 0 ? " " : "-", "OL");

            // A nonzero value between -1 and 1 that rounds to 0 at the variable's decimals shows
            // "-OL", whatever its sign. For example, 0.00004 at 4 decimals rounds to 0, while
            // 0.0004 is formatted normally.
            if (var.Value > -1 && var.Value < 1 && !TextConverter.IsEqual(var.Value, 0))
            {
                double temp = Math.Round(var.Value, var.Decimals);
                if (TextConverter.IsEqual(temp, 0))
                    return "-OL";
                else
                    return TextFormat.Format(var.Value, var.DigitsLimit, var.Decimals);
            }
            else
                return TextFormat.Format(var.Value, var.DigitsLimit, var.Decimals);
        }
        #endregion

        #region custom slope
        /// <summary>
        /// Works on a copy, so the caller's config keeps its own unit. The bounds are converted to
        /// Hz and the unit id set to Hz before the slope command is sent.
        /// </summary>
        public override bool StartSlope(SlopeConfig slopeConfig)
        {
            SlopeConfig ele = new SlopeConfig(slopeConfig);
            ele.Lower = Units.Convert(slopeConfig.Lower, Units.GetUnitById(slopeConfig.UnitID), ElectricUnit.Hz);
            ele.Upper = Units.Convert(slopeConfig.Upper, Units.GetUnitById(slopeConfig.UnitID), ElectricUnit.Hz);
            ele.UnitID = ElectricUnit.Hz.Id;
            return ElectricityS.Commands.StartSlope(ele);
        }
        #endregion
    }
}

using System;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;

using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Resources;

namespace VALBERA.Module.Temperature.Channels
{
    /// <summary>
    /// The temperature module's thermocouple source: a temperature target goes out as the
    /// thermocouple's emf, compensated for the cold junction of its CJC channel (the module
    /// compensates by itself for the automatic and inner kinds).
    /// </summary>
    public class TC_SChannel : TemperatureSChannel
    {
        private readonly CJCChannel cjcChannel;

        public TC_SChannel()
            : base(new Guid("00000000-0064-0001-0000-000000000020"), "TC", FunctionType.TC_Source, ImagesManager.Channel.Ch_TCOut, ImagesManager.Channel.Ch_TCOut_Active)
        {
            TaskName = "TCS";
            ItemCode = (byte)TMItemCodes.TC_S_TC;
            TCConfig config = TMChannelProfile.STCConfig;
            Sensor = config.Sensor ?? TC.K;
            cjcChannel = new CJCChannel(TMChannelProfile.SCJCType, TMChannelProfile.STC_FixedCJC_C, TMChannelProfile.STCDecimals,
                TMChannelProfile.STCCJCRTDName, TMChannelProfile.STCCJCWires);
            SetRanges(config.TUnit, config.DecimalsForSensor);
            TV = cjcChannel.CurrentCjc;
            StepSupport = true;
            SlopeSupport = true;
        }

        public CJCChannel CjcChannel { get { return cjcChannel; } }

        public override ChannelConfig CurrentConfig
        {
            get
            {
                return new TCConfig(Sensor, TUnit ?? TemperatureUnit.C, Decimals, cjcChannel.CjcType, cjcChannel.FixedCJC_Celsius,
                    cjcChannel.ExtCJCSensor, cjcChannel.CjcWire);
            }
        }

        public override ChannelConfig ProfileConfig
        {
            get { return TMChannelProfile.STCConfig; }
        }

        /// <summary>
        /// The electrical range of the sensor and the temperature range shown (the electrical
        /// one for a sensor that is not converted), with the values in them.
        /// </summary>
        private void SetRanges(TemperatureUnit tUnit, int decimals)
        {
            Unit eUnit = Units.GetUnitById(Sensor.ElectricalUnitId) ?? Unit.Empty;
            InnerRange = new TRange("", 7, Sensor.EMin, Sensor.EMax, eUnit, "", Sensor.EMin, Sensor.EMax);
            if (Sensor.IsTemperatureConvertible)
            {
                Range = new TRange("", 7, decimals, Sensor.TMin, Sensor.TMax, TemperatureUnit.C, "", Sensor.TMin, Sensor.TMax, 7);
                if (tUnit != null)
                    TRange.SetUnit(Range, tUnit);
                TRange.SetDigits(Range, TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + decimals);
            }
            else
            {
                Range = new TRange(InnerRange);
            }
            SensorRawVar = new TVar(InnerRange);
            SensorTrimmedVar = new TVar(InnerRange);
            FilterVar = new TVar(Range);
            TaredVar = new TVar(Range);
            ScaledVar = new TVar(Range);
            PV = ScaledVar;
        }

        public override bool Load(byte sourceMode, bool noSave, ChannelConfig config)
        {
            TCConfig tcConfig = config as TCConfig;
            if (tcConfig != null && tcConfig.Sensor != null)
            {
                Sensor = tcConfig.Sensor;
                cjcChannel.SetCjcType(tcConfig.CjcType);
                cjcChannel.FixedCJC_Celsius = tcConfig.FixedCJCValue_Celsius;
                cjcChannel.ExtCJCSensor = tcConfig.ExtCJCSensor;
                cjcChannel.CjcWire = tcConfig.CjcWire;
                SetRanges(tcConfig.TUnit, tcConfig.DecimalsForSensor);
            }
            SourceMode = sourceMode;
            bool ok = StartOutput(GetDefaultOutputValue(config), sourceMode == 1, config, noSave);
            if (ok && !noSave)
            {
                if (tcConfig != null)
                    TMChannelProfile.STCConfig = tcConfig;
                TMChannelProfile.SChannelType = FunctionType.TC_Source;
            }
            return ok;
        }

        /// <summary>
        /// The emf for a temperature: less the fixed or external cold junction's emf, or as it
        /// is with the module's own compensation on.
        /// </summary>
        public override double CalculateOutputValue(double outputValueInDisplayUnit, SensorConfig config, out bool innerColdEnabled)
        {
            TemperatureSensor sensor = config != null && config.Sensor != null ? config.Sensor : Sensor;
            TemperatureUnit unit = config != null && config.TUnit != null ? config.TUnit : TUnit;
            innerColdEnabled = false;
            if (!sensor.IsTemperatureConvertible)
                return outputValueInDisplayUnit;
            double celsius = TemperatureUnit.ConvertToCelsius(outputValueInDisplayUnit, unit);
            CJCType cjc = cjcChannel.CjcType;
            if (cjc == CJCType.Fixed)
                return sensor.ConvertToElectrical(celsius, cjcChannel.FixedCJC_Celsius);
            if (cjc == CJCType.Ext || cjc == CJCType.TCAdapter)
                return sensor.ConvertToElectrical(celsius, cjcChannel.CurrentCjc_Celsius);
            innerColdEnabled = true;
            return sensor.ConvertToElectrical(celsius);
        }

        /// <summary>
        /// The module's output (processValues[0], the emf as InternalSetTargetValue sent it) as
        /// the temperature it stands for: the inverse of CalculateOutputValue.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            double emf = processValues[0], val = emf;
            TVar.SetValue(SensorRawVar, emf, InnerRange.Unit);
            TVar.SetValue(SensorTrimmedVar, emf, InnerRange.Unit);
            if (Sensor.IsTemperatureConvertible)
            {
                CJCType cjc = cjcChannel.CjcType;
                double coldEnd = cjc == CJCType.Fixed ? cjcChannel.FixedCJC_Celsius
                    : cjc == CJCType.Ext || cjc == CJCType.TCAdapter ? cjcChannel.CurrentCjc_Celsius : 0;
                val = TemperatureUnit.ConvertFromCelsius(Sensor.ConvertToTemperature(emf, coldEnd), TUnit);
            }
            TVar.SetValue(FilterVar, val, Range.Unit);
            TVar.SetValue(TaredVar, val, Range.Unit);
            TVar.SetValue(ScaledVar, val, Range.Unit);
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }

        protected override bool InternalSetTargetValue(double value, int delaySec, bool isRawValue, OnTargetArrivalChangedEventHandler targetDelayArrivedTick, SensorConfig config, bool noSave)
        {
            // A running slope owns the output.
            lock (OutputLocker)
            {
                if (OutputManagerEntity.IsSlopeOutput)
                    return false;
                OnTargetArrivalChangedEventHandler preAction = TargetArrivalTmr.TargetArrivalTick;
                TargetArrivalTmr.Reset(-1, null);
                TargetArrivalTmr.Stop();
                bool innerColdEnabled = false;
                double output = isRawValue ? value : CalculateOutputValue(value, config, out innerColdEnabled);
                if (Temperature.Commands.SetSourceItem(IsRTDChannel, ItemCode, SourceMode, innerColdEnabled, isRawValue, (float)output))
                {
                    _TargetArrived = false;
                    if (config != null)
                        OnConfigChanged(config, noSave);
                    Target = output;
                    TargetInDisplayUnit = value;
                    TargetArrivalTmr.Reset(delaySec, targetDelayArrivedTick);
                    TargetArrived = true;
                    TriggerOnProcessOutputStatusChanged(this, preAction, TargetArrivalTmr.TargetArrivalTick);
                    return true;
                }
                TriggerOnProcessOutputStatusChanged(this, preAction, targetDelayArrivedTick);
                return false;
            }
        }
    }
}

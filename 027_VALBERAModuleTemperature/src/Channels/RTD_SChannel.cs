using System;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;

using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Resources;

namespace VALBERA.Module.Temperature.Channels
{
    /// <summary>
    /// The temperature module's resistance source: a temperature target goes out as the
    /// sensor's resistance on the source item of its range.
    /// </summary>
    public class RTD_SChannel : TemperatureSChannel
    {
        public RTD_SChannel()
            : base(new Guid("00000000-0064-0001-0000-000000000021"), "RTD", FunctionType.RTD_Source, ImagesManager.Channel.Ch_RTDOut, ImagesManager.Channel.Ch_RTDOut_Active)
        {
            TaskName = "RTDS";
            RTDConfig config = TMChannelProfile.SRTDConfig;
            Sensor = config.Sensor ?? RTD_MChannel.GetLibrarySensor(TMChannelProfile.SRTDName) ?? RTD.Pt100_385;
            Wire = config.Wire;
            AutoRTD = config.AutoRTD;
            ItemCode = GetItemCode(Sensor, AutoRTD);
            SetRanges(config.TUnit, config.DecimalsForSensor);
            StepSupport = true;
            SlopeSupport = true;
        }

        public override bool IsRTDChannel { get { return true; } }

        public Wires Wire { get; private set; }

        public bool AutoRTD { get; private set; }

        /// <summary>
        /// The source item for a sensor: the 4 kΩ item for sensors past 400 Ω, else the 400 Ω
        /// item, negative excitation when the source follows the measuring current.
        /// </summary>
        public byte GetItemCode(TemperatureSensor sensor, bool autoRTD)
        {
            if (sensor != null && sensor.EMax > 400)
                return (byte)TMItemCodes.RTD_S_P200_200;
            return (byte)(autoRTD ? TMItemCodes.RTD_S_N10_392 : TMItemCodes.RTD_S_P10_392);
        }

        public override ChannelConfig CurrentConfig
        {
            get { return new RTDConfig(Sensor, TUnit ?? TemperatureUnit.C, Wire, Decimals, AutoRTD); }
        }

        public override ChannelConfig ProfileConfig
        {
            get { return TMChannelProfile.SRTDConfig; }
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
            RTDConfig rtdConfig = config as RTDConfig;
            if (rtdConfig != null && rtdConfig.Sensor != null)
            {
                Sensor = rtdConfig.Sensor;
                Wire = rtdConfig.Wire;
                AutoRTD = rtdConfig.AutoRTD;
                ItemCode = GetItemCode(Sensor, AutoRTD);
                SetRanges(rtdConfig.TUnit, rtdConfig.DecimalsForSensor);
            }
            SourceMode = sourceMode;
            bool ok = StartOutput(GetDefaultOutputValue(config), sourceMode == 1, config, noSave);
            if (ok && !noSave)
            {
                if (rtdConfig != null)
                    TMChannelProfile.SRTDConfig = rtdConfig;
                TMChannelProfile.SChannelType = FunctionType.RTD_Source;
            }
            return ok;
        }

        /// <summary>
        /// The module's output (processValues[0], the resistance as InternalSetTargetValue sent
        /// it) as the temperature it stands for: the inverse of CalculateOutputValue.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            double ohm = processValues[0], val = ohm;
            TVar.SetValue(SensorRawVar, ohm, InnerRange.Unit);
            TVar.SetValue(SensorTrimmedVar, ohm, InnerRange.Unit);
            if (Sensor.IsTemperatureConvertible)
                val = TemperatureUnit.ConvertFromCelsius(Sensor.ConvertToTemperature(ohm), TUnit);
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

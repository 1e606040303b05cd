using System;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SensorLib = SelreFen.SensorLib;

using VALBERA.Core.Module;
using VALBERA.Core.Settings;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Resources;

namespace VALBERA.Module.Temperature.Channels
{
    /// <summary>
    /// The temperature module's resistance measure channel: the resistance read on the RTD side
    /// is shown as the sensor's temperature (or as ohm for the resistance ranges).
    /// </summary>
    public class RTD_MChannel : TemperatureMChannel
    {
        /// <summary>
        /// The measure item for a sensor and its wiring: the 4 kΩ range items for sensors past
        /// 400 Ω, two- and three-wire connections on the negative excitation items.
        /// </summary>
        public static byte GetItemCode(TemperatureSensor sensor, Wires wires)
        {
            bool range4k = sensor != null && sensor.EMax > 400;
            bool fourWire = wires == Wires.Four;
            if (range4k)
                return (byte)(fourWire ? TMItemCodes.RTD_M_P10_392 : TMItemCodes.RTD_M_N10_392);
            return (byte)(fourWire ? TMItemCodes.RTD_M_P10_385 : TMItemCodes.RTD_M_N10_385);
        }

        /// <summary>
        /// The sensor library's resistance thermometer (RTD or SPRT) of that name, found as
        /// TC_MChannel finds a thermocouple that is not built in; null when the library is off or
        /// holds none of that name.
        /// </summary>
        public static TemperatureSensor GetLibrarySensor(string name)
        {
            if (!ApplicationsConfig.SensorLibraryEnable)
                return null;
            SensorLib.SearchCondition condi = new SensorLib.SearchCondition();
            condi.IsReadOnlyEnable = true;
            condi.IsReadOnly = false;
            condi.SensorString = name;
            condi.Types.AddRange(new[] { SensorLib.Enums.SensorType.RTD, SensorLib.Enums.SensorType.Temperature, SensorLib.Enums.SensorType.ITS_SR5Sensor });
            foreach (SensorLib.TemperatureSensorInfo info in SensorLib.DataAccess.TableUUTSensor.GetSensorInfo(condi))
            {
                if (info.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return SensorInfosMgr.GetSensor(info);
            }
            return null;
        }

        public RTD_MChannel()
            : base(new Guid("00000000-0064-0001-0000-00000000001F"), "RTD", FunctionType.RTD_Measure, ImagesManager.Channel.Ch_RTDIn, ImagesManager.Channel.Ch_RTDIn_Active)
        {
            TaskName = "RTDM";
            RTDConfig config = TMChannelProfile.MRTDConfig;
            Sensor = config.Sensor ?? GetLibrarySensor(TMChannelProfile.MRTDName) ?? RTD.Pt100_385;
            Wire = config.Wire;
            ItemCode = GetItemCode(Sensor, Wire);
            SetRanges(config.TUnit, config.DecimalsForSensor);

            SensorRawVar = new TVar(InnerRange);
            SensorTrimmedVar = new TVar(InnerRange);
            FilterVar = new TVar(Range);
            TaredVar = new TVar(Range);
            ScaledVar = new TVar(Range);
            FV = PV = ScaledVar;
            SV = SensorTrimmedVar;

            FilterSupport = true;
            StableSupport = false;
            TareSupport = false;
            StatisticSupport = true;
            ScaleSupport = false;
            StepSupport = false;
            SlopeSupport = false;
        }

        public override bool IsRTDChannel { get { return true; } }

        public Wires Wire { get; private set; }

        public override ChannelConfig CurrentConfig
        {
            get { return new RTDConfig(Sensor, TUnit ?? TemperatureUnit.C, Wire, Decimals); }
        }

        public override ChannelConfig ProfileConfig
        {
            get { return TMChannelProfile.MRTDConfig; }
        }

        /// <summary>
        /// The resistance range of the sensor, and the temperature range shown (the resistance
        /// itself for a sensor that is not converted).
        /// </summary>
        private void SetRanges(TemperatureUnit tUnit, int decimals)
        {
            double urvLimit = Sensor.EMax > 400 ? ChannelOverRangeLimitConfig.TM_RTD4K_URV : ChannelOverRangeLimitConfig.TM_RTD400_URV;
            InnerRange = new TRange("", 7, Sensor.EMin, Sensor.EMax, ElectricUnit.ohm, "", ChannelOverRangeLimitConfig.TM_RTD_LRV, urvLimit);
            if (!Sensor.IsTemperatureConvertible)
            {
                Range = new TRange(InnerRange);
                return;
            }
            Range = new TRange("", 7, decimals, Sensor.TMin, Sensor.TMax, TemperatureUnit.C, "", Sensor.TMin, Sensor.TMax, 7);
            if (tUnit != null)
                TRange.SetUnit(Range, tUnit);
            TRange.SetDigits(Range, TextConverter.Integerbits((long)Math.Max(Math.Abs(Range.LRV), Math.Abs(Range.URV))) + decimals);
        }

        public override bool SetConfig(ChannelConfig config)
        {
            RTDConfig rtdConfig = config as RTDConfig;
            return rtdConfig != null && Load(false, rtdConfig);
        }

        /// <summary>
        /// Sets the module to the sensor's measure item and takes the config.
        /// </summary>
        public override bool Load(bool noSave, ChannelConfig config)
        {
            RTDConfig rtdConfig = config as RTDConfig ?? (RTDConfig)CurrentConfig;
            if (rtdConfig.Sensor == null)
                return false;
            byte item = GetItemCode(rtdConfig.Sensor, rtdConfig.Wire);
            if (!Temperature.Commands.SetMeasureItem(true, item, !rtdConfig.Sensor.IsTemperatureConvertible, false))
                return false;
            OnConfigChanged(rtdConfig, noSave);
            return true;
        }

        protected override void OnConfigChanged(ChannelConfig newConfig, bool noSave)
        {
            RTDConfig rtdConfig = newConfig as RTDConfig;
            if (rtdConfig != null)
            {
                Sensor = rtdConfig.Sensor;
                Wire = rtdConfig.Wire;
                ItemCode = GetItemCode(Sensor, Wire);
                SetRanges(rtdConfig.TUnit, rtdConfig.DecimalsForSensor);
                TVar.SetUnit(SensorRawVar, InnerRange.Unit, InnerRange.Digits, InnerRange.Decimals);
                TVar.SetUnit(SensorTrimmedVar, InnerRange.Unit, InnerRange.Digits, InnerRange.Decimals);
                TVar.SetUnit(FilterVar, Range.Unit, Range.Digits, Range.Decimals);
                TVar.SetUnit(TaredVar, Range.Unit, Range.Digits, Range.Decimals);
                TVar.SetUnit(ScaledVar, Range.Unit, Range.Digits, Range.Decimals);
                ResetChannelFunctions(true, true);
                if (!noSave)
                {
                    TMChannelProfile.MRTDConfig = rtdConfig;
                    TMChannelProfile.MChannelType = FunctionType.RTD_Measure;
                }
            }
            base.OnConfigChanged(newConfig, noSave);
        }

        /// <summary>
        /// processValues: the raw and the trimmed resistance in ohm.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues)
        {
            TVar.SetValue(SensorRawVar, processValues[0], InnerRange.Unit);
            TVar.SetValue(SensorTrimmedVar, processValues[1], InnerRange.Unit);
            double val = processValues[1];
            bool outside = val > InnerRange.UrvLimit || val < InnerRange.LrvLimit;
            IsOverRange = outside;
            IsOverRangeAlarm = outside;
            if (outside)
            {
                val = Sensor.IsTemperatureConvertible ? double.NaN
                    : (val > InnerRange.UrvLimit ? double.PositiveInfinity : double.NegativeInfinity);
                TVar.SetValue(TaredVar, val, TaredVar.Unit);
                TVar.SetValue(ScaledVar, val, ScaledVar.Unit);
            }
            else
            {
                if (Filter.IsRunning)
                    val = Filter.GetFilterResult(val, InnerRange.Span);
                if (Sensor.IsTemperatureConvertible)
                    val = SelreFen.Application.Core.Unit.Convert(Sensor.ConvertToTemperature(val), TemperatureUnit.C, Range.Unit);
                TVar.SetValue(FilterVar, val, Range.Unit);
                if (TareFunc.IsRunning)
                    val = TareFunc.GetTaredValue(val, Unit);
                TVar.SetValue(TaredVar, val, TaredVar.Unit);
                TVar.SetValue(ScaledVar, val, ScaledVar.Unit);
                if (DataStatisticFunc.IsRunning)
                    DataStatisticFunc.AddNewValue(ScaledVar.Value);
            }
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }

        public override bool Zero()
        {
            return Temperature.Commands.Zero(IsRTDChannel, false);
        }

        public override bool CancelZero()
        {
            return Temperature.Commands.Zero(IsRTDChannel, true);
        }
    }
}

/*
 * Models a ±150 mV voltage-input channel whose display unit can switch between mV and V. Incoming
 * readings arrive in mV, are converted into the range's current unit, and are stored in the raw,
 * trimmed, filtered, tared and scaled variables, with an optional transfer function producing the
 * scaled value. Output values go the other way, from the display unit back to mV. The chosen unit
 * is saved in ESChannelProfile.ES150mVUnitID by SetUnit and read back by the constructor and
 * ProfileConfig.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricS.Channels
{
    public class ESMillVoltageChannel : ElectricSChannel
    {
        /// <summary>
        /// Static set shared by all instances, filled by the static constructor; SetUnit checks
        /// only its keys, never the bool values.
        /// </summary>
        private static Dictionary<Unit, bool> unitDic;
        public override Dictionary<Unit, bool> UnitOptions { get { return unitDic; } }
        public override string ItemText
        {
            get {
                // With a transfer function set, the text shows the scaled output range and its
                // unit name instead of the raw input range.
                if (_tXferFunction != null)
                {
                    return SelreFen.Conversion.TextConverter.FormatRange((float)this.ChannelSettings.ScaleConfig.OutputLrv, (float)this.ChannelSettings.ScaleConfig.OutputUrv, ChannelSettings.ScaleConfig.OutputDecimals) + this.ChannelSettings.ScaleConfig.OutputUnitName;
                }
                else
                {
                    return Range.RangeTextWithoutUnit + this.UnitName;
                }
            }
        }

        public ESMillVoltageChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 24),
                "(-150~150)mV", FunctionType.Input_mV, 5,
                new TRange("mV", 6, -150, 150, ElectricUnit.mV, "", -150, 150, 7),
            ImagesManager.Channel.VOut, ImagesManager.Channel.VOut_Active)
        {
            // InnerRange gets its own TRange with the same values, so SetUnit has to change both
            // ranges.
            InnerRange = new TRange("mV", 6, -150, 150, ElectricUnit.mV, "", -150, 150, 7);
            TaskName = StringsManager.GetString("Measure_Voltage");
            // Restores the unit saved in the profile; if it is mV, SetUnit returns false and
            // nothing changes, because the range already starts in mV.
            SetUnit(Units.GetUnitById(ESChannelProfile.ES150mVUnitID));
        }

        public override ChannelConfigs.ChannelConfig CurrentConfig
        {
            get
            {
                return new ChannelConfigs.ESVUnitConfig(Unit);
            }
        }
        public override ChannelConfigs.ChannelConfig ProfileConfig
        {
            get
            {
                return new ChannelConfigs.ESVUnitConfig(Units.GetUnitById(ESChannelProfile.ES150mVUnitID));
            }
        }
        public override bool SetConfig(ChannelConfigs.ChannelConfig config)
        {
            var ok = false;
            // Any other ESVUnitConfig is applied with noSave true; null and other config types
            // return false.
            if (config == CurrentConfig)
                return true;
            if (config != null && config is ChannelConfigs.ESVUnitConfig)
            {
                OnConfigChanged(config, true);
                ok = true;
            }

            return ok;
        }
        protected override void OnConfigChanged(ChannelConfigs.ChannelConfig newConfig, bool noSave)
        {
            // The `as` cast needs newConfig to be an ESVUnitConfig. The unit is switched before
            // the base handler runs, so the base code sees the channel already in the new unit.
            SetUnit((newConfig as ChannelConfigs.ESVUnitConfig).Unit);
            base.OnConfigChanged(newConfig, noSave);
        }
        public override bool SetUnit(Unit targetUnit)
        {
            // Returns false if the target is null, already the range unit, or not a key of
            // unitDic.
            if (targetUnit != null && Range.Unit != targetUnit)
            {
                if (unitDic.ContainsKey(targetUnit))
                {
                    // Target is converted from Unit to the new unit before the ranges change.
                    TargetInDisplayUnit = Unit.Convert(Target, Unit, targetUnit);
                    TRange.SetUnit(Range, targetUnit);
                    TRange.SetUnit(InnerRange, targetUnit);
                    // In this channel V uses 7 digits and mV uses 6, for both ranges.
                    TRange.SetDigits(Range, targetUnit == ElectricUnit.V ? 7 : 6);
                    TRange.SetDigits(InnerRange, targetUnit == ElectricUnit.V ? 7 : 6);
                    // The variables take on the new range's unit, digits and decimals, so later
                    // SetProcessValues writes match them.
                    TVar.SetUnit(FilterVar, Range.Unit, Range.Digits, Range.Decimals);
                    TVar.SetUnit(TaredVar, Range.Unit, Range.Digits, Range.Decimals);
                    TVar.SetUnit(ScaledVar, Range.Unit, Range.Digits, Range.Decimals);
                    
                    // Saves the choice so that new instances and ProfileConfig pick it up.
                    ESChannelProfile.ES150mVUnitID = targetUnit.Id;
                    TriggerOnChannelUnitChanged(targetUnit);
                    return true;
                }
                return false;
            }
            return false;
        }
        public override double CalculateOutputValue(double outputValueInDisplayUnit, ChannelConfigs.ChannelConfig config, out double amptitude, out double frequency, out double dutyCycle)
        {
            dutyCycle = amptitude = frequency = 0;
            // Turns a display-unit value into mV, for example 0.1 with Range in V gives 100; the
            // waveform outputs are always zero.
            return (Unit.Convert(outputValueInDisplayUnit, Range.Unit, ElectricUnit.mV));
        }
        public override bool SetProcessValues(params double[] processValues)
        {
            // processValues needs at least one element, read as mV; for example 120 mV with Range
            // in V becomes 0.12.
            var v = Unit.Convert(processValues[0], ElectricUnit.mV, Range.Unit);
            if (SensorRawVar != null) TVar.SetValue(SensorRawVar, v, Range.Unit);
            if (SensorTrimmedVar != null) TVar.SetValue(SensorTrimmedVar, v, Range.Unit);
            TVar.SetValue(FilterVar, v, Range.Unit);
            TVar.SetValue(TaredVar, v, Range.Unit);
            var xf = TxferFunc;
            if (xf != null)
            {
                // The transfer function must be a TStandardXferFunction. The value goes from
                // InnerRange's unit into the function's input unit, and the result is stored in
                // ScaledVar's own unit.
                v = Unit.Convert(v, InnerRange.Unit, (xf as TStandardXferFunction).InputUnit);
                v = xf.GetNominalOutput(v);
                TVar.SetValue(ScaledVar, v, ScaledVar.Unit);
            }
            else
                TVar.SetValue(ScaledVar, v, Range.Unit);

            // Events fire only after every variable is updated, tared first and then the process
            // value; the method always returns true.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }
        static ESMillVoltageChannel()
        {
            Dictionary<Unit, bool> AllMes = new Dictionary<Unit, bool>();
            // Only V and mV are accepted by SetUnit.
            AllMes.Add(ElectricUnit.V, true);
            AllMes.Add(ElectricUnit.mV, true);

            unitDic = AllMes;
        }
    }
}

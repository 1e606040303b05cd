/*
 * Models a ±1.5 V voltage-input channel with the same structure as the mV channel, but V is its
 * native unit. Readings arrive in V, are converted into the range's current unit (V or mV) and are
 * written to the raw, trimmed, filtered, tared and scaled variables. A transfer function, if set,
 * produces the scaled value. The selected unit is stored in ESChannelProfile.ESVUnitID, which the
 * constructor and ProfileConfig read back.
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
    public class ESSmallSpanVoltageChannel : ElectricSChannel
    {
        /// <summary>
        /// Static set shared by every instance and filled by the static constructor; only its keys
        /// matter.
        /// </summary>
        private static Dictionary<Unit, bool> unitDic;
        public override Dictionary<Unit, bool> UnitOptions { get { return unitDic; } }
        public override string ItemText
        {
            get
            {
                // When scaling is active, the text shows the scaled output range and output unit
                // name rather than the input range.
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
        public ESSmallSpanVoltageChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 25),
                "(-1.5~1.5)V", FunctionType.Input_V, 6,
                new TRange("V", 6, -1.5, 1.5, ElectricUnit.V, "", -1.5, 1.5, 6),
            ImagesManager.Channel.VOut, ImagesManager.Channel.VOut_Active)
        {
            // A separate TRange with the same bounds, which SetUnit keeps in the same unit as
            // Range.
            InnerRange = new TRange("V", 6, -1.5, 1.5, ElectricUnit.V, "", -1.5, 1.5, 6);
            TaskName = StringsManager.GetString("Measure_Voltage");
            // Applies the saved unit; this does nothing when the saved unit is already V, the
            // starting unit.
            SetUnit(Units.GetUnitById(ESChannelProfile.ESVUnitID));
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
                return new ChannelConfigs.ESVUnitConfig(Units.GetUnitById(ESChannelProfile.ESVUnitID));
            }
        }
        public override bool SetConfig(ChannelConfigs.ChannelConfig config)
        {
            var ok = false;
            // Other ESVUnitConfig instances are applied with noSave true; null and non-matching
            // types give false.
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
            // newConfig must be an ESVUnitConfig for this cast to work; the unit changes before
            // the base handler runs.
            SetUnit((newConfig as ChannelConfigs.ESVUnitConfig).Unit);
            base.OnConfigChanged(newConfig, noSave);
        }
        public override bool SetUnit(Unit targetUnit)
        {
            // Fails for null, for the current range unit, or for any unit missing from unitDic.
            if (targetUnit != null && Range.Unit != targetUnit)
            {
                if (unitDic.ContainsKey(targetUnit))
                {
                    // Target is rescaled from Unit before Range and InnerRange switch; unlike the
                    // mV channel, the digits stay unchanged here.
                    TargetInDisplayUnit = Unit.Convert(Target, Unit, targetUnit);
                    TRange.SetUnit(Range, targetUnit);
                    TRange.SetUnit(InnerRange, targetUnit);
                    // The variables copy the new range formatting so later values match it.
                    TVar.SetUnit(FilterVar, Range.Unit, Range.Digits, Range.Decimals);
                    TVar.SetUnit(TaredVar, Range.Unit, Range.Digits, Range.Decimals);
                    TVar.SetUnit(ScaledVar, Range.Unit, Range.Digits, Range.Decimals);
                    
                    // Saves the choice for future instances and for ProfileConfig.
                    ESChannelProfile.ESVUnitID = targetUnit.Id;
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
            // Converts a display value back to V, for example 500 with Range in mV gives 0.5;
            // amplitude, frequency and duty cycle stay zero.
            return (Unit.Convert(outputValueInDisplayUnit, Range.Unit, ElectricUnit.V));
        }
        public override bool SetProcessValues(params double[] processValues)
        {
            // The first element is read as V; for example 0.5 V with Range in mV becomes 500.
            var v = Unit.Convert(processValues[0], ElectricUnit.V, Range.Unit);
            if (SensorRawVar != null) TVar.SetValue(SensorRawVar, v, Range.Unit);
            if (SensorTrimmedVar != null) TVar.SetValue(SensorTrimmedVar, v, Range.Unit);
            TVar.SetValue(FilterVar, v, Range.Unit);
            TVar.SetValue(TaredVar, v, Range.Unit);
            var xf = TxferFunc;
            if (xf != null)
            {
                // TxferFunc must be a TStandardXferFunction. The value is converted from
                // InnerRange's unit into its input unit, then the scaled result keeps ScaledVar's
                // unit.
                v = Unit.Convert(v, InnerRange.Unit, (xf as TStandardXferFunction).InputUnit);
                v = xf.GetNominalOutput(v);
                TVar.SetValue(ScaledVar, v, ScaledVar.Unit);
            }
            else
                TVar.SetValue(ScaledVar, v, Range.Unit);

            // Notifications fire after all variables are set; the method always returns true.
            TriggerOnTaredVarChanged(TaredVar);
            TriggerOnProcessValueChanged();
            return true;
        }
        static ESSmallSpanVoltageChannel()
        {
            Dictionary<Unit, bool> AllMes = new Dictionary<Unit, bool>();
            // V and mV are the only units SetUnit will accept.
            AllMes.Add(ElectricUnit.V, true);
            AllMes.Add(ElectricUnit.mV, true);

            unitDic = AllMes;
        }
    }
}

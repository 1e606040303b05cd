/*
 * Runs a HART measurement channel on the electric meter module, where what is shown depends on the
 * process item currently selected on the shared HartService.Entity. Load sends the measure-item
 * command with a loop-power flag and, on success, opens the HART function and can save the choice
 * to the channel profile. Unit, Decimals, Range and the displayed texts all read the selected item
 * on each call, so RefreshTVarUnits (which ends in SetChannelRange) must run after that selection
 * changes. SetProcessValues takes a raw and a trimmed loop current, replaces the shown value with
 * the device PV unless loop current is selected, and raises the change events.
 */
namespace VALBERA.Module.ElectricM.Channels {
    using VALBERA.Core;
    using VALBERA.Module.Base;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Common;
    using VALBERA.Module.ElectricM.Hart;
    using VALBERA.Resources;
    using System;
    using System.Runtime.CompilerServices;
    using SelreFen.Application.Core;

    public class EMHartChannel : ElectricMChannel {
        /// <summary>
        /// Backing field for ConnectWiringType, whose setter raises HartConnectWireChangeEvent only
        /// when the value actually changes.
        /// </summary>
        private HartConnectWiringType _connectWireType;
        /// <summary>
        /// Trimmed loop current from processValues[1]; when the filter is running it holds the
        /// filtered result instead.
        /// </summary>
        private double _LoopCurrent;
        /// <summary>
        /// Unfiltered loop current from processValues[0], also written to SensorRawVar in mA.
        /// </summary>
        private double _LoopCurrentRaw;
        public event HartConnectWiringTypeChangeHandler HartConnectWireChangeEvent;
        private TVar _LoopCurrentVar = null;
        /// <summary>
        /// Used for the loop-current text and range resolution, and as Decimals whenever
        /// LoopCurrent is the selected item.
        /// </summary>
        protected int _LoopCurrentDecimals = 4;
        /// <summary>
        /// Fallback decimals for the other items; the Decimals getter overwrites it from the device
        /// resolution dictionary when that has an entry.
        /// </summary>
        protected int _Decimals = 4;

        /// <summary>
        /// Raw and nominal ranges are both −30 to 30 mA with 7 digits and hard limits at −31 and 31
        /// mA.
        /// </summary>
        public EMHartChannel() : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 6), "HART", FunctionType.HART, 2, new TRange("HART", 7, -30.0, 30.0, ElectricUnit.mA, "", new double?(-31.0), new double?(31.0), 7), new TRange("HART", 7, -30.0, 30.0, ElectricUnit.mA, "", new double?(-31.0), new double?(31.0), 7), ImagesManager.Channel.Hart, ImagesManager.Channel.Hart_Active) {
            base.InnerRange = new TRange("HART", 7, -30.0, 30.0, ElectricUnit.mA, "", new double?(-31.0), new double?(31.0), 7);
            // SetProcessValues writes one unprocessed value into the filtered, tared and scaled
            // variables, which matches every optional processing feature being switched off here.
            base.FilterSupport = false;
            base.StableSupport = false;
            base.TareSupport = false;
            base.StatisticSupport = false;
            base.ScaleSupport = false;
            base.StepSupport = false;
            base.SlopeSupport = false;
            // Loop power and wiring type start from the saved profile; assigning ConnectWiringType
            // can already raise the wiring event during construction.
            this.IsIPIR = EMChannelProfile.HARTLoopPower;
            this.ConnectWiringType = EMChannelProfile.HARTLoopPowerType;
            this._LoopCurrentVar = new TVar(base.Range);
            base.TaskName = StringsManager.GetString("Measure_HART");
        }

        public override bool Load(bool noSave, ChannelConfig config) {
            bool loopPowerEnabled = false;
            if (ElectricMChannel.OnGetLoopPowerEnabled != null) {
                loopPowerEnabled = ElectricMChannel.OnGetLoopPowerEnabled();
            }
            EMmAConfig mACfg = config as EMmAConfig;
            // Keeps the current loop-power state unless an EMmAConfig supplies one, so a null or
            // different config type leaves it unchanged.
            bool loopPower = this.IsIPIR;
            if (mACfg != null) {
                loopPower = mACfg.LoopPowerEnabled;
            }
            // If the meter rejects the command, no state, profile or event is touched and Load
            // returns false.
            if (ElectricityM.Commands.SetMeasureItem(base.ItemCode, false, loopPower)) {
                this.IsIPIR = loopPower;
                // Checked first so an already opened HART function is not enabled a second time.
                if (!HartService.Entity.HART.HARTFunctionOpened) HartService.Entity.HART.EnableHARTFunction(true);
                ElectricityM.Entity.LoopPowerEnabled = loopPower;
                // Loop-current resolution follows the mA channel; the setter also refreshes the
                // digits of SensorRawVar.
                this.LoopCurrentDecimals = ElectricityM.ChannelDic[FunctionType.mA].Decimals;
                // With noSave true, as when restoring, the profile keeps its earlier channel type
                // and loop-power value.
                if (!noSave) {
                    EMChannelProfile.ChannelType = FunctionType.HART;
                    EMChannelProfile.HARTLoopPower = this.IsIPIR;                    
                }
                // The config-changed notification is raised only when an EMmAConfig was passed in.
                if (mACfg != null)
                    base.TriggerOnChannelConfigChanged(config);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only an EMmAConfig and always loads with saving; any other type, or null,
        /// returns false without touching the meter.
        /// </summary>
        public override bool SetConfig(ChannelConfig config) {
            bool result = false;
            EMmAConfig mACfg = config as EMmAConfig;
            if (mACfg != null) {
                result = this.Load(false, mACfg);
            }
            return result;
        }

        /// <summary>
        /// Reapplies the current Unit to all four processed variables, using loop-current decimals
        /// or the item decimals, then rebuilds Range so both match the selected item.
        /// </summary>
        public void RefreshTVarUnits() {
            if (HartService.Entity.ProccessItem == HartProcessItem.LoopCurrent) {
                TVar.SetUnit(base.SensorTrimmedVar, this.Unit, this.Digits, this.LoopCurrentDecimals);
                TVar.SetUnit(base.FilterVar, this.Unit, this.Digits, this.LoopCurrentDecimals);
                TVar.SetUnit(base.TaredVar, this.Unit, this.Digits, this.LoopCurrentDecimals);
                TVar.SetUnit(base.ScaledVar, this.Unit, this.Digits, this.LoopCurrentDecimals);
            }
            else {
                TVar.SetUnit(base.SensorTrimmedVar, this.Unit, this.Digits, this.Decimals);
                TVar.SetUnit(base.FilterVar, this.Unit, this.Digits, this.Decimals);
                TVar.SetUnit(base.TaredVar, this.Unit, this.Digits, this.Decimals);
                TVar.SetUnit(base.ScaledVar, this.Unit, this.Digits, this.Decimals);
            }
            this.SetChannelRange();
        }

        /// <summary>
        /// Builds Range from the selected item; the resolution text is 0.1 raised to the decimals,
        /// so three decimals means steps of one thousandth.
        /// </summary>
        public void SetChannelRange() {
            HartService service = HartService.Entity;
            switch (service.ProccessItem) {
                case HartProcessItem.PV:
                    // PV takes its span and hard limits from the values the HART device reported.
                    base.Range = new TRange("PV", Digits, service.HartLRV, service.HartURV, service.PVUnit, Math.Pow(0.1, Decimals).ToString(), service.HartLowerLimit, service.HartUpperLimit);
                    break;
                case HartProcessItem.PVAO:
                    // Analog output is a fixed 4 to 20 mA span with hard limits at 3 and 22 mA.
                    base.Range = new TRange("PVAO", Digits, 4.0, 20.0, ElectricUnit.mA, Math.Pow(0.1, Decimals).ToString(), new double?(3.0), new double?(22.0));
                    break;
                case HartProcessItem.PercentOfRange:
                    base.Range = new TRange("PercentOfRange", Digits, 0.0, 100.0, new TextualUnit("%"), Math.Pow(0.1, Decimals).ToString(), new double?(-5.0), new double?(105.0));
                    break;
                case HartProcessItem.LoopCurrent:
                    // Shares the PVAO label and the 4 to 20 mA span, but its resolution follows
                    // LoopCurrentDecimals.
                    base.Range = new TRange("PVAO", Digits, 4.0, 20.0, ElectricUnit.mA, Math.Pow(0.1, this.LoopCurrentDecimals).ToString(), new double?(3.0), new double?(22.0));
                    break;
                case HartProcessItem.SV:
                    // Secondary, tertiary, fourth and static variables have no known span, so
                    // their bounds and limits are NaN.
                    base.Range = new TRange("SV", Digits, double.NaN, double.NaN, service.SVUnit, Math.Pow(0.1, Decimals).ToString(), new double?(double.NaN), new double?(double.NaN));
                    break;
                case HartProcessItem.TV:
                    base.Range = new TRange("TV", Digits, double.NaN, double.NaN, service.TVUnit, Math.Pow(0.1, Decimals).ToString(), new double?(double.NaN), new double?(double.NaN));
                    break;
                case HartProcessItem.FV:
                    base.Range = new TRange("FV", Digits, double.NaN, double.NaN, service.FVUnit, Math.Pow(0.1, Decimals).ToString(), new double?(double.NaN), new double?(double.NaN));
                    break;
                case HartProcessItem.Travel:
                    base.Range = new TRange("Travel", Digits, 0.0, 100.0, new TextualUnit("%"), Math.Pow(0.1, Decimals).ToString(), new double?(-5.0), new double?(105.0));
                    break;
                case HartProcessItem.Setpoint:
                    base.Range = new TRange("Setpoint", Digits, 0.0, 100.0, new TextualUnit("%"), Math.Pow(0.1, Decimals).ToString(), new double?(-5.0), new double?(105.0));
                    break;
                case HartProcessItem.StaticPV:
                    base.Range = new TRange("StaticPV", Digits, double.NaN, double.NaN, service.StaticPVUnit, Math.Pow(0.1, Decimals).ToString(), new double?(double.NaN), new double?(double.NaN));
                    break;
                default:
                    base.Range = new TRange("", Digits, double.NaN, double.NaN, Unit.Empty, Math.Pow(0.1, Decimals).ToString(), new double?(double.NaN), new double?(double.NaN));
                    break;
            }
        }

        /// <summary>
        /// Needs at least two values: index 0 is raw loop current and index 1 trimmed loop current;
        /// index 1 of the caller's array is overwritten when another item is selected.
        /// </summary>
        public override bool SetProcessValues(params double[] processValues) {
            this._LoopCurrentRaw = processValues[0];
            this._LoopCurrent = processValues[1];
            TVar.SetValue(base.SensorRawVar, processValues[0], ElectricUnit.mA);
            Unit unit = this.Unit;
            double lRV = LRV;
            double uRV = URV;
            HartService service = HartService.Entity;
            if (service.ProccessItem != HartProcessItem.LoopCurrent)
                processValues[1] = service.HartPVValue;
            TVar.SetValue(base.SensorTrimmedVar, processValues[1], unit);
            // Captured before filtering, so the filter only changes LoopCurrent and never the
            // values written to the variables below.
            double shownValue = processValues[1];
            if (VALBERA.Core.Settings.OverRangeProfile.ApplyFielbusOverrangeAlarm) {
                // Over-range widens the span by configured fractions; with LRV 4, URV 20 and a low
                // fraction of 0.1, anything below 4 − 16 × 0.1 = 2.4 is flagged.
                base.IsOverRange = (base.SensorTrimmedVar.Value < (lRV - (Math.Abs(uRV - lRV) * VALBERA.Core.Settings.OverRangeProfile.FieldbusLowLimit))) || (base.SensorTrimmedVar.Value > (uRV + (Math.Abs(uRV - lRV) * VALBERA.Core.Settings.OverRangeProfile.FieldbusHighLimit)));
                base.IsOverRangeAlarm = (base.SensorTrimmedVar.Value < (lRV - (Math.Abs(uRV - lRV) * VALBERA.Core.Settings.OverRangeProfile.FieldbusLowLowLimit))) || (base.SensorTrimmedVar.Value > (uRV + (Math.Abs(uRV - lRV) * VALBERA.Core.Settings.OverRangeProfile.FieldbusHighHighLimit)));
            }
            if (this.Filter.IsRunning)
                this._LoopCurrent = this.Filter.GetFilterResult(this._LoopCurrent, 16.0);
            TVar.SetValue(base.FilterVar, shownValue, unit);
            TVar.SetValue(base.TaredVar, shownValue, unit);
            TVar.SetValue(base.ScaledVar, shownValue, unit);
            // Events are raised only after all variables hold the new value, so listeners see a
            // consistent set.
            base.TriggerOnTaredVarChanged(base.TaredVar);
            base.TriggerOnProcessValueChanged();
            return true;
        }

        /// <summary>
        /// Loop-power state; it starts from the profile and is changed only by a successful Load.
        /// </summary>
        public bool IsIPIR { get; private set; } = false;

        public HartConnectWiringType ConnectWiringType {
            get {
                return this._connectWireType;
            }

            set {
                if (this._connectWireType != value) {
                    this._connectWireType = value;
                    if (this.HartConnectWireChangeEvent != null) {
                        this.HartConnectWireChangeEvent(this._connectWireType);
                    }
                }
            }
        }

        /// <summary>
        /// Snapshot of the live loop-power state, whereas ProfileConfig reflects the saved value,
        /// which can differ after a Load with noSave.
        /// </summary>
        public override ChannelConfig CurrentConfig {
            get {
                return new EMmAConfig(this.IsIPIR);
            }
        }

        public override ChannelConfig ProfileConfig {
            get {
                return new EMmAConfig(EMChannelProfile.HARTLoopPower);
            }
        }

        public double LoopCurrent {
            get {
                return this._LoopCurrent;
            }
            internal set {
                this._LoopCurrent = value;
            }
        }

        public double LoopCurrentRaw {
            get {
                return this._LoopCurrentRaw;
            }
            set {
                this._LoopCurrentRaw = value;
            }
        }

        /// <summary>
        /// The setter refreshes SensorRawVar digits with Decimals, which equals this value only
        /// while LoopCurrent is selected.
        /// </summary>
        public int LoopCurrentDecimals {
            get {
                return this._LoopCurrentDecimals;
            }
            set {
                this._LoopCurrentDecimals = value;
                TVar.SetDigits(base.SensorRawVar, this.Digits, this.Decimals);
            }
        }

        public string LoopCurrentText {
            get {
                return TextFormat.Format(this.LoopCurrent, this.LoopCurrentDecimals);
            }
        }

        /// <summary>
        /// Shows loop current with its own decimals when selected, otherwise the device PV value
        /// with the item decimals.
        /// </summary>
        public override string PVText {
            get {
                return (HartService.Entity.ProccessItem == HartProcessItem.LoopCurrent) ? TextFormat.Format(this.LoopCurrent, this.LoopCurrentDecimals) : TextFormat.Format(HartService.Entity.HartPVValue, this.Decimals);
            }
        }

        /// <summary>
        /// While another item is the main value, loop current in mA is shown as the secondary line.
        /// </summary>
        public override bool SVVisible {
            get {
                return (HartService.Entity.ProccessItem != HartProcessItem.LoopCurrent);
            }
        }

        public override string SVItemText {
            get {
                return (this.SVVisible ? "mA" : string.Empty);
            }
        }

        public override string SVText {
            get {
                return (this.SVVisible ? TextFormat.Format(this.LoopCurrent, this.LoopCurrentDecimals) : string.Empty);
            }
        }

        /// <summary>
        /// Reading this has a side effect: a matching resolution entry is copied into _Decimals,
        /// and a missing entry leaves the last cached value in place.
        /// </summary>
        public override int Decimals {
            get {
                HartService entity = HartService.Entity;
                if (entity.ProccessItem == HartProcessItem.LoopCurrent) {
                    return this._LoopCurrentDecimals;
                }
                string pVName = this.GetPVName();
                if ((HartService.Entity.DictProcessVariableResolution != null) && HartService.Entity.DictProcessVariableResolution.ContainsKey(pVName)) {
                    this._Decimals = (int) HartService.Entity.DictProcessVariableResolution[pVName];
                }
                return this._Decimals;
            }
        }

        /// <summary>
        /// Maps the selected item to its key in the resolution dictionary; items not listed fall
        /// back to "PV".
        /// </summary>
        private string GetPVName() {
            switch (HartService.Entity.ProccessItem) {
                case HartProcessItem.PV:
                    return "PV";

                case HartProcessItem.SV:
                    return "SV";

                case HartProcessItem.TV:
                    return "TV";

                case HartProcessItem.FV:
                    return "FV";

                case HartProcessItem.StaticPV:
                    return "StaticPV";

                case HartProcessItem.PVAO:
                    return "PVAO";

                case HartProcessItem.LoopCurrent:
                    return "LoopCurrent";

                case HartProcessItem.PercentOfRange:
                    return "PercentOfRange";

                case HartProcessItem.Travel:
                    return "Travel";

                case HartProcessItem.Setpoint:
                    return "Setpoint";
            }
            return "PV";
        }

        public int PvDecimals {
            get {
                return this.Decimals;
            }
            // For loop current the value is pushed to the mA channel only when it is 4 or fewer
            // and that channel exists; otherwise it updates the resolution dictionary only if the
            // key already exists.
            set {
                HartService entity = HartService.Entity;
                if (entity.ProccessItem == HartProcessItem.LoopCurrent) {
                    this._LoopCurrentDecimals = value;
                    if ((this._LoopCurrentDecimals <= 4) && ElectricityM.ChannelDic.ContainsKey(FunctionType.mA)) {
                        ElectricityM.ChannelDic[FunctionType.mA].Decimals = this._LoopCurrentDecimals;
                    }
                }
                else {
                    this._Decimals = value;
                    string pVName = this.GetPVName();
                    if ((HartService.Entity.DictProcessVariableResolution != null) && HartService.Entity.DictProcessVariableResolution.ContainsKey(pVName)) {
                        HartService.Entity.DictProcessVariableResolution[pVName] = (byte) this._Decimals;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed at 7 digits; assignments are ignored.
        /// </summary>
        public override int Digits {
            get {
                return 7;
            }
            set {
            }
        }

        /// <summary>
        /// Shows the selected item's text only while a HART device is connected, otherwise the
        /// channel name.
        /// </summary>
        public override string ItemText {
            get {
                if (HartService.Entity.IsHartConnected) {
                    return HartService.Entity.ProccessItemText;
                }
                return base.Name;
            }
        }

        public override string RangeText {
            get {
                return StringsManager.GetString("HART_Polling");
            }
        }

        public override string RangeTextWithoutUnit {
            get {
                return base.Name;
            }
        }

        /// <summary>
        /// Unit follows the selected item: device-reported units for PV, SV, TV, FV and static PV,
        /// mA for analog output and loop current, percent for the rest.
        /// </summary>
        public override Unit Unit {
            get {
                HartService service = HartService.Entity;
                switch (service.ProccessItem) {
                    case HartProcessItem.PV:
                        return service.PVUnit;

                    case HartProcessItem.SV:
                        return service.SVUnit;

                    case HartProcessItem.TV:
                        return service.TVUnit;

                    case HartProcessItem.FV:
                        return service.FVUnit;

                    case HartProcessItem.StaticPV:
                        return service.StaticPVUnit;

                    case HartProcessItem.PVAO:
                    case HartProcessItem.LoopCurrent:
                        return ElectricUnit.mA;

                    case HartProcessItem.PercentOfRange:
                        return new TextualUnit("%");

                    case HartProcessItem.Travel:
                    case HartProcessItem.Setpoint:
                        return new TextualUnit("%");
                }
                return Unit.Empty;
            }
        }

        /// <summary>
        /// Signature of HartConnectWireChangeEvent, which receives the new wiring type.
        /// </summary>
        public delegate void HartConnectWiringTypeChangeHandler(HartConnectWiringType type);
    }
}

/*
 * Provides the ±300 mV measurement channel of the electric meter module. The constructor fixes the
 * nominal span, takes its over-range limits from settings and its decimals from the channel
 * settings. Load sends the measure-item command with the loop-power state from the optional hook,
 * and Zero and CancelZero pass the zero request to the meter.
 */
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Resources;
using System;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Profile;

namespace VALBERA.Module.ElectricM.Channels {

    public class EMMilliVoltageChannel : ElectricMChannel {
        public override bool ZeroEnable {
            get {
                return true;
            }
        }

        public override string ItemText {
            get {
                // When a transfer function is set, the item text shows the scaled output range and
                // unit instead of the channel name.
                if (this._tXferFunction != null) {
                    return (TextConverter.FormatRange((float) this.ChannelSettings.ScaleConfig.OutputLrv, (float) this.ChannelSettings.ScaleConfig.OutputUrv, this.ChannelSettings.ScaleConfig.OutputDecimals) + this.ChannelSettings.ScaleConfig.OutputUnitName);
                }
                return base.Name;
            }
        }

        public EMMilliVoltageChannel() : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 2), "(-300~300)mV", FunctionType.mV, 1, new TRange("mV", 8, -300.0, 300.0, ElectricUnit.mV, "", new double?(-310.0), new double?(310.0), 8), new TRange("mV", 8, -300.0, 300.0, ElectricUnit.mV, "", new double?(-310.0), new double?(310.0), 8), ImagesManager.Channel.mVIn, ImagesManager.Channel.mVIn_Active) {
            base.InnerRange = new TRange("mV", 8, -300.0, 300.0, ElectricUnit.mV, "", new double?(VALBERA.Core.Settings.ChannelOverRangeLimitConfig.EM_mV_LRV), new double?(VALBERA.Core.Settings.ChannelOverRangeLimitConfig.EM_mV_URV), 8);
            base.TaskName = StringsManager.GetString("Measure_Millivolt");
            this.Digits = 8;
            this.Decimals = (this.ChannelSettings as ElectricMChannelSettings).Decimals;
        }

        public override bool Load(bool noSave, ChannelConfig config) {
            bool loopPowerEnabled = false;
            // Without a registered hook, loop power is sent as disabled.
            if (ElectricMChannel.OnGetLoopPowerEnabled != null) {
                loopPowerEnabled = ElectricMChannel.OnGetLoopPowerEnabled();
            }
            if (ElectricityM.Commands.SetMeasureItem(base.ItemCode, false, loopPowerEnabled)) {
                if (!noSave) {
                    EMChannelProfile.ChannelType = FunctionType.mV;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zeroing is refused without contacting the meter when the trimmed reading exceeds 6 in
        /// magnitude; a reading of 7.2 returns false, while −5 sends the zero command.
        /// </summary>
        public override bool Zero() {
            return (!(Math.Abs(base.SensorTrimmedVar.Value) > 6.0) && ElectricityM.Commands.Zero(false));
        }

        /// <summary>
        /// Sends the same command as Zero, with true to undo the zero.
        /// </summary>
        public override bool CancelZero() {
            return ElectricityM.Commands.Zero(true);
        }
    }
}

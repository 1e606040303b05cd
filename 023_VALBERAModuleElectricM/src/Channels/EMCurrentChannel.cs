/*
 * Defines the milliamp input channel of the electric measurement module. It registers a fixed -30
 * to 30 range and switches the module hardware to current measurement when loaded. It then records
 * that choice in EMChannelProfile and turns off the HART function if it is open. Zeroing reaches
 * the module only when the present trimmed reading is near zero.
 */
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using System;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using VALBERA.Resources;
using VALBERA.Module.Base;
using VALBERA.Core.Settings;

namespace VALBERA.Module.ElectricM.Channels
{
    public class EMCurrentChannel : ElectricMChannel
    {

        public override bool ZeroEnable { get { return true; } }
        public override string ItemText
        {
            get
            {
                if (_tXferFunction != null)
                {
                    // With a transfer function set, the text shows the scaled output range and
                    // unit from the channel settings instead of the plain name.
                    return TextConverter.FormatRange((float)ChannelSettings.ScaleConfig.OutputLrv, (float)ChannelSettings.ScaleConfig.OutputUrv, ChannelSettings.ScaleConfig.OutputDecimals) + ChannelSettings.ScaleConfig.OutputUnitName;
                }
                return base.Name;
            }
        }

        public EMCurrentChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 0), "(-30~30)mA", FunctionType.ElectircM_ElectircIn_mA, (int)ElectricityM.ItemCodes.Current,
            new TRange("mA", 8, -30d, 30d, ElectricUnit.mA, "", -31d, 31d, 8),
            new TRange("mA", 8, -30d, 30d, ElectricUnit.mA, "", -31d, 31d, 8),
            ImagesManager.Channel.mAIn,
            ImagesManager.Channel.mAIn_Active)
        {
            // The inner range reuses the -30 to 30 span but takes its over-range limits from
            // ChannelOverRangeLimitConfig, not the fixed -31 and 31 given to the base.
            InnerRange = new TRange("mA", 8, -30d, 30d, ElectricUnit.mA, "", ChannelOverRangeLimitConfig.EM_mA_LRV, ChannelOverRangeLimitConfig.EM_mA_URV, 8);
            this.TaskName = StringsManager.GetString("Measure_Current");
            Digits = 8;

            Decimals = (ChannelSettings as ElectricMChannelSettings).Decimals;
        }

        public override bool SetConfig(ChannelConfig config)
        {
            bool result = false;
            // Only an EMmAConfig is accepted; a null or any other config returns false without
            // sending a command.
            EMmAConfig mACfg = config as EMmAConfig;
            if (mACfg != null)
            {
                result = Load(false, mACfg);
            }
            return result;
        }

        public override bool Load(bool noSave, ChannelConfig config)
        {
            bool b=false;
            // Loop power stays off unless a handler is attached and reports it enabled.
            if (OnGetLoopPowerEnabled != null) b = OnGetLoopPowerEnabled();
            if (ElectricityM.Commands.SetMeasureItem(this.ItemCode, false, b))
            {
                EMChannelProfile.ChannelType = FunctionType.ElectircM_ElectircIn_mA;
                if (Hart.HartService.Entity.HART.HARTFunctionOpened) Hart.HartService.Entity.HART.EnableHARTFunction(false);
                return true;
            }
            return false;
        }

        public override bool Zero()
        {
            // Example: a reading of 0.5 or -0.5 sends the zero command, while 0.7 returns false
            // and nothing is sent.
            if (Math.Abs(SensorTrimmedVar.Value) > 0.6)
            {
                return false;
            }
            return ElectricityM.Commands.Zero(false);
        }

        public override bool CancelZero()
        {
            return ElectricityM.Commands.Zero(true);
        }
    }
}

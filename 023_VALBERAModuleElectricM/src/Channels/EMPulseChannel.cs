/*
 * Wraps the electric tester's pulse-count measurement as a channel whose one setting is the
 * counting edge, held in IsRisingEdge. Load is the only path that changes that setting: it sends
 * the measure item, edge and loop-power flag to the device, and only on success updates the
 * channel, optionally persists to EMChannelProfile, and raises the config-changed event.
 * CurrentConfig reflects the live edge while ProfileConfig reflects the persisted one, so they
 * differ after a Load with noSave set.
 */
using System;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricM.Channels
{
    /// <summary>
    /// 电检仪的脉冲通道
    /// </summary>
    public class EMPulseChannel : ElectricMChannel
    {
        /// <summary>
            /// Gets or sets DG上升刷新电流表
            /// </summary>
        public bool IsRisingEdge { get; private set; }

        /// <summary>
        /// A new config object is built on every read, so callers cannot change the channel through
        /// it.
        /// </summary>
        public override ChannelConfig CurrentConfig
        {
            get
            {
                return new EMPulseConfig(IsRisingEdge);
            }
        }

        public override ChannelConfig ProfileConfig
        {
            get
            {
                return new EMPulseConfig(EMChannelProfile.IsRisingEdge);
            }
        }
        public override string ItemText
        {
            get
            {
                return this.Name;
            }
        }
        public override bool ZeroEnable
        {
            get
            {
                return true;
            }
        }

        #region 构造方法
        /// <summary>
        /// Display and input ranges both span 0 to 9999999 with 7 digits, while InnerRange below
        /// takes its limits from the over-range settings.
        /// </summary>
        public EMPulseChannel()
            : base(new Guid(0, 100, 1, 0, 0, 0, 0, 0, 0, 0, 4), "(0~9999999)", FunctionType.Pulse, 5,
            new VALBERA.Module.Common.TRange("", 7, 0, 9999999, Unit.Empty, "", 0, 9999999, 7),
            new VALBERA.Module.Common.TRange("", 7, 0, 9999999, Unit.Empty, "", 0, 9999999, 7),
            VALBERA.Resources.ImagesManager.Channel.Ch_PlusIn, VALBERA.Resources.ImagesManager.Channel.Ch_PlusIn_Active)
        {
            this.StatisticSupport = this.FilterSupport = this.ScaleSupport = false;
            InnerRange = new Common.TRange("", 7, 0, 9999999, Unit.Empty, "", Core.Settings.ChannelOverRangeLimitConfig.EM_Pulse_LRV, Core.Settings.ChannelOverRangeLimitConfig.EM_Pulse_URV, 7);
            // The edge is only copied from the profile here, not sent to the device; it reaches
            // the hardware only when Load runs.
            IsRisingEdge = EMChannelProfile.IsRisingEdge;
            this.TaskName = StringsManager.GetString("Pulse");
        }
        #endregion

        #region 设置、加载和归零

        public override bool SetConfig(ChannelConfig config)
        {
            return SetConfig(false, config);
        }

        /// <summary>
        /// Any config that is not an EMPulseConfig, null included, returns false and sends no
        /// device command.
        /// </summary>
        public bool SetConfig(bool noSave, ChannelConfig config)
        {
            bool isSetValue = false;
            EMPulseConfig setting = config as EMPulseConfig;
            if (setting != null)
            {
                isSetValue = this.Load(noSave, setting);
            }
            return isSetValue;
        }
        public override bool Load(bool noSave, ChannelConfig config)
        {
            EMPulseConfig setting = config as EMPulseConfig;
            // A null or foreign config re-sends the current edge, so Load can be used to reapply
            // the present setting.
            bool isRisingEdge = setting == null ? IsRisingEdge : setting.IsRisingEdge;
            bool isEnabled = false;
            // With no handler attached, loop power is reported to the device as disabled.
            if (OnGetLoopPowerEnabled != null)
                isEnabled = OnGetLoopPowerEnabled();

            if (VALBERA.Module.ElectricM.ElectricityM.Commands.SetMeasureItem(this.ItemCode, isRisingEdge, isEnabled))
            {
                this.IsRisingEdge = isRisingEdge;
                // With noSave set, the device and the channel change but the profile keeps the old
                // edge, which ProfileConfig then still reports.
                if (!noSave)
                {
                    EMChannelProfile.ChannelType = FunctionType.Pulse;
                    EMChannelProfile.IsRisingEdge = this.IsRisingEdge;
                }
                // The event fires only for a real EMPulseConfig, not when the current edge was
                // reapplied.
                if (setting != null)
                    this.TriggerOnChannelConfigChanged(config);

                return true;
            }
            else
                return false;
        }

        public override bool Zero()
        {
            return VALBERA.Module.ElectricM.ElectricityM.Commands.Zero(false);
        }
        #endregion
    }
}

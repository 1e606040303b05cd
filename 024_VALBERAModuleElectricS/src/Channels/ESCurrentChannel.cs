/*
 * Models the mA source channel of the electric source box and adds a valve sub-mode on top of the
 * shared source-channel behaviour. Switching Mode to Valve narrows Range to 3.8–21 mA. It then
 * either re-sends the remembered mA value or stores the present process value as that value.
 * Switching back to Common stops all outputs and restores the 0–25 mA range. The base class reads
 * Mode and writes Output_mA_Value when outputs stop, slopes stop or auto-step exits, so the
 * remembered value follows the last live value. A battery-status handler keeps a signed or
 * absolute battery current in a field.
 */
using System;
using System.Linq;
using System.Text;
using VALBERA.Module.Base;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Conversion;
using SelreFen.Application.Core;

using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.Module.Testing;
using VALBERA.Resources;

namespace VALBERA.Module.ElectricS.Channels
{
    public class ESCurrentChannel : ElectricSChannel
    {
        /// <summary>
        /// Upper value of the Common-mode range; the constructor uses it for both Range and
        /// InnerRange, which gives 0–25 mA.
        /// </summary>
        private const double BATTERY_CURRENT_URV = 25;
        private const double BATTERY_CURRENT_LRV = 18;

        /// <summary>
        /// Starts at 3.8, the lower clamp of Output_mA_Value, so valve mode has an in-range value
        /// before any is stored.
        /// </summary>
        private double _output_mA_Value = 3.8;

        public override string ItemText
        {
            get
            {
                // With scaling active, the item shows the scaled output range and its unit instead
                // of the channel name.
                if (_tXferFunction != null)
                {
                    return TextConverter.FormatRange((float)ChannelSettings.ScaleConfig.OutputLrv, (float)ChannelSettings.ScaleConfig.OutputUrv, ChannelSettings.ScaleConfig.OutputDecimals) + ChannelSettings.ScaleConfig.OutputUnitName;
                }
                else
                {
                    return Name;
                }
            }
        }

        /// <summary>
        /// when ESCurrentChannel mode = CurrentMode.valve, value readed from ES Box filed:Current_mA_Value
        /// remark; can't use PV.Value instead ,because when changing channel profiles,this modeule can't receive PV from BOX
        /// </summary>
        public double Output_mA_Value
        {
            get { return _output_mA_Value; }
            set
            {
                // Clamps into 3.8–21 mA: for example 2.0 stores 3.8, 22.5 stores 21 and 12.0 is
                // kept as 12.0.
                if (value < 3.8)
                {
                    _output_mA_Value = 3.8;
                }
                else if(value>21)
                {
                    _output_mA_Value = 21;
                }
                else
                {
                    _output_mA_Value = value;
                }
            }
        }

        public ESCurrentChannel()
            : base(
            new Guid(0, 0x64, 1, 0, 0, 0, 0, 0, 0, 0, 0x14), "(0~25)mA", FunctionType.Source__mA, 1,new TRange("mA", 6, 0,BATTERY_CURRENT_URV, ElectricUnit.mA, "", 0, BATTERY_CURRENT_URV, 6),
            VALBERA.Resources.ImagesManager.Channel.mAOut, VALBERA.Resources.ImagesManager.Channel.mAOut_Active)
        {
            // InnerRange stays 0–25 mA in both modes, while the Mode setter swaps Range.
            InnerRange = new TRange("mA", 6, 0, BATTERY_CURRENT_URV, ElectricUnit.mA, "", 0, BATTERY_CURRENT_URV, 6);
            TaskName = VALBERA.Resources.StringsManager.GetString("Measure_Current");            
        }

        private CurrentMode _Mode = CurrentMode.Common;

        /// <summary>
        /// Get or Set the sub mode of Current Channel
        /// </summary>
        public CurrentMode Mode
        {
            get { return _Mode; }
            set
            {
                // Assigning the current mode again does nothing, so no output is restarted and no
                // config-changed event fires.
                if (!_Mode.Equals(value))
                {
                    _Mode = value;

                    switch (value)
                    {
                        case CurrentMode.Valve:
                            // A process value outside 3.8–21 is not a valid valve value, so the
                            // stored value is output instead. Otherwise the present value becomes
                            // the stored one.
                            if (PV.Value < 3.8 || PV.Value > 21)
                            {
                                StartOutput(Output_mA_Value);
                            }
                            else
                            {
                                Output_mA_Value = PV.Value;
                            }
                            Range = new TRange("mA", 6, 3.8, 21, ElectricUnit.mA, "", 3.8, 21, 6);
                            break;
                        case CurrentMode.Common:
                            // Runs after _Mode is already Common, so the valve checks in the base
                            // StopAllOutputs and CloseOutput do not apply. With no slope or
                            // auto-step active, a zero output is sent to the box.
                            StopAllOutputs();
                            Range = new TRange("mA", 6, 0, BATTERY_CURRENT_URV, ElectricUnit.mA, "", 0, BATTERY_CURRENT_URV, 6);
                            break;
                    }
                    // Fires after Range has been replaced, so listeners see the new mode's range.
                    TriggerOnChannelConfigChanged(CurrentConfig);
                }
            }
        }

        #region 电池
        int batteryCurrentValue = 0;
        bool offStatus = false;
        private void CheckStatus(bool isCheck)
        {
            // Unsubscribes first so that repeated calls with true never attach the handler twice.
            VALBERA.Core.Power.PowerManager.OnBatteryStatusInfoChanged -= new VALBERA.Core.Power.OnBatteryStatusInfoChangedHandler(PowerManager_OnBatteryStatusInfoChanged);
            if (isCheck)
            {
                VALBERA.Core.Power.PowerManager.OnBatteryStatusInfoChanged += new VALBERA.Core.Power.OnBatteryStatusInfoChangedHandler(PowerManager_OnBatteryStatusInfoChanged);
            }
        }

        /// <summary>
        /// 电池信息变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="batInfo"></param>
        private void PowerManager_OnBatteryStatusInfoChanged(object sender, VALBERA.Core.Power.BatteryStatusInfo batInfo)
        {
            int currentValue = batInfo.Current;
            // When the sign flips, the signed reading is stored; otherwise the absolute value is
            // stored only while the field is 0. For example, from 0 a reading of -300 stores 300,
            // a following 500 keeps 300, and a following -200 stores -200.
            if ((currentValue > 0 && batteryCurrentValue < 0) || (currentValue < 0 && batteryCurrentValue > 0))
            {
                batteryCurrentValue = currentValue;
            }
            else
            {
                int currentV = System.Math.Abs(batInfo.Current);
                if (batteryCurrentValue == 0)
                {
                    batteryCurrentValue = currentV;
                }
            }
        }
        #endregion
    }
}

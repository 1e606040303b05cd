/*
 * Opens the settings dialog that matches a channel's function type and, when the user confirms
 * with OK, applies the result to the channel. Most branches pass the channel's current
 * configuration into a dialog and hand the edited configuration to SetConfig, returning its
 * result. The electric branch instead writes decimals and filter settings straight onto the
 * channel. Cancelled dialogs, types without a dialog and a caught pressure exception all end in
 * true, so false comes only from a save step that reported failure.
 */
using System;
using VALBERA.Module.ADCurrent.Channels;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Fieldbus;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.Module.Temperature.Channels;
using VALBERA.UI.Base.SettingForms;
using SelreFen.IO.Log;

namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// 通道设置对话框管理者
    /// </summary>
    public static class ChannelSettingFormsMannager
    {
        /// <summary>
        /// 按当前通道的类型显示设置对话框
        /// </summary>
        /// <param name="CurrentChannel">当前的通道</param>
        /// <returns></returns>
        public static bool ShowSettingForm(BaseChannel CurrentChannel)
        {
            // 根据通道功能不同，打开不同的设置界面

            switch (CurrentChannel.FunctionType)
            {
                // 电学窗口
                case FunctionType.Voltage:
                case FunctionType.Current:
                case FunctionType.Frequency:
                case FunctionType.Resistance:
                    // These four types are expected to be ElectricMChannel instances, because the
                    // confirmed values are written onto that class directly rather than passed
                    // through SetConfig.
                    using (var dialog = new ElectricSettingForm(CurrentChannel))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            (CurrentChannel as ElectricMChannel).Decimals = dialog.Decimals;
                            (CurrentChannel as ElectricMChannel).FilterSignal = dialog.FilterSignal;
                            // Returns true without calling SetConfig, since nothing here can
                            // report a failed save.
                            return true;
                        }
                    break;
                
                // 电脉冲测量
                case FunctionType.EMPulse:
                    // The current config is passed as an EMPulseConfig, and the value the dialog
                    // exposes on OK is what the channel receives.
                    using(var dialog = new EMPulseSettingFrom(CurrentChannel.CurrentConfig as EMPulseConfig))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(dialog.EMPulseConfig);
                        }
                    break;
                case FunctionType.EMVU:   // 电Voltage/Current转脉冲 
                    break;              // 这种类型的通道不需要设置参数

                // ES频率
                case FunctionType.ESFrequency:
                    // The ES frequency and pulse dialogs also get ElectricityS.Entity.isES2, read
                    // from the shared ElectricityS instance when the dialog opens. The pulse
                    // dialog uses it to show or hide its wave shape row.
                    using (var dialog = new ESFrequencySettingFrom(CurrentChannel.CurrentConfig as ESFrequencyConfig,ElectricityS.Entity.isES2))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(dialog.ESFrequencyConfig); 
                        }
                    break;
                
                // ES脉冲
                case FunctionType.ESPulse:
                    using (var dialog = new ESPulseSettingForm(CurrentChannel.CurrentConfig as ESPulseConfig,ElectricityS.Entity.isES2))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
                        { 
                            return CurrentChannel.SetConfig(dialog.ESPulseConfig); 
                        }
                    break;

                // ES电压/电流量程
                case FunctionType.ESVoltageRange:
                case FunctionType.ESCurrentRange:
                case FunctionType.ES2VUnitRange:
                    // Voltage range, current range and ES2 unit range share one dialog and the
                    // ESVUnitConfig type.
                    using (var dialog = new Es2VUnitSettingForm(CurrentChannel.CurrentConfig as ESVUnitConfig)) 
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(dialog.Config);
                        }
                    break;

                // 温度
                case FunctionType.Thermocouple:
                case FunctionType.Thermocouple_A:
                    // The flag is true only for Thermocouple_A, so one dialog serves both
                    // thermocouple variants.
                    using (var dialog = new TCSettingForm(CurrentChannel.CurrentConfig as TCConfig, CurrentChannel.FunctionType == FunctionType.Thermocouple_A))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The confirmed config and function type go to the ChannelManager
                            // singleton's SetChannelUnknow_ExtCjcEnabled only after the channel
                            // has accepted them. If SetConfig fails, the manager is left unchanged
                            // and false is returned.
                            if (CurrentChannel.SetConfig(dialog.Config))
                            {
                                ChannelManager.Entity.SetChannelUnknow_ExtCjcEnabled(CurrentChannel.FunctionType, dialog.Config);
                                return true;
                            }
                            else
                                return false;
                        }
                    break;
                case FunctionType.RTD:
                case FunctionType.RTD_A:
                    // As with thermocouples, the flag is true only for RTD_A.
                    using (var dialog = new RTDSettingForm(CurrentChannel.CurrentConfig as RTDConfig, CurrentChannel.FunctionType == FunctionType.RTD_A))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(dialog.Config);
                        }
                    break;

                // 压力
                case FunctionType.PressureA:
                case FunctionType.PressureM:
                case FunctionType.PressureE2:
                    // Only this branch catches exceptions. A failure while building, showing or
                    // applying the dialog is logged with its message and stack trace, and the
                    // method then returns true.
                    try
                    {
                        using (var dialog = new PressureSettingFrom(CurrentChannel.CurrentConfig as PressureConfig))
                        {
                            // The channel is assigned, then LayoutForm runs, and both happen
                            // before ShowDialog.
                            dialog.Pressurechannel = CurrentChannel as PressureChannel;
                            dialog.LayoutForm();

                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // result starts true and is combined with each save step using &=.
                                // That operator does not short-circuit, so SetConfig still runs
                                // after SetPMRate fails. Example: a rate result of false and a
                                // config result of true give true & false & true = false.
                                bool result = true;
                                // An index of -1 skips the range step. Any other index selects
                                // that range in AutoRangeManager and resets DataStatisticFunc if
                                // one exists. This happens before any save, so it stays in effect
                                // even if a save fails.
                                int index = dialog.GetMultiRangeIndex();
                                if (index != -1)
                                {
                                    (CurrentChannel as PressureChannel).AutoRangeManager.SetSelectRanges(index);
                                    if ((CurrentChannel as PressureChannel).DataStatisticFunc != null)
                                        (CurrentChannel as PressureChannel).DataStatisticFunc.Reset();
                                }

                                
                                if (PressureModule.isSupportRateSetting((PressureModule)CurrentChannel))
                                {
                                    result &= ((PressureModule)CurrentChannel).SetPMRate(dialog.Config.PMReadingRate);
                                }

                                result &= CurrentChannel.SetConfig(dialog.Config);
                                return result;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteInfo(typeof(int), "eeror: " + ex.Message + ex.StackTrace);
                    }
                    break;


                //差压
                case FunctionType.DifferentialPressure:
                case FunctionType.DifferentialPressureM:
                case FunctionType.DifferentialPressureE2:
                    // Differential pressure follows the same order as pressure (set the channel,
                    // then LayoutForm, then ShowDialog). It has no range, rate or exception
                    // handling, so SetConfig alone decides the result.
                    using (var dialog = new DifferentialPressureSettingForm(CurrentChannel.CurrentConfig as PressureConfig))
                    {
                        dialog.Pressurechannel = CurrentChannel as PressureChannel;
                        dialog.LayoutForm();

                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            bool result = true;                               
                            result &= CurrentChannel.SetConfig(dialog.Config);
                            return result;
                        }
                    }
                    break;

                // EP pressure types open no dialog and fall through to return true.
                case FunctionType.EPPressureA:
                case FunctionType.EPPressureM:
                case FunctionType.EPPressureE2:
                    break;


                // 电流回路
                case FunctionType.ACM:
                    using (var dialog = new ACMSettingForm(CurrentChannel.CurrentConfig as ACMConfig))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(dialog.Config);
                        }
                    break;

                default:
                    break;
            }
            // Reached by every cancelled dialog and by every type without a case, so these report
            // true as well.
            return true;
        }
    }
}

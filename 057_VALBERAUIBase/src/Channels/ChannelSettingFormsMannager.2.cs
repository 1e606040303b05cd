/*
 * Opens a modal settings dialog that matches a channel's function type and, if the user confirms,
 * applies the edited configuration back to the channel. The static method switches on FunctionType
 * and builds the matching form from the channel's current config. On OK it passes the form's
 * config to the channel's SetConfig and returns that result. A cancelled dialog or an unhandled
 * type returns true, so false only means a confirmed setting failed to apply.
 */
namespace VALBERA.UI.Base.Channels
{
    using VALBERA.Module.Base;
    using VALBERA.Module.BaseChannels;
    using VALBERA.Module.ChannelConfigs;
    using VALBERA.Module.Pressure;
    using VALBERA.UI.Base.SettingForms;
    using System.Windows.Forms;

    public static class ChannelSettingFormsMannager
    {
        /// <summary>
        /// Each form is disposed by its using block before the method returns, including on the
        /// early returns from inside the block.
        /// </summary>
        public static bool ShowSettingForm(BaseChannel CurrentChannel)
        {
            switch (CurrentChannel.FunctionType)
            {
                // RTD_Raw and RTD_4_Wire share RTDSettingForm. The second constructor argument is
                // true here and false in the four-wire case, so the same form opens in two modes.
                case FunctionType.RTD_Raw:
                    using (RTDSettingForm form = new RTDSettingForm(CurrentChannel.CurrentConfig as RTDConfig, true))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(form.Config);
                        }
                    }
                    break;

                case FunctionType.PulseHigh:
                    using (EMPulseSettingFrom form = new EMPulseSettingFrom(CurrentChannel.CurrentConfig as EMPulseConfig))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(form.EMPulseConfig);
                        }
                    }
                    break;

                case FunctionType.Frequency:
                    using (ESFrequencySettingFrom form = new ESFrequencySettingFrom(CurrentChannel.CurrentConfig as ESFrequencyConfig))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(form.ESFrequencyConfig);
                        }
                    }
                    break;

                case FunctionType.Event_Counter:
                    using (ESPulseSettingForm form = new ESPulseSettingForm(CurrentChannel.CurrentConfig as ESPulseConfig))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(form.ESPulseConfig);
                        }
                    }
                    break;

                case FunctionType.TC:
                case FunctionType.TC_Raw:
                    // TC and TC_Raw share one form, and the flag passed is true only for TC_Raw.
                    // For example, a TC channel passes false.
                    using (TCSettingForm form = new TCSettingForm(CurrentChannel.CurrentConfig as TCConfig, CurrentChannel.FunctionType == FunctionType.TC_Raw))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            if (CurrentChannel.SetConfig(form.Config))
                            {
                                // Runs only after SetConfig succeeds, passing the same function
                                // type and config to the channel manager's Entity. If SetConfig
                                // fails, this step is skipped and false is returned.
                                ChannelManager.Entity.SetChannelUnknow_ExtCjcEnabled(CurrentChannel.FunctionType, form.Config);
                                return true;
                            }
                            return false;
                        }
                    }
                    break;

                case FunctionType.RTD_4_Wire:
                    using (RTDSettingForm form = new RTDSettingForm(CurrentChannel.CurrentConfig as RTDConfig, false))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(form.Config);
                        }
                    }
                    break;

                case FunctionType.PressureQuanlityMeter:
                case FunctionType.PressureQuanlityMass:
                case FunctionType.PressureRelative:
                case FunctionType.PressureSealGauge:
                    using (PressureSettingFrom form = new PressureSettingFrom(CurrentChannel.CurrentConfig as PressureConfig))
                    {
                        // Before the dialog is shown, the form also receives the channel itself,
                        // cast to PressureChannel.
                        form.Pressurechannel = CurrentChannel as PressureChannel;
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            bool result = true;
                            // The reading rate is applied only for modules that report
                            // rate-setting support. The results are combined with the
                            // non-short-circuiting &, so SetConfig still runs when SetPMRate
                            // returns false. For example, rate false and config true gives false.
                            if (PressureModule.isSupportRateSetting((PressureModule) CurrentChannel))
                            {
                                result = result & ((PressureModule) CurrentChannel).SetPMRate(form.Config.PMReadingRate);
                            }
                            result = result & CurrentChannel.SetConfig(form.Config);
                            return result;
                        }
                    }
                    break;

                case FunctionType.PressureAbsoluteDifferential:
                    using (DifferentialPressureSettingForm form = new DifferentialPressureSettingForm(CurrentChannel.CurrentConfig as PressureConfig))
                    {
                        form.Pressurechannel = CurrentChannel as PressureChannel;
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            bool result = true;
                            // Differential pressure has no rate step, so the result is simply
                            // SetConfig's outcome.
                            return (result & CurrentChannel.SetConfig(form.Config));
                        }
                    }
                    break;

                case FunctionType.ADCurrent:
                    using (ACMSettingForm form = new ACMSettingForm(CurrentChannel.CurrentConfig as ACMConfig))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            return CurrentChannel.SetConfig(form.Config);
                        }
                    }
                    break;

                // Function types with no settings form change nothing and report success.
                default:
                    return true;
            }
            // Reached when a dialog closes with anything other than OK. Nothing is changed and
            // true is returned.
            return true;
        }
    }
}

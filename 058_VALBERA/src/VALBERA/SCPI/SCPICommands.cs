/*
 * Implements SCPI command handlers that read or change instrument settings: beep flags, sound
 * volume, language, display brightness, battery and power timeouts, Bluetooth, and the source
 * channel's calibrator readings. Each handler receives a CommandInfo and reads its parameters as
 * strings from ParamInfo. Queries write their reply into ScpiListener.Entity's output buffer, and
 * setters update SystemSettings, BLESettings or a platform service. Most failures push an error
 * through AddMessageToErrorQueue and return false. The power timeouts depend on call order: the
 * sleep time can only be set once the backlight option is nonzero, and the power-off time needs
 * both the backlight and sleep options to be nonzero.
 */
using VALBERA.BGM111;
using VALBERA.Core.Platform;
using VALBERA.Core.Power;
using VALBERA.Core.Settings;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Temperature.Channels;
using VALBERA.UI.Base;
using VALBERA.UI.Calibrator;
using System;
using System.Threading;
using SelreFen.IO.Log;
using SelreFen.Protocols.SCPI;
using VALBERA.Core;
using SelreFen.Conversion;
using System.Windows.Forms;
using VALBERA.Communication;
using SelreFen.OS;
using SelreFen.Application.Core;
namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        #region OverRange Beep
        /// <summary>
        /// Replies "1" or "0" from the over-range beep flag; the command's parameters are not read.
        /// </summary>
        private static bool QueryOverRangeBeepState(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer((SystemSettings.OverRangeBeepEnable ? "1" : "0"));
            return true;
        }

        private static bool SetOverRangeBeepState(CommandInfo commandInfo)
        {
            // Only the exact strings "1" or "ON" enable the beep. Any other value, including "0",
            // "OFF", lowercase "on" or an unknown word, disables it, and no error is queued.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.OverRangeBeepEnable = true;
            else
                SystemSettings.OverRangeBeepEnable = false;
            return true;
        }
        #endregion

        #region Stable Beep
        /// <summary>
        /// Same pattern as the over-range query, reporting the stable-beep flag as "1" or "0".
        /// </summary>
        private static bool QueryStableBeepState(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer((SystemSettings.StableBeepEnable ? "1" : "0"));
            return true;
        }

        private static bool SetStableBeepState(CommandInfo commandInfo)
        {
            // Same matching rule as the over-range setter: only exact "1" or "ON" enable, and
            // anything else switches the stable beep off.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.StableBeepEnable = true;
            else
                SystemSettings.StableBeepEnable = false;
            return true;
        }
        #endregion

        #region Snapshot Beep
        /// <summary>
        /// The snapshot beep is stored in SystemSettings.CameraBeepEnable, so the reply reflects
        /// that flag.
        /// </summary>
        private static bool QuerySnapshotBeepState(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer((SystemSettings.CameraBeepEnable ? "1" : "0"));
            return true;
        }

        private static bool SetSnapshotBeepState(CommandInfo commandInfo)
        {
            // Only exact "1" or "ON" set CameraBeepEnable; every other value clears it.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
                SystemSettings.CameraBeepEnable = true;
            else
                SystemSettings.CameraBeepEnable = false;
            return true;
        }
        #endregion

        #region Sound Volume
        private static bool GetSoundVolume(CommandInfo commandInfo)
        {
            // The platform returns the wave-out volume as a whole percent.
            uint Volume = VALBERA.Core.Platform.Multimedia.GetWaveOutVolumePercent();
            // Formatted with zero decimals, so a volume of 57 is sent as "57".
            ScpiListener.Entity.WriteToOutBuffer(TextConverter.Format((double)Volume, 0));
            return true;
        }

        private static bool SetSoundVolume(CommandInfo commandInfo)
        {
            float Volume = VALBERA.Core.Platform.Multimedia.GetWaveOutVolumePercent();
            try
            {
                // float.Parse follows the current culture. Any exception here is reported as
                // TextDataNotAllowed, and the volume is left unchanged.
                Volume = float.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }

            // Only the upper bound is clamped, so 150 becomes 100, while a negative value is
            // passed on to the platform call unchanged.
            if (Volume > 100)
            {
                Volume = 100;
            }

            // The platform call's result becomes the command result directly, and no error is
            // queued when it returns false.
            return VALBERA.Core.Platform.Multimedia.SetWaveOutVolumePercent(Volume);
        }
        #endregion

        #region Language
        private static bool QueryLanguage(CommandInfo commandInfo)
        {
            // Replies with the language name that Helper reports as current.
            ScpiListener.Entity.WriteToOutBuffer(Helper.GetCurrentLanguageName());
            return true;
        }

        private static bool SetLanguage(CommandInfo commandInfo)
        {
            string curcultruename = Helper.GetCurrentLanguageName();
            string setcultruename = commandInfo.ParamInfo[0].Value;
            // Nothing happens when the requested name equals the current one: there is no log
            // entry, no delay and no reboot, and the handler still returns true.
            if (curcultruename != setcultruename)
            {
                LogHelper.WriteInfo(typeof(SCPICommand), String.Format("Local: Set Language:{0}", setcultruename));
                Helper.SetCurrentLanguageName(setcultruename);

                // Blocks the handler thread for one second after the language is stored and before
                // the reboot decision.
                Thread.Sleep(1000);
                // The reboot is on by default. An optional non-empty second parameter turns it off
                // unless it equals "1", so "en" or "en,1" reboots and "en,0" does not.
                bool autoReboot = true;
                if (commandInfo.ParamInfo.Length > 1 && !string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                    autoReboot = commandInfo.ParamInfo[1].Value.Equals("1", StringComparison.OrdinalIgnoreCase);

                if (autoReboot)
                    PlatformHelper.ReBoot();
            }
            return true;
        }

        private static bool QueryLanguageStr(CommandInfo commandInfo)
        {
            // Reports VALBERAHost.Language, which is separate from the language name handled by
            // QueryLanguage and SetLanguage.
            ScpiListener.Entity.WriteToOutBuffer(VALBERAHost.Language);
            return true;
        }

        private static bool SetLanguageStr(CommandInfo commandInfo)
        {
            bool FindLanguage = true;
            if (FindLanguage)
            {
                // Drops the first and last characters of the parameter, so a quoted "\"de\"" is
                // stored as de. A parameter shorter than two characters makes Substring throw.
                VALBERAHost.Language = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                return true;
            }
            else return false;
        }
        #endregion

        #region Display Brightness
        private static bool QueryDisplayBrightness(CommandInfo commandInfo)
        {
            string Result = string.Empty;
            uint Brightness = SystemSettings.Brightness;
            // The first parameter picks the scale. "Percentage" returns the stored percent as is,
            // and "Value" maps it to the raw range 2000 to 65535.
            if (commandInfo.ParamInfo[0].Value == "Percentage")
            {
                Result = string.Format("{0}", Brightness);
            }
            else if (commandInfo.ParamInfo[0].Value == "Value")
            {
                // The raw value is percent / 100 * 63535 + 2000, so 0 gives 2000, 50 gives 33767.5
                // and 100 gives 65535.
                Result = string.Format("{0}", Math.Round((float)Brightness / 100 * 63535 + 2000, 2));
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }
            ScpiListener.Entity.WriteToOutBuffer(Result);
            return true;
        }

        private static bool SetDisplayBrightness(CommandInfo commandInfo)
        {
            float Value = float.NaN;
            try
            {
                // Here the value is the second parameter and the scale selector the first.
                Value = float.Parse(commandInfo.ParamInfo[1].Value);
                // float.Parse can accept text such as "NaN" or "Infinity". Throwing here routes
                // those into the same TextDataNotAllowed path as unparsable text.
                if (float.IsNaN(Value) || float.IsInfinity(Value))
                    throw new Exception("Value not a number");
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }

            uint NewBrightness = 0;
            if (commandInfo.ParamInfo[0].Value == "Percentage")
            {
                // Percentages are clamped to 0..100, and the uint cast drops the fraction, so 42.9
                // becomes 42 and -5 becomes 0.
                if (Value > 100)
                    NewBrightness = 100;
                else if (Value < 0)
                    NewBrightness = 0;
                else
                    NewBrightness = (uint)Value;
            }
            else if (commandInfo.ParamInfo[0].Value == "Value")
            {
                // This is the inverse of the query mapping: 33767.5 gives 50 and 2000 gives 0. Raw
                // values below 2000 give a negative percent and are clamped to 0; values above
                // 65535 are clamped to 100.
                float Percent = (Value - 2000) * 100 / 63535;
                if (Percent > 100)
                    NewBrightness = 100;
                else if (Percent < 0)
                    NewBrightness = 0;
                else
                    NewBrightness = (uint)Percent;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }
            // The backlight hardware is changed first, and SystemSettings.Brightness is stored
            // only when that succeeds. This keeps the stored value and the actual backlight
            // matched.
            if (BackLight.SetBackLightPercent(NewBrightness))
            {
                SystemSettings.Brightness = NewBrightness;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }
        #endregion

        #region Battery
        private static bool QueryBatteryOnline(CommandInfo commandInfo)
        {
            // Battery presence is reported as "1" or "0" and is always answered.
            ScpiListener.Entity.WriteToOutBuffer((PowerManager.BatteryInfo.IsBatteryOnline ? "1" : "0"));
            return true;
        }

        private static bool QueryBatteryStatus(CommandInfo commandInfo)
        {
            // With no battery, the handler returns false without writing a reply or queuing an
            // error.
            if (PowerManager.BatteryInfo.IsBatteryOnline)
            {
                ScpiListener.Entity.WriteToOutBuffer((PowerManager.BatteryInfo.IsBatteryOk ? "1" : "0"));
                return true;
            }
            return false;
        }

        private static bool QueryBatteryCapacity(CommandInfo commandInfo)
        {
            // Both a present and a healthy battery are required; otherwise Execution_Error is
            // queued.
            if (PowerManager.BatteryInfo.IsBatteryOnline && PowerManager.BatteryInfo.IsBatteryOk)
            {
                string Capcity = PowerManager.BatteryInfo.RemainingCapacityText;
                string FullCapcity = PowerManager.BatteryInfo.FullCapacityText;
                // The capacity texts are inserted as provided, giving for example
                // "1500mAh/3000mAh".
                ScpiListener.Entity.WriteToOutBuffer(String.Format("{0}mAh/{1}mAh", Capcity, FullCapcity));
                return true;
            }
            AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
            return false;
        }

        private static bool QueryBatteryCurrent(CommandInfo commandInfo)
        {
            // Replies "current,voltage" using default formatting. Unlike the other battery
            // queries, this one is not gated on battery presence.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", PowerManager.BatteryInfo.Current, PowerManager.BatteryInfo.Voltage));
            return true;
        }

        private static bool QueryBatteryBacklight(CommandInfo commandInfo)
        {
            // Reduces the backlight-off option index to a flag: index 0 gives "0" and every other
            // index gives "1".
            if (SystemSettings.AutoBacklightOffOption == 0)
                ScpiListener.Entity.WriteToOutBuffer("0");
            else
                ScpiListener.Entity.WriteToOutBuffer("1");
            return true;
        }

        private static bool SetBatterryBacklightState(CommandInfo commandInfo)
        {
            // int.Parse exceptions are not caught here, so non-numeric text does not reach the
            // TextDataNotAllowed branch.
            int index = int.Parse(commandInfo.ParamInfo[0].Value);
            // Only 0 or 1 are accepted. The value is stored as the same AutoBacklightOffOption
            // index that SetBatteryBacklightTime uses, so either command overwrites the other.
            if (index == 0 || index == 1)
            {
                SystemSettings.AutoBacklightOffOption = index;
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
            return false;
        }

        private static bool QueryBatteryBacklightTime(CommandInfo commandInfo)
        {
            // Reports the full option index rather than the 0/1 flag returned by
            // QueryBatteryBacklight.
            ScpiListener.Entity.WriteToOutBuffer((SystemSettings.AutoBacklightOffOption).ToString());
            return true;
        }

        private static bool SetBatteryBacklightTime(CommandInfo commandInfo)
        {
            int index = int.Parse(commandInfo.ParamInfo[0].Value);
            // The index must lie within BacklightOffTimeoutOptions, from 0 up to Length - 1.
            if (index < SystemSettings.BacklightOffTimeoutOptions.Length && index > -1)
            {
                SystemSettings.AutoBacklightOffOption = index;
                // After storing, the standby timeout is reset with false.
                // SetBatterryBacklightState does not make this call.
                PowerManager.ResetStandByTimeout(false);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }
            return true;
        }

        private static bool QueryBatterySleepTime(CommandInfo commandInfo)
        {
            // Reports the stored sleep option index.
            ScpiListener.Entity.WriteToOutBuffer((SystemSettings.AutoSleepOption).ToString());
            return true;
        }

        private static bool SetBatterySleepTime(CommandInfo commandInfo)
        {
            // The sleep time can only be changed while the backlight-off option is nonzero, so a
            // backlight time must be set first.
            if (SystemSettings.AutoBacklightOffOption == 0)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            int index = int.Parse(commandInfo.ParamInfo[0].Value);
            // Accepted indices are 0 through 4; any other number queues Execution_Error rather
            // than TextDataNotAllowed.
            if (index > -1 && index < 5)
            {
                SystemSettings.AutoSleepOption = index;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
        }

        private static bool QueryBatteryPowerOffTime(CommandInfo commandInfo)
        {
            // Reports the stored power-off option index.
            ScpiListener.Entity.WriteToOutBuffer((SystemSettings.PowerOffOption).ToString());
            return true;
        }

        private static bool SetBatteryPowerOffTime(CommandInfo commandInfo)
        {
            // Requires both the backlight-off and the sleep options to be nonzero. A client must
            // therefore set those two before the power-off time.
            if (SystemSettings.AutoBacklightOffOption == 0 ||
                SystemSettings.AutoSleepOption == 0)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            int index = int.Parse(commandInfo.ParamInfo[0].Value);
            // Accepted indices are 0 through 5.
            if (index > -1 && index < 6)
                SystemSettings.PowerOffOption = index;
            else
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }

        #endregion

        #region BlueTooth
        private static bool QueryBlueToothState(CommandInfo commandInfo)
        {
            // Every Bluetooth handler starts with this capability check and queues
            // Function_Not_Support when Bluetooth is disabled on the host.
            if (!VALBERAHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            // The reply comes from the stored IsOpened flag, not from the BLE service.
            ScpiListener.Entity.WriteToOutBuffer((VALBERA.Core.Settings.Configs.BLESettings.IsOpened) ? "1" : "0");
            return true;
        }

        private static bool SetBlueToothState(CommandInfo commandInfo)
        {
            if (!VALBERAHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
            {
                // IsOpened becomes true only after broadcasting starts. On failure,
                // Open_BlueTooth_Failed is queued and the flag keeps its previous value.
                bool Result = BLEService.Instance.StartBroadcasting();
                if (!Result)
                {
                    AddMessageToErrorQueue(CustomError.Open_BlueTooth_Failed, commandInfo);
                    return false;
                }
                VALBERA.Core.Settings.Configs.BLESettings.IsOpened = true;
            }
            else if (commandInfo.ParamInfo[0].Value == "0" || commandInfo.ParamInfo[0].Value == "OFF")
            {
                // For the off path, the flag is cleared after StopBroadcasting, and no result from
                // that call is checked.
                BLEService.Instance.StopBroadcasting();
                VALBERA.Core.Settings.Configs.BLESettings.IsOpened = false;
            }
            else
            {
                // Unlike the beep setters, unrecognized values are rejected here instead of being
                // treated as off.
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }
            return true;
        }

        private static bool QueryBlueToothName(CommandInfo commandInfo)
        {
            if (!VALBERAHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            ScpiListener.Entity.WriteToOutBuffer((VALBERA.Core.Settings.Configs.BLESettings.Name));
            return true;
        }

        private static bool SetBlueToothName(CommandInfo commandInfo)
        {
            if (!VALBERAHost.BTEnable)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }
            string name = commandInfo.ParamInfo[0].Value;
            // Names longer than 14 characters are rejected. An empty name passes this check.
            if (name.Length > 14)
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }

            // Renaming is refused while Bluetooth is open. It queues the same TextDataNotAllowed
            // error as an overlong name, so a client cannot tell the two cases apart.
            if (VALBERA.Core.Settings.Configs.BLESettings.IsOpened)
            {
                AddMessageToErrorQueue(ExecutionError.TextDataNotAllowed, commandInfo);
                return false;
            }

            VALBERA.Core.Settings.Configs.BLESettings.Name = commandInfo.ParamInfo[0].Value;
            return true;
        }
        #endregion

        private static bool IsSCHOnline
        {
            get
            {
                // Online means slot 1 of the current channel list is non-null. Both calibrator
                // getters check this before indexing the same slot again.
                BaseChannel channel = ChannelManager.Entity.CurrentChannels[1];
                return channel != null;
            }
        }

        private static bool GetCalibratorOutputValue(CommandInfo commandInfo)
        {
            // IsCalibratorMode and an occupied slot 1 are both required; otherwise
            // UNABLE_TO_MEET_OUT_CONDITION_OBTINE_DATA is queued.
            if (IsCalibratorMode && IsSCHOnline)
            {
                BaseChannel channel = ChannelManager.Entity.CurrentChannels[1];
                string result = string.Empty;

                // The reply layout depends on RemoteFunction(channel). Function types without a
                // case queue EXTERNAL_GEN_FUNC_ERROR and write nothing.
                switch (RemoteFunction(channel))
                {
                    case Module.Base.FunctionType.MA_Output:
                    case Module.Base.FunctionType.MA_Simulate:
                    case Module.Base.FunctionType.MA_24V_Loop:
                    case Module.Base.FunctionType.V_Output:
                    case Module.Base.FunctionType.MV_Output:
                    case Module.Base.FunctionType.Ohm_Simulate:
                    case Module.Base.FunctionType.ElectricS_I:
                    case Module.Base.FunctionType.ElectricS_V:
                    case Module.Base.FunctionType.ElectricS_R:
                        {
                            // These cases rely on the channel being an ElectricSChannel; otherwise
                            // the as-cast yields null. The reply is "function,PVText,unitId".
                            ElectricSChannel electric = channel as ElectricSChannel;
                            result = string.Format("{0},{1},{2}", RemoteFunction(channel), electric.PVText, electric.Unit.Id);
                        }
                        break;
                    case Module.Base.FunctionType.Loop_Test:
                        {
                            ElectricSChannel electric = channel as ElectricSChannel;
                            // Loop_Test reports the channel's own FunctionType rather than
                            // RemoteFunction, and sends no unit field.
                            result = string.Format("{0},{1}", electric.FunctionType, electric.PVText);
                        }
                        break;
                    case Module.Base.FunctionType.RTD_Simulate:
                    case Module.Base.FunctionType.TemperatureS_RTD:
                        {
                            RTD_SChannel rtd = channel as RTD_SChannel;
                            // When the RTD sensor converts to temperature, the target is appended
                            // as a fourth field.
                            if (rtd.Sensor.IsTemperatureConvertible)
                            {
                                result = string.Format("{0},{1},{2},{3}", RemoteFunction(channel), rtd.PVText, rtd.Unit.Id, rtd.Target);
                            }
                            else
                            {
                                result = string.Format("{0},{1},{2}", RemoteFunction(channel), rtd.PVText, rtd.Unit.Id);
                            }
                        }
                        break;
                    case Module.Base.FunctionType.TC_Simulate:
                    case Module.Base.FunctionType.TemperatureS_TC:
                        {
                            TC_SChannel tc = channel as TC_SChannel;
                            if (tc.Sensor.IsTemperatureConvertible)
                            {
                                // The cold-junction value and its unit already form two
                                // comma-separated fields.
                                string cjcValue = string.Format("{0},{1}", tc.CjcChannel.CurrentCjc.ValueText, tc.CjcChannel.CurrentCjc.Unit.Id);
                                // The convertible thermocouple reply therefore has seven
                                // comma-separated fields: function, PVText, unit, target, the
                                // literal "mV", then the CJC value and unit.
                                result = string.Format("{0},{1},{2},{3},{4},{5}", RemoteFunction(channel), tc.PVText, tc.Unit.Id, tc.Target, "mV", cjcValue);
                            }
                            else
                            {
                                result = string.Format("{0},{1},{2}", RemoteFunction(channel), tc.PVText, tc.Unit.Id);
                            }
                        }
                        break;
                    case Module.Base.FunctionType.HART_M_Loop:
                    case Module.Base.FunctionType.FF_Linking_Device:
                    case Module.Base.FunctionType.FF_Power:
                    case Module.Base.FunctionType.FF_Linking_Device_12:
                    case Module.Base.FunctionType.FF_Linking_Device_31:
                        // HART and fieldbus functions read FunctionType, PVText and PV.Unit from
                        // the base channel, so no downcast is needed.
                        result = string.Format("{0},{1},{2}", channel.FunctionType, channel.PVText, channel.PV.Unit.Id);
                        break;
                    default:
                        AddMessageToErrorQueue(ExecutionError.EXTERNAL_GEN_FUNC_ERROR, commandInfo);
                        return false;
                }
                ScpiListener.Entity.WriteToOutBuffer(result);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.UNABLE_TO_MEET_OUT_CONDITION_OBTINE_DATA, commandInfo);
            return false;

        }

        /// <summary>
        /// Mirrors GetCalibratorOutputValue with the same preconditions, errors and layouts, but
        /// reports TargetInDisplayUnit where the output query reports PVText.
        /// </summary>
        private static bool GetCalibratorTargetValue(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                BaseChannel channel = ChannelManager.Entity.CurrentChannels[1];
                string result = string.Empty;
                switch (RemoteFunction(channel))
                {
                    case Module.Base.FunctionType.MA_Output:
                    case Module.Base.FunctionType.MA_Simulate:
                    case Module.Base.FunctionType.MA_24V_Loop:
                    case Module.Base.FunctionType.V_Output:
                    case Module.Base.FunctionType.MV_Output:
                    case Module.Base.FunctionType.Ohm_Simulate:
                    case Module.Base.FunctionType.ElectricS_I:
                    case Module.Base.FunctionType.ElectricS_V:
                    case Module.Base.FunctionType.ElectricS_R:
                        {
                            ElectricSChannel electric = channel as ElectricSChannel;
                            result = string.Format("{0},{1},{2}", RemoteFunction(channel), electric.TargetInDisplayUnit, electric.Unit.Id);
                        }
                        break;
                    case Module.Base.FunctionType.Loop_Test:
                        {
                            ElectricSChannel electric = channel as ElectricSChannel;
                            // As in the output query, Loop_Test uses the channel's own
                            // FunctionType and has no unit field.
                            result = string.Format("{0},{1}", electric.FunctionType, electric.TargetInDisplayUnit);
                        }
                        break;
                    case Module.Base.FunctionType.RTD_Simulate:
                    case Module.Base.FunctionType.TemperatureS_RTD:
                        {
                            RTD_SChannel rtd = channel as RTD_SChannel;
                            if (rtd.Sensor.IsTemperatureConvertible)
                            {
                                // The fourth field, Target, is present only for
                                // temperature-convertible RTD sensors.
                                result = string.Format("{0},{1},{2},{3}", RemoteFunction(channel), rtd.TargetInDisplayUnit, rtd.Unit.Id, rtd.Target);
                            }
                            else
                            {
                                result = string.Format("{0},{1},{2}", RemoteFunction(channel), rtd.TargetInDisplayUnit, rtd.Unit.Id);
                            }
                        }
                        break;
                    case Module.Base.FunctionType.TC_Simulate:
                    case Module.Base.FunctionType.TemperatureS_TC:
                        {
                            TC_SChannel tc = channel as TC_SChannel;
                            if (tc.Sensor.IsTemperatureConvertible)
                            {
                                string cjcValue = string.Format("{0},{1}", tc.CjcChannel.CurrentCjc.ValueText, tc.CjcChannel.CurrentCjc.Unit.Id);
                                // This uses the same seven-field layout as the output query, with
                                // the display-unit target in the second field.
                                result = string.Format("{0},{1},{2},{3},{4},{5}", RemoteFunction(channel), tc.TargetInDisplayUnit, tc.Unit.Id, tc.Target, "mV", cjcValue);
                            }
                            else
                            {
                                result = string.Format("{0},{1},{2}", RemoteFunction(channel), tc.TargetInDisplayUnit, tc.Unit.Id);
                            }
                        }
                        break;
                    case Module.Base.FunctionType.HART_M_Loop:
                    case Module.Base.FunctionType.FF_Linking_Device:
                    case Module.Base.FunctionType.FF_Power:
                    case Module.Base.FunctionType.FF_Linking_Device_12:
                    case Module.Base.FunctionType.FF_Linking_Device_31:
                        // For HART and fieldbus functions this reports the live PVText, identical
                        // to the output query, rather than a target value.
                        result = string.Format("{0},{1},{2}", channel.FunctionType, channel.PVText, channel.PV.Unit.Id);
                        break;
                    default:
                        AddMessageToErrorQueue(ExecutionError.EXTERNAL_GEN_FUNC_ERROR, commandInfo);
                        return false;
                }
                ScpiListener.Entity.WriteToOutBuffer(result);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.UNABLE_TO_MEET_OUT_CONDITION_OBTINE_DATA, commandInfo);
            return false;

        }
    }
}

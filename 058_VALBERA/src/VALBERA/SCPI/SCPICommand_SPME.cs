/*
 * Implements SCPI command handlers for the partial SCPICommand class that read or change the
 * channel held at CurrentChannels[1]: pulse and frequency output settings, a raw DA code, and the
 * unit, digit count, pressure type, stability and tare settings of three external and
 * current-measure function types. Nearly every handler first requires IsCalibratorMode and
 * IsSCHOnline, then checks the channel's FunctionType. It then either writes a reply string to
 * ScpiListener's output buffer or edits the channel's CurrentConfig and passes it back through
 * SetConfig. Failures push an ExecutionError onto the error queue and return false:
 * ExecutionConditionNotSatisfied for a wrong mode or channel type, mostly InvalidExpression for a
 * parsed value outside its range, and RangeError for a caught exception, including most parse
 * failures.
 */
using System;
using SelreFen.Protocols.SCPI;
using VALBERA.UI.Base;
using VALBERA.Communication;

namespace VALBERA.SCPI
{
    partial class SCPICommand
    {


        /// <summary>
        /// Applies an amplitude (parameter 0) and a frequency (parameter 1) to the pulse channel.
        /// Outcomes come in a fixed order: a parse exception gives RangeError, an out-of-range
        /// value gives InvalidExpression, a channel of another function type falls out of the try
        /// to ExecutionConditionNotSatisfied, and otherwise the command returns whatever SetConfig
        /// returns.
        /// </summary>
        private static bool SetCalibratorOutputPulseConfig(CommandInfo commandInfo)
        { 
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var val = float.Parse(commandInfo.ParamInfo[0].Value);
                    var freq = float.Parse(commandInfo.ParamInfo[1].Value);

                    // Both bounds are inclusive. "2,50000" passes, "12.5,1000" fails on amplitude
                    // and "5,0.005" fails on frequency. The range check runs before the channel
                    // check, so an out-of-range value reports InvalidExpression even when the
                    // channel has another type.
                    if (val < 2 || val > 12 ||
                        freq < 0.01 || freq > 50000)
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidExpression, commandInfo);
                        return false;
                    }
           
                    var curChl = ChannelManager.Entity.CurrentChannels[1];

                    // The type is compared against FunctionTypes.Meaning of the enum value, unlike
                    // the external-module handlers below, which compare against the enum directly.
                    // A non-matching channel has no return inside the try, so control reaches the
                    // ExecutionConditionNotSatisfied report after the catch.
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionTypes.Meaning(VALBERA.Module.Base.FunctionType.ElectricESVT))
                    {
                        var espCurChl = (VALBERA.Module.ElectricS.Channels.ESPulseChannel)curChl;
                        // The current config is cast to the pulse config type, its two fields are
                        // overwritten, and the same object is handed to SetConfig. A channel or
                        // config of a different runtime type throws InvalidCastException here and
                        // is reported as RangeError.
                        var cfg = (VALBERA.Module.ChannelConfigs.ESPulseConfig)espCurChl.CurrentConfig;
                        cfg.AmplitudeV = val;
                        cfg.FrequencyHz = freq; 
                        return espCurChl.SetConfig(cfg);                       
                    }
                }
                catch (Exception)
                {
                    // Catches parse failures such as "abc" or a null value together with failed
                    // casts, so every one of them is reported as RangeError, not
                    // InvalidExpression.
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
            return false;
        }

        /// <summary>
        /// Calls StartOutput with 0 on the channel. The FunctionType is not checked here: a channel
        /// that is not an ESPulseChannel makes the cast throw, and that is reported as RangeError.
        /// The command returns true whenever StartOutput completes without an exception.
        /// </summary>
        private static bool SetOutputPulseStop(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    var espCurChl = (VALBERA.Module.ElectricS.Channels.ESPulseChannel)curChl;
                    espCurChl.StartOutput(0);
                    return true;
                }
                catch (Exception)
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
            return false;
        }

        /// <summary>
        /// Answers only when the channel's function type matches ESFM, writing
        /// "amplitude,unitId,wave". For example, an amplitude of 5 with unit id 3 and a Wave that
        /// prints as Square gives "5,3,Square". Any other channel type falls through to
        /// ExecutionConditionNotSatisfied.
        /// </summary>
        private static bool GetCalibratorOutputFrequencyConfig(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionTypes.Meaning(VALBERA.Module.Base.FunctionType.ElectricESFM))
                    {

                        var espCurChl = (VALBERA.Module.ElectricS.Channels.ESFrequencyChannel)curChl;
                        // The unit is sent as its numeric Id cast to int, so the reply's middle
                        // field is always an integer.
                        var sendData = string.Format("{0},{1},{2}",
                            espCurChl.AmplitudeVar.Value,
                            (int)espCurChl.AmplitudeVar.Unit.Id,
                            espCurChl.Wave.ToString());
                        ScpiListener.Entity.WriteToOutBuffer(sendData);
                        return true;
                    }
                }
                catch (Exception)
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
            return false;
        }

        /// <summary>
        /// Sets the amplitude from parameter 0 with no range check, and optionally the wave shape
        /// from parameter 1. The amplitude is parsed before the channel check, so a bad number
        /// gives RangeError on any channel. Shape text that is null, empty or unrecognised leaves
        /// cfg.Wave as it was. For example, "3.3,saw" still applies 3.3 and returns SetConfig's
        /// result.
        /// </summary>
        private static bool SetCalibratorOutputFrequencyConfig(CommandInfo commandInfo)
        {

            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var val = float.Parse(commandInfo.ParamInfo[0].Value);
                    var curChl = ChannelManager.Entity.CurrentChannels[1];

                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionTypes.Meaning(VALBERA.Module.Base.FunctionType.ElectricESFM))
                    {

                        var espCurChl = (VALBERA.Module.ElectricS.Channels.ESFrequencyChannel)curChl;
                        var cfg = (VALBERA.Module.ChannelConfigs.ESFrequencyConfig)espCurChl.CurrentConfig;
                        cfg.AmplitudeV = val;

                        var wavestr = commandInfo.ParamInfo[1].Value;

                        if (!string.IsNullOrEmpty(wavestr))
                        {
                            // ToLower makes the match ignore case: "Sine", "SINE" and "sine" all
                            // select Sine. The three branches are the only shapes this command can
                            // set.
                            if (wavestr.ToLower() == "square")
                            {
                                cfg.Wave = VALBERA.Module.ChannelConfigs.ESWaveShape.Square;
                            }
                            else if (wavestr.ToLower() == "sine")
                            {
                                cfg.Wave = VALBERA.Module.ChannelConfigs.ESWaveShape.Sine;
                            }
                            else if (wavestr.ToLower() == "triangle")
                            {
                                cfg.Wave = VALBERA.Module.ChannelConfigs.ESWaveShape.Triangle;
                            }
                        }

                        return espCurChl.SetConfig(cfg);
                    }
                }
                catch (Exception)
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
            return false;
        }

        /// <summary>
        /// Sends a DA code straight through ElectricityS.Commands.SetDACode and returns its result.
        /// This is the one handler here without the IsCalibratorMode and IsSCHOnline gate; it only
        /// needs ElectricityS.Entity.IsOnline. ushort.Parse accepts whole numbers from 0 to 65535,
        /// so "70000" (overflow) and "-1" both throw and are reported as RangeError. An offline
        /// module is also reported as RangeError rather than as an unmet condition.
        /// </summary>
        private static bool SetESDAcode(CommandInfo commandInfo)
        {
            try
            {
                var dacode = ushort.Parse(commandInfo.ParamInfo[0].Value);
                if (VALBERA.Module.ElectricS.ElectricityS.Entity.IsOnline)
                {
                    return VALBERA.Module.ElectricS.ElectricityS.Commands.SetDACode(dacode);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            catch (Exception)
            {
                AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Replies with the numeric Id of the channel's PV unit, but only for the three external or
        /// current-measure function types. Any other type gives ExecutionConditionNotSatisfied.
        /// </summary>
        private static bool GetSourceExtUnit(CommandInfo commandInfo)
        {

            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];

                    // The -1 is never sent: the only path that reaches the write assigns the unit
                    // id first, and the other branch returns.
                    int result = -1;
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        result = (int)curChl.PV.Unit.Id;
                      
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }

                    ScpiListener.Entity.WriteToOutBuffer(result.ToString());
                    return true;
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
                
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Changes the unit of an external or current-measure channel by numeric unit id. The id is
        /// parsed and looked up before the type check, so a non-integer parameter gives RangeError
        /// whatever the channel. The channel is cast to PressureChannel, so an accepted type whose
        /// channel is not a PressureChannel also ends in RangeError. SetUnit's result is the
        /// command's result.
        /// </summary>
        private static bool SetSourceExtUnit(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    var unitID = int.Parse(commandInfo.ParamInfo[0].Value);
                    var unit = SelreFen.Application.Core.Units.GetUnitById(unitID);
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 || 
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                       return ((VALBERA.Module.BaseChannels.PressureChannel)curChl).SetUnit(unit);
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }

            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies with the Digits value of the channel's PressureConfig as plain integer text,
        /// such as "5". The config cast means a config of another runtime type is reported as
        /// RangeError.
        /// </summary>
        private static bool GetSourceExtDecimal(CommandInfo commandInfo)
        {

            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        ScpiListener.Entity.WriteToOutBuffer(((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).Digits.ToString());
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                   
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Sets the displayed digit count, accepting whole numbers from 4 to 6 inclusive. "6" is
        /// applied, "7" gives InvalidExpression, and "5.0" fails int.Parse and gives RangeError.
        /// The range check comes before the channel check, so an out-of-range count reports
        /// InvalidExpression on any channel.
        /// </summary>
        private static bool SetSourceExtDecimal(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    var digit = int.Parse(commandInfo.ParamInfo[0].Value);
                    if (digit < 4 || digit > 6)
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidExpression, commandInfo);
                        return false;
                    }
                    
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        // Digits is written into the current config object, which is then handed
                        // to SetConfig. The command returns SetConfig's result.
                        var cfg = (VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig;
                        cfg.Digits = digit;
                        return curChl.SetConfig(cfg);                       
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }

                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies with the ToString text of the config's PType for the three accepted function
        /// types. Other types report ExecutionConditionNotSatisfied.
        /// </summary>
        private static bool GetSourceExtPType(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        ScpiListener.Entity.WriteToOutBuffer(((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).PType.ToString());
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                   
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Maps parameter 0 to a pressure type with exact, case-sensitive matches: "A" gives
        /// Absolute, "D" gives Differential, and any other text, including "G", "a" or an empty
        /// string, gives Gauge. An unknown letter is therefore never reported as invalid. A null
        /// Value throws on Equals and is reported as RangeError.
        /// </summary>
        private static bool SetSourceExtPType(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    SelreFen.Application.Core.PressureType ptype = SelreFen.Application.Core.PressureType.Gauge;
                    if (commandInfo.ParamInfo[0].Value.Equals("A")) ptype = SelreFen.Application.Core.PressureType.Absolute;
                    else if (commandInfo.ParamInfo[0].Value.Equals("D")) ptype = SelreFen.Application.Core.PressureType.Differential;
                    
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var cfg = (VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig;
                        cfg.PType = ptype;
                        return curChl.SetConfig(cfg);
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }

                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies "1" when the PressureChannel's Stabled flag is true and "0" otherwise. It reads
        /// the live channel state rather than a config value.
        /// </summary>
        private static bool QuerySourcePressureStabled(CommandInfo commandInfo)
        {
            //仅在外部模块模式下查询                                        
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        ScpiListener.Entity.WriteToOutBuffer(((VALBERA.Module.BaseChannels.PressureChannel)curChl).Stabled ? "1" : "0");
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }

                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }

            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies "1" or "0" from the StableConfig.Enable flag stored in the channel's current
        /// PressureConfig.
        /// </summary>
        private static bool QuerySourcePressureStabledEnable(CommandInfo commandInfo)
        {
            //仅在外部模块模式下查询                                        
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var stableEnable = ((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).StableConfig.Enable;
                        ScpiListener.Entity.WriteToOutBuffer(stableEnable?"1":"0");
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
          

            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Only the exact text "1" enables stability checking; "0", "ON" and "true" all disable it.
        /// When the channel type does not match, the try exits without returning, and the command
        /// reaches ExecutionConditionNotSatisfied after the catch.
        /// </summary>
        private static bool SetSourcePressureStabledEnable(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var isEnable = commandInfo.ParamInfo[0].Value.Equals("1");
                    var curChl = ChannelManager.Entity.CurrentChannels[1];

                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var cfg = (VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig;
                        // If the flag already has the requested value, the command returns true
                        // without calling SetConfig.
                        if (cfg.StableConfig.Enable == isEnable) return true;
                        cfg.StableConfig.Enable = isEnable;
                        // SetConfig's return value is not checked; the command reports success
                        // once the call completes without throwing.
                        curChl.SetConfig(cfg);                        
                        return true;
                    }
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }

            AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
            return false;
        }
        /// <summary>
        /// Replies "seconds,tolerance" from StableConfig. For example, a stable time of 5 and a
        /// tolerance of 0.05 give "5,0.05".
        /// </summary>
        private static bool QuerySourcePressureStabledConfig(CommandInfo commandInfo)
        {
            //仅在外部模块模式下查询                                        
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var stableConfig = ((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).StableConfig;
                        var sendData = string.Format("{0},{1}", stableConfig.StableTimeSeconds, stableConfig.StableTolerance);
                        ScpiListener.Entity.WriteToOutBuffer(sendData);
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                    
                 
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Sets the stability window from two parameters: whole seconds from 1 to 60 and a
        /// tolerance from 0.005 to 1, both inclusive. For example, "10,0.01" is applied, while
        /// "0,0.01" and "10,2" are rejected. Both fields go into the current config before
        /// SetConfig, whose result is ignored; the command then returns true.
        /// </summary>
        private static bool SetSourcePressureStabledConfig(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    int time = 0;
                    double tol = 0;
                    // This inner try makes parse failures report InvalidExpression, unlike the
                    // other setters, so "abc,0.1" and "0,0.1" give the same error. Exceptions
                    // after this block, such as a failed config cast, still reach the outer catch
                    // and give RangeError.
                    try
                    {
                        time = int.Parse(commandInfo.ParamInfo[0].Value);
                        tol = double.Parse(commandInfo.ParamInfo[1].Value);
                        if (time < 1 || time > 60 || tol < 0.005 || tol > 1)
                        {
                            AddMessageToErrorQueue(ExecutionError.InvalidExpression, commandInfo);
                            return false;
                        }
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidExpression, commandInfo);
                        return false;
                    }

                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var cfg = (VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig;
                        cfg.StableConfig.StableTimeSeconds = time;
                        cfg.StableConfig.StableTolerance = tol;
                        curChl.SetConfig(cfg);
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies "1" or "0" from TareConfig.Enable. The local is named stableEnable, but the
        /// value read is the tare flag.
        /// </summary>
        private static bool QuerySourcePressureTareEnable(CommandInfo commandInfo)
        {
            //仅在外部模块模式下查询                                        
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var stableEnable = ((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).TareConfig.Enable;
                        ScpiListener.Entity.WriteToOutBuffer(stableEnable ? "1" : "0");
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                   
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Enables tare only for the exact text "1"; any other text disables it. Unlike the
        /// stability switch, SetConfig is always called, and its result is the command's result.
        /// </summary>
        private static bool SetSourcePressureTareEnable(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var isEnable = commandInfo.ParamInfo[0].Value.Equals("1");
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var cfg = (VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig;
                        cfg.TareConfig.Enable = isEnable;
                        return curChl.SetConfig(cfg);                     
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                    
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
               
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Replies "tareValue,unitId" from TareConfig. For example, a tare of 0.5 stored with unit
        /// id 7 gives "0.5,7". The local tol holds the tare value, not a tolerance.
        /// </summary>
        private static bool QuerySourcePressureTareConfig(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var curChl = ChannelManager.Entity.CurrentChannels[1];
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var tol = ((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).TareConfig.TareValue;
                        var unit = ((VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig).TareConfig.UnitID;                        
                        ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", tol.ToString(), unit.ToString()));
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                    
                   
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
        /// <summary>
        /// Sets the tare value from parameter 0 as a float with no range check, and optionally the
        /// tare unit from parameter 1. All parsing happens before the channel check, so a bad
        /// number gives RangeError on any channel. A unit id whose unit cannot be cast to
        /// PressureUnit makes the cast throw, and that is also reported as RangeError.
        /// </summary>
        private static bool SetSourcePressureTareConfig(CommandInfo commandInfo)
        {
            if (SCPICommand.IsCalibratorMode && SCPICommand.IsSCHOnline)
            {
                try
                {
                    var tol = float.Parse(commandInfo.ParamInfo[0].Value);
                    // pu stays null when parameter 1 is null or empty; that null is what later
                    // keeps the stored UnitID.
                    SelreFen.Application.Core.PressureUnit pu = null;
                    if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                    {
                        if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                        {
                            var unit = int.Parse(commandInfo.ParamInfo[1].Value);
                            pu = (SelreFen.Application.Core.PressureUnit)SelreFen.Application.Core.Units.GetUnitById(unit);
                        }
                    }
                   
                    var curChl = ChannelManager.Entity.CurrentChannels[1];                   
                    if (curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudle ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricExternalMoudleV2 ||
                        curChl.FunctionType == VALBERA.Module.Base.FunctionType.ElectricCurrentMeasure)
                    {
                        var cfg = (VALBERA.Module.ChannelConfigs.PressureConfig)curChl.CurrentConfig;
                        cfg.TareConfig.TareValue = tol;
                        // The unit is overwritten only when one was resolved. So "1.5" with an
                        // empty second parameter changes the tare value and keeps the existing
                        // UnitID, and SetConfig's result becomes the command's result.
                        if (pu != null) cfg.TareConfig.UnitID = pu.Id;
                        return curChl.SetConfig(cfg);
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                        return false;
                    }
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.RangeError, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionConditionNotSatisfied, commandInfo);
                return false;
            }
        }
    }
}

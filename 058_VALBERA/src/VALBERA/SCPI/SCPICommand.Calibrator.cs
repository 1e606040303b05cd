/*
 * Handles the calibrator's SCPI output commands for the source channel at index 1 of
 * ChannelManager.Entity.CurrentChannels. Every handler first requires both IsCalibratorMode and
 * IsSCHOnline; otherwise it queues CurrentStateIsOutOfControl and returns false. Query handlers
 * build a comma-separated reply and pass it to ScpiListener.Entity.WriteToOutBuffer. Set handlers
 * check their parameters and then either start output with the value or build a new TCConfig or
 * RTDConfig and hand it to ChannelManager.Entity.LoadChannel. When a handler refuses a request, it
 * queues an error for the same commandInfo and returns false.
 */
using System;
using System.Text;
using VALBERA.Module;
using VALBERA.UI.Base;
using SelreFen.Protocols.SCPI;
using SelreFen.Application.Core;
using VALBERA.Module.Temperature.Channels;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.CurrentOutput;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Base;
using VALBERA.Module.ElectricS.Channels;
using SelreFen.Formulae.Temperature;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;
using VALBERA.Module.Common;
using SelreFen.IO.Log;

namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// 获取当前通道的输出值
        /// </summary>
        /// <param name="commandInfo"></param>
        static bool GetCalibratorLowerOutputValue(CommandInfo commandInfo)
        {
            // The mode guard wraps the whole method, so a query made outside calibrator mode
            // writes nothing to the output buffer.
            if (IsCalibratorMode && IsSCHOnline)
            {
                // Index 1 is the same channel slot that StartOutput(1, ...) and LoadChannel act on
                // in the setters below, so queries and setters refer to the same channel.
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];

                string returnStr = string.Empty;
                // The reply layout depends on the function type. Fields go in this order: function
                // name, target in display unit, unit id, and sometimes the raw target or CJC data,
                // with the source mode last in most layouts.
                switch (RemoteFunction(currentChannel))
                {
                    case FunctionType.ElectricS_I:
                    case FunctionType.ElectricS_R:
                    case FunctionType.ElectricS_V:
                    case FunctionType.ElectricS_WR:
                    case FunctionType.ElectricS_FRQ_V:
                    case FunctionType.ElectricS_FRQ_L:
                        var elecetircSChannel = currentChannel as ElectricSChannel;
                        // For example, an ElectricS_V channel gives
                        // "ElectricS_V,<target>,<unitId>,<sourceMode>", which is four fields.
                        returnStr = string.Format("{0},{1},{2},{3}", RemoteFunction(currentChannel).ToString(), elecetircSChannel.TargetInDisplayUnit, elecetircSChannel.Unit.Id, elecetircSChannel.SourceMode);
                        break;
                    case FunctionType.ElectricS_Pulse:
                        var elecetircSPChannel = currentChannel as ElectricSChannel;
                        // The pulse layout has no unit id, so the reply has three fields:
                        // function, target and source mode.
                        returnStr = string.Format("{0},{1},{2}", RemoteFunction(currentChannel).ToString(), elecetircSPChannel.TargetInDisplayUnit, elecetircSPChannel.SourceMode);
                        break;
                    case FunctionType.ElectricS_IR:
                    case FunctionType.ElectricS_IWR:
                    case FunctionType.ElectricS_VWR:
                        // These three functions report the channel's own FunctionType text, its
                        // present-value text and the PV unit id. They report neither a target nor
                        // a source mode.
                        returnStr = string.Format("{0},{1},{2}", currentChannel.FunctionType.ToString(), currentChannel.PVText, currentChannel.PV.Unit.Id);
                        break;
                    case FunctionType.CurrentOutput_420mIn:
                    case FunctionType.CurrentOutput_420mAcc:
                        // The 4–20 mA functions are read through CurrentOutputModule and use the
                        // same four-field layout as the electric source functions.
                        var currentOutputChannel = currentChannel as CurrentOutputModule;
                        returnStr = string.Format("{0},{1},{2},{3}", currentOutputChannel.FunctionType.ToString(), currentOutputChannel.TargetInDisplayUnit, currentOutputChannel.Unit.Id, currentOutputChannel.SourceMode);
                        break;
                    case FunctionType.TemperatureS_RTD:
                        var rtdChannel = currentChannel as RTD_SChannel;
                        // A convertible RTD sensor also reports the raw Target after the unit id,
                        // which gives five fields. A non-convertible sensor reports only the
                        // display value.
                        if (rtdChannel.Sensor.IsTemperatureConvertible)
                        {
                            returnStr = string.Format("{0},{1},{2},{3},{4}", RemoteFunction(currentChannel).ToString(), rtdChannel.TargetInDisplayUnit, rtdChannel.Unit.Id, rtdChannel.Target, rtdChannel.SourceMode);
                        }
                        else
                        {
                            returnStr = string.Format("{0},{1},{2},{3}", RemoteFunction(currentChannel).ToString(), rtdChannel.TargetInDisplayUnit, rtdChannel.Unit.Id, rtdChannel.SourceMode);
                        }
                        break;
                    case FunctionType.TemperatureS_TC:
                        var tcChannel = currentChannel as TC_SChannel;
                        if (tcChannel.Sensor.IsTemperatureConvertible)
                        {
                            // This string already holds its own comma, so the convertible TC reply
                            // has eight fields: function, display target, unit id, raw target, the
                            // literal "mV", CJC value, CJC unit id and source mode.
                            var cjcTemperature = string.Format("{0},{1}", tcChannel.CjcChannel.CurrentCjc.ValueText, tcChannel.CjcChannel.CurrentCjc.Unit.Id);
                            returnStr = string.Format("{0},{1},{2},{3},{4},{5},{6}", RemoteFunction(currentChannel).ToString(), tcChannel.TargetInDisplayUnit, tcChannel.Unit.Id, tcChannel.Target, "mV", cjcTemperature, tcChannel.SourceMode);
                        }
                        else
                        {
                            returnStr = string.Format("{0},{1},{2},{3}", RemoteFunction(currentChannel).ToString(), tcChannel.TargetInDisplayUnit, tcChannel.Unit.Id, tcChannel.SourceMode);
                        }
                        break;
                    default:
                        // Functions not listed above are refused with
                        // CanNotExecuteWithCurrentState. This differs from the mode error queued
                        // at the end of the method.
                        AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                        return false;
                }

                // The reply is written only after the switch sets returnStr, so a refused function
                // writes nothing.
                ScpiListener.Entity.WriteToOutBuffer(returnStr);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        /// <summary>
        /// 开启通道，并设置输出值
        /// </summary>
        /// <param name="commandInfo"></param>
        static bool SetCalibratorOutputValue(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];

                // The first parameter is the output value, read with float.Parse. It is checked
                // against the channel's current range before any switch on the function.
                var outputValue = float.Parse(commandInfo.ParamInfo[0].Value);
                // Both range bounds are inclusive. With LRV 0 and URV 20, the values 0 and 20 are
                // accepted and 20.5 is refused with ValueOutOfRange.
                if (outputValue > currentChannel.Range.URV || outputValue < currentChannel.Range.LRV)
                {
                    AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                    return false;
                }

                // Only source functions that take a single target value can start output here.
                // ElectricS_IR, ElectricS_IWR and ElectricS_VWR fall to the default case.
                switch (RemoteFunction(currentChannel))
                {
                    case FunctionType.ElectricS_I:
                    case FunctionType.ElectricS_R:
                    case FunctionType.ElectricS_V:
                    case FunctionType.ElectricS_WR:
                    case FunctionType.ElectricS_FRQ_V:
                    case FunctionType.ElectricS_FRQ_L:
                    case FunctionType.ElectricS_Pulse:
                    case FunctionType.TemperatureS_RTD:
                    case FunctionType.TemperatureS_TC:
                    case FunctionType.CurrentOutput_420mIn:
                    case FunctionType.CurrentOutput_420mAcc:
                        // Output is started through the channel manager on slot 1, the same slot
                        // read above, and the command reports success right away.
                        ChannelManager.Entity.StartOutput(1, outputValue);
                        return true;
                    default:
                        AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                        return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        /// <summary>
        /// Works like SetCalibratorOutputValue but takes a second integer parameter that picks how
        /// output is started. The range check is done before that choice, so both start paths are
        /// held to the same LRV/URV limits.
        /// </summary>
        static bool SetCalibratorOutputValueOrRaw(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];

                var outputValue = float.Parse(commandInfo.ParamInfo[0].Value);
                // The method parameter is parsed before the range check, so a missing or
                // non-integer second parameter fails even when the value is in range.
                var method = int.Parse(commandInfo.ParamInfo[1].Value);

                if (outputValue > currentChannel.Range.URV || outputValue < currentChannel.Range.LRV)
                {
                    AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                    return false;
                }

                switch (RemoteFunction(currentChannel))
                {
                    case FunctionType.ElectricS_I:
                    case FunctionType.ElectricS_R:
                    case FunctionType.ElectricS_V:
                    case FunctionType.ElectricS_WR:
                    case FunctionType.ElectricS_FRQ_V:
                    case FunctionType.ElectricS_FRQ_L:
                    case FunctionType.ElectricS_Pulse:
                    case FunctionType.TemperatureS_RTD:
                    case FunctionType.TemperatureS_TC:
                    case FunctionType.CurrentOutput_420mIn:
                    case FunctionType.CurrentOutput_420mAcc:

                        // A method of 1 calls IOutputable.StartOutput on the channel itself,
                        // passing true as the second argument. Any other integer, such as 0 or 2,
                        // goes through ChannelManager.Entity.StartOutput on slot 1, as the plain
                        // setter does.
                        if (method == 1)
                        {
                            (currentChannel as IOutputable).StartOutput(outputValue, true);
                        }
                        else
                            ChannelManager.Entity.StartOutput(1, outputValue);
                        return true;
                    default:
                        // The accepted function list matches SetCalibratorOutputValue exactly.
                        AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                        return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        /// <summary>
        /// 获取通道的输出类型
        /// </summary>
        /// <param name="commandInfo"></param>
        static bool GetCalibratorOutputFunction(CommandInfo commandInfo)
        {
            // This query has no function-type refusal. Any loaded function is reported once the
            // mode guard passes.
            if (IsCalibratorMode && IsSCHOnline)
            {
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];

                string returnStr = string.Empty;
                //携带触发算作同一项功能
                if (currentChannel.FunctionType == FunctionType.ElectricS_IR_Trigger)
                {
                    // The trigger variant is reported under its base name, so a client that set
                    // ElectricS_IR reads the same name back while the trigger variant is active.
                    returnStr = FunctionType.ElectricS_IR.ToString();
                }
                else if (currentChannel.FunctionType == FunctionType.ElectricS_IWR_Trigger)
                {
                    returnStr = FunctionType.ElectricS_IWR.ToString();
                }
                else if (currentChannel.FunctionType == FunctionType.ElectricS_VWR_Trigger)
                {
                    returnStr = FunctionType.ElectricS_VWR.ToString();
                }
                else
                {
                    // Functions without a trigger variant are reported by the name that
                    // RemoteFunction gives, the same name the other queries use in their first
                    // field.
                    returnStr = RemoteFunction(currentChannel).ToString();
                }
                ScpiListener.Entity.WriteToOutBuffer(returnStr);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        /// <summary>
        /// 设置通道的输出类型
        /// </summary>
        /// <param name="commandInfo"></param>
        static bool SetCalibratorOutputFunction(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                try
                {
                    var functionType = FunctionType.None;
                    string paramStr;

                    // The inner try catches a missing first parameter or an unknown name from
                    // GetFunctionType and reports both as ValueOutOfRange.
                    try
                    {
                        paramStr = commandInfo.ParamInfo[0].Value;
                        functionType = GetFunctionType(paramStr);
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                        return false;
                    }

                    // This list is wider than the output-value setters: ElectricS_IR,
                    // ElectricS_IWR and ElectricS_VWR can be loaded here even though they cannot
                    // be given a single output value. A parsed name outside the list, including
                    // FunctionType.None, gets InvalidFunctionType.
                    switch (functionType)
                    {
                        case FunctionType.ElectricS_I:
                        case FunctionType.ElectricS_R:
                        case FunctionType.ElectricS_V:
                        case FunctionType.ElectricS_WR:
                        case FunctionType.ElectricS_IR:
                        case FunctionType.ElectricS_IWR:
                        case FunctionType.ElectricS_VWR:
                        case FunctionType.ElectricS_FRQ_V:
                        case FunctionType.ElectricS_FRQ_L:
                        case FunctionType.ElectricS_Pulse:
                        case FunctionType.TemperatureS_RTD:
                        case FunctionType.TemperatureS_TC:
                        case FunctionType.CurrentOutput_420mIn:
                        case FunctionType.CurrentOutput_420mAcc:
                            // LoadChannel reports success as a bool. When it returns false, the
                            // request was parsed but could not be applied, which is reported as
                            // CanNotExecuteWithCurrentState.
                            var result = ChannelManager.Entity.LoadChannel(functionType);
                            if (result)
                            {
                                return true;
                            }
                            else
                            {
                                AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                                return false;
                            }
                        default:
                            AddMessageToErrorQueue(CommandError.InvalidFunctionType, commandInfo);
                            return false;
                    }
                }
                catch
                {
                    // The outer catch covers exceptions from LoadChannel itself and reports them
                    // as ValueOutOfRange, the same code used for an unparsable parameter.
                    AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        /// <summary>
        /// 获取通道的量程
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        static bool GetCalibratorOutputRangeInfo(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                // The range text is returned as RangeText gives it, with no function check, so any
                // loaded function can be queried.
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];
                var range = currentChannel.RangeText;
                ScpiListener.Entity.WriteToOutBuffer(range);
                return true;
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        static bool GetCalibratorOutputTCConfig(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];
                // When the current function is not TemperatureS_TC, control leaves this block and
                // reaches the CurrentStateIsOutOfControl error at the end of the method.
                if (RemoteFunction(currentChannel) == FunctionType.TemperatureS_TC)
                {
                    var tcConfig = currentChannel.CurrentConfig as TCConfig;
                    StringBuilder buider = new StringBuilder();
                    buider.Append(tcConfig.Sensor.OfficalName);
                    buider.Append(",");
                    // A sensor that cannot convert to temperature reports the mV unit id in place
                    // of the configured temperature unit.
                    buider.Append(tcConfig.Sensor.IsTemperatureConvertible ? tcConfig.TUnit.Id : ElectricUnit.mV.Id);
                    buider.Append(",");
                    buider.Append(tcConfig.DecimalsForSensor);
                    buider.Append(",");
                    // The CJC fields depend on the type. Auto appends only "Auto". Fix appends
                    // "Fixed" and the fixed value in Celsius. Ext appends "Ext", the external
                    // sensor name and the wire count as an integer. For example:
                    // "<name>,<unitId>,<decimals>,Fixed,<celsius>".
                    switch (tcConfig.CjcType)
                    {
                        case CJCType.Auto:
                            buider.Append("Auto");
                            break;
                        case CJCType.Fix:
                            buider.Append("Fixed");
                            buider.Append(",");
                            buider.Append(tcConfig.FixedCJCValue_Celsius);
                            break;
                        case CJCType.Ext:
                            buider.Append("Ext");
                            buider.Append(",");
                            buider.Append(tcConfig.ExtCJCSensor.OfficalName);
                            buider.Append(",");
                            // The wire setting is sent as its integer enum value, which is the
                            // form SetCalibratorOutputTCConfig accepts back in its seventh
                            // parameter.
                            buider.Append(((int)tcConfig.CjcWire).ToString());
                            break;
                    }
                    ScpiListener.Entity.WriteToOutBuffer(buider.ToString());
                    return true;
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        static bool SetCalibratorOutputTCConfig(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                var currentChannel = ChannelManager.Entity.CurrentChannels[1];
                // As in the query, a non-TC function skips the try block and ends in
                // CurrentStateIsOutOfControl.
                if (RemoteFunction(currentChannel) == FunctionType.TemperatureS_TC)
                {
                    try
                    {
                        var tcConfig = currentChannel.CurrentConfig as TCConfig;

                        string sensorName = commandInfo.ParamInfo[0].Value;//传感器名称
                        int paramUnit = int.Parse(commandInfo.ParamInfo[1].Value);//参数单位
                        int paramResolution = int.Parse(commandInfo.ParamInfo[2].Value);//参数有效位

                        // The first three parameters are required: sensor name, unit id and
                        // resolution. An error in reading them, or in the sensor lookup, ends in
                        // the catch below as CanNotExecuteWithCurrentState.
                        TC tc = GetTCSensorBySensorName(sensorName) as TC;//得到当前传感器
                        Unit unit = null;
                        // A convertible sensor takes any unit id that resolves to a temperature
                        // unit. A non-convertible sensor takes only the mV id, and any other id
                        // leaves unit null.
                        if (tc.IsTemperatureConvertible)
                        {
                            unit = (TemperatureUnit)Units.GetUnitById(paramUnit);
                        }
                        else
                        {
                            if (paramUnit == ElectricUnit.mV.Id)
                            {
                                unit = ElectricUnit.mV;
                            }
                        }
                        // A unit that did not resolve is reported as ValueOutOfRange before the
                        // CJC parameters are read.
                        if (unit == null)
                        {
                            AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                            return false;
                        }


                        // The CJC settings start as copies of the current configuration, so any
                        // CJC parameter that is omitted or empty keeps its present value.
                        CJCType cjcType = tcConfig.CjcType;                 // 异端补偿类型
                        double fixedCjcTemperature = tcConfig.FixedCJCValue_Celsius;  // 异端补偿固定值
                        TemperatureSensor extCjcSensor = tcConfig.ExtCJCSensor;     // 异端补偿传感器                
                        Wires extCjcWire = tcConfig.CjcWire;                // 异端补偿接线方式

                        if (tc.IsTemperatureConvertible)
                        {
                            // CJC parameters are read only for convertible sensors and only when a
                            // fourth parameter is present. The fourth parameter is the CJC type as
                            // an integer.
                            if (commandInfo.ParamInfo.Length >= 4)
                            {
                                cjcType = (CJCType)int.Parse(commandInfo.ParamInfo[3].Value);
                                // The fixed temperature in the fifth parameter is used only when
                                // the type is Fix and the text is not empty. Otherwise the
                                // previous fixed value is kept.
                                if (cjcType == CJCType.Fix && !string.IsNullOrEmpty(commandInfo.ParamInfo[4].Value))
                                {
                                    fixedCjcTemperature = double.Parse(commandInfo.ParamInfo[4].Value);
                                }
                                else if (cjcType == CJCType.Ext && !string.IsNullOrEmpty(commandInfo.ParamInfo[5].Value)
                                    && !string.IsNullOrEmpty(commandInfo.ParamInfo[6].Value))
                                {
                                    RTD rtdSensor = GetRTDSensorBySensorName(commandInfo.ParamInfo[5].Value);
                                    // The RTD lookup result is assigned only when it is non-null,
                                    // so an unrecognized name keeps the current external
                                    // compensation sensor.
                                    if (rtdSensor != null)
                                    {
                                        extCjcSensor = rtdSensor;
                                    }

                                    int paramWire = Convert.ToInt32(commandInfo.ParamInfo[6].Value);
                                    // Only the integers 2, 3 and 4 are cast to Wires. Any other
                                    // value, such as 1 or 5, leaves the wiring copied from the
                                    // current configuration.
                                    if (paramWire > 1 && paramWire <= 4)
                                    {
                                        extCjcWire = (Wires)paramWire;
                                    }
                                }
                            }
                        }
                        // A new configuration is built instead of changing the current one. For a
                        // non-convertible sensor, TUnit keeps the old temperature unit, because
                        // the chosen unit is then mV.
                        TCConfig config = new TCConfig()
                        {
                            Sensor = tc,
                            TUnit = (tc.IsTemperatureConvertible) ? unit as TemperatureUnit : tcConfig.TUnit,
                            DecimalsForSensor = paramResolution,
                            CjcType = cjcType,
                            FixedCJCValue_Celsius = fixedCjcTemperature,
                            ExtCJCSensor = extCjcSensor,
                            CjcWire = extCjcWire
                        };

                        //载入通道
                        return ChannelManager.Entity.LoadChannel(currentChannel.FunctionType, config);
                    }
                    catch (Exception ex)
                    {
                        // The exception text is logged before the error is queued, so the log
                        // keeps the cause that the SCPI error code does not carry.
                        LogHelper.WriteInfo(typeof(SCPICommand), "SetTCConfig Error " + ex.ToString());
                        AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                        return false;
                    }
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        static bool GetCalibratorOutputRTDConfig(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                // Unlike the TC query, this one wraps its work in a try block. An exception while
                // reading the configuration is logged and reported as
                // CanNotExecuteWithCurrentState.
                try
                {
                    var currentChannel = ChannelManager.Entity.CurrentChannels[1];
                    // A non-RTD function leaves the try block without replying and ends in
                    // CurrentStateIsOutOfControl.
                    if (RemoteFunction(currentChannel) == FunctionType.TemperatureS_RTD)
                    {
                        var rtdConfig = currentChannel.CurrentConfig as RTDConfig;
                        StringBuilder buider = new StringBuilder();
                        // The reply is "<sensor name>,<unit id>,<decimals>,<wire integer>". The
                        // sensor is named through Sensor.Name, while the TC query uses
                        // OfficalName.
                        buider.Append(rtdConfig.Sensor.Name);
                        buider.Append(",");
                        // A sensor that cannot convert to temperature reports the ohm unit id in
                        // place of the configured temperature unit.
                        buider.Append(rtdConfig.Sensor.IsTemperatureConvertible ? rtdConfig.TUnit.Id : ElectricUnit.ohm.Id);
                        buider.Append(",");
                        buider.Append(rtdConfig.DecimalsForSensor);
                        buider.Append(",");
                        buider.Append((int)rtdConfig.Wire);

                        ScpiListener.Entity.WriteToOutBuffer(buider.ToString());
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfo(typeof(SCPICommand), "Get RTDConfig Error " + ex.ToString());
                    AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                    return false;
                }

            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        static bool SetCalibratorOutputRTDConfig(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                try
                {
                    var currentChannel = ChannelManager.Entity.CurrentChannels[1];
                    if (RemoteFunction(currentChannel) == FunctionType.TemperatureS_RTD)
                    {
                        var rtdConfig = currentChannel.CurrentConfig as RTDConfig;
                        bool autoRTD = false;
                        RTD rtd = null;
                        // There are four required parameters: sensor name or "Auto", unit id,
                        // resolution and wire count. Reading any of them can throw, which ends in
                        // the catch below.
                        string paramSensor = commandInfo.ParamInfo[0].Value;
                        int paramUnit = int.Parse(commandInfo.ParamInfo[1].Value);
                        int paramResolution = int.Parse(commandInfo.ParamInfo[2].Value);

                        // "Auto" is matched without regard to case. It selects RTD.RTD_R4k and
                        // sets the AutoRTD flag on the new configuration.
                        if (paramSensor.ToLower() == "Auto".ToLower())
                        {
                            autoRTD = true;
                            rtd = RTD.RTD_R4k;
                        }
                        else
                            rtd = GetRTDSensorBySensorName(paramSensor) as RTD;

                        Unit unit = null;
                        // A convertible sensor takes any unit id that resolves to a temperature
                        // unit. A non-convertible sensor takes only the ohm id.
                        if (rtd.IsTemperatureConvertible)
                        {
                            unit = (TemperatureUnit)Units.GetUnitById(paramUnit);
                        }
                        else if (paramUnit == ElectricUnit.ohm.Id)
                        {
                            unit = ElectricUnit.ohm;
                        }

                        if (unit == null)
                        {
                            AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                            return false;
                        }

                        // The wire count is mapped explicitly: 2 to Two, 3 to Three and 4 to Four.
                        // Any other value is refused with ValueOutOfRange, and unlike the TC
                        // setter it does not keep the old wiring.
                        int paramWires = int.Parse(commandInfo.ParamInfo[3].Value);
                        Wires wire = Wires.Two;
                        switch (paramWires)
                        {
                            case 2:
                                wire = Wires.Two;
                                break;
                            case 3:
                                wire = Wires.Three;
                                break;
                            case 4:
                                wire = Wires.Four;
                                break;
                            default:
                                AddMessageToErrorQueue(ExecutionError.ValueOutOfRange, commandInfo);
                                return false;
                        }

                        // For a non-convertible sensor, TUnit keeps the current configuration's
                        // temperature unit, because the chosen unit is then ohm.
                        RTDConfig config = new RTDConfig()
                        {
                            Sensor = rtd,
                            DecimalsForSensor = paramResolution,
                            TUnit = (rtd.IsTemperatureConvertible) ? unit as TemperatureUnit : rtdConfig.TUnit,
                            Wire = wire,
                            AutoRTD = autoRTD
                        };

                        //载入通道
                        return ChannelManager.Entity.LoadChannel(FunctionType.TemperatureS_RTD, config);
                    }
                }
                catch (Exception)
                {
                    // Exceptions here are not logged, unlike in the TC setter and the RTD query.
                    AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }

        /// <summary>
        /// 获取脉冲模块参数
        /// </summary>
        static bool GetCalibratorOutputPulseConfig(CommandInfo commandInfo)
        {
            if (IsCalibratorMode && IsSCHOnline)
            {
                try
                {
                    var currentChannel = ChannelManager.Entity.CurrentChannels[1];
                    // A channel loaded with a function other than ElectricS_Pulse gets
                    // CurrentStateIsOutOfControl, not a function error.
                    if (RemoteFunction(currentChannel) == FunctionType.ElectricS_Pulse)
                    {
                        var pulseChannel = currentChannel as VALBERA.Module.ElectricS.Channels.ESPulseChannel;
                        // The reply holds four fields: amplitude value, amplitude unit id,
                        // frequency value and frequency unit id.
                        string returnStr = string.Format("{0},{1},{2},{3}", pulseChannel.AmplitudeVar.Value, pulseChannel.AmplitudeVar.Unit.Id, pulseChannel.FrequencyVar.Value, pulseChannel.FrequencyVar.Unit.Id);
                        ScpiListener.Entity.WriteToOutBuffer(returnStr);
                        return true;
                    }
                }
                catch (Exception)
                {
                    AddMessageToErrorQueue(ExecutionError.CanNotExecuteWithCurrentState, commandInfo);
                    return false;
                }
            }
            AddMessageToErrorQueue(ExecutionError.CurrentStateIsOutOfControl, commandInfo);
            return false;
        }
    }
}

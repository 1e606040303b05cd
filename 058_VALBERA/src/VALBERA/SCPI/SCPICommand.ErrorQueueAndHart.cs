/*
 * Handles the forwarding, error-queue and HART parts of SCPI command handling. Text can be
 * forwarded to a module slot or to an update download, command failures become queued SCPI error
 * strings, and HART supply, search, connection and information requests are carried out. Handlers
 * take a parsed CommandInfo and read its ParamInfo values. They either write a reply into
 * ScpiListener.Entity's output buffer and return true, or queue an error through
 * AddMessageToErrorQueue and return false. Every queued error first sounds the error beep and is
 * logged. The HART handlers share HartService.Entity and ElectricityM.Entity.HARTChannel, and each
 * first calls IsInHartChannel or HartOperationEnabled and returns false at once when that check
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using SelreFen.Protocols.SCPI;
using SelreFen.IO.Log;
using VALBERA.Module;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Conversion;
using VALBERA.Core;

namespace VALBERA.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// Handles text addressed as "slot:command" or as an update request. It returns true when
        /// one of the two patterns matched and a reply was sent to the client, and false so the
        /// caller can treat the text as an ordinary command.
        /// </summary>
        private static bool ProcessForwardModuleCommand(string fullCommandText, SelreFen.Comm.Core.IClient client)
        {
            //转发到模块的命令
            if (_ForwardModuleCommandRegex.IsMatch(fullCommandText))
            {
                // Only the first colon splits the text, so later colons stay inside the forwarded
                // command. For example, "3:SOUR:VOLT 5" sends "SOUR:VOLT 5" to slot 3.
                int index = fullCommandText.IndexOf(':');
                // byte.Parse throws if the prefix is not a number from 0 to 255, and nothing in
                // this method catches it.
                byte slot = byte.Parse(fullCommandText.Substring(0, index));
                string commandText = fullCommandText.Substring(index + 1);

                SCPICommand.FwModuleCommand(slot, commandText);

                //读取返回串
                string commandReturn = ScpiListener.Entity.ReadStringFromOutBuffer();
                // The client gets whatever the buffer held, including an empty string if the
                // module wrote nothing.
                client.Send(commandReturn);

                return true;
            }
            //命令转到升级
            else if (_ForwardToUpdateCommandRegex.IsMatch(fullCommandText))
            {
                int index = fullCommandText.IndexOf(':');
                // Everything after the first colon, such as a file name or path, is passed
                // unchanged to DownloadUpdateZip.
                string commandText = fullCommandText.Substring(index + 1);

                // The client only ever receives "1" for a successful download or "0" for a failed
                // one, never the error detail.
                if (DownloadUpdateZip(commandText))
                {
                    client.Send("1");
                }
                else
                {
                    client.Send("0");
                }

                return true;
            }

            return false;
        }

        #region 操作错误队列
        /// <summary>
        /// Builds an SCPI error string and files it in a queue category chosen by the code's
        /// absolute value. For a member named Some_fault with value -250 and command "SOUR:VOLT"
        /// with parameter "5", the message is -250,"Some fault;SOUR:VOLT 5".
        /// </summary>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo)
        {
            BeepError();

            // When ParamPart is empty the format leaves a trailing space, which the Trim in the
            // next line removes.
            string errorInfo = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), errorInfo.Trim());

            LogHelper.WriteError(typeof(SCPICommand), message);

            // Math.Abs puts negative and positive codes in the same band: 200 to 299 becomes an
            // execution error and 300 to 399 a device-specific error. A CustomError outside both
            // bands is beeped and logged but never queued.
            if (Math.Abs((int)error) >= 200 && Math.Abs((int)error) <= 299)
            {
                ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.ExecutionError);
            }
            else if (Math.Abs((int)error) >= 300 && Math.Abs((int)error) <= 399)
            {
                ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.DeviceSpecificError);
            }
        }

        /// <summary>
        /// Builds the same message shape as the CustomError overload, but the category is fixed by
        /// the enum type rather than by the code's range. The DeviceSpecificError and CommandError
        /// overloads below work the same way.
        /// </summary>
        private static void AddMessageToErrorQueue(ExecutionError error, CommandInfo commandInfo)
        {
            BeepError();

            string errorInfo = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), errorInfo.Trim());

            LogHelper.WriteError(typeof(SCPICommand), message);

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.ExecutionError);
        }

        private static void AddMessageToErrorQueue(DeviceSpecificError error, CommandInfo commandInfo)
        {
            BeepError();

            string errorInfo = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), errorInfo.Trim());

            LogHelper.WriteError(typeof(SCPICommand), message);

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.DeviceSpecificError);
        }

        private static void AddMessageToErrorQueue(CommandError error, CommandInfo commandInfo)
        {
            BeepError();

            string errorInfo = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string message = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), errorInfo.Trim());

            LogHelper.WriteError(typeof(SCPICommand), message);

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.CommandError);
        }

        /// <summary>
        /// Variant that can append extra text, such as a HART error message, after the command
        /// part. It always queues as an execution error, whatever the code's value.
        /// </summary>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo, string detailMessage)
        {
            BeepError();      

            string errorInfo = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            // Unlike the other overloads, the quote opened in this format is not closed here; it
            // is closed only when a detail is appended below.
            string message = string.Format("{0},\"{1};{2}", (int)error, error.ToString().Replace("_", " "), errorInfo.Trim());

            // Logging happens before the detail is added, so the log line holds only the code, the
            // name and the command.
            LogHelper.WriteError(typeof(SCPICommand), message);

            if (detailMessage != null)
            {
                // Example: a detail of "  timeout " is trimmed and closed, giving -250,"Some
                // fault;SOUR:VOLT 5;timeout".
                message = message + ";" + detailMessage.Trim() + "\"";
            }

            ScpiListener.Entity.AddItemToErrorQueue(message, ErrorType.ExecutionError);           
        }
        #endregion

        /// <summary>
        /// Every AddMessageToErrorQueue overload calls this before building its message, so each
        /// queued error is audible.
        /// </summary>
        private static void BeepError()
        {
            Sound.Error();
        }

        #region HART
        /// <summary>
        /// Replies "0" when the HART channel reports IsIPIR and "1" otherwise. Nothing is written
        /// when the channel check fails.
        /// </summary>
        private static bool QueryHartSupplyMode(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            int mode = 0;

            // Reads the channel's current state directly and sends no HART traffic.
            EMHartChannel hart = ElectricityM.Entity.HARTChannel;

            mode = hart.IsIPIR == true ? 0 : 1;

            ScpiListener.Entity.WriteToOutBuffer(mode.ToString());

            return true;
        }

        private static bool SetHartSupplyMode(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            byte mode;

            // Keywords are compared case-sensitively: IPIR maps to 0, EPER to 1, and anything else
            // must be a decimal number. byte.Parse throws on text or on values above 255, and the
            // exception is not caught here.
            if (commandInfo.ParamInfo[0].Value == "IPIR")
            {
                mode = (byte)0;
            }
            else if (commandInfo.ParamInfo[0].Value == "EPER")
            {
                mode = (byte)1;
            }
            else
            {
                mode = byte.Parse(commandInfo.ParamInfo[0].Value);
            }

            // A byte is never below zero, so only values above 3 are rejected by this check.
            if (mode < 0 || mode > 3)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            EMHartChannel hart = ElectricityM.Entity.HARTChannel;
            // The config only separates mode 0 from the rest, so modes 1, 2 and 3 all load the
            // same EMmAConfig(false).
            return hart.Load(false, new EMmAConfig(mode == 0));
        }

        /// <summary>
        /// The first parameter selects one of three actions: Start with an optional address range,
        /// Stop, or Zero. The handler then restarts HART activity, polling with the chosen range
        /// or, for Stop, with the parameterless poll call.
        /// </summary>
        private static bool SetHartToSearch(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            //设置参数
            byte start = 0, end = 15;
            // Addresses default to the full 0 to 15 range. IsStart stays true for Start and Zero;
            // only Stop clears it.
            bool IsStart = true;
            byte temp;
            EMHartChannel hart = ElectricityM.Entity.HARTChannel;

            if (commandInfo.ParamInfo[0].Value == "Start")
            {
                // An empty second or third parameter keeps its default, so "Start" alone polls 0
                // to 15 and "Start,4" polls 4 to 15.
                if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                    try
                    {
                        start = byte.Parse(commandInfo.ParamInfo[1].Value);
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                        return false;
                    }
                if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
                {
                    try
                    {
                        end = byte.Parse(commandInfo.ParamInfo[2].Value);
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                        return false;
                    }
                }

                // Bounds are checked only after both are parsed, and either one above 15 rejects
                // the whole command.
                if (start > 15 || end > 15)
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                    return false;
                }
                // Reversed bounds are swapped rather than rejected, so Start,9,3 polls addresses 3
                // to 9.
                if (start > end)
                {
                    temp = start;
                    start = end;
                    end = temp;
                }
            }
            else if (commandInfo.ParamInfo[0].Value == "Stop")
            {
                IsStart = false;
            }
            else if (commandInfo.ParamInfo[0].Value == "Zero")
            {
                // Zero narrows polling to address 0 only, using the same ranged poll call as
                // Start.
                start = 0;
                end = 0;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            //启动Hart
            if (IsStart)
            {
                // Both branches follow the same order: clear the async worker's list, block this
                // thread for one second, stop reading, then start polling. The only difference is
                // whether a range is passed.
                HartService.Entity.AsyncWorker.ClearList();
                Thread.Sleep(1000);
                HartService.Entity.StopToReadHart();
                // start is never greater than end here, because of the swap above.
                HartService.Entity.StartToPollDevice(start, end);
            }
            else
            {
                HartService.Entity.AsyncWorker.ClearList();
                Thread.Sleep(1000);
                HartService.Entity.StopToReadHart();
                HartService.Entity.StartToPollDevice();
            }

            return true;
        }

        /// <summary>
        /// Replies with the device count followed by ";address,type" for each known device. For
        /// example, two devices at polling addresses 0 and 5 give "2;0,T1;5,T2", where T1 and T2
        /// are their DeviceType values. With no devices the reply is just "0".
        /// </summary>
        private static bool QueryHartDevices(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            List<HartUniversalDevice> devices = HartService.Entity.HART.Devices;
            StringBuilder sb = new StringBuilder();
            int n = devices.Count;
            sb.Append(n);

            if (devices != null && devices.Count > 0)
            {
                foreach (HartUniversalDevice device in devices)
                {
                    sb.Append(';');
                    sb.Append(device.IdentifierInfo.Polling_Address);
                    sb.Append(',');
                    sb.Append(device.DeviceType);
                }
            }

            ScpiListener.Entity.WriteToOutBuffer(sb.ToString());

            return true;
        }

        /// <summary>
        /// Connects to the already-discovered device whose polling address matches the parameter.
        /// On success HART reading starts; on failure an error is queued and polling resumes.
        /// </summary>
        private static bool SetHartToConnectDevice(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            HartUniversalDevice device = null;
            byte address = 0;

            try
            {
                // A parse failure lands in the catch and is queued as a parameter error. Addresses
                // above 15 skip the search and are rejected below.
                address = byte.Parse(commandInfo.ParamInfo[0].Value);

                if (address <= 15)
                {
                    // Only devices already found by a previous search can be selected; this
                    // handler does not poll for new ones.
                    List<HartUniversalDevice> devices = HartService.Entity.HART.Devices;
                    foreach (HartUniversalDevice de in devices)
                    {
                        // When several devices share an address, the first one in the list is
                        // chosen.
                        if (address == de.IdentifierInfo.Polling_Address)
                        {
                            device = de;
                            break;
                        }
                    }
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            //根据地址找到HartUniversalDevice，准备连接
            if (address > 15 || device == null)
            {
                // A valid address with no discovered device is reported with the same parameter
                // error as an out-of-range address.
                AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                return false;
            }

            // Pending async work is cleared before connecting. Unlike the search handler, there is
            // no one-second wait here.
            HartService.Entity.AsyncWorker.ClearList();
            if (HartService.Entity.ConnectToHartDevice(device, false))
            {
                HartService.Entity.StartToReadHart(false);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                // After a failed connection the parameterless poll call is made, so device
                // scanning continues.
                HartService.Entity.StartToPollDevice();
                return false;
            }
        }

        private static bool QueryHartDeviceConnected(CommandInfo commandInfo)
        {
            if (!IsInHartChannel(commandInfo))
            {
                return false;
            }

            // The reply is "1" or "0", taken from HartService's connection flag.
            string connected = HartService.Entity.IsHartConnected ? "1" : "0";
            ScpiListener.Entity.WriteToOutBuffer(connected);

            return true;
        }

        /// <summary>
        /// Reads identity fields of the connected device by parameter name. With "all" or an empty
        /// parameter it walks every field in a fixed order through the goto case chain, joining the
        /// values with "|".
        /// </summary>
        private static bool QueryHartDeviceInfo(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();
            string result = null;
            const string separator = "|";
            bool allflag = false;
            HartError he = null;

            try
            {
                // The parameter is lower-cased, so "TAG" and "Tag" both select tag. Some cases
                // have two names, such as manufacturer/mfr and finalassemble/assemble.
                switch (commandInfo.ParamInfo[0].Value.ToLower())
                {
                    case "all":
                    case "":
                        allflag = true;
                        // Entering at tag means "all" starts at the first field and follows every
                        // goto to devicerev.
                        goto case "tag";
                    case "tag":
                        // Every case uses the same pattern. It finds the named parameter, sends
                        // its read command only when the cached value is not good, and appends the
                        // value if it was already good or the read returned no error. In all mode
                        // the separator is appended even when a value is skipped, so each field
                        // keeps its position.
                        Param p1 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("Tag");
                        if (!p1.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p1.ReadCommand);
                        // Because of short-circuit evaluation, he is only checked when this case
                        // has just assigned it, so an earlier case's result never decides this
                        // one.
                        if (p1.IsGood || he.IsNoError)
                        {
                            result = p1.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "manufacturer";
                        }
                        break;

                    case "manufacturer":
                    case "mfr":
                        Param p2 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("ManufactureID");
                        if (!p2.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p2.ReadCommand);
                        if (p2.IsGood || he.IsNoError)
                        {
                            result = p2.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "devicetype";
                        }
                        break;

                    case "devicetype":
                        Param p3 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("DeviceType");
                        if (!p3.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p3.ReadCommand);
                        if (p3.IsGood || he.IsNoError)
                        {
                            result = p3.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "deviceid";
                        }
                        break;
                    case "deviceid":
                        Param p4 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("DeviceID");
                        if (!p4.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p4.ReadCommand);
                        if (p4.IsGood || he.IsNoError)
                        {
                            result = p4.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "date";
                        }
                        break;

                    case "date":
                        Param p5 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("Date");
                        if (!p5.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p5.ReadCommand);
                        if (p5.IsGood || he.IsNoError)
                        {
                            result = p5.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "writeprotect";
                        }
                        break;

                    case "writeprotect":
                        Param p6 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("WriteProtect");
                        if (!p6.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p6.ReadCommand);
                        if (p6.IsGood || he.IsNoError)
                        {
                            result = p6.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "message";
                        }
                        break;

                    case "message":
                        Param p7 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("Message");
                        if (!p7.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p7.ReadCommand);
                        if (p7.IsGood || he.IsNoError)
                        {
                            result = p7.ToString();
                            // Message and descriptor are trimmed; all other fields are appended
                            // exactly as ToString returns them.
                            sb.Append(result.Trim());
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "descriptor";
                        }
                        break;

                    case "descriptor":
                        Param p8 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("Descriptor");
                        if (!p8.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p8.ReadCommand);
                        if (p8.IsGood || he.IsNoError)
                        {
                            result = p8.ToString();
                            sb.Append(result.Trim());
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "finalassemble";
                        }
                        break;
                    case "finalassemble":
                    case "assemble":
                        Param p9 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("FinalAssamblyNumber");
                        if (!p9.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p9.ReadCommand);
                        if (p9.IsGood || he.IsNoError)
                        {
                            result = p9.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "preambles";
                        }
                        break;

                    case "preambles":
                        Param p10 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("Preambles");
                        if (!p10.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p10.ReadCommand);
                        if (p10.IsGood || he.IsNoError)
                        {
                            result = p10.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "universalrev";
                        }
                        break;

                    case "universalrev":
                        Param p11 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("UniversalRevision");
                        if (!p11.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p11.ReadCommand);
                        if (p11.IsGood || he.IsNoError)
                        {
                            result = p11.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "hardwarerev";
                        }
                        break;

                    case "hardwarerev":
                        Param p12 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("HardwareRevision");
                        if (!p12.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p12.ReadCommand);
                        if (p12.IsGood || he.IsNoError)
                        {
                            result = p12.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "softwarerev";
                        }
                        break;

                    case "softwarerev":
                        Param p13 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SoftwareRevision");
                        if (!p13.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p13.ReadCommand);
                        if (p13.IsGood || he.IsNoError)
                        {
                            result = p13.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "devicerev";
                        }
                        break;
                    case "devicerev":
                        Param p14 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("DeviceRevision");
                        if (!p14.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p14.ReadCommand);
                        if (p14.IsGood || he.IsNoError)
                        {
                            result = p14.ToString();
                            sb.Append(result);
                        }
                        // Unlike the other cases, the separator here is appended even outside all
                        // mode. A single "devicerev" query therefore replies "value|", and an all
                        // query ends with "|" after fourteen fields.
                        sb.Append(separator);
                        break;
                    default:
                        AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                        return false;
                }
            }
            catch (Exception ex)
            {
                // A HartException carries a HartError whose message becomes the detail of a HART
                // communication error. Any other exception becomes a plain execution error.
                if (ex is HartException)
                {
                    HartException he2 = (HartException)ex;
                    AddMessageToErrorQueue(CustomError.HART_Communication_error, commandInfo, he2.Error.Message);
                    return false;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                    return false;
                }
            }

            // In all mode the separators alone keep the builder non-empty, so this check only
            // fires for a single-field query whose value was not appended.
            if (sb.Length <= 0)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer(sb.ToString());
                return true;
            }
        }
        /// <summary>
        /// Uses the same read-if-not-good pattern as QueryHartDeviceInfo, but for sensor fields.
        /// All mode returns five fields in order: serial number, PV unit, lower limit, upper limit
        /// and minimum span.
        /// </summary>
        private static bool QueryHartDeviceSensorInfo(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();
            string result;
            const string separator = "|";
            bool allflag = false;
            HartError he = null;

            try
            {
                switch (commandInfo.ParamInfo[0].Value.ToLower())
                {
                    case "all":
                    case "":
                        allflag = true;
                        // Entering at serialnumber means "all" starts at the first sensor field
                        // and follows every goto to minspan.
                        goto case "serialnumber";

                    case "serialnumber":
                    case "sn":
                        Param p1 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorSN");
                        if (!p1.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p1.ReadCommand);
                        if (p1.IsGood || he.IsNoError)
                        {
                            result = p1.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "unit";
                        }
                        break;

                    case "unit":
                        Param p2 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("PVUnit");
                        if (!p2.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p2.ReadCommand);
                        if (p2.IsGood || he.IsNoError)
                        {
                            result = p2.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "lrl";
                        }
                        break;

                    case "lrl":
                        Param p3 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorLowerLimit");
                        if (!p3.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p3.ReadCommand);
                        if (p3.IsGood || he.IsNoError)
                        {
                            result = p3.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "url";
                        }
                        break;

                    case "url":
                        Param p4 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorUpperLimit");
                        if (!p4.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p4.ReadCommand);
                        if (p4.IsGood || he.IsNoError)
                        {
                            result = p4.ToString();
                            sb.Append(result);
                        }
                        if (allflag)
                        {
                            sb.Append(separator);
                            goto case "minspan";
                        }
                        break;

                    case "minspan":
                        Param p5 = HartService.Entity.HART.OnlineHartDDDevice.FindParam("SensorMinSpan");
                        if (!p5.IsGood) he = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(p5.ReadCommand);
                        if (p5.IsGood || he.IsNoError)
                        {
                            result = p5.ToString();
                            sb.Append(result);
                        }
                        // Minimum span is the last field and adds no separator. An all reply
                        // therefore has four separators and no trailing "|", unlike the device
                        // info reply.
                        break;
                    default:
                        AddMessageToErrorQueue(ExecutionError.Parameter_error, commandInfo);
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are split the same way as in QueryHartDeviceInfo, so the error codes
                // seen by the client match between the two queries.
                if (ex is HartException)
                {
                    HartException he2 = (HartException)ex;
                    AddMessageToErrorQueue(CustomError.HART_Communication_error, commandInfo, he2.Error.Message);
                    return false;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                    return false;
                }
            }

            // As in QueryHartDeviceInfo, the builder is only empty when a single requested field
            // could not be read, because all mode always contains separators.
            if (sb.Length <= 0)
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer(sb.ToString());
                return true;
            }
        }
        #endregion
    }
}

/*
 * Represents a HART field device whose parameters, commands, response codes and menu come from an
 * XML device description (DD). A description is picked by manufacturer ID, device type and device
 * revision, with a built-in default used when none matches. ParseDeviceDescription then fills the
 * command, response-code, parameter and menu state, and seeds the identity parameters from
 * IdentifierInfo. SendCommand routes by command type: property commands and special-logic commands
 * run locally by reflection on this object, and any other command is framed and sent over
 * Hart.DataLink. Replies to frames that carry a DD command come back through DispatchCommandData,
 * which checks the status bytes and parses the reply data into that command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Xml;

using System.Runtime.InteropServices;
using System.Reflection;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HART.DataLink;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD.Parser.Common;
using VALBERA.FieldBus.HARTDD.Parser.Xml;

namespace VALBERA.FieldBus.HARTDD
{
    /// <summary>
    /// Call order matters: a LoadDeviceDescription overload (or LoadDefautDeviceDescription) fills
    /// _DDXmlDoc, and only ParseDeviceDescription turns it into CommandList, ResponseCodeList,
    /// ParamList, Menu and DeviceClassName.
    /// </summary>
    public class HartDDDevice : HartCommonDevice
    {
        /// <summary>
        /// Taken from the class attribute of the root DEVICE element on a successful parse; null
        /// until then.
        /// </summary>
        private string deviceClassName;

        private object synObject = new object();
        /// <summary>
        /// Only passes the link and identity to the base class; no description is loaded or parsed
        /// here.
        /// </summary>
        public HartDDDevice(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {

        }
        /// <summary>
        /// 是否存在相同厂商、设备类型、设备版本的DD文件
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <returns></returns>
        public bool IsExitDD(out string xmlPath)
        {
            // The out string only shows the three IDs as zero-padded hex, e.g. 0x26, 0xE1, 3 give
            // "(000026\00E1\03)"; it is not the path found by the lookup.
            xmlPath = string.Format(@"({0:X6}\{1:X4}\{2:X2})", IdentifierInfo.Manufacture_ID, IdentifierInfo.Device_Type, IdentifierInfo.Device_Revision);
            // A null or empty path from the lookup means no DD exists for this
            // manufacturer/type/revision, so the method returns false.
            string path = XmlDevice.GetXMLDeviceDescriptionPath(IdentifierInfo.Manufacture_ID, IdentifierInfo.Device_Type, IdentifierInfo.Device_Revision);
            return string.IsNullOrEmpty(path) ? false : true;
        }
        /// <summary>
        /// 加载默认设备资源
        /// </summary>
        public void LoadDefautDeviceDescription()
        {
            // All-zero IDs ask XmlDevice for its generic default description before falling back
            // to the embedded resource.
            XmlDocument doc = XmlDevice.GetXMLDeviceDescription(0x00, 0x00, 0x00);
            if (doc == null)
            {
                // Any failure while reading the embedded resource is swallowed; because doc is
                // created before Load, _DDXmlDoc can then hold an empty document rather than null.
                try
                {
                    // The resource name is the executing assembly's name plus
                    // ".DD.HartDDDevcie.xml".
                    string defaultRes = Assembly.GetExecutingAssembly().GetName().Name + @".DD.HartDDDevcie.xml";
                    System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(defaultRes);
                    doc = new XmlDocument();
                    doc.Load(stream);
                }
                catch { }
            }
            _DDXmlDoc = doc;
        }
        /// <summary>
        /// 加载指定设备版本号的默认资源
        /// </summary>
        /// <param name="devRev">设备版本号</param>
        public void LoadDefautDeviceDescription(byte devRev)
        {
            // The revision slot carries a category code here: LoadDeviceDescription(XmlDocument)
            // passes DeviceTypes.Valve or DeviceTypes.Flowmeter cast to byte, with manufacturer
            // and type left at 0.
            XmlDocument doc = XmlDevice.GetXMLDeviceDescription(0, 0, devRev);
            if (doc == null)
            {
                try
                {
                    string defaultRes = Assembly.GetExecutingAssembly().GetName().Name + @".DD.HartDDDevcie.xml";
                    System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(defaultRes);
                    doc = new XmlDocument();
                    doc.Load(stream);
                }
                catch { }
            }
            _DDXmlDoc = doc;
        }
        /// <summary>
        /// 解析DD文件
        /// </summary>
        /// <returns></returns>
        public bool ParseDeviceDescription()
        {
            // Parses whatever the load methods last stored; returns false if nothing was loaded or
            // XmlDevice.Parse fails, leaving the previous lists in place.
            XmlDocument doc = _DDXmlDoc;
            if (doc == null) return false;
            List<Param> paramlist = null;
            HartMenu menu = null;
            List<HARTCommand> cmdList = null;
            List<ResponseCode> rcList = null;
            // The device's universal revision is passed so the parser can pick the matching
            // common-command set.
            if (XmlDevice.Parse(doc, IdentifierInfo.Universal_Revision, out paramlist, out cmdList, out menu, out rcList))
            {
                this.commandList = cmdList;
                this.responseCodeList = rcList;
                // Goes through the private setter, which gives each Param a back-reference to this
                // device.
                ParamList = paramlist;
                this.menu = menu;
                // Must come after ParamList is assigned, because it looks up the identity
                // parameters in the new list.
                SetDeviceBaseInfoParam(IdentifierInfo);
                // Runs only after all lists are stored, so a root element without a class
                // attribute would throw after the device state was already replaced.
                deviceClassName = doc.SelectSingleNode("/DEVICE").Attributes["class"].Value.Trim();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 设置设备基本信息参数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool SetDeviceBaseInfoParam(UniqueIdentifier info)
        {
            // Copies each public property of the identifier into the DD parameter of the same name
            // with underscores removed (Device_Type goes to "DeviceType"); properties with no
            // matching parameter are skipped.
            bool result = false;
            if (ParamList != null && ParamList.Count > 0)
            {
                PropertyInfo[] infos = info.GetType().GetProperties();
                PropertyInfo item;
                bool temResult;
                Param param;
                Type type;
                for (int i = 0; i < infos.Length; i++)
                {
                    item = infos[i];
                    temResult = false;
                    param = Param.Find(ParamList, item.Name.Replace("_", ""));
                    if (param != null)
                    {
                        type = item.PropertyType;
                        // Byte and enum values are handed to SetValue as objects; a nonzero return
                        // from SetValue counts as success.
                        if (type == typeof(byte) || type.IsEnum)
                        {
                            temResult = param.SetValue(item.GetValue(info, null)) == 0 ? false : true;
                        }
                        else if (type == typeof(ushort))
                        {
                            ushort value = (ushort)item.GetValue(info, null);
                            // Multi-byte values are passed in big-endian order: on a little-endian
                            // machine 0x1234 gives {0x34, 0x12}, reversed to {0x12, 0x34}.
                            byte[] valueBytes = BitConverter.GetBytes(value);
                            Array.Reverse(valueBytes);
                            temResult = param.SetValue(valueBytes, 0) == 0 ? false : true;
                            // The case-insensitive match lets "Manufacture_Id" find the
                            // Manufacture_ID property; the display value becomes the
                            // manufacturer's name when the ID is known, otherwise only the raw
                            // value is set.
                            if (item.Name.Equals("Manufacture_Id", StringComparison.CurrentCultureIgnoreCase))
                            {
                                var manufacture = HManufacturer.GetManufacturerById(value);
                                if (manufacture != null)
                                    param.RealValue = manufacture.Name;
                            }
                            else if (item.Name.Equals("Device_Type", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Device type is shown as name plus hex ID, e.g. "Name(E1)", or
                                // just "E1" when the ID is not in the type table.
                                var devicetype = HDeviceType.GetHDeviceTypeById(value);
                                if (devicetype != null)
                                    param.RealValue = devicetype.Name + "(" + value.ToString("X") + ")";
                                else
                                    param.RealValue = value.ToString("X");
                            }

                        }
                        else if (type == typeof(uint))
                        {
                            // Four-byte values are reversed the same way into big-endian order.
                            byte[] values = BitConverter.GetBytes((uint)item.GetValue(info, null));
                            Array.Reverse(values);
                            temResult = param.SetValue(values, 0) == 0 ? false : true;
                        }
                        // Only parameters that were actually written are marked Good; others keep
                        // their previous status.
                        if (temResult)
                            param.Status = ParamStatus.Good;
                    }
                    result &= temResult;
                }
            }

            return result;
        }
        /// <summary>
        /// 设备菜单
        /// </summary>
        public HartMenu Menu
        {
            // Null until ParseDeviceDescription succeeds.
            get { return menu; }
        }
        /// <summary>
        /// 查找菜单
        /// </summary>
        /// <param name="name">菜单名</param>
        /// <returns></returns>
        public HartMenu FindMenu(string name)
        {
            // Searches below the root menu from the parsed DD by name.
            return HartMenu.FindChildMenu(name, menu);
        }
        /// <summary>
        /// 判断DD文件的存在
        /// </summary>
        /// <returns></returns>
        public string FindDDfilePath()
        {
            // Returns the XmlDevice lookup result for this device's IDs; null or empty means no
            // dedicated DD exists.
            return XmlDevice.GetXMLDeviceDescriptionPath(IdentifierInfo.Manufacture_ID,
                IdentifierInfo.Device_Type,
                IdentifierInfo.Device_Revision);
        }
        /// <summary>
        /// 查找参数
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public Param FindParam(string paramName)
        {
            // Returns null instead of searching when the name is empty or no parameters have been
            // parsed.
            if (!string.IsNullOrEmpty(paramName) && ParamList != null && ParamList.Count > 0)
                return Param.Find(ParamList, paramName);
            else
                return null;
        }
        /// <summary>
        /// Base version returns a new empty list each call; derived devices can override it to name
        /// parameters of their own.
        /// </summary>
        public virtual List<string> GetOnceParams()
        {
            return new List<string>();
        }
        /// <summary>
        /// Marks every parameter Bad except the identity parameters whose names match an identifier
        /// property with underscores removed (case-insensitive), so values seeded by
        /// SetDeviceBaseInfoParam keep their status.
        /// </summary>
        public virtual void ClearParamStatus()
        {
            if (ParamList != null && ParamList.Count > 0)
            {
                UniqueIdentifier info = this.IdentifierInfo;
                PropertyInfo[] infos = info.GetType().GetProperties();
                bool tag = false;
                foreach (Param p in ParamList)
                {
                    tag = false;
                    foreach (PropertyInfo pinfo in infos)
                    {
                        if (pinfo.Name.Replace("_", "").Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            tag = true;
                            break;
                        }
                    }
                    if (!tag)
                    {
                        p.Status = ParamStatus.Bad;
                    }

                }
            }
        }
        /// <summary>
        /// 设备指令集
        /// </summary>
        public List<HARTCommand> CommandList
        {
            // Empty list until a DD parse replaces it.
            get { return commandList; }
        }
        /// <summary>
        /// 响应码列表
        /// </summary>
        public List<ResponseCode> ResponseCodeList
        {
            get { return responseCodeList; }
        }
        /// <summary>
        /// 查找HART命令
        /// </summary>
        /// <param name="number">命令号</param>
        /// <returns></returns>
        public HARTCommand FindCommand(ushort number)
        {
            // Matches by command number within the parsed DD command list.
            return HARTCommand.FindHartCommand(commandList, number);
        }
        /// <summary>
        /// 查找HART命令
        /// </summary>
        /// <param name="name">命令名称</param>
        /// <returns></returns>
        public HARTCommand FindCommand(string name)
        {
            // Matches by command name within the parsed DD command list.
            return HARTCommand.FindHartCommand(commandList, name);
        }
        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="hartCommand">Hart指令体</param>
        /// <param name="data">发送的原始数据</param>
        /// <returns>操作后产生的错误信息</returns>
        /// <exception cref="HartException">Hart通讯异常</exception> 
        /// <exception cref="Exception">响应数据解析异常</exception>
        public HartError SendCommand(ICommand hartCommand, byte[] data)
        {
            HartError error = null;
            // A null command throws instead of returning a HartError; every other failure ends up
            // as a returned error.
            if (hartCommand == null)
                throw new ArgumentNullException();
            try
            {
                // Without identity there is no address to send to, so an unexpected-device error
                // is published and returned.
                if (this.IdentifierInfo == null)
                {
                    error = HartError.UnexpectedDeviceError((byte)hartCommand.Number);
                    Hart.ErrorPublished(new HartErrorReceivedEventArgs(error));
                }
                else
                {
                    if (hartCommand is HARTPropertyCommand)//属性命令
                    {
                        HARTPropertyCommand propCommand = (HARTPropertyCommand)hartCommand;
                        // Property commands are served locally: the DD parameter name must match a
                        // public property on the runtime type, which lets derived classes supply
                        // their own properties.
                        PropertyInfo info = this.GetType().GetProperty(propCommand.PropertyParam.Name);
                        if (info == null)
                        {
                            error = new HartError(HartErrorCode.CommandParse, "Property command get null property", 0);
                            Hart.ErrorPublished(new HartErrorReceivedEventArgs(error));
                        }
                        else
                        {
                            Param param = FindParam(propCommand.PropertyParam.Name);
                            try
                            {
                                if (propCommand.Operation == OperationTypes.Read)//读
                                {
                                    // A read calls the property getter and stores the result into
                                    // the command's parameter.
                                    object respValue = info.GetGetMethod().Invoke(this, null);
                                    propCommand.PropertyParam.SetValue(respValue);

                                }
                                else if (propCommand.Operation == OperationTypes.Write)//写
                                {
                                    // A read-only property makes a write a no-op that reports
                                    // NoError and skips the DD parameter update below.
                                    if (info.GetSetMethod() != null)
                                        info.GetSetMethod().Invoke(this, new object[] { propCommand.PropertyParam.Value });
                                    else
                                        return HartError.NoError;
                                }
                                // The matching DD parameter, if any, is updated both from the
                                // value and from its big-endian byte form, keeping it in step with
                                // the property.
                                if (param != null)
                                {
                                    param.SetValue(propCommand.PropertyParam.Value);
                                    Param.SetValue(param, param.ToBigEndianBytes(propCommand.PropertyParam.Value), 0);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The parameter is marked Bad and the exception is rethrown, so
                                // the outer catch turns it into a returned HartError.
                                if (param != null)
                                    param.Status = ParamStatus.Bad;
                                throw ex;
                            }
                            error = HartError.NoError;

                        }
                    }
                    else if (hartCommand is HARTSpecialLogicCommand)//方法命令
                    {
                        HARTSpecialLogicCommand logicCommand = (HARTSpecialLogicCommand)hartCommand;
                        // Special-logic commands call a public method named after the command with
                        // spaces trimmed and underscores removed, e.g. "Set_Zero" calls SetZero;
                        // it takes the request bytes as its only argument and must return a
                        // HartError.
                        MethodInfo info = this.GetType().GetMethod(logicCommand.Name.Trim().Replace("_", ""));
                        if (info == null)
                        {
                            error = new HartError(HartErrorCode.CommandParse, "Method command get null method", 0);
                            Hart.ErrorPublished(new HartErrorReceivedEventArgs(error));
                        }
                        else
                        {
                            error = (HartError)info.Invoke(this, new object[] { logicCommand.GetRequestData() });
                            // Reply data is read only when the method reports success or a warning
                            // and the command defines a reply; missing or unparsable data becomes
                            // a command parse error.
                            if (error.IsNoError || error.IsWarning)
                            {
                                if (logicCommand.Reply != null)
                                {
                                    byte[] replyMethodData = GetSpecialLogicCommandReplyData(logicCommand.Name);
                                    if (replyMethodData != null)
                                    {
                                        if (!logicCommand.ParseReplyData(replyMethodData, 0, replyMethodData.Length))
                                            error = HartError.CommandParseError((byte)logicCommand.Number);
                                    }
                                    else
                                    {
                                        error = HartError.CommandParseError((byte)logicCommand.Number);
                                    }
                                }
                            }

                        }
                    }
                    else//标准HART命令
                    {
                        // Standard commands go out as a real frame; attaching the command lets
                        // DispatchCommandData parse the reply into it.
                        HartFrame sendFrame = new HartFrame(IdentifierInfo.Preambles, IdentifierInfo.UniqueAddress, hartCommand.Number, data);
                        sendFrame.HartCommand = hartCommand;
                        IRuntimeVariables vars = Hart.DataLink.RuntimeVariables;
                        // Sets one send retry and 18 response retries on the data link's runtime
                        // variables before sending.
                        vars.Retries = 1;
                        vars.ResponseRetries = 18;
                        error = Hart.DataLink.SendFrame(sendFrame);
                    }
                }
            }
            catch (Exception ee)
            {
                // A HartException wrapped by a reflection invoke arrives as the inner exception,
                // so it is unwrapped and its error returned; a direct HartException is returned
                // the same way. Any other exception is returned as a command parse error.
                if (ee.InnerException is HartException)
                {
                    HartException hex = (ee.InnerException as HartException);
                    return hex.Error;
                }
                else if (ee is HartException)
                    return (ee as HartException).Error;
                return new HartError(HartErrorCode.CommandParse, ee.Message, 0);
            }
            return error;
        }
        /// <summary>
        /// Sends a DD command with the request data of its own request items (a read sends none).
        /// </summary>
        public HartError SendCommand(HARTCommand hartCommand)
        {
            // A null command passes null data, and the overload it calls then throws
            // ArgumentNullException.
            return SendCommand(hartCommand, hartCommand == null ? null : hartCommand.GetRequestData());
        }

        /// <summary>
        /// Interop entry point: sends a raw command number and bytes taken from unmanaged buffers
        /// and copies the reply back into caller-owned memory. Returns 0 on success and -1 on a
        /// link error or exception.
        /// </summary>
        public int SendCommandForSDC(Byte commandNo, System.IntPtr sendData,
            Byte sendDataCount, System.IntPtr receivedData, ref Byte receivedDataCount,
            System.IntPtr commStatus)
        {
            int nResult = 0;
            HartError errorTag = null;
            // All three buffers are required, even for commands that send or return no data.
            if (sendData == IntPtr.Zero || receivedData == IntPtr.Zero || commStatus == IntPtr.Zero)
                throw new ArgumentNullException();
            try
            {
                // Exactly sendDataCount bytes are read from sendData, so that buffer must hold at
                // least that many.
                byte[] sendBytes = new byte[sendDataCount];
                System.Runtime.InteropServices.Marshal.Copy(sendData, sendBytes, 0, sendDataCount);

                // No DD command is attached to this frame, so the reply is not parsed into a
                // HARTCommand here.
                HartFrame sendFrame = new HartFrame(IdentifierInfo.Preambles, IdentifierInfo.UniqueAddress, commandNo, sendBytes);
                IRuntimeVariables vars = Hart.DataLink.RuntimeVariables;
                vars.Retries = 1;
                vars.ResponseRetries = 18;

                byte[] recvBytes;
                Byte recvCount;
                byte[] recvStatus;
                errorTag = Hart.DataLink.SendFrameForSDC(sendFrame, out recvBytes, out recvCount, out recvStatus);

                // On a link error only a debug line is logged; receivedDataCount and the output
                // buffers are left untouched.
                if (!errorTag.IsNoError)
                {
                    SelreFen.IO.Log.LogHelper.WriteDebug(typeof(HartDDDevice), "---SDC Recv Error: Cmd = " + commandNo.ToString() + " ,len = " + recvCount.ToString());
                    nResult = -1;
                }
                else
                {
                    // The reply byte count goes back through the ref argument, and that many bytes
                    // are copied into receivedData, so the caller's buffer must hold up to 255
                    // bytes.
                    receivedDataCount = recvCount;
                    if (recvBytes != null)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(recvBytes, 0, receivedData, receivedDataCount);
                    }
                    if (recvStatus != null)
                    {
                        // Two status bytes are always copied into commStatus when the link returns
                        // them.
                        System.Runtime.InteropServices.Marshal.Copy(recvStatus, 0, commStatus, 2);
                    }

                    // An empty reply still counts as success (result 0); it is only logged.
                    if (recvCount == 0)
                        SelreFen.IO.Log.LogHelper.WriteDebug(typeof(HartDDDevice), "---SDC No Response: Cmd = " + commandNo.ToString());
                }

            }
            catch (Exception ee)
            {
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(HartDDDevice), "***SendCommandForSDC() Excute Err: Cmd = " + commandNo.ToString());

                // Every exception sets the result to -1; a wrapped HartException returns it
                // explicitly.
                nResult = -1;
                if (ee.InnerException is HartException)
                {
                    HartException hex = (ee.InnerException as HartException);
                    return -1;
                }
            }
            return nResult;

        }

        /// <summary>
        /// 获取响应码
        /// </summary>
        /// <param name="error"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public ResponseCode GetResponseCode(HartError error, ICommand command)
        {
            // Turns a HartError into the ResponseCode to show the user, preferring definitions
            // from the DD.
            switch (error.ErrorCode)
            {
                case HartErrorCode.Command:
                    // Assumes any error with code Command is a HartCommandError; otherwise this
                    // cast throws.
                    HartCommandError cmdError = (HartCommandError)error;
                    if (command.ResponseCodes != null)
                    {
                        // Response codes defined on the command itself are checked first, matched
                        // on the code only.
                        foreach (var rc in command.ResponseCodes)
                        {
                            if (rc != null && rc.Equals(cmdError.ResCode))
                                return rc;
                        }
                    }
                    if (this.ResponseCodeList != null)
                    {
                        // The device-wide DD list is checked next, matched on both response code
                        // and command number.
                        foreach (var rc in this.ResponseCodeList)
                        {
                            if (rc != null && rc.Compare(cmdError.ResCode, cmdError.Command))
                                return rc;
                        }
                    }
                    // If neither list defines the code, an Error-class code is made up, e.g.
                    // "UnExpected Error!(RC:5 Command:3)".
                    return new ResponseCode(cmdError.ResCode, ResponseCodeClass.Error, string.Format("UnExpected Error!(RC:{0} Command:{1})", cmdError.ResCode, cmdError.Command));
                case HartErrorCode.None:
                    // No error maps to a Success code of 0 described as "0".
                    return new ResponseCode(default(byte), ResponseCodeClass.Success, "0");
                default:
                    // Any other error category uses the numeric value of its enum as the code,
                    // e.g. a value of 5 gives a code 5 described as "5"; Convert.ToByte throws if
                    // that value is above 255.
                    byte errorCode = Convert.ToByte(error.ErrorCode);//DD文件中定义的就是 16 进制的 Response Code 
                    return new ResponseCode(errorCode, ResponseCodeClass.Error, errorCode.ToString());
            }

        }
        /// <summary>
        /// 根据唯一标识信息读取相应的XML设备描述
        /// </summary>
        /// <param name="identifierInfo">唯一标识</param>
        /// <returns>读到的XMLDocument，如果为null表示没有读到</returns>
        public static XmlDocument LoadDeviceDescription(UniqueIdentifier identifierInfo)
        {
            // Only looks the document up; unlike the instance overloads it does not store it on
            // any device.
            return XmlDevice.GetXMLDeviceDescription(identifierInfo.Manufacture_ID, identifierInfo.Device_Type, identifierInfo.Device_Revision);
        }
        /// <summary>
        /// 获取或设置设备类型说明XML
        /// </summary>
        private XmlDocument _DDXmlDoc = null;

        /// <summary>  
        /// 获取设备类型说明XMLDocument
        /// 如果没有调用 LoadDeviceDescription 将返回NUll 此时可调用
        /// LoadDefautDeviceDescription 来加载默认说明文件
        /// </summary>
        public override XmlDocument DeviceDescription
        {
            get { return _DDXmlDoc; }
            // The internal setter replaces the document without parsing it.
            internal set { _DDXmlDoc = value; }
        }
        /// <summary>
        /// 加载设备描述文件
        /// </summary>
        /// <param name="doc">如为NULL则加载默认文件</param>
        public void LoadDeviceDescription(XmlDocument doc)
        {
            // A supplied document is stored as-is; no parsing happens until ParseDeviceDescription
            // is called.
            if (doc != null)
            {
                _DDXmlDoc = doc;
            }
            else
            {
               // With no document, the default is chosen by device category: valves and flowmeters
               // get a category default keyed by revision, and other categories get the generic
               // default.
               switch(this.DeviceCategory)
               {
                   case HDeviceCategory.Valve:
                       LoadDefautDeviceDescription((byte)DeviceTypes.Valve);
                       break;
                   case HDeviceCategory.Flowmeter:
                       LoadDefautDeviceDescription((byte)DeviceTypes.Flowmeter);
                       break;
                   default:
                       LoadDefautDeviceDescription();
                       break;
               }
            }
        }
        /// <summary>
        /// 加载设备描述文件
        /// </summary>
        public void LoadDeviceDescription()
        {
            // Looks up the DD by this device's IDs and falls back to a category default when none
            // exists.
            XmlDocument doc = XmlDevice.GetXMLDeviceDescription(IdentifierInfo.Manufacture_ID,
           IdentifierInfo.Device_Type, IdentifierInfo.Device_Revision);
            LoadDeviceDescription(doc);
        }



        /// <summary>
        /// 响应码列表
        /// </summary>
        private List<ResponseCode> responseCodeList = new List<ResponseCode>();

        /// <summary>
        /// DD 指令集
        /// </summary>
        private List<HARTCommand> commandList = new List<HARTCommand>();

        /// <summary>
        /// 设备变量列表
        /// </summary>
        private List<Param> paramList = new List<Param>();
        /// <summary>
        /// Root of the parsed DD menu tree; null until ParseDeviceDescription succeeds.
        /// </summary>
        private HartMenu menu = null;
        /// <summary>
        /// 获取设备类型名称
        /// </summary>
        public string DeviceClassName
        {
            // Null until ParseDeviceDescription succeeds.
            get { return deviceClassName; }
        }

        /// <summary>
        /// 设备变量列表
        /// </summary>
        public List<Param> ParamList
        {
            get { return paramList; }
            // Assigning a list stamps every Param with this device as its DDDevice; a null list is
            // stored without error.
            private set
            {
                paramList = value;
                if (paramList != null)
                    paramList.ForEach(param => param.DDDevice = this);
            }
        }

        /// <summary>
        /// 清除参数变化事件
        /// </summary>
        public void ClearParamChangedEvent()
        {
            // Drops all subscribers at once, unlike remove, which drops one handler.
            onParamChanged = null;
        }

        /// <summary>
        /// Backing delegate for OnParamChanged; TriggerParamChangedEvent invokes it and
        /// ClearParamChangedEvent resets it.
        /// </summary>
        private OnParamChangedEventHandler  onParamChanged = null;
        /// <summary>
        /// 当参数发生变化时
        /// </summary>
        public event OnParamChangedEventHandler OnParamChanged
        {
            add
            {
                onParamChanged += value;
            }
            
            remove
            {
                onParamChanged -= value;
            }
        }


        /// <summary>
        /// Raises OnParamChanged with this device as the sender; nothing happens when there are no
        /// subscribers.
        /// </summary>
        internal void TriggerParamChangedEvent(Param param)
        {
            if (onParamChanged != null)
                onParamChanged(this, param);
        }

        /// <summary>
        /// Handles received frames: frames without a DD command go to the base class, and frames
        /// with one have their status checked and data parsed here.
        /// </summary>
        internal override HartError DispatchCommandData(HartFrame rcvFrame)
        {
            if(rcvFrame.HartCommand == null)
                return base.DispatchCommandData(rcvFrame);
            else{
                HartError error = HartError.NoError;
                    // The second status byte is always stored as the device status, even when the
                    // first byte reports an error.
                    DeviceStatus = rcvFrame.Status[1];
                    // The low 7 bits of the first status byte carry the code, so 0x85 gives 5.
                    if (rcvFrame.IsCommStatus)
                        error = new HartCommunicationError(rcvFrame.Command, (byte)(rcvFrame.Status[0] & 0x7f));
                    else
                    {
                        byte r = (byte)(rcvFrame.Status[0] & 0x7f);
                        // A nonzero code that the command error classes as a warning still lets
                        // the reply data be parsed, so warning replies fill the command's items.
                        if (r != 0 && !new HartCommandError(rcvFrame.Command, r).IsWarning)
                        {
                            error = new HartCommandError(rcvFrame.Command, r);
                        }
                        else
                        {
                            //解析DD中定义的指令响应数据
                            if (!rcvFrame.HartCommand.ParseReplyData(rcvFrame.Data,0, rcvFrame.DataCount))
                                error = HartError.CommandParseError(rcvFrame.Command);
                        }
                    }
                    return error;
            }
        }



    }
}

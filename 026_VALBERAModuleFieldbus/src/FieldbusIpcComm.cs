/*
 * Exchanges request and reply messages with a fieldbus service process through a native IPC
 * library. Each message is an 8-byte T_FIELDBUS_SERVICE_HEADER followed by an optional payload.
 * IpcSendRecv puts the header and payload into one buffer and writes it as the client. It then
 * reads up to two replies, with a wait chosen by service id, and accepts the first reply whose
 * primitive is 1 and whose service and invoke ids match the request. One static lock serializes
 * every exchange and the three calls forwarded to FieldbusService.Entity, while static counters
 * track read and write failures; IpcClearMsg drains pending messages.
 */
using System;
using System.Runtime.InteropServices;

using SelreFen.IO.Log;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// 输入输出收发结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_FIELDBUS_SERVICE_HEADER
    {
        /// <summary>
        /// 通信跟踪编号
        /// </summary>
        public byte m_unCommRef;
        /// <summary>
        /// 服务标签
        /// </summary>
        public byte m_unPrimitive;
        /// <summary>
        /// 服务编号
        /// </summary>
        public byte m_unServiceId;
        /// <summary>
        /// 调用编号
        /// </summary>
        public byte m_unInvokeId;
        /// <summary>
        /// 数据区总长度
        /// </summary>
        public short m_unDataSize;
        /// <summary>
        /// 返回值
        /// </summary>
        public short m_nResult;
        /// <summary>
        /// 收发结构体结构，初始化
        /// </summary>
        public void Reset()
        {
            // Clears every field except m_unCommRef, which keeps its value, and sets m_nResult to
            // -1.
            m_unPrimitive = 0;
            m_unServiceId = 0;
            m_unInvokeId = 0;
            m_unDataSize = 0;
            m_nResult = -1;
        }

        /// <summary>
        /// Builds a request header with the given service and invoke ids, which are the two values
        /// IpcSendRecv compares replies against.
        /// </summary>
        public T_FIELDBUS_SERVICE_HEADER(byte serviceId, byte invokeId)
        {
            m_unCommRef = 0;
            m_unPrimitive = 0;
            m_unServiceId = serviceId;
            m_unInvokeId = invokeId;
            m_unDataSize = 0;
            m_nResult = -1;
        }
    };

    /// <summary>
    /// 与FieldbusService服务的IPC通讯
    /// </summary>
    public partial class FieldbusIpcComm
    {
        const string pathIpcCommAPIDll = "IpcCommDll.dll";
        /// <summary>
        /// 队列大小
        /// </summary>
        public const int MAX_QUEUE_SIZE = 1024;
        private const uint IPC_OTHER_ERROR_CODE = 0xffffffff;
        private const uint IPC_PTR_NULL_ERROR_CODE = 0xfffffffe;
        private const uint IPC_MSG_PARAMETER_ERROR_CODE = 0x7fffffff;
        private const uint IPC_READ_MSG_ERROR_FLAG = 0x80000000;
        /// <summary>
        /// 读消息超时错误码
        /// </summary>
        private const uint IPC_READ_MSG_TIMEOUT_CODE = 0x5B4;//1460
        private const uint IPC_MSG_OK = 0;
        /// <summary>
        /// 消息接收超时时间，默认为60秒
        /// </summary>
        private static uint msgRecvTimeout = 60000;

        /// <summary>
        /// 读写失败重试
        /// </summary>
        const uint retryReadIpcTimes = 2;
        /// <summary>
        /// Shared by IpcSendRecv and the three FieldbusService.Entity wrappers, so only one of them
        /// is inside its IPC section at a time.
        /// </summary>
        static object ipclock = new object();
        /// <summary>
        /// Native entry points, with strings passed as UTF-16 because of CharSet.Unicode. IpcRead
        /// reports the received length through its ref size argument, and IpcSendRecv relies on
        /// that value.
        /// </summary>
        [DllImportAttribute(pathIpcCommAPIDll, CharSet = CharSet.Unicode, EntryPoint = "IpcCreate")]
        public static extern Boolean IpcCreate(String IpName, SERVERTYPE serverType);

        [DllImportAttribute(pathIpcCommAPIDll, CharSet = CharSet.Unicode, EntryPoint = "IpcClose")]
        public static extern void IpcClose(String IpName);

        [DllImportAttribute(pathIpcCommAPIDll, CharSet = CharSet.Unicode, EntryPoint = "IpcSendRecv")]
        public static extern UInt32 IpcSendRecv(
                                                String IpName,
                                                byte[] lpInBuffer,
                                                UInt32 dwInSize,
                                                byte[] lpOutBuffer,
                                                ref UInt32 dwOutSize,
                                                UInt32 dwTimeout
                                               );

        [DllImportAttribute(pathIpcCommAPIDll, CharSet = CharSet.Unicode, EntryPoint = "IpcRead")]
        public static extern UInt32 IpcRead(
                                            String IpName,
                                            SERVERTYPE serverType,
                                            byte[] lpOutBuffer,
                                            ref UInt32 dwOutSize,
                                            UInt32 dwTimeout
                                            );

        [DllImportAttribute(pathIpcCommAPIDll, CharSet = CharSet.Unicode, EntryPoint = "IpcWrite")]
        public static extern UInt32 IpcWrite(
                                              String IpName,
                                              SERVERTYPE serverType,
                                              byte[] lpInBuffer,
                                              UInt32 dwInSize
                                              );
        /// <summary>
        /// IPC消息超时时间
        /// </summary>
        public static uint MsgRecvTimeout
        {
            get { return msgRecvTimeout; }
        }
        /// <summary>
        /// dwTimeoutCount counts read timeouts for the life of the process and appears only in log
        /// text. IpcReadWriteErrCount counts failures since the last matched reply and is cleared
        /// when a reply matches.
        /// </summary>
        static UInt32 dwTimeoutCount = 0;
        static uint IpcReadWriteErrCount = 0;//消息超时错误计数
        static string ipcName = "IPC_FIELDBUS";
        /// <summary>
        /// IpcName
        /// </summary>
        public static string IpcName
        {
            get { return FieldbusIpcComm.ipcName; }
        }

        /// <summary>
        /// 结构体转bytes
        /// </summary>
        /// <param name="structObj"></param>
        /// <returns></returns>
        public static byte[] StructToBytes(object structObj)
        {
            // Copies the object through unmanaged memory. For T_FIELDBUS_SERVICE_HEADER,
            // Marshal.SizeOf is 8: four bytes at offsets 0 to 3, then shorts at offsets 4 and 6,
            // with no padding.
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            return bytes;
        }

        /// <summary>
        /// bytes转struct
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object BytesToStuct(byte[] bytes, Type type)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(type);
            //byte数组长度小于结构体的大小
            if (size > bytes.Length)
            {
                // The array is too short to fill the struct. Bytes beyond SizeOf are ignored,
                // which lets IpcSendRecv parse its whole 1024-byte receive buffer.
                return null;
            }
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将byte数组拷到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, size);
            //将内存空间转换为目标结构体
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回结构体
            return obj;
        }

        /// <summary>
        /// 获取当前模块固件版本信息
        /// </summary>
        /// <param name="FFVession"></param>
        /// <returns></returns>
        public static short GetFieldbusFFVersionInfo(out string FFVession)
        {
                // Holds ipclock while the entity does its exchange, so the call cannot interleave
                // with IpcSendRecv.
                lock (ipclock)
                {
                  return FieldbusService.Entity.GetFieldbusFFVersionInfo(out FFVession);
                }
            
        }

        /// <summary>
        /// 获取PA模块的信息
        /// </summary>
        /// <param name="paVersionInfo">PA模块的固件版本</param>
        /// <param name="sn">抄读版本信息中的序列号</param>
        /// <param name="hardwareVersion">抄读版本信息中的硬件版本</param>
        /// <returns>抄读是否成功</returns>
        public static short GetFieldbusPAVersionInfo(out string paVersionInfo, out string sn, out string hardwareVersion)
        {
                // Same locking as the FF version query, for the PA version, serial number and
                // hardware version.
                lock (ipclock)
                {
                    return FieldbusService.Entity.GetFieldbusPAVersionInfo(out paVersionInfo, out sn, out hardwareVersion);
                }
        }

        /// <summary>
        /// 抄读PAID02模块硬件通讯测试
        /// </summary>
        /// <returns></returns>
        public static short FieldbusModuleOnlineTest()
        {
                // The online test also runs under ipclock, so it does not overlap with other IPC
                // traffic from this class.
                lock (ipclock)
                {
                 return FieldbusService.Entity.FieldbusModuleOnlineTest();   
                }
        }


        /// <summary>
        /// 发送并接收结构体
        /// </summary>
        /// <param name="IpName"></param>
        /// <param name="p_stFSH"></param>
        /// <param name="p_objSend"></param>
        /// <returns></returns>
        public static byte[] IpcSendRecv(String IpName, ref T_FIELDBUS_SERVICE_HEADER p_stFSH, Object p_objSend)
        {
            // The caller's header is passed by ref. If the write fails, it keeps m_nResult -10 and
            // primitive 0.
            p_stFSH.m_nResult = -10;
            p_stFSH.m_unPrimitive = 0;
            byte[] p_byRecv;//返回数据
            UInt32 p_dwOutSize;
            // p_byRecv is the outgoing buffer: the 8 header bytes followed by the payload. A
            // byte[] payload is used as it is, and any other object is marshalled. For example, a
            // 4-byte payload gives a 12-byte message.
            byte[] p_byHeader = StructToBytes(p_stFSH);
            if (p_objSend == null)
            {
                p_dwOutSize = (uint)p_byHeader.Length;
                p_byRecv = new byte[p_dwOutSize];
                p_byHeader.CopyTo(p_byRecv, 0);
            }
            else
            {
                byte[] p_bySend;//发送数据
                if (p_objSend is byte[])
                {
                    p_bySend = (byte[])p_objSend;
                }
                else
                {
                    p_bySend = StructToBytes(p_objSend);
                }
                p_dwOutSize = (uint)(p_byHeader.Length + p_bySend.Length);
                p_byRecv = new byte[p_dwOutSize];
                p_byHeader.CopyTo(p_byRecv, 0);
                p_bySend.CopyTo(p_byRecv, p_byHeader.Length);
            }
            UInt32 p_dwError = 0;
            UInt32 p_dwRecvSize = 0;//接收数据长度
            byte[] p_recvBuf = new byte[MAX_QUEUE_SIZE];
            // Copy of the request header, used to restore the caller's header when a reply found
            // after the read loop does not match.
            T_FIELDBUS_SERVICE_HEADER p_stReqFSH = p_stFSH;
            DateTime runTm = DateTime.Now, finishTm;            
            try
            {
                // The write and both reads run under ipclock, so another exchange in this process
                // cannot take this request's reply.
                lock (ipclock)
                {
                    //发送消息
                    p_dwError = IpcWrite(ipcName, SERVERTYPE.Client, p_byRecv, p_dwOutSize);
                    //发送消息成功
                    if (p_dwError == 0)
                    {
                        // Expected-reply header, built only to hold the service and invoke ids.
                        T_FIELDBUS_SERVICE_HEADER p_stBackFSH = new T_FIELDBUS_SERVICE_HEADER(p_stFSH.m_unServiceId, p_stFSH.m_unInvokeId);
                        // The default wait per read is msgRecvTimeout / retryReadIpcTimes, 60000 /
                        // 2 = 30000 ms. Some services get their own wait: 80000 ms for device add,
                        // 15000 ms for format, 1100 ms for state-based communication and 5200 ms
                        // for the listed read and write services.
                        UInt32 waitToutTm = msgRecvTimeout / retryReadIpcTimes;
                        if (p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_DEVICE_ADD && waitToutTm <= 80000)
                        {
                            waitToutTm = 80 * 1000;
                        }
                        else if (p_stFSH.m_unCommRef == (byte)FieldbusAPI.EASY_CLEAR_VCR_ENTRY && waitToutTm > 5000)
                        {
                            //清除VCR读写超时，保证IPC超时时间小于该API超时时间
                            waitToutTm = 5 * 1000;
                        }
                        else if (p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_DEVICE_REPLACEMENT ||
                            p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_READ_OBJECT_DIC ||
                            p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_CLEAR_DEVICE ||
                            p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_READ_VIEW ||
                            p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_WRITE_VIEW ||
                            p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_READ_STATISTICS && waitToutTm > 5200)
                        {
                            //IPC超时时间要大于消息通信超时时间
                            waitToutTm = 5200;
                        }
                        else if (waitToutTm > 15000 && p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_FORMAT_DEVICE)
                        {
                            waitToutTm = 15000;
                        }
                        else if (p_stFSH.m_unServiceId == (byte)FieldbusAPI.EASY_STATE_BASED_COMMUNICATION)
                        {
                            waitToutTm = 1100;
                        }
                        //读返回消息
                        for (int i = 0; i < retryReadIpcTimes; i++)
                        {
                            // The size is reset before each read. A successful read shorter than 8
                            // bytes, or one whose primitive is not 1 or whose ids differ, falls
                            // through to the second read.
                            p_dwRecvSize = 0;
                            p_dwError = IpcRead(ipcName, SERVERTYPE.Client, p_recvBuf, ref p_dwRecvSize, waitToutTm);
                            //读消息成功
                            if (p_dwError == 0)
                            {
                                //至少保证返回消息大于T_FIELDBUS_SERVICE_HEADER的长度
                                if (p_dwRecvSize >= p_byHeader.Length)
                                {
                                    p_stFSH.Reset();
                                    // The reply header is parsed from the first 8 bytes of the
                                    // buffer and written back to the caller's header, so the
                                    // caller can read the reply's m_nResult.
                                    p_stFSH = (T_FIELDBUS_SERVICE_HEADER)BytesToStuct(p_recvBuf, p_stFSH.GetType());
                                    if (p_stFSH.m_unPrimitive == 1 && //=1为存在返回
                                        p_stFSH.m_unServiceId == p_stBackFSH.m_unServiceId &&
                                        p_stFSH.m_unInvokeId == p_stBackFSH.m_unInvokeId)//服务码匹配
                                    {
                                        //要返回的数据
                                        byte[] p_byReturn = new byte[p_stFSH.m_unDataSize];
                                        // The payload length comes from the reply's m_unDataSize,
                                        // and the payload starts at offset 8. For example, a
                                        // 20-byte read with m_unDataSize 12 returns 12 bytes. When
                                        // only the header arrives, an array of m_unDataSize zero
                                        // bytes is returned.
                                        if (p_dwRecvSize > p_byHeader.Length && p_stFSH.m_unDataSize > 0)
                                        {
                                            Array.Copy(p_recvBuf, p_byHeader.Length, p_byReturn, 0, p_stFSH.m_unDataSize);
                                        }
                                        IpcReadWriteErrCount = 0;
                                        return p_byReturn;
                                    }
                                }
                                else if (p_dwRecvSize != 0)
                                    LogHelper.WriteDebug(typeof(FieldbusIpcComm), "Fieldbus ======IPC Res DataLen Failed!=======");
                            }
                            else
                            {//其他原因失败
                                // A read error ends the call with null, without a second read. The
                                // timeout code 0x5B4 is also counted in dwTimeoutCount for the
                                // log.
                                if (p_dwError == IPC_READ_MSG_TIMEOUT_CODE)
                                {
                                    dwTimeoutCount++;
                                    LogHelper.WriteDebug(typeof(FieldbusIpcComm), "\nFieldbus ***C# Client read ipc msg timeout: " + dwTimeoutCount.ToString() +
                                    " API:" + ((FieldbusAPI)p_stFSH.m_unServiceId).ToString());
                                }
                                else
                                    LogHelper.WriteDebug(typeof(FieldbusIpcComm), ("\nFieldbus ***C# Client read ipc msg failed: " + p_dwError.ToString()) +
                                     " API:" + ((FieldbusAPI)p_stFSH.m_unServiceId).ToString());
                                IpcReadWriteErrCount++;
                                return null;
                            }
                        }
                    }
                    else//发送消息失败
                    {
                        // A failed write returns null at once without reading, and the caller's
                        // header still holds -10.
                        IpcReadWriteErrCount++;
                        LogHelper.WriteDebug(typeof(FieldbusIpcComm), "\nFieldbus ***C# Client write ipc msg failed: " + p_dwError.ToString() +
                        " API:" + ((FieldbusAPI)p_stFSH.m_unServiceId).ToString());
                        return null;
                    }
                }
            }
            catch (System.Exception ex)
            {
                 // An exception is only logged, and control then falls to the check below, which
                 // uses whatever was last received.
                 LogHelper.WriteDebug(typeof(FieldbusIpcComm), "Fieldbus IPC Excute Failed:" + ex.Message);
            }
            
            // Reached after an exception or after both reads gave unmatched replies; the last
            // received header is then used only if its ids match the request.
            if (p_dwRecvSize >= p_byHeader.Length)
            {
                finishTm = DateTime.Now;
                p_stFSH.Reset();
                // A reply whose ids differ from the request is discarded, and the caller's header
                // is restored to the request copy, which still has m_nResult -10.
                p_stFSH = (T_FIELDBUS_SERVICE_HEADER)BytesToStuct(p_recvBuf, p_stFSH.GetType());
                if (p_stFSH.m_unServiceId != p_stReqFSH.m_unServiceId || p_stFSH.m_unInvokeId != p_stReqFSH.m_unInvokeId)
                {
                    p_stFSH = p_stReqFSH;
                    return null;
                }
                // Only a primitive other than 1 is logged; in every case that reaches this point
                // the payload is still returned.
                if (p_stFSH.m_unPrimitive == 1 && p_stFSH.m_nResult == 0)//=1为存在返回,0为正常执行
                {

                }
                else if (p_stFSH.m_unPrimitive == 1 && p_stFSH.m_nResult != 0)
                {
                }
                else
                {
                    LogHelper.WriteDebug(typeof(FieldbusIpcComm), "Fieldbus ======IPC Excute Failed!=======");
                }
                byte[] p_byReturn = new byte[p_stFSH.m_unDataSize];
                if (p_dwRecvSize > p_byHeader.Length && p_stFSH.m_unDataSize > 0)
                {
                    Array.Copy(p_recvBuf, p_byHeader.Length, p_byReturn, 0, p_stFSH.m_unDataSize);
                }
                return p_byReturn;
            }
            else if (p_dwRecvSize != 0)
                LogHelper.WriteDebug(typeof(FieldbusIpcComm), "Fieldbus ======IPC Res DataLen Failed!=======");
            return null;
        }

        /// <summary>
        /// 清除服务端或客户端消息队列信息
        /// </summary>
        public static void IpcClearMsg(SERVERTYPE serverType)
        {
            // Reads with a zero timeout and discards each message until a read returns a non-zero
            // code, which empties the given side's queue. Exceptions are logged and the loop keeps
            // reading.
            UInt32 p_dwError;
            UInt32 p_dwOutSize = 0;
            byte[] p_recvBuf = new byte[MAX_QUEUE_SIZE];
            p_dwError = 0;
            //读消息
            while (true)
            {
                p_dwOutSize = 0;
                try
                {
                    p_dwError = IpcRead(ipcName, serverType, p_recvBuf, ref p_dwOutSize, 0);
                    //读消息成功
                    if (p_dwError == 0)
                    {
                        continue;
                    }
                    else
                    {
                        //其他原因失败
                        break;
                    }
                }
                catch (System.Exception ex)
                {
                     LogHelper.WriteDebug(typeof(FieldbusIpcComm), "Fieldbus IPC Excute Failed:" + ex.Message);
                }
            }
        }
    }
}

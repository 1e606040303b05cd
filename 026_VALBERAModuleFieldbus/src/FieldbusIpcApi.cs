/*
 * Wraps each fieldbus service as a static call that fills a T_FIELDBUS_SERVICE_HEADER with a
 * service id, an invoke id and a payload size, and adds an optional payload struct or value. It
 * sends them through FieldbusIpcComm.IpcSendRecv on FieldbusIpcComm.IpcName and accepts the reply
 * only when the header comes back as a RES primitive that echoes the same service id and invoke
 * id. Most calls repeat the exchange up to retryTimes and raise the invoke id on each attempt, so
 * a reply that still carries an earlier attempt's id fails the match; a few make only one attempt.
 * Reply data is turned back into structs with FieldbusIpcComm.BytesToStuct or decoded as UTF-8
 * text. Results come back as the header's result code, as -1 when no reply matched, or as a bool
 * or status; menu and parameter-description queries are passed on to FieldbusIpcDrawMenu.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using SelreFen.IO.Log;

namespace VALBERA.Module.Fieldbus
{
    /// <summary> 
    /// The class to provide IPC APIs for fieldbus applications.
    /// </summary>
    public class FieldbusIpcApi
    {   
        /// <summary>
        /// Upper bound on send/receive exchanges for every method that loops. With 2, the first
        /// attempt sends invoke id 1 and the second sends 2, and the method gives up after the
        /// second mismatch.
        /// </summary>
        private const int retryTimes = 2;
        #region IPC API Functions
        /// <summary>
        /// IPC communication test
        /// </summary>
        /// <returns></returns>
        public static bool IpcCommTest(IPC_TEST_CODE test_code)
        {
            // The header is a local struct passed by ref to IpcSendRecv, and the checks below read
            // it as the reply header. Primitive, service id, invoke id, data size and result are
            // therefore read from what came back, not from what was sent.
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;

            // Holds the invoke id sent in the latest attempt. It starts at 0, so the first request
            // carries 1, a retry carries 2, and each reply is compared against the id of its own
            // attempt.
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                //for testing
                stHeader.m_unCommRef = (byte)test_code;

                // The test code travels in m_unCommRef instead of a payload. The data size is
                // therefore 0 and the payload argument is null.
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_TEST_DLL;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = 0;
                unInvokdId = stHeader.m_unInvokeId;

                // The returned bytes are ignored here; success is judged only from the reply
                // header.
                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, null);
                // Unlike most services, a test counts as passed only when the result is also
                // DPS_OK. A matching RES with any other result uses up the attempt and the loop
                // tries again.
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                        && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_TEST_DLL
                        && stHeader.m_unInvokeId == unInvokdId
                        && stHeader.m_nResult == (byte)FieldbusService.ResultCode.DPS_OK)
                {
                    return true;
                }
            }

            // Reached after both attempts fail to produce a matching DPS_OK reply.
            return false;
        }

        /// <summary>
        /// This service shall facilitate communicating with FieldbusCommModlule.All communication module 
        /// parameters are set through this service invoked by DTM.  DTM is supposed to use this function 
        /// to communicate with a communication module.
        /// </summary>
        public static short CommModuleInit(byte portNum, byte timesToRetry, uint readTimeoutMs, uint pollInterfaceTimeoutMs)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            // Payload struct for the init request. It is marshalled after the header, and its
            // marshalled size is declared as the data size.
            T_COMMMODULE_INIT tInit = new T_COMMMODULE_INIT();
            
            stHeader.m_unInvokeId = 0;

            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMMMODULE_INIT;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // Marshal.SizeOf gives the unmanaged layout size of the struct, which is the byte
                // count the receiver expects after the header.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tInit);

                // The four port and timeout settings are written on every attempt, so a retry
                // sends exactly the same values.
                tInit.m_unPortNum = portNum;
                tInit.m_unTimesToRetry = timesToRetry;
                tInit.m_unReadTimeoutMs = readTimeoutMs;
                tInit.m_unPollInterfaceTimeoutMs = pollInterfaceTimeoutMs;
                unInvokdId = stHeader.m_unInvokeId;

                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tInit);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMMMODULE_INIT
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // Any result the module reports, including an error code, is returned at once
                    // without a retry. Only a missing or mismatched reply leads to a second
                    // attempt.
                    return stHeader.m_nResult;
                }
            }

            // -1 means no matching reply arrived in two attempts, which is different from any
            // result code the module returned.
            return -1;
        }

        /// <summary>
        /// This service shall reset communication module parameters to default.DTM is supposed to call 
        /// this function when it fails to communicate with a communication module.
        /// </summary>
        public static short CommModuleReset()
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMMMODULE_RESET;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // Reset takes no parameters, so no payload is sent and the data size is 0.
                stHeader.m_unDataSize = 0;
                unInvokdId = stHeader.m_unInvokeId;

                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, null);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMMMODULE_RESET
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's own result for the reset is passed straight back to the caller.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service shall sync the HCF file after an adapter reset. After each adapter reset the Hcf should 
        /// be re-synced
        /// </summary>
        public static short CommModuleSync()
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            // Sync makes exactly one attempt, with no loop, so its request always carries invoke
            // id 1.
            stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMMMODULE_SYNC;
            stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
            stHeader.m_unDataSize = 0;
            unInvokdId = stHeader.m_unInvokeId;

            FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, null);
            if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMMMODULE_SYNC
                && stHeader.m_unInvokeId == unInvokdId)
            {
                return stHeader.m_nResult;
            }

            // A single mismatched or missing reply is enough to return -1 here.
            return -1;
        }

        /// <summary>
        /// This service shall get the fieldbus module version information from communication module 
        /// </summary>
        public static short GetFieldbusVersionInfo(ref string FFVersionInfo, ref string PAVersionInfo)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_GetFieldbusVersionInfo tGetFieldbusVersionInfo  = new T_GetFieldbusVersionInfo();
            // Both version fields are fixed 64-byte buffers, matching the lengths decoded below.
            tGetFieldbusVersionInfo.m_szFFVersionInfo = new byte[64];
            tGetFieldbusVersionInfo.m_szPAVersionInfo = new byte[64];
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_GET_FIELDBUS_VERSION_INFO;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The request has no payload; the version text arrives in the reply body.
                stHeader.m_unDataSize = 0;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, null);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_GET_FIELDBUS_VERSION_INFO
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // The raw reply bytes are laid back out as the version-info struct, which
                    // replaces the local copy.
                    tGetFieldbusVersionInfo = (T_GetFieldbusVersionInfo)FieldbusIpcComm.BytesToStuct(recvData,
                                                              tGetFieldbusVersionInfo.GetType());

                    // Exactly 64 bytes are decoded as UTF-8, then NUL padding is removed and
                    // whitespace trimmed. For example, the text "V1.2" followed by 60 NUL bytes
                    // yields "V1.2".
                    FFVersionInfo = Encoding.UTF8.GetString(tGetFieldbusVersionInfo.m_szFFVersionInfo, 0, 64).Replace("\0", "").Trim();
                    PAVersionInfo = Encoding.UTF8.GetString(tGetFieldbusVersionInfo.m_szPAVersionInfo, 0, 64).Replace("\0", "").Trim();
                    // Both ref strings are written only on a matching reply. After -1 the caller's
                    // strings are left as they were.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// Cuts a version string down to the part that starts at the first "V1.". Example: "Stack
        /// V1.3.0" returns "V1.3.0". Without "V1." the input is returned unchanged, and null or
        /// empty input returns string.Empty.
        /// </summary>
        public static string FetchVersionInformation(string versionInfo)
        {
            if (!string.IsNullOrEmpty(versionInfo))
            {
                int startPos = versionInfo.IndexOf("V1.");
                if (startPos >= 0)
                {
                    // Substring from startPos to the end, so everything after the marker is kept,
                    // including any trailing text.
                    return versionInfo.Substring(startPos, versionInfo.Length - startPos);
                }
                else
                    return versionInfo;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Sends nothing over IPC and always returns 0.
        /// </summary>
        public static short CloseComm()
        {
            return 0;
        }

        /// <summary>
        /// This service initiates the firmware download process after storing the firmware header. This function has 
        /// to be called before firmware segments are send.
        /// </summary>
        public static short CommModuleFirmwareInitDownload(FieldbusType fieldbusType, byte[] p_pDownloadFirmwareHeader)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_FirmwareHeaderIpc tFirmwareHeaderIpc = new T_FirmwareHeaderIpc();
            // The header buffer is a fixed 144 bytes. A shorter firmware header leaves the
            // remaining bytes zero.
            tFirmwareHeaderIpc.m_byFirmwareHeader = new byte[144];
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FIRMWARE_INIT;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The declared size is the marshalled size of the whole struct, fieldbus type
                // included, not the length of the caller's header array.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tFirmwareHeaderIpc);

                tFirmwareHeaderIpc.m_emFieldbusType = fieldbusType;
                // Array.CopyTo throws when the source is longer than the 144-byte destination, so
                // callers must pass at most 144 bytes. A null array also throws before any request
                // is sent.
                p_pDownloadFirmwareHeader.CopyTo(tFirmwareHeaderIpc.m_byFirmwareHeader, 0);

                unInvokdId = stHeader.m_unInvokeId;
                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tFirmwareHeaderIpc);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FIRMWARE_INIT
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // Must succeed before any CommModuleFirmwareDownload call, because segments
                    // are only sent after this init.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service downloads the firmware segments. 
        /// </summary>
        public static short CommModuleFirmwareDownload(uint p_unSeqNo, byte[] p_stDownloadFirmwareStream, ushort p_unDataLen)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_FirmwareSegmentIpc tFirmwareSegmentIpc = new T_FirmwareSegmentIpc();
            // Each segment is carried in a fixed 136-byte buffer. m_SegDataLen tells the receiver
            // how many of those bytes are valid.
            tFirmwareSegmentIpc.m_byFirmwareSegment = new byte[136];
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FIRMWARE_DOWNLOAD;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tFirmwareSegmentIpc);

                tFirmwareSegmentIpc.m_SegNo = p_unSeqNo;
                // Example: a final 40-byte segment is sent with p_unDataLen 40, and bytes 40 to
                // 135 of the buffer stay zero.
                tFirmwareSegmentIpc.m_SegDataLen = p_unDataLen;
                // A segment longer than 136 bytes makes CopyTo throw. The same buffer and sequence
                // number are sent again on a retry.
                p_stDownloadFirmwareStream.CopyTo(tFirmwareSegmentIpc.m_byFirmwareSegment, 0);

                unInvokdId = stHeader.m_unInvokeId;
                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tFirmwareSegmentIpc);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FIRMWARE_DOWNLOAD
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service terminates the firmware download process
        /// </summary>
        public static short CommModuleFirmwareTermDownload(uint p_unSeqNo)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FIRMWARE_INIT_TERM_DOWNLOAD;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The payload is the bare sequence number, so the data size is the 4 bytes of a
                // uint.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(p_unSeqNo);
                unInvokdId = stHeader.m_unInvokeId;
                // The uint is passed as the payload object itself, with no wrapping struct.
                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, p_unSeqNo);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FIRMWARE_INIT_TERM_DOWNLOAD
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// Performs no IPC and always returns 0; the stream argument is not read.
        /// </summary>
        public static short CommModuleFirmwareUpdate(byte[] bysFirmwareStream)
        {
            return 0;
        }

        /// <summary>
        /// Performs no IPC and returns 0, and the ref progress value is left as the caller passed
        /// it.
        /// </summary>
        public static short CommModuleGetFirmwareUpdateProgress(ref byte firmwareUpdateProgress)
        {
            return 0;
        }
        /// <summary>
        /// This service is used to configure the Profibus communication parameters.  For example,  
        /// slot time, local address, highest station address,  gap update, min token hold time, 
        /// target rotation time, max response delay
        /// </summary>
        public static short CommModulePAConfig(byte p_unLocalAddr, byte p_unHSA, ushort p_unTSL, uint p_unTTR)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            // Carries the Profibus addressing and timing values. Its marshalled size is declared
            // as the data size.
            PAStackConfig pAStackConfig = new PAStackConfig();
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_MODULE_PA_CONFIG;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(pAStackConfig);

                // The local address, highest station address, slot time and target rotation time
                // are copied unchanged into the config struct on every attempt.
                pAStackConfig.loc_add = p_unLocalAddr;
                pAStackConfig.hsa = p_unHSA;
                pAStackConfig.tsl = p_unTSL;
                pAStackConfig.ttr = p_unTTR;
                unInvokdId = stHeader.m_unInvokeId;
                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, pAStackConfig);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_MODULE_PA_CONFIG
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the PA configuration is returned without
                    // interpretation.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service is used to configure the stack communication parameters.  For  
        /// example, slot time, max reply delay, min inter PDU delay,  first unpolled node,
        /// number of unpolled node 
        /// </summary>
        public static short CommModuleFFConfig(ushort p_unSlotTime, byte p_unMaxReplyDelay, byte p_unMinInterPduDelay, byte p_unFirstUnpolledNode, byte p_unNumUnpolledNode)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            // Carries the FF link timing and polling values. Its marshalled size becomes the data
            // size.
            FFStackConfig ffStackConfig = new FFStackConfig();
            stHeader.m_unInvokeId = 0;
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FF_CONFIG;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(ffStackConfig);

                // The five FF settings are copied unchanged into the struct on each attempt.
                ffStackConfig.slotTime = p_unSlotTime;
                ffStackConfig.maxReplyDelay = p_unMaxReplyDelay;
                ffStackConfig.minInterPduDelay = p_unMinInterPduDelay;
                ffStackConfig.firstUnpolledNode = p_unFirstUnpolledNode;
                ffStackConfig.numUnpolledNode = p_unNumUnpolledNode;
           
                unInvokdId = stHeader.m_unInvokeId;
                FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, ffStackConfig);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_MODULE_FF_CONFIG
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the FF configuration is returned without
                    // interpretation.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }
        #endregion

        #region Common Service Functions

        /// <summary>
        /// This service searches the bus for connected devices and provides a list of detected 
        /// node addresses. This allows the application to identify devices that are present 
        /// on the bus or to determine when a new device has been added.
        /// </summary>
        public static short SearchDevice(FieldbusType fieldbusType, ref byte[] deviceList, ref byte deviceNum)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_SearchDevice searchDevice = new T_SearchDevice();
            // The reply struct holds up to 31 node entries. The local buffer is preset before
            // being replaced by the decoded reply.
            searchDevice.m_arrDeviceList = new byte[31];
            searchDevice.m_unDeviceNum = 0x00;
            
            byte unInvokdId = 0;

            // The search makes one attempt only, with no retry loop, so its invoke id is always 1.
            stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_SEARCH_DEVICE;
            stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
            // The payload is just the fieldbus type value, sent as its number (an enum can't be
            // marshalled as a structure), so its marshalled size is the data size.
            stHeader.m_unDataSize = (short)Marshal.SizeOf((int)fieldbusType);            
            unInvokdId = stHeader.m_unInvokeId;
            
            // The returned bytes are kept because the device list arrives in the reply body.
            byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, (int)fieldbusType);
            if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_SEARCH_DEVICE
                && stHeader.m_unInvokeId == unInvokdId
                && stHeader.m_unDataSize > 0)
            {
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "SearchDevice() Excute OK:" + stHeader.m_nResult.ToString());
                searchDevice = (T_SearchDevice)FieldbusIpcComm.BytesToStuct(recvData,
                                                         searchDevice.GetType());

                // The ref outputs are written only when at least one device was reported. With
                // zero devices, deviceList and deviceNum keep whatever the caller passed in.
                if (searchDevice.m_unDeviceNum > 0)
                {
                    // The whole array from the decoded reply is handed over, and deviceNum carries
                    // the count the module reported.
                    deviceList = searchDevice.m_arrDeviceList;
                    deviceNum = searchDevice.m_unDeviceNum;
                }

                return stHeader.m_nResult;
            }
            else
            {
                // Only a non-RES primitive or a result other than DPS_OK is logged. A RES with an
                // OK result but a mismatched id or empty body passes silently.
                if (stHeader.m_unPrimitive != (byte)FieldbusService.Primitive.RES
                    || stHeader.m_nResult != (byte)FieldbusService.ResultCode.DPS_OK)
                    LogHelper.WriteDebug(typeof(FieldbusIpcApi), "SearchDevice() Excute Field:" + stHeader.m_nResult.ToString());
            }

            // On any mismatch the result field left in the header after the exchange is returned,
            // not -1.
            return stHeader.m_nResult; 
        }

        /// <summary>
        /// Get the device ID, Tag 
        /// </summary>        
        public static short GetFFDeviceIdTag(byte deviceAddr, ref string deviceID, ref string deviceTag)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_GetFFDeviceInfo getFFDeviceInfo = new T_GetFFDeviceInfo();
            // Device id and PD tag are fixed 32-byte fields, matching the lengths decoded below.
            getFFDeviceInfo.m_szDevId = new byte[32];
            getFFDeviceInfo.m_szPdTag = new byte[32];
          
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_FF_DEVICE_INFO;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The payload is just the one-byte node address, so the data size is 1.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(deviceAddr);                
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, deviceAddr);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_FF_DEVICE_INFO
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // The reply body is laid back out as the FF device-info struct before the text
                    // fields are read.
                    getFFDeviceInfo = (T_GetFFDeviceInfo)FieldbusIpcComm.BytesToStuct(recvData,
                                                              getFFDeviceInfo.GetType());

                    // All 32 bytes are decoded, with no trimming, so NUL padding past the text
                    // stays in both strings. The PA variant below strips it instead.
                    deviceID = Encoding.UTF8.GetString(getFFDeviceInfo.m_szDevId, 0, 32);
                    deviceTag = Encoding.UTF8.GetString(getFFDeviceInfo.m_szPdTag, 0, 32);
                    // Both ref strings are set only on a matching reply with data. After -1 they
                    // keep the caller's values.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// Get the device manufacturer ID and ident number
        /// </summary>
        /// <param name="deviceAddr"></param>
        /// <param name="deviceID"></param>
        /// <param name="manufacId"></param>
        /// <param name="identNumber"></param>
        /// <returns></returns>
        public static short GetPADeviceIdTag(byte deviceAddr, ref string deviceID, ref UInt16 manufacId, ref UInt16 identNumber)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_GetPADeviceInfo getPADeviceInfo = new T_GetPADeviceInfo();
            // The PA device id field is a fixed 16 bytes.
            getPADeviceInfo.m_szDeviceId = new byte[16];

            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_PA_DEVICE_INFO;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // As in the FF variant, only the one-byte node address is sent.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(deviceAddr);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, deviceAddr);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_PA_DEVICE_INFO
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    getPADeviceInfo = (T_GetPADeviceInfo)FieldbusIpcComm.BytesToStuct(recvData,
                                                              getPADeviceInfo.GetType());

                    deviceID = Encoding.UTF8.GetString(getPADeviceInfo.m_szDeviceId, 0, 16);
                    // The 16-byte decode is passed through FieldbusService.StringTrimNul, unlike
                    // the FF variant, which keeps the raw decode.
                    deviceID = FieldbusService.StringTrimNul(deviceID);
                    // Manufacturer id and ident number come straight from the decoded struct and
                    // are written only on a matching reply.
                    manufacId = getPADeviceInfo.m_unManufacId;
                    identNumber = getPADeviceInfo.m_unIdentNumber;
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }
        #endregion

        #region SET Device Address and Tag

        /// <summary>
        /// This service can only be used to change the node address of the device which is in the local managed status
        /// </summary>
        public static short SetFFDeviceAddrTag(byte currentNodeAddr, byte newNodeAddress, byte[] newPdTag)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();            
            stHeader.m_unInvokeId = 0;

            T_SetAddrTagIpc setAddrTagIpc = new T_SetAddrTagIpc();
            // The tag buffer is a fixed 34 bytes. A shorter tag leaves the remaining bytes zero.
            setAddrTagIpc.m_szPdTag = new byte[34];

            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                // Current and new addresses are written before the header on each attempt, so a
                // retry repeats the same request.
                setAddrTagIpc.m_unCurrentAddr = currentNodeAddr;
                setAddrTagIpc.m_unNewAddr = newNodeAddress;
                // An empty tag array is skipped and the buffer stays zero-filled. A tag longer
                // than 34 bytes makes CopyTo throw, and a null tag throws on .Length.
                if (newPdTag.Length > 0)
                    newPdTag.CopyTo(setAddrTagIpc.m_szPdTag, 0);              

                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_FF_SET_ADDR_TAG;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The data size is the marshalled size of the whole address/tag struct, whatever
                // the tag length.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(setAddrTagIpc);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, setAddrTagIpc);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_FF_SET_ADDR_TAG
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the address and tag change is returned as is.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service can only be used to change the node address of the device which is in the local managed status.
        /// </summary>
        public static short ClearFFDeviceAddr(byte currentNodeAddr)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;

            T_SetAddrTagIpc setAddrTagIpc = new T_SetAddrTagIpc();
            // The same address/tag struct as for setting is used, but only the current address is
            // filled. The new address keeps its default and the tag stays zero.
            setAddrTagIpc.m_szPdTag = new byte[34];

            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                setAddrTagIpc.m_unCurrentAddr = currentNodeAddr;

                // The request uses its own service id, separate from the FF set-address service,
                // while the payload layout stays the same.
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_FF_SET_ADDR_TAG_ININIT;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(setAddrTagIpc);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, setAddrTagIpc);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_FF_SET_ADDR_TAG_ININIT
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the clear request is returned unchanged.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service can only be used to change the node address of the device which is in the local managed status
        /// </summary>
        public static short SetPADeviceAddrTag(byte currentNodeAddr, byte newNodeAddress, byte[] newPdTag)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;

            T_SetAddrTagIpc setAddrTagIpc = new T_SetAddrTagIpc();
            // The PA request reuses the FF address/tag struct and its fixed 34-byte tag buffer.
            setAddrTagIpc.m_szPdTag = new byte[34];  

            byte unInvokdId = 0;
            for (int i = 0; i < retryTimes; i++)
            {
                setAddrTagIpc.m_unCurrentAddr = currentNodeAddr;
                setAddrTagIpc.m_unNewAddr = newNodeAddress;
                // The same rules as the FF variant apply: an empty tag is skipped, and one longer
                // than 34 bytes throws.
                if (newPdTag.Length > 0)
                    newPdTag.CopyTo(setAddrTagIpc.m_szPdTag, 0);

                // Only the service id differs from SetFFDeviceAddrTag; the payload is built the
                // same way.
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_PA_SET_ADDR_TAG;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(setAddrTagIpc);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, setAddrTagIpc);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_PA_SET_ADDR_TAG
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the PA address change is returned as is.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }
        #endregion

        #region Device Connect and Disconnect

        /// <summary>
        /// This service shall configure the communication resources required 
        /// for communication between communication stack and application. It 
        /// shall also validate the cfg file. In  case DD for the connected device 
        /// is available in database then it shall make use of this file for  
        /// providing configuration data. In case DD for the device to be ones is 
        /// not available in the database then it shall use default DD as log to ASCII 
        /// path and  create communication binary and memdump files for the connected 
        /// device.
        /// </summary>
        public static short ConnectToDevice(FieldbusType fieldbusType, byte nodeAddress)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            // Payload naming the bus type, node address and whether a default DD may be loaded.
            T_ConnectToDevice tConnectToDevice = new T_ConnectToDevice();
            byte unInvokdId = 0;

            // Connection makes a single attempt, with no retry loop.
            stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CONNECT_TO_DEVICE;
            stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
            stHeader.m_unDataSize = (short)Marshal.SizeOf(tConnectToDevice);
            tConnectToDevice.m_emFieldbusType = fieldbusType;
            tConnectToDevice.m_unDeviceAddr = nodeAddress;
            // This overload always permits loading a default DD. The overload below lets the
            // caller turn it off.
            tConnectToDevice.m_unLoadDefaultEnable = (byte)FieldbusService.LoadDefaultDD.LoadDefaultDD_Enable;

            unInvokdId = stHeader.m_unInvokeId;

            FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tConnectToDevice);
            if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CONNECT_TO_DEVICE
                && stHeader.m_unInvokeId == unInvokdId)
            {
                // The module's result is returned as is, and -1 when the reply did not match.
                return stHeader.m_nResult;
            }
            else
                return -1;
        }

        /// <summary>
        /// Same request as the two-argument overload, except that default DD loading follows
        /// loadDefaultDDEnable.
        /// </summary>
        public static short ConnectToDevice(FieldbusType fieldbusType, byte nodeAddress, bool loadDefaultDDEnable)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_ConnectToDevice tConnectToDevice = new T_ConnectToDevice();
            byte unInvokdId = 0;

            stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CONNECT_TO_DEVICE;
            stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
            stHeader.m_unDataSize = (short)Marshal.SizeOf(tConnectToDevice);

            tConnectToDevice.m_emFieldbusType = fieldbusType;
            tConnectToDevice.m_unDeviceAddr = nodeAddress;

            // false maps to LoadDefaultDD_Disable and true to LoadDefaultDD_Enable.
            if (!loadDefaultDDEnable)
            {
                tConnectToDevice.m_unLoadDefaultEnable = (byte)FieldbusService.LoadDefaultDD.LoadDefaultDD_Disable;
            }
            else
                tConnectToDevice.m_unLoadDefaultEnable = (byte)FieldbusService.LoadDefaultDD.LoadDefaultDD_Enable;

            unInvokdId = stHeader.m_unInvokeId;

            FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tConnectToDevice);
            if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CONNECT_TO_DEVICE
                && stHeader.m_unInvokeId == unInvokdId)
            {
                // The module's result is returned as is, and -1 when the reply did not match.
                return stHeader.m_nResult;
            }
            else
                return -1;
        }

        /// <summary>
        /// This service shall deallocate the communication resources allocated for 
        /// communication and become ready for another connection process once connection 
        /// with a device is no longer required. 
        /// </summary>
        public static short ClearDevice(byte p_unNodeAddress)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;

            byte unInvokdId = 0;

            stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CLEAR_DEVICE;
            stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
            // The payload is just the one-byte node address. The request is sent once, with no
            // retry.
            stHeader.m_unDataSize = (short)Marshal.SizeOf(p_unNodeAddress);
            unInvokdId = stHeader.m_unInvokeId;

            FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, p_unNodeAddress);
            if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CLEAR_DEVICE
                && stHeader.m_unInvokeId == unInvokdId)
            {
                // Every matching reply is logged with the address and raw result before any
                // mapping.
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Fieldbus ClearDevice : " + p_unNodeAddress.ToString() + " ,Result:"+stHeader.m_nResult.ToString());
                // Example: clearing address 255 with a result below DPS_OK returns 0. Any other
                // address, or a result at or above DPS_OK, returns the raw result.
                if (p_unNodeAddress == 255 && stHeader.m_nResult < (short)FieldbusService.ResultCode.DPS_OK)
                {
                    //it's cleared device when query is failed
                    return 0;
                }
                else                
                    return stHeader.m_nResult;
            }
            else
                return -1;
        }

        /// <summary>
        /// This service shall check whether the connected device is online or offline.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public static bool CheckDeviceOnline(FieldbusType fieldbusType, byte deviceAddr)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            // Payload naming the bus type and device address to probe.
            T_CheckDeviceOnline tCheckDeviceOnline = new T_CheckDeviceOnline();
            byte unInvokdId = 0;
            for (int i = 0; i < retryTimes; i++)
            {
                // The payload fields are refilled on each attempt, so both tries probe the same
                // device.
                tCheckDeviceOnline.m_emFieldbusType = fieldbusType;
                tCheckDeviceOnline.m_unDeviceAddr = deviceAddr;

                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CHECK_ONLINE;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tCheckDeviceOnline);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tCheckDeviceOnline);
                // Online means a matching RES with a DPS_OK result. Any other result, or no
                // matching reply, counts as offline once both attempts are used.
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_CHECK_ONLINE
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_nResult == (byte)FieldbusService.ResultCode.DPS_OK)
                {                    
                    return true;
                }
            }

            // Reached when neither attempt produced a DPS_OK reply.
            return false;
        }
        #endregion

        #region Get and Set Parameter From DD
        
        /// <summary>
        /// This service is to get parameter string value and it's in realtime value.         
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public static short GetParamValue(FieldbusType fieldbusType, byte deviceAddr, string paramName, ref string paramValue)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            // The same request struct is used for value, unit-id and unit queries. Only the
            // service id tells them apart.
            T_ParamValueIpc tGetParamValue = new T_ParamValueIpc();
            byte unInvokdId = 0;

            stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_GET_PARAM_VALUE;
            stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
            stHeader.m_unDataSize = (short)Marshal.SizeOf(tGetParamValue);

            byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
            tGetParamValue.m_strName = new byte[32];
            // The name is copied into a 32-byte field and cut at 32 bytes. For example, a 40-byte
            // UTF-8 name sends only its first 32 bytes, while a 10-byte name leaves 22 zero bytes.
            Array.Copy(paramNameArr, tGetParamValue.m_strName, paramNameArr.Length
                <= tGetParamValue.m_strName.Length? paramNameArr.Length : 32);

            // The fieldbus type and address are set before the single exchange below.
            tGetParamValue.m_emFieldbusType = fieldbusType;
            tGetParamValue.m_unDeviceAddr = deviceAddr;
            unInvokdId = stHeader.m_unInvokeId;

            //here need not retry, to improve the run performance when user update parameter
            byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tGetParamValue);
            // A null reply body means the exchange itself failed. It is reported as
            // Fieldbus_Ipc_Comm_Err instead of -1.
            if(recvData ==null)
                return (short)FieldbusService.ResultCode.Fieldbus_Ipc_Comm_Err;
            // Success here needs DPS_OK as well as the echo checks.
            if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_GET_PARAM_VALUE
                && stHeader.m_unInvokeId == unInvokdId
                && stHeader.m_nResult == (byte)FieldbusService.ResultCode.DPS_OK)
            {
                // paramValue is replaced only when the reply carries bytes. An OK reply with no
                // data returns DPS_OK and leaves the caller's string untouched.
                if (recvData.Length>0 && stHeader.m_unDataSize > 0)
                {
                    // The whole body is decoded. Trim removes whitespace only, so any NUL bytes in
                    // the body stay in the string.
                    paramValue = Encoding.UTF8.GetString(recvData, 0, recvData.Length).Trim();
                }

                return stHeader.m_nResult;
            }
            else
            {
                // On a mismatch or non-OK result, the header's result field is returned, not -1.
                return stHeader.m_nResult;
            }
        }

        public static short ParamGetValue(byte deviceAddr, string paramName, ref string paramValue)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_ParamValueIpc tParamGetValue = new T_ParamValueIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                // Uses a different service id from GetParamValue and loops for retries. No
                // fieldbus type is written into the request struct.
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_PARAM_GET_VALUE;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tParamGetValue);
                byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
                tParamGetValue.m_strName = new byte[32];    
                // The name is cut at 32 bytes, as in GetParamValue.
                Array.Copy(paramNameArr, tParamGetValue.m_strName, paramNameArr.Length
                <= tParamGetValue.m_strName.Length ? paramNameArr.Length : 32);

                tParamGetValue.m_unDeviceAddr = deviceAddr;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tParamGetValue);
                // A null body returns Fieldbus_Ipc_Comm_Err at once, so the second attempt is
                // never made.
                if(recvData==null)
                    return (short)FieldbusService.ResultCode.Fieldbus_Ipc_Comm_Err;
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_PARAM_GET_VALUE
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // The body is decoded and trimmed only when non-empty. The result is returned
                    // either way.
                    if (recvData.Length>0)
                    {
                        paramValue = Encoding.UTF8.GetString(recvData, 0, recvData.Length).Trim();
                    }
                    return stHeader.m_nResult;
                }
            }

            // -1 means neither attempt returned a matching reply with data.
            return -1;
        }

        /// <summary>
        /// To get the unit id of parameter.
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <param name="deviceAddr"></param>
        /// <param name="paramName"></param>
        /// <param name="paramUnitID"></param>
        /// <returns></returns>
        public static short GetParamUnitID(FieldbusType fieldbusType, byte deviceAddr, string paramName, ref int paramUnitID)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_ParamValueIpc tGetParamValue = new T_ParamValueIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_GET_PARAM_UNIT_ID;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tGetParamValue);
                // The name is encoded and copied into a fresh 32-byte field on each attempt, cut
                // at 32 bytes.
                byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
                tGetParamValue.m_strName = new byte[32];
                Array.Copy(paramNameArr, tGetParamValue.m_strName, paramNameArr.Length
                <= tGetParamValue.m_strName.Length? paramNameArr.Length : 32);

                tGetParamValue.m_unDeviceAddr = deviceAddr;
                tGetParamValue.m_emFieldbusType = fieldbusType;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tGetParamValue);
                
                // A matching header with a non-empty body is required before the unit id text is
                // read.
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_GET_PARAM_UNIT_ID
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    if (recvData.Length > 0)
                    {
                        string strparamUnitID = Encoding.UTF8.GetString(recvData, 0, recvData.Length).Trim();

                        // Only trimmed text of 4 or 5 characters is parsed. For example, "1342"
                        // gives 1342, "12" gives 0, and "12a45" throws FormatException inside the
                        // try and gives 0.
                        if (!string.IsNullOrEmpty(strparamUnitID)
                            && strparamUnitID.Length >= 4
                            && strparamUnitID.Length <= 5)
                        {
                            try
                            {
                                paramUnitID = int.Parse(strparamUnitID);
                            }
                            catch (System.Exception)
                            {
                                paramUnitID = 0;
                            }
                        }
                        else
                            paramUnitID = 0;
                    }

                    // paramUnitID is only assigned when the body is non-empty. The header result
                    // is returned whatever the parse outcome.
                    return stHeader.m_nResult;
                }
            }

            // -1 when both attempts failed to return a matching reply with data; paramUnitID is
            // left unchanged.
            return -1;
        }

        public static short GetParamUnit(FieldbusType fieldbusType, byte deviceAddr, string paramName, ref string paramUnit)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_ParamValueIpc tGetParamValue = new T_ParamValueIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_GET_PARAM_UNIT;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tGetParamValue);
                // The same 32-byte name rule applies as for the other parameter queries.
                byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
                tGetParamValue.m_strName = new byte[32];
                Array.Copy(paramNameArr, tGetParamValue.m_strName, paramNameArr.Length
                <= tGetParamValue.m_strName.Length? paramNameArr.Length : 32);

                tGetParamValue.m_unDeviceAddr = deviceAddr;
                tGetParamValue.m_emFieldbusType = fieldbusType;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tGetParamValue);
                
                // The unit text is taken only from a matching reply with a non-empty declared
                // size.
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_GET_PARAM_UNIT
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    if (recvData.Length > 0)
                        paramUnit = Encoding.UTF8.GetString(recvData, 0, recvData.Length);
                    return stHeader.m_nResult;
                }
            }

            // -1 when no matching reply with data arrived; paramUnit keeps the caller's value.
            return -1;
        }

        /// <summary>
        /// This service shall get the status of a parameter corresponding to bit mask of  
        /// parameter attribute in realtime. 
        /// </summary>
        public static ParamStatus GetParamStatus(byte deviceAddr, string paramName)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            // Payload naming the device and parameter whose status is requested.
            T_GetParamStatusIpc tGetParamStatus = new T_GetParamStatusIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GET_PARAM_STATUS;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tGetParamStatus);
                // The parameter name is cut at 32 bytes when copied into the request.
                byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
                tGetParamStatus.m_strName = new byte[32];    
                Array.Copy(paramNameArr, tGetParamStatus.m_strName, paramNameArr.Length
                <= tGetParamStatus.m_strName.Length ? paramNameArr.Length : 32);

                tGetParamStatus.m_unDeviceAddr = deviceAddr;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tGetParamStatus);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GET_PARAM_STATUS
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // Uncertain is the answer when a matching reply declares data but its body is
                    // empty.
                    ParamStatus paramStatus = ParamStatus.Uncertain;
                    if (recvData.Length>0)
                        paramStatus = (ParamStatus)FieldbusIpcComm.BytesToStuct(recvData,
                                                         paramStatus.GetType());
                    return paramStatus;
                }
            }

            // Initial signals that no matching reply arrived, which is distinct from the Uncertain
            // default above.
            return ParamStatus.Initial;
        }

        [SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
        public static bool SetParamStatus(byte deviceAddr, string paramName, ParamStatus paramStatus)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            // Payload carrying the device, the parameter name and the status to store.
            T_SetParamStatusIpc tSetParamStatus = new T_SetParamStatusIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_SET_PARAM_STATUS;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tSetParamStatus);
                byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
                tSetParamStatus.m_strName = new byte[32]; 
                Array.Copy(paramNameArr, tSetParamStatus.m_strName, paramNameArr.Length
                <= tSetParamStatus.m_strName.Length ? paramNameArr.Length : 32);

                tSetParamStatus.m_unDeviceAddr = deviceAddr;
                // The requested status is sent unchanged on each attempt, together with the name
                // cut at 32 bytes.
                tSetParamStatus.m_emParamStatus = paramStatus;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tSetParamStatus);
                // Only a matching DPS_OK reply counts as success. Any other result leads to a
                // retry and finally to false.
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_SET_PARAM_STATUS
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_nResult == (byte)FieldbusService.ResultCode.DPS_OK)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Marks every '|'-separated name as Bad on the given device. Example: "A|B" calls
        /// SetParamStatus for "A" and then "B".
        /// </summary>
        public static void SetParamStatusForRelations(byte addr,string relationsParamName)
        {
            if (relationsParamName != null)
            {
                // Split on an empty string yields one empty name, so one request is still sent. A
                // null argument sends nothing.
                List<string> relationNames = new List<string>(relationsParamName.Split(new char[] { '|' }));

                foreach (string paramName in relationNames)
                {                    
                    // Each call's bool result is ignored, so one failure does not stop the
                    // remaining names.
                    FieldbusIpcApi.SetParamStatus(addr, paramName, ParamStatus.Bad);
                }
            }
        }

        /// <summary>
        /// This service shall set parameter value in runtime. It also sets the set/post  
        /// flag which then gets reflected in the response of  GetParamStatus service 
        /// </summary>
        public static short SetParamValue(byte deviceAddr, UInt16 p_unParamIndex, byte subIndex, string paramValue)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_SetParamValueIpc tSetParamValue = new T_SetParamValueIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_SET_PARAM_VALUE2;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tSetParamValue);

                // The name field stays all zeros because this overload addresses the parameter by
                // index and sub-index.
                tSetParamValue.m_strName = new byte[32];
                tSetParamValue.m_strValue = new byte[32];
                byte[] paramValueArr = Encoding.UTF8.GetBytes(paramValue);
    
                // The value text is cut at 32 bytes. For example, "12.5" fills 4 bytes and leaves
                // 28 zero.
                Array.Copy(paramValueArr, tSetParamValue.m_strValue, paramValueArr.Length
                <= tSetParamValue.m_strValue.Length ? paramValueArr.Length : 32);

                // This overload always sends FOUNDATION_FIELDBUS, whatever bus the device is on.
                tSetParamValue.m_emFieldbusType = FieldbusType.FOUNDATION_FIELDBUS;
                tSetParamValue.m_unDeviceAddr = deviceAddr;
                tSetParamValue.m_unParamIndex = p_unParamIndex;
                tSetParamValue.m_unParamSubIndex = subIndex;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tSetParamValue);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_SET_PARAM_VALUE2
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result is returned without checking for DPS_OK.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// This service shall set parameter value in runtime. It also sets the set/post  
        /// flag which then gets reflected in the response of  GetParamStatus service 
        /// </summary>
        public static short SetParamValue(FieldbusType fieldbusType, byte deviceAddr, string paramName, string paramValue)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_SetParamValueIpc tSetParamValue = new T_SetParamValueIpc();
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                // The name-based overload uses a different service id from the index-based one
                // above.
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_SET_PARAM_VALUE;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tSetParamValue);
                byte[] paramNameArr = Encoding.UTF8.GetBytes(paramName);
                tSetParamValue.m_strName = new byte[32];
                // Name and value are each cut at 32 bytes and zero-padded in their own fields.
                Array.Copy(paramNameArr, tSetParamValue.m_strName, paramNameArr.Length
                <= tSetParamValue.m_strName.Length ? paramNameArr.Length : 32);

                byte[] paramValueArr = Encoding.UTF8.GetBytes(paramValue);
                tSetParamValue.m_strValue = new byte[32];
                Array.Copy(paramValueArr, tSetParamValue.m_strValue, paramValueArr.Length
                <= tSetParamValue.m_strValue.Length ? paramValueArr.Length : 32);

                // The caller's fieldbus type is sent here, unlike the index-based overload.
                tSetParamValue.m_emFieldbusType = fieldbusType;
                tSetParamValue.m_unDeviceAddr = deviceAddr;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tSetParamValue);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FBP_SET_PARAM_VALUE
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the write is returned as is.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }
        #endregion

        #region Setup and Process Screen

        /// <summary>
        /// To pass the capability units  for the given connected field device.	Method shall set the schedule
        /// offset in stack configurations to diplay the values in FAS.
        /// </summary>
        public static short SetSchedule(byte p_unNodeAddress, string p_stPridExecution, string p_stStartTimeOffset)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            T_SetScheduleIpc tSetSchedule = new T_SetScheduleIpc();
            // The schedule payload is built once, before the loop, so every attempt sends the same
            // values.
            tSetSchedule.m_unDeviceAddr = p_unNodeAddress;
            // uint.Parse and ushort.Parse throw on null, non-numeric or out-of-range text, for
            // example an offset above 65535. This happens before any request is sent.
            tSetSchedule.m_unPridExecution = uint.Parse(p_stPridExecution);
            tSetSchedule.m_unStartTimeOffset = ushort.Parse(p_stStartTimeOffset);
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_SETSCHEDULE;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The data size is the marshalled size of the schedule struct.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(tSetSchedule);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, tSetSchedule);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_SETSCHEDULE
                    && stHeader.m_unInvokeId == unInvokdId)
                {
                    // The module's result for the schedule is returned unchanged.
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// To get the capability units required to diplay the values in FAS from given connected field device. 
        /// </summary>
        public static short GetScheduleParam(byte p_unNodeAddress, ref T_GetScheduleParam scheduleParam)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;            
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GETSCHEDULEPARAM;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // The payload is only the one-byte node address.
                stHeader.m_unDataSize = (short)Marshal.SizeOf(p_unNodeAddress);
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, p_unNodeAddress);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GETSCHEDULEPARAM
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // The caller's struct is replaced only on a matching reply with data. After -1
                    // it keeps whatever was passed in.
                    scheduleParam = (T_GetScheduleParam)FieldbusIpcComm.BytesToStuct(recvData,
                                                              scheduleParam.GetType());
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        public static bool IsDisplaySchedule(byte p_unNodeAddress)
        {
            // Receives the schedule values, which are only inspected when the query returns
            // DPS_OK.
            T_GetScheduleParam stScheduleParam = new T_GetScheduleParam();

            // The short result is compared with DPS_OK as an int. Any other code, or -1, skips the
            // checks and returns false.
            if ((int)FieldbusService.ResultCode.DPS_OK
                    == FieldbusIpcApi.GetScheduleParam(p_unNodeAddress, ref stScheduleParam))
            {
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule MacroCycleTime : " + stScheduleParam.m_unMacroCycleTime.ToString());
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule ExecutionTime : " + stScheduleParam.m_unExecutionTime.ToString());
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule PeriodExecution : " + stScheduleParam.m_unPeriodExecution.ToString());
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule StartOffsetTime : " + stScheduleParam.m_unStartOffsetTime.ToString());

                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule BlockIndex : " + stScheduleParam.m_unBlockIndex.ToString());
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule VfdRef : " + stScheduleParam.m_unVfdRef.ToString());
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule AIBlockIndex : " + stScheduleParam.m_unAi1Index.ToString());
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Schedule FabpVfdNo : " + stScheduleParam.m_unFbapVfdNo.ToString());

                //Check parameter channel number validity
                if (stScheduleParam.m_unMacroCycleTime == 0 || stScheduleParam.m_unMacroCycleTime == UInt32.MaxValue
                    || stScheduleParam.m_unPeriodExecution == 0 || stScheduleParam.m_unPeriodExecution == UInt32.MaxValue
                    || stScheduleParam.m_unStartOffsetTime == UInt32.MaxValue
                    || stScheduleParam.m_unBlockIndex != stScheduleParam.m_unAi1Index
                    || stScheduleParam.m_unVfdRef != stScheduleParam.m_unFbapVfdNo)
                {
                    // true when any one check trips. For example, a macro cycle time of 0, or a
                    // block index of 3 against an AI index of 4, both give true.
                    return true;
                }
            }

            // Reached when the query fails, or when every value passes the checks above.
            return false;
        }

        /// <summary>
        /// Get the full structure of setup menus, and process menus from the device description file.
        /// </summary>
        public static bool GetDeviceMenu(byte deviceAddr,ref FieldbusDevice fieldbusDevice)
        {

            // A null device is rejected before any menu query.
            if (fieldbusDevice == null)
                return false;

            try
            {
                // The process menu is fetched first. If it comes back null, the setup menu is not
                // requested and setupMenu keeps its previous value.
                fieldbusDevice.processMenu = FieldbusIpcDrawMenu.GetProcessMenu(deviceAddr);                    
                if (fieldbusDevice.processMenu == null)
                    return false;

                // The setup menu is queried only after a non-null process menu.
                fieldbusDevice.setupMenu = FieldbusIpcDrawMenu.GetSetupMenu(deviceAddr);
                if (fieldbusDevice.setupMenu == null)
                    return false;
            }
            catch (System.Exception e)
            {                
                // The exception is logged and the method then returns false.
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Fieldbus IPC GetDeviceMenu Failed:" + e.Message);
                return false;
            }
            // true only when both menus were fetched as non-null and no exception was thrown.
            return true;
        }

        /// <summary>
        /// Get the full information of a parameter based on the given parameter name inside a device description file. 
        /// </summary>
        public static Param GetParam(byte deviceAddr, string paramName)
        {
            ParamIpc stParamIpc = new ParamIpc();
            // A return of 0 from GetParamInfo means success. Any other value yields null.
            if (0 == FieldbusIpcDrawMenu.GetParamInfo(deviceAddr, paramName, ref stParamIpc))
            {
                // Name, label and unit are each decoded from 32 bytes and then trimmed of
                // whitespace.
                string paramNameIPC = System.Text.Encoding.UTF8.GetString(stParamIpc.strName, 0, 32);
                string paramLabelIPC = System.Text.Encoding.UTF8.GetString(stParamIpc.strLabel, 0, 32);
                string paramUnitIPC = System.Text.Encoding.UTF8.GetString(stParamIpc.strUnit, 0, 32);

                // The numeric and enum fields are passed to the Param constructor unchanged.
                Param param = new Param(
                            paramNameIPC.Trim(),
                            paramLabelIPC.Trim(),
                            stParamIpc.index,
                            stParamIpc.size,
                            stParamIpc.emParmCode,
                            stParamIpc.emAccess,
                            stParamIpc.emStoreType,
                            paramUnitIPC.Trim());
                return param;
            }
            else
                return null;
        }

        /// <summary>
        /// Get the sub param based on the current parameter name inside a device description file. 
        /// </summary>     
        public static Param GetSubParam(byte deviceAddr, Param param)
        {   
            if (param == null)
                return null;

            try
            {
                // Struct parameters get child parameters, enumerator and bitstring parameters get
                // enum items, and any other code leaves param untouched.
                if (param.emParmCode == FFParmCode.FF_STRUCT)
                {
                    List<Param> paramList = FieldbusIpcDrawMenu.GetParamList(deviceAddr, param.strName, param.emParmCode);
                    if (paramList.Count > 0)
                    {
                        // AddRange appends, so calling this twice on the same Param adds the
                        // children a second time.
                        param.subParam.AddRange(paramList);
                    }
                }
                else if (param.emParmCode == FFParmCode.FF_ENUMERTOR
                    || param.emParmCode == FFParmCode.FF_BITSTRING)
                {
                    List<EnumParam> paramList = FieldbusIpcDrawMenu.GetEnumParamList(deviceAddr, param.strName, param.emParmCode );
                    if (paramList.Count > 0)
                    {
                        // Enum entries are appended to enumItem and are not cleared first.
                        param.enumItem.AddRange(paramList);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception from the menu queries is logged and swallowed, and param is
                // returned with whatever was added before the failure.
                LogHelper.WriteDebug(typeof(FieldbusIpcApi), "Fieldbus IPC GetSubParam Failed:" + e.Message);
            }
    
            // The same object passed in is returned, and it is also changed in place.
            return param;
        }

        /// <summary>
        /// Get the relations of the current parameter inside a device description file. 
        /// </summary>     
        public static bool GetParamRelations(byte nodeAddr, Param param, string parentParam)
        {
            string paramFullName = null;
            if (param == null)
            {
                return false;
            }

            if (parentParam != null)
            {
                // A child parameter is looked up under its dotted full name. For example, parent
                // "BLOCK" and name "MODE" give "BLOCK.MODE".
                paramFullName = parentParam + "." + param.strName;
            }
            else
                paramFullName = param.strName;

            // The count decides the array size for the second query. A count of 0 or less returns
            // false without touching Relations.
            short relationsCount = FieldbusIpcDrawMenu.GetParamRelationsCount(nodeAddr,paramFullName);
            if (relationsCount > 0)
            {
                // The array is sized from the count before being filled by GetParamRelationsArray.
                string[] paramRelationsArray = new string[relationsCount];
                // Existing relations are cleared only once a positive count is known. If the array
                // query then fails, Relations stays empty.
                param.Relations.Clear();
                if (0 == FieldbusIpcDrawMenu.GetParamRelationsArray(nodeAddr, paramFullName, ref paramRelationsArray))
                {
                    // The filled array is appended in full, one relation name per entry.
                    param.Relations.AddRange(paramRelationsArray);
                    return true;
                }
            }

            // false covers a null param, no relations, or a failed array query.
            return false;
        }
        #endregion

        #region Diagnosis
        /// <summary>
        /// The service retrieves the error information associated with Fieldbus Foundation error code during primitive failure.
        /// </summary>
        public static short GetFFErrorCodeInfo(ref T_EA_ERROR errorInfo)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
            // The description buffer is preset to 32 bytes. On -1 the caller's struct keeps this
            // fresh buffer in place of its previous one.
            errorInfo.add_descr = new byte[32];
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GET_FF_ERROR_CODE;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // No payload is sent; the error details come back in the reply body.
                stHeader.m_unDataSize = 0;
                unInvokdId = stHeader.m_unInvokeId;

                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, null);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GET_FF_ERROR_CODE
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // The whole struct is replaced by the decoded reply only on a matching reply
                    // with data.
                    errorInfo = (T_EA_ERROR)FieldbusIpcComm.BytesToStuct(recvData,
                                                              errorInfo.GetType());
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }

        /// <summary>
        /// The service retrieves the error information associated with Profibus error code during primitive failure.
        /// </summary>
        public static short GetPAErrorCodeInfo(ref T_DP_ERROR_CON errorInfo)
        {
            T_FIELDBUS_SERVICE_HEADER stHeader = new T_FIELDBUS_SERVICE_HEADER();
            stHeader.m_unInvokeId = 0;
           
            byte unInvokdId = 0;

            for (int i = 0; i < retryTimes; i++)
            {
                stHeader.m_unServiceId = (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GET_PA_ERROR_CODE;
                stHeader.m_unInvokeId = (byte)(unInvokdId + 1);
                // As in the FF variant, the request has no payload and the details come back in
                // the reply.
                stHeader.m_unDataSize = 0;
                unInvokdId = stHeader.m_unInvokeId;

                // The returned bytes are kept, since the error details are decoded from them.
                byte[] recvData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref stHeader, null);
                if (stHeader.m_unPrimitive == (byte)FieldbusService.Primitive.RES
                    && stHeader.m_unServiceId == (byte)FieldbusService.ServiceID.FB_COMM_SERVICE_FB_GET_PA_ERROR_CODE
                    && stHeader.m_unInvokeId == unInvokdId
                    && stHeader.m_unDataSize > 0)
                {
                    // errorInfo is replaced only on a matching reply with data. Otherwise it is
                    // left exactly as passed in.
                    errorInfo = (T_DP_ERROR_CON)FieldbusIpcComm.BytesToStuct(recvData,
                                                              errorInfo.GetType());
                    return stHeader.m_nResult;
                }
            }

            return -1;
        }
        #endregion
    }
}

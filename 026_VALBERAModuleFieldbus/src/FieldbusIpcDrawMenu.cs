/*
 * Reads menu trees and parameter descriptions of a fieldbus device through request/reply calls to
 * FieldbusIpcComm.IpcSendRecv. Each low-level method fills a service header with its own service
 * id, invoke id 1 and the size of its request struct. It accepts the reply only if the returned
 * header has primitive 1 and the same service and invoke ids, plus enough data where records are
 * expected; otherwise it returns -1, or null for the parent name. Count queries return the reply's
 * m_nResult. The tree and list builders ask for a count, then fetch records in chunks of about
 * 1024 bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// Has only static methods and no fields, so calls share nothing but the IPC channel named by
    /// FieldbusIpcComm.IpcName.
    /// </summary>
    class FieldbusIpcDrawMenu
    {
        /// <summary>
        /// Asks for the root of the process menu, sending only the node address. On an accepted
        /// reply, rootMenu is replaced by the unmarshaled record and the reply's m_nResult is
        /// returned; GetProcessMenu counts only 0 as success. A rejected reply returns -1.
        /// </summary>
        public static short GetProcessRootMenu(byte nodeAddress, ref FieldbusMenuIpc rootMenu)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            // Gives strName a buffer of the fixed name length before the call, so the caller still
            // has a usable buffer when the reply is rejected and rootMenu is left as it was.
            if (rootMenu.strName == null)
                rootMenu.strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPROCESSROOTMENU;
            ipcHeader.m_unInvokeId = 1;
            // Marshal.SizeOf of a byte is 1, so the declared payload is the single address byte.
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(nodeAddress);
            // Keeps the invoke id that was sent, because IpcSendRecv writes the reply header back
            // into ipcHeader through ref and the check below must compare against the original
            // value.
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, nodeAddress);
            // The reply must be a response (primitive 1) to this service and invoke id and must
            // carry at least one whole FieldbusMenuIpc; a shorter payload is rejected rather than
            // unmarshaled.
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPROCESSROOTMENU) && (ipcHeader.m_unInvokeId == invokeId) && ipcHeader.m_unDataSize >= System.Runtime.InteropServices.Marshal.SizeOf(rootMenu))
            {                
                // BytesToStuct is given the runtime type of rootMenu and builds the struct from
                // retData.
                rootMenu = (FieldbusMenuIpc)FieldbusIpcComm.BytesToStuct(retData, rootMenu.GetType());
                return ipcHeader.m_nResult;
            }            
            return -1;
        }
        /// <summary>
        /// Same exchange as GetProcessRootMenu, but for the setup menu root, and used by
        /// GetSetupMenu. Returns the service's result, where 0 is success, or -1 when the reply
        /// fails the checks.
        /// </summary>
        public static short GetSetupRootMenu(byte nodeAddress, ref FieldbusMenuIpc rootMenu)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            if (rootMenu.strName == null)
                rootMenu.strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSETUPROOTMENU;
            ipcHeader.m_unInvokeId = 1;
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(nodeAddress);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, nodeAddress);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSETUPROOTMENU) && (ipcHeader.m_unInvokeId == invokeId) && ipcHeader.m_unDataSize >= System.Runtime.InteropServices.Marshal.SizeOf(rootMenu))
            {                
                rootMenu = (FieldbusMenuIpc)FieldbusIpcComm.BytesToStuct(retData, rootMenu.GetType());
                return ipcHeader.m_nResult;
            }            
            return -1;
        }
        /// <summary>
        /// Returns the number of direct sub-menus under the process root, taken from m_nResult of
        /// the reply. No payload is read, so there is no data size check. -1 means rejected, which
        /// GetProcessMenu treats as having no children.
        /// </summary>
        public static short GetProcessSubMenuNum(byte nodeAddress)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPROCESSSUBMENUNUM;
            ipcHeader.m_unInvokeId = 1;
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(nodeAddress);
            byte invokeId = ipcHeader.m_unInvokeId;
            // The returned bytes are discarded; only the header written back through ref matters
            // here.
            FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, nodeAddress);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPROCESSSUBMENUNUM) && (ipcHeader.m_unInvokeId == invokeId))
            {
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Setup counterpart of GetProcessSubMenuNum; GetSetupMenu uses the result as the number of
        /// top-level setup entries.
        /// </summary>
        public static short GetSetupSubMenuNum(byte nodeAddress)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSETUPSUBMENUNUM;
            ipcHeader.m_unInvokeId = 1;
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(nodeAddress);
            byte invokeId = ipcHeader.m_unInvokeId;
            FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, nodeAddress);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSETUPSUBMENUNUM) && (ipcHeader.m_unInvokeId == invokeId))
            {
                return ipcHeader.m_nResult;
            }
            return -1;
        }

        /// <summary>
        /// Fills processMenu with consecutive process sub-menu records starting at menuOffsetIndex.
        /// The caller sizes the array, and its length tells the service how many records to send.
        /// Returns m_nResult on an accepted reply; otherwise returns -1, and the entries keep the
        /// buffers allocated below.
        /// </summary>
        public static short GetProcessSubMenuArray(byte nodeAddress, ref FieldbusMenuIpc[] processMenu, byte menuOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_MenuArrayIpc menuArrayIpc;
            menuArrayIpc.m_unDeviceAddr = nodeAddress;
            // The request names the device, how many records are wanted and the index of the first
            // one, so a long list can be read in pieces.
            menuArrayIpc.m_unArrayLen = (byte)processMenu.Length;
            menuArrayIpc.m_unOffsetIndex = menuOffsetIndex;
            // Each entry needs a name buffer before the call; after a rejected reply, these
            // zero-filled buffers are what the caller decodes.
            for (int i = 0; i < processMenu.Length; i++)
            {
                if (processMenu[i].strName == null)
                    processMenu[i].strName = new byte[FieldbusIpcComm.defIpcStrNameLength];                
            }
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPROCESSSUBMENUARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            // The declared data size is the marshaled size of the request struct passed to
            // IpcSendRecv.
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(menuArrayIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, menuArrayIpc);
            // At least Length whole records must be present. For example, with 3 entries of S
            // bytes each, the reply must hold 3*S bytes, or it is rejected and nothing is
            // overwritten.
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPROCESSSUBMENUARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (System.Runtime.InteropServices.Marshal.SizeOf(typeof(FieldbusMenuIpc)) * processMenu.Length))
            {
                // One scratch buffer the size of a single record is reused for every entry.
                byte[] processMenuBytes = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(FieldbusMenuIpc))];
                for (int i = 0; i < processMenu.Length; i++)
                {
                    // Record i starts at i times the record size; with 3 entries of S bytes the
                    // copies start at 0, S and 2S. processMenu[0] is only read inside the loop, so
                    // an empty array never indexes past its end.
                    Array.Copy(retData, (System.Runtime.InteropServices.Marshal.SizeOf(processMenu[0]) * i), processMenuBytes, 0, processMenuBytes.Length);
                    // Each record is unmarshaled into the entry's runtime type and replaces that
                    // entry, so the buffers allocated earlier are dropped for every entry that was
                    // read.
                    processMenu[i] = (FieldbusMenuIpc)(FieldbusIpcComm.BytesToStuct(processMenuBytes, processMenu[i].GetType()));
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Setup counterpart of GetProcessSubMenuArray, with the same request layout and reply
        /// checks. GetSetupMenu calls it with offset 0 and an array sized from GetSetupSubMenuNum.
        /// </summary>
        public static short GetSetupSubMenuArray(byte nodeAddress, ref FieldbusMenuIpc[] processMenu, byte menuOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_MenuArrayIpc menuArrayIpc;
            menuArrayIpc.m_unDeviceAddr = nodeAddress;
            menuArrayIpc.m_unArrayLen = (byte)processMenu.Length;
            menuArrayIpc.m_unOffsetIndex = menuOffsetIndex;
            for (int i = 0; i < processMenu.Length; i++)
            {
                if (processMenu[i].strName == null)
                    processMenu[i].strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            }
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSETUPSUBMENUARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(menuArrayIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, menuArrayIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSETUPSUBMENUARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (System.Runtime.InteropServices.Marshal.SizeOf(typeof(FieldbusMenuIpc)) * processMenu.Length))
            {
                byte[] processMenuBytes = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(FieldbusMenuIpc))];
                for (int i = 0; i < processMenu.Length; i++)
                {
                    Array.Copy(retData, (System.Runtime.InteropServices.Marshal.SizeOf(processMenu[0]) * i), processMenuBytes, 0, processMenuBytes.Length);
                    processMenu[i] = (FieldbusMenuIpc)(FieldbusIpcComm.BytesToStuct(processMenuBytes, processMenu[i].GetType()));                    
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }

        /// <summary>
        /// Asks how many entries sit under one setup sub-menu, identified by menuOffsetIndex, its
        /// position in the setup sub-menu list. The request reuses T_MenuArrayIpc with an array
        /// length of 0 because no records come back. The count arrives in m_nResult, and -1 means
        /// rejected.
        /// </summary>
        public static short GetSetupMenuSubMenuNum(byte nodeAddress, byte menuOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_MenuArrayIpc menuArrayIpc;
            menuArrayIpc.m_unDeviceAddr = nodeAddress;
            menuArrayIpc.m_unArrayLen = 0;
            menuArrayIpc.m_unOffsetIndex = menuOffsetIndex;
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSETUPMENUSUBMENUNUM;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(menuArrayIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, menuArrayIpc);
            // There is no data size check, since the answer is the header result alone.
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSETUPMENUSUBMENUNUM) && (ipcHeader.m_unInvokeId == invokeId))
            {
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Reads the entries of a nested setup sub-menu. menuOffsetIndex selects the sub-menu and
        /// arrayOffsetIndex the first entry wanted, so GetSetupMenu can page through a long list.
        /// Reply checks and record unpacking match GetProcessSubMenuArray.
        /// </summary>
        public static short GetSetupMenuSubMenuArray(byte nodeAddress, ref FieldbusMenuIpc[] processMenu, byte menuOffsetIndex, byte arrayOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            // Unlike T_MenuArrayIpc, this request carries two indexes: one for the parent sub-menu
            // and one for the starting entry.
            T_SubMenuArrayIpc subMenuArrayIpc;
            subMenuArrayIpc.m_unDeviceAddr = nodeAddress;
            subMenuArrayIpc.m_unArrayLen = (byte)processMenu.Length;
            subMenuArrayIpc.m_unMenuOffsetIndex = menuOffsetIndex;
            subMenuArrayIpc.m_unOffsetIndex = arrayOffsetIndex;
            for (int i = 0; i < processMenu.Length; i++)
            {
                if (processMenu[i].strName == null)
                    processMenu[i].strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            }
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSETUPMENUSUBMENUARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(subMenuArrayIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, subMenuArrayIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSETUPMENUSUBMENUARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (System.Runtime.InteropServices.Marshal.SizeOf(typeof(FieldbusMenuIpc)) * processMenu.Length))
            {
                byte[] processMenuBytes = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(FieldbusMenuIpc))];
                for (int i = 0; i < processMenu.Length; i++)
                {
                    Array.Copy(retData, (System.Runtime.InteropServices.Marshal.SizeOf(processMenu[0]) * i), processMenuBytes, 0, processMenuBytes.Length);
                    processMenu[i] = (FieldbusMenuIpc)(FieldbusIpcComm.BytesToStuct(processMenuBytes, processMenu[i].GetType()));
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Looks up one parameter by name and fills paramIpc with its description from the reply.
        /// Returns m_nResult when a whole ParamIpc came back; otherwise returns -1, and paramIpc
        /// keeps the buffers allocated below.
        /// </summary>
        public static short GetParamInfo(byte deviceAddr, string paramName, ref ParamIpc paramIpc)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = deviceAddr;
            // The name goes out as UTF-8 in a zero-filled fixed-width field. A 5-byte name fills
            // the first 5 bytes and the rest stay 0. A name longer than defIpcStrNameLength is cut
            // at that length, which can split a multi-byte character.
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);
            // All three string buffers are created at the fixed name length, so paramIpc has them
            // even when the reply is rejected.
            if (paramIpc.strName == null)
                paramIpc.strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            if (paramIpc.strLabel == null)
                paramIpc.strLabel = new byte[FieldbusIpcComm.defIpcStrNameLength];
            if (paramIpc.strUnit == null)
                paramIpc.strUnit = new byte[FieldbusIpcComm.defIpcStrNameLength];                      
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPARAMINFO;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPARAMINFO) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= System.Runtime.InteropServices.Marshal.SizeOf(paramIpc))
            {                
                // The reply replaces paramIpc as a whole, including its string buffers.
                paramIpc = (ParamIpc)(FieldbusIpcComm.BytesToStuct(retData, paramIpc.GetType()));
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Returns the number of sub-items of the named parameter from m_nResult. GetEnumParamList
        /// reads it as an enum item count and GetParamList as a struct member count. -1 means
        /// rejected.
        /// </summary>
        public static short GetParamSubParamNum(byte deviceAddr, string paramName)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = deviceAddr;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);          
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPARAMSUBPARAMNUM;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPARAMSUBPARAMNUM) && (ipcHeader.m_unInvokeId == invokeId))
            {                
                return ipcHeader.m_nResult;
            }
            return -1;
        }

        /// <summary>
        /// Fetches enum items of the named parameter. arrayOffsetIndex is the index of the first
        /// item wanted and the array length is the number wanted; each record becomes one
        /// EnumParamIpc. Returns m_nResult, or -1 on a rejected reply.
        /// </summary>
        public static short GetParamSubEnumParamArray(byte nodeAddress, string paramName, ref EnumParamIpc[] enumItemArray, ushort arrayOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = nodeAddress;
            getParamIpc.m_unArrayLen = enumItemArray.Length;
            // The item offset is a ushort here, while the menu and member offsets in this class
            // are bytes.
            getParamIpc.m_unEnumItemOffsetIndex = arrayOffsetIndex;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);       
            for (int i = 0; i < enumItemArray.Length; i++)
            {
                // Enum records use the label length, not the name length, for their text buffer.
                if (enumItemArray[i].strLabel == null)
                    enumItemArray[i].strLabel = new byte[FieldbusIpcComm.defIpcStrLabelLength];
            }
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPARAMSUBENUMPARAMARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            // At least Length whole EnumParamIpc records must be in the reply, or nothing is
            // unpacked.
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPARAMSUBENUMPARAMARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (System.Runtime.InteropServices.Marshal.SizeOf(typeof(EnumParamIpc)) * enumItemArray.Length))
            {
                byte[] paramIpcBytes = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(EnumParamIpc))];
                for (int i = 0; i < enumItemArray.Length; i++)
                {
                    Array.Copy(retData, (System.Runtime.InteropServices.Marshal.SizeOf(enumItemArray[0]) * i), paramIpcBytes, 0, paramIpcBytes.Length);
                    enumItemArray[i] = (EnumParamIpc) (FieldbusIpcComm.BytesToStuct(paramIpcBytes, enumItemArray[i].GetType()));
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }

        /// <summary>
        /// Fetches member descriptions of a struct parameter, starting at member paramOffsetIndex,
        /// one ParamIpc per array entry. Returns m_nResult, or -1 on a rejected reply.
        /// </summary>
        public static short GetStructParamSubParamArray(byte nodeAddress, string paramName, ref ParamIpc[] paramArray, byte paramOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = nodeAddress;
            getParamIpc.m_unArrayLen = paramArray.Length;
            // This request fills the member offset instead of the enum item offset used by
            // GetParamSubEnumParamArray.
            getParamIpc.m_unParamOffsetIndex = paramOffsetIndex;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);
            
            for (int i = 0; i < paramArray.Length; i++)
            {
                // Each entry gets name, label and unit buffers, so entries that are not filled
                // still decode after a rejected reply.
                if (paramArray[i].strName == null)
                    paramArray[i].strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
                if (paramArray[i].strLabel == null)
                    paramArray[i].strLabel = new byte[FieldbusIpcComm.defIpcStrNameLength];
                if (paramArray[i].strUnit == null)
                    paramArray[i].strUnit = new byte[FieldbusIpcComm.defIpcStrNameLength];
            }
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSTRUCTPARAMSUBPARAMARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSTRUCTPARAMSUBPARAMARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (System.Runtime.InteropServices.Marshal.SizeOf(typeof(ParamIpc)) * paramArray.Length))
            {
                byte[] paramIpcBytes = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(ParamIpc))];
                for (int i = 0; i < paramArray.Length; i++)
                {
                    Array.Copy(retData, (System.Runtime.InteropServices.Marshal.SizeOf(paramArray[0]) * i), paramIpcBytes, 0, paramIpcBytes.Length);
                    paramArray[i] = (ParamIpc) (FieldbusIpcComm.BytesToStuct(paramIpcBytes, paramArray[i].GetType()));
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }

        /// <summary>
        /// Asks how many enum items belong to one member of a struct parameter, chosen by
        /// paramOffsetIndex, its position among the struct's members. The count is m_nResult, and
        /// -1 means rejected.
        /// </summary>
        public static short GetStructParamSubEnumParamNum(byte deviceAddr, string paramName, byte paramOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = deviceAddr;
            // Only the member offset is set; the array length and item offset are left unset on
            // the new request.
            getParamIpc.m_unParamOffsetIndex = paramOffsetIndex;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);           
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSTRUCTPARAMSUBENUMPARAMNUM;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSTRUCTPARAMSUBENUMPARAMNUM) && (ipcHeader.m_unInvokeId == invokeId))
            {
                return ipcHeader.m_nResult;
            }
            return -1;
        }

        /// <summary>
        /// Fetches enum items of one struct member: paramOffsetIndex picks the member,
        /// arrayOffsetIndex the first item, and the array length the number of items. Checks and
        /// unpacking match GetParamSubEnumParamArray.
        /// </summary>
        public static short GetStructParamSubEnumParamArray(byte nodeAddress, string paramName, byte paramOffsetIndex, ref EnumParamIpc[] enumItemArray, ushort arrayOffsetIndex)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = nodeAddress;
            getParamIpc.m_unParamOffsetIndex = paramOffsetIndex;
            getParamIpc.m_unArrayLen = enumItemArray.Length;
            getParamIpc.m_unEnumItemOffsetIndex = arrayOffsetIndex;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);           
            for (int i = 0; i < enumItemArray.Length; i++)
            {
                if (enumItemArray[i].strLabel == null)
                    enumItemArray[i].strLabel = new byte[FieldbusIpcComm.defIpcStrLabelLength];
            }
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETSTRUCTPARAMSUBENUMPARAMARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETSTRUCTPARAMSUBENUMPARAMARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (System.Runtime.InteropServices.Marshal.SizeOf(typeof(EnumParamIpc)) * enumItemArray.Length))
            {
                byte[] enumParamIpcBytes = new byte[System.Runtime.InteropServices.Marshal.SizeOf(typeof(EnumParamIpc))];
                for (int i = 0; i < enumItemArray.Length; i++)
                {
                    Array.Copy(retData, (System.Runtime.InteropServices.Marshal.SizeOf(enumItemArray[0]) * i), enumParamIpcBytes, 0, enumParamIpcBytes.Length);
                    enumItemArray[i] = (EnumParamIpc)(FieldbusIpcComm.BytesToStuct(enumParamIpcBytes, enumItemArray[i].GetType()));
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Asks for the name of the parameter that holds paramName. Returns the reply decoded as
        /// UTF-8, or null if the reply is rejected or empty; m_nResult is not consulted.
        /// </summary>
        public static string GetParentParamName(byte deviceAddr, string paramName)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = deviceAddr;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);           
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPARENTPARAMNAME;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            // No record size applies here; any non-empty payload passes the check.
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPARENTPARAMNAME) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize > 0)
            {
                if(retData.Length > 0)
                {
                    // All of retData is decoded and nothing is trimmed, so any padding the service
                    // sends stays in the returned string.
                    string strParentParamName = Encoding.UTF8.GetString(retData, 0, retData.Length);

                    return strParentParamName;
                }                
            }           
            return null;
        }
        /// <summary>
        /// Returns how many related parameters the named parameter has, from m_nResult, or -1 if
        /// rejected. The length of the array passed to GetParamRelationsArray sets how many names
        /// are requested.
        /// </summary>
        public static short GetParamRelationsCount(byte deviceAddr, string paramName)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = deviceAddr;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);           
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPARAMRELATIONSCOUNT;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPARAMRELATIONSCOUNT) && (ipcHeader.m_unInvokeId == invokeId))
            {               
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Fills strArray with related parameter names; its length tells the service how many to
        /// send. The reply is read as consecutive fixed-width name slots of defIpcStrNameLength
        /// bytes.
        /// </summary>
        public static short GetParamRelationsArray(byte nodeAddress, string paramName, ref string[] strArray)
        {
            T_FIELDBUS_SERVICE_HEADER ipcHeader = new T_FIELDBUS_SERVICE_HEADER();
            T_GetParamIpc getParamIpc = new T_GetParamIpc();
            getParamIpc.m_unDeviceAddr = nodeAddress;
            getParamIpc.m_unArrayLen = strArray.Length;
            byte[] byteName = System.Text.Encoding.UTF8.GetBytes(paramName);
            getParamIpc.m_strName = new byte[FieldbusIpcComm.defIpcStrNameLength];
            Array.Copy(byteName, getParamIpc.m_strName, byteName.Length <= getParamIpc.m_strName.Length ? byteName.Length : getParamIpc.m_strName.Length);          
            ipcHeader.m_unServiceId = IpcServiceId.FIELDBUS_IPC_GETPARAMRELATIONSARRAY;
            ipcHeader.m_unInvokeId = 1;//1-255
            ipcHeader.m_unDataSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(getParamIpc);
            byte invokeId = ipcHeader.m_unInvokeId;
            byte[] retData = FieldbusIpcComm.IpcSendRecv(FieldbusIpcComm.IpcName, ref ipcHeader, getParamIpc);
            // The reply must hold a full slot for every requested name; for example, 4 names need
            // 4*defIpcStrNameLength bytes.
            if ((ipcHeader.m_unPrimitive == 1) && (ipcHeader.m_unServiceId == IpcServiceId.FIELDBUS_IPC_GETPARAMRELATIONSARRAY) && (ipcHeader.m_unInvokeId == invokeId)
                && ipcHeader.m_unDataSize >= (FieldbusIpcComm.defIpcStrNameLength * strArray.Length))
            {
                byte[] strByteArray = new byte[FieldbusIpcComm.defIpcStrNameLength];
                for (int i = 0; i < strArray.Length; i++)
                {
                    // Slot i begins at i*defIpcStrNameLength, and each slot is decoded in full and
                    // then trimmed of whitespace.
                    Array.Copy(retData, (FieldbusIpcComm.defIpcStrNameLength * i), strByteArray, 0, strByteArray.Length);
                    strArray[i] = Encoding.UTF8.GetString(strByteArray, 0, FieldbusIpcComm.defIpcStrNameLength).Trim();
                }
                return ipcHeader.m_nResult;
            }
            return -1;
        }
        /// <summary>
        /// Builds the process menu tree as a root plus one level of children. Returns null if the
        /// root call does not give 0, and the root alone if the count call is negative. Otherwise
        /// returns the root with one FieldbusMenu per sub-menu record.
        /// </summary>
        public static FieldbusMenu GetProcessMenu(byte deviceAddr)
        {                        
            FieldbusMenu processMenu = null;
            FieldbusMenuIpc rootMenu = new FieldbusMenuIpc();
            string strName;
            if (0 == GetProcessRootMenu(deviceAddr, ref rootMenu))
            {
                strName = Encoding.UTF8.GetString(rootMenu.strName, 0, FieldbusIpcComm.defIpcStrNameLength); 
                // The root name is decoded from its whole fixed-width field and trimmed before the
                // node is built.
                processMenu = new FieldbusMenu(strName.Trim(), rootMenu.emMenuCode);                
            }
            else
                return processMenu;
            short subNum = FieldbusIpcDrawMenu.GetProcessSubMenuNum(deviceAddr);
            if (subNum < 0)
            {
                return processMenu;
            }
            else
            {
                // All sub-menus are requested in a single call from offset 0, unlike the chunked
                // nested reads in GetSetupMenu.
                FieldbusMenuIpc[] processSubMenu = new FieldbusMenuIpc[subNum];
                // Its return value is not checked. After a rejected reply, the entries still hold
                // the zero-filled name buffers that call allocated and a default emMenuCode.
                FieldbusIpcDrawMenu.GetProcessSubMenuArray(deviceAddr, ref processSubMenu, 0);
                for (byte index = 0; index < subNum; index++)
                {
                    strName = Encoding.UTF8.GetString(processSubMenu[index].strName, 0, FieldbusIpcComm.defIpcStrNameLength);
                    FieldbusMenu subMenu = new FieldbusMenu(strName.Trim(), processSubMenu[index].emMenuCode);
                    if(processMenu != null)
                        processMenu.subMenu.Add(subMenu);
                }
                return processMenu;
            }                        
        }
        /// <summary>
        /// Builds the setup menu tree two levels deep: the root, its sub-menus, and the entries of
        /// each sub-menu coded MenuCode.Menu. Returns null if the root call does not return 0, and
        /// the root without children if the sub-menu count is negative.
        /// </summary>
        public static FieldbusMenu GetSetupMenu(byte deviceAddr)
        {
            FieldbusMenu setupMenu = null;
            FieldbusMenuIpc rootMenu = new FieldbusMenuIpc();
            string strName = null;
            if (0 == GetSetupRootMenu(deviceAddr, ref rootMenu))
            {
                strName = Encoding.UTF8.GetString(rootMenu.strName, 0, FieldbusIpcComm.defIpcStrNameLength);
                setupMenu = new FieldbusMenu(strName.Trim(), rootMenu.emMenuCode);
            }
            else
                return setupMenu;
            short subNum = FieldbusIpcDrawMenu.GetSetupSubMenuNum(deviceAddr);
            if (subNum < 0)
            {
                return setupMenu;
            }
            else
            {
                // Top-level setup entries are read in one call from offset 0.
                FieldbusMenuIpc[] setupSubMenu = new FieldbusMenuIpc[subNum];
                FieldbusIpcDrawMenu.GetSetupSubMenuArray(deviceAddr, ref setupSubMenu, 0);
                for (byte index = 0; index < subNum; index++)
                {
                    strName = Encoding.UTF8.GetString(setupSubMenu[index].strName, 0, FieldbusIpcComm.defIpcStrNameLength);
                    FieldbusMenu subMenu = new FieldbusMenu(strName.Trim(), setupSubMenu[index].emMenuCode);
                    // Only entries coded MenuCode.Menu are expanded. The loop index is their
                    // position in the setup list, and both nested calls take it as
                    // menuOffsetIndex.
                    if (subMenu.emMenuCode == MenuCode.Menu)
                    {
                        short MenuSubItemNum = FieldbusIpcDrawMenu.GetSetupMenuSubMenuNum(deviceAddr, index);
                        if (MenuSubItemNum < 0)
                        {
                            // A negative nested count ends the whole build at once, so this entry
                            // and every later one are left out of the returned tree.
                            return setupMenu;
                        }
                        else
                        {
                            // The chunk size is how many FieldbusMenuIpc records fit in 1024
                            // bytes; for example, a 100-byte record gives 10 per request.
                            byte maxArraySize = (byte)(1024 / System.Runtime.InteropServices.Marshal.SizeOf(rootMenu));//1024 is enough for datasize.
                            // count is the number of full chunks and remainder the size of the
                            // last partial one; 25 entries at 10 per chunk give count 2 and
                            // remainder 5.
                            int count = MenuSubItemNum / maxArraySize;
                            int remainder = MenuSubItemNum % maxArraySize;
                            int i = 0;
                            // Each pass takes a full chunk while more than one chunk's worth is
                            // left, and otherwise takes the rest. With 25 entries at 10 per chunk,
                            // the offsets are 0, 10 and 20 with lengths 10, 10 and 5, then i++ <
                            // count fails at i=2. With 20 entries the loop stops after offsets 0
                            // and 10, because i < count is then false. A count of 0 still sends
                            // one request with an empty array.
                            do
                            {
                                FieldbusMenuIpc[] subMenuArray = null;
                                if (MenuSubItemNum > maxArraySize)
                                {
                                    subMenuArray = new FieldbusMenuIpc[maxArraySize];
                                    MenuSubItemNum -= maxArraySize;
                                }
                                else
                                {
                                    subMenuArray = new FieldbusMenuIpc[MenuSubItemNum];
                                }
                                // The start offset is the chunk index times the chunk size, cast
                                // to the byte parameter.
                                FieldbusIpcDrawMenu.GetSetupMenuSubMenuArray(deviceAddr, ref subMenuArray, index, (byte)(maxArraySize * i));
                                for (byte j = 0; j < subMenuArray.Length; j++)
                                {
                                    strName = Encoding.UTF8.GetString(subMenuArray[j].strName, 0, FieldbusIpcComm.defIpcStrNameLength);
                                    // Nested entries become children of subMenu and are not
                                    // expanded further, even when their own code is MenuCode.Menu.
                                    FieldbusMenu MenusubMenu = new FieldbusMenu(strName.Trim(), subMenuArray[j].emMenuCode);
                                    if (subMenu != null)
                                        subMenu.subMenu.Add(MenusubMenu);
                                }
                            } while ((i++ < count) && ((0 != remainder) || (i < count)));
                        }
                    }                    
                    // The sub-menu is added only after its nested entries are filled.
                    if (setupMenu != null)
                        setupMenu.subMenu.Add(subMenu);
                }
                return setupMenu;
            }
        }
        /// <summary>
        /// Returns the enum items of a bit-string or enumerator parameter as EnumParam objects,
        /// each with a label and lower and upper values. Any other parameter code, or a negative
        /// item count, gives an empty list rather than null.
        /// </summary>
        public static List<EnumParam> GetEnumParamList (byte deviceAddr, string paramName, FFParmCode fFParmCode)
        {
            List<EnumParam> EnumParamList = new List<EnumParam>();
            if ((fFParmCode == FFParmCode.FF_BITSTRING) || (fFParmCode == FFParmCode.FF_ENUMERTOR))
            {
                short EnumItemNum = FieldbusIpcDrawMenu.GetParamSubParamNum(deviceAddr, paramName);
                if (EnumItemNum < 0)
                    return EnumParamList;
                EnumParamList.Clear();

                // The chunk size here is how many EnumParamIpc records fit in 1024 bytes; the
                // paging loop follows the same count and remainder rule traced in GetSetupMenu.
                byte maxArraySize = (byte)(1024 / System.Runtime.InteropServices.Marshal.SizeOf(new EnumParamIpc()));//1024 is enough for datasize.
                int count = EnumItemNum / maxArraySize;
                int remainder = EnumItemNum % maxArraySize;
                int i = 0;
                do
                {
                    EnumParamIpc[] SubEnumParamArray = null;
                    if (EnumItemNum > maxArraySize)
                    {
                        SubEnumParamArray = new EnumParamIpc[maxArraySize];
                        EnumItemNum -= maxArraySize;
                    }
                    else
                    {
                        SubEnumParamArray = new EnumParamIpc[EnumItemNum];
                    }
                    // Each chunk starts at its index times the chunk size; for example, the third
                    // chunk starts at 2*maxArraySize.
                    FieldbusIpcDrawMenu.GetParamSubEnumParamArray(deviceAddr, paramName, ref SubEnumParamArray, (ushort)(maxArraySize * i));
                    for (byte j = 0; j < SubEnumParamArray.Length; j++)
                    {
                        // Enum labels are decoded at defIpcStrLabelLength, matching the buffer
                        // size allocated for them.
                        string strName = Encoding.UTF8.GetString(SubEnumParamArray[j].strLabel, 0, FieldbusIpcComm.defIpcStrLabelLength);
                        EnumParam subParam = new EnumParam(strName.Trim(), SubEnumParamArray[j].valueLower, SubEnumParamArray[j].valueUpper);
                        EnumParamList.Add(subParam);
                    }
                } while ((i++ < count) && ((0 != remainder) || (i < count)));                
            }
            return EnumParamList;
        }
        /// <summary>
        /// This overload, keyed by a parameter index, returns null for every input; only the
        /// name-based overload queries the device.
        /// </summary>
        public static List<EnumParam>GetEnumParamList(byte deviceAddr, ushort paramIndex, FFParmCode fFParmCode)
        {
            return null;
        }
        /// <summary>
        /// Returns null for every input; only the name-based overload queries the device.
        /// </summary>
        public static List<Param> GetParamList(byte deviceAddr, ushort paramIndex, FFParmCode fFParmCode)
        {
            return null;
        }
        /// <summary>
        /// Returns the members of an FF_STRUCT parameter as Param objects, and for each member
        /// coded as a bit string or enumerator also loads its enum items. Other codes give an empty
        /// list. Members are paged in chunks of ParamIpc records that fit in 1024 bytes.
        /// </summary>
        public static List<Param> GetParamList(byte deviceAddr, string paramName, FFParmCode fFParmCode)
        {
            List<Param> ParamList = new List<Param>();
            
            if(fFParmCode == FFParmCode.FF_STRUCT)
            {
                // The member count comes from the same sub-item count service that
                // GetEnumParamList uses.
                short ParamItemNum = FieldbusIpcDrawMenu.GetParamSubParamNum(deviceAddr, paramName);
                if (ParamItemNum < 0)
                    return ParamList;
                ParamList.Clear();

                // Uses the same 1024-byte chunk sizing as the other list builders, here per
                // ParamIpc record.
                byte maxArraySize = (byte)(1024 / System.Runtime.InteropServices.Marshal.SizeOf(new ParamIpc()));//1024 is enough for datasize.
                int count = ParamItemNum / maxArraySize;
                int remainder = ParamItemNum % maxArraySize;
                int i = 0;
                do
                {
                    ParamIpc[] SubParamArray = null;
                    if (ParamItemNum > maxArraySize)
                    {
                        SubParamArray = new ParamIpc[maxArraySize];
                        ParamItemNum -= maxArraySize;
                    }
                    else
                    {
                        SubParamArray = new ParamIpc[ParamItemNum];
                    }
                    // Chunk i asks for members from maxArraySize*i onward, cast to the byte offset
                    // parameter.
                    FieldbusIpcDrawMenu.GetStructParamSubParamArray(deviceAddr, paramName, ref SubParamArray, (byte)(maxArraySize * i));
                    for (byte j = 0; j < SubParamArray.Length; j++)
                    {
                        string strName = Encoding.UTF8.GetString(SubParamArray[j].strName, 0, FieldbusIpcComm.defIpcStrNameLength);
                        string strLabel = Encoding.UTF8.GetString(SubParamArray[j].strLabel, 0, FieldbusIpcComm.defIpcStrNameLength);
                        string strUnit = Encoding.UTF8.GetString(SubParamArray[j].strUnit, 0, FieldbusIpcComm.defIpcStrNameLength);
                        // The text fields are trimmed, while index, size, code, access and store
                        // type are copied from the record unchanged.
                        Param subParam = new Param(strName.Trim(), strLabel.Trim(), SubParamArray[j].index, SubParamArray[j].size, SubParamArray[j].emParmCode,
                            SubParamArray[j].emAccess, SubParamArray[j].emStoreType,
                            strUnit.Trim());
                        if (subParam.emParmCode == FFParmCode.FF_BITSTRING || subParam.emParmCode == FFParmCode.FF_ENUMERTOR)
                        {
                            // The chunk start plus j gives the position of this entry in the whole
                            // list, and it is sent as the sub-parameter offset.
                            short EnumItemNum = FieldbusIpcDrawMenu.GetStructParamSubEnumParamNum(deviceAddr, paramName, (byte)(maxArraySize * i + j));
                            // A negative enum count returns at once with the members collected so
                            // far, so this member and all later ones are missing from the list.
                            if (EnumItemNum < 0)
                                return ParamList;
                            subParam.enumItem.Clear();
                            // This member's enum items are paged independently of the outer member
                            // chunks, with their own chunk size, count and remainder.
                            byte enumMaxArraySize = (byte)(1024 / System.Runtime.InteropServices.Marshal.SizeOf(new EnumParamIpc()));//1024 is enough for datasize.
                            int enumCount = EnumItemNum / enumMaxArraySize;
                            int enumRemainder = EnumItemNum % enumMaxArraySize;
                            int enumIndex = 0;
                            do
                            {
                                EnumParamIpc[] SubEnumParamArray = null;
                                if (EnumItemNum > enumMaxArraySize)
                                {
                                    SubEnumParamArray = new EnumParamIpc[enumMaxArraySize];
                                    EnumItemNum -= enumMaxArraySize;
                                }
                                else
                                {
                                    SubEnumParamArray = new EnumParamIpc[EnumItemNum];
                                }
                                // The member offset is the same as in the count call above, and
                                // the item offset advances by enumMaxArraySize on each pass.
                                FieldbusIpcDrawMenu.GetStructParamSubEnumParamArray(deviceAddr, paramName, (byte)(maxArraySize * i + j), ref SubEnumParamArray, (ushort)(enumMaxArraySize * enumIndex));
                                for (byte k = 0; k < SubEnumParamArray.Length; k++)
                                {
                                    strLabel = Encoding.UTF8.GetString(SubEnumParamArray[k].strLabel, 0, FieldbusIpcComm.defIpcStrLabelLength);
                                    EnumParam enumParam = new EnumParam(strLabel.Trim(), SubEnumParamArray[k].valueLower, SubEnumParamArray[k].valueUpper);
                                    subParam.enumItem.Add(enumParam);
                                }
                            } while ((enumIndex++ < enumCount) && ((0 != enumRemainder) || (enumIndex < enumCount)));  
                        }
                        // The member is added after its enum items are loaded; members of other
                        // codes are added with no enum items loaded here.
                        ParamList.Add(subParam);
                    }
                } while ((i++ < count) && ((0 != remainder) || (i < count)));                
                
            }
            return ParamList;
        }

    }

}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// The engine's calls on the connected device (its database, status, reads and writes,
    /// publish and subscribe, upload), with the wrappers that turn the engine's arrays and
    /// strings into lists and text.
    /// </summary>
    public class SDCDeviceInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern void SDChCddbDeviceDoIdle(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCddbDeviceAbortUIChanges(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCddbDeviceCommitUIChanges(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern void SDChCddbDeviceCommitUIOneChange(IntPtr deviceHandle, IntPtr hCVarPtr);
        [DllImport("SDCDll.dll")]
        public static extern int SDChCddbDeviceGetStandardCommStatus(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern int SDChCddbDeviceGetStandardDeviceStatus(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern DeviceStatus SDChCddbDeviceGetDeviceStatus(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCddbDeviceIsVariablesChanged(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCddbDeviceIsMethodExecuting(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern bool SDChCddbDeviceIsMethodReadyToClose(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDeviceStaleCmd48Status(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDeviceStaleActiveVariables(IntPtr deviceHandle);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDevicePublish(IntPtr deviceHandle, uint updatePeriod);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDeviceGetItemBySymbolNumber(IntPtr deviceHandle, uint symbolID, ref IntPtr itemPtr);
        /// <summary>
        /// Subscribes the variables of a subscribe list; the engine publishes their values to the
        /// publisher every cycle time and returns the subscription's handle.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDeviceSubscribe(IntPtr deviceHandle, ref int subscribeHandle, IntPtr subscribeList, IntPtr publisherPtr, uint cycleTime, int flags);
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDeviceUnsubscribe(IntPtr deviceHandle, int subscribeHandle);
        /// <summary>
        /// Reads the device's whole database, retrying each command up to retries times, and
        /// reports the progress through the handler.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCddbDeviceUpload(IntPtr deviceHandle, int retries, [MarshalAs(UnmanagedType.FunctionPtr)] OnNotifyDeviceUploadProcessEventHandler onNotifyDeviceUploadProcess);
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCdeviceSrvcNewPsuedoMenu(IntPtr deviceServer, IntPtr psuedoMenuItem);

        [DllImport("SDCDll.dll")]
        private static extern IntPtr SDChCddbDeviceGetName(IntPtr deviceHandle, ref IntPtr holdWstringPtr);
        /// <summary>
        /// The extended device status: for each bit a label (wide string) and its value; the
        /// arrays are freed with SDCDeleteTempPtrArray and SDCDeleteTempValueArray.
        /// </summary>
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCddbDeviceGetExtendDeviceStatus(IntPtr deviceHandle, out IntPtr labelArray, out IntPtr valueArray, out int bitCount);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCddbDeviceReadVariables(IntPtr deviceHandle, IntPtr[] variables, int variableCount);
        [DllImport("SDCDll.dll")]
        private static extern RETURNCODE SDChCddbDeviceRefreshActiveVariableList(IntPtr deviceHandle, IntPtr[] variables, int variableCount);
        [DllImport("SDCDll.dll")]
        private static extern bool SDChCddbDeviceServiceReads(IntPtr deviceHandle);

        /// <summary>
        /// The device's name; empty when the engine gives none.
        /// </summary>
        public static string GetDeviceName(IntPtr deviceHandle)
        {
            string name = string.Empty;
            IntPtr holdWstringPtr = IntPtr.Zero;
            IntPtr namePtr = SDChCddbDeviceGetName(deviceHandle, ref holdWstringPtr);
            if (namePtr != IntPtr.Zero)
            {
                name = Marshal.PtrToStringUni(namePtr).Trim();
            }
            if (holdWstringPtr != IntPtr.Zero)
            {
                SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            return name;
        }

        /// <summary>
        /// The extended device status as one ResponseCode a bit. False, a null list and a zero
        /// count when the engine has none.
        /// </summary>
        public static bool GetExtendDeviceStatus(IntPtr deviceHandle, out List<ResponseCode> deviceStatusList, out int deviceStatusBitCount)
        {
            deviceStatusList = null;
            deviceStatusBitCount = 0;
            IntPtr labelArray;
            IntPtr valueArray;
            int bitCount;
            if (SDChCddbDeviceGetExtendDeviceStatus(deviceHandle, out labelArray, out valueArray, out bitCount) != RETURNCODE.SUCCESS)
            {
                return false;
            }
            bool ret = false;
            if (bitCount > 0 && labelArray != IntPtr.Zero && valueArray != IntPtr.Zero)
            {
                IntPtr[] labels = new IntPtr[bitCount];
                int[] values = new int[bitCount];
                Marshal.Copy(labelArray, labels, 0, bitCount);
                Marshal.Copy(valueArray, values, 0, bitCount);
                deviceStatusList = new List<ResponseCode>(bitCount);
                for (int i = 0; i < bitCount; i++)
                {
                    deviceStatusList.Add(new ResponseCode
                    {
                        BitLabel = labels[i] == IntPtr.Zero ? string.Empty : Marshal.PtrToStringUni(labels[i]).Trim(),
                        BitValue = values[i] != 0
                    });
                }
                deviceStatusBitCount = bitCount;
                ret = true;
            }
            SDCGeneralInterface.SDCDeleteTempPtrArray(labelArray);
            SDCGeneralInterface.SDCDeleteTempValueArray(valueArray);
            return ret;
        }

        public static RETURNCODE ReadVariables(IntPtr deviceHandle, List<IntPtr> variablesToRead)
        {
            if (variablesToRead == null)
            {
                return RETURNCODE.FAILURE;
            }
            return SDChCddbDeviceReadVariables(deviceHandle, variablesToRead.ToArray(), variablesToRead.Count);
        }

        public static RETURNCODE RefreshActiveVariableList(IntPtr deviceHandle, List<IntPtr> variableList)
        {
            if (variableList == null)
            {
                return RETURNCODE.FAILURE;
            }
            return SDChCddbDeviceRefreshActiveVariableList(deviceHandle, variableList.ToArray(), variableList.Count);
        }

        /// <summary>
        /// Sends the reads the engine has queued; true when values were staled by them.
        /// </summary>
        public static bool ServiceReads(IntPtr deviceHandle)
        {
            return SDChCddbDeviceServiceReads(deviceHandle);
        }
    }
}

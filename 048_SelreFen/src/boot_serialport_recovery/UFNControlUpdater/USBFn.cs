/*
 * Switches the device's USB function controller to a different client driver through Windows CE
 * device manager calls. First FindFirstDevice finds the controller by a fixed interface GUID and
 * CreateFile opens its bus name. Then IOCTL_UFN_CHANGE_CURRENT_CLIENT is sent with the new client
 * name as UTF-16 text in a 256-byte buffer. Each handle is closed right after use, so the
 * controller is opened once for each switch. The public entry point always asks for the serial
 * client and turns any exception into false.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using SelreFen.OS;
using SelreFen.OS.IO;

namespace boot_serialport_recovery.UFNControlUpdater
{
 public class USBFn
    {	
        /// <summary>
        /// Handles returned by FindFirstDevice and CreateFile are compared with this value to
        /// detect a failed call.
        /// </summary>
        const int INVALID_HANDLE_VALUE = -1;
	    const long ERROR_INVALID_PARAMETER = 87;
	    const uint GENERIC_READ = 0x80000000;	// generic read access
	    const uint FILE_FLAG_OVERLAPPED = 0x40000000;
	    const uint FILE_SHARE_READ = 0x00000001;	// file share read access
        const Int32	OPEN_EXISTING = 3;
        public const ushort VID_TELVERIA = 0x2E29;
        public const ushort VID_MICROSOFT = 0x045E;

        #region DEVMGR_DEVICE_INFORMATION struct
        /// <summary>
        /// Must match the native device manager layout. The fixed string sizes, and dwSize set
        /// before the call, let the native side fill the struct in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct DEVMGR_DEVICE_INFORMATION
		{
			public uint dwSize;
			public IntPtr  hDevice;
			public IntPtr  hParentDevice;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string szLegacyName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szDeviceKey;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szDeviceName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szBusName;
            
        }
        #endregion

        #region
        public struct GUID
        {
            public long Data1;          // 4-byte
            public short Data2;          // 2-byte
            public short Data3;          // 2-byte
            public byte[] Data4;   //[8]; // 8-byte
        };
        #endregion

        #region constant
        public enum DeviceSearchType
        {
            DeviceSearchByLegacyName,
            DeviceSearchByDeviceName,
            DeviceSearchByBusName,
            DeviceSearchByGuid,
            DeviceSearchByParent
        }
        /// <summary>
        /// Searches device manager entries of the given kind. The caller must close the returned
        /// search handle, as GetUfnController does.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr FindFirstDevice(DeviceSearchType searchType, byte[] searchParam, ref DEVMGR_DEVICE_INFORMATION pdi);
        #endregion
        
        /// <summary>
        /// Always asks for ufnType 0, the serial client. Exceptions, such as a failed CloseHandle,
        /// are returned as false.
        /// </summary>
        public static bool UpdateUFNController()
        {
            try
            {
                return UpdateUFNController(0);
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps 0 to serial_class, 1 to mass_storage_class and 2 to RNDIS; any other value sends
        /// nothing and returns false.
        /// </summary>
        private static bool UpdateUFNController(int ufnType)
        {
            string newUFNBusName = "";
            bool ret = false;
            switch (ufnType)
            {
                case 0:
                    newUFNBusName = "serial_class";
                    ret = ChangeClient(GetUfnController(), newUFNBusName);
                    break;
                case 1:
                    newUFNBusName = "mass_storage_class";
                    ret = ChangeClient(GetUfnController(), newUFNBusName);
                    break;
                case 2:
                    newUFNBusName = "RNDIS";
                    ChangeClient(GetUfnController(), newUFNBusName);
                    break;
                default:
                    break;
            }
            return ret;
           }

        /// <summary>
        /// Returns false for a failed handle or a null name. Otherwise it sends the request and
        /// closes the handle whether or not the request worked, so the handle cannot be used
        /// afterwards. The result is the DeviceIoControl return value, but a failed close throws
        /// instead.
        /// </summary>
        private static bool ChangeClient(IntPtr hUfn, string pszNewClient)
        {
            if (hUfn.ToInt32() == INVALID_HANDLE_VALUE ||
                pszNewClient == null)
            {
                return false;
            }

            // The name is copied into a zeroed 256-byte buffer, so the bytes after it stay zero
            // and end the string. For example, "serial_class" is 12 characters, which is 24 bytes
            // followed by zeros. A name longer than 128 characters would make Array.Copy throw.
            byte[] pInBuf = new byte[256];

            byte[] newclient = System.Text.Encoding.Unicode.GetBytes(pszNewClient);

            Array.Copy(newclient, pInBuf, newclient.Length);

            bool BRet = Native.DeviceIoControl(hUfn, IOCtrl.IOCTL_UFN_CHANGE_CURRENT_CLIENT, pInBuf, 256, new byte[0],0, IntPtr.Zero,
                    IntPtr.Zero);
            bool closed = Native.CloseHandle(hUfn);
            if (closed == false)
            {
                throw new Exception("CloseHandle-hUfn-false");
            }
            else
            {
                hUfn = IntPtr.Zero;
            }

            return BRet;
        }

        /// <summary>
        /// Returns the CreateFile handle for the controller's bus name, or IntPtr.Zero when the
        /// search finds nothing. The search handle is closed once the bus name has been read, and a
        /// failed close throws.
        /// </summary>
        private static IntPtr GetUfnController()
        {
            IntPtr device;

            USBFn.DEVMGR_DEVICE_INFORMATION DevInfo = new DEVMGR_DEVICE_INFORMATION();

            // dwSize must hold the marshalled size of the struct before FindFirstDevice fills it.
            DevInfo.dwSize = (uint)Marshal.SizeOf(typeof(DEVMGR_DEVICE_INFORMATION));

            byte[] guid = { 0x72, 0xC3, 0xBD, 0xe2, 0x8F, 0x59, 0x19, 0x46, 0xBC, 0x50, 0x54, 0xB3, 0xF7, 0x84, 0x8D, 0x35 };

            IntPtr hResult = USBFn.FindFirstDevice(USBFn.DeviceSearchType.DeviceSearchByGuid,
                    guid, ref DevInfo);

            if (hResult.ToInt32() != INVALID_HANDLE_VALUE)
            {
                device = Native.CreateFile(DevInfo.szBusName, GENERIC_READ, FILE_SHARE_READ, 0, OPEN_EXISTING, 0, 0);
                bool closed =  Native.CloseHandle(hResult);
                if (closed == false)
                {
                    throw new Exception("CloseHandle :false");
                }
                else
                {
                    hResult = IntPtr.Zero;
                }
            }
            else
            {
                device = IntPtr.Zero;
            }
            
            return device;
                        
        }
    }
 
}

/*
 * Declares P/Invoke entry points into BGM111.dll and adds managed wrappers that allocate
 * fixed-size buffers for the native calls that fill them. It also holds message-header constants
 * and GetMsgId, which masks a raw header so it can be compared with the msg_evt_* ids.
 * ble_initialize_nonblock hands the library three callbacks built from the delegate types declared
 * here.
 */
namespace VALBERA.BGM111
{
    using System;
    using System.Runtime.InteropServices;

    public class BGM111Native
    {
        public const byte gecko_dev_type_gecko = 0x20;
        public const byte gecko_msg_type_cmd = 0x00;
        public const byte gecko_msg_type_rsp = 0x00;
        /// <summary>
        /// The event ids below all end in 0xA0, which equals gecko_dev_type_gecko |
        /// gecko_msg_type_evt = 0x20 | 0x80.
        /// </summary>
        public const byte gecko_msg_type_evt = 0x80;
        private const string dll = "BGM111.dll";

        [DllImport(dll, SetLastError = true)]
        public static extern int fnBGM111();

        /// <summary>
        /// If the library keeps these callbacks for later, the caller must hold references to the
        /// delegate objects for as long as it may call them, because a marshalled function pointer
        /// does not keep its delegate from being garbage-collected.
        /// </summary>
        [DllImport(dll, SetLastError = true)]
        public static extern void ble_initialize_nonblock(OutputDelegate output, InputDelegate input,
            PeekDelegate peek);

        [DllImport(dll, SetLastError = true)]
        public static extern void ble_cmd_system_reset(byte dfu);

        [DllImport(dll, SetLastError = true)]
        public static extern IntPtr ble_peek_event();

        [DllImport(dll, EntryPoint = "ble_getAddress", SetLastError = true)]
        private static extern bool _ble_getAddress(byte[] addr, byte addrLen);

        [DllImport(dll, EntryPoint = "ble_getFirmwareVersion", SetLastError = true)]
        private static extern bool _ble_getFirmwareVersion(byte[] versions, int length);

        [DllImport(dll, SetLastError = true)]
        public static extern bool ble_sendData(byte connection, ushort attribute, IntPtr data,
            byte dataLength);

        [DllImport(dll, EntryPoint = "ble_startBroadcast", SetLastError = true)]
        private static extern bool _ble_startBroadcast(string bleName, ushort vid, ushort pid, byte[] btAddr,
            byte btAddrSize);

        [DllImport(dll, SetLastError = true)]
        public static extern bool ble_stopBroadcast(byte connectionHandle);

        [DllImport(dll, SetLastError = true)]
        public static extern bool ble_stopConnection(byte connection);

        /// <summary>
        /// The mask keeps the upper 16 bits and bits 3–7 of the low byte and clears the second byte
        /// and the low three bits; for example 0x000812A3 becomes 0x000800A0, matching
        /// msg_evt_le_connection_opened_id.
        /// </summary>
        public static uint GetMsgId(uint header)
        {
            return header & 0xffff00f8;
        }

        public static bool ble_getAddress(out byte[] addr)
        {
            // A fresh 6-byte array and its length go to the library; the array is returned whether
            // or not the call reports success.
            addr = new byte[6];
            return _ble_getAddress(addr, (byte)addr.Length);
        }

        public static bool ble_getFirmwareVersion(out string version)
        {
            // All 16 bytes are decoded as ASCII, so any trailing zero bytes remain in the string
            // as '\0' characters; on failure version stays empty.
            byte[] versions = new byte[16];
            version = string.Empty;
            if (_ble_getFirmwareVersion(versions, versions.Length))
            {
                version = System.Text.Encoding.ASCII.GetString(versions, 0, versions.Length);
                return true;
            }

            return false;
        }

        public static bool ble_startBroadcast(string bleName, ushort vid, ushort pid, byte[] btAddr)
        {
            // Returns false without calling the library when btAddr has fewer than 6 bytes; a
            // longer array is passed whole but with a size of 6.
            if (btAddr.Length < 6)
                return false;
            return _ble_startBroadcast(bleName, vid, pid, btAddr, 6);
        }

        public delegate void OutputDelegate(uint len, IntPtr data);

        public delegate int InputDelegate(uint len, IntPtr data);

        public delegate int PeekDelegate();

        /// <summary>
        /// These ids are compared against GetMsgId(header), not against raw headers.
        /// </summary>
        public const uint msg_evt_system_boot_id = 0x000100A0;
        public const uint msg_evt_le_connection_opened_id = 0x000800A0;
        public const uint msg_evt_le_connection_closed_id = 0x010800A0;
        public const uint gecko_evt_gatt_mtu_exchanged_id = 0x000900A0;
        public const uint msg_evt_gatt_server_characteristic_status_id = 0x030A00A0;
        public const uint msg_evt_gatt_server_attribute_value_id = 0x000A00A0;
    }
}

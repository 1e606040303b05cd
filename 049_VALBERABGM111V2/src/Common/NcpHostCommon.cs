/*
 * Connects a managed serial-port object to the native library. Initialize or InitializeNonBlock
 * stores the port in a static field and passes static delegates to the native initialize entry
 * point. The native side then calls back into the write, read and peek methods, which copy bytes
 * between unmanaged buffers and managed arrays and forward them to the port. The same class
 * declares system, timer and event-polling entry points. Because the port and delegates are
 * static, one transport serves the whole process, and a later Initialize replaces the stored port.
 */
using System;
using System.Runtime.InteropServices;
using VALBERA.BGM111V2.DataTransport;

namespace VALBERA.BGM111V2.Common
{
    public class NcpHostCommon
    {
        /// <summary>
        /// Every DllImport in this class and in Advertiser loads this one library path.
        /// </summary>
        public const string PATH = "Lib/SiliconLabsBleSDKCED.dll";

        /// <summary>
        /// Null until Initialize or InitializeNonBlock runs. The callbacks dereference it, so the
        /// native transport must not be used before one of those calls.
        /// </summary>
        private static ISerialPortCommunication IPort;

        public delegate void FuncWrite(uint length, IntPtr dataArray);

        /// <summary>
        /// The int returned to native code is whatever IPort.Read reports as its count.
        /// </summary>
        public delegate int FuncRead(uint length, IntPtr dataArray);

        public delegate int FuncPeek();

        /// <summary>
        /// Held in static fields so the delegates stay reachable while native code keeps their
        /// function pointers. A delegate created inline for the call could be garbage-collected and
        /// leave native code calling into freed memory.
        /// </summary>
        private static FuncWrite funcWrite = SerialPortWrite;
        private static FuncRead funcRead = SerialPortRead;
        private static FuncPeek funcPeek = SerialPortPeek;

       
        [DllImport(PATH, EntryPoint = "sl_bt_api_initialize", SetLastError = true)]
        public static extern StatusCode HostApiInitialize([MarshalAs(UnmanagedType.FunctionPtr)]FuncWrite funcWrite,
            [MarshalAs(UnmanagedType.FunctionPtr)]FuncRead funcRead);
        [DllImport(PATH, EntryPoint = "sl_bt_api_initialize_nonblock", SetLastError = true)]
        public static extern StatusCode HostApiInitializeNonBlock([MarshalAs(UnmanagedType.FunctionPtr)]FuncWrite funcWrite,
            [MarshalAs(UnmanagedType.FunctionPtr)]FuncRead funcRead, [MarshalAs(UnmanagedType.FunctionPtr)]FuncPeek funcPeek);


        /// <summary>
        /// Shares its entry point with the overload further down; the two differ only in whether
        /// the type comes back as AddressType or as a raw byte.
        /// </summary>
        [DllImport(PATH, EntryPoint = "sl_bt_system_get_identity_address")]
        public static extern StatusCode GetIdentityAddress(ref bd_addr address, ref AddressType type);

        [DllImport(PATH, EntryPoint = "sl_bt_wait_event")]
        public static extern StatusCode WaitEvent(ref BlueToothApiMessage blueToothApiMessage);

        [DllImport(PATH, EntryPoint = "sl_bt_pop_event")]
        public static extern StatusCode PopEvent(ref BlueToothApiMessage blueToothApiMessage);

        /// <summary>
        /// The return value is marshalled as a single byte to match a one-byte C bool, not the
        /// default four-byte Win32 BOOL.
        /// </summary>
        [DllImport(PATH, EntryPoint = "sl_bt_event_pending")]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool EventPending();

        [DllImport(PATH, EntryPoint = "sl_bt_system_hello")]
        public static extern StatusCode SystemHello();

        [DllImport(PATH, EntryPoint = "sl_bt_system_start_bluetooth")]
        public static extern StatusCode StartBluetooth();

        [DllImport(PATH, EntryPoint = "sl_bt_system_stop_bluetooth")]
        public static extern StatusCode StopBluetooth();

        [DllImport(PATH, EntryPoint = "sl_bt_system_get_version")]
        public static extern StatusCode SystemGetVersion(ref ushort major, ref ushort minor, ref ushort patch,
              ref ushort build, ref uint bootloader, ref uint hash);

        [DllImport(PATH, EntryPoint = "sl_bt_system_reset")]
        public static extern StatusCode Reset(byte dfu);

        [DllImport(PATH, EntryPoint = "sl_bt_system_halt")]
        public static extern StatusCode Halt(byte halt);

        [DllImport(PATH, EntryPoint = "sl_bt_system_linklayer_configure")]
        public static extern StatusCode LinkLayerConfigyre(byte key, uint data_len,
             [MarshalAs(UnmanagedType.LPArray), In]byte[] data);

        [DllImport(PATH, EntryPoint = "sl_bt_system_set_max_tx_power")]
        public static extern StatusCode SetMaxTxPower(short power, ref short set_power);

        [DllImport(PATH, EntryPoint = "sl_bt_system_set_tx_power")]
        public static extern StatusCode SetTxPower(short min_power, short max_power,
              ref short set_min, ref short set_max);

        [DllImport(PATH, EntryPoint = "sl_bt_system_get_tx_power_setting")]
        public static extern StatusCode GetTxPowerSetting(ref short support_min, ref short support_max,
              ref short set_min, ref short set_max, ref short rf_path_gain);

        [DllImport(PATH, EntryPoint = "sl_bt_system_set_identity_address")]
        public static extern StatusCode SetIdentityAddress(bd_addr address, byte type);

        [DllImport(PATH, EntryPoint = "sl_bt_system_get_identity_address")]
        public static extern StatusCode GetIdentityAddress(ref bd_addr address, ref byte type);

        /// <summary>
        /// The native code fills the caller's data array in place. On return, data_len holds the
        /// number of bytes written.
        /// </summary>
        [DllImport(PATH, EntryPoint = "sl_bt_system_get_random_data")]
        public static extern StatusCode GetRandomData(byte length, uint max_data_size,
               ref uint data_len, [MarshalAs(UnmanagedType.LPArray), In, Out]byte[] data);

        /// <summary>
        /// data_len gives how many bytes native code reads from data, so it must not exceed
        /// data.Length.
        /// </summary>
        [DllImport(PATH, EntryPoint = "sl_bt_system_data_buffer_write")]
        public static extern StatusCode DataBufferWrite(uint data_len,
              [MarshalAs(UnmanagedType.LPArray), In]byte[] data);

        [DllImport(PATH, EntryPoint = "sl_bt_system_data_buffer_clear")]
        public static extern StatusCode DataBufferClear();

        [DllImport(PATH, EntryPoint = "sl_bt_system_get_counters")]
        public static extern StatusCode GetCounters(byte reset,
                    ref ushort tx_packets, ref ushort rx_packets, ref ushort crc_errors, ref ushort failures);

        [DllImport(PATH, EntryPoint = "sl_bt_system_set_soft_timer")]
        public static extern StatusCode SetSoftTime(uint time, byte handle, byte single_shot);

        [DllImport(PATH, EntryPoint = "sl_bt_system_set_lazy_soft_timer")]
        public static extern StatusCode SetLaxySoftTime(uint time, uint slack, byte handle, byte single_shot);




        /// <summary>
        /// Native code provides only a pointer and a length, so the bytes are copied into a fresh
        /// managed array the port can accept. For example, length 4 copies four bytes starting at
        /// dataArray.
        /// </summary>
        private static void SerialPortWrite(uint length, IntPtr dataArray)
        {
            byte[] data = new byte[length];
            Marshal.Copy(dataArray, data, 0, (int)length);
            IPort.Write(length, data);
        }
        /// <summary>
        /// The port fills a managed buffer of the requested size, and all length bytes are then
        /// copied to the native buffer. The count from IPort.Read is returned separately as the
        /// native read result.
        /// </summary>
        private static int SerialPortRead(uint length, IntPtr dataArray)
        {
            byte[] data = new byte[length];
            var len = IPort.Read(length, ref data);
            Marshal.Copy(data, 0, dataArray, (int)length);
            return len;
        }
        private static int SerialPortPeek()
        {
            return IPort.Peek();
        }


        /// <summary>
        /// The port is stored before the native initialize call, so any callback made during
        /// initialization already finds it.
        /// </summary>
        public static StatusCode Initialize(ISerialPortCommunication port)
        {
            IPort = port;
            return HostApiInitialize(funcWrite, funcRead);
        }
        /// <summary>
        /// Same as Initialize, but it also hands the peek callback to the non-blocking native
        /// initializer.
        /// </summary>
        public static StatusCode InitializeNonBlock(ISerialPortCommunication port)
        {
            IPort = port;
            return HostApiInitializeNonBlock(funcWrite, funcRead, funcPeek);
        }

    }
}

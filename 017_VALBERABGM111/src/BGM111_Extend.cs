namespace VALBERA.BGM111
{
    using System.Runtime.InteropServices;

    public enum BLEOperation
    {
        None = 0,
        StartBroadcasting,
        StopBroadcasting,
        Reset
    }

    public enum BLESDKVersion
    {
        unknown = 0,

        BGMSDK2_11_5 = 1,

        BGMSDK3_2_4 = 2,
    }

    /// <summary>
    /// Identifiers for all system GATT attributes(ble_gattdb)
    /// </summary>
    public enum ble_gattdb : byte
    {
        gattdb_service_changed_char = 3,
        gattdb_database_hash = 6,
        gattdb_client_support_features = 8,
        gattdb_device_name = 0x0B,
        gattdb_manufacturer_name_string = 0x10,
        gattdb_firmware_revision_string = 0x12,
        gattdb_ota_control = 0x15,
        gattdb_gatt_spp_data = 0x18,
    }

    /// <summary>
    /// Bit enumerator: specifying what flag(s) are changed on the remote attribute(gecko)
    /// </summary>
    enum ble_msg_gatt_server_characteristic_status_flag : byte
    {
        // remote GATT client changed its subscription to this characteristic
        gatt_server_client_config = 0x01,

        // remote GATT client sent a confirmation to an indication
        gatt_server_confirmation = 0x02,
    }

    public enum BLEServiceStatus
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = 0,

        /// <summary>
        /// 已启动
        /// </summary>
        Booted,

        /// <summary>
        /// 已初始化
        /// </summary>
        Initialized,

        /// <summary>
        /// 关闭广播
        /// </summary>
        Sleep,

        /// <summary>
        /// 已启动广播
        /// </summary>
        Broadcasting,

        /// <summary>
        /// 已连接
        /// </summary>
        Connected
    }
    /// <summary>
    /// Fixed layout for marshalling: a four-byte header followed by an inline 256-byte payload, 260
    /// bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct ble_cmd_packet
    {
        public uint header;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] data;// The payload contains any command-specific data
    }
}

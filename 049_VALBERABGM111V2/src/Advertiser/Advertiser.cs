/*
 * Declares the Bluetooth advertiser entry points of the native library at NcpHostCommon.PATH as
 * static extern methods, each returning the native StatusCode. The native calls run over the
 * serial transport that NcpHostCommon.Initialize or InitializeNonBlock set up. CreateSet writes a
 * set handle through its ref argument, and that byte is what every other method here takes, up to
 * DeleteSet.
 */
using System.Runtime.InteropServices;
using VALBERA.BGM111V2.Common;

namespace VALBERA.BGM111V2.Advertiser
{
    public class Advertiser
    {

        /// <summary>
        /// The caller passes a byte variable by reference and the native side writes the new set's
        /// handle into it; keep that value for the later calls on the same set.
        /// </summary>
        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_create_set")]
        public static extern StatusCode CreateSet(ref byte handle);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_start")]
        public static extern StatusCode StartAdvertising(byte handle, AdvertiseStruct.AdvertiserDiscoverableMode discover,
                AdvertiseStruct.AdvertiserConnectableMode connect);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_stop")]
        public static extern StatusCode StopAdvertising(byte handle);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_timing")]
        public static extern StatusCode SetTiming(byte handle, uint interval_min, uint interval_max,
                  ushort duration, byte maxevents);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_phy")]
        public static extern StatusCode SetPhy(byte handle, PHYType primary_phy, PHYType secondary_phy);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_channel_map")]
        public static extern StatusCode SetChannelMap(byte handle, byte channel_map);

        /// <summary>
        /// set_power is passed by reference so the native side can write back a power value that
        /// may differ from the requested one.
        /// </summary>
        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_tx_power")]
        public static extern StatusCode SetTxPower(byte handle, ushort power, ref ushort set_power);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_report_scan_request")]
        public static extern StatusCode SetReportScanRequest(byte handle, byte report_scan_req);

        /// <summary>
        /// The input address goes by value as a struct, while address_out is written back through
        /// the reference.
        /// </summary>
        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_random_address")]
        public static extern StatusCode SetRandomAddress(byte handle, byte addr_type,
            bd_addr address, ref bd_addr address_out);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_clear_random_address")]
        public static extern StatusCode ClearRandomAddress(byte handle);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_configuration")]
        public static extern StatusCode SetConfiguration(byte handle, uint configurations);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_clear_configuration")]
        public static extern StatusCode ClearConfiguration(byte handle, uint configurations);

        /// <summary>
        /// adv_data is marshalled as a pointer to its first element, in one direction only, so
        /// native writes are not copied back. The native side relies on adv_data_len for the byte
        /// count, so it must not exceed adv_data.Length.
        /// </summary>
        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_data")]
        public static extern StatusCode SetData(byte handle, byte packet_type, uint adv_data_len,
                [MarshalAs(UnmanagedType.LPArray), In]byte[] adv_data);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_set_long_data")]
        public static extern StatusCode SetLongData(byte handle, byte packet_type);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_start_periodic_advertising")]
        public static extern StatusCode StartPeriodicAdvertising(byte handle, ushort interval_min,
                    ushort interval_max, uint flags);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_stop_periodic_advertising")]
        public static extern StatusCode StopPeriodicAdvertising(byte handle);

        [DllImport(NcpHostCommon.PATH, EntryPoint = "sl_bt_advertiser_delete_set")]
        public static extern StatusCode DeleteSet(byte handle);

    }
}

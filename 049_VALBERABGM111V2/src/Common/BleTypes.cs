using System;
using System.Runtime.InteropServices;

namespace VALBERA.BGM111V2.Common
{
    /// <summary>
    /// Type of a Bluetooth device address.
    /// </summary>
    public enum AddressType : byte
    {
        public_address = 0,
        static_address = 1,
        random_resolvable_address = 2,
        random_nonresolvable_address = 3,
    }

    /// <summary>
    /// Radio PHY of an advertising set.
    /// </summary>
    public enum PHYType : byte
    {
        phy_1m = 1,
        phy_2m = 2,
        phy_coded = 4,
    }

    /// <summary>
    /// The advertiser's discoverable and connectable modes.
    /// </summary>
    public class AdvertiseStruct
    {
        public enum AdvertiserDiscoverableMode : byte
        {
            advertiser_non_discoverable = 0,
            advertiser_limited_discoverable = 1,
            advertiser_general_discoverable = 2,
            advertiser_broadcast = 3,
            advertiser_user_data = 4,
        }

        public enum AdvertiserConnectableMode : byte
        {
            advertiser_non_connectable = 0,
            advertiser_directed_connectable = 1,
            advertiser_connectable_scannable = 2,
            advertiser_scannable_non_connectable = 3,
            advertiser_connectable_non_scannable = 4,
        }
    }

    /// <summary>
    /// Primary or secondary GATT service.
    /// </summary>
    public enum ServiceType : byte
    {
        primary_service = 0,
        secondary_service = 1,
    }

    /// <summary>
    /// What a characteristic status event reports.
    /// </summary>
    public enum CharacteristicStatusFlag : byte
    {
        client_config = 0x01,
        confirmation = 0x02,
    }

    /// <summary>
    /// A client's notification and indication subscription.
    /// </summary>
    public enum ClientConfiguration : byte
    {
        disable = 0x00,
        notification = 0x01,
        indication = 0x02,
        notification_and_indication = 0x03,
    }

    /// <summary>
    /// Attribute protocol opcodes.
    /// </summary>
    public enum attOpcode : byte
    {
        read_by_type_request = 0x08,
        read_by_type_response = 0x09,
        read_request = 0x0a,
        read_response = 0x0b,
        read_blob_request = 0x0c,
        read_blob_response = 0x0d,
        read_multiple_request = 0x0e,
        read_multiple_response = 0x0f,
        write_request = 0x12,
        write_response = 0x13,
        write_command = 0x52,
        prepare_write_request = 0x16,
        prepare_write_response = 0x17,
        execute_write_request = 0x18,
        execute_write_response = 0x19,
        handle_value_notification = 0x1b,
        handle_value_indication = 0x1d,
    }

    /// <summary>
    /// A 16-bit UUID, little-endian.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct sl_bt_uuid_16_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] data;
    }

    /// <summary>
    /// A 128-bit UUID, little-endian.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct uuid_128
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] data;
    }

    /// <summary>
    /// An event or response from the host library: the header (message id and payload length)
    /// followed by the payload.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BlueToothApiMessage
    {
        public UInt32 header;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] data;

        /// <summary>
        /// The message id without the payload length bits.
        /// </summary>
        public UInt32 MessageId
        {
            get { return header & 0xffff00f8; }
        }

        /// <summary>
        /// Payload length: bits 8..15 and 0..2 of the header.
        /// </summary>
        public int PayloadLength
        {
            get { return (int)(((header >> 8) & 0xff) | ((header & 0x07) << 8)); }
        }
    }
}

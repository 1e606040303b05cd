/*
 * Turns raw event payload bytes into typed structs. Each struct's FromByteArray reads fields at
 * fixed offsets from the start of the array, and reads multi-byte fields with BitConverter in host
 * byte order. Variable-length fields go through uint8array, which reads a one-byte length and then
 * that many bytes. bd_addr is nested in the connection-opened struct and fills from the first six
 * bytes. Every FromByteArray overwrites all fields of its struct, and since these are structs the
 * call must be made on a variable, not on a copy. An array too short for an offset makes the read
 * throw.
 */
using System;

namespace VALBERA.BGM111V2.Common
{
    /// <summary>
    /// Holds event ids only as int constants. Nothing in this file maps an id to one of the structs
    /// below, so a new event with a payload needs both a constant and a struct.
    /// </summary>
    public class EventId
    {
        // Data event types.
        public const int sl_bt_evt_dfu_boot_id = 160;
        public const int sl_bt_evt_dfu_boot_failure_id = 16777376;
        public const int sl_bt_evt_system_boot_id = 65696;
        public const int sl_bt_evt_system_error_id = 100728992;
        public const int sl_bt_evt_system_hardware_error_id = 83951776;
        public const int sl_bt_evt_system_external_signal_id = 50397344;
        public const int sl_bt_evt_system_awake_id = 67174560;
        public const int sl_bt_evt_system_soft_timer_id = 117506208;
        public const int sl_bt_evt_advertiser_timeout_id = 17039520;
        public const int sl_bt_evt_advertiser_scan_request_id = 33816736;
        public const int sl_bt_evt_advertiser_periodic_advertising_status_id = 50593952;
        public const int sl_bt_evt_scanner_scan_report_id = 17105056;
        public const int sl_bt_evt_sync_opened_id = 4325536;
        public const int sl_bt_evt_sync_data_id = 37879968;
        public const int sl_bt_evt_sync_closed_id = 21102752;
        public const int sl_bt_evt_connection_opened_id = 393376;
        public const int sl_bt_evt_connection_parameters_id = 33947808;
        public const int sl_bt_evt_connection_phy_status_id = 67502240;
        public const int sl_bt_evt_connection_rssi_id = 50725024;
        public const int sl_bt_evt_connection_get_remote_tx_power_completed_id = 84279456;
        public const int sl_bt_evt_connection_tx_power_id = 101056672;
        public const int sl_bt_evt_connection_remote_tx_power_id = 117833888;
        public const int sl_bt_evt_connection_closed_id = 17170592;
        public const int sl_bt_evt_connection_remote_used_features_id = 134611104;
        public const int sl_bt_evt_gatt_mtu_exchanged_id = 589984;
        public const int sl_bt_evt_gatt_service_id = 17367200;
        public const int sl_bt_evt_gatt_characteristic_id = 34144416;
        public const int sl_bt_evt_gatt_descriptor_id = 50921632;
        public const int sl_bt_evt_gatt_characteristic_value_id = 67698848;
        public const int sl_bt_evt_gatt_descriptor_value_id = 84476064;
        public const int sl_bt_evt_gatt_procedure_completed_id = 101253280;
        public const int sl_bt_evt_gatt_server_attribute_value_id = 655520;
        public const int sl_bt_evt_gatt_server_user_read_request_id = 17432736;
        public const int sl_bt_evt_gatt_server_user_write_request_id = 34209952;
        public const int sl_bt_evt_gatt_server_characteristic_status_id = 50987168;
        public const int sl_bt_evt_gatt_server_execute_write_completed_id = 67764384;
        public const int sl_bt_evt_gatt_server_indication_timeout_id = 84541600;
        public const int sl_bt_evt_test_dtm_completed_id = 917664;
        public const int sl_bt_evt_sm_passkey_display_id = 983200;
        public const int sl_bt_evt_sm_passkey_request_id = 17760416;
        public const int sl_bt_evt_sm_confirm_passkey_id = 34537632;
        public const int sl_bt_evt_sm_bonded_id = 51314848;
        public const int sl_bt_evt_sm_bonding_failed_id = 68092064;
        public const int sl_bt_evt_sm_confirm_bonding_id = 151978144;
        public const int sl_bt_evt_sm_list_bonding_entry_id = 84869280;
        public const int sl_bt_evt_sm_list_all_bondings_complete_id = 101646496;
        public const int sl_bt_evt_l2cap_coc_connection_request_id = 21168288;
        public const int sl_bt_evt_l2cap_coc_connection_response_id = 37945504;
        public const int sl_bt_evt_l2cap_coc_le_flow_control_credit_id = 54722720;
        public const int sl_bt_evt_l2cap_coc_channel_disconnected_id = 71499936;
        public const int sl_bt_evt_l2cap_coc_data_id = 88277152;
        public const int sl_bt_evt_l2cap_command_rejected_id = 105054368;
        public const int sl_bt_evt_cte_receiver_dtm_iq_report_id = 38076576;
        public const int sl_bt_evt_cte_receiver_connection_iq_report_id = 4522144;
        public const int sl_bt_evt_cte_receiver_connectionless_iq_report_id = 21299360;
        public const int sl_bt_evt_cte_receiver_silabs_iq_report_id = 54853792;
        public const int sl_bt_evt_memory_profiler_ram_usage_entry_id = 16580768;
        public const int sl_bt_evt_memory_profiler_list_ram_usage_complete_id = 33357984;
        public const int sl_bt_evt_user_message_to_host_id = 16711840;
    }

    //Definition of struct uint8array
    public struct uint8array
    {
        /// <summary>
        /// Taken from the length prefix, so it is at most 255 and equals data.Length after
        /// FromByteArray.
        /// </summary>
        public byte len;
        public byte[] data;

        /// <summary>
        /// index points at the length byte, not the first data byte. For example, dataSource {9, 3,
        /// 0xA, 0xB, 0xC} with index 1 gives len 3 and data {0xA, 0xB, 0xC}. A zero prefix yields
        /// an empty array, and a prefix larger than the bytes left makes Array.Copy throw.
        /// </summary>
        public void FromByteArray(byte[] dataSource, int index)
        {
            this.len = dataSource[index];
            this.data = new byte[this.len];
            Array.Copy(dataSource, index + 1, this.data, 0, this.len);
        }
    }

    //Definition of struct bd_addr
    public struct bd_addr
    {
        /// <summary>
        /// The six address bytes are stored in payload order, and both GetData and FromByteArray
        /// treat data1 as index 0.
        /// </summary>
        public byte data1;
        public byte data2;
        public byte data3;
        public byte data4;
        public byte data5;
        public byte data6;

        /// <summary>
        /// Builds a new six-byte array on each call, so changing the result leaves the struct
        /// untouched.
        /// </summary>
        public byte[] GetData()
        {
            byte[] data = new byte[6];
            data[0] = this.data1;
            data[1] = this.data2;
            data[2] = this.data3;
            data[3] = this.data4;
            data[4] = this.data5;
            data[5] = this.data6;
            return data;
        }

        /// <summary>
        /// Reads only data[0] to data[5]. Extra bytes are ignored, and fewer than six throw.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.data1 = data[0];
            this.data2 = data[1];
            this.data3 = data[2];
            this.data4 = data[3];
            this.data5 = data[4];
            this.data6 = data[5];
        }
    }

    //Definition of struct sl_bt_evt_connection_opened_t
    public struct sl_bt_evt_connection_opened_t
    {
        /// <summary>
        /// Filled in place by FromByteArray below, which works because the call goes through the
        /// field itself rather than a copy.
        /// </summary>
        public bd_addr address;
        public byte addressType;
        public byte master;
        public byte connection;
        public byte bonding;
        public byte advertiser;

        /// <summary>
        /// The address occupies bytes 0-5, followed by one byte each for addressType, master,
        /// connection, bonding and advertiser at 6-10. The payload therefore needs at least 11
        /// bytes.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.address.FromByteArray(data);
            this.addressType = data[6];
            this.master = data[7];
            this.connection = data[8];
            this.bonding = data[9];
            this.advertiser = data[10];
        }
    }

    //Definition of struct sl_bt_evt_connection_phy_status_t
    public struct sl_bt_evt_connection_phy_status_t
    {
        public byte connection;
        public byte phy;

        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.phy = data[1];
        }
    }

    //Definition of struct sl_bt_evt_connection_closed_t
    public struct sl_bt_evt_connection_closed_t
    {
        public UInt16 reason;
        public byte connection;

        /// <summary>
        /// reason comes first as two bytes in host order, so on a little-endian host 0x13 0x02
        /// gives 0x0213. connection follows at offset 2.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.reason = BitConverter.ToUInt16(data, 0);
            this.connection = data[2];
        }
    }

    //Definition of struct sl_bt_evt_connection_remote_used_features_t
    public struct sl_bt_evt_connection_remote_used_features_t
    {
        public byte connection;
        public uint8array features;

        /// <summary>
        /// features starts at offset 1 with its own length byte. With data {1, 2, 0xFF, 0x00},
        /// connection is 1 and features holds two bytes.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.features.FromByteArray(data, 1);
        }
    }

    //Definition of struct sl_bt_evt_gatt_mtu_exchanged_t
    public struct sl_bt_evt_gatt_mtu_exchanged_t
    {
        public byte connection;
        public UInt16 mtu;

        /// <summary>
        /// mtu spans offsets 1-2 right after the connection byte, and BitConverter reads from any
        /// index. On a little-endian host, bytes 0xF7 0x00 give 247.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.mtu = BitConverter.ToUInt16(data, 1);
        }
    }

    //Definition of struct sl_bt_evt_gatt_service_t
    public struct sl_bt_evt_gatt_service_t
    {
        public byte connection;
        public UInt32 service;    //service handle
        public uint8array uuid;

        /// <summary>
        /// service takes four bytes (1-4), which puts the uuid length prefix at 5.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.service = BitConverter.ToUInt32(data, 1);
            this.uuid.FromByteArray(data, 5);
        }
    }

    //Definition of struct sl_bt_evt_gatt_characteristic_t
    public struct sl_bt_evt_gatt_characteristic_t
    {
        public byte connection;
        public UInt16 characteristic;
        public byte properties;
        public uint8array uuid;

        /// <summary>
        /// The two-byte handle at 1-2 and the properties byte at 3 put the uuid prefix at 4.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.characteristic = BitConverter.ToUInt16(data, 1);
            this.properties = data[3];
            this.uuid.FromByteArray(data, 4);
        }
    }

    //Definition of struct sl_bt_evt_gatt_characteristic_value_t
    public struct sl_bt_evt_gatt_characteristic_value_t
    {
        public byte connection;
        public UInt16 characteristic;
        public attOpcode attOpcode;
        public UInt16 offset;
        public uint8array value;

        /// <summary>
        /// Offsets are connection 0, characteristic 1-2, attOpcode 3, offset 4-5, value length 6
        /// and value bytes from 7. The byte-to-enum cast does no range check, so an opcode with no
        /// named member is kept as its number.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.characteristic = BitConverter.ToUInt16(data, 1);
            this.attOpcode = (attOpcode)data[3];
            this.offset = BitConverter.ToUInt16(data, 4);
            this.value.FromByteArray(data, 6);
        }
    }

    //Definition of struct sl_bt_evt_gatt_descriptor_t
    public struct sl_bt_evt_gatt_descriptor_t
    {
        public byte connection;
        public UInt16 descriptor;
        public uint8array uuid;

        /// <summary>
        /// The uuid prefix at 3 follows the two-byte descriptor handle.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.descriptor = BitConverter.ToUInt16(data, 1);
            this.uuid.FromByteArray(data, 3);
        }
    }

    //Definition of struct sl_bt_evt_gatt_descriptor_value_t
    public struct sl_bt_evt_gatt_descriptor_value_t
    {
        public byte connection;
        public UInt16 descriptor;
        public UInt16 offset;
        public uint8array value;

        /// <summary>
        /// Uses the descriptor layout plus a two-byte offset at 3-4, which moves the value prefix
        /// to 5.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.descriptor = BitConverter.ToUInt16(data, 1);
            this.offset = BitConverter.ToUInt16(data, 3);
            this.value.FromByteArray(data, 5);
        }
    }

    //Definition of struct sl_bt_evt_gatt_procedure_completed_t
    public struct sl_bt_evt_gatt_procedure_completed_t
    {
        public byte connection;
        public UInt16 result;

        /// <summary>
        /// result is the two bytes right after the connection byte.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.result = BitConverter.ToUInt16(data, 1);
        }
    }

    //Definition of struct sl_bt_evt_gatt_server_attribute_value_t
    public struct sl_bt_evt_gatt_server_attribute_value_t
    {
        public byte connection;
        public UInt16 attribute;
        public attOpcode attOpcode;
        public UInt16 offset;
        public uint8array value;

        /// <summary>
        /// Same offsets as the characteristic value event, with the value prefix at 6.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.attribute = BitConverter.ToUInt16(data, 1);
            this.attOpcode = (attOpcode)data[3];
            this.offset = BitConverter.ToUInt16(data, 4);
            this.value.FromByteArray(data, 6);
        }
    }

    //Definition of struct sl_bt_evt_gatt_server_user_read_request_t
    public struct sl_bt_evt_gatt_server_user_read_request_t
    {
        public byte connection;
        public UInt16 characteristic;
        public attOpcode attOpcode;
        public UInt16 offset;

        /// <summary>
        /// Same first six bytes as the write request but with no value, so nothing past offset 5 is
        /// read.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.characteristic = BitConverter.ToUInt16(data, 1);
            this.attOpcode = (attOpcode)data[3];
            this.offset = BitConverter.ToUInt16(data, 4);
        }
    }

    //Definition of struct sl_bt_evt_gatt_server_user_write_request_t
    public struct sl_bt_evt_gatt_server_user_write_request_t
    {
        public byte connection;
        public UInt16 characteristic;
        public attOpcode attOpcode;
        public UInt16 offset;
        public uint8array value;

        /// <summary>
        /// Same offsets as the attribute value event, with the value length byte at 6.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.characteristic = BitConverter.ToUInt16(data, 1);
            this.attOpcode = (attOpcode)data[3];
            this.offset = BitConverter.ToUInt16(data, 4);
            this.value.FromByteArray(data, 6);
        }
    }

    //Definition of struct sl_bt_evt_gatt_server_characteristic_status_t
    public struct sl_bt_evt_gatt_server_characteristic_status_t
    {
        public byte connection;
        public UInt16 characteristic;
        public CharacteristicStatusFlag statusFlags;
        public ClientConfiguration clientConfigFlags;
        public UInt16 client_config;

        /// <summary>
        /// statusFlags and clientConfigFlags are one byte each at 3 and 4, cast to enums without a
        /// range check. client_config is then read as two bytes at 5-6, so seven bytes are needed.
        /// </summary>
        public void FromByteArray(byte[] data)
        {
            this.connection = data[0];
            this.characteristic = BitConverter.ToUInt16(data, 1);
            this.statusFlags = (CharacteristicStatusFlag)data[3];
            this.clientConfigFlags = (ClientConfiguration)data[4];
            this.client_config = BitConverter.ToUInt16(data, 5);
        }
    }
}

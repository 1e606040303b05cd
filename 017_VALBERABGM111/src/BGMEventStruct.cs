/*
 * Turns raw event payload bytes into read-only objects. Each TryParse checks a minimum length and
 * returns null when data is null or short; otherwise it reads fields at fixed offsets, with
 * BitConverter using the host's byte order. ble_msg_gatt_server_attribute_value_evt_t delegates
 * its trailing variable-length field to ble_uint8array.TryParse, which returns the shared Empty
 * instance instead of null. Bytes beyond the fields read are ignored.
 */
namespace VALBERA.BGM111
{
    using System;

    #region system

    /// <summary>
    /// Holds the fields of a boot event payload, filled only by TryParse.
    /// </summary>
    class ble_msg_system_boot_evt_t
    {
        public ushort major { get; private set; }

        public ushort minor { get; private set; }

        public ushort patch { get; private set; }

        public ushort build { get; private set; }

        public uint bootloader { get; private set; }

        public ushort hw { get; private set; }

        public uint hash { get; private set; }

        /// <summary>
        /// The private constructor means instances come only from TryParse, which never returns a
        /// partly filled object.
        /// </summary>
        private ble_msg_system_boot_evt_t()
        {
        }

        public static ble_msg_system_boot_evt_t TryParse(byte[] data)
        {
            // 18 bytes = four ushorts (8) + a uint (4) + a ushort (2) + a uint (4).
            if (data == null || data.Length < 18)
                return null;

            ble_msg_system_boot_evt_t result = new ble_msg_system_boot_evt_t();
            // Fields are packed without gaps: the ushorts sit at 0, 2, 4 and 6, bootloader at
            // 8–11, hw at 12–13 and hash at 14–17.
            result.major = BitConverter.ToUInt16(data, 0);
            result.minor = BitConverter.ToUInt16(data, 2);
            result.patch = BitConverter.ToUInt16(data, 4);
            result.build = BitConverter.ToUInt16(data, 6);
            result.bootloader = BitConverter.ToUInt32(data, 8);
            result.hw = BitConverter.ToUInt16(data, 12);
            result.hash = BitConverter.ToUInt32(data, 14);
            return result;
        }
    }

    #endregion system


    #region le connection

    class ble_msg_le_connection_opened_evt_t
    {
        public byte[] address { get; private set; }

        public byte address_type { get; private set; }

        public byte master { get; private set; }

        public byte connection { get; private set; }

        public byte bonding { get; private set; }

        public byte advertiser { get; private set; }

        private ble_msg_le_connection_opened_evt_t()
        {
        }

        public static ble_msg_le_connection_opened_evt_t TryParse(byte[] data)
        {
            // 11 bytes = a 6-byte address plus five single bytes at offsets 6 through 10.
            if (data == null || data.Length < 11)
                return null;

            ble_msg_le_connection_opened_evt_t result = new ble_msg_le_connection_opened_evt_t();
            // The address is copied into its own array, so later changes to data do not affect the
            // result.
            result.address = new byte[6];
            Buffer.BlockCopy(data, 0, result.address, 0, result.address.Length);
            result.address_type = data[6];
            result.master = data[7];
            result.connection = data[8];
            result.bonding = data[9];
            result.advertiser = data[10];
            return result;
        }
    }

    /// <summary>
    /// Packet(type:Evt,class:Gatt,method:MtuExchanged)
    /// Direction(Outgoing)
    /// Flags  0x81 0x00 0x09 0x00 0x05 0x00 0x6d 
    /// <br/>payload
    /// <br/>connection(8) 0x00: connection           Connection handle  
    /// <br/>Mtu(16) 0x006d: mtu Negotiated MTU value
    /// </summary>
    class gecko_msg_gatt_mtu_exchanged_evt_t
    {
        /// <summary>
        /// Unlike the other event classes this one has a public default constructor, so an object
        /// built with new keeps zero in both fields.
        /// </summary>
        public byte connection { get; private set; }

        public UInt16 mtu { get; private set; }

        public static gecko_msg_gatt_mtu_exchanged_evt_t TryParse(byte[] data)
        {
            // 3 bytes: connection at offset 0 and mtu at offsets 1–2; BitConverter reads from the
            // odd offset directly.
            if (data == null || data.Length < 3)
                return null;

            gecko_msg_gatt_mtu_exchanged_evt_t result = new gecko_msg_gatt_mtu_exchanged_evt_t();
            result.connection = data[0];
            result.mtu = BitConverter.ToUInt16(data, 1);
            return result;
        }
    }

    #endregion le connection


    #region gatt

    /// <summary>
    /// Represents a length-prefixed byte field: one length byte followed by that many data bytes.
    /// </summary>
    public class ble_uint8array
    {
        /// <summary>
        /// Every failed parse returns this one shared instance, with len 0 and a zero-length data
        /// array.
        /// </summary>
        public static ble_uint8array Empty = new ble_uint8array(0, new byte[0]);

        public byte len { get; private set; }

        public byte[] data { get; private set; }

        private ble_uint8array(byte length, byte[] bytes)
        {
            len = length;
            data = bytes;
        }

        public static ble_uint8array TryParse(byte[] bytes, int offset)
        {
            // An offset at or past the end of the array yields Empty.
            if (bytes == null || bytes.Length <= offset)
                return Empty;

            var length = bytes[offset];
            // Needs offset + length < bytes.Length; for example offset 6 with length 3 needs at
            // least 10 bytes and copies bytes 7 to 9, while a truncated field gives Empty rather
            // than a partial value.
            if (bytes.Length <= offset + length)
                return Empty;

            // The data bytes are copied, so the result does not alias the input array.
            var temp = new byte[length];
            Buffer.BlockCopy(bytes, offset + 1, temp, 0, length);
            return new ble_uint8array(length, temp);
        }
    }


    /// <summary>
    /// Packet            (type:Evt,class:Gatt,method:ServerAttributeValue)
    /// Direction     (Outgoing)
    /// Flags         0x80 0x0E 0x09 0x00 0x0B 0x09 0x00 0x0f 0x00 0x08 0x00
    /// payload 
    /// connection(8) 0x00 =>connection Connection handle  
    /// <br/>attribute(16)     0x0900   =>att_handle Attribute handle that was modified 
    /// <br/>att_opcode(8)     0x0B     =>att_opcode Operation that modified attribute_
    /// <br/>offset 0x00 0x08 0x00 value len
    /// <br/>value_data 0x0f  
    /// </summary>
    class ble_msg_gatt_server_attribute_value_evt_t
    {
        public byte connection { get; private set; }

        public UInt16 attribute { get; private set; }

        public byte att_opcode { get; private set; }

        public UInt16 offset { get; private set; }

        public ble_uint8array value { get; private set; }

        private ble_msg_gatt_server_attribute_value_evt_t()
        {
        }

        public static ble_msg_gatt_server_attribute_value_evt_t TryParse(byte[] data)
        {
            // The 6 fixed bytes are connection (1), attribute (2), att_opcode (1) and offset (2);
            // value is optional, and a 6-byte payload yields value Empty rather than null.
            if (data == null || data.Length < 6)
                return null;

            ble_msg_gatt_server_attribute_value_evt_t result = new ble_msg_gatt_server_attribute_value_evt_t();

            result.connection = data[0];
            result.attribute = BitConverter.ToUInt16(data, 1);
            result.att_opcode = data[3];
            result.offset = BitConverter.ToUInt16(data, 4);
            // value is parsed from offset 6, where its length byte sits.
            result.value = ble_uint8array.TryParse(data, 6);
            return result;
        }
    }

    /// <summary>
    /// 
    /// Packet(Type:Evt,class:Gatt,method:CharacteristicStatus).
    /// Direction(Outgoing)
    ///Flags 0x83 0x50 0x0A 0x00 0x08 0x30 0x04 0x00 0x00 0x00 0x0b 0x00 0x00 
    /// <br/>payload
    /// connection(8) 0x00  
    /// <br/>characteristic        0x0A00 
    /// <br/>status_flags(8)       0x08 
    /// <br/>client_config_flags   0x0030  (int16)
    /// </summary> 
    class ble_msg_gatt_server_characteristic_status_evt_t
    {
        public byte connection { get; private set; }

        public UInt16 characteristic { get; private set; }

        public ble_msg_gatt_server_characteristic_status_flag status_flags { get; private set; }

        public UInt16 client_config_flags { get; private set; }

        private ble_msg_gatt_server_characteristic_status_evt_t()
        {
        }

        public static ble_msg_gatt_server_characteristic_status_evt_t TryParse(byte[] data)
        {
            // 6 bytes = connection (1) + characteristic (2) + status_flags (1) +
            // client_config_flags (2).
            if (data == null || data.Length < 6)
                return null;

            ble_msg_gatt_server_characteristic_status_evt_t result = new ble_msg_gatt_server_characteristic_status_evt_t();
            result.connection = data[0];
            result.characteristic = BitConverter.ToUInt16(data, 1);
            // The cast does not validate, so a byte that is not a defined flag value is kept as
            // its raw number.
            result.status_flags = (ble_msg_gatt_server_characteristic_status_flag)data[3];
            result.client_config_flags = BitConverter.ToUInt16(data, 4);
            return result;
        }
    }

    #endregion gatt
}

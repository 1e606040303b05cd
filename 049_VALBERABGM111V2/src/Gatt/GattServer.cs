using System;
using System.Linq;
using System.Runtime.InteropServices;
using VALBERA.BGM111V2.Common;

namespace VALBERA.BGM111V2.Gatt
{
    // Attribue Server command functions
    public class GattServer
    {
        //Command functions
        //Set the maximum acceptable ATT MTU size.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_set_max_mtu")]
        public static extern StatusCode SetMaxMtu([MarshalAs(UnmanagedType.I2)]UInt16 maxMtu, [In, Out][MarshalAs(UnmanagedType.I2)] ref UInt16 maxMtuOut);

        //Get the ATT MTU size used in the GATT server.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_get_mtu")]
        public static extern StatusCode GetMtu([MarshalAs(UnmanagedType.I1)]byte connection, [In, Out][MarshalAs(UnmanagedType.I2)] ref UInt16 mtu);

        //Find the handle of an attribute in the local GATT local attribute database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_find_attribute")]
        public static extern StatusCode FindAttribute([MarshalAs(UnmanagedType.I2)]UInt16 start, [MarshalAs(UnmanagedType.I4)]uint typeLen, 
            [MarshalAs(UnmanagedType.LPArray)]byte[] typeUuid, 
            [In, Out][MarshalAs(UnmanagedType.I2)] ref UInt16 attribute);

        //Read an attribute's value in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_read_attribute_value")]
        public static extern StatusCode ReadAttributeValue([MarshalAs(UnmanagedType.I2)]UInt16 attribute, [MarshalAs(UnmanagedType.I2)]ushort offset,
            [MarshalAs(UnmanagedType.I4)]UInt32 maxValueSize, [In, Out][MarshalAs(UnmanagedType.I4)] ref UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)]byte[] value);

        //Read an attribute's UUID and type in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_read_attribute_type")]
        public static extern StatusCode ReadAttributeType([MarshalAs(UnmanagedType.I2)]UInt16 attribute, [MarshalAs(UnmanagedType.I4)]UInt32 maxTypeSize,
            [In, Out][MarshalAs(UnmanagedType.I4)] ref UInt32 TypeLen, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] type);

        //Write an attribute's value in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_write_attribute_value")]
        public static extern StatusCode WriteAttributeValue([MarshalAs(UnmanagedType.I2)]UInt16 attribute, [MarshalAs(UnmanagedType.I2)]UInt16 offset,
            [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value);

        //Send response to a user_read_request event
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_send_user_read_response")]
        public static extern StatusCode SendUserReadResponse([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I1)]byte attErrorCode, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value, 
            [In, Out][MarshalAs(UnmanagedType.I2)] ref UInt16 sentLen);

        //Send response to a user_write_request event.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_send_user_write_response")]
        public static extern StatusCode SendUserWriteResponse([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I1)]byte attErrorCode);

        //Send a notification or indication.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_send_characteristic_notification")]
        public static extern StatusCode SendCharacteristicNotification([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value, [In, Out][MarshalAs(UnmanagedType.I2)] ref UInt16 sentLen);

        //Send notification.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_send_notification", SetLastError = true)]
        public static extern StatusCode SendNotification([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value);

        //Send indication.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_send_indication")]
        public static extern StatusCode SendIndication([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value);

        // Send notifications to all connections where the client has enabled notifications to the given characteristic.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_notify_all")]
        public static extern StatusCode NotifyAll([MarshalAs(UnmanagedType.I2)]UInt16 characteristic, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, 
            [MarshalAs(UnmanagedType.LPArray)]byte[] value);

        //Read the characteristic client configuration of the remote GATT client.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_read_client_configuration")]
        public static extern StatusCode ReadClientConfiguration([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [In, Out][MarshalAs(UnmanagedType.I2)] ref UInt16 clientConfigFlags);

        //Send response to a user_write_request event of a Prepare Write Request.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_send_user_prepare_write_response")]
        public static extern StatusCode SendUserPerpareWriteResponse([MarshalAs(UnmanagedType.I1)]byte connection, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I1)]byte attErrorCode, [MarshalAs(UnmanagedType.I2)]UInt16 offset, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value);

        //Enable or disable supported features according to provided capability bitmask.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_set_capabilities")]
        public static extern StatusCode SetCapabilities([MarshalAs(UnmanagedType.I4)]UInt32 caps, [MarshalAs(UnmanagedType.I4)]UInt32 reserved);

        //Enable supported GATT server features.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_enable_capabilities")]
        public static extern StatusCode EnableCapabilities([MarshalAs(UnmanagedType.I4)]UInt32 caps);

        //Disable supported GATT server features.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_disable_capabilities")]
        public static extern StatusCode DisableCapabilities([MarshalAs(UnmanagedType.I4)]UInt32 caps);

        //Get currently enabled GATT server features in application.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_get_enabled_capabilities")]
        public static extern StatusCode GetEnabledCapabilities(ref UInt32 caps);

        //Read the feature flags of the remote GATT client
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gatt_server_read_client_supported_features")]
        public static extern StatusCode ReadClientSupportedFeatures([MarshalAs(UnmanagedType.I1)]byte connection, ref byte clientFeatures);
    }

    // Local GATT database command functions
    public class GattDB
    {
        //Command functions
        //Create a new, empty GATT database session
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_new_session")]
        public static extern StatusCode NewSession(ref UInt16 session);

        //Add a service to the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_add_service")]
        public static extern StatusCode AddService([MarshalAs(UnmanagedType.I2)]UInt16 session, ServiceType type, 
            [MarshalAs(UnmanagedType.I1)]byte property, [MarshalAs(UnmanagedType.I4)]UInt32 uuidLen, 
            [MarshalAs(UnmanagedType.LPArray)]byte[] uuid, ref UInt16 service);

        //Remove a service from the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_remove_service")]
        public static extern StatusCode RemoveService([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 service);

        //Add an included service to a service.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_add_included_service")]
        public static extern StatusCode AddIncludeService([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 service,
            [MarshalAs(UnmanagedType.I2)]UInt16 includeService, ref UInt16 attribute);

        //Remove an included service from the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_remove_included_service")]
        public static extern StatusCode RemoveIncludeService([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 attribute);

        //Add a 16-bit UUID characteristic to a service.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_add_uuid16_characteristic")]
        public static extern StatusCode AddUuid16Characteristic([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 service,
            [MarshalAs(UnmanagedType.I2)]UInt16 property, [MarshalAs(UnmanagedType.I2)]UInt16 security, [MarshalAs(UnmanagedType.I1)]byte flag,
            sl_bt_uuid_16_t uuid, ValueType valueType, [MarshalAs(UnmanagedType.I2)]UInt16 maxLen, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen,
            [MarshalAs(UnmanagedType.LPArray)]byte[] value, ref UInt16 characteristic);

        //Add a 128-bit UUID characteristic to a service.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_add_uuid128_characteristic")]
        public static extern StatusCode AddUuid128Characteristic([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 service,
            [MarshalAs(UnmanagedType.I2)]UInt16 property, [MarshalAs(UnmanagedType.I2)]UInt16 security, [MarshalAs(UnmanagedType.I1)]byte flag,
            uuid_128 uuid, ValueType valueType, [MarshalAs(UnmanagedType.I2)]UInt16 maxLen, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen,
            [MarshalAs(UnmanagedType.LPArray)]byte[] value, ref UInt16 characteristic);

        //Remove a characteristic from the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_remove_characteristic")]
        public static extern StatusCode RemoveCharacteristic([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic);

        //Add a 16-bit UUID descriptor to a characteristic.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_add_uuid16_descriptor")]
        public static extern StatusCode AddUuid16Descriptor([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I2)]UInt16 property, [MarshalAs(UnmanagedType.I2)]UInt16 security, sl_bt_uuid_16_t uuid, ValueType valueType,
            [MarshalAs(UnmanagedType.I2)]UInt16 maxLen, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value,
            ref UInt16 descriptor);

        //Add a 128-bit UUID descriptor to a characteristic.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_add_uuid128_descriptor")]
        public static extern StatusCode AddUuid128Descriptor([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic,
            [MarshalAs(UnmanagedType.I2)]UInt16 property, [MarshalAs(UnmanagedType.I2)]UInt16 security, uuid_128 uuid, ValueType valueType,
            [MarshalAs(UnmanagedType.I2)]UInt16 maxLen, [MarshalAs(UnmanagedType.I4)]UInt32 valueLen, [MarshalAs(UnmanagedType.LPArray)]byte[] value, ref UInt16 descriptor);

        //Remove a descriptor from a characteristic
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_remove_descriptor")]
        public static extern StatusCode RemoveDescriptor([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 descriptor);

        //Start a service in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_start_service")]
        public static extern StatusCode StartService([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 service);

        //Stop a service in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_stop_service")]
        public static extern StatusCode StopService([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 service);

        //Start a characteristic in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_start_characteristic")]
        public static extern StatusCode StartCharacteristic([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic);

        //Stop a characteristic in the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_stop_characteristic")]
        public static extern StatusCode StopCharacteristic([MarshalAs(UnmanagedType.I2)]UInt16 session, [MarshalAs(UnmanagedType.I2)]UInt16 characteristic);

        //Change the local GATT database.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_commit")]
        public static extern StatusCode Commit([MarshalAs(UnmanagedType.I2)]UInt16 session);

        //Abort the local GATT database changes.
        [DllImport("Lib/SiliconLabsBleSDKCED.dll", EntryPoint = "sl_bt_gattdb_abort")]
        public static extern StatusCode Abort([MarshalAs(UnmanagedType.I2)]UInt16 session);
    }
}

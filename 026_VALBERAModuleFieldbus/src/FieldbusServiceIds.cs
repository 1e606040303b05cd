namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// The service, primitive and result codes of the IPC header exchanged with the fieldbus
    /// service. Each service ID is the command code of FieldbusAPI for the same service, so both
    /// names give the same byte on the wire.
    /// </summary>
    public sealed partial class FieldbusService
    {
        public enum ServiceID : byte
        {
            FB_COMM_SERVICE_TEST_DLL = (byte)FieldbusAPI.IPC_TEST,
            FB_COMMMODULE_INIT = (byte)FieldbusAPI.COMMMODULE_INIT,
            FB_COMMMODULE_RESET = (byte)FieldbusAPI.COMMMODULE_RESET,
            FB_COMMMODULE_SYNC = (byte)FieldbusAPI.COMMMODULE_SYNC,
            FB_GET_FIELDBUS_VERSION_INFO = (byte)FieldbusAPI.COMMMODULE_GET_FIRWMARE_VERSION_INFO,
            FB_COMM_MODULE_FIRMWARE_INIT = (byte)FieldbusAPI.COMMMODULE_FIRMWARE_INIT_DOWNLOAD,
            FB_COMM_MODULE_FIRMWARE_DOWNLOAD = (byte)FieldbusAPI.COMMMODULE_FIRMWARE_DOWNLOAD,
            FB_COMM_MODULE_FIRMWARE_INIT_TERM_DOWNLOAD = (byte)FieldbusAPI.COMMMODULE_FIRMWARE_TERM_DOWNLOAD,
            FB_COMM_MODULE_FF_CONFIG = (byte)FieldbusAPI.COMMMODULE_FF_CONFIG,
            FB_COMM_MODULE_PA_CONFIG = (byte)FieldbusAPI.COMMMODULE_PA_CONFIG,
            FB_COMM_SERVICE_FB_SEARCH_DEVICE = (byte)FieldbusAPI.SEARCH_DEVICE,
            FB_COMM_SERVICE_FB_FF_DEVICE_INFO = (byte)FieldbusAPI.GET_FF_DEVICE_ID_TAG,
            FB_COMM_SERVICE_FB_PA_DEVICE_INFO = (byte)FieldbusAPI.GET_PA_DEVICE_ID_TAG,
            FB_COMM_SERVICE_FB_FF_SET_ADDR_TAG = (byte)FieldbusAPI.SET_FF_DEVICE_ADDR_TAG,
            FB_COMM_SERVICE_FBP_PA_SET_ADDR_TAG = (byte)FieldbusAPI.SET_PA_DEVICE_ADDR_TAG,
            FB_COMM_SERVICE_FB_CONNECT_TO_DEVICE = (byte)FieldbusAPI.CONNECT_DEVICE,
            FB_COMM_SERVICE_FB_CLEAR_DEVICE = (byte)FieldbusAPI.CLEAR_DEVICE,
            FB_COMM_SERVICE_FB_CHECK_ONLINE = (byte)FieldbusAPI.CHECK_DEVICE_ONLINE,
            FB_COMM_SERVICE_FBP_GET_PARAM_VALUE = (byte)FieldbusAPI.GET_PARAM_VALUE,
            FB_COMM_SERVICE_FBP_PARAM_GET_VALUE = (byte)FieldbusAPI.PARAM_GET_VALUE,
            FB_COMM_SERVICE_FB_GET_PARAM_STATUS = (byte)FieldbusAPI.GET_PARAM_STATUS,
            FB_COMM_SERVICE_FB_SET_PARAM_STATUS = (byte)FieldbusAPI.SET_PARAM_STATUS,
            FB_COMM_SERVICE_FBP_SET_PARAM_VALUE = (byte)FieldbusAPI.SET_PARAM_VALUE_BY_NAME,
            FB_COMM_SERVICE_FBP_SET_PARAM_VALUE2 = (byte)FieldbusAPI.SET_PARAM_VALUE_BY_INDEX,
            FB_COMM_SERVICE_FBP_GET_PARAM_UNIT = (byte)FieldbusAPI.GET_PARAM_UNIT,
            FB_COMM_SERVICE_FB_GET_FF_ERROR_CODE = (byte)FieldbusAPI.GET_FF_ERROR_CODE_INFO,
            FB_COMM_SERVICE_FB_GET_PA_ERROR_CODE = (byte)FieldbusAPI.GET_PA_ERROR_CODE_INFO,
            FB_COMM_SERVICE_FB_SETSCHEDULE = (byte)FieldbusAPI.SET_SCHEDULE,
            FB_COMM_SERVICE_FB_GETSCHEDULEPARAM = (byte)FieldbusAPI.GET_SCHEDULE_PARAM,
            FB_COMM_SERVICE_FBP_GET_PARAM_UNIT_ID = (byte)FieldbusAPI.GET_PARAM_UNIT_ID,
            FB_COMM_SERVICE_FB_FF_SET_ADDR_TAG_ININIT = (byte)FieldbusAPI.CLEAR_FF_DEVICE_ADDR,
        }

        /// <summary>A request, or the service's response to it.</summary>
        public enum Primitive : byte
        {
            REQ = (byte)IpcPrimitive.IPC_REQ,
            RES = (byte)IpcPrimitive.IPC_RES,
        }

        /// <summary>The result in the header: DPS_OK, or the IPC itself failed.</summary>
        public enum ResultCode : short
        {
            DPS_OK = (short)IpcResult.IPC_POS,
            Fieldbus_Ipc_Comm_Err = (short)IpcResult.IPC_NEG,
        }

        /// <summary>Whether the service may load its default DD for a device it has no DD for.</summary>
        public enum LoadDefaultDD : byte
        {
            LoadDefaultDD_Disable = 0,
            LoadDefaultDD_Enable = 1,
        }
    }

    /// <summary>The menu and parameter services of the IPC, by their FieldbusAPI command codes.</summary>
    public static class IpcServiceId
    {
        public const byte FIELDBUS_IPC_GETPARAMRELATIONSCOUNT = (byte)FieldbusAPI.GET_PARAM_RELATIONS_COUNT;
        public const byte FIELDBUS_IPC_GETPARAMRELATIONSARRAY = (byte)FieldbusAPI.GET_PARAM_RELATIONS_ARRAY;
        public const byte FIELDBUS_IPC_GETPROCESSROOTMENU = (byte)FieldbusAPI.GET_PROCESS_ROOT_MENU;
        public const byte FIELDBUS_IPC_GETPROCESSSUBMENUNUM = (byte)FieldbusAPI.GET_PROCESS_SUB_MENU_NUM;
        public const byte FIELDBUS_IPC_GETPROCESSSUBMENUARRAY = (byte)FieldbusAPI.GET_PROCESS_SUB_MENU_ARRAY;
        public const byte FIELDBUS_IPC_GETSETUPROOTMENU = (byte)FieldbusAPI.GET_SETUP_ROOT_MENU;
        public const byte FIELDBUS_IPC_GETSETUPSUBMENUNUM = (byte)FieldbusAPI.GET_SETUP_SUB_MENU_NUM;
        public const byte FIELDBUS_IPC_GETSETUPSUBMENUARRAY = (byte)FieldbusAPI.GET_SETUP_SUB_MENU_ARRAY;
        public const byte FIELDBUS_IPC_GETSETUPMENUSUBMENUNUM = (byte)FieldbusAPI.GET_SETUPMENU_SUBMEUN_NUM;
        public const byte FIELDBUS_IPC_GETSETUPMENUSUBMENUARRAY = (byte)FieldbusAPI.GET_SETUPMENU_SUBMEUN_ARRAY;
        public const byte FIELDBUS_IPC_GETPARAMINFO = (byte)FieldbusAPI.GET_PARAM_INFO;
        public const byte FIELDBUS_IPC_GETPARAMSUBPARAMNUM = (byte)FieldbusAPI.GET_PARAM_SUBPARAM_NUM;
        public const byte FIELDBUS_IPC_GETPARAMSUBENUMPARAMARRAY = (byte)FieldbusAPI.GET_PARAM_SUBPARAM_ENUM_ARRAY;
        public const byte FIELDBUS_IPC_GETSTRUCTPARAMSUBPARAMARRAY = (byte)FieldbusAPI.GET_STRUCTPARAM_SUBPARAM_ARRAY;
        public const byte FIELDBUS_IPC_GETSTRUCTPARAMSUBENUMPARAMNUM = (byte)FieldbusAPI.GET_STRUCTPARAM_SUBPARAM_ENUM_NUM;
        public const byte FIELDBUS_IPC_GETSTRUCTPARAMSUBENUMPARAMARRAY = (byte)FieldbusAPI.GET_STRUCTPARAM_SUBPARAM_ENUM_ARRAY;
        public const byte FIELDBUS_IPC_GETPARENTPARAMNAME = (byte)FieldbusAPI.GET_PARENT_PARAM_NAME;
    }

    /// <summary>The calibration services of the IPC, by their FieldbusAPI command codes.</summary>
    public enum Service : byte
    {
        FIELDBUS_SERVICE_GET_CALIBRATION_ITEMS = (byte)FieldbusAPI.GET_CALIBRATION_ITEMS,
        FIELDBUS_SERVICE_GET_DISPLAYITEM = (byte)FieldbusAPI.Get_CALDISPLAY_ITEMS,
        FIELDBUS_SERVICE_GET_SENSOR_DISPLAYITEM = (byte)FieldbusAPI.GET_CALIDISPLAY_ITEMS,
        FIELDBUS_SERVICE_BEFORE_SENSOR_TRIM = (byte)FieldbusAPI.BEFORE_SENSOR_TRIM,
        FIELDBUS_SERVICE_AFTER_SENSOR_TRIM = (byte)FieldbusAPI.AFTER_SENSOR_TRIM,
        FIELDBUS_SERVICE_SENSOR_TRIM_PROCEED = (byte)FieldbusAPI.SENSOR_TRIM_PROCEED,
        FIELDBUS_SERVICE_GET_PARMVALUE = (byte)FieldbusAPI.GET_PARAM_VALUE1,
        FIELDBUS_SERVICE_GET_PARMUNITEX = (byte)FieldbusAPI.GET_PARAM_UNITEX,
        FIELDBUS_SERVICE_GET_CONTROL_PARM = (byte)FieldbusAPI.GET_CONTROL_PARAM,
        FIELDBUS_SERVICE_SET_CONTROL_POINT = (byte)FieldbusAPI.SET_CONTROL_POINT,
        FIELDBUS_SERVICE_INITIAL_PARAM = (byte)FieldbusAPI.INITIAL_PARAM,
    }

    /// <summary>The result codes the firmware update compares with.</summary>
    public enum ErrorCodeAPI : short
    {
        FieldbusNoError = 0,
    }
}

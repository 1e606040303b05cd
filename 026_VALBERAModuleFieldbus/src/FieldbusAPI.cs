/*
 * Gives each fieldbus module service a fixed integer code. FieldbusAPI numbers the services.
 * FBAPIErrorCode names two result values. IPC_TEST_CODE names two test codes. The numbers are the
 * contract, so renaming a member is harmless but changing its value is not.
 */
namespace VALBERA.Module.Fieldbus
{
    enum FieldbusAPI
    {
        IPC_TEST = 1,
        COMMMODULE_INIT = 2,
        COMMMODULE_RESET = 3,
        COMMMODULE_SYNC = 4,

        COMMMODULE_GET_FIRWMARE_VERSION_INFO = 5,
        COMMMODULE_FIRMWARE_INIT_DOWNLOAD = 6,
        COMMMODULE_FIRMWARE_DOWNLOAD = 7,
        COMMMODULE_FIRMWARE_TERM_DOWNLOAD = 8,
        COMMMODULE_FIRMWARE_UPDATE = 9,
        COMMMODULE_GET_FIRMWARE_UPDATE_PROGRESS = 10,

        COMMMODULE_FF_CONFIG = 11,
        COMMMODULE_PA_CONFIG = 12,

        SEARCH_DEVICE = 13,
        GET_FF_DEVICE_ID_TAG = 14,
        GET_PA_DEVICE_ID_TAG = 15,
        SET_FF_DEVICE_ADDR_TAG = 16,
        SET_PA_DEVICE_ADDR_TAG = 17,

        CONNECT_DEVICE = 18,
        CLEAR_DEVICE = 19,
        CHECK_DEVICE_ONLINE = 20,

        GET_PARAM_VALUE = 21,
        PARAM_GET_VALUE = 22,
        GET_PARAM_STATUS = 23,
        SET_PARAM_STATUS = 24,
        SET_PARAM_VALUE_BY_NAME = 25,
        SET_PARAM_VALUE_BY_INDEX = 26,
        GET_PARAM_UNIT = 27,

        GET_PARAM_RELATIONS_COUNT = 28,
        GET_PARAM_RELATIONS_ARRAY = 29,

        GET_FF_ERROR_CODE_INFO = 30,
        GET_PA_ERROR_CODE_INFO = 31,

        SET_SCHEDULE = 32,
        GET_SCHEDULE_PARAM = 33,

        GET_PROCESS_ROOT_MENU = 34,
        GET_PROCESS_SUB_MENU_NUM = 35,
        GET_PROCESS_SUB_MENU_ARRAY = 36,

        GET_SETUP_ROOT_MENU = 37,
        GET_SETUP_SUB_MENU_NUM = 38,
        GET_SETUP_SUB_MENU_ARRAY = 39,

        GET_SETUPMENU_SUBMEUN_NUM = 40,
        GET_SETUPMENU_SUBMEUN_ARRAY = 41,

        GET_PARAM_INFO = 42,
        GET_PARAM_SUBPARAM_NUM = 43,
        GET_PARAM_SUBPARAM_ENUM_ARRAY = 44,

        GET_STRUCTPARAM_SUBPARAM_ARRAY = 45,
        GET_STRUCTPARAM_SUBPARAM_ENUM_NUM = 46,
        GET_STRUCTPARAM_SUBPARAM_ENUM_ARRAY = 47,
        GET_PARENT_PARAM_NAME = 48,

        GET_CALIBRATION_ITEMS = 49,
        /// <summary>
        /// Get_CALDISPLAY_ITEMS (50) and GET_CALIDISPLAY_ITEMS (51) are separate codes despite the
        /// near-identical names, so tell them apart by number.
        /// </summary>
        Get_CALDISPLAY_ITEMS = 50,

        GET_CALIDISPLAY_ITEMS = 51,
        BEFORE_SENSOR_TRIM = 52,
        AFTER_SENSOR_TRIM = 53,
        SENSOR_TRIM_PROCEED = 54,

        /// <summary>
        /// From here members have no explicit value, so each is one more than the member before it.
        /// GET_PARAM_VALUE1 becomes 55 after SENSOR_TRIM_PROCEED's 54, and CLEAR_FF_DEVICE_ADDR
        /// becomes 61. Inserting or reordering a member in this run shifts every later code, the
        /// EASY_ ones included.
        /// </summary>
        GET_PARAM_VALUE1,
        GET_PARAM_UNITEX,
        GET_CONTROL_PARAM,
        SET_CONTROL_POINT,

        INITIAL_PARAM,

        GET_PARAM_UNIT_ID,

        CLEAR_FF_DEVICE_ADDR,

        // The FF stack services that take longer than the rest; FieldbusIpcComm waits longer
        // for their replies. They follow on from CLEAR_FF_DEVICE_ADDR (61): 62 to 71.
        EASY_DEVICE_ADD,
        EASY_CLEAR_VCR_ENTRY,
        EASY_DEVICE_REPLACEMENT,
        EASY_READ_OBJECT_DIC,
        EASY_CLEAR_DEVICE,
        EASY_READ_VIEW,
        EASY_WRITE_VIEW,
        EASY_READ_STATISTICS,
        EASY_FORMAT_DEVICE,
        EASY_STATE_BASED_COMMUNICATION
    }

    /// <summary>
    /// Only two result values have names here: E_OK is zero and E_IF_FATAL_ERROR is 7. Any other
    /// value has no member.
    /// </summary>
    enum FBAPIErrorCode: int
    {
        E_OK = 0,
        E_IF_FATAL_ERROR = 7,
    }

    public enum IPC_TEST_CODE
    {
        IPC_COMM_TEST = 0x0000,
        IPC_CLOSE = 165
    }
}

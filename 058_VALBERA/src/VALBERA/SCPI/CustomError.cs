/*
 * Defines the numeric codes for custom SCPI errors. The general codes fall between 210 and 378,
 * and a separate PA block starts at 1001. Members are not listed in value order, and the numbering
 * leaves gaps between groups. No two members share a value, so each code maps back to a single
 * member.
 */
using System;

namespace VALBERA.SCPI
{
    /// <summary>
    /// 范围201至400，PA错误从1001开始.
    /// </summary>
    public enum CustomError
    {
        /// <summary>
        /// Listed first, but its value 252 sits just after Open_File_Failed (251) in numeric order.
        /// </summary>
        Data_CRC_Error = 252,
        Count_of_ranges_out_of_range = 210,
        Is_not_qualified_temperature_unit = 211,
        Pressure_unit_is_null = 212,
        Is_not_control_mode = 213,
        Can_not_analog_mode = 214,

        Set_Range_Failed = 215,
        Existed_the_range = 216,
        Language_is_not_existed = 217,

        Execution_Error = 218,

        File_not_found = 219,

        Measure_error = 220,

        Failed_to_set_meaure_function = 221,
        Failed_to_read_measure_value = 222,
        Failed_to_zero_pressure_module = 223,
        Failed_to_clear_the_auto_zero_value = 224,

        Control_error = 240,
        Failed_to_set_target_pressure = 241,
        Failed_to_set_pressure_mode = 242,
        Failed_to_configure_control_parameters = 243,

        Open_File_Failed = 251,


        Calibration_error = 260,
        Invalid_calibration_secure_code = 262,

        Setion_name_not_found = 271,
        Key_name_not_found = 272,

        Not_found_the_service_pack = 293,
        The_service_pack_unavailable = 294,

        AppUpdate_not_found = 295,

        Internal_module_is_not_connected = 300,
        External_moduleA_is_not_connected = 301,
        External_moduleB_is_not_connected = 302,
        Supply_module_is_not_connected = 303,
        Vacuum_module_is_not_connected = 304,
        /// <summary>
        /// Obsolete with an empty message: using this member gives a compiler warning, not an
        /// error, and the value 305 stays reserved.
        /// </summary>
        [Obsolete("")]
        Barometer_module_is_not_connected = 305,
        SDMemory_is_not_found = 306,

        /// <summary>
        /// 打开蓝牙失败
        /// </summary>
        Open_BlueTooth_Failed = 351,
        Close_BlueTooth_Failed = 352,


        /// <summary>
        /// 打开WLAN失败
        /// </summary>
        Open_WLAN_Failed = 361,
        Set_WLAN_address_mode_failed = 362,
        Set_WLAN_address_failed = 363,
        Communication_port_to_WIFI_module_is_not_open = 364,
        WLAN_is_not_connected = 365,


        /// <summary>
        /// Follows the WLAN codes numerically (366) although it is not WLAN-specific.
        /// </summary>
        Function_Not_Support = 366,

        PasswordError = 367,

        HART_NoInitialize = 371,
        HART_NoOnlineDevice = 372,
        HART_Initialize_error = 373,
        HART_NotFoundDD = 374,
        HART_NotFoundParam = 375,
        HART_Communication_error = 376,
        HART_Device_NotSupport = 377,

        //文档错误
        Directory_not_exist = 378,

        /// <summary>
        /// PA codes 1001–1008 mirror the HART group's meanings in the same order, then add
        /// PA_NoConnectingDevices and PA_Config_error.
        /// </summary>
        PA_NoInitialize = 1001,
        PA_NoOnlineDevice = 1002,
        PA_Initialize_error = 1003,
        PA_NoConnectingDevices = 1004,
        PA_Config_error = 1005,
        PA_NotFoundDD = 1006,
        PA_Communication_error = 1007,
        PA_Device_NotSupport = 1008,
    }
}

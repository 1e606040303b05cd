using System;
using System.Runtime.InteropServices;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// PROFIBUS_PA takes the implicit value 1.
    /// </summary>
    public enum FieldbusType
    {
        FOUNDATION_FIELDBUS = 0,
        PROFIBUS_PA,
        // FF over Ethernet: the FF app drops its known devices for it and searches again
        FF_Ethernet,
        // Names the fieldbus module uses for the two above.
        FF_H1 = FOUNDATION_FIELDBUS,
        PA = PROFIBUS_PA,

        // 015 Task's transmitter forms
        FF = FOUNDATION_FIELDBUS,
        PROFIBUS = PROFIBUS_PA,
        Profibus = PROFIBUS_PA,
    };

    /// <summary>
    /// These are byte lengths. A firmware image is one header of 144 bytes followed by segments of
    /// 136 bytes.
    /// </summary>
    public enum FirmwareSegmentLength
    {
        FIRMWARE_VERSION_LEN = 64,
        FIRMWARE_HEADER_LEN = 144,
        FIRMWARE_SEGMENT_LEN = 136
    }

    public enum CommModuleFirmWareMode
    {
        SP_BOOTMODE         =   0,
        SP_FIRMWARE_MODE    =  64
    };

    public enum DeviceLinkMode
    {
        SinglePointMode = 1,
        MultiPointMode = 2
    }

    public enum DeviceCategory
    {
        Unknown = 0,
        Pressure = 1,
        Temperature = 2,
        Valve = 3,

        // 032 SearchDisplayItem: the category a found device's row has until its kind is known,
        // a device of the FF bus.
        FF_DEVICE = 4
    }

    public enum ParamStatus
    {
        Uncertain = 0,
        Initial = 1,
        Good = 2,
        Bad = 3,
        STATUS_OK = Good
    }

    /// <summary>
    /// These are read timeouts in milliseconds. For example, MAX_CONNECTION_TIMEOUT is 80000 ms, or
    /// 80 s, and READ_WRITE_TIMEOUT is 5200 ms, or 5.2 s.
    /// </summary>
    public enum IPC_READ_TIMEOUT
    {
        MAX_TIMEOUT = 60000,
        MAX_CONNECTION_TIMEOUT = 80000,
        MID_TIMEOUT = 40000,
        READ_WRITE_TIMEOUT = 5200,
        SEARCH_DEVICE_TIMEOUT = 15000,
        MIN_TIMEOUT = 5000,
    }

    /// <summary>
    /// Defines the Size of the DeviceIDTag
    /// </summary>
    public enum FieldbusIdTagSize
    {
        /// <summary>
        /// MaxDeviceNum is a device count, while the other two members are byte sizes. The
        /// Foundation Fieldbus ID tag is 32 bytes and the PA device ID is 16 bytes.
        /// </summary>
        MaxDeviceNum        = 31,
        FFDeviceIdTagSize   = 32,
        PADeviceIdSize      = 16
    }

    /// <summary>
    /// Foundation FF Accss Code
    /// </summary>
    public enum FFAccessCode
    {
        FF_READ_ONLY     = 0,
        FF_WRITE_ONLY    = 1,
        /// <summary>
        /// Implicit value 2. FF_MIX is 3.
        /// </summary>
        FF_READ_AND_WRITE,
        FF_MIX
    }

    public enum FFParmCode
    {
        /// <summary>
        /// The following members number on implicitly: FF_UINT8 is 1 and the last, FF_NONSENSE, is
        /// 13. Reordering them changes the codes that are marshalled in ParamIpc.
        /// </summary>
        FF_INT8			= 0,
        FF_UINT8		,
        FF_UINT16		,
        FF_UINT32		,
        FF_STRING		,
        FF_FLOAT		,
        FF_BITSTRING	,
        FF_ENUMERTOR	,
        FF_ARRAY_OF_UINT16,
        FF_ARRAY_OF_UINT32,
        FF_VALUE_STATUS,
        FF_TIME_VALUE,
        FF_STRUCT		,
        FF_NONSENSE		,
    }

    /// <summary>
    /// FF Store Code
    /// </summary>
    public enum FFStoreCode
    {
        FF_NON_VOLATILE  = 0, 
        FF_DYNAMIC       = 1, 
        FF_STATIC        = 2, 
        /// <summary>
        /// Implicit value 3.
        /// </summary>
        FF_MIX
    }


    /// <summary>
    /// Fields are laid out in declaration order. Each name buffer is a fixed 32-byte inline array,
    /// so a byte[] of any other length does not match SizeConst when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ParamIpc
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] strName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] strLabel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] strUnit;

        public UInt16 index;
        public UInt16 size;

        /// <summary>
        /// Each enum field is marshalled as a 4-byte int.
        /// </summary>
        public FFParmCode emParmCode;
        public FFAccessCode emAccess;
        public FFStoreCode emStoreType;
    }

    /// <summary>
    /// Each text field is a fixed 64-byte inline array. The bool is marshalled by default as a
    /// 4-byte value, not 1 byte.
    /// </summary>
    public struct T_CalDisplayItem
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] mPrimaryVarible;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] mLrv;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] mUrv;
        public byte CurrAddress;
        public bool IsValid;
    }

    public enum MethodType
    {
        Non_Sense = 0,
        Lower_Trim,
        High_Trim,
        Zero_Trim,
        Reset_Trim,
        Static_Pressure_Trim,
        Valve_Test,
    }

    public enum MenuCode
    {
        Menu = 0,
        Param
    }

    public enum FieldbusFormType
    {
        SearchForm = 0,
        ProcessForm,
        SetupForm,
        ServiceForm,

        // 015 Task's transmitter forms: the device search, the process variables, setup, service
        Polling = SearchForm,
        Measurement = SearchForm,
        ProcessInfo = ProcessForm,
        ProcessVariable = ProcessForm,
        MeasurementSettingProcessParam = ProcessForm,
        Setup = SetupForm,
        Service = ServiceForm,
    }

    internal enum IpcPrimitive
    {
        IPC_REQ = 0,
        IPC_RES = 1
    }

    internal enum IpcResult
    {
        IPC_POS = 0x00,
        IPC_NEG = -10
    }

    /// <summary>
    /// Implicit values count on from the last explicit one: E_EA_INVALID_STATE is 1 and
    /// E_EA_SM_REM_ERROR is 5. E_EA_NO_DETAIL is 0 like E_OK, which makes E_EA_EMPTY_TAG 1 and
    /// E_EA_UNPOLLED_RANGE 2. Converting those numbers back to names is therefore ambiguous.
    /// </summary>
    public enum EasyAPIErrorCode
    {
        USR_ACK_UART_NO_RSP = (-4),     /* ack err */
        E_OK = 0x00,        /* ok result */
        E_EA_INVALID_STATE,     /* invalid state <calling function> */
        E_EA_INVALID_PARAM,     /* invalid function parameter <calling function> */
        E_EA_SM_LOCAL_ERROR,    /* local sm service error <sm layer or handler layer> */
        E_EA_DUPLICATE_ADDR,    /* duplicated MAC addresses <sm layer> */
        E_EA_SM_REM_ERROR,      /* remote sm service error <profile provider> */
        E_EA_SM_NO_DEVICE = 0x100,      /* No device conected or no devices pulse receive <profile provider> */
        E_EA_SM_INVALID_ADDR,   /* invalid old MAC addresses <sm layer> */
        E_EA_SM_INVALID_NEW_ADDR,       /* invalid new MAC addresses <sm layer> */
        E_EA_SM_ADDR_CONFLICT,  /* MAC addresses conflict <sm layer>*/
        E_EA_SM_DEV_STATE,      /* invalid device state <sm layer> */
        E_EA_SM_DEV_ID_WRONG,   /* MAC address does not match the DevID tag <sm layer> */
        E_EA_INVALID_VFD_NO = 0x200,    /* invalid VFD number <profile provider> */
        E_EA_VFD_NO_NOT_SUPPORTED,      /* VFD number not supported */
        E_EA_MIB_CLIENT_VCR,    /* Cannot establish client vcr for MIB vfd */
        E_EA_FBAP_CLIENT_VCR,   /* cannot estalish client vcr for FBAP VFD */
        E_EA_MIB_INIT,  /* cannot initialize MIB VFD (only with MibInit) */
        E_EA_FBAP_INIT, /* cannot initialize FBAP VFD (only with FbapInit) */
        E_EA_NO_VCR = 0x300,    /* no vcr available <profile provider> */
        E_EA_VCR_CLOSED,        /* remote closed vcr */
        E_EA_VCR_FAILED,        /* unrecoverable vcr failure */
        E_EA_FMS_ERROR,         /* FMS error contained in OrgId*/
        /// <summary>
        /// Restarting at 0 gives this member and the next two the same values as E_OK,
        /// E_EA_INVALID_STATE and E_EA_INVALID_PARAM.
        /// </summary>
        E_EA_NO_DETAIL = 0x0000,        /* no further details available */
        E_EA_EMPTY_TAG,         /* tag not yet specified*/
        E_EA_UNPOLLED_RANGE,    /* range not yet polled*/
        E_EA_TOO_SHORT = 0x1000 /* no more data*/
    }

}

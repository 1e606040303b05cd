using System;
using System.Runtime.InteropServices;

namespace VALBERA.Module.Fieldbus
{
    // The data areas of the IPC requests and replies exchanged with the fieldbus service.
    // Sequential layout makes the field order the binary order; the byte arrays must have their
    // SizeConst length before marshalling, as the callers allocate them.

    public partial class FieldbusIpcComm
    {
        /// <summary>Bytes of a parameter or menu name in an IPC structure.</summary>
        public const int defIpcStrNameLength = 32;

        /// <summary>Bytes of an enumeration label in an IPC structure.</summary>
        public const int defIpcStrLabelLength = 32;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_COMMMODULE_INIT
    {
        public byte m_unPortNum;
        public byte m_unTimesToRetry;
        public uint m_unReadTimeoutMs;
        public uint m_unPollInterfaceTimeoutMs;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_GetFieldbusVersionInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_szFFVersionInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_szPAVersionInfo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_FirmwareHeaderIpc
    {
        public FieldbusType m_emFieldbusType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 144)]
        public byte[] m_byFirmwareHeader;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_FirmwareSegmentIpc
    {
        public uint m_SegNo;
        public ushort m_SegDataLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 136)]
        public byte[] m_byFirmwareSegment;
    }

    /// <summary>The addresses of the devices found, m_unDeviceNum of them.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_SearchDevice
    {
        public byte m_unDeviceNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public byte[] m_arrDeviceList;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_GetFFDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] m_szDevId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] m_szPdTag;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_GetPADeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] m_szDeviceId;
        public UInt16 m_unManufacId;
        public UInt16 m_unIdentNumber;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_ConnectToDevice
    {
        public FieldbusType m_emFieldbusType;
        public byte m_unDeviceAddr;
        /// <summary>A FieldbusService.LoadDefaultDD value.</summary>
        public byte m_unLoadDefaultEnable;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_CheckDeviceOnline
    {
        public FieldbusType m_emFieldbusType;
        public byte m_unDeviceAddr;
    }

    /// <summary>A parameter of a device, by name, for reading its value or unit.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_ParamValueIpc
    {
        public FieldbusType m_emFieldbusType;
        public byte m_unDeviceAddr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FieldbusIpcComm.defIpcStrNameLength)]
        public byte[] m_strName;
    }

    /// <summary>
    /// A request for part of a parameter's description: m_unArrayLen items from the given
    /// sub-parameter and enumeration offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_GetParamIpc
    {
        public byte m_unDeviceAddr;
        public byte m_unParamOffsetIndex;
        public ushort m_unEnumItemOffsetIndex;
        public int m_unArrayLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FieldbusIpcComm.defIpcStrNameLength)]
        public byte[] m_strName;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_SetScheduleIpc
    {
        public byte m_unDeviceAddr;
        public uint m_unPridExecution;
        public ushort m_unStartTimeOffset;
    }

    /// <summary>The schedule of a device's AI block as the service reads it.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_GetScheduleParam
    {
        public uint m_unMacroCycleTime;
        public uint m_unExecutionTime;
        public uint m_unPeriodExecution;
        public uint m_unStartOffsetTime;
        public ushort m_unBlockIndex;
        public ushort m_unAi1Index;
        public uint m_unVfdRef;
        public uint m_unFbapVfdNo;
    }

    /// <summary>One label of an enumerated parameter and the value range it stands for.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct EnumParamIpc
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FieldbusIpcComm.defIpcStrLabelLength)]
        public byte[] strLabel;
        public uint valueLower;
        public uint valueUpper;
    }

    /// <summary>One menu entry: its name and whether it is a menu, a method or a parameter.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FieldbusMenuIpc
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = FieldbusIpcComm.defIpcStrNameLength)]
        public byte[] strName;
        public MenuCode emMenuCode;
    }

    /// <summary>
    /// The PROFIBUS PA bus parameters of the master: its address, the highest station address,
    /// the slot time and the target rotation time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PAStackConfig
    {
        public byte loc_add;
        public byte hsa;
        public ushort tsl;
        public uint ttr;

        public PAStackConfig(byte loc_add, byte hsa, ushort tsl, uint ttr)
        {
            this.loc_add = loc_add;
            this.hsa = hsa;
            this.tsl = tsl;
            this.ttr = ttr;
        }
    }

    /// <summary>The FF stack's record of its last failed service.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_EA_ERROR
    {
        public short error_code;
        public ushort error_info;
        public ushort add_detail;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] add_descr;
    }

    /// <summary>What T_EA_ERROR.error_info tells about where the service failed.</summary>
    public enum T_EA_ERROR_INFO : ushort
    {
        AE_FC_ASSEMBLE_APP_LAYER_FAIL = 1,
    }

    /// <summary>The PA stack's record of its last failed service.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct T_DP_ERROR_CON
    {
        public ushort status;
        public byte error_decode;
        public byte error_code_1;
    }

    /// <summary>
    /// How T_DP_ERROR_CON's codes are to be read; with a DP/V1 status (0x80, the first key of
    /// FBApiErrorCode's decode names) error_code_1 names the error.
    /// </summary>
    public enum T_DP_ERROR_DECODE : byte
    {
        DP_ERR_DECODE_STATUS = 0x80,
    }
}

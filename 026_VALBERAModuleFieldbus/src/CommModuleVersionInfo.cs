using System;
using System.Runtime.InteropServices;
using SelreFen.IO.Log;

namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// 通讯模块版本信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class CommModuleVersionInfo
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public UInt16 m_unDeviceId;

        /// <summary>
        /// 硬件版本
        /// </summary>
        public UInt16 m_unHardwareRevision;

        /// <summary>
        /// 序列号
        /// </summary>
        public UInt32 m_unSerialDeviceNumber;

        /// <summary>
        /// 启动块版本
        /// </summary>
        public UInt32 m_unBootblockVersion;

        /// <summary>
        /// 启动块版本字符串
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_szBootblockVersionString;

        /// <summary>
        /// 固件版本
        /// </summary>
        private uint m_unFirmwareVersion;

        /// <summary>
        /// 固件版本字符串
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] m_szFirmwareVersionString;

    }
}

/*
 * Fixed-layout structs carry fieldbus parameter, status, address-tag and menu requests as flat
 * binary records for marshalling. Each string-like field is an inline byte array of fixed size, so
 * every struct marshals to a constant size.
 */
using System;
using System.Runtime.InteropServices;

namespace VALBERA.Module.Fieldbus
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct T_SetParamValueIpc
	{
		public FieldbusType m_emFieldbusType;

		public byte m_unDeviceAddr;

		public byte m_unParamSubIndex;

		public UInt16 m_unParamIndex;

		/// <summary>
		/// Marshals as 32 bytes stored inline in the record rather than as a pointer; m_strValue
		/// below does the same.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] m_strName;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] m_strValue;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct T_SetParamStatusIpc
	{
		public byte m_unDeviceAddr;

		/// <summary>
		/// These three bytes follow the one-byte address so that m_strName starts at offset 4.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public byte[] dummy;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] m_strName;

		/// <summary>
		/// Follows the 4-byte header and 32-byte name, at offset 36.
		/// </summary>
		public ParamStatus m_emParamStatus;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct T_GetParamStatusIpc
	{
		public byte m_unDeviceAddr;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public byte[] dummy;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] m_strName;
	}

	public struct T_SetAddrTagIpc
	{
		public byte m_unCurrentAddr;

		public byte m_unNewAddr;

		/// <summary>
		/// Pads the two address bytes so m_szPdTag begins at offset 4.
		/// </summary>
		public UInt16 m_unDummy;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
		public byte[] m_szPdTag;
	}

	public struct T_MenuArrayIpc
	{
		public byte m_unDeviceAddr;

		public byte m_unArrayLen;

		public UInt16 m_unOffsetIndex;
	}

	public struct T_SubMenuArrayIpc
	{
		public byte m_unDeviceAddr;

		public byte m_unArrayLen;

		public UInt16 m_unMenuOffsetIndex;

		public UInt16 m_unOffsetIndex;
	}
}

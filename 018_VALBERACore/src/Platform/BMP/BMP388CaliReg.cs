/*
 * Holds one set of calibration values as an internal value type; each dig_ field keeps its own
 * signed or unsigned 8- or 16-bit width.
 */
namespace VALBERA.Core.Platform.BMP
{
	#region Struct
	struct BMP388CaliReg
	{
		public ushort dig_T1;
		public ushort dig_T2;
		public sbyte dig_T3;
		public short dig_P1;
		public short dig_P2;
		public sbyte dig_P3;
		public sbyte dig_P4;
		public ushort dig_P5;
		public ushort dig_P6;
		public sbyte dig_P7;
		public sbyte dig_P8;
		public short dig_P9;
		public sbyte dig_P10;
		public sbyte dig_P11;
	}
	#endregion
}

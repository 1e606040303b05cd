/*
 * Selects a CRC variant; values run from 0 in declaration order, so CRC16 is 0.
 */
namespace VALBERA.Core
{
	//0: crc16
	//1: crc32
	//2: crc16modbus
	//3: crc8ccitt
	public enum CRCCodingType
	{
		CRC16,
		CRC32,
		CRC16MODBUS,
		CRC8CCITT,
		CRC_16_IBM,
		CRC_16_MAXIM,
		CRC_16_USB,
		CRC_16_MODBUS,
		CRC_16_CCITT,
		CRC_16_CCITT_FALSE,
		CRC_16_X25,
		CRC_16_XMODEM,
		CRC_16_DNP,
	}
}

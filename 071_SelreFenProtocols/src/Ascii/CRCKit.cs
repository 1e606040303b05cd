namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// Checksums the module protocols put into their frames.
    /// </summary>
    public static class CRCKit
    {
        /// <summary>
        /// CRC-16/X-25 (polynomial 0x1021 reflected as 0x8408, start 0xFFFF, result inverted) of
        /// count bytes from offset, low byte first as X.25 sends it.
        /// </summary>
        public static byte[] GetCRC_16_X25Bytes(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0x8408) : (ushort)(crc >> 1);
            }
            crc ^= 0xFFFF;
            return new byte[] { (byte)crc, (byte)(crc >> 8) };
        }
    }
}

using System;
using System.Collections.Generic;

namespace SelreFen.CRC
{
    /// <summary>The CRC-16 variants the protocols and loaders check their data with.</summary>
    public enum CRCCoding
    {
        /// <summary>
        /// The 16-bit sum of the bytes, sent high byte first: the CSTLoaderV2 header and
        /// firmware check, the same sum the loader's frames carry.
        /// </summary>
        HighLow,
        /// <summary>Polynomial 0x1021, MSB first, start 0x1D0F (CRC-16/AUG-CCITT).</summary>
        CCITT_1D0F,
        /// <summary>Polynomial 0x1021, MSB first, start 0xFFFF (CRC-16/CCITT-FALSE).</summary>
        CRC16CCITT,
        /// <summary>Polynomial 0x8005, LSB first, start 0 (CRC-16/ARC), the file transfer check.</summary>
        TX_CRC_16,
    }

    /// <summary>
    /// Computes a CRC-16 of the chosen variant.
    /// </summary>
    public class CRCEntity
    {
        readonly CRCCoding _Coding;

        public CRCEntity(CRCCoding coding)
        {
            _Coding = coding;
        }

        public uint Sum(byte[] data)
        {
            return Sum(data, 0, data == null ? 0 : data.Length);
        }

        public uint Sum(List<byte> data, int offset, int count)
        {
            return Sum(data.GetRange(offset, count).ToArray(), 0, count);
        }

        public uint Sum(byte[] data, int offset, int count)
        {
            switch (_Coding)
            {
                case CRCCoding.CCITT_1D0F:
                    return Msb(data, offset, count, 0x1D0F);
                case CRCCoding.CRC16CCITT:
                    return Msb(data, offset, count, 0xFFFF);
                case CRCCoding.TX_CRC_16:
                    return Lsb(data, offset, count, 0xA001, 0);
                default:
                    return ByteSum(data, offset, count);
            }
        }

        /// <summary>CRC-16/CCITT-FALSE of the data, whatever the entity's variant.</summary>
        public uint SumCcitt(byte[] data)
        {
            return Msb(data, 0, data == null ? 0 : data.Length, 0xFFFF);
        }

        static uint ByteSum(byte[] data, int offset, int count)
        {
            ushort sum = 0;
            for (int i = offset; i < offset + count; i++)
                sum += data[i];
            return sum;
        }

        static uint Msb(byte[] data, int offset, int count, ushort crc)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        static uint Lsb(byte[] data, int offset, int count, ushort reversedPolynomial, ushort crc)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ reversedPolynomial) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}

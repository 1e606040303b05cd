using System;

namespace SelreFen.Conversion
{
    /// <summary>
    /// Byte order aware conversion between numbers and bytes. Each method takes
    /// <c>isLittleEndian</c>: true for the least significant byte first, false for big-endian
    /// (the order of the modules' binary protocols), whatever the machine's own order is.
    /// </summary>
    public static class IBitConverter
    {
        static byte[] Order(byte[] bytes, bool isLittleEndian)
        {
            if (BitConverter.IsLittleEndian != isLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        static byte[] Take(byte[] value, int startIndex, int count, bool isLittleEndian)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (startIndex < 0 || startIndex + count > value.Length)
                throw new ArgumentOutOfRangeException("startIndex");
            byte[] bytes = new byte[count];
            Array.Copy(value, startIndex, bytes, 0, count);
            return Order(bytes, isLittleEndian);
        }

        public static byte[] GetBytes(ushort value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(short value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(uint value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(int value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(float value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static byte[] GetBytes(double value, bool isLittleEndian)
        {
            return Order(BitConverter.GetBytes(value), isLittleEndian);
        }

        public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToUInt16(Take(value, startIndex, 2, isLittleEndian), 0);
        }

        public static short ToInt16(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToInt16(Take(value, startIndex, 2, isLittleEndian), 0);
        }

        public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToUInt32(Take(value, startIndex, 4, isLittleEndian), 0);
        }

        public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToInt32(Take(value, startIndex, 4, isLittleEndian), 0);
        }

        public static float ToSingle(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToSingle(Take(value, startIndex, 4, isLittleEndian), 0);
        }

        public static double ToDouble(byte[] value, int startIndex, bool isLittleEndian)
        {
            return BitConverter.ToDouble(Take(value, startIndex, 8, isLittleEndian), 0);
        }
    }
}

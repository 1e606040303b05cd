using System.Collections.Generic;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// The frame of the firmware loader protocol (V2), the same for a command and its response
    /// (multi-byte fields big-endian):
    /// <code>
    /// 0x5A 0x5A | source | destination | code | data length N (2) | status | header sum (2) | data (N) | data sum (2)
    /// </code>
    /// A command goes from the master address to the slave address with status 0; the response
    /// comes back the other way with the same code and the status 0 when the loader carried it
    /// out. The header sum is the 16-bit sum of the 8 bytes before it; the data sum, the 16-bit
    /// sum of the data, follows only when N > 0.
    /// </summary>
    public static class CSTLoaderV2Telegram
    {
        private static readonly byte[] header = new byte[] { 0x5A, 0x5A };

        /// <summary>The two bytes every frame starts with.</summary>
        public static byte[] HEADER
        {
            get { return (byte[])header.Clone(); }
        }

        /// <summary>
        /// The 16-bit sum of count bytes from offset.
        /// </summary>
        public static ushort Sum(IList<byte> data, int offset, int count)
        {
            int sum = 0;
            for (int i = offset; i < offset + count; i++)
                sum += data[i];
            return (ushort)sum;
        }

        /// <summary>
        /// Builds a frame.
        /// </summary>
        public static byte[] Build(byte source, byte destination, byte code, byte status, byte[] data)
        {
            List<byte> frame = new List<byte>(header);
            frame.Add(source);
            frame.Add(destination);
            frame.Add(code);
            frame.Add((byte)(data.Length >> 8));
            frame.Add((byte)data.Length);
            frame.Add(status);
            ushort headerSum = Sum(frame, 0, frame.Count);
            frame.Add((byte)(headerSum >> 8));
            frame.Add((byte)headerSum);
            if (data.Length > 0)
            {
                frame.AddRange(data);
                ushort dataSum = Sum(data, 0, data.Length);
                frame.Add((byte)(dataSum >> 8));
                frame.Add((byte)dataSum);
            }
            return frame.ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Result of a CPPI V2 exchange: the status byte a module sends back, or what the host saw.
    /// </summary>
    public enum iCppiV2TelegramStatus : byte
    {
        /// <summary>The command was executed.</summary>
        Ok = 0x00,
        /// <summary>The module does not know the command code.</summary>
        UnknownCommand = 0x01,
        /// <summary>The module rejected the data block.</summary>
        InvalidBlock = 0x02,
        /// <summary>The module could not execute the command.</summary>
        ExecutionFailed = 0x03,
        /// <summary>A reply came, but its checksum was wrong.</summary>
        ChecksumError = 0xFE,
        /// <summary>No complete reply came within the policy's time.</summary>
        Timeout = 0xFF,
    }

    /// <summary>
    /// A CPPI V2 telegram: a command to a module and the module's reply have the same form.
    /// <para>Frame (all multi-byte fields big-endian):</para>
    /// <code>
    /// 0xA5 | address | code (2) | status | block length N (2) | block (N) | CRC-16 (2)
    /// </code>
    /// The status byte is 0 in a command; in a reply it is an <see cref="iCppiV2TelegramStatus"/>.
    /// The CRC is CRC-16/MODBUS (polynomial 0xA001 reflected, start 0xFFFF) over every byte
    /// before it, start byte included. A reply carries the address and code of its command.
    /// </summary>
    public class iCppiV2Telegram : ICommand, IResponse
    {
        /// <summary>The byte every frame starts with.</summary>
        public const byte START = 0xA5;

        /// <summary>Bytes of a frame around the block: start, address, code, status, length, CRC.</summary>
        public const int OVERHEAD = 9;

        private readonly byte address;
        private readonly ushort code;
        private readonly byte[] block;
        private iCppiV2TelegramStatus status;

        /// <summary>
        /// A command without a data block.
        /// </summary>
        public iCppiV2Telegram(int address, int code)
            : this(address, code, new byte[0])
        {
        }

        /// <summary>
        /// A command with a data block.
        /// </summary>
        public iCppiV2Telegram(int address, int code, byte[] block)
            : this(address, code, block, iCppiV2TelegramStatus.Ok)
        {
        }

        /// <summary>
        /// A telegram with a status, as a reply is.
        /// </summary>
        public iCppiV2Telegram(int address, int code, byte[] block, iCppiV2TelegramStatus status)
        {
            this.address = (byte)address;
            this.code = (ushort)code;
            this.block = block ?? new byte[0];
            this.status = status;
        }

        /// <summary>The module address.</summary>
        public byte Address
        {
            get { return this.address; }
        }

        /// <summary>The command code.</summary>
        public ushort Code
        {
            get { return this.code; }
        }

        /// <summary>The status: sent by the module, or Timeout/ChecksumError seen by the host.</summary>
        public iCppiV2TelegramStatus Status
        {
            get { return this.status; }
        }

        /// <summary>The data block.</summary>
        public byte[] Block
        {
            get { return this.block; }
        }

        /// <summary>The length of the data block.</summary>
        public ushort Length
        {
            get { return (ushort)this.block.Length; }
        }

        /// <summary>
        /// The whole frame as it goes on the wire.
        /// </summary>
        public byte[] Telegram
        {
            get
            {
                byte[] frame = new byte[OVERHEAD + this.block.Length];
                frame[0] = START;
                frame[1] = this.address;
                frame[2] = (byte)(this.code >> 8);
                frame[3] = (byte)this.code;
                frame[4] = (byte)this.status;
                frame[5] = (byte)(this.block.Length >> 8);
                frame[6] = (byte)this.block.Length;
                Array.Copy(this.block, 0, frame, 7, this.block.Length);
                ushort crc = Crc16(frame, 0, frame.Length - 2);
                frame[frame.Length - 2] = (byte)(crc >> 8);
                frame[frame.Length - 1] = (byte)crc;
                return frame;
            }
        }

        /// <summary>
        /// Whether a reply came and its status is Ok.
        /// </summary>
        public static bool IsStatusOk(iCppiV2Telegram telegram)
        {
            return telegram != null && telegram.Status == iCppiV2TelegramStatus.Ok;
        }

        /// <summary>
        /// Takes the first whole frame out of the received bytes. Bytes before a start byte are
        /// dropped. A frame whose CRC is wrong is taken out too and comes back with the status
        /// ChecksumError. Returns null while no whole frame is there yet.
        /// </summary>
        public static iCppiV2Telegram Parse(List<byte> received)
        {
            while (received.Count > 0)
            {
                int start = received.IndexOf(START);
                if (start < 0)
                {
                    received.Clear();
                    return null;
                }
                if (start > 0)
                    received.RemoveRange(0, start);
                if (received.Count < OVERHEAD)
                    return null;
                int length = (received[5] << 8) | received[6];
                int frameLength = OVERHEAD + length;
                if (received.Count < frameLength)
                    return null;
                byte[] frame = received.GetRange(0, frameLength).ToArray();
                received.RemoveRange(0, frameLength);
                byte[] block = new byte[length];
                Array.Copy(frame, 7, block, 0, length);
                ushort crc = (ushort)((frame[frameLength - 2] << 8) | frame[frameLength - 1]);
                iCppiV2TelegramStatus status = crc == Crc16(frame, 0, frameLength - 2)
                    ? (iCppiV2TelegramStatus)frame[4] : iCppiV2TelegramStatus.ChecksumError;
                return new iCppiV2Telegram(frame[1], (frame[2] << 8) | frame[3], block, status);
            }
            return null;
        }

        /// <summary>
        /// CRC-16/MODBUS of count bytes from offset.
        /// </summary>
        public static ushort Crc16(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}

/*
 * Models one HART frame and converts it in both directions. Constructors and properties build a
 * request, ToBuffer serialises it with preambles and an XOR check byte, and Parse scans received
 * bytes with a byte-by-byte state machine to recover a reply. Parse needs the frame that was sent,
 * because it drops replies whose slave address, command or extended command differ from it, and it
 * copies the sent frame's ICommand onto the result. Delimiter bits set the layout: bit 7 chooses a
 * five-byte or one-byte address, and the low three bits decide whether two status bytes follow the
 * byte count. Command numbers above 255 travel as command 31, with the number in the first two
 * data bytes.
 */
using System;
using System.Collections.Generic;

namespace VALBERA.FieldBus.HART
{
    public class HartFrame
    {
        /// The bytes length of hart frame max.
        public static readonly int MAX_FRAME_LEN = 348;
        /// The bytes length of hart frame min.
        public static readonly int MIN_FRAME_LEN = 5;

        /// <summary>
        /// Set only by the byte-command constructor. Parse reads it from the sent frame, so replies
        /// to such requests never have their command-31 data split into an extended command.
        /// </summary>
        private bool sdcFrameFlag = false;
        /// The mask of delimiter indcate the address type field.
        private static readonly byte DELIMITER_ADDRTYPE_BIT = 0x80;
        /// The mask of delimiter indcate the bytes length of expand bytes field.
        private static readonly byte DELIMITER_EXPBYTES_BIT = 0x60;
        /// The mask of delimiter indcate the frame type.
        private static readonly byte DELIMITER_FRAMETYPE_BIT = 0x07;
        /// The max number of data field in Frame.
        private const byte MAX_DATA_LEN = 254;

        /// The mask of address field the object type is master.
        private static readonly byte ADDR_MASTER_BIT = 0x80;
        /// The mask of address field the burst message indication.
        private static readonly byte ADDR_BURST_BIT = 0x40;


        //
        // Fields
        //
        private byte _Preambles = 6;
        /// <summary>
        /// Number of leading 0xFF bytes. ToBuffer replaces values outside 2..20 with 20, and Parse
        /// stores the count it actually saw.
        /// </summary>
        private byte _Delimiter = 0;
        private byte[] _Address = null;
        private byte[] _ExpBytes = null;
        private byte _Command = 0;
        /// The command make to more byte, when the command number more than the 255.
        private ushort _ExCommand = 0;
        /// <summary>
        /// On the wire this counts the status bytes as well as the data bytes for non-request
        /// frames; DataCount subtracts the status part.
        /// </summary>
        private byte _ByteCount = 0;
        private byte[] _Status = null;
        private byte[] _Data = null;
        private byte _Check = 0;

        private ICommand _HartCommand = null;

        public byte Preambles
        {
            get { return _Preambles; }
            set { _Preambles = value; }
        }

        public byte Delimiter
        {
            get { return _Delimiter; }
            set { _Delimiter = value; }
        }
        
        public byte[] Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public byte[] ExpBytes
        {
            get { return _ExpBytes; }
            set { _ExpBytes = value; }
        }

        public byte Command
        {
            get { return _Command; }
            set { _Command = value; }
        }

        public ushort ExCommand
        {
            get { return _ExCommand; }
            set { _ExCommand = value; }
        }

        public byte ByteCount
        {
            get { return _ByteCount; }
            set { _ByteCount = value; }
        }

        public byte DataCount
        {
            get
            {
                // Example: a response with ByteCount 5 has two status bytes and DataCount 3, while
                // a request with ByteCount 5 has DataCount 5. For non-request frames ByteCount
                // must be at least 2, which Parse enforces, or the byte subtraction wraps to a
                // large value.
                if ((Delimiter & DELIMITER_FRAMETYPE_BIT).Equals(0x02))
                    return ByteCount;
                else
                    return (byte)(ByteCount - 2);
            }
        }

        /// <summary>
        /// 2 byte
        /// </summary>
        public byte[] Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public bool IsCommStatus
        {
            get
            {
                // Requires Status to be set, as it is in parsed response and burst frames. A set
                // top bit marks the first status byte as communication status.
                return (_Status[0] & 0x80).Equals(0x80);
            }
        }

        public byte ResponseCode
        {
            get
            {
                // Returns 0 when the first status byte is communication status, so a 0 here does
                // not tell success from a communication fault; check IsCommStatus first.
                if (!(_Status[0] & 0x80).Equals(0x80))
                    return (byte)(_Status[0] & 0x7F);
                else
                    return 0x00;
            }
        }

        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public byte Check
        {
            get { return _Check; }
            set { _Check = value; }
        }

        public bool IsBurst
        {
            get
            {
                if ((Delimiter & 0x7F).Equals(0x01))
                    return true;
                else
                    return false;
            }
        }

        public ICommand HartCommand
        {
            get { return _HartCommand; }
            set { _HartCommand = value; }
        }

        //
        // Method
        //
        #region Construction

        public HartFrame() { }

        public HartFrame(byte address)
        {
            // Short-address request (delimiter 0x02) for command 0 with no data. The address
            // should be below 16, since ToBuffer sends 0 for larger values.
            Preambles = 0x06;
            Delimiter = 0x02;
            Address = new byte[] { address};
            Command = 0;
            Data = null;
            ByteCount = 0;
        }

        public byte[] ToBigEndianBytes(ushort value)
        {
            // BitConverter uses host byte order, so reversing gives the high byte first on
            // little-endian hosts. Example: 1000 becomes { 0x03, 0xE8 }.
            byte[] bytes = System.BitConverter.GetBytes(value);

            Array.Reverse(bytes);

            return bytes;
        }

        public HartFrame(byte num_preamble, byte[] address, byte command, byte[] data)
        {
            // Long-address request (delimiter 0x82) for a one-byte command; this flag makes Parse
            // keep every reply data byte even when the command is 31.
            sdcFrameFlag = true;
            Preambles = num_preamble;
            Delimiter = 0x82;
            Address = address;
            Command = command;
            Data = data;
            // ByteCount is the data length cast to byte, so a length above 255 keeps only its low
            // eight bits.
            if (Data == null)
                ByteCount = 0;
            else
                ByteCount = (byte)data.Length;
        }

        public HartFrame(byte num_preamble, byte[] address, ushort command, byte[] data)
        {
            // Long-address request taking a 16-bit command number. Parse treats command-31 replies
            // to frames built here as carrying an extended command.
            sdcFrameFlag = false;
            Preambles = num_preamble;
            Delimiter = 0x82;
            Address = address;
            // Example: command 1000 with data { 0xAA } gives Command 31, ExCommand 1000, Data {
            // 0x03, 0xE8, 0xAA } and ByteCount 3. Commands up to 255 are stored directly, as in
            // the byte constructor.
            if (command > 0xFF)
            {
                Command = 31;
                ExCommand = command;
                byte[] temp = null;
                byte[] cmdBytes = ToBigEndianBytes(command);
                if (data != null)
                {
                    temp = new byte[data.Length + 2];
                    // The caller's data goes two bytes in, leaving indexes 0 and 1 for the command
                    // number copied below.
                    data.CopyTo(temp, 2);
                }
                else
                { 
                    temp = new byte[2];
                }
                cmdBytes.CopyTo(temp, 0);
                Data = temp;
                ByteCount = (byte)temp.Length;
            }
            else
            {
                Command = (byte)command;
                Data = data;
                if (Data == null)
                    ByteCount = 0;
                else
                    ByteCount = (byte)data.Length;
            }
        }
        #endregion

        #region Parse
        /// <summary>
        /// Scans rcvBuff from startIdx up to the index rcvBuffLength and returns the first frame
        /// that reaches its check byte with a matching XOR, or null otherwise. A frame whose check
        /// byte does not match also ends the scan and yields null, as does a null buffer or sent
        /// frame. A rejected header sends the machine back to preamble search. An rcvBuffLength
        /// beyond the array makes the indexing throw.
        /// </summary>
        public static HartFrame Parse(byte[] rcvBuff, int startIdx, int rcvBuffLength, HartFrame hart_frame_send)
        {
            bool bendFrame = false; // indicate the frame end.

            int i;
            byte ch;
            byte nByteCount = 0;
            RCVState nState = RCVState.RCV_PRE;
            // Running XOR of every byte from the delimiter through the last data byte, compared
            // with the check byte at the end.
            byte nChkIn = 0;
            Frame nFrmType = Frame.IS_UNKNOWN;

            byte nSucessCheck = 0;
            // Position within the current multi-byte field; each field resets it when it ends.
            byte tmpIdx = 0;

            HartFrame hartFrame = null;

            if (rcvBuff == null || hart_frame_send==null)
            {
                return hartFrame;
            }

            for (i = startIdx; i < rcvBuffLength; i++)
            {
                ch = rcvBuff[i];

                switch (nState)
                {
                    case RCVState.RCV_PRE:// receive preame
                        // Only a first 0xFF starts a frame; any other byte is skipped while
                        // searching.
                        if (nByteCount == 0 && ch == 0xFF)
                        {
                            nByteCount = 1;
                            nState = RCVState.RCV_START;
                            hartFrame = new HartFrame();
                        }
                        break;

                    case RCVState.RCV_START:
                        // Further 0xFF bytes fall through to the increment below, so nByteCount
                        // counts the preambles. Example: FF FF 82 gives 2 at the delimiter and is
                        // accepted; FF 82 gives 1 and is rejected.
                        if (ch != 0xFF)
                        {
                            if (nByteCount >= 2)
                            {
                                nFrmType = Frame.IS_UNKNOWN;

                                hartFrame.Preambles = nByteCount;
                                nChkIn = 0;
                                hartFrame.Delimiter = ch;
                                nChkIn ^= ch;

                                // With the address-type bit ignored, 0x01 is burst, 0x02 request
                                // and 0x06 response. Any other delimiter restarts the search.
                                switch (ch & ~0x80)
                                {
                                    case 0x01:
                                    case 0x02:
                                    case 0x06:
                                        nFrmType = (ch & ~0x80) == 0x01 ? Frame.IS_BURST
                                            : ((ch & ~0x80) == 0x02 ? Frame.IS_REQUEST : Frame.IS_RESPONSE);
                                        nState = RCVState.RCV_ADDR;
                                        tmpIdx = 0;
                                        break;

                                    default:
                                        nState = RCVState.RCV_PRE;
                                        nByteCount = 0;
                                        if (i + MIN_FRAME_LEN > rcvBuffLength)
                                            bendFrame = true;
                                        break;
                                }
                            }
                            else
                            {
                                nState = RCVState.RCV_PRE;
                                nByteCount = 0;
                                if ((i + MIN_FRAME_LEN) > rcvBuffLength)
                                    bendFrame = true;
                            }
                        }
                        if (nState != RCVState.RCV_PRE)
                            nByteCount++;
                        break;

                    case RCVState.RCV_ADDR:
                        // The address array is sized when its first byte arrives: five bytes for
                        // the long form, one for the short form.
                        if (hartFrame.Address == null)
                        {
                            if ((hartFrame.Delimiter & DELIMITER_ADDRTYPE_BIT).Equals(DELIMITER_ADDRTYPE_BIT)) // 0x80
                                hartFrame.Address = new byte[5];
                            else
                                hartFrame.Address = new byte[1];
                        }

                        if ((hartFrame.Delimiter & DELIMITER_ADDRTYPE_BIT).Equals(DELIMITER_ADDRTYPE_BIT)) // 0x80
                        {
                            hartFrame.Address[tmpIdx] = ch;
                            nChkIn ^= ch;
                            tmpIdx++;
                            if (tmpIdx == 5)
                            {
                                if ((hartFrame.Delimiter & DELIMITER_EXPBYTES_BIT) != 0)
                                {
                                    nState = RCVState.RCV_EXPBYTES;
                                }
                                else
                                {
                                    nState = RCVState.RCV_CMD;
                                }
                                tmpIdx = 0;
                            }
                        }
                        else
                        {
                            hartFrame.Address[0] = ch;
                            nChkIn ^= ch;
                            if ((hartFrame.Delimiter & DELIMITER_EXPBYTES_BIT) != 0)
                            {
                                nState = RCVState.RCV_EXPBYTES;
                            }
                            else
                            {
                                nState = RCVState.RCV_CMD;
                            }
                            tmpIdx = 0;
                        }

                        nByteCount++;

                        // When the address is complete, the frame type is refined from the master
                        // bit of the first address byte. Only responses with that bit clear are
                        // checked against the sent address.
                        if (nState == RCVState.RCV_CMD || nState == RCVState.RCV_EXPBYTES)
                        {
                            switch (nFrmType)
                            {
                                case Frame.IS_BURST:
                                    if ((hartFrame.Address[0] & ADDR_MASTER_BIT).Equals(0x80))
                                    {
                                        nFrmType = Frame.IS_BTOPM;
                                    }
                                    else
                                    {
                                        nFrmType = Frame.IS_BTOSM;
                                    }
                                    break;

                                case Frame.IS_REQUEST:
                                    if ((hartFrame.Address[0] & ADDR_MASTER_BIT).Equals(0x80))
                                    {
                                        nFrmType = Frame.IS_PM;
                                    }
                                    else
                                    {
                                        nFrmType = Frame.IS_SM;
                                    }
                                    break;

                                case Frame.IS_RESPONSE:
                                    if ((hartFrame.Address[0] & ADDR_MASTER_BIT).Equals(0x80))
                                    {
                                        if ((hartFrame.Address[0] & ADDR_BURST_BIT).Equals(0x40))
                                            nFrmType = Frame.IS_REPM_B;
                                        else
                                            nFrmType = Frame.IS_REPM;
                                    }
                                    else
                                    {
                                        if ((hartFrame.Address[0] & 0x40).Equals(0x40))
                                            nFrmType = Frame.IS_RESM_B;
                                        else
                                            nFrmType = Frame.IS_RESM;

                                        if ((hartFrame.Delimiter & DELIMITER_ADDRTYPE_BIT).Equals(DELIMITER_ADDRTYPE_BIT))
                                        {
                                            // The received first byte is masked to its low six
                                            // bits before it is compared with the sent first byte;
                                            // a mismatch in any of the five bytes drops the frame.
                                            if (((hartFrame.Address[0] & 0x3F) != hart_frame_send.Address[0]) ||
                                                (hartFrame.Address[1] != hart_frame_send.Address[1]) ||
                                                (hartFrame.Address[2] != hart_frame_send.Address[2]) ||
                                                (hartFrame.Address[3] != hart_frame_send.Address[3]) ||
                                                (hartFrame.Address[4] != hart_frame_send.Address[4]))
                                            {
                                                nState = RCVState.RCV_PRE;
                                                nByteCount = 0;
                                                if (i + MIN_FRAME_LEN > rcvBuffLength)
                                                    bendFrame = true;
                                            }
                                        }
                                        else
                                        {
                                            if (((hartFrame.Address[0] & 0x3F) != hart_frame_send.Address[0]))
                                            {
                                                nState = RCVState.RCV_PRE;
                                                nByteCount = 0;
                                                if (i + MIN_FRAME_LEN > rcvBuffLength)
                                                    bendFrame = true;
                                            }
                                        }
                                    }

                                    break;
                            }
                        }
                        break;

                    case RCVState.RCV_EXPBYTES:
                        byte numOfExpBytes = (byte)((hartFrame.Delimiter & DELIMITER_EXPBYTES_BIT) >> 5);
                        if (hartFrame.ExpBytes == null)
                            hartFrame.ExpBytes = new byte[numOfExpBytes];
                        hartFrame.ExpBytes[tmpIdx] = ch;
                        nChkIn ^= ch;

                        tmpIdx++;

                        if (numOfExpBytes == tmpIdx)
                        {
                            nState = RCVState.RCV_CMD;
                        }
                        nByteCount++;
                        break;

                    case RCVState.RCV_CMD:
                        hartFrame.Command = ch;
                        nChkIn ^= ch;
                        nState = RCVState.RCV_BCNT;
                        nByteCount++;

                        // Only the response types that went through the address check must also
                        // echo the request's command byte; burst and request frames pass with any
                        // command.
                        if (nFrmType == Frame.IS_RESM_B || nFrmType == Frame.IS_RESM)
                        {
                            if (hartFrame.Command != hart_frame_send.Command)
                            {
                                nState = RCVState.RCV_PRE;
                                nByteCount = 0;
                                if (i + MIN_FRAME_LEN > rcvBuffLength)
                                    bendFrame = true;
                            }
                        }
                        break;

                    case RCVState.RCV_BCNT:
                        hartFrame.ByteCount = ch;
                        nChkIn ^= ch;
                        if (hartFrame.ByteCount > 256)
                        {
                            nState = RCVState.RCV_PRE;
                            nByteCount = 0;
                            if (i + MIN_FRAME_LEN > rcvBuffLength)
                                bendFrame = true;
                        }
                        else
                        {
                            // Requests go straight to the data, or to the check byte when they
                            // have none. Other types need at least the two status bytes, so a
                            // count below 2 rejects the frame.
                            if ((hartFrame.Delimiter & DELIMITER_FRAMETYPE_BIT).Equals(0x02))
                            {
                                if (hartFrame.ByteCount == 0)
                                {
                                    nState = RCVState.RCV_CHK;
                                }
                                else
                                {
                                    nState = RCVState.RCV_DATA;
                                }
                            }
                            else
                            {
                                if (hartFrame.ByteCount < 2)
                                {
                                    nState = RCVState.RCV_PRE;
                                    nByteCount = 0;
                                    if (i + MIN_FRAME_LEN > rcvBuffLength)
                                        bendFrame = true;
                                }
                                else
                                {
                                    nState = RCVState.RCV_STATE;
                                }
                            }
                            nByteCount++;
                            tmpIdx = 0;
                        }
                        break;

                    case RCVState.RCV_STATE:
                        if (hartFrame.Status == null)
                            hartFrame.Status = new byte[2];
                        hartFrame.Status[tmpIdx++] = ch;
                        nChkIn ^= ch;

                        if (tmpIdx == 2)
                        {
                            // ByteCount 2 means status only, so the check byte comes next.
                            if (hartFrame.ByteCount == 2)
                            {
                                nState = RCVState.RCV_CHK;
                            }
                            else
                            {
                                tmpIdx = 0;
                                nState = RCVState.RCV_DATA;
                            }
                        }
                        nByteCount++;
                        break;

                    case RCVState.RCV_DATA:
                        if (hartFrame.Data == null)
                            hartFrame.Data = new byte[hartFrame.DataCount];
                        // For command-31 replies to requests built with a 16-bit command, the
                        // first two data bytes are read as the big-endian extended command and
                        // compared with the request's ExCommand, and later bytes are stored two
                        // positions earlier. Example: 0x03 then 0xE8 gives 3 * 256 + 232 = 1000.
                        if (hartFrame.Command == 31 && (!hart_frame_send.sdcFrameFlag))
                        {
                            if (tmpIdx > 1)
                            {
                            	hartFrame.Data[tmpIdx - 2] = ch;
                            }
                            else if (tmpIdx == 0)
                            {
                                hartFrame.ExCommand = (ushort)(ch * 256);
                            }
                            else if (tmpIdx == 1)
                            {
                                hartFrame.ExCommand += ch;
                                if (hartFrame.ExCommand != hart_frame_send.ExCommand)
                                {
                                    nState = RCVState.RCV_PRE;
                                    nByteCount = 0;
                                    if (i + MIN_FRAME_LEN > rcvBuffLength)
                                        bendFrame = true;
                                }
                            }
                        }
                        else
                        {
                            hartFrame.Data[tmpIdx] = ch;
                        }
                        // Every data byte, including the extended-command bytes, enters the XOR.
                        nChkIn ^= ch;

                        tmpIdx++;

                        // DataCount includes the extended-command bytes, so both paths stop after
                        // the same number of bytes.
                        if (tmpIdx >= hartFrame.DataCount)
                        {
                            tmpIdx = 0;
                            nState = RCVState.RCV_CHK;
                        }
                        nByteCount++;
                        break;

                    case RCVState.RCV_CHK:
                        hartFrame.Check = ch;
                        nState = RCVState.RCV_PRE;

                        // The check byte itself is not XORed in. Whether or not it matches,
                        // scanning stops after this byte.
                        if (hartFrame.Check == nChkIn)
                        {
                            nSucessCheck = 1;
                        }
                        else
                        {
                            nSucessCheck = 0;
                        }
                        nByteCount = 0;
                        bendFrame = true;
                        break;

                    default:
                        nState = RCVState.RCV_PRE;
                        nFrmType = Frame.IS_UNKNOWN;
                        nByteCount = 0;
                        break;
                }//end switch
                if (bendFrame)
                {
                    break;
                }
            }
            // Success means a check byte matched. The reply inherits the sent frame's command
            // object so the caller can decode its data.
            if (nSucessCheck == 1)
            {
                hartFrame.HartCommand = hart_frame_send.HartCommand;
                return hartFrame;
            }
            else
            {
                return null;
            }
        }
        #endregion

        public byte[] ToBuffer()
        {
            // The frame goes out as preambles, delimiter, address, command, byte count, status
            // (for frame type 0x06 only), data and check byte. ByteCount is written as stored and
            // is never recomputed from Data, so the two must already agree.
            if ((Address == null) || (ByteCount != 0 && Data == null))
                return null;

            byte nChk;
            byte nFlagCnt;
            int i;

            List<byte> frame_bytes = new List<byte>(MAX_FRAME_LEN);

            // Example: Preambles 1 or 25 give 20 preambles; Preambles 5 gives 5.
            if (Preambles < 2 || Preambles > 20)
                nFlagCnt = 20;
            else
                nFlagCnt = Preambles;

            for (i = 0; i < nFlagCnt; i++)
                frame_bytes.Add(0xFF);

            nChk = 0;

            frame_bytes.Add(Delimiter);

            int bufDataIdx = frame_bytes.Count;
            if ((Delimiter & DELIMITER_ADDRTYPE_BIT).Equals(DELIMITER_ADDRTYPE_BIT))
            {
                for (i = 0; i < 5; i++)
                {
                    if (i == 0)
                        frame_bytes.Add((byte)(Address[i] & 0x3F)); // Secondary Master Set 0
                    else
                        frame_bytes.Add(Address[i]);
                }
            }
            else
            {
                // Short addresses of 16 and above are sent as 0.
                if (Address[0]<16)
                    frame_bytes.Add(Address[0]);
                else
                    frame_bytes.Add(0x00);
            }
            frame_bytes.Add(Command);
            frame_bytes.Add(ByteCount);

            // Status must hold at least two bytes for frame type 0x06, or this indexing throws.
            if ((byte)(Delimiter & DELIMITER_FRAMETYPE_BIT) == 0x06)
            {
                frame_bytes.Add(Status[0]);
                frame_bytes.Add(Status[1]);
            }

            if (Data != null)
                frame_bytes.AddRange(Data);

            // The check covers everything after the preambles. Example: delimiter 0x02, address
            // 0x00, command 0x00 and byte count 0 give the check byte 0x02.
            for (i = nFlagCnt; i <frame_bytes.Count; i++)
                nChk ^= frame_bytes[i];

            frame_bytes.Add(nChk);//Chk

            return frame_bytes.ToArray();
        }
    }
}

using System.Collections.Generic;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// A response of the firmware loader: the received frame, as CSTLoaderV2Telegram says. An
    /// empty or broken frame is a response too, one that is not OK.
    /// </summary>
    public class CSTLoaderV2Response : IResponse
    {
        /// <summary>Bytes of the frame up to the end of the header sum.</summary>
        public const int RESPONSE_HEADER_LENGTH = 10;

        private readonly List<byte> frame;

        public CSTLoaderV2Response(List<byte> frame)
        {
            this.frame = frame ?? new List<byte>();
            int length = this.DataLength;
            this.Block = length >= 0 && this.frame.Count >= RESPONSE_HEADER_LENGTH + length
                ? this.frame.GetRange(RESPONSE_HEADER_LENGTH, length).ToArray() : new byte[0];
        }

        /// <summary>The data of the response.</summary>
        public byte[] Block { get; private set; }

        /// <summary>The code the response answers; 0xFF when no frame came.</summary>
        public byte Code
        {
            get { return this.frame.Count > 4 ? this.frame[4] : (byte)0xFF; }
        }

        /// <summary>
        /// The data length the header gives; -1 while the header is not whole.
        /// </summary>
        internal int DataLength
        {
            get { return this.frame.Count >= RESPONSE_HEADER_LENGTH ? (this.frame[5] << 8) | this.frame[6] : -1; }
        }

        /// <summary>
        /// Whether a whole frame came, both sums are right and the status is 0.
        /// </summary>
        public bool IsOK()
        {
            int length = this.DataLength;
            if (length < 0 || this.frame[0] != 0x5A || this.frame[1] != 0x5A)
                return false;
            if (((this.frame[8] << 8) | this.frame[9]) != CSTLoaderV2Telegram.Sum(this.frame, 0, 8))
                return false;
            if (length > 0)
            {
                if (this.frame.Count < RESPONSE_HEADER_LENGTH + length + 2)
                    return false;
                int at = RESPONSE_HEADER_LENGTH + length;
                if (((this.frame[at] << 8) | this.frame[at + 1]) != CSTLoaderV2Telegram.Sum(this.frame, RESPONSE_HEADER_LENGTH, length))
                    return false;
            }
            return this.frame[7] == 0;
        }
    }
}

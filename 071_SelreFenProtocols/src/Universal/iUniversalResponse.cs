using System.Text;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    /// <summary>
    /// The reply to an iUniversalCommand: its bytes and its text.
    /// </summary>
    public class iUniversalResponse : IResponse
    {
        private static readonly iUniversalResponse empty = new iUniversalResponse(new byte[0], string.Empty, false);

        private iUniversalResponse(byte[] dataBytes, string dataStr, bool isComplete)
        {
            this.DataBytes = dataBytes;
            this.DataStr = dataStr;
            this.IsComplete = isComplete;
        }

        /// <summary>No reply.</summary>
        public static iUniversalResponse Empty
        {
            get { return empty; }
        }

        /// <summary>The reply as received.</summary>
        public byte[] DataBytes { get; private set; }

        /// <summary>The reply as ASCII text, read as the policy's text style says.</summary>
        public string DataStr { get; private set; }

        /// <summary>Whether a whole reply came: for a text command, one ending with its terminator.</summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// Whether a whole reply came.
        /// </summary>
        public static bool IsStatusOk(iUniversalResponse response)
        {
            return response != null && response.IsComplete;
        }

        /// <summary>
        /// Reads the bytes received for a command.
        /// </summary>
        public static iUniversalResponse Parse(byte[] data, iUniversalCommand command, iUniversalTextStyle style)
        {
            if (data == null || data.Length == 0)
                return empty;
            string text = Encoding.ASCII.GetString(data, 0, data.Length);
            string terminator = command == null ? null : command.Terminator;
            bool isComplete = string.IsNullOrEmpty(terminator) || text.EndsWith(terminator);
            if (style == iUniversalTextStyle.rstrip)
                text = text.TrimEnd();
            else if (!string.IsNullOrEmpty(terminator) && isComplete)
                text = text.Substring(0, text.Length - terminator.Length);
            return new iUniversalResponse(data, text, isComplete);
        }
    }
}

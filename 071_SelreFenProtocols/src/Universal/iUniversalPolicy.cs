using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Universal
{
    /// <summary>
    /// How a universal dispatcher waits for a reply and reads its text.
    /// </summary>
    public class iUniversalPolicy : IPolicy
    {
        /// <summary>500 ms, ASCII text.</summary>
        public iUniversalPolicy()
            : this(500, iUniversalTextStyle.Ascii)
        {
        }

        public iUniversalPolicy(int timeout)
            : this(timeout, iUniversalTextStyle.Ascii)
        {
        }

        public iUniversalPolicy(iUniversalTextStyle textStyle)
            : this(500, textStyle)
        {
        }

        public iUniversalPolicy(int timeout, iUniversalTextStyle textStyle)
        {
            this.Timeout = timeout;
            this.TextStyle = textStyle;
        }

        /// <summary>Most ms of silence: before the reply begins and inside it.</summary>
        public int Timeout { get; private set; }

        /// <summary>How the reply text is read.</summary>
        public iUniversalTextStyle TextStyle { get; private set; }
    }
}

using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Ascii
{
    /// <summary>
    /// How long an ASCII dispatcher waits for the reply line, in ms.
    /// </summary>
    public class AsciiPolicy : IPolicy
    {
        public AsciiPolicy(int timeout)
        {
            this.Timeout = timeout;
        }

        /// <summary>Most ms from the command until its whole reply line.</summary>
        public int Timeout { get; private set; }
    }
}

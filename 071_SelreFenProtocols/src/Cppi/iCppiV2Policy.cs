using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// How long a CPPI V2 dispatcher waits for a reply.
    /// </summary>
    public class iCppiV2Policy : IPolicy
    {
        /// <summary>
        /// Both times the same.
        /// </summary>
        public iCppiV2Policy(int timeout)
            : this(timeout, timeout)
        {
        }

        /// <summary>
        /// A reply that has begun may pause at most timeout ms between bytes; the module has
        /// responseTimeout ms to begin it (longer for commands it needs time to carry out).
        /// </summary>
        public iCppiV2Policy(int timeout, int responseTimeout)
        {
            this.Timeout = timeout;
            this.ResponseTimeout = responseTimeout;
        }

        /// <summary>Most ms of silence inside a reply.</summary>
        public int Timeout { get; private set; }

        /// <summary>Most ms until the reply begins.</summary>
        public int ResponseTimeout { get; private set; }
    }
}

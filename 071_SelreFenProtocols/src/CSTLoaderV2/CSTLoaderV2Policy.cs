using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// How long a loader dispatcher waits for a response.
    /// </summary>
    public class CSTLoaderV2Policy : IPolicy
    {
        /// <summary>
        /// Both times the same.
        /// </summary>
        public CSTLoaderV2Policy(int timeout)
            : this(timeout, timeout)
        {
        }

        /// <summary>
        /// A response that has begun may pause at most timeout ms between bytes; the loader has
        /// responseTimeout ms to begin it (e.g. while it erases flash).
        /// </summary>
        public CSTLoaderV2Policy(int timeout, int responseTimeout)
        {
            this.Timeout = timeout;
            this.ResponseTimeout = responseTimeout;
        }

        public int Timeout { get; private set; }

        public int ResponseTimeout { get; private set; }
    }
}

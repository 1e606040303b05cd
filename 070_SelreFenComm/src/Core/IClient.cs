namespace SelreFen.Comm.Core
{
    /// <summary>
    /// A remote peer that sent a command (USB, serial) and gets its reply.
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// Sends a text reply.
        /// </summary>
        void Send(string message);

        /// <summary>
        /// Sends a binary reply.
        /// </summary>
        void Send(byte[] buffer);
    }
}

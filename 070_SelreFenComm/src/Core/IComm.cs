namespace SelreFen.Comm.Core
{
    /// <summary>
    /// A byte link to a device: a serial port, an I2C bus or any other stream the dispatchers
    /// write telegrams to and read replies from.
    /// </summary>
    public interface IComm
    {
        /// <summary>
        /// Object a dispatcher locks to keep one write-then-read exchange together.
        /// </summary>
        object Locker { get; }

        /// <summary>
        /// Whether the link is open.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Count of received bytes not read yet.
        /// </summary>
        int Available { get; }

        /// <summary>
        /// Opens the link.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes the link.
        /// </summary>
        void Close();

        /// <summary>
        /// Opens the link when it is closed.
        /// </summary>
        /// <returns>Whether the link is open afterwards.</returns>
        bool Connect();

        /// <summary>
        /// Drops the received bytes not read yet.
        /// </summary>
        void DiscardInputBuffer();

        /// <summary>
        /// Writes all bytes of the buffer.
        /// </summary>
        void Write(byte[] buffer);

        /// <summary>
        /// Writes count bytes of the buffer from offset.
        /// </summary>
        void Write(byte[] buffer, int offset, int count);

        /// <summary>
        /// Reads up to buffer.Length bytes into the buffer.
        /// </summary>
        /// <returns>The count of bytes read.</returns>
        int Read(byte[] buffer);

        /// <summary>
        /// Reads up to count bytes into the start of the buffer.
        /// </summary>
        /// <returns>The count of bytes read.</returns>
        int Read(byte[] buffer, int count);

        /// <summary>
        /// Reads up to count bytes into the buffer at offset.
        /// </summary>
        /// <returns>The count of bytes read.</returns>
        int Read(byte[] buffer, int offset, int count);

        /// <summary>
        /// Reads one byte.
        /// </summary>
        byte ReadByte();
    }
}

namespace VALBERA.BGM111V2.DataTransport
{
    /// <summary>
    /// The serial link to the Bluetooth module the host library talks through.
    /// </summary>
    public interface ISerialPortCommunication
    {
        /// <summary>
        /// Writes length bytes of data.
        /// </summary>
        void Write(uint length, byte[] data);

        /// <summary>
        /// Reads up to length bytes into data; returns the count read, or -1 on error.
        /// </summary>
        int Read(uint length, ref byte[] data);

        /// <summary>
        /// Bytes waiting to be read, or -1 on error.
        /// </summary>
        int Peek();
    }
}

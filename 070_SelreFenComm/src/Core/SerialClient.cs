using System;
using System.IO.Ports;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// IComm over a serial port. The port is created with its settings and opened by Open or
    /// Connect; Client gives the port itself, so callers can change its baud rate.
    /// </summary>
    public class SerialClient : IComm
    {
        private readonly SerialPort client;
        private readonly object locker = new object();

        /// <summary>
        /// Creates the client for a port, not opened yet.
        /// </summary>
        public SerialClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.client = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        /// <summary>
        /// The underlying serial port.
        /// </summary>
        public SerialPort Client
        {
            get { return this.client; }
        }

        public object Locker
        {
            get { return this.locker; }
        }

        public bool IsOpen
        {
            get { return this.client.IsOpen; }
        }

        public int Available
        {
            get { return this.client.IsOpen ? this.client.BytesToRead : 0; }
        }

        public void Open()
        {
            if (!this.client.IsOpen)
                this.client.Open();
        }

        public void Close()
        {
            if (this.client.IsOpen)
                this.client.Close();
        }

        /// <summary>
        /// Opens the port when it is closed; a port that can't be opened gives false.
        /// </summary>
        public bool Connect()
        {
            try
            {
                this.Open();
            }
            catch (Exception)
            {
                return false;
            }
            return this.client.IsOpen;
        }

        public void DiscardInputBuffer()
        {
            if (this.client.IsOpen)
                this.client.DiscardInBuffer();
        }

        public void DiscardOutputBuffer()
        {
            if (this.client.IsOpen)
                this.client.DiscardOutBuffer();
        }

        public void Write(byte[] buffer)
        {
            this.client.Write(buffer, 0, buffer.Length);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            this.client.Write(buffer, offset, count);
        }

        public int Read(byte[] buffer)
        {
            return this.Read(buffer, 0, buffer.Length);
        }

        public int Read(byte[] buffer, int count)
        {
            return this.Read(buffer, 0, count);
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return this.client.Read(buffer, offset, count);
        }

        public byte ReadByte()
        {
            return (byte)this.client.ReadByte();
        }

        public override string ToString()
        {
            return this.client.PortName;
        }
    }
}

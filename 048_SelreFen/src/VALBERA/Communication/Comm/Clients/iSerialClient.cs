using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;

namespace VALBERA.Communication.Comm.Clients
{
    /// <summary>
    /// A remote command port on a serial line. A background thread reads the open port; every
    /// line (ended by LF, CR dropped) is raised as OnSerialCommandReceived with this client to
    /// answer. Send writes a text reply followed by CR LF, or bytes as they are.
    /// </summary>
    public class iSerialClient : IClient
    {
        public delegate void OnSerialCommandReceivedEventHandler(byte[] buffer, IClient client);

        /// <summary>
        /// Raised for each received command line.
        /// </summary>
        public event OnSerialCommandReceivedEventHandler OnSerialCommandReceived;

        private readonly SerialPort port;
        private readonly List<byte> received = new List<byte>();
        private Thread readThread;

        public iSerialClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        public bool IsOpen
        {
            get { return this.port.IsOpen; }
        }

        public int BaudRate
        {
            get { return this.port.BaudRate; }
            set { this.port.BaudRate = value; }
        }

        public Parity Parity
        {
            get { return this.port.Parity; }
            set { this.port.Parity = value; }
        }

        public int DataBits
        {
            get { return this.port.DataBits; }
            set { this.port.DataBits = value; }
        }

        public StopBits StopBits
        {
            get { return this.port.StopBits; }
            set { this.port.StopBits = value; }
        }

        /// <summary>
        /// Opens the port and starts reading it.
        /// </summary>
        public void Open()
        {
            if (this.port.IsOpen)
                return;
            this.port.Open();
            lock (this.received)
                this.received.Clear();
            if (this.readThread == null)
            {
                this.readThread = new Thread(new ThreadStart(this.Read));
                this.readThread.IsBackground = true;
                this.readThread.Start();
            }
        }

        public void Close()
        {
            if (this.port.IsOpen)
                this.port.Close();
        }

        /// <summary>
        /// Drops what was received and not yet read, with a partly received line.
        /// </summary>
        public void DiscardInBuffer()
        {
            lock (this.received)
            {
                this.port.DiscardInBuffer();
                this.received.Clear();
            }
        }

        /// <summary>
        /// Drops what was written and not yet sent.
        /// </summary>
        public void DiscardOutBuffer()
        {
            this.port.DiscardOutBuffer();
        }

        public void Send(string message)
        {
            this.Send(Encoding.UTF8.GetBytes((message ?? string.Empty) + "\r\n"));
        }

        public void Send(byte[] buffer)
        {
            if (buffer != null && this.port.IsOpen)
                this.port.Write(buffer, 0, buffer.Length);
        }

        public override string ToString()
        {
            return this.port.PortName;
        }

        private void Read()
        {
            while (true)
            {
                try
                {
                    int count = this.port.IsOpen ? this.port.BytesToRead : 0;
                    if (count <= 0)
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                    byte[] buffer = new byte[count];
                    count = this.port.Read(buffer, 0, count);
                    List<byte[]> lines = new List<byte[]>();
                    lock (this.received)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            if (buffer[i] == (byte)'\n')
                            {
                                lines.Add(this.received.ToArray());
                                this.received.Clear();
                            }
                            else if (buffer[i] != (byte)'\r')
                            {
                                this.received.Add(buffer[i]);
                            }
                        }
                    }
                    OnSerialCommandReceivedEventHandler handler = this.OnSerialCommandReceived;
                    foreach (byte[] line in lines)
                    {
                        if (handler != null)
                            handler(line, this);
                    }
                }
                catch (Exception)
                {
                    Thread.Sleep(10);
                }
            }
        }
    }
}

using System.IO.Ports;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Comm.Device
{
    /// <summary>
    /// Base of a device reached over a link: the link and the dispatcher that speaks the
    /// device's protocol on it. A device may change both, e.g. to another baud rate or protocol.
    /// </summary>
    public class iDevice
    {
        /// <summary>
        /// A device on a serial port: the link is a SerialClient with these settings, not opened
        /// yet; the device sets the dispatcher of its protocol.
        /// </summary>
        public iDevice(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.Client = new SerialClient(portName, baudRate, parity, dataBits, stopBits);
        }

        /// <summary>The link to the device.</summary>
        public IComm Client { get; set; }

        /// <summary>The dispatcher commands go through.</summary>
        public IDispatcher Dispatcher { get; set; }
    }
}

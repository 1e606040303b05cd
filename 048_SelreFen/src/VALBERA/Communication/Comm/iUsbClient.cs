using System.Configuration;
using System.IO.Ports;
using VALBERA.Communication.Comm.Clients;

namespace VALBERA.Communication.Comm
{
    /// <summary>
    /// The remote command port on the USB device connector. The USB serial function driver
    /// shows it as a serial port; its name is the program's appSettings key "UsbClientPort"
    /// (default "COM9"). Each received command line is raised as OnUsbCommandReceived.
    /// </summary>
    public class iUsbClient : iSerialClient
    {
        public delegate void OnUsbCommandReceivedEventHandler(byte[] buffer);

        /// <summary>
        /// Raised for each received command line.
        /// </summary>
        public event OnUsbCommandReceivedEventHandler OnUsbCommandReceived;

        private static readonly iUsbClient entity = new iUsbClient(ConfigurationManager.AppSettings["UsbClientPort"] ?? "COM9");

        private iUsbClient(string portName)
            : base(portName, 115200, Parity.None, 8, StopBits.One)
        {
            this.OnSerialCommandReceived += (buffer, client) =>
            {
                OnUsbCommandReceivedEventHandler handler = this.OnUsbCommandReceived;
                if (handler != null)
                    handler(buffer);
            };
        }

        /// <summary>
        /// The one USB client.
        /// </summary>
        public static iUsbClient Entity
        {
            get { return entity; }
        }
    }
}

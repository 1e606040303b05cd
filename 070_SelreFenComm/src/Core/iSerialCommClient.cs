using System.IO.Ports;

namespace SelreFen.Comm.Core
{
    /// <summary>
    /// The serial client the measurement modules are built on; it is a SerialClient under the
    /// name the modules use.
    /// </summary>
    public class iSerialCommClient : SerialClient
    {
        public iSerialCommClient(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits)
        {
        }
    }
}

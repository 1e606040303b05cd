// Stand-in for the board's I2C bus driver: the byte stream to and from the I2C slave (the
// AC/DC current module) is carried on the serial port named like the bus ("I2C3"), where a
// simulated module answers. The slave address, address size, bit rate and timeout are kept as
// the board driver takes them; the port itself runs at 115200 8N1.
using System.IO.Ports;
using SelreFen.Comm.Core;

namespace VALBERA.Core.Platform
{
    /// <summary>
    /// IComm to a module on an I2C bus.
    /// </summary>
    public class iI2CSerialCommClient : SerialClient
    {
        /// <param name="portName">The bus, e.g. "I2C3".</param>
        /// <param name="slaveAddressSize">7 or 10 bit addressing.</param>
        /// <param name="slaveAddress">The module's address on the bus.</param>
        /// <param name="bitRateHz">The bus clock.</param>
        /// <param name="timeout">Most ms one transfer may take.</param>
        public iI2CSerialCommClient(string portName, uint slaveAddressSize, uint slaveAddress, uint bitRateHz, uint timeout)
            : base(portName, 115200, Parity.None, 8, StopBits.One)
        {
            this.SlaveAddressSize = slaveAddressSize;
            this.SlaveAddress = slaveAddress;
            this.BitRateHz = bitRateHz;
            this.Client.ReadTimeout = (int)timeout;
            this.Client.WriteTimeout = (int)timeout;
        }

        public uint SlaveAddressSize { get; private set; }

        public uint SlaveAddress { get; private set; }

        public uint BitRateHz { get; private set; }
    }
}

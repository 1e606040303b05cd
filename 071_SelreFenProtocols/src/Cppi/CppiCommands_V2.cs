using System.Text;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Base of a module's CPPI V2 command set: the module's address and the dispatcher its
    /// telegrams go through (an AsyncICppiV2Dispatcher, so burst data can be read as well).
    /// <para>Every module answers the service queries here with ASCII text in the reply block
    /// (trailing NUL, CR and LF are not part of it): 0x0002 serial number, 0x0004 device type,
    /// 0x0006 firmware version, 0x0008 hardware version (versions as "NAME V1.2.3.4");
    /// 0x0005 writes the device type (ASCII text in the request block, empty reply block).</para>
    /// </summary>
    public class CppiCommands_V2
    {
        /// <summary>Service code: read the serial number.</summary>
        public const ushort GET_SERIAL_NUMBER = 0x0002;
        /// <summary>Service code: read the device type.</summary>
        public const ushort GET_DEVICE_TYPE = 0x0004;
        /// <summary>Service code: write the device type (ASCII text in the block).</summary>
        public const ushort SET_DEVICE_TYPE = 0x0005;
        /// <summary>Service code: read the firmware version.</summary>
        public const ushort GET_FIRMWARE_VERSION = 0x0006;
        /// <summary>Service code: read the hardware version.</summary>
        public const ushort GET_HARDWARE_VERSION = 0x0008;

        public CppiCommands_V2(IComm client, byte address)
            : this(client, 0, address)
        {
        }

        /// <param name="client">The link to the module.</param>
        /// <param name="moduleType">The module's type number.</param>
        /// <param name="address">The module's address on the link.</param>
        public CppiCommands_V2(IComm client, ushort moduleType, byte address)
        {
            this.ModuleType = moduleType;
            this.Address = address;
            this.Dispatcher = new AsyncICppiV2Dispatcher(client);
        }

        /// <summary>The module's address.</summary>
        public byte Address { get; protected set; }

        /// <summary>The module's type number.</summary>
        public ushort ModuleType { get; private set; }

        /// <summary>The dispatcher the commands go through.</summary>
        public IDispatcher Dispatcher { get; protected set; }

        /// <summary>
        /// Reads the module's firmware version.
        /// </summary>
        public bool GetFirmwareVersion(out iVersion version)
        {
            return this.GetVersion(GET_FIRMWARE_VERSION, out version);
        }

        /// <summary>
        /// Reads the module's hardware version.
        /// </summary>
        public bool GetHardwareVersion(out iVersion version)
        {
            return this.GetVersion(GET_HARDWARE_VERSION, out version);
        }

        /// <summary>
        /// Reads the module's serial number.
        /// </summary>
        public bool GetSerialNumber(out string sn)
        {
            return this.GetText(GET_SERIAL_NUMBER, out sn);
        }

        /// <summary>
        /// Reads the module's device type.
        /// </summary>
        public bool GetDeviceType(out string deviceType)
        {
            return this.GetText(GET_DEVICE_TYPE, out deviceType);
        }

        /// <summary>
        /// Writes the module's device type; false when the module refuses it or does not answer.
        /// </summary>
        public bool SetDeviceType(string deviceType)
        {
            byte[] block = Encoding.ASCII.GetBytes(deviceType);
            iCppiV2Telegram reply = this.Dispatcher.Execute(new iCppiV2Telegram(this.Address, SET_DEVICE_TYPE, block)) as iCppiV2Telegram;
            return iCppiV2Telegram.IsStatusOk(reply);
        }

        private bool GetVersion(ushort code, out iVersion version)
        {
            string text;
            version = iVersion.Default;
            if (!this.GetText(code, out text))
                return false;
            version = new iVersion(text);
            return true;
        }

        private bool GetText(ushort code, out string text)
        {
            text = string.Empty;
            iCppiV2Telegram reply = this.Dispatcher.Execute(new iCppiV2Telegram(this.Address, code)) as iCppiV2Telegram;
            if (!iCppiV2Telegram.IsStatusOk(reply))
                return false;
            text = Encoding.ASCII.GetString(reply.Block, 0, reply.Block.Length).Trim('\0', '\r', '\n');
            return true;
        }

        /// <summary>
        /// Sets bit number bit (0 = lowest) of value.
        /// </summary>
        public void SetBit(ref byte value, int bit)
        {
            value |= (byte)(1 << bit);
        }
    }
}

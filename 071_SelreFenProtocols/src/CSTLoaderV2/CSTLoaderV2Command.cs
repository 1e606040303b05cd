using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.CSTLoaderV2
{
    /// <summary>
    /// A command to the firmware loader, framed as CSTLoaderV2Telegram says.
    /// </summary>
    public class CSTLoaderV2Command : ICommand
    {
        public CSTLoaderV2Command(byte masterAddress, byte slaveAddress, int code)
            : this(masterAddress, slaveAddress, code, new byte[0])
        {
        }

        public CSTLoaderV2Command(byte masterAddress, byte slaveAddress, int code, byte[] data)
        {
            this.MasterAddress = masterAddress;
            this.SlaveAddress = slaveAddress;
            this.Code = (byte)code;
            this.Data = data ?? new byte[0];
        }

        public byte MasterAddress { get; private set; }

        public byte SlaveAddress { get; private set; }

        public byte Code { get; private set; }

        public byte[] Data { get; private set; }

        /// <summary>The whole frame as it goes on the wire.</summary>
        public byte[] Telegram
        {
            get { return CSTLoaderV2Telegram.Build(this.MasterAddress, this.SlaveAddress, this.Code, 0, this.Data); }
        }
    }
}

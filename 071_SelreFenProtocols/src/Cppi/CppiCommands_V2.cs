using SelreFen.Comm.Core;
using SelreFen.Comm.Dispatcher;

namespace SelreFen.Protocols.Cppi
{
    /// <summary>
    /// Base of a module's CPPI V2 command set: the module's address and the dispatcher its
    /// telegrams go through (an AsyncICppiV2Dispatcher, so burst data can be read as well).
    /// </summary>
    public class CppiCommands_V2
    {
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
        /// Sets bit number bit (0 = lowest) of value.
        /// </summary>
        public void SetBit(ref byte value, int bit)
        {
            value |= (byte)(1 << bit);
        }
    }
}

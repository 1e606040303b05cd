namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// Who a HART slave is, as its reply to command 0 tells: manufacturer, device type and
    /// revisions, the preambles it wants and the five-byte unique (long-frame) address built
    /// from the expanded device type and the device ID.
    /// </summary>
    public class UniqueIdentifier
    {
        /// <summary>The shortest reply to command 0 (HART 5).</summary>
        public const int MinReplyLength = 12;

        public UniqueIdentifier(byte pollingAddress, byte[] command0Reply)
        {
            byte[] d = command0Reply;
            Polling_Address = pollingAddress;
            Device_Type = (ushort)((d[1] << 8) | d[2]);
            Preambles = d[3];
            Universal_Revision = d[4];
            Device_Revision = d[5];
            Software_Revision = d[6];
            Device_ID = (uint)((d[9] << 16) | (d[10] << 8) | d[11]);
            // HART 7 moved the manufacturer to bytes 17-18; before that byte 1 is the manufacturer.
            if (Universal_Revision >= (byte)HARTRev.REV_7 && d.Length >= 19)
                Manufacture_ID = (ushort)((d[17] << 8) | d[18]);
            else
                Manufacture_ID = d[1];
            UniqueAddress = new byte[] { (byte)(d[1] & 0x3F), d[2], d[9], d[10], d[11] };
        }

        public byte Polling_Address { get; private set; }

        public ushort Manufacture_ID { get; private set; }

        /// <summary>The expanded (two-byte) device type.</summary>
        public ushort Device_Type { get; private set; }

        public byte Device_Revision { get; private set; }

        public byte Universal_Revision { get; private set; }

        public byte Software_Revision { get; private set; }

        public uint Device_ID { get; private set; }

        /// <summary>The preambles the device asks the master to send; command 59 changes it.</summary>
        public byte Preambles { get; set; }

        public byte[] UniqueAddress { get; private set; }

        /// <summary>True when the long address of a frame (master and burst bits aside) is this device's.</summary>
        public bool IsAddressOf(byte[] address)
        {
            if (address == null || address.Length != 5)
                return false;
            if ((address[0] & 0x3F) != UniqueAddress[0])
                return false;
            for (int i = 1; i < 5; i++)
            {
                if (address[i] != UniqueAddress[i])
                    return false;
            }
            return true;
        }
    }
}

/*
 * Holds internal byte enums for the master role and for the receive states of a frame, numbered 0
 * to 8.
 */
namespace VALBERA.FieldBus.HART
{
    internal enum MasterType : byte
    {
        /// <summary>
        /// The primary master sets bit 0x80, and the secondary master leaves that bit clear.
        /// </summary>
        PRIM_MASTER = 0x80,
        SEC_MASTER = 0X00,
    }


    internal enum RCVState : byte
    {
        RCV_PRE = 0,
        RCV_START = 1,
        RCV_ADDR = 2,
        RCV_EXPBYTES = 3,
        RCV_CMD = 4,
        RCV_BCNT = 5,
        RCV_STATE = 6,
        RCV_DATA = 7,
        RCV_CHK = 8,

    }
}

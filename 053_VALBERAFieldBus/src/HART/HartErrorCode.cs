/*
 * Lists HART error kinds with fixed codes. None is zero, and codes 8, 9 and 11 to 20 have no
 * member.
 */
namespace VALBERA.FieldBus.HART
{
    public enum HartErrorCode
    {
        None = 0,
        DatalinkNotReady = 1,
        NoResponse = 2,
        FrameParse = 3,
        FrameLength = 4,
        NotRequestCommand = 5,
        UnexpectedDevice = 6,
        NoBurst = 7,
        Communication = 10,
        Command = 21,
        CommandParse = 22,
    }
}

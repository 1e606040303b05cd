/*
 * Parses a received HART frame and returns the outcome as a HartError.
 */
namespace VALBERA.FieldBus.HART.Device
{
    public delegate HartError CommandParserHandler(HartFrame rcvFrame);
}

/*
 * Picks the frame parser to use for a given command byte.
 */
namespace VALBERA.FieldBus.HART.Device
{
    public delegate CommandParserHandler DispatchCommandParserHandler(byte command);
}

/*
 * Signals that a Param of the given HartDDDevice has changed.
 */
using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.FieldBus.HARTDD
{
    public delegate void OnParamChangedEventHandler(HartDDDevice device, Param param);
}

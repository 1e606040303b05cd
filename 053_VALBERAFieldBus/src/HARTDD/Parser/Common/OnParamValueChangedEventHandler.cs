/*
 * Signals that a Param's value has changed, passing the parameter itself.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    public delegate void OnParamValueChangedEventHandler(Param param);
}

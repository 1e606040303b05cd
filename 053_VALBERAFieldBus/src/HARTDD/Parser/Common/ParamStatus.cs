/*
 * Gives the state of a parameter. Uncertain is zero, so a default value reads as Uncertain.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    public enum ParamStatus
    {
        Uncertain = 0,
        Initial,
        Good,
        Bad,
        RelationReset
    }
}

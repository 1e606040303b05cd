/*
 * Tells a menu entry apart from a parameter, with Menu as the zero default.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    public enum MenuType
    {
        Menu = 0,
        Param,
    }
}

/*
 * Marks a command as common or special. The values start at 1, so the default value of zero has no
 * name.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 命令逻辑类型
    /// </summary>
    public enum LogicTypes : byte
    {
        Common = 1,
        Special = 2
    }
}

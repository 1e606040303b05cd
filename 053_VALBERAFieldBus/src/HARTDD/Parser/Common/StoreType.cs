/*
 * Gives the byte codes for how a value is stored, fixed at 0 to 3.
 */
namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 存储方式
    /// </summary>
    public enum StoreType : byte
    {
        Local = 0,
        Static = 1,
        Dynamic = 2,
        Const = 3,
    }
}

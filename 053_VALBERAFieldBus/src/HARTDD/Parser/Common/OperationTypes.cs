/*
 * Defines bit flags that a command can combine; for example, Read | Write gives 3.
 */
using System;

namespace VALBERA.FieldBus.HARTDD.Parser.Common
{
    /// <summary>
    /// 命令操作类型
    /// </summary>
    [Flags]
    public enum OperationTypes : byte
    {
        Read = 1,
        Write = 2,
        Command = 4
    }
}

/*
 * Enumerates extension numbers A and B, with values 0 and 1.
 */
using VALBERA.Module.Common;
using VALBERA.Module.Base;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Universal;
using SelreFen.IO.Log;
using System.Diagnostics.CodeAnalysis;
namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// 扩展编号类型
    /// </summary>
    public enum ExtNumberType
    {
        /// <summary>
        /// Ext编号A
        /// </summary>
        ExtA = 0 ,

        /// <summary>
        /// Ext编号B
        /// </summary>
        ExtB = 1,

        /// <summary>
        /// EXT_A shares value 0 with ExtA, so the two names compare equal.
        /// </summary>
        EXT_A = ExtA
    }
}

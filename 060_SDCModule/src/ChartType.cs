/*
 * Enumerates chart kinds, numbered in order from cT_Undefined at zero.
 */
namespace SDCModule
{
    public enum ChartType
    {
        cT_Undefined = 0,

        cT_Gauge,

        cT_Horiz,

        cT_Scope,

        cT_Strip,

        cT_Sweep,

        cT_Vert,

        /// <summary>
        /// Implicitly 7, the highest value, since members follow sequentially.
        /// </summary>
        cT_UNKNOWN
    }
}

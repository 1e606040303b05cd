namespace VALBERA.Apps.Chart
{
    /// <summary>
    /// 点的类型
    /// </summary>
    public enum DPointType
    {
        /// <summary>
        /// Kinds of plotted point; values 1 and 2 mark readings beyond the positive and negative
        /// limit.
        /// </summary>
        Normal = 0,
        PlusOL = 1,     // PlusOverLimit 过载+
        MinusOL = 2,    // MinusOverLimit  过载-
        NaN = 3,
        PlusMaxValue = 4,
        MinusMaxVlue = 5,
        /// <summary>
        /// 没有数据: the first type the statistics skip (NaN and the max-value types after it),
        /// as the data collector counts only Normal and the two overload types.
        /// </summary>
        NoData = NaN,
        /// <summary>
        /// The last type a chart's extremes take (Normal and the two overload types before it).
        /// </summary>
        WaveCircle = MinusOL,
    }
}

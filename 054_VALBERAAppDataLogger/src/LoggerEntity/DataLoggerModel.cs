namespace VALBERA.App.DataLogger.LoggerEntity
{
    /// <summary>
    /// 数据记录模式: which points the chart and the statistics take.
    /// </summary>
    public enum DataLoggerModel
    {
        /// <summary>
        /// 全部数据 (the default)
        /// </summary>
        Eye,
        /// <summary>
        /// 移动窗口
        /// </summary>
        Move,
        /// <summary>
        /// 选定区间统计
        /// </summary>
        Statistics,
    }
}

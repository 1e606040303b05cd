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

    /// <summary>
    /// 统计方式: Dynamic follows the drawn interval, Static the range set by the X1/X2 markers.
    /// </summary>
    public enum StatisticModel
    {
        Dynamic,
        Static,
    }

    /// <summary>
    /// The statistics markers on the time axis.
    /// </summary>
    public enum StatisticsAxleType
    {
        X1,
        X2,
    }

    /// <summary>
    /// A channel's statistics changed: current value, min, max, average, peak-to-peak and standard
    /// deviation.
    /// </summary>
    public delegate void OnStatisticsValueChangedEventHandler(int index, string current, string min, string max, double average, double peakToPeak, double standardDeviation);

    /// <summary>
    /// The logging mode changed.
    /// </summary>
    public delegate void OnDataLoggerModelChangedEventHandler(DataLoggerModel model);
}

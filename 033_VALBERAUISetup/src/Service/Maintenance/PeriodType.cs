namespace VALBERA.UI.Setup.Service.Maintenance
{
    /// <summary>
    /// 维保周期类型
    /// </summary>
    public enum PeriodType
    {
        /// <summary>
        /// 年
        /// </summary>
        Year,

        /// <summary>
        /// 月
        /// </summary>
        Month,

        /// <summary>
        /// 天
        /// </summary>
        Day
    }
}

namespace VALBERA.Module.CurrentClamp
{
    /// <summary>
    /// 电流钳模块
    /// </summary>
    public enum CurrentClampRangeModule
    {
        /// <summary>
        /// 25A量程
        /// </summary>
        Range25 = 0,
        /// <summary>
        /// 100A量程
        /// </summary>
        Range100 = 1,
        /// <summary>
        /// 自动量程
        /// </summary>
        Auto = 0x0A
    }
}

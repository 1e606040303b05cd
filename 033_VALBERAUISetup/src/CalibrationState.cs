namespace VALBERA.UI.Setup
{
    /// <summary>
    /// 校准状态
    /// </summary>
    public enum CalibrationState
    {
        /// <summary>
        /// 清空状态
        /// </summary>
        None,

        /// <summary>
        /// 准备校准
        /// </summary>
        Ready,

        /// <summary>
        /// 正在校准
        /// </summary>
        Calibrating,

        /// <summary>
        /// 完成校准
        /// </summary>
        Complete
    }
}

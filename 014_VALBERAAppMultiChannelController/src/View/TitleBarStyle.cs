namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// TitleBarStyles
    /// </summary>
    public enum TitleBarStyle
    {
        /// <summary>
        /// No title bar buttons.
        /// </summary>
        None = 0,
        /// <summary>
        /// 返回
        /// </summary>
        Back = 1,
        /// <summary>
        /// 取消
        /// </summary>
        Cancel = 2,
        /// <summary>
        /// 返回/确认
        /// </summary>
        BackOK = 3,
        /// <summary>
        /// 取消/确认
        /// </summary>
        CancelOK = 4,
        /// <summary>
        /// 返回/..
        /// </summary>
        BackRightCustom = 5,
        /// <summary>
        /// 取消/...
        /// </summary>
        CancelRightCustom = 6,
        /// <summary>
        /// ...右边两个自定义
        /// </summary>
        LeftCustomRightCustom = 7
    }
}

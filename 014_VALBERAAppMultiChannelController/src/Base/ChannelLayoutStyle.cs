namespace VALBERA.App.MultiChannelController.Base
{
    /// <summary>
    /// 通道布局样式
    /// </summary>
    public enum ChannelLayoutStyle 
    {
        /// <summary>
        /// No channels shown.
        /// </summary>
        NoneChannel,
        /// <summary>
        /// 单个
        /// </summary>
        OneChannel,
        /// <summary>
        /// 双通道
        /// </summary>
        TwoChannels,
        /// <summary>
        /// 三通道
        /// </summary>
        ThreeChannels,
        /// <summary>
        /// 四通道
        /// </summary>
        FourChannels,
        /// <summary>
        /// 五通道
        /// </summary>
        FiveChannels,
        /// <summary>
        /// 六通道
        /// </summary>
        SixChannels,
        /// <summary>
        /// 七通道
        /// </summary>
        SevenChannels,
    }
}

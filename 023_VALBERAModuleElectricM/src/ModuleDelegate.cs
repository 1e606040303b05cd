using VALBERA.Module.ElectricM.Channels;

namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 当电检仪在切换通道时触发事件
    /// </summary>
    public delegate void OnChannelChangedEventHandler(ElectricityM electricity);


    /// <summary>
    /// 当电检仪的Hart处理项改变时
    /// </summary>
    public delegate void OnHartChannelProcessValueChangedEventHandler(ElectricityM electricity);
}

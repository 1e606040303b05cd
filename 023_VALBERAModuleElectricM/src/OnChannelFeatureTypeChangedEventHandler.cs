using VALBERA.Module.Base;

namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 当电检仪模块特性改变时
    /// </summary>
    public delegate void OnChannelFeatureTypeChangedEventHandler(FeatureType type, bool isRunning);
}

namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 定义电检仪模块当前分辨率改变事件。
    /// </summary>
     /// <param name="electricity">电检仪对象</param>
    /// <param name="digits">当前分辨率的整数部分个数</param>
    /// <param name="decimals">当前分辨率的小数部分个数</param>
    public delegate void OnChannelResolutionChangedEventHandler(ElectricityM electricity, int digits,int decimals);
}

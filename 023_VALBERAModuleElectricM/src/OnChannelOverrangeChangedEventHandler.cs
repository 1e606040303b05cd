namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 定义电检仪模块超量程改变事件。
    /// </summary>
    /// <param name="electricity">电检仪对象</param>
    /// <param name="isOverrange">通道是否超量程</param>
    public delegate void OnChannelOverrangeChangedEventHandler(ElectricityM electricity, bool isOverrange);
}

namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 线路电源状态改变事件。
    /// </summary>
     /// <param name="electricity">电检仪对象</param>
    /// <param name="enabled">是否开启线路电源</param>
    public delegate void OnLoopPowerEnabledChangedEventHandler(ElectricityM electricity, bool enabled);
}

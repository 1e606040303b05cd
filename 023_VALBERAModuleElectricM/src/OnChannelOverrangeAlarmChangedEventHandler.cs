namespace VALBERA.Module.ElectricM
{
    /// <summary>
    /// 定义电检仪模块通道量程超量程报警事件。
    /// </summary>
    /// <param name="electricity">电检仪对象</param>
    /// <param name="isOverrangeAlarm">通道是否超量程报警</param>
    public delegate void OnChannelOverrangeAlarmChangedEventHandler(ElectricityM electricity, bool isOverrangeAlarm);
}

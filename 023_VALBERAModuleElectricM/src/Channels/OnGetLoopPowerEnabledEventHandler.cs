namespace VALBERA.Module.ElectricM.Channels
{
    /// <summary>
    /// 定义当获取线路电源状态时的委托
    /// </summary>
    public delegate bool OnGetLoopPowerEnabledEventHandler();
}

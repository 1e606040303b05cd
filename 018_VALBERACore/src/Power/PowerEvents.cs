namespace VALBERA.Core.Power
{
	/// <summary>
	///  线路电源是否连接状态发生改变
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="isACOnline"></param>
	public delegate void OnACPowerStatusChangedEventHandler(object sender, bool isACOnline);
	/// <summary>
	/// 电池是否连接状态发生改变
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="isBatteryOnline"></param>
	public delegate void OnBatteryPowerStatusChangedEventHandler(object sender, bool isBatteryOnline);
	/// <summary>
	/// 电池状态发生改变
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="batInfo"></param>
	public delegate void OnBatteryStatusInfoChangedHandler(object sender, BatteryStatusInfo batInfo);
	/// <summary>
	/// 设备即将休眠
	/// </summary>
	/// <param name="bIntoSleep"></param>
	public delegate void OnPowerToSleepedHandler(out bool bIntoSleep);
	/// <summary>
	/// 设备刚从休眠恢复
	/// </summary>
	/// <param name="bIntoSleep"></param>
	public delegate void OnPowerToSleepResumedHandler(out bool bIntoSleep);
	/// <summary>
	/// 设备即将开/关机
	/// </summary>
	/// <param name="standByMode"></param>

	public delegate void OnPowerToStandByHandler(bool standByMode);
    /// <summary>
    /// 设备即将关机
    /// </summary>
    /// <param name="bPowerOff">true/false = 同意/取消关机</param>
    public delegate void OnPowerToShutdownHandler(out bool bPowerOff);
    /// <summary>
    /// 电源即将断开：isShutdownByKill 为 true 时由程序切断电源，否则由电源键
    /// </summary>
    /// <param name="isShutdownByKill"></param>
    public delegate void OnPowerWillShutdownHandler(bool isShutdownByKill);
}

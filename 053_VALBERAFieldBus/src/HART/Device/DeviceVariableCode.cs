namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// HART设备变量代码
    /// </summary>
    public enum DeviceVariableCode
    {
        /// <summary>
        /// 电池电压
        /// </summary>
        BatteryVoltage = 0xF2,
        /// <summary>
        /// 电池寿命
        /// </summary>
        BatteryLife = 0xF3,
        /// <summary>
        /// 变送器电流占量程的百分比
        /// </summary>
        PercentRange = 0xF4,
        /// <summary>
        /// 变送器电流
        /// </summary>
        LoopCurrent = 0xF5,
        /// <summary>
        /// 主变量
        /// </summary>
        PrimaryVariable = 0xF6,
        /// <summary>
        /// 辅变量
        /// </summary>
        SecondaryVariable = 0xF7,
        /// <summary>
        /// 第三变量
        /// </summary>
        TertiaryVariable = 0xF8,
        /// <summary>
        /// 第四变量
        /// </summary>
        QuaternaryVariable = 0xF9,
        /// <summary>
        /// Marks a variable slot as unused; it directly follows QuaternaryVariable at 0xFA.
        /// </summary>
        NotUsed = 0xFA,
    }
}

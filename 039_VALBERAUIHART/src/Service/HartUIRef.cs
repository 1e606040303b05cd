namespace VALBERA.UI.HART.Service
{
    /// <summary>
    /// 枚举DAType调零增益类型
    /// </summary>
    public enum DAType
    {
        //回路测试
        Loop_Test,

        /// <summary>
        /// DA zero adjustment.
        /// </summary>
        DA_Zero,

        /// <summary>
        /// DA gain adjustment.
        /// </summary>
        DA_Gain
    }

    /// <summary>
    /// TrimType微调类型
    /// </summary>
    public enum TrimType
    {
        //下限相位微调
        Low_Trim,
        
        //上线相位微调
        High_Trim,

        //单值相位微调
        Single_Trim,

        //02下限微调
        Low_Sensor02Trim,
        
        //02上限微调
        High_Sensor02Trim,

        /// <summary>
        /// Single-point trim for sensor 01.
        /// </summary>
        SinglePoint_Sensor01,
        
        /// <summary>
        /// Single-point trim for sensor 02.
        /// </summary>
        SinglePoint_Sensor02,

        /// <summary>
        /// 零点微调
        /// </summary>
        Zero_Trim
    }
}

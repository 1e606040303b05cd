using SelreFen.Application.Core;
namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// 数据刷新频率
    /// </summary>
    public enum PMReadingRate
    {
        /// <summary>
        /// 控制模式
        /// </summary>
        [ EnumDescription("ControllerMode") ]
        ControllerMode = 0 ,
        /// <summary>
        /// 常规模式
        /// </summary>
        [ EnumDescription("NormalMode") ]
        NormalMode = 1 ,
        /// <summary>
        /// 低功耗模式
        /// </summary>
        [ EnumDescription("LowPowerMode") ]
        LowPowerMode = 2
    }
}

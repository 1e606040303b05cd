using SelreFen.Application.Core;

namespace VALBERA.Module.Pressure
{
    /// <summary>
    /// Micro pressure instrument reading rate
    /// </summary>
    public enum PMReadingRate
    {
        /// <summary>
        /// Ultra stable mode
        /// </summary> 
        [EnumDescription("UltraStableMode")]
        UltraStableMode = 0,

        /// <summary>
        /// Hight speed mode
        /// </summary>
        [EnumDescription("HighSpeedMode")]
        HighSpeedMode = 1,

        /// <summary>
        /// Normal mode
        /// </summary>
        [EnumDescription("NormalMode")]
        NormalMode = 2,

        /// <summary>
        /// Low power mode
        /// </summary>
        [EnumDescription("LowPowerMode")]
        LowPowerMode = 3,

        /// <summary>
        /// Controller mode 1
        /// </summary>
        [EnumDescription("ControllerMode1")]
        ControllerMode1 = 4,

        /// <summary>
        /// Controller mode 2
        /// </summary>
        [EnumDescription("ControllerMode2")]
        ControllerMode2 = 5,
    }
}

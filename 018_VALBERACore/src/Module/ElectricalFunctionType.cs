/*
 * Lists the electrical quantity kinds for a channel, each pinned to an explicit byte value with an
 * EnumDescription key for display. The plain quantities take 0x00 to 0x04. The sensor and
 * transmitter kinds start at 0x64 (100), and the extended kinds follow them. 0x6C and 0x6D have no
 * member, so casting those bytes yields an unnamed value.
 */
using SelreFen.Application.Core;

namespace VALBERA.Core.Module
{
    //
    // 摘要:
    //     8.6.3 电压或其它电气量的输出类型
    public enum ElectricalFunctionType : byte
    {
        /// <summary>
        /// 电压
        /// </summary>
        [EnumDescription("Voltage")]
        Voltage = (byte)0x00,

        /// <summary>
        /// 电流
        /// </summary>
        [EnumDescription("Current")]
        Current = (byte)0x01,

        /// <summary>
        /// 电阻
        /// </summary>
        [EnumDescription("Resistance")]
        Resistance = (byte)0x02,

        /// <summary>
        /// RTD
        /// </summary>
        [EnumDescription("RTD")]
        RTD = (byte)0x03,

        /// <summary>
        /// 热敏电阻
        /// </summary>
        [EnumDescription("Thermistor")]
        Thermistor = (byte)0x04,

        /// <summary>
        /// TC
        /// </summary>
        [EnumDescription("TC")]
        TC = (byte)0x64,

        /// <summary>
        /// 开关
        /// </summary>
        [EnumDescription("Switch")]
        Switch = (byte)0x65,

        /// <summary>
        /// SPRT
        /// </summary>
        [EnumDescription("SPRT")]
        SPRT = (byte)0x66,

        /// <summary>
        /// 电压变送器
        /// </summary>
        [EnumDescription("Voltage_Transmitter")]
        VoltageTransmitter = (byte)0x67,

        /// <summary>
        /// 电流变送器
        /// </summary>
        [EnumDescription("Current_Transmitter")]
        CurrentTransmitter = (byte)0x68,

        /// <summary> 
        /// 标准器TC（扩展类型）
        /// </summary>
        [EnumDescription("TAU_Sensor_StandardTC")]
        StandardTC = (byte)0x69,

        /// <summary>
        /// 定制型RTD（扩展类型）
        /// </summary>
        [EnumDescription("Custom_RTD")]
        CustomRTD = (byte)0x6A,

        /// <summary>
        /// 定制型TC（扩展类型）
        /// </summary>
        [EnumDescription("Custom_TC")]
        CustomTC = (byte)0x6B,

        /// <summary>
        /// 标准电阻（扩展类型）
        /// </summary>
        [EnumDescription("Standard_Resistance")]
        StandardResistance = (byte)0x6E,

        /// <summary>
        /// None takes 0xFF, the top of the byte range, as the no-type marker, well apart from every
        /// real kind; unlike the others it has no EnumDescription.
        /// </summary>
        None = (byte)0xff
    }
}

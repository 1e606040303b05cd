using SelreFen.Application.Core;

namespace VALBERA.Module.ElectricM.Hart
{
    public enum HartProcessItem
    {
        [EnumDescription("HART_PV")]
        PV,
        [EnumDescription("HART_PVAO")]
        PVAO,
        /// <summary>
        /// 相对模拟量
        /// </summary>
        [EnumDescription("HART_Percent_Of_Range")]
        PercentOfRange,
        [EnumDescription("HART_SV")]
         SV,
        [EnumDescription("HART_TV")]
                TV,
        [EnumDescription("HART_FV")]
                 FV,
        [EnumDescription("HART_Loop_Current")]
                LoopCurrent,
        [EnumDescription("Travel")]
        Travel,
        [EnumDescription("Setpoint")]
        Setpoint,
        [EnumDescription("HART_StaticPV")]
        StaticPV,

        // 015 Task: the fourth variable, and the temperature transmitter's PV read with FV or TV
        QV = FV,
        PVFV = FV,
        PVTV = TV,
        // the valve positioner's own items (HARTProcessType VBus .. DAA_4_20mA)
        VBUS = StaticPV + 1,
        Current40,
        Current50,
        Current75,
        Polling,
        Primary,
        DA_DOUT,
        DAM_4_20mA,
        DAA_4_20mA,
        // the valve task's HART calibration kinds (HARTProcessType DA_IPCAL .. LOOPTEMTRIMTYPE)
        CalZero,
        CalUpper,
        CalCustom,
        ElectricMeterLower,
        ElectricMeterUpper,
        ElectricMeterCustom,
        CalTrim,
        LoopTemCalType,
        LoopTemTrimType,
    }
}

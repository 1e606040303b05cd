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
        StaticPV
    }
}

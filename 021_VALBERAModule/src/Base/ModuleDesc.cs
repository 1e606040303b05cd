namespace VALBERA.Module.Base
{
    /// <summary>
    /// None is -1 and the rest count up from 0, so Indication is 0 and CurrentOutput is 7.
    /// Inserting a member renumbers everything after it.
    /// </summary>
    public enum ChannelType
    {
        None = -1,
        Indication,
        Electrical,
        Pressure,
        Temperature,
        ACM,
        Humidity,
        CurrentClamp,
        CurrentOutput,
    }

    public enum FeatureType
    {
        Filtering,
        Stabilize,
        Tare,
        Statistic,
        Scale,
        Step,
        Slope,
    }

    /// <summary>
    /// Codes are grouped in blocks of ten with explicit starts (EM 0, PA 10, ES 20, TM 30, TS 40,
    /// PM 50, ACDC 60, Ext 70). Members within a block count up, so EM_HART is 6 and ES_Clock is
    /// 27. Adding a member mid-block shifts the later codes.
    /// </summary>
    public enum FunctionType
    {
        Unknown = -1,
        EM_mA,
        EM_V,
        EM_mV,
        EM_Hz,
        EM_Pulse,
        EM_Switch,
        EM_HART,
        PA = 10,
        FF,
        ES_mA = 20,
        ES_V,
        ES_Hz,
        ES_Pulse,
        ES_mV,
        ES_V_L,
        ES_V_H,
        ES_Clock,
        TM_TC = 30,
        TM_RTD,
        TS_TC = 40,
        TS_RTD,
        PM_ExtA = 50,
        PM_ExtAS,
        PM_ExtB,
        PM_ExtBS,
        PM_ATM,
        PM_Diff,
        PM_DiffS,
        ACDC_Volt = 60,
        /// <summary>
        /// This block runs past 79 without a new anchor: PM_ExtSelmetraA is 76 and ExtFieldbus is 78.
        /// </summary>
        Ext_CO_A = 70,
        Ext_CO_B,
        Ext_CC_A,
        Ext_CC_B,
        HM_ExtA,
        HM_ExtB,
        PM_ExtSelmetraA,
        PM_ExtSelmetraB,
        ExtFieldbus,
    }
}

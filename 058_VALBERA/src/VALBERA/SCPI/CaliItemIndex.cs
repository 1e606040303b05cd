/*
 * Numbers calibration items in separate blocks (0–3, 20–27, 30–33, 40–42, 50–52, 60, 70–73,
 * 80–81), so the tens digit groups related items and the values are not consecutive.
 */
namespace VALBERA.SCPI
{
    internal enum CaliItemIndex
    {
        EM_mA = 0,
        EM_mV = 1,
        EM_V = 2,
        EM_Hz = 3,

        ES_mA = 20,
        ES_V = 21,
        ES_Hz = 22,
        ES_mV = 23,
        ES_V_L = 24,
        ES_V_H = 25,
        ES_Hz_Sine = 26,
        ES_Hz_Sine_V = 27,

        TM_TC_CJC = 30,
        TM_TC_mV = 31,
        TM_RTD_400 = 32,
        TM_RTD_4K = 33,

        TS_TC_mV = 40,
        TS_RTD_400 = 41,
        TS_RTD_4K = 42,

        PM_ExtA = 50,
        PM_ExtB = 51,
        PM_ATM = 52,

        ACDC_Volt = 60,

        CC_ExtA_25 = 70,
        CC_ExtA_100 = 71,
        CC_ExtB_25 = 72,
        CC_ExtB_100 = 73,

        CO_ExtA = 80,
        CO_ExtB = 81
    }
}

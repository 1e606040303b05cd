namespace VALBERA.Module.Temperature
{
    /// <summary>
    /// The temperature module's measure and source items. The thermocouple measure item is 6
    /// (TC_MChannel); the resistance items name the excitation (P positive, N negative, in
    /// tenths of mA) and the resistance range, RTD_M_TC is the cold junction's RTD.
    /// </summary>
    public enum TMItemCodes : byte
    {
        RTD_M_TC = 1,
        RTD_M_P100_100 = 2,
        RTD_M_P10_392 = 3,
        RTD_M_N10_392 = 4,
        RTD_M_P10_385 = 5,
        TC_M_TC = 6,
        RTD_M_N10_385 = 7,
        TC_M_CJC_SET = 8,
        RTD_S_P10_392 = 9,
        RTD_S_N10_392 = 10,
        RTD_S_P200_200 = 11,
        TC_S_TC = 12,
    }

    /// <summary>
    /// Diagnosis item ids of the temperature module: board 4, then the same item numbers as
    /// the electric modules' diagnosis (201.. for the measure module, 301.. for the source).
    /// </summary>
    public enum TMSModuleID : ushort
    {
        D_3V_ERR = 401,
        Stm32_TMP_ERR = 402,
        AD_PWR_ERR = 403,
        AD_REF_ERR = 404,
        AD1_REF_DET_ERR = 405,
        AD1_TMP_ERR = 406,
        AD1_SPI_CRC_ERR = 407,
        AD1_DLDO_PSM_ERR = 408,
        AD1_ALDO_PSM_ERR = 409,
        TMP117_1_ERR = 410,
    }
}

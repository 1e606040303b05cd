/*
 * Numbers the pressure module models that PressureChannel.Model holds. Most names take their own
 * value, but values 7 to 10 are never used.
 */
namespace VALBERA.Module.Base
{
    public enum PressureModelCategory
    {
        Unkown = 0,
        CDP = 1,
        DPS = 2,
        PMK = 3,
        DPG = 4,
        DPS_EX = 5,
        DS_01 = 6,
        Selmetra750P = 11,
        Selmetra700P = 12,
        AmetekAPM = 13,
        // Added after AmetekAPM so the existing numbers stay.
        Baro = 14,
        CDPM = 15,
        CPM = 16,
        DCPM = 17,
        DMPM = 18,
        DPM = 19,
        EXP = 20,
        FPM700_Pump = 21,
        MCPM = 22,
        MFC = 23,
        PGPM = 24,
        PM = 25,
        PM110V_2P = 26,
        PM110V_700P = 27,
        PM111V_2000 = 28,
        PM111V_2650P = 29,
        PM112V_2000WG = 30,
        PM112V_2000WG_L = 31,
        PM130V_750 = 32,
        PMKII = 33,
        PPM = 34,
        PressureModelHI273 = 35,
        PressureModelNewWithDecimalPoint = 36,
        PressureModelNewWithoutStableSwitch = 37,
        PressureModelOldDPS = 38,
        /// <summary>
        /// These three names reuse earlier values instead of taking 39, 41 and 42, so those numbers
        /// have no name, and casting a stored 39 gives an unnamed value.
        /// </summary>
        PressureModelPMK = PMK,
        PressureModelPPG = 40,
        PressureModelSelmetra700P = Selmetra700P,
        PressureModelSelmetra750 = Selmetra750P,
        QPM = 43,
        Selmetra720 = 44,
        // Models the calibration screen names; no module here reports them yet.
        CMU = 45,
        CLU = 46,
        EHU = 47
    }
}

namespace VALBERA.Module.Base
{
    /// <summary>
    /// Fixed numbers keep categories stable; the gap from seven to ten is left empty.
    /// </summary>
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
        AmetekAPM = 13
    }
}

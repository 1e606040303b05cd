namespace VALBERA.Diagnosis.Type
{
    /// <summary>
    /// The board or module a diagnosis item checks.
    /// </summary>
    public enum BoardType
    {
        Default = 0,
        MainBoard = 1,
        EM = 2,
        BC = 3,
        Temperature = 4,
        EMModule = 5,
        ESModule = 6,
        TMSModule = 7,
        ACM = 8,

        // The electrical source module's diagnosis names its board BC3: the BC board.
        BC3 = BC
    }
}

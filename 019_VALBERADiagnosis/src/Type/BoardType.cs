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
        BC3 = 3,
        Temperature = 4,
        EMModule = 5,
        ESModule = 6,
        TMSModule = 7,
        ACM = 8
    }
}

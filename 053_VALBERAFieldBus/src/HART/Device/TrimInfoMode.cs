namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// The explicit values fix the stored and compared numbers; Unknown stays zero.
    /// </summary>
    public enum TrimInfoMode
    {
        Unknown = 0,
        TwoPointRange = 1,
        FourPointRange = 2,
    }
}

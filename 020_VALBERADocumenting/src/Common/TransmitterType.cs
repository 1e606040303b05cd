namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Explicit values keep stored transmitter protocol settings stable.
    /// </summary>
    public enum TransmitterType
    {
        Analog = 0,
        HART = 1,
        PA = 2,
        FF = 3
    }

    /// <summary>
    /// Underscores keep the wire counts readable while staying valid identifiers.
    /// </summary>
    public enum TransmitterWireType
    {
        Two_Wire = 0,
        Two_Wire_Loop = 1,
        Three_Wire = 2,
        Four_Wire = 3
    }
}

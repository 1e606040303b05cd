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
        FF = 3,

        // 015 Task's names. An analog output (the output picker's analog page, and the profiles'
        // default kinds):
        ANALOG = Analog,
        AI = Analog,
        Basic = Analog,
        Common = Analog,
        ElectricNormal = Analog,
        Absolute = Analog,
        None = Analog,
        Normal = Analog,
        Other = Analog,
        PV = Analog,
        Pressure = Analog,
        Standard = Analog,
        // the picker's Profibus PA and FF H1 buttons:
        Profibus = PA,
        Fieldbus = PA,
        Fieldbus_Bus = FF,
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

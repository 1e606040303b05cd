namespace VALBERA.Module.Fieldbus
{
    /// <summary>
    /// The members are ordered 0, 1 and 2, from OFFLINE to ONLINE.
    /// </summary>
    public enum DeviceStatus
    {
        OFFLINE = 0,

        CONNECTED,

        ONLINE,

        // 032 (the search's connect, ValveTestForm): the name they use for ONLINE.
        Online = ONLINE
    }
}

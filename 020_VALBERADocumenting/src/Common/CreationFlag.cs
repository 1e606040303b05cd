namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Records where an item came from; the numbers are persisted, so keep them stable.
    /// </summary>
    public enum CreationFlag
    {
        Local = 0,
        Remote = 1,
        AMS = 2,

        // 015 Task's creation forms: a task made on the instrument itself.
        Created = Local,
        Default = Local,
        Full = Local,
        Instrument = Local,
        LOCAL = Local,
        NONE = Local,
        NORMAL = Local,
        None = Local,
        Normal = Local,
        SelfBuilt = Local,
        WholeTask = Local,
        Auto = Local,
        SINGLE = Local,
    }
}

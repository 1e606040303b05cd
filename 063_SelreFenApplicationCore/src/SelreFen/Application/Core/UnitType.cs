namespace SelreFen.Application.Core
{
    /// <summary>
    /// The physical quantity a unit measures. Units convert only within one type.
    /// </summary>
    public enum UnitType
    {
        None = 0,
        Pressure,
        Temperature,
        Electric,
        Textual,
        /// <summary>Units of no physical quantity, such as percent.</summary>
        General,
        Time,
        /// <summary>Name used by older callers for <see cref="Temperature"/>.</summary>
        TemperatureUnit = Temperature,
    }
}

namespace VALBERA.Module.ElectricS.Channels
{
    /// <summary>
    /// How the electrical source's current channel works: a plain current output, or the valve
    /// mode that holds the output at the value the box reports.
    /// </summary>
    public enum CurrentMode
    {
        Common = 0,
        Valve = 1,
        // Modes the screens offer besides the two above.
        ExtCurrent = 2,
        Simulation = 3,
        Normal = Common,

        // 015 Task's valve test: the valve position mode
        Simulation42mA = Valve,
    }
}

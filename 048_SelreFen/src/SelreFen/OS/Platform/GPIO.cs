namespace SelreFen.OS.Platform
{
    /// <summary>Direction of a GPIO pin.</summary>
    public enum GPIOMode
    {
        Input = 0,
        Output = 1,
    }

    /// <summary>Level of a GPIO pin; None leaves an output's level as it is.</summary>
    public enum GPIOLevel
    {
        None = -1,
        Low = 0,
        High = 1,
    }
}

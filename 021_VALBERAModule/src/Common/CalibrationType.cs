namespace VALBERA.Module.Common
{
    /// <summary>
    /// The kind of calibration data in CalibrationData.DataType, by the type byte the modules keep
    /// (DCCorrectProcessForm's history filter names the same bytes): the factory's own data 'O'
    /// (79), a calibration 'F' (70, Manual) and a check 'U' (85, Ex); the screens name the last
    /// two either way. The module commands stamp the role's byte over what a screen writes.
    /// </summary>
    public enum CalibrationType : byte
    {
        Factory = 79,
        Manual = 70,
        Ex = 85,
        Calibration = Manual,
        Check = Ex
    }
}

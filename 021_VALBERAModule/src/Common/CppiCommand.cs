namespace VALBERA.Module.Common
{
    /// <summary>
    /// Command codes of the CPPI V2 telegrams the measurement and source modules take (the
    /// numbers the electric module's commands send; SetSlope, which no such command shows, takes
    /// the code after SetSource).
    /// </summary>
    public enum CppiCommand : ushort
    {
        SetAutoUpload = 30,
        SetSource = 40,
        SetSlope = 41,
        GetLiveData = 42,
        EnableDiagnosisMode = 60,
        SetDiagnosisCalibrationData = 0x47,
        SetNormalCalibrationData = 0x48,
        RestoreDiagnosisCalibrationData = 0x4E,
        RestoreNormalCalibrationData = 0x4F,
        GetDiagnosisCalibrationData = 0x51,
        GetNormalCalibrationData = 0x52,
        SetMCUSleep = 102,
        GetMCUSleep = 103,
        SetBaudrate = 120,
        Update = 200,
        GetLoaderInfo = 240,
    }

    /// <summary>
    /// The data type byte of a calibration telegram: the letter of the calibration it holds
    /// ('C' the high-level calibration, 'U' the user's).
    /// </summary>
    public enum CalibrationTelegramType : byte
    {
        C = (byte)'C',
        U = (byte)'U',
    }
}

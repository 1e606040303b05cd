namespace SelreFen.Application.Core
{
    /// <summary>
    /// Whose calibration data a command reads or writes (the module keeps one set per role).
    /// </summary>
    public enum CalibrationRole
    {
        Normal = 0,
        User,
        Manufacturer,
        Factory,
        High,
        Domestic,
        Customer,
        Technician,
        Service,
        OEM,
        Metering,
        AlarmM,
        Safe,
        Micom,
        Maintenance,
        Local,
        DCS,
        Applied,
        Advance,
        Administrator,
    }
}

namespace SelreFen.Formulae.Temperature
{
    /// <summary>
    /// A temperature sensor: its identity, its electrical and temperature ranges and the
    /// conversions between the two.
    /// </summary>
    public interface ITemperatureSensor
    {
        string Id { get; }
        string Name { get; }
        string OfficalName { get; }
        string Sn { get; }
        double EMin { get; }
        double EMax { get; }
        double TMin { get; }
        double TMax { get; }
        int ElectricalUnitId { get; }
        int TemperatureUnitId { get; }
        bool IsTemperatureConvertible { get; }

        double ConvertToTemperature(double elecParam);
        double ConvertToTemperature(params double[] value);
        double ConvertToElectrical(double celsius);
        double ConvertToElectrical(params double[] value);
    }
}

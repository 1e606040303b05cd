namespace SelreFen.SensorLib.Enums
{
    /// <summary>
    /// The kind of a sensor kept in the sensor library; a search lists the kinds it wants.
    /// </summary>
    public enum SensorType
    {
        /// <summary>A user's thermocouple (CustomTCSensor).</summary>
        UUT = 0,
        /// <summary>A resistance thermometer (RTDSensor).</summary>
        RTD = 1,
        /// <summary>A standard platinum resistance thermometer (SPRTSensor).</summary>
        Temperature = 2,
        /// <summary>Any temperature sensor: a search for it finds every kind.</summary>
        TemperatureSensor = 3,
        ITS_SR5Sensor = 4,
        TCRStandardSensor = 5,
    }
}

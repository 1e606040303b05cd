using System;
using System.Collections.Generic;

using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib.Sensors
{
    /// <summary>
    /// A calibrated thermocouple: the thermocouple type it is a sample of and its calibration
    /// parameters.
    /// </summary>
    public class TCStandardSensor : TemperatureSensorInfo
    {
        public TCStandardSensor()
        {
            SensorParameter = new Dictionary<double, double>();
        }

        public TCStandardSensor(Guid id, string name, SensorType type, int electricalUnitId, int temperatureUnitId,
            double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note)
            : base(id, name, type, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note)
        {
            SensorParameter = new Dictionary<double, double>();
        }

        /// <summary>
        /// Name of the base thermocouple type (K, S, ...).
        /// </summary>
        public string BaseTCName { get; set; }

        public Dictionary<double, double> SensorParameter { get; set; }
    }
}

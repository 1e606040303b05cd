using System;

using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib.Sensors
{
    /// <summary>
    /// A resistance thermometer of a standard curve (BaseSensorName, e.g. Pt100) with its own
    /// R0.
    /// </summary>
    public class RTDSensor : TemperatureSensorInfo
    {
        public RTDSensor()
        {
        }

        public RTDSensor(Guid id, string name, DateTime calibrateDate, int indateDays, string sn, string note, double r0, RTD baseSensor)
            : this(id, name, calibrateDate, indateDays, sn, note, r0, baseSensor, false)
        {
        }

        public RTDSensor(Guid id, string name, DateTime calibrateDate, int indateDays, string sn, string note, double r0, RTD baseSensor, bool isReadOnly)
            : base(id, name, SensorType.RTD, ElectricUnit.ohm.Id, TemperatureUnit.C.Id,
                  baseSensor.TMin, baseSensor.TMax, calibrateDate, indateDays, sn, note)
        {
            R0 = r0;
            BaseSensorName = baseSensor.OfficalName;
            eMin = baseSensor.EMin * r0 / baseSensor.R0;
            eMax = baseSensor.EMax * r0 / baseSensor.R0;
            IsReadOnly = isReadOnly;
        }

        public double R0 { get; set; }

        /// <summary>
        /// Official name of the standard curve (Pt100, Cu50, ...).
        /// </summary>
        public string BaseSensorName { get; set; }

        public double eMin { get; set; }

        public double eMax { get; set; }
    }
}

using System;

using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib
{
    /// <summary>
    /// A sensor kept in the sensor library: its identity, kind, units, temperature range and
    /// calibration date with the days it stays valid. The subclasses add each kind's
    /// coefficients.
    /// </summary>
    public class TemperatureSensorInfo
    {
        public TemperatureSensorInfo()
        {
            CreationTime = UpdateTime = DateTime.Now;
        }

        public TemperatureSensorInfo(Guid id, string name, SensorType type, int electricalUnitId, int temperatureUnitId,
            double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note)
            : this()
        {
            Id = id;
            Name = name;
            Type = type;
            ElectricalUnitId = electricalUnitId;
            TemperatureUnitId = temperatureUnitId;
            TMin = tmin;
            TMax = tmax;
            CalibrateDate = calibrateDate;
            IndateDays = indateDays;
            SN = sn;
            Note = note;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public SensorType Type { get; set; }

        public int ElectricalUnitId { get; set; }

        public int TemperatureUnitId { get; set; }

        public double TMin { get; set; }

        public double TMax { get; set; }

        public DateTime CalibrateDate { get; set; }

        /// <summary>
        /// Days the calibration stays valid.
        /// </summary>
        public int IndateDays { get; set; }

        /// <summary>
        /// When the sensor is due for calibration again.
        /// </summary>
        public DateTime NextCalDate
        {
            get { return CalibrateDate.AddDays(IndateDays); }
        }

        public string SN { get; set; }

        public string Note { get; set; }

        /// <summary>
        /// Sensors the system provides cannot be edited or deleted.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public DateTime CreationTime { get; set; }

        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Marks the record as changed now.
        /// </summary>
        public void Update()
        {
            UpdateTime = DateTime.Now;
        }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}

using System;

using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib.Sensors
{
    /// <summary>
    /// A standard platinum resistance thermometer: its triple-point resistance, W at 660.323 °C
    /// and the ITS-90 deviation coefficients (a, b, c, d above 0 °C; a4, b4 below), with the
    /// sub-ranges chosen for the low and high part.
    /// </summary>
    public class SPRTSensor : TemperatureSensorInfo
    {
        public SPRTSensor()
        {
        }

        public SPRTSensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tmin, double tmax,
            DateTime calibrateDate, int indateDays, string sn, string note,
            double rtp, double w660_323, double a, double b, double c, double d, double a4, double b4, byte lrType, byte hrType)
            : this(id, name, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note,
                  rtp, w660_323, a, b, c, d, a4, b4, false, lrType, hrType)
        {
        }

        public SPRTSensor(Guid id, string name, int electricalUnitId, int temperatureUnitId, double tmin, double tmax,
            DateTime calibrateDate, int indateDays, string sn, string note,
            double rtp, double w660_323, double a, double b, double c, double d, double a4, double b4, bool isReadOnly, byte lrType, byte hrType)
            : base(id, name, SensorType.Temperature, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note)
        {
            Rtp = rtp;
            W660_323 = w660_323;
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
            this.a4 = a4;
            this.b4 = b4;
            IsReadOnly = isReadOnly;
            LRType = lrType;
            HRType = hrType;
        }

        public double Rtp { get; set; }
        public double W660_323 { get; set; }
        public double a { get; set; }
        public double b { get; set; }
        public double c { get; set; }
        public double d { get; set; }
        public double a4 { get; set; }
        public double b4 { get; set; }

        /// <summary>
        /// Sub-range of the part below 0 °C.
        /// </summary>
        public byte LRType { get; set; }

        /// <summary>
        /// Sub-range of the part above 0 °C.
        /// </summary>
        public byte HRType { get; set; }
    }
}

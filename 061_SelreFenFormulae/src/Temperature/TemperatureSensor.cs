using System;
using System.Collections.Generic;

using ProtoBuf;

namespace SelreFen.Formulae.Temperature
{
    /// <summary>
    /// The tags 100 to 600 identify each subclass in protobuf-net data. Keep existing numbers
    /// unchanged and give any new subclass an unused tag, or stored sensors will no longer load as
    /// the right type.
    /// </summary>
    [ProtoInclude(100, typeof(K))]
    [ProtoInclude(200, typeof(T))]
    [ProtoInclude(300, typeof(TDLG10))]
    [ProtoInclude(400, typeof(TDLG4))]
    [ProtoInclude(500, typeof(PT1000))]
    [ProtoInclude(600, typeof(PT100))]
    public abstract class TemperatureSensor : ITemperatureSensor
    {
        #region Members

        private string _Id = string.Empty;
        private string _Sn = string.Empty;

        /// <summary>
        /// Remains null until a subclass assigns it, so any reader of CaliData must handle null.
        /// </summary>
        private Dictionary<double, double> _caliData = null;

        #endregion

        #region Interface Implementations

        #region ITemperatureSensor Contract Interface

        public string Id
        {
            get { return _Id; }
            protected set
            {
                this._Id = value;
            }
        }

        public string Name { get; protected set; }

        public string OfficalName { get; protected set; }

        public string Sn
        {
            get { return _Sn; }
            protected set
            {
                this._Sn = value;
            }
        }

        public virtual double EMin { get; protected set; } /// The electical minimum

        public virtual double EMax { get; protected set; } /// The electrical maximum

        public double TMin { get; protected set; } /// The temperature minimum

        public double TMax { get; protected set; } /// The temperature maximum

        public int ElectricalUnitId { get; protected set; } /// The electrical unit ID

        public int TemperatureUnitId { get; protected set; } /// The temperature unit ID

        public bool IsTemperatureConvertible { get; protected set; } /// Indicate if the temperature sensor is convertible for Celsius
        #endregion

        #region ITemperatureSensor Mathematics Calculator Interfaces

        /// <summary>
        /// The temperature sensor converter. The calculated result is the convertion value
        /// in your target temperature unit.
        /// </summary>
        /// <param name="elecParam">electrical input param</param>
        /// <returns>temperature output </returns>
        public abstract double ConvertToTemperature(double elecParam);

        /// <summary>
        /// The temperature sensor converter. The calculated result is the convertion value
        /// in your target temperature unit.
        /// </summary>
        /// <param name="value">electrical input params</param>
        /// <returns>temperature output </returns>
        public abstract double ConvertToTemperature(params double[] value);

        /// <summary>
        /// Electrical value converter. The calculated result is your electrical value.
        /// </summary>
        /// <param name="celsius">Celsius value as calculation input parameter</param>
        /// <returns>Electrical value as calculation output</returns>
        public abstract double ConvertToElectrical(double celsius);

        public abstract double ConvertToElectrical(params double[] value);
        #endregion

        #endregion

        #region Other Members

        /// For those who plans to use database, you can bind the sensor to
        /// data entiry, so that when you do calculation based on sensor, you
        /// result have access to database info, or/and database can access
        /// sensor result, e.g. log sensor result.
        public object BindingSensorInfo { get; set; }

        #endregion

        public Dictionary<double, double> CaliData
        {
            get { return _caliData; }
            protected set
            {
                this._caliData = value;
            }
        }
        #region Constructors

        public TemperatureSensor(string id, string sn, string name, string officalName,
            double eMin, double eMax, int electricalUnitId,
            double tMin, double tMax, int temperatureUnitId, bool isConvertible)
        {
            this.Id = id;
            this.Sn = sn;
            this.Name = name;
            this.OfficalName = officalName;
            this.EMin = eMin;
            this.EMax = eMax;
            this.TMin = tMin;
            this.TMax = tMax;
            this.ElectricalUnitId = electricalUnitId;
            this.TemperatureUnitId = temperatureUnitId;
            this.IsTemperatureConvertible = isConvertible;
        }

        /// <summary>
        /// Without an id and serial number, both are set to empty strings rather than null.
        /// </summary>
        public TemperatureSensor(string name, string officalName,
           double eMin, double eMax, int electricalUnitId,
           double tMin, double tMax, int temperatureUnitId, bool isConvertible) :
            this(string.Empty, string.Empty, name, officalName, eMin, eMax, electricalUnitId,
            tMin, tMax, temperatureUnitId, isConvertible)
        {

        }

        /// <summary>
        /// Parameterless constructor for subclasses and serializers. Every value stays at its
        /// default, so Id and Sn are empty strings, Name is null and CaliData is null.
        /// </summary>
        protected TemperatureSensor()
        {

        }

        #endregion

        #region Other public

        public override string ToString()
        {
            // Returns an empty string in place of a null Name, so callers never get null from
            // ToString.
            return string.IsNullOrEmpty(this.Name) ? string.Empty : this.Name;
        }

        public override bool Equals(object obj)
        {
            TemperatureSensor otherTs = obj as TemperatureSensor;
            // Equality rests only on Name, compared ordinally and ignoring case. Id, Sn, ranges
            // and calibration data are not compared, and sensors of different subclasses count as
            // equal when their names match.
            if (obj == (object)this)
                return true;
            else if (otherTs != null)
                /// Although by default I set it to ignoring cases, you can
                /// do other comparision afterwards
                return string.Equals(otherTs.Name, this.Name,
                StringComparison.OrdinalIgnoreCase);
            else
                return false;
        }

        /// Need this to simplify implementation
        public void ChangeSensorName(string newName)
        {
            // Renaming changes how this sensor compares with others, because Equals and both
            // operators compare names.
            this.Name = newName;
        }

        public static bool operator ==(TemperatureSensor sensor1,
            TemperatureSensor sensor2)
        {
            // When either side is null, object.Equals decides, so two nulls compare equal and a
            // null never equals a sensor. Unlike Equals, this operator also requires both sensors
            // to have exactly the same runtime type, so a K and a T with the same name differ
            // here.
            if (object.Equals(sensor1, null) ||
                object.Equals(sensor2, null))
                return object.Equals(sensor1, sensor2);
            else if (sensor1.GetType() == sensor2.GetType())
                return sensor1.Equals(sensor2);
            else
                return false;
        }

        public static bool operator !=(TemperatureSensor sensor1,
            TemperatureSensor sensor2)
        {
            // Mirrors the == operator: null handling through object.Equals, then a type check,
            // then Equals on names. Any change to one operator has to be made in the other so that
            // != stays the exact negation of ==.
            if (object.Equals(sensor1, null) ||
                object.Equals(sensor2, null))
                return !object.Equals(sensor1, sensor2);
            else if (sensor1.GetType() == sensor2.GetType())
                return !sensor1.Equals(sensor2);
            else
                return true;
        }
        #endregion

        #region Doing Backward Compatible Job for this version

        /// <summary>
        /// Both out overloads only forward to the abstract converters, so afterCali always equals
        /// the return value. Subclasses may override them to report a calibrated reading
        /// separately.
        /// </summary>
        public virtual double ConvertToTemperature(double elecParam,
                          out double afterCali)
        {
            afterCali = this.ConvertToTemperature(elecParam);
            return afterCali;
        }

        public virtual double ConvertToTemperature(
            out double afterCali, params double[] value)
        {
            afterCali = this.ConvertToTemperature(value);
            return afterCali;
        }

        #endregion
        /// <summary>
        /// Holds a sensor together with a separate set of electrical and temperature limits. Its
        /// properties are independent copies of the values passed in and do not track the sensor's
        /// own EMin, EMax, TMin or TMax.
        /// </summary>
        public class TemperatureSensorInitialRangeInfos
        {
            public TemperatureSensor Sensor { get; set; }

            public double EMin { get; set; }

            public double EMax { get; set; }

            public double TMin { get; set; }

            public double TMax { get; set; }

            public TemperatureSensorInitialRangeInfos(TemperatureSensor sensor, double emin,
                double emax, double tmin, double tmax)
            {
                this.Sensor = sensor;
                this.EMin = emin;
                this.EMax = emax;
                this.TMin = tmin;
                this.TMax = tmax;
            }
        }
    }
}

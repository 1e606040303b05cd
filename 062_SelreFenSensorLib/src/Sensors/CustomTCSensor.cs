using System;
using System.Collections.Generic;

using SelreFen.SensorLib.Enums;

namespace SelreFen.SensorLib.Sensors
{
    /// <summary>
    /// A user's thermocouple: a base thermocouple corrected by an offset (ParamType 0, the
    /// offset in OffsetOrOrder) or by a polynomial of order OffsetOrOrder through the points in
    /// SensorParameter (ParamType 1).
    /// </summary>
    public class CustomTCSensor : TCStandardSensor
    {
        public CustomTCSensor()
        {
        }

        public CustomTCSensor(Guid id, string name, SensorType type, int electricalUnitId, int temperatureUnitId,
            double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note,
            byte paramType, string baseTCName, Dictionary<double, double> sensorParameter, double offsetOrOrder)
            : this(id, name, type, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note,
                  paramType, baseTCName, sensorParameter, offsetOrOrder, false)
        {
        }

        public CustomTCSensor(Guid id, string name, SensorType type, int electricalUnitId, int temperatureUnitId,
            double tmin, double tmax, DateTime calibrateDate, int indateDays, string sn, string note,
            byte paramType, string baseTCName, Dictionary<double, double> sensorParameter, double offsetOrOrder, bool isReadOnly)
            : base(id, name, type, electricalUnitId, temperatureUnitId, tmin, tmax, calibrateDate, indateDays, sn, note)
        {
            ParamType = paramType;
            BaseTCName = baseTCName;
            SensorParameter = sensorParameter ?? new Dictionary<double, double>();
            OffsetOrOrder = offsetOrOrder;
            IsReadOnly = isReadOnly;
        }

        public byte ParamType { get; set; }

        public double OffsetOrOrder { get; set; }
    }
}

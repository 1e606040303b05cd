using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.SPRTS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;

namespace VALBERA.Core.Module
{
    /// <summary>
    /// The sensor library of the device: the database in Profiles\SensorLib\Sensors.db and the
    /// conversion of a stored sensor into the sensor the channels compute with.
    /// </summary>
    public static class SensorInfosMgr
    {
        public static readonly string DataBasePath = FilePath.Profiles + @"\SensorLib\Sensors.db";

        /// <summary>
        /// Points the library at the device's database and makes its table.
        /// </summary>
        public static void InitializeSensorLib()
        {
            TableUUTSensor.DataBasePath = DataBasePath;
            TableUUTSensor.Initialize();
        }

        /// <summary>
        /// The sensor a stored record describes, bound to the record; null for a record whose
        /// base sensor is unknown.
        /// </summary>
        public static TemperatureSensor GetSensor(TemperatureSensorInfo info)
        {
            TemperatureSensor sensor = null;
            string id = info.Id.ToString();
            double tMin = ToCelsius(info.TMin, info.TemperatureUnitId);
            double tMax = ToCelsius(info.TMax, info.TemperatureUnitId);

            RTDSensor rtd = info as RTDSensor;
            SPRTSensor sprt = info as SPRTSensor;
            ITS_SR5Sensor sr5 = info as ITS_SR5Sensor;
            TCRStandardSensor tcr = info as TCRStandardSensor;
            CustomTCSensor custom = info as CustomTCSensor;
            TCStandardSensor stc = info as TCStandardSensor;
            if (rtd != null)
            {
                RTD baseRTD = RTD.GetRTDByOfficalName(rtd.BaseSensorName, false) ?? RTD.GetRTDByName(rtd.BaseSensorName, false);
                if (baseRTD != null && baseRTD.IsTemperatureConvertible)
                    sensor = new RTD(id, info.SN, info.Name, baseRTD.OfficalName, rtd.R0, baseRTD.A, baseRTD.B, baseRTD.C, tMin, tMax);
            }
            else if (sprt != null)
            {
                sensor = new SPRTEquation(id, info.SN, info.Name, info.Name, info.TemperatureUnitId, tMin, tMax,
                    sprt.Rtp, sprt.W660_323, sprt.a, sprt.b, sprt.c, sprt.d, sprt.a4, sprt.b4);
            }
            else if (sr5 != null)
            {
                sensor = new ITS_SR5(id, info.SN, info.Name, info.Name, info.TemperatureUnitId, 0, 0, tMin, tMax, sr5.Rtp, sr5.a5, sr5.b5);
            }
            else if (tcr != null)
            {
                TC baseTC = TC.GetTCByName(tcr.BaseTCName);
                if (baseTC != null)
                    sensor = new StandardTC_R(id, info.SN, info.Name, baseTC, tcr.CoefficientCorrectionValues);
            }
            else if (custom != null)
            {
                TC baseTC = TC.GetTCByName(custom.BaseTCName);
                if (baseTC != null)
                    sensor = new CustomTC(id, info.SN, info.Name, baseTC, custom.ParamType, custom.SensorParameter, custom.OffsetOrOrder);
            }
            else if (stc != null)
            {
                TC baseTC = TC.GetTCByName(stc.BaseTCName);
                if (baseTC != null)
                    sensor = new StandardTC(id, info.SN, info.Name, baseTC, stc.SensorParameter);
            }
            if (sensor != null)
                sensor.BindingSensorInfo = info;
            return sensor;
        }

        private static double ToCelsius(double value, int unitId)
        {
            Unit unit = Units.GetUnitById(unitId);
            return unit == null ? value : Unit.Convert(value, unit, TemperatureUnit.C);
        }
    }
}

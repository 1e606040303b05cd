/*
 * Keeps the calculator's sensor choice as static state backed by a profile file. The static
 * constructor loads the type, name and check value on first use of the class. Each property setter
 * writes to the profile only when the value actually changes. GetSensor turns the stored type and
 * name into a sensor object: type 0 looks up a thermocouple, type 1 an RTD, and type 2 a sensor
 * from the sensor database.
 */
using System;
using VALBERA.Core;
using VALBERA.Core.Module;
using SelreFen.IO.Profile;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib;

namespace VALBERA.App.ThermalCalculator
{
    public class ThermalSettings
    {

        #region Private Fields

        private static iProfile _profile = null;

        /// <summary>
        /// 0x80 is 128, the same default the static constructor passes when the profile has no
        /// SensorCheck entry.
        /// </summary>
        private static int _sensorCheck = 0x80;

        /// <summary>
        /// GetSensor also accepts 2, which looks the name up in the sensor database.
        /// </summary>
        private static int _sensorType = 1;  //默认为PT 0为TC 1为RTD
        private static string _sensorName = "PT100(385)";  //默认名称

        #endregion


        #region Property

        private static iProfile Profile
        {
            get
            {
                // The profile object is created on first access and then reused by every read and
                // write.
                if (_profile == null)
                    _profile = new iProfile(string.Format(@"{0}\ThermalSettings.config", FilePath.Profiles_Config));
                return _profile;
            }
        }

        public static int SensorCheckUse
        {
            get { return ThermalSettings._sensorCheck; }
            set
            {
                if (ThermalSettings._sensorCheck != value)
                {
                    ThermalSettings._sensorCheck = value;
                    // The value is stored as its decimal string, which the static constructor
                    // parses back with int.Parse.
                    Profile.SetValue("Sensor", "SensorCheck", value.ToString());
                }
            }
        }

        public static int iSensorType
        {
            get { return ThermalSettings._sensorType; }
            set
            {
                if (ThermalSettings._sensorType != value)
                {
                    ThermalSettings._sensorType = value;
                    Profile.SetValue("Sensor", "SensorType", value);
                }
            }

        }

        public static string SensorName
        {
            get { return ThermalSettings._sensorName; }
            set
            {
                if (value != ThermalSettings._sensorName)
                {
                    ThermalSettings._sensorName = value;
                    Profile.SetValue("Sensor", "SensorName", value);
                }
            }
        }



        #endregion


        static ThermalSettings()
        {
            // One try block covers all three reads. If SensorType holds something like "abc",
            // int.Parse throws, the name and check lines never run, and all three fields keep
            // their initial values.
            try
            {
                _sensorType = int.Parse(ThermalSettings.Profile.GetValue("Sensor", "SensorType", "1"));
                _sensorName = ThermalSettings.Profile.GetValue("Sensor", "SensorName", "PT100(385)");
                _sensorCheck = int.Parse(ThermalSettings.Profile.GetValue("Sensor", "SensorCheck", "128"));
            }
            catch { }

        }


        /// <summary>
        /// 获得探头
        /// </summary>
        /// <returns></returns>
        public static TemperatureSensor GetSensor()
        {
            TemperatureSensor sensor = null;
            // Any type other than 0, 1 or 2 matches no case, so the method returns null.
            switch (ThermalSettings.iSensorType)
            {
                case 0:
                    // An unknown thermocouple name falls back to type K rather than returning
                    // null.
                    sensor = TC.GetTCByName(ThermalSettings.SensorName);
                    if (sensor == null)
                    {
                        sensor = TC.K;
                    }
                    break;

                case 1:
                    sensor = RTD.GetRTDByName(ThermalSettings.SensorName, false);
                    if (sensor == null)
                    {
                        sensor = RTD.Pt100_385;
                    }
                    break;
                case 2:
                    if (sensor == null)
                    {
                        // The search is filtered by the stored name. Only a result whose name
                        // equals it, ignoring case, is used, and the first such match wins.
                        SearchCondition condition = new SearchCondition();
                        condition.SearchAll = false;
                        condition.IsReadOnlyEnable = true;
                        condition.IsReadOnly = false;
                        condition.SensorString = ThermalSettings.SensorName;

                        var sensorInfos = TableUUTSensor.GetSensorInfo(condition);

                        TemperatureSensorInfo targetSensorInfo = null;
                        foreach (var item in sensorInfos)
                        {
                            if (item.Name.Equals(ThermalSettings.SensorName, StringComparison.OrdinalIgnoreCase))
                            {
                                targetSensorInfo = TableUUTSensor.GetSensor(item.Id);
                                break;
                            }
                        }
                        // Unlike cases 0 and 1, this case has no fallback: when nothing matches,
                        // the method returns null.
                        if (targetSensorInfo != null)
                        {
                            sensor = SensorInfosMgr.GetSensor(targetSensorInfo);
                        }
                    }
                    break;
            }

            return sensor;
        }

    }
}

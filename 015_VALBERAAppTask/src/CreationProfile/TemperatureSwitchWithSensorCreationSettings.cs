/*
 * Holds the settings for creating a TemperatureSwitch task that reads temperature through a TC or
 * RTD sensor. The profile-bound properties store plain values. The TSensor and CJCSensor getters
 * turn the stored names and serial numbers into TemperatureSensor objects, each with its own
 * fallback chain. The constructor passes the category and input range to the base class. TIProfile
 * is a ready-made default instance built through that same constructor.
 */
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using VALBERA.Core.Module;
using System;
using VALBERA.Module.Common;
using VALBERA.Module.Temperature;
using System.Collections.Generic;
using VALBERA.Documenting;
using VALBERA.Module;
using VALBERA.Documenting.Common;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.Module.ChannelConfigs;
using SelreFen.Formulae.Temperature;

namespace VALBERA.App.Task.CreationProfile
{
    public class TemperatureSwitchWithSensorCreationSettings : CreationSettings
    {

        #region Props
        /// <summary>
        /// Field default is 0.01, but the constructor always overwrites it; TIProfile passes 0.5.
        /// </summary>
        [iProfileBinding]
        public double Accuracy
        {
            get
            {
                return this._accuracy;
            }
            set
            {
                this._accuracy = value;
            }
        }

        /// <summary>
        /// Chooses the branch in TSensor: true resolves TSensorName through the TC library, false
        /// searches the sensor table for an RTD.
        /// </summary>
        [iProfileBinding]
        public bool IsTC
        {
            get
            {
                return this._isTC;
            }
            set
            {
                this._isTC = value;
            }
        }

        [iProfileBinding]
        public Wires Wire
        {
            get
            {
                return this._wire;
            }
            set
            {
                this._wire = value;
            }
        }

        /// <summary>
        /// TSensorName and TSensorSN must both match a table entry, ignoring case, for the RTD
        /// branch of TSensor to use it; the TC branch ignores the serial number.
        /// </summary>
        [iProfileBinding]
        public String TSensorName
        {
            get
            {
                return this._tSensorName;
            }
            set
            {
                this._tSensorName = value;
            }
        }
        [iProfileBinding]
        public String TSensorSN
        {
            get
            {
                return this._tSensorSN;
            }
            set
            {
                this._tSensorSN = value;
            }
        }
        /// <summary>
        /// Field default is IceWater, but the constructor always sets it from its argument;
        /// TIProfile uses EnableInner.
        /// </summary>
        [iProfileBinding]
        public CJCType CJCType
        {
            get
            {
                return this._CJCType;
            }
            set
            {
                this._CJCType = value;
            }
        }

        /// <summary>
        /// The constructor does not set this, so a new instance starts at the field default of
        /// false.
        /// </summary>
        [iProfileBinding]
        public bool InnerCJCEnable
        {
            get
            {
                return this._InnerCJCEnable;
            }
            set
            {
                this._InnerCJCEnable = value;
            }
        }

        [iProfileBinding]
        public float CjcFixedValue
        {
            get
            {
                return _cjcFixedValue;
            }
            set
            {
                _cjcFixedValue = value;
            }
        }
        /// <summary>
        /// CJCSensorName and CJCSensorSN feed only the CJCSensor getter, which uses the same
        /// name-plus-serial table match as TSensor's RTD branch.
        /// </summary>
        [iProfileBinding]
        public String CJCSensorName
        {
            get
            {
                return this._CJCSensorName;
            }
            set
            {
                this._CJCSensorName = value;
            }
        }
        [iProfileBinding]
        public String CJCSensorSN
        {
            get
            {
                return this._CJCSensorSN;
            }
            set
            {
                this._CJCSensorSN = value;
            }
        }
        [iProfileBinding]
        public double SetPoint
        {
            get
            {
                return this._setPoint;
            }
            set
            {
                this._setPoint = value;
            }
        }
        [iProfileBinding]
        public SwitchCategory SwitchCateGory
        {
            get
            {
                return this._switchCateGory;
            }
            set
            {
                this._switchCateGory = value;
            }
        }

        [iProfileBinding]
        public SwitchSetActionType SetActionType
        {
            get
            {
                return this._setActionType;
            }
            set
            {
                this._setActionType = value;
            }
        }

        /// <summary>
        /// DeadbandMin and DeadbandMax are stored as given, with no check that min does not exceed
        /// max.
        /// </summary>
        [iProfileBinding]
        public double DeadbandMin
        {
            get
            {
                return this._deadbandMin;
            }
            set
            {
                this._deadbandMin = value;
            }
        }

        [iProfileBinding]
        public double DeadbandMax
        {
            get
            {
                return this._deadbandMax;
            }
            set
            {
                this._deadbandMax = value;
            }
        }
        /// <summary>
        /// Recomputed on every read with nothing cached, so each access may query the sensor table
        /// again.
        /// </summary>
        public TemperatureSensor TSensor
        {
            get
            {
                TemperatureSensor sensor = null;
                if (this.IsTC)
                {
                    // Any TC name the library does not recognise, including null or empty, falls
                    // back to TC.K.
                    sensor = TC.GetTCByName(this.TSensorName);
                    if (sensor == null)
                        sensor = TC.K;
                }
                else
                {
                    // Narrows the query to RTD entries matching the name string, with the
                    // read-only filter turned on and set to false.
                    SearchCondition condition = new SearchCondition();
                    condition.SearchAll = false;
                    condition.IsReadOnlyEnable = true;
                    condition.IsReadOnly = false;

                    condition.SensorString = TSensorName;
                    condition.Types.Add(SelreFen.SensorLib.Enums.SensorType.RTD);

                    List<TemperatureSensorInfo> sensors = TableUUTSensor.GetSensorInfo(condition);
                    TemperatureSensorInfo sensorInfo = null;
                    // The first entry whose name and serial both match case-insensitively wins,
                    // and its full record is fetched again by Id.
                    foreach (TemperatureSensorInfo s in sensors)
                    {
                        if (s.Name.Equals(TSensorName, StringComparison.OrdinalIgnoreCase) && s.SN.Equals(TSensorSN, StringComparison.OrdinalIgnoreCase))
                        {
                            sensorInfo = TableUUTSensor.GetSensor(s.Id);
                            break;
                        }
                    }
                    // Fallback order is table record, then library RTD by name, then Pt100_385.
                    // For example, a name of "Pt100_385" whose serial is not in the table resolves
                    // through GetRTDByName.
                    if (sensorInfo != null)
                        sensor = SensorInfosMgr.GetSensor(sensorInfo);

                    if (sensor == null)
                        sensor = RTD.GetRTDByName(TSensorName, false);
                    if (sensor == null)
                        sensor = RTD.Pt100_385;
                }
                return sensor;
            }
        }

        /// <summary>
        /// Always uses the RTD table and library lookup, whatever IsTC says; there is no TC branch
        /// here.
        /// </summary>
        public TemperatureSensor CJCSensor
        {
            get
            {
                TemperatureSensor sensor = null;

                SearchCondition condition = new SearchCondition();
                condition.SearchAll = false;
                condition.IsReadOnlyEnable = true;
                condition.IsReadOnly = false;

                // TIProfile leaves the CJC name and serial empty, so this lookup goes on to
                // GetRTDByName("") and then to Pt100_385 if that returns null.
                condition.SensorString = CJCSensorName;
                condition.Types.Add(SelreFen.SensorLib.Enums.SensorType.RTD);

                List<TemperatureSensorInfo> sensors = TableUUTSensor.GetSensorInfo(condition);
                TemperatureSensorInfo sensorInfo = null;
                foreach (TemperatureSensorInfo s in sensors)
                {
                    if (s.Name.Equals(CJCSensorName, StringComparison.OrdinalIgnoreCase) && s.SN.Equals(CJCSensorSN, StringComparison.OrdinalIgnoreCase))
                    {
                        sensorInfo = TableUUTSensor.GetSensor(s.Id);
                        break;
                    }
                }
                if (sensorInfo != null)
                    sensor = SensorInfosMgr.GetSensor(sensorInfo);

                if (sensor == null)
                    sensor = RTD.GetRTDByName(CJCSensorName, false);
                if (sensor == null)
                    sensor = RTD.Pt100_385;

                return sensor;
            }
        }
        #endregion
        #region 变量
        /// <summary>
        /// The constructor overwrites every field except _wire, _InnerCJCEnable and
        /// _switchCateGory, which keep these initial values.
        /// </summary>
        private double _accuracy = 0.01;
        private Boolean _isTC = false;
        private Wires _wire = Wires.Four;
        private CJCType _CJCType = CJCType.IceWater;
        private bool _InnerCJCEnable = false;
        private float _cjcFixedValue = 0;
        private string _tSensorName;
        private string _tSensorSN;
        private string _CJCSensorName;
        private string _CJCSensorSN;
        private double _setPoint;
        private SwitchCategory _switchCateGory;
        private SwitchSetActionType _setActionType;
        private double _deadbandMin;
        private double _deadbandMax;

        #endregion
        #region 构造函数/校准设置
        /// <summary>
        /// Sets everything through the properties after the base call has fixed the category to
        /// TemperatureSwitch and stored the input range, digits and unit id.
        /// </summary>
        public TemperatureSwitchWithSensorCreationSettings(String name,
            Double inputLRV, Double inputURV, Int32 inputDigits, Int32 inputUnitId,
            double setPoint, SwitchSetActionType setActionType, double deadBandMin, double deadBandMax, double accuracy,
            Boolean isTC, String sensorName, String sensorSN, float cjcFixed, CJCType cjcType, String cjcSensorName, String cjcSensorSN)
            : base(InstrumentCategory.TemperatureSwitch, name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0)
        {
            this.IsTC = isTC;
            this.TSensorName = sensorName;
            this.TSensorSN = sensorSN;
            this.CjcFixedValue = cjcFixed;
            this.CJCType = cjcType;
            this.CJCSensorName = cjcSensorName;
            this.CJCSensorSN = cjcSensorSN;
            this.DeadbandMin = deadBandMin;
            this.DeadbandMax = deadBandMax;
            this.Accuracy = accuracy;
            this.SetPoint = setPoint;
            this.SetActionType = setActionType;
        }


        #endregion
        #region 创建规范
        /// <summary>
        /// Built by the static initializer, which reads RTD.Pt100_385 at that point. It gives a
        /// 0–10 °C input with 6 digits, a setpoint of 5, a DeadbandInRange action with a deadband
        /// of 0 to 0.1 (a float literal widened to double), an accuracy of 0.5 and the library
        /// Pt100_385 as the sensor.
        /// </summary>
        public static TemperatureSwitchWithSensorCreationSettings TIProfile = new TemperatureSwitchWithSensorCreationSettings(
            "TSWS-000", 0, 10, 6, TemperatureUnit.C.Id,
            5, SwitchSetActionType.DeadbandInRange, 0.0, 0.1f, 0.5,
            false, RTD.Pt100_385.Name, RTD.Pt100_385.Sn, 0, CJCType.EnableInner, "", "");
        #endregion
    }
}

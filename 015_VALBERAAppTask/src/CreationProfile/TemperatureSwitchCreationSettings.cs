/*
 * Holds the settings used to create a temperature switch test: set point, direction of action,
 * deadband limits, accuracy, measuring sensor and cold-junction compensation source. Its values
 * sit in properties marked with iProfileBinding. The constructor hands category TemperatureSwitch,
 * range, digits and unit to the base class and copies the rest into these properties. TSensor and
 * CJCSensor rebuild a TemperatureSensor on every read, searching the sensor library first and then
 * falling back to built-in thermocouple or RTD tables. TIProfile is a shared static default
 * instance.
 */
using System;
using SelreFen.IO.Profile;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using TCS = SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task.CreationProfile {
    public class TemperatureSwitchCreationSettings : CreationSettings {
        /// <summary>
        /// Fields without initializers start at 0, null or the enum's zero value until the
        /// constructor or a setter writes them.
        /// </summary>
        private double _setPoint;
        private string _tSensorName;
        private string _tSensorSN;
        private string _CJCSensorName;
        private string _CJCSensorSN;
        /// <summary>
        /// The constructor never sets the switch category, so it stays at the enum's zero value
        /// unless assigned later.
        /// </summary>
        private VALBERA.Module.Common.SwitchCategory _switchCateGory;
        private SwitchSetActionType _setActionType;
        /// <summary>
        /// The deadband bounds are stored as given. Nothing here checks that DeadbandMin is not
        /// above DeadbandMax.
        /// </summary>
        private double _deadbandMin;
        private double _deadbandMax;

        /// <summary>
        /// The constructor always overwrites this default with its cjcType argument.
        /// </summary>
        private VALBERA.Module.ChannelConfigs.CJCType _CJCType = VALBERA.Module.ChannelConfigs.CJCType.Sensor;
        [iProfileBinding()]
        public VALBERA.Module.ChannelConfigs.CJCType CJCType {
            get {
                return _CJCType;
            }
            set {
                _CJCType = value;
            }
        }

        /// <summary>
        /// Unlike in the indicator settings, this is not a constructor parameter, so it stays false
        /// until set.
        /// </summary>
        private bool _InnerCJCEnable = false;
        [iProfileBinding()]
        public bool InnerCJCEnable {
            get {
                return _InnerCJCEnable;
            }
            set {
                _InnerCJCEnable = value;
            }
        }

        /// <summary>
        /// Filled by the constructor's cjcFixed argument, which it writes straight to the field.
        /// </summary>
        private float _cjcFixedValue = 0; 
        [iProfileBinding()]
        public float CjcFixedValue {
            get {
                return _cjcFixedValue;
            }
            set {
                _cjcFixedValue = value;
            }
        }


        [iProfileBinding()]
        public double SetPoint {
            get {
                return this._setPoint;
            }
            set {
                this._setPoint = value;
            }
        }

        [iProfileBinding()]
        public string CJCSensorName {
            get {
                return _CJCSensorName;
            }
            set {
                _CJCSensorName = value;
            }
        }

        [iProfileBinding()]
        public string CJCSensorSN {
            get {
                return _CJCSensorSN;
            }
            set {
                _CJCSensorSN = value;
            }
        }

        [iProfileBinding()]
        public VALBERA.Module.Common.SwitchCategory SwitchCateGory {
            get {
                return this._switchCateGory;
            }
            set {
                this._switchCateGory = value;
            }
        }

        /// <summary>
        /// Taken from the constructor's setActionType argument; TIProfile uses Increasing.
        /// </summary>
        [iProfileBinding()]
        public SwitchSetActionType SetActionType {
            get {
                return this._setActionType;
            }
            set {
                this._setActionType = value;
            }
        }

        [iProfileBinding()]
        public double DeadbandMin {
            get {
                return this._deadbandMin;
            }
            set {
                this._deadbandMin = value;
            }
        }

        [iProfileBinding()]
        public double DeadbandMax {
            get {
                return this._deadbandMax;
            }
            set {
                this._deadbandMax = value;
            }
        }

        private double _accuracy = 0.01;
        [iProfileBinding()]
        public double Accuracy {
            get {
                return _accuracy;
            }
            set {
                _accuracy = value;
            }
        }

        private bool _isTC = false;
        [iProfileBinding()]
        public bool IsTC {
            get {
                return _isTC;
            }
            set {
                _isTC = value;
            }
        }

        /// <summary>
        /// Defaults to four wires, whereas the indicator settings default to two. It is not a
        /// constructor parameter.
        /// </summary>
        private VALBERA.Module.Common.Wires _wire = VALBERA.Module.Common.Wires.Four;
        [iProfileBinding()]
        public VALBERA.Module.Common.Wires Wire {
            get {
                return _wire;
            }
            set {
                _wire = value;
            }
        }

        [iProfileBinding()]
        public string TSensorName {
            get {
                return _tSensorName;
            }
            set {
                _tSensorName = value;
            }
        }

        [iProfileBinding()]
        public string TSensorSN {
            get {
                return _tSensorSN;
            }
            set {
                _tSensorSN = value;
            }
        }

        /// <summary>
        /// Same resolution as in the indicator settings: thermocouple table when IsTC is true,
        /// otherwise library record, RTD table by name, then Pt100_385. The result is recomputed on
        /// every read.
        /// </summary>
        public TemperatureSensor TSensor {
            get {
                TemperatureSensor sensor = null;

                if (IsTC) {
                    // A null result falls back to the type K thermocouple.
                    sensor = TCS.TC.GetTCByName(TSensorName);
                    if (sensor == null) {
                        sensor = TCS.TC.K;
                    }
                }
                else {
                    // Restricts the library search to temperature sensors matching the stored
                    // name, with the read-only filter enabled and set to false.
                    SearchCondition sc = new SearchCondition();
                    sc.SearchAll = false;
                    sc.IsReadOnlyEnable = true;
                    sc.IsReadOnly = false;
                    sc.SensorString = TSensorName;
                    sc.Types.Add(SelreFen.SensorLib.Enums.SensorType.Temperature);
                    var list = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensorInfo(
                        sc);
                    TemperatureSensorInfo sensorinfo = null;
                    foreach (TemperatureSensorInfo info in list) {
                        // Name and serial must both match, ignoring case, and the first match
                        // wins. A null TSensorSN never matches, since string.Equals returns false
                        // for a null argument.
                        if (info.Name.Equals(this.TSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(this.TSensorSN, StringComparison.OrdinalIgnoreCase)) {
                            sensorinfo = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(info.Id);
                            break;
                        }
                    }
                    // The record becomes a sensor object only when a match was found. Otherwise
                    // sensor is still null and the following checks take over.
                    if(sensorinfo != null )
                        sensor = VALBERA.Core.Module.SensorInfosMgr.GetSensor(sensorinfo);
                    if (sensor == null) {
                        sensor = RTD.GetRTDByName(TSensorName);
                    }
                    if (sensor == null) {
                        sensor = RTD.Pt100_385;
                    }
                }

                return sensor;
            }
        }

        /// <summary>
        /// Resolves the cold-junction sensor by the same library, RTD table and Pt100_385 order,
        /// keyed on CJCSensorName and CJCSensorSN. It has no thermocouple branch and reads none of
        /// the other CJC settings.
        /// </summary>
        public TemperatureSensor CJCSensor {
            get {
                TemperatureSensor sensor = null;

                SearchCondition sc = new SearchCondition();
                sc.SearchAll = false;
                sc.IsReadOnlyEnable = true;
                sc.IsReadOnly = false;
                sc.SensorString = CJCSensorName;
                sc.Types.Add(SelreFen.SensorLib.Enums.SensorType.Temperature);
                var list = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensorInfo(
                    sc);
                TemperatureSensorInfo sensorinfo = null;
                foreach (TemperatureSensorInfo info in list) {
                    // As for TSensor, a record counts only when both name and serial match,
                    // ignoring case.
                    if (info.Name.Equals(this.CJCSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(this.CJCSensorSN, StringComparison.OrdinalIgnoreCase)) {
                        sensorinfo = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(info.Id);
                        break;
                    }
                }
                if (sensorinfo != null)
                    sensor = VALBERA.Core.Module.SensorInfosMgr.GetSensor(sensorinfo);
                if (sensor == null) {
                    sensor = RTD.GetRTDByName(CJCSensorName);
                }
                if (sensor == null) {
                    sensor = RTD.Pt100_385;
                }
                return sensor;
            }
        }

        /// <summary>
        /// The last five base arguments are zero. Unlike the indicator constructor, it takes no
        /// inner-CJC argument, and it sets neither the switch category nor the wire count.
        /// </summary>
        public TemperatureSwitchCreationSettings(string name,
                                                                       double inputLRV,
                                                                       double inputURV,
                                                                       int inputDigits,
                                                                       int inputUnitId,

                                                                       double setPoint,
                                                                       SwitchSetActionType setActionType,
                                                                       double deadBandMin,
                                                                       double deadBandMax,
                                                                       double accuracy,
                                                                       bool isTC,
                                                                       string sensorName,
                                                                       string sensorSN,
                                                                       float cjcFixed,
                                                                    VALBERA.Module.ChannelConfigs.CJCType cjcType,
                                                                   string cjcSensorName,
                                                                   string cjcSensorSN
                                                                       )
            : base(InstrumentCategory.TemperatureSwitch, name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0) {
            this.DeadbandMin = deadBandMin;
            this.DeadbandMax = deadBandMax;
            this.Accuracy = accuracy;
            this.SetPoint = setPoint;
            this.SetActionType = setActionType;

            // These CJC assignments and the sensor assignments below touch separate fields, so
            // their order has no effect on the result.
            this.CJCType = cjcType;
            _cjcFixedValue = cjcFixed;
            this.CJCSensorName = cjcSensorName;
            this.CJCSensorSN = cjcSensorSN;

            // Accuracy is assigned a second time from the same argument, so it ends up equal to
            // accuracy.
            this.Accuracy = accuracy;
            this.IsTC = isTC;
            this.TSensorName = sensorName;
            this.TSensorSN = sensorSN;
        }
        /// <summary>
        /// Default: range 0 to 10 degrees Celsius, 6 digits, set point 5.0 on increasing action,
        /// deadband 0 to 0.1F and accuracy 0.5. It uses the Pt100_385 resistance sensor and fixed
        /// CJC at 0. The 0.1F is a float widened to double, so DeadbandMax holds about
        /// 0.100000001490116, not exactly 0.1.
        /// </summary>
        public static TemperatureSwitchCreationSettings TIProfile = new TemperatureSwitchCreationSettings(
            "TSW-000", 0.0D, 10.0D, 6, TemperatureUnit.C.Id, 5.0D, SwitchSetActionType.Increasing, 0, 0.1F, 0.5,
            false, RTD.Pt100_385.Name, RTD.Pt100_385.Sn, 0,VALBERA.Module.ChannelConfigs.CJCType.Fixed, "","");

    
    }

}

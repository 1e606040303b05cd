/*
 * Holds the settings used to create a temperature indicator that is read through a sensor, and
 * turns the stored sensor names into sensor objects. Stored values sit in plain properties marked
 * with iProfileBinding. The constructor hands the instrument category, range, digits and unit to
 * the base class, then copies its other arguments into those properties. TSensor and CJCSensor
 * build a TemperatureSensor on every read: they search the sensor library first and then fall back
 * to built-in tables, so they end with a built-in default rather than null. TIProfile is a shared
 * static default instance.
 */
using System;
using SelreFen.IO.Profile;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using TCS = SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;

namespace VALBERA.App.Task.CreationProfile {
    public class TIndicatorWithSensorCreationSettings : CreationSettings {
        /// <summary>
        /// Selects the path TSensor takes. True looks the name up among thermocouple types; false
        /// searches the sensor library and then the RTD table.
        /// </summary>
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
        /// Not a constructor parameter, so every instance starts with two wires until the property
        /// is set.
        /// </summary>
        private VALBERA.Module.Common.Wires _wire = VALBERA.Module.Common.Wires.Two;
        [iProfileBinding()]
        public VALBERA.Module.Common.Wires Wire {
            get {
                return _wire;
            }
            set {
                _wire = value;
            }
        }

        private string _tSensorName;
        [iProfileBinding()]
        public string TSensorName {
            get {
                return _tSensorName;
            }
            set {
                _tSensorName = value;
            }
        }

        private string _tSensorSN;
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
        /// The constructor always overwrites this default with its cjcType argument.
        /// </summary>
        private VALBERA.Module.ChannelConfigs.CJCType _CJCType =  VALBERA.Module.ChannelConfigs.CJCType.Sensor;
        [iProfileBinding()]
        public VALBERA.Module.ChannelConfigs.CJCType CJCType {
            get {
                return _CJCType;
            }
            set {
                _CJCType = value;
            }
        }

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

        /// <summary>
        /// Overwritten by the constructor's accuracy argument.
        /// </summary>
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


        private string _CJCSensorName;
        [iProfileBinding()]
        public string CJCSensorName {
            get {
                return _CJCSensorName;
            }
            set {
                _CJCSensorName = value;
            }
        }

        private string _CJCSensorSN;
        [iProfileBinding()]
        public string CJCSensorSN {
            get {
                return _CJCSensorSN;
            }
            set {
                _CJCSensorSN = value;
            }
        }
        /// <summary>
        /// Nothing is cached. Every read runs the library query again and builds the result anew.
        /// </summary>
        public TemperatureSensor TSensor{
            get {
                TemperatureSensor sensor = null;

                if (IsTC) {
                    // When this lookup yields null, the type K thermocouple is used instead.
                    sensor = TCS.TC.GetTCByName(TSensorName);
                    if (sensor == null) {
                        sensor = TCS.TC.K;
                    }
                }
                else {
                    // The search asks only for temperature sensors matching the stored name, with
                    // the read-only filter enabled and set to false.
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
                        // A record counts only if both name and serial number match, ignoring
                        // case, and the first such record wins. A null TSensorSN never matches,
                        // because string.Equals returns false for a null argument, so control
                        // moves on to the RTD fallbacks.
                        if (info.Name.Equals(this.TSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(this.TSensorSN, StringComparison.OrdinalIgnoreCase)) {
                            // Only the matching record is fetched in full, by its Id.
                            sensorinfo = SelreFen.SensorLib.DataAccess.TableUUTSensor.GetSensor(info.Id);
                            break;
                        }
                    }
                    if(sensorinfo != null )
                        sensor = VALBERA.Core.Module.SensorInfosMgr.GetSensor(sensorinfo);
                    // Fallback order for resistance sensors is library record, then the built-in
                    // RTD table by name, then Pt100_385. For example, a name absent from the
                    // library but known to RTD.GetRTDByName yields that table entry.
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
        /// Follows the same library, RTD table and Pt100_385 order as TSensor's resistance path,
        /// keyed on CJCSensorName and CJCSensorSN. It does not read CJCType, InnerCJCEnable or
        /// IsTC.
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
        /// The last five base arguments are passed as zero.
        /// </summary>
        public TIndicatorWithSensorCreationSettings(string name,
                                                                               double inputLRV,
                                                                               double inputURV,
                                                                               int inputDigits,
                                                                               int inputUnitId,
                                                                                double accuracy,
                                                                                bool isTC,
                                                                               string sensorName,
                                                                               string sensorSN,
                                                                               bool isInnerCjc,
                                                                               float cjcFixed,
                                                                               VALBERA.Module.ChannelConfigs.CJCType  cjcType,
                                                                               string cjcSensorName,
                                                                               string cjcSensorSN)
            : base( VALBERA.Documenting.Common.InstrumentCategory.TIndicator, name, inputLRV, inputURV, inputDigits, inputUnitId, 0, 0, 0, 0, 0) {
            this.Accuracy = accuracy;
            this.IsTC = isTC;
            this.TSensorName = sensorName;
            this.TSensorSN = sensorSN;
            this.InnerCJCEnable = isInnerCjc;
            this.CJCType = cjcType;
            // Writes the field directly; since the setter only assigns, this has the same effect
            // as using the property.
            _cjcFixedValue = cjcFixed;
            this.CJCSensorName = cjcSensorName;
            this.CJCSensorSN = cjcSensorSN;
        }
        /// <summary>
        /// Default: range 0 to 100 degrees Celsius, 4 digits and accuracy 0.01, with the Pt100_385
        /// resistance sensor given by its own name and serial. CJC is fixed at 0 with empty CJC
        /// sensor names. The field is public and mutable, so every reader of TIProfile gets this
        /// same instance until it is reassigned.
        /// </summary>
        public static TIndicatorWithSensorCreationSettings TIProfile = new TIndicatorWithSensorCreationSettings(
            "TIS-000", 0.0D, 100.0D, 4, TemperatureUnit.C.Id,0.01, false, RTD.Pt100_385.Name, RTD.Pt100_385.Sn,false,0,VALBERA.Module.ChannelConfigs.CJCType.Fixed,"","");
    
    }

}

/*
 * Holds the creation settings for a temperature transmitter that measures through a sensor. On top
 * of the base CreationSettings it adds accuracy, cold-junction, wiring, transmitter-type and HART
 * process data, plus separate mA and V output ranges. The constructor passes the instrument
 * category, ranges, digits, units and transfer function to the base and stores everything else in
 * its own properties. TSensor and CJCSensor are not stored values: each read builds a sensor
 * object from the stored names and serial numbers, querying the sensor table first and then
 * falling back to built-in thermocouple or RTD definitions.
 */
using System;
using System.Collections.Generic;
using SelreFen.IO.Profile;
using VALBERA.Documenting.Common;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;

using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;

using SelreFen.SensorLib;
using SelreFen.SensorLib.Enums;
using SelreFen.SensorLib.DataAccess;

using VALBERA.Core.Module;

namespace VALBERA.App.Task.CreationProfile
{
    public class TemperatureTransmitterWithSensorCreationSettings: CreationSettings
    {
        /// <summary>
        /// Shared default profile: a 0 to 100 input in TemperatureUnit.C with 6 digits, mapped
        /// linearly to a 4 to 20 mA output, with mA range 4 to 20, V range 0 to 12, accuracy 0.1
        /// and an internal cold junction with a fixed value of 0. It is a single static instance,
        /// so any change made through its setters is seen by every user of TIProfile.
        /// </summary>
        static public TemperatureTransmitterWithSensorCreationSettings TIProfile = new TemperatureTransmitterWithSensorCreationSettings("TT-000", 0, 100, 6, SelreFen.Application.Core.TemperatureUnit.C.Id,
            4, 20, 6, SelreFen.Application.Core.ElectricUnit.mA.Id, 4, 20, 0, 12, 0.1, XferFunType.Linear, TransmitterType.Other, HARTProcessType.Temperature, 0, CJCType.Internal, "", "");

        /// <summary>
        /// The constructor always overwrites accuracy, CJC type, fixed CJC value, transmitter type
        /// and HART type. These initializers therefore only matter for IsTC, Wire and
        /// InnerCJCEnable, which start as false, four wires and false.
        /// </summary>
        private double _accuracy = 0.01;
        private bool _isTC = false;
        private Wires _wire = Module.Common.Wires.Four;
        private CJCType _CJCType = Module.ChannelConfigs.CJCType.Internal;
        private bool _InnerCJCEnable = false;
        private float _cjcFixedValue = 0;
        private TransmitterType _tmType = TransmitterType.Other;
        private HARTProcessType _hType = HARTProcessType.Temperature;

        /// <summary>
        /// outputDiaits goes to the base as the output digit count, and xferType goes as its
        /// integer value. IsTC, Wire, InnerCJCEnable, TSensorName and TSensorSN are not parameters,
        /// so a new instance keeps their defaults, with TSensorName and TSensorSN null, until they
        /// are assigned.
        /// </summary>
        public TemperatureTransmitterWithSensorCreationSettings(string name, float inputLRV, float inputURV, int inputDigits, int inputUnitId,
                                                                              float outputLRV, float outputURV, int outputDiaits, int outputUnitId,
                                                                              double outputMALrv, double outputMAUrv, double outputVLrv, double outputVUrv,
                                                                              double accuracy, XferFunType xferType, TransmitterType tmType,
                                                                              HARTProcessType hType, float cjcFixed, CJCType cjcType,
                                                                              string cjcSensorName, string cjcSensorSN)
            : base(InstrumentCategory.TemperatureTransmitter, name, inputLRV, inputURV, inputDigits, inputUnitId,
                                                                         outputLRV, outputURV, outputDiaits, outputUnitId,
                                                                         (int)xferType)

        {
            Accuracy = accuracy;
            HType = hType;
            TmType = tmType;

            CJCType = cjcType;
            CjcFixedValue = cjcFixed;
            CJCSensorName = cjcSensorName;
            CJCSensorSN = cjcSensorSN;

            // The mA and V ranges are kept separate from the base output range given by outputLRV
            // and outputURV. In TIProfile the base range and the mA range are both 4 and 20, while
            // the V range is 0 and 12.
            OutputRangeMALrv = outputMALrv;
            OutputRangeMAUrv = outputMAUrv;
            OutputRangeVLrv  = outputVLrv;
            OutputRangeVUrv  = outputVUrv;
        }

        #region 实例属性
        [iProfileBinding]
        public double Accuracy { get { return _accuracy; } set { _accuracy = value; } }
        [iProfileBinding]
        public bool IsTC { get { return _isTC; } set { _isTC = value; } }
        [iProfileBinding]
        public Module.Common.Wires Wire { get { return _wire; } set { _wire = value; } }
        [iProfileBinding]
        public CJCType CJCType { get { return _CJCType; } set { _CJCType = value; } }
        [iProfileBinding]
        public bool InnerCJCEnable { get { return _InnerCJCEnable; } set { _InnerCJCEnable = value; } }
        [iProfileBinding]
        public float CjcFixedValue { get { return _cjcFixedValue; } set { _cjcFixedValue = value; } }
        [iProfileBinding]
        public Documenting.Common.TransmitterType TmType { get { return _tmType; } set { _tmType = value; } }
        [iProfileBinding]
        public HARTProcessType HType { get { return _hType; } set { _hType = value; } }

        private string _tSensorName;
        [iProfileBinding]
        public string TSensorName
        {
            get
            {
                return _tSensorName;
            }
            set
            {
                _tSensorName = value;
            }
        }

        private string _tSensorSN;
        [iProfileBinding]
        public string TSensorSN
        {
            get
            {
                return _tSensorSN;
            }
            set
            {
                _tSensorSN = value;
            }
        }

        private double _outputRangeMALrv;
        [iProfileBinding]
        public double OutputRangeMALrv
        {
            get { return _outputRangeMALrv; }
            set { _outputRangeMALrv = value; }
        }

        private double _outputRangeMAUrv;
        [iProfileBinding]
        public double OutputRangeMAUrv
        {
            get { return _outputRangeMAUrv; }
            set { _outputRangeMAUrv = value; }
        }

        private double _outputRangeVLrv;
        [iProfileBinding]
        public double OutputRangeVLrv
        {
            get { return _outputRangeVLrv; }
            set { _outputRangeVLrv = value; }
        }

        private double _outputRangeVUrv;
        [iProfileBinding]
        public double OutputRangeVUrv
        {
            get { return _outputRangeVUrv; }
            set { _outputRangeVUrv = value; }
        }

        private string _CJCSensorName;
        [iProfileBinding]
        public string CJCSensorName
        {
            get
            {
                return _CJCSensorName;
            }
            set
            {
                _CJCSensorName = value;
            }
        }

        private string _CJCSensorSN;
        [iProfileBinding]
        public string CJCSensorSN
        {
            get
            {
                return _CJCSensorSN;
            }
            set
            {
                _CJCSensorSN = value;
            }
        }

        /// <summary>
        /// Resolves the measuring sensor again on every read, with no caching, so each access may
        /// query the sensor table. A changed IsTC, TSensorName or TSensorSN takes effect on the
        /// next read.
        /// </summary>
        public TemperatureSensor TSensor
        {
            get
            {
                TemperatureSensor sensor = null;
                //根据是否为TC，查找备胎
                if (IsTC == true)
                {
                    // Thermocouple path: only the name is used, and an unknown name falls back to
                    // TC.K.
                    sensor = TC.GetTCByName(TSensorName);
                    if (sensor == null)
                        sensor = TC.K;
                }
                else
                {
                    SearchCondition cond = new SearchCondition();
                    cond.SearchAll = false;
                    cond.IsReadOnlyEnable = true;
                    cond.IsReadOnly = false;
                    cond.SensorString = TSensorName;
                    cond.Types.Add(SelreFen.SensorLib.Enums.SensorType.TemperatureSensor);
                    List<TemperatureSensorInfo> infos = TableUUTSensor.GetSensorInfo(cond);
                    
                    TemperatureSensorInfo info = null;
                    foreach (var element in infos)
                    {
                        // A record is taken only when both name and serial number match, ignoring
                        // case, and the first such record wins. A name match with a different SN
                        // is skipped, so two sensors sharing a name are told apart by their SN.
                        if ((element.Name.Equals(TSensorName, StringComparison.OrdinalIgnoreCase)) && (element.SN.Equals(TSensorSN, StringComparison.OrdinalIgnoreCase)))
                        {
                            // The matching entry is fetched again by its Id, and that result, not
                            // the list entry, is passed to SensorInfosMgr.
                            info = TableUUTSensor.GetSensor(element.Id);
                            break;
                        }
                    }

                    if (info != null)
                        sensor = SensorInfosMgr.GetSensor(info);

                    // Reached when no stored record matched or the conversion gave null. For
                    // example, a name found in the table but with a different serial number ends
                    // up here, on the built-in RTD lookup by name.
                    if (sensor == null)
                        sensor = RTD.GetRTDByName(TSensorName, false);

                    // Last fallback for the non-thermocouple path, used when the name is neither a
                    // stored sensor nor a known RTD.
                    if (sensor == null)
                        sensor = RTD.Pt100_385;
                }

                return sensor;
            }
        }

        /// <summary>
        /// Resolves the cold-junction sensor the same way as the RTD branch of TSensor, but using
        /// CJCSensorName and CJCSensorSN. It has no thermocouple branch, and it does not look at
        /// CJCType, so it is computed even when the type is internal.
        /// </summary>
        public TemperatureSensor CJCSensor
        {
            get
            {
                TemperatureSensor sensor = null;

                SearchCondition cond = new SearchCondition();
                cond.SearchAll = false;
                cond.IsReadOnlyEnable = true;
                cond.IsReadOnly = false;
                cond.SensorString = CJCSensorName;
                cond.Types.Add(SelreFen.SensorLib.Enums.SensorType.TemperatureSensor);
                List<TemperatureSensorInfo> infos = TableUUTSensor.GetSensorInfo(cond);
                TemperatureSensorInfo info = null;

                foreach (var element in infos)
                {
                    // Same rule as for TSensor: name and SN must both match ignoring case, and the
                    // first match is used.
                    if ((element.Name.Equals(CJCSensorName, StringComparison.OrdinalIgnoreCase)) && (element.SN.Equals(CJCSensorSN, StringComparison.OrdinalIgnoreCase)))
                    {
                        info = TableUUTSensor.GetSensor(element.Id);
                        break;
                    }
                }

                if (info != null)
                    sensor = SensorInfosMgr.GetSensor(info);

                if (sensor == null)
                    sensor = RTD.GetRTDByName(CJCSensorName, false);

                // An unmatched CJC name that GetRTDByName also does not recognize yields
                // RTD.Pt100_385.
                if (sensor == null)
                    sensor = RTD.Pt100_385;

                return sensor;
            }
        }
        #endregion
    }
}

/*
 * Holds the settings used when creating a new instrument. A base class carries the input and
 * output range, display digits, unit ids and a transfer function code, and two subclasses add
 * transmitter and temperature-indicator settings. Each subclass constructor passes its instrument
 * category up, and the base turns the category into a template path handed to iProfile. Non-finite
 * range limits are replaced in the base constructor, while digit counts are range-checked only in
 * their setters. The temperature subclass resolves its sensor objects on every read by querying
 * the sensor table and falling back to built-in sensor definitions.
 */
using System;
using System.Collections.Generic;

using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.Common;
using VALBERA.Core;
using VALBERA.Core.Module;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using SelreFen.IO.Log;
using SelreFen.Formulae.Temperature;
using VALBERA.Module.Fieldbus;
using VALBERA.Module;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.Enums;
using SelreFen.SensorLib.DataAccess;
using SelreFen.Formulae.Temperature.TCS;

namespace VALBERA.App.Task.CreationProfile
{
    /// <summary>
    /// Base for the per-category creation settings; every public property carries the
    /// iProfileBinding attribute.
    /// </summary>
    public class CreationSettings:iProfile
    {
        /// <summary>
        /// Builds the base path from the category name: category Transmitter gives
        /// FilePath.Profiles_Task followed by \Creation\Transmitter.tpl. Fields are written
        /// directly, so the 3..8 check in the digits setters is not applied to constructor
        /// arguments.
        /// </summary>
        public CreationSettings(InstrumentCategory category,
                                string name, double inputLRV, double inputURV, int inputDigits, int inputUnitId,
                                double outputLRV, double outputURV, int outputDigits, int outputUnitId,
                                int xferFunCode)
            : base(string.Format(@"{0}\Creation\{1}.tpl",FilePath.Profiles_Task, category.ToString()))
        {
            this._name = name;

            // A NaN or infinite lower limit becomes 0 and an upper limit becomes 1, so a pair such
            // as (NaN, +Infinity) ends up as the range 0..1. Finite values, including a reversed
            // or empty range, are kept as given.
            this._inputLRV = inputLRV;
            if (double.IsNaN( this._inputLRV) || double.IsInfinity( this._inputLRV) )
                this._inputLRV = 0;

            this._inputURV = inputURV;
            if (double.IsNaN(this._inputURV) || double.IsInfinity(this._inputURV))
                this._inputURV = 1;

            this._inputDigits = inputDigits;
            this._inputUnitId = inputUnitId;

            // Output limits get the same replacement as input limits. Callers without an output,
            // such as the temperature indicator, pass 0 and 0, which are finite and stay 0..0.
            this._outputLRV = outputLRV;
            if (double.IsNaN(this._outputLRV) || double.IsInfinity(this._outputLRV))
                this._outputLRV = 0;

            this._outputURV = outputURV;
            if (double.IsNaN(this._outputURV) || double.IsInfinity(this._outputURV))
                this._outputURV = 1;

            this._outputDigits = outputDigits;
            this._outputUnitId = outputUnitId;

            // Stored as a plain integer; the transmitter subclass supplies it by casting its
            // XferFunType value.
            this._transferFunctionCode = xferFunCode;
        }

        /// <summary>
        /// Empty by default; the constructor overwrites it with whatever name is passed, including
        /// null.
        /// </summary>
        private string _name = string.Empty;
        [iProfileBinding]
        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #region 输入相关信息，包括LRV，URV，精度及单位

        /// <summary>
        /// The 0 initializers of both input limits are always replaced, since the constructor is
        /// the only way to create an instance and it assigns both.
        /// </summary>
        private double _inputLRV = 0;
        [iProfileBinding]
        public double InputLRV
        {
            get { return _inputLRV; }
            set { _inputLRV = value; }
        }

        private double _inputURV = 0;
        [iProfileBinding]
        public double InputURV
        {
            get { return _inputURV; }
            set { _inputURV = value; }
        }

        /// <summary>
        /// The setter keeps values 3 through 8 and silently ignores others, so setting 2 or 9
        /// leaves the previous value (6 unless the constructor stored another).
        /// </summary>
        private int _inputDigits = 6;
        [iProfileBinding]
        public int InputDigits
        {
            get { return _inputDigits; }
            set
            {
                if (value >= 3 && value <= 8)
                    _inputDigits = value;
            }
        }

        private int _inputUnitId = 0;
        [iProfileBinding]
        public int InputUnitId
        {
            get { return _inputUnitId; }
            set { _inputUnitId = value; }
        }
        #endregion

        private double _outputLRV = 0;
        [iProfileBinding]
        public double OutputLRV
        {
            get { return _outputLRV; }
            set { _outputLRV = value; }
        }

        private double _outputURV = 0;
        [iProfileBinding]
        public double OutputURV
        {
            get { return _outputURV; }
            set { _outputURV = value; }
        }

        /// <summary>
        /// Same 3..8 rule as InputDigits; out-of-range assignments are dropped without error.
        /// </summary>
        private int _outputDigits = 6;
        [iProfileBinding]
        public int OutputDigits
        {
            get { return _outputDigits; }
            set
            {
                if (value >= 3 && value <= 8)
                    _outputDigits = value;
            }
        }

        private int _outputUnitId = 0;
        [iProfileBinding]
        public int OutputUnitId
        {
            get { return _outputUnitId; }
            set { _outputUnitId = value; }
        }

        /// <summary>
        /// Zero when created through TIndicatorCreationSettings, which passes 0 explicitly.
        /// </summary>
        private int _transferFunctionCode = 0;
        [iProfileBinding]
        public int TransferFunctionCode
        {
            get { return _transferFunctionCode; }
            set { _transferFunctionCode = value; }
        }
    }

    /// <summary>
    /// Creation settings for transmitters, adding accuracy, pressure, HART process and transmitter
    /// types, and separate mA and voltage output ranges.
    /// </summary>
    class TransmitterCreationSettings : CreationSettings
    {
        #region Static Member
        /// <summary>
        /// Shared default instance: PT-000, input 0..10 kPa and output 4..20 mA with 6 digits each,
        /// mA range 4..20, voltage range 0..12, accuracy 0.1, gauge pressure and linear transfer.
        /// It is a public static mutable field, so any change to it is seen by every user of this
        /// instance.
        /// </summary>
        public static TransmitterCreationSettings PressureTransmitterSettings
            = new TransmitterCreationSettings("PT-000",
                                                    0, 10, 6, PressureUnit.kPa.Id,
                                                    4, 20, 6, ElectricUnit.mA.Id,
                                                    4, 20, 0, 12,
                                                    0.1,
                                                    PressureType.Gauge,
                                                    XferFunType.Linear,
                                                    TransmitterType.Pressure,
                                                    HARTProcessType.Pressure);
        #endregion

        /// <summary>
        /// Range limits arrive as float and widen to double in the base call, and the transfer type
        /// enum is cast to int to become TransferFunctionCode. The four extra range values are
        /// stored without the NaN and infinity replacement the base applies to its limits.
        /// </summary>
        public TransmitterCreationSettings(string name,
                                            float inputLRV, float inputURV, int inputDigits, int inputUnitId,
                                            float outputLRV, float outputURV, int outputDiaits, int outputUnitId,
                                            double outputMALrv, double outputMAUrv,double outputVLrv,double outputVUrv,
                                            double accuracy,
                                            PressureType pType, XferFunType xferType, TransmitterType tmType,
                                            HARTProcessType hType)
            : base(InstrumentCategory.Transmitter,
                    name, inputLRV, inputURV, inputDigits, inputUnitId,
                    outputLRV, outputURV, outputDiaits, outputUnitId,
                    (int)xferType)
        {

            this.Accuracy = accuracy;
            this.PType = pType;
            this.HType = hType;
            TmType = tmType;

            // The mA and voltage ranges are kept apart from OutputLRV and OutputURV, which hold
            // the output range in the unit given by outputUnitId.
            this.OutputRangeMALrv = outputMALrv;
            this.OutputRangeMAUrv = outputMAUrv;
            this.OutputRangeVLrv = outputVLrv;
            this.OutputRangeVUrv = outputVUrv;
        }

        #region Attributes
        /// <summary>
        /// The 0.01 default is always overwritten by the constructor's accuracy argument.
        /// </summary>
        private double _accuracy = 0.01;
        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        private TransmitterType _tmType = TransmitterType.Pressure;
        [iProfileBinding]
        public TransmitterType TmType
        {
            get { return _tmType; }
            set { _tmType = value; }
        }

        private HARTProcessType _hType = HARTProcessType.Pressure;
        [iProfileBinding]
        public HARTProcessType HType
        {
            get { return _hType; }
            set { _hType = value; }
        }

        private PressureType _pType = PressureType.Gauge;
        [iProfileBinding]
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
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

        #endregion
    }

    /// <summary>
    /// Creation settings for temperature indicators, holding the primary sensor and cold junction
    /// compensation settings. Only the input side is meaningful, since the output range, output
    /// digits, unit and transfer code are all passed as zero.
    /// </summary>
    public class TIndicatorCreationSettings : CreationSettings
    {
        #region Static Member
        /// <summary>
        /// Default instance: TI-000, 0..100 °C with 4 digits, accuracy 0.01, an RTD primary sensor
        /// taken from Pt100_385, internal CJC disabled, and fixed CJC type with value 0.
        /// </summary>
        public static TIndicatorCreationSettings TIProfile = new TIndicatorCreationSettings("TI-000",
                                                                                            0,
                                                                                            100,
                                                                                            4,
                                                                                            TemperatureUnit.C.Id,
                                                                                            0.01,
                                                                                            false,
                                                                                            RTD.Pt100_385.Name,
                                                                                            RTD.Pt100_385.Sn,
                                                                                            false,
                                                                                            0,
                                                                                            CJCType.Fixed,
                                                                                            "",
                                                                                            "");
        #endregion

        /// <summary>
        /// cjcFixed is written to the field rather than through CjcFixedValue. Wire is not a
        /// parameter and keeps its ThreeWires default.
        /// </summary>
        public TIndicatorCreationSettings(string name,
                                            double inputLRV, double inputURV, int inputDigits, int inputUnitId,
                                            double accuracy,
                                            bool isTC, string sensorName, string sensorSN,
                                            bool isInnerCjc, float cjcFixed, CJCType cjcType, string cjcSensorName, string cjcSensorSN)
            : base(InstrumentCategory.Temperature,
                    name, inputLRV, inputURV, inputDigits, inputUnitId, 
                    0, 0, 0, 0, 
                    0)
        {

            this.Accuracy = accuracy;
            this.IsTC = isTC;
            this.TSensorName = sensorName;
            this.TSensorSN = sensorSN;
            this.InnerCJCEnable = isInnerCjc;
            this.CJCType = cjcType;
            this._cjcFixedValue = cjcFixed;
            this.CJCSensorName = cjcSensorName;
            this.CJCSensorSN = cjcSensorSN;
        }

        #region Attributes
        /// <summary>
        /// Selects which lookup TSensor uses: true resolves TSensorName against thermocouple types,
        /// false against RTD sensors.
        /// </summary>
        private bool _isTC = false;
        [iProfileBinding]
        public bool IsTC
        {
            get { return _isTC; }
            set
            {
                _isTC = value;
            }
        }

        private Wires _wire = Wires.ThreeWires;
        [iProfileBinding]
        public Wires Wire
        {
            get { return _wire; }
            set { _wire = value; }
        }

        private string _tSensorName;
        [iProfileBinding]
        public string TSensorName
        {
            get { return _tSensorName; }
            set { _tSensorName = value; }
        }

        private string _tSensorSN;
        [iProfileBinding]
        public string TSensorSN
        {
            get { return _tSensorSN; }
            set { _tSensorSN = value; }
        }
        /// <summary>
        /// Resolved on every read with no caching, so each access can query the sensor table again;
        /// store the result before using it repeatedly. Thermocouple names unknown to
        /// TC.GetTCByName fall back to TC.K.
        /// </summary>
        public TemperatureSensor TSensor
        {
            get
            {
                TemperatureSensor sensor = null;
                if (IsTC)
                {
                    sensor = TC.GetTCByName(TSensorName);
                    if (sensor == null)
                        sensor = TC.K;
                }
                else
                {
                    // Asks the sensor table for RTD entries using TSensorName as the search
                    // string. It then keeps the first entry whose name and serial number both
                    // equal the stored ones ignoring case; a null TSensorSN matches no entry.
                    SearchCondition cnd = new SearchCondition();
                    cnd.SearchAll = false;
                    cnd.IsReadOnlyEnable = true;
                    cnd.IsReadOnly = false;
                    cnd.SensorString = this.TSensorName;
                    cnd.Types.Add(SensorType.RTD);
                    List<TemperatureSensorInfo> ls = TableUUTSensor.GetSensorInfo(cnd);
                    TemperatureSensorInfo si = null;
                    foreach (TemperatureSensorInfo info in ls)
                        if (info.Name.Equals(this.TSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(this.TSensorSN, StringComparison.OrdinalIgnoreCase))
                        {
                            // The list entry is only used to find the Id; the full record is
                            // loaded by that Id and then converted into a sensor object.
                            si = TableUUTSensor.GetSensor(info.Id);
                            break;
                        }

                    if (si != null)
                        sensor = SensorInfosMgr.GetSensor(si);

                    // Fallback order is table match by name and serial, then a built-in RTD of
                    // that name, then RTD.Pt100_385. For example, a name that is neither in the
                    // table nor built in yields Pt100_385.
                    if (sensor == null)
                        sensor = RTD.GetRTDByName(this.TSensorName, false);

                    if (sensor == null)
                        sensor = RTD.Pt100_385;
                }
                return sensor;
            }
        }

        /// <summary>
        /// The RTD default applies only until the constructor stores its cjcType argument.
        /// </summary>
        private CJCType _CJCType = CJCType.RTD;
        [iProfileBinding]
        public CJCType CJCType
        {
            get { return _CJCType; }
            set { _CJCType = value;  }
        }

        private bool _InnerCJCEnable = false;
        [iProfileBinding]
        public bool InnerCJCEnable
        {
            get { return _InnerCJCEnable; }
            set { _InnerCJCEnable = value; }
        }

        /// <summary>
        /// Fixed cold-junction value, typed float unlike the double range values.
        /// </summary>
        private float _cjcFixedValue = 0;
        [iProfileBinding]
        public float CjcFixedValue
        {
            get { return _cjcFixedValue; }
            set { _cjcFixedValue = value; }
        }

        private double _accuracy = 0.01;
        [iProfileBinding]
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        private string _CJCSensorName;
        [iProfileBinding]
        public string CJCSensorName
        {
            get { return _CJCSensorName; }
            set { _CJCSensorName = value; }
        }

        private string _CJCSensorSN;
        [iProfileBinding]
        public string CJCSensorSN
        {
            get { return _CJCSensorSN; }
            set { _CJCSensorSN = value; }
        }

        /// <summary>
        /// Uses the same table lookup and fallback chain as the RTD branch of TSensor, with
        /// CJCSensorName and CJCSensorSN. It runs regardless of CJCType and InnerCJCEnable, and
        /// like TSensor it queries again on each read.
        /// </summary>
        public TemperatureSensor CJCSensor
        {
            get
            {
                TemperatureSensor sensor = null;

                SearchCondition cnd = new SearchCondition();
                cnd.SearchAll = false;
                cnd.IsReadOnlyEnable = true;
                cnd.IsReadOnly = false;
                cnd.SensorString = this.CJCSensorName;
                cnd.Types.Add(SensorType.RTD);
                List<TemperatureSensorInfo> ls = TableUUTSensor.GetSensorInfo(cnd);
                TemperatureSensorInfo si = null;
                foreach (TemperatureSensorInfo info in ls)
                    if (info.Name.Equals(this.CJCSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(this.CJCSensorSN, StringComparison.OrdinalIgnoreCase))
                    {
                        si = TableUUTSensor.GetSensor(info.Id);
                        break;
                    }

                if (si != null)
                    sensor = SensorInfosMgr.GetSensor(si);

                if (sensor == null)
                    sensor = RTD.GetRTDByName(this.CJCSensorName, false);

                if (sensor == null)
                    sensor = RTD.Pt100_385;
                return sensor;
            }
        }
        #endregion
    }
}

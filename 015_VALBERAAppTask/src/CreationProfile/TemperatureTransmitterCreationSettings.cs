/*
 * Holds the settings used to create a transmitter instrument of temperature type. Input and output
 * ranges go to the base CreationSettings, and this class adds accuracy, sensor choice, CJC options
 * and separate mA and voltage output ranges. Each property marked iProfileBinding is a plain
 * get/set over a private field with a default. TSensor and CJCSensor rebuild a TemperatureSensor
 * from the stored name and serial number on every read, trying several lookups in turn and ending
 * at a fixed default. The static TIProfile instance supplies a ready-made linear 0 to 100 C, 4 to
 * 20 mA setup.
 */
using System;
using System.Collections.Generic;

using SelreFen.IO.Profile;
using SelreFen.IO.Log;

using SelreFen.Formulae;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

using SelreFen.Application.Core;


using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Enums;

using VALBERA.UI.Components;
using VALBERA.Module;

namespace VALBERA.App.Task.CreationProfile
{
    public class TemperatureTransmitterCreationSettings : CreationSettings
    {
        /// <summary>
        /// The constructor always overwrites this default with its accuracy argument.
        /// </summary>
        private double _accuracy = 0.01;

        [iProfileBinding]
        public double Accuracy
        {
            get { return this._accuracy; }
            set { this._accuracy = value; }
        }

        /// <summary>
        /// Chooses the branch in TSensor: true uses TC name lookup, false searches the RTD sensor
        /// table. The constructor never sets it, so new instances take the RTD path until it is
        /// changed.
        /// </summary>
        private bool _isTC = false;

        [iProfileBinding]
        public bool IsTC
        {
            get { return this._isTC; }
            set { this._isTC = value; }
        }

        /// <summary>
        /// Neither the constructor nor any member shown here reads or writes this, so it keeps the
        /// Three default unless set from outside.
        /// </summary>
        private Module.Common.Wires _wire = Module.Common.Wires.Three;

        [iProfileBinding]
        public Module.Common.Wires Wire
        {
            get { return _wire; }
            set { this._wire = value; }
        }

        /// <summary>
        /// TSensorName and TSensorSN together form the key that TSensor matches against. Only the
        /// name is used for TC lookup. The constructor leaves both null.
        /// </summary>
        private string _tSensorName;

        [iProfileBinding]
        public string TSensorName
        {
            get { return this._tSensorName; }
            set { this._tSensorName = value; }
        }

        private string _tSensorSN;

        [iProfileBinding]
        public string TSensorSN
        {
            get { return this._tSensorSN; }
            set { this._tSensorSN = value; }
        }

        /// <summary>
        /// The constructor always sets this from its cjcType argument.
        /// </summary>
        private Module.ChannelConfigs.CJCType _CJCType = Module.ChannelConfigs.CJCType.InnerChannel;

        [iProfileBinding]
        public Module.ChannelConfigs.CJCType CJCType
        {
            get { return _CJCType; }
            set { this._CJCType = value; }
        }

        private bool _InnerCJCEnable = false;

        [iProfileBinding]
        public bool InnerCJCEnable
        {
            get { return _InnerCJCEnable; }
            set { this._InnerCJCEnable = value; }
        }

        
        /// <summary>
        /// The constructor sets this from cjcFixed. TIProfile sets it to 0.
        /// </summary>
        private float _cjcFixedValue = 0;

        [iProfileBinding]
        public float CjcFixedValue
        {
            get { return _cjcFixedValue; }
            set { this._cjcFixedValue = value; }
        }

        private Documenting.Common.TransmitterType _tmType = Documenting.Common.TransmitterType.Normal;

        [iProfileBinding]
        public Documenting.Common.TransmitterType TmType
        {
            get { return _tmType; }
            set { this._tmType = value; }
        }

        private Module.Common.HARTProcessType _hType = Module.Common.HARTProcessType.HART5;

        [iProfileBinding]
        public Module.Common.HARTProcessType HType
        {
            get { return _hType; }
            set { this._hType = value; }
        }

        /// <summary>
        /// These mA and voltage ranges are stored separately from the outputLRV/outputURV passed to
        /// the base. In TIProfile the mA range is 4 to 20 and the voltage range is 0 to 12.
        /// </summary>
        private double _outputRangeMALrv;

        [iProfileBinding]
        public double OutputRangeMALrv
        {
            get { return _outputRangeMALrv; }
            set { this._outputRangeMALrv = value; }
        }
        private double _outputRangeMAUrv;

        [iProfileBinding]
        public double OutputRangeMAUrv
        {
            get { return _outputRangeMAUrv; }
            set { this._outputRangeMAUrv = value; }
        }
        private double _outputRangeVLrv;

        [iProfileBinding]
        public double OutputRangeVLrv
        {
            get { return _outputRangeVLrv; }
            set { this._outputRangeVLrv = value; }
        }

        private double _outputRangeVUrv;

        [iProfileBinding]
        public double OutputRangeVUrv
        {
            get { return _outputRangeVUrv; }
            set { this._outputRangeVUrv = value; }
        }

        /// <summary>
        /// CJCSensorName and CJCSensorSN are the key that CJCSensor matches against. Unlike
        /// TSensorName, they are set by the constructor.
        /// </summary>
        private string _CJCSensorName;

        [iProfileBinding]
        public string CJCSensorName
        {
            get { return this._CJCSensorName; }
            set { this._CJCSensorName = value; }
        }

        private string _CJCSensorSN;

        [iProfileBinding]
        public string CJCSensorSN
        {
            get { return this._CJCSensorSN; }
            set { this._CJCSensorSN = value; }
        }

        /// <summary>
        /// Computed fresh on every read and never cached, so changes to IsTC, TSensorName or
        /// TSensorSN take effect at the next read.
        /// </summary>
        public TemperatureSensor TSensor
        {
            get
            {
                TemperatureSensor sensor = null;

                if (IsTC)
                {
                    sensor = TC.GetTCByName(TSensorName);
                    // An unknown TC name falls back to TC.K, so this branch never returns null.
                    if (sensor == null) sensor = TC.K;
                }
                else
                {
                    // The search narrows by the sensor name and the RTD type only. The serial
                    // number is checked afterwards in the loop.
                    SearchCondition cds = new SearchCondition();
                    cds.SearchAll = false;
                    cds.IsReadOnlyEnable = true;
                    cds.IsReadOnly = false;
                    cds.SensorString = TSensorName;
                    cds.Types.Add(SensorType.RTD);

                    List<TemperatureSensorInfo> infos = TableUUTSensor.GetSensorInfo(cds);
                    TemperatureSensorInfo myinfo = null;
                    foreach (TemperatureSensorInfo info in infos)
                    {
                        // Both name and SN must match, ignoring case. The first matching row wins,
                        // and its Id is used to load the full record. A row that matches by name
                        // but not by SN is skipped.
                        if (info.Name.Equals(TSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(TSensorSN, StringComparison.OrdinalIgnoreCase))
                        {
                            myinfo = TableUUTSensor.GetSensor(info.Id);
                            break;
                        }
                    }
                    // Converts the stored record into a usable sensor object. If no row matched,
                    // sensor stays null and the fallbacks below run.
                    if (myinfo != null) sensor = Core.Module.SensorInfosMgr.GetSensor(myinfo);

                    // Fallback order: a matching table row, then a built-in RTD by name, then
                    // Pt100_385. For example, a name with no matching row or built-in RTD yields
                    // Pt100_385, so the result is never null.
                    if (sensor == null) sensor = RTD.GetRTDByName(TSensorName, false);
                    if (sensor == null) sensor = RTD.Pt100_385;
                }

                return sensor;
            }
        }

        /// <summary>
        /// Follows the same path as the RTD branch of TSensor but keyed on CJCSensorName and
        /// CJCSensorSN. It ignores IsTC and never returns a TC sensor. It ends at the same
        /// Pt100_385 fallback.
        /// </summary>
        public TemperatureSensor CJCSensor
        {
            get
            {
                TemperatureSensor sensor = null;

                SearchCondition cds = new SearchCondition();
                cds.SearchAll = false;
                cds.IsReadOnlyEnable = true;
                cds.IsReadOnly = false;
                cds.SensorString = CJCSensorName;
                cds.Types.Add(SensorType.RTD);

                List<TemperatureSensorInfo> infos = TableUUTSensor.GetSensorInfo(cds);
                TemperatureSensorInfo myinfo = null;
                foreach (TemperatureSensorInfo info in infos)
                {
                    if (info.Name.Equals(CJCSensorName, StringComparison.OrdinalIgnoreCase) && info.SN.Equals(CJCSensorSN, StringComparison.OrdinalIgnoreCase))
                    {
                        myinfo = TableUUTSensor.GetSensor(info.Id);
                        break;
                    }
                }
                if (myinfo != null) sensor = Core.Module.SensorInfosMgr.GetSensor(myinfo);

                if (sensor == null) sensor = RTD.GetRTDByName(CJCSensorName, false);
                if (sensor == null) sensor = RTD.Pt100_385;

                return sensor;
            }
        }

        /// <summary>
        /// Passes InstrumentCategory.Transmitter and the transfer type, cast to int, to the base.
        /// It does not set IsTC, Wire, TSensorName or TSensorSN, so those keep their field
        /// defaults.
        /// </summary>
        public TemperatureTransmitterCreationSettings(string name, float inputLRV, float inputURV, int inputDigits, int inputUnitId, float outputLRV, float outputURV, int outputDiaits, int outputUnitId, double outputMALrv, double outputMAUrv, double outputVLrv, double outputVUrv, double accuracy, Module.Common.XferFunType xferType, Documenting.Common.TransmitterType tmType, Module.Common.HARTProcessType hType, float cjcFixed, Module.ChannelConfigs.CJCType cjcType, string cjcSensorName, string cjcSensorSN)
            : base(Documenting.Common.InstrumentCategory.Transmitter, name, inputLRV, inputURV, inputDigits, inputUnitId, outputLRV, outputURV, outputDiaits, outputUnitId, (int)xferType)
        {
            this.Accuracy = accuracy;
            this.HType = hType;
            this.TmType = tmType;

            this.CJCType = cjcType;
            this.CjcFixedValue = cjcFixed;

            this.CJCSensorName = cjcSensorName;
            this.CJCSensorSN = cjcSensorSN;

            this.OutputRangeMALrv = outputMALrv;
            this.OutputRangeMAUrv = outputMAUrv;

            this.OutputRangeVLrv = outputVLrv;
            this.OutputRangeVUrv = outputVUrv;
        }

        /// <summary>
        /// A single static, mutable instance. Any setter called on it changes the values every user
        /// of TIProfile sees. The input is 0 to 100 in TemperatureUnit.C and the output is 4 to 20
        /// mA, both with 6 digits and a linear transfer. Accuracy is 0.100, and the CJC sensor name
        /// and SN are empty.
        /// </summary>
        public static TemperatureTransmitterCreationSettings TIProfile = new TemperatureTransmitterCreationSettings(
                "TT-000",
                0, 100, 6, SelreFen.Application.Core.TemperatureUnit.C.Id,
                4, 20, 6, SelreFen.Application.Core.ElectricUnit.mA.Id,
                4, 20, 0, 12, 0.100, Module.Common.XferFunType.Linear, Documenting.Common.TransmitterType.Normal, Module.Common.HARTProcessType.HART5,
                0, Module.ChannelConfigs.CJCType.InnerChannel, "", "");
    }
}

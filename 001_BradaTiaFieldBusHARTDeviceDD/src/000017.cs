/*
 * Holds device-specific HART drivers: a pressure transmitter class and two temperature transmitter
 * classes. Each constructor registers response parsers for device-specific command numbers in
 * tables that the base classes own, and the property accessors send those commands through
 * SendCommand. For the temperature device, a read first marks the cached HValueStatus fields
 * Updating and then sends command 136 or 138. The registered parser fills those fields and marks
 * them Good only when the reply has enough data bytes. Sensor type and CJC type are written
 * together in one command 137 payload, so a stale partner value is read before either is written.
 */
namespace BradaTia.FieldBus.HART.Device.DD
{using System.Collections.Generic;using VALBERA.FieldBus.HART;using VALBERA.FieldBus.HART.Device;using VALBERA.FieldBus.HART.Common;
    /// <summary>
    /// Pressure transmitter variant whose trim properties send bare commands 130, 131 and 133 and
    /// throw HartException on failure, instead of reporting errors through a property error
    /// handler.
    /// </summary>
    public class VDD_0017 : HartPresureTransmitterDevice
    {
        public VDD_0017(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Maps command 133 in the base class's sensor trim parser table to Command133_Parser,
            // which reads nothing from the frame and returns NoError for any reply.
            base.SensorTrimCommandParsers[133] = Command133_Parser;
        }


        public HartError Command133_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// 微调下线
        /// </summary>
        public override float LowTrimPoint
        {
            get
            {
                // The getter reports the base LRV; there is no separately cached low trim value.
                return base.LRV;
            }
            set 
            {
                // Any assignment sends command 131 with no data bytes, so the assigned number is
                // not transmitted. A null or NoError result passes, and any other result is thrown
                // as a HartException.
                HartError error = SendCommand(131);
                if (!HartError.IsNullOrNoError(error)) throw new HartException(error);
            }
        }

        /// <summary>
        /// 微调上线
        /// </summary>
        public override float HighTrimPoint
        {
            get
            {
                // Mirrors LowTrimPoint, using URV for the getter and command 130 for the setter.
                return base.URV;
            }
            set 
            {
                HartError error = SendCommand(130);
                if (!HartError.IsNullOrNoError(error)) throw new HartException(error);
            }
        }

        public override byte TrimRestore
        {
            set 
            {
                // Write-only property: assigning any byte sends command 133 with no payload, with
                // the same throw-on-error handling as the trim points.
                HartError error = SendCommand(133);
                if (!HartError.IsNullOrNoError(error)) throw new HartException(error);
            }
        }
    }
    /// <summary>
    /// Single-sensor temperature transmitter. It caches the sensor type, linear mode, CJC type,
    /// wiring and CJC unit in HValueStatus fields, which are filled by parsers for commands 136,
    /// 137, 138 and 144.
    /// </summary>
    public class VDD_0017_09_02 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Linear mode byte, read from the second data byte of replies to command 136 and 137 and
        /// sent as the middle byte of command 137.
        /// </summary>
        protected HValueStatus<byte> _iLinear_Mode;
        /// <summary>
        /// Sensor type codes 0 to 13 with their display names. GetSensorClass, GetSensorName and
        /// GetSensorNames all consult this table, and a code outside it is classed as Unknow.
        /// </summary>
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
        {
            { 0, "MV" },
            { 1, "T/C E" },
            { 2, "T/C J" },
            { 3, "T/C K" },
            { 4, "T/C N" },
            { 5, "T/C T" },
            { 6, "T/C S" },
            { 7, "T/C R" },
            { 8, "T/C B" },
            { 9, "JPT100" },
            { 10, "PT100D" },
            { 11, "PT200" },
            { 12, "OHM" },
            { 13, "PT1000" }
        };

        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            { 0, "3Wire" },
            { 1, "4Wire" }
        };

        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            { 0, "Int" },
            { 1, "Ext" }
        };

        public VDD_0017_09_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Commands 136 and 137 share one reply layout. The parsers for 130, 131 and 133 accept
            // any reply without reading data.
            TemperatureSensorsCommandParsers[136] = Command136_ParseData;
            TemperatureSensorsCommandParsers[137] = Command137_ParseData;
            TemperatureSensorsCommandParsers[138] = Command138_ParseData;
            TemperatureSensorsCommandParsers[130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[131] = Command131_ParseData;
            TemperatureSensorsCommandParsers[133] = Command133_ParseData;
            TemperatureSensorsCommandParsers[144] = Command144_ParseData;
        }

        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            // A reply with fewer than 3 data bytes changes nothing and still returns NoError. The
            // fields then keep the Updating status set by ReadSensorTypeAndCJCType. For example, a
            // 2-byte reply leaves all three fields Updating.
            if (rcvFrame.DataCount >= 3)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iLinear_Mode.Value = rcvFrame.Data[1];
                _iLinear_Mode.Status = HValueStatus.Good;
                _iCJC_Type_01.Value = rcvFrame.Data[2];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        private HartError Command137_ParseData(HartFrame rcvFrame)
        {
            // Same layout as command 136, so after a type write the cache holds whatever the write
            // reply carries.
            if (rcvFrame.DataCount >= 3)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iLinear_Mode.Value = rcvFrame.Data[1];
                _iLinear_Mode.Status = HValueStatus.Good;
                _iCJC_Type_01.Value = rcvFrame.Data[2];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        private HartError Command138_ParseData(HartFrame rcvFrame)
        {
            // The wiring code is the fourth data byte (index 3), so at least 4 bytes are required.
            // Bytes 0 to 2 are not read here.
            if (rcvFrame.DataCount >= 4)
            {
                _iWire_01.Value = rcvFrame.Data[3];
                _iWire_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        private HartError Command144_ParseData(HartFrame rcvFrame)
        {
            // The CJC unit is the first data byte. Any non-empty reply updates it.
            if (rcvFrame.DataCount > 0)
            {
                _iCJC_Unit_01.Value = rcvFrame.Data[0];
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                return TrimInfoMode.OnlyOneSensor;
            }
        }

        public override bool IsSecondSensorEnable
        {
            get
            {
                return false;
            }
        }

        public override float SensorValue01
        {
            get
            {
                float sensorValue;
                // Requests a fresh PV on every get. Reads pass false and writes pass true as the
                // last argument to ManagerPropertyHartError.
                HartError error = ReadPV(true, out sensorValue);
                ManagerPropertyHartError("SensorValue01", error, false);
                return sensorValue ;
            }
        }

        public override byte SensorUnit01
        {
            get
            {
                byte sensorUnit;
                HartError error = ReadPVUnitCode(false, out sensorUnit);
                ManagerPropertyHartError("SensorUnit01", error, false);
                return sensorUnit;
            }
            set
            {
                HartError error = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        public override byte SensorType01
        {
            get
            {
                // Sends command 136 on every get, unlike Wires01, which reads only when its cache
                // is not Good.
                HartError error = ReadSensorTypeAndCJCType();
                ManagerPropertyHartError("SensorType01", error, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError error = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", error, true);
                // After the write, CheckPVUnit may also change the PV unit, for sensor types 0 and
                // 12 only.
                CheckPVUnit(value);
            }
        }

        public HValueStatus<byte> iLinear_Mode
        {
            get { return _iLinear_Mode; }
            protected set { _iLinear_Mode = value; }
        }

        public override SensorClass SensorClassType01
        {
            get 
            {
                // Uses only the cached sensor type and never queries the device. A type that is
                // not Good yields Unknow. The setter below is empty, so assignments have no
                // effect.
                if (iSensor_Type_01.IsGood)
                    return GetSensorClass(iSensor_Type_01.Value);

                return SensorClass.Unknow;
            }
            protected set
            {
            }
        }

        public override byte Wires01
        {
            get
            {
                // The device is queried only when the cached wiring is not Good. Once Good, the
                // cached value is returned without further commands.
                if (!_iWire_01.IsGood)
                {
                    HartError error = ReadSensorWires();
                    ManagerPropertyHartError("Wires01", error, false);
                }
                return _iWire_01.Value;
            }
        }


        /// <summary>
        /// 固定温度参考值使能
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Needs both sensor type and wiring to be Good. It is then true only for
                // thermocouple codes 1 to 8. For example, type 3 with wiring Good gives true, and
                // type 9 gives false.
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                    return SensorClassType01 == SensorClass.Thermocouple;
                   
                return false; 
            }
        }

        public override byte CJCType01
        {
            get
            {
                // Shares command 136 with SensorType01, so reading either property refreshes the
                // sensor type, CJC type and linear mode together.
                HartError error = ReadSensorTypeAndCJCType();
                ManagerPropertyHartError("CJCType01", error, false);
                return _iCJC_Type_01.Value;
            }
            set
            {
                HartError error = WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", error, true);
            }
        }

        public override byte CJCUnit01
        {
            get
            {
                byte cjcValue;
                // The getter reads the unit through the SV unit code, while the setter writes it
                // with command 144, whose parser updates _iCJC_Unit_01 instead.
                HartError error = ReadSVUnitCode(false, out cjcValue);

                ManagerPropertyHartError("CJCUnit01", error, false);
                return cjcValue;
            }
            set
            {
                HartError error = WriteCJCUnit(value);
                ManagerPropertyHartError("CJCUnit01", error, true);
            }
        }

        public override float SensorLowerTrimPoint01
        {
            set
            {
                // The assigned value is ignored. Only command 131 is sent, and command 130 for the
                // upper point.
                HartError error = WriteLowerTrimValue();
                ManagerPropertyHartError("SensorLowerTrimPoint01", error, true);
            }
        }

        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError error = WriteUpperTrimValue();
                ManagerPropertyHartError("SensorUpperTrimPoint01", error, true);
            }
        }

        public override byte SensorTrimRestore01
        {
            set 
            {
                // Assigning any byte sends command 133 with no data.
                HartError error = ResetSensorTrim();
                ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        private HartError ReadSensorTypeAndCJCType()
        {
            // All three fields go to Updating before the send. A Good status afterwards therefore
            // means the reply to this command filled them, and a short reply leaves them Updating.
            _iSensor_Type_01.Status = HValueStatus.Updating;
            _iCJC_Type_01.Status = HValueStatus.Updating;
            _iLinear_Mode.Status = HValueStatus.Updating;
            return SendCommand(136);
        }

        private HartError WriteSensorType(byte type)
        {
            // Linear mode is forced to 0 before every type write, so command 137 always carries 0
            // as its middle byte.
            _iLinear_Mode.Value = 0x00;
            // Command 137 also needs the current CJC type. If that value is not Good it is read
            // first. A read error is reported, but the write still goes ahead with whatever CJC
            // value is cached. For example, writing type 3 with cached CJC 1 sends {3, 0, 1}.
            if (!_iCJC_Type_01.IsGood )
            {
                HartError readError = ReadSensorTypeAndCJCType();
                ManagerPropertyHartError("SensorType01", readError, false);
            }
            _iSensor_Type_01.Status = HValueStatus.Updating;
            _iLinear_Mode.Status = HValueStatus.Updating;
            _iCJC_Type_01.Status = HValueStatus.Updating;
            return SendCommand(137, new byte[] { type, _iLinear_Mode.Value, _iCJC_Type_01.Value });
        }

        private HartError ReadSensorWires()
        {
            _iWire_01.Status = HValueStatus.Updating;
            return SendCommand(138);
        }

        public override HartError WritePVUnit(byte pvUnitCode)
        {
            return base.WritePVUnit(pvUnitCode);
        }

        /// <summary>
        /// Unit codes 0 to 35 map to 0, and 36 and above map to 1. For example, 35 gives 0 and 36
        /// gives 1.
        /// </summary>
        public byte GetLinearMode(byte unitCode)
        {
            if (unitCode <= 35)
            {
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// Starts from the cached PV unit. Type 0 forces unit 36 and type 12 forces unit 37; every
        /// other type keeps the cached unit. A write through SensorUnit01 happens only when the
        /// unit differs. For example, type 0 with cached unit 32 writes 36, while type 5 writes
        /// nothing.
        /// </summary>
        public void CheckPVUnit(byte sensorType)
        {
            byte pvUnit = _iSensor_Unit_01.Value;
            if (sensorType <= 8)
            {
                if (sensorType == 0)
                {
                    pvUnit = 36;
                }
            }
            else if (sensorType <= 13)
            {
                if (sensorType == 12)
                {
                    pvUnit = 37;
                }
            }
            if (pvUnit != _iSensor_Unit_01.Value)
                SensorUnit01 = pvUnit;
        }

        /// <summary>
        /// 此处的cjc类型为外部cjc还是内部cjc
        /// </summary>
        /// <param name="cjcType"></param>
        /// <returns></returns>
        private HartError WriteCJCType(byte cjcType)
        {
            // Mirror of WriteSensorType. The sensor type is refreshed if not Good, then the
            // payload {sensorType, 0, cjcType} is sent with command 137. For example, sensor 2
            // with CJC 1 gives {2, 0, 1}.
            _iLinear_Mode.Value = 0x00;
            if (!_iSensor_Type_01.IsGood)
            {
                HartError readError = ReadSensorTypeAndCJCType();
                ManagerPropertyHartError("SensorType01", readError, false);
            }
            _iSensor_Type_01.Status = HValueStatus.Updating;
            _iCJC_Type_01.Status = HValueStatus.Updating;
            return SendCommand(137, new byte[] { _iSensor_Type_01.Value, _iLinear_Mode.Value, cjcType });
        }

        private HartError WriteCJCUnit(byte unit)
        {
            _iCJC_Unit_01.Status = HValueStatus.Updating;
            // The payload is the single unit byte. The reply parser for 144 stores the first byte
            // back into _iCJC_Unit_01.
            return SendCommand(144, new byte[] { unit });
        }

        private HartError WriteLowerTrimValue()
        {
            return SendCommand(131);
        }

        private HartError WriteUpperTrimValue()
        {
            return SendCommand(130);
        }

        private HartError ResetSensorTrim()
        {
            return SendCommand(133);
        }    

        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // Takes lrv and urv from the base call, then replaces the base trim strings with
            // exactly two entries, upper first and lower second. For example, lrv 0 and urv 100
            // give {"100", "0"}. It always returns true.
            bool bcontinue = true;
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            trimInfo = new string[2] { urv.ToString(), lrv.ToString() };
            return bcontinue;
        }

        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Codes missing from supportSensors return Unknow before any range test, so 14 or 251
            // yield Unknow here. Within the table, 12 is Resistance, 0 is Voltage, 1 to 8 are
            // Thermocouple, and 9 to 11 and 13 are ThermalResistance.
            if (!supportSensors.ContainsKey(sensorType))
                return SensorClass.Unknow;

            if (sensorType == 12)
            {
                return SensorClass.Resistance;
            }
            else if (sensorType == 0)
            {
                return SensorClass.Voltage;
            }
            else if (sensorType >= 1 && sensorType <= 8)
            {
                return SensorClass.Thermocouple;
            }
            else if (sensorType >= 9 && sensorType <= 11 || sensorType == 13)
            {
                return SensorClass.ThermalResistance;
            }
            else if (sensorType == 251)
            {
                return SensorClass.Unknow;
            }
            return SensorClass.Unknow;
        }

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Codes outside the local table fall back to the base class's naming.
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];

            return base.GetSensorName(sensorNo, value);
        }

        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Returns the field's own dictionary instance for every sensorNo, so a caller that
            // changes it also changes later lookups in this class.
            return supportSensors;
        }


        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            return base.GetWiresName(value);
        }

        public override Dictionary<byte, string> GetWiresNames()
        {
            // Offers only the wiring currently read from the device, as a one-entry dictionary. It
            // returns an empty dictionary when the cache is not Good or the code is not 0 or 1.
            if (_iWire_01.IsGood && supportWires1.ContainsKey(_iWire_01.Value))
            {
                Dictionary<byte, string> wires = new Dictionary<byte, string>();
                wires.Add(_iWire_01.Value, supportWires1[_iWire_01.Value]);
                return wires;
            }
            return new Dictionary<byte, string>();
        }

        public override Dictionary<byte, string> Get2WireName()
        {
            // Always empty, so no two-wire option is listed.
            return new Dictionary<byte, string>();
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // Only sensor 1 has CJC names. Any other sensorNo returns an empty string without
            // consulting the base class.
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                return base.GetCJCTypeName(sensorNo, value);
            }
            return string.Empty;
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // Returns the same two-entry table regardless of sensorNo.
            return supportCJCTypes01;
        }

        
    }
    /// <summary>
    /// Built exactly like VDD_0017_09_02 and inherits all its behaviour. Its own supportSensors
    /// lists codes 0 to 12 and hides the base field of the same name, but only for code written in
    /// this class.
    /// </summary>
    public class VDD_0017_09_01 : VDD_0017_09_02
    {
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
        {
            { 0, "MV" },
            { 1, "T/C E" },
            { 2, "T/C J" },
            { 3, "T/C K" },
            { 4, "T/C N" },
            { 5, "T/C T" },
            { 6, "T/C S" },
            { 7, "T/C R" },
            { 8, "T/C B" },
            { 9, "JPT100" },
            { 10, "PT100D" },
            { 11, "PT200" },
            { 12, "OHM" }
        };

        public VDD_0017_09_01(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
        }
    }
}

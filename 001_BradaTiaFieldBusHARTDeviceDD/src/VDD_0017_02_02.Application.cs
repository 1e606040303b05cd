/*
 * Implements a two-sensor HART temperature transmitter on top of HartTemperatureTransmitterDevice,
 * adding device commands 136/137 (a five-byte sensor-type block), 144 (CJC unit), 154 (sensor
 * limits) and 157/158 (loop control mode). Most property getters send a read command, report its
 * error through ManagerPropertyHartError, and return a cached HValueStatus field that the matching
 * reply parser fills in. The sensor-type and CJC-type setters send a write built from those cached
 * fields. Before the sensor-type, limit and CJC-unit requests, the affected statuses are set to
 * NotGood, and in this class only the parsers mark them Good again, so IsGood shows whether the
 * last reply carried enough data. Byte-keyed tables map sensor, CJC and loop-mode codes to names,
 * and GetSensorClass groups sensor codes into classes that decide which sensor 2 choices are
 * offered.
 */
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HART.Device;
namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0017_02_02 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Linearization mode byte, the fourth byte of the command 136/137 block; it is re-sent
        /// unchanged whenever a sensor type or CJC type is written.
        /// </summary>
        protected HValueStatus<byte> _iLinear_Mode;
        /// <summary>
        /// First byte of the 136/137 block; this class never sets its value itself, it only echoes
        /// the value last read back in command 137.
        /// </summary>
        protected HValueStatus<byte> _SensorTypeMode;
        /// <summary>
        /// Last byte reported by command 157 or 158; it holds 0 until a reply with data arrives.
        /// </summary>
        private byte loopControlMode;

        /// <summary>
        /// Full code-to-name table for sensor types; the key also selects the class in
        /// GetSensorClass, e.g. 9 "JPT100" falls in the RTD range 9 to 11 or 13.
        /// </summary>
        protected System.Collections.Generic.Dictionary<byte, string> supportSensors = new System.Collections.Generic.Dictionary<byte, string>()
        {
            {0, "MV"},
            {1, "T/C E"},
            {2, "T/C J"},
            {3, "T/C K"},
            {4, "T/C N"},
            {5, "T/C T"},
            {6, "T/C S"},
            {7, "T/C R"},
            {8, "T/C B"},
            {9, "JPT100"},
            {10, "PT100D"},
            {11, "PT200"},
            {12, "OHM"},
            {13, "PT1000"},
        };

        /// <summary>
        /// Per-class subsets returned by GetSensorNames for sensor 2, so that sensor is offered
        /// only types of sensor 1's class; the keys of the four subsets together equal those of
        /// supportSensors.
        /// </summary>
        protected System.Collections.Generic.Dictionary<byte, string> supportSensorsMV = new System.Collections.Generic.Dictionary<byte, string>()
        {
            {0, "MV"},
        };

        protected System.Collections.Generic.Dictionary<byte, string> supportSensorsTC = new System.Collections.Generic.Dictionary<byte, string>()
        {
            {1, "T/C E"},
            {2, "T/C J"},
            {3, "T/C K"},
            {4, "T/C N"},
            {5, "T/C T"},
            {6, "T/C S"},
            {7, "T/C R"},
            {8, "T/C B"},
        };

        protected System.Collections.Generic.Dictionary<byte, string> supportSensorsRTD = new System.Collections.Generic.Dictionary<byte, string>()
        {
            {9, "JPT100"},
            {10, "PT100D"},
            {11, "PT200"},
            {13, "PT1000"},
        };

        protected System.Collections.Generic.Dictionary<byte, string> supportSensorsOHM = new System.Collections.Generic.Dictionary<byte, string>()
        {
            {12, "OHM"},
        };

        /// <summary>
        /// CJC type names, returned for every sensor number by GetCJCTypeNames but used for naming
        /// only for sensor 1.
        /// </summary>
        private System.Collections.Generic.Dictionary<byte, string> supportCJCTypes01 = new System.Collections.Generic.Dictionary<byte, string>()
        {
            { 0, "Int" },
            { 1, "Ext" },
        };

        /// <summary>
        /// Names for the loop control mode byte; a byte outside 0 to 5 has no entry and is shown as
        /// an empty string.
        /// </summary>
        protected System.Collections.Generic.Dictionary<byte, string> supportLoopControlMode = new System.Collections.Generic.Dictionary<byte, string>()
        {
            {0, "Averaging"},
            {1, "Difference"},
            {2, "Sensor1"},
            {3, "Sensor2"},
            {4, "Redundant"},
            {5, "Split Ranging"},
        };

        /// <summary>
        /// Registers this device's reply parsers keyed by HART command number; the read and write
        /// helpers below send exactly these numbers.
        /// </summary>
        public VDD_0017_02_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            TemperatureSensorsCommandParsers[136] = Command136_ParseData;
            TemperatureSensorsCommandParsers[137] = Command137_ParseData;
            TemperatureSensorsCommandParsers[144] = Command144_ParseData;
            TemperatureSensorsCommandParsers[154] = Command154_ParseData;
            TemperatureSensorsCommandParsers[157] = Command157_ParseData;
            TemperatureSensorsCommandParsers[158] = Command158_ParseData;
        }

        #region HART Command's Data Parsers

        /// <summary>
        /// Parses the five-byte block in order: mode, sensor 1 type, sensor 2 type, linear mode,
        /// CJC type, marking each Good. A reply with fewer than 5 data bytes leaves values and
        /// statuses as they were and still returns NoError.
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount >= 5)
            {
                _SensorTypeMode.Value = rcvFrame.Data[0];
                _SensorTypeMode.Status = HValueStatus.Good;
                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iSensor_Type_02.Value = rcvFrame.Data[2];
                _iSensor_Type_02.Status = HValueStatus.Good;
                _iLinear_Mode.Value = rcvFrame.Data[3];
                _iLinear_Mode.Status = HValueStatus.Good;
                _iCJC_Type_01.Value = rcvFrame.Data[4];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Command 137 replies with the same five-byte layout as 136, so written values are taken
        /// back from the device's echo rather than from what was sent.
        /// </summary>
        private HartError Command137_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount >= 5)
            {
                _SensorTypeMode.Value = rcvFrame.Data[0];
                _SensorTypeMode.Status = HValueStatus.Good;
                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iSensor_Type_02.Value = rcvFrame.Data[2];
                _iSensor_Type_02.Status = HValueStatus.Good;
                _iLinear_Mode.Value = rcvFrame.Data[3];
                _iLinear_Mode.Status = HValueStatus.Good;
                _iCJC_Type_01.Value = rcvFrame.Data[4];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Stores the first data byte of the reply as CJC unit 1; an empty reply leaves the status
        /// as WriteCJCUnit left it, NotGood.
        /// </summary>
        private HartError Command144_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iCJC_Unit_01.Value = rcvFrame.Data[0];
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reads four 4-byte floats with Hart.BytesToFloat at offsets 0, 4, 8 and 12: lower and
        /// upper limit of sensor 1, then of sensor 2. All 16 bytes are required, and a shorter
        /// reply updates none of them.
        /// </summary>
        private HartError Command154_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount >= 16)
            {
                _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_Lower_Limit_01.Status = HValueStatus.Good;
                _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Upper_Limit_01.Status = HValueStatus.Good;
                _iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_Lower_Limit_02.Status = HValueStatus.Good;
                _iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_Upper_Limit_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Loop mode replies carry the mode in byte 0; an empty reply keeps the previous value.
        /// </summary>
        private HartError Command157_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                loopControlMode = rcvFrame.Data[0];
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Same handling as command 157, so after a write loopControlMode holds whatever the device
        /// echoes.
        /// </summary>
        private HartError Command158_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                loopControlMode = rcvFrame.Data[0];
            }
            return HartError.NoError;
        }

        #endregion

        #region Implementation of IDeviceXXX

        /// <summary>
        /// Always reports the second sensor as present on this device.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads TV through base.ReadVolatileTV on every access; the error is reported and the
        /// value the read produced is returned either way.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float fV = 0f;
                HartError err = base.ReadVolatileTV(true, out fV);

                this.ManagerPropertyHartError("SensorValue01", err, false);

                return fV;
            }
        }

        /// <summary>
        /// Sensor 2's value comes from the fourth dynamic variable (FV), read on every access.
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                float fV = 0f;
                HartError err = base.ReadVolatileFV(true, out fV);

                this.ManagerPropertyHartError("SensorValue02", err, false);

                return fV;
            }
        }

        /// <summary>
        /// Sensor 1's unit is the PV unit code; the setter routes through WritePVUnit and reports
        /// errors with the write flag set to true.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte unitCode = 0;
                HartError err = base.ReadPVUnitCode(false, out unitCode);
                this.ManagerPropertyHartError("SensorUnit01", err, false);
                return unitCode;
            }
            set
            {
                HartError err = base.WritePVUnit(value);
                this.ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }

        /// <summary>
        /// The getter re-sends command 136 each time and returns the cached byte whether or not the
        /// reply refreshed it; iSensor_Type_01.IsGood shows which case applies.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError err = this.ReadSensorTypeAndCJCType();

                this.ManagerPropertyHartError("SensorType01", err, false);

                return _iSensor_Type_01.Value;
            }
            // After the write, CheckPVUnit may also write a new PV unit, e.g. setting type 0
            // ("MV") forces unit code 36.
            set
            {
                HartError err = this.WriteSensorType(1, value);

                this.ManagerPropertyHartError("SensorType01", err, true);

                CheckPVUnit(value);
            }
        }

        /// <summary>
        /// Same flow as SensorType01 for the third byte of the block; CheckPVUnit here also adjusts
        /// the PV unit, as the code has no separate sensor 2 unit.
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                HartError err = this.ReadSensorTypeAndCJCType();

                this.ManagerPropertyHartError("SensorType02", err, false);

                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError err = this.WriteSensorType(2, value);

                this.ManagerPropertyHartError("SensorType02", err, true);

                CheckPVUnit(value);
            }
        }

        public HValueStatus<byte> iLinear_Mode
        {
            get { return _iLinear_Mode; }
            protected set { _iLinear_Mode = value; }
        }

        /// <summary>
        /// The class is derived from the cached type without a device read, so it stays
        /// NotSelectable until a 136/137 reply has marked the type Good.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.NotSelectable;
                }
            }

            protected set
            {
            }
        }
        /// <summary>
        /// Lower limits always re-send command 154, which refreshes all four limits at once.
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                HartError err = this.ReadSensorInfo();

                this.ManagerPropertyHartError("SensorLowerLimit01", err, false);

                return _iSensor_Lower_Limit_01.Value;
            }
        }

        public override float SensorLowerLimit02
        {
            get
            {
                HartError err = this.ReadSensorInfo();

                this.ManagerPropertyHartError("SensorLowerLimit02", err, false);

                return _iSensor_Lower_Limit_02.Value;
            }
        }

        /// <summary>
        /// Upper limits come from the cache and send command 154 only when the value is not Good,
        /// e.g. after a read that failed or returned fewer than 16 bytes.
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError err = this.ReadSensorInfo();

                    this.ManagerPropertyHartError("SensorUpperLimit01", err, false);
                }

                return _iSensor_Upper_Limit_01.Value;
            }
        }
        public override float SensorUpperLimit02
        {
            get
            {
                if (!_iSensor_Upper_Limit_02.IsGood)
                {
                    HartError err = this.ReadSensorInfo();

                    this.ManagerPropertyHartError("SensorUpperLimit02", err, false);
                }

                return _iSensor_Upper_Limit_02.Value;
            }
        }

        #region CJC Information

        /// <summary>
        /// True only when both sensor types are cached Good and at least one sensor is a
        /// thermocouple (codes 1 to 8); no device read is made here.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                if ((iSensor_Type_01.Status == HValueStatus.Good)
                    && (iSensor_Type_02.Status == HValueStatus.Good))
                {
                    return SensorClassType01 == SensorClass.Thermocouple || SensorClassType02 == SensorClass.Thermocouple;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The CJC type is read with the whole 136 block; the setter goes through WriteCJCType,
        /// which rewrites the full block.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                HartError err = this.ReadSensorTypeAndCJCType();

                this.ManagerPropertyHartError("CJCType01", err, false);

                return _iCJC_Type_01.Value;
            }
            set
            {
                HartError err = this.WriteCJCType(value);

                this.ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        /// <summary>
        /// The CJC unit is read as the SV unit code but written through device command 144.
        /// </summary>
        public override byte CJCUnit01
        {
            get
            {
                byte unitCode = 0;
                HartError err = base.ReadSVUnitCode(false, out unitCode);
                this.ManagerPropertyHartError("CJCUnit01", err, false);
                return unitCode;
            }
            set
            {
                HartError err = this.WriteCJCUnit(value);

                this.ManagerPropertyHartError("CJCUnit01", err, true);
            }
        }
        #endregion

        /// <summary>
        /// Sends command 157 and maps the byte to a name; if no reply data has arrived yet,
        /// loopControlMode is still 0 and "Averaging" is returned.
        /// </summary>
        public string LoopControlMode
        {
            get
            {
                HartError err = this.ReadLoopControlMode();

                this.ManagerPropertyHartError("LoopControlMode", err, false);

                return GetLoopControlModeName(loopControlMode);
            }
        }
        #endregion

        #region Common Commands

        /// <summary>
        /// Marks all five block fields NotGood before sending 136 with no data; only the 136/137
        /// parser sets them Good again, so callers can test IsGood afterwards.
        /// </summary>
        private HartError ReadSensorTypeAndCJCType()
        {
            _SensorTypeMode.Status = HValueStatus.NotGood;
            _iSensor_Type_01.Status = HValueStatus.NotGood;
            _iSensor_Type_02.Status = HValueStatus.NotGood;
            _iLinear_Mode.Status = HValueStatus.NotGood;
            _iCJC_Type_01.Status = HValueStatus.NotGood;

            return base.SendCommand(136, null);
        }

        private HartError WriteSensorType(byte sensorNo, byte type)
        {
            HartError ret;

            // Command 137 rewrites the whole block, so linear mode and CJC type must be current;
            // if either is not Good, the block is read first. A failed read is reported, and the
            // write still goes ahead with the cached bytes.
            if (!(this._iLinear_Mode.IsGood && this._iCJC_Type_01.IsGood))
            {
                ret = this.ReadSensorTypeAndCJCType();

                this.ManagerPropertyHartError("SensorType01", ret, false);
            }

            // Only the chosen sensor's byte changes; a sensorNo other than 1 or 2 re-sends the
            // block unchanged.
            if (sensorNo == 1)
            {
                _iSensor_Type_01.Value = type;
            }
            else if (sensorNo == 2)
            {
                _iSensor_Type_02.Value = type;
            }


            // Statuses drop to NotGood so the echoed 137 reply, not the values just sent, decides
            // what is Good.
            _SensorTypeMode.Status = HValueStatus.NotGood;
            _iSensor_Type_01.Status = HValueStatus.NotGood;
            _iSensor_Type_02.Status = HValueStatus.NotGood;
            _iLinear_Mode.Status = HValueStatus.NotGood;
            _iCJC_Type_01.Status = HValueStatus.NotGood;

            // The byte order must match the layout the parsers read: mode, type 1, type 2, linear
            // mode, CJC type.
            return base.SendCommand(137,
                _SensorTypeMode.Value,
                _iSensor_Type_01.Value,
                _iSensor_Type_02.Value,
                _iLinear_Mode.Value,
                _iCJC_Type_01.Value);
        }

        /// <summary>
        /// Invalidates all four limits, then sends 154 with no data; they become Good only through
        /// a full 16-byte reply.
        /// </summary>
        private HartError ReadSensorInfo()
        {
            _iSensor_Lower_Limit_01.Status = HValueStatus.NotGood;
            _iSensor_Upper_Limit_01.Status = HValueStatus.NotGood;

            _iSensor_Lower_Limit_02.Status = HValueStatus.NotGood;
            _iSensor_Upper_Limit_02.Status = HValueStatus.NotGood;

            return SendCommand(154, null);
        }

        public override HartError WritePVUnit(byte pvUnitCode)
        {
            return base.WritePVUnit(pvUnitCode);
        }

        /// <summary>
        /// Maps a unit code to linear mode 0 for codes up to 35 and to 1 above that, e.g. 35 gives
        /// 0 and 36 gives 1.
        /// </summary>
        public byte GetLinearMode(byte unitCode)
        {
            if (unitCode <= 35)
            {
                return (byte)0;
            }
            else
            {
                return (byte)1;
            }
        }

        /// <summary>
        /// Picks the PV unit implied by the new sensor type and writes it only if it differs from
        /// the cached sensor 1 unit. Type 0 gives unit 36 and type 12 gives 37. Every other type,
        /// including those above 13, keeps the cached unit, so nothing is written. For example,
        /// switching to type 0 while the cached unit is not 36 writes 36 through SensorUnit01.
        /// </summary>
        public void CheckPVUnit(byte sensorType)
        {
            byte unit = _iSensor_Unit_01.Value;

            if (sensorType <= 8)
            {
                if (sensorType == 0)
                {
                    unit = 36;
                }
            }
            else if (sensorType <= 13)
            {
                if (sensorType == 12)
                {
                    unit = 37;
                }
            }

            if (unit != _iSensor_Unit_01.Value)
            {
                SensorUnit01 = unit;
            }
        }

        /// <summary>
        /// Like WriteSensorType, but it needs linear mode and both sensor types to be current; the
        /// new CJC type goes straight into the fifth byte, and the cache is refreshed only from the
        /// 137 reply.
        /// </summary>
        private HartError WriteCJCType(byte cjcType)
        {
            HartError ret;

            if (!(this._iLinear_Mode.IsGood && this._iSensor_Type_01.IsGood && this._iSensor_Type_02.IsGood))
            {
                ret = this.ReadSensorTypeAndCJCType();

                this.ManagerPropertyHartError("SensorType", ret, false);
            }

            _SensorTypeMode.Status = HValueStatus.NotGood;
            _iSensor_Type_01.Status = HValueStatus.NotGood;
            _iSensor_Type_02.Status = HValueStatus.NotGood;
            _iLinear_Mode.Status = HValueStatus.NotGood;
            _iCJC_Type_01.Status = HValueStatus.NotGood;

            return base.SendCommand(137, _SensorTypeMode.Value, _iSensor_Type_01.Value, _iSensor_Type_02.Value, _iLinear_Mode.Value, cjcType);
        }

        /// <summary>
        /// The CJC unit is invalidated first and becomes Good again when the 144 reply carries at
        /// least one byte.
        /// </summary>
        private HartError WriteCJCUnit(byte unit)
        {
            _iCJC_Unit_01.Status = HValueStatus.NotGood;

            return base.SendCommand(144, unit);
        }

        /// <summary>
        /// No status is invalidated here, so loopControlMode keeps its last value if the reply has
        /// no data.
        /// </summary>
        private HartError ReadLoopControlMode()
        {
            return SendCommand(157, null);
        }

        private HartError WriteLoopControlMode(byte mode)
        {
            return SendCommand(158, mode);
        }

        /// <summary>
        /// Codes missing from supportSensors are NotSelectable; the rest map by range: 0 millivolt,
        /// 1 to 8 thermocouple, 9 to 11 and 13 RTD, 12 resistor. For example, 5 ("T/C T") gives
        /// Thermocouple.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors.ContainsKey(sensorType))
                return SensorClass.NotSelectable;

            if (sensorType == 12)                               //OHM
            {
                return SensorClass.Resistor;                  // only Resistor type
            }
            else if (sensorType == 0)                       //MV
            {
                return SensorClass.MilliVoltage;
            }
            else if (sensorType >= 1 && sensorType <= 8)    //TC
            {
                return SensorClass.Thermocouple;
            }
            else if ((sensorType >= 9 && sensorType <= 11) || sensorType == 13)   //RTD
            {
                return SensorClass.RTD;
            }
            else if (sensorType == 251)
            {
                return SensorClass.NotSelectable;
            }
            else
            {
                return SensorClass.NotSelectable;
            }

        }

        /// <summary>
        /// An unknown code yields an empty string rather than a lookup exception.
        /// </summary>
        public string GetLoopControlModeName(byte value)
        {
            if (supportLoopControlMode.ContainsKey(value))
                return supportLoopControlMode[value];
            return string.Empty;
        }

        /// <summary>
        /// Known codes are named from supportSensors whatever sensorNo is; other codes defer to the
        /// base.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// For sensor 2 the list is narrowed to sensor 1's class, using the cached type byte even
        /// if it is not Good; e.g. sensor 1 type 10 ("PT100D") offers 9, 10, 11 and 13. Sensor 1,
        /// or a sensor 1 code with no class, gets the full table.
        /// </summary>
        public override System.Collections.Generic.Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 2)
            {
                SensorClass sClass = GetSensorClass(this.iSensor_Type_01.Value);

                if (sClass == SensorClass.MilliVoltage)
                {
                    return supportSensorsMV;
                }
                else if (sClass == SensorClass.Thermocouple)
                {
                    return supportSensorsTC;
                }
                else if (sClass == SensorClass.RTD)
                {
                    return supportSensorsRTD;
                }
                else if (sClass == SensorClass.Resistor)
                {
                    return supportSensorsOHM;
                }
            }

            return supportSensors;

        }

        /// <summary>
        /// Only sensor 1 has CJC names here; values outside the table fall back to the base, and
        /// any other sensor number gets an empty string.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                    return supportCJCTypes01[value];
                else
                    return base.GetCJCTypeName(1, value);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the same table for every sensor number.
        /// </summary>
        public override System.Collections.Generic.Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return supportCJCTypes01;
        }


        #endregion
    }
}

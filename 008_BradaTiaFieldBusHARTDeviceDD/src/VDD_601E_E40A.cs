/*
 * A single-sensor HART temperature transmitter device that keeps local copies of the sensor
 * configuration and exposes them through overridden base-class properties. Reads send command 132,
 * whose reply parser fills the cached type, wire, cold-junction and status fields. Writes send
 * command 133 with the full configuration block, trims send 140 and restore sends 188. Because
 * every write and read resets field statuses to Unknow before sending, the getters that check
 * IsGood re-query the device after a change. Lookup tables turn raw codes into display names,
 * sensor classes and conversion-formula objects.
 */
using System.Collections.Generic;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HART;
using SelreFen.Formulae;
using SelreFen.Formulae.Temperature;
using System;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_601E_E40A : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Routes the four command numbers used by this class to its own parsers; the keys match
        /// the numbers passed to SendCommand further down.
        /// </summary>
        public VDD_601E_E40A(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {

            TemperatureSensorsCommandParsers[132] = Command132_ParseData;
            TemperatureSensorsCommandParsers[133] = Command133_ParseData;
            TemperatureSensorsCommandParsers[140] = Command140_ParseData;
            TemperatureSensorsCommandParsers[188] = Command188_ParseData;
        }
        #region CommandParsers
        /// <summary>
        /// Sensor type codes 0x01–0x0f for channel 1; GetSensorClass and GetTransferSensor both
        /// rely on these same code ranges, so adding a code means updating all three.
        /// </summary>
        private Dictionary<byte, string> supportSensors01 = new Dictionary<byte, string>()
        {
            {0x01,"0_500R"},
            {0x02,"0_4000R"},
            {0x03,"CU50"},
            {0x04,"CU100"},
            {0x05,"PT100"},
            {0x06,"PT1000"},
            {0x07,"100MV"},
            {0x08, "B_TC"},
            {0x09, "E_TC"},
            {0x0a, "J_TC"},
            {0x0b, "K_TC"},
            {0x0c, "N_TC"},
            {0x0d, "R_TC"},
            {0x0e, "S_TC"},
            {0x0f, "T_TC"}
        };
        /// <summary>
        /// Wiring codes 2, 3 and 4; Get2WireName indexes key 0x02 directly and would throw
        /// KeyNotFoundException if it were removed.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            {0x02,"2Wire" },
            {0x03,"3Wire" },
            {0x04,"4Wire" }
        };
        /// <summary>
        /// Cold-junction compensation codes used only for sensor 1 by GetCJCTypeName.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            {0x00,"COLD DISABLE" },
            {0x01,"COLD INTER" },
            {0x02,"COLD EXTER" }
        };
        /// <summary>
        /// 传感器补偿状态
        /// </summary>
        private Dictionary<byte, string> supportStatus = new Dictionary<byte, string>()
        {
            {0x00,"IO SUCCESS" },
            {0x01,"IO UNDER RANGE" },
            {0x02,"IO OVER RANGE" },
            {0x04," IO CHANNEL OPEN" },
            {0x08," IO SHORT CIRCUIT" },
            {0x10," IO CFG ERROR" },
            {0x20," IO UNSUP DATA" },
            {0x40," IO COLD TEMP ERROR" },
            {0x80," IO AD DA ERROR" }
        };
        /// <summary>
        /// Parses the reply to command 132: type at byte 0, wires at 2, CJC type at 4, status at 5
        /// and the fixed CJC value as a float starting at byte 10.
        /// </summary>
        private HartError Command132_ParseData(HartFrame rcvFrame)
        {
            // Requires at least 14 data bytes so the float at offsets 10–13 exists; a shorter
            // frame leaves every field untouched, still in the Unknow status set by
            // ReadSensorConfigData, yet NoError is returned.
            if (rcvFrame.DataCount > 13)
            {
                //存储器补偿配置参数
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.HartStatus;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.HartStatus;


                _iCJC_Type_01.Value = rcvFrame.Data[4];
                _iCJC_Type_01.Status = HValueStatus.HartStatus;


                _iSensor_Status_01.Value = rcvFrame.Data[5];
                _iSensor_Status_01.Status = HValueStatus.HartStatus;


                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 10);
                _iCJC_Fixed_Value_01.Status = HValueStatus.HartStatus;
            }

            return HartError.NoError;
        }
        /// <summary>
        /// Parses the reply to command 133, whose byte layout matches the payload built in
        /// WriteSensorType: channel byte 0, type 1, wires 2, CJC type 3, float from 4.
        /// </summary>
        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            // 存储器补偿配置参数 
            if (rcvFrame.DataCount > 7)
            {
                // Needs at least 8 bytes so the float at offsets 4–7 is present; the status byte
                // is not carried here, so _iSensor_Status_01 is not refreshed by a write.
                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.HartStatus;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.HartStatus;

                _iCJC_Type_01.Value = rcvFrame.Data[3];
                _iCJC_Type_01.Status = HValueStatus.HartStatus;

                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iCJC_Fixed_Value_01.Status = HValueStatus.HartStatus;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Command 140 and 188 replies carry nothing this class stores, so these parsers only
        /// acknowledge success.
        /// </summary>
        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        private HartError Command188_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        /// <summary>
        /// 修正方式
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                // Tells callers that trim points are given as absolute values.
                return TrimInfoMode.TrimInfoModeAbsolute;
            }
        }
        public override float SensorValue01
        {
            get
            {

                // The out value from ReadPV is discarded; the getter returns the cached _iPV field
                // that the read refreshes.
                float temp = 0;
                var errorCode = ReadPV(true, out temp);
                ManagerPropertyHartError("SensorValue01", errorCode);
                return _iPV.Value;
            }
        }
        public override byte SensorUnit01
        {
            get
            {
                // As with SensorValue01, the out value is ignored and the cached unit code field
                // is returned.
                byte temp = 0;

                var errorCode = ReadSensorUnitCode(true, out temp);
                ManagerPropertyHartError("SensorUnit01", errorCode);

                return _iSensor_Unit_Code.Value;
            }
            set
            {
            }
        }
        /// <summary>
        /// 传感器1补偿状态
        /// </summary>
        public override byte SensorStatus01
        {
            // Always re-reads the whole configuration with command 132, since status can change on
            // the device without a write from here.
            get
            {
                var errorCode = ReadSensorConfigData();
                ManagerPropertyHartError("SensorStatus01", errorCode);

                return _iSensor_Status_01.Value;
                    
            }
        }
        public override byte SensorType01
        {
            // Unlike Wires01 or CJCType01, this getter re-reads every time rather than only when
            // the cached value is not good.
            get
            {
                var errorCode = ReadSensorConfigData();
                ManagerPropertyHartError("SensorType01", errorCode);
                
                return _iSensor_Type_01.Value;
            }
            set
            {
                // The value is boxed as a byte, which WriteSensorType must unbox with the same
                // type; passing any other type would throw InvalidCastException.
                var errorCode = WriteSensorType(SensorConfigEditType.Sensor01Type, value);
                ManagerPropertyHartError("SensorType01", errorCode, true);
            }
        }
        public override SensorClass SensorClassType01
        {
            get
            {
                // Classifies from the cached type without sending a command, falling back to
                // sc_Unknow when the type is not known to be good.
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.sc_Unknow;
                }
            }

            // The class is derived from the type code, so the setter is intentionally inert.
            protected set { }
        }
        public override byte Wires01
        {
            get
            {
                // Only queries the device when the cached wire count is not good, e.g. after
                // ReadSensorConfigData or WriteSensorType reset it to Unknow.
                if (!_iWire_01.IsGood)
                {
                    var errorCode = ReadSensorConfigData();
                    ManagerPropertyHartError("Wires01", errorCode);
                }
                return _iWire_01.Value;
            }
            set
            {
                var errorCode = WriteSensorType(SensorConfigEditType.Wires, value);
                ManagerPropertyHartError("Wires01", errorCode, true);
            }
        }
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Fixed cold-junction values apply only to thermocouples, i.e. type codes
                // 0x08–0x0f via GetSensorClass.
                return (SensorClassType01 == SensorClass.sc_TC);
            }
        }
        public override byte CJCType01
        {
            get
            {
                if (!_iCJC_Type_01.IsGood)
                {
                    var errorCode = ReadSensorConfigData();
                    ManagerPropertyHartError("CJCType01", errorCode);
                }
                return _iCJC_Type_01.Value;

            }
            set
            {
                var errorCode = WriteSensorType(SensorConfigEditType.CJCType, value);
                ManagerPropertyHartError("CJCType01", errorCode, true);

            }
        }
        public override float CJCFixedValue01
        {
            get
            {

                // Same lazy refresh as Wires01; one command 132 reply refreshes all five cached
                // fields at once.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    var errorCode = ReadSensorConfigData();
                    ManagerPropertyHartError("CJCFixedValue01", errorCode);
                }
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                var errorCode = WriteSensorType(SensorConfigEditType.CJCValue, value);
                ManagerPropertyHartError("CJCFixedValue01", errorCode, true);
            }
        }
        public override float SensorTrimSinglePoint01
        {
            set
            {
                // A single-point trim is sent with both mode bytes left at zero by WriteTrimValue.
                var errorCode = WriteTrimValue(TrimMode.Single, value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", errorCode, true);
            }
        }
        public override byte SensorTrimRestore01
        {
            set
            {
                // The assigned byte is ignored; any assignment triggers the restore command.
                var errorCode = TrimRestore();
                ManagerPropertyHartError("SensorTrimRestore01", errorCode, true);
            }
        }
        public override float SensorUpperTrimPoint01
        {
            set
            {
                var errorCode = WriteTrimValue(TrimMode.Upper, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", errorCode, true);
            }
        }
        public override float SensorLowerTrimPoint01
        {
            set
            {
                var errorCode = WriteTrimValue(TrimMode.Lower, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", errorCode, true);
            }
        }
        #endregion
        #region Commond
        /// <summary>
        /// 读取传感器1
        /// </summary>
        private HartError ReadSensorConfigData()
        {
            // Marks every cached field as unknown before sending, so if the reply is short or
            // fails the old values are not reported as current.
            _iSensor_Type_01.Status = HValueStatus.Unknow;
            _iWire_01.Status = HValueStatus.Unknow;
            _iCJC_Type_01.Status = HValueStatus.Unknow;
            _iSensor_Status_01.Status = HValueStatus.Unknow;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Unknow;

            return SendCommand(132);
        }
        /// <summary>
        /// 修改传感器1
        /// </summary>
        private HartError WriteSensorType(SensorConfigEditType type, object value)
        {
            HartError errorCode = HartError.NoError;
            // Command 133 carries the whole configuration, so all four fields must be current
            // before one is changed; otherwise the write would send stale values for the others.
            if (!(this._iSensor_Type_01.IsGood && this._iCJC_Type_01.IsGood &&
                this._iCJC_Fixed_Value_01.IsGood && this._iWire_01.IsGood))
            {
                errorCode = ReadSensorConfigData();
            }
            // A failed refresh aborts the write instead of sending an incomplete configuration.
            if (!errorCode.IsNoError)
            {
                return errorCode;
            }
            // Only the chosen field changes; the other three keep the values just read, and
            // unmatched enum values change nothing.
            switch (type)
            {
                case SensorConfigEditType.Sensor01Type:
                    this._iSensor_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.CJCType:
                    this._iCJC_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.CJCValue:
                    // CJCValue is the only case unboxed as float, matching the float passed by the
                    // CJCFixedValue01 setter.
                    this._iCJC_Fixed_Value_01.Value = (float)value;
                    break;
                case SensorConfigEditType.Wires:
                    this._iWire_01.Value = (byte)value;
                    break;
            }

            // Resets statuses after the write so the next IsGood-checking getter sends command 132
            // and shows what the device actually accepted.
            _iSensor_Type_01.Status = HValueStatus.Unknow;
            _iWire_01.Status = HValueStatus.Unknow;
            _iCJC_Type_01.Status = HValueStatus.Unknow;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Unknow;


            // Payload is eight bytes: channel 0x00, type, wires, CJC type, then the float from
            // FloatToBytes, e.g. PT100, 3-wire, internal CJC gives 00 05 03 01 followed by the
            // float bytes.
            List<byte> sendData = new List<byte>();

            sendData.Add(0x00); // 传感器1
            sendData.Add(_iSensor_Type_01.Value);

            sendData.Add(_iWire_01.Value);

            sendData.Add(_iCJC_Type_01.Value);
            sendData.AddRange(Hart.FloatToBytes(_iCJC_Fixed_Value_01.Value));

            return SendCommand(133, sendData.ToArray());
        }
        private HartError WriteTrimValue(TrimMode mode, float value)
        {
            HartError errorCode = HartError.NoError;
            // Both bytes default to zero, which is what Single sends; Lower sends 01 00 and Upper
            // sends 01 01, each followed by the float value.
            byte nf = 0;
            byte cmd = 0;

            switch (mode)
            {
                case TrimMode.Single:
                    break;
                case TrimMode.Lower:
                    nf = 0x01;
                    cmd = 0x00;
                    break;
                case TrimMode.Upper:
                    nf = 0x01;
                    cmd = 0x01;
                    break;
            }
            List<byte> cmdValue = new List<byte>();
            cmdValue.Add(nf);
            cmdValue.Add(cmd);
            cmdValue.AddRange(Hart.FloatToBytes(value));

            return SendCommand(140, cmdValue.ToArray());
        }
        /// <summary>
        /// Sends command 188 with a single fixed data byte; no cached field is reset here.
        /// </summary>
        private HartError TrimRestore()
        {
            int cmd = 188;
            return SendCommand((byte)cmd, new byte[] { 0x17 });
        }
        #endregion

        #region SensorClass
        /// <summary>
        /// Returns sc_Unknow for any code not in supportSensors01 before range checks run, so a
        /// code outside the table is never classified by range alone.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors01.ContainsKey(sensorType))
            {
                return SensorClass.sc_Unknow;
            }
            // Example: 0x0b passes the table check, fails the ohm and mV tests and falls in
            // 0x08–0x0f, giving sc_TC; 0x05 reaches the last range and gives sc_RTD.
            if (sensorType >= 0x01 && sensorType <= 0x02)
            {
                return SensorClass.sc_ohm;
            }
            if (sensorType == 0x07)
            {
                return SensorClass.sc_mv;
            }
            if (sensorType >= 0x08 && sensorType <= 0x0f)
            {
                return SensorClass.sc_TC;
            }
            if (sensorType >= 0x03 && sensorType <= 0x06)
            {
                return SensorClass.sc_RTD;
            }
            // Every code in supportSensors01 is covered by one of the ranges above, so this line
            // is reached only if the table gains a new code.
            return SensorClass.sc_Unknow;
        }
        #endregion

        #region common

        /// <summary>
        /// 命令修改传感器类型
        /// </summary>
        private enum SensorConfigEditType
        {
            Sensor01Type,
            CJCType,
            CJCValue,
            Wires
        }
        /// <summary>
        /// 修正模式
        /// </summary>
        private enum TrimMode
        {
            Single,
            Lower,
            Upper
        }
        /// <summary>
        /// Unknown codes and sensors other than 1 fall back to the base implementation.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportSensors01.ContainsKey(value)) return supportSensors01[value];
                else return base.GetSensorName(sensorNo, value);
            }

            return base.GetSensorName(sensorNo, value);
        }
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                // Returns the dictionary instance itself rather than a copy.
                return supportSensors01;
            }
            else
            {
                return new Dictionary<byte, string>();
            }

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
            return supportWires1;
        }
        /// <summary>
        /// Builds a one-entry dictionary holding only the two-wire option.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            var resultDic = new Dictionary<byte, string>();
            resultDic.Add(0x02, supportWires1[0x02]);
            return resultDic;
        }
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                else
                {
                    return base.GetCJCTypeName(1, value);
                }
            }
            // Sensors other than 1 get an empty name instead of the base fallback used for unknown
            // codes on sensor 1.
            return String.Empty;
        }
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // The sensor number is not checked, so every sensor gets the channel 1 table.
            return supportCJCTypes01;
        }
        /// <summary>
        /// Builds a '|'-separated list of every status bit set in the byte.
        /// </summary>
        public override string GetSensorStatusName(byte value)
        {

            string result = string.Empty;
            // Zero is handled first because the 0x00 key can never match the bit test below.
            if (value == 0x00) return supportStatus[0x00];
            // Example: 0x05 matches 0x01 and 0x04, building "IO UNDER RANGE| IO CHANNEL OPEN|";
            // the leading space comes from the table text.
            foreach (var item in supportStatus)
            {
                if ((value & item.Key) != 0x00)
                    result += item.Value + "|";
            }
            // The keys 0x01–0x80 cover all eight bits, so any nonzero byte adds at least one entry
            // and the string is never empty here.
            return result.Substring(0, result.Length - 1);
        }

        /// <summary>
        /// Maps the current sensor type to a conversion-formula object and stores it in
        /// TransferSensor.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor result = null;
            byte? upOrDown = null;
            // Only the name "SensorType01" is recognised; reading that property sends command 132
            // each time, and any other name leaves the result null.
            if (sensorType == "SensorType01") upOrDown = SensorType01;
            if (upOrDown != null)
            {
                switch (upOrDown)
                {
                    // Codes 0x01 and 0x02 share the same resistance formula; a code with no case,
                    // or an unrecognised name, leaves the result null.
                    case 0x01:
                    case 0x02:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.RTD_R400;
                        break;
                    case 0x03:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Cu50_428;
                        break;
                    case 0x04:

                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Cu100_428;
                        break;
                    case 0x05:
                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385;
                        break;
                    case 0x06:

                        result = SelreFen.Formulae.Temperature.RTDS.RTD.Pt1000_385;
                        break;
                    case 0x07:
                        result = SelreFen.Formulae.Temperature.TCS.TC.mV;
                        break;
                    case 0x08:

                        result = SelreFen.Formulae.Temperature.TCS.TC.B;
                        break;
                    case 0x09:
                        result = SelreFen.Formulae.Temperature.TCS.TC.E;
                        break;
                    case 0x0a:

                        result = SelreFen.Formulae.Temperature.TCS.TC.J;

                        break;
                    case 0x0b:
                        result = SelreFen.Formulae.Temperature.TCS.TC.K;

                        break;
                    case 0x0c:

                        result = SelreFen.Formulae.Temperature.TCS.TC.N;
                        break;
                    case 0x0d:

                        result = SelreFen.Formulae.Temperature.TCS.TC.R;
                        break;
                    case 0x0e:

                        result = SelreFen.Formulae.Temperature.TCS.TC.S;

                        break;
                    case 0x0f:
                        result = SelreFen.Formulae.Temperature.TCS.TC.T;
                        break;


                }
            }
            // TransferSensor is overwritten even when the result is null, clearing any earlier
            // selection.
            TransferSensor = result;
            return result;
        }
        #endregion
    }
}

/*
 * Models one HART temperature transmitter with a single sensor. It caches the sensor type and
 * wiring bytes, plus two extra configuration bytes, and exposes them through overridden
 * properties. Reads go through ReadSensorConfigData. It marks the cached values Bad and sends
 * command 0x82 (130). Command130_ParseData, which the constructor registers under key 130, marks
 * them Good again. Writes go through WriteSensorType, which first makes sure both cached values
 * are Good and then sends both with command 0x83 (131). The lookup tables map type and wiring
 * codes to display names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_003E_02 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Holds the first data byte of the last 130 or 131 response.
        /// </summary>
        private byte deviceCode = 0x00;
        /// <summary>
        /// Set only from a 130 response with at least five data bytes; otherwise it keeps its
        /// previous value, starting at 0x00.
        /// </summary>
        private byte linearMode = 0x00; //Linear mode
        /// <summary>
        /// Sent back as the fourth byte of every 131 write, so it stays 0x00 until a five-byte 130
        /// response has arrived.
        /// </summary>
        private byte meterInstallation = 0x00;

        /// <summary>
        /// Keys are sensor type codes for sensor 1. GetSensorClass uses it to accept or reject a
        /// code before classifying it.
        /// </summary>
        private Dictionary<Byte, String> supportSensors01 = new Dictionary<byte, string>() 
        {
            { 0x0B, "Ohm(100)" },
            { 0x0A, "Ohm(400)" },
            { 0x00, "Ohm(2K)" },
            { 0x01, "Pt100 IEC" },
            { 0x02, "Pt100 JIS" },
            { 0x04, "Pt500 IEC" },
            { 0x05, "Ni120 DIN" },
            { 0x07, "Cu10 GE" },
            { 0x08, "Pt50 IEC" },
            { 0x09, "Pt50 JIS" },
            { 0x81, "T/C Type B NBS" },
            { 0x82, "T/C Type E NBS" },
            { 0x83, "T/C Type J NBS" },
            { 0x84, "T/C Type K NBS" },
            { 0x85, "T/C Type N NBS" },
            { 0x86, "T/C Type R NBS" },
            { 0x87, "T/C Type S NBS" },
            { 0x88, "T/C Type T NBS" },
            { 0x89, "T/C Type J DIN" },
            { 0x8A, "T/C Type K DIN" },
            { 0x8B, "T/C Type S DIN" },
            { 0x8C, "T/C Type T DIN" },
            { 0x80, "mV(22)" },
            { 0x8D, "mV(100)" },
            { 0x8E, "mV(500)" }
        };

        /// <summary>
        /// Code 0x01 has no entry, so GetWiresName passes it to the base implementation.
        /// </summary>
        private Dictionary<Byte, String> supportWires1 = new Dictionary<byte, string>() 
        {
            { 0x00, "diff." },
            { 0x02, "2Wire" },
            { 0x03, "3Wire" },
            { 0x04, "4Wire" },
        };

        private Dictionary<Byte, String> support2Wires = new Dictionary<byte, string>() 
        {
            { 0x00, "diff." },
            { 0x02, "2Wire" },
        };

        public VDD_003E_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // The keys are command numbers: 130 equals 0x82, the config read, and 131 equals 0x83,
            // the config write.
            TemperatureSensorsCommandParsers[130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[131] = Command131_ParseData;
        }

        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            // Response layout: [0] device code, [1] sensor type, [2] wiring, [3] linear mode, [4]
            // meter installation. A shorter response leaves the values and statuses untouched, so
            // after ReadSensorConfigData they stay Bad.
            if (rcvFrame.DataCount >= 3)
            {
                deviceCode = rcvFrame.Data[0];
                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;
                // For example, a three-byte response updates type and wiring but keeps the
                // previous linearMode and meterInstallation.
                if (rcvFrame.DataCount >= 5)
                {
                    linearMode = rcvFrame.Data[3];
                    meterInstallation = rcvFrame.Data[4];
                }
            }

            return HartError.NoError;
        }

        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            // Reads the same first three bytes as the 130 response but never touches linearMode or
            // meterInstallation.
            if (rcvFrame.DataCount >= 3)
            {
                deviceCode = rcvFrame.Data[0];
                _iSensor_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        public override float SensorValue01
        {
            get
            {
                float val = 0.0f;
                HartError hartError = ReadPV(true, out val);
                ManagerPropertyHartError("SensorValue01", hartError, false);
                return val;
            }
        }

        public override byte SensorUnit01
        {
            get
            {
                byte val = 0x00;
                HartError hartError = ReadPVUnitCode(false, out val);
                ManagerPropertyHartError("SensorUnit01", hartError, false);
                return val;
            }
            set
            {
                HartError hartError = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", hartError, true);
            }
        }

        public override byte SensorType01
        {
            get
            {
                // Unlike Wires01, this getter queries the device on every read, even when the
                // cached value is Good.
                HartError hartError = ReadSensorConfigData();
                ManagerPropertyHartError("SensorType01", hartError, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError hartError = WriteSensorType(SensorConfigEditType.Sensor01Type, value);

                ManagerPropertyHartError("SensorType01", hartError, true);
            }
        }

        public override SensorClass SensorClassType01
        {
            get
            {
                // Makes no device request; the result stays Unknown until some read has marked the
                // cached type Good.
                if (base.iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(base.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.Unknown;
                }
            }
            // Ignores the assigned value, because the class is always derived from the sensor
            // type.
            protected set
            { }
        }

        public override byte Wires01
        {
            get
            {
                // Queries the device only when the cache is not Good, for instance after a write
                // or a failed read.
                if (!_iWire_01.IsGood)
                {
                    HartError hartError = ReadSensorConfigData();
                    ManagerPropertyHartError("Wires01", hartError, false);
                }
                return _iWire_01.Value;
            }
            set
            {
                HartError hartError = WriteSensorType(SensorConfigEditType.Wires, value);
                ManagerPropertyHartError("Wires01", hartError, true);
            }
        }

        //Sensor Type
        private HartError ReadSensorConfigData()
        {
            //first reset state
            _iSensor_Type_01.Status = HValueStatus.Bad;
            _iWire_01.Status = HValueStatus.Bad;

            // The statuses were set to Bad beforehand. If the send fails or the reply is too
            // short, callers see Bad instead of stale Good values.
            return SendCommand(0x82, null);
        }

        enum SensorConfigEditType
        {
            Sensor01Type,
            Wires,
        }

        /// <summary>
        /// 输入只允许 byte数据
        /// </summary>
        private HartError WriteSensorType(SensorConfigEditType type, Object value)
        {
            // The write payload needs both current values, so a missing one is fetched first.
            if (!_iSensor_Type_01.IsGood || !_iWire_01.IsGood)
            {
                HartError readError = ReadSensorConfigData();
                // If the read still left a value Bad, the read error is returned. When the read
                // reported no error, which is the case of a reply too short to parse, a parse
                // error for 0x82 is returned instead.
                if (!_iSensor_Type_01.IsGood || !_iWire_01.IsGood)
                    return HartError.IsNullOrNoError(readError) ? HartError.CommandParseError(0x82) : readError;
            }

            switch (type)
            {
                case SensorConfigEditType.Sensor01Type:
                    // The unboxing cast requires value to be a boxed byte; a boxed int would throw
                    // InvalidCastException.
                    this._iSensor_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.Wires:
                    this._iWire_01.Value = (byte)value;
                    break;
            }

            // Marked Bad before sending, so the 131 reply parser, or a later read, has to confirm
            // the values the device actually applied.
            _iSensor_Type_01.Status = HValueStatus.Bad;
            _iWire_01.Status = HValueStatus.Bad;

            List<Byte> sendBuffer = new List<byte>();
            // The payload always carries both sensor type and wiring, so changing one resends the
            // other from its cached value, which is read from the device first when not current.
            sendBuffer.Add(0x02);
            sendBuffer.Add(this._iSensor_Type_01.Value);
            sendBuffer.Add(this._iWire_01.Value);
            // For example, type 0x01 with wiring 0x03 and no five-byte 130 reply yet gives the
            // payload {0x02, 0x01, 0x03, 0x00}.
            sendBuffer.Add(meterInstallation);

            return SendCommand(0x83, sendBuffer.ToArray());
        }

        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors01.ContainsKey(sensorType))
            {

            }
            else
            {
                // Only codes present in supportSensors01 get here; any other code falls through to
                // Unknown. The tests are checked in order, so 0x80 is Voltage, and the range below
                // excludes 0x8D and 0x8E. For example, 0x84 gives Thermocouple and 0x05 gives RTD,
                // while 0x03 lies in the RTD range but returns Unknown because the table has no
                // entry for it.
                if (sensorType == 0x0B || sensorType == 0x0A
                || sensorType == 0x00 || sensorType == 0x0D)
                {
                    return SensorClass.Resistor;
                }
                else if (sensorType == 0x80 || sensorType == 0x8D
                || sensorType == 0x8E || sensorType == 0x8F)
                {
                    return SensorClass.Voltage;
                }
                else if (sensorType >= 0x81 && sensorType < 0x8D)
                {
                    return SensorClass.Thermocouple;
                }
                else if (sensorType >= 0x01 && sensorType <= 0x09)
                {
                    return SensorClass.RTD;
                }
            }
            return SensorClass.Unknown;
        }

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Only sensor 1 has a table here; other sensor numbers and unknown codes go to the
            // base implementation.
            if (sensorNo == 0x01)
            {
                if (supportSensors01.ContainsKey(value))
                    return supportSensors01[value];
                else
                    return base.GetSensorName(sensorNo, value);
            }
            else
                return base.GetSensorName(sensorNo, value);
        }

        public override Dictionary<byte, String> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 0x01)
            {
                // Returns the field itself rather than a copy, so any change a caller makes alters
                // later name and class lookups.
                return supportSensors01;
            }
            else
            {
                // A new empty dictionary is created on each call, so callers cannot affect one
                // another through it.
                return new Dictionary<byte, string>();
            }
        }

        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }

        public override Dictionary<byte, String> GetWiresNames()
        {
            // Shares the field instance in the same way as GetSensorNames.
            return supportWires1;
        }

        public override Dictionary<byte, String> Get2WireName()
        {
            return support2Wires;
        }
    }
}

/*
 * Models a HART temperature transmitter with up to two sensor inputs. It subclasses the generic
 * transmitter device and registers parsers for the device-specific commands 214/215 (sensor
 * configuration), 218/219 (cold-junction settings), 197/198 (trim pairs) and 42. Public properties
 * call SendCommand, and the registered parsers refresh the cached HValueStatus fields from each
 * reply. Before sending, the code marks the affected fields Warning, and the sensor and CJC
 * parsers set them back to Normal, which the IsGood checks in the write paths test. Writes resend
 * whole records, so they first re-read any field that is not good, adjust the bytes that depend on
 * each other, then send. Several writes block the calling thread with Thread.Sleep between
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using VALBERA.FieldBus.HART.Common;
using System.Threading;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Adds three configuration bytes and four trim coefficients to the inherited state. The sensor
    /// type, CJC and trim point fields written here come from HartTemperatureTransmitterDevice.
    /// </summary>
    public class VDD_003F_03 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// These three bytes are positions 1, 3 and 4 of the command 214 reply. They are sent back
        /// in the five-byte 215 record, so a sensor type write preserves the meter and break
        /// settings as last read.
        /// </summary>
        protected HValueStatus<byte> _iLinear_Mode;
        protected HValueStatus<byte> _iMeter_Option;
        protected HValueStatus<byte> _iBreak_Detection;
        /// <summary>
        /// X0 to X3 hold the float at data offset 2 of the 197/198 reply for trim index 0 to 3.
        /// WriteTrimPoint replays them as the first value of each pair it is not changing.
        /// </summary>
        protected HValueStatus<float> _iSensor_Trim_X0;
        protected HValueStatus<float> _iSensor_Trim_X1;
        protected HValueStatus<float> _iSensor_Trim_X2;
        protected HValueStatus<float> _iSensor_Trim_X3;

        /// <summary>
        /// Sensor 1 type codes and display names. 0x00 and 0x40 are the raw ohm and mV inputs,
        /// 0x01-0x07 the RTD group and 0x41-0x4C the thermocouple group. GetSensorClass and
        /// WriteSensorType split the byte by these same ranges.
        /// </summary>
        private Dictionary<byte, string> supportSensors01 = new Dictionary<byte, string>()
        {
            { 0x01, "Pt100 DIN IEC" },
            { 0x02, "Pt100 SAMA" },
            { 0x03, "Ni100 DIN" },
            { 0x04, "SAMA Ni" },
            { 0x05, "Cr228/229 10 Ohm" },
            { 0x06, "MINCO Ni120" },
            { 0x41, "T/C Type B" },
            { 0x42, "T/C Type C" },
            { 0x43, "T/C Type E" },
            { 0x44, "T/C Type J" },
            { 0x45, "T/C Type K" },
            { 0x46, "T/C Type DIN L" },
            { 0x47, "T/C Type N" },
            { 0x48, "T/C Type R" },
            { 0x49, "T/C Type S" },
            { 0x4A, "T/C Type T" },
            { 0x4B, "T/C Type DIN U" },
            { 0x00, "ohm" },
            { 0x40, "mV" },
            { 0x07, "RTD Special" },
            { 0x4C, "T/C Special" }
        };

        /// <summary>
        /// Sensor 2 codes select the measurement mode. Code 0x02 and codes 0x10-0x13 are what the
        /// class treats as two-value modes, which switch SensorValue01/02 to TV/FV and trimming to
        /// four pairs.
        /// </summary>
        private Dictionary<byte, string> supportSensors02 = new Dictionary<byte, string>()
        {
            { 0x00, "Single(millvolts)" },
            { 0x01, "Single(Thermocouple)" },
            { 0x02, "T/C Differential" },
            { 0x03, "Single 2-Wire RTD" },
            { 0x04, "Single 3-Wire RTD" },
            { 0x05, "Single 4-Wire RTD" },
            { 0x13, "Dual 2-Wire RTD Differntial" },
            { 0x10, "Dual 2-Wire RTD Independ" },
            { 0x11, "Dual 2-Wire RTD Secure" },
            { 0x12, "Dual 2-Wire RTD Average" }
        };

        /// <summary>
        /// CJC type names offered while the sensor 2 mode is anything other than 0x02.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            { 0x00, "Without CJ" },
            { 0x01, "Fixed CJ Temp" },
            { 0x02, "Internal CJ Temp" },
            { 0x03, "External via Ni100" }
        };

        /// <summary>
        /// The only CJC option in sensor 2 mode 0x02. WriteCJCType forces type 1 in that mode to
        /// match this entry.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes02 = new Dictionary<byte, string>()
        {
            { 0x01, "Lowest Junct Temp" }
        };

        /// <summary>
        /// Puts this class's parsers into the base table keyed by command number. The write
        /// commands 215, 219 and 198 reuse their read parsers, so a successful write reply
        /// refreshes the same cache a read would.
        /// </summary>
        public VDD_003F_03(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            this.TemperatureSensorsCommandParsers[214] = new CommandParserHandler(this.Command214_ParseData);
            this.TemperatureSensorsCommandParsers[215] = new CommandParserHandler(this.Command215_ParseData);
            this.TemperatureSensorsCommandParsers[218] = new CommandParserHandler(this.Command218_ParseData);
            this.TemperatureSensorsCommandParsers[219] = new CommandParserHandler(this.Command219_ParseData);
            this.TemperatureSensorsCommandParsers[197] = new CommandParserHandler(this.Command197_ParseData);
            this.TemperatureSensorsCommandParsers[198] = new CommandParserHandler(this.Command198_ParseData);
            // Command 42 gets a parser that ignores the reply, so resetting the transmitter
            // changes no cached field.
            this.TemperatureSensorsCommandParsers[42] = new CommandParserHandler(this.Command42_ParseData);
        }

        #region Command Parsers

        /// <summary>
        /// Unpacks the sensor configuration record: byte 0 sensor 1 type, 1 linear mode, 2 sensor 2
        /// mode, 3 meter option, 4 break detection. Each field becomes Normal, undoing the Warning
        /// set before the request. An empty reply leaves every field unchanged and still returns
        /// NoError.
        /// </summary>
        private HartError Command214_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_Type_01.Value = rcvFrame.Data[0];
                this._iSensor_Type_01.Status = HValueStatus.Normal;

                this._iLinear_Mode.Value = rcvFrame.Data[1];
                this._iLinear_Mode.Status = HValueStatus.Normal;

                this._iSensor_Type_02.Value = rcvFrame.Data[2];
                this._iSensor_Type_02.Status = HValueStatus.Normal;

                this._iMeter_Option.Value = rcvFrame.Data[3];
                this._iMeter_Option.Status = HValueStatus.Normal;

                this._iBreak_Detection.Value = rcvFrame.Data[4];
                this._iBreak_Detection.Status = HValueStatus.Normal;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The 215 reply is read with the same layout as 214, so the write updates the cache
        /// without a follow-up read.
        /// </summary>
        private HartError Command215_ParseData(HartFrame rcvFrame)
        {
            return this.Command214_ParseData(rcvFrame);
        }

        /// <summary>
        /// Byte 0 is the CJC type and the fixed temperature is the float starting at offset 2. Byte
        /// 1 is skipped, which is the slot where the writers put 0x20.
        /// </summary>
        private HartError Command218_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iCJC_Type_01.Value = rcvFrame.Data[0];
                this._iCJC_Type_01.Status = HValueStatus.Normal;
                this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                this._iCJC_Fixed_Value_01.Status = HValueStatus.Normal;
            }
            return HartError.NoError;
        }

        private HartError Command219_ParseData(HartFrame rcvFrame)
        {
            return this.Command218_ParseData(rcvFrame);
        }

        /// <summary>
        /// Byte 0 names the trim index the reply describes. The offset 2 float goes to coefficient
        /// X0-X3 and the offset 6 float to the matching trim point: 0 lower and 1 upper for sensor
        /// 1, 2 lower and 3 upper for sensor 2. Any index above 0x03 matches no case and changes
        /// nothing.
        /// </summary>
        private HartError Command197_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0x00:
                        this._iSensor_Trim_X0.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X0.Status = HValueStatus.Normal;
                        this._iSensor_Lower_Trim_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Lower_Trim_Point_01.Status = HValueStatus.Warning;
                        break;
                    case 0x01:
                        this._iSensor_Trim_X1.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X1.Status = HValueStatus.Normal;
                        this._iSensor_Upper_Trim_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Upper_Trim_Point_01.Status = HValueStatus.Warning;
                        break;
                    case 0x02:
                        this._iSensor_Trim_X2.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X2.Status = HValueStatus.Normal;
                        this._iSensor_Lower_Trim_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Lower_Trim_Point_02.Status = HValueStatus.Warning;
                        break;
                    case 0x03:
                        this._iSensor_Trim_X3.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X3.Status = HValueStatus.Normal;
                        this._iSensor_Upper_Trim_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Upper_Trim_Point_02.Status = HValueStatus.Warning;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Each 198 trim write is answered in the 197 layout, so its reply refreshes the pair for
        /// that index.
        /// </summary>
        private HartError Command198_ParseData(HartFrame rcvFrame)
        {
            return this.Command197_ParseData(rcvFrame);
        }

        /// <summary>
        /// Accepts the reply without reading it. ResetTransmitter is the sender of command 42 in
        /// this class.
        /// </summary>
        private HartError Command42_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion

        #region Configuration Properties

        /// <summary>
        /// These accessors cause no device traffic. Their values are as fresh as the last 214/215
        /// or 197/198 reply.
        /// </summary>
        public HValueStatus<byte> iLinear_Mode
        {
            get { return this._iLinear_Mode; }
            protected set { this._iLinear_Mode = value; }
        }

        public HValueStatus<byte> iMeter_Option
        {
            get { return this._iMeter_Option; }
            protected set { this._iMeter_Option = value; }
        }

        public HValueStatus<byte> iBreak_Detection
        {
            get { return this._iBreak_Detection; }
            protected set { this._iBreak_Detection = value; }
        }

        public HValueStatus<float> iSensor_Trim_X0
        {
            get { return this._iSensor_Trim_X0; }
            protected set { this._iSensor_Trim_X0 = value; }
        }

        public HValueStatus<float> iSensor_Trim_X1
        {
            get { return this._iSensor_Trim_X1; }
            protected set { this._iSensor_Trim_X1 = value; }
        }

        public HValueStatus<float> iSensor_Trim_X2
        {
            get { return this._iSensor_Trim_X2; }
            protected set { this._iSensor_Trim_X2 = value; }
        }

        public HValueStatus<float> iSensor_Trim_X3
        {
            get { return this._iSensor_Trim_X3; }
            protected set { this._iSensor_Trim_X3 = value; }
        }

        #endregion

        #region Sensor’s Information and Configuration Properties

        /// <summary>
        /// Two trim groups match the four trim indexes (two per sensor) used by WriteTrimPoint and
        /// ResetSensorTrim.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.TwoGroup; }
        }

        /// <summary>
        /// Reported true in every mode; SensorValue02 and SensorClassType02 are where the sensor 2
        /// mode decides whether a second reading exists.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get { return true; }
        }

        public override Single SensorValue01
        {
            get
            {
                Single sensorValue = 0.0F;
                HartError commandError;
                Single pVValue = 0.0f;

                // The mode comes from the cached sensor 2 code without a re-read. For example,
                // code 0x11 reads sensor 1 from TV, while code 0x05 reads it from PV.
                if (_iSensor_Type_02.Value == 0x02 || (_iSensor_Type_02.Value >= 0x10 && _iSensor_Type_02.Value <= 0x13))
                {
                    // Any error is handed to ManagerPropertyHartError and the value is returned
                    // anyway. In this class the last argument is false on reads and true on
                    // writes.
                    commandError = this.ReadVolatileTV(false, out sensorValue);
                    this.ManagerPropertyHartError("SensorValue01", commandError, false);
                    return sensorValue;
                }
                else
                {
                    commandError = this.ReadVolatilePV(out pVValue);
                    this.ManagerPropertyHartError("SensorValue01", commandError, false);
                    return pVValue;
                }
            }
        }

        /// <summary>
        /// Only two-value modes have a second reading, taken from FV. Other modes return NaN
        /// without sending a command, which callers can test with Single.IsNaN.
        /// </summary>
        public override Single SensorValue02
        {
            get
            {
                Single sensorValue = 0.0F;

                if (_iSensor_Type_02.Value == 0x02 || (_iSensor_Type_02.Value >= 0x10 && _iSensor_Type_02.Value <= 0x13))
                {
                    HartError commandError = this.ReadVolatileFV(false, out sensorValue);
                    this.ManagerPropertyHartError("SensorValue02", commandError, false);
                    return sensorValue;
                }
                else
                    return Single.NaN;
            }
        }

        /// <summary>
        /// Both sensors share the PV unit code because SensorUnit02 delegates here, so setting this
        /// unit changes what both report.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte unitCode = 0x20;
                HartError commandError = this.ReadPVUnitCode(false, out unitCode);
                this.ManagerPropertyHartError("SensorUnit01", commandError, false);
                return unitCode;
            }

            set
            {
                HartError commandError = this.WritePVUnit(value);
                this.ManagerPropertyHartError("SensorUnit01", commandError, true);
            }
        }

        /// <summary>
        /// Each get repeats the PV unit read; there is no cached copy.
        /// </summary>
        public override byte SensorUnit02
        {
            get { return SensorUnit01; }
        }

        /// <summary>
        /// Every get sends 214 even when the cached value is good, so reading SensorType01 then
        /// SensorType02 costs two round trips.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError commandError = this.ReadSensorConfigData();

                this.ManagerPropertyHartError("SensorType01", commandError, false);

                return this._iSensor_Type_01.Value;
            }

            // Changes only sensor 1's code. WriteSensorType may also change the sensor 2 mode and
            // then resends the whole record.
            set
            {
                HartError commandError = this.WriteSensorType(1, value);

                this.ManagerPropertyHartError("SensorType01", commandError, true);
            }
        }

        public override byte SensorType02
        {
            get
            {
                HartError commandError = this.ReadSensorConfigData();

                this.ManagerPropertyHartError("SensorType02", commandError, false);

                return this._iSensor_Type_02.Value;
            }

            // Changes the sensor 2 mode. WriteSensorType may pull the sensor 1 code into a range
            // that fits the new mode.
            set
            {
                HartError commandError = this.WriteSensorType(2, value);

                this.ManagerPropertyHartError("SensorType02", commandError, true);
            }
        }

        /// <summary>
        /// Reads the configuration only if the cached sensor 1 type is not good. If it is still not
        /// good afterwards, for example after a failed 214, RSV is returned. The empty protected
        /// setter makes assignments have no effect.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (!base.iSensor_Type_01.IsGood)
                    ReadSensorConfigData();
                if (base.iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(base.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.RSV;
                }
            }

            protected set
            {
            }
        }

        /// <summary>
        /// Single-sensor modes give RSV. Two-value modes give the class of the sensor 1 code; for
        /// example, mode 0x02 with sensor 1 at 0x45 yields TC.
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                if (!base.iSensor_Type_02.IsGood)
                    ReadSensorConfigData();
                if (this._iSensor_Type_02.Value == 0x02 || (this._iSensor_Type_02.Value >= 0x10 && this._iSensor_Type_02.Value <= 0x13))
                {
                    return GetSensorClass(base.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.RSV;
                }
            }

            protected set
            {
            }
        }
        #endregion

        #region CJC Configuration Properties

        /// <summary>
        /// A fixed CJC value applies only to a thermocouple on sensor 1. Evaluating this can
        /// trigger a 214 read through SensorClassType01.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get { return this.SensorClassType01 == SensorClass.TC; }
        }

        /// <summary>
        /// Sensor 2 has no CJC settings of its own.
        /// </summary>
        public override bool IsCJCFixedValueEnable02
        {
            get { return false; }
        }

        /// <summary>
        /// Every get sends 218 before returning the cached type.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                HartError commandError = this.ReadCJCInfo();

                this.ManagerPropertyHartError("CJCType01", commandError, false);

                return this._iCJC_Type_01.Value;
            }

            set
            {
                HartError commandError = this.WriteCJCType(value);

                this.ManagerPropertyHartError("CJCType01", commandError, true);
            }
        }

        /// <summary>
        /// Unlike CJCType01, the read is skipped while the cached value is good. Repeated gets send
        /// nothing until a CJC write or read marks it Warning again.
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                if (!this._iCJC_Fixed_Value_01.IsGood)
                {
                    HartError commandError = this.ReadCJCInfo();
                    this.ManagerPropertyHartError("CJCFixedValue01", commandError, false);
                }
                return this._iCJC_Fixed_Value_01.Value;
            }

            // WriteCJCValue may send 0 instead of the assigned value when the current CJC type and
            // mode do not use a fixed temperature.
            set
            {
                HartError commandError = this.WriteCJCValue(value);

                this.ManagerPropertyHartError("CJCFixedValue01", commandError, true);
            }
        }

        #endregion

        #region Primary Sensor Configuration Properties

        /// <summary>
        /// Sensor 1 uses trim indexes 0 and 1. The setter blocks at least 4.5 s inside
        /// WriteTrimPoint: a 4 s wait plus at least one 500 ms pause.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError commandError = this.WriteTrimPoint(0x00, value);

                this.ManagerPropertyHartError("SensorLowerTrimPoint01", commandError, true);
            }
        }

        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError commandError = this.WriteTrimPoint(0x01, value);

                this.ManagerPropertyHartError("SensorUpperTrimPoint01", commandError, true);
            }
        }

        #endregion

        #region Secondary Sensor Configuration Properties

        /// <summary>
        /// Indexes 2 and 3 are written only in two-value modes. In other modes WriteTrimPoint still
        /// runs the reset and the 4 s wait, but sends no sensor 2 pair.
        /// </summary>
        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError commandError = this.WriteTrimPoint(0x02, value);

                this.ManagerPropertyHartError("SensorLowerTrimPoint02", commandError, true);
            }
        }

        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError commandError = this.WriteTrimPoint(0x03, value);

                this.ManagerPropertyHartError("SensorUpperTrimPoint02", commandError, true);
            }
        }

        /// <summary>
        /// Any assigned byte triggers the restore; the value itself is not used.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError commandError = this.ResetSensorTrim();

                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, true);
            }
        }

        #endregion

        #region Command Functions

        /// <summary>
        /// Marks all five record fields Warning, then sends 214 with no data. A field still Warning
        /// after this call received no fresh value, because the parser sets Normal only on a
        /// non-empty reply.
        /// </summary>
        private HartError ReadSensorConfigData()
        {
            this._iSensor_Type_01.Status = HValueStatus.Warning;
            this._iSensor_Type_02.Status = HValueStatus.Warning;
            this._iMeter_Option.Status = HValueStatus.Warning;
            this._iLinear_Mode.Status = HValueStatus.Warning;
            this._iBreak_Detection.Status = HValueStatus.Warning;

            return this.SendCommand(214, null);
        }

        /// <summary>
        /// Builds a complete 215 record, because the device takes all five bytes at once. Stale
        /// bytes are re-read first, and the other sensor's code is adjusted so the pair stays
        /// consistent. Either path sleeps 1 s after sending, even on error. A sensorNo other than 1
        /// or 2 sends nothing and returns NoError.
        /// </summary>
        private HartError WriteSensorType(Int32 sensorNo, byte type)
        {
            // Linear mode starts at 0 for both sensors. If the re-read below runs, the reply
            // overwrites it, and in the sensor 1 path only the 0x40 branch, or 0x00 with mode at
            // most 0x02, zeroes it again.
            this._iLinear_Mode.Value = 0x00;
            HartError commandError = HartError.NoError;

            if (sensorNo == 0x01)
            {
                if (!this._iSensor_Type_02.IsGood || !this._iLinear_Mode.IsGood || !this._iMeter_Option.IsGood || !this._iBreak_Detection.IsGood)
                {
                    commandError = this.ReadSensorConfigData();
                    this.ManagerPropertyHartError("SensorType02", commandError, false);
                }

                // The sensor 2 mode follows the sensor 1 class. mV (0x40) forces mode 0x00. A
                // thermocouple code keeps differential 0x02 or else selects 0x01. Ohm leaves the
                // mode alone, and any other code moves a mode at or below 0x02 to 0x03. For
                // example, switching from 0x45 to Pt100 0x01 in mode 0x01 sends mode 0x03.
                if (type == 0x00)
                {
                    if (this._iSensor_Type_02.Value <= 0x02)
                    {
                        this._iLinear_Mode.Value = 0x00;
                    }
                }
                else if (type == 0x40)
                {
                    this._iLinear_Mode.Value = 0x00;
                    this._iSensor_Type_02.Value = 0x00;
                }
                else if (type >= 0x41 && type <= 0x4C)
                {
                    if (this._iSensor_Type_02.Value != 0x02)
                    {
                        this._iSensor_Type_02.Value = 0x01;
                    }
                }
                else if (this._iSensor_Type_02.Value <= 0x02)
                {
                    this._iSensor_Type_02.Value = 0x03;
                }

                // All five fields go to Warning so the 215 reply parser decides their final state;
                // a failed write leaves them Warning and forces a re-read next time.
                this._iSensor_Type_01.Status = HValueStatus.Warning;
                this._iLinear_Mode.Status = HValueStatus.Warning;
                this._iSensor_Type_02.Status = HValueStatus.Warning;
                this._iMeter_Option.Status = HValueStatus.Warning;
                this._iBreak_Detection.Status = HValueStatus.Warning;

                // The byte order matches the 214 parser, so what the device echoes back lands in
                // the same fields.
                Byte[] data = new Byte[5];
                data[0] = type;
                data[1] = this._iLinear_Mode.Value;
                data[2] = this._iSensor_Type_02.Value;
                data[3] = this._iMeter_Option.Value;
                data[4] = this._iBreak_Detection.Value;

                commandError = this.SendCommand(215, data);
                this.ManagerPropertyHartError("SensorType01", commandError, true);
                Thread.Sleep(1000);
                return commandError;
            }
            else if (sensorNo == 0x02)
            {
                if (!this._iSensor_Type_01.IsGood || !this._iMeter_Option.IsGood || !this._iBreak_Detection.IsGood)
                {
                    commandError = this.ReadSensorConfigData();
                    this.ManagerPropertyHartError("SensorType01", commandError, false);
                }

                // The sensor 1 code is pulled into the range the new mode needs. Mode 0x00 forces
                // mV 0x40. Modes 0x01 and 0x02 force 0x41 unless a thermocouple is already set.
                // Modes 0x03 and above replace any code above 0x07 with 0x01; for example, mode
                // 0x04 with sensor 1 at 0x45 sends 0x01, while 0x00 stays.
                if (type == 0x00)
                {
                    if (this._iSensor_Type_01.Value != 0x40)
                    {
                        this._iSensor_Type_01.Value = 0x40;
                    }
                }
                else if (type == 0x01 || type == 0x02)
                {
                    if (this._iSensor_Type_01.Value < 0x41 || this._iSensor_Type_01.Value > 0x4C)
                    {
                        this._iSensor_Type_01.Value = 0x41;
                    }
                }
                else if (type >= 0x03)
                {
                    if (this._iSensor_Type_01.Value > 0x07)
                    {
                        this._iSensor_Type_01.Value = 0x01;
                    }
                }

                this._iSensor_Type_01.Status = HValueStatus.Warning;
                this._iLinear_Mode.Status = HValueStatus.Warning;
                this._iSensor_Type_02.Status = HValueStatus.Warning;
                this._iMeter_Option.Status = HValueStatus.Warning;
                this._iBreak_Detection.Status = HValueStatus.Warning;

                Byte[] data = new Byte[5];
                data[0] = this._iSensor_Type_01.Value;
                data[1] = this._iLinear_Mode.Value;
                data[2] = type;
                data[3] = this._iMeter_Option.Value;
                data[4] = this._iBreak_Detection.Value;

                commandError = this.SendCommand(215, data);
                this.ManagerPropertyHartError("SensorType02", commandError, true);
                Thread.Sleep(1000);
                return commandError;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Marks the CJC pair Warning and sends 218 with no data; the 218 parser restores Normal on
        /// a non-empty reply.
        /// </summary>
        private HartError ReadCJCInfo()
        {
            this._iCJC_Type_01.Status = HValueStatus.Warning;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Warning;

            return this.SendCommand(218, null);
        }

        /// <summary>
        /// Command 219 carries the type and the fixed value together, so the current value is
        /// fetched if not good. The sensor 2 mode is needed for the forcing rule below.
        /// </summary>
        private HartError WriteCJCType(byte type)
        {
            if (!this._iCJC_Fixed_Value_01.IsGood)
            {
                HartError commandError = this.ReadCJCInfo();

                this.ManagerPropertyHartError("CJCType01", commandError, false);
            }

            if (!this._iSensor_Type_02.IsGood)
            {
                this.ReadSensorConfigData();
            }

            // In mode 0x02 the type is forced to 1 whatever the caller passed. Otherwise any type
            // other than 1 has its fixed value zeroed; for example, type 0x02 in mode 0x03 sends
            // type 2 with 0.0.
            if (this._iSensor_Type_02.Value == 0x02)
            {
                type = 1;
            }
            else if (type != 0x01)
            {
                this._iCJC_Fixed_Value_01.Value = 0.0F;
            }

            // Payload order is type byte, the byte 0x20, then the fixed value from
            // Hart.FloatToBytes. The 218/219 parser reads the float back from offset 2, matching
            // this layout.
            List<Byte> data = new List<byte>();
            data.Add(type);
            data.Add(0x20);

            data.AddRange(Hart.FloatToBytes(this._iCJC_Fixed_Value_01.Value));

            this._iCJC_Type_01.Status = HValueStatus.Warning;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Warning;

            return this.SendCommand(219, data.ToArray());
        }

        /// <summary>
        /// Keeps the cached CJC type and changes only the fixed value, refreshing the type first if
        /// it is not good.
        /// </summary>
        private HartError WriteCJCValue(float value)
        {
            if (!this._iCJC_Type_01.IsGood)
            {
                HartError commandError = this.ReadCJCInfo();

                this.ManagerPropertyHartError("CJCType01", commandError, false);
            }

            if (!this._iSensor_Type_02.IsGood)
            {
                this.ReadSensorConfigData();
            }

            // The value survives only in sensor 2 mode 0x02 or with CJC type 1. For example, type
            // 0x02 in mode 0x03 turns a requested 25.0 into 0.0.
            if (this._iSensor_Type_02.Value != 0x02 && this._iCJC_Type_01.Value != 0x01)
            {
                value = 0.0F;
            }

            List<Byte> data = new List<byte>();
            data.Add(this._iCJC_Type_01.Value);
            data.Add(0x20);

            data.AddRange(Hart.FloatToBytes(value));

            this._iCJC_Type_01.Status = HValueStatus.Warning;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Warning;

            return this.SendCommand(219, data.ToArray());
        }

        /// <summary>
        /// Marks the trim point for this index Warning and requests that index with 197. The parser
        /// stores the coefficient and point for whichever index the reply names. An index above
        /// 0x03 is still sent, but no field is marked.
        /// </summary>
        private HartError ReadTrimValue(Byte index)
        {
            switch (index)
            {
                case 0x00:
                    this._iSensor_Lower_Trim_Point_01.Status = HValueStatus.Warning;
                    break;
                case 0x01:
                    this._iSensor_Upper_Trim_Point_01.Status = HValueStatus.Warning;
                    break;
                case 0x02:
                    this._iSensor_Lower_Trim_Point_02.Status = HValueStatus.Warning;
                    break;
                case 0x03:
                    this._iSensor_Upper_Trim_Point_02.Status = HValueStatus.Warning;
                    break;
            }

            return this.SendCommand(197, new byte[] { index });
        }

        /// <summary>
        /// Writes every trim pair of the current mode in index order. Each 198 frame holds the
        /// index, a second byte, the first float and the reference float. Only the requested index
        /// gets a live sensor reading and the caller's reference. The other pairs are replayed from
        /// values ResetSensorTrim has just read, and the last 198 result is what gets returned.
        /// </summary>
        private HartError WriteTrimPoint(byte index, float refValue)
        {
            HartError commandError = HartError.NoError;
            Single processValue = Single.NaN;

            if (!this._iSensor_Type_02.IsGood)
            {
                commandError = this.ReadSensorConfigData();
                this.ManagerPropertyHartError("SensorType02", commandError, false);
            }

            // Called here for its reads: it refreshes X0-X3 and the trim points replayed below,
            // and it also writes pair 0 back.
            this.ResetSensorTrim();

            // A 4 s pause separates that refresh from the live reading taken inside the switch.
            Thread.Sleep(4000);

            List<Byte> data = new List<byte>();

            // Two-value modes send four frames with second byte 0x04 and a 500 ms pause after
            // each. One trim then blocks about 6 s (4 s + 4 x 500 ms) plus command time.
            if (this._iSensor_Type_02.Value == 0x02 || (this._iSensor_Type_02.Value >= 0x10 && this._iSensor_Type_02.Value <= 0x13))
            {
                switch (index)
                {
                    case 0x00:
                        data.Clear();
                        // Index 0 uses the live sensor 1 reading and the caller's reference for
                        // pair 0; pairs 1 to 3 are replayed.
                        processValue = this.SensorValue01;
                        data.Add(0x00);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(processValue));
                        data.AddRange(Hart.FloatToBytes(refValue));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x01);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x02);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X2.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_02.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x03);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X3.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_02.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        break;
                    case 0x01:
                        data.Clear();
                        // Index 1 replaces pair 1. The reading is taken before pair 0 is replayed.
                        processValue = this.SensorValue01;
                        data.Add(0x00);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x01);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(processValue));
                        data.AddRange(Hart.FloatToBytes(refValue));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x02);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X2.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_02.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x03);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X3.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_02.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        break;
                    case 0x02:
                        data.Clear();
                        // Indexes 2 and 3 use the live sensor 2 reading, which comes from FV in
                        // these modes.
                        processValue = this.SensorValue02;
                        data.Add(0x00);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x01);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x02);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(processValue));
                        data.AddRange(Hart.FloatToBytes(refValue));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x03);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X3.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_02.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        break;
                    case 0x03:
                        data.Clear();
                        processValue = this.SensorValue02;
                        data.Add(0x00);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x01);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x02);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X2.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_02.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x03);
                        data.Add(0x04);
                        data.AddRange(Hart.FloatToBytes(processValue));
                        data.AddRange(Hart.FloatToBytes(refValue));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        break;
                }
            }
            else
            {
                // Single-sensor modes handle only indexes 0 and 1, with second byte 0x02 and one
                // 500 ms pause between the two frames. Indexes 2 and 3 match no case, so nothing
                // is sent after the reset.
                switch (index)
                {
                    case 0x00:
                        data.Clear();
                        processValue = this.SensorValue01;
                        data.Add(0x00);
                        data.Add(0x02);
                        data.AddRange(Hart.FloatToBytes(processValue));
                        data.AddRange(Hart.FloatToBytes(refValue));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x01);
                        data.Add(0x02);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        break;
                    case 0x01:
                        data.Clear();
                        processValue = this.SensorValue01;
                        data.Add(0x00);
                        data.Add(0x02);
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        commandError = this.SendCommand(198, data.ToArray());
                        Thread.Sleep(500);
                        data.Clear();
                        data.Add(0x01);
                        data.Add(0x02);
                        data.AddRange(Hart.FloatToBytes(processValue));
                        data.AddRange(Hart.FloatToBytes(refValue));
                        commandError = this.SendCommand(198, data.ToArray());
                        break;
                }
            }

            return commandError;
        }

        /// <summary>
        /// Reads back every trim index the current mode uses, four in two-value modes and two
        /// otherwise, and reports each error separately. The mode test uses the cached sensor 2
        /// code without a re-read.
        /// </summary>
        private HartError ResetSensorTrim()
        {
            HartError commandError = HartError.NoError;

            if (this._iSensor_Type_02.Value == 0x02 || (this._iSensor_Type_02.Value >= 0x10 && this._iSensor_Type_02.Value <= 0x13))
            {
                commandError = this.ReadTrimValue(0x00);
                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, false);
                commandError = this.ReadTrimValue(0x01);
                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, false);
                commandError = this.ReadTrimValue(0x02);
                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, false);
                commandError = this.ReadTrimValue(0x03);
                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, false);
            }
            else
            {
                commandError = this.ReadTrimValue(0x00);
                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, false);
                commandError = this.ReadTrimValue(0x01);
                this.ManagerPropertyHartError("SensorTrimRestore01", commandError, false);
            }

            // Only pair 0 is written, with second byte 0x00, replaying the coefficient and lower
            // point just read.
            List<Byte> data = new List<byte>();
            data.Add(0x00);
            data.Add(0x00);

            data.AddRange(Hart.FloatToBytes(this._iSensor_Trim_X0.Value));

            data.AddRange(Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));

            return this.SendCommand(198, data.ToArray());
        }

        /// <summary>
        /// Sends command 42 with no data; the registered parser ignores the reply.
        /// </summary>
        private HartError ResetTransmitter()
        {
            return this.SendCommand(42, null);
        }

        /// <summary>
        /// This maps a sensor 1 type code to its class. Codes missing from supportSensors01 return
        /// RSV. The class labels for 0x00 and 0x40 match the display names "ohm" and "mV" in the
        /// table.
        /// </summary>
        protected SensorClass GetSensorClass(Byte sensorType)
        {
            // Codes not in supportSensors01 skip the range checks. For example, 0x08 falls through
            // to RSV, while the listed 0x07 returns RTD.
            if (!this.supportSensors01.ContainsKey(sensorType))
            {
            }
            else
            {
                if (sensorType == 0x00)
                    return SensorClass.ohm;
                if (sensorType == 0x40)
                    return SensorClass.mV;
                if (sensorType >= 0x41 && sensorType <= 0x4c)
                    return SensorClass.TC;
                if (sensorType >= 0x01 && sensorType <= 0x07)
                    return SensorClass.RTD;
            }
            return SensorClass.RSV;
        }

        /// <summary>
        /// Uses the table for the given sensor, and falls back to the base implementation for
        /// unknown codes or sensor numbers other than 1 and 2.
        /// </summary>
        public override String GetSensorName(Int32 sensorNo, Byte value)
        {
            if (sensorNo == 0x01)
            {
                if (this.supportSensors01.ContainsKey(value))
                    return this.supportSensors01[value];
                else
                    return base.GetSensorName(sensorNo, value);
            }
            else if (sensorNo == 0x02)
            {
                if (this.supportSensors02.ContainsKey(value))
                    return this.supportSensors02[value];
                else
                    return base.GetSensorName(sensorNo, value);
            }
            else
                return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// Returns the dictionaries themselves, not copies, so callers, GetSensorName and
        /// GetSensorClass all read the same instances. Any other sensor number gets a new empty
        /// dictionary.
        /// </summary>
        public override Dictionary<Byte, String> GetSensorNames(Int32 sensorNo)
        {
            if (sensorNo == 0x01)
            {
                return this.supportSensors01;
            }
            else if (sensorNo == 0x02)
            {
                return this.supportSensors02;
            }
            else
            {
                return new Dictionary<byte, string>();
            }
        }
        #endregion

        /// <summary>
        /// sensorNo is not used: the table depends only on the sensor 2 mode, which is read if not
        /// good. In mode 0x02 every value maps to the single lowest-junction name. Otherwise
        /// unknown codes go to the base implementation as sensor 1.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (!this._iSensor_Type_02.IsGood)
                ReadSensorConfigData();
            if (this._iSensor_Type_02.Value != 0x02)
            {
                if (this.supportCJCTypes01.ContainsKey(value))
                {
                    return this.supportCJCTypes01[value];
                }
                else
                {
                    return base.GetCJCTypeName(0x01, value);
                }
            }
            else
            {
                return "Lowest Junct Temp";
            }
        }

        /// <summary>
        /// Same mode rule as GetCJCTypeName, returning the table for the current mode.
        /// </summary>
        public override Dictionary<Byte, String> GetCJCTypeNames(Int32 sensorNo)
        {
            if (!this._iSensor_Type_02.IsGood)
                ReadSensorConfigData();
            if (this._iSensor_Type_02.Value != 0x02)
                return this.supportCJCTypes01;
            else
                return this.supportCJCTypes02;
        }

        /// <summary>
        /// Lets the base fill the range, then replaces its trim text with upper then lower
        /// formatted in the current culture. For example, lrv 0 and urv 100 give {"100", "0"}. It
        /// returns true whatever the base returned.
        /// </summary>
        public override Boolean GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            Boolean result = true;
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            trimInfo = new String[] { urv.ToString(), lrv.ToString() };
            return result;
        }
    }
}

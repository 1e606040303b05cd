using System;
using System.Collections.Generic;
using SelreFen.Formulae.Temperature;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD;
using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// A HART temperature transmitter with a DD: up to two sensors with their type, class,
    /// wiring, cold-junction compensation, limits and trim. Sensor 1 is read as the PV
    /// (commands 1 and 14), sensor 2 as the SV (command 3). Sensor type, wiring and CJC have no
    /// universal command: a DD device class reads and writes them with its own commands, whose
    /// parsers it registers in TemperatureSensorsCommandParsers and SensorTrimCommandParsers,
    /// and fills the fields below; this class keeps what the class read, and refuses to write
    /// what only a device class can.
    /// </summary>
    public class HartTemperatureTransmitterDevice : HartDDDevice
    {
        protected HValueStatus<byte> _iSensor_Type_01;
        protected HValueStatus<byte> _iSensor_Type_02;
        /// <summary>The sensor classes in the device's own codes, where a device class reads them.</summary>
        protected HValueStatus<byte> _iSensor_Class_Type_01;
        protected HValueStatus<byte> _iSensor_Class_Type_02;
        protected HValueStatus<byte> _iSensor_Unit_01;
        protected HValueStatus<byte> _iSensor_Status_01;
        protected HValueStatus<byte> _iWire_01;
        protected HValueStatus<byte> _iWire_02;
        protected HValueStatus<byte> _iCJC_Type_01;
        protected HValueStatus<byte> _iCJC_Unit_01;
        protected HValueStatus<float> _iCJC_Fixed_Value_01;
        protected HValueStatus<float> _iSensor_Upper_Limit_01;
        protected HValueStatus<float> _iSensor_Lower_Limit_01;
        protected HValueStatus<float> _iSensor_Upper_Limit_02;
        protected HValueStatus<float> _iSensor_Lower_Limit_02;
        protected HValueStatus<float> _iSensor_Upper_Trim_Point_01;
        protected HValueStatus<float> _iSensor_Lower_Trim_Point_01;
        protected HValueStatus<float> _iSensor_Upper_Trim_Point_02;
        protected HValueStatus<float> _iSensor_Lower_Trim_Point_02;
        protected HValueStatus<float> _iSensor_Trim_Upper_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Lower_Limit_01;
        protected HValueStatus<float> _iSensor_Trim_Upper_Limit_02;
        protected HValueStatus<float> _iSensor_Trim_Lower_Limit_02;
        protected HValueStatus<float> _iSensor_2Wire_Offset_01;
        protected HValueStatus<float> _iSensor_2Wire_Offset_02;

        /// <summary>The parsers of a device class's own sensor commands, by command number.</summary>
        protected Dictionary<byte, CommandParserHandler> TemperatureSensorsCommandParsers = new Dictionary<byte, CommandParserHandler>();

        /// <summary>The parsers of a device class's own trim commands, by command number.</summary>
        protected Dictionary<byte, CommandParserHandler> SensorTrimCommandParsers = new Dictionary<byte, CommandParserHandler>();

        public HartTemperatureTransmitterDevice(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
        }

        protected override CommandParserHandler GetCommandParser(byte command)
        {
            CommandParserHandler parser = base.GetCommandParser(command);
            if (parser == null && !TemperatureSensorsCommandParsers.TryGetValue(command, out parser))
                SensorTrimCommandParsers.TryGetValue(command, out parser);
            return parser;
        }

        #region Values as read

        public HValueStatus<byte> iSensor_Type_01 { get { return _iSensor_Type_01; } }
        public HValueStatus<byte> iSensor_Type_02 { get { return _iSensor_Type_02; } }
        public HValueStatus<byte> iWire_01 { get { return _iWire_01; } }
        public HValueStatus<byte> iWire_02 { get { return _iWire_02; } }

        /// <summary>The sensor curve the trim converts the reference with, as GetTransferSensor set it last.</summary>
        public TemperatureSensor TransferSensor { get; protected set; }

        /// <summary>The HART unit code of the sensor a trim is for; the trim screen sets it before it reads the trim's limits.</summary>
        public ushort TargetTrimSensorUnitID { get; set; }

        /// <summary>The program's unit of TargetTrimSensorUnitID: a temperature unit, or ohm or mV for a sensor the device reads so.</summary>
        public SelreFen.Application.Core.Unit TargetTrimSensorSystemUnit
        {
            get { return HUnitMaps.GetSystemUnitId(TargetTrimSensorUnitID) ?? SelreFen.Application.Core.Unit.Empty; }
        }

        /// <summary>Told the progress, in percent, of a trim that takes the device a while; the trim screen sets it.</summary>
        public NotifyProcedureEventHandler OnNotifyProcedure { get; set; }

        #endregion

        #region Reads of the dynamic variables

        /// <summary>The PV (sensor 1), from the device (command 1) when forced or not read yet.</summary>
        public HartError ReadPV(bool forceRead, out float value)
        {
            HartError error = forceRead || !_iPV.IsGood ? SendCommand(1, null) : HartError.NoError;
            value = _iPV.Value;
            return error;
        }

        public HartError ReadVolatilePV(out float value)
        {
            return ReadPV(true, out value);
        }

        public HartError ReadPVUnitCode(bool forceRead, out byte value)
        {
            HartError error = forceRead || !_iPV_Unit_Code.IsGood ? SendCommand(1, null) : HartError.NoError;
            value = _iPV_Unit_Code.Value;
            return error;
        }

        /// <summary>The SV unit (sensor 2), from command 3.</summary>
        public HartError ReadSVUnitCode(bool forceRead, out byte value)
        {
            HartError error = forceRead || !_iSV_Unit_Code.IsGood ? SendCommand(3, null) : HartError.NoError;
            value = _iSV_Unit_Code.Value;
            return error;
        }

        public HartError ReadVolatileSV(bool forceRead, out float value)
        {
            HartError error = forceRead || !_iSV.IsGood ? SendCommand(3, null) : HartError.NoError;
            value = _iSV.Value;
            return error;
        }

        public HartError ReadVolatileTV(bool forceRead, out float value)
        {
            HartError error = forceRead || !_iTV.IsGood ? SendCommand(3, null) : HartError.NoError;
            value = _iTV.Value;
            return error;
        }

        public HartError ReadVolatileFV(bool forceRead, out float value)
        {
            HartError error = forceRead || !_iFV.IsGood ? SendCommand(3, null) : HartError.NoError;
            value = _iFV.Value;
            return error;
        }

        /// <summary>The sensor unit, from command 14.</summary>
        public HartError ReadSensorUnitCode(bool forceRead, out byte value)
        {
            HartError error = forceRead || !_iSensor_Unit_Code.IsGood ? SendCommand(14, null) : HartError.NoError;
            value = _iSensor_Unit_Code.Value;
            return error;
        }

        /// <summary>
        /// Judges a property's command: an error marks the DD parameter of the property's name
        /// Bad, and is thrown when throwError is set (a write); a read keeps its cached value.
        /// </summary>
        protected void ManagerPropertyHartError(string propertyName, HartError error, bool throwError = false)
        {
            if (HartError.IsNullOrNoError(error))
                return;
            Param param = FindParam(propertyName);
            if (param != null)
                param.Status = ParamStatus.Bad;
            if (throwError)
                throw new HartException(error);
        }

        #endregion

        #region Sensors

        public virtual TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.TwoPointRange; }
        }

        public virtual bool IsSecondSensorEnable
        {
            get { return false; }
        }

        public virtual float SensorValue01
        {
            get
            {
                float value;
                ManagerPropertyHartError("SensorValue01", ReadPV(true, out value), false);
                return value;
            }
        }

        public virtual float SensorValue02
        {
            get
            {
                float value;
                ManagerPropertyHartError("SensorValue02", ReadVolatileSV(true, out value), false);
                return value;
            }
        }

        public virtual byte SensorUnit01
        {
            get
            {
                byte value;
                ManagerPropertyHartError("SensorUnit01", ReadPVUnitCode(false, out value), false);
                return value;
            }
            set { ManagerPropertyHartError("SensorUnit01", WritePVUnit(value), true); }
        }

        public virtual byte SensorUnit02
        {
            get
            {
                byte value;
                ManagerPropertyHartError("SensorUnit02", ReadSVUnitCode(false, out value), false);
                return value;
            }
            set { throw NoCommand("SensorUnit02"); }
        }

        public virtual byte SensorStatus01
        {
            get { return _iSensor_Status_01.Value; }
        }

        public virtual byte SensorType01
        {
            get { return _iSensor_Type_01.Value; }
            set { throw NoCommand("SensorType01"); }
        }

        public virtual byte SensorType02
        {
            get { return _iSensor_Type_02.Value; }
            set { throw NoCommand("SensorType02"); }
        }

        private SensorClass sensorClass01 = SensorClass.None;
        private SensorClass sensorClass02 = SensorClass.None;

        public virtual SensorClass SensorClassType01
        {
            get { return sensorClass01; }
            protected set { sensorClass01 = value; }
        }

        public virtual SensorClass SensorClassType02
        {
            get { return sensorClass02; }
            protected set { sensorClass02 = value; }
        }

        public virtual byte Wires01
        {
            get { return _iWire_01.Value; }
            set { throw NoCommand("Wires01"); }
        }

        public virtual byte Wires02
        {
            get { return _iWire_02.Value; }
            set { throw NoCommand("Wires02"); }
        }

        public virtual bool IsCJCFixedValueEnable01
        {
            get { return false; }
        }

        public virtual bool IsCJCFixedValueEnable02
        {
            get { return false; }
        }

        public virtual byte CJCType01
        {
            get { return _iCJC_Type_01.Value; }
            set { throw NoCommand("CJCType01"); }
        }

        public virtual byte CJCUnit01
        {
            get { return _iCJC_Unit_01.Value; }
            set { throw NoCommand("CJCUnit01"); }
        }

        public virtual float CJCFixedValue01
        {
            get { return _iCJC_Fixed_Value_01.Value; }
            set { throw NoCommand("CJCFixedValue01"); }
        }

        /// <summary>Sensor 1's limits: the PV's sensor limits (command 14).</summary>
        public virtual float SensorUpperLimit01
        {
            get
            {
                ReadSensorLimits();
                return _iSensor_Upper_Limit.Value;
            }
        }

        public virtual float SensorLowerLimit01
        {
            get
            {
                ReadSensorLimits();
                return _iSensor_Lower_Limit.Value;
            }
        }

        public virtual float SensorUpperLimit02
        {
            get { return _iSensor_Upper_Limit_02.Value; }
        }

        public virtual float SensorLowerLimit02
        {
            get { return _iSensor_Lower_Limit_02.Value; }
        }

        public virtual bool IsSensor2WireOffsetEnabled01
        {
            get { return false; }
        }

        public virtual bool IsSensor2WireOffsetEnabled02
        {
            get { return false; }
        }

        public virtual float Sensor2WireOffset01
        {
            get { return _iSensor_2Wire_Offset_01.Value; }
            set { throw NoCommand("Sensor2WireOffset01"); }
        }

        public virtual float Sensor2WireOffset02
        {
            get { return _iSensor_2Wire_Offset_02.Value; }
            set { throw NoCommand("Sensor2WireOffset02"); }
        }

        private void ReadSensorLimits()
        {
            if (!_iSensor_Upper_Limit.IsGood || !_iSensor_Lower_Limit.IsGood)
                ManagerPropertyHartError("SensorUpperLimit01", SendCommand(14, null), false);
        }

        #endregion

        #region Trim

        public virtual float SensorUpperTrimPoint01
        {
            get { return _iSensor_Upper_Trim_Point_01.Value; }
            set { throw NoCommand("SensorUpperTrimPoint01"); }
        }

        public virtual float SensorLowerTrimPoint01
        {
            get { return _iSensor_Lower_Trim_Point_01.Value; }
            set { throw NoCommand("SensorLowerTrimPoint01"); }
        }

        public virtual float SensorUpperTrimPoint02
        {
            get { return _iSensor_Upper_Trim_Point_02.Value; }
            set { throw NoCommand("SensorUpperTrimPoint02"); }
        }

        public virtual float SensorLowerTrimPoint02
        {
            get { return _iSensor_Lower_Trim_Point_02.Value; }
            set { throw NoCommand("SensorLowerTrimPoint02"); }
        }

        public virtual float SensorTrimSinglePoint01
        {
            get { return _iPV.Value; }
            set { throw NoCommand("SensorTrimSinglePoint01"); }
        }

        public virtual byte SensorTrimRestore01
        {
            set { throw NoCommand("SensorTrimRestore01"); }
        }

        public virtual float SensorTrimUpperLimit01
        {
            get { return _iSensor_Trim_Upper_Limit_01.IsGood ? _iSensor_Trim_Upper_Limit_01.Value : SensorUpperLimit01; }
            set { throw NoCommand("SensorTrimUpperLimit01"); }
        }

        public virtual float SensorTrimLowerLimit01
        {
            get { return _iSensor_Trim_Lower_Limit_01.IsGood ? _iSensor_Trim_Lower_Limit_01.Value : SensorLowerLimit01; }
            set { throw NoCommand("SensorTrimLowerLimit01"); }
        }

        /// <summary>
        /// The range a sensor is trimmed in: its trim limits (upper first) as texts, and as values.
        /// </summary>
        public virtual bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            if (sensorNo == 2)
            {
                lrv = _iSensor_Trim_Lower_Limit_02.IsGood ? _iSensor_Trim_Lower_Limit_02.Value : SensorLowerLimit02;
                urv = _iSensor_Trim_Upper_Limit_02.IsGood ? _iSensor_Trim_Upper_Limit_02.Value : SensorUpperLimit02;
            }
            else
            {
                lrv = SensorTrimLowerLimit01;
                urv = SensorTrimUpperLimit01;
            }
            trimInfo = new string[] { urv.ToString(), lrv.ToString() };
            return true;
        }

        /// <summary>The sensor curve of the named sensor's type; none here, a device class knows its types.</summary>
        public virtual TemperatureSensor GetTransferSensor(string sensorType)
        {
            TransferSensor = null;
            return null;
        }

        #endregion

        #region Names of the codes

        public virtual Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return new Dictionary<byte, string>();
        }

        public virtual string GetSensorName(int sensorNo, byte value)
        {
            return NameOf(GetSensorNames(sensorNo), value);
        }

        public virtual Dictionary<byte, string> GetWiresNames()
        {
            return new Dictionary<byte, string>();
        }

        public virtual Dictionary<byte, string> GetSensor02WiresNames()
        {
            return GetWiresNames();
        }

        public virtual string GetWiresName(byte value)
        {
            return NameOf(GetWiresNames(), value);
        }

        public virtual Dictionary<byte, string> Get2WireName()
        {
            return new Dictionary<byte, string>();
        }

        public virtual Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return new Dictionary<byte, string>();
        }

        public virtual string GetCJCTypeName(int sensorNo, byte value)
        {
            return NameOf(GetCJCTypeNames(sensorNo), value);
        }

        public virtual string GetSensorStatusName(byte value)
        {
            return value.ToString("X2");
        }

        private static string NameOf(Dictionary<byte, string> names, byte value)
        {
            string name;
            return names.TryGetValue(value, out name) ? name : string.Empty;
        }

        #endregion

        private static HartException NoCommand(string propertyName)
        {
            return new HartException(new HartError(HartErrorCode.CommandParse, propertyName + ": no command of this device writes it", 0));
        }
    }
}

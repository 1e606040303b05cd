using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD.Parser.Common;

namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// A HART slave reached through the master's data link, with what the universal commands
    /// read from it: the loop current (2, 3), the PV unit (1, 3), the sensor limits (14) and the
    /// output settings (15). The values are kept with their quality; a write marks what it
    /// changes Bad until the reply sets it Good again. Subclasses add parsers for their own
    /// commands through GetCommandParser.
    /// </summary>
    public class HartUniversalDevice
    {
        protected readonly object syncObject = new object();

        protected HValueStatus<float> _iCurrent;
        protected HValueStatus<float> _iDamping;
        protected HValueStatus<float> _iURV;
        protected HValueStatus<float> _iLRV;
        protected HValueStatus<float> _iSensor_Upper_Limit;
        protected HValueStatus<float> _iSensor_Lower_Limit;
        protected HValueStatus<float> _iSensor_Min_Span;
        protected HValueStatus<byte> _iPV_Unit_Code;
        protected HValueStatus<byte> _iRange_Unit_Code;
        protected HValueStatus<byte> _iSensor_Unit_Code;
        protected HValueStatus<byte> _iTransfer_Function_Code;
        protected HValueStatus<byte> _iBurst_Command;
        protected HValueStatus<byte> _iBurst_Mode_Code;
        protected HValueStatus<byte> _iPVDecimal;
        /// <summary>The dynamic variables and their units, as commands 1 and 3 read them.</summary>
        protected HValueStatus<float> _iPV;
        protected HValueStatus<float> _iSV;
        protected HValueStatus<float> _iTV;
        protected HValueStatus<float> _iFV;
        protected HValueStatus<byte> _iSV_Unit_Code;
        protected HValueStatus<byte> _iTV_Unit_Code;
        protected HValueStatus<byte> _iFV_Unit_Code;

        /// <summary>Device variable codes of PV, SV, TV and QV (command 50); 0xFF when not read.</summary>
        protected byte _iPV_Code = 0xFF;
        protected byte _iSV_Code = 0xFF;
        protected byte _iTV_Code = 0xFF;
        protected byte _iFV_Code = 0xFF;

        public HartUniversalDevice(Hart hart, UniqueIdentifier uniqIdentifier)
        {
            Hart = hart;
            IdentifierInfo = uniqIdentifier;
        }

        public Hart Hart { get; private set; }

        /// <summary>The name the device type table gives this device's type; its code when not listed.</summary>
        public string DeviceType
        {
            get
            {
                if (IdentifierInfo == null)
                    return string.Empty;
                HDeviceType type = HDeviceType.GetHDeviceTypeById(IdentifierInfo.Device_Type);
                return type != null ? type.Name : string.Format("0x{0:X4}", IdentifierInfo.Device_Type);
            }
        }

        /// <summary>Dynamic variable 0 (PV) to 3 (QV) as last read by command 1 or 3.</summary>
        public HValueStatus<float> GetDynamicVariable(int index)
        {
            switch (index)
            {
                case 0: return _iPV;
                case 1: return _iSV;
                case 2: return _iTV;
                default: return _iFV;
            }
        }

        /// <summary>The unit code of dynamic variable 0 (PV) to 3 (QV).</summary>
        public HValueStatus<byte> GetDynamicVariableUnit(int index)
        {
            switch (index)
            {
                case 0: return _iPV_Unit_Code;
                case 1: return _iSV_Unit_Code;
                case 2: return _iTV_Unit_Code;
                default: return _iFV_Unit_Code;
            }
        }

        public float SensorUpperLimit { get { return _iSensor_Upper_Limit.Value; } }
        public float SensorLowerLimit { get { return _iSensor_Lower_Limit.Value; } }

        public UniqueIdentifier IdentifierInfo { get; private set; }

        /// <summary>The second status byte of the last reply (field device status).</summary>
        public byte DeviceStatus { get; protected set; }

        public byte iPV_Code { get { return _iPV_Code; } set { _iPV_Code = value; } }
        public byte iSV_Code { get { return _iSV_Code; } set { _iSV_Code = value; } }
        public byte iTV_Code { get { return _iTV_Code; } set { _iTV_Code = value; } }
        public byte iFV_Code { get { return _iFV_Code; } set { _iFV_Code = value; } }

        public HValueStatus<byte> iRange_Unit_Code { get { return _iRange_Unit_Code; } }
        public HValueStatus<byte> iPV_Unit_Code { get { return _iPV_Unit_Code; } }
        public HValueStatus<float> iURV { get { return _iURV; } }
        public HValueStatus<float> iLRV { get { return _iLRV; } }

        public float Current { get { return _iCurrent.Value; } }
        public float Damping { get { return _iDamping.Value; } }
        public float LRV { get { return _iLRV.Value; } }
        public float URV { get { return _iURV.Value; } }
        public byte PVUnitCode { get { return _iPV_Unit_Code.Value; } }
        public byte TransferFunctionCode { get { return _iTransfer_Function_Code.Value; } }
        public byte BurstCommand { get { return _iBurst_Command.Value; } }
        public byte BurstModeCode { get { return _iBurst_Mode_Code.Value; } }

        public byte Preambles
        {
            get { return IdentifierInfo == null ? (byte)0 : IdentifierInfo.Preambles; }
        }

        /// <summary>The name of the PV unit; the code itself when no system unit maps to it.</summary>
        public string PVUnit
        {
            get
            {
                if (!_iPV_Unit_Code.IsGood)
                    return string.Empty;
                return HUnitMaps.GetSystemUnitId(_iPV_Unit_Code.Value).Name;
            }
        }

        /// <summary>
        /// Sends a command to this device over the master's data link; the reply is parsed into
        /// the values by the command's parser.
        /// </summary>
        public HartError SendCommand(ushort command, params byte[] data)
        {
            if (IdentifierInfo == null)
                return HartError.UnexpectedDeviceError((byte)command);
            var frame = new HartFrame(IdentifierInfo.Preambles, IdentifierInfo.UniqueAddress, command, data);
            return Hart.DataLink.SendFrame(frame);
        }

        /// <summary>Sends a command without request data.</summary>
        public HartError SendCommand(ushort command)
        {
            return SendCommand(command, null);
        }

        /// <summary>The reply data a logic command reports from the cached values; none here.</summary>
        public virtual byte[] GetSpecialLogicCommandReplyData(string commandName)
        {
            return null;
        }

        protected virtual CommandParserHandler GetCommandParser(byte command)
        {
            switch (command)
            {
                case 1:
                    return Command1_ParseData;
                case 2:
                    return Command2_ParseData;
                case 3:
                    return Command3_ParseData;
                case 14:
                    return Command14_ParseData;
                case 15:
                    return Command15_ParseData;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Judges a reply to this device: a communication error or an error response code ends
        /// it; a success or a warning goes on to the command's parser.
        /// </summary>
        internal virtual HartError DispatchCommandData(HartFrame rcvFrame)
        {
            DeviceStatus = rcvFrame.Status[1];
            if (rcvFrame.IsCommStatus)
                return new HartCommunicationError(rcvFrame.Command, (byte)(rcvFrame.Status[0] & 0x7F));

            HartError error = HartError.NoError;
            byte responseCode = rcvFrame.ResponseCode;
            if (responseCode != 0)
            {
                error = new HartCommandError(rcvFrame.Command, responseCode);
                if (!error.IsWarning)
                    return error;
            }

            CommandParserHandler parser = GetCommandParser(rcvFrame.Command);
            if (parser == null)
                return error;
            HartError parseError;
            try
            {
                parseError = parser(rcvFrame);
            }
            catch (System.IndexOutOfRangeException)
            {
                parseError = HartError.FrameLengthError(rcvFrame.Command);
            }
            catch (System.ArgumentException)
            {
                parseError = HartError.FrameLengthError(rcvFrame.Command);
            }
            return HartError.IsNullOrNoError(parseError) ? error : parseError;
        }

        private HartError Command1_ParseData(HartFrame rcvFrame)
        {
            _iPV_Unit_Code.Value = rcvFrame.Data[0];
            _iPV_Unit_Code.Status = HValueStatus.Good;
            if (rcvFrame.DataCount >= 5)
            {
                _iPV.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iPV.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        private HartError Command2_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        private HartError Command3_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;
            _iPV_Unit_Code.Value = rcvFrame.Data[4];
            _iPV_Unit_Code.Status = HValueStatus.Good;
            // Then PV, and as far as the device sends them SV, TV and QV, each a unit and a float.
            SetDynamicVariable(rcvFrame, 4, ref _iPV_Unit_Code, ref _iPV);
            SetDynamicVariable(rcvFrame, 9, ref _iSV_Unit_Code, ref _iSV);
            SetDynamicVariable(rcvFrame, 14, ref _iTV_Unit_Code, ref _iTV);
            SetDynamicVariable(rcvFrame, 19, ref _iFV_Unit_Code, ref _iFV);
            return HartError.NoError;
        }

        private static void SetDynamicVariable(HartFrame rcvFrame, int index, ref HValueStatus<byte> unit, ref HValueStatus<float> value)
        {
            if (rcvFrame.DataCount < index + 5)
                return;
            unit.Value = rcvFrame.Data[index];
            unit.Status = HValueStatus.Good;
            value.Value = Hart.BytesToFloat(rcvFrame.Data, index + 1);
            value.Status = HValueStatus.Good;
        }

        private HartError Command14_ParseData(HartFrame rcvFrame)
        {
            _iSensor_Unit_Code.Value = rcvFrame.Data[3];
            _iSensor_Unit_Code.Status = HValueStatus.Good;
            _iSensor_Upper_Limit.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
            _iSensor_Upper_Limit.Status = HValueStatus.Good;
            _iSensor_Lower_Limit.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
            _iSensor_Lower_Limit.Status = HValueStatus.Good;
            _iSensor_Min_Span.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
            _iSensor_Min_Span.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        private HartError Command15_ParseData(HartFrame rcvFrame)
        {
            _iTransfer_Function_Code.Value = rcvFrame.Data[1];
            _iTransfer_Function_Code.Status = HValueStatus.Good;
            _iRange_Unit_Code.Value = rcvFrame.Data[2];
            _iRange_Unit_Code.Status = HValueStatus.Good;
            _iURV.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
            _iURV.Status = HValueStatus.Good;
            _iLRV.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
            _iLRV.Status = HValueStatus.Good;
            _iDamping.Value = Hart.BytesToFloat(rcvFrame.Data, 11);
            _iDamping.Status = HValueStatus.Good;
            return HartError.NoError;
        }
    }
}

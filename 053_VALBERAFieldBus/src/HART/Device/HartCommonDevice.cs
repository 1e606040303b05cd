/*
 * Extends the universal HART device with reply parsers and write operations for further HART
 * commands, including range, damping, fixed and trimmed loop current, PV unit, transfer function,
 * preambles and burst settings. GetCommandParser maps a reply's command number to one of the parse
 * delegates here, but only when the base class has no parser for that number. Most write methods
 * first mark the cached values they affect as Bad and then call SendCommand. The matching parse
 * delegate writes the reply bytes back into those inherited fields and marks them Good. The
 * property setters wrap these write methods and turn any error result into a HartException.
 */
#region

using System;
using System.Diagnostics;
using VALBERA.FieldBus.HART.Common;

#endregion

namespace VALBERA.FieldBus.HART.Device
{
    public class HartCommonDevice : HartUniversalDevice
    {
        /// <summary>
        /// Holds 0 or 1 and is set only by the command 40 reply parser, which derives it from the
        /// returned current.
        /// </summary>
        protected HValueStatus<byte> _iFixed_Current_Flag;

        /// <summary>The device's description document; a common device has none until a DD device loads one.</summary>
        public virtual System.Xml.XmlDocument DeviceDescription { get; internal set; }

        /// <summary>The category the device type table gives this device's type; Unknown when the type is not listed.</summary>
        public HDeviceCategory DeviceCategory
        {
            get
            {
                HDeviceType type = HDeviceType.GetHDeviceTypeById(IdentifierInfo.Device_Type);
                return type == null ? HDeviceCategory.Unknown : type.Category;
            }
        }
        

        /// <summary>
        /// Base parsers take precedence, so an override in the base class for any of these numbers
        /// hides the handler below. A number that neither table lists yields null.
        /// </summary>
        protected override CommandParserHandler GetCommandParser(byte command)
        {
            CommandParserHandler command_parser = base.GetCommandParser(command);
            if (command_parser != null)
                return command_parser;

            switch (command)
            {
                case 34:
                    return Command34_ParseData;
                    
                case 35:
                    return Command35_ParseData;
                
                case 40:
                    return Command40_ParseData;

                case 43:
                    return Command43_ParseData;

                case 44:
                    return Command44_ParseData;

                case 45:
                    return Command45_ParseData;

                case 46:
                    return Command46_ParseData;

                case 47:
                    return Command47_ParseData;

                case 50:
                    return Command50_ParseData;

                case 52:
                    return Command52_ParseData;

                case 59:
                    return Command59_ParseData;

                case 108:
                    return Command108_ParseData;

                case 109:
                    return Command109_ParseData;

                default:
                    return null;
            }
        }

        public HartCommonDevice(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
		{
		}

        /// <summary>
        /// Exposes the field directly, so it stays null unless a derived class or the base creates
        /// it before a command 40 reply is parsed.
        /// </summary>
        public HValueStatus<byte> iFixed_Current_Flag
        {
            get
            {
                return _iFixed_Current_Flag;
            }
        }

        #region Command number 34 of 860 parse data delegate

        protected HartError Command34_ParseData(HartFrame rcvFrame)
        {
            // The damping float is read from the first four data bytes using Hart.BytesToFloat.
            _iDamping.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iDamping.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 35 of 860 parse data delegate

        /// <summary>
        /// The reply layout matches what WriteRange sends: byte 0 is the unit code, bytes 1–4 are
        /// URV and bytes 5–8 are LRV.
        /// </summary>
        private HartError Command35_ParseData(HartFrame rcvFrame)
        {
            _iRange_Unit_Code.Value = rcvFrame.Data[0];
            _iRange_Unit_Code.Status = HValueStatus.Good;
            _iURV.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
            _iURV.Status = HValueStatus.Good;
            _iLRV.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
            _iLRV.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 40 of 860 parse data delegate

        private HartError Command40_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;

            // A reply current of exactly 0 is taken to mean fixed-current mode has been left, so
            // the flag is 0 only for a zero reply and 1 for any other value.
            if (_iCurrent.Value == 0)
                _iFixed_Current_Flag.Value = 0;
            else
                _iFixed_Current_Flag.Value = 1;

            _iFixed_Current_Flag.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        #endregion

        #region Command number 43 of 860 parse data delegate

        /// <summary>
        /// The command 43 reply carries nothing that is cached, so any reply is accepted without
        /// reading its data.
        /// </summary>
        private HartError Command43_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion

        #region Command number 52 of 816 parse data delegate

        private HartError Command52_ParseData(HartFrame rcvFrame)
        {
            // Only a first data byte in the range 246 to 249 inclusive is accepted. For example,
            // 250 or 0 yields a FrameParseError for the reply's command.
            if (rcvFrame.Data[0] < 246 || rcvFrame.Data[0] > 249)
            {
                return HartError.FrameParseError(rcvFrame.Command);
            }
            return HartError.NoError;
        }

        #endregion

        #region Command number 44 of 860 parse data delegate

        protected HartError Command44_ParseData(HartFrame rcvFrame)
        {
            _iPV_Unit_Code.Value = rcvFrame.Data[0];
            _iPV_Unit_Code.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 45 of 860 parse data delegate

        private HartError Command45_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 46 of 860 parse data delegate

        private HartError Command46_ParseData(HartFrame rcvFrame)
        {
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 47 of 860 parse data delegate

        private HartError Command47_ParseData(HartFrame rcvFrame)
        {
            _iTransfer_Function_Code.Value = rcvFrame.Data[0];
            _iTransfer_Function_Code.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 50 of 860 parse data delegate

        /// <summary>
        /// Each code is taken only if the reply is long enough to hold it, so a two-byte reply
        /// updates PV and SV and leaves TV and FV at their previous values. Any exception is only
        /// written to the console, and the method still reports NoError.
        /// </summary>
        private HartError Command50_ParseData(HartFrame rcvFrame)
        {
            try
            {
                if (rcvFrame.DataCount >= 1)
                {
                    _iPV_Code = rcvFrame.Data[0];
                }
                if (rcvFrame.DataCount >= 2)
                {
                    _iSV_Code = rcvFrame.Data[1];
                }
                if (rcvFrame.DataCount >= 3)
                {
                    _iTV_Code = rcvFrame.Data[2];
                }
                if (rcvFrame.DataCount >= 4)
                {
                    _iFV_Code = rcvFrame.Data[3];
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("HART Command50_ParseData error: " + ex.Message + ex.StackTrace);
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Sends command 50 and reads the codes back from the cached properties, so the out values
        /// are whatever the parser left there. A null error counts as success, just like NoError.
        /// </summary>
        public HartError ReadDynamicVariableAssignments(out byte PVCode, out byte SVCode, out byte TVCode,
            out byte QVCode)
        {
            HartError error = null;

            error = SendCommand(50, null);
            // On failure all four cached codes are set to 0xff first, so callers get 0xff rather
            // than stale assignments.
            if (!HartError.IsNullOrNoError(error))
            {
                iPV_Code = 0xff;
                iSV_Code = 0xff;
                iTV_Code = 0xff;
                iFV_Code = 0xff;
            }
            PVCode = iPV_Code;
            SVCode = iSV_Code;
            TVCode = iTV_Code;
            QVCode = iFV_Code;

            return error;
        }

        /// <summary>
        /// Each access sends command 50 again. The four out parameters write straight into the
        /// array elements, and the array is discarded in favour of null on error.
        /// </summary>
        public virtual Byte[] GetDynamicVariableAssignments
        {
            get
            {
                Byte[] data = new byte[4];
                HartError err = ReadDynamicVariableAssignments(out data[0], out data[1], out data[2], out data[3]);
                if (!HartError.IsNullOrNoError(err))
                    return null;
                else
                    return data;
            }
        }

        #endregion
        #region Command number 59 of 860 parse data delegate

        private HartError Command59_ParseData(HartFrame rcvFrame)
        {
            // The first data byte replaces the preamble count stored in the identifier info, not a
            // separate cached value.
            IdentifierInfo.Preambles = rcvFrame.Data[0];
            return HartError.NoError;
        }

        #endregion

        #region Command number 108 of 860 parse data delegate

        private HartError Command108_ParseData(HartFrame rcvFrame)
        {
            _iBurst_Command.Value = rcvFrame.Data[0];
            _iBurst_Command.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Command number 109 of 860 parse data delegate

        private HartError Command109_ParseData(HartFrame rcvFrame)
        {
            _iBurst_Mode_Code.Value = rcvFrame.Data[0];
            _iBurst_Mode_Code.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        #endregion

        #region Specific Logic Command for Device Management

        /// <summary>
        /// Answers only the two burst write commands from the cached values here and passes every
        /// other name to the base class. A null or empty name returns null without asking the base.
        /// </summary>
        public override byte[] GetSpecialLogicCommandReplyData(string commandName)
        {
            byte[] data = null;

            if (!String.IsNullOrEmpty(commandName))
            {
                switch (commandName)
                {
                    case "Write_Burst_Mode_Code":
                        data = new byte[] { _iBurst_Mode_Code.Value };
                        break;

                    case "Write_Burst_Command":
                        data = new byte[] { _iBurst_Command.Value };
                        break;

                    default:
                        data = base.GetSpecialLogicCommandReplyData(commandName);
                        break;
                }
            }

            return data;
        }

        #endregion

        #region HART Command

        #region Write Command

        #region Write Command number 34 of 860 Damping

        /// <summary>
        /// Damping is marked Bad before sending, so it stays Bad if the command fails or the reply
        /// is not parsed. This method is protected, and outside callers reach it through the
        /// Damping setter.
        /// </summary>
        protected HartError WriteDamping(float damping)
        {
            _iDamping.Status = HValueStatus.Bad;
            byte[] cmdData = Hart.FloatToBytes(damping);

            return SendCommand(34, cmdData);
        }

        #endregion

        #region Write Command number 35 of 860 URV
        
        /// <summary>
        /// The parameter order is lrv then urv, but the frame puts URV first. Example: unit 1, lrv
        /// 0, urv 100 gives byte 0 = 1, bytes 1–4 = the float 100 and bytes 5–8 = the float 0.
        /// </summary>
        public HartError WriteRange(byte rangeUnitCode, float lrv, float urv)
        {
            _iRange_Unit_Code.Status = HValueStatus.Bad;
            _iLRV.Status = HValueStatus.Bad;
            _iURV.Status = HValueStatus.Bad;
            // PVDecimal is marked Bad here even though the command 35 parser does not set it, so
            // it stays Bad until something else refreshes it.
            _iPVDecimal.Status = HValueStatus.Bad;

            byte[] cmdData = new byte[9];
            cmdData.SetValue(rangeUnitCode, 0);
            Array.Copy(Hart.FloatToBytes(urv), 0, cmdData, 1, 4);
            Array.Copy(Hart.FloatToBytes(lrv), 0, cmdData, 5, 4);
            return SendCommand(35, cmdData);
        }

        #endregion
        #region Write Command number 40 0f 860 Fixed current

        /// <summary>
        /// The current is marked Bad and is restored only by the command 40 parser. That parser
        /// also sets the fixed-current flag from the returned value.
        /// </summary>
        public HartError WriteFixedCurrent(float current)
        {
            _iCurrent.Status = HValueStatus.Bad;
            byte[] cmdData = Hart.FloatToBytes(current);

            return SendCommand(40, cmdData);
        }

        #endregion

        #region PV Zero

        /// <summary>
        /// Sends command 43 with no data and marks no cached value Bad, because its parser updates
        /// nothing.
        /// </summary>
        public HartError WritePVZero()
        {
            return SendCommand(43, null);
        }

        #endregion


        #region Write Command number 44 of 860 PV Unit Code

        public virtual HartError WritePVUnit(byte pvUnitCode)
        {
            // This is the only write here taken under syncObject, so a concurrent caller holding
            // that lock waits before the status changes and the send happen.
            lock (syncObject)
            {
                // Range and sensor limits are marked Bad along with the unit, and none of these
                // except the PV unit is refreshed by the command 44 parser.
                _iPV_Unit_Code.Status = HValueStatus.Bad;
                _iURV.Status = HValueStatus.Bad;
                _iLRV.Status = HValueStatus.Bad;
                _iRange_Unit_Code.Status = HValueStatus.Bad;
                _iSensor_Unit_Code.Status = HValueStatus.Bad;
                _iSensor_Lower_Limit.Status = HValueStatus.Bad;
                _iSensor_Upper_Limit.Status = HValueStatus.Bad;
                _iSensor_Min_Span.Status = HValueStatus.Bad;
                _iPVDecimal.Status = HValueStatus.Bad;

                return SendCommand(44, new[] { pvUnitCode });
            }
        }

        #endregion

        #region Write Command number 45 of 860 Loop Current Zero

        /// <summary>
        /// Commands 45 and 46 both send the measured current as four float bytes. Each parser
        /// stores the float from the reply back into the cached current.
        /// </summary>
        public HartError WriteLoopCurrentZero(float measuredCurrent)
        {
            _iCurrent.Status = HValueStatus.Bad;

            byte[] cmdData = Hart.FloatToBytes(measuredCurrent);

            return SendCommand(45, cmdData);
        }

        #endregion

        #region Write Command number 46 of 860 Loop Current Gain

        public HartError WriteLoopCurrentGain(float measuredCurrent)
        {
            _iCurrent.Status = HValueStatus.Bad;
            byte[] cmdData = Hart.FloatToBytes(measuredCurrent);

            return SendCommand(46, cmdData);
        }

        #endregion

        #region Write Command number 47 of 860 Transfer Function

        public HartError WriteTransferFunction(byte transferFunc)
        {
            _iTransfer_Function_Code.Status = HValueStatus.Bad;
            return SendCommand(47, new[] { transferFunc });
        }

        #endregion

        #region Write Command number 59 of 860 Preambles

        /// <summary>
        /// No cached value is marked Bad here. The preamble count in the identifier info changes
        /// only when the command 59 reply is parsed.
        /// </summary>
        public HartError WritePreambles(byte preambles)
        {
            return SendCommand(59, new[] { preambles });
        }

        #endregion

        #region Write Command number 108 of 860 Burst Command

        /// <summary>
        /// The byte sent is the number of the command the device should burst, and it is cached
        /// again from the command 108 reply.
        /// </summary>
        public HartError WriteBurstCommand(byte commandNumber)
        {
            _iBurst_Command.Status = HValueStatus.Bad;
            return SendCommand(108, new[] { commandNumber });
        }

        #endregion

        #region Write Command number 109 of 860 Burst Mode Code

        public HartError WriteBurstModeCode(byte burstModeCode)
        {
            HartError error;

            _iBurst_Mode_Code.Status = HValueStatus.Bad;

            error = SendCommand(109, new[] { burstModeCode });
            // Only a successful write of mode code 0 clears the data link's burst frame. A failed
            // write or any non-zero code leaves it in place.
            if (HartError.IsNullOrNoError(error) && burstModeCode == 0)
            {
                Hart.DataLink.ClearBurstFrame();
            }
            return error;
        }

        #endregion
        #endregion
        #region Common Properties For Peripheral HART

        /// <summary>
        /// The getter reads the base value unchanged. The setter writes to the device and throws
        /// HartException on any error other than null or NoError.
        /// </summary>
        public new float Damping
        {
            get { return base.Damping; }

            set
            {
                HartError err = WriteDamping(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public new float LRV
        {
            get { return base.LRV; }

            // A new LRV is paired with the cached range unit and URV. If those are stale or Bad,
            // their old values are written back to the device as well.
            set
            {
                HartError err = WriteRange(iRange_Unit_Code.Value, value, iURV.Value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        public new float URV
        {
            get { return base.URV; }

            // This mirrors the LRV setter: the new URV is sent together with the cached range unit
            // and LRV.
            set
            {
                HartError err = WriteRange(iRange_Unit_Code.Value, iLRV.Value, value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        /// <summary>
        /// This property has only a setter, and the three bool properties below drive it with set
        /// currents.
        /// </summary>
        public virtual float FixedCurrent
        {
            set
            {
                HartError err = WriteFixedCurrent(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public new string PVUnit
        {
            get
            {
                return base.PVUnit;
            }
            // An unknown unit name makes HUnit.GetUnitByName return null, and the setter then
            // silently does nothing and throws nothing.
            set
            {
                HUnit unit = HUnit.GetUnitByName(value);
                if (unit != null)
                {
                    HartError error = WritePVUnit(unit.Code);
                    if (!HartError.IsNullOrNoError(error))
                        throw new HartException(error);
                }
            }
        }

        public new byte PVUnitCode
        {
            get
            {
                return base.PVUnitCode;
            }
            set
            {
                HartError err = WritePVUnit(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// Assigning a value sends command 45 with it as the measured current. There is no getter,
        /// because the result is cached in the current value, not in this property.
        /// </summary>
        public virtual float LoopCurrentZero
        {

            set
            {
                HartError err = WriteLoopCurrentZero(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public virtual float LoopCurrentGain
        {

            set
            {
                HartError err = WriteLoopCurrentGain(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// The property is named TransferFunction, but its getter returns the base
        /// TransferFunctionCode.
        /// </summary>
        public new byte TransferFunction
        {
            get { return base.TransferFunctionCode; }

            set
            {
                HartError err = WriteTransferFunction(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public new byte BurstCommand
        {
            get { return base.BurstCommand; }

            set
            {
                HartError err = WriteBurstCommand(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// Going through WriteBurstModeCode means that setting 0 also clears the data link's burst
        /// frame when the write succeeds.
        /// </summary>
        public new byte BurstModeCode
        {
            get { return base.BurstModeCode; }

            set
            {
                HartError err = WriteBurstModeCode(value);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// The assigned bool is ignored: any assignment writes a fixed current of 0. The command 40
        /// parser then sets the fixed-current flag to 0 when the device echoes that value.
        /// </summary>
        public virtual bool ExitFixedCurrent
        {
            set
            {
                FixedCurrent = 0;
            }

        }
        /// <summary>
        /// Any assignment, true or false, fixes the current at 4, the low end of the 4–20 mA loop
        /// range. This sets the flag to 1 once the reply is parsed.
        /// </summary>
        public virtual bool EntryDAZero
        {
            set
            {
                FixedCurrent = 4;
            }

        }

        /// <summary>
        /// Any assignment fixes the current at 20, the high end of the 4–20 mA loop range, and the
        /// assigned bool is ignored.
        /// </summary>
        public virtual bool EntryDAGain
        {
            set
            {
                FixedCurrent = 20;
            }
        }

        public new byte Preambles
        { 
            get { return base.Preambles; }

                set
                {
                    HartError err = WritePreambles(value);
                    if (!HartError.IsNullOrNoError(err))
                        throw new HartException(err);
                }
            }
        /// <summary>
        /// The assigned float is ignored, and any assignment sends command 43 with no data.
        /// </summary>
        public virtual float PVZero
        {
            set
            {
                HartError err = WritePVZero();
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        /// <summary>
        /// A common device reports false, and derived classes can override this to return true.
        /// </summary>
        public virtual bool IsTemperatureHart
        {

            get
            {
                return false;
            }
        }

        public virtual bool IsSecondSensorEnable
        {

            get
            {
                return false;
            }
        }


        #endregion
        #endregion
    }
}

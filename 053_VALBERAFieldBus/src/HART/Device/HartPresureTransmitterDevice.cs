using System;
using System.Collections.Generic;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD;

namespace VALBERA.FieldBus.HART.Device
{
    /// <summary>
    /// A HART pressure transmitter with a DD: its sensor trim. By default the trim points are
    /// those of the PV's device variable, read with common-practice command 80, written with 82
    /// (trim point 1 lower, 2 upper, in the PV unit) and reset to the factory trim with 83. A DD
    /// device class overrides the trim with its own commands and registers their parsers in
    /// SensorTrimCommandParsers.
    /// </summary>
    public class HartPresureTransmitterDevice : HartDDDevice
    {
        protected HValueStatus<float> _iLower_Trim_Point;
        protected HValueStatus<float> _iUpper_Trim_Point;

        /// <summary>The parsers of a device class's own trim commands, by command number.</summary>
        protected Dictionary<byte, CommandParserHandler> SensorTrimCommandParsers = new Dictionary<byte, CommandParserHandler>();

        public HartPresureTransmitterDevice(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
        }

        protected override CommandParserHandler GetCommandParser(byte command)
        {
            CommandParserHandler parser = base.GetCommandParser(command);
            if (parser != null)
                return parser;
            switch (command)
            {
                case 80:
                    return Command80_ParseData;
                case 82:
                    return Command82_ParseData;
                case 83:
                    return Command83_ParseData;
            }
            SensorTrimCommandParsers.TryGetValue(command, out parser);
            return parser;
        }

        /// <summary>The lower sensor trim point in the PV unit; setting it trims the sensor there.</summary>
        public virtual float LowTrimPoint
        {
            get
            {
                ReadTrimPoints();
                return _iLower_Trim_Point.Value;
            }
            set { WriteTrimPoint(1, value); }
        }

        /// <summary>The upper sensor trim point in the PV unit; setting it trims the sensor there.</summary>
        public virtual float HighTrimPoint
        {
            get
            {
                ReadTrimPoints();
                return _iUpper_Trim_Point.Value;
            }
            set { WriteTrimPoint(2, value); }
        }

        /// <summary>Setting it restores the factory sensor trim.</summary>
        public virtual byte TrimRestore
        {
            set
            {
                HartError error = SendCommand(83, new byte[] { PVVariableCode });
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        private byte PVVariableCode
        {
            get { return iPV_Code == 0xFF ? (byte)0 : iPV_Code; }
        }

        private void ReadTrimPoints()
        {
            if (_iLower_Trim_Point.IsGood && _iUpper_Trim_Point.IsGood)
                return;
            HartError error = SendCommand(80, new byte[] { PVVariableCode });
            if (!HartError.IsNullOrNoError(error))
                throw new HartException(error);
        }

        private void WriteTrimPoint(byte trimPoint, float value)
        {
            byte[] data = new byte[7];
            data[0] = PVVariableCode;
            data[1] = trimPoint;
            data[2] = _iPV_Unit_Code.Value;
            Array.Copy(Hart.FloatToBytes(value), 0, data, 3, 4);
            _iLower_Trim_Point.Status = HValueStatus.Bad;
            _iUpper_Trim_Point.Status = HValueStatus.Bad;
            HartError error = SendCommand(82, data);
            if (!HartError.IsNullOrNoError(error))
                throw new HartException(error);
        }

        // Reply: variable code, trim points supported, unit, lower trim point, upper trim point.
        private HartError Command80_ParseData(HartFrame rcvFrame)
        {
            _iLower_Trim_Point.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
            _iUpper_Trim_Point.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
            _iLower_Trim_Point.Status = HValueStatus.Good;
            _iUpper_Trim_Point.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        // Reply repeats the request: variable code, trim point, unit, the value trimmed to.
        private HartError Command82_ParseData(HartFrame rcvFrame)
        {
            float value = Hart.BytesToFloat(rcvFrame.Data, 3);
            if (rcvFrame.Data[1] == 1)
                _iLower_Trim_Point.Value = value;
            else
                _iUpper_Trim_Point.Value = value;
            return HartError.NoError;
        }

        private HartError Command83_ParseData(HartFrame rcvFrame)
        {
            _iLower_Trim_Point.Status = HValueStatus.Bad;
            _iUpper_Trim_Point.Status = HValueStatus.Bad;
            return HartError.NoError;
        }
    }
}

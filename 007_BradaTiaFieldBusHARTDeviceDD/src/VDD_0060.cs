/*
 * Sets a pressure transmitter's sensor trim points through HART commands 134 (low) and 135 (high),
 * each sending the primary-variable unit code, then the value as four bytes. The constructor
 * registers reply parsers for both commands, and a failed send throws HartException from the
 * setter.
 */
using System;
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0060: HartPresureTransmitterDevice
    {
        public VDD_0060(VALBERA.FieldBus.HART.Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            // News commands by this device
            SensorTrimCommandParsers[135] = Command135_Parser;
            SensorTrimCommandParsers[134] = Command134_Parser;
        }

        /// <summary>
        /// Ignores the frame and returns NoError, so any reply to 135 counts as success; the 134
        /// parser behaves the same.
        /// </summary>
        public HartError Command135_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command134_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override float LowTrimPoint
        {
            set
            {
                // Byte 0 holds the unit code and bytes 1–4 hold the FloatToBytes result.
                byte[] sendBuf = new byte[5];
                sendBuf[0] = base.iPV_Unit_Code.Value;
                Array.Copy(VALBERA.FieldBus.HART.Hart.FloatToBytes(value), 0, sendBuf, 1, 4);

                HartError error = base.SendCommand(134, sendBuf);
                // A null error also counts as success.
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint
        {
            set
            {
                byte[] sendBuf = new byte[5];
                sendBuf[0] = base.iPV_Unit_Code.Value;
                Array.Copy(VALBERA.FieldBus.HART.Hart.FloatToBytes(value), 0, sendBuf, 1, 4);

                HartError error = base.SendCommand(135, sendBuf);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }
    }
}

/*
 * Sets up a device whose TrimRestore setter sends HART command 140 with the assigned byte as its
 * only data, and registers a parser for command 140 that returns NoError for every frame.
 */
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_00C3 : HartPresureTransmitterDevice
    {
        public VDD_00C3(Hart hart, UniqueIdentifier uniqIdentifier): base(hart, uniqIdentifier)
        {
            // Key 140 matches the command number that TrimRestore sends.
            base.SensorTrimCommandParsers[140] = new CommandParserHandler(Command140_Parser); 
        }

        public HartError Command140_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }


        public override byte TrimRestore
        {
            set
            {
                const byte restoreFactorySensorCALCmd = 140;

                HartError error = SendCommand(restoreFactorySensorCALCmd, new byte[] { value });
                // Any result other than null or NoError is thrown as a HartException.
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }
    }
}

/*
 * Pressure transmitter device that sends command 140 when a trim restore value is set, and gives
 * replies to that command its own parser.
 */
using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;
using SelreFen.Formulae;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_002A : HartPresureTransmitterDevice
    {
        #region Constructors

        public VDD_002A(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            // Replies to command 140 go to Command140_Parser, which reports no error without
            // reading the frame.
            SensorTrimCommandParsers[ 140 ] = new CommandParserHandler( Command140_Parser );
        }

        #endregion

        #region CommandParsers

        public HartError Command140_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion

        #region Trim functions

        public override byte TrimRestore
        {
            set
            {
                // The assigned byte is sent as the only data byte, and any result other than null
                // or no error is thrown as a HartException.
                var result = SendCommand(140, new byte[] { value });
                if (!HartError.IsNullOrNoError(result)) throw new HartException(result);
            }
        }

        #endregion
    }
}

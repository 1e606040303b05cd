/*
 * Adds a pressure transmitter's command 140 to the base device: the constructor maps 140 to a
 * parser, and setting TrimRestore sends that command and throws on error.
 */
namespace BradaTia.FieldBus.HART.Device.DD
{
	/// <summary>
	/// Implements true HART device using VALBERA.Fieldbus.Hart library.
	/// </summary>
	public class VDD_6010 : VALBERA.FieldBus.HART.Device.HartPresureTransmitterDevice
	{

		public VDD_6010(VALBERA.FieldBus.HART.Hart hart, VALBERA.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
		{
			// Keys the parser by command number in the base's sensor-trim parser table.
			SensorTrimCommandParsers[140] = Command140_Parser;
		}
		


		/// <summary>
		/// Parser for specific command 140
		/// </summary>
		public VALBERA.FieldBus.HART.HartError Command140_Parser(VALBERA.FieldBus.HART.HartFrame rcvFrame)
		{
			// Accepts every reply frame without reading it.
			return VALBERA.FieldBus.HART.HartError.NoError;
		}


		#region Unique command implementation
		public override byte TrimRestore
		{
			set
			{
				// The assigned value is ignored; command 140 goes out with null data.
				var ret = SendCommand(140, null);
				if (VALBERA.FieldBus.HART.HartError.IsNullOrNoError(ret) == false) throw new VALBERA.FieldBus.HART.HartException(ret);
			}
		}

		#endregion

	}
}

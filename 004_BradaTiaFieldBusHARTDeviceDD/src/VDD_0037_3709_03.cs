using VALBERA.FieldBus.HART;
using VALBERA.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
	/// <summary>
	/// The temperature transmitters of manufacturer 0x37, device type 0x3709, revision 3: the
	/// base of revisions 2 and 1 (000037_3709_V0102.cs), which take the trim mode write away and
	/// the CJC fixed value. Revision 3 sets the sensor trim mode before a trim; no command of this
	/// class is known to write it, so the write is refused as the base device refuses writes that
	/// no command carries.
	/// </summary>
	public class VDD_0037_3709_03 : HartTemperatureTransmitterDevice
	{
		public VDD_0037_3709_03(Hart hart, UniqueIdentifier uniqIdentifier)
			: base(hart, uniqIdentifier)
		{
		}

		/// <summary>Writes the sensor trim mode.</summary>
		protected virtual HartError WriteSensorTrimMode(byte mode)
		{
			return new HartError(HartErrorCode.CommandParse, "SensorTrimMode: no command of this device writes it", 0);
		}
	}
}

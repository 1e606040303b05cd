/*
 * Chooses how sensors are labelled, by name or by serial number; SensorName and Temperature are
 * aliases of Name.
 */
using SelreFen.Application.Core;

namespace VALBERA.Core.Settings
{
    public enum SensorDisplay : int
	{
		[EnumDescription("Sensor_Name")]
		Name,
		[EnumDescription("SN")]
		SN,
		SensorName = Name,
		// SensorsRTDInfoForm's name for the display by name (its sibling forms test Name there).
		Temperature = Name
	}
}

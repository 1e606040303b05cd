using SelreFen.Application.Core;

namespace VALBERA.Core.Settings
{
    public enum SensorDisplay : int
	{
		[EnumDescription("Sensor_Name")]
		Name,
		[EnumDescription("SN")]
		SN,
		SensorName = Name
	}
}

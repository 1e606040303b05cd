/*
 * Defines a single channel index, Channel, whose value is 0.
 */
namespace VALBERA.UI.Base
{
    public enum MeterAndChannelCalibrationChannelNo
    {
        Channel,
    }
}

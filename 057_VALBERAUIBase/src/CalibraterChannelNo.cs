/*
 * Enumerates the two calibrator channels: Measure is 0, Source is 1.
 */
namespace VALBERA.UI.Base
{
    public enum CalibraterChannelNo
    {
        Measure,
        Source,
    }
}

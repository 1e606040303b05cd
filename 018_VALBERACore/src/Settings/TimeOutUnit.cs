/*
 * Time-out units: Never, then singular and plural forms of second, minute and hour.
 */
namespace VALBERA.Core.Settings
{
    public enum TimeOutUnit
    {
        Never,
        Second,
        Seconds,
        Minute,
        Minutes,
        Hour,
        Hours
    }
}

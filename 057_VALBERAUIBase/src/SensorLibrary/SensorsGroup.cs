/*
 * Three sensor group choices, all, RTD and TC, numbered 0 to 2.
 */
namespace VALBERA.UI.Base.SensorLibrary
{
    public enum SensorsGroup
    {
        all,
        RTD,
        TC
    };
}

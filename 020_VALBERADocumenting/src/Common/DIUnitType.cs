/*
 * Unit kinds with gaps in their numbering: electrical kinds start at 11, General is 20 and Textual
 * is 100.
 */
namespace VALBERA.Documenting.Common
{
    public enum DIUnitType
    {
        Undefined = 0,
        Pressure = 1,
        Temperature = 2,
        Current = 11,
        Voltage = 12,
        Resistance = 13,
        Frequency = 14,
        General = 20,
        Textual = 100,
    }
}

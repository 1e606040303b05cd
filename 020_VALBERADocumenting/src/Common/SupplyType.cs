/*
 * Supply kinds numbered 0 to 3, with Current, Voltage and Power following None.
 */
using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    public enum SupplyType
    {
        None = 0, // no supply
        Current = 1,
        Voltage = 2,
        Power = 3
    }
}

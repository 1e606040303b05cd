/*
 * Barometer communication options: None is 0 and VAISALA is 1.
 */
using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    public enum DigitalBarometerCommType
    {
        None = 0,
        VAISALA = 1,
    }
}

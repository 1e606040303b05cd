/*
 * Names two contact wiring modes, with fixed values 0 and 1.
 */
using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    public enum ContactWireType
    {
        OneTimeWiring = 0,
        AlternateWiring = 1
    }
}

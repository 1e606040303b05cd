/*
 * Two stroke options; NUp is implicitly 1, following NUpNDown's explicit 0.
 */
using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    public enum DIStroke
    {
        NUpNDown = 0,
        NUp
    }
}

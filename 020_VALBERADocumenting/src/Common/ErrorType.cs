using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Explicit values; persisted error types depend on them staying unchanged.
    /// </summary>
    public enum ErrorType
    {
        RELATIVETOSPAN = 0,
        RELATIVETOREADING = 1,
        ABSOLUTE = 2
    }
}

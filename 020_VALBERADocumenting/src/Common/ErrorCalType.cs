using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Selects whether error is taken on the output side or the input side.
    /// </summary>
    public enum ErrorCalType
    {
        Output = 0,
        Input = 1
    }
}

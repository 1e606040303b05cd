using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Value is zero, so the default divide type is an absolute value, not a percentage.
    /// </summary>
    public enum ErrorDivideType
    {
        Value = 0,
        Percent = 1,

        // 015 Task's creation forms: segments bounded in percent of the range (their SegmentInfo
        // runs 0..100 %).
        SegmentedError = Percent,
        Scale = Percent,
        EqualStep = Percent,
    }
}

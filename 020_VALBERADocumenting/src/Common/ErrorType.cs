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
        ABSOLUTE = 2,

        // 015 Task's creation forms name a segment's error after the tolerance passed with it:
        // these come with a span tolerance (percent of span).
        Span = RELATIVETOSPAN,
        SpanError = RELATIVETOSPAN,
        Accumulative = RELATIVETOSPAN,
        Accuracy = RELATIVETOSPAN,
        Coherent = RELATIVETOSPAN,
        Distribute = RELATIVETOSPAN,
        Blunder = RELATIVETOSPAN,
        Static = RELATIVETOSPAN,
        ALLOWABLE = RELATIVETOSPAN,
        Normal = RELATIVETOSPAN,
        Percent = RELATIVETOSPAN,
        Point = RELATIVETOSPAN,
        SpecialPoint = RELATIVETOSPAN,
        FullScalePercent = RELATIVETOSPAN,
        Other = RELATIVETOSPAN,
        AbsoluteError = RELATIVETOSPAN,
        Absolute = RELATIVETOSPAN,
        Calculation = RELATIVETOSPAN,
        // ... and these with a reading tolerance (percent of reading).
        Reading = RELATIVETOREADING,
        ReadingError = RELATIVETOREADING,
    }
}

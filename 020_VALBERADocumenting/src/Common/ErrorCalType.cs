using SelreFen.Application.Core;

namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Selects whether error is taken on the output side or the input side.
    /// </summary>
    public enum ErrorCalType
    {
        Output = 0,
        Input = 1,

        // 015 Task's creation forms: a transmitter read over HART or a fieldbus, and a valve
        // positioner's digital reading, take the error on the input (the reading stands for the
        // input); every other kind takes it on the output, the default.
        InSpecifiedSensor = Input,
        PERCENT_OF_SPAN = Input,
        OutSelfCal = Output,
        PERCENT_OF_SCALE = Output,
        Absolute = Output,
        AddPct = Output,
        Arithmetic_Classical = Output,
        Basic = Output,
        FSOA = Output,
        InputRatio = Output,
        Line = Output,
        Percentage = Output,
        PercentageSpan = Output,
        Span = Output,
        Value = Output,
    }
}

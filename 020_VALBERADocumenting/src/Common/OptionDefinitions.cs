namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Unkown is -1, so UP gets 0 and DOWN gets 1.
    /// </summary>
    public enum ProcessDirection
    {
        Unkown = -1,
        UP,
        DOWN,
        /// <summary>
        /// The task screens' names for the rising run.
        /// </summary>
        UpProcess = UP,
        Up = UP,
        Increase = UP,
        /// <summary>
        /// 015 Task's switch test: a contact point whose direction the sweep finds.
        /// </summary>
        Auto = Unkown
    }

    /// <summary>
    /// Value is 0 and Scale is 1 by implicit numbering.
    /// </summary>
    public enum ReadoutFormatType
    {
        Value = 0,
        Scale,
        /// <summary>
        /// The loop displayer's settings name for Scale.
        /// </summary>
        Scaled = Scale,

        // 015 Task: the run settings' readouts in engineering units, and the limit switch's in
        // percent of the scale.
        Unit = Value,
        Analog = Value,
        AverageOf1 = Value,
        Current = Value,
        FSR = Value,
        MA = Value,
        NotSet = Value,
        Simplify = Value,
        Percent = Scale,
    }

    /// <summary>
    /// AsFound is 0, so an unset result type reads as the as-found result.
    /// </summary>
    public enum ResultType
    {
        AsFound = 0,
        AsLeft,
        /// <summary>
        /// The save form's names: the record before repair is the as-found one, after repair the
        /// as-left one.
        /// </summary>
        ABeforeRepair = AsFound,
        AAfterRepair = AsLeft
    }

    /// <summary>
    /// Implicit numbering makes NC zero; Unknown comes last, so add new types before it.
    /// </summary>
    public enum SwitchType
    {
        NC, // 常合
        NO, // 常开
        Unknown
    }

    /// <summary>
    /// Open is zero and Unknown comes last; members follow the same order as SwitchType.
    /// </summary>
    public enum SwitchSetActionType
    {
        Open,   // 断开
        Closed, // 接通
        Unknown,

        // 015 Task: what the contact does at the set point, as its test and result forms read the
        // opening or the closing for the action point (the pressure switch's options are
        // Open, Closed).
        High = Open,
        HighHigh = Open,
        ActionRise = Open,
        Switching = Open,
        Increasing = Open,
        DeadbandInRange = Open,
        HighLow = Closed,
        LowLow = Closed,
        Resetting = Closed,
        AlarmContactsClosed = Closed,
        None = Unknown,
    }
}

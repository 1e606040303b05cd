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
        Increase = UP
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
        Scaled = Scale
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
        Unknown
    }
}

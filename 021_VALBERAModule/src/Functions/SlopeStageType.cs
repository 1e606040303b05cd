namespace VALBERA.Module.Functions
{
    /// <summary>
    /// The stage of a slope that a source module reports in its live data (the slopeStage byte of
    /// OnSlopeStatusChanged): it rises to the set point in stages 0 and 1 and holds or falls back
    /// in stages 2 and 3, as the slope panels draw it.
    /// </summary>
    public enum SlopeStageType
    {
        Setup = 0,
        HoldSetup = 1,
        Steady = 2,
        HoldSteady = 3,
    }

    /// <summary>
    /// The arrow a slope panel shows for the stage: up while rising, down otherwise.
    /// </summary>
    public enum SlopeControlType
    {
        Up = 0,
        Down = 1,
    }
}

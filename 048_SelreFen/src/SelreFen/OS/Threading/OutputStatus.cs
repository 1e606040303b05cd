namespace SelreFen.OS.Threading
{
    /// <summary>State of a running output (a slope): not started, running or paused.</summary>
    public enum OutputStatus
    {
        TO_BE_START,
        RUNNING,
        PAUSED,
    }
}

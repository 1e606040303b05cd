namespace VALBERA.Documenting.Common
{
    /// <summary>
    /// Values are implicit, so inserting a state shifts every later number.
    /// </summary>
    public enum RunningState
    {
        None,

        Ready,
        AutoRunning,
        AutoPause,
        ManualRunning,
        ManualPause,

        /// <summary>
        /// Contact states form their own group for switch testing, between the general states and
        /// Finished.
        /// </summary>
        ContactReady,
        ContactAutoRunning,
        ContactAutoPause,
        ContactNotFound,
        ContactManualRunning,

        Finished,

        // 015 Task's test forms: ready, running, paused (an operator's pause waits for the test
        // to go on) and finished.
        AutoReady = Ready,
        Testing = AutoRunning,
        Paused = AutoPause,
        WaitTest = AutoPause,
        Pausing = ManualPause,
        ManualTesting = ManualRunning,
        ManualPaused = ManualPause,
        Finish = Finished,
        FinishedTest = Finished,
    }
}

namespace Valbera;

/// <summary>
/// Starts and stops a repeating timer so it runs only while live chat work is in flight.
/// The timers stay owned by the caller — this only decides when they run, so the caller keeps
/// whatever self-exclusion its tick handler relies on.
/// </summary>
internal sealed class LiveChatTimerGate
{
    /// <summary>
    /// The gate holds only these callbacks and never the timer, so the timer's lifetime and tick
    /// handling stay with the caller.
    /// </summary>
    private readonly Action _start;
    private readonly Action _stop;

    public LiveChatTimerGate(Action start, Action stop)
    {
        _start = start;
        _stop = stop;
    }

    /// <summary>Whether the timer is currently running.</summary>
    public bool IsRunning { get; private set; }

    /// <summary>
    /// Start or stop the timer to match whether it is needed.
    /// </summary>
    public void Sync(bool needed)
    {
        if (needed)
        {
            // Repeated Sync(true) calls while running do nothing, so _start runs once per run.
            if (!IsRunning)
            {
                // The flag changes before the callback, so a Sync with the same value made from
                // inside _start or _stop does nothing.
                IsRunning = true;
                _start();
            }
        }
        else if (IsRunning)
        {
            IsRunning = false;
            _stop();
        }
    }

    /// <summary>Stop the timer unconditionally.</summary>
    public void Stop() => Sync(false);
}

namespace Valbera;

/// <summary>
/// The core's start and its retries, as the start bar shows them. A start is one attempt
/// (Begin, then Succeeded or Threw); the core also reports a failed start by itself
/// (OnStartFailed, with the seconds until it tries again, or none when it will not) and a later
/// success (OnStarted). Only the newest attempt counts: a late answer for an older one changes
/// nothing.
/// </summary>
internal sealed class StartRetry
{
    private int attempt;
    private bool begun;
    private bool failed;

    /// <summary>The core tries again by itself: the bar says so.</summary>
    public bool TryingAgain { get; private set; }

    /// <summary>The last start failed and has not been followed by a success: the bar shows.</summary>
    public bool RetryShown { get; private set; }

    /// <summary>Starts an attempt; its number is handed back with its outcome.</summary>
    public int Begin()
    {
        begun = true;
        return ++attempt;
    }

    public void Succeeded(int which)
    {
        if (which != attempt) return;
        Clear();
    }

    public void Threw(int which)
    {
        if (which != attempt) return;
        failed = true;
        TryingAgain = false;
        RetryShown = true;
    }

    public void OnStartFailed(uint? retryInSeconds)
    {
        failed = true;
        TryingAgain = retryInSeconds is not null;
        RetryShown = true;
    }

    /// <summary>
    /// A Started that follows a failure is the core's own retry succeeding: it is taken once, and
    /// the caller runs what follows a start. One with no failure before it follows a start whose
    /// caller already did, and is refused.
    /// </summary>
    public bool OnStarted()
    {
        if (!failed) return false;
        Clear();
        return true;
    }

    /// <summary>
    /// Ends the retries for a core that closes; answers whether any attempt had begun, so the core
    /// counts as started for its close. Outcomes of attempts begun before this are ignored.
    /// </summary>
    public bool Stop()
    {
        var hadBegun = begun;
        begun = false;
        attempt++;
        Clear();
        return hadBegun;
    }

    private void Clear()
    {
        failed = false;
        TryingAgain = false;
        RetryShown = false;
    }
}

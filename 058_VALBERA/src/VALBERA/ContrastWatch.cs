namespace Valbera;

/// <summary>Reacts to contrast-theme changes without doing work for every notification. Rapid
/// notifications reset a short settle interval instead of queueing repeated refreshes.</summary>
public sealed class ContrastWatch
{
    /// <summary>Long enough to ride out a burst of notifications; short enough the change still
    /// feels immediate once they pause.</summary>
    public static readonly TimeSpan DefaultSettle = TimeSpan.FromMilliseconds(250);

    private readonly Func<bool> read;
    private readonly Action<bool> changed;
    private readonly TimeSpan settle;
    private readonly Func<TimeSpan, CancellationToken, Task> delay;
    private readonly object gate = new();
    private CancellationTokenSource? waiting;
    // The value that was last acted on (or read at start). Stability is judged against this,
    // so the same value is never reported twice.
    private bool last;

    /// <param name="read">Reads the current contrast.</param>
    /// <param name="changed">Called once the contrast has held still for
    /// <paramref name="settle"/> and differs from the last value acted on.</param>
    /// <param name="delay">Overridable for tests, which must not wait wall-clock time.</param>
    public ContrastWatch(
        Func<bool> read,
        Action<bool> changed,
        TimeSpan? settle = null,
        Func<TimeSpan, CancellationToken, Task>? delay = null)
    {
        this.read = read;
        this.changed = changed;
        this.settle = settle ?? DefaultSettle;
        this.delay = delay ?? Task.Delay;
        // Seeded from the current contrast, so a settled read equal to the starting value reports
        // nothing.
        this.last = read();
    }

    /// <summary>Something about the theme may have changed. Cheap, callable from any
    /// thread, and safe to call far more often than the contrast actually moves.</summary>
    public void Notify()
    {
        CancellationToken token;
        lock (gate)
        {
            // Cancelling the pending wait before replacing it means only the newest notification
            // can report. A burst keeps restarting the settle interval.
            waiting?.Cancel();
            waiting?.Dispose();
            waiting = new CancellationTokenSource();
            token = waiting.Token;
        }

        // Not awaited: the settle runs on its own.
        _ = Wait(token);
    }

    private async Task Wait(CancellationToken token)
    {
        try
        {
            // With ConfigureAwait(false) the rest of this method may run on a pool thread, so
            // changed can be called off the UI thread.
            await delay(settle, token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        bool now;
        lock (gate)
        {
            // A delay can still complete after a newer notification cancelled it; that newer
            // one reads the contrast instead.
            if (token.IsCancellationRequested) return;
            // The read, the compare and the update of last share the lock, so the same value is
            // never reported twice.
            now = read();
            if (now == last) return;
            last = now;
        }

        // Called outside the lock, so a slow handler does not hold up Notify.
        changed(now);
    }
}

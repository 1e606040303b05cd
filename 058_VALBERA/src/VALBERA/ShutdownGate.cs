namespace Valbera;

/// <summary>
/// How the last window's leave was given.
/// </summary>
public enum ShutdownOutcome
{
    /// <summary>The close completed before the deadline.</summary>
    Completed,

    /// <summary>The deadline won; the close was abandoned to the normal unwind.</summary>
    TimedOut
}

/// <summary>
/// Puts a hard ceiling on the last-window close, so a hung off-device
/// action can never leave the app visibly open with nothing left to close.
/// </summary>
/// <remarks>
/// The deadline covers the close step only, not the action that follows it. Bounding that too would replace a
/// completed close with a timeout — telling the user the leave failed when it did not —
/// which is worse than the window hanging.
/// </remarks>
public sealed class ShutdownGate
{
    /// <summary>
    /// Eight seconds.
    /// </summary>
    public static readonly TimeSpan DefaultDeadline = TimeSpan.FromSeconds(8);

    /// <summary>Closes the window and waits for it all the way through the leave.</summary>
    private readonly Func<Task> shutDown;

    /// <summary>Issues the real (deferred) close.</summary>
    private readonly Action exit;

    /// <summary>How long one close step is allowed to run. The constructor's parameter or
    /// <see cref="DefaultDeadline"/>, held so every quit arms a gate of the same length.</summary>
    private readonly TimeSpan deadline;

    /// <summary>
    /// Task.Delay unless the constructor was given another. It gets the deadline and a token the
    /// gate cancels once the close step wins.
    /// </summary>
    private readonly Func<TimeSpan, CancellationToken, Task> delay;

    /// <summary>Runs when the deadline won, for the logging the platform layer does.</summary>
    private readonly Action? onTimeout;

    /// <summary>The close already going, so a repeated gesture shares it (see
    /// <see cref="QuitAsync"/>).</summary>
    private TaskCompletionSource<ShutdownOutcome>? active;

    /// <summary>Whether the close step has finished.</summary>
    private bool readyToExit;

    /// <summary>
    /// Guards active and readyToExit, which the quit path and the property getters read from
    /// different threads.
    /// </summary>
    private readonly object gate = new();

    /// <param name="shutDown">Runs the window's close step and resolves when it has
    /// completed normally. It must carry its own failure handling.</param>
    /// <param name="exit">Triggers the window's real (deferred) close.</param>
    /// <param name="deadline">How long the close step may run before the gate gives up
    /// and hands back to the normal close. <c>null</c> means <see cref="DefaultDeadline"/>.</param>
    /// <param name="delay">Supplies <c>Task.Delay</c>, swappable so the timeout path
    /// is testable without waiting eight real seconds.</param>
    /// <param name="onTimeout">Optional notification that the deadline determined the
    /// result; failures from this callback cannot change the outcome.</param>
    public ShutdownGate(
        Func<Task> shutDown,
        Action exit,
        TimeSpan? deadline = null,
        Func<TimeSpan, CancellationToken, Task>? delay = null,
        Action? onTimeout = null)
    {
        this.shutDown = shutDown ?? throw new ArgumentNullException(nameof(shutDown));
        this.exit = exit ?? throw new ArgumentNullException(nameof(exit));
        this.deadline = deadline ?? DefaultDeadline;
        // Zero is allowed: the timer finishes at once, so any step not already complete times out.
        // Negatives are refused, which also rules out Timeout.InfiniteTimeSpan.
        if (this.deadline < TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(deadline), "Deadline must not be negative.");
        }
        this.delay = delay ?? Task.Delay;
        this.onTimeout = onTimeout;
    }

    /// <summary>Whether a quit is already running.</summary>
    public bool Quitting
    {
        get
        {
            lock (gate)
            {
                return active is not null;
            }
        }
    }

    /// <summary>Whether the close step has finished and the real close is being issued.</summary>
    public bool ReadyToExit
    {
        get
        {
            lock (gate)
            {
                return readyToExit;
            }
        }
    }

    /// <summary>Begins the close, or joins the one already going.</summary>
    public Task<ShutdownOutcome> QuitAsync()
    {
        TaskCompletionSource<ShutdownOutcome> run;
        lock (gate)
        {
            // A repeated quit shares the first run's task, so shutDown and exit run only once.
            // active is never cleared, so later calls get the finished task.
            if (active is not null) return active.Task;
            // Continuations run asynchronously, so a caller awaiting the result does not resume
            // inline on RunAsync's stack while exit is still unwinding.
            run = new TaskCompletionSource<ShutdownOutcome>(TaskCreationOptions.RunContinuationsAsynchronously);
            active = run;
        }
        // Not awaited: the result reaches the caller through the TaskCompletionSource.
        _ = RunAsync(run);
        return run.Task;
    }

    private async Task RunAsync(TaskCompletionSource<ShutdownOutcome> tcs)
    {
        var outcome = ShutdownOutcome.Completed;
        try
        {
            Task work;
            try
            {
                work = shutDown();
            }
            catch (Exception)
            {
                // A throw at initiation is a finished step, not a hang.
                work = Task.CompletedTask;
            }

            // A step that is already complete starts no timer and always counts as Completed.
            if (work.IsCompleted)
            {
                Observe(work);
            }
            else
            {
                using var cancelTimer = new CancellationTokenSource();
                var timer = delay(deadline, cancelTimer.Token);

                // Whichever finishes first keeps the result. Preferring work here would let a
                // close that finishes in the same instant as the deadline overwrite the answer
                // the user has been shown with a different one.
                if (ReferenceEquals(await Task.WhenAny(work, timer), work) || work.IsCompleted)
                {
                    // Stops the timer so it does not keep running for the rest of the deadline.
                    cancelTimer.Cancel();
                    Observe(timer); // Simultaneous completion can otherwise leave this internal wait faulted or cancelled.
                    Observe(work);
                }
                else
                {
                    outcome = ShutdownOutcome.TimedOut;
                    Observe(work); // The work side can still settle after the deadline lost the race.
                    InvokeQuietly(onTimeout);
                }
            }
        }
        catch (Exception)
        {
            // Host failure while resolving the result (a faulted delay, say). The close has not
            // been issued yet, so it is reported as timed out and issued below.
            outcome = ShutdownOutcome.TimedOut;
        }

        lock (gate)
        {
            // Set before exit runs, so code that exit reaches synchronously already reads
            // ReadyToExit as true.
            readyToExit = true;
        }

        try
        {
            // The real close is issued on both outcomes. A timeout only changes the reported
            // result.
            exit();
            // The result is set only after exit returns. If exit throws, the task faults with that
            // exception instead.
            tcs.TrySetResult(outcome);
        }
        catch (Exception e)
        {
            tcs.TrySetException(e);
        }
    }

    /// <summary>Absorbs a timeout callback's own failure, so it cannot change the outcome.</summary>
    private static void InvokeQuietly(Action? callback)
    {
        if (callback is null) return;
        try { callback(); }
        catch (Exception) { }
    }

    /// <summary>Marks a task's result as heard, so a failure in work we no
    /// longer wait on is not reported as unobserved.</summary>
    private static void Observe(Task task)
    {
        if (task.IsCompleted)
        {
            // Reading the exception marks a faulted task observed; nothing is done with
            // the value, because past the deadline the result has nowhere to go.
            _ = task.Exception;
            return;
        }
        // The continuation runs only on a fault and reads Exception, so a late failure is marked
        // observed.
        task.ContinueWith(
            static completed => completed.Exception,
            CancellationToken.None,
            TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously,
            TaskScheduler.Default);
    }
}

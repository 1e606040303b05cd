namespace Valbera;

/// <summary>
/// A blocking core call started from the UI without holding it: a synchronous client method blocks
/// its caller for the whole call (see IClient), so the call runs on the thread pool, and its outcome
/// comes back on the thread that started it.
/// </summary>
internal static class BoundedUi
{
    /// <param name="done">Run after the call returned.</param>
    /// <param name="failed">Given what the call threw.</param>
    public static void FireAndObserve(Action work, Action done, Action<Exception> failed)
    {
        var caller = SynchronizationContext.Current;
        _ = Task.Run(work).ContinueWith(run =>
        {
            void Report()
            {
                if (run.Exception is { } error) failed(error.GetBaseException());
                else done();
            }
            if (caller is null) Report();
            else caller.Post(_ => Report(), null);
        }, TaskScheduler.Default);
    }
}

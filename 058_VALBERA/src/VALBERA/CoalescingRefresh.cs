using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Valbera;

/// <summary>
/// Coalesces expensive refreshes so exactly one snapshot is built at a time. A request that
/// arrives while a fetch is running is merged into a single pending slot, and when the running
/// fetch finishes the pending work starts as one fresh fetch. This turns a burst of duplicate
/// change events into a handful of sequential fetches instead of one per event, without dropping
/// the latest state.
///
/// Cancellation and generations are separate. A running fetch can be cancelled politely on a
/// conversation switch, yet still reports a snapshot built from data read before the cancellation
/// landed. So every <see cref="Invalidate"/> also bumps a generation, and a snapshot is applied
/// only when its generation is still current, never merely because it arrived.
/// </summary>
internal sealed class CoalescingRefresh<TRequest, TSnapshot>
{
    private readonly Func<TRequest, TRequest, TRequest> merge;
    private readonly Func<TRequest, CancellationToken, Task<TSnapshot>> fetch;
    private readonly Action<TRequest, TSnapshot> apply;
    private readonly Func<Action, bool> tryDispatch;
    private readonly Action<Exception>? onError;
    private readonly Func<TRequest, TimeSpan>? debounceDelay;
    private readonly Func<TimeSpan, CancellationToken, Task> delay;
    private readonly object gate = new();
    private readonly HashSet<Task> runningCycles = new();

    // Monotonic across every request this holder serves: it exists to keep a superseded
    // snapshot from landing late.
    private long generation;
    private bool inFlight;
    private bool hasPending;
    private TRequest? pendingRequest;
    private bool waitingDebounce;
    /// <summary>
    /// Only meaningful while waitingDebounce is true; it is reset to default whenever the window
    /// closes.
    /// </summary>
    private TRequest debouncingRequest = default!;
    private CancellationTokenSource? debounceCts;
    private CancellationTokenSource? activeCts;
    private Task currentLoop = Task.CompletedTask;

    /// <param name="merge">How a new request combines with one already pending.</param>
    /// <param name="fetch">Builds the snapshot. Runs off the main thread; must not touch UI state.</param>
    /// <param name="apply">Applies a snapshot to UI state. Always runs on the bound dispatcher.</param>
    /// <param name="tryDispatch">Posts an action to that dispatcher; false if shutting down.</param>
    /// <param name="onError">Reports a failed fetch, also on the dispatcher. Swallowed if null.</param>
    /// <param name="debounceDelay">
    /// A quiet window before a cycle's fetch, so a burst resolves once rather than once
    /// per event. The window ends early when a request merged into it needs no delay.
    /// </param>
    /// <param name="delay">The clock, replaceable so tests use a controllable one.</param>
    public CoalescingRefresh(
        Func<TRequest, TRequest, TRequest> merge,
        Func<TRequest, CancellationToken, Task<TSnapshot>> fetch,
        Action<TRequest, TSnapshot> apply,
        Func<Action, bool> tryDispatch,
        Action<Exception>? onError = null,
        Func<TRequest, TimeSpan>? debounceDelay = null,
        Func<TimeSpan, CancellationToken, Task>? delay = null)
    {
        this.merge = merge;
        this.fetch = fetch;
        this.apply = apply;
        this.tryDispatch = tryDispatch;
        this.onError = onError;
        this.debounceDelay = debounceDelay;
        // Task.Delay by default, so the real clock is used unless a test supplies one.
        this.delay = delay ?? Task.Delay;
        currentLoop = Task.CompletedTask;
    }

    /// <summary>
    /// Requests a refresh. If one is running this merges into the single pending slot (or into
    /// the open debounce window) and returns the current cycle, which will fetch the merged
    /// request next.
    /// </summary>
    /// <returns>
    /// Completes once the cycle has run out of pending work: every request it absorbed has been
    /// fetched and its snapshot applied or discarded.
    /// </returns>
    public Task Request(TRequest request)
    {
        TaskCompletionSource? startedCycle = null;
        CancellationTokenSource? startedCts = null;
        CancellationTokenSource? debounceToCancel = null;
        Task mergedInto;
        long startGeneration = 0;
        lock (gate)
        {
            if (inFlight)
            {
                if (waitingDebounce)
                {
                    // While the window is open, requests merge here instead of into the pending
                    // slot. The cycle reads this value when the window ends.
                    debouncingRequest = merge(debouncingRequest, request);

                    // When the merged request needs no wait at all, end the window early so
                    // the fetch starts at once.
                    if (DebounceDelayFor(debouncingRequest) <= TimeSpan.Zero)
                    {
                        debounceToCancel = debounceCts;
                        debounceCts = null;
                        waitingDebounce = false;
                    }
                }
                else
                {
                    // hasPending is what marks the slot as filled, since a default-valued request
                    // is itself a valid request.
                    pendingRequest = hasPending ? merge(pendingRequest!, request) : request;
                    hasPending = true;
                }
                // The caller gets the running cycle's task, so awaiting it covers the merged
                // request as well.
                mergedInto = currentLoop;
            }
            else
            {
                inFlight = true;
                hasPending = false;
                startGeneration = generation;
                activeCts = new CancellationTokenSource();
                startedCts = activeCts;
                // Continuations run asynchronously, so callers awaiting this task don't run inline
                // inside RunAsync's finally.
                startedCycle = new TaskCompletionSource(
                    TaskCreationOptions.RunContinuationsAsynchronously);
                currentLoop = startedCycle.Task;
                runningCycles.Add(startedCycle.Task);
                mergedInto = startedCycle.Task;
            }
        }

        if (startedCycle is null)
        {
            // Outside the lock: cancelling runs the window's continuation inline, and that
            // continuation takes the same gate.
            CancelSilently(debounceToCancel);
            return mergedInto;
        }
        // Not awaited: the cycle reports its end only through startedCycle.
        _ = RunAsync(startGeneration, request, startedCts!, startedCycle);
        return startedCycle.Task;
    }

    /// <summary>
    /// Invalidates all pending work and cancels the running fetch, without waiting for it to
    /// stop. A snapshot that has already been built but not yet applied is discarded too:
    /// bumping the generation is what makes that hold.
    /// </summary>
    public void Invalidate()
    {
        InvalidatePending();
    }

    /// <summary>
    /// Invalidates all pending work and cancels the running fetch, then waits until every
    /// running cycle has exited. Ordinary switches use <see cref="Invalidate"/> and never block
    /// waiting for a fetch to stop.
    /// </summary>
    public async Task InvalidateAndDrainAsync()
    {
        var running = InvalidatePending();
        if (running.Length > 0)
            await Task.WhenAll(running).ConfigureAwait(false);
    }

    private Task[] InvalidatePending()
    {
        CancellationTokenSource? toCancel;
        CancellationTokenSource? debounceToCancel;
        Task[] running;
        lock (gate)
        {
            // Any cycle holding the old generation now stops at its next check and can no longer
            // apply or report.
            generation++;
            hasPending = false;
            pendingRequest = default;
            waitingDebounce = false;
            debouncingRequest = default!;
            debounceToCancel = debounceCts;
            debounceCts = null;
            toCancel = activeCts;
            activeCts = null;
            // Cleared at once, so the next Request starts a fresh cycle even while the old one is
            // still exiting.
            inFlight = false;
            // The drain waits on superseded cycles too, not only the newest.
            running = runningCycles.ToArray();
        }
        // Cancelled outside the lock, since cancellation callbacks can run inline and take the
        // gate.
        CancelSilently(toCancel);
        CancelSilently(debounceToCancel);
        return running;
    }

    /// <summary>
    /// How long the cycle waits before fetching, given the request it would fetch: zero at
    /// once, or a quiet window.
    /// </summary>
    private TimeSpan DebounceDelayFor(TRequest request) =>
        debounceDelay is { } plan ? plan(request) : TimeSpan.Zero;

    /// <summary>
    /// Enters the debounce window with a linked token. Any request that arrived before the window
    /// opened merges in first, because nothing else drains the pending slot.
    /// </summary>
    private bool TryBeginDebounce(
        long gen,
        TRequest request,
        CancellationToken cycleToken,
        out TimeSpan wait,
        out CancellationTokenSource? waitCts,
        out TRequest resolvedRequest)
    {
        lock (gate)
        {
            // Invalidated while this cycle was still around: leave without waiting or fetching.
            if (gen != generation)
            {
                wait = TimeSpan.Zero;
                waitCts = null;
                resolvedRequest = request;
                return false;
            }
            if (hasPending)
            {
                // The older pending request is merged in as the second argument, after the one
                // this cycle was started with.
                request = merge(request, pendingRequest!);
                pendingRequest = default;
                hasPending = false;
            }
            wait = DebounceDelayFor(request);
            if (wait <= TimeSpan.Zero)
            {
                waitCts = null;
                resolvedRequest = request;
                return false;
            }
            waitingDebounce = true;
            debouncingRequest = request;
            // Linked to the cycle token, so an invalidation that cancels the cycle also ends the
            // wait.
            waitCts = CancellationTokenSource.CreateLinkedTokenSource(cycleToken);
            debounceCts = waitCts;
            resolvedRequest = request;
            return true;
        }
    }

    private static void CancelSilently(CancellationTokenSource? toCancel)
    {
        if (toCancel is null) return;
        // The owning cycle may already have disposed this source between its capture under the
        // lock and this call.
        try { toCancel.Cancel(); } catch (ObjectDisposedException) { }
    }

    private bool IsCurrent(long gen)
    {
        lock (gate) { return gen == generation; }
    }

    /// <summary>
    /// Takes the pending request if one arrived during the fetch, or hands back control.
    /// </summary>
    private bool TryTakeNext(long gen, out TRequest? next)
    {
        lock (gate)
        {
            if (gen != generation || !hasPending)
            {
                // A superseded cycle leaves inFlight and activeCts alone, because they now belong
                // to a newer cycle.
                if (gen == generation)
                {
                    inFlight = false;
                    activeCts = null;
                }
                next = default;
                return false;
            }
            next = pendingRequest!;
            pendingRequest = default;
            hasPending = false;
            return true;
        }
    }

    // Every exit path - not-current, cancelled mid-fetch, or out of pending work - ends in the
    // same finally; `continue` is only the loop's own way back around.
    private async Task RunAsync(
        long gen,
        TRequest request,
        CancellationTokenSource cts,
        TaskCompletionSource cycleTcs)
    {
        try
        {
            while (true)
            {
                // Waiting a beat for a burst of requests to end means one fetch rather than several.
                if (TryBeginDebounce(
                        gen, request, cts.Token, out var wait, out var waitCts, out request))
                {
                    try
                    {
                        await delay(wait, waitCts!.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException) when (!cts.IsCancellationRequested && IsCurrent(gen))
                    {
                        // The window was cut short: a request merged in that needs no wait.
                        // What follows fetches the merged request as one.
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested || !IsCurrent(gen))
                    {
                        return;
                    }
                    finally
                    {
                        lock (gate)
                        {
                            // Another cycle may have opened its own window since; only this
                            // cycle's source is cleared.
                            if (ReferenceEquals(debounceCts, waitCts)) debounceCts = null;
                            if (gen == generation)
                            {
                                waitingDebounce = false;
                                // This picks up whatever merged into the window while it was
                                // waiting, then whatever reached the pending slot.
                                request = debouncingRequest;
                                debouncingRequest = default!;
                                if (hasPending)
                                {
                                    request = merge(request, pendingRequest!);
                                    pendingRequest = default;
                                    hasPending = false;
                                }
                            }
                        }
                        waitCts!.Dispose();
                    }
                }
                // Checked after the window: an invalidation during the wait ends the cycle before
                // any fetch.
                if (!IsCurrent(gen)) return;

                TSnapshot snapshot;
                try
                {
                    snapshot = await fetch(request, cts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested || !IsCurrent(gen))
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (IsCurrent(gen) && onError is not null)
                    {
                        if (!await DispatchAsync(() =>
                        {
                            // Re-check on the dispatcher, as everywhere else: a supersede can land in the gap.
                            if (IsCurrent(gen)) onError(ex);
                        }).ConfigureAwait(false)) return;
                    }
                    // A failed fetch still lets pending work run, so one error does not drop later
                    // requests.
                    if (TryTakeNext(gen, out request)) continue;
                    return;
                }

                // Re-check before applying: invalidation here discards what was built rather
                // than letting a superseded snapshot overwrite fresher state.
                if (!IsCurrent(gen)) return;
                // The dispatched action gets a fixed copy, because request is reassigned by
                // TryTakeNext further down the loop.
                var appliedRequest = request;
                if (!await DispatchAsync(() =>
                {
                    if (!IsCurrent(gen)) return;
                    try
                    {
                        apply(appliedRequest, snapshot);
                    }
                    catch (Exception error)
                    {
                        // A snapshot that fails to apply ends only this cycle's apply, not the
                        // work queued behind it.
                        onError?.Invoke(error);
                    }
                }).ConfigureAwait(false)) return;
                // When nothing is pending, TryTakeNext has already cleared inFlight, so a request
                // arriving now starts a new cycle.
                if (!TryTakeNext(gen, out request)) return;
            }
        }
        finally
        {
            lock (gate)
            {
                // Only the cycle whose source is still active resets inFlight; an invalidated
                // cycle must not clear a newer cycle's state.
                if (ReferenceEquals(activeCts, cts))
                {
                    activeCts = null;
                    inFlight = false;
                }
                runningCycles.Remove(cycleTcs.Task);
            }
            // Disposed after the lock is released. A racing Cancel on this source is absorbed by
            // CancelSilently.
            cts.Dispose();
            // A merged request's task is this same cycle's task, so this completes it too.
            cycleTcs.TrySetResult();
        }
    }

    // Posted and awaited: the task completes once the action has run on the dispatcher. The
    // bool separates "ran" from "the dispatcher refused it while shutting down".
    private Task<bool> DispatchAsync(Action action)
    {
        var tcs = new TaskCompletionSource<bool>(
            TaskCreationOptions.RunContinuationsAsynchronously);
        if (!tryDispatch(() =>
        {
            // The finally completes the task even when the action throws, so the awaiting cycle is
            // never left waiting.
            try { action(); } finally { tcs.TrySetResult(true); }
        })) tcs.TrySetResult(false);
        return tcs.Task;
    }
}

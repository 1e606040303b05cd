using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The core's next event, with a way to stop waiting for it. NextEvent has no cancellation of its
/// own: a stop wakes the core's wait (WakeEvents), and what that wait then yields is not handed on;
/// the caller gets OperationCanceledException instead, as from any cancelled wait.
/// </summary>
internal static class CancellableEvents
{
    public static async Task<Event> Next(IClient core, CancellationToken stop)
    {
        stop.ThrowIfCancellationRequested();
        Event next;
        using (stop.Register(core.WakeEvents))
        {
            next = await core.NextEvent();
        }
        stop.ThrowIfCancellationRequested();
        return next;
    }
}

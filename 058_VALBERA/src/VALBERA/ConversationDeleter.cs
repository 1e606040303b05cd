using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valbera;

internal sealed record DeleteResult(DeleteOutcome Outcome, string? Error = null);

/// <summary>
/// Bookkeeping for the delete button, kept apart from the UI: which conversations have
/// a delete in progress at any given moment, so the button can be disabled until the
/// delete returns.
/// </summary>
internal sealed class ConversationDeleter
{
    private readonly HashSet<string> inFlight = new();

    /// <summary>Raised when a delete starts and again when it ends.</summary>
    public event Action? StateChanged;

    /// <summary>Whether this conversation's delete is still running.</summary>
    public bool IsDeleting(string conversationId)
    {
        lock (inFlight) return inFlight.Contains(conversationId);
    }

    /// <summary>
    /// Deletes the conversation, keeping its button disabled until the call returns. The
    /// <paramref name="client"/> call runs off the calling thread.
    /// </summary>
    public Task<DeleteResult> DeleteAsync(uniffi.valbera_ffi.Client client, string conversationId)
        => DeleteAsync(conversationId, () => Task.Run(() => client.DeleteConversation(conversationId)));

    internal async Task<DeleteResult> DeleteAsync(string conversationId, Func<Task> perform)
    {
        // A second delete for the same id while one is running returns AlreadyRunning without
        // calling perform or raising StateChanged.
        lock (inFlight)
            if (!inFlight.Add(conversationId))
                return new DeleteResult(DeleteOutcome.AlreadyRunning);

        StateChanged?.Invoke();
        try
        {
            await perform();
            return new DeleteResult(DeleteOutcome.Deleted);
        }
        catch (Exception ex)
        {
            // Any exception becomes a Failed result and is never rethrown to the caller.
            return new DeleteResult(DeleteOutcome.Failed, ErrorText.For(ex));
        }
        finally
        {
            // Removed before the second StateChanged so handlers already see IsDeleting false, and
            // done in finally so a failed delete still re-enables the button.
            lock (inFlight) inFlight.Remove(conversationId);
            StateChanged?.Invoke();
        }
    }
}

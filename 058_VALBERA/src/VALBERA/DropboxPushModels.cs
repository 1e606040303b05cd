/*
 * Wraps the core client behind IDropboxPushControl and keeps view-side state for three push
 * settings: the ephemeral dropbox, direct-push doorbells and per-conversation push. Each setter
 * clears Error, calls the core, then reads the value back from the core rather than trusting the
 * requested one. On failure it reads again, falls back to the value held before the call if that
 * read also throws, and stores a message from ErrorText. The doorbell setter is the only
 * asynchronous one, and its busy flag blocks refreshes and overlapping calls.
 */
using System;

namespace Valbera;

/// <summary>
/// Forwards each member straight to the client. Only the doorbell setter hands back the core's
/// Task; the others complete synchronously.
/// </summary>
internal sealed class ClientDropboxPushControl : IDropboxPushControl
{
    private readonly uniffi.valbera_ffi.Client client;

    public ClientDropboxPushControl(uniffi.valbera_ffi.Client client) => this.client = client;

    public bool EphemeralDropboxEnabled() => client.EphemeralDropboxEnabled();

    public void SetEphemeralDropboxEnabled(bool enabled)
    {
        client.SetEphemeralDropboxEnabled(enabled);
    }

    public bool DirectPushDoorbellsEnabled() => client.DirectPushDoorbellsEnabled();

    public System.Threading.Tasks.Task SetDirectPushDoorbellsEnabled(bool enabled) =>
        client.SetDirectPushDoorbellsEnabled(enabled);

    public bool ConversationPushEnabled(string conversationId) =>
        client.ConversationPushEnabled(conversationId);

    public void SetConversationPushEnabled(string conversationId, bool enabled)
    {
        client.SetConversationPushEnabled(conversationId, enabled);
    }
}

internal sealed class DropboxPushSettingsModel
{
    private readonly IDropboxPushControl control;

    public DropboxPushSettingsModel(IDropboxPushControl control) => this.control = control;

    /// <summary>
    /// These hold the last values read from the core. They stay false until Refresh or a setter
    /// runs.
    /// </summary>
    public bool EphemeralDropboxEnabled { get; private set; }
    public bool DirectPushDoorbellsEnabled { get; private set; }
    public bool IsUpdatingDirectPushDoorbells { get; private set; }
    public string? Error { get; private set; }

    public void Refresh()
    {
        RefreshEphemeralDropbox();
        RefreshDirectPushDoorbells();
    }

    public void RefreshEphemeralDropbox()
    {
        EphemeralDropboxEnabled = control.EphemeralDropboxEnabled();
    }

    public void RefreshDirectPushDoorbells()
    {
        // A read is skipped during a doorbell change, so it cannot overwrite the value the pending
        // setter reads back when it finishes.
        if (IsUpdatingDirectPushDoorbells)
        {
            return;
        }

        DirectPushDoorbellsEnabled = control.DirectPushDoorbellsEnabled();
    }

    public bool SetEphemeralDropbox(bool enabled, bool hasActiveConstructServer)
    {
        Error = null;
        // Switching it on without a server to write into is refused without
        // ever making the core call that can say the same.
        if (enabled && !hasActiveConstructServer)
        {
            // The refusal only guards switching on and leaves Error null, so the caller gets false
            // with no message. For example, enabled false with no server still reaches the core.
            return false;
        }

        var previous = EphemeralDropboxEnabled;
        try
        {
            control.SetEphemeralDropboxEnabled(enabled);
            EphemeralDropboxEnabled = control.EphemeralDropboxEnabled();
            return true;
        }
        catch (Exception error)
        {
            EphemeralDropboxEnabled = TryRead(control.EphemeralDropboxEnabled, previous);
            Error = ErrorText.For(error);
            return false;
        }
    }

    public async System.Threading.Tasks.Task<bool> SetDirectPushDoorbellsAsync(bool enabled)
    {
        if (IsUpdatingDirectPushDoorbells)
        {
            // An overlapping call returns false at once and leaves Error and the flag as they are,
            // so the in-flight call keeps ownership of both.
            return false;
        }

        Error = null;
        IsUpdatingDirectPushDoorbells = true;
        var previous = DirectPushDoorbellsEnabled;
        try
        {
            await control.SetDirectPushDoorbellsEnabled(enabled);
            DirectPushDoorbellsEnabled = control.DirectPushDoorbellsEnabled();
            return true;
        }
        catch (Exception error)
        {
            DirectPushDoorbellsEnabled = TryRead(control.DirectPushDoorbellsEnabled, previous);
            Error = ErrorText.For(error);
            return false;
        }
        finally
        {
            // Cleared on success and on failure alike, so a throwing core call never leaves the
            // doorbell locked.
            IsUpdatingDirectPushDoorbells = false;
        }
    }

    /// <summary>
    /// Used after a failed write. If even the read-back throws, the caller keeps the value from
    /// before the attempt.
    /// </summary>
    private static bool TryRead(Func<bool> read, bool fallback)
    {
        try
        {
            return read();
        }
        catch (Exception)
        {
            return fallback;
        }
    }
}

internal sealed class ConversationPushModel
{
    private readonly IDropboxPushControl control;

    public ConversationPushModel(IDropboxPushControl control) => this.control = control;

    public bool Enabled { get; private set; }
    public string? Error { get; private set; }

    /// <summary>
    /// A conversation the core does not know reads as off. Any other error gives null, so
    /// ApplyEnabled keeps the current Enabled.
    /// </summary>
    public bool? ReadEnabled(string conversationId)
    {
        try
        {
            return control.ConversationPushEnabled(conversationId);
        }
        catch (uniffi.valbera_ffi.FfiException.UnknownConversation)
        {
            return false;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public void ApplyEnabled(bool? enabled)
    {
        if (enabled.HasValue)
        {
            Enabled = enabled.Value;
        }
    }

    public void Refresh(string conversationId) => ApplyEnabled(ReadEnabled(conversationId));

    public void Reset()
    {
        Enabled = false;
        Error = null;
    }

    /// <summary>
    /// When allowed is false, this returns false without calling the core and without setting
    /// Error.
    /// </summary>
    public bool SetEnabled(string conversationId, bool enabled, bool allowed)
    {
        Error = null;
        if (!allowed)
        {
            return false;
        }

        var previous = Enabled;
        try
        {
            control.SetConversationPushEnabled(conversationId, enabled);
            Enabled = control.ConversationPushEnabled(conversationId);
            return true;
        }
        catch (Exception error)
        {
            // The same read-back fallback as TryRead, written inline for the conversation call.
            try
            {
                Enabled = control.ConversationPushEnabled(conversationId);
            }
            catch (Exception)
            {
                Enabled = previous;
            }

            Error = ErrorText.For(error);
            return false;
        }
    }
}

using System;

namespace Valbera;

/// <summary>The core's switch for notifying new board posts (Settings, Notifications).</summary>
internal interface IBoardNotificationSettingsControl
{
    bool NotifyNewBoardPosts();
    void SetNotifyNewBoardPosts(bool enabled);
}

/// <summary>
/// Passes every call straight to the core client, and its exceptions reach the model unchanged.
/// </summary>
internal sealed class ClientBoardNotificationSettingsControl : IBoardNotificationSettingsControl
{
    private readonly uniffi.valbera_ffi.Client client;

    public ClientBoardNotificationSettingsControl(uniffi.valbera_ffi.Client client) => this.client = client;

    public bool NotifyNewBoardPosts() => client.NotifyNewBoardPosts();

    public void SetNotifyNewBoardPosts(bool enabled) => client.SetNotifyNewBoardPosts(enabled);
}

/// <summary>The settings switch's state, kept as the core stores it (the same pattern as ConversationPushModel).</summary>
internal sealed class BoardNotificationSettingsModel
{
    private readonly IBoardNotificationSettingsControl control;

    public BoardNotificationSettingsModel(IBoardNotificationSettingsControl control)
    {
        this.control = control;
        Refresh();
    }

    public bool Enabled { get; private set; }
    public string? Error { get; private set; }

    /// <summary>Reads the stored value; a failed read keeps the one shown.</summary>
    public void Refresh()
    {
        try
        {
            Enabled = control.NotifyNewBoardPosts();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>Stores the switch; on a refusal the stored value stays and Error says why.</summary>
    public bool SetEnabled(bool enabled)
    {
        Error = null;
        try
        {
            control.SetNotifyNewBoardPosts(enabled);
            Enabled = control.NotifyNewBoardPosts();
            return true;
        }
        catch (Exception error)
        {
            Refresh();
            Error = ErrorText.For(error);
            return false;
        }
    }
}

using System;

namespace Valbera;

/// <summary>The core's switch for rendering messages' markdown (Settings, Message formatting).</summary>
internal interface IMarkdownSettingsControl
{
    bool MarkdownRenderingEnabled();
    void SetMarkdownRenderingEnabled(bool enabled);
}

/// <summary>
/// Passes every call straight to the core client, and its exceptions reach the model unchanged.
/// </summary>
internal sealed class ClientMarkdownSettingsControl : IMarkdownSettingsControl
{
    private readonly uniffi.valbera_ffi.Client client;

    public ClientMarkdownSettingsControl(uniffi.valbera_ffi.Client client) => this.client = client;

    public bool MarkdownRenderingEnabled() => client.MarkdownRenderingEnabled();

    public void SetMarkdownRenderingEnabled(bool enabled) => client.SetMarkdownRenderingEnabled(enabled);
}

/// <summary>
/// The "Message formatting" switch's state, kept as the core stores it (the same pattern as
/// BoardNotificationSettingsModel).
/// </summary>
internal sealed class MarkdownSettingsModel
{
    private readonly IMarkdownSettingsControl control;

    public MarkdownSettingsModel(IMarkdownSettingsControl control)
    {
        this.control = control;
        Refresh();
    }

    /// <summary>On until the core says otherwise, as the switch shows with no model.</summary>
    public bool Enabled { get; private set; } = true;
    public string? Error { get; private set; }

    /// <summary>Reads the stored value; a failed read keeps the one shown.</summary>
    public void Refresh()
    {
        try
        {
            Enabled = control.MarkdownRenderingEnabled();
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
            control.SetMarkdownRenderingEnabled(enabled);
            Enabled = control.MarkdownRenderingEnabled();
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

using System;
using System.Text;

namespace Valbera;

/// <summary>
/// Maximum UTF-8 length VALBERA enforces via the daemon's local-presentation limit.
/// </summary>
internal static class DisplayNameEditRules
{
    internal const int MaxBytes = 64;
    internal const int ByteCounterThreshold = 48;

    public static string Trimmed(string? draft) =>
        draft?.Trim() ?? "";

    /// <summary>
    /// Counts UTF-8 bytes of the trimmed draft, not characters. "é" takes 2 bytes, so 32 of them
    /// reach the 64-byte limit.
    /// </summary>
    public static int Utf8ByteCount(string? draft) =>
        Encoding.UTF8.GetByteCount(Trimmed(draft));

    public static bool IsOverLimit(string? draft) =>
        Utf8ByteCount(draft) > MaxBytes;

    /// <summary>
    /// A blank draft cannot be saved, and neither can one equal to the saved name after trimming.
    /// The comparison is ordinal, so a change of case counts as a change. A null saved name
    /// compares as empty.
    /// </summary>
    public static bool CanSave(string? draft, string? saved) =>
        Trimmed(draft).Length > 0
        && !string.Equals(Trimmed(draft), saved ?? "", StringComparison.Ordinal);

    public static string? ByteCountNote(string? draft)
    {
        int n = Utf8ByteCount(draft);
        // The counter appears only past 48 bytes. For example, 50 bytes shows "50 / 64 bytes".
        return n <= ByteCounterThreshold ? null : $"{n} / {MaxBytes} bytes";
    }
}

/// <summary>FFI seam for load-and-edit display name.</summary>
internal sealed class ClientDisplayNameControl : IDisplayNameControl
{
    private readonly uniffi.valbera_ffi.Client _client;

    public ClientDisplayNameControl(uniffi.valbera_ffi.Client client) => _client = client;

    public string DisplayName() => _client.DisplayName();

    public void SetDisplayName(string name) => _client.SetDisplayName(name);
}

/// <summary>
/// Load-and-edit model for the settings name card. The daemon's account phrase
/// seeds the draft; Save commits via <see cref="IDisplayNameControl.SetDisplayName"/>
/// and holds a failure on screen rather than reporting success.
/// </summary>
internal sealed class DisplayNameSettingsModel
{
    private readonly IDisplayNameControl _control;

    public DisplayNameSettingsModel(IDisplayNameControl control) =>
        _control = control;

    /// <summary>The committed name last read from the daemon or confirmed by a successful save.</summary>
    public string? Current { get; private set; }

    /// <summary>Visible failure text when load or save did not succeed.</summary>
    public string? Error { get; private set; }

    /// <summary>Load the committed name into the model. Returns true on success.</summary>
    public bool Refresh()
    {
        // Cleared first so an earlier failure doesn't stay on screen. On failure, Current keeps
        // its previous value.
        Error = null;
        try
        {
            Current = _control.DisplayName();
            return true;
        }
        catch (uniffi.valbera_ffi.FfiException ex)
        {
            Error = ErrorText.For(ex);
            return false;
        }
    }

    /// <summary>
    /// Save the draft (trimmed) as the new committed name. Returns true only when the daemon
    /// holds the new value; on failure the committed name is unchanged and <see cref="Error"/> holds
    /// the reason.
    /// </summary>
    public bool Save(string? draft)
    {
        Error = null;
        var trimmed = DisplayNameEditRules.Trimmed(draft);
        try
        {
            _control.SetDisplayName(trimmed);
        }
        catch (uniffi.valbera_ffi.FfiException ex)
        {
            Error = ErrorText.For(ex);
            return false;
        }
        // The write has already succeeded, so a failed or null read-back still returns true and
        // shows the trimmed draft as committed.
        try
        {
            Current = _control.DisplayName() ?? trimmed;
        }
        catch (uniffi.valbera_ffi.FfiException)
        {
            Current = trimmed;
        }
        return true;
    }
}

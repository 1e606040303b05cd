using System;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Declares a device gone with the recovery words: checks the typed words, runs the core call off
/// the UI thread, and keeps the outcome for the dialog.
/// </summary>
internal sealed class DeclareWithWords
{
    readonly string deviceId;
    readonly Func<string, string, RootKeyNotice> declare;

    public DeclareWithWords(string deviceId, Func<string, string, RootKeyNotice> declare)
    {
        this.deviceId = deviceId;
        this.declare = declare;
    }

    public string? Error { get; private set; }

    public bool Declared { get; private set; }

    public RootKeyNotice? Notice { get; private set; }

    public bool Working { get; private set; }

    /// <summary>The dialog may not close while the declaration runs.</summary>
    public bool MayClose => !Working;

    /// <summary>
    /// Runs the declaration once. False when nothing was attempted (already running, already
    /// declared, or the words are incomplete); true once the core was asked, whatever it answered.
    /// </summary>
    public async Task<bool> DeclareAsync(string typed)
    {
        // One declaration at a time, and none after a success.
        if (Working || Declared)
        {
            return false;
        }
        // Null means the words are incomplete; the core is not called.
        var words = RecoveryFlow.Words(typed);
        if (words is null)
        {
            Error = "Type all 24 recovery words, separated by spaces.";
            return false;
        }
        Error = null;
        Working = true;
        try
        {
            // The blocking core call runs off the UI thread. Declared is set only if it returns
            // without throwing.
            Notice = await Task.Run(() => declare(deviceId, words));
            Declared = true;
        }
        catch (Exception e)
        {
            // Any failure becomes error text and leaves Declared false, so the dialog can try
            // again.
            Error = ErrorText.For(e);
        }
        finally
        {
            // In finally, so the dialog can close again even after a failure.
            Working = false;
        }
        return true;
    }
}

using System;

namespace Valbera;

/// <summary>
/// Keeps the window out of screen captures while recovery words are on a screen: Open takes a
/// hold on the capture exclusion, Release gives it back and Close gives it back for good, so a
/// late Open (after a Windows Hello prompt, say) on a closed screen shows nothing.
/// </summary>
internal sealed class WordsScreenHold
{
    private readonly Func<CaptureExclusion> exclusion;
    private IDisposable? hold;

    /// <summary>The exclusion is read on each Open, so a window set up later is the one guarded.</summary>
    public WordsScreenHold(Func<CaptureExclusion> exclusion)
    {
        this.exclusion = exclusion;
    }

    public bool IsClosed { get; private set; }

    /// <summary>Set while a core call with the words runs; the screen may not close meanwhile.</summary>
    public bool Working { get; set; }

    public bool MayClose => !Working;

    public void Open()
    {
        if (IsClosed || hold != null) return;
        hold = exclusion().Hold();
    }

    public void Release()
    {
        hold?.Dispose();
        hold = null;
    }

    public void Close()
    {
        IsClosed = true;
        Release();
    }
}

using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>Sets whether a window's content may appear in screenshots and screen captures.</summary>
internal interface IDisplayAffinity
{
    bool SetExcludedFromCapture(nint window, bool excluded);
}

/// <summary>The Win32 display affinity: WDA_EXCLUDEFROMCAPTURE while excluded, WDA_NONE after.</summary>
internal sealed class Win32DisplayAffinity : IDisplayAffinity
{
    private const uint WdaNone = 0x00;
    private const uint WdaExcludeFromCapture = 0x11;

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool SetWindowDisplayAffinity(nint hWnd, uint dwAffinity);

    public bool SetExcludedFromCapture(nint window, bool excluded) =>
        SetWindowDisplayAffinity(window, excluded ? WdaExcludeFromCapture : WdaNone);
}

/// <summary>
/// The screenshot guard of the main window. Each screen that shows secrets (recovery words, a
/// live call) takes a hold; the window stays out of captures while any hold is open.
/// </summary>
internal sealed class CaptureExclusion
{
    /// <summary>The main window's guard once it is built; until then one with no window.</summary>
    public static CaptureExclusion Current { get; set; } = new(() => nint.Zero, new Win32DisplayAffinity(), null);

    private readonly Func<nint> window;
    private readonly IDisplayAffinity affinity;
    private readonly Action<string>? failed;
    private readonly object gate = new();
    private int holds;

    public CaptureExclusion(Func<nint> window, IDisplayAffinity affinity, Action<string>? failed)
    {
        this.window = window;
        this.affinity = affinity;
        this.failed = failed;
    }

    /// <summary>A hold; disposing it more than once releases it once.</summary>
    public IDisposable Hold()
    {
        lock (gate)
        {
            if (holds++ == 0)
                Apply(true);
        }
        return new Release(this);
    }

    private void Drop()
    {
        lock (gate)
        {
            if (--holds == 0)
                Apply(false);
        }
    }

    private void Apply(bool excluded)
    {
        var handle = window();
        if (handle != nint.Zero && !affinity.SetExcludedFromCapture(handle, excluded))
            failed?.Invoke(excluded ? "The window could not be kept out of screen captures." : "The window could not be shown in screen captures again.");
    }

    private sealed class Release(CaptureExclusion owner) : IDisposable
    {
        private int disposed;

        public void Dispose()
        {
            if (Interlocked.Exchange(ref disposed, 1) == 0)
                owner.Drop();
        }
    }
}

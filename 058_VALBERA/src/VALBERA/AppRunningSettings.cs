namespace Valbera;

/// <summary>What the user's settings say, read and saved through the delegates it is
/// given.</summary>
internal sealed class AppRunningSettings(Func<AppSettings> read, Action<AppSettings> apply)
    : IRunningSettings
{
    public bool KeepRunning => read().KeepRunning;
    public bool StartAtLogin => read().StartAtLogin;

    // Read again when applying, so a change the UI made meanwhile is kept.
    public void SetStartAtLogin(bool on)
    {
        // When the value already matches, apply is never called, so re-selecting the same state
        // writes nothing.
        if (read().StartAtLogin != on)
        {
            apply(read() with { StartAtLogin = on });
        }
    }

    public void SetKeepRunning(bool on)
    {
        if (read().KeepRunning != on)
        {
            apply(read() with { KeepRunning = on });
        }
    }
}

namespace Valbera;

/// <summary>Whether the app keeps running with no window open and starts at sign-in.</summary>
internal interface IRunningSettings
{
    bool KeepRunning { get; }
    bool StartAtLogin { get; }
    void SetStartAtLogin(bool on);
    void SetKeepRunning(bool on);
}

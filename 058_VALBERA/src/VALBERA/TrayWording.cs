/*
 * Holds tray and startup wording and rules. Closing the window hides it to the tray only when
 * keep-running is on and no quit was requested. The Run-key command adds --tray, which
 * StartedAtSignIn detects.
 */
namespace Valbera;

internal static class TrayPolicy
{
    public const string StartArgument = "--tray", Tooltip = "VALBERA", OpenItem = "Open VALBERA", QuitItem = "Quit VALBERA";
    public const string KeepRunningLabel = "Keep VALBERA running in the tray when the window is closed";
    public const string StartAtLoginLabel = "Start VALBERA when I sign in to Windows";

    public static CloseAction OnClose(bool keepRunning, bool quitRequested)
        => keepRunning && !quitRequested ? CloseAction.HideToTray : CloseAction.Quit;

    public static bool StartedAtSignIn(IEnumerable<string> arguments)
        => arguments.Any(argument => string.Equals(argument, StartArgument, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The window stays hidden only when started at sign-in with keep-running on and no link, e.g.
    /// (true, true, false) gives false, while (true, true, true) gives true.
    /// </summary>
    public static bool OpensWindow(bool startedAtSignIn, bool keepRunning, bool hasLink)
        => !(startedAtSignIn && keepRunning) || hasLink;
}

internal static class StartupEntry
{
    public const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run", ValueName = "VALBERA";
    public static RunValueAction Decide(bool enabled) => enabled ? RunValueAction.Write : RunValueAction.Remove;
    /// <summary>
    /// The path is quoted so that spaces survive, e.g. "C:\Apps\VALBERA.exe" --tray.
    /// </summary>
    public static string Command(string exePath) => $"\"{exePath}\" {TrayPolicy.StartArgument}";
}

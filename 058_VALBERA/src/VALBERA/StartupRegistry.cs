using Microsoft.Win32;

namespace Valbera;

/// <summary>
/// "Start VALBERA when I sign in to Windows": a value under the user's Run key that starts this
/// program in the tray (TrayPolicy.StartArgument). The registry, not the settings file, says
/// whether it is on.
/// </summary>
internal static class StartupRegistry
{
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string ValueName = "VALBERA";

    public static bool IsEnabled()
    {
        using var key = Registry.CurrentUser.OpenSubKey(RunKey);
        return key?.GetValue(ValueName) is string;
    }

    /// <param name="processPath">The program to start; needed only to switch it on.</param>
    public static void Apply(bool enabled, string? processPath)
    {
        using var key = Registry.CurrentUser.CreateSubKey(RunKey);
        if (!enabled)
        {
            key.DeleteValue(ValueName, throwOnMissingValue: false);
            return;
        }
        var path = processPath ?? throw new InvalidOperationException("This program's path is not known, so Windows cannot be told to start it.");
        key.SetValue(ValueName, $"\"{path}\" {TrayPolicy.StartArgument}");
    }
}

using System.Diagnostics;
using System.Reflection;

namespace Valbera;

/// <summary>The app's version as shown and compared: the build's informational version.</summary>
internal static class AppVersion
{
    /// <summary>
    /// The informational version without its build metadata (the part after '+'), or the assembly
    /// version when there is none.
    /// </summary>
    public static string Of(Assembly assembly)
    {
        var informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        if (!string.IsNullOrEmpty(informational))
        {
            var plus = informational.IndexOf('+');
            return plus < 0 ? informational : informational[..plus];
        }
        return assembly.GetName().Version?.ToString() ?? "";
    }

    /// <summary>The product version of another running process's program, or null when it cannot be read.</summary>
    public static string? OfProcess(int processId)
    {
        try
        {
            using var process = Process.GetProcessById(processId);
            var path = process.MainModule?.FileName;
            return path is null ? null : FileVersionInfo.GetVersionInfo(path).ProductVersion?.Split('+')[0];
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// What to tell the user when a copy of another version already runs; null when the versions
    /// are the same or either is unknown.
    /// </summary>
    public static string? StillRunningNote(string? running, string? starting) =>
        string.IsNullOrEmpty(running) || string.IsNullOrEmpty(starting) || running == starting
            ? null
            : $"VALBERA {running} is still running. Quit it, then start VALBERA {starting} again.";

    /// <summary>The version line of the settings and the main window.</summary>
    public static string Line() => "Version " + Of(typeof(AppVersion).Assembly);
}

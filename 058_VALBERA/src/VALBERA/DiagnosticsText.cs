using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// The diagnostics report: a fixed header with the app and system versions
/// above the core's log, and the wording that says what is in it before
/// anyone shares it.
/// </summary>
internal static class DiagnosticsText
{
    /// <summary>
    /// Shown before anyone shares the report. Report adds only the app version, the OS description
    /// and its architecture; the core's log passes through unchanged, so the rest of this promise
    /// rests on that log.
    /// </summary>
    public const string Explanation = "A short log of what the app did recently, " +
        "with the app and system versions. It holds no messages, keys or invite links, " +
        "and contact IDs are scrambled. Nothing is sent unless you choose where to share it.";

    /// <summary>The core's log under the version headers.</summary>
    public static string Report(string core, string version, string os, string device) =>
        $"valbera diagnostics\napp: {version}\nos: {os}\ndevice: {device}\n\n{core}";

    /// <summary>
    /// The report on this PC: the core's log under this app's version,
    /// the operating system and its architecture.
    /// </summary>
    public static string ForThisPc(string core) =>
        Report(core, AppVersion.Of(typeof(AppVersion).Assembly), RuntimeInformation.OSDescription,
            $"Windows {RuntimeInformation.OSArchitecture}");
}

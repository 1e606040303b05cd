using System;
using Microsoft.Win32;

namespace Valbera;

/// <summary>
/// Everything recorded about the app's notices, decided in one place so it
/// can be tested without touching the registry.
///
/// A packaged app names itself through its packaging, which an unpackaged
/// build does not have, so the name and icon a notice shows come from a
/// record under the application's own registration key. The key is the
/// AppUserModelId derived from the running process's path.
/// </summary>
internal static class NoticeRegistration
{
    private const string AumidRoot = @"Software\Classes\AppUserModelId";

    /// <summary>
    /// Where the record belongs, or null when the path is no full location.
    ///
    /// The derived name contains backslashes, which would nest subkeys, so
    /// every backslash becomes a period and the record sits in one flat key
    /// under the root.
    /// </summary>
    public static string? AumidKeyPath(string exePath)
    {
        // For example "C:\Apps\valbera.exe" gives "Software\Classes\AppUserModelId\C:.Apps.valbera.exe"; a
        // relative path such as "valbera.exe" gives null.
        return System.IO.Path.IsPathFullyQualified(exePath)
            ? $@"{AumidRoot}\{exePath.Replace('\\', '.')}"
            : null;
    }
}

/// <summary>
/// When a new notice tells the user.
///
/// A notice is told once, and only once the window could have shown it. The
/// rule exists because acknowledgement marks every pending notice as seen,
/// so telling a notice the window was hidden behind would mean it never got
/// told at all. "Could have shown it" is a foreground test, with one
/// exception: no window having foreground is also a way the window can be
/// showing.
/// </summary>
internal static class NoticeTelling
{
    /// <summary>
    /// Whether the window could have shown a notice now: it is visible, not
    /// minimised, and either active or in the state that has no active
    /// window to speak of.
    /// </summary>
    public static bool WindowShows(bool visible, bool active, bool minimized, bool noFocus) =>
        visible && !minimized && (active || noFocus);

    /// <summary>
    /// Tells the notices not yet seen only while the window could show them.
    /// </summary>
    public static void Tell<T>(
        System.Collections.Generic.IEnumerable<T> notYetTold,
        bool windowShows,
        Action<T> show,
        Action<T> markTold
    )
    {
        // Nothing is shown or marked while hidden, so every notice is still untold on the next
        // pass.
        if (!windowShows)
            return;
        foreach (var notice in notYetTold)
        {
            show(notice);
            // Marked only after show returns, so a notice whose show throws stays untold and is
            // tried again.
            markTold(notice);
        }
    }
}

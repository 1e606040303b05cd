using Microsoft.UI.Windowing;

namespace Valbera;

/// <summary>
/// Notices the window coming back from minimized.
///
/// A window only counts as restored if it was minimized first: a resize never
/// passes through "restored".
/// </summary>
public sealed class RestoreWatch
{
    /// <summary>
    /// Starts false, so the first call can never report a restore.
    /// </summary>
    private bool minimized;

    /// <summary>`nowMinimized` is whether the window is now minimized; the
    /// return value says whether it was just restored.</summary>
    public bool Restored(bool nowMinimized)
    {
        var wasMinimized = minimized;
        minimized = nowMinimized;
        // Example: true then false returns true; false then false returns false; true then true
        // returns false.
        return wasMinimized && !nowMinimized;
    }
}

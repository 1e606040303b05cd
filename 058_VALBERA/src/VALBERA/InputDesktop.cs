using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Whether the interactive input desktop can be opened. It cannot while Windows shows the
/// secure desktop (Ctrl+Alt+Del, the lock screen, UAC).
/// </summary>
internal static class InputDesktop
{
    /// <summary>
    /// DESKTOP_SWITCHDESKTOP is the only access asked for, which is enough to learn whether the
    /// desktop opens.
    /// </summary>
    private const uint DesktopSwitchDesktop = 0x0100;

    /// <returns>True when the interactive desktop is reachable.</returns>
    public static bool Reachable()
    {
        nint desktop = OpenInputDesktop(0, false, DesktopSwitchDesktop);
        // A zero handle is the answer itself, not an error to report.
        if (desktop == nint.Zero) return false;
        // The handle is closed at once, since only the success of opening matters.
        CloseDesktop(desktop);
        return true;
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern nint OpenInputDesktop(uint flags, bool inherit, uint access);

    [DllImport("user32.dll")]
    private static extern bool CloseDesktop(nint desktop);
}

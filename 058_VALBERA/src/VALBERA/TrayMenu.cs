/*
 * Builds the tray menu model: Off when the relay is not served; otherwise relay status lines, with
 * the reach line left out when it is null, and quit wording that warns the relay will stop.
 */
using uniffi.valbera_ffi;

namespace Valbera;

internal sealed record TrayMenu(IReadOnlyList<string> RelayLines, string QuitTitle, string? QuitNote)
{
    internal static TrayMenu Off { get; } = new([], "Quit VALBERA", null);

    internal static TrayMenu For(RelaySettings settings, RelayStatus status)
    {
        if (!settings.Serve) { return Off; }
        var lines = new List<string> { "Relay", RelayWording.StateLine(status.State) };
        if (RelayWording.ReachLine(status) is { } reach) { lines.Add(reach); }
        return new(lines, "Quit VALBERA and stop the relay", "Quitting VALBERA stops the relay.");
    }
}

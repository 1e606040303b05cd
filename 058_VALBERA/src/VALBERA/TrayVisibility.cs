/*
 * The tray icon is shown if keep-running is on or the relay is on.
 */
namespace Valbera;

internal static class TrayVisibility
{
    internal static bool IsShown(bool keepRunning, bool relayOn) => keepRunning || relayOn;
}

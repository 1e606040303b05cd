using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Switching off never depends on a server, so push left on after its server went away can still be
/// turned off.
/// </summary>
internal static class DropboxPushRules
{
    private const string ConstructScheme = "valbera-construct:";

    /// <summary>
    /// An active Construct server exists only while the directory server is
    /// enabled, and then when the project's own Construct server is on or a
    /// saved entry uses the Construct scheme.
    /// </summary>
    public static bool HasActiveConstructServer(
        bool directoryEnabled,
        bool projectConstructOn,
        IEnumerable<string> directoryEntries) =>
        directoryEnabled
            ? (projectConstructOn || directoryEntries.Any(IsConstructEntry))
            : false;

    /// <summary>
    /// Switching the push on needs a server to write into; switching it off
    /// needs nothing, because turning it off is what makes the writes stop.
    /// </summary>
    public static bool CanToggleEphemeralDropbox(
        bool currentlyEnabled,
        bool directoryEnabled,
        bool projectConstructOn,
        IEnumerable<string> directoryEntries) =>
        CanToggleEphemeralDropbox(
            currentlyEnabled,
            HasActiveConstructServer(directoryEnabled, projectConstructOn, directoryEntries));

    /// <summary>
    /// Given whether an active Construct server is already known.
    /// </summary>
    public static bool CanToggleEphemeralDropbox(
        bool currentlyEnabled,
        bool hasActiveConstructServer) =>
        currentlyEnabled || hasActiveConstructServer;

    /// <summary>
    /// Conversation push is shown only where ChatWording.CanWrite allows it.
    /// </summary>
    public static bool ShowsConversationPush(Conversation conversation) =>
        ChatWording.CanWrite(conversation);

    /// <summary>
    /// Leading blanks and case are ignored, but the scheme must start the entry.
    /// </summary>
    private static bool IsConstructEntry(string entry) =>
        entry.Trim().StartsWith(ConstructScheme, StringComparison.OrdinalIgnoreCase);
}

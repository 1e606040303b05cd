namespace Valbera;

/// <summary>
/// The state of a separate conversation window. It can suppress warnings only
/// while it is visible, active and not minimized.
/// </summary>
internal readonly record struct PopoutFocusState(
    bool IsVisible, bool IsActive, bool IsMinimized, string? FocusedChatId, string? FocusedBoardId)
{
    /// <summary>
    /// A minimized window suppresses nothing, even while visible and active.
    /// </summary>
    internal bool CanSuppress => IsVisible && IsActive && !IsMinimized;
}

/// <summary>Wording for the separate conversation window.</summary>
internal static class PopoutWording
{
    internal const string OpenInNewWindow = "Open in new window";

    /// <summary>
    /// A null, empty or whitespace title gives "VALBERA"; "  Team " gives "Team — VALBERA".
    /// </summary>
    internal static string WindowTitle(string? conversationTitle) =>
        string.IsNullOrWhiteSpace(conversationTitle) ? "VALBERA" : conversationTitle.Trim() + " — VALBERA";
}

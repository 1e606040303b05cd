namespace Valbera;

/// <summary>
/// Deciding whether a send may clear the editor, tested without a window. A result arriving
/// after the edit changed, or after another conversation opened, settled against the wrong
/// draft: only what was on screen when the submit finished is trusted.
/// </summary>
internal static class ComposerAfterSend
{
    /// <param name="worked">Whether the send reported it worked.</param>
    /// <param name="editedId">The message the submitted snapshot was of; null when a new one.</param>
    /// <param name="sentText">Exactly what was shown as sent.</param>
    /// <param name="editingNowId">The message being edited when the submit finished; null when a new one.</param>
    /// <param name="draftNow">The draft on screen when the submit finished.</param>
    public static bool Clears(bool worked, string? editedId, string sentText,
        string? editingNowId, string draftNow)
        => worked && editedId == editingNowId && sentText == draftNow;
}

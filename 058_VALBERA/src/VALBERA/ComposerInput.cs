using System;

namespace Valbera;

/// <summary>
/// Deciding what a key press in the composer means: the conventions for a multiline
/// message box, shaped as a decision over <see cref="ComposerKey"/> so it can be tested without
/// a window.
/// </summary>
internal static class ComposerInput
{
    /// <summary>
    /// What a key should do, in the order the keys are understood.
    /// <para>
    /// A modifier passes: this client takes no other shortcuts, and deciding that Alt+Enter
    /// "means send" would be inventing one.
    /// </para>
    /// <para>
    /// While the mention picker is open, the picker takes precedence over send behaviour:
    /// Enter here accepts, where it would otherwise have sent the message.
    /// </para>
    /// </summary>
    public static ComposerKeyAction RouteKey(
        ComposerKey key, bool shiftDown, bool otherModifierDown,
        bool mentionPickerOpen, bool isEditing)
    {
        // Checked before the picker, so a modified Enter neither sends nor accepts a mention.
        if (otherModifierDown) return ComposerKeyAction.None;

        // shiftDown is not consulted here, so Shift+Enter also accepts. Any key the picker does
        // not claim does nothing while it is open.
        if (mentionPickerOpen)
            return key switch
            {
                ComposerKey.Down => ComposerKeyAction.MentionMoveDown,
                ComposerKey.Up => ComposerKeyAction.MentionMoveUp,
                ComposerKey.Enter or ComposerKey.Tab => ComposerKeyAction.MentionAccept,
                ComposerKey.Escape => ComposerKeyAction.MentionDismiss,
                _ => ComposerKeyAction.None,
            };

        // Shift+Enter, and Escape outside an edit, fall through to None and are left to the
        // caller.
        return key switch
        {
            // Shift+Enter is the only way to make a line break, so plain Enter sends.
            ComposerKey.Enter when !shiftDown => ComposerKeyAction.Send,
            // Escape steps out of the middle of an edit. Outside one it is left alone.
            ComposerKey.Escape when isEditing => ComposerKeyAction.CancelEdit,
            _ => ComposerKeyAction.None,
        };
    }

    /// <summary>
    /// Normalises line endings the way the core normalises them before counting bytes for a
    /// send: line feed stays, and a carriage return - alone or inside a pair - becomes one.
    /// <para>
    /// The count has to be made on the same line breaks the core counts, or the length check
    /// and the send disagree about which side of the bound a message sits on.
    /// </para>
    /// </summary>
    public static string NormalizeLineEndings(string text)
        => text.Contains('\r')
            ? text.Replace("\r\n", "\n", StringComparison.Ordinal).Replace('\r', '\n')
            : text;
}

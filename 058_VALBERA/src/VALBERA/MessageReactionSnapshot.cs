using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Framework-free value for one reaction chip under a message bubble.
/// </summary>
internal sealed record MessageReactionSnapshot(
    Reaction Reaction,
    string Text,
    bool Mine,
    bool Enabled,
    string AccessibleName,
    IReadOnlyList<string> Reactors,
    string ToolTip)
{
    /// <summary>
    /// Reduce one reaction under a message to its chip snapshot:
    /// `mine` via <see cref="ChatSession.ReactedByMe"/>, the chip enabled
    /// per <see cref="ChatWording.CanPressReaction"/>.
    /// </summary>
    public static MessageReactionSnapshot From(
        ChatSession session,
        Message message,
        Reaction reaction)
    {
        // Computed once, so Mine, Enabled and AccessibleName always agree on whether this user
        // reacted.
        bool mine = session.ReactedByMe(reaction);
        // The chip count is the number of user ids, so three ids give Text such as "👍 3".
        int count = reaction.UserIds.Length;
        // One list feeds AccessibleName, Reactors and ToolTip, so all three name the same people
        // in the same order.
        var reactors = ChatWording.ReactorNames(
            reaction,
            session.ReactorName);
        // SameAs compares these fields with ordinal equality and an order-sensitive reactor
        // sequence, so any change in spelling or order counts as a different chip.
        return new MessageReactionSnapshot(
            Reaction: reaction,
            Text: $"{reaction.Emoji} {count}",
            Mine: mine,
            Enabled: ChatWording.CanPressReaction(
                session.CanWrite,
                message.Hidden,
                mine),
            AccessibleName: ChatWording.ReactionAccessibleName(
                reaction.Emoji,
                count,
                reactors,
                mine),
            Reactors: reactors,
            ToolTip: ChatWording.FormatReactorTooltip(reactors, 8));
    }

    /// <summary>
    /// Content identity: true when both snapshots render the same chip.
    /// </summary>
    public bool SameAs(MessageReactionSnapshot other)
        => Mine == other.Mine
           && Enabled == other.Enabled
           && string.Equals(
               Reaction.Emoji,
               other.Reaction.Emoji,
               StringComparison.Ordinal)
           && Reaction.UserIds.Length == other.Reaction.UserIds.Length
           && string.Equals(Text, other.Text, StringComparison.Ordinal)
           && string.Equals(ToolTip, other.ToolTip, StringComparison.Ordinal)
           && string.Equals(
               AccessibleName,
               other.AccessibleName,
               StringComparison.Ordinal)
           && Reactors.SequenceEqual(
               other.Reactors,
               StringComparer.Ordinal);
}

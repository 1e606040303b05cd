/*
 * Turns one message row's permission flags into an ordered list of menu entries, the reaction bar
 * first and then the actions the row allows, each action with its label and icon glyph.
 */
namespace Valbera;

/// <summary>
/// Builds the menu rows (reaction bar, Edit / Delete / Resend / …) for
/// one history message.
/// </summary>
internal static class MessageMenuSpec
{
    public static readonly string[] SuggestedReactions =
        ["👍", "❤️", "😂", "🎉", "😮", "🙏"];

    public static readonly IReadOnlyList<ReactionEmojiCategory> EmojiCategories =
    [
        new("Smileys", ["😀", "😄", "😅", "🤣", "😊", "😍", "🥳", "😎", "🤔", "🤯", "😢", "😭", "😡", "🫡"]),
        new("Hands & gestures", ["👍", "👎", "👏", "🙌", "🤝", "✌️", "🤞", "💪", "👀", "🫶", "🙏", "👋", "🤷", "🤦"]),
        new("Celebrate & status", ["🎉", "🔥", "🚀", "✅", "💯", "⭐", "✨", "💡", "⚡", "🎯", "🏆", "❤️", "❤️‍🔥", "💔"]),
        new("Objects & symbols", ["📌", "🛠️", "🔒", "🔑", "📝", "📎", "☕", "🍕", "🎵", "⏰", "⚠️", "❌", "❓", "💬"])
    ];

    /// <summary>Ordered rows: reaction bar first, then message actions.</summary>
    public static List<MessageMenuEntry> Build(MessageRowSnapshot row)
    {
        // Capacity 6 is the most entries possible: the react bar plus five actions.
        var entries = new List<MessageMenuEntry>(6);
        if (row.CanReact)
            entries.Add(new MessageMenuEntry(
                MessageMenuItemKind.ReactBar, "React", null, SuggestedReactions));
        // Edit and Delete share one flag, so they always appear together; a row with only
        // CanChange and CanResend yields Edit, Delete, Send again.
        if (row.CanChange)
        {
            entries.Add(new MessageMenuEntry(MessageMenuItemKind.Edit, "Edit", "\uE70F", null));
            entries.Add(new MessageMenuEntry(MessageMenuItemKind.Delete, "Delete", "\uE74D", null));
        }

        if (row.CanResend)
            entries.Add(new MessageMenuEntry(
                MessageMenuItemKind.Resend, "Send again", "\uE72C", null));
        if (row.CanDismiss)
            entries.Add(new MessageMenuEntry(
                MessageMenuItemKind.Dismiss, "Dismiss", "\uE711", null));
        // Unlike the other actions, this label comes from the row rather than a fixed string.
        if (row.CanIgnore)
            entries.Add(new MessageMenuEntry(
                MessageMenuItemKind.Ignore, row.IgnoreText, "\uE8F8", null));

        // Empty when the row allows nothing.
        return entries;
    }
}

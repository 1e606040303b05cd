using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// One sidebar row as rebuilt from the core: what the row shows, and what sorting, presence
/// smoothing and the delete menu need. A row state (ChatRowState) takes these values in place.
/// </summary>
internal sealed record ChatRowData(
    string Id,
    bool IsGroup,
    bool IsFormerContact,
    string Name,
    bool Verified,
    bool Ignored,
    string Status,
    string Glyph,
    string StatusRole,
    bool HasBoardUnread,
    bool HasUnreadMention,
    uint UnreadCount,
    string? Preview,
    Conversation? DeletableConversation,
    ulong LastActivityMs,
    ContactPresence? RawPresence)
{
    /// <summary>The same key ChatRowState builds for the row.</summary>
    public string Key => IsGroup
        ? ChatRowState.KeyOf(true, Id)
        : IsFormerContact ? ChatRowState.KeyOfFormerContact(Id) : ChatRowState.KeyOf(false, Id);

    /// <summary>A group's row: its standing or member count as the caption.</summary>
    public static ChatRowData FromGroup(Conversation group, bool hasBoardUnread, bool hasUnreadMention) => new(
        group.Id, true, false, group.Title, false, false,
        GroupWording.RowStatus(group), "\uE716", "TextSecondary",
        hasBoardUnread, hasUnreadMention, group.UnreadCount, PreviewOf(group), group, ActivityOf(group), null);

    /// <summary>The chat of someone who is no longer a contact, kept under its conversation.</summary>
    public static ChatRowData FromFormerContact(Conversation conversation) => new(
        conversation.Id, false, true, conversation.Title, false, conversation.ContactIgnored,
        "No longer a contact", "\uE711", "TextSecondary",
        false, false, conversation.UnreadCount, PreviewOf(conversation), conversation, ActivityOf(conversation), null);

    /// <summary>A contact's row, with its chat when there is one; the caption is its presence.</summary>
    public static ChatRowData FromContact(Contact contact, Conversation? conversation)
    {
        var presence = new ContactPresence(contact.Online, contact.Path, contact.OfflineReason);
        var status = presence.ToStatus();
        return new(
            contact.Id, false, false, contact.Name, contact.Verified, contact.Ignored,
            status.Text, status.Glyph, status.Role,
            false, false, conversation?.UnreadCount ?? 0, conversation is null ? null : PreviewOf(conversation),
            conversation, conversation is null ? 0 : ActivityOf(conversation), presence);
    }

    /// <summary>The last message's text; none for a deleted, hidden or empty one.</summary>
    private static string? PreviewOf(Conversation conversation) =>
        conversation.LastMessage is { Deleted: false, Hidden: false, Body.Length: > 0 } last ? last.Body : null;

    private static ulong ActivityOf(Conversation conversation) => conversation.LastMessage?.Time ?? 0;
}

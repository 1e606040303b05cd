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
}

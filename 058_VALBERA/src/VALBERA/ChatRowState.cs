/*
 * Holds one sidebar chat row as a long-lived object. Its identity fields (Id, IsGroup,
 * IsFormerContact) are fixed at construction, while its display fields are overwritten in place.
 * ApplyData takes a whole new ChatRowData snapshot, and ApplyPresence takes only the status, glyph
 * and role of a ConnectionStatus. Both compare each field, raise PropertyChanged for each changed
 * property, call OnFieldsChanged once with the combined ChatRowChange flags, and report whether
 * anything changed. Key and the static KeyOf, KeyOfFormerContact and KeyFor build the same string
 * from either a row or a Conversation, so the two can be matched.
 */
using System;
using System.ComponentModel;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Mutable, identity-stable sidebar row. Reconciliation patches the fields in place
/// and raises change notifications only for what actually changed.
/// </summary>
internal class ChatRowState : INotifyPropertyChanged
{
    private string name;
    private bool verified;
    private bool ignored;
    private string status;
    private string glyph;
    private string statusRole;
    private bool hasBoardUnread;
    private bool hasUnreadMention;
    private uint unreadCount;
    private string preview;
    /// <summary>
    /// Only whether this is null or non-null affects change tracking; see ApplyData.
    /// </summary>
    private Conversation? deletableConversation;

    public ChatRowState(ChatRowData initial)
    {
        Id = initial.Id;
        IsGroup = initial.IsGroup;
        IsFormerContact = initial.IsFormerContact;
        name = initial.Name;
        verified = initial.Verified;
        ignored = initial.Ignored;
        status = initial.Status;
        glyph = initial.Glyph;
        statusRole = initial.StatusRole;
        hasBoardUnread = initial.HasBoardUnread;
        hasUnreadMention = initial.HasUnreadMention;
        unreadCount = initial.UnreadCount;
        // A null preview is stored as empty, so Preview and HasPreview never see null.
        preview = initial.Preview ?? "";
        deletableConversation = initial.DeletableConversation;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public string Id { get; }

    public bool IsGroup { get; }

    public bool IsFormerContact { get; }

    /// <summary>
    /// Groups, former contacts and plain contacts get distinct prefixes, so equal ids cannot
    /// collide. For example, a plain contact with Id "7" gets "contact:7", and a former contact
    /// with the same Id gets "conversation:7".
    /// </summary>
    public string Key
    {
        get
        {
            if (IsGroup)
            {
                return KeyOf(true, Id);
            }

            return IsFormerContact ? KeyOfFormerContact(Id) : KeyOf(false, Id);
        }
    }

    public static string KeyOf(bool isGroup, string id) => (isGroup ? "group:" : "contact:") + id;

    public static string KeyOfFormerContact(string conversationId) => "conversation:" + conversationId;

    /// <summary>
    /// Gives the key that a row for this conversation would have, checking group, then removed
    /// contact, then contact, in the same order as Key. It returns null for a one-to-one
    /// conversation that is not removed and has no ContactId, so such a chat matches no row.
    /// </summary>
    public static string? KeyFor(Conversation chat)
    {
        if (chat.IsGroup)
        {
            return KeyOf(true, chat.Id);
        }

        if (chat.ContactRemoved)
        {
            return KeyOfFormerContact(chat.Id);
        }

        var contactId = chat.ContactId;
        return contactId == null ? null : KeyOf(false, contactId);
    }

    public string Name => name;

    public bool Verified => verified;

    public bool Ignored => ignored;

    public string Status => status;

    public string Glyph => glyph;

    public string StatusRole => statusRole;

    public bool HasBoardUnread => hasBoardUnread;

    public bool HasUnreadMention => hasUnreadMention;

    public uint UnreadCount => unreadCount;

    public bool HasUnread => unreadCount != 0;

    /// <summary>
    /// Caps the badge: 100 gives "99+" and 7 gives "7". Zero gives "0", so callers use HasUnread to
    /// decide whether to show it.
    /// </summary>
    public string UnreadBadgeText => unreadCount > 99 ? "99+" : unreadCount.ToString();

    public string Preview => preview;

    public bool HasPreview => preview.Length > 0;

    public Conversation? DeletableConversation => deletableConversation;

    /// <summary>
    /// Joins the name, the optional markers and the status. For example, Name "Ana", 3 unread,
    /// verified and Status "Online" gives "Ana, 3 unread, verified, Online".
    /// </summary>
    public override string ToString() =>
        $"{Name}{(UnreadCount > 0 ? $", {UnreadCount} unread" : "")}{(Verified ? ", verified" : "")}{(Ignored ? ", ignored" : "")}{(HasUnreadMention ? ", mentioned you" : "")}{(HasBoardUnread ? ", unread board activity" : "")}, {Status}";

    /// <summary>
    /// Id, IsGroup and IsFormerContact are never touched here, so a change in those needs a new row
    /// under a different Key. Each field is written only when it differs, so unchanged fields raise
    /// no PropertyChanged.
    /// </summary>
    public bool ApplyData(ChatRowData next)
    {
        var changes = ChatRowChange.None;

        if (!string.Equals(name, next.Name, StringComparison.Ordinal))
        {
            name = next.Name;
            changes |= ChatRowChange.Name;
            Notify(nameof(Name));
        }

        if (verified != next.Verified)
        {
            verified = next.Verified;
            changes |= ChatRowChange.Verified;
            Notify(nameof(Verified));
        }

        if (ignored != next.Ignored)
        {
            ignored = next.Ignored;
            changes |= ChatRowChange.Ignored;
            Notify(nameof(Ignored));
        }

        if (!string.Equals(status, next.Status, StringComparison.Ordinal))
        {
            status = next.Status;
            changes |= ChatRowChange.Status;
            Notify(nameof(Status));
        }

        if (!string.Equals(glyph, next.Glyph, StringComparison.Ordinal))
        {
            glyph = next.Glyph;
            changes |= ChatRowChange.Glyph;
            Notify(nameof(Glyph));
        }

        if (!string.Equals(statusRole, next.StatusRole, StringComparison.Ordinal))
        {
            statusRole = next.StatusRole;
            changes |= ChatRowChange.StatusRole;
            Notify(nameof(StatusRole));
        }

        if (hasBoardUnread != next.HasBoardUnread)
        {
            hasBoardUnread = next.HasBoardUnread;
            changes |= ChatRowChange.BoardUnread;
            Notify(nameof(HasBoardUnread));
        }

        if (hasUnreadMention != next.HasUnreadMention)
        {
            hasUnreadMention = next.HasUnreadMention;
            changes |= ChatRowChange.UnreadMention;
            Notify(nameof(HasUnreadMention));
        }

        if (unreadCount != next.UnreadCount)
        {
            unreadCount = next.UnreadCount;
            changes |= ChatRowChange.UnreadCount;
            Notify(nameof(UnreadCount));
            // HasUnread and UnreadBadgeText are computed from unreadCount, so they are announced
            // together with it.
            Notify(nameof(HasUnread));
            Notify(nameof(UnreadBadgeText));
        }

        // Normalised the same way as in the constructor, so a change from null to empty is not
        // reported.
        var nextPreview = next.Preview ?? "";
        if (!string.Equals(preview, nextPreview, StringComparison.Ordinal))
        {
            preview = nextPreview;
            changes |= ChatRowChange.Preview;
            Notify(nameof(Preview));
            Notify(nameof(HasPreview));
        }

        // The reference is always replaced, but ContextMenu is flagged only when the value
        // switches between null and non-null. No PropertyChanged is raised for it.
        var hadContextMenu = deletableConversation is not null;
        var hasContextMenu = next.DeletableConversation is not null;
        deletableConversation = next.DeletableConversation;
        if (hadContextMenu != hasContextMenu)
        {
            changes |= ChatRowChange.ContextMenu;
        }

        // OnFieldsChanged runs once, after all per-property notifications, with every change flag
        // combined.
        if (changes != ChatRowChange.None)
        {
            OnFieldsChanged(changes);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Updates only the three presence fields from a ConnectionStatus, using the same compare,
    /// notify and OnFieldsChanged steps as ApplyData. All other fields are left as they are.
    /// </summary>
    public bool ApplyPresence(ConnectionStatus next)
    {
        var changes = ChatRowChange.None;

        if (!string.Equals(status, next.Text, StringComparison.Ordinal))
        {
            status = next.Text;
            changes |= ChatRowChange.Status;
            Notify(nameof(Status));
        }

        if (!string.Equals(glyph, next.Glyph, StringComparison.Ordinal))
        {
            glyph = next.Glyph;
            changes |= ChatRowChange.Glyph;
            Notify(nameof(Glyph));
        }

        if (!string.Equals(statusRole, next.Role, StringComparison.Ordinal))
        {
            statusRole = next.Role;
            changes |= ChatRowChange.StatusRole;
            Notify(nameof(StatusRole));
        }

        if (changes != ChatRowChange.None)
        {
            OnFieldsChanged(changes);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Empty hook for subclasses; it is called only when at least one flag is set.
    /// </summary>
    protected virtual void OnFieldsChanged(ChatRowChange changes)
    {
    }

    /// <summary>
    /// Does nothing when no handler is attached.
    /// </summary>
    protected void Notify(string propertyName) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}

#nullable enable
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The rows of the chat sidebar, and the rule for building them. An immutable value with no
/// controls in it, so it can be checked without the application running.
/// </summary>
/// <param name="Chats">Conversations, newest activity first.</param>
/// <param name="Contacts">Every contact for the third segmented set, sorted by name. Unlike
/// <see cref="Chats"/>, this is the whole roster rather than the ones that have a conversation
/// attached.</param>
/// <param name="TotalUnreadChats">Unread counts summed across <see cref="Chats"/>, for the
/// set's count. Results are capped at 4,294,967,295.
/// </param>
internal sealed record SidebarLists(
    IReadOnlyList<ChatRowData> Chats,
    IReadOnlyList<ChatRowData> Contacts,
    uint TotalUnreadChats)
{
    /// <summary>Nothing can be fetched: there is no core to fetch from.</summary>
    public static SidebarLists Empty { get; } = new([], [], 0);

    /// <summary>
    /// The Contacts set's empty state.
    /// </summary>
    public const string EmptyContactsTitle = "No contacts yet";

    public const string EmptyContactsSubtitle = "Invite someone to start chatting privately, or accept an invite link.";

    /// <summary>
    /// Fetches and orders the roster.
    /// </summary>
    public static SidebarLists Build(Client core)
    {
        var conversations = core.Conversations();
        // A failure fetching conversations or contacts propagates. Only the display-name read
        // below is allowed to fail, and it leaves the name null.
        var contacts = core.Contacts();
        string? ownDisplayName = null;
        try
        {
            ownDisplayName = core.DisplayName();
        }
        catch (FfiException) { }

        return Partition(
            conversations,
            contacts,
            groupId =>
            {
                try
                {
                    // If the board read fails, that group shows no board unread instead of failing
                    // the whole build.
                    return BoardWording.HasUnread(core.BoardUnread(groupId));
                }
                catch (FfiException) { return false; }
            },
            group =>
            {
                // Groups with nothing unread never cost a history fetch.
                if (group.UnreadCount == 0)
                {
                    return false;
                }

                try
                {
                    var candidates = ChatMentionCandidates.Build(group, contacts, ownDisplayName);
                    // If no candidate is the user, no mention of them can be found, so history is
                    // skipped.
                    if (!candidates.Any(c => c.IsMe))
                    {
                        return false;
                    }

                    // Reads one page of at most 50 messages per group that has unread messages and
                    // a candidate for the user.
                    var page = core.History(group.Id, null, 50);
                    return ChatBodyPlan.HasUnreadMention(
                        first: true,
                        group.UnreadCount,
                        page.Messages,
                        candidates);
                }
                catch (FfiException) { return false; }
            });
    }

    /// <summary>
    /// The same partition, over plain data.
    /// </summary>
    public static SidebarLists Partition(
        IReadOnlyList<Conversation> conversations,
        IReadOnlyList<Contact> contacts,
        Func<string, bool> hasBoardUnread,
        Func<Conversation, bool> hasUnreadMention)
    {
        var contactById = new Dictionary<string, Contact>(contacts.Count, StringComparer.Ordinal);
        // With duplicate contact IDs, the later contact wins.
        foreach (var contact in contacts) contactById[contact.Id] = contact;

        var chatByContact = new Dictionary<string, Conversation>(StringComparer.Ordinal);
        var liveChats = new List<ChatRowData>(conversations.Count);
        var chatKeys = new HashSet<string>(StringComparer.Ordinal);
        // Summed in 64 bits so it cannot wrap before the cap. For example, two chats at
        // 3,000,000,000 each sum to 6,000,000,000, which is reported as 4,294,967,295.
        var totalUnread = 0UL;
        foreach (var conversation in conversations)
        {
            ChatRowData row;
            if (conversation.IsGroup)
            {
                row = ChatRowData.FromGroup(
                    conversation,
                    hasBoardUnread(conversation.Id),
                    hasUnreadMention(conversation));
            }
            else if (conversation.ContactRemoved
                || conversation.ContactId is not { } contactId
                || !contactById.TryGetValue(contactId, out var contact))
            {
                row = ChatRowData.FromFormerContact(conversation);
            }
            else
            {
                // If two conversations map to one contact, the later one is attached to that
                // contact's row.
                chatByContact[contact.Id] = conversation;
                row = ChatRowData.FromContact(contact, conversation);
            }

            // Rows with a repeated Key are dropped after the first, and only the first one's
            // unread count is added.
            if (chatKeys.Add(row.Key))
            {
                liveChats.Add(row);
                totalUnread += row.UnreadCount;
            }
        }
        // List.Sort is unstable, so the final ordinal Id comparison makes the order the same on
        // every rebuild.
        liveChats.Sort((a, b) =>
        {
            var byActivity = b.LastActivityMs.CompareTo(a.LastActivityMs);
            if (byActivity != 0) return byActivity;
            var byUnread = b.UnreadCount.CompareTo(a.UnreadCount);
            if (byUnread != 0) return byUnread;
            var byName = StringComparer.OrdinalIgnoreCase.Compare(a.Name, b.Name);
            return byName == 0 ? StringComparer.Ordinal.Compare(a.Id, b.Id) : byName;
        });

        var orderedContacts = contacts
            .OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
            .ThenBy(x => x.Id, StringComparer.Ordinal)
            .Select(contact =>
            {
                // A contact without a conversation gets a null conversation.
                chatByContact.TryGetValue(contact.Id, out var conversation);
                // Contact rows carry no unread count or preview; those belong to the Chats set.
                return ChatRowData.FromContact(contact, conversation) with { UnreadCount = 0, Preview = null };
            })
            .ToList();

        return new SidebarLists(
            liveChats,
            orderedContacts,
            (uint)Math.Min(totalUnread, uint.MaxValue));
    }

    /// <summary>The title one segmented set shows, so the set and its empty state cannot drift
    /// apart.</summary>
    public static string SectionHeading(MainNavSection section) => section switch
    {
        MainNavSection.Contacts => "Contacts",
        MainNavSection.Settings => "Settings",
        _ => "Chats",
    };

    /// <summary>
    /// The Chats set's three lines. Two different questions wear this one shape — the empty
    /// state under the rows and the placeholder opposite one with nothing selected — so they
    /// share the wording instead of each redoing it. The button answers both the same way:
    /// <paramref name="hasContacts"/> picks the invite route or the segmented set to Contacts.
    /// </summary>
    public static (string Title, string Subtitle, string Action) EmptyChatsCopy(bool hasContacts) => hasContacts
        ? ("No conversations yet", "Pick someone from Contacts to start a chat, or create a new group.", "Open Contacts")
        : ("You're ready to chat", "Send a private invite link or scan a friend's QR code to start.", "Invite a friend");
}

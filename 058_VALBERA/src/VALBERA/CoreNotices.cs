using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// What one run of the core has to say about notices: what the settings say and what is showing.
/// The calls that show them and record what was shown are in <see cref="NotificationRun"/>.
/// </summary>
internal sealed class CoreNotices
{
    /// <summary>
    /// Shared by all three runs; each run only passes it on to the run classes that show the
    /// notices.
    /// </summary>
    INoticeCenter center;

    public CoreNotices(INoticeCenter center)
    {
        this.center = center;
    }

    /// <summary>
    /// Notices derived from the core's state: a contact whose identity changed and who was not yet
    /// told about, and a contact whose introducer may have lost control of a device. Each names the
    /// contact, or “A contact” when the name is not known.
    /// </summary>
    public static System.Collections.Generic.IReadOnlyList<OwnNotice> StateNotices(Client core)
    {
        var contacts = core.Contacts();
        // The first contact with a matching id gives the name; an unknown id reads as "A contact".
        string Name(string userId) =>
            System.Linq.Enumerable.FirstOrDefault(contacts, c => c.Id == userId)?.Name ?? "A contact";
        // The key prefixes keep an identity-changed notice and an introducer notice for the same
        // contact apart, so both can show.
        var fromNotices = System.Linq.Enumerable.Select(
            RetirementScreens.NotYetTold(
                RetirementScreens.Lines(core.RetiredContacts(), Name, null)),
            line => new OwnNotice("identity-changed:" + line.UserId, Name(line.UserId),
                "Identity changed. Check that it is the same person.", true));
        var removedVoucher = System.Linq.Enumerable.Select(
            RetirementScreens.IntroducerNotices(contacts),
            notice => new OwnNotice("introducer-gone:" + notice.Item1, Name(notice.Item1),
                "The person who introduced you may have lost control of a device.", true));
        // Identity-changed notices come first. The list is built here, so every name comes from
        // the contacts read at the top.
        return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Concat(fromNotices, removedVoucher));
    }

    /// <summary>
    /// Shows own notices through <see cref="OwnNoticeRun"/>, following the settings and whether
    /// the window shows.
    /// </summary>
    public System.Threading.Tasks.Task RunOwn(
        System.Collections.Generic.IReadOnlyList<OwnNotice> notices,
        AppSettings settings,
        bool windowShows,
        System.Action<string> recordNotified,
        System.Action<System.Collections.Generic.IReadOnlyList<string>> keepNotified)
        => OwnNoticeRun.Execute(center, notices, settings, windowShows, recordNotified, keepNotified);

    /// <summary>
    /// Chat notifications. Message text is read only when previews are on and the app is not
    /// locked; otherwise every notice goes out without text.
    /// </summary>
    public async System.Threading.Tasks.Task Run(
        Client core,
        AppSettings settings,
        string? focusedConversation,
        bool locked)
    {
        var listed = core.Notifiable();
        // ToDictionary throws if two conversations share an id.
        var conversations = System.Linq.Enumerable.ToDictionary(core.Conversations(), c => c.Id);
        // A conversation with no entry here gets no preview text.
        var previews = new Dictionary<string, NewestMessage?>(StringComparer.Ordinal);

        // This pre-check skips the contacts and display-name reads when no item will need a
        // preview. Keep it in step with the filter in the loop.
        if (settings.ShowPreviews && !locked
            && System.Linq.Enumerable.Any(listed, item =>
                item.Pending > 0 && item.NewSinceNotified && !item.Added && item.Newest != null))
        {
            var contacts = core.Contacts();
            string? ownDisplayName = null;
            // If the display name can't be read, the preview is still built, without the own name.
            try { ownDisplayName = core.DisplayName(); } catch (FfiException) { }
            // The reads run only for conversations that are about to be notified; a failed read
            // leaves the notification without text.
            foreach (var item in listed)
            {
                if (item.Pending == 0 || !item.NewSinceNotified || item.Added || item.Newest == null)
                {
                    continue;
                }
                // The conversation may be missing from the map. The preview then has no member
                // names to draw on.
                conversations.TryGetValue(item.ConversationId, out var conversation);
                // Reads are awaited one at a time, in list order.
                previews[item.ConversationId] = await NotificationRun.ResolveNewestAsync(
                    item,
                    (conversationId, from) => ReadChatMessage(core, conversationId, from, conversation,
                        contacts, ownDisplayName),
                    (conversationId, from) => ReadLiveInviteAsync(core, conversationId, from, conversation));
            }
        }

        // The same list read above is handed on, so the previews match the items being notified.
        await NotificationRun.Execute(
            center,
            () => listed,
            core.MarkNotified,
            settings,
            focusedConversation,
            locked,
            id => conversations.TryGetValue(id, out var conversation)
                ? new ConversationInfo(
                    conversation.IsGroup ? GroupWording.Shown(conversation.Title) : conversation.Title,
                    conversation.IsGroup)
                : null,
            item => previews.GetValueOrDefault(item.ConversationId));
    }

    /// <summary>
    /// Shows board notifications through <see cref="NotificationRun"/>, naming each author by
    /// their member name in the conversation or, failing that, their contact name.
    /// </summary>
    public System.Threading.Tasks.Task RunBoard(
        Client core,
        AppSettings settings,
        string? focusedBoardConversation,
        bool locked)
    {
        // The conversation map and the contact names are read in the same pass as the items,
        // so all three describe one moment.
        var conversations = new Dictionary<string, Conversation>();
        var contacts = System.Array.Empty<Contact>();
        return NotificationRun.ExecuteBoard(
            center,
            () =>
            {
                var listed = core.BoardNotifiable();
                conversations = System.Linq.Enumerable.ToDictionary(core.Conversations(), c => c.Id);
                contacts = core.Contacts();
                return listed;
            },
            core.MarkBoardNotified,
            settings,
            focusedBoardConversation,
            locked,
            id => conversations.TryGetValue(id, out var conversation)
                ? new ConversationInfo(
                    conversation.IsGroup ? GroupWording.Shown(conversation.Title) : conversation.Title,
                    conversation.IsGroup)
                : null,
            (conversationId, authorId) => conversations.TryGetValue(conversationId, out var conversation)
                ? GroupWording.NameOf(authorId, conversation, contacts)
                : System.Linq.Enumerable.FirstOrDefault(contacts, c => c.Id == authorId)?.Name);
    }

    /// <summary>
    /// The preview a chat-message notification may carry, or nothing for a missing, deleted or
    /// hidden message. The sender is the author's member name when the conversation lists them;
    /// a group body is rendered as plain text with its mentions resolved.
    /// </summary>
    internal static NewestMessage? FormatChatPreview(
        Message? message,
        Conversation? conversation,
        IReadOnlyList<Contact> contacts,
        string? ownDisplayName)
    {
        // Deleted and hidden messages give no preview at all, not even the sender.
        if (message is null || message.Deleted || message.Hidden)
        {
            return null;
        }
        // Null when there is no conversation or the author isn't listed as a member.
        var from = conversation?.Members.FirstOrDefault(m => m.UserId == message.Author)?.Name;
        // Only group bodies get mention rendering; one-to-one bodies are shown as stored.
        var body = conversation is { IsGroup: true }
            ? ChatBodyPlan.RenderPlain(message.Body, true,
                ChatMentionCandidates.Build(conversation, contacts, ownDisplayName))
            : message.Body;
        return new NewestMessage(from, body);
    }

    /// <summary>
    /// The message read from the stored history and formatted as a preview; absent when the read
    /// fails.
    /// </summary>
    static NewestMessage? ReadChatMessage(
        Client core,
        string conversationId,
        string from,
        Conversation? conversation,
        IReadOnlyList<Contact> contacts,
        string? ownDisplayName)
    {
        Message? message;
        try
        {
            // Reading from the event's own id and then matching that id exactly yields that one
            // message. If it isn't returned, there is no preview.
            message = core.HistorySince(conversationId, from).Messages.FirstOrDefault(m => m.Id == from);
        }
        catch (FfiException)
        {
            return null;
        }
        return FormatChatPreview(message, conversation, contacts, ownDisplayName);
    }

    /// <summary>
    /// The started-a-live-chat wording: the joinable invite with the event's id among the
    /// conversation's live invites. No such invite, or a failed read, means no text.
    /// </summary>
    static async System.Threading.Tasks.Task<NewestMessage?> ReadLiveInviteAsync(
        Client core,
        string conversationId,
        string from,
        Conversation? conversation)
    {
        LiveInvite[] invites;
        try
        {
            invites = await core.ActiveLiveInvites(conversationId);
        }
        catch (FfiException)
        {
            return null;
        }
        // Only an invite that is still joinable and has exactly this id counts.
        var invite = invites.FirstOrDefault(i => i.Id == from && i.State == LiveInviteState.Joinable);
        if (invite is null)
        {
            return null;
        }
        // The invite's own author name wins. An empty one falls back to the member name, which may
        // itself be null.
        return new NewestMessage(
            string.IsNullOrEmpty(invite.AuthorName)
                ? conversation?.Members.FirstOrDefault(m => m.UserId == invite.AuthorId)?.Name
                : invite.AuthorName,
            "Started a live chat");
    }
}

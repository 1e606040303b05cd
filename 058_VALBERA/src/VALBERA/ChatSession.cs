using uniffi.valbera_ffi;

namespace Valbera;

/// Live model behind one open chat: the saved timeline loaded through the UniFFI client
/// and its read position. Backend events drive refreshes of it.
internal sealed class ChatSession {
    const uint PageSize = 50;

    readonly Client client;
    /// <summary>
    /// The size limits come from the core, read once per session.
    /// </summary>
    readonly uint maxMessageBytes = ValberaFfiMethods.MaxMessageBytes();
    readonly uint maxEmojiBytes = ValberaFfiMethods.MaxEmojiBytes();
    Message[] messages = Array.Empty<Message>();
    IReadOnlyList<Contact> contacts = Array.Empty<Contact>();
    readonly Dictionary<string, Message> revealed = new();
    readonly ConversationPushModel push;
    string? ownUserId;
    string? ownDisplayName;
    /// <summary>
    /// Counts the changes to the rendering settings that invalidate body plans. Background page
    /// loads compare against it.
    /// </summary>
    long bodyPlanGeneration;
    public IReadOnlyList<ChatNote> WarningNotes { get; private set; } = Array.Empty<ChatNote>();
    public IReadOnlyList<ChatNote> DeviceNotes { get; private set; } = Array.Empty<ChatNote>();
    /// Window focus, mirrored in by the page.
    public bool IsActive { get; private set; } = true;
    /// Votes on the group's open change-admin proposals; empty for a direct conversation.
    public IReadOnlyList<AdminVote> AdminVotes { get; private set; } = Array.Empty<AdminVote>();
    public IReadOnlyList<GroupInviteProposal> InviteProposals { get; private set; } = Array.Empty<GroupInviteProposal>();
    /// The group's always-on relays, for the group-details menu. Empty for a direct
    /// conversation, or for a group that has none.
    public IReadOnlyList<GroupRelay> GroupRelays { get; private set; } = Array.Empty<GroupRelay>();
    public FfiMentionCandidate[] MentionCandidates { get; private set; }
        = Array.Empty<FfiMentionCandidate>();
    public bool MarkdownRenderingEnabled { get; private set; } = true;
    /// Guards the mutable state that background work reads and writes (`messages`,
    /// `revealed`, `bodyPlans`, `inFlightOps` and the scroll/read flags).
    readonly object stateGate = new();
    readonly HashSet<Task> inFlightOps = new();
    /// Board and Files exist only for a group chat.
    public BoardSession? Board { get; }
    public FilesSession? Files { get; }
    /// True when this member is the group's current admin and can still write to it.
    public bool IsGroupAdmin => IsGroup && CanWrite && Conversation.MyRole == MemberRole.Admin;
    /// When set, `SetAtBottom`/`SetActive` leave marking read to the caller.
    internal bool DeferMarkReadToCaller { get; set; }
    /// Whether the view is at the bottom, focused, and there is an unread sent message to mark read.
    internal bool NeedsMarkRead
    {
        get
        {
            // Mirrors the conditions of `MarkReadIfSeen`, plus the deleted check.
            lock (stateGate)
                return !IsDeleted && AtBottom && IsActive && Conversation.UnreadCount > 0
                    && messages.LastOrDefault(m => !m.Pending && !m.NotSent) != null;
        }
    }
    public event Action? MarkedRead;
    public event Action? GroupRelaysInvalidated;
    public Conversation Conversation { get; private set; }
    public Contact? Contact { get; private set; }
    public IReadOnlyList<Message> Messages => messages;
    public IReadOnlyList<TimelineEntry> Timeline => TimelineEntry.Build(messages, revealed);
    public bool HasEarlier { get; private set; }
    /// The `SharedBy` footnote for one message's back-end-share note --
    /// see `ChatNotes.SharedBy`.
    public string SharedByNote(Message message) =>
        ChatNotes.SharedBy(message.SharedBy, id => ChatNotes.Describe(id, Conversation, contacts, ownUserId).Item1);

    /// Friendly author name for a Board row -- see `BoardWording.AuthorName`.
    public string BoardAuthorName(bool fromMe, string authorId) =>
        BoardWording.AuthorName(fromMe, authorId, Conversation, contacts);

    /// The `SharedBy` footnote for one Board row's back-end share -- see
    /// `ChatNotes.SharedBy`; same as `SharedByNote` above, applied to a
    /// post/comment record rather than a chat message.
    public string? BoardSharedByNote(string? sharedBy) =>
        ChatNotes.SharedBy(sharedBy, id => ChatNotes.Describe(id, Conversation, contacts, ownUserId).Item1);
    /// Last user-facing error, or null.
    public string? Error { get; private set; }
    /// Set once the conversation this session was opened for no longer exists
    /// (`UnknownConversation` from the core).
    public bool IsDeleted { get; private set; }
    /// Whether this user may dismiss the chat locally (see
    /// `ConversationDeletion.CanDelete`). `IsDeleted` covers chats already gone elsewhere.
    public bool CanDelete => ConversationDeletion.CanDelete(Conversation);
    public bool ShowsConversationPush => DropboxPushRules.ShowsConversationPush(Conversation);
    /// Effective mirrored push-notification state for this conversation (see
    /// `ConversationPushModel.Enabled`).
    public bool ConversationPushEnabled => push.Enabled;
    /// Whether there's history below the bottom the user hasn't seen yet --
    /// driven by an incoming message only, reset when the user goes back to
    /// the bottom (`SetAtBottom`).
    public bool HasNewBelow { get; private set; }
    /// True when a change on chat (e.g. incoming message) requests jump to newest.
    public bool ScrollToNewest { get; private set; }
    public bool PrependedEarlier { get; private set; }
    public bool AtBottom { get; private set; }
    public bool IsGroup => Conversation.IsGroup;
    public bool Verified => Contact?.Verified ?? false;
    /// Whether this member may still write to the conversation (see `ChatWording.CanWrite`).
    public bool CanWrite => ChatWording.CanWrite(Conversation);
    // The Rust core defines the message size limit.
    public bool CanSend(string text) => CanWrite && ChatWording.CanSend(text, maxMessageBytes);
    /// <summary>
    /// Line endings are normalized first, as `Send` does. For example, "a\r\nb" is 4 bytes raw but
    /// 3 as sent.
    /// </summary>
    public bool TooLong(string text) =>
        System.Text.Encoding.UTF8.GetByteCount(
            ComposerInput.NormalizeLineEndings(text)) > maxMessageBytes;
    public uint MaxEmojiBytes => maxEmojiBytes;
    public bool CanReact(string emoji) => ChatWording.CanReact(CanWrite, emoji, maxEmojiBytes);
    public string ReactorName(string userId) => ChatWording.ReactorName(userId, Conversation, contacts, ownUserId);
    /// Header indicator: one presence line for the whole conversation (see
    /// `GroupWording.Summary`), or the other member's connection for a direct conversation.
    public ConnectionStatus Connection
    {
        get
        {
            if (IsGroup)
            {
                return new ConnectionStatus(GroupWording.Summary(Conversation), "\uE716", "TextSecondary");
            }
            // For a direct conversation: online if any other member is online, else the first
            // other member's offline reason.
            var members = Conversation.Members.Where(m => !m.IsMe).ToList();
            var online = members.FirstOrDefault(m => m.Online);
            return online == null
                ? ConnectionStatus.For(false, null, members.FirstOrDefault()?.OfflineReason)
                : ConnectionStatus.For(true, online.Path);
        }
    }

    public static async Task<ChatSession> Open(Client client, string contactId)
    {
        var conversation = await client.OpenConversation(contactId);
        var session = new ChatSession(client, conversation);
        // `Open` loads on the thread pool, while `OpenGroup` and `OpenConversation` load on the
        // calling thread.
        await Task.Run(session.Load);
        return session;
    }

    public static ChatSession OpenGroup(Client client, string conversationId)
    {
        // A direct conversation's id is rejected here just like an unknown one.
        var conversation = client.Conversations().FirstOrDefault(c => c.Id == conversationId && c.IsGroup)
            ?? throw new FfiException.UnknownConversation();
        var session = new ChatSession(client, conversation);
        session.Load();
        return session;
    }

    public static ChatSession OpenConversation(Client client, string conversationId)
    {
        var conversation = client.Conversations().FirstOrDefault(c => c.Id == conversationId)
            ?? throw new FfiException.UnknownConversation();
        var session = new ChatSession(client, conversation);
        session.Load();
        return session;
    }

    ChatSession(Client client, Conversation conversation)
    {
        this.client = client;
        push = new ConversationPushModel(new ClientDropboxPushControl(client));
        Conversation = conversation;
        Board = conversation.IsGroup
            ? new BoardSession(new ClientBoardControl(client), conversation.Id, PageSize)
            : null;
        Files = conversation.IsGroup
            ? new FilesSession(new ClientGroupFilesControl(client), conversation.Id)
            : null;
    }

    public event Action? Changed;
    public event Action<ChatUpdateKind>? Updated;

    void Load()
    {
        var page = client.History(Conversation.Id, null, PageSize);
        lock (stateGate)
        {
            // The first page replaces whatever was there. `HasEarlier` says whether `LoadEarlier`
            // can page further.
            messages = page.Messages;
            HasEarlier = page.HasEarlier;
        }
        ReadRevealed();
        ScrollToNewest = true;
        ReadConversation();
        lock (stateGate) RebuildBodyPlansLocked();
        // Loaded before the first `Changed(Full)` so a view that binds on it already sees them.
        Board?.Load();
        Files?.Load();
        RaiseChanged(ChatUpdateKind.Full);
        // Runs last, after the view has had the Full update.
        MarkReadIfSeen();
    }

    /// History cursor: the oldest sent message already shown.
    string? OldestShown => messages.FirstOrDefault(m => !m.Pending && !m.NotSent)?.Id;

    /// Fetches the next page of earlier history and prepends it.
    public void LoadEarlier()
    {
        // With no sent message shown there is no cursor to page from.
        if (IsDeleted || !HasEarlier || OldestShown is not string before) return;
        try
        {
            var page = client.History(Conversation.Id, before, PageSize);
            lock (stateGate)
            {
                messages = page.Messages.Concat(messages).ToArray();
                HasEarlier = page.HasEarlier;
                // `PrependedEarlier` is only set when rows were actually added, so an empty page
                // leaves the viewport anchor alone.
                if (page.Messages.Length > 0) PrependedEarlier = true;
                RebuildBodyPlansLocked();
            }
            RaiseChanged(ChatUpdateKind.Full);
        }
        catch (FfiException.UnknownConversation)
        {
            MarkDeleted();
        }
        catch (FfiException.UnknownMessage)
        {
            // The cursor message is gone, so the whole timeline is reloaded.
            Refresh();  // `before`'s oldest message is gone
        }
        catch (FfiException e)
        {
            Error = ErrorText.For(e);
            RaiseChanged(ChatUpdateKind.Full);
        }
    }

    // Only one earlier page loads at a time; `loadingEarlier` stays set until that page is applied.
    bool loadingEarlier;
    public async Task LoadEarlierAsync()
    {
        string convId;
        string? before;
        long boundGeneration;
        bool markdownEnabled;
        bool isGroup;
        FfiMentionCandidate[] candidates;
        lock (stateGate)
        {
            // Only one page loads at a time. A second call while one is loading returns at once.
            if (loadingEarlier || IsDeleted || !HasEarlier) return;
            before = OldestShown;
            if (before == null) return;
            loadingEarlier = true;
            convId = Conversation.Id;
            markdownEnabled = MarkdownRenderingEnabled;
            isGroup = IsGroup;
            candidates = MentionCandidates;
            boundGeneration = bodyPlanGeneration;
        }
        try
        {
            HistoryPage page;
            Dictionary<(string Body, bool Deleted), ChatBodyPlan> nextPlans;
            try
            {
                // Body plans are pure, so they are built in the same background hop as the History call.
                (page, nextPlans) = await TrackBackgroundAsync(Task.Run(() =>
                {
                    var fetched = client.History(convId, before, PageSize);
                    // An empty revealed map is passed because none of the earlier messages can be
                    // revealed yet. The plans for messages already revealed stay in `bodyPlans`.
                    return (fetched, BuildBodyPlans(fetched.Messages, new Dictionary<string, Message>(),
                        markdownEnabled, isGroup, candidates));
                }));
            }
            catch (FfiException.UnknownConversation)
            {
                MarkDeleted();
                return;
            }
            catch (FfiException.UnknownMessage)
            {
                // `before` is gone; reload the timeline as a whole instead.
                ApplyRefreshSnapshot(await TrackBackgroundAsync(Task.Run(() =>
                    FetchRefreshSnapshot(ChatRefreshWork.Conversation | ChatRefreshWork.History))));
                return;
            }
            catch (FfiException e)
            {
                Error = ErrorText.For(e);  // mirrors `LoadEarlier`'s own FfiException arm above
                RaiseChanged(ChatUpdateKind.Full);
                return;
            }
            catch (ObjectDisposedException)
            {
                // The cached session was disposed while this awaited the fetch.
                return;
            }

            // Settings changed while the page was fetched: rebuild its plans on the new ones.
            bool plansStale;
            lock (stateGate)
            {
                if (IsDeleted) return;
                // Any bump of `bodyPlanGeneration` (a settings refresh or an applied full
                // snapshot) means the plans built in the background used the wrong Markdown flag
                // or mention candidates.
                plansStale = bodyPlanGeneration != boundGeneration;
                if (plansStale)
                {
                    markdownEnabled = MarkdownRenderingEnabled;
                    candidates = MentionCandidates;
                    boundGeneration = bodyPlanGeneration;
                }
            }
            if (plansStale)
                nextPlans = await TrackBackgroundAsync(Task.Run(() => BuildBodyPlans(page.Messages,
                    new Dictionary<string, Message>(), markdownEnabled, isGroup, candidates)));

            lock (stateGate)
            {
                if (IsDeleted) return;
                // The page is only prepended if the oldest shown message is still the one the
                // fetch started from. A refresh that replaced `messages` meanwhile would leave a
                // gap or an overlap, so the page is dropped instead.
                if (!string.Equals(OldestShown, before, StringComparison.Ordinal)) return;
                messages = page.Messages.Concat(messages).ToArray();
                HasEarlier = page.HasEarlier;
                if (page.Messages.Length > 0) PrependedEarlier = true;
                // If the generation moved again after the re-check above, the merged plans would
                // be built on outdated settings. In that case every plan is rebuilt from the new
                // timeline.
                if (bodyPlanGeneration == boundGeneration)
                {
                    // New plans are merged into the existing ones rather than replacing them,
                    // because the messages already shown keep their plans.
                    foreach (var (key, plan) in nextPlans) bodyPlans[key] = plan;
                }
                else
                    RebuildBodyPlansLocked();
            }
            RaiseChanged(ChatUpdateKind.Full);
        }
        finally
        {
            // This runs on every exit, including the early returns, so a failed or dropped page
            // never blocks the next `LoadEarlierAsync`.
            lock (stateGate) loadingEarlier = false;
        }
    }

    /// Updates only chat-owned work from one classified Rust event; unrelated events
    /// cause no work here.
    public void Handle(Event e)
    {
        if (IsDeleted) return;
        var work = ChatEventRouting.Classify(e, Conversation.Id, IsGroup);
        // Events classified as unrelated cause no FFI read at all.
        if (work == ChatRefreshWork.None) return;
        var snapshot = FetchRefreshSnapshot(work);
        ApplyRefreshSnapshot(snapshot);
    }

    void Refresh()
    {
        if (IsDeleted) return;
        var snapshot = FetchRefreshSnapshot(ChatRefreshWork.Conversation | ChatRefreshWork.History);
        ApplyRefreshSnapshot(snapshot);
    }

    public void Reload()
    {
        if (IsDeleted) return;
        // `Reload` re-reads the conversation only and keeps the current history page.
        var snapshot = FetchRefreshSnapshot(ChatRefreshWork.Conversation);
        ApplyRefreshSnapshot(snapshot);
    }

    /// Refreshes `MarkdownRenderingEnabled` from Rust settings and rebuilds
    /// `bodyPlans` on it, then raises the Full UI update so an already-open chat
    /// picks up the new rendering mode.
    public void RefreshMarkdownRendering()
    {
        if (IsDeleted) return;
        ReadMarkdownRenderingEnabled();
        lock (stateGate)
        {
            // The generation bump makes an earlier-page load that is in flight discard the plans
            // it built on the old flag.
            bodyPlanGeneration++;
            RebuildBodyPlansLocked();
        }
        RaiseChanged(ChatUpdateKind.Full);
    }

    void ReadMarkdownRenderingEnabled()
    {
        try { MarkdownRenderingEnabled = client.MarkdownRenderingEnabled(); }
        catch (FfiException) { }
    }

    void ReadConversation()
    {
        if (IsDeleted) return;
        // Reads through `Conversations()`, the same list the chat list itself uses.
        var conversation = client.Conversations().FirstOrDefault(c => c.Id == Conversation.Id);
        // If the conversation is missing from the list and the timeline is empty, clear the stale
        // last message and unread count. Otherwise keep the previous value.
        if (conversation != null) Conversation = conversation;
        else if (messages.Length == 0) Conversation = Conversation with { LastMessage = null, UnreadCount = 0 };

        contacts = client.Contacts();
        ownUserId = client.Identity()?.UserId;
        try { ownDisplayName = client.DisplayName(); }
        catch (FfiException) { ownDisplayName = null; }

        MentionCandidates = ChatMentionCandidates.Build(Conversation, contacts, ownDisplayName);

        // Re-read on every sync so a changed Markdown-rendering setting reaches open chats.
        ReadMarkdownRenderingEnabled();

        var contactId = Conversation.ContactId;
        Contact = contactId != null ? contacts.FirstOrDefault(c => c.Id == contactId) : null;

        // Only a group has proposals and relays; a direct chat never reads them.
        AdminVotes = IsGroup ? ReadVotes() : Array.Empty<AdminVote>();
        // `ReadVotes` may have marked the session deleted, so the remaining reads are skipped in
        // that case.
        InviteProposals = IsGroup && !IsDeleted ? ReadInviteProposals() : Array.Empty<GroupInviteProposal>();
        GroupRelays = IsGroup && !IsDeleted ? ReadGroupRelays() : Array.Empty<GroupRelay>();

        // `IsDeleted` is re-checked: a read above may have found the conversation gone.
        if (!IsDeleted)
        {
            ReadNotes();
            push.Refresh(Conversation.Id);
        }
    }

    void ReadNotes()
    {
        try
        {
            var describe = new Func<string, (string, bool)>(id => ChatNotes.Describe(id, Conversation, contacts, ownUserId));
            var warnings = new List<ChatNote>();
            warnings.AddRange(client.Refusals(Conversation.Id).Select(r => ChatNotes.Refusal(r, describe)));
            warnings.AddRange(client.Unreadable(Conversation.Id).Select(ChatNotes.Unreadable));
            WarningNotes = new Immutable<ChatNote>(warnings);
            DeviceNotes = client.LinkedDevices(Conversation.Id)
                .Select(note => new ChatNote(ChatNotes.ContactLinkedDevice(note, contacts)))
                .ToList();
        }
        catch (FfiException) { }
    }

    void ReadRevealed()
    {
        foreach (var id in revealed.Keys.ToList())
        {
            // A revealed entry is dropped once its message is gone or no longer Hidden. The others
            // are re-read so edits show up.
            if (!messages.Any(m => m.Id == id && m.Hidden)) { revealed.Remove(id); continue; }
            try
            {
                revealed[id] = client.RevealMessage(Conversation.Id, id);
            }
            catch (FfiException)
            {
                revealed.Remove(id);
            }
        }
    }

    AdminVote[] ReadVotes()
    {
        try { return client.AdminVotes(Conversation.Id); }
        catch (FfiException.UnknownConversation) { MarkDeleted(); return Array.Empty<AdminVote>(); }
        catch (FfiException e) { Error = ErrorText.For(e); return Array.Empty<AdminVote>(); }
    }

    GroupInviteProposal[] ReadInviteProposals()
    {
        try { return client.GroupInviteProposals(Conversation.Id); }
        catch (FfiException.UnknownConversation) { MarkDeleted(); return Array.Empty<GroupInviteProposal>(); }
        catch (FfiException e) { Error = ErrorText.For(e); return Array.Empty<GroupInviteProposal>(); }
    }

    GroupRelay[] ReadGroupRelays()
    {
        try { return client.GroupRelays(Conversation.Id); }
        catch (FfiException.UnknownConversation) { MarkDeleted(); return Array.Empty<GroupRelay>(); }
        catch (FfiException e) { Error = ErrorText.For(e); return Array.Empty<GroupRelay>(); }
    }

    /// Clears the last error without notifying observers.
    internal void ClearError() { Error = null; }
    internal void SetError(string message) { Error = message; RaiseChanged(ChatUpdateKind.Full); }
    internal void FinishCommand(bool refreshHistory, bool reloadConversation, string? error)
    {
        Error = error;
        // A history refresh also re-reads the conversation, so the branches below are
        // alternatives.
        if (refreshHistory) Refresh();
        else if (reloadConversation)
        {
            // No history page change, so only the conversation is read again.
            ChatRefreshSnapshot snapshot;
            snapshot = FetchRefreshSnapshot(ChatRefreshWork.Conversation);
            ApplyRefreshSnapshot(snapshot);
        }
        else if (!IsDeleted) RaiseChanged(ChatUpdateKind.Full);
    }

    internal void MarkDeletedLocally() => MarkDeleted();

    void MarkDeleted()
    {
        // Repeat calls do nothing, so observers are notified once.
        if (IsDeleted) return;
        lock (stateGate)
        {
            // Leave an open view a blank timeline; nothing can reopen this session.
            messages = Array.Empty<Message>();
            HasEarlier = false;
            HasNewBelow = false;
            ScrollToNewest = false;
            PrependedEarlier = false;
            revealed.Clear();
            bodyPlans.Clear();
            WarningNotes = Array.Empty<ChatNote>();
            DeviceNotes = Array.Empty<ChatNote>();
            AdminVotes = Array.Empty<AdminVote>();
            InviteProposals = Array.Empty<GroupInviteProposal>();
            GroupRelays = Array.Empty<GroupRelay>();
            Error = null;
            IsDeleted = true;
        }
        Board?.Reset();
        Files?.Reset();
        push.Reset();
        RaiseChanged(ChatUpdateKind.Full);
    }

    /// Records whether the view is at the newest edge. Reaching it clears the
    /// "new message below" indicator and, unless deferred, marks the newest message read.
    public void SetAtBottom(bool value)
    {
        bool cleared;
        lock (stateGate)
        {
            AtBottom = value;
            cleared = value && HasNewBelow;
            if (cleared) HasNewBelow = false;
        }
        if (cleared) RaiseChanged(ChatUpdateKind.Full);
        if (!DeferMarkReadToCaller) MarkReadIfSeen();
    }

    public void SetActive(bool value)
    {
        lock (stateGate) IsActive = value;
        if (!DeferMarkReadToCaller) MarkReadIfSeen();
    }

    /// Clears a consumed request to scroll to the newest message.
    public void DidScroll() => ScrollToNewest = false;

    /// Returns whether prepended history needs its viewport anchor repaired, then clears the
    /// fact.
    public bool ConsumePrependedEarlier()
    {
        lock (stateGate)
        {
            var changed = PrependedEarlier;
            PrependedEarlier = false;
            return changed;
        }
        // No notification: callers consume this themselves, in the same
        // synchronous turn as the rebind that needed to know.
    }

    /// Asks the view to show the newest message now. `ScrollToNewest` stays
    /// true until the view reports the scroll (`DidScroll`).
    public void RequestScrollToNewest()
    {
        ScrollToNewest = true;
        RaiseChanged(ChatUpdateKind.Full);
    }

    void MarkReadIfSeen()
    {
        // `AtBottom` starts false, so nothing is marked read at load until the view reports the
        // bottom. Pending and not-sent messages are never the read target.
        if (!AtBottom || !IsActive || Conversation.UnreadCount == 0) return;
        if (messages.LastOrDefault(m => !m.Pending && !m.NotSent) is not Message last) return;
        try { client.MarkRead(Conversation.Id, last.Id); }
        catch (FfiException e) { Error = ErrorText.For(e); RaiseChanged(ChatUpdateKind.Full); return; }
        // Re-read the conversation so `UnreadCount` drops to what the core now holds.
        ReadConversation();  // refresh unread for reconciliation.
        RaiseChanged(ChatUpdateKind.Full);
        MarkedRead?.Invoke();
    }

    // --- Commands --------------------------------------------------------

    // Composer text enters Rust exactly: empty, whitespace-only, and control-containing
    // strings are legal ordinary messages, with CRLF/CR normalized to LF.
    public Task<bool> Send(string text)
    {
        var normalized = ComposerInput.NormalizeLineEndings(text);
        return Perform(() => client.SendMessage(Conversation.Id, normalized));
    }

    public Task<bool> Edit(Message message, string text)
    {
        var normalized = ComposerInput.NormalizeLineEndings(text);
        return Perform(() => client.EditMessage(Conversation.Id, message.Id, normalized));
    }

    public Task<bool> Delete(Message message) =>
        Perform(() => client.DeleteMessage(Conversation.Id, message.Id));

    public Task<bool> ResendNotSent(Message message) =>
        Perform(() => client.ResendNotSentMessage(Conversation.Id, message.Id));

    public Task<bool> SendAgain(Message message) =>
        Perform(() => client.SendAgainMessage(Conversation.Id, message.Id));

    public Task<bool> DismissNotSent(Message message) =>
        Perform(() => client.DismissNotSentMessage(Conversation.Id, message.Id));

    public Task<bool> React(Message message, string emoji) =>
        Perform(() => client.React(Conversation.Id, message.Id, emoji));

    public Task<bool> RemoveReaction(Message message, string emoji) =>
        Perform(() => client.RemoveReaction(Conversation.Id, message.Id, emoji));

    /// Whether the user has already reacted with `reaction`'s emoji -- used by
    /// `ToggleReaction` below to pick react vs un-react.
    /// Reaction author identity, not display-name equality.
    public bool ReactedByMe(Reaction reaction)
    {
        // The member flagged `IsMe` is preferred, with the identity's user id as the fallback.
        string? ownId = Conversation.Members.FirstOrDefault(m => m.IsMe)?.UserId ?? ownUserId;
        // Matching is on user id. A missing own id counts as not reacted.
        return ownId != null && reaction.UserIds.Contains(ownId);
    }

    public Task<bool> ToggleReaction(Message message, Reaction reaction) =>
        ReactedByMe(reaction) ? RemoveReaction(message, reaction.Emoji) : React(message, reaction.Emoji);

    public bool Reveal(TimelineEntry entry)
    {
        Error = null;
        try
        {
            lock (stateGate)
            {
                foreach (var m in entry.Messages)
                    revealed[m.Id] = client.RevealMessage(Conversation.Id, m.Id);
                RebuildBodyPlansLocked();
            }
            // Focus moves to the expanded entry only after every message in it was revealed.
            Focus = new FocusRequest(entry.First.Id, true);
        }
        catch (FfiException e)
        {
            Error = ErrorText.For(e);
            RaiseChanged(ChatUpdateKind.Full);
            return false;
        }
        RaiseChanged(ChatUpdateKind.Full);
        return true;
    }

    public void Hide(Message message)
    {
        lock (stateGate) revealed.Remove(message.Id);
        Focus = new FocusRequest(message.Id, false);
        RaiseChanged(ChatUpdateKind.Full);
    }

    /// Where the keyboard focus should land once the timeline has rebuilt: on a just-revealed
    /// entry, or on the collapsed entry again after one is hidden.
    public FocusRequest? Focus { get; private set; }

    /// `Timeline`'s current row index for `Focus`, or `null` once it no longer resolves to
    /// anything.
    public int? FocusRow()
    {
        var request = Focus;
        if (request == null) return null;
        var rows = Timeline.ToList();
        // After a reveal, look for the expanded row that starts with the message. After a hide,
        // look for the collapsed row that contains it.
        var i = rows.FindIndex(e => !request.OnHideLink
            ? e.Collapsed && e.Messages.Any(m => m.Id == request.MessageId)
            : !e.Collapsed && e.First.Id == request.MessageId);
        if (i < 0)
        {
            // A request that no longer resolves is dropped, so it is not retried on every rebuild.
            Focus = null;
            return null;
        }
        return i;
    }

    public void FocusTaken() => Focus = null;

    /// Sets the mirrored push-notification state; false on failure, with `Error` set.
    public bool SetConversationPushEnabled(bool enabled)
    {
        // Returns false without setting `Error` when the conversation is deleted or shows no push
        // control.
        if (IsDeleted || !ShowsConversationPush) return false;
        Error = null;
        var ok = push.SetEnabled(Conversation.Id, enabled, ShowsConversationPush);
        if (!ok)
        {
            Error = push.Error;  // preserved for the Settings caller
        }
        RaiseChanged(ChatUpdateKind.Full);
        return ok;
    }

    /// <summary>
    /// The ignore calls are synchronous, so they are wrapped in a task for `Perform`.
    /// </summary>
    public Task<bool> Ignore(string userId) => Perform(() => Task.Run(() => client.IgnoreUser(userId)));
    public Task<bool> StopIgnoring(string userId) => Perform(() => Task.Run(() => client.UnignoreUser(userId)));

    /// Runs a send/edit/react FFI command, then syncs the UI from a background refresh.
    internal async Task<bool> Perform(Func<Task> command, Func<FfiException, string?>? errorFor = null)
    {
        Error = null;
        try
        {
            await TrackBackgroundAsync(command());
        }
        catch (FfiException e)
        {
            // Command-specific wording can explain missing permission without moving policy to WinUI.
            Error = errorFor?.Invoke(e) ?? ErrorText.For(e);
            // A membership-boundary failure means the core state may have changed under this
            // session; re-read the conversation before publishing.
            ChatRefreshSnapshot snapshot;
            // These failures mean membership or contact state may have changed, so the
            // conversation is re-read. Other errors only publish the message.
            if (e is FfiException.NotAMember or FfiException.NotAContact
                or FfiException.NotAnAdmin or FfiException.Ignored)
            {
                snapshot = await TrackBackgroundAsync(
                    Task.Run(() => FetchRefreshSnapshot(ChatRefreshWork.Conversation)));
                ApplyRefreshSnapshot(snapshot);
            }
            else RaiseChanged(ChatUpdateKind.Full);
            return false;
        }
        // One read builds the complete next timeline; the UI commits after it.
        var committed = await TrackBackgroundAsync(
            Task.Run(() => FetchRefreshSnapshot(ChatRefreshWork.Conversation | ChatRefreshWork.History)));
        ApplyRefreshSnapshot(committed);
        return true;
    }

    /// Waits for every tracked background operation; their failures are ignored here.
    internal async Task DrainInFlightAsync()
    {
        Task[] snapshot;
        lock (stateGate) snapshot = inFlightOps.ToArray();
        if (snapshot.Length == 0) return;
        // `ConfigureAwait(false)` avoids resuming on the caller's context. Faults and
        // cancellations of the drained operations are swallowed.
        try { await Task.WhenAll(snapshot).ConfigureAwait(false); }
        catch (Exception) { }
    }

    Task TrackBackgroundAsync(Task op)
    {
        // A completed task is not tracked, because `DrainInFlightAsync` would have nothing to wait
        // for.
        if (op.IsCompleted) return op;
        lock (stateGate) inFlightOps.Add(op);
        // The continuation removes the task from `inFlightOps` under `stateGate`. It runs on the
        // default scheduler, not the caller's context, and the session is passed as state so the
        // lambda can stay static.
        op.ContinueWith(static (t, state) =>
        {
            var session = (ChatSession)state!;
            lock (session.stateGate) session.inFlightOps.Remove(t);
        }, this, System.Threading.CancellationToken.None,
           TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        return op;
    }

    Task<T> TrackBackgroundAsync<T>(Task<T> op)
    {
        // The generic overload tracks the same task and hands back the typed one, so callers can
        // still await its result.
        TrackBackgroundAsync((Task)op);
        return op;
    }

    // Body plans are keyed by immutable text and Deleted flag. stateGate only protects the dictionary.
    Dictionary<(string Body, bool Deleted), ChatBodyPlan> bodyPlans = new();
    public ChatBodyPlan BodyPlanFor(Message message)
    {
        // A miss builds a plan on the current settings without storing it. The dictionary only
        // changes by whole rebuilds or merges.
        lock (stateGate)
            if (bodyPlans.TryGetValue((message.Body, message.Deleted), out var existing)) return existing;
        return ChatBodyPlan.Build(message.Body, message.Deleted,
            MarkdownRenderingEnabled, IsGroup, MentionCandidates);
    }

    /// Arguments for a read-only timeline refresh.
    internal sealed record ChatFetchInput(bool IsDeleted, Conversation Conversation,
        Message[] Messages, string? OldestShown, string? NewestReadableId,
        IReadOnlyList<string> RevealedIds,
        IReadOnlyDictionary<string, Message> RevealedSnapshot,
        bool AtBottom, bool IsActive, bool MarkdownRenderingEnabled);

    // Captures exactly the state one refresh needs, under stateGate.
    ChatFetchInput CaptureFetchInput()
    {
        lock (stateGate)
        {
            // `messages` is only ever replaced, never written element by element, so the captured
            // array stays consistent. The revealed map is copied because it is mutated in place.
            return new ChatFetchInput(IsDeleted, Conversation, messages,
                messages.FirstOrDefault(m => !m.Pending && !m.NotSent)?.Id,
                messages.LastOrDefault(m => !m.Pending && !m.NotSent)?.Id,
                revealed.Keys.ToArray(),
                new Dictionary<string, Message>(revealed, StringComparer.Ordinal),
                AtBottom, IsActive, MarkdownRenderingEnabled);
        }
    }

    /// Builds a snapshot from captured state only; the results are applied later in one
    /// locked step.
    internal ChatRefreshSnapshot FetchRefreshSnapshot(ChatRefreshWork work,
        System.Threading.CancellationToken ct = default)
    {
        var input = CaptureFetchInput();
        // Returning `Empty` makes the apply step a no-op. No FFI read runs for a deleted session
        // or for no work.
        if (input.IsDeleted || work == ChatRefreshWork.None)
            return ChatRefreshSnapshot.Empty(work);
        ct.ThrowIfCancellationRequested();

        var convId = input.Conversation.Id;
        var loadHistory = work.HasFlag(ChatRefreshWork.History);
        // A history refresh always implies a conversation read, because the body plans and the
        // unread state depend on it.
        var loadConversation = work.HasFlag(ChatRefreshWork.Conversation) || loadHistory;
        var loadMarkRead = work.HasFlag(ChatRefreshWork.MarkRead);
        // Presence is read on its own only when no full conversation read happens, since that read
        // already covers presence.
        var loadPresence = !loadConversation && work.HasFlag(ChatRefreshWork.Presence);
        // Mark-read is sent on its own only when no conversation read was requested. It then
        // switches `loadConversation` on so the new unread count is read back.
        var sendMarkReadIndividually = !loadHistory && !loadConversation && loadMarkRead;

        HistoryPage? page = null;
        bool hasFullConversation = false;
        Conversation? updatedConversation = null;
        IReadOnlyList<Contact>? updatedContacts = null;
        Contact? updatedContact = null;
        Dictionary<string, Message>? revealedSnapshot = null;
        bool markedRead = false;
        string? conversationError = null;
        string? nextOwnUserId = null;
        string? ownDisplayName = null;
        FfiMentionCandidate[]? mentionCandidates = null;
        bool nextMarkdownEnabled = input.MarkdownRenderingEnabled;
        AdminVote[]? adminVotes = null;
        GroupInviteProposal[]? inviteProposals = null;
        GroupRelay[]? groupRelays = null;
        IReadOnlyList<ChatNote>? warningNotes = null;
        IReadOnlyList<ChatNote>? deviceNotes = null;
        bool? pushEnabled = null;
        Dictionary<(string Body, bool Deleted), ChatBodyPlan>? nextBodyPlans = null;

        if (loadHistory)
        {
            HistoryPage fetchedPage;
            try
            {
                // Refresh from the oldest shown message so the earlier pages already loaded are
                // kept.
                var tailId = input.OldestShown;
                if (tailId != null)
                {
                    try
                    {
                        fetchedPage = client.HistorySince(convId, tailId);
                    }
                    catch (FfiException.UnknownMessage)
                    {
                        // The oldest shown message is gone. Fall back to the newest page, which
                        // drops the earlier pages.
                        fetchedPage = client.History(convId, null, PageSize);
                    }
                }
                else
                {
                    fetchedPage = client.History(convId, null, PageSize);
                }
            }
            catch (FfiException.UnknownConversation)
            {
                return ChatRefreshSnapshot.DeletedSnapshot(work);
            }
            catch (FfiException e)
            {
                return ChatRefreshSnapshot.ErrorSnapshot(work, ErrorText.For(e));
            }
            ct.ThrowIfCancellationRequested();
            page = fetchedPage;
            // Reveal state is re-read against the new page, so entries whose message left the page
            // or stopped being Hidden are skipped.
            revealedSnapshot = ReadRevealedSnapshot(convId, fetchedPage.Messages, input.RevealedIds);
        }
        else if (sendMarkReadIndividually && input.AtBottom && input.IsActive
            && input.Conversation.UnreadCount > 0)
        {
            // Mark read first, so the conversation read below already reflects it.
            var target = input.NewestReadableId;
            if (target != null)
            {
                try
                {
                    client.MarkRead(convId, target);
                    markedRead = true;
                    loadConversation = true;
                }
                catch (FfiException e)
                {
                    return ChatRefreshSnapshot.ErrorSnapshot(work, ErrorText.For(e));
                }
            }
        }

        if (loadConversation)
        {
            ct.ThrowIfCancellationRequested();
            Conversation? box = client.Conversations().FirstOrDefault(c => c.Id == convId);
            // The mark-read target and the body plans follow the freshly fetched page when there
            // is one, else the timeline as captured.
            Message[] effectiveMessages = page?.Messages ?? input.Messages;
            // This covers mark-read for a history refresh, and for a mark-read request that the
            // individual path above did not send. That happens when conversation work was also
            // requested, or when there was no readable target.
            if ((loadHistory || (loadMarkRead && !markedRead))
                && input.AtBottom && input.IsActive && box != null
                && box.UnreadCount > 0)
            {
                var last = effectiveMessages.LastOrDefault(m => !m.Pending && !m.NotSent);
                if (last != null)
                {
                    try
                    {
                        client.MarkRead(convId, last.Id);
                        markedRead = true;  // only when the FFI call succeeds
                        // Re-read after marking so `UnreadCount` reflects the new read position.
                        box = client.Conversations().FirstOrDefault(c => c.Id == convId);
                    }
                    catch (FfiException e) { conversationError = ErrorText.For(e); }
                }
            }

            // The conversation missing from the list while the timeline is empty means it has no
            // messages, so the last message and unread count are cleared. If it is missing but
            // messages remain, the previous conversation is kept.
            if (box != null) updatedConversation = box;
            else if (effectiveMessages.Length == 0)
                updatedConversation = input.Conversation with { LastMessage = null, UnreadCount = 0 };

            var effectiveConversation = updatedConversation ?? input.Conversation;
            updatedContacts = client.Contacts();
            nextOwnUserId = client.Identity()?.UserId;
            try { ownDisplayName = client.DisplayName(); }
            catch (FfiException) { ownDisplayName = null; }
            mentionCandidates = ChatMentionCandidates.Build(effectiveConversation, updatedContacts, ownDisplayName);
            try { nextMarkdownEnabled = client.MarkdownRenderingEnabled(); }
            catch (FfiException) { }
            var cid = effectiveConversation.ContactId;
            updatedContact = cid != null ? updatedContacts.FirstOrDefault(c => c.Id == cid) : null;

            if (effectiveConversation.IsGroup)
            {
                // Any of the three group reads can find the conversation gone, which turns the
                // whole snapshot into a delete. Otherwise only the first error message is kept.
                var (votes, deleted, votesError) = TryReadGroupItems(() => client.AdminVotes(convId));
                if (deleted) return ChatRefreshSnapshot.DeletedSnapshot(work);
                adminVotes = votes;
                conversationError ??= votesError;
                var (invites, deletedInv, invitesError) = TryReadGroupItems(() => client.GroupInviteProposals(convId));
                if (deletedInv) return ChatRefreshSnapshot.DeletedSnapshot(work);
                inviteProposals = invites;
                conversationError ??= invitesError;
                var (relays, deletedRel, relaysError) = TryReadGroupItems(() => client.GroupRelays(convId));
                if (deletedRel) return ChatRefreshSnapshot.DeletedSnapshot(work);
                groupRelays = relays;
                conversationError ??= relaysError;
            }
            else
            {
                adminVotes = Array.Empty<AdminVote>();
                inviteProposals = Array.Empty<GroupInviteProposal>();
                groupRelays = Array.Empty<GroupRelay>();
            }

            try
            {
                var describe = new Func<string, (string, bool)>(id =>
                    ChatNotes.Describe(id, effectiveConversation, updatedContacts, nextOwnUserId));
                var warnings = new List<ChatNote>();
                warnings.AddRange(client.Refusals(convId).Select(r => ChatNotes.Refusal(r, describe)));
                warnings.AddRange(client.Unreadable(convId).Select(ChatNotes.Unreadable));
                warningNotes = new Immutable<ChatNote>(warnings);
                deviceNotes = client.LinkedDevices(convId)
                    .Select(note => new ChatNote(ChatNotes.ContactLinkedDevice(note, updatedContacts)))
                    .ToList();
            }
            catch (FfiException) { }

            // Push state is read with the rest, and applied only in a full-conversation snapshot.
            pushEnabled = push.ReadEnabled(convId);

            ct.ThrowIfCancellationRequested();
            var resolvedRevealedSnapshot = revealedSnapshot ?? input.RevealedSnapshot;
            nextBodyPlans = BuildBodyPlans(effectiveMessages, resolvedRevealedSnapshot,
                nextMarkdownEnabled, effectiveConversation.IsGroup, mentionCandidates);
            hasFullConversation = true;
        }
        else if (loadPresence)
        {
            ct.ThrowIfCancellationRequested();
            var box = client.Conversations().FirstOrDefault(c => c.Id == convId);
            updatedContacts = client.Contacts();
            updatedConversation = box ?? input.Conversation;
            var cid = updatedConversation.ContactId;
            updatedContact = cid != null ? updatedContacts.FirstOrDefault(c => c.Id == cid) : null;
        }

        (bool? on, string? err)? boardRelay = null;
        // The pane reads run only when their work flag is set and the pane exists, which means a
        // group.
        if (work.HasFlag(ChatRefreshWork.BoardRelay) && Board != null)
            boardRelay = Board.ReadAlwaysOnRelayForApply();

        FilesSession.SnapshotFetch? filesSnapshot = null;
        if (work.HasFlag(ChatRefreshWork.Files) && Files != null)
            filesSnapshot = Files.ReadSnapshotForApply();

        return new ChatRefreshSnapshot(work, false, false, null,
            page?.Messages, page?.HasEarlier ?? false, revealedSnapshot,
            hasFullConversation, updatedConversation, updatedContacts, updatedContact,
            nextOwnUserId, ownDisplayName, mentionCandidates,
            nextMarkdownEnabled, adminVotes, inviteProposals, groupRelays,
            warningNotes, deviceNotes, pushEnabled,
            nextBodyPlans, conversationError, markedRead, boardRelay, filesSnapshot);
    }

    /// Publishes one coherent snapshot under stateGate, doing no FFI reads itself.
    internal void ApplyRefreshSnapshot(ChatRefreshSnapshot snapshot)
    {
        // Order matters here: a delete wins over an error, and an error-only snapshot publishes
        // nothing else.
        if (IsDeleted || snapshot.Ignored) return;
        if (snapshot.Deleted)
        {
            MarkDeleted();
            return;
        }
        if (snapshot.ErrorOnly is string err)
        {
            Error = err;
            RaiseChanged(ChatUpdateKind.Full);
            return;
        }

        lock (stateGate)
        {
            if (snapshot.HistoryMessages is { } nextMessages)
            {
                // Remember the newest visible row before the swap. A different newest row
                // afterwards is what counts as a new arrival.
                var before = messages.LastOrDefault(m => !m.Hidden);
                messages = nextMessages;
                HasEarlier = snapshot.HasEarlier;
                // An empty timeline cancels any pending scroll or "new below" indicator.
                if (messages.Length == 0)
                {
                    HasNewBelow = false;
                    ScrollToNewest = false;
                }

                if (snapshot.Revealed is { } r)
                {
                    foreach (var id in revealed.Keys.ToList())
                    {
                        // A revealed entry survives only while its message is still present and
                        // Hidden. Only the ones the background read re-fetched are updated.
                        if (!messages.Any(m => m.Id == id && m.Hidden))
                        {
                            revealed.Remove(id);
                            continue;
                        }
                        if (r.TryGetValue(id, out var m)) revealed[id] = m;
                    }
                }

                // The newest visible row changed. Scroll to it if it is my own message, if the
                // view is already at the bottom, or if there was no earlier row. Otherwise only
                // flag "new below".
                if (messages.LastOrDefault(m => !m.Hidden) is { } last && last.Id != before?.Id)
                {
                    if (last.FromMe || AtBottom || before == null) ScrollToNewest = true;
                    else HasNewBelow = true;
                }
            }

            if (snapshot.Conversation is { } conversation)
                Conversation = conversation;
            // `Contact` is only replaced together with `contacts`, so the two always come from the
            // same read.
            if (snapshot.Contacts is { } nextContacts)
            {
                contacts = nextContacts;
                Contact = snapshot.Contact;
            }

            // Only a full conversation read replaces identity, settings, group lists and plans. A
            // presence-only snapshot leaves them as they are.
            if (snapshot.HasFullConversation)
            {
                ownUserId = snapshot.OwnUserId;
                ownDisplayName = snapshot.OwnDisplayName;
                MentionCandidates = snapshot.MentionCandidates
                    ?? Array.Empty<FfiMentionCandidate>();
                MarkdownRenderingEnabled = snapshot.MarkdownRenderingEnabled;
                // Bump the generation so an in-flight `LoadEarlierAsync` rebuilds its page's plans
                // on these settings.
                bodyPlanGeneration++;
                AdminVotes = snapshot.AdminVotes ?? Array.Empty<AdminVote>();
                InviteProposals = snapshot.InviteProposals ?? Array.Empty<GroupInviteProposal>();
                GroupRelays = snapshot.GroupRelays ?? Array.Empty<GroupRelay>();
                if (snapshot.WarningNotes is { } warningNotes)
                    WarningNotes = warningNotes;
                if (snapshot.DeviceNotes is { } deviceNotes)
                    DeviceNotes = deviceNotes;
                push.ApplyEnabled(snapshot.PushEnabled);
                // Notes are only replaced when their read succeeded, so a failed read keeps the
                // previous notes.
                if (snapshot.BodyPlans is { } nextPlans)
                    bodyPlans = nextPlans;
                if (snapshot.ConversationError is { } conversationError)
                    Error = conversationError;
            }
        }

        // Pane updates and notifications run outside the lock; observers may run synchronously.
        if (snapshot.BoardRelay is { } br)
            Board?.ApplyAlwaysOnRelay(br);

        if (snapshot.Work.HasFlag(ChatRefreshWork.BoardFull))
            Board?.Refresh();

        if (snapshot.FilesSnapshot is { } fs)
            Files?.ApplySnapshot(fs);

        // A pure `MarkRead` work item that marked nothing and hit no error changed nothing
        // visible, so no notification is raised.
        if (ChatEventRouting.UpdateKindFor(snapshot.Work) is { } kind
            && !(snapshot.Work == ChatRefreshWork.MarkRead && !snapshot.MarkedRead
            && snapshot.ConversationError == null))
            RaiseChanged(kind);

        // `MarkedRead` fires after the change notification, so its handlers see the updated unread
        // state.
        if (snapshot.MarkedRead) MarkedRead?.Invoke();
        if (snapshot.Work.HasFlag(ChatRefreshWork.InvalidateGroupRelays) && IsGroup)
            GroupRelaysInvalidated?.Invoke();
    }

    /// Background half of a reveal-state sync: re-reads a message only if it's still Hidden;
    /// `ApplyRefreshSnapshot` then accepts only a still-Hidden entry.
    Dictionary<string, Message> ReadRevealedSnapshot(string conversationId, Message[] currentMessages,
        IReadOnlyList<string> revealedIds)
    {
        var result = new Dictionary<string, Message>(StringComparer.Ordinal);
        foreach (var id in revealedIds)
        {
            if (!currentMessages.Any(m => m.Id == id && m.Hidden)) continue;
            try { result[id] = client.RevealMessage(conversationId, id); }
            catch (FfiException) { }
        }
        return result;
    }

    // Reads one group-only list, classifying a vanished conversation apart from other failures.
    static (T[] Items, bool ConversationDeleted, string? ErrorText) TryReadGroupItems<T>(Func<T[]> read)
    {
        // A vanished conversation is reported apart from other failures, because it turns the
        // snapshot into a delete, not an error.
        try { return (read(), false, null); }
        catch (FfiException.UnknownConversation) { return (Array.Empty<T>(), true, null); }
        catch (FfiException e) { return (Array.Empty<T>(), false, ErrorText.For(e)); }
    }

    static Dictionary<(string Body, bool Deleted), ChatBodyPlan> BuildBodyPlans(
        IReadOnlyList<Message> currentMessages, IReadOnlyDictionary<string, Message> currentRevealed,
        bool markdownEnabled, bool isGroup, FfiMentionCandidate[] candidates)
    {
        // Plans are shared by (Body, Deleted). For example, 50 messages with three identical "ok"
        // bodies produce 48 plans.
        var plans = new Dictionary<(string, bool), ChatBodyPlan>(currentMessages.Count);
        void AddPlan(Message message)
        {
            var key = (message.Body, message.Deleted);
            if (!plans.ContainsKey(key))
                plans[key] = ChatBodyPlan.Build(message.Body, message.Deleted,
                    markdownEnabled, isGroup, candidates);
        }

        for (var i = 0; i < currentMessages.Count; i++)
        {
            AddPlan(currentMessages[i]);
        }
        // Revealed messages carry a different body from their hidden placeholder, so they need
        // plans of their own.
        foreach (var message in currentRevealed.Values)
        {
            AddPlan(message);
        }
        return plans;
    }

    void RebuildBodyPlansLocked()
    {
        bodyPlans = BuildBodyPlans(messages, revealed, MarkdownRenderingEnabled, IsGroup, MentionCandidates);
    }

    // `Updated` carries the kind of change; `Changed` is raised for every change.
    void RaiseChanged(ChatUpdateKind kind)
    {
        // `Updated` always fires before `Changed`.
        Updated?.Invoke(kind);
        Changed?.Invoke();
    }

    /// One finished read prepared away from every session/view mutation.
    internal sealed record ChatRefreshSnapshot(ChatRefreshWork Work, bool Ignored, bool Deleted,
        string? ErrorOnly, Message[]? HistoryMessages, bool HasEarlier,
        Dictionary<string, Message>? Revealed,
        bool HasFullConversation, Conversation? Conversation, IReadOnlyList<Contact>? Contacts,
        Contact? Contact, string? OwnUserId, string? OwnDisplayName,
        FfiMentionCandidate[]? MentionCandidates, bool MarkdownRenderingEnabled,
        IReadOnlyList<AdminVote>? AdminVotes, IReadOnlyList<GroupInviteProposal>? InviteProposals,
        IReadOnlyList<GroupRelay>? GroupRelays, IReadOnlyList<ChatNote>? WarningNotes, IReadOnlyList<ChatNote>? DeviceNotes,
        bool? PushEnabled, Dictionary<(string Body, bool Deleted), ChatBodyPlan>? BodyPlans,
        string? ConversationError, bool MarkedRead,
        (bool? On, string? Error)? BoardRelay,
        FilesSession.SnapshotFetch? FilesSnapshot)
    {
        /// <summary>
        /// `Empty` is flagged `Ignored`, so `ApplyRefreshSnapshot` does nothing with it. The other
        /// fields are placeholders. `DeletedSnapshot` and `ErrorSnapshot` clear `Ignored` so their
        /// one flag is applied.
        /// </summary>
        public static ChatRefreshSnapshot Empty(ChatRefreshWork work) => new(
            work, true, false, null, null, false, null,
            false, null, null, null, null, null, null,
            true, null, null, null, null, null, null,
            null, null, false, null, null);

        public static ChatRefreshSnapshot DeletedSnapshot(ChatRefreshWork work) =>
            Empty(work) with { Ignored = false, Deleted = true };

        public static ChatRefreshSnapshot ErrorSnapshot(ChatRefreshWork work, string error) =>
            Empty(work) with { Ignored = false, ErrorOnly = error };
    }
}

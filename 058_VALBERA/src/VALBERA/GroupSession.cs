using uniffi.valbera_ffi;

namespace Valbera;

/// The group chat's one session, shared with the chat window. It owns the
/// group operations on top of `ChatSession`.
internal sealed class GroupSession
{
    internal const string TheGroupIsAlreadyCalledThat = "The group is already called that.";

    public ChatSession Chat => chat;

    public Conversation Conversation => Chat.Conversation;

    /// The group-relay drop-down's state (`GroupRelaysModel`), built from the
    /// session's already-subscribed group-relay answer. Lifetime = the session's.
    public GroupRelaysModel Relays { get; }

    public GroupSession(Client client, ChatSession chat, ConversationDeleter? deleter = null)
    {
        this.client = client;
        this.chat = chat;
        this.deleter = deleter ?? new ConversationDeleter();
        Relays = new GroupRelaysModel(new ClientGroupRelayControl(client),
            chat.Conversation.Id, chat.GroupRelays);
    }

    private readonly Client client;
    private readonly ChatSession chat;
    private readonly ConversationDeleter deleter;
    private bool busy;

    // This session's own read of the re-add code's offered + open list.
    internal ReaddCodeScreen Readd { get; } = new();

    /// A note to show above the member list after the last action — how the
    /// result read, refusals included. `null` to add nothing.
    public string? Notice { get; private set; }

    /// How many actions have been started — a caller's check that a command it
    /// fired off has moved this on before it reports whatever the screen holds.
    public int Ran { get; private set; }

    /// The reason the last rename was refused, above its field. Valid until the
    /// next rename or action.
    public string? NameProblem { get; private set; }

    /// Whether a command is in flight — a second one is refused while the first runs.
    public bool IsBusy => busy;

    /// Raised whenever `IsBusy` changes, on the thread that did it — the page
    /// redraws the verbs it greys while one is running.
    public event Action? BusyChanged;

    /// <summary>
    /// Admin role alone isn't enough; the chat must also be writable.
    /// </summary>
    public bool IsAdmin => Chat.CanWrite && Conversation.MyRole == MemberRole.Admin;

    /// Whether this member may put people up for proposal.
    public bool CanProposeInvite => GroupWording.CanProposeInvite(Conversation);

    /// The open proposals, read off the session.
    public IReadOnlyList<GroupInviteProposal> InviteProposals => Chat.InviteProposals;

    /// A member's name, worn or a trimmed key — one meaning across every group verb.
    public string NameOf(string userId) => GroupWording.NameOf(userId, Conversation, client.Contacts());

    /// This device's own profile name. Empty when unset or when the daemon
    /// can't answer.
    public string OwnDisplayName()
    {
        // A null name and a daemon failure both read as empty.
        try { return client.DisplayName() ?? ""; }
        catch (FfiException) { return ""; }
    }

    /// Whether someone is in this user's contacts.
    public bool IsContact(string userId) => client.Contacts().Any(c => c.Id == userId);

    /// The members still pending, each with the name to show for them.
    public IReadOnlyList<(string Id, string Name)> PendingMembers =>
        [.. Conversation.PendingMembers.Select(id => (id, NameOf(id)))];

    /// The contacts this member may put up for membership — not in it already.
    public IReadOnlyList<Contact> Candidates()
    {
        // Member ids go into a set so each contact is checked against it once.
        var members = Conversation.Members.Select(m => m.UserId).ToHashSet();
        return [.. client.Contacts().Where(c => !members.Contains(c.Id))];
    }

    /// The contacts this member may put up for proposal.
    public IReadOnlyList<Contact> ProposalCandidates() =>
        GroupWording.ProposalCandidates(Conversation, Chat.InviteProposals, client.Contacts());

    /// The note naming the members whose join failed, or `null` when there are none.
    public string? JoinFailedNotice
    {
        get
        {
            // Direct conversations never get this notice, and neither does a group with no failed
            // joins.
            if (!Conversation.IsGroup || Conversation.JoinFailed.Length == 0)
            {
                return null;
            }
            var names = new List<string>();
            names.AddRange(Conversation.JoinFailed.Select(NameOf));
            return GroupWording.JoinFailed(names);
        }
    }

    /// The group's own rejoin waiting, worn (`GroupWording.RejoinVersionNote`);
    /// `null` when none is waiting.
    public string? RejoinVersionNote => GroupWording.RejoinVersionNote(Conversation.RejoinVersion);

    /// Own computer-relay availability: this client serves a relay
    /// (`RelaySettings().Serve`), or already runs at least one of its own
    /// (`OwnComputerRelays()` non-empty).
    public static bool HasOfferableComputerRelay(Client client)
    {
        try
        {
            // The second read is skipped when the client already serves. A failure in either read
            // counts as no relay.
            return client.RelaySettings().Serve || client.OwnComputerRelays().Length != 0;
        }
        catch (FfiException)
        {
            return false;
        }
    }

    /// A new group; others fail one at a time to say who and why.
    public static async Task<(Conversation Group, string? Notice)> Create(
        Client client, string name, IEnumerable<string> contactIds, bool offerComputerRelay = false)
    {
        // The name is trimmed here. Invitees are added only after the group exists, each one
        // separately.
        var group = client.CreateGroup(name.Trim());
        var contacts = client.Contacts();
        var failures = new List<string>();
        // This device's own or served computer relay, offered before any
        // invitee. A failure here surfaces the same way any other add failure
        // does, rather than blocking the rest.
        if (offerComputerRelay)
        {
            try
            {
                // Only an own or served relay is offered, and only the first such candidate. With
                // none, nothing is offered and nothing is reported.
                var candidate = (await client.OfferableGroupRelays(group.Id))
                    .FirstOrDefault(c => c.Source is GroupRelaySource.OwnComputer or GroupRelaySource.ThisDevice);
                if (candidate is not null)
                {
                    await client.OfferGroupRelay(group.Id, candidate.RelayAddress);
                }
            }
            catch (FfiException error)
            {
                failures.Add("Group relays: " + ErrorText.For(error));
            }
        }
        foreach (var id in contactIds)
        {
            try
            {
                await client.AddToGroup(group.Id, id, false, false);
            }
            catch (FfiException error)
            {
                // For a contact no longer in the list, the name falls back to the id's first 8
                // characters. An id shorter than 8 is used whole, so "abc" stays "abc".
                string contactName = contacts.FirstOrDefault(c => c.Id == id)?.Name
                    ?? id[..Math.Min(8, id.Length)];
                failures.Add($"{contactName}: {ErrorText.For(error)}");
            }
        }
        // The group is re-read after the adds so the members and relay are reflected. The fresh
        // group from `CreateGroup` is the fallback when the list lacks it.
        var saved = client.Conversations().FirstOrDefault(c => c.Id == group.Id) ?? group;
        // Failures are joined with spaces into one sentence, for example "Ana: <reason> Group
        // relays: <reason>".
        return (saved, failures.Count == 0
            ? null
            : $"The group was made, but not everyone could be added. {string.Join(" ", failures)} You can add them from the group's page.");
    }

    /// Add one contact — true when the add succeeded.
    public async Task<bool> AddMember(Contact contact, bool shareHistory,
        bool shareBoardHistory = false, bool shareFilesHistory = false) =>
        (await AddMembers([new AddMemberTarget(contact.Id, contact.Name)],
            shareHistory, shareBoardHistory, shareFilesHistory)).SucceededAny;

    /// Add several contacts, each with the chat's, the board's and the files'
    /// history grants passed straight through.
    public Task<AddMembersResult> AddMembers(
        IReadOnlyList<AddMemberTarget> targets, bool shareHistory,
        bool shareBoardHistory = false, bool shareFilesHistory = false,
        CancellationToken cancellationToken = default)
    {
        // Nothing to add is refused up front.
        if (targets.Count == 0)
        {
            return Task.FromResult(AddMembersResult.Empty);
        }
        return Guarded(async () =>
        {
            Notice = null;
            NameProblem = null;
            Chat.ClearError();
            // Each target goes through `AddToGroupWithFiles` with the same three history grants.
            // `RunAsync` builds the combined notice and error.
            var result = await GroupMemberAdd.RunAsync(
                targets, (contactId, share, board, files) => client.AddToGroupWithFiles(
                    Conversation.Id, contactId, share, board, files),
                shareHistory, shareBoardHistory, shareFilesHistory, cancellationToken);
            Notice = result.Notice;
            // The add counts as a success when at least one target got in, even if others were
            // refused.
            Chat.FinishCommand(result.SucceededAny, result.RefreshConversationOnError, result.Error);
            return result;
        }, whenBusy: AddMembersResult.Busy);
    }

    /// Cancel this device's own earlier add request for a user.
    public Task<bool> CancelAddRequest(string userId) => Command(() =>
    {
        var name = NameOf(userId);
        client.CancelAddRequest(Conversation.Id, userId);
        Notice = GroupWording.NotAdded(name);
        return Task.CompletedTask;
    });

    /// Put `contact` up as an invitation proposal. A refusal surfaces as the
    /// command's own error text.
    public Task<bool> ProposeInvite(Contact contact) => ProposeInvite(contact.Id);

    public Task<bool> ProposeInvite(string userId) => Command(async () =>
    {
        var name = NameOf(userId);
        await client.ProposeGroupInvite(Conversation.Id, userId);
        Notice = GroupWording.ProposedInvite(name);
    });

    /// Approve an open proposal, with the same history grants an add carries.
    /// The notice says whether the contact was added or only requested.
    public Task<bool> ApproveInviteProposal(string contactId,
        bool shareHistory = false, bool shareBoardHistory = false, bool shareFilesHistory = false) =>
        Guarded(() =>
        {
            Notice = null;
            NameProblem = null;
            // The error mapper replaces `ErrorText` for `UnknownContact` only. Every other failure
            // keeps the shared wording.
            return Chat.Perform(async () =>
            {
                var name = NameOf(contactId);
                // Anything but `AddToGroupOutcome.Added` reads as only requested.
                Notice = (await client.ApproveGroupInviteWithFiles(
                    Conversation.Id, contactId, shareHistory,
                    shareBoardHistory, shareFilesHistory)) == AddToGroupOutcome.Added
                    ? GroupWording.Added(name)
                    : GroupWording.Requested(name);
            }, error => error switch
            {
                FfiException.UnknownContact => "Add them as a contact first before approving.",
                _ => ErrorText.For(error),
            });
        });

    /// Decline an open proposal.
    public Task<bool> DeclineInviteProposal(string userId) => Command(async () =>
    {
        var name = NameOf(userId);
        await client.DeclineGroupInvite(Conversation.Id, userId);
        Notice = GroupWording.DeclinedInviteProposal(name);
    });

    /// Withdraw the proposer's own open proposal.
    public Task<bool> CancelInviteProposal(string userId) => Command(async () =>
    {
        var name = NameOf(userId);
        await client.CancelGroupInvite(Conversation.Id, userId);
        Notice = GroupWording.CancelledInviteProposal(name);
    });

    /// Remove the member: alone below the threshold, else a vote
    /// -- which is a state, reported plainly, not a failure.
    public Task<bool> Remove(Member member) => Command(async () =>
    {
        // An open vote is a successful command too. The notice then carries the vote summary
        // instead of the removal.
        Notice = await client.RemoveFromGroup(Conversation.Id, member.UserId) is RemovalOutcome.VoteOpen open
            ? GroupWording.RemovalNeedsVote(member.Name, AdminVoteWords.Summary(open.Vote, NameOf))
            : GroupWording.Removed(member.Name);
    });

    /// Ignore someone by key (`Client.IgnoreUser`) — so a group member who
    /// was never added as a contact can be ignored too.
    public Task<bool> Ignore(Member member) => Command(() =>
    {
        client.IgnoreUser(member.UserId);
        Notice = IgnoreWording.Ignored(member.Name);
        return Task.CompletedTask;
    });

    /// Undo `Ignore` (`Client.UnignoreUser`).
    public Task<bool> StopIgnoring(Member member) => Command(() =>
    {
        client.UnignoreUser(member.UserId);
        Notice = IgnoreWording.NoLongerIgnored(member.Name);
        return Task.CompletedTask;
    });

    public Task<bool> Promote(Member member) => Command(async () =>
    {
        await client.PromoteInGroup(Conversation.Id, member.UserId);
        Notice = GroupWording.Promoted(member.Name);
    });

    public Task<bool> Demote(Member member) => Command(async () =>
    {
        // The demoted notice takes the whole member, unlike the vote notice, which takes only the
        // name.
        Notice = await client.DemoteInGroup(Conversation.Id, member.UserId) is DemotionOutcome.VoteOpen open
            ? GroupWording.DemotionNeedsVote(member.Name, AdminVoteWords.Summary(open.Vote, NameOf))
            : GroupWording.Demoted(member);
    });

    /// Approve the open votes on a member. The counts come back for the threshold
    /// that was met, and the notice names it — that is what tells you whether a
    /// vote carried or only a second one now stands.
    public Task<bool> Approve(AdminVote vote) => Command(async () =>
    {
        var result = vote.Kind == AdminVoteKind.Removal
            ? await client.ApproveRemoval(Conversation.Id, vote.TargetId)
            : await client.ApproveDemotion(Conversation.Id, vote.TargetId);
        Notice = GroupWording.Approved(vote, NameOf(vote.TargetId),
            AdminVoteWords.Summary(result, NameOf));
    });

    /// The override — run the removal or demotion the vote is about directly.
    public Task<bool> Finish(AdminVote vote)
    {
        // If the target is no longer a member, this answers false without running anything or
        // bumping `Ran`.
        var member = Conversation.Members.FirstOrDefault(m => m.UserId == vote.TargetId);
        return member is null
            ? Task.FromResult(false)
            : vote.Kind == AdminVoteKind.Removal ? Remove(member) : Demote(member);
    }

    /// The group's disappearing-messages window, the same rule as a direct
    /// conversation's.
    public Task<bool> SetRetention(uint seconds) => Command(async () =>
    {
        await client.SetGroupRetention(Conversation.Id, seconds);
        Notice = RetentionWording.Set(seconds);
    });

    /// The vote a decision must reach before it is made.
    public Task<bool> SetAdminThreshold(uint threshold) => Command(async () =>
    {
        await client.SetGroupAdminThreshold(Conversation.Id, threshold);
        Notice = GroupWording.ThresholdSet(threshold);
    });

    /// Rename the group for everyone.
    public Task<bool> Rename(string text) => Guarded(() => RenameNow(text));

    /// A refused rename lands in `NameProblem`; the view is reloaded either way.
    private async Task<bool> RenameNow(string text)
    {
        Notice = null;
        NameProblem = null;
        var name = GroupName.Shared(text, Conversation.SharedName);
        // `Shared` gives null for both a blank name and an unchanged one. The trimmed text tells
        // which: "  " gets the invalid-name wording, while the current name gets
        // `TheGroupIsAlreadyCalledThat`.
        if (name is null)
        {
            NameProblem = text.Trim().Length == 0
                ? GroupName.Problem(new FfiException.InvalidGroupName())
                : TheGroupIsAlreadyCalledThat;
            // Every path reloads the chat, refusals included, as the method's comment promises.
            Chat.Reload();
            return false;
        }
        try
        {
            await client.RenameGroup(Conversation.Id, name);
            Notice = GroupWording.Renamed(name);
            Chat.Reload();
            return true;
        }
        catch (FfiException error)
        {
            NameProblem = GroupName.Problem(error);
            Chat.Reload();
            return false;
        }
    }

    /// Name or rename the group for this device alone --
    /// synchronous, the same shape as ignoring: it reaches no one. Empty
    /// restores the name the creator gave it.
    public bool SetLocalName(string text)
    {
        // This honours the busy flag but doesn't go through `Guarded`, so it never counts in `Ran`
        // or raises `BusyChanged`.
        if (busy)
        {
            return false;
        }
        Notice = null;
        NameProblem = null;
        try
        {
            client.SetGroupLocalName(Conversation.Id, GroupName.Local(text));
            Chat.Reload();
            return true;
        }
        catch (FfiException reason)
        {
            NameProblem = GroupName.Problem(reason);
            Chat.Reload();
            return false;
        }
    }

    /// Keep this conversation although this device can't read new messages
    /// until the group's view changes (`Client.KeepJoinFailed`).
    public Task<bool> KeepJoinFailed() => Command(() =>
    {
        client.KeepJoinFailed(Conversation.Id);
        return Task.CompletedTask;
    });

    /// Ask the members to re-add this device (`Client.AskToBeAddedAgain`).
    public Task<bool> AskToBeAddedAgain() => Command(() =>
    {
        client.AskToBeAddedAgain(Conversation.Id);
        return Task.CompletedTask;
    });

    /// Why the last re-add code action failed, or `null`.
    internal string? ReaddProblem { get; private set; }

    /// The code's address to show, or null — only while the code is open and
    /// the kept address matches its expiry.
    internal string? ReaddLink
    {
        get
        {
            // A kept link is shown only while its expiry equals the one `Readd` last read. A link
            // minted for an earlier code, now replaced or expired, stays hidden.
            if (Readd.View != ReaddCodeView.Open
                || !KeptReaddLinks.TryGetValue(Conversation.Id, out var kept)
                || kept.ExpiresAt != Readd.ExpiresAt)
            {
                return null;
            }
            return kept.Uri;
        }
    }

    private static ulong UnixNow() => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// Read offered + open and hand them to `Readd`. A failed read leaves
    /// `Readd` as it was.
    internal void ReadReadd()
    {
        try
        {
            string id = Conversation.Id;
            // Both lists are read before `Readd` is touched, so a throw from either read leaves it
            // as it was.
            Readd.Read(client.ReaddCodeOffered(id), client.ReaddCodeOpen(id), UnixNow());
        }
        catch (Exception)
        {
        }
    }

    /// Make this group's own re-add code for exactly `minutes` and remember
    /// the address a successful Make returned, so it can be shown (`ReaddLink`).
    internal async Task<bool> MakeReaddCode(uint minutes)
    {
        // When `BeginMake` refuses, `ReaddProblem` from the last action is left as it was.
        if (!Readd.BeginMake())
        {
            return false;
        }
        ReaddProblem = null;
        try
        {
            var minted = await client.MakeReaddCode(Conversation.Id, minutes);
            // The link is stored before `Made` records the expiry, so `ReaddLink` matches on the
            // very next read.
            KeptReaddLinks[Conversation.Id] = minted;
            Readd.Made(minted.ExpiresAt);
            return true;
        }
        catch (Exception error)
        {
            Readd.MakeFailed(ReaddMapping.MakeFailure(error));
            ReaddProblem = ErrorText.For(error);
            return false;
        }
    }

    /// Close this group's own re-add code before its time is up. Daemon close
    /// comes first: a refusal keeps the open screen and is a note.
    internal void CloseReaddCode()
    {
        try
        {
            client.CloseReaddCode(Conversation.Id);
        }
        catch (Exception error)
        {
            ReaddProblem = ErrorText.For(error);
            return;
        }
        // The kept link is dropped only after the daemon accepts the close. A refusal keeps both
        // the link and the open screen.
        KeptReaddLinks.Remove(Conversation.Id);
        Readd.Closed();
    }

    /// The last minted address per group, in memory only and kept across page
    /// visits. Lost on process exit.
    private static readonly Dictionary<string, ReaddCodeLink> KeptReaddLinks = new();

    /// Leave the group. Returns true on success so the caller can reload the
    /// conversation.
    public Task<bool> Leave() => Command(() => client.LeaveGroup(Conversation.Id));

    /// Leave the group after asking the other members.
    public Task<bool> LeaveAfterAsking() => Command(() => client.LeaveGroupAfterAsking(Conversation.Id));

    /// Keep this device's copy of the group.
    public Task<bool> KeepCopy() => Command(() => client.KeepGroupCopy(Conversation.Id));

    /// Give up this member's own copy of the group. Returns true on success so
    /// the caller can reload the conversation.
    public Task<bool> GiveUp() => Command(() => client.GiveUpGroup(Conversation.Id));

    /// Delete this group's own history. Returns true on success so the caller
    /// can clear its own selection; a refusal becomes the chat's error and the
    /// screen stays up.
    public Task<bool> DeleteConversation() => Guarded(async () =>
    {
        Notice = null;
        NameProblem = null;
        Chat.ClearError();
        var outcome = await deleter.DeleteAsync(client, Conversation.Id);
        // Only `Deleted` marks the chat deleted. Any other outcome returns false.
        if (outcome.Outcome is DeleteOutcome.Deleted)
        {
            Chat.MarkDeletedLocally();
            return true;
        }
        // When the outcome carries no error text, the chat error stays cleared and nothing is
        // shown.
        if (outcome.Error is string notice)
        {
            Chat.SetError(notice);
        }
        return false;
    });

    /// The state rule over one group command — one in flight at a time, failures
    /// as notices. Success here is only "the command ran".
    private Task<bool> Command(Func<Task> command) => Guarded(() =>
    {
        Notice = null;
        NameProblem = null;
        return Chat.Perform(command);
    });

    /// One run at a time: a call made while busy answers `whenBusy` without
    /// running, and `BusyChanged` is raised around each run.
    internal Task<bool> Guarded(Func<Task<bool>> run) => Guarded(run, whenBusy: false);

    /// <summary>
    /// The busy check and the flag set both happen before the first await, so a second call
    /// arriving while the first awaits gets `whenBusy` instead of starting a run. A refused call
    /// never bumps `Ran` or raises `BusyChanged`.
    /// </summary>
    internal async Task<T> Guarded<T>(Func<Task<T>> run, T whenBusy)
    {
        if (busy)
        {
            return whenBusy;
        }
        // The flag is set and `Ran` bumped before `BusyChanged` fires, so handlers already read
        // `IsBusy` true and the new count.
        busy = true;
        ++Ran;
        BusyChanged?.Invoke();
        try
        {
            return await run();
        }
        finally
        {
            // This runs even when `run` throws, so one failed command can't leave every later verb
            // refused as busy.
            busy = false;
            BusyChanged?.Invoke();
        }
    }

    /// The group page's own re-poll signature (`GroupSignature`) — everything
    /// the page can show, history aside.
    public string Signature() => GroupSignature.Of(Conversation, Chat.AdminVotes,
        Chat.InviteProposals, client.Contacts(), Notice, NameProblem, Chat.Error,
        Chat.ConversationPushEnabled, Chat.GroupRelays, OwnDisplayName());
}

/// One intended add row: the target's contact id and the contact's display
/// name at the time it was picked.
internal sealed record AddMemberTarget(string ContactId, string Name);

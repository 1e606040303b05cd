/*
 * Holds the text that group pages, dialogs and the chat list show, either as fixed constants or as
 * small builders that pick and join sentences from flags and from a Conversation's state. The
 * builders work together: GiveUpConfirmation wraps GiveUpCosts, which uses GiveUpEffect;
 * AddMembersNotice uses NameList, Added and Requested; ReadOnlyExplanation and RowStatus turn the
 * same Stranded, Standing and leave flags into a long and a short form. No state is kept between
 * calls, so every result depends only on its arguments. Several constants are also reused inside
 * other constants and builders, so changing one changes every sentence that embeds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;
namespace Valbera
{
    /// <summary>
    /// What groups say, in one place so the two sides of a screen don't drift apart.
    /// </summary>
    internal static class GroupWording
    {
        /// <summary>
        /// Titles of the group page's three tabs.
        /// </summary>
        internal const string MembersTabTitle = "Members";
        internal const string SettingsTabTitle = "Settings";
        internal const string RelaysPushTabTitle = "Relays & Push";
        public const string Keep = "Keep";
        public const string AskToBeAddedAgain = "Ask to be added again";
        public const string GiveUp = "Give up membership";
        public const string GiveUpTitle = "Give up membership?";
        public const string AboutGivingUp = "What giving up costs";
        public const string LeaveTitle = "Leave this group?";
        /// <summary>
        /// Confirmation text for leaving; its last sentence is the same as the separate
        /// AnAdminOfTheGroupWouldHave constant below.
        /// </summary>
        public const string LeaveMessage = "You will stop getting new messages and can't write in the group. You can still read what is here. An admin of the group would have to add you back.";

        internal const string AnAdminOfTheGroupWouldHave = "An admin of the group would have to add you back.";
        internal const string EveryoneNowInTheGroupStaysAn = "Everyone now in the group stays an admin, and people added later are ordinary members. This can't be turned off again.";
        internal const string WhatYouWroteHereSinceIsNot = "What you wrote here since is not delivered. You can ask to be added again.";
        internal const string AMemberAddsItTheNextTime = "A member adds it the next time your devices meet. What you wrote here since is not delivered.";
        internal const string IfTheCopyWasFineYouLeave = "If the copy was fine, you leave and come back as a new member.";
        internal const string YourOtherDeviceStaysInTheGroup = "Your other device stays in the group. This copy goes when a member has taken its leave.";
        internal const string YourLeaveIsWaitingForAMember = "Your leave is waiting for a member to take it. If you were in the group, you stay listed until one does.";
        internal const string YouAskedToBeAddedAgainSo = "You asked to be added again, so your leave is not sent. A member adds this device the next time your devices meet.";
        /// <summary>
        /// Shown through LeaveAsk only when leaveNeedsAsking is true, and the matching KeepCopyNote
        /// sentence below is chosen by the same flag.
        /// </summary>
        internal const string YouGaveUpThisCopyOfThe = "You gave up this copy of the group, and your other device left it first. This is now your only device in it, so leaving from here removes you from the group. Leave the group?";
        internal const string OrKeepThisCopyItStaysIn = "Or keep this copy: it stays in the group, you can write in it again, and the leave you sent before is not used.";
        /// <summary>Whether anything is said at the top of the page: always after an error, else when a command ran and left a notice or a refusal.</summary>
        public static bool SaysSomethingAtTop(bool commandRan, bool threw, string notice, string refusal)
        => threw || commandRan && (!string.IsNullOrEmpty(notice) || !string.IsNullOrEmpty(refusal));
        /// <summary>
        /// A count of zero or less gives the plain label; a count of 3 gives "Add (3)".
        /// </summary>
        public static string AddMembersButton(int count) => count > 0 ? $"Add ({count})" : "Add";
        /// <summary>
        /// Null means nothing is shown. LeaveAsk and KeepCopyNote take the same flag, so the
        /// question and the keep-copy alternative either appear together or not at all.
        /// </summary>
        public static string LeaveAsk(bool leaveNeedsAsking) => leaveNeedsAsking ? YouGaveUpThisCopyOfThe : null;
        public static string KeepCopyNote(bool leaveNeedsAsking) => leaveNeedsAsking ? OrKeepThisCopyItStaysIn : null;
        /// <summary>
        /// Picks the sentence about the leave message: with removesUser true the user leaves the
        /// group; with it false only this device leaves and the user stays a member.
        /// </summary>
        public static string GiveUpEffect(bool removesUser)
        => removesUser ? ItAlsoSendsAMessageThatYou : ItAlsoSendsAMessageThatThis;
        /// <summary>
        /// Always four sentences, in this order: what is deleted, what leave message goes out, what
        /// returning means, and what happens while no member is online. Only the second and third
        /// depend on removesUser.
        /// </summary>
        public static string[] GiveUpCosts(bool removesUser) => new[]
        {
            GivingUpDeletesThisCopyOfThe,
            GiveUpEffect(removesUser),
            removesUser ? WhenYouComeBackYouAreA : ThisDeviceKeepsItsPlaceAmongYour,
            IfNoOtherMemberIsOnlineWith,
        };
        /// <summary>
        /// Builds the whole give-up dialog text. With hasNotice false, the GiveUpRepair warning
        /// leads. The costs follow, and "This can't be undone." always comes last. For example,
        /// hasNotice true and removesUser false gives five sentences joined by spaces, ending with
        /// ThisDeviceKeepsItsPlaceAmongYour, IfNoOtherMemberIsOnlineWith and the final warning.
        /// </summary>
        public static string GiveUpConfirmation(bool hasNotice, bool removesUser)
        {
            var parts = new List<string>();
            if (!hasNotice) parts.Add(GiveUpRepair);
            parts.AddRange(GiveUpCosts(removesUser));
            parts.Add(GiveUpConfirm);
            return string.Join(" ", parts);
        }
        /// <summary>
        /// Joins names into one phrase: none gives "", one gives that name, two give "A and B", and
        /// three give "A, B and C", with no comma before "and".
        /// </summary>
        private static string NameList(IReadOnlyList<string> names) => names.Count switch
        {
            0 => "",
            1 => names[0],
            _ => string.Join(", ", names.Take(names.Count - 1)) + " and " + names[names.Count - 1],
        };
        /// <summary>
        /// The verb follows the count, so one name gives "A says …" and two give "A and B say …".
        /// With no names, the who part is empty and only the fixed sentence follows.
        /// </summary>
        public static string JoinFailed(IReadOnlyList<string> names)
        {
            var who = names.Count switch
            {
                0 => "",
                1 => names[0] + " says",
                _ => NameList(names) + " say",
            };
            return who + " your join of this group did not go through. This app can't check that, and nothing has been deleted.";
        }
        /// <summary>
        /// Messages for the add-members flow when there is no one to pick, when a contact isn't
        /// connected, or when everyone is already in the group.
        /// </summary>
        public const string NoContacts = "You have no contacts yet. You can make the group now and add people later.";
        public const string NotConnected = "Not connected now. Added when your devices next meet.";
        public const string AllInGroup = "All your contacts are already in this group.";
        /// <summary>
        /// PartlyMade and AddFromPage go with a group that was created while some of the people
        /// chosen could not be added.
        /// </summary>
        public const string PartlyMade = "The group was made, but not everyone could be added.";
        public const string AddFromPage = "You can add them from the group's page.";
        public const string TurnOnAdminsTitle = "Turn on admins for this group?";
        public const string TurnOnAdminsMessage = "Everyone now in the group stays an admin, and people added later are ordinary members. This can't be turned off again.";
        public const string ShareHistoryTitle = "Also share earlier messages";
        public const string ShareBoardHistoryTitle = "Also share earlier board posts";
        public const string ShareFilesHistoryTitle = "Also share existing group files";
        public const string AddMembersTitle = "Add members";
        /// <summary>
        /// Each share-earlier-history choice has a pair of explanations: the "share" one warns that
        /// it is only possible now, and the "don't share" one says only later content is seen. The
        /// Share…Explanation methods below pick between them.
        /// </summary>
        internal const string TheyWillBeAbleToReadEarlier = "They will be able to read earlier messages as your app shows them here, marked as shared by you. Only they can open them. You can only do this now, when you add them.";
        internal const string TheyWillBeAbleToReadEarlierBoard = "They will be able to read earlier board posts and comments as your app shows them here, marked as shared by you. Only they can open them. You can only do this now, when you add them.";
        internal const string TheyWillSeeWhatIsWrittenFrom = "They will see what is written from then on, not earlier messages.";
        internal const string TheyWillSeeBoardFromNowOn = "They will see board posts written from then on, not earlier posts.";
        internal const string TheyWillBeAbleToAccessExistingFiles = "They will be able to browse and download existing shared folders and files, marked as shared by you. Only they can open them. You can only do this now, when you add them.";
        internal const string TheyWillSeeFilesFromNowOn = "They will see files shared from then on, not earlier files.";
        internal const string TheGroupNameIsTheSameFor = "The group name is the same for every member. The name on this device is only for you; leave it empty to use the group name.";
        internal const string TheGroupNameIsSetByAn = "The group name is set by an admin. The name on this device is only for you; leave it empty to use the group name.";
        /// <summary>
        /// ReadOnlyExplanation shows one of these two whenever the group is Stranded, ahead of any
        /// Standing-based text. AskingToBeAddedAgain is used while a re-add request is running.
        /// </summary>
        internal const string Stranded = "This device lost its place in this conversation, so it can't send or read new messages here. What you wrote here since is not delivered. You can ask to be added again.";
        internal const string AskingToBeAddedAgain = "This device lost its place in this conversation and is asking to be added again. A member adds it the next time your devices meet. What you wrote here since is not delivered.";
        private const string GiveUpConfirm = "This can't be undone.";
        /// <summary>
        /// GiveUpConfirmation puts this first only when there is no notice. It is also why the
        /// dialog can start by saying the copy may be fine.
        /// </summary>
        internal const string GiveUpRepair = "Your app can't tell whether this copy is behind. Use this only if you were added and nobody else in the group shows up or answers. If the copy was fine, you leave and come back as a new member.";
        internal const string YouGaveUpThisCopyOfTheGroup = "You gave up this copy of the group. You can still read it, but you can't write in it.";
        /// <summary>A device that left the group and gave this copy up, while the leave is still waiting to be taken: the copy is still there until that happens.</summary>
        private const string CopyLeaveWaiting = "Your other device stays in the group. This copy goes when a member has taken its leave.";
        private const string LeaveWaiting = "Your leave is waiting for a member to take it. If you were in the group, you stay listed until one does.";
        private const string AskingAfterGivingUp = "You asked to be added again, so your leave is not sent. A member adds this device the next time your devices meet.";
        public const string KeepCopyButton = "Keep this copy";
        public const string UnnamedGroup = "Group";
        /// <summary>
        /// Reused inside InviteProposalWaiting and Requested, so changing it changes both.
        /// </summary>
        internal const string TheyAreAddedTheNextTimeYour = "They are added the next time your devices meet, unless the request ends first.";
        internal const string YouAreNoLongerAnAdmin = "You are no longer an admin.";
        /// <summary>
        /// Builds one line for those added and one for those still waiting, joined with a newline.
        /// Each group uses the singular or plural wording. For example, added ["A"] and requested
        /// ["B", "C"] give "A was added to the group." and then "B and C could not be added right
        /// now, …". Two empty lists give null, meaning there is no notice.
        /// </summary>
        public static string AddMembersNotice(System.Collections.Generic.IReadOnlyList<string> added, System.Collections.Generic.IReadOnlyList<string> requested)
        {
            var parts = new System.Collections.Generic.List<string>(2);
            switch (added.Count)
            {
                case 0: break;
                case 1: parts.Add(Added(added[0])); break;
                default: parts.Add(NameList(added) + " were added to the group."); break;
            }
            switch (requested.Count)
            {
                case 0: break;
                case 1: parts.Add(Requested(requested[0])); break;
                default: parts.Add(NameList(requested) + " could not be added right now, so they are waiting to be added. They are added the next time your devices meet, unless the requests end first."); break;
            }
            return parts.Count == 0 ? null : string.Join("\n", parts);
        }
        /// <summary>
        /// Null when nothing failed. With a single target, only the reason is returned, since the
        /// name is implied. Otherwise each failure is written as "Name: Reason", joined by spaces.
        /// If anyone succeeded, "Not everyone could be added. " goes in front. For example, [("A",
        /// "Offline.")] with two targets and one success gives "Not everyone could be added. A:
        /// Offline."
        /// </summary>
        public static string AddMembersFailure(System.Collections.Generic.IReadOnlyList<(string Name, string Reason)> failures,
            int totalTargets, bool succeededAny)
        {
            if (failures.Count == 0) return null;
            if (totalTargets == 1) return failures[0].Reason;
            var prefix = string.Join(" ", failures.Select(f => f.Name + ": " + f.Reason));
            return succeededAny ? "Not everyone could be added. " + prefix : prefix;
        }
        public static string NotAdded(string name) => name + " will not be added.";
        public static string ProposedInvite(string name)
            => "Proposed adding " + name + " to the group.";
        public static string DeclinedInviteProposal(string name)
            => "Declined the invite proposal for " + name + ".";
        public static string CancelledInviteProposal(string name)
            => "Cancelled the invite proposal for " + name + ".";
        internal const string InviteProposalSectionTitle = "Invite proposals";
        internal const string InviteProposalProposeAction = "Propose someone";
        internal const string InviteProposalProposeNote = "An admin of the group who is a contact of theirs has to approve before they are added.";
        internal const string InviteProposalApproveAction = "Approve";
        internal const string InviteProposalDeclineAction = "Decline";
        internal const string InviteProposalCancelAction = "Cancel proposal";
        internal const string InviteProposalApproveNotAContact = "Add them as a contact first before approving.";
        internal const string InviteProposalWaiting = "Waiting to be added. " + TheyAreAddedTheNextTimeYour;
        internal const string AllContactsInGroupOrProposed = "All your contacts are already in this group or proposed.";
        /// <summary>
        /// Proposing is offered only when all four conditions hold: it is a group,
        /// ChatWording.CanWrite allows writing, roles are distinct, and this device's role is an
        /// ordinary member. An admin in the same group gets false.
        /// </summary>
        public static bool CanProposeInvite(Conversation conversation)
        => conversation.IsGroup && ChatWording.CanWrite(conversation) && conversation.RolesDistinct
            && conversation.MyRole == MemberRole.Member;
        /// <summary>
        /// Contacts who are neither current members nor already proposed keep their original order.
        /// The two id sets make each membership check a hash lookup rather than a scan of the
        /// members or proposals.
        /// </summary>
        public static IReadOnlyList<Contact> ProposalCandidates(Conversation group,
            IEnumerable<GroupInviteProposal> proposals, IEnumerable<Contact> contacts)
        {
            var members = group.Members.Select(m => m.UserId).ToHashSet();
            var proposed = proposals.Select(p => p.UserId).ToHashSet();
            return [.. contacts.Where(c => !members.Contains(c.Id) && !proposed.Contains(c.Id))];
        }
        public static string Removed(string name) => name + " was removed from the group.";
        /// <summary>
        /// The vote summary is appended after a space, following the fixed sentence explaining why
        /// an admin's removal needs a vote.
        /// </summary>
        public static string RemovalNeedsVote(string name, string summary)
            => name + " is an admin, so removing them needs a vote. " + summary;
        public static string DemotionNeedsVote(string name, string summary)
            => name + " is an admin, so making them a member again needs a vote. " + summary;
        /// <summary>
        /// When the demoted member is this device, the message is the second-person
        /// YouAreNoLongerAnAdmin instead of a named sentence.
        /// </summary>
        public static string Demoted(Member member)
            => member.IsMe ? YouAreNoLongerAnAdmin : member.Name + " is now a member.";
        public static string Promoted(string name) => name + " is now an admin.";
        /// <summary>
        /// Uses AdminVoteWords.Subject, so a demotion vote on B reads "You approved making B a
        /// member again. " followed by the summary, and any other kind reads "removing B".
        /// </summary>
        public static string Approved(AdminVote vote, string targetName, string summary)
            => "You approved " + AdminVoteWords.Subject(vote, targetName) + ". " + summary;
        public static string ThresholdSet(uint threshold)
            => $"The admin threshold is now {threshold}.";
        public static string Renamed(string name) => "The group is now called " + name + " for everyone.";
        /// <summary>
        /// The group defaults to "the group", so the sentence still reads when no name is passed.
        /// Any outcome not listed falls to the plain "was not added" sentence.
        /// </summary>
        public static string AddRequestEnded(
            AddRequestOutcome outcome,
            string name,
            string group = "the group")
        => outcome switch
        {
            AddRequestOutcome.Added => name + " was added to " + group + ".",
            AddRequestOutcome.AlreadyAMember => name + " is already in " + group + ".",
            AddRequestOutcome.ChangedMeanwhile => name + " was not added to " + group +
                ", because their place in the group changed in the meantime. Ask again to add them.",
            AddRequestOutcome.NotYetListed => name + " says they are already in " + group +
                ", but this device does not list them yet. Nothing was added; ask again later.",
            AddRequestOutcome.NotAnAdmin => name + " was not added to " + group +
                ", because you are no longer an admin of it.",
            AddRequestOutcome.NotAMember => name + " was not added to " + group +
                ", because you are no longer in it.",
            AddRequestOutcome.Declined => name + "'s device declined to join " + group + ". Nothing was added.",
            AddRequestOutcome.PeerOlder => name + " was not added to " + group + ". Their app is older and can't join it. Ask them to update, then add them again.",
            AddRequestOutcome.PeerNewer => name + " was not added to " + group + ". Your app is older than theirs and can't add them. Update it.",
            _ => name + " was not added to " + group + ".",
        };
        /// <summary>
        /// Joins what the change was with why it was dropped. The name function turns user ids into
        /// display names. For example, a Threshold change of 3 with Expired gives "Setting the
        /// admin threshold of the group to 3 did not go through, because it was still waiting when
        /// the group moved on. Try again if you still want it."
        /// </summary>
        public static string ChangeDropped(DroppedChange change, DropReason reason,
            Func<string, string> name, string group = "the group")
        {
            var nature = change switch
            {
                DroppedChange.Rename => "Changing the name of " + group,
                DroppedChange.Threshold threshold => $"Setting the admin threshold of {group} to {threshold.ThresholdValue}",
                DroppedChange.Promotion promotion => "Making " + name(promotion.UserId) + " an admin of " + group,
                DroppedChange.Demotion demotion => "Making " + name(demotion.UserId) + " an ordinary member of " + group,
                DroppedChange.Removal removal => "Removing " + name(removal.UserId) + " from " + group,
                DroppedChange.Add add => "Adding " + name(add.UserId) + " to " + group,
                DroppedChange.Retention => "Changing how long " + group + " keeps messages",
                _ => "A change to " + group,
            };
            var cause = reason switch
            {
                DropReason.ChangedSince => "someone else changed the same thing first.",
                DropReason.NeedsVote => "it needed a vote, and a vote does not carry over. Start the vote again.",
                DropReason.NoLongerApplies => "the group changed in the meantime, or you can no longer do it.",
                DropReason.Expired => "it was still waiting when the group moved on. Try again if you still want it.",
                _ => "the group changed.",
            };
            return nature + " did not go through, because " + cause;
        }
        /// <summary>
        /// These six sentences make up GiveUpCosts. The first two here are the two choices
        /// GiveUpEffect makes between.
        /// </summary>
        internal const string ItAlsoSendsAMessageThatYou = "It also sends a message that you leave the group, which a member's app records. This is your only device in this group, so this removes you from the group.";
        internal const string ItAlsoSendsAMessageThatThis = "It also sends a message that this device leaves the group, which a member's app records. You have another device in this group, so only this device leaves: you and your other devices stay members.";
        internal const string GivingUpDeletesThisCopyOfThe = "Giving up deletes this copy of the group, with its keys, from this device and keeps what you read. What you wrote that nobody has fetched is not delivered.";
        internal const string WhenYouComeBackYouAreA = "When you come back you are a new member: any admin role you had is gone, and only an admin who is one of your contacts can invite you. If none is, you have no way back.";
        internal const string ThisDeviceKeepsItsPlaceAmongYour = "This device keeps its place among your devices and can be added to the group again later.";
        internal const string IfNoOtherMemberIsOnlineWith = "If no other member is online with you, the leave waits and this copy stays listed until one is. An invite does not work meanwhile.";
        /// <summary>
        /// Returned by RejoinVersionNote for an older or newer peer app.
        /// </summary>
        internal const string AContactsAppIsOlderAndCant = "A contact's app is older and can't take the carry of their lost add to this group. Ask them to update.";
        internal const string YourAppIsOlderThanAContacts = "Your app is older than a contact's and can't carry their lost add to this group. Update it.";
        internal const string YouAreLeavingThisGroupYouCan = "You are leaving this group. You can read what is here but can't write. This finishes when your device meets another member.";
        internal const string YouLeftThisGroupYouCanStill = "You left this group. You can still read it, but you can't write in it.";
        internal const string YouWereRemovedFromThisGroupYou = "You were removed from this group. You can still read what you already had, but you can't write in it.";
        internal const string YouCanNoLongerGetThisGroups = "You can no longer get this group's messages. You may have been removed. You can still read what you already had, but you can't write in it.";
        /// <summary>
        /// A second note after the main line, for why the leave isn't sent yet. Empty when there is nothing to add.
        /// </summary>
        public static string LeaveVersionNote(PeerVersion? version) => version switch
        {
            PeerVersion.Older => " A member's app is older and can't take your leave. Ask them to update.",
            PeerVersion.Newer => " Your app is older than a member's and can't send your leave. Update it.",
            _ => "",
        };
        /// <summary>
        /// Unlike LeaveVersionNote, which returns "" or a note starting with a space so it can be
        /// appended to the leaving sentence, this returns a whole sentence, or null when there is
        /// nothing to say.
        /// </summary>
        public static string RejoinVersionNote(PeerVersion? version) => version switch
        {
            PeerVersion.Older => AContactsAppIsOlderAndCant,
            PeerVersion.Newer => YourAppIsOlderThanAContacts,
            _ => null,
        };
        /// <summary>
        /// What a read-only group's page says about why writing there doesn't work, and null where there is
        /// nothing to say.
        /// </summary>
        public static string ReadOnlyExplanation(Conversation group)
        => group.Stranded
            ? (group.AskingToBeAddedAgain ? AskingToBeAddedAgain : Stranded)
            : group.Standing switch
            {
                Standing.Leaving => YouAreLeavingThisGroupYouCan + LeaveVersionNote(group.PeerVersion),
                Standing.Left => group.LeaveNeedsAsking ? null
                    : group.LeaveWaiting && !group.GiveUpRemovesUser ? YouGaveUpThisCopyOfTheGroup + " " + CopyLeaveWaiting
                    : YouLeftThisGroupYouCanStill + (group.LeaveWaiting ? " " + LeaveWaiting
                        : group.AskingToBeAddedAgain ? " " + AskingAfterGivingUp : ""),
                Standing.Removed => YouWereRemovedFromThisGroupYou,
                Standing.Refused => YouCanNoLongerGetThisGroups,
                _ => null,
            };
        /// <summary>
        /// A group's row caption in the chat list: why it is read-only, else how many members it has.
        /// </summary>
        public static string RowStatus(Conversation group)
        {
            // Short form of ReadOnlyExplanation's logic. Stranded wins over Standing. Left reads
            // "you gave up this copy" only while a leave is waiting and giving up doesn't remove
            // the user. Any other Standing gives null.
            string why = group.Stranded ? "lost its place" : group.Standing switch
            {
                Standing.Leaving => "leaving",
                Standing.Left => group.LeaveWaiting && !group.GiveUpRemovesUser ? "you gave up this copy" : "you left",
                Standing.Removed => "you were removed",
                Standing.Refused => "you may have been removed",
                _ => null,
            };
            // A null reason falls back to the member count, so an active group with three members
            // shows "Group · 3 members".
            return $"Group · {why ?? Members(group.Members.Length)}";
        }
        /// <summary>
        /// How many members a group has, and how many of the others are connected right now. The count alone when
        /// none of the others is connected.
        /// </summary>
        public static string Summary(Conversation group)
        {
            // Counts online members other than this device. For example, five members with two
            // others online gives "5 members · 2 online", and with none online just "5 members".
            var online = group.Members.Count(m => !m.IsMe && m.Online);
            return online == 0 ? Members(group.Members.Length) : $"{Members(group.Members.Length)} · {online} online";
        }
        /// <summary>
        /// Only exactly one is singular; 0 gives "0 members".
        /// </summary>
        public static string Members(int count) => count == 1 ? "1 member" : $"{count} members";
        /// <summary>
        /// Every role other than Admin reads as "Member".
        /// </summary>
        public static string RoleName(MemberRole role) => role switch
        {
            MemberRole.Admin => "Admin",
            _ => "Member",
        };
        /// <summary>
        /// An empty or whitespace-only title counts as no title here and in InSentence and You.
        /// </summary>
        public static string Shown(string title) => string.IsNullOrWhiteSpace(title) ? UnnamedGroup : title;
        /// <summary>The group's name for a sentence, never empty so the words around it still read.</summary>
        public static string InSentence(string title) => string.IsNullOrWhiteSpace(title) ? "the group" : title;
        /// <summary>
        /// An empty name gives "You", and "A" gives "A (you)".
        /// </summary>
        public static string You(string name) => string.IsNullOrWhiteSpace(name) ? "You" : $"{name} (you)";
        /// <summary>
        /// The name a user id goes by in this group: the member's name, else the contact's name, else the start of
        /// their id. "You" when it is this device.
        /// </summary>
        public static string NameOf(string userId, Conversation group, IEnumerable<Contact> contacts)
        {
            // A member entry is checked first, and if it is this device the result is "You"
            // whatever its name. Next comes a contact with the same id. Failing both, the result
            // is the first eight characters of the id, or the whole id if it is shorter, since
            // Math.Min keeps the range in bounds.
            var member = group.Members.FirstOrDefault(m => m.UserId == userId);
            return member is not null
                ? (member.IsMe ? "You" : member.Name)
                : contacts.FirstOrDefault(c => c.Id == userId)?.Name
                  ?? userId[..Math.Min(8, userId.Length)];
        }
        /// <summary>
        /// PendingAddCaption picks the first when the contact's device is connected and the second
        /// otherwise.
        /// </summary>
        internal const string WaitingToBeAddedChoosingThemNow = "Waiting to be added. Choosing them now adds them.";
        internal const string WaitingToBeAddedChoosingThemAgain = "Waiting to be added. Choosing them again asks again with the choice made now.";
        /// <summary>
        /// What a contact who is waiting to be added says, depending on whether their device is connected now.
        /// </summary>
        public static string PendingAddCaption(bool connected) => connected
            ? WaitingToBeAddedChoosingThemNow
            : WaitingToBeAddedChoosingThemAgain;
        /// <summary>
        /// These three methods each return the first explanation of their pair when sharing is
        /// chosen, and the second when it isn't.
        /// </summary>
        public static string ShareHistoryExplanation(bool share) => share
            ? TheyWillBeAbleToReadEarlier
            : TheyWillSeeWhatIsWrittenFrom;
        public static string ShareBoardHistoryExplanation(bool share) => share
            ? TheyWillBeAbleToReadEarlierBoard
            : TheyWillSeeBoardFromNowOn;
        public static string ShareFilesHistoryExplanation(bool share) => share
            ? TheyWillBeAbleToAccessExistingFiles
            : TheyWillSeeFilesFromNowOn;
        /// <summary>Who the group's name belongs to, shown where it's typed.</summary>
        public static string NameFooter(bool isAdmin)
        => isAdmin ? TheGroupNameIsTheSameFor : TheGroupNameIsSetByAn;
        /// <summary>One person was added.</summary>
        public static string Added(string name) => name + " was added to the group.";
        /// <summary>One person's add is waiting until the devices next meet.</summary>
        public static string Requested(string name)
            => name + " could not be added right now, so they are waiting to be added. "
               + TheyAreAddedTheNextTimeYour;
    }
}

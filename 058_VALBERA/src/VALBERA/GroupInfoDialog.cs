/*
 * Shows one group conversation's details and turns the user's clicks into commands on a
 * GroupSession that wraps the client, the chat and the deleter. Render rebuilds every section from
 * the session's current state. RenderIfChanged re-runs it only when the session's signature
 * differs from the one last shown. Each command goes through Run, or through Confirm and then Run,
 * which awaits it, puts any exception in ErrorText and scrolls to the top when there is something
 * new to read there. The renderingAdd, renderingPush and renderingRelays flags make handlers
 * ignore events raised while code sets controls. The dialogClosed flag stops late async work from
 * touching the dialog after it closes.
 */
namespace Valbera;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using uniffi.valbera_ffi;
using Windows.ApplicationModel.DataTransfer;
using Windows.System;

/// <summary>
/// Everything about a group you belong to, behind the group's name: its
/// members, who may do what, the settings only an admin can change, renaming
/// it, leaving it, deleting it, asking to be added back, and adding people.
/// </summary>
public sealed partial class GroupInfoDialog : ContentDialog
{
    /// <summary>
    /// True while RenderAdd rebuilds the candidate checkboxes. OnCandidateSelectionChanged ignores
    /// Checked and Unchecked events during that time, so building the list never changes
    /// selectedCandidateIds.
    /// </summary>
    private bool renderingAdd;
    /// <summary>
    /// True while code, not the user, sets GroupPushSwitch.IsOn. OnGroupPushToggled then ignores
    /// the Toggled event, so showing the stored value never sends it back as a change.
    /// </summary>
    private bool renderingPush;

    /// <summary>
    /// Per-user choices for sharing earlier messages with a proposed invitee, keyed by user ID.
    /// They live outside the rendered checkboxes so a re-render keeps the ticks. A missing key
    /// reads as false through GetValueOrDefault. RenderInviteProposals drops keys whose proposal is
    /// gone.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, bool>
        proposalShareHistory = new();
    /// <summary>
    /// The same kind of per-user choice for sharing earlier board posts, kept and pruned together
    /// with proposalShareHistory.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, bool>
        proposalShareBoardHistory = new();
    /// <summary>
    /// The same kind of per-user choice for sharing existing group files, kept and pruned together
    /// with the other two dictionaries.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, bool>
        proposalShareFilesHistory = new();
    /// <summary>
    /// IDs of the contacts ticked in the add-members list, compared by exact ordinal match. The set
    /// survives re-renders. It is intersected with the current candidates before each render and
    /// each add, so a contact who stops being a candidate drops out of the selection.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<string> selectedCandidateIds =
        new(System.StringComparer.Ordinal);
    /// <summary>
    /// True from the start of OnAddSelectedMembers' await until it finishes. Together with
    /// group.IsBusy it disables the add controls.
    /// </summary>
    private bool addingMembers;
    /// <summary>
    /// True while RenderGroupRelays sets toggle values, so OnGroupRelayToggled does not treat those
    /// changes as user toggles.
    /// </summary>
    private bool renderingRelays;
    /// <summary>
    /// One entry per switchable relay row, in display order, holding the address and label the row
    /// was built from. RenderGroupRelays compares this list with the new rows to decide whether it
    /// can update the switches in place instead of rebuilding them.
    /// </summary>
    private readonly System.Collections.Generic.List<(string Address, string Label, ToggleSwitch Toggle)>
        relaySwitches = [];
    /// <summary>
    /// The retention value the preset selection was last set from. RenderRetention resets the
    /// selection only when the group's value differs from this, so an admin's pending pick survives
    /// unrelated re-renders.
    /// </summary>
    private uint? renderedRetentionSecs;

    /// <summary>
    /// Owns the group's state and commands. Chat and Conversation below are read through it each
    /// time, so they always reflect its current values.
    /// </summary>
    private readonly GroupSession group;
    private readonly ConversationDeleter deleter;
    /// <summary>
    /// Ticks every second on the dialog's dispatcher. Each tick re-reads the re-add code state, so
    /// the panel and its end time keep up while a code is open.
    /// </summary>
    private readonly Microsoft.UI.Dispatching.DispatcherQueueTimer readdTick;
    /// <summary>
    /// The group signature captured at the start of the last Render. RenderIfChanged compares
    /// against it.
    /// </summary>
    private string shown;
    /// <summary>
    /// Set first in Closed. Async continuations and session events that arrive later check it and
    /// skip UI work.
    /// </summary>
    private bool dialogClosed;

    private ChatSession Chat => group.Chat;
    private uniffi.valbera_ffi.Conversation Conversation => group.Conversation;

    /// <summary>
    /// InitializeComponent has to run before any named control is touched. The text fields are set
    /// once here, because Render does not reset them. The constructor then starts the re-add timer,
    /// subscribes to session events, draws the first full render and starts a relay refresh without
    /// awaiting it.
    /// </summary>
    internal GroupInfoDialog(
        uniffi.valbera_ffi.Client client,
        ChatSession chat,
        ConversationDeleter deleter
    )
    {
        this.deleter = deleter;
        // The session is given the same deleter this dialog watches, so the delete command and the
        // delete button's enabled state refer to the same deletion state.
        group = new(client, chat, deleter);
        InitializeComponent();
        // A missing local name shows as an empty box. UpdateNameButtons later compares the box
        // with the stored name to decide whether Save is live.
        LocalNameBox.Text = Conversation.LocalName ?? "";
        foreach (string lifetime in ReaddWording.Lifetimes)
        {
            // OnMakeReaddCode reads ReaddLifetimes.Minutes at the selected index of this box.
            // Entry i here is therefore taken to describe entry i of that list.
            ReaddMinutesBox.Items.Add(lifetime);
        }
        // Preselects the third lifetime in the list.
        ReaddMinutesBox.SelectedIndex = 2;
        ReaddMinutesBox.Header = "Code valid for";
        ReaddMakeButton.Content = "Show a code to be added again";
        ReaddCopyButton.Content = "Copy the link";
        ReaddCloseButton.Content = "Close the code";
        ReaddExplainText.Text =
            "None of this group's members is one of your contacts, so your "
            + "device can't find them. Give this code to any member of the "
            + "group, the way you would send an invite.";
        ReaddKeepOpenNote.Text = "Keep VALBERA open and online until you are added again.";
        GroupPushSwitch.Header = "Enable push notifications";
        GroupPushSummary.Text =
            "Let this conversation wake this PC when you receive a new message. "
            + "Turning this off stops push alerts for this conversation immediately.";
        GroupRelaysHeading.Text = "Group relays";
        GroupRelaysSummary.Text =
            "Relays store encrypted messages for this group while members "
            + "are offline. They cannot read messages or see who is in the group.";
        GroupRelaysEmptyText.Text = "No relays are set up for this group yet.";
        GroupRelaysYoursHeading.Text = "Your relays";
        GroupRelaysOfferNote.Text =
            "Turn on a relay you run to store encrypted messages for this group.";
        GroupRelaysNoOfferableText.Text =
            "To offer a relay for this group, add one in Network settings or turn "
            + "on \"Serve as a relay\" on a desktop.";
        GroupRelaysSharedHeading.Text = "Shared by members";
        MembersTabItem.Text = "Members";
        SettingsTabItem.Text = "Settings";
        RelaysPushTabItem.Text = "Relays & Push";
        RelaysPushEmptyNote.Text =
            "Relays and push notifications are only available while you are an "
            + "active member of this group.";
        // The dialog opens on the Members tab, whatever the selector bar shows, until
        // OnGroupInfoTabChanged runs.
        ShowZone(GroupInfoTab.Members);

        readdTick = DispatcherQueue.CreateTimer();
        readdTick.Interval = System.TimeSpan.FromSeconds(1);
        readdTick.Tick += (_, _) => RenderReadd();
        readdTick.Start();

        // Every handler added here on a longer-lived object (chat, group, deleter, the static
        // ValberaTheme) is removed in Closed. A static event would otherwise keep the dialog alive.
        // Add any new subscription to both places.
        chat.Changed += RenderIfChanged;
        chat.GroupRelaysInvalidated += OnRelaysInvalidated;
        group.BusyChanged += OnGroupBusyChanged;
        group.Relays.Changed += OnGroupRelaysChanged;
        deleter.StateChanged += UpdateDeleteButton;
        // This handler is on the dialog itself, so it needs no removal in Closed.
        ActualThemeChanged += (_, _) => ReRenderForTheme();
        ValberaTheme.HighContrastChanged += ReRenderForTheme;
        Closed += (_, _) =>
        {
            // The flag is set before anything else is torn down, so a command that completes
            // during teardown already sees the dialog as closed.
            dialogClosed = true;
            readdTick.Stop();
            chat.Changed -= RenderIfChanged;
            chat.GroupRelaysInvalidated -= OnRelaysInvalidated;
            group.BusyChanged -= OnGroupBusyChanged;
            group.Relays.Changed -= OnGroupRelaysChanged;
            deleter.StateChanged -= UpdateDeleteButton;
            ValberaTheme.HighContrastChanged -= ReRenderForTheme;
        };
        // Render draws from the session's current relay list. The refresh then fetches fresh relay
        // data without blocking the constructor, and any result arrives through
        // group.Relays.Changed.
        Render();
        _ = RefreshGroupRelaysAsync();
    }

    /// <summary>
    /// Runs on every chat change. A deleted chat closes the dialog. Otherwise a full rebuild
    /// happens only when the signature moved, because Render recreates member rows, buttons and
    /// checkboxes, which would drop focus on each unrelated change.
    /// </summary>
    private void RenderIfChanged()
    {
        if (Chat.IsDeleted)
        {
            Hide();
            return;
        }
        if (group.Signature() != shown)
        {
            Render();
        }
    }

    /// <summary>
    /// Brushes are resolved from ActualTheme when each element is created, so a theme or contrast
    /// switch needs every element rebuilt. Clearing relaySwitches makes RenderGroupRelays build new
    /// switches instead of reusing ones drawn with the old theme.
    /// </summary>
    private void ReRenderForTheme()
    {
        relaySwitches.Clear();
        Render();
    }

    /// <summary>
    /// Redraws every section from the session's current state. The signature is stored first, so a
    /// chat change raised during rendering is compared against what is being drawn.
    /// </summary>
    private void Render()
    {
        shown = group.Signature();
        var conversation = Conversation;
        Title = GroupWording.Shown(conversation.Title);
        var isAdmin = group.IsAdmin;

        Say(NoticeText, group.Notice);
        Say(ReadOnlyText, ChatWording.ReadOnlyExplanation(conversation));
        Say(JoinFailedText, group.JoinFailedNotice);
        Say(RejoinText, group.RejoinVersionNote);
        Say(ErrorText, Chat.Error);
        KeepButton.Visibility = Show(group.JoinFailedNotice is not null);
        // This has to come before the AskAgainButton check, which reads group.Readd.View. For
        // example, while a code is offered or open the button stays hidden.
        group.ReadReadd();
        AskAgainButton.Visibility = Show(
            conversation.AskToBeAddedAgainOffered
                && !conversation.AskingToBeAddedAgain
                && group.Readd.View == ReaddCodeView.None
        );
        RenderReaddPanel();
        GiveUpPanel.Visibility = Show(conversation.GiveUpOffered);
        var leaveAskNote = GroupWording.LeaveAsk(conversation.LeaveNeedsAsking);
        LeaveAskPanel.Visibility = Show(leaveAskNote is not null);
        LeaveAskText.Text = leaveAskNote ?? "";
        // A null note from GroupWording.KeepCopyNote leaves the text empty.
        KeepCopyText.Text = GroupWording.KeepCopyNote(conversation.LeaveNeedsAsking) ?? "";
        KeepCopyButton.Content = "Keep this copy";
        // The give-up costs are separate paragraphs joined with a blank line between them.
        GiveUpCostsText.Text = string.Join(
            "\n\n", GroupWording.GiveUpCosts(conversation.GiveUpRemovesUser));
        RenderNames(conversation, isAdmin);
        RenderVotes();
        MembersHeading.Text = GroupWording.Members(conversation.Members.Length);
        RenderMembers(conversation);
        RenderAdd(isAdmin);
        RenderPropose();
        RenderPending();
        RenderInviteProposals(isAdmin);
        RenderRetention(conversation, isAdmin);
        RenderThreshold(conversation, isAdmin);
        // Hands the chat's current relay list to the relay model before RenderGroupRelays reads
        // it, so the section shows the same relays as the chat.
        group.Relays.SyncActive(Chat.GroupRelays);
        RenderGroupRelays();
        var canPush = Chat.ShowsConversationPush;
        PushPanel.Visibility = Show(canPush);
        // The note appears only when the tab would otherwise be empty, with neither push nor a
        // relay section showing.
        RelaysPushEmptyNote.Visibility = Show(!canPush && !group.Relays.ShowsSection(conversation));
        if (canPush)
        {
            // The previous flag value is restored, not false. A Render that runs inside another
            // guarded section therefore leaves that guard on when it ends.
            var wasRenderingPush = renderingPush;
            renderingPush = true;
            try
            {
                GroupPushSwitch.IsOn = Chat.ConversationPushEnabled;
            }
            finally
            {
                renderingPush = wasRenderingPush;
            }
        }

        // Leaving is offered only to a current member whose membership is not stranded. Other
        // standings use the give-up and leave-after-asking panels.
        LeaveButton.Visibility = Show(conversation.Standing == Standing.Member && !conversation.Stranded);
        DeleteConversationButton.Content = "Delete conversation";
        DeleteConversationButton.Visibility = Show(ConversationDeletion.CanDelete(conversation));
        // Keeps the delete button disabled while the deleter is already deleting this
        // conversation.
        UpdateDeleteButton();
    }

    private void RenderNames(uniffi.valbera_ffi.Conversation conversation, bool isAdmin)
    {
        // A null shared name hides the line instead of showing an empty label.
        Say(SharedNameText, conversation.SharedName is { } name ? $"Group name: {name}" : null);
        RenamePanel.Visibility = Show(isAdmin);
        Say(NameProblemText, group.NameProblem);
        NameFooterText.Text = GroupWording.NameFooter(isAdmin);
        UpdateNameButtons();
    }

    /// <summary>Save is live only when there is something different to save.</summary>
    private void UpdateNameButtons()
    {
        // The local name is normalised by GroupName.Local before comparison, so the button stays
        // off when the box holds only what is already saved.
        RenameButton.IsEnabled =
            GroupName.Shared(SharedNameBox.Text, Conversation.SharedName) is not null;
        LocalNameButton.IsEnabled =
            GroupName.Local(LocalNameBox.Text) != Conversation.LocalName;
    }

    /// <summary>
    /// Rebuilds the pending admin votes. myUser is null when no member is marked as the user, and
    /// AdminVoteWords.ActionFor receives it as is.
    /// </summary>
    private void RenderVotes()
    {
        VotesList.Children.Clear();
        VotesPanel.Visibility = Show(Chat.AdminVotes.Count > 0);
        var myUser = Conversation.Members.FirstOrDefault(m => m.IsMe)?.UserId;
        foreach (var vote in Chat.AdminVotes)
        {
            var target = group.NameOf(vote.TargetId);
            var panel = new StackPanel { Spacing = Space(1) };
            var text = new StackPanel { Spacing = Space(1) };
            // The text block gets a combined accessible name, so a screen reader announces the
            // title and progress as one item.
            AutomationProperties.SetName(text, VoteName(vote, target));
            text.Children.Add(Text(AdminVoteWords.Title(vote, target), bold: true));
            text.Children.Add(Text(
                $"Asked for by {group.NameOf(vote.ProposerId)}. {AdminVoteWords.Progress(vote)}",
                caption: true));
            // The list of members still to vote appears only when AdminVoteWords returns one.
            if (AdminVoteWords.AwaitingNames(vote, group.NameOf) is { } awaiting)
            {
                text.Children.Add(Text(awaiting, caption: true));
            }
            panel.Children.Add(text);
            // Only an Approve, Remove or Demote result adds a button. Any other result leaves the
            // vote as text.
            switch (AdminVoteWords.ActionFor(vote, myUser, group.IsAdmin))
            {
                case VoteAction.Approve:
                    panel.Children.Add(ActionButton(
                        "Approve",
                        $"Approve {AdminVoteWords.Subject(vote, target)}",
                        () => group.Approve(vote)));
                    break;
                // A vote that is ready to carry out shows its own title as both the label and the
                // accessible name, and completes through group.Finish.
                case VoteAction.Remove or VoteAction.Demote:
                    panel.Children.Add(ActionButton(
                        AdminVoteWords.Title(vote, target),
                        AdminVoteWords.Title(vote, target),
                        () => group.Finish(vote)));
                    break;
            }
            VotesList.Children.Add(panel);
        }
    }

    private static string VoteName(AdminVote vote, string target)
        => $"{AdminVoteWords.Title(vote, target)}. {AdminVoteWords.Progress(vote)}";

    /// <summary>
    /// Builds one row per member. The admin count is computed once and passed to
    /// MemberRoles.Change. For example, with two admins in the group, each row's promote or demote
    /// choice is decided against the count of two.
    /// </summary>
    private void RenderMembers(uniffi.valbera_ffi.Conversation conversation)
    {
        MembersList.Children.Clear();
        var adminCount = conversation.Members.Count(member => member.Role == MemberRole.Admin);
        foreach (var member in conversation.Members)
        {
            // The user's own row falls back to the user's own display name when the member list
            // carries a blank name.
            var label = member.IsMe
                ? GroupWording.You(string.IsNullOrWhiteSpace(member.Name) ? group.OwnDisplayName() : member.Name)
                : member.Name;
            // Connection status is shown only for other members who are online.
            var status = member.Online && !member.IsMe
                ? ConnectionStatus.For(true, member.Path)
                : null;
            var row = new Grid { ColumnSpacing = Space(2) };
            row.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
            row.ColumnDefinitions.Add(new() { Width = GridLength.Auto });
            var text = new StackPanel { Spacing = Space(1) };
            var meta = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
            // Role is text, never colour alone.
            meta.Children.Add(Text(GroupWording.RoleName(member.Role), caption: true));
            if (status is not null)
            {
                var brush = ValberaTheme.Brush(status.Role, ActualTheme);
                meta.Children.Add(new FontIcon { Glyph = status.Glyph, FontSize = 12, Foreground = brush });
                meta.Children.Add(new TextBlock
                {
                    Text = status.Text,
                    Style = (Style)Microsoft.UI.Xaml.Application.Current.Resources["CaptionTextBlockStyle"],
                    Foreground = brush,
                });
            }
            if (member.Ignored)
            {
                meta.Children.Add(Text("Ignored", caption: true));
            }
            text.Children.Add(Text(label));
            text.Children.Add(meta);
            // The accessible name joins label, role, an ignored mark and the status text. For
            // example, an ignored member with no status reads as label, role, ignored.
            AutomationProperties.SetName(text,
                $"{label}, {GroupWording.RoleName(member.Role)}"
                + $"{(member.Ignored ? ", " + "Ignored".ToLowerInvariant() : "")}"
                + $"{(status is null ? "" : ", " + status.Text)}");
            row.Children.Add(text);

            // showRemove is false on the user's own row and showIgnore is true only on other rows.
            // The user's own row gets a menu only when a role change is possible.
            var change = MemberRoles.Change(member, group.IsAdmin, conversation.RolesDistinct, adminCount);
            var showRemove = group.IsAdmin && !member.IsMe;
            var showIgnore = !member.IsMe;
            if (change != RoleChange.None || showRemove || showIgnore)
            {
                var metaMenu = new MenuFlyout();
                var menuButton = new Button
                {
                    Content = new FontIcon { Glyph = "\uE712", FontSize = 14 },
                    Flyout = metaMenu,
                    Background = null,
                    BorderThickness = new(0),
                    VerticalAlignment = VerticalAlignment.Center,
                };
                // Promote and Demote are exclusive, and the demote label differs when the row is
                // the user's own.
                if (change == RoleChange.Promote)
                {
                    metaMenu.Items.Add(MenuItem("Make admin", () => group.Promote(member)));
                }
                else if (change == RoleChange.Demote)
                {
                    metaMenu.Items.Add(MenuItem(
                        member.IsMe ? "Step down as admin" : "Make member again",
                        () => group.Demote(member)));
                }
                if (showRemove)
                {
                    metaMenu.Items.Add(MenuItem("Remove from group", () => group.Remove(member)));
                }
                // An ignored member is offered stopping. Any other member is offered ignoring.
                // Both go through a confirmation anchored on the row's menu button.
                if (showIgnore && member.Ignored)
                {
                    var entry = new MenuFlyoutItem { Text = IgnoreWording.StopIgnoring(member.Name) };
                    entry.Click += (_, _) => Confirm(
                        menuButton,
                        IgnoreWording.StopConfirmTitle(member.Name),
                        "Their messages will show again. VALBERA then tells them that "
                        + "the messages you had hidden were delivered, and, once you "
                        + "read the chat, that you read them.",
                        "Stop ignoring",
                        () => group.StopIgnoring(member));
                    metaMenu.Items.Add(entry);
                }
                else if (showIgnore)
                {
                    var entry = new MenuFlyoutItem { Text = IgnoreWording.Ignore(member.Name) };
                    entry.Click += (_, _) => Confirm(
                        menuButton,
                        IgnoreWording.ConfirmTitle(member.Name),
                        IgnoreWording.ConfirmMessage,
                        "Ignore",
                        () => group.Ignore(member));
                    metaMenu.Items.Add(entry);
                }
                // The icon-only button needs a spoken name that says whose actions it opens.
                AutomationProperties.SetName(
                    menuButton,
                    $"Actions for {(member.IsMe ? "yourself" : member.Name)}");
                Grid.SetColumn(menuButton, 1);
                row.Children.Add(menuButton);
            }
            MembersList.Children.Add(row);
        }
    }

    /// <summary>
    /// Lists add requests still waiting, each with a Cancel that withdraws the request for that
    /// user ID.
    /// </summary>
    private void RenderPending()
    {
        PendingList.Children.Clear();
        var pending = group.PendingMembers;
        PendingPanel.Visibility = Show(pending.Count > 0);
        foreach (var (userId, name) in pending)
        {
            var row = new Grid { ColumnSpacing = Space(2) };
            row.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
            row.ColumnDefinitions.Add(new() { Width = GridLength.Auto });
            row.Children.Add(Text(name));
            var cancel = ActionButton("Cancel", $"Cancel adding {name}", () => group.CancelAddRequest(userId));
            Grid.SetColumn(cancel, 1);
            row.Children.Add(cancel);
            PendingList.Children.Add(row);
        }
    }

    /// <summary>
    /// Rebuilds the invite proposals. Share choices for users no longer proposed are pruned first,
    /// so a later proposal for the same user starts unticked.
    /// </summary>
    private void RenderInviteProposals(bool isAdmin)
    {
        ProposalsList.Children.Clear();
        var proposals = group.InviteProposals;
        ProposalsPanel.Visibility = Show(proposals.Count > 0);
        ProposalsHeading.Text = "Invite proposals";
        var activeIds = proposals.Select(p => p.UserId).ToHashSet();
        foreach (var choices in new[] { proposalShareHistory, proposalShareBoardHistory, proposalShareFilesHistory })
        {
            // ToList copies the keys to remove, because removing entries while enumerating the
            // dictionary's Keys would throw.
            foreach (var id in choices.Keys.Where(id => !activeIds.Contains(id)).ToList())
            {
                choices.Remove(id);
            }
        }
        foreach (var proposal in proposals)
        {
            var userId = proposal.UserId;
            var name = group.NameOf(userId);
            var panel = new StackPanel { Spacing = Space(1) };
            var text = new StackPanel { Spacing = Space(1) };
            text.Children.Add(Text(name, bold: true));
            text.Children.Add(Text(InviteProposalWords.ProposedByText(proposal, group.NameOf), caption: true));
            if (proposal.RequestedByMe)
            {
                text.Children.Add(Text(
                    "Waiting to be added. They are added the next time your devices meet, "
                    + "unless the request ends first.",
                    caption: true));
            }
            AutomationProperties.SetName(text, InviteProposalWords.AccessibleSummary(proposal, name, group.NameOf));
            panel.Children.Add(text);
            // An admin can approve only a proposed user who is also one of the admin's contacts.
            // Otherwise the share boxes are replaced by a note and Approve is disabled.
            var isContact = group.IsContact(userId);
            if (isAdmin && isContact)
            {
                panel.Children.Add(ShareBox("Also share earlier messages", name, userId, proposalShareHistory));
                panel.Children.Add(ShareBox("Also share earlier board posts", name, userId, proposalShareBoardHistory));
                panel.Children.Add(ShareBox("Also share existing group files", name, userId, proposalShareFilesHistory));
            }
            else if (isAdmin)
            {
                panel.Children.Add(Text("Add them as a contact first before approving.", caption: true));
            }
            var actions = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
            if (isAdmin)
            {
                var approve = new Button { Content = "Approve", IsEnabled = isContact };
                AutomationProperties.SetName(
                    approve,
                    isContact
                        ? $"Approve adding {name}"
                        : $"Approve adding {name}. Add them as a contact first before approving.");
                // The share choices are read when the button is clicked, not when the row is
                // drawn, so ticks made after the render are included.
                approve.Click += (_, _) => Run(() => group.ApproveInviteProposal(
                    userId,
                    proposalShareHistory.GetValueOrDefault(userId),
                    proposalShareBoardHistory.GetValueOrDefault(userId),
                    proposalShareFilesHistory.GetValueOrDefault(userId)));
                actions.Children.Add(approve);
                actions.Children.Add(ActionButton(
                    "Decline", $"Decline adding {name}", () => group.DeclineInviteProposal(userId)));
            }
            // Cancelling is offered only to the proposer, and only while the chat can be written
            // to.
            if (Chat.CanWrite && proposal.ProposedByMe)
            {
                actions.Children.Add(ActionButton(
                    "Cancel proposal", $"Cancel proposal for {name}", () => group.CancelInviteProposal(userId)));
            }
            // Rows with no available action get no empty button strip.
            if (actions.Children.Count > 0)
            {
                panel.Children.Add(actions);
            }
            ProposalsList.Children.Add(panel);
        }
    }

    /// <summary>
    /// Builds one share checkbox that writes straight into the given dictionary. It starts from the
    /// stored choice, so a rebuilt row shows what was ticked before.
    /// </summary>
    private static CheckBox ShareBox(
        string label,
        string name,
        string userId,
        System.Collections.Generic.Dictionary<string, bool> choices)
    {
        var box = new CheckBox { Content = label, IsChecked = choices.GetValueOrDefault(userId) };
        box.Checked += (_, _) => choices[userId] = true;
        box.Unchecked += (_, _) => choices[userId] = false;
        AutomationProperties.SetName(box, $"{label} for {name}");
        return box;
    }

    /// <summary>
    /// Builds the add-members panel. A non-admin sees no panel and has any earlier selection
    /// cleared. For an admin, the selection is trimmed to the current candidates before the
    /// checkboxes are drawn from it.
    /// </summary>
    private void RenderAdd(bool isAdmin)
    {
        AddPanel.Header = "Add members";
        AddPanel.Visibility = Show(isAdmin);
        // The explanation texts follow the three share boxes' current ticks, which are not reset
        // by a render.
        ShareHistoryText.Text = GroupWording.ShareHistoryExplanation(ShareHistoryBox.IsChecked == true);
        ShareBoardHistoryText.Text = GroupWording.ShareBoardHistoryExplanation(ShareBoardHistoryBox.IsChecked == true);
        ShareFilesHistoryText.Text = GroupWording.ShareFilesHistoryExplanation(ShareFilesHistoryBox.IsChecked == true);
        var wasRenderingAdd = renderingAdd;
        renderingAdd = true;
        try
        {
            CandidatesList.Children.Clear();
            if (!isAdmin)
            {
                selectedCandidateIds.Clear();
                UpdateAddControlsState();
                return;
            }
            var candidates = group.Candidates();
            selectedCandidateIds.IntersectWith(candidates.Select(c => c.Id));
            AllInGroupText.Text = "All your contacts are already in this group.";
            AllInGroupText.Visibility = Show(candidates.Count == 0);
            foreach (var contact in candidates)
            {
                // A contact with an add request already pending gets the pending caption. An
                // offline contact gets the not-connected caption. An online contact with no
                // request gets none.
                var caption = Conversation.PendingMembers.Contains(contact.Id)
                    ? GroupWording.PendingAddCaption(contact.Online)
                    : contact.Online ? null : "Not connected now. Added when your devices next meet.";
                var content = new StackPanel { Spacing = Space(1) };
                content.Children.Add(Text(contact.Name));
                if (caption is not null)
                {
                    content.Children.Add(Text(caption, caption: true));
                }
                var contactId = contact.Id;
                var box = new CheckBox
                {
                    Content = content,
                    IsChecked = selectedCandidateIds.Contains(contactId),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                };
                AutomationProperties.SetName(box, caption is null ? contact.Name : $"{contact.Name}. {caption}");
                // The automation ID is built from the contact's name, not the contact's ID.
                AutomationProperties.SetAutomationId(box, $"add-{contact.Name}");
                // contactId is copied into a local so each checkbox's handlers use that checkbox's
                // own contact.
                box.Checked += (_, _) => OnCandidateSelectionChanged(contactId, true);
                box.Unchecked += (_, _) => OnCandidateSelectionChanged(contactId, false);
                CandidatesList.Children.Add(box);
            }
            UpdateAddControlsState();
        }
        finally
        {
            renderingAdd = wasRenderingAdd;
        }
    }

    /// <summary>
    /// Records a user tick or untick and refreshes the add button's count and enabled state. Events
    /// raised while RenderAdd is building are ignored.
    /// </summary>
    private void OnCandidateSelectionChanged(string contactId, bool selected)
    {
        if (renderingAdd)
        {
            return;
        }
        if (selected)
        {
            selectedCandidateIds.Add(contactId);
        }
        else
        {
            selectedCandidateIds.Remove(contactId);
        }
        UpdateAddControlsState();
    }

    /// <summary>
    /// The session can report busy changes after the dialog closes, so the update is skipped once
    /// it has closed.
    /// </summary>
    private void OnGroupBusyChanged()
    {
        if (!dialogClosed)
        {
            UpdateAddControlsState();
        }
    }

    /// <summary>
    /// Add is enabled only when nothing is busy and at least one contact is ticked. For example,
    /// with two ticked and nothing busy, the button shows the wording for two and is enabled. While
    /// busy, every candidate box and share box is disabled too.
    /// </summary>
    private void UpdateAddControlsState()
    {
        var busy = addingMembers || group.IsBusy;
        var selected = selectedCandidateIds.Count;
        AddMembersButton.Content = GroupWording.AddMembersButton(selected);
        AddMembersButton.IsEnabled = !busy && selected > 0;
        ShareHistoryBox.IsEnabled = !busy;
        ShareBoardHistoryBox.IsEnabled = !busy;
        ShareFilesHistoryBox.IsEnabled = !busy;
        foreach (var child in CandidatesList.Children)
        {
            if (child is CheckBox box)
            {
                box.IsEnabled = !busy;
            }
        }
    }

    /// <summary>
    /// Adds the ticked contacts. Candidates are re-read and the selection trimmed first, so a
    /// contact that stopped being a candidate since the last render is not sent. The share boxes
    /// are read before the await, so changes during the call do not apply to it.
    /// </summary>
    private async void OnAddSelectedMembers(object sender, RoutedEventArgs e)
    {
        if (addingMembers || group.IsBusy)
        {
            return;
        }
        var candidates = group.Candidates();
        selectedCandidateIds.IntersectWith(candidates.Select(c => c.Id));
        var targets = candidates
            .Where(c => selectedCandidateIds.Contains(c.Id))
            .Select(c => new AddMemberTarget(c.Id, c.Name))
            .ToList();
        // With nothing left to add, a render shows the current candidate list instead.
        if (targets.Count == 0)
        {
            Render();
            return;
        }
        var shareHistory = ShareHistoryBox.IsChecked == true;
        var shareBoardHistory = ShareBoardHistoryBox.IsChecked == true;
        var shareFilesHistory = ShareFilesHistoryBox.IsChecked == true;
        addingMembers = true;
        UpdateAddControlsState();
        // A change in group.Ran across the call is one of the inputs that decides whether to
        // scroll to the top afterwards.
        var ranBefore = group.Ran;
        string unexpectedError = null;
        AddMembersResult result = null;
        try
        {
            result = await group.AddMembers(targets, shareHistory, shareBoardHistory, shareFilesHistory);
        }
        catch (System.Exception error)
        {
            unexpectedError = Valbera.ErrorText.For(error);
        }
        finally
        {
            // Cleared in finally so a failed call does not leave the add controls locked. The next
            // render re-enables them through RenderAdd.
            addingMembers = false;
        }
        if (dialogClosed)
        {
            return;
        }
        if (result is not null)
        {
            // ApplyOutcome adjusts the selection from the result against the candidates as they
            // are after the add.
            GroupMemberAdd.ApplyOutcome(selectedCandidateIds, result, group.Candidates().Select(c => c.Id));
            if (result.AllSucceeded)
            {
                AddPanel.IsExpanded = false;
            }
        }
        Render();
        if (unexpectedError is not null)
        {
            Say(ErrorText, unexpectedError);
        }
        if (GroupWording.SaysSomethingAtTop(group.Ran != ranBefore, unexpectedError is not null, group.Notice, Chat.Error))
        {
            // The scroll is queued at low priority, so it runs after work already queued at higher
            // priority, including this render's updates.
            DispatcherQueue.TryEnqueue(
                Microsoft.UI.Dispatching.DispatcherQueuePriority.Low,
                () => PageScroller.ChangeView(null, 0, null, true));
        }
    }

    /// <summary>
    /// Shown to users who may propose an invite. It lists contacts who are neither in the group nor
    /// proposed, each as a button that proposes that contact directly.
    /// </summary>
    private void RenderPropose()
    {
        var canPropose = group.CanProposeInvite;
        ProposePanel.Visibility = Show(canPropose);
        ProposePanel.Header = "Propose someone";
        ProposeNoteText.Text =
            "An admin of the group who is a contact of theirs has to approve before they are added.";
        ProposalCandidatesList.Children.Clear();
        if (!canPropose)
        {
            return;
        }
        var candidates = group.ProposalCandidates();
        NoProposeCandidatesText.Text = "All your contacts are already in this group or proposed.";
        NoProposeCandidatesText.Visibility = Show(candidates.Count == 0);
        foreach (var contact in candidates)
        {
            var button = new Button
            {
                Content = new TextBlock { Text = contact.Name },
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            AutomationProperties.SetName(button, $"Propose {contact.Name}");
            button.Click += (_, _) => Run(() => group.ProposeInvite(contact));
            ProposalCandidatesList.Children.Add(button);
        }
    }

    /// <summary>
    /// Updates the explanation text as soon as the history box is ticked or cleared, without a full
    /// render.
    /// </summary>
    private void OnShareHistoryChanged(object sender, RoutedEventArgs e)
        => ShareHistoryText.Text = GroupWording.ShareHistoryExplanation(ShareHistoryBox.IsChecked == true);

    private void OnShareBoardHistoryChanged(object sender, RoutedEventArgs e)
        => ShareBoardHistoryText.Text = GroupWording.ShareBoardHistoryExplanation(ShareBoardHistoryBox.IsChecked == true);

    private void OnShareFilesHistoryChanged(object sender, RoutedEventArgs e)
        => ShareFilesHistoryText.Text = GroupWording.ShareFilesHistoryExplanation(ShareFilesHistoryBox.IsChecked == true);

    /// <summary>
    /// Called by the one-second timer. It re-reads the re-add state before redrawing only that
    /// panel, not the whole dialog.
    /// </summary>
    private void RenderReadd()
    {
        group.ReadReadd();
        RenderReaddPanel();
    }

    /// <summary>
    /// Shows the re-add offer or the open code, following the session's current view. The QR code
    /// and link are regenerated only when the link text changes, so a tick with the same link
    /// leaves them alone.
    /// </summary>
    private void RenderReaddPanel()
    {
        var readd = group.Readd;
        ReaddPanel.Visibility = Show(readd.View != ReaddCodeView.None);
        ReaddOfferPanel.Visibility = Show(readd.View == ReaddCodeView.Offer);
        ReaddOpenPanel.Visibility = Show(readd.View == ReaddCodeView.Open);
        ReaddMakeButton.IsEnabled = !readd.Making;
        Say(ReaddProblemText, group.ReaddProblem);
        if (readd.View == ReaddCodeView.Open && group.ReaddLink is { } link)
        {
            if (ReaddLinkText.Text != link)
            {
                ReaddLinkText.Text = link;
                ReaddQr.Show(link, "QR code of the re-add code");
            }
            // ExpiresAt is read as Unix seconds and shown in local time with the short time
            // pattern.
            var ends = System.DateTimeOffset.FromUnixTimeSeconds((long)readd.ExpiresAt).LocalDateTime;
            ReaddEndsText.Text = ReaddWording.EndsAt(ends.ToString("t"));
        }
    }

    /// <summary>
    /// The button is disabled before the await so a second click cannot start another code. The
    /// panel is redrawn from the session once the call finishes.
    /// </summary>
    private async void OnMakeReaddCode(object sender, RoutedEventArgs e)
    {
        ReaddMakeButton.IsEnabled = false;
        await group.MakeReaddCode(ReaddLifetimes.Minutes[ReaddMinutesBox.SelectedIndex]);
        RenderReaddPanel();
    }

    /// <summary>
    /// Copies the open code's link as plain text. It does nothing when no link exists.
    /// </summary>
    private void OnCopyReaddCode(object sender, RoutedEventArgs e)
    {
        var link = group.ReaddLink;
        if (link is null)
        {
            return;
        }
        var package = new DataPackage();
        package.SetText(link);
        Clipboard.SetContent(package);
    }

    private void OnCloseReaddCode(object sender, RoutedEventArgs e)
    {
        // Closes the open code in the session, then redraws the panel from the session's state.
        group.CloseReaddCode();
        RenderReaddPanel();
    }

    /// <summary>
    /// Shows the group's message retention. The panel needs both a reported value and a group
    /// conversation. Preset labels are added only once, and the placeholder always names the
    /// current value.
    /// </summary>
    private void RenderRetention(uniffi.valbera_ffi.Conversation conversation, bool isAdmin)
    {
        var retention = conversation.RetentionSecs;
        RetentionPanel.Visibility = Show(retention.HasValue && conversation.IsGroup);
        if (retention is not { } secs)
        {
            return;
        }
        RetentionTitleText.Text = "How long this group keeps messages";
        RetentionValueText.Text = RetentionWording.Current(secs);
        RetentionControls.Visibility = Show(isAdmin);
        RetentionFooterText.Visibility = Show(isAdmin);
        RetentionFooterText.Text = "A longer period does not bring back messages that were already deleted.";
        if (RetentionBox.Items.Count == 0)
        {
            foreach (var (_, label) in RetentionWording.Presets)
            {
                RetentionBox.Items.Add(label);
            }
        }
        RetentionBox.PlaceholderText = RetentionWording.Label(secs);
        // For example, with 7 days stored and an admin's pick of 30 days, a render with 7 days
        // still stored keeps the pick. A new stored value resets the selection to that value's
        // preset index.
        if (renderedRetentionSecs != secs)
        {
            renderedRetentionSecs = secs;
            RetentionBox.SelectedIndex = RetentionWording.PresetIndex(secs);
        }
        RetentionButton.IsEnabled = ChosenRetention() is { } chosen && chosen != secs;
    }

    /// <summary>
    /// Turns the selected preset into seconds. No selection, an index of -1, or any index outside
    /// the preset list gives null, which keeps the Save button off.
    /// </summary>
    private uint? ChosenRetention()
    {
        var index = RetentionBox.SelectedIndex;
        if (index < 0 || index >= RetentionWording.Presets.Count)
        {
            return null;
        }
        return RetentionWording.Presets[index].Item1;
    }

    private void OnRetentionChanged(object sender, SelectionChangedEventArgs e)
        => RetentionButton.IsEnabled =
            ChosenRetention() is { } chosen && chosen != Conversation.RetentionSecs;

    /// <summary>
    /// Saves a new retention period. It does nothing without a pick, without a current value, or
    /// when the pick equals the current value. A shortening needs confirmation first, while a
    /// lengthening runs at once.
    /// </summary>
    private void OnSetRetention(object sender, RoutedEventArgs e)
    {
        if (ChosenRetention() is not { } chosen
            || Conversation.RetentionSecs is not { } current
            || chosen == current)
        {
            return;
        }
        System.Func<Task<bool>> apply = async () =>
        {
            // On success, the UI is updated right away to the saved value and
            // renderedRetentionSecs is moved with it. The next render then does not treat the
            // saved value as a change and reset the selection.
            var saved = await group.SetRetention(chosen);
            if (saved)
            {
                renderedRetentionSecs = chosen;
                RetentionBox.PlaceholderText = RetentionWording.Label(chosen);
                RetentionBox.SelectedIndex = RetentionWording.PresetIndex(chosen);
                RetentionButton.IsEnabled = false;
            }
            return saved;
        };
        if (RetentionWording.IsShortening(current, chosen))
        {
            Confirm(
                RetentionButton,
                "How long this group keeps messages",
                "Shortening this cannot be undone. Every member's app will delete messages "
                + "older than the new period, and they do not come back if you lengthen it "
                + "later. A member who was away for longer than the new period starts over "
                + "from what the group still holds. VALBERA cannot make a copy someone already "
                + "made, such as a screenshot or a backup, forget.",
                "Shorten",
                apply);
            return;
        }
        Run(apply);
    }

    /// <summary>
    /// Shows the group's admin threshold to everyone in a group that reports one. Only admins see
    /// the input and Save.
    /// </summary>
    private void RenderThreshold(uniffi.valbera_ffi.Conversation conversation, bool isAdmin)
    {
        var threshold = conversation.AdminThreshold;
        // Only groups that report a threshold show the panel; only an admin may change it.
        ThresholdPanel.Visibility = Show(threshold.HasValue && conversation.IsGroup);
        if (threshold is not { } value)
        {
            return;
        }
        ThresholdValueText.Text = $"Admin threshold: {value}";
        ThresholdBox.Visibility = Show(isAdmin);
        ThresholdButton.Visibility = Show(isAdmin);
        ThresholdFooterText.Text = AdminThreshold.Explanation(value, conversation.Members.Length, conversation.RolesDistinct);
        // AdminThreshold.Value returns null for text that would not change the threshold, which
        // keeps Save off.
        ThresholdButton.IsEnabled = AdminThreshold.Value(ThresholdBox.Text, value) is not null;
    }

    // Save is live only for a number that would change the threshold.
    private void OnThresholdChanged(object sender, TextChangedEventArgs e)
        => ThresholdButton.IsEnabled = AdminThreshold.Value(ThresholdBox.Text, Conversation.AdminThreshold) is not null;

    /// <summary>
    /// Parses the typed threshold against the current one and stops when nothing would change. A
    /// value that turns admin roles on is irreversible, so it goes through a confirmation first.
    /// </summary>
    private void OnSetThreshold(object sender, RoutedEventArgs e)
    {
        if (AdminThreshold.Value(ThresholdBox.Text, Conversation.AdminThreshold) is not { } value)
        {
            return;
        }
        System.Func<Task<bool>> apply = async () =>
        {
            var saved = await group.SetAdminThreshold(value);
            if (saved)
            {
                // On success the box is emptied. That raises TextChanged, which disables Save
                // again through OnThresholdChanged.
                ThresholdBox.Text = "";
            }
            return saved;
        };
        if (AdminThreshold.TurnsRolesOn(value, Conversation.Members.Length, Conversation.RolesDistinct))
        {
            Confirm(
                ThresholdButton,
                "Turn on admins for this group?",
                "Everyone now in the group stays an admin, and people added later are "
                + "ordinary members. This can't be turned off again.",
                "Turn on admins",
                apply);
            return;
        }
        Run(apply);
    }

    /// <summary>
    /// The chat signals that its relay data went stale. The refresh is started without awaiting,
    /// because this is a plain event handler.
    /// </summary>
    private void OnRelaysInvalidated() => _ = RefreshGroupRelaysAsync();

    private void OnGroupRelaysChanged()
    {
        if (!dialogClosed)
        {
            RenderGroupRelays();
        }
    }

    /// <summary>
    /// Skipped once the dialog has closed or the chat was deleted. The refresh is told whether this
    /// user may manage relays, and its result arrives through the relay model's Changed event.
    /// </summary>
    private async Task RefreshGroupRelaysAsync()
    {
        if (dialogClosed || Chat.IsDeleted)
        {
            return;
        }
        await group.Relays.RefreshAsync(GroupRelayRules.CanManageRelays(Conversation));
    }

    /// <summary>
    /// Draws the relay section from the relay model. The user's own relays come first, as switches
    /// when they can be toggled, then the relays shared by members as read-only text.
    /// </summary>
    private void RenderGroupRelays()
    {
        var conversation = Conversation;
        var showsSection = group.Relays.ShowsSection(conversation);
        GroupRelaysPanel.Visibility = Show(showsSection);
        if (!showsSection)
        {
            return;
        }
        var canManage = GroupRelayRules.CanManageRelays(conversation);
        Say(GroupRelaysErrorText, group.Relays.Error);
        GroupRelaysEmptyText.Visibility = Show(group.Relays.ShowsEmptyNote(conversation));
        var yours = group.Relays.YourRelays(canManage);
        var noOfferable = group.Relays.ShowsNoOfferableNote(conversation);
        GroupRelaysYoursPanel.Visibility = Show(yours.Count > 0 || noOfferable);
        GroupRelaysOfferNote.Visibility = Show(canManage && yours.Count > 0);
        GroupRelaysNoOfferableText.Visibility = Show(noOfferable);
        var wasRenderingRelays = renderingRelays;
        renderingRelays = true;
        try
        {
            // The same relays as last time keep their switches, so focus stays put.
            var sameRows = yours.Count > 0
                && yours.All(row => row.CanToggle)
                && relaySwitches.Count == yours.Count
                && relaySwitches.Zip(yours).All(pair =>
                    pair.First.Address == pair.Second.RelayAddress
                    && pair.First.Label == pair.Second.Label);
            if (sameRows)
            {
                for (var i = 0; i < relaySwitches.Count; i++)
                {
                    var toggle = relaySwitches[i].Toggle;
                    toggle.IsOn = yours[i].Offered;
                    toggle.IsEnabled = !yours[i].IsBusy;
                }
            }
            else
            {
                GroupRelaysYoursList.Children.Clear();
                relaySwitches.Clear();
                foreach (var row in yours)
                {
                    GroupRelaysYoursList.Children.Add(YourGroupRelayItem(row));
                }
            }
        }
        finally
        {
            renderingRelays = wasRenderingRelays;
        }
        // The shared list has no focusable controls, so it is simply rebuilt each time.
        var shared = group.Relays.SharedRelays();
        GroupRelaysSharedPanel.Visibility = Show(shared.Count > 0);
        GroupRelaysSharedList.Children.Clear();
        foreach (var relay in shared)
        {
            var item = new StackPanel { Spacing = Space(1) };
            item.Children.Add(Text(relay.Label));
            item.Children.Add(MonoCaption(relay.RelayAddress));
            AutomationProperties.SetName(item, $"{relay.Label}, {relay.RelayAddress}");
            GroupRelaysSharedList.Children.Add(item);
        }
    }

    /// <summary>
    /// Builds one row for a relay the user runs. A row that cannot be toggled is plain text and is
    /// not recorded in relaySwitches. A switchable row is recorded with its address and label for
    /// the next sameRows comparison.
    /// </summary>
    private FrameworkElement YourGroupRelayItem(YourGroupRelayRow row)
    {
        var text = new StackPanel { Spacing = Space(1), VerticalAlignment = VerticalAlignment.Center };
        text.Children.Add(Text(row.Label));
        text.Children.Add(MonoCaption(row.RelayAddress));
        if (!row.CanToggle)
        {
            AutomationProperties.SetName(text, $"{row.Label}, {row.RelayAddress}");
            return text;
        }
        var item = new Grid { ColumnSpacing = Space(2) };
        item.ColumnDefinitions.Add(new() { Width = new(1, GridUnitType.Star) });
        item.ColumnDefinitions.Add(new() { Width = GridLength.Auto });
        item.Children.Add(text);
        var toggle = new ToggleSwitch
        {
            OnContent = "On",
            OffContent = "Off",
            IsOn = row.Offered,
            IsEnabled = !row.IsBusy,
            MinWidth = 0,
            VerticalAlignment = VerticalAlignment.Center,
        };
        AutomationProperties.SetName(toggle, $"{row.Label}, {row.RelayAddress}");
        AutomationProperties.SetAutomationId(toggle, $"group-relay-toggle-{row.RelayAddress}");
        // The address is copied into a local, so the handler keeps the address this row was built
        // for.
        var address = row.RelayAddress;
        toggle.Toggled += (_, _) => OnGroupRelayToggled(address, toggle);
        Grid.SetColumn(toggle, 1);
        item.Children.Add(toggle);
        relaySwitches.Add((row.RelayAddress, row.Label, toggle));
        return item;
    }

    /// <summary>
    /// Applies a user's relay toggle. If the user can no longer manage relays, re-rendering puts
    /// the switch back to the model's value under the renderingRelays guard, and nothing is sent.
    /// </summary>
    private async void OnGroupRelayToggled(string address, ToggleSwitch toggle)
    {
        if (renderingRelays || dialogClosed)
        {
            return;
        }
        var offered = toggle.IsOn;
        var canManage = GroupRelayRules.CanManageRelays(Conversation);
        if (!canManage)
        {
            RenderGroupRelays();
            return;
        }
        await group.Relays.ToggleAsync(address, offered, canManage);
    }

    /// <summary>
    /// Applies a push switch change made by the user. Events raised while code sets the switch, or
    /// while push is not offered, are ignored, and so is a value equal to the stored one.
    /// </summary>
    private void OnGroupPushToggled(object sender, RoutedEventArgs e)
    {
        if (renderingPush || !Chat.ShowsConversationPush)
        {
            return;
        }
        var enabled = GroupPushSwitch.IsOn;
        if (enabled == Chat.ConversationPushEnabled)
        {
            return;
        }
        Chat.SetConversationPushEnabled(enabled);
        var wasRenderingPush = renderingPush;
        renderingPush = true;
        try
        {
            // The switch is set back to whatever the chat reports after the change. A setting that
            // did not take effect therefore shows its real state, and the guard stops this from
            // looping.
            GroupPushSwitch.IsOn = Chat.ConversationPushEnabled;
        }
        finally
        {
            renderingPush = wasRenderingPush;
        }
    }

    /// <summary>
    /// Maps the selector bar's item to a tab. Any item other than Settings or Relays &amp; Push,
    /// including no selection, shows Members.
    /// </summary>
    private void OnGroupInfoTabChanged(SelectorBar sender, SelectorBarSelectionChangedEventArgs args)
    {
        var tab = sender.SelectedItem == SettingsTabItem
            ? GroupInfoTab.Settings
            : sender.SelectedItem == RelaysPushTabItem
                ? GroupInfoTab.RelaysAndPush
                : GroupInfoTab.Members;
        ShowZone(tab);
    }

    private void ShowZone(GroupInfoTab tab)
    {
        GroupMembersZone.Visibility = Show(tab == GroupInfoTab.Members);
        GroupSettingsZone.Visibility = Show(tab == GroupInfoTab.Settings);
        GroupRelaysPushZone.Visibility = Show(tab == GroupInfoTab.RelaysAndPush);
    }

    private void OnNamesChanged(object sender, TextChangedEventArgs e) => UpdateNameButtons();

    /// <summary>
    /// Enter saves only when the button would be enabled. Marking the key handled stops further
    /// handling of that Enter.
    /// </summary>
    private void OnSharedNameKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter && RenameButton.IsEnabled)
        {
            e.Handled = true;
            OnRename(sender, e);
        }
    }

    private void OnLocalNameKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter && LocalNameButton.IsEnabled)
        {
            e.Handled = true;
            OnSetLocalName(sender, e);
        }
    }

    /// <summary>
    /// The shared-name box is emptied only when the rename succeeds, so a failed name stays in the
    /// box for correction. Emptying it also refreshes the name buttons through OnNamesChanged.
    /// </summary>
    private async void OnRename(object sender, RoutedEventArgs e)
    {
        if (await group.Rename(SharedNameBox.Text))
        {
            SharedNameBox.Text = "";
        }
    }

    private void OnSetLocalName(object sender, RoutedEventArgs e)
    {
        group.SetLocalName(LocalNameBox.Text);
    }


    private void OnKeepJoinFailed(object sender, RoutedEventArgs e) => Run(group.KeepJoinFailed);
    private void OnAskToBeAddedAgain(object sender, RoutedEventArgs e) => Run(group.AskToBeAddedAgain);
    private void OnLeave(object sender, RoutedEventArgs e)
        => Confirm(
            LeaveButton,
            "Leave this group?",
            "You will stop getting new messages and can't write in the group. "
            + "You can still read what is here. An admin of the group would have "
            + "to add you back.",
            "Leave group",
            group.Leave);

    private void OnDeleteConversation(object sender, RoutedEventArgs e)
        => Confirm(
            DeleteConversationButton,
            "Delete this conversation?",
            ConversationDeletion.ConfirmMessage(Conversation),
            "Delete conversation",
            group.DeleteConversation);

    /// <summary>
    /// Disabled while the deleter is still deleting this conversation, which blocks a second delete
    /// from the dialog.
    /// </summary>
    private void UpdateDeleteButton()
        => DeleteConversationButton.IsEnabled = !deleter.IsDeleting(Conversation.Id);
    private void OnLeaveAfterAsking(object sender, RoutedEventArgs e)
        => Confirm(
            LeaveAskButton,
            "Leave this group?",
            "You will stop getting new messages and can't write in the group. "
            + "You can still read what is here. An admin of the group would have "
            + "to add you back.",
            "Leave group",
            group.LeaveAfterAsking);
    private void OnKeepCopy(object sender, RoutedEventArgs e) => Run(group.KeepCopy);

    /// <summary>
    /// The confirmation text depends on whether joining failed and whether giving up removes the
    /// user from the group.
    /// </summary>
    private void OnGiveUp(object sender, RoutedEventArgs e)
        => Confirm(
            GiveUpButton,
            "Give up membership?",
            GroupWording.GiveUpConfirmation(
                group.JoinFailedNotice is not null,
                group.Conversation.GiveUpRemovesUser),
            "Give up membership",
            group.GiveUp);

    /// <summary>
    /// Awaits a command and ignores its bool result. Any exception is caught and shown in
    /// ErrorText, since this is async void and an escaping exception would not reach a caller. It
    /// scrolls to the top when GroupWording.SaysSomethingAtTop decides there is something new to
    /// read there.
    /// </summary>
    private async void Run(System.Func<Task<bool>> command)
    {
        var ranBefore = group.Ran;
        var threw = false;
        try
        {
            await command();
        }
        catch (System.Exception error)
        {
            threw = true;
            Say(ErrorText, Valbera.ErrorText.For(error));
        }
        if (GroupWording.SaysSomethingAtTop(group.Ran != ranBefore, threw, group.Notice, Chat.Error))
        {
            DispatcherQueue.TryEnqueue(
                Microsoft.UI.Dispatching.DispatcherQueuePriority.Low,
                () => PageScroller.ChangeView(null, 0, null, true));
        }
    }

    /// <summary>
    /// Shows a confirmation flyout anchored on the control that asked. The command runs only when
    /// the action button is pressed, after the flyout is hidden.
    /// </summary>
    private void Confirm(
        FrameworkElement anchor,
        string title,
        string message,
        string action,
        System.Func<Task<bool>> command)
    {
        var flyout = new Flyout();
        var confirm = new Button { Content = action };
        confirm.Click += (_, _) =>
        {
            flyout.Hide();
            Run(command);
        };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        // Focus starts on Cancel, so a keyboard press straight after opening does not carry out
        // the action.
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        buttons.Children.Add(confirm);
        buttons.Children.Add(cancel);
        var body = new StackPanel { Spacing = Space(3), MaxWidth = 360 };
        body.Children.Add(Text(title, bold: true));
        body.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
        body.Children.Add(buttons);
        flyout.Content = body;
        flyout.ShowAt(anchor);
    }

    /// <summary>
    /// A menu entry that runs its command through Run, so errors and scrolling behave the same as
    /// for buttons.
    /// </summary>
    private MenuFlyoutItem MenuItem(string text, System.Func<Task<bool>> command)
    {
        var item = new MenuFlyoutItem { Text = text };
        item.Click += (_, _) => Run(command);
        return item;
    }

    /// <summary>
    /// A button whose accessible name can say more than its short visible text, with its command
    /// run through Run.
    /// </summary>
    private Button ActionButton(string text, string accessibleName, System.Func<Task<bool>> command)
    {
        var button = new Button { Content = text };
        AutomationProperties.SetName(button, accessibleName);
        button.Click += (_, _) => Run(command);
        return button;
    }

    /// <summary>
    /// Creates a wrapping text block coloured from the current theme. When both flags are set, bold
    /// wins over caption.
    /// </summary>
    private TextBlock Text(string text, bool bold = false, bool caption = false)
    {
        var block = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap };
        if (bold)
        {
            block.Style = (Style)Microsoft.UI.Xaml.Application.Current.Resources["BodyStrongTextBlockStyle"];
            block.Foreground = ValberaTheme.Brush("TextPrimary", ActualTheme);
        }
        else if (caption)
        {
            block.Style = (Style)Microsoft.UI.Xaml.Application.Current.Resources["CaptionTextBlockStyle"];
            block.Foreground = ValberaTheme.Brush("TextSecondary", ActualTheme);
        }
        else
        {
            block.Foreground = ValberaTheme.Brush("TextPrimary", ActualTheme);
        }
        return block;
    }

    /// <summary>
    /// A selectable caption in Consolas, used for relay addresses so they can be read and copied
    /// exactly.
    /// </summary>
    private TextBlock MonoCaption(string text) => new()
    {
        Text = text,
        TextWrapping = TextWrapping.Wrap,
        IsTextSelectionEnabled = true,
        FontFamily = new FontFamily("Consolas"),
        Style = (Style)Microsoft.UI.Xaml.Application.Current.Resources["CaptionTextBlockStyle"],
        Foreground = ValberaTheme.Brush("TextSecondary", ActualTheme),
    };

    /// <summary>
    /// Every step used must have a matching ValberaSpace{step} resource of type double, or the cast
    /// fails.
    /// </summary>
    private static double Space(int step)
        => (double)Microsoft.UI.Xaml.Application.Current.Resources[$"ValberaSpace{step}"];

    /// <summary>
    /// Null or empty text hides the block. Any other text shows it, so an absent message takes no
    /// space.
    /// </summary>
    private static void Say(TextBlock block, string text)
    {
        block.Text = text ?? "";
        block.Visibility = Show(!string.IsNullOrEmpty(text));
    }

    /// <summary>
    /// Maps true to Visible and false to Collapsed, so hidden elements take no layout space.
    /// </summary>
    private static Visibility Show(bool visible)
        => visible ? Visibility.Visible : Visibility.Collapsed;
}

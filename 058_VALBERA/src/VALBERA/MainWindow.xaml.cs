/*
 * Runs the main window's chat side: opening a chat from a tapped sidebar row, the contact, group
 * and conversation dialogs and deletes, launch links and notification clicks, starting the core
 * with retry, the event loop, notices, and keeping the two sidebar lists in step with core
 * snapshots and smoothed presence. Most async paths copy `client` into a local `core` first and
 * compare `ReferenceEquals(client, core)` (often with `windowClosed`) after their awaits, so work
 * for a replaced or closed core stops there. `openKey`, `openGeneration` and `refreshing` are
 * shared by row opening, selection sync and chat closing; `refreshing` tells selection changes
 * made in code apart from taps. Startup goes in a fixed order: network watch, relay, core start,
 * after-start notices, then the event loop, which hands each event to the chat pane, popouts,
 * settings, notices and the refresh scheduler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Storage.Pickers;
using uniffi.valbera_ffi;
using Client = uniffi.valbera_ffi.Client;
using Conversation = uniffi.valbera_ffi.Conversation;
using Contact = uniffi.valbera_ffi.Contact;
using Event = uniffi.valbera_ffi.Event;

namespace Valbera;

public sealed partial class MainWindow
{
    // A tap on a row in either list.
    private async Task OpenRowAsync(ChatRow row)
    {
        // Every later check compares against this one copy, so if the core is swapped while the
        // open is awaited, the result is dropped.
        var core = client;
        // Tapping the chat that is already open does nothing, which also keeps the selection sync
        // below from starting a second open of the same row.
        if (core is null || row.Key == openKey) return;

        openKey = row.Key;
        // Syncing the lists raises SelectionChanged; with `refreshing` set, OnChatRowSelected
        // ignores it instead of re-entering this method, and the finally resets it even if a sync
        // throws.
        refreshing = true;
        try
        {
            // Both lists are synced because the same contact key can stand in the Chats list and
            // the People list, and only the open one should be marked.
            SyncListSelection(ContactsList, contactRows, openKey);
            SyncListSelection(PeopleList, peopleRows, openKey);
        }
        finally
        {
            refreshing = false;
        }

        // Each open takes a new number and CloseOpenChat also advances it. Example: tap A (gen 5),
        // then B (gen 6) while A is loading; when A finishes, 5 != 6 and A is not shown.
        var gen = ++openGeneration;
        var opening = ChatRow.OpenAsync(core, row);
        // The task is kept here; the generation below is what decides.
        openingSessionTasks.RemoveAll(t => t.IsCompleted);
        openingSessionTasks.Add(opening);
        try
        {
            var chat = await opening;
            // A newer row was tapped while this one was opening, or the
            // pane was closed by a delete: showing it now would put the
            // wrong conversation back on screen.
            if (gen != openGeneration || !ReferenceEquals(client, core) || windowClosed
                || openKey != row.Key)
                return;

            // The handler can run long after this open, so it re-checks the core and the window
            // before refreshing unread counts and notices.
            chat.MarkedRead += () =>
            {
                if (ReferenceEquals(client, core) && !windowClosed)
                {
                    RefreshContacts();
                    _ = RunNotices(core);
                }
            };
            var tab = GroupConversationTab.Chat;
            string? focusBoardPost = null;
            // A board target left by ShowPendingBoard is used up by the first open that completes,
            // matching or not, so it cannot apply to a later, unrelated open.
            if (pendingBoardNavigation is (var boardId, var boardPostId))
            {
                pendingBoardNavigation = null;
                // Only the group the notification named opens on its Board tab, focused on the
                // post; any other chat opens on the Chat tab.
                if (boardId == chat.Conversation.Id && chat.IsGroup)
                {
                    tab = GroupConversationTab.Board;
                    focusBoardPost = boardPostId;
                }
            }
            Chat.Show(chat, tab, focusBoardPost);
        }
        catch (Exception ex)
        {
            // A failure of an open that has been superseded is dropped; only the current open
            // clears the selection and reports.
            if (gen != openGeneration || !ReferenceEquals(client, core) || windowClosed) return;
            // Clearing openKey lets a second tap on the same row retry instead of hitting the
            // early return at the top.
            openKey = null;
            refreshing = true;
            ContactsList.SelectedItem = null;
            PeopleList.SelectedItem = null;
            refreshing = false;
            ShowError(ex);
        }
    }

    private async Task ShowSafetyNumberAsync(Client core, Contact contact)
    {
        // Once the dialog closes, the sidebar, the open chat pane and the popouts are refreshed,
        // since the dialog may have changed the contact.
        await ShowDialog(new SafetyNumberDialog(core, contact));
        RefreshContacts();
        Chat.ContactChanged();
        RefreshPopoutContacts(null);
    }

    private async Task ShowRenameContactAsync(Client core, Contact contact)
    {
        await ShowDialog(new RenameContactDialog(core, contact));
        RefreshContacts();
        Chat.ContactChanged();
        RefreshPopoutContacts(null);
    }

    /// <summary>
    /// Confirm first, then delete through RunAsync; nothing else happens if the user cancels or
    /// RunAsync returns false.
    /// </summary>
    private async void OnDeleteContact(Contact contact)
    {
        var core = client;
        if (core is null) return;
        var name = contact.Name;
        if (!await Confirm(ContactWording.DeleteTitle(name),
            ContactWording.DeletionConsequences(name), "Delete contact")) return;
        if (!await RunAsync(() => core.DeleteContact(contact.Id))) return;
        // If this contact's direct chat is open, the pane keeps showing it; openKey is switched to
        // the former-contact key of that conversation so the selection sync after Refresh finds
        // its row under its new key.
        if (openKey == ChatRowState.KeyOf(false, contact.Id))
        {
            var open = Chat.OpenConversationId;
            if (open is not null) openKey = ChatRowState.KeyOfFormerContact(open);
        }
        Chat.ContactChanged();
        RefreshPopoutContacts(null);
        Refresh();
    }

    private async void OnDeleteConversation(Conversation conversation)
    {
        var core = client;
        // A conversation already being deleted is skipped, so a second click cannot start a second
        // delete.
        if (core is null || deleter.IsDeleting(conversation.Id)) return;
        if (!await Confirm("Delete this conversation?",
            ConversationDeletion.ConfirmMessage(conversation), "Delete conversation")) return;
        // Checked again after the confirm dialog, since the core may have been replaced while it
        // was open.
        if (!ReferenceEquals(client, core)) return;
        var result = await deleter.DeleteAsync(core, conversation.Id);
        if (!ReferenceEquals(client, core) || windowClosed
            || result.Outcome == DeleteOutcome.AlreadyRunning) return;
        if (result.Outcome == DeleteOutcome.Failed)
        {
            ShowErrorText(result.Error);
            return;
        }
        // The open popout would otherwise keep sending into a conversation
        // that no longer exists.
        ClosePopoutForConversation(conversation.Id);
        // The key check also catches a chat that is still loading: openKey is set before the
        // open's await, while OpenConversationId changes only once Chat.Show runs.
        if (Chat.OpenConversationId == conversation.Id || openKey == ChatRowState.KeyFor(conversation))
            CloseOpenChat();
        RefreshContacts();
        _ = RunNotices(core);
    }

    private void OnSessionDeleted(ChatSession gone)
    {
        // Same cleanup as a user delete, for a session the chat pane reports as deleted.
        ClosePopoutForConversation(gone.Conversation.Id);
        if (Chat.OpenConversationId == gone.Conversation.Id || openKey == ChatRowState.KeyFor(gone.Conversation))
            CloseOpenChat();
        RefreshContacts();
        if (client is { } core) _ = RunNotices(core);
    }

    private async void OnStopIgnoreRequested(string userId, string name)
    {
        if (await Confirm(IgnoreWording.StopConfirmTitle(name),
            "Their messages will show again. VALBERA then tells them that the messages you had hidden were delivered, and, once you read the chat, that you read them.",
            "Stop ignoring"))
            await Chat.StopIgnoring(userId);
    }

    private async void OnIgnoreRequested(string userId, string name)
    {
        var confirmed = false;
        // The dialog's result is not read; the flag set by the primary button is what decides.
        // Close is the default button, so Enter cancels.
        var panel = new ContentDialog
        {
            Title = IgnoreWording.ConfirmTitle(name),
            Content = new ScrollViewer
            {
                MaxHeight = 360,
                Content = new TextBlock
                {
                    Text = IgnoreWording.ConfirmMessage,
                    TextWrapping = TextWrapping.Wrap,
                },
            },
            PrimaryButtonText = "Ignore",
            CloseButtonText = "Cancel",
            DefaultButton = ContentDialogButton.Close,
        };
        panel.PrimaryButtonClick += (_, _) => confirmed = true;
        await ShowDialog(panel);
        if (confirmed) await Chat.Ignore(userId);
    }

    private async void OnContactDetails(ChatSession session)
    {
        var core = client;
        if (core is null) return;
        // The dialog only records what the user asked for; the action runs after it has closed, so
        // any follow-up dialog opens on its own.
        var dialog = new ContactDetailsDialog(core, session, deleter, relayShare);
        await ShowDialog(dialog);
        // Closing the app while a dialog was open can finish in-flight
        // work, and its result must not reach a core that is shut down.
        if (!ReferenceEquals(client, core) || windowClosed) return;
        // The contact actions need `session.Contact`, and the conversation delete needs
        // `CanDelete`; a session without them falls to default and nothing happens.
        switch (dialog.RequestedAction)
        {
            case ContactDetailsAction.SafetyNumber when session.Contact is { } contact:
                await ShowSafetyNumberAsync(core, contact);
                break;
            case ContactDetailsAction.Rename when session.Contact is { } contact:
                await ShowRenameContactAsync(core, contact);
                break;
            case ContactDetailsAction.IgnoreActive when session.Contact is { } contact:
                // These handlers are async void and are not awaited, so this method returns before
                // they finish.
                OnIgnoreRequested(contact.Id, contact.Name);
                break;
            case ContactDetailsAction.IgnoreIgnored when session.Contact is { } contact:
                OnStopIgnoreRequested(contact.Id, contact.Name);
                break;
            case ContactDetailsAction.DeleteContact when session.Contact is { } contact:
                OnDeleteContact(contact);
                break;
            case ContactDetailsAction.DeleteConversation when session.CanDelete:
                OnDeleteConversation(session.Conversation);
                break;
            default:
                break;
        }
    }

    private void OnBoardUnreadChanged()
    {
        RefreshContacts();
        if (client is { } core) _ = RunNotices(core);
    }

    private void CloseOpenChat()
    {
        // Advanced before the rebind so a row tap racing the delete cannot
        // land on its awaits and open the very thing being deleted.
        openGeneration++;
        openKey = null;
        // Clearing both selections raises SelectionChanged, which `refreshing` keeps from opening
        // anything.
        refreshing = true;
        ContactsList.SelectedItem = null;
        PeopleList.SelectedItem = null;
        refreshing = false;
        Chat.Show(null, GroupConversationTab.Chat, null);
    }

    private async void OnInvite(object sender, RoutedEventArgs e)
    {
        if (client is { } core)
        {
            await ShowDialog(new InviteDialog(core));
            RefreshContacts();
        }
    }

    private async void OnNewGroup(object sender, RoutedEventArgs e)
    {
        if (client is not { } core) return;
        var dialog = new NewGroupDialog(core);
        await ShowDialog(dialog);
        // Awaited so the new group's row is in contactRows before it is looked for below.
        await RefreshContactsAsync();
        if (windowClosed || !ReferenceEquals(client, core)) return;
        if (dialog.Made is { } made)
        {
            SetNavSection(MainNavSection.Chats);
            // This selection is made with `refreshing` false, so OnChatRowSelected treats it as a
            // tap and opens the new group.
            ContactsList.SelectedItem = contactRows.FirstOrDefault(r => r.IsGroup && r.Id == made.Id);
        }
    }

    private async void OnGroupInfo(ChatSession session)
    {
        if (client is not { } core) return;
        await ShowDialog(new GroupInfoDialog(core, session, deleter));
        RefreshContacts();
        // The group dialog can change who is ignored, so the chat pane, popouts and notices are
        // refreshed for that.
        Chat.RefreshForIgnoreChange();
        RefreshPopoutIgnoreChanges(null);
        _ = RunNotices(core);
    }

    private void SayGroupNews(Client core, Event news)
    {
        // Only add-request and dropped-change events produce group news; every other event returns
        // here.
        var conversationId = news switch
        {
            Event.AddRequestEnded e => e.ConversationId,
            Event.ChangeDropped e => e.ConversationId,
            _ => null,
        };
        if (conversationId is null) return;
        // The group is looked up in the core's current list; if it is no longer there, nothing is
        // said.
        var group = core.Conversations().FirstOrDefault(c => c.Id == conversationId);
        if (group is null) return;
        // One contact snapshot serves every name lookup in this line, so the names in it are read
        // from the same list.
        var contactSnapshot = core.Contacts();
        var line = news switch
        {
            Event.AddRequestEnded e => GroupWording.AddRequestEnded(
                e.Outcome, GroupWording.NameOf(e.UserId, group, contactSnapshot),
                GroupWording.InSentence(group.Title)),
            Event.ChangeDropped e => GroupWording.ChangeDropped(
                e.Change, e.Reason, id => GroupWording.NameOf(id, group, contactSnapshot),
                GroupWording.InSentence(group.Title)),
            _ => "",
        };
        NoticeBar.Title = "Group news";
        // While the bar is open, news lines stack: two events give two lines joined by a newline
        // instead of the second replacing the first.
        NoticeBar.Message = NoticeBar.IsOpen ? NoticeBar.Message + "\n" + line : line;
        NoticeBar.IsOpen = true;
    }

    private async void OnAcceptInvite(object sender, RoutedEventArgs e)
    {
        if (client is { } core)
        {
            // No link is passed, so the dialog opens without invite text.
            await ShowDialog(new AcceptInviteDialog(core, null));
            RefreshContacts();
            SayRetirements(core);
        }
    }

    // A notification click or a launch link.
    internal void Open(LaunchLink link)
    {
        // Quit is handled before the Quitting check, so a repeated quit link still goes to
        // QuitFromTray.
        if (link.Kind == LaunchKind.Quit)
        {
            QuitFromTray();
            return;
        }
        // A click that arrives after Quit has dismissed every window
        // must not reopen this one.
        if (shutdown.Quitting) return;
        // LaunchRoute maps the link kind to a target; the switch below stores the link text in a
        // pending field and then tries to show it.
        var target = LaunchRoute.For(link.Kind);
        // Conversation and board clicks raise themselves as popouts when
        // one is open, so raising the main window here would uncover it.
        if (target is not (LaunchTarget.Conversation or LaunchTarget.Board)) BringToFront();
        switch (target)
        {
            case LaunchTarget.AcceptInvite:
                // Each Show method returns without clearing its pending field while there is no
                // client, so the link stays for a later call.
                pendingInvite = link.Text;
                ShowPendingInvite();
                break;
            case LaunchTarget.ReaddUse:
                pendingReadd = link.Text;
                ShowPendingReadd();
                break;
            case LaunchTarget.JoinWithLink:
                pendingLink = link.Text;
                ShowPendingLink();
                break;
            case LaunchTarget.Conversation:
                pendingConversationTag = link.Text;
                ShowPendingConversation();
                break;
            case LaunchTarget.Board:
                pendingBoardTag = link.Text;
                ShowPendingBoard();
                break;
            case LaunchTarget.NotInviteNotice:
                ShowNotice("Not an invite", link.NotInviteWording());
                break;
        }
    }

    // Selects the chat a notification was about, by the tag the core named
    // it with. A row not in the list stays unselected.
    private void ShowPendingConversation()
    {
        if (pendingConversationTag is not { } tag || client is not { } core) return;
        pendingConversationTag = null;
        // The core tags notifications by conversation id, so the id is found by recomputing each
        // conversation's tag; with no match the window is only raised.
        var conversation = core.Conversations().FirstOrDefault(c => NotificationPlan.TagOf(c.Id) == tag);
        if (conversation is null) { BringToFront(); return; }
        // A popout showing this conversation takes the click, and the main window is left where it
        // is.
        if (TryFocusPopoutForNotification(conversation.Id, GroupConversationTab.Chat, null)) return;
        BringToFront();
        SetNavSection(MainNavSection.Chats);
        // The chat is already open in the pane, so only its tab is switched.
        if (Chat.OpenConversationId == conversation.Id)
        {
            Chat.SelectTab(GroupConversationTab.Chat, null);
            return;
        }
        var key = ChatRowState.KeyFor(conversation);
        // Selecting the row goes through OnChatRowSelected, which opens it like a tap; if the row
        // is not in the list, nothing is selected.
        if (ContactsList.ItemsSource is IEnumerable<ChatRow> rows
            && rows.FirstOrDefault(r => r.Key == key) is { } row)
            ContactsList.SelectedItem = row;
    }

    // Selects a group chat's board tab by the base tag; a thread tag also
    // names the post to focus.
    private void ShowPendingBoard()
    {
        if (pendingBoardTag is not { } tag || client is not { } core) return;
        pendingBoardTag = null;
        // A tag with no board base is not a board tag, so the window is only raised.
        if (NotificationPlan.BoardBaseOf(tag) is not { } baseTag) { BringToFront(); return; }
        var group = core.Conversations().FirstOrDefault(c => c.IsGroup && NotificationPlan.BoardTagOf(c.Id) == baseTag);
        if (group is null) { BringToFront(); return; }
        // The base tag names the board itself; any other tag is a thread tag and is resolved to a
        // post id.
        var postId = tag == baseTag ? null : ResolveBoardPostId(core, group.Id, tag);
        if (TryFocusPopoutForNotification(group.Id, GroupConversationTab.Board, postId)) return;
        BringToFront();
        SetNavSection(MainNavSection.Chats);
        if (Chat.OpenConversationId == group.Id)
        {
            Chat.SelectTab(GroupConversationTab.Board, postId);
            return;
        }
        // Set before the row is selected so OpenRowAsync finds it when the open completes; if no
        // row matches, the next open consumes it, and it has no effect unless that open is this
        // group.
        pendingBoardNavigation = (group.Id, postId);
        var key = ChatRowState.KeyFor(group);
        if (ContactsList.ItemsSource is IEnumerable<ChatRow> rows
            && rows.FirstOrDefault(r => r.Key == key) is { } row)
            ContactsList.SelectedItem = row;
    }

    // Finds the post a thread tag names, walking newest-first pages until
    // found, bounded. Null means the post was not found; the board then
    // opens at the top. A core error only forfeits navigation.
    private static string? ResolveBoardPostId(Client core, string conversationId, string threadTag)
    {
        try
        {
            // The search covers at most 5 pages of 100, so it reads up to 500 posts; `before` is
            // the id of each page's last (oldest) post and is the cursor for the next page.
            string? before = null;
            for (var page = 0; page < 5; page++)
            {
                var result = core.BoardPosts(conversationId, before, 100u);
                foreach (var post in result.Posts)
                    if (NotificationPlan.BoardThreadTagOf(conversationId, post.Id) == threadTag)
                        return post.Id;
                // The walk stops when the core reports no older posts, and on an empty page, which
                // would give no cursor.
                if (!result.HasOlder || result.Posts.Length == 0) break;
                before = result.Posts[result.Posts.Length - 1].Id;
            }
        }
        catch (FfiException) { }
        return null;
    }

    private void ShowPendingInvite()
    {
        if (pendingInvite is not { } text || client is not { } core) return;
        // No identity means there is nothing to accept onto yet.
        if (core.Identity() is null)
        {
            ShowNotice("Create an identity first",
                "This invite needs an identity on this device. Create one, and the invite opens.");
            return;
        }
        pendingInvite = null;
        _ = ShowAcceptInvite(core, text);
    }

    private void ShowPendingReadd()
    {
        if (pendingReadd is not { } link || client is not { } core) return;
        // Without an identity there is nothing to use the code with.
        if (core.Identity() is null)
        {
            ShowNotice("Create an identity first",
                "This code needs an identity on this device. Create one, and open the code again.");
            // The code is dropped, so the user must open it again after creating an identity.
            pendingReadd = null;
            return;
        }
        pendingReadd = null;
        _ = ShowReaddUse(core, link);
    }

    private async Task ShowReaddUse(Client core, string link)
    {
        await ShowDialog(new ReaddUseDialog(core, link));
        RefreshContacts();
    }

    private void ShowPendingLink()
    {
        if (pendingLink is not { } link || client is not { } core) return;
        pendingLink = null;
        // A device that already has an identity refuses a device link, and the link is dropped.
        if (LinkLaunch.Decide(core.Identity() is not null) == LinkLaunchAction.AlreadySetUp)
        {
            ShowNotice("Already set up", "This device is already set up. A link from another device is for a new device.");
            return;
        }
        JoinWithLink(link, false);
    }

    private async Task ShowAcceptInvite(Client core, string? link)
    {
        await ShowDialog(new AcceptInviteDialog(core, link));
        RefreshContacts();
        SayRetirements(core);
        SayIntroducerNotices(core);
    }

    private async Task StartAsync()
    {
        var core = client;
        // `started` makes this run once per window; nothing starts without an identity, or during
        // a quit.
        if (core is null || started || shutdown.Quitting || core.Identity() is null) return;
        started = true;
        WatchNetwork(core);
        StartRelay(core);
        // If the core start throws, TryStartAsync starts the event loop before rethrowing, so
        // events keep being read and the exception leaves this method before the steps below.
        await TryStartAsync(core);
        if (!await AfterStartAsync(core)) return;
        // StartFollowingEvents returns null when a loop already runs or the client changed.
        // Awaiting the loop means this method completes only when the loop ends.
        await (StartFollowingEvents(core) ?? Task.CompletedTask);
    }

    private void StartRelay(Client core)
    {
        relay = new ServeRelayModel(
            new ClientRelayControl(core),
            new AppRunningSettings(() => appSettings, ApplySettings),
            new SystemKeepAwake());
        systemConditions = new SystemRelayConditions();
        // Condition changes may arrive off the UI thread, so each action is queued onto the
        // window's dispatcher before it runs.
        relayConditions = new RelayConditionsSignal(systemConditions, action =>
            DispatcherQueue.TryEnqueue(() => action()), relay.ConditionsChanged);
        relayConditions.Start();
        relay.StatusChanged += UpdateTray;
        // Called once here so the tray shows the relay's state before any StatusChanged.
        UpdateTray();
        relayShare = new RelayShareModel(new ClientRelayShareControl(core));
        relayShare.Refresh();
    }

    private async Task TryStartAsync(Client core)
    {
        // The attempt is handed back to Threw or Succeeded, so the retry state is told how this
        // particular attempt ended.
        var attempt = startRetry.Begin();
        try { await core.Start(); }
        catch (Exception) { startRetry.Threw(attempt); StartFollowingEvents(core); throw; }
        startRetry.Succeeded(attempt);
        if (!windowClosed) ShowStartBar();
    }

    private async Task<bool> AfterStartAsync(Client core)
    {
        // The client is checked between steps because each one talks to the core, and a replaced
        // core must get no further calls.
        if (!ReferenceEquals(client, core)) return false;
        DeletedScopes.ConfirmPending(core);
        if (!ReferenceEquals(client, core)) return false;
        SayRetirements(core);
        SayIntroducerNotices(core);
        await RunNotices(core);
        return ReferenceEquals(client, core);
    }

    private Task? StartFollowingEvents(Client core)
    {
        // Only one loop runs; its token source is kept in stopEvents so the loop can be cancelled.
        if (eventLoop != null || !ReferenceEquals(client, core)) return null;
        var cts = stopEvents = new CancellationTokenSource();
        return eventLoop = FollowEvents(core, cts.Token);
    }

    private void HandleStartFailed(Event.StartFailed failed)
    {
        startRetry.OnStartFailed(failed.RetryInSeconds);
        ShowStartBar();
    }

    private async Task HandleStartedAsync(Client core)
    {
        // When OnStarted returns false, the start bar and after-start steps are skipped.
        if (!startRetry.OnStarted()) return;
        ShowStartBar();
        await AfterStartAsync(core);
    }

    private void ShowStartBar()
    {
        // The title reads "Trying again…" only while a retry is under way; the bar itself opens
        // only when the retry state says the retry is shown.
        StartBar.Title = startRetry.TryingAgain ? "Trying again…" : string.Empty;
        StartRetryButton.Content = "Retry";
        StartBar.IsOpen = startRetry.RetryShown;
    }

    private async void OnStartRetry(object sender, RoutedEventArgs e) => await RunAsync(async () =>
    {
        // Retry is offered only after StartAsync has begun; before that there is no start to
        // retry.
        if (client is { } core && started)
        {
            await TryStartAsync(core);
            await AfterStartAsync(core);
        }
    });

    /// <summary>
    /// Reads the core's events until the client changes or the stop token
    /// fires, handling each in turn.
    /// </summary>
    private async Task FollowEvents(Client core, System.Threading.CancellationToken stop)
    {
        // The loop ends once `client` is no longer this core, checked before each read.
        while (ReferenceEquals(client, core))
        {
            Event next;
            try { next = await CancellableEvents.Next(core, stop); }
            // The token is how the close path wins this wait; either one
            // means the core is going away, not that it failed.
            catch (Exception) when (!ReferenceEquals(client, core) || stop.IsCancellationRequested) { return; }
            // Events are handled one at a time: the next read starts only after this handler
            // finishes, so their order is kept.
            await RunAsync(() => HandleEventAsync(core, next));
        }
    }

    private async Task HandleEventAsync(Client core, Event next)
    {
        switch (next)
        {
            // Live-session and call events go only to the live chat and skip every step below.
            case Event.LiveSessionStateChanged or Event.LiveMessageReceived
                or Event.LiveParticipantsChanged or Event.LiveSessionEnded
                or Event.CallMediaStateChanged or Event.SiblingLiveSessionChanged:
                liveChat?.Handle(next);
                return;
            // The window does not refresh per gossip re-send.
            case Event.PresenceGossipChanged:
                return;
            default: break;
        }
        // The classifier decides from the event and the shown section whether the window needs a
        // refresh; the request is made only when a kind other than NoRefresh comes back.
        if (ChatEventRouting.ClassifyWindowRefresh(next, shown) is var refreshKind
            and not MainRefreshKind.NoRefresh)
            windowRefresh.Request(refreshKind);
        if (next is Event.StartFailed failed) HandleStartFailed(failed);
        else if (next is Event.Started) await HandleStartedAsync(core);
        // Every event that gets this far is offered to the chat pane, popouts, settings and the
        // linking flows, and each decides whether it applies.
        Chat.Handle(next);
        HandleEventInPopouts(next);
        SettingsView.Handle(next);
        linking?.Handle(next);
        if (next is Event.LinkEnded) relinkHandover?.Post(next);
        SayGroupNews(core, next);
        if (RetirementScreens.ReadsOn(next)) SayRetirements(core);
        if (next is Event.ContactIntroducerGone) SayIntroducerNotices(core);
        SayDeviceNews(core, next);
        if (next is Event.RelayChanged relayChanged) relay?.Handle(relayChanged.Status);
        else if (next is Event.RelayShareAsked asked)
        {
            if (relayShare?.OnAsked(asked.Relay) is { } line)
            {
                NoticeBar.Message = line;
                NoticeBar.IsOpen = true;
            }
        }
        else if (next is Event.RelayShareGranted or Event.SharedRelaysChanged)
            relayShare?.OnChanged();
        // Accepted invites and link requests become the app's own notices, which the RunNotices
        // call below can pick up.
        if (next is Event.InviteAccepted accepted)
            ownEventNotices.Add(new OwnNotice("invite-accepted", accepted.Contact.Name,
                "Accepted your invite.", false));
        else if (next is Event.LinkRequested) ownEventNotices.Add(new OwnNotice("link-request",
                "Device link request", "A new device wants to link. Open VALBERA to check the code.", false));
        // Only events that can change unread or notice state rerun the notices.
        if (next is Event.ConversationChanged or Event.BoardChanged or Event.MembershipChanged or Event.InviteAccepted
            or Event.LinkRequested or Event.ContactSuccessorFound or Event.ContactIntroducerGone)
            _ = RunNotices(core);
    }

    /// <summary>
    /// Null here leaves `notices` empty, so RunNotices does nothing for the life of the window.
    /// </summary>
    private static CoreNotices? RegisterNotices()
    {
        // Notifications are optional, so a failure here is only logged.
        try
        {
            var windowsCenter = new SystemNoticeCenter();
            windowsCenter.Tapped += App.Receive;
            windowsCenter.Register();
            return new CoreNotices(windowsCenter);
        }
        catch (Exception ex)
        {
            Trace.TraceWarning("Notifications are not available: " + ex.Message);
            return null;
        }
    }

    private Task RunNotices(Client core)
    {
        // Without a notice center there is nothing to run, and a completed task is returned.
        if (notices == null) return Task.CompletedTask;
        // While a run is going, a call only sets noticesAgain and returns the running task; three
        // events during one run leave one flag, not three runs.
        if (noticesRunning)
        {
            noticesAgain = true;
            return noticesTask;
        }
        noticesRunning = true;
        noticesTask = RunNoticesLoopAsync(core);
        return noticesTask;
    }

    /// <summary>
    /// Brings both lists to the snapshot's rows in place: a row already shown takes its new data
    /// and moves to its place, so the lists keep their rows (and the selection) across refreshes.
    /// </summary>
    private void ApplyContactsSnapshot(SidebarLists lists, bool updateNeeded)
    {
        // The snapshot passes through the presence smoother first, so rows show the held-back
        // presence, not the raw one.
        var smoothed = presenceSmoother.SmoothLists(lists);
        var theme = Root.ActualTheme;
        // The changes raise SelectionChanged, which is the window's own and not a tap.
        refreshing = true;
        try
        {
            // Both lists are rebuilt in place under `refreshing`, so the moves and selection
            // resets they cause do not count as taps.
            Reconcile(contactRows, smoothed.Chats, theme);
            Reconcile(peopleRows, smoothed.Contacts, theme);
            SyncListSelection(ContactsList, contactRows, openKey);
            SyncListSelection(PeopleList, peopleRows, openKey);
        }
        finally
        {
            refreshing = false;
        }
        EmptyChatsPanel.Visibility = Shown(contactRows.Count == 0);
        EmptyPeoplePanel.Visibility = Shown(peopleRows.Count == 0);
        // The total is clamped before the cast, so a count above int.MaxValue cannot overflow; a
        // zero total removes the badge.
        ChatsNavItem.InfoBadge = smoothed.TotalUnreadChats > 0
            ? new InfoBadge { Value = (int)Math.Min(smoothed.TotalUnreadChats, int.MaxValue) }
            : null;
        ApplyUpdateNotice(updateNeeded);
        SchedulePresenceSettle();
    }

    private void Reconcile(ObservableCollection<ChatRow> rows, IReadOnlyList<ChatRowData> wanted, ElementTheme theme)
    {
        // Rows are matched by key with ordinal comparison. Example: rows [A,B,C], wanted [C,A]: C
        // moves from 2 to 0 giving [C,A,B], A is already at 1, and B is trimmed below.
        var byKey = new Dictionary<string, ChatRow>(StringComparer.Ordinal);
        foreach (var row in rows) byKey[row.Key] = row;
        for (var i = 0; i < wanted.Count; i++)
        {
            var data = wanted[i];
            // Remove takes the row out of the map, so a key that appears twice in `wanted` gets a
            // new row the second time.
            if (byKey.Remove(data.Key, out var row))
            {
                row.Apply(data, theme);
                var at = rows.IndexOf(row);
                if (at != i) rows.Move(at, i);
            }
            else
            {
                // A new row is built with its popout action, the delete handler and the deleter's
                // in-progress check.
                rows.Insert(i, ChatRow.Create(data, theme, r => _ = PopOutRowAsync(r), OnDeleteConversation, deleter.IsDeleting));
            }
        }
        // Every wanted row now stands at its place; what is left after them is gone.
        while (rows.Count > wanted.Count) rows.RemoveAt(rows.Count - 1);
    }

    /// <summary>Selects the row with this key, or none, and marks it for the high-contrast stroke.</summary>
    private static void SyncListSelection(ListView list, ObservableCollection<ChatRow> rows, string? key)
    {
        // A null key, or a key with no row in this list, clears the selection.
        var selected = key is null ? null : rows.FirstOrDefault(r => r.Key == key);
        // The item is set only when it differs, so an unchanged selection raises no
        // SelectionChanged.
        if (!ReferenceEquals(list.SelectedItem, selected)) list.SelectedItem = selected;
        foreach (var row in rows) row.Selected = ReferenceEquals(row, selected);
    }

    /// <summary>A tap on a row in either list opens its chat; a selection set in code does not.</summary>
    private void OnChatRowSelected(object sender, SelectionChangedEventArgs e)
    {
        // Selections made by the window under `refreshing` are ignored; only a ChatRow selected
        // otherwise opens.
        if (refreshing || ((ListView)sender).SelectedItem is not ChatRow row) return;
        _ = OpenRowAsync(row);
    }

    /// <summary>Presence changes, smoothed, on the rows of the contacts they are about.</summary>
    private void ApplyPresenceSnapshot(IReadOnlyList<Contact> contacts)
    {
        var theme = Root.ActualTheme;
        foreach (var contact in contacts)
        {
            // Each contact's raw presence goes through the smoother, which may hold a change back
            // and show the earlier status.
            var raw = new ContactPresence(contact.Online, contact.Path, contact.OfflineReason);
            ApplyPresence(contact.Id, presenceSmoother.Smooth(contact.Id, raw).ToStatus(), theme);
        }
        SchedulePresenceSettle();
    }

    private void ApplyPresence(string contactId, ConnectionStatus status, ElementTheme theme)
    {
        // Presence belongs to direct contact rows, keyed as non-group, and is applied to that key
        // in both lists.
        var key = ChatRowState.KeyOf(false, contactId);
        foreach (var row in contactRows.Concat(peopleRows))
            if (row.Key == key) row.ApplyPresence(status, theme);
    }

    /// <summary>Shows the held-back presence changes that have now lasted their hold.</summary>
    private void FlushPresenceSmoother()
    {
        var theme = Root.ActualTheme;
        // Only changes whose hold has passed come back from FlushDue; anything still held waits
        // for the next settle.
        foreach (var (contactId, presence) in presenceSmoother.FlushDue())
            ApplyPresence(contactId, presence.ToStatus(), theme);
        SchedulePresenceSettle();
    }

    private void SchedulePresenceSettle()
    {
        // The timer is stopped first and restarted only while the smoother has a change waiting;
        // with no delay it stays off.
        presenceSettleTimer.Stop();
        if (presenceSmoother.NextSettleDelay() is { } delay)
        {
            presenceSettleTimer.Interval = delay;
            presenceSettleTimer.Start();
        }
    }

    /// <summary>Forgets what was held back: the contacts page or the core it was about is gone.</summary>
    private void ClearPresenceSmoothing()
    {
        presenceSettleTimer.Stop();
        // Stopping the timer as well keeps a pending tick from flushing changes that were just
        // forgotten.
        presenceSmoother.Clear();
    }

    /// <summary>The rows' status colours and strokes follow the theme and high contrast.</summary>
    private void ReapplyContactsTheme()
    {
        var theme = Root.ActualTheme;
        // Every row in both lists re-reads its colours for the current theme.
        foreach (var row in contactRows.Concat(peopleRows)) row.ApplyTheme(theme);
    }
}

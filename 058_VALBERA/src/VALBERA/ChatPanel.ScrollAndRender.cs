/*
 * Positions the chat message list through generation-tagged scroll plans, switches a group
 * conversation between its Chat, Board and Files tabs, binds and unbinds the ChatSession shown in
 * the panel, and renders it. A scroll request bumps scrollGeneration and queues ApplyScroll at Low
 * priority. Each pass measures the ScrollViewer, applies the plan's target, saves the result in
 * scrollHistory, then queues another pass or a VerifyScrollSettled poll, or stops at eight
 * attempts; content SizeChanged and OnViewChanged feed in layout changes and reader scrolling.
 * Show tears down the previous session's subscriptions and refresh pipeline, keeping their drains
 * for InvalidateAndDrainAsync, before wiring a fresh CoalescingRefresh for the next one. Render,
 * guarded against re-entry, picks the visible view and redraws the header, tabs, messages and
 * composer.
 */
using System.Collections.ObjectModel;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Automation.Peers;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Shapes;
using UserControl = Microsoft.UI.Xaml.Controls.UserControl;
using Windows.ApplicationModel.DataTransfer;

namespace Valbera;

public sealed partial class ChatPanel : UserControl
{
    /// <summary>
    /// Allowed mismatch between offsets or heights; differences of 2 or less count as equal
    /// throughout the scroll code.
    /// </summary>
    private const double ScrollTolerance = 2d;

    private void SchedulePendingScroll(PendingScrollPlan plan)
    {
        // Every pass compares its captured number with scrollGeneration, so incrementing here
        // makes items queued for earlier plans exit without scrolling.
        scrollGeneration++;
        pendingScroll = plan;
        EnqueueApplyScroll(scrollGeneration);
    }

    private void EnqueueApplyScroll(long generation)
    {
        // Low priority lets higher-priority dispatcher work run before the pass measures the
        // layout.
        DispatcherQueue.TryEnqueue(DispatcherQueuePriority.Low, () => ApplyScroll(generation));
    }

    private void EnqueueVerifyScrollSettled(long generation, double lastScrollableHeight)
    {
        DispatcherQueue.TryEnqueue(DispatcherQueuePriority.Low,
            () => VerifyScrollSettled(generation, lastScrollableHeight));
    }

    private void OnMessagesContentSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Content resizes re-queue a pass only while the plan is under its eight-attempt limit, a
        // session is bound and the messages host is visible.
        if (pendingScroll is { Attempts: < 8 } && session != null
            && ChatMessagesHost.Visibility == Visibility.Visible)
        {
            EnqueueApplyScroll(scrollGeneration);
        }
    }

    // Position or re-settle the messages in one pass; the scrollable height then tells whether
    // another pass is needed. The content's SizeChanged rides out any late height change caused by
    // wrapped text, images or reactions.
    private void ApplyScroll(long generation)
    {
        // Any failed check ends the pass without scrolling: a stale generation, no plan, no
        // session, or a collapsed messages host.
        if (generation != scrollGeneration
            || pendingScroll is not { } plan
            || session is not { } chat
            || ChatMessagesHost.Visibility != Visibility.Visible) return;

        // Set while this pass moves the viewport, so ViewChanged events raised during it reach
        // ChatScrollPlanner flagged as programmatic.
        applyingScroll = true;
        try
        {
            // UpdateLayout runs first, so rows added since the last measure are counted in
            // ScrollableHeight.
            Scroller.UpdateLayout();
            var scrollableHeight = Scroller.ScrollableHeight;
            var preApplyOffset = Scroller.VerticalOffset;
            // The target is recomputed from the height just measured on every pass, which lets the
            // plan follow content that keeps growing.
            var target = plan.ResolveTarget(scrollableHeight);
            var accepted = Scroller.ChangeView(
                horizontalOffset: null,
                verticalOffset: target,
                zoomFactor: null,
                disableAnimation: true);
            var resolvedOffset = Scroller.VerticalOffset;
            // Example: a plan on its third pass has Attempts 2 and becomes 3; the pass that
            // reaches 8 is the last.
            var attempts = plan.Attempts + 1;

            if (!accepted)
            {
                if (attempts < 8)
                {
                    // The viewport can reject a target while its measure is still churning. Keep the
                    // same generation deadline but wait for a later measure before accepting defeat.
                    pendingScroll = plan with { Attempts = attempts };
                    EnqueueApplyScroll(generation);
                }
                else
                {
                    // After eight rejections in a row the plan ends, and this pass saves no
                    // position.
                    pendingScroll = null;
                }
                return;
            }

            // ReachedAppliedTarget compares the offset read after ChangeView with the target: 300
            // against 301.5 counts as reached, 300 against 304 does not.
            var appliedPlan = plan with
            {
                HasApplied = true,
                LastAppliedTarget = target,
                PreApplyOffset = preApplyOffset,
                ReachedAppliedTarget = Math.Abs(resolvedOffset - target) <= ScrollTolerance,
                Attempts = attempts
            };
            // Published before the planner and history calls, so later events see this pass's
            // record.
            pendingScroll = appliedPlan;

            // The viewport accepted the target, so acceptedByViewport is fixed to true; the
            // planner also gets whether any rows are shown and the measured extents.
            var needsRetry = ChatScrollPlanner.NeedsSettleRetry(
                appliedPlan,
                acceptedByViewport: true,
                messageRows.Count > 0,
                scrollableHeight,
                resolvedOffset,
                target,
                ScrollTolerance);

            // A user-origin plan may be superseded before the next cycle. If this cycle proves the
            // processed restore target is currently at end (at-end, or offset ≥ scrollableHeight −
            // tolerance, conservatively including the no-overflow viewport), make the transient
            // at-end explicit now so a wheel interruption retains that end observation while true
            // preservation/jump-away still controls supersession.
            atEnd = ChatScrollPlanner.ShouldMarkAtEndDuringApply(
                appliedPlan, needsRetry, scrollableHeight, target, ScrollTolerance);
            // Each accepted pass overwrites this conversation's saved position with the plan's own
            // view of it.
            scrollHistory.Save(
                chat.Conversation.Id,
                appliedPlan.ToSavedPosition(scrollableHeight, ScrollTolerance));
            // Pushes the new atEnd into the session, which may lead to a mark-read request.
            SyncAtBottom(chat);

            // Checked before needsRetry, so the last permitted pass never queues a retry or a
            // verification.
            if (attempts >= 8)
            {
                // Deterministic deadline: stop after the last attempt without verification.
                pendingScroll = null;
            }
            else if (needsRetry)
            {
                // Keeps this pass's generation, so the retry is discarded if a new plan arrives
                // first.
                EnqueueApplyScroll(generation);
            }
            else
            {
                // Nothing needs retrying, yet one more Low-priority poll checks that the height
                // and offset held before the plan is cleared.
                EnqueueVerifyScrollSettled(generation, scrollableHeight);
            }
        }
        finally
        {
            applyingScroll = false;
        }
    }

    // Final poll after the layout has had a chance to settle: anything that adjusted earlier content
    // (info banner, member card, reactions wrapping) deferred by queueing another apply before clearing.
    private void VerifyScrollSettled(long generation, double lastScrollableHeight)
    {
        // Same four checks as ApplyScroll; a verification for a superseded or cancelled plan does
        // nothing.
        if (generation != scrollGeneration
            || pendingScroll is not { } plan
            || session is not { } chat
            || ChatMessagesHost.Visibility != Visibility.Visible) return;

        // The flag marks any ViewChanged raised during the forced layout as programmatic, and it
        // is cleared before a possible ApplyScroll call.
        applyingScroll = true;
        double heightAtVerify;
        double offsetAtVerify;
        try
        {
            Scroller.UpdateLayout();
            heightAtVerify = Scroller.ScrollableHeight;
            offsetAtVerify = Scroller.VerticalOffset;
        }
        finally
        {
            applyingScroll = false;
        }

        // Layout may have changed again while this poll was queued (more history pages arriving).
        // Re-enter ApplyScroll so the still-bounded plan can continue to its own deadline; past the
        // deadline, settle on what the viewport shows now.
        var targetAtVerify = plan.ResolveTarget(heightAtVerify);
        // Either the height moved by more than 2 since the apply that queued this poll, or the
        // offset no longer matches what the plan targets now, e.g. offset 900 against a
        // re-resolved target of 960.
        if (Math.Abs(heightAtVerify - lastScrollableHeight) > ScrollTolerance
            || Math.Abs(offsetAtVerify - targetAtVerify) > ScrollTolerance)
        {
            if (plan.Attempts < 8)
            {
                // Runs synchronously under the same generation and counts toward the eight
                // attempts.
                ApplyScroll(generation);
                return;
            }
        }

        // No further pass runs for this plan after this point.
        pendingScroll = null;
        // A plan whose Mode is the enum's default value forces atEnd to true; otherwise atEnd
        // follows the measured offset.
        atEnd = plan.Mode == default
            || ChatScrollPlanner.IsAtEnd(heightAtVerify, offsetAtVerify, ScrollTolerance);
        // Saved from measurement, not from the plan's target.
        scrollHistory.Save(chat.Conversation.Id, SavedScrollPosition.Create(atEnd, offsetAtVerify));
        SyncAtBottom(chat);
    }

    private void SyncAtBottom(ChatSession chat)
    {
        // When the at-bottom state has not changed, there is no session call and no mark-read
        // check.
        if (chat.AtBottom == atEnd) return;
        chat.SetAtBottom(atEnd);
        if (chat.NeedsMarkRead) sessionRefresh?.Request(ChatRefreshWork.MarkRead);
    }

    // Factored logic lives in ChatScrollPlanner so it is exercisable without WinUI; this handler owns
    // only WinUI wiring (tree gating, supersede, persistence).
    private void OnViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
    {
        // The planner sees whether a session exists, whether Render or an apply is running,
        // whether the messages host is visible, the pending plan and the live extents, and answers
        // with enter, abort and recordReadTarget.
        var (enter, abort, recordReadTarget) = ChatScrollPlanner.EvaluateViewChanged(
            active: session != null,
            rendering: rendering,
            treeLoaded: ChatMessagesHost.Visibility == Visibility.Visible,
            applyingScroll: applyingScroll,
            pendingScroll: pendingScroll,
            scrollableHeight: Scroller.ScrollableHeight,
            verticalOffset: Scroller.VerticalOffset,
            tolerance: ScrollTolerance);
        if (recordReadTarget && pendingScroll is { } readPlan)
        {
            // Recorded before the enter check, so even an event not treated as reader scrolling
            // can mark the plan's target as reached.
            pendingScroll = readPlan with { ReachedAppliedTarget = true };
        }

        if (!enter || session is not { } chat) return;

        // An aborting event cancels the plan before the reader's own position is saved below.
        if (abort) CancelPendingScroll();

        // atEnd follows the live viewport through ChatScrollPlanner.IsAtEnd with the same
        // tolerance.
        atEnd = ChatScrollPlanner.IsAtEnd(
            Scroller.ScrollableHeight, Scroller.VerticalOffset, ScrollTolerance);
        // Every entered view change overwrites the conversation's saved offset and at-end flag.
        scrollHistory.Save(chat.Conversation.Id,
            SavedScrollPosition.Create(atEnd, Scroller.VerticalOffset));
        SyncAtBottom(chat);
    }

    private async void OnLoadEarlier(object sender, RoutedEventArgs e)
    {
        // Returns if nothing is bound or the button is already disabled, which is the case while a
        // load is running.
        if (session is not { } chat || !EarlierButton.IsEnabled) return;
        // Disabled before the first await, so a second click sees IsEnabled as false.
        EarlierButton.IsEnabled = false;
        try
        {
            await chat.LoadEarlierAsync();
        }
        finally
        {
            // Re-enabled whether the load succeeded or threw.
            EarlierButton.IsEnabled = true;
        }
    }

    private void OnNewMessages(object sender, RoutedEventArgs e)
    {
        // Does nothing when no session is bound.
        session?.RequestScrollToNewest();
    }

    /// <summary>
    /// Exposes the current tab; selectedTab is set in SelectTab and Show.
    /// </summary>
    internal GroupConversationTab SelectedTab => selectedTab;

    /// <summary>
    /// Raised after each board unread change, after the tab strip has been refreshed.
    /// </summary>
    internal event Action? BoardUnreadChanged;

    internal void SelectTab(GroupConversationTab tab, string? boardPostId = null)
    {
        // Non-group sessions have no tabs, so the request is ignored.
        if (session is not { } chat || !chat.IsGroup) return;

        // Same tab: no re-render, and only a requested board thread is opened.
        if (selectedTab == tab)
        {
            if (tab == GroupConversationTab.Board && boardPostId != null)
            {
                BoardView.OpenThread(boardPostId);
            }
            return;
        }

        // Leaving Chat: save the position if the list is visible, and cancel any settling plan so
        // it cannot scroll a hidden list.
        if (selectedTab == GroupConversationTab.Chat)
        {
            if (ChatMessagesHost.Visibility == Visibility.Visible)
            {
                CaptureCurrentScroll(chat.Conversation.Id);
            }
            CancelPendingScroll();
        }
        else if (tab == GroupConversationTab.Chat)
        {
            // Returning to Chat from another tab flags the saved position for restoring.
            needsScrollRestore = true;
        }

        // Updated before ApplyActiveState reads it.
        selectedTab = tab;
        CloseSharedMessageMenu();
        deferredMessageRender = false;
        // Session and board activity follow the new tab right away.
        ApplyActiveState();

        if (tab == GroupConversationTab.Board && boardPostId != null)
        {
            BoardView.OpenThread(boardPostId);
        }
        else if (tab == GroupConversationTab.Files)
        {
            // Opening Files requests a files refresh.
            sessionRefresh?.Request(ChatRefreshWork.Files);
        }

        // The forced render rebuilds the messages even when a menu was open.
        Render(true);
        if (tab == GroupConversationTab.Board)
        {
            // Runs after Render has made BoardView visible.
            BoardView.ScheduleVisibilityUpdate();
        }
    }

    private void OnBoardStateChanged()
    {
        // Board changes refresh only the tab strip, not the whole panel.
        if (session is { IsGroup: true } chat) UpdateGroupTabs(chat);
    }

    private void OnBoardUnreadChanged()
    {
        if (session is { IsGroup: true } chat) UpdateGroupTabs(chat);
        BoardUnreadChanged?.Invoke();
    }

    private void OnChatTabClick(object sender, RoutedEventArgs e)
    {
        SelectTab(GroupConversationTab.Chat);
    }

    private void OnBoardTabClick(object sender, RoutedEventArgs e)
    {
        SelectTab(GroupConversationTab.Board);
    }

    private void OnFilesTabClick(object sender, RoutedEventArgs e)
    {
        SelectTab(GroupConversationTab.Files);
    }

    private void UpdateGroupTabs(ChatSession chat)
    {
        // The strip is shown only for groups.
        GroupViewSwitchContainer.Visibility = chat.IsGroup ? Visibility.Visible : Visibility.Collapsed;
        if (!chat.IsGroup) return;

        // The app's AccentButtonStyle resource marks the selected tab.
        var accentStyle = (Style)Application.Current.Resources["AccentButtonStyle"];
        // Zero when the session has no board; BoardWording.SwitchCount turns the board's unread
        // value into the count shown.
        uint unread = chat.Board is { } board ? BoardWording.SwitchCount(board.Unread) : 0;
        var boardSelected = selectedTab == GroupConversationTab.Board;
        var theme = ActualTheme;

        ChatTabButton.Content = "Chat";
        BoardTabLabel.Text = "Board";
        // A zero count hides the badge.
        BoardUnreadBadge.Visibility = unread > 0 ? Visibility.Visible : Visibility.Collapsed;
        // Selected and unselected badges use swapped brushes; the border is 1 when Board is
        // selected or in high contrast, otherwise 0.
        BoardUnreadBadge.Background = ValberaTheme.Brush(boardSelected ? "Surface" : "Accent", theme);
        BoardUnreadBadge.BorderBrush = ValberaTheme.Brush(boardSelected ? "OnAccent" : "Border", theme);
        BoardUnreadBadge.BorderThickness = new Thickness(boardSelected || ValberaTheme.HighContrast ? 1 : 0);
        BoardUnreadBadgeText.Foreground = ValberaTheme.Brush(boardSelected ? "AccentText" : "OnAccent", theme);
        // Example: 7 shows as 7, and 100 shows as 99+.
        BoardUnreadBadgeText.Text = unread > 99 ? "99+" : unread.ToString();
        // Screen readers get a label built from the count.
        AutomationProperties.SetName(BoardTabButton, BoardWording.BoardSwitchLabel(unread));
        FilesTabButton.Content = "Files";

        // Buttons that are not selected have their Style set to null and fall back to the default.
        ChatTabButton.Style = selectedTab == GroupConversationTab.Chat ? accentStyle : null;
        BoardTabButton.Style = boardSelected ? accentStyle : null;
        FilesTabButton.Style = selectedTab == GroupConversationTab.Files ? accentStyle : null;
    }

    private bool showPopOutButton = true;
    private readonly MentionPickerState mentionPicker = new();
    /// <summary>
    /// Saved scroll positions for each conversation, used by the scroll code and by Show.
    /// </summary>
    private readonly ChatScrollHistory scrollHistory = new(128);
    /// <summary>
    /// Outstanding drain tasks from sessions and refresh pipelines replaced in Show.
    /// </summary>
    private readonly List<Task> retiredDrains = new();
    /// <summary>
    /// Window focus as last reported by SetActive, true until told otherwise.
    /// </summary>
    private bool isWindowActive = true;
    /// <summary>
    /// The list's item source; clearing it empties the message list.
    /// </summary>
    private readonly ObservableCollection<MessageRow> messageRows = new();
    /// <summary>
    /// Flyouts that may still be open; Render(false) drops closed ones and postpones the message
    /// rebuild while any remain.
    /// </summary>
    private readonly HashSet<FlyoutBase> openMessageMenus = new();

    public ChatPanel()
    {
        InitializeComponent();
        // Binding once here means later clears and row updates reach the list without resetting
        // ItemsSource.
        MessagesList.ItemsSource = messageRows;

        StartVoiceCallLabel.Text = "Voice call";
        ToolTipService.SetToolTip(StartVoiceCallButton, "Start voice call");
        AutomationProperties.SetName(StartVoiceCallButton, "Voice call");
        StartVideoCallLabel.Text = "Video call";
        ToolTipService.SetToolTip(StartVideoCallButton, "Start video call");
        AutomationProperties.SetName(StartVideoCallButton, "Video call");
        StartLiveChatButton.Content = "Start live chat";
        ToolTipService.SetToolTip(PopOutButton, "Open in new window");
        AutomationProperties.SetName(PopOutButton, "Open in new window");

        // Forwards board ignore requests unchanged to listeners of IgnoreRequested.
        BoardView.IgnoreRequested += (userId, name) => IgnoreRequested?.Invoke(userId, name);

        // If Content is not a FrameworkElement at this point, content resizes never queue scroll
        // passes.
        if (Scroller.Content is FrameworkElement content)
        {
            content.SizeChanged += OnMessagesContentSizeChanged;
        }
        SizeChanged += OnPanelSizeChanged;
        // Theme switches rebuild everything, messages included.
        ActualThemeChanged += (_, _) => Render(true);
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Guarded by a flag, so repeated Loaded events subscribe only once.
        if (!highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged += OnHighContrastChanged;
            highContrastSubscribed = true;
        }
        // Re-renders on load only if something was rendered under a different high-contrast
        // setting.
        if (renderedHighContrast is { } renderedWith && renderedWith != ValberaTheme.HighContrast)
        {
            Render(true);
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (highContrastSubscribed)
        {
            // Unsubscribed on unload; OnLoaded subscribes again when the panel returns.
            ValberaTheme.HighContrastChanged -= OnHighContrastChanged;
            highContrastSubscribed = false;
        }
        CloseSharedMessageMenu();
    }

    private void OnHighContrastChanged()
    {
        Render(true);
    }

    /// <summary>
    /// Set only while the session is active and the Chat tab is selected.
    /// </summary>
    internal string? FocusedConversationId =>
        session is { IsActive: true } chat && selectedTab == GroupConversationTab.Chat
            ? chat.Conversation.Id
            : null;

    /// <summary>
    /// Requires a group on the Board tab while the window is active.
    /// </summary>
    internal string? FocusedBoardConversationId =>
        session is { IsGroup: true } chat && isWindowActive && selectedTab == GroupConversationTab.Board
            ? chat.Conversation.Id
            : null;

    internal string? OpenConversationId => session?.Conversation.Id;

    internal event Action<string>? ConversationClosed;

    internal void SetWindowHandle(Func<nint> handle)
    {
        // Both subviews get the same handle provider.
        BoardView.SetWindowHandle(handle);
        FilesView.SetWindowHandle(handle);
    }

    internal void InvalidateRefresh()
    {
        // Invalidates the current pipeline without waiting for it.
        sessionRefresh?.Invalidate();
    }

    internal async Task InvalidateAndDrainAsync()
    {
        // Room for every retired drain plus the current refresh and session.
        var drains = new List<Task>(retiredDrains.Count + 2);
        retiredDrains.RemoveAll(t => t.IsCompleted);
        drains.AddRange(retiredDrains);
        // Draining the current refresh also invalidates it, and the session stays bound.
        if (sessionRefresh is { } refresh) drains.Add(refresh.InvalidateAndDrainAsync());
        if (session is { } chat) drains.Add(chat.DrainInFlightAsync());
        if (drains.Count == 0) return;

        try
        {
            // WhenAll finishes only after every drain finishes, so a fault in one does not cut the
            // wait short.
            await Task.WhenAll(drains);
        }
        catch (Exception)
        {
            // Best effort: a failed drain must not block the caller.
        }
        // Drains retired during the await that are not yet complete stay for a later call.
        retiredDrains.RemoveAll(t => t.IsCompleted);
    }

    internal void Show(ChatSession? next, GroupConversationTab initialTab = GroupConversationTab.Chat,
        string? initialBoardPostId = null)
    {
        // Id of the conversation being left, for ConversationClosed.
        var previousId = session?.Conversation.Id;

        // Save the old position if the session is alive and its message list visible; a deleted
        // session loses its history entry instead.
        if (session is { IsDeleted: false } current
            && (!current.IsGroup || selectedTab == GroupConversationTab.Chat)
            && ChatMessagesHost.Visibility == Visibility.Visible)
        {
            CaptureCurrentScroll(current.Conversation.Id);
        }
        else if (session is { IsDeleted: true } deleted)
        {
            scrollHistory.Remove(deleted.Conversation.Id);
        }

        // No scroll pass of the old conversation may run against the new one.
        CancelPendingScroll();
        if (sessionRefresh is { } oldRefresh)
        {
            retiredDrains.RemoveAll(t => t.IsCompleted);
            // Kept as a task rather than awaited, so Show stays synchronous.
            retiredDrains.Add(oldRefresh.InvalidateAndDrainAsync());
        }
        if (session is { } old)
        {
            retiredDrains.Add(old.DrainInFlightAsync());
        }
        // Requests made before the new pipeline exists are dropped.
        sessionRefresh = null;
        CloseSharedMessageMenu();
        deferredMessageRender = false;
        messageRows.Clear();
        renderedWarningNotes = null;
        renderedDeviceNotes = null;

        // Unhook and deactivate the outgoing session and its board.
        if (session != null)
        {
            session.Updated -= OnSessionUpdated;
            session.SetActive(false);
            if (session.Board is { } oldBoard)
            {
                oldBoard.Changed -= OnBoardStateChanged;
                oldBoard.UnreadChanged -= OnBoardUnreadChanged;
                oldBoard.SetActive(false);
            }
        }

        session = next;
        // Non-group and null sessions land on Chat.
        selectedTab = next is { IsGroup: true } ? initialTab : GroupConversationTab.Chat;
        if (session == null)
        {
            // No session: forget every saved position and the end state.
            scrollHistory.Clear();
            needsScrollRestore = false;
            atEnd = false;
        }
        else
        {
            session.DidScroll();
            session.ConsumePrependedEarlier();
            needsScrollRestore = true;
            // A first visit (no entry) or a saved end position starts with atEnd true.
            atEnd = !scrollHistory.TryGet(session.Conversation.Id, out var saved) || saved.AtEnd;
        }

        editing = null;
        shownError = null;
        // The live-chat error is cleared only while its screen is closed.
        if (liveChat is { IsScreenOpen: false })
        {
            liveChat.ClearError();
        }
        DraftBox.Text = "";
        ResetMentionPicker();

        if (session != null)
        {
            // Captured so queued work and callbacks keep targeting this session.
            var bound = session;
            bound.DeferMarkReadToCaller = true;
            bound.Updated += OnSessionUpdated;
            // Work flags merge via MergeChatWork, the fetch runs through Task.Run with the token,
            // and results are applied through the DispatcherQueue callback.
            sessionRefresh = new CoalescingRefresh<ChatRefreshWork, ChatSession.ChatRefreshSnapshot>(
                ChatEventRouting.MergeChatWork,
                (work, ct) => Task.Run(() => bound.FetchRefreshSnapshot(work, ct), ct),
                (_, snapshot) =>
                {
                    // Snapshots for a session that is no longer shown are ignored.
                    if (ReferenceEquals(session, bound)) bound.ApplyRefreshSnapshot(snapshot);
                },
                action => DispatcherQueue.TryEnqueue(() => action()),
                null,
                null,
                null);
            if (bound.Board is { } board)
            {
                board.Changed += OnBoardStateChanged;
                board.UnreadChanged += OnBoardUnreadChanged;
            }
            // Runs once sessionRefresh exists, so a mark-read request is not dropped.
            ApplyActiveState();
        }

        // Subviews are updated even when session is null.
        BoardView.Show(session);
        FilesView.Show(session);
        if (session is { } shown)
        {
            liveChat?.RefreshInvitesAsync(shown.Conversation.Id);
            liveChat?.RefreshSiblingSessionAsync(shown.Conversation.Id);
        }

        // Fires only when the conversation id actually changes.
        if (previousId != null && previousId != session?.Conversation.Id)
        {
            ConversationClosed?.Invoke(previousId);
        }

        if (selectedTab == GroupConversationTab.Board && initialBoardPostId != null)
        {
            BoardView.OpenThread(initialBoardPostId);
        }
        // Full render with the message rows rebuilt.
        Render(true);

        if (selectedTab == GroupConversationTab.Board)
        {
            BoardView.ScheduleVisibilityUpdate();
        }
        else if (selectedTab == GroupConversationTab.Chat && session != null)
        {
            // Keyboard focus moves to the draft only on the Chat tab with a session.
            DraftBox.Focus(FocusState.Programmatic);
        }
    }

    private void ApplyActiveState()
    {
        if (session is not { } chat) return;
        // Direct chats always show messages; groups do only on the Chat tab.
        var chatVisible = !chat.IsGroup || selectedTab == GroupConversationTab.Chat;
        var boardVisible = chat.IsGroup && selectedTab == GroupConversationTab.Board;
        // Both activations also require window focus.
        chat.SetActive(isWindowActive && chatVisible);
        // Activation may leave a mark-read pending, which is requested immediately.
        if (chat.NeedsMarkRead) sessionRefresh?.Request(ChatRefreshWork.MarkRead);
        chat.Board?.SetActive(isWindowActive && boardVisible);
    }

    private void OnSessionUpdated(ChatUpdateKind kind)
    {
        // Deleted sessions skip rendering and notify the host.
        if (session is { IsDeleted: true } deleted)
        {
            scrollHistory.Remove(deleted.Conversation.Id);
            CancelPendingScroll();
            SessionDeleted?.Invoke(deleted);
            return;
        }

        if (kind == ChatUpdateKind.Header)
        {
            // Header-only updates skip the full render, and are skipped entirely while Render is
            // running.
            if (!rendering && session is { } chat) RenderHeader(chat);
            return;
        }
        // A non-forced render, so an open message menu postpones the row rebuild.
        Render(false);
    }

    internal event Action<ChatSession>? SessionDeleted;

    internal event Action<string, string>? IgnoreRequested;

    internal event Action? IgnoreChanged;

    internal async Task Ignore(string userId)
    {
        // Raised only if the session call reports success.
        if (session is { } chat && await chat.Ignore(userId))
        {
            IgnoreChanged?.Invoke();
        }
    }

    internal event Action<string, string>? StopIgnoreRequested;

    internal async Task StopIgnoring(string userId)
    {
        if (session is { } chat && await chat.StopIgnoring(userId))
        {
            IgnoreChanged?.Invoke();
        }
    }

    private void ToggleIgnore(uniffi.valbera_ffi.Message message)
    {
        if (session is not { } chat) return;
        // Hidden messages offer stop-ignoring and others offer ignoring; the display name comes
        // from ChatWording.Author.
        if (message.Hidden)
        {
            StopIgnoreRequested?.Invoke(message.Author, ChatWording.Author(message, chat.Conversation));
            return;
        }
        IgnoreRequested?.Invoke(message.Author, ChatWording.Author(message, chat.Conversation));
    }

    internal void ContactChanged()
    {
        sessionRefresh?.Request(ChatRefreshWork.Conversation);
    }

    internal void RefreshForIgnoreChange()
    {
        if (session is not { } chat || chat.IsDeleted) return;
        // Group sessions also refresh the board, giving Messages | Members | Board.
        var work = ChatRefreshWork.Messages | ChatRefreshWork.Members;
        if (chat.IsGroup) work |= ChatRefreshWork.Board;
        sessionRefresh?.Request(work);
    }

    internal void RefreshMarkdownSetting()
    {
        sessionRefresh?.Request(ChatRefreshWork.Conversation);
    }

    internal void Handle(uniffi.valbera_ffi.Event e)
    {
        // Requires a non-deleted session with a refresh pipeline.
        if (session is not { IsDeleted: false } chat || sessionRefresh is not { } refresh) return;

        var work = ChatEventRouting.Classify(e, chat.Conversation.Id, chat.IsGroup);
        // None means there is nothing to refresh.
        if (work == ChatRefreshWork.None) return;
        refresh.Request(work);
        // Live invite work also refreshes the invites directly.
        if (work.HasFlag(ChatRefreshWork.LiveInvites))
        {
            liveChat?.RefreshInvitesAsync(chat.Conversation.Id);
        }
    }

    internal void SetActive(bool active)
    {
        // Stored first, so ApplyActiveState sees the new focus.
        isWindowActive = active;
        ApplyActiveState();
        if (active && session is { IsGroup: true } && selectedTab == GroupConversationTab.Board)
        {
            BoardView.ScheduleVisibilityUpdate();
        }
    }

    private void Render(bool forceMessages = false)
    {
        // Re-entrant calls return without rendering.
        if (rendering) return;

        // No session: clear rows, notes and the high-contrast record, and show only EmptyText.
        if (session is not { } chat)
        {
            CloseSharedMessageMenu();
            messageRows.Clear();
            renderedWarningNotes = null;
            renderedDeviceNotes = null;
            renderedHighContrast = null;
            WarningNotesList.ItemsSource = null;
            DeviceNotesList.ItemsSource = null;
            EmptyText.Visibility = Visibility.Visible;
            ChatGrid.Visibility = Visibility.Collapsed;
            return;
        }

        rendering = true;
        try
        {
            // Remembered for the high-contrast comparison in OnLoaded.
            renderedHighContrast = ValberaTheme.HighContrast;
            EmptyText.Visibility = Visibility.Collapsed;
            ChatGrid.Visibility = Visibility.Visible;

            var chatVisible = !chat.IsGroup || selectedTab == GroupConversationTab.Chat;
            var boardVisible = chat.IsGroup && selectedTab == GroupConversationTab.Board;
            var filesVisible = chat.IsGroup && selectedTab == GroupConversationTab.Files;

            RenderHeader(chat);
            UpdateGroupTabs(chat);
            ChatMessagesHost.Visibility = chatVisible ? Visibility.Visible : Visibility.Collapsed;
            ChatComposerHost.Visibility = chatVisible ? Visibility.Visible : Visibility.Collapsed;
            BoardView.Visibility = boardVisible ? Visibility.Visible : Visibility.Collapsed;
            FilesView.Visibility = filesVisible ? Visibility.Visible : Visibility.Collapsed;

            if (chatVisible)
            {
                RenderError(chat);
                RenderLiveInvites(chat);
                // Forced: close the menu and rebuild the rows now.
                if (forceMessages)
                {
                    CloseSharedMessageMenu();
                    deferredMessageRender = false;
                    RenderMessages(chat);
                }
                else
                {
                    // An open message menu would lose its target row; defer until it closes.
                    openMessageMenus.RemoveWhere(menu => !menu.IsOpen);
                    if (openMessageMenus.Count > 0)
                    {
                        deferredMessageRender = true;
                    }
                    else
                    {
                        deferredMessageRender = false;
                        RenderMessages(chat);
                    }
                }
                RenderComposer(chat);
            }
            else
            {
                // Cleared so RenderError reopens the bar when Chat returns.
                shownError = null;
                ErrorBar.IsOpen = false;
                LiveInvitesStack.Children.Clear();
                LiveInvitesStack.Visibility = Visibility.Collapsed;
                ResetMentionPicker();
            }
        }
        finally
        {
            rendering = false;
        }
    }

    private void RenderError(ChatSession chat)
    {
        var liveError = liveChat is { IsScreenOpen: false } live ? live.Error : null;
        // The session error comes first; the live-chat error is used only when its screen is
        // closed.
        var error = chat.Error ?? liveError;
        // Unchanged text leaves the bar alone.
        if (error == shownError) return;
        shownError = error;
        ErrorBar.Title = "Not done";
        ErrorBar.Message = error ?? "";
        ErrorBar.IsOpen = error != null;
    }
}

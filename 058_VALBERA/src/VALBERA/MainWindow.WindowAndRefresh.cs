/*
 * Runs the main window's life. The constructor wires controls, events and timers, then opens the
 * core off the UI thread. The open stores the client, asks for a full refresh, shows links that
 * arrived before any core existed, and starts the core. Every refresh goes through one coalescing
 * refresher: it reads a snapshot on a worker thread and applies it on the dispatcher, where Show
 * picks the one visible pane. A profile delete closes the core, resets the window's state, runs
 * the delete and opens again. The deleting and windowClosed flags, the shutdown gate and reference
 * checks on client and openingCore make late refreshes and opens drop their results.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Windows.Storage.Pickers;
using WinRT.Interop;
using Microsoft.Win32;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class MainWindow : Window
{
    /// <summary>
    /// Runs a profile delete while the window is quiet. deleting is set first, so RefreshAsync and
    /// FetchWindowSnapshotAsync return nothing during the whole delete. The core closes, the
    /// per-profile fields and controls return to their first-run values, and only then does the
    /// caller's delete run. A quit that arrives during the close or the delete stops the method
    /// without a reopen; otherwise the window falls back to Loading and opens the profile's data
    /// again.
    /// </summary>
    private async Task DeleteProfile(Func<Task> delete)
    {
        deleting = true;
        try
        {
            // A quit that begins during the close wins: the method returns here, with no reset and
            // no reopen.
            await CloseCoreAsync();
            if (shutdown.Quitting)
                return;
            // Bumping openGeneration marks any chat open still under way as stale, so its result
            // is not shown after the reset.
            openGeneration++;
            openKey = null;
            lastIdentity = null;
            lastHoldsRecoveryWords = false;
            Chat.Show(null, GroupConversationTab.Chat, null);
            // refreshing is true only while the rows and selections are cleared, which marks these
            // selection changes as the window's own.
            refreshing = true;
            contactRows.Clear();
            peopleRows.Clear();
            ContactsList.SelectedItem = null;
            PeopleList.SelectedItem = null;
            refreshing = false;
            SetNavSection(MainNavSection.Chats);
            copyPutOff = false;
            lastCopy = null;
            choosingServersAgain = false;
            showingOwnServerSteps = false;
            // The welcome screen returns to its defaults: the project server is chosen, the name
            // is empty, no problem is shown, and the server note is rewritten to match that
            // choice.
            welcomeServerChoice = ServerChoice.Project;
            WelcomeNameBox.Text = "";
            WelcomeProblem.Clear();
            WelcomeServerNoteText.Text = OnboardingWording.WelcomeServerNote(welcomeServerChoice);
            recoverySetup.Reset();
            retirementNotices.Reset();
            UpdateRetirementBars();
            ErrorBar.IsOpen = false;
            // The caller's delete runs only after the reset. If it throws, the error is shown
            // unless a quit is under way, and the reminder step below is skipped.
            await delete();
            // The recovery-words reminder's dismissal is cleared only after the delete has
            // succeeded.
            SetRecoveryWordsReminderDismissed(false, false);
        }
        catch (Exception error)
        {
            if (!shutdown.Quitting)
                ShowError(error);
        }
        finally
        {
            // deleting is cleared in finally, so refreshes can run again even after a failed
            // delete.
            deleting = false;
        }
        if (shutdown.Quitting)
            return;
        // Setting shown to Loading makes the next Show count any pane as a change, so that pane's
        // one-time setup runs again for the reopened core.
        shown = Screen.Loading;
        await OpenAsync();
    }

    /// <summary>
    /// Recomputes the retirement notices from the core's retired contacts. It passes the model
    /// whether the window can show notices now, and ShowContactNews as the way to show one, then
    /// redraws both bars from the model.
    /// </summary>
    private void SayRetirements(Client core)
    {
        retirementNotices.Refresh(new ClientRetiredContacts(core), WindowShowsNotices, ShowContactNews);
        UpdateRetirementBars();
    }

    private void UpdateRetirementBars()
    {
        // A null conflict message closes the bar and blanks its text.
        SuccessorConflictBar.Message = retirementNotices.ConflictMessage ?? "";
        SuccessorConflictBar.IsOpen = retirementNotices.ConflictMessage is not null;
        // The same-person bar opens only while the model holds a question. The Yes button is
        // hidden when the question has no yes answer, and both buttons stay disabled while the
        // model is connecting.
        if (retirementNotices.Question is { } question)
        {
            SamePersonBar.Title = "Is this the same person?";
            SamePersonBar.Message = retirementNotices.QuestionMessage ?? "";
            SamePersonYes.Content = retirementNotices.YesTitle;
            SamePersonYes.Visibility = Shown(question.ShowsYes);
            SamePersonYes.IsEnabled = !retirementNotices.IsConnecting;
            SamePersonNotNow.Content = "Not now";
            SamePersonNotNow.IsEnabled = !retirementNotices.IsConnecting;
            SamePersonBar.IsOpen = true;
            return;
        }
        SamePersonBar.IsOpen = false;
    }

    /// <summary>
    /// Hands the choice back to the model and redraws the bars; the bar closes if the model no
    /// longer holds a question.
    /// </summary>
    private void OnSamePersonNotNow(object sender, RoutedEventArgs e)
    {
        retirementNotices.NotNow();
        UpdateRetirementBars();
    }

    /// <summary>
    /// Tells each introducer notice found in the core's contacts through NoticeTelling. Item2 is
    /// the text shown in the contact news bar, and Item1 is the value passed to MarkIntroducerTold.
    /// </summary>
    private void SayIntroducerNotices(Client core)
    {
        NoticeTelling.Tell<(string, string)>(
            RetirementScreens.IntroducerNotices(core.Contacts()),
            WindowShowsNotices,
            notice => ShowContactNews(notice.Item2),
            notice => core.MarkIntroducerTold(notice.Item1));
    }

    /// <summary>
    /// Notices pile up while the bar is open. With 'A' showing, a second notice 'B' leaves 'A\nB';
    /// once the bar has been closed, the next notice replaces the text.
    /// </summary>
    private void ShowContactNews(string notice)
    {
        NoticeBar.Title = "Contact news";
        NoticeBar.Message = NoticeBar.IsOpen ? NoticeBar.Message + "\n" + notice : notice;
        NoticeBar.IsOpen = true;
    }

    /// <summary>
    /// Whether notices can be shown now. NoticeTelling decides from the window's visibility, its
    /// activation, whether it is minimized, and the profile's NoFocus override.
    /// </summary>
    private bool WindowShowsNotices =>
        NoticeTelling.WindowShows(AppWindow.IsVisible, windowActive, IsMinimized(), Profile.NoFocus);

    /// <summary>
    /// Only an overlapped presenter can report Minimized here; any other presenter counts as not
    /// minimized.
    /// </summary>
    private bool IsMinimized() =>
        AppWindow.Presenter is OverlappedPresenter presenter &&
        presenter.State == OverlappedPresenterState.Minimized;

    /// <summary>
    /// Gives held notices a chance when the window becomes active or is restored. With no open core
    /// there is nothing to tell, and the notices drain starts without being awaited.
    /// </summary>
    private void TellHeldNotices()
    {
        if (client is not { } core)
            return;
        SayRetirements(core);
        SayIntroducerNotices(core);
        _ = RunNotices(core);
    }

    /// <summary>
    /// The data directory, key service and NoFocus override all come from the process-wide
    /// Program.Profile.
    /// </summary>
    private static DevOverrides Profile => Program.Profile;

    private readonly ConversationDeleter deleter = new();
    private readonly PopoutWindowRegistry<ConversationWindow> popoutWindows = new();
    private readonly List<Task> retiredPopoutDrains = [];
    private readonly DeviceAlerts deviceAlerts = new();
    private readonly RetirementNoticeModel retirementNotices = new();
    private readonly StartRetry startRetry = new();
    private ServerChoice welcomeServerChoice = ServerChoice.Project;
    private readonly RecoverySetup recoverySetup = new();
    private readonly ObservableCollection<ChatRow> contactRows = [];
    private readonly ObservableCollection<ChatRow> peopleRows = [];
    private readonly SidebarPresenceSmoother presenceSmoother = new();
    private readonly List<Task> openingSessionTasks = [];

    // The current settings file contents (the constructor loads them). Used to mint the settings
    // object for a quiet toggle save.
    private AppSettings appSettings = new();
    // Whether this session's input desktop is reachable.
    private readonly SessionLockState sessionLock =
        SessionLockState.FromInputDesktop(InputDesktop.Reachable());

    // The serialized notices drain.
    private Task noticesTask = Task.CompletedTask;

    private readonly List<OwnNotice> ownEventNotices = [];

    // The open core, the open of one still on its way, and a close under way.
    private Client? client;
    private Task<Client>? openingCore;
    private Task? closingCore;
    /// <summary>
    /// started is cleared when a refresh finds that the core cannot be opened.
    /// </summary>
    private bool started;
    /// <summary>
    /// While true, refresh requests and snapshot reads return at once, and snapshots that arrive
    /// are not applied.
    /// </summary>
    private bool deleting;
    private readonly ShutdownGate shutdown;
    private bool quitRequested;
    /// <summary>
    /// Set by the Closed handler. From then on, refreshes, opens and snapshot applies all stop.
    /// </summary>
    private bool windowClosed;
    private bool windowActive;
    // The core's events, read until stopEvents fires.
    private Task? eventLoop;
    private CancellationTokenSource? stopEvents;
    private CoreNotices? notices;
    private bool noticesRunning;
    private bool noticesAgain;
    private WindowsNetworkEvents? networkWatch;
    private ServeRelayModel? relay;
    private SystemRelayConditions? systemConditions;
    private RelayConditionsSignal? relayConditions;
    private RelayShareModel? relayShare;
    private TrayIcon? tray;
    private LiveChatSession? liveChat;
    private Microsoft.UI.Dispatching.DispatcherQueueTimer? liveTimer;
    private LiveChatTimerGate? liveTimerGate;
    private bool wasLiveScreenOpen;
    private bool confirmingLiveClose;

    // What the window shows, and what the last full refresh read.
    private readonly CoalescingRefresh<MainRefreshKind, MainWindowSnapshot> windowRefresh;
    /// <summary>
    /// The pane last picked by Show. Show compares the next pane against it to decide whether the
    /// new pane's one-time setup runs.
    /// </summary>
    private Screen shown = Screen.Loading;
    /// <summary>
    /// Keep the last full refresh's values, so the save-words card can still be drawn when Show
    /// runs without a snapshot.
    /// </summary>
    private Identity? lastIdentity;
    private bool lastHoldsRecoveryWords;
    /// <summary>
    /// lastCopy and lastWaits let a full refresh notice a change in the device-copy state. Any
    /// change clears copyPutOff, so a put-off decision is weighed again.
    /// </summary>
    private DeviceCopy? lastCopy;
    private bool lastWaits;
    private bool copyPutOff;
    /// <summary>
    /// Cleared by any full refresh that reports no removal, so a later removal is shown even if an
    /// earlier one was dismissed.
    /// </summary>
    private bool removedDismissed;
    private bool choosingServersAgain;
    private bool showingOwnServerSteps;
    private bool creatingIdentity;
    private bool showingSavedWords;
    /// <summary>
    /// Lets position and size changes skip the bounds work until the normalized DPI changes.
    /// </summary>
    private uint lastWindowDpi;
    private MainNavSection activeNavSection = MainNavSection.Chats;
    private MainNavSection lastContentSection = MainNavSection.Chats;
    /// <summary>
    /// True only while the window sets the nav selection itself.
    /// </summary>
    private bool syncingNav;
    private readonly Microsoft.UI.Dispatching.DispatcherQueueTimer presenceSettleTimer;

    // The open chat's row key, and the generations that tell a stale open from the current one.
    private string? openKey;
    private bool refreshing;
    private long openGeneration;
    private long popoutGeneration;
    private (string ConversationId, string? PostId)? pendingBoardNavigation;

    // Links and notification clicks waiting for a core that can take them.
    private string? pendingInvite;
    private string? pendingReadd;
    private string? pendingLink;
    private string? pendingConversationTag;
    private string? pendingBoardTag;

    // The one dialog shown at a time, and what is open over it.
    private ContentDialog? openDialog;
    private TaskCompletionSource? dialogClosed;
    private LinkDeviceDialog? linking;
    private EventHandover<Event>? relinkHandover;

    /// <summary>
    /// Assigns the readonly windowRefresh and shutdown here, because readonly fields can only be
    /// set in the constructor. The wiring runs in this order: list sources and nav, timer,
    /// refresher, texts, shutdown gate, window bounds and handlers, settings and tray, window
    /// events. The core open comes last and is not awaited.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
        ContactsList.ItemsSource = contactRows;
        PeopleList.ItemsSource = peopleRows;
        // The real default is Chats (the XAML declares Contacts so first
        // paint has the right title; this corrects the nav the moment the
        // constructor owns it).
        syncingNav = true;
        MainNav.SelectedItem = ChatsNavItem;
        syncingNav = false;
        WireSettingsPanel();
        // One-shot timer: each start ends in a single Tick that flushes the presence smoother.
        presenceSettleTimer = DispatcherQueue.CreateTimer();
        presenceSettleTimer.IsRepeating = false;
        presenceSettleTimer.Tick += (_, _) => FlushPresenceSmoother();
        // Requests merge through ChatEventRouting.MergeMainRefresh and wait a delay chosen by
        // ChatEventRouting.DebounceDelayFor. FetchWindowSnapshotAsync reads each snapshot, and the
        // apply step runs on the dispatcher, where a null snapshot is skipped. Errors are shown
        // only while the window is open and no quit has begun.
        windowRefresh = new CoalescingRefresh<MainRefreshKind, MainWindowSnapshot>(
            ChatEventRouting.MergeMainRefresh,
            FetchWindowSnapshotAsync,
            (_, snapshot) =>
            {
                if (snapshot is not null)
                    ApplyWindowSnapshot(snapshot);
            },
            tryDispatch: action => DispatcherQueue.TryEnqueue(() => action()),
            onError: error =>
            {
                if (!windowClosed && !shutdown.Quitting)
                    ShowError(error);
            },
            debounceDelay: ChatEventRouting.DebounceDelayFor);
        // The welcome and empty-state texts.
        WelcomeTitleText.Text = "Welcome to VALBERA";
        WelcomeSubtitleText.Text = "Private messaging with no account or phone number.";
        WelcomeNameBox.Header = "Your name (optional)";
        WelcomeNameBox.Description = "Shown to people you invite. Change anytime.";
        GetStartedButton.Content = "Get started";
        WelcomeServerNoteText.Text = OnboardingWording.WelcomeServerNote(welcomeServerChoice);
        PrivacyAdvancedButton.Content = "Privacy & advanced options";
        AlreadyUseValberaText.Text = "Already use VALBERA?";
        LinkOrRecoverButton.Content = "Link a device or recover";
        ReadyToChatTitleText.Text = "You're ready to chat";
        ReadyToChatSubtitleText.Text = "Send a private invite link or scan a friend's QR code to start.";
        InviteAFriendButton.Content = "Invite a friend";
        EmptyPeopleTitleText.Text = "No contacts yet";
        EmptyPeopleSubtitleText.Text = "Invite someone to start chatting privately, or accept an invite link.";
        EmptyPeopleInviteButton.Content = "Invite a friend";
        SaveWordsLaterTitleText.Text = "Save your recovery words later";
        SaveWordsLaterBodyText.Text = "Your 24 recovery words are kept safely in this PC's TPM. Write them down on paper when you have a quiet moment.";
        SaveWordsLaterSaveButton.Content = "Save now";
        SaveWordsLaterDismissButton.Content = "Not now";
        // The gate is given ShutDownAsync and CloseWindowForExit. If the core's shutdown outlasts
        // DefaultDeadline, it only logs a warning.
        shutdown = new ShutdownGate(
            ShutDownAsync,
            CloseWindowForExit,
            onTimeout: () => Trace.TraceWarning(
                $"Core shutdown did not finish within {ShutdownGate.DefaultDeadline.TotalSeconds:0} s; exiting anyway."));
        VersionText.Text = AppVersion.Line();
        Title = "VALBERA " + AppVersion.Of(typeof(AppVersion).Assembly);
        // The first bounds pass resizes the window to the DPI-scaled initial size; later passes
        // only update the minimum size.
        ConfigureWindowBounds(resizeToDefault: true);
        Root.SizeChanged += OnRootSizeChanged;
        // Our icon on the title bar and taskbar; the exe's embedded icon covers
        // Explorer shortcuts.
        var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets", "VALBERA.ico");
        // A missing icon file is skipped without error.
        if (File.Exists(iconPath)) AppWindow.SetIcon(iconPath);
        // The chat view gets a function that fetches the window handle when asked, not a handle
        // value.
        Chat.SetWindowHandle(() => WindowNative.GetWindowHandle(this));
        Chat.ContactDetailsRequested += OnContactDetails;
        Chat.SessionDeleted += OnSessionDeleted;
        Chat.PopOutRequested += session => _ = PopOutSessionAsync(session);
        Chat.ConversationClosed += ClearUnusedLiveInvites;
        Chat.IgnoreRequested += OnIgnoreRequested;
        Chat.StopIgnoreRequested += OnStopIgnoreRequested;
        // An ignore change redraws the sidebar lists and passes the change to the popout windows.
        Chat.IgnoreChanged += () =>
        {
            RefreshContacts();
            RefreshPopoutIgnoreChanges();
        };
        Chat.BoardUnreadChanged += OnBoardUnreadChanged;
        Chat.StartLiveChatRequested += OnStartLiveChatRequested;
        Chat.StartLiveCallRequested += OnStartLiveCallRequested;
        Chat.JoinLiveInviteRequested += OnJoinLiveInviteRequested;
        Chat.DeclineLiveInviteRequested += OnDeclineLiveInviteRequested;
        Chat.TransferLiveSessionRequested += OnTransferLiveSessionRequested;
        LiveChatScreen.LeaveRequested += OnLiveChatLeaveRequested;
        LiveChatScreen.EndForEveryoneRequested += OnLiveChatEndForEveryoneRequested;
        StartAgainScreen.StartRequested += OnStartAgain;
        ProfileChoiceScreen.Chosen += OnProfileChosen;
        DeviceCopyScreen.KeepRequested += OnKeepDevice;
        DeviceCopyScreen.RelinkRequested += OnRelinkDevice;
        DeviceCopyScreen.UseLinkRequested += OnUseLinkToRelink;
        DeviceCopyScreen.ActAsMainRequested += OnActAsMainDevice;
        DeviceCopyScreen.DecideLaterRequested += OnDecideLater;
        DeviceRemovedScreen.ResetRequested += async () => await RemoveEverything();
        DeviceRemovedScreen.RelinkRequested += OnRelinkDevice;
        DeviceRemovedScreen.DismissRequested += OnDismissDeviceRemoved;
        RecoveryScreen.Kept += OnRecoveryKept;
        // The screenshot guard for this window's handle.
        CaptureExclusion.Current = new CaptureExclusion(
            () => WindowNative.GetWindowHandle(this),
            new Win32DisplayAffinity(),
            null);
        ServerQuestionScreen.Chosen += OnServerChosen;
        ServerQuestionScreen.Cancelled += OnServerQuestionOver;
        ServerQuestionScreen.Finished += OnServerQuestionOver;
        Chat.GroupInfoRequested += OnGroupInfo;
        // The contact colours are set imperatively, so re-run the palette
        // whenever the theme or the high-contrast setting changes.
        Root.ActualThemeChanged += (_, _) => ReapplyContactsTheme();
        ValberaTheme.HighContrastChanged += ReapplyContactsTheme;
        // Any activation state other than Deactivated counts as active. Becoming active tells held
        // notices; losing activation while a core is open starts the notices drain.
        Activated += (_, args) =>
        {
            var active =
                args.WindowActivationState != WindowActivationState.Deactivated;
            windowActive = active;
            SyncChatActive();
            if (active)
            {
                TellHeldNotices();
            }
            if (!active && client is { } activeClient)
                _ = RunNotices(activeClient);
        };
        notices = RegisterNotices();
        // StartAtLogin is taken from the startup registry, not the file, so the toggle follows the
        // registry entry.
        appSettings = AppSettingsFile.Load(Profile.DataDir) with
        {
            StartAtLogin = StartupRegistry.IsEnabled(),
        };
        ApplyThemePreference(appSettings.Theme);
        // When the runtime reports no process path, the tray icon is given an empty string.
        tray = new TrayIcon(Environment.ProcessPath ?? "");
        tray.OpenRequested += ShowFromTray;
        tray.QuitRequested += QuitFromTray;
        tray.MenuProvider = BuildTrayMenu;
        UpdateTray();
        AppWindow.Closing += OnAppWindowClosing;
        // Position and size changes only redo the bounds when the normalized DPI differs (see
        // ConfigureWindowBounds).
        AppWindow.Changed += (_, args) => {
            if (args.DidPositionChange || args.DidSizeChange)
                ConfigureWindowBounds(resizeToDefault: false);
            if (args.DidPresenterChange && !IsMinimized())
                // A restore from the taskbar's minimize is a check like
                // the open one (activation may not have flapped, so the
                // Activated path alone never fires for this).
                TellHeldNotices();
        };
        SystemEvents.SessionSwitch += OnSessionSwitch;
        SystemEvents.PowerModeChanged += OnLivePowerModeChanged;
        // Tears down in order: the settings visit ends, popouts close, pending refreshes are
        // invalidated so late snapshots are dropped, handlers are removed, and live chat and the
        // tray are released. A close that is not already part of a quit starts one.
        Closed += (_, _) =>
        {
            windowClosed = true;
            // Any chat open still running becomes stale.
            openGeneration++;
            // Closing the window ends the settings page's visit.
            SettingsView.Deactivate();
            CloseAllPopoutWindows();
            windowRefresh.Invalidate();
            ClearPresenceSmoothing();
            Chat.InvalidateRefresh();
            ValberaTheme.HighContrastChanged -= ReapplyContactsTheme;
            // The observers hold onto this window even though it has closed.
            SystemEvents.SessionSwitch -= OnSessionSwitch;
            SystemEvents.PowerModeChanged -= OnLivePowerModeChanged;
            StopLiveChat();
            tray?.Dispose();
            tray = null;
            if (!shutdown.Quitting)
            {
                // The client must close before the process can end, otherwise the
                // Rust asynchronous runtime can keep it alive.
                _ = shutdown.QuitAsync();
            }
        };
        // Not awaited, since a constructor cannot await; OpenAsync handles a failed native open
        // itself.
        _ = OpenAsync();
    }

    /// <summary>
    /// Sets the presenter's minimum size from the normalized DPI and the work area of the window's
    /// display, falling back to the primary display. On the first call it also resizes the window
    /// to the initial size. With no work area, the sizes are computed for a 0 by 0 monitor.
    /// </summary>
    private void ConfigureWindowBounds(bool resizeToDefault)
    {
        var dpi = WindowLayout.NormalizeDpi(GetDpiForWindow(WindowNative.GetWindowHandle(this)));
        // A repeat call at an unchanged DPI returns at once; for example, dragging within one
        // display does nothing after the first pass.
        if (!resizeToDefault && dpi == lastWindowDpi)
        {
            return;
        }
        lastWindowDpi = dpi;

        var screen = DisplayArea.GetFromWindowId(AppWindow.Id, DisplayAreaFallback.Primary)?.WorkArea;
        var monitorWidth = screen?.Width ?? 0;
        var monitorHeight = screen?.Height ?? 0;
        var minimum = WindowLayout.MinimumSize(dpi, monitorWidth, monitorHeight);
        // Only an overlapped presenter takes a minimum size.
        if (AppWindow.Presenter is OverlappedPresenter presenter)
        {
            presenter.PreferredMinimumWidth = minimum.Width;
            presenter.PreferredMinimumHeight = minimum.Height;
        }
        if (resizeToDefault)
        {
            var initial = WindowLayout.InitialSize(dpi, monitorWidth, monitorHeight);
            AppWindow.Resize(new global::Windows.Graphics.SizeInt32(initial.Width, initial.Height));
        }
    }

    private void OnRootSizeChanged(object sender, SizeChangedEventArgs e)
    {
        ApplyResponsiveLayout(e.NewSize.Width);
    }

    /// <summary>
    /// Lays out the window for a width: the padding resource, the sidebar width, how the save-words
    /// buttons stack, and where the header actions sit. A width of zero or less is ignored.
    /// </summary>
    private void ApplyResponsiveLayout(double width)
    {
        if (width <= 0)
        {
            return;
        }

        var layout = WindowLayout.ForWidth(width);
        Root.Padding = (Thickness)Application.Current.Resources[
            layout.CompactPadding ? "ValberaInset4" : "ValberaInset6"];
        SidebarColumn.Width = new GridLength(layout.SidebarWidth);
        SaveWordsLaterButtons.Orientation = layout.CompactSidebar
            ? Orientation.Vertical
            : Orientation.Horizontal;
        // A wrapped header moves the actions to row 1, spanning both columns, aligned left.
        // Otherwise they sit aligned right in column 1 of row 0.
        if (layout.WrapMainHeader)
        {
            Grid.SetRow(HeaderActionsScroller, 1);
            Grid.SetColumn(HeaderActionsScroller, 0);
            Grid.SetColumnSpan(HeaderActionsScroller, 2);
            HeaderActionsScroller.HorizontalAlignment = HorizontalAlignment.Left;
        }
        else
        {
            Grid.SetRow(HeaderActionsScroller, 0);
            Grid.SetColumn(HeaderActionsScroller, 1);
            Grid.SetColumnSpan(HeaderActionsScroller, 1);
            HeaderActionsScroller.HorizontalAlignment = HorizontalAlignment.Right;
        }
    }

    /// <summary>
    /// Requests a full-screen refresh without waiting for it.
    /// </summary>
    private void Refresh() => _ = RefreshAsync();

    /// <summary>
    /// Requests pass through the coalescing refresher, so calls in quick succession can end in one
    /// read. No request is made while deleting or after close.
    /// </summary>
    private Task RefreshAsync()
    {
        if (deleting || windowClosed)
            return Task.CompletedTask;
        return windowRefresh.Request(MainRefreshKind.FullScreen);
    }

    /// <summary>
    /// Reads client once with Volatile.Read, so the null check and the worker read use the same
    /// core. The read runs on the thread pool with the refresher's token; a null result means there
    /// is nothing to apply.
    /// </summary>
    private Task<MainWindowSnapshot?> FetchWindowSnapshotAsync(
        MainRefreshKind kind,
        CancellationToken ct)
    {
        var core = Volatile.Read(ref client);
        if (core is null || deleting || windowClosed || kind == MainRefreshKind.None)
            return Task.FromResult<MainWindowSnapshot?>(null);
        return Task.Run(() => ReadWindowSnapshot(core, kind, ct), ct);
    }

    private void ApplyWindowSnapshot(MainWindowSnapshot snapshot)
    {
        // A snapshot from a core that is no longer client (closed, replaced or deleted meanwhile)
        // is dropped, as is any that lands after close or during a delete.
        if (windowClosed || deleting || !ReferenceEquals(client, snapshot.Core))
            return;
        // A read that found an open failure disposes the core and shows the failure screen.
        // OpenAsync then sees that client changed and does not start the core.
        if (snapshot.OpenFailure is { } failedScreen)
        {
            client?.Dispose();
            client = null;
            started = false;
            Show(failedScreen);
            return;
        }

        // Partial refreshes touch only the contacts page, and only while it is the shown pane.
        // They never change lastIdentity or the chosen pane.
        if (snapshot.Kind == MainRefreshKind.PresenceOnly)
        {
            if (shown == Screen.Contacts && snapshot.PresenceContacts is { } contacts)
                ApplyPresenceSnapshot(contacts);
            return;
        }
        if (snapshot.Kind == MainRefreshKind.ContactsOnly)
        {
            if (shown == Screen.Contacts &&
                snapshot.Identity is not null &&
                snapshot.Lists is not null)
            {
                ApplyContactsSnapshot(snapshot.Lists, snapshot.UpdateNeeded);
            }
            return;
        }

        // From here on, the snapshot is a full read and decides the pane.
        lastIdentity = snapshot.Identity;
        lastHoldsRecoveryWords = snapshot.HoldsRecoveryWords;
        var roaming = snapshot.Identity is not null;
        // A change of DeviceCopy value, or a flip of WaitsToRelink, resets copyPutOff, so
        // Screens.For is given false for it again.
        if (snapshot.DeviceCopy != lastCopy || snapshot.WaitsToRelink != lastWaits)
        {
            copyPutOff = false;
            lastCopy = snapshot.DeviceCopy;
            lastWaits = snapshot.WaitsToRelink;
        }
        if (snapshot.DeviceRemoved is null)
        {
            removedDismissed = false;
        }
        // Whether the save-words step is still owed comes from roaming, whether the identity holds
        // its root key, and whether the core holds the words. A missing identity counts as not
        // holding the root key.
        var saveWordsPending = recoverySetup.Pending(
            roaming,
            snapshot.Identity?.HoldsRootKey ?? false,
            snapshot.HoldsRecoveryWords);
        // Screens.For weighs all these values to pick one pane; the removed and device-copy panes
        // get their details after Show.
        var screen = Screens.For(roaming, snapshot.DeviceCopy, copyPutOff, snapshot.ServerChoice,
            choosingServersAgain, saveWordsPending, snapshot.ProfileNotChosen, snapshot.WaitsToRelink,
            snapshot.DeviceRemoved is not null, removedDismissed);
        Show(screen, snapshot);
        if (screen == Screen.DeviceRemoved && snapshot.DeviceRemoved is { } removal)
            DeviceRemovedScreen.Show(removal);
        if (screen == Screen.DeviceCopy)
            DeviceCopyScreen.Show(snapshot.DeviceCopy, snapshot.WaitsToRelink, canActAsMainDevice: snapshot.CanActAsMainDevice);
    }

    /// <summary>
    /// Opens the core on this profile's data, shows what it holds, and starts it. A close that
    /// begins during the open takes the pending core (openingCore) and closes it; this open then
    /// stops.
    /// </summary>
    private async Task OpenAsync()
    {
        // At most one open is in flight at a time. None starts once a client exists, the window
        // has closed, or a quit has begun.
        if (client is not null || openingCore is not null || windowClosed || shutdown.Quitting) return;
        // The native open reads the profile from disk, so it runs off the UI thread.
        var opening = Task.Run(() => Client.NewWithPlatformKeystore(Profile.DataDir, Profile.KeyService, false));
        openingCore = opening;
        Client core;
        try
        {
            core = await opening;
        }
        catch (Exception error)
        {
            // If a close took the pending open, this open no longer owns the outcome and leaves it
            // alone.
            if (!ReferenceEquals(openingCore, opening)) return;
            openingCore = null;
            // A saved identity that can't be opened has a screen of its own; any other failure
            // is shown in the error bar.
            if (Screens.ForOpenFailure(error) is { } failed) Show(failed);
            else ShowError(error);
            return;
        }
        // The same ownership check after success: only the open still held in openingCore installs
        // its core.
        if (!ReferenceEquals(openingCore, opening)) return;
        openingCore = null;
        client = core;
        InitLiveChat(core);
        // The first full refresh picks the pane before any pending link is shown.
        await RefreshAsync();
        // A failure found by the first read has already let the core go.
        if (!ReferenceEquals(client, core)) return;
        // Links and clicks that arrived before the core could take them.
        ShowPendingInvite();
        ShowPendingReadd();
        ShowPendingLink();
        ShowPendingConversation();
        ShowPendingBoard();
        // Not awaited: StartAsync lasts as long as the event loop it begins, and the callers of an
        // open (a recovery's banner, a profile's reopen) go on once the window shows the core.
        _ = RunAsync(StartAsync);
    }

    /// <summary>
    /// Reads what a refresh of this kind needs, on a worker thread: presence only the contacts;
    /// the sidebar the identity and lists; the whole screen everything Screens.For weighs.
    /// </summary>
    private static MainWindowSnapshot ReadWindowSnapshot(Client core, MainRefreshKind kind, CancellationToken ct)
    {
        // Builds a snapshot with every field at its empty value except core, kind, failure and
        // identity; the with-expressions below fill only what each kind reads. The identity and
        // lists positions use null-forgiving operators, so a Bare snapshot can carry null there.
        MainWindowSnapshot Bare(Screen? failure, Identity? identity) => new(
            core, kind, failure, identity!, false, null, false, false, ServerChoice.NotChosen, false,
            null!, false, false, SidebarLists.Empty);

        // A presence refresh reads only the contact list, not even the identity.
        if (kind == MainRefreshKind.PresenceOnly)
            return Bare(null, null) with { PresenceContacts = core.Contacts() };
        Identity? identity;
        try
        {
            // Only errors that Screens.ForOpenFailure maps to a screen are caught; any other error
            // propagates out of the read.
            identity = core.Identity();
        }
        catch (Exception error) when (Screens.ForOpenFailure(error) is not null)
        {
            return Bare(Screens.ForOpenFailure(error), null);
        }
        // Cancellation is checked once, after the identity read, so a cancelled refresh skips
        // building the lists.
        ct.ThrowIfCancellationRequested();
        // With no identity, the snapshot only records whether profile candidates exist. Two
        // candidates give ProfileNotChosen true; none give false.
        if (identity is null)
            return Bare(null, null) with { ProfileNotChosen = core.ProfileCandidates().Length > 0 };
        var lists = SidebarLists.Build(core);
        // A sidebar-only read adds the lists and the update flag. A full read adds every value
        // Screens.For needs.
        if (kind == MainRefreshKind.ContactsOnly)
            return Bare(null, identity) with { Lists = lists, UpdateNeeded = core.UpdateNeeded() };
        return new MainWindowSnapshot(
            core,
            kind,
            OpenFailure: null,
            identity,
            ProfileNotChosen: false,
            core.DeviceCopy(),
            core.WaitsToRelink(),
            core.CanActAsMainDevice(),
            core.ServerChoice(),
            core.HoldsRecoveryWords(),
            // Null when no removal is reported (see Client.DeviceRemoved).
            core.DeviceRemoved(),
            core.MoveUnsettled(),
            core.UpdateNeeded(),
            lists);
    }

    /// <summary>The sidebar's lists read again, for a change that touches only them.</summary>
    private void RefreshContacts() => _ = RefreshContactsAsync();

    /// <summary>
    /// Asks for a sidebar-only refresh, skipped while deleting or after close.
    /// </summary>
    private Task RefreshContactsAsync()
    {
        if (deleting || windowClosed)
            return Task.CompletedTask;
        return windowRefresh.Request(MainRefreshKind.ContactsOnly);
    }

    /// <summary>Selects the right pane and the menus that go with it.</summary>
    private void Show(Screen screen, MainWindowSnapshot? snapshot = null)
    {
        // changed is computed before shown is overwritten. It gates the setup below, so repeated
        // full refreshes on the same pane do not rerun that setup.
        var changed = screen != shown;
        shown = screen;
        WelcomePanel.Visibility = Shown(screen == Screen.Welcome);
        MainNav.Visibility = Shown(screen == Screen.Contacts);
        InviteButton.Visibility = Shown(screen == Screen.Contacts);
        AcceptButton.Visibility = Shown(screen == Screen.Contacts);
        NewGroupButton.Visibility = Shown(screen == Screen.Contacts);
        StartAgainScreen.Visibility = Shown(screen is Screen.KeysMissing
            or Screen.UnreadableSave or Screen.SavedByNewerVersion);
        ProfileChoiceScreen.Visibility = Shown(screen == Screen.ProfileNotChosen);
        DeviceCopyScreen.Visibility = Shown(screen == Screen.DeviceCopy);
        DeviceRemovedScreen.Visibility = Shown(screen == Screen.DeviceRemoved);
        RecoveryScreen.Visibility = Shown(screen == Screen.RecoveryKey);
        ServerQuestionScreen.Visibility = Shown(screen == Screen.ServerQuestion);
        if (screen != Screen.RecoveryKey)
        {
            // The words leave the page the moment it does.
            RecoveryScreen.Clear();
        }
        // Leaving the contacts page ends a settings visit and the presence
        // smoothing.
        if (changed && screen != Screen.Contacts)
        {
            // Settings is a section of the contacts page. Leaving the page with settings open ends
            // that visit and sets the nav back to the last content section.
            if (activeNavSection == MainNavSection.Settings)
            {
                SettingsView.Deactivate();
                SetNavSection(lastContentSection);
            }
            ClearPresenceSmoothing();
        }

        // The reminders and the save-words card are redrawn on every call, whether the pane
        // changed or not. Without a snapshot, the card uses the last full refresh's identity and
        // words flag.
        ShowCopyReminder(screen);
        ShowMoveReminder(screen, snapshot?.MoveUnsettled ?? false);
        ShowSaveWordsLaterCard(screen, snapshot?.Identity ?? lastIdentity, snapshot?.HoldsRecoveryWords ?? lastHoldsRecoveryWords);
        if (!changed)
        {
            // The same page still repaints the sidebar's lists.
            if (screen == Screen.Contacts && snapshot?.Lists is { } contactLists)
                ApplyContactsSnapshot(contactLists, snapshot.UpdateNeeded);
            return;
        }

        // One-time setup of a newly shown pane. The profile, recovery and server panes need an
        // open client and stay unset without one.
        if (screen is Screen.KeysMissing or Screen.UnreadableSave or Screen.SavedByNewerVersion)
        {
            StartAgainScreen.Show(screen);
        }
        else if (screen == Screen.ProfileNotChosen && client is { } profileCore)
        {
            ProfileChoiceScreen.Show(profileCore, message: null);
        }
        else if (screen == Screen.RecoveryKey && client is { } recoveryCore)
        {
            ShowRecoveryKey(recoveryCore);
        }
        else if (screen == Screen.ServerQuestion && client is { } onboardingCore)
        {
            // showingOwnServerSteps picks the own-server steps over the plain server question.
            if (showingOwnServerSteps)
                ServerQuestionScreen.ShowOwnSteps(onboardingCore);
            else
                ServerQuestionScreen.Show(onboardingCore, choosingServersAgain);
        }

        // The sidebar's contents load with the contacts page.
        if (screen == Screen.Contacts && snapshot?.Identity is not null &&
            snapshot.Lists is { } sidebarLists)
        {
            ApplyContactsSnapshot(sidebarLists, snapshot.UpdateNeeded);
        }
    }

    /// <summary>
    /// Maps a flag to Visible or Collapsed; a Collapsed element takes no layout space.
    /// </summary>
    private static Visibility Shown(bool on) =>
        on ? Visibility.Visible : Visibility.Collapsed;
}

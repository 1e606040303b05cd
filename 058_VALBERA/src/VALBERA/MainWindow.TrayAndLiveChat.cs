/*
 * Runs the main window's work outside the chat list: notification passes against the core, network
 * watching, an ordered teardown of the core, the choice of what closing the window means (hide to
 * tray, confirm leaving a live chat, or quit), and the live chat session with its one-second timer
 * and pop-out windows. Shared fields such as client, windowClosed, liveChat and shutdown are read
 * again after each await, so when the core is swapped or the window closes mid-call, the
 * continuation returns instead of touching old state. Teardown goes through CloseCoreAsync, which
 * stops live chat, watchers and the event loop and drains background native calls before passing
 * the core to ProfileErasure.CloseCore. Quitting goes through BeginQuit, which removes the
 * system-event handlers and the tray before the shutdown gate takes over.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Markup;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation.Collections;
using Windows.Graphics;
using WinRT.Interop;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class MainWindow : Window, IComponentConnector
{
    /// <summary>
    /// Win32 values used by Show and BringToFront: the extended-style index and the no-activate
    /// bit, the virtual-screen origin and size metric indices, the bottom-of-z-order handle, the
    /// SetWindowPos flags and the restore command for ShowWindow.
    /// </summary>
    private const int GwlExStyle = -20;
    private const int WsExNoActivate = 0x08000000;
    private const int SmXVirtualScreen = 76;
    private const int SmYVirtualScreen = 77;
    private const int SmCxVirtualScreen = 78;
    private const int SmCyVirtualScreen = 79;
    private const nint HwndBottom = 1;
    private const uint SwpNoSize = 0x0001;
    private const uint SwpNoActivate = 0x0010;
    private const uint SwpShowWindow = 0x0040;
    private const int SwRestore = 9;

    // The window calls of user32 that WinUI's AppWindow does not offer. The program is x64 only,
    // where the Ptr forms of the window-long calls are exported by these names.
    [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")]
    private static extern nint GetWindowLongPtr(nint window, int index);

    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")]
    private static extern nint SetWindowLongPtr(nint window, int index, nint value);

    /// <summary>
    /// Show reads the virtual-screen origin and size through this, so the position spans every
    /// monitor.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern int GetSystemMetrics(int index);

    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(nint window, nint insertAfter, int x, int y, int width, int height, uint flags);

    /// <summary>
    /// BringToFront calls this to find out whether the window is minimized before it activates the
    /// window.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool IsIconic(nint window);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(nint window, int command);

    [DllImport("user32.dll")]
    private static extern bool SetForegroundWindow(nint window);

    [DllImport("user32.dll")]
    private static extern uint GetDpiForWindow(nint window);

    /// <summary>
    /// Keeps only one notices pass in flight; a request made while a pass is
    /// running makes it run once more afterwards.
    /// </summary>
    private async Task RunNoticesLoopAsync(Client core)
    {
        // The finally clears noticesRunning on every exit path, including the early returns and
        // the disposed-core return, so a later request is not blocked by a loop that has already
        // ended.
        try
        {
            do
            {
                // The flag is cleared before the pass. A request that arrives during this pass
                // sets it again, and the while condition then runs exactly one more pass, however
                // many requests came in.
                noticesAgain = false;
                IReadOnlyList<OwnNotice> stateNotices;
                try
                {
                    // A replaced core or a closed window ends the loop before any work is done.
                    if (client != core || windowClosed)
                    {
                        return;
                    }

                    // Snapshot the focused conversation and the focused board on
                    // the UI thread before the background pass runs.
                    (string? inFront, string? boardInFront) = ResolveFocusedConversations();
                    // Both passes treat the user as away when the session lock reports locked or
                    // when the input desktop cannot be reached.
                    bool locked = sessionLock.Locked || !InputDesktop.Reachable();
                    // appSettings is replaced by assignment elsewhere. Holding this reference
                    // keeps both background passes on the same settings, even if they change
                    // mid-pass.
                    AppSettings settingsSnapshot = appSettings;
                    // The core calls run off the UI thread in a fixed order: the conversation
                    // pass, then the board pass, then the read of the state notices that are
                    // handed back here.
                    stateNotices = await Task.Run<IReadOnlyList<OwnNotice>>(async () =>
                    {
                        await notices.Run(core, settingsSnapshot, inFront, locked);
                        await notices.RunBoard(core, settingsSnapshot, boardInFront, locked);
                        return CoreNotices.StateNotices(core);
                    });
                    // Checked again after the await, because the core may have been closed or
                    // replaced while the background pass ran. Own notices are only posted for the
                    // core that produced them.
                    if (client == core && !windowClosed)
                    {
                        await RunOwnNotices(stateNotices);
                    }
                }
                catch (ObjectDisposedException) { return; }
                catch (Exception error)
                {
                    Trace.TraceWarning("Notifications failed: " + error.Message);
                }
            } while (noticesAgain && client == core && !windowClosed);
        }
        finally { noticesRunning = false; }
    }

    /// <summary>
    /// Posts the own-event banners captured since the last pass together with
    /// the state notices of this pass.
    /// </summary>
    private async Task RunOwnNotices(IReadOnlyList<OwnNotice> stateNotices)
    {
        // With no notices service, the captured own events are left queued rather than cleared.
        if (notices == null)
        {
            return;
        }
        // The captured events are copied and then cleared, so each one is handed to RunOwn once.
        // The own events come first in the combined list and the state notices of this pass follow
        // them.
        var captured = ownEventNotices.ToList();
        ownEventNotices.Clear();
        // Read here on the calling thread and passed on as the focused flag.
        bool focused = WindowShowsNotices;
        await notices.RunOwn(captured.Concat(stateNotices).ToList(), appSettings, focused,
            RecordNotified, KeepNotified);
    }

    /// <summary>
    /// Persists one posted own-event tag via the current settings snapshot.
    /// </summary>
    private void RecordNotified(string tag) => SaveNotified(appSettings.WithNotified(tag));

    /// <summary>Persists the notified set directly.</summary>
    private void KeepNotified(IReadOnlyList<string> tags) =>
        SaveNotified(appSettings with { NotifiedNotices = tags });

    /// <summary>
    /// The in-memory settings are replaced before the write. If the save fails, this run still
    /// remembers the tags and does not post them again, but the file keeps the older set.
    /// </summary>
    private void SaveNotified(AppSettings changed)
    {
        appSettings = changed;
        try { AppSettingsFile.Save(Profile.DataDir, appSettings); }
        catch (Exception error)
        {
            Trace.TraceWarning("Could not save the notices already posted: " + error.Message);
        }
    }

    private void WatchNetwork(Client core)
    {
        // Only the current core gets a watcher. A core that was replaced before this runs is left
        // alone.
        if (client != core)
        {
            return;
        }

        // Async callback that tells the core the network changed. A core disposed in the meantime
        // is ignored.
        async Task present()
        {
            try { await core.NetworkChanged(); } catch (ObjectDisposedException) { }
        }

        // The gateway and LAN callbacks go through cas, so they are harmless once the core is
        // disposed. The LAN callback also marshals the connection-lost state of live chat, and any
        // error display, onto the UI thread through the dispatcher.
        var network = new NetworkChanges(
            present,
            SystemNetwork.Read,
            gateway => cas(() => core.SetGateway(gateway)),
            lan =>
            {
                cas(() => core.SetNetworkPresent(lan));
                DispatcherQueue.TryEnqueue(() => liveChat?.SetConnectionLost(!lan));
            },
            null,
            null,
            error => DispatcherQueue.TryEnqueue(() => ShowError(error)));
        // The watcher is started and then wrapped, and the wrapper is kept in networkWatch, which
        // RunCloseCoreAsync disposes during teardown.
        network.Start();
        networkWatch = new WindowsNetworkEvents(network, this);
    }

    /// <summary>
    /// A synchronous call into the core from a network callback: like present() above, a call that
    /// lands after the core was disposed is ignored rather than raised.
    /// </summary>
    private static void cas(Action call)
    {
        try { call(); } catch (ObjectDisposedException) { }
    }

    private async Task ShutDownAsync() => await CloseCoreAsync();

    /// <summary>
    /// Closes the core once; concurrent callers await the same close. A window closed
    /// while its core is still opening waits for that open and closes the core it
    /// delivers.
    /// </summary>
    private async Task CloseCoreAsync()
    {
        // Example: the window closing and a quit both arrive. The first caller starts
        // RunCloseCoreAsync and stores its task, and the second caller finds that task here and
        // awaits it instead of closing again.
        Task? active = closingCore;
        if (active != null)
        {
            await active;
            return;
        }
        Task currentClose = RunCloseCoreAsync();
        closingCore = currentClose;
        // The field is cleared only if it still holds this close, so a newer close stored after
        // this one is not wiped. Once cleared, a later call starts a new close, which returns
        // early when there is no client and no core still opening.
        try { await currentClose; }
        finally { if (ReferenceEquals(closingCore, currentClose)) closingCore = null; }
    }

    private async Task RunCloseCoreAsync()
    {
        // The generation is bumped first, so anything holding the previous openGeneration value
        // sees that this close has happened.
        openGeneration++;
        SettingsView.Deactivate();
        CloseAllPopoutWindows();
        // The client is cleared before anything is stopped, so every client != core check in the
        // loops and callbacks above fails from here on.
        Client? core = client;
        client = null;
        windowRefresh.Invalidate();
        ClearPresenceSmoothing();
        Chat.InvalidateRefresh();
        StopLiveChat();
        networkWatch?.Dispose();
        networkWatch = null;
        relayConditions?.Dispose();
        relayConditions = null;
        systemConditions?.Dispose();
        systemConditions = null;
        relay?.Stop();
        relay = null;
        UpdateTray();
        relayShare = null;
        // The event loop is cancelled and then awaited. Its exception, whether from cancellation
        // or a failure, is dropped because only its completion matters before the core is closed.
        stopEvents?.Cancel();
        if (eventLoop is Task stopping)
        {
            try
            {
                await stopping;
            }
            catch (Exception) { }
        }
        stopEvents = null;
        eventLoop = null;
        // Draining must finish before the core is handed to ProfileErasure.CloseCore below.
        await DrainBackgroundFfiAsync();
        // A window closed while its core is still opening has no client yet. Waiting for the open
        // yields the core so it can be closed here; if the open fails, core stays null and nothing
        // is left to close.
        if (core == null && openingCore is Task<Client> opening)
        {
            openingCore = null;
            try { core = await opening; }
            catch (Exception) { }
        }
        if (core == null)
        {
            return;
        }
        // Stop reports whether a retried open had started. Together with started, this tells
        // CloseCore whether the core had been started.
        bool openStarted = startRetry.Stop();
        if (!windowClosed)
        {
            // The start bar is only shown when the window is still there to show it.
            ShowStartBar();
        }
        await ProfileErasure.CloseCore(core, started || openStarted);
        started = false;
    }

    private async Task DrainBackgroundFfiAsync()
    {
        // Finished tasks are pruned first. The capacity adds 3 for the three fixed entries, and
        // the list grows further if CollectPopoutDrainTasks adds more.
        openingSessionTasks.RemoveAll(t => t.IsCompleted);
        // A null noticesTask counts as already finished.
        List<Task> drains = new(openingSessionTasks.Count + 3)
        {
            windowRefresh.InvalidateAndDrainAsync(),
            Chat.InvalidateAndDrainAsync(),
            noticesTask ?? Task.CompletedTask
        };
        drains.AddRange(openingSessionTasks);
        CollectPopoutDrainTasks(drains);
        // The client cannot be disposed while any collected task is still in native code.
        try { await Task.WhenAll(drains); }
        catch (Exception) { }
        // Both lists are pruned again so they hold only tasks still running after the drain.
        openingSessionTasks.RemoveAll(t => t.IsCompleted);
        retiredPopoutDrains.RemoveAll(t => t.IsCompleted);
    }

    internal void Show()
    {
        // Normally the window is simply activated. Under Profile.NoFocus it is instead shown
        // without activation, at the bottom of the z-order, in the bottom-right corner of the
        // virtual screen.
        if (!Profile.NoFocus)
        {
            Activate();
            return;
        }

        IntPtr window = WindowNative.GetWindowHandle(this);
        IntPtr style = GetWindowLongPtr(window, GwlExStyle);
        // Setting the no-activate bit on the existing extended style keeps the window from taking
        // focus when it is shown or clicked.
        SetWindowLongPtr(window, GwlExStyle, style | WsExNoActivate);
        const int margin = 16;
        // Example: a virtual screen with origin (-1920, 0) and size 3840×1080 gives x = -1920 +
        // 3840 - 16 = 1904 and y = 0 + 1080 - 16 = 1064, so the window's top-left corner sits 16
        // pixels inside the bottom-right corner.
        int x = GetSystemMetrics(SmXVirtualScreen)
            + GetSystemMetrics(SmCxVirtualScreen)
            - margin;
        int y = GetSystemMetrics(SmYVirtualScreen)
            + GetSystemMetrics(SmCyVirtualScreen)
            - margin;
        // The zero width and height are ignored because of SwpNoSize. HwndBottom puts the window
        // behind all others, and SwpNoActivate with SwpShowWindow shows it without focus.
        SetWindowPos(
            window,
            HwndBottom,
            x,
            y,
            0,
            0,
            SwpNoSize | SwpNoActivate | SwpShowWindow);
    }

    private void OnAppWindowClosing(
        Microsoft.UI.Windowing.AppWindow sender,
        Microsoft.UI.Windowing.AppWindowClosingEventArgs args)
    {
        // Once the shutdown gate is ready, the close goes ahead unchanged.
        if (shutdown.ReadyToExit)
        {
            return;
        }
        // While quitting but not yet ready, the close is refused, and the window stays until the
        // exit path closes it.
        if (shutdown.Quitting)
        {
            args.Cancel = true;
            return;
        }
        LiveChatSession? current = liveChat;
        // A local function, so KeepRunning and quitRequested are read when it is called, not when
        // the event starts.
        bool hideToTray() => TrayPolicy.OnClose(appSettings.KeepRunning, quitRequested) == CloseAction.HideToTray;
        // With a live session running, the close is cancelled and the confirmation dialog decides
        // later whether to hide or quit.
        if (current?.HasActiveSession == true)
        {
            args.Cancel = true;
            _ = ConfirmCloseWithActiveLiveChatAsync(hideToTray());
            return;
        }
        // An ended live chat screen is closed before the window hides or quits.
        if (liveChat?.IsScreenOpen == true)
        {
            liveChat!.CloseEndedScreen();
        }
        // The native close is cancelled on both branches. Hiding keeps the process running, and
        // quitting goes through BeginQuit and the shutdown gate.
        if (hideToTray())
        {
            args.Cancel = true;
            sender.Hide();
        }
        else
        {
            args.Cancel = true;
            BeginQuit();
        }
    }

    /// <summary>
    /// A tray left-click: bring the window forward again. `Show()` alone is not
    /// enough — the window can be minimized or already front but behind another
    /// window, and a click on the tray is a command either way.
    /// </summary>
    private void ShowFromTray()
    {
        // A tray click while quitting is ignored, so the window is not brought back during
        // teardown.
        if (!shutdown.Quitting)
        {
            BringToFront();
        }
    }

    private void OnSessionSwitch(object sender, Microsoft.Win32.SessionSwitchEventArgs e)
    {
        // Only lock and unlock are told apart. The lock state is read by each notices pass.
        sessionLock.Changed(e.Reason switch
        {
            Microsoft.Win32.SessionSwitchReason.SessionLock => SessionChange.Lock,
            Microsoft.Win32.SessionSwitchReason.SessionUnlock => SessionChange.Unlock,
            _ => SessionChange.Other
        });
    }

    private void QuitFromTray()
    {
        LiveChatSession? current = liveChat;
        if (current?.HasActiveSession == true)
        {
            // The window is brought forward so the confirmation dialog can be seen. quitRequested
            // is set so that a cancelled confirmation can reset it.
            BringToFront();
            quitRequested = true;
            _ = ConfirmCloseWithActiveLiveChatAsync(hideToTray: false);
            return;
        }
        if (liveChat?.IsScreenOpen == true)
        {
            liveChat!.CloseEndedScreen();
        }
        quitRequested = true;
        BeginQuit();
    }

    /// <summary>
    /// Commits to quitting exactly once: the tray stops pointing at a window
    /// that is about to be torn down, and the shutdown gate takes over.
    /// </summary>
    private void BeginQuit()
    {
        // A second call returns here, so the teardown steps run only once.
        if (shutdown.Quitting)
        {
            return;
        }
        // The order is: pop-outs closed, window hidden if still open, session and power handlers
        // removed, live chat stopped, tray disposed, and only then the quit started. Its task is
        // not awaited.
        CloseAllPopoutWindows();
        if (!windowClosed)
        {
            AppWindow.Hide();
        }
        Microsoft.Win32.SystemEvents.SessionSwitch -= OnSessionSwitch;
        Microsoft.Win32.SystemEvents.PowerModeChanged -= OnLivePowerModeChanged;
        StopLiveChat();
        tray?.Dispose();
        tray = null;
        shutdown.QuitAsync();
    }

    /// <summary>
    /// Closes the window from the UI thread once the exit path is
    /// committed.
    /// </summary>
    private void CloseWindowForExit() =>
        DispatcherQueue.TryEnqueue(() =>
        {
            // Enqueued so Close runs on the UI thread. The windowClosed guard keeps a window that
            // is already closed from being closed again.
            if (!windowClosed) Close();
        });

    // MARK: Keep running

    /// <summary>
    /// The tray's visibility follows the keep-running preference and whether
    /// the relay is serving.
    /// </summary>
    private void UpdateTray()
    {
        // Passive is true only when a relay exists and its settings say to serve.
        bool passive = relay?.Settings.Serve == true;
        tray?.SetVisible(TrayVisibility.IsShown(appSettings.KeepRunning, passive));
    }

    private TrayMenu BuildTrayMenu()
    {
        ServeRelayModel? current = relay;
        // With no relay, the tray shows the Off menu.
        return current == null ? TrayMenu.Off : TrayMenu.For(current.Settings, current.Status);
    }

    private void ApplySettings(AppSettings changed)
    {
        // The settings file and the startup registration are written together inside Run, and both
        // must succeed before anything in memory changes.
        if (!Run(() =>
            {
                AppSettingsFile.Save(Profile.DataDir, changed);
                StartupRegistry.Apply(changed.StartAtLogin, Environment.ProcessPath);
            }))
        {
            return; // saving failed: the toggles stay where they were
        }
        // Only after a successful save do the in-memory settings, the theme and the tray
        // visibility follow the new values.
        appSettings = changed;
        ApplyThemePreference(changed.Theme);
        UpdateTray();
    }

    /// <summary>
    /// Full forward path shared by the tray click and second launches: window
    /// shown, un-minimized and foreground.
    /// </summary>
    private void BringToFront()
    {
        AppWindow.Show();
        // Under Profile.NoFocus the window is shown but not activated, and held notices are told
        // instead.
        if (Profile.NoFocus)
        {
            TellHeldNotices();
            return;
        }
        IntPtr window = WindowNative.GetWindowHandle(this);
        // A minimized window is restored first, then activated and made foreground.
        if (IsIconic(window))
        {
            ShowWindow(window, SwRestore);
        }
        Activate();
        SetForegroundWindow(window);
    }

    private void InitLiveChat(Client core)
    {
        // Any previous session and its timer are torn down first, so at most one session and one
        // timer exist.
        StopLiveChat();
        var control = new ClientLiveChatControl(core);
        // The preferences read appSettings through a lambda at each use, so they always see the
        // latest settings, and they persist through SaveLiveChatNoticeSeen.
        var preferences = new AppSettingsLiveChatNoticePreferences(
            () => appSettings,
            SaveLiveChatNoticeSeen);
        // The notices callback reads client when it fires, not the core passed in here, and does
        // nothing once teardown has cleared client.
        var session = new LiveChatSession(
            control,
            preferences,
            () => CaptureExclusion.Current,
            null,
            () => { var liveClient = client; if (liveClient != null) RunNotices(liveClient); },
            () => new WindowsCallAudioIO(),
            null,
            () => new WindowsCallVideoIO(),
            WindowsCallVideoCodecFactory.Instance);
        // The handler is attached before the session is bound to the screen, the chat view and the
        // pop-outs, so their state changes reach OnLiveChatStateChanged.
        session.Changed += OnLiveChatStateChanged;
        liveChat = session;
        LiveChatScreen.Bind(session);
        Chat.SetLiveChat(session);
        SetPopoutLiveChat(session);
        // A one-second repeating timer that does not run by itself: the gate starts and stops it,
        // and SyncLiveTimer decides which through NeedsTimerTick.
        var timer = DispatcherQueue.CreateTimer();
        timer.Interval = TimeSpan.FromSeconds(1);
        timer.IsRepeating = true;
        // On each tick, session timers advance only during an active session and invites are
        // pruned only when some are open. SyncLiveTimer then stops the timer once nothing needs
        // ticks.
        timer.Tick += (_, _) =>
        {
            if (!windowClosed && liveChat is LiveChatSession active)
            {
                if (active.HasActiveSession)
                {
                    active.TickTimers();
                }
                if (active.HasOpenInvites)
                {
                    active.PruneExpiredInvites();
                }
            }
            SyncLiveTimer();
        };
        liveTimer = timer;
        liveTimerGate = new LiveChatTimerGate(timer.Start, timer.Stop);
        SyncLiveTimer();
    }

    private void SyncLiveTimer()
    {
        // A closed window never needs ticks, whatever the session reports.
        bool required = !windowClosed && liveChat?.NeedsTimerTick == true;
        liveTimerGate?.Sync(required);
    }

    private void StopLiveChat()
    {
        // Both the gate and the timer itself are stopped, so no tick fires once the session is
        // gone.
        liveTimerGate?.Stop();
        liveTimerGate = null;
        if (liveTimer != null)
        {
            liveTimer.Stop();
            liveTimer = null;
        }
        if (liveChat is LiveChatSession session)
        {
            // The handler is detached first, so any Changed raised while the session stops no
            // longer reaches OnLiveChatStateChanged.
            session.Changed -= OnLiveChatStateChanged;
            if (!windowClosed)
            {
                LiveChatScreen.ClearDraft();
            }
            // The core is not told: it is closing or being replaced, and no call may be left
            // running in it. When the window is open, the draft is cleared above and the screen is
            // hidden below.
            session.HandleSuspendOrStop(notifyCore: false);
            session.Dispose();
            liveChat = null;
        }
        // The UI is only unbound while the window exists. Resetting wasLiveScreenOpen keeps the
        // next session from seeing a screen-ended edge left over from this one.
        if (!windowClosed)
        {
            wasLiveScreenOpen = false;
            LiveChatScreen.Bind(null);
            Chat.SetLiveChat(null);
            SetPopoutLiveChat(null);
            LiveChatScreen.Visibility = Visibility.Collapsed;
            SyncChatActive();
        }
    }

    /// <summary>
    /// Same pattern as SaveNotified: memory is updated first, and a failed write is only traced.
    /// </summary>
    private void SaveLiveChatNoticeSeen(AppSettings changed)
    {
        appSettings = changed;
        try
        {
            AppSettingsFile.Save(Profile.DataDir, appSettings);
        }
        catch (Exception error)
        {
            Trace.TraceWarning("Could not save live chat notice flag: " + error.Message);
        }
    }

    private void OnLiveChatStateChanged()
    {
        // The timer is synced even when the window is closed, where it always resolves to not
        // required.
        SyncLiveTimer();
        if (windowClosed)
        {
            return;
        }
        bool open = liveChat?.IsScreenOpen == true;
        // Edge detection: open true then false gives screenEnded true once, and a following false
        // then false gives false, so the refresh below runs once per close of the screen.
        bool screenEnded = wasLiveScreenOpen && !open;
        wasLiveScreenOpen = open;
        LiveChatScreen.Visibility = open ? Visibility.Visible : Visibility.Collapsed;
        SyncChatActive();
        if (screenEnded && liveChat is LiveChatSession back)
        {
            string? openId = Chat.OpenConversationId;
            if (openId != null)
            {
                // Back from a live chat with the conversation still selected: refresh
                // its invites and any sibling session.
                back.RefreshInvitesAsync(openId);
                back.RefreshSiblingSessionAsync(openId);
            }
            // A pop-out may have been the screen-holder; refresh it too.
            RefreshPopoutLiveInvites(back);
        }
    }

    private async void OnStartLiveChatRequested(string conversationId, string conversationTitle)
    {
        await RunStartLiveAsync(conversationId, conversationTitle, null);
    }

    private async void OnStartLiveCallRequested(string conversationId, string conversationTitle, FfiCallMediaKind media)
    {
        await RunStartLiveAsync(conversationId, conversationTitle, media);
    }

    private async Task RunStartLiveAsync(string conversationId, string conversationTitle, FfiCallMediaKind? media)
    {
        // The session is captured so the checks after each await can tell whether it was replaced.
        LiveChatSession? active = liveChat;
        if (active == null)
        {
            return;
        }
        // A media kind starts a call; no media kind requests a live chat.
        PendingLiveStart? pending = media is FfiCallMediaKind kind
            ? await active.StartCallAsync(conversationId, conversationTitle, kind)
            : await active.RequestStartAsync(conversationId, conversationTitle);
        // A null pending means there is nothing to confirm. A replaced session or a closed window
        // drops the request.
        if (pending == null || !ReferenceEquals(liveChat, active) || windowClosed)
        {
            return;
        }
        bool confirmed = await ShowLiveStartDialogAsync(pending);
        // Checked again after the dialog, which may stay open across a teardown.
        if (!ReferenceEquals(liveChat, active) || windowClosed)
        {
            return;
        }
        if (confirmed)
        {
            await active.ConfirmPendingStartAsync();
        }
        else
        {
            active.CancelPendingStart();
        }
    }

    private async Task<bool> ShowLiveStartDialogAsync(PendingLiveStart pending)
    {
        var body = new StackPanel { Spacing = 8 };
        body.Children.Add(new TextBlock { Text = pending.PrimaryMessage, TextWrapping = TextWrapping.Wrap });
        foreach (string note in pending.SecondaryNotes)
        {
            body.Children.Add(new TextBlock
            {
                Text = note,
                TextWrapping = TextWrapping.Wrap,
                FontSize = 12,
                Foreground = ValberaTheme.Brush("TextSecondary", Root.ActualTheme)
            });
        }
        // confirmed is only set by the primary button, so closing the dialog any other way returns
        // false.
        bool confirmed = false;
        var dialog = new ContentDialog
        {
            Title = pending.Title,
            Content = new ScrollViewer { Content = body, MaxHeight = 360 },
            PrimaryButtonText = pending.ConfirmActionLabel,
            CloseButtonText = "Cancel",
            DefaultButton = pending.IsDirectFallback
                ? ContentDialogButton.Close
                : ContentDialogButton.Primary
        };
        dialog.PrimaryButtonClick += (_, _) => confirmed = true;
        await ShowDialog(dialog);
        return confirmed;
    }

    private async void OnJoinLiveInviteRequested(
        string conversationId,
        string conversationTitle,
        LiveInvite invite,
        FfiCallMediaKind? inviteMedia,
        bool audioOnly)
    {
        // Without a live session the request is ignored.
        LiveChatSession? active = liveChat;
        if (active != null)
        {
            await active.JoinAsync(conversationId, conversationTitle, invite, inviteMedia, audioOnly);
        }
    }

    private async void OnDeclineLiveInviteRequested(string conversationId, LiveInvite invite)
    {
        LiveChatSession? active = liveChat;
        if (active != null)
        {
            await active.DeclineInviteAsync(conversationId, invite);
        }
    }

    private async void OnTransferLiveSessionRequested(
        string conversationId,
        string conversationTitle,
        SiblingLiveSession sibling)
    {
        LiveChatSession? active = liveChat;
        if (active != null)
        {
            await active.TransferHereAsync(conversationId, conversationTitle, sibling.SessionId, sibling.Media);
        }
    }

    private async void OnLiveChatLeaveRequested()
    {
        LiveChatSession? active = liveChat;
        // Only an active session can be left. Otherwise the request does nothing.
        if (active == null || !active.HasActiveSession)
        {
            return;
        }
        const string title = "Leave this live chat?";
        const string detail = "Messages here are not saved and will disappear as soon as you leave.";
        const string action = "Leave";
        if (await Confirm(title, detail, action))
        {
            // The draft is cleared before leaving, matching the detail text that messages are not
            // kept.
            LiveChatScreen.ClearDraft();
            await active.LeaveAsync();
        }
    }

    private async void OnLiveChatEndForEveryoneRequested()
    {
        LiveChatSession? active = liveChat;
        if (active == null || !active.HasActiveSession)
        {
            return;
        }
        const string title = "End live chat for everyone?";
        const string detail = "All messages will disappear immediately for everyone in this live chat.";
        const string action = "End for everyone";
        if (await Confirm(title, detail, action))
        {
            LiveChatScreen.ClearDraft();
            await active.EndForEveryoneAsync();
        }
    }

    private async Task ConfirmCloseWithActiveLiveChatAsync(bool hideToTray)
    {
        // The guard blocks a second dialog while one is open, and returns when there is no live
        // session to confirm.
        if (confirmingLiveClose
            || liveChat is not LiveChatSession active
            || active.Session is not LiveSessionInfo current)
        {
            return;
        }
        confirmingLiveClose = true;
        try
        {
            const string leaveTitle = "Leave this live chat?";
            const string leaveDetail = "Messages here are not saved and will disappear as soon as you leave.";
            const string leaveAction = "Leave";
            const string hostTitle = "End live chat for everyone?";
            const string hostDetail = "All messages will disappear immediately for everyone in this live chat.";
            const string hostAction = "End for everyone";
            // An originator whose chat is still ringing ends it without asking. Other originators
            // get the end-for-everyone prompt, and everyone else gets the leave prompt.
            bool confirmed = current.Role == LiveRole.Originator && current.Phase == LivePhase.Ringing
                ? true
                : current.Role == LiveRole.Originator
                    ? await Confirm(hostTitle, hostDetail, hostAction)
                    : await Confirm(leaveTitle, leaveDetail, leaveAction);
            // A cancel resets quitRequested, so a later window close follows the keep-running
            // preference again.
            if (!confirmed || windowClosed)
            {
                quitRequested = false;
                return;
            }
            LiveChatScreen.ClearDraft();
            if (current.Role == LiveRole.Originator)
            {
                await active.EndForEveryoneAsync();
            }
            else
            {
                await active.LeaveAsync();
            }
            // The window may close while leaving or ending is awaited. Then there is nothing left
            // to hide or quit from here.
            if (windowClosed)
            {
                return;
            }
            if (hideToTray)
            {
                AppWindow.Hide();
                return;
            }
            BeginQuit();
        }
        finally
        {
            confirmingLiveClose = false;
        }
    }

    private void OnLivePowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
    {
        // Only entering suspend matters here. Resume and other modes are ignored.
        if (e.Mode != Microsoft.Win32.PowerModes.Suspend)
        {
            return;
        }
        // Enqueued onto the UI thread. Unlike StopLiveChat, the core is notified here because it
        // stays open across the suspend.
        DispatcherQueue.TryEnqueue(() =>
        {
            if (!windowClosed)
            {
                LiveChatScreen.ClearDraft();
            }
            liveChat?.HandleSuspendOrStop(notifyCore: true);
        });
    }
    private async Task PopOutRowAsync(ChatRow row)
    {
        Client? core = client;
        if (core == null || windowClosed || shutdown.Quitting)
        {
            return;
        }
        // A pop-out already open for this row is only brought forward.
        if (popoutWindows.TryGetByRowKey(row.Key, out ConversationWindow? existing))
        {
            existing!.BringToFront();
            return;
        }
        // False means an open for this key is already in flight, so a repeated click does not open
        // twice.
        if (!popoutWindows.BeginOpening(row.Key))
        {
            return;
        }
        // The pop-out generation and the core are captured, so a result that arrives after
        // pop-outs were reset or the core changed is discarded.
        long gen = popoutGeneration;
        Task<ChatSession> openTask = ChatRow.OpenAsync(core, row);
        // Tracking the task lets DrainBackgroundFfiAsync wait for it before the core is closed.
        TrackOpeningSession(openTask);
        try
        {
            ChatSession session = await openTask;
            // A stale or late result releases the opening key, so a later attempt can start again.
            if (gen != popoutGeneration || !ReferenceEquals(client, core) || windowClosed || shutdown.Quitting)
            {
                popoutWindows.CancelOpening(row.Key);
                return;
            }
            AttachOrFocusPopout(
                core,
                row.Key,
                session,
                GroupConversationTab.Chat,
                null);
        }
        catch (Exception error)
        {
            // The key is released on failure. The error is only shown if the pop-out would still
            // have been valid.
            popoutWindows.CancelOpening(row.Key);
            if (gen == popoutGeneration && ReferenceEquals(client, core)
                && !windowClosed && !shutdown.Quitting)
            {
                ShowError(error);
            }
        }
    }

    private async Task PopOutSessionAsync(ChatSession current)
    {
        Client? core = client;
        if (core == null || windowClosed || shutdown.Quitting || current.IsDeleted)
        {
            return;
        }
        string id = current.Conversation.Id;
        // Pop-outs open on the tab the parent is showing; background opens
        // leave the pop-out on Chat.
        GroupConversationTab initialTab = Chat.OpenConversationId == id
            ? Chat.SelectedTab
            : GroupConversationTab.Chat;
        if (popoutWindows.TryGetByConversationId(id, out ConversationWindow? existing))
        {
            existing!.SelectTab(initialTab, null);
            existing.BringToFront();
            return;
        }
        string? rowKey = ChatRowState.KeyFor(current.Conversation);
        // Conversations without a row key get an "id:"-prefixed key, so they still share the
        // opening and pop-out bookkeeping.
        string openingKey = rowKey ?? "id:" + id;
        if (!popoutWindows.BeginOpening(openingKey))
        {
            return;
        }
        long gen = popoutGeneration;
        // Groups and non-contact conversations are opened on a background thread. A contact
        // conversation goes through ChatSession.Open.
        Task<ChatSession> openTask = current.IsGroup
            ? Task.Run(() => ChatSession.OpenGroup(core, id))
            : (current.Contact is Contact c
                ? ChatSession.Open(core, c.Id)
                : Task.Run(() => ChatSession.OpenConversation(core, id)));
        TrackOpeningSession(openTask);
        try
        {
            ChatSession session = await openTask;
            if (gen != popoutGeneration || !ReferenceEquals(client, core) || windowClosed || shutdown.Quitting)
            {
                popoutWindows.CancelOpening(openingKey);
                return;
            }
            AttachOrFocusPopout(
                core,
                openingKey,
                session,
                initialTab,
                null);
        }
        catch (Exception error)
        {
            popoutWindows.CancelOpening(openingKey);
            if (gen == popoutGeneration && ReferenceEquals(client, core)
                && !windowClosed && !shutdown.Quitting)
            {
                ShowError(error);
            }
        }
    }

    private void TrackOpeningSession(Task openTask)
    {
        // Finished tasks are pruned before the new one is added, so the list holds only opens that
        // may still be in native code.
        openingSessionTasks.RemoveAll(t => t.IsCompleted);
        openingSessionTasks.Add(openTask);
    }
}

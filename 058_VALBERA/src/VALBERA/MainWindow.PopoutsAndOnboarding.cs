/*
 * Manages conversation pop-out windows and the welcome, recovery and device-state surfaces of the
 * main window. A pop-out is registered in popoutWindows before it is wired to the main window.
 * Events, settings, theme, contact and live-chat changes are then sent to each window in
 * popoutWindows.Snapshot(). When a pop-out closes, its InvalidateAndDrainAsync task is kept in
 * retiredPopoutDrains so a later teardown can wait for it. The onboarding and recovery handlers
 * run dialogs and check windowClosed, shutdown.Quitting, or whether client still equals the
 * captured core after each await, dropping work whose window or runtime has gone.
 */
using Microsoft.UI.Windowing;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Imaging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Windows.System;
using WinRT.Interop;
using System.IO;
using System.Runtime.InteropServices;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class MainWindow : Window
{

    /// <summary>
    /// A hand-off conversation's own window, opening or open.
    /// </summary>
    private void AttachOrFocusPopout(
        Client core,
        string? rowKey,
        ChatSession session,
        GroupConversationTab initialTab,
        string? initialBoardPostId)
    {
        // The conversation id is the roster key: if a window already shows this conversation, it
        // is reused and no second window is built.
        var conversationId = session.Conversation.Id;
        if (popoutWindows.TryGetByConversationId(conversationId, out var existing))
        {
            // A non-null rowKey marks an opening begun for a row; it is cancelled because the
            // existing window serves the request instead.
            if (rowKey is not null)
            {
                popoutWindows.CancelOpening(rowKey);
            }
            existing!.SelectTab(initialTab, initialBoardPostId);
            existing.BringToFront();
            return;
        }
        // A new window takes the main window's theme at construction; later theme changes reach it
        // through ApplyThemeToPopouts.
        var window = new ConversationWindow(
            core,
            session,
            deleter,
            relayShare,
            liveChat,
            ((FrameworkElement)Root).RequestedTheme,
            Profile.NoFocus,
            initialTab,
            initialBoardPostId);
        // Registration comes only after construction, so another opening may have claimed the
        // conversation in between; the result names the window that owns it.
        var result = popoutWindows.FinishOpening(rowKey, conversationId, window);
        if (!result.Registered)
        {
            // Close never shows; the active owner's window, already open, is brought up.
            window.CloseSafely();
            result.ActiveWindow.SelectTab(initialTab, initialBoardPostId);
            result.ActiveWindow.BringToFront();
            return;
        }
        // Handlers are attached only after registration succeeded, so a duplicate window that was
        // discarded above never reaches the main window.
        window.WindowClosed += closedId =>
        {
            // Removal comes before ClearUnusedLiveInvites, which clears invites only when neither
            // the main chat nor any registered pop-out still shows this conversation.
            popoutWindows.Remove(closedId);
            ClearUnusedLiveInvites(closedId);
            // Completed drains are pruned on each close, so the list holds only drains still
            // running plus the one added next.
            retiredPopoutDrains.RemoveAll(t => t.IsCompleted);
            retiredPopoutDrains.Add(window.InvalidateAndDrainAsync());
            // The local pins the client that is checked, so the same instance is the one passed to
            // RunNotices.
            var closedClient = client;
            if (closedClient is not null && !windowClosed && !shutdown.Quitting)
            {
                RunNotices(closedClient);
            }
        };
        window.FocusOrVisibilityChanged += () =>
        {
            var activeClient = client;
            if (activeClient is not null && !windowClosed && !shutdown.Quitting)
            {
                RunNotices(activeClient);
            }
        };
        window.ContactsRefreshRequested += () =>
        {
            // Every request from a pop-out is ignored once the main window has closed or the app
            // is quitting.
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            RefreshContacts();
            Chat.ContactChanged();
            // The requesting pop-out is skipped; every other open pop-out reconciles its contacts.
            RefreshPopoutContacts(window.ConversationId);
        };
        window.IgnoreChanged += () =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            RefreshContacts();
            Chat.RefreshForIgnoreChange();
            RefreshPopoutIgnoreChanges(window.ConversationId);
        };
        window.SessionDeleted += sender =>
        {
            if (!windowClosed && !shutdown.Quitting)
            {
                OnSessionDeleted(sender);
            }
        };
        window.NoticesRequested += () =>
        {
            var activeClient = client;
            if (activeClient is not null && !windowClosed && !shutdown.Quitting)
            {
                RunNotices(activeClient);
            }
        };
        window.DeleteConversationRequested += conversation =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            // The main window is raised first, then the request goes to the same handler the main
            // window uses for it.
            BringToFront();
            OnDeleteConversation(conversation);
        };
        window.DeleteContactRequested += contact =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            BringToFront();
            OnDeleteContact(contact);
        };
        window.StartLiveChatRequested += (id, title) =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            BringToFront();
            OnStartLiveChatRequested(id, title);
        };
        window.StartLiveCallRequested += (id, title, kind) =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            BringToFront();
            OnStartLiveCallRequested(id, title, kind);
        };
        window.JoinLiveInviteRequested += (id, title, invite, kind, audioOnly) =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            BringToFront();
            OnJoinLiveInviteRequested(id, title, invite, kind, audioOnly);
        };
        window.DeclineLiveInviteRequested += (id, invite) =>
        {
            // Declining an invite runs without raising the main window, unlike the other live-chat
            // requests.
            if (!windowClosed && !shutdown.Quitting)
            {
                OnDeclineLiveInviteRequested(id, invite);
            }
        };
        window.TransferLiveSessionRequested += (id, title, sibling) =>
        {
            if (windowClosed || shutdown.Quitting)
            {
                return;
            }
            BringToFront();
            OnTransferLiveSessionRequested(id, title, sibling);
        };
        // The window is shown last, once every handler above is attached.
        window.ShowWindow();
    }

    /// <summary>The active client's events also go to open pop-outs;
    /// each one keeps its own conversation's state current.</summary>
    private void HandleEventInPopouts(Event next)
    {
        // Each open pop-out receives every event and decides for itself whether it concerns its
        // conversation.
        foreach (var window in popoutWindows.Snapshot())
        {
            window.Handle(next);
        }
    }

    /// <summary>Settings flips markdown display; every pop-out is told.</summary>
    private void RefreshPopoutMarkdownSettings()
    {
        foreach (var window in popoutWindows.Snapshot())
        {
            window.RefreshMarkdownSetting();
        }
    }

    /// <summary>
    /// Open pop-outs are updated here; windows opened later read the theme from Root when they are
    /// built.
    /// </summary>
    private void ApplyThemeToPopouts(ElementTheme theme)
    {
        foreach (var window in popoutWindows.Snapshot())
        {
            window.ApplyTheme(theme);
        }
    }

    /// <summary>Contacts may have changed: every pop-out
    /// other than the excluded one reconciles.</summary>
    private void RefreshPopoutContacts(string? excludingConversationId = null)
    {
        // Ids are compared as strings; with the default null, every window with a non-null id is
        // refreshed.
        foreach (var window in popoutWindows.Snapshot())
        {
            if (window.ConversationId != excludingConversationId)
            {
                window.ContactChanged();
            }
        }
    }

    private void RefreshPopoutIgnoreChanges(string? excludingConversationId = null)
    {
        foreach (var window in popoutWindows.Snapshot())
        {
            if (window.ConversationId != excludingConversationId)
            {
                window.RefreshForIgnoreChange();
            }
        }
    }

    private void ClearUnusedLiveInvites(string conversationId)
    {
        // Invites stay while the conversation is open in the main chat or in any pop-out; with no
        // live chat session, nothing is cleared.
        if (Chat.OpenConversationId == conversationId
            || popoutWindows.TryGetByConversationId(conversationId, out _))
        {
            return;
        }
        liveChat?.ClearInvites(conversationId);
    }

    private void SetPopoutLiveChat(LiveChatSession? value)
    {
        foreach (var window in popoutWindows.Snapshot())
        {
            window.SetLiveChat(value);
        }
    }

    /// <summary>
    /// Both refreshes are started for each open conversation without being awaited, and their
    /// results are discarded.
    /// </summary>
    private void RefreshPopoutLiveInvites(LiveChatSession active)
    {
        foreach (var window in popoutWindows.Snapshot())
        {
            _ = active.RefreshInvitesAsync(window.ConversationId);
            _ = active.RefreshSiblingSessionAsync(window.ConversationId);
        }
    }

    private void ClosePopoutForConversation(string conversationId)
    {
        if (popoutWindows.TryGetByConversationId(conversationId, out var window))
        {
            window!.CloseSafely();
        }
    }

    private bool TryFocusPopoutForNotification(
        string conversationId,
        GroupConversationTab tab,
        string? postId)
    {
        // False tells the caller no pop-out shows this conversation; otherwise that window
        // switches to the tab and post and comes to the front.
        if (!popoutWindows.TryGetByConversationId(conversationId, out var window))
        {
            return false;
        }
        window!.SelectTab(tab, postId);
        window.BringToFront();
        return true;
    }

    /// <summary>The main window's facts for the platform-neutral dismissal decision.</summary>
    private PopoutFocusState MainFocusState()
    {
        // Once the main window has closed, the default state reports nothing visible, active or
        // focused.
        if (windowClosed)
        {
            return default;
        }
        // The main window counts as showing chat only when it is visible, not on Settings, and no
        // live chat screen is open; the pattern is also true when liveChat is null.
        return new PopoutFocusState(
            AppWindow.IsVisible
                && liveChat is not { IsScreenOpen: true }
                && activeNavSection != MainNavSection.Settings,
            windowActive,
            IsMinimized(),
            Chat.FocusedConversationId,
            Chat.FocusedBoardConversationId);
    }

    private (string? Chat, string? Board) ResolveFocusedConversations()
    {
        // Main-window and pop-out focus are merged into one focused chat id and one focused board
        // id.
        var popouts = popoutWindows.Snapshot().Select(w => w.FocusState);
        return PopoutFocusResolver.Resolve(MainFocusState(), popouts);
    }

    /// <summary>The roster is removed in one guarded step: invalidate each open
    /// conversation, retain its drain, and close it.</summary>
    private void CloseAllPopoutWindows()
    {
        // popoutGeneration is incremented before the roster empties; Clear returns the removed
        // windows, and each is drained and closed after the roster is already empty.
        popoutGeneration++;
        var closing = popoutWindows.Clear();
        retiredPopoutDrains.RemoveAll(t => t.IsCompleted);
        foreach (var window in closing)
        {
            retiredPopoutDrains.Add(window.InvalidateAndDrainAsync());
            window.CloseSafely();
        }
    }

    /// <summary>Hand the pop-outs' drains (closed ones retained, open ones now asked)
    /// to an operation that must wait them out.</summary>
    private void CollectPopoutDrainTasks(List<Task> tasks)
    {
        // Drains of already-closed windows are included along with fresh drains requested from
        // every open window, so the caller can await both sets together.
        retiredPopoutDrains.RemoveAll(t => t.IsCompleted);
        tasks.AddRange(retiredPopoutDrains);
        foreach (var window in popoutWindows.Snapshot())
        {
            tasks.Add(window.InvalidateAndDrainAsync());
        }
    }

    private void ShowRecoveryKey(Client core)
    {
        // A null result means there are no words to show, so setup is marked done and the screen
        // refreshes instead of opening the recovery screen.
        var columns = recoverySetup.Columns(core.RecoveryWords);
        if (columns is null)
        {
            // Nothing to show.
            recoverySetup.Done();
            Refresh();
            return;
        }
        var words = columns;
        RecoveryScreen.Show(words, core.HoldsRecoveryWords());
    }

    private void OnRecoveryKept()
    {
        recoverySetup.Done();
        Refresh();
    }

    private void ShowMoveReminder(Screen screen, bool moveUnsettled)
    {
        // The reminder appears only on the Contacts screen during an unsettled move; when hidden,
        // its message is emptied.
        var show = screen == Screen.Contacts && moveUnsettled;
        MoveBar.Message = show
            ? "Your move to a new phone is not finished. Until it finishes, or you say that device is gone, this PC doesn't add contacts or start conversations, and links no device."
            : "";
        MoveBar.IsOpen = show;
    }

    private void OnMoveGiveUp(object sender, RoutedEventArgs e)
    {
        var core = client;
        if (core is null)
        {
            return;
        }
        // On success the screen refreshes and any root-key notice is shown; on failure the
        // returned words appear in the error bar titled "Not done".
        GiveUpMove.Ask(
            MoveGiveUpButton,
            core,
            notice =>
            {
                Refresh();
                ShowRootKeyNotice(core, notice);
            },
            words =>
            {
                ErrorBar.Title = "Not done";
                ErrorBar.Message = words;
                ErrorBar.IsOpen = true;
            });
    }

    private void ShowCopyReminder(Screen screen)
    {
        // The copy reminder needs both the Contacts screen and a recorded lastCopy; in every other
        // case the bar is closed.
        if (screen == Screen.Contacts && lastCopy is { } copy)
        {
            CopyBar.Message = ScreenWording.DeviceCopyReminder(copy);
            CopyBar.IsOpen = true;
        }
        else
        {
            CopyBar.IsOpen = false;
        }
    }

    private void SayDeviceNews(Client core, Event news)
    {
        // The three device events add an alert and then redraw the alert bar; UpdateNeeded opens
        // the update bar and returns without touching the alerts; any other event is ignored.
        switch (news)
        {
            case Event.UnknownDeviceCertificate unknown:
                deviceAlerts.Add(LinkWording.UnknownDeviceCertificate(unknown.DeviceId));
                break;
            case Event.DeviceDeclaredGone declaredGone:
                deviceAlerts.Add(RestoreWording.DeviceSignedOut(declaredGone.DeviceId));
                break;
            case Event.GoneDeviceConnected goneConnected:
                deviceAlerts.Add(LinkWording.GoneDeviceConnected(goneConnected.DeviceId));
                break;
            case Event.UpdateNeeded:
                ApplyUpdateNotice(true);
                return;
            default:
                return;
        }
        ShowDeviceAlerts();
    }

    /// <summary>Why the device card exists: a device this account doesn't
    /// recognise, one declared gone, or a gone device that connected.</summary>
    private void ShowDeviceAlerts()
    {
        // The bar shows the combined alert text and opens only while at least one alert remains.
        DeviceAlertBar.Message = deviceAlerts.Message();
        DeviceAlertBar.IsOpen = deviceAlerts.Any;
    }

    private void OnDeviceAlertsClosed(InfoBar sender, InfoBarClosedEventArgs args)
    {
        deviceAlerts.Dismiss();
    }

    private void ApplyUpdateNotice(bool updateNeeded)
    {
        // The message text is fixed; only the open state follows the argument.
        UpdateBar.Message = "Update VALBERA. A newer version of VALBERA sent something this version can't read, so some conversations may not update until you update the app.";
        UpdateBar.IsOpen = updateNeeded;
    }

    private void OnWelcomeNameChanged(object sender, TextChangedEventArgs e)
    {
        // Any edit to the name clears an earlier creation error.
        WelcomeProblem.Clear();
    }

    private async void OnPrivacyAdvanced(object sender, RoutedEventArgs e)
    {
        var dialog = new PrivacyAdvancedDialog(welcomeServerChoice);
        await ShowDialog(dialog);
        // The dialog may stay up while the window closes, so nothing is written back after that.
        if (windowClosed)
        {
            return;
        }
        // A null SavedChoice means the dialog was dismissed, so the current choice and its note
        // stay as they are.
        if (dialog.SavedChoice is { } saved)
        {
            welcomeServerChoice = saved;
            WelcomeServerNoteText.Text = OnboardingWording.WelcomeServerNote(welcomeServerChoice);
        }
    }

    private async void OnLinkOrRecover(object sender, RoutedEventArgs e)
    {
        var core = client;
        if (core is null)
        {
            return;
        }
        // Zero means the dialog closed through Cancel; the buttons set 1 for link or 2 for recover
        // before hiding the dialog.
        var choice = 0;
        var dialog = new ContentDialog
        {
            Title = "Link a device or recover",
            CloseButtonText = "Cancel",
            DefaultButton = ContentDialogButton.Close,
        };
        var linkButton = new Button { Content = "Link to an existing device", HorizontalAlignment = HorizontalAlignment.Stretch };
        AutomationProperties.SetAutomationId(linkButton, "use-existing-identity");
        linkButton.Click += (_, _) =>
        {
            choice = 1;
            dialog.Hide();
        };
        var recoverButton = new Button { Content = "Recover with 24 words", HorizontalAlignment = HorizontalAlignment.Stretch };
        AutomationProperties.SetAutomationId(recoverButton, "recover-with-words");
        recoverButton.Click += (_, _) =>
        {
            choice = 2;
            dialog.Hide();
        };
        dialog.Content = new StackPanel
        {
            Spacing = (double)Application.Current.Resources["ValberaSpace2"],
            MinWidth = 320,
            Children = { linkButton, recoverButton },
        };
        await ShowDialog(dialog);
        // If the client was replaced while the dialog was open, the choice belongs to the old
        // runtime and is dropped.
        if (windowClosed || client != core)
        {
            return;
        }
        if (choice == 1)
        {
            await JoinWithLink(null);
        }
        else if (choice == 2)
        {
            await Recover(core, unfinished: false);
        }
    }

    private async Task JoinWithLink(string? link, bool relinking = false)
    {
        var core = client;
        if (core is null)
        {
            return;
        }
        // A handover exists only for a relink and stays in the field while the dialog is open; it
        // is detached and cleared once the dialog closes.
        relinkHandover = relinking ? new EventHandover<Event>() : null;
        var dialog = new JoinLinkDialog(core, link, relinkHandover);
        // A link joined while this PC's device key is no longer on the profile relinks it.
        dialog.Joined += () =>
        {
            // Joining relinks automatically only outside an explicit relink, only when
            // DeviceRemoved reports a removal, and never while quitting.
            if (relinking
                || core.DeviceRemoved() is null
                || shutdown.Quitting)
            {
                return;
            }
            // RelinkDeviceKey is started with Refresh and ShowError as its follow-ups, without
            // awaiting it.
            BoundedUi.FireAndObserve(
                core.RelinkDeviceKey,
                Refresh,
                ShowError);
        };
        await ShowDialog(dialog);
        relinkHandover?.Detach();
        relinkHandover = null;
        Refresh();
    }

    private async void OnGetStarted(object sender, RoutedEventArgs e)
    {
        // The flag stops a second click from creating a second identity while one is in progress.
        if (creatingIdentity || client is not { } core)
        {
            return;
        }
        // Read before the awaits below, so a mid-flight change cannot alter
        // what this identity was asked for.
        var choice = OnboardingWording.EffectiveWelcomeChoice(welcomeServerChoice);
        var created = false;
        // All welcome inputs are disabled so the name and server choice cannot change while the
        // identity is being created.
        creatingIdentity = true;
        GetStartedButton.IsEnabled = false;
        PrivacyAdvancedButton.IsEnabled = false;
        LinkOrRecoverButton.IsEnabled = false;
        WelcomeNameBox.IsEnabled = false;
        WelcomeProblem.Clear();
        try
        {
            var name = WelcomeNameBox.Text.Trim();
            // An empty or all-space name leaves the display name unset.
            if (name.Length > 0)
            {
                core.SetDisplayName(name);
            }
            // The recovery words from creation go to recoverySetup only when the core does not
            // already hold them itself.
            var created_ = core.CreateIdentity();
            if (!core.HoldsRecoveryWords())
            {
                recoverySetup.Created(created_.RecoveryWords);
            }
            created = true;
        }
        catch (Exception err)
        {
            // On failure the problem is shown and the method ends; the finally block still
            // re-enables the inputs.
            WelcomeProblem.Show(err);
            return;
        }
        finally
        {
            creatingIdentity = false;
            // The controls are re-enabled only while the window is still open.
            if (!windowClosed)
            {
                GetStartedButton.IsEnabled = true;
                PrivacyAdvancedButton.IsEnabled = true;
                LinkOrRecoverButton.IsEnabled = true;
                WelcomeNameBox.IsEnabled = true;
            }
        }
        // Server setup continues only after a successful creation, with the window open and the
        // same client still in place.
        if (!created || windowClosed || client != core)
        {
            return;
        }
        await RunAsync(async () =>
        {
            await core.ChooseServers(choice);
            // Choosing Own turns on both own-server flags; any other choice turns both off.
            choosingServersAgain = choice == ServerChoice.Own;
            showingOwnServerSteps = choice == ServerChoice.Own;
            Refresh();
            ShowPendingInvite();
            ShowPendingReadd();
            await StartAsync();
        });
        if (!windowClosed)
        {
            Refresh();
        }
    }

    private void ShowSaveWordsLaterCard(Screen screen, Identity? identity, bool holdsWords)
    {
        // The card appears only on Contacts with a known identity, and then only if RecoveryAccess
        // allows it from the root key, whether the words are held, and the dismissed flag.
        var show = screen == Screen.Contacts
            && identity is not null
            && RecoveryAccess.ShowSaveLaterCard(
                true,
                identity.HoldsRootKey,
                holdsWords,
                appSettings.RecoveryWordsReminderDismissed);
        SaveWordsLaterCard.Visibility = Shown(show);
        // A hidden card also loses its note, so an old note does not return when the card is shown
        // again.
        if (!show)
        {
            SaveWordsLaterNoteText.Text = "";
            SaveWordsLaterNoteText.Visibility = Visibility.Collapsed;
        }
    }

    private async void OnSaveWordsLaterSave(object sender, RoutedEventArgs e)
    {
        // The flag stops a second verification or dialog from starting while one is running.
        if (showingSavedWords || client is not { } core)
        {
            return;
        }
        showingSavedWords = true;
        SaveWordsLaterSaveButton.IsEnabled = false;
        SaveWordsLaterNoteText.Text = "";
        SaveWordsLaterNoteText.Visibility = Visibility.Collapsed;
        try
        {
            // One check gates the whole dialog, and a cancelled check shows nothing.
            var reveal = RecoveryAccess.Reveal(
                await WindowsHello.Verify(
                    "Show your recovery words",
                    WindowNative.GetWindowHandle(this)));
            // A failed or cancelled check shows only the note RecoveryAccess returns, if there is
            // one, and never opens the dialog.
            if (!reveal.Show)
            {
                if (reveal.Note is { } note && !windowClosed)
                {
                    SaveWordsLaterNoteText.Text = note;
                    SaveWordsLaterNoteText.Visibility = Visibility.Visible;
                }
                return;
            }
            // Verification is awaited, so the window or client may have changed before the words
            // are loaded.
            if (windowClosed || client != core)
            {
                return;
            }
            var dialog = new SaveRecoveryWordsDialog();
            // If the words cannot be loaded, a note is shown and no dialog opens.
            if (!dialog.TryLoad(core))
            {
                if (!windowClosed)
                {
                    SaveWordsLaterNoteText.Text = "The recovery words could not be read. Nothing is shown.";
                    SaveWordsLaterNoteText.Visibility = Visibility.Visible;
                }
                return;
            }
            try
            {
                await ShowDialog(dialog);
            }
            finally
            {
                // Cleared whatever path closed the dialog.
                dialog.Clear();
            }
            // Only a click that wrote the file retires the card. Dismissing is the other way out.
            if (dialog.Saved && !windowClosed && client == core)
            {
                SetRecoveryWordsReminderDismissed(dismissed: true);
            }
        }
        finally
        {
            // The guard and button are restored on every exit path, including the early returns
            // above.
            showingSavedWords = false;
            if (!windowClosed)
            {
                SaveWordsLaterSaveButton.IsEnabled = true;
            }
        }
    }

    private void OnSaveWordsLaterDismiss(object sender, RoutedEventArgs e)
    {
        SetRecoveryWordsReminderDismissed(dismissed: true);
    }

    private void SetRecoveryWordsReminderDismissed(bool dismissed, bool persistWhenMissing = true)
    {
        // Setting the flag to its current value does nothing and writes no file.
        if (appSettings.RecoveryWordsReminderDismissed == dismissed)
        {
            return;
        }
        appSettings = appSettings with { RecoveryWordsReminderDismissed = dismissed };
        // With persistWhenMissing false, the flag is written only if a settings file already
        // exists; the in-memory value changes either way.
        if (persistWhenMissing || File.Exists(Path.Combine(Profile.DataDir, "app-settings.json")))
        {
            try
            {
                AppSettingsFile.Save(Profile.DataDir, appSettings);
            }
            catch (Exception saveErr)
            {
                // A failed save is only traced; the in-memory setting keeps the new value.
                Trace.TraceWarning(
                    "Could not save recovery words reminder flag: " + saveErr.Message);
            }
        }
        if (!windowClosed)
        {
            // The card is re-evaluated from the cached screen, identity and words state.
            ShowSaveWordsLaterCard(shown, lastIdentity, lastHoldsRecoveryWords);
        }
    }

    private void OnKeepDevice()
    {
        // With no client the action does nothing, but the screen still refreshes.
        Run(() => client?.KeepDeviceKey());
        Refresh();
    }

    private void OnRelinkDevice()
    {
        Run(() => client?.RelinkDeviceKey());
        Refresh();
    }

    private async void OnActAsMainDevice()
    {
        // Declining the confirmation leaves the device role unchanged.
        if (!await Confirm(
                "Act as your main device?",
                "Only if your other copy is gone. This device keeps your identity and can link new devices. If the other copy is still in use, both will act as your main device.",
                "Act as my main device"))
        {
            return;
        }
        Run(() => client?.ActAsMainDevice());
        Refresh();
    }

    private async void OnUseLinkToRelink()
    {
        await JoinWithLink(null, relinking: true);
    }

    private void OnDismissDeviceRemoved()
    {
        // Only the flag changes here; Refresh then redraws the screen.
        removedDismissed = true;
        Refresh();
    }

    private void OnDecideLater()
    {
        copyPutOff = true;
        Refresh();
    }

    private void OnReviewCopy(object sender, RoutedEventArgs e)
    {
        copyPutOff = false;
        Refresh();
    }

    private async Task DeclareWithWords(Client core, string deviceId)
    {
        var dialog = new DeclareWithWordsDialog(core, deviceId);
        await ShowDialog(dialog);
        Refresh();
        // A dialog that produced no notice is passed as RootKeyNotice.None.
        ShowRootKeyNotice(core, dialog.Notice ?? RootKeyNotice.None);
    }

    private async Task Recover(Client core, bool unfinished)
    {
        var dialog = new RecoverDialog(core, unfinished);
        await ShowDialog(dialog);
        var finished = dialog.Finished;
        // A null Finished means recovery did not complete, so only the screen refreshes.
        if (finished is null)
        {
            Refresh();
            return;
        }
        // After a finished recovery, setup is marked done, the reminder is dismissed and saved,
        // and the runtime is reopened around the recovered identity.
        recoverySetup.Done();
        SetRecoveryWordsReminderDismissed(dismissed: true);
        await ReopenAsync();
        // If quitting began during the reopen, the result bar is not shown.
        if (shutdown.Quitting)
        {
            return;
        }
        // The error bar is reused here, so its severity is set to informational for this message.
        ErrorBar.Severity = InfoBarSeverity.Informational;
        ErrorBar.Title = "Recover my identity";
        ErrorBar.Message = RecoveryFlow.AfterFinish(finished);
        ErrorBar.IsOpen = true;
    }

    /// <summary>
    /// Lets the runtime go and opens it again around a recovered identity.
    /// </summary>
    private async Task ReopenAsync()
    {
        // deleting stays true for the whole teardown; the finally resets it even if CloseCoreAsync
        // throws or quitting returns early.
        deleting = true;
        try
        {
            await CloseCoreAsync();
            // When the app is quitting, the runtime stays closed and OpenAsync is never reached.
            if (shutdown.Quitting)
            {
                return;
            }
            // The generation moves on and cached identity state is dropped, so nothing from the
            // discarded runtime is reused.
            openGeneration++;
            openKey = null;
            lastIdentity = null;
            lastHoldsRecoveryWords = false;
            Chat.Show(null, GroupConversationTab.Chat, null);
            // The rows belonged to the runtime just discarded. Clearing them
            // fires SelectionChanged, which has to be a no-op rather than a
            // conversation set up again out of nothing.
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
            retirementNotices.Reset();
            UpdateRetirementBars();
            ErrorBar.IsOpen = false;
        }
        finally
        {
            deleting = false;
        }
        // The screen is set to Loading before the runtime opens again.
        shown = Screen.Loading;
        await OpenAsync();
    }

    private void ShowRootKeyNotice(Client core, RootKeyNotice notice)
    {
        // A notice without text shows nothing and leaves the root-key bar as it was.
        var message = RootKeyNotices.Text(notice);
        if (message is null)
        {
            return;
        }
        var recoverButton = new Button { Content = "Recover with my words" };
        // The recover button closes the bar before starting recovery.
        recoverButton.Click += async (_, _) =>
        {
            RootKeyBar.IsOpen = false;
            await Recover(core, unfinished: false);
        };
        RootKeyBar.Title = "Your identity may be compromised";
        RootKeyBar.Message = message;
        var dismissButton = new Button { Content = "Dismiss" };
        dismissButton.Click += (_, _) => RootKeyBar.IsOpen = false;
        // Recovery is the bar's action button, and the dismiss button sits in its content area.
        RootKeyBar.ActionButton = recoverButton;
        RootKeyBar.Content = dismissButton;
        RootKeyBar.IsOpen = true;
    }

    private async Task LinkDevice(Client core)
    {
        // The open dialog is kept in linking while it is shown and cleared once it closes.
        var dialog = linking = new LinkDeviceDialog(
            core,
            () => WindowNative.GetWindowHandle(this));
        await ShowDialog(dialog);
        linking = null;
        Refresh();
        ShowRootKeyNotice(core, dialog.Notice);
    }

    private async Task RemoveEverything()
    {
        var head = client?.Identity();
        // Only an identity that exists and lacks the root key counts as without root key; no
        // client or no identity counts as false.
        var withoutRootKey = head is not null && !head.HoldsRootKey;
        var detail = ProfileErasure.ConfirmationBody(
            Profile.DataDir,
            Profile.KeyService,
            withoutRootKey);
        if (await Confirm(
                "Delete everything on this PC?",
                detail,
                "Delete all data and reset"))
        {
            // The erase step is passed as a delegate, so DeleteProfile decides when to run it.
            await DeleteProfile(() => ProfileErasure.Erase(Profile.DataDir, Profile.KeyService));
        }
    }

    private async void OnProfileChosen(string id)
    {
        var core = client;
        if (core is null)
        {
            return;
        }
        try
        {
            // A stale choice shows the profile list again with a note; any other error is shown
            // and the current runtime is kept.
            core.ChooseProfile(id);
        }
        catch (FfiException.ProfileChoiceStale)
        {
            ProfileChoiceScreen.Show(core, "The profiles changed. Here is the list again.");
            return;
        }
        catch (Exception err)
        {
            ShowError(err);
            return;
        }
        // Only after a successful choice is the runtime closed and opened again, unless quitting
        // started meanwhile.
        await CloseCoreAsync();
        if (shutdown.Quitting)
        {
            return;
        }
        shown = Screen.Loading;
        await OpenAsync();
    }

    private async void OnStartAgain()
    {
        if (await Confirm(
                "Delete everything on this PC?",
                ProfileErasure.StartAgainBody(Profile.DataDir, Profile.KeyService),
                "Delete and start again"))
        {
            // This path uses StartAgain rather than Erase, with its own confirmation text.
            await DeleteProfile(() => ProfileErasure.StartAgain(Profile.DataDir, Profile.KeyService));
        }
    }

}

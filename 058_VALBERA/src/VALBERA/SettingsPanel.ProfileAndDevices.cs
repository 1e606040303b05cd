/*
 * Shows and edits the profile, device, recovery, ignored-people and support sections of the
 * settings panel. Show methods read the core client and set the text and visibility of named XAML
 * elements, and the handlers act on user input. The shared loading flag stops change handlers from
 * treating code-made writes as user edits, and changing disables controls. After any wait, active
 * and openGeneration are checked so late results are dropped once the panel is left. Confirmations
 * use flyouts built in code, and link, recovery and remove-everything requests are raised as
 * events for the host.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Text;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valbera;

public sealed partial class SettingsPanel : UserControl
{

    /// <summary>
    /// The new hold reads CaptureExclusion.Current each time it needs it. OnShowRecovery compares
    /// the hold it captured with wordsScreen, so replacing it here makes any reveal still waiting
    /// on Windows Hello give up.
    /// </summary>
    private void ResetWordsScreenHold()
    {
        wordsScreen.Close();
        wordsScreen = new WordsScreenHold(() => CaptureExclusion.Current);
    }

    /// <summary>
    /// Closes without replacing, so a waiting reveal sees IsClosed and shows nothing.
    /// </summary>
    private void CloseWordsScreenHold() => wordsScreen.Close();

    private void ShowDisplayName()
    {
        if (displayName is null) return;
        // Saves the previous flag and restores it, not false, so a call made while already loading
        // leaves the outer caller's state intact.
        bool quiet = loading;
        loading = true;
        try
        {
            // Refresh returns false when the stored name could not be read. Error, if set, is then
            // shown and the box is left as it was.
            bool loaded = displayName.Refresh();
            // While the user holds unsaved edits, a refresh never overwrites the box. Only the
            // save button and byte note are recomputed.
            if (!displayNameDirty)
            {
                if (loaded)
                {
                    DisplayNameBox.Text = displayName.Current ?? "";
                    DisplayNameProblem.Clear();
                }
                else if (displayName.Error is { } notLoaded) DisplayNameProblem.Show(notLoaded);
                DisplayNameSavedText.Visibility = Visibility.Collapsed;
            }
            UpdateDisplayNameDraftState();
        }
        finally { loading = quiet; }
    }

    private void OnDisplayNameChanged(object sender, TextChangedEventArgs e)
    {
        if (loading || displayName is null) return;
        DisplayNameProblem.Clear();
        // Text equal to the stored name while clean, such as a programmatic echo, leaves the dirty
        // flag and the saved note untouched.
        if (!displayNameDirty && string.Equals(DisplayNameBox.Text, displayName.Current ?? "", StringComparison.Ordinal))
        {
            UpdateDisplayNameDraftState();
            return;
        }
        // Dirty is recomputed by comparison, so undoing an edit clears it. For example, with "Ana"
        // stored, typing "Anab" sets it, and deleting the "b" clears it.
        displayNameDirty = !string.Equals(DisplayNameBox.Text, displayName.Current ?? "", StringComparison.Ordinal);
        DisplayNameSavedText.Visibility = Visibility.Collapsed;
        UpdateDisplayNameDraftState();
    }

    private void OnDisplayNameKeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Enter saves only when the button is enabled, so it follows the same rules as the button.
        // Handled stops the key from being processed further.
        if (e.Key == Windows.System.VirtualKey.Enter && DisplayNameSaveButton.IsEnabled)
        {
            e.Handled = true;
            SaveDisplayName();
        }
    }

    private void OnSaveDisplayName(object sender, RoutedEventArgs e) => SaveDisplayName();

    private void SaveDisplayName()
    {
        // Repeats the CanSave check because this can be reached by Enter as well as by the button.
        if (changing || displayName is null
            || !DisplayNameEditRules.CanSave(DisplayNameBox.Text, displayName.Current)) return;
        DisplayNameProblem.Clear();
        DisplayNameSavedText.Visibility = Visibility.Collapsed;
        // On failure the draft and dirty flag stay as they were, so the user can retry.
        if (!displayName.Save(DisplayNameBox.Text))
        {
            if (displayName.Error is { } failed) DisplayNameProblem.Show(failed);
            return;
        }
        displayNameDirty = false;
        // Writes the stored form back under loading so this write does not mark the box dirty
        // again.
        bool quiet = loading;
        loading = true;
        try { DisplayNameBox.Text = displayName.Current ?? ""; }
        finally { loading = quiet; }
        DisplayNameSavedText.Text = "Display name saved.";
        DisplayNameSavedText.Visibility = Visibility.Visible;
        UpdateDisplayNameDraftState();
        // Other parts of the panel and the host learn of the new name only after a save succeeds.
        RefreshProfileCardAndSummaries();
        DisplayNameChanged?.Invoke();
    }

    private void UpdateDisplayNameDraftState()
    {
        string draft = DisplayNameBox.Text;
        // Recomputed after every change to draft, stored name or the changing flag, since any of
        // these decides the button.
        DisplayNameSaveButton.IsEnabled = !changing && displayName is not null
            && DisplayNameEditRules.CanSave(draft, displayName.Current);
        // A null note hides the byte line. The Warning brush is chosen only when IsOverLimit holds
        // for the draft.
        string? note = DisplayNameEditRules.ByteCountNote(draft);
        DisplayNameBytesText.Text = note ?? "";
        DisplayNameBytesText.Foreground = ValberaTheme.Brush(
            DisplayNameEditRules.IsOverLimit(draft) ? "Warning" : "TextSecondary", ActualTheme);
        DisplayNameBytesText.Visibility = note is null ? Visibility.Collapsed : Visibility.Visible;
    }

    private void ShowDirectDoorbells()
    {
        if (dropboxPush is null) return;
        dropboxPush.RefreshDirectPushDoorbells();
        // While an update is in flight the switch is not overwritten, so the user's pending choice
        // is not flipped back before the request ends.
        if (!dropboxPush.IsUpdatingDirectPushDoorbells)
            DirectDoorbellsSwitch.IsOn = dropboxPush.DirectPushDoorbellsEnabled;
        DirectDoorbellsSwitch.IsEnabled = !changing && !dropboxPush.IsUpdatingDirectPushDoorbells;
    }

    private async void OnDirectDoorbells(object sender, RoutedEventArgs e)
    {
        // The switch also fires this handler when its IsOn is written in code. The loading guard
        // and the equality check on the next line stop those writes from starting a request.
        if (loading || changing || dropboxPush is null || dropboxPush.IsUpdatingDirectPushDoorbells) return;
        bool wanted = DirectDoorbellsSwitch.IsOn;
        if (wanted == dropboxPush.DirectPushDoorbellsEnabled) return;
        DirectDoorbellsProblem.Clear();
        // Disabled for the duration so a second toggle cannot start a request that overlaps the
        // first.
        DirectDoorbellsSwitch.IsEnabled = false;
        try
        {
            bool changed = await dropboxPush.SetDirectPushDoorbellsAsync(wanted);
            // active is checked after the await because the panel may have been left while the
            // request ran.
            if (active && !changed && dropboxPush.Error is { } failed)
                DirectDoorbellsProblem.Show(failed);
        }
        finally
        {
            // Whether the request succeeded, failed or threw, the switch is reset to the real
            // setting. This runs under loading so that reset does not start another change.
            if (active)
            {
                bool quiet = loading;
                loading = true;
                try
                {
                    DirectDoorbellsSwitch.IsOn = dropboxPush.DirectPushDoorbellsEnabled;
                    DirectDoorbellsSwitch.IsEnabled = !changing && !dropboxPush.IsUpdatingDirectPushDoorbells;
                    RefreshProfileCardAndSummaries();
                }
                finally { loading = quiet; }
            }
        }
    }

    private void ShowLinking()
    {
        uniffi.valbera_ffi.Client? core = client;
        if (core is null) return;
        // A null identity counts as not holding the root key.
        bool holds = core.Identity() is { HoldsRootKey: true };
        LinkButton.Visibility = holds ? Visibility.Visible : Visibility.Collapsed;
        LinkNote.Text = holds ? "" : "This device is linked to your identity. Your main device links more devices.";
        LinkNote.Visibility = holds ? Visibility.Collapsed : Visibility.Visible;
    }

    private void OnLinkDevice(object sender, RoutedEventArgs e) => LinkDeviceRequested?.Invoke();

    private void ShowRecovery()
    {
        uniffi.valbera_ffi.Client? core = client;
        if (core is null) return;
        bool held;
        // Any failure to ask the core is treated as holding no words, which selects a note instead
        // of the show button.
        try { held = core.HoldsRecoveryWords(); } catch (Exception) { held = false; }
        // Only the Show entry makes the button visible. Any entry other than Show and Secondary
        // gets the no-TPM text.
        var entry = RecoveryAccess.Entry(core.Identity() is { HoldsRootKey: true }, held);
        ShowRecoveryButton.Visibility = entry == RecoveryEntry.Show
            ? Visibility.Visible : Visibility.Collapsed;
        RecoveryNote.Text = entry switch
        {
            RecoveryEntry.Show => "The 24 words that can end your identity if your master key is lost or stolen. "
                + "Windows Hello checks that it is you before they are shown.",
            RecoveryEntry.Secondary => "Your recovery words are kept on your main device, the one that holds your "
                + "master key. See them in Settings there.",
            _ => "This PC keeps no recovery words: it has no TPM chip to keep them safely, "
                + "so there is nothing to show here.",
        };
    }

    private async void OnShowRecovery(object sender, RoutedEventArgs e)
    {
        if (client is not { } core || windowHandle is not { } handle) return;
        RecoveryMessage.Text = "";
        // Captured before the Windows Hello wait so a reset or close during the prompt can be
        // detected afterwards.
        var hold = wordsScreen;
        // Reveal turns the verification result into a Show flag and an optional note that explains
        // a refusal.
        var reveal = RecoveryAccess.Reveal(await WindowsHello.Verify("Show your recovery words", handle()));
        if (!reveal.Show)
        {
            RecoveryMessage.Text = reveal.Note ?? "";
            return;
        }
        // Shut while the ask was open: do not show the words on a closed screen.
        if (hold.IsClosed || !active || hold != wordsScreen) return;

        // Opened before the words are read. Every later path either releases it here on failure or
        // leaves it open until HideRecoveryWords releases it.
        hold.Open();
        string[]? words = null;
        // Any exception leaves words null. Indexes 0 to 3 then fill the four columns.
        try { words = RecoveryWording.Numbered(core.RecoveryWords()); } catch (Exception) { }
        if (words is null)
        {
            RecoveryMessage.Text = "The recovery words could not be read. Nothing is shown.";
            hold.Release();
            return;
        }
        SettingsColumn1.Text = words[0];
        SettingsColumn2.Text = words[1];
        SettingsColumn3.Text = words[2];
        SettingsColumn4.Text = words[3];
        RecoveryWordsPanel.Visibility = Visibility.Visible;
        RecoveryWordsViewed?.Invoke();
    }

    private void OnHideRecovery(object sender, RoutedEventArgs e) => HideRecoveryWords();

    private void HideRecoveryWords()
    {
        // The words are cleared from the text blocks, not only hidden, before the hold is
        // released.
        SettingsColumn1.Text = ""; SettingsColumn2.Text = ""; SettingsColumn3.Text = "";
        SettingsColumn4.Text = "";
        RecoveryWordsPanel.Visibility = Visibility.Collapsed;
        wordsScreen.Release();
    }

    private void ShowDevices()
    {
        if (client is not { } core) return;
        bool masterDevice = core.Identity() is { HoldsRootKey: true };
        // The current UTC time is passed in so the rows are built against one fixed moment.
        var rows = DeviceList.Rows(core.OwnLinkedDevices(), masterDevice, DateTimeOffset.UtcNow);
        DevicesList.ItemsSource = rows;
        DevicesNone.Visibility = rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        // Only a device that is not the master gets the extra sentence about removal needing the
        // recovery words.
        DevicesNote.Text = masterDevice
            ? "The devices linked to your identity. A name is shown only on the device that linked it. "
              + "A time is when this PC last reached the device, not whether it is on now."
            : "The devices linked to your identity. A name is shown only on the device that linked it. "
              + "A time is when this PC last reached the device, not whether it is on now. Your main "
              + "device, the one that holds your master key, can remove a device. Here it takes your 24 recovery words.";
    }

    // ---- Recovery: declaring a person gone, and finishing with the old identity.

    private void ShowRecoveryState()
    {
        if (client is not { } core) return;
        var state = core.RecoveryState();
        // Kept in a field so OnRecoverClick can tell the host whether a recovery is already under
        // way.
        recoveryUnfinished = RecoveryFlow.IsUnfinished(state);
        RecoverState.Text = RecoveryFlow.State(state) ?? "";

        var people = RecoveryFlow.People(core.PeopleToTell());
        // The list binds only each person's Line text. The panel is hidden when there is nobody to
        // tell.
        PeopleList.ItemsSource = people.Select(person => person.Line).ToList();
        PeoplePanel.Visibility = people.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        FinishOldButton.Visibility = RecoveryFlow.CanFinishOld(state)
            ? Visibility.Visible : Visibility.Collapsed;
    }

    private void OnDeclareWithWords(object sender, RoutedEventArgs e)
        => DeclareWithWordsRequested?.Invoke((string)((Button)sender).Tag);

    private void OnRecoverClick(object sender, RoutedEventArgs e)
        => RecoverRequested?.Invoke(recoveryUnfinished);

    private async void OnFinishOld(object sender, RoutedEventArgs e)
    {
        if (!active || client is not { } core) return;
        // Compared with openGeneration after every wait. Any change means the panel was reopened,
        // and the result is dropped.
        int generation = openGeneration;
        FinishOldMessage.Text = "";
        try
        {
            // FinishOld receives a delete callback that takes a force flag and an ask callback.
            // The ask returns true only if the user confirmed and the same opening of the panel is
            // still showing.
            var outcome = await RecoveryFlow.FinishOld(
                force => DeletedScopes.FinishOldIdentity(core, force),
                async (question, doIt) =>
                {
                    if (!active || generation != openGeneration) return false;
                    return await AskIn(FinishOldButton, question, doIt)
                        && active && generation == openGeneration;
                });
            // The screen may have been left while a flyout was open or a request was running,
            // so neither the message nor the refresh below may land on that page.
            if (!active || generation != openGeneration) return;
            FinishOldMessage.Text = outcome == FinishOutcome.Done
                ? "The old identity was deleted from this PC." : "";
        }
        catch (Exception failure)
        {
            if (!active || generation != openGeneration) return;
            FinishOldMessage.Text = ErrorText.For(failure);
        }
        // Reached after a done outcome, any other outcome, or a shown failure, but never after the
        // panel was left.
        Run(ShowRecoveryState);
    }

    private static Task<bool> AskIn(FrameworkElement anchor, string question, string doIt)
    {
        // Resolved by whichever comes first. OK sets true before Hide raises Closed, so that
        // event's false is ignored. Cancel and light dismiss both give false.
        var answer = new TaskCompletionSource<bool>();
        var flyout = new Flyout();
        var ok = new Button { Content = doIt };
        ok.Click += (_, _) => { answer.TrySetResult(true); flyout.Hide(); };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        flyout.Closed += (_, _) => answer.TrySetResult(false);
        // Focus starts on Cancel so pressing Enter straight away does not confirm.
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        buttons.Children.Add(ok);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = 12, MaxWidth = 360 };
        panel.Children.Add(new TextBlock { Text = question, TextWrapping = TextWrapping.Wrap });
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.ShowAt(anchor);
        return answer.Task;
    }

    private void ShowRootKeyNotice(uniffi.valbera_ffi.RootKeyNotice notice)
    {
        // A null notice text hides both the sentence and the recover button, because the button
        // copies the notice's visibility.
        string? sentence = RootKeyNotices.Text(notice) is { } text
            ? $"Your identity may be compromised. {text}" : null;
        DevicesNotice.Text = sentence ?? "";
        DevicesNotice.Visibility = sentence is null ? Visibility.Collapsed : Visibility.Visible;
        DevicesRecoverButton.Content = "Recover with my words";
        DevicesRecoverButton.Visibility = DevicesNotice.Visibility;
    }

    private void OnDeclareGone(object sender, RoutedEventArgs e)
    {
        if (client is not { } core || windowHandle is not { } getHandle) return;
        var button = (Button)sender;
        // The row button's Tag carries the device id.
        string deviceId = (string)button.Tag;
        var flyout = new Flyout();
        var go = new Button { Content = "Remove" };
        go.Click += async (_, _) =>
        {
            flyout.Hide();
            Problem.Clear();
            Run(() => core.RemoveOwnDevice(deviceId));
            var removed = new HashSet<string>();
            // Reads the pending link requests. A core error leaves the set empty, which is treated
            // as the device having no request.
            try { removed = new HashSet<string>(core.PendingLinkRequests().Select(r => r.DeviceId)); }
            catch (UniffiException) { }
            // A device with no pending link request needs nothing more than a refresh of both
            // lists.
            if (!removed.Contains(deviceId))
            {
                ShowDevices();
                ShowRecoveryState();
                return;
            }
            // TrySecret runs the revoke under the link approval key. It returns false when that
            // cannot be done, which chooses the second message.
            bool taken = await TrySecret("take back the link approval", core.WithLinkApprovalKey,
                () => core.RevokeLink(deviceId));
            // Checked after the await so nothing is drawn on a panel that was left.
            if (!active) return;
            if (taken)
            {
                core.RemoveRejectedLinkDevice(deviceId);
                Problem.Show("If that device has started linking, the device itself must finish or cancel.");
            }
            else
            {
                Problem.Show("This PC needs to start linking again before it can take that back. Start linking, answer, then come back here.");
            }
            ShowDevices();
            ShowRecoveryState();
        };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        buttons.Children.Add(go);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = 12, MaxWidth = 360 };
        panel.Children.Add(new TextBlock { Text = "Remove this device?", FontWeight = FontWeights.SemiBold });
        panel.Children.Add(new TextBlock { Text = DeviceListWording.ConfirmMessage, TextWrapping = TextWrapping.Wrap });
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.ShowAt(button);
    }

    // ---- Ignored --------------------------------------------------------------

    private void ShowIgnored()
    {
        if (client is not { } core) return;
        var rows = core.IgnoredUsers()
            .Select(i => new IgnoredRow(i.UserId, i.Name))
            .ToList();
        IgnoredList.ItemsSource = rows;
        IgnoredNone.Visibility = rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    // A row has no text of its own, so the button would be read aloud as an unlabeled button.
    // The name was stored in the tag when the row was drawn.
    private void OnStopIgnoringLoaded(object sender, RoutedEventArgs e)
    {
        var button = (Button)sender;
        AutomationProperties.SetName(button, "Stop ignoring " + IgnoredName((string)button.Tag));
    }

    /// <summary>
    /// Searches the rows now bound to the list. It falls back to the id itself when no row matches
    /// or the source is not a row list.
    /// </summary>
    private string IgnoredName(string userId) =>
        (IgnoredList.ItemsSource as IEnumerable<IgnoredRow>)?
            .FirstOrDefault(r => r.UserId == userId)?.Name ?? userId;

    private void OnStopIgnoring(object sender, RoutedEventArgs e)
    {
        if (client is not { } core) return;
        var button = (Button)sender;
        string userId = (string)button.Tag;

        var flyout = new Flyout();
        var go = new Button { Content = "Stop ignoring" };
        go.Click += (_, _) =>
        {
            flyout.Hide();
            Problem.Clear();
            // The list is refreshed inside the same Run as the unignore, so it is redrawn right
            // after the change.
            Run(() => { core.UnignoreUser(userId); ShowIgnored(); });
        };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        buttons.Children.Add(go);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = 12, MaxWidth = 360 };
        panel.Children.Add(new TextBlock { Text = IgnoreWording.StopConfirmTitle(IgnoredName(userId)), FontWeight = FontWeights.SemiBold });
        panel.Children.Add(new TextBlock
        {
            Text = "Their messages will show again. VALBERA then tells them that the messages you had hidden "
                + "were delivered, and, once you read the chat, that you read them.",
            TextWrapping = TextWrapping.Wrap
        });
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.ShowAt(button);
    }

    private void OnRemoveEverything(object sender, RoutedEventArgs e) => RemoveEverythingRequested?.Invoke();

    private async void OnCheckUpdates(object sender, RoutedEventArgs e)
    {
        if (!active) return;
        int generation = openGeneration;
        // Disabled until the finally block, so only one check runs from this button at a time.
        CheckUpdates.IsEnabled = false;
        UpdateLink.Visibility = Visibility.Collapsed;
        UpdateResultText.Text = "Checking for updates…";
        using var cancel = new CancellationTokenSource();
        // Published so other code can cancel the check. The finally block clears it only if it
        // still points to this source, so it never wipes a newer one.
        updateCheck = cancel;
        try
        {
            using HttpUpdateSource source = new();
            UpdateResult result = await UpdateCheck.Run(AppVersion.Of(typeof(AppVersion).Assembly), source, cancel.Token);
            if (!active || generation != openGeneration) return;
            UpdateResultText.Text = UpdateWording.Line(result);
            // The link appears only when an update is available and both a build and a URL are
            // present.
            if (result is { State: UpdateState.Available, Latest: { } build, Url: { } url })
            {
                UpdateLink.Content = UpdateWording.DownloadLink(build);
                UpdateLink.NavigateUri = url;
                UpdateLink.Visibility = Visibility.Visible;
            }
        }
        catch (OperationCanceledException) { }
        finally
        {
            if (updateCheck == cancel) updateCheck = null;
            CheckUpdates.IsEnabled = true;
        }
    }

    /// The diagnostics report for this PC.
    private string Report() => DiagnosticsText.ForThisPc(client!.DiagnosticsReport());

    private void OnTellAFriend(object sender, RoutedEventArgs e)
    {
        try
        {
            var data = new Windows.ApplicationModel.DataTransfer.DataPackage();
            data.SetText(tellAMessage);
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(data);
            TellCopied.Text = "Copied. Paste it to a friend";
        }
        catch (Exception failure) { Problem.Show(failure); }
    }

    private void OnCopyDiagnostics(object sender, RoutedEventArgs e)
    {
        if (client is null) return;
        try
        {
            var data = new Windows.ApplicationModel.DataTransfer.DataPackage();
            data.SetText(Report());
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(data);
            CopyDiagnostics.Content = "Copied";
        }
        catch (Exception failure) { Problem.Show(failure); }
    }

    private async void OnSaveDiagnostics(object sender, RoutedEventArgs e)
    {
        if (client is null || XamlRoot is null) return;
        var picker = new Windows.Storage.Pickers.FileSavePicker();
        // The desktop picker needs the window handle, or it cannot be shown.
        WinRT.Interop.InitializeWithWindow.Initialize(picker, windowHandle!());
        picker.FileTypeChoices.Add("Text", new[] { ".txt" });
        picker.SuggestedFileName = "valbera-diagnostics";
        var file = await picker.PickSaveFileAsync();
        // Rechecked after the picker closes because the panel or client may have changed while it
        // was open.
        if (!active || client is null || XamlRoot is null) return;
        try
        {
            if (file is not null)
            {
                // The packaged form of the change-root-state lock must reach this file too,
                // which a path-only core write cannot do for app-private storage.
                ChangeRootState.WithLockedFile(Store.Lock?.File, () =>
                {
                    // ShutDown is checked inside the lock so nothing is written once shutdown has
                    // begun.
                    if (ShutDown) return;
                    // Defers updates by other apps to the file until CompleteUpdatesAsync reports
                    // its status.
                    Windows.Storage.CachedFileManager.DeferUpdates(file);
                    // WithLockedFile takes a synchronous action, so the WinRT write is waited on
                    // here while the lock is held.
                    Windows.Storage.FileIO.WriteTextAsync(file, Report())
                        .AsTask().GetAwaiter().GetResult();
                    // Starts as Incomplete, so a shutdown between the write and the completion
                    // still counts as a failure.
                    Windows.Storage.Provider.FileUpdateStatus status = Windows.Storage.Provider.FileUpdateStatus.Incomplete;
                    if (!ShutDown)
                        status = Windows.Storage.CachedFileManager
                            .CompleteUpdatesAsync(file).AsTask().GetAwaiter().GetResult();
                    // Any status other than Complete becomes an I/O error, which the catch below
                    // shows as a problem.
                    if (status != Windows.Storage.Provider.FileUpdateStatus.Complete) throw new UniffiException.Io();
                });
            }
        }
        catch (Exception failure) { Problem.Show(failure); }
    }
}

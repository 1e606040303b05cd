/*
 * Fills the network, relay, connection and notification parts of the settings panel from the core
 * client and its helper services, and sends each user change back to them. Most changes go through
 * Apply, which marks the panel busy, runs the change, shows any failure under the control it
 * concerns, then reloads the screen from the core. ShowServers computes the two active-server
 * flags that ShowServerStatus and the ephemeral dropbox switch later read, so it must run before
 * them. The loading flag keeps switches set by code from being handled as user changes, and
 * directoryProxyDirty keeps a typed proxy from being overwritten by a reload.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Automation;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class SettingsPanel : UserControl
{
    // Settings. These panels all ask the core what the settings are,
    // and change them through it.

    // Which servers the settings panel offers, by name, in the order the
    // core gives them.
    private void ShowServers()
    {
        var server = client;
        // The client is needed. Without it, nothing on this part of the screen is updated,
        // including the entries list and the status lines.
        if (server is null)
        {
            return;
        }

        // ServerWording.Services is filtered by the core's ProjectService predicate, so accounts
        // keeps that list's order and holds only the services the core reports as on.
        var accounts = ServerWording.Services
            .Where(server.ProjectService).ToList();
        var entries = server.DirectoryEntries();
        var directory = server.DirectoryEnabled();

        var wording = ServerWording.InUse(accounts.Count, entries.Length, directory);
        InUseText.Text = "In use: " + wording;
        NetworkRailSummary.Text = wording;
        var matrix = accounts.Contains(ProjectService.Directory);
        var construct = accounts.Contains(ProjectService.Rendezvous);
        MatrixSwitch.IsOn = matrix;
        ConstructSwitch.IsOn = construct;
        DirectorySwitch.IsOn = directory;
        // The note shows only when the directory is off but something is still configured. For
        // example, directory off with one service on or one entry gives Visible, and directory off
        // with nothing configured gives Collapsed.
        DirectoryOffNote.Visibility = !directory && (accounts.Count > 0 || entries.Length > 0)
            ? Visibility.Visible : Visibility.Collapsed;
        // These two fields are read later by ShowServerStatus, by the dropbox switch rules and by
        // SetBusy, so they must be set before those run.
        hasActiveMatrixServer = ServerWording.HasActiveMatrixServer(directory, matrix, entries);
        hasActiveConstructServer = ServerWording.HasActiveConstructServer(directory, construct, entries);
        // Reload the shared preference after returning from another page,
        // so the Networks page and Settings page cannot disagree.
        if (dropboxPush is not null)
        {
            dropboxPush.RefreshEphemeralDropbox();
            EphemeralDropboxSwitch.IsOn = dropboxPush.EphemeralDropboxEnabled;
            // The switch stays disabled while a change is applying, as well as whenever the
            // dropbox rules refuse a toggle from the current state.
            EphemeralDropboxSwitch.IsEnabled =
                !changing && DropboxPushRules.CanToggleEphemeralDropbox(
                    dropboxPush.EphemeralDropboxEnabled, hasActiveConstructServer);
        }
        EntriesList.ItemsSource = entries;
        EntriesNone.Visibility = entries.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
        // Both calls come last: ShowServerStatus reads the active-server flags set above.
        ShowDirectoryProxy();
        ShowServerStatus();
    }

    // The optional directory proxy.
    private void ShowDirectoryProxy()
    {
        if (directoryProxy is null)
        {
            return;
        }

        directoryProxy.Refresh();
        // While the box holds an unsaved or failed edit, neither the text nor the problem line is
        // replaced, so a reload does not wipe what the user typed or the error about it.
        if (!directoryProxyDirty)
        {
            // A missing saved proxy shows as an empty box.
            DirectoryProxyBox.Text = directoryProxy.SavedProxy ?? "";
            if (directoryProxy.HasReadError && directoryProxy.Error is { } problem)
            {
                DirectoryProxyProblem.Show(problem);
            }
            else
            {
                DirectoryProxyProblem.Clear();
            }
        }
        // Clearing is offered only when the proxy service allows it and no other change is
        // applying.
        DirectoryProxyClear.IsEnabled = !changing && directoryProxy.CanClear;
    }

    // How the lookup and meeting-point servers are doing right now.
    // Reads the core's live status.
    private void ShowServerStatus()
    {
        var server = client;
        if (server is null)
        {
            return;
        }

        // The lines take the active flags from the last ShowServers run, so the wording can tell a
        // server that is in use from one that is configured but unused.
        var status = server.ServerStatus();
        MatrixStatus.Text = ServerWording.Line("Lookup server", status.Directory, hasActiveMatrixServer);
        ConstructStatus.Text = ServerWording.Line("Meeting-point server", status.Rendezvous, hasActiveConstructServer);
    }

    // The relay sections. Their wording is set here, and the relay's status
    // is followed once the relay service exists.
    private void SetUpRelay()
    {
        RelayAsksTitle.Text = "Relay questions";
        RelayAsksNote.Text = "If you say yes, this device uses their computer's relay to be reached. "
            + "The relay sees which devices connect through it and when, never what they say.";
        RelaySharedTitle.Text = "From your contacts";
        RelaySharedNote.Text = "Contacts whose relay you said yes to share these with you. "
            + "A relay a contact stopped sharing stays here, marked, until you remove it.";
        // The contacts' relay lists are followed even when this device has no relay service of its
        // own, because this subscription happens before the relay null check.
        if (relayShare is not null)
        {
            relayShare.Changed += ShowRelayShare;
        }

        if (relay is null)
        {
            return;
        }

        RelayHeading.Text = "Relay";
        RelayServeSwitch.Header = "Serve as a relay";
        RelayServeNote.Text = "A relay lets your phone, and contacts you share it with, reach you "
            + "through this computer. It sees which devices connect through it and when, "
            + "never what they say. Anyone who is given its address learns this computer's "
            + "network address and this device's key.";
        RelayAwakeLine.Text = "Works while this computer is awake.";
        RelayShareQuestion.Text = "Share this relay with your contacts?";
        RelayShareYes.Content = "Share";
        RelayShareNo.Content = "Only my devices";
        RelayKeepRunningQuestion.Text = "Keep VALBERA running in the notification area when the window is closed?";
        RelayKeepYes.Content = "Keep running";
        RelayKeepNo.Content = "Not now";
        RelayClosingNote.Text = "Closing the window stops the relay.";
        RelayShareSwitch.Header = "Share with my contacts";
        RelayShareNote.Text = "Your own devices always use it. Contacts use it only if you share it, and each contact is asked first.";
        RelayMainsSwitch.Header = "Only on mains power";
        RelayUnmeteredSwitch.Header = "Only on a network that is not metered";
        RelayAwakeSwitch.Header = "Keep this computer awake while relaying";
        RelayAwakeNote.Text = "Stops this PC from going to sleep on its own while the relay is serving. "
            + "With this off, a PC that sleeps is not a relay.";
        RelayDailyBox.Header = "Daily total";
        RelayCountsNote.Text = "Carried today is what other people sent through this relay since "
            + "midnight, in either direction. Your own devices are not counted. "
            + "Connections are the ones that carried data. Places held are the devices "
            + "waiting to be reached through this relay, yours included.";
        RelaySplitNote.Text = "Places held by your devices and by your contacts' devices are "
            + "counted apart. Connections are not split: anyone can connect to a device "
            + "that holds a place, so the relay cannot tell whose they are. Nothing says "
            + "which contact.";
        RelayDailyNote.Text = "Counts what other people carry through this relay, in either "
            + "direction, so your data plan sees about twice this. "
            + "Your own devices are never counted.";
        RelayFirewallNote.Text = "The first time VALBERA listens for connections from other computers, "
            + "Windows Defender Firewall may ask whether to allow VALBERA on private networks. "
            + "If you choose Cancel, the relay can't be reached from outside, even when "
            + "your router forwards the port. VALBERA's installer adds no firewall rule, so "
            + "the question appears the first time the relay is turned on.";
        // From here on, each status change from the relay refreshes only the status lines, not the
        // settings switches.
        relay.StatusChanged += ShowRelayStatus;
    }

    private void ShowRelay()
    {
        if (relay is null)
        {
            RelayPanel.Visibility = Visibility.Collapsed;
            return;
        }

        RelayPanel.Visibility = Visibility.Visible;
        // The relay's own state is refreshed before its settings are read, so the switches show
        // current values.
        relay.Refresh();
        var settings = relay.Settings;
        RelayServeSwitch.IsOn = settings.Serve;
        RelayShareSwitch.IsOn = settings.ShareWithContacts;
        RelayMainsSwitch.IsOn = settings.OnlyOnMains;
        RelayUnmeteredSwitch.IsOn = settings.OnlyOnUnmetered;
        RelayAwakeSwitch.IsOn = settings.KeepAwake;
        // The choices and the control that shows them are built together
        // from the same list, so a selected index always matches a choice.
        relayDailyChoices = relay.DailyTotalChoices();
        RelayDailyBox.Items.Clear();
        foreach (var choice in relayDailyChoices)
        {
            RelayDailyBox.Items.Add(RelayWording.DailyTotalChoice(choice));
        }
        RelayDailyBox.SelectedIndex = relayDailyChoices.ToList().IndexOf(settings.DailyTotalGib);
        RelayShareAsk.Visibility = relay.AskingShare ? Visibility.Visible : Visibility.Collapsed;
        RelayKeepRunningAsk.Visibility = relay.AskingKeepRunning ? Visibility.Visible : Visibility.Collapsed;
        RelayClosingNote.Visibility = relay.ClosingStopsRelay ? Visibility.Visible : Visibility.Collapsed;
        // The app settings are refreshed only when a reader was supplied. Otherwise the last copy
        // stays in appSettings.
        if (readAppSettings is not null)
        {
            appSettings = readAppSettings();
        }

        ShowBackgroundSettings();
        ShowRelayStatus();
    }

    // Contacts' relays, and our answers. Each list hides itself when empty.
    private void ShowRelayShare()
    {
        if (relayShare is null)
        {
            return;
        }
        // Each list is bound first and then hidden when it has no entries, so an empty list never
        // leaves an empty heading on screen.
        var asks = relayShare.Asks;
        RelayAsksList.ItemsSource = asks;
        RelayAsksPanel.Visibility = asks.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
        var shared = relayShare.SharedRelays;
        RelaySharedList.ItemsSource = shared;
        RelaySharedPanel.Visibility = shared.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// The Tag cast runs inside the lambda, so a Tag that is not a string fails inside Apply and is
    /// shown under ServeRelayProblem instead of escaping the handler.
    /// </summary>
    private async void OnRelayAskYes(object sender, RoutedEventArgs e)
        => await Apply(() => relayShare!.Answer((string)((Button)sender).Tag, true), ServeRelayProblem);

    private async void OnRelaySharedRemove(object sender, RoutedEventArgs e)
        => await Apply(() =>
        {
            // Remove is called synchronously, and the lambda hands Apply an already completed
            // task.
            relayShare!.Remove((string)((Button)sender).Tag);
            return Task.CompletedTask;
        }, ServeRelayProblem);

    private async void OnRelayAskNo(object sender, RoutedEventArgs e)
        => await Apply(() => relayShare!.Answer((string)((Button)sender).Tag, false), ServeRelayProblem);

    private void ShowRelayStatus()
    {
        if (relay is null)
        {
            return;
        }

        // The state line is always shown. The reach line and the counts are hidden when the
        // wording helpers return null for them.
        RelayStateText.Text = RelayWording.StateLine(relay.Status.State);
        var reach = RelayWording.ReachLine(relay.Status);
        RelayReachText.Text = reach ?? "";
        RelayReachText.Visibility = reach is null ? Visibility.Collapsed : Visibility.Visible;
        var lines = RelayWording.CountRows(relay.Status);
        RelayCountsPanel.Visibility = lines is null ? Visibility.Collapsed : Visibility.Visible;
        // When rows are given, this code expects at least five of them, in the order carried,
        // connections, places, own places and contacts' places.
        if (lines is not null)
        {
            (RelayCarriedLabel.Text, RelayCarriedValue.Text) = lines[0];
            (RelayConnectionsLabel.Text, RelayConnectionsValue.Text) = lines[1];
            (RelayPlacesLabel.Text, RelayPlacesValue.Text) = lines[2];
            (RelayPlacesOwnLabel.Text, RelayPlacesOwnValue.Text) = lines[3];
            (RelayPlacesContactsLabel.Text, RelayPlacesContactsValue.Text) = lines[4];
        }
    }

    /// <summary>
    /// Each relay switch handler sends the switch's new position. When the change fails, Apply's
    /// reload puts the switch back to what the relay reports.
    /// </summary>
    private async void OnRelayServe(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.SetServe(RelayServeSwitch.IsOn), ServeRelayProblem);

    private async void OnRelayShare(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.SetShare(RelayShareSwitch.IsOn), ServeRelayProblem);

    private async void OnRelayMains(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.SetOnlyOnMains(RelayMainsSwitch.IsOn), ServeRelayProblem);

    private async void OnRelayUnmetered(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.SetOnlyOnUnmetered(RelayUnmeteredSwitch.IsOn), ServeRelayProblem);

    private async void OnRelayAwake(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.SetKeepAwake(RelayAwakeSwitch.IsOn), ServeRelayProblem);

    private async void OnRelayDaily(object sender, SelectionChangedEventArgs e)
    {
        // A total the core does not recognise is off the list rather than
        // on it, so only a list entry is ever a value the core gave, and
        // an unrecognised stored total shows as nothing chosen.
        var chosen = RelayDailyBox.SelectedIndex;
        // The bounds check also drops the -1 that ShowRelay sets for a stored total that is not in
        // the list, so nothing is sent for it.
        if (chosen < 0 || chosen >= relayDailyChoices.Count)
        {
            return;
        }
        await Apply(() => relay!.SetDailyTotal(relayDailyChoices[chosen]), ServeRelayProblem);
    }

    /// <summary>
    /// Both answers go through Apply, so the question's visibility is redrawn from
    /// relay.AskingShare by the reload.
    /// </summary>
    private async void OnRelayShareYes(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.AnswerShare(true), ServeRelayProblem);

    private async void OnRelayShareNo(object sender, RoutedEventArgs e)
        => await Apply(() => relay!.AnswerShare(false), ServeRelayProblem);

    private async void OnRelayKeepRunningYes(object sender, RoutedEventArgs e)
        => await Apply(() =>
        {
            // AnswerKeepRunning is called synchronously, and any exception it throws is still
            // caught by Apply.
            relay!.AnswerKeepRunning(true);
            return Task.CompletedTask;
        }, ServeRelayProblem);

    private async void OnRelayKeepRunningNo(object sender, RoutedEventArgs e)
        => await Apply(() =>
        {
            relay!.AnswerKeepRunning(false);
            return Task.CompletedTask;
        }, ServeRelayProblem);

    private void ShowRelays()
    {
        var server = client;
        if (server is null)
        {
            return;
        }

        var relays = server.Relays();
        RelaysList.ItemsSource = relays;
        // The "none" line is the inverse of the list: it is visible only when the core reports
        // zero relays.
        RelaysNone.Visibility = relays.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
    }

    // Connection.

    private void ShowConnection()
    {
        var server = client;
        if (server is null)
        {
            return;
        }

        // Staying on a relay overrides the two address switches. For example, a stored port
        // mapping of true with StayRelayed true shows the switch off and locked, while the stored
        // value is left as it is.
        var relayed = server.StayRelayed();
        StayRelayedSwitch.IsOn = relayed;
        // The note's wording depends on whether any relay is configured.
        StayRelayedNote.Text = ServerWording.StayRelayedInfo(server.Relays().Length != 0);
        PortMappingSwitch.IsOn = server.PortMapping() && !relayed;
        PortMappingSwitch.IsEnabled = !relayed;
        ShareAddressesSwitch.IsOn = server.ShareAddresses() && !relayed;
        ShareAddressesSwitch.IsEnabled = !relayed;
        ShareAddressesStatus.Visibility = relayed ? Visibility.Visible : Visibility.Collapsed;
        ShowPortMappingState();
    }

    private void ShowPortMappingState()
    {
        var server = client;
        if (server is null)
        {
            return;
        }

        // While staying on a relay, the mapping state is replaced by a fixed line and the forward
        // check is hidden whatever its value.
        if (server.StayRelayed())
        {
            PortMappingText.Text = "Off while staying on a relay.";
            ForwardCheckText.Visibility = Visibility.Collapsed;
            return;
        }

        // With mapping turned off, the label for the Off state is shown instead of whatever
        // mapping state the core reports.
        PortMappingText.Text = server.PortMapping()
            ? ServerWording.Label(server.PortMappingState())
            : ServerWording.Label(new PortMappingState.Off());
        // The check is null when mapping is off, and ForwardCheckText's visibility follows check
        // alone.
        var check = server.PortMapping()
            ? ServerWording.Label(server.ForwardCheck()) : null;
        // An Unreachable result gets advice added to its label, because the port may be mapped yet
        // still blocked.
        ForwardCheckText.Text = server.ForwardCheck() == ForwardCheck.Unreachable
            ? check
                  + " Your router may have opened the port while its firewall still blocks "
                  + "incoming connections. Check the router's firewall, or open the port by "
                  + "hand, then restart VALBERA to check again."
            : (check ?? "");
        ForwardCheckText.Visibility = check is null ? Visibility.Collapsed : Visibility.Visible;
    }

    // Apply one change to the core and show the screen again from it.
    // A failure is shown under the control it concerns, when given one,
    // rather than at the foot of the form.
    private async Task Apply(Func<Task> change, WarningLine? where = null)
    {
        // Ignores use while a change is being applied, or after the panel
        // has gone behind another screen while it was.
        if (loading || changing || !active)
        {
            return;
        }

        // The open generation is captured here so that, after the await, the code can tell whether
        // the panel was reopened while the change was running.
        var generation = openGeneration;
        // changing is set before the await, so a second click arriving during it returns at the
        // guard above.
        changing = true;
        SetBusy(true);
        where?.Clear();
        // The general problem line is cleared even when a specific line is given, so no old
        // message stays at the foot of the form.
        Problem.Clear();
        try
        {
            await change();
        }
        catch (Exception error)
        {
            // A failure is shown only if the same opening of the panel is still active, so an
            // error from an earlier visit never appears on a reopened page.
            if (active && generation == openGeneration)
            {
                (where ?? Problem).Show(error);
            }
        }
        finally
        {
            // changing is reset before Reload, because ShowServers and ShowDirectoryProxy enable
            // some controls only when no change is applying.
            changing = false;
            // If the panel is no longer active, this code neither reloads nor unlocks the
            // controls.
            if (active)
            {
                // Read again only when this change came from the open page,
                // then unlock the controls.
                if (generation == openGeneration)
                {
                    Reload();
                }
                SetBusy(false);
            }
        }
    }

    // While a change is applying, none of the controls can run another.
    private void SetBusy(bool busy)
    {
        var server = client;
        // Without a client, no control is locked or unlocked, including those that do not depend
        // on the client.
        if (server is null)
        {
            return;
        }
        // These controls are simply locked or unlocked. The five handled below also depend on
        // other state when they are unlocked.
        foreach (var control in new Control[] { MatrixSwitch, ConstructSwitch,
                                                    DirectorySwitch, EntryAdd,
                                                    DirectoryProxyBox, DirectoryProxySave,
                                                    ChooseAgain, RelayAdd,
                                                    StayRelayedSwitch, EntryBox, RelayBox,
                                                    RemoveButton })
        {
            control.IsEnabled = !busy;
        }
        if (!busy)
        {
            // While staying on a relay, the relay is the address, and the
            // own address mapping, opening a port, and sharing it change
            // nothing, so those switches stop offering to change what
            // would have no effect.
            var stayRelayed = server.StayRelayed();
            PortMappingSwitch.IsEnabled = !stayRelayed;
            ShareAddressesSwitch.IsEnabled = !stayRelayed;
            // On unlock, the dropbox switch uses the same rule as ShowServers, without the
            // changing test, because changing is already false by then.
            EphemeralDropboxSwitch.IsEnabled =
                dropboxPush is not null
                && DropboxPushRules.CanToggleEphemeralDropbox(
                    dropboxPush.EphemeralDropboxEnabled, hasActiveConstructServer);
            // The doorbells switch stays locked while the dropbox helper is still updating them.
            DirectDoorbellsSwitch.IsEnabled =
                dropboxPush is not null && !dropboxPush.IsUpdatingDirectPushDoorbells;
            DirectoryProxyClear.IsEnabled = directoryProxy is not null && directoryProxy.CanClear;
        }
        else
        {
            PortMappingSwitch.IsEnabled = false;
            ShareAddressesSwitch.IsEnabled = false;
            EphemeralDropboxSwitch.IsEnabled = false;
            DirectDoorbellsSwitch.IsEnabled = false;
            DirectoryProxyClear.IsEnabled = false;
        }
        // The display name draft's state is updated after both the lock and the unlock.
        UpdateDisplayNameDraftState();
    }

    private void OnEphemeralDropbox(object sender, RoutedEventArgs e)
    {
        if (loading || changing || dropboxPush is null)
        {
            return;
        }

        var on = EphemeralDropboxSwitch.IsOn;
        // If the switch already matches the stored choice, nothing is sent, which stops a switch
        // set by code from setting the choice again.
        if (on == dropboxPush.EphemeralDropboxEnabled)
        {
            return;
        }

        Problem.Clear();
        // This change does not go through Apply. It runs synchronously and reports a failure on
        // the general problem line only when the helper supplies an error.
        if (!dropboxPush.SetEphemeralDropbox(on, hasActiveConstructServer) && dropboxPush.Error is { } error)
        {
            Problem.Show(error);
        }

        // loading is held while the switch is put back to the stored value, so the Toggled event
        // this raises returns at the guard above. The earlier value is restored instead of false,
        // so an outer loading section stays in force.
        bool previous = loading;
        loading = true;
        try
        {
            EphemeralDropboxSwitch.IsOn = dropboxPush.EphemeralDropboxEnabled;
            EphemeralDropboxSwitch.IsEnabled =
                !changing && DropboxPushRules.CanToggleEphemeralDropbox(
                    dropboxPush.EphemeralDropboxEnabled, hasActiveConstructServer);

            // A saved or reverted choice is reflected on the profile card
            // and the summaries.
            RefreshProfileCardAndSummaries();
        }
        finally
        {
            loading = previous;
        }
    }

    private async void OnProjectService(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        // Each switch names its own service.
        var (service, on) = sender == MatrixSwitch
            ? (ProjectService.Directory, MatrixSwitch.IsOn)
            : (ProjectService.Rendezvous, ConstructSwitch.IsOn);
        await Apply(() => core.SetProjectService(service, on));
    }

    private async void OnDirectoryEnabled(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        await Apply(() => core.SetDirectoryEnabled(DirectorySwitch.IsOn));
    }

    private async void OnStayRelayed(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        await Apply(() => core.SetStayRelayed(StayRelayedSwitch.IsOn));
    }

    private async void OnPortMapping(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        await Apply(() => core.SetPortMapping(PortMappingSwitch.IsOn));
    }

    private async void OnShareAddresses(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        await Apply(() =>
        {
            // SetShareAddresses is called synchronously, and the lambda returns a completed task.
            core.SetShareAddresses(ShareAddressesSwitch.IsOn);
            return Task.CompletedTask;
        });
    }

    private async void OnAddEntry(object sender, RoutedEventArgs e)
    {
        // The text is read before Apply starts, so the value sent is the one present at the click.
        var value = EntryBox.Text;
        if (client is not { } core || string.IsNullOrWhiteSpace(value))
        {
            return;
        }
        await Apply(async () =>
        {
            await ServerLists.AddDirectoryEntry(core, value);
            // The box is cleared only after the add succeeds. If it throws, the typed text stays
            // and the error is shown under EntryProblem.
            EntryBox.Text = "";
        }, EntryProblem);
    }

    // Several removals sit in a list at once, so each button is named for
    // what it removes rather than by its position in the list.
    private void OnRemoveLoaded(object sender, RoutedEventArgs e)
    {
        var remove = (Button)sender;
        // For example, a button tagged with an entry gets the accessible name "Remove " followed
        // by that entry.
        AutomationProperties.SetName(remove, "Remove " + (string)remove.Tag);
    }

    private async void OnRemoveEntry(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        // As with the relay answers, the Tag cast happens inside Apply, so a bad Tag is reported
        // under EntryProblem.
        await Apply(() => ServerLists.RemoveDirectoryEntry(core, (string)((Button)sender).Tag), EntryProblem);
    }

    private async void OnSaveDirectoryProxy(object sender, RoutedEventArgs e)
    {
        if (directoryProxy is null)
        {
            return;
        }
        var proxy = DirectoryProxyBox.Text;
        // Saving blank text when there is nothing to clear is not sent at all. Only the old
        // problem line is cleared.
        if (string.IsNullOrWhiteSpace(proxy) && !directoryProxy.CanClear)
        {
            DirectoryProxyProblem.Clear();
            return;
        }
        await Apply(async () =>
        {
            if (await directoryProxy.SaveAsync(proxy))
            {
                // After a successful save the draft is no longer dirty, so the next reload fills
                // the box from the saved proxy.
                directoryProxyDirty = false;
            }
            else if (directoryProxy.Error is { } error)
            {
                // Marking the draft dirty after a failure keeps both the typed text and this error
                // through the reload that Apply runs next.
                directoryProxyDirty = true;
                DirectoryProxyProblem.Show(error);
            }
        }, DirectoryProxyProblem);
    }

    private async void OnClearDirectoryProxy(object sender, RoutedEventArgs e)
    {
        if (directoryProxy is null)
        {
            return;
        }
        await Apply(async () =>
        {
            // Clearing sets the dirty flag the same way saving does: false on success, true with
            // the error shown on failure.
            if (await directoryProxy.ClearAsync())
            {
                directoryProxyDirty = false;
            }
            else if (directoryProxy.Error is { } error)
            {
                directoryProxyDirty = true;
                DirectoryProxyProblem.Show(error);
            }
        }, DirectoryProxyProblem);
    }

    private async void OnAddRelay(object sender, RoutedEventArgs e)
    {
        var relay = RelayBox.Text;
        if (client is not { } core || string.IsNullOrWhiteSpace(relay))
        {
            return;
        }
        await Apply(async () =>
        {
            // Adding a relay follows the same steps as adding an entry, with its errors under
            // RelayProblem.
            await ServerLists.AddRelay(core, relay);
            RelayBox.Text = "";
        }, RelayProblem);
    }

    private async void OnRemoveRelay(object sender, RoutedEventArgs e)
    {
        if (client is not { } core)
        {
            return;
        }
        // The relay to remove is named by the button's Tag, read inside Apply.
        await Apply(() => ServerLists.RemoveRelay(core, (string)((Button)sender).Tag), RelayProblem);
    }

    // Typing clears the note beside that box, instead of leaving one
    // that was meant for what was typed before.
    private void OnTypedEntry(object sender, TextChangedEventArgs e)
        => EntryProblem.Clear();

    private void OnTypedDirectoryProxy(object sender, TextChangedEventArgs e)
    {
        if (loading)
        {
            // Text set while loading is true does not mark the proxy draft as dirty.
            return;
        }
        directoryProxyDirty = true;
        // Any typing makes the box a draft that reloads leave alone until it is saved or cleared.
        DirectoryProxyProblem.Clear();
    }

    private void OnTypedRelay(object sender, TextChangedEventArgs e)
        => RelayProblem.Clear();

    /// <summary>
    /// If nothing is subscribed to the event, the click does nothing.
    /// </summary>
    private void OnChooseAgain(object sender, RoutedEventArgs e)
        => ChooseServersAgainRequested?.Invoke();

    // ----- Notifications and previews -------------------------------------

    private void OnNotificationsToggled(object sender, RoutedEventArgs e)
    {
        if (loading)
        {
            return;
        }

        // Fresh settings are read when a reader exists, so this change is applied on top of
        // changes made elsewhere. Otherwise the cached copy is used.
        var settings = readAppSettings?.Invoke() ?? appSettings;
        // The with expression changes only the one field and keeps all the others as read.
        Change(settings with
        {
            Notifications = NotificationsSwitch.IsOn,
        });

        // Turning notifications off greys out the preview toggle.
        ShowNotificationSettings();

        RefreshProfileCardAndSummaries();
    }

    private void OnPreviewsToggled(object sender, RoutedEventArgs e)
    {
        if (loading)
        {
            return;
        }

        // The previews change is built the same way, over freshly read settings.
        var settings = readAppSettings?.Invoke() ?? appSettings;
        Change(settings with
        {
            ShowPreviews = PreviewsSwitch.IsOn,
        });
    }

    // Notifying of new board posts is a local notification preference, kept
    // apart from the main Notifications toggle.
    private void OnNotifyNewBoardPostsToggled(object sender, RoutedEventArgs e)
    {
        if (loading || boardNotifications is null)
        {
            return;
        }
        var on = NotifyNewBoardPostsSwitch.IsOn;
        // As with the dropbox switch, a switch that already matches the stored value sends
        // nothing.
        if (on == boardNotifications.Enabled)
        {
            return;
        }

        NotifyNewBoardPostsProblem.Clear();
        // The problem line is shown only when the set fails and the helper has an error to show.
        if (!boardNotifications.SetEnabled(on) && boardNotifications.Error is { } error)
        {
            NotifyNewBoardPostsProblem.Show(error);
        }
        // The switch is set back to the stored value under loading, with the earlier value
        // restored afterwards, so this handler is not run again.
        bool previous = loading;
        loading = true;
        try
        {
            NotifyNewBoardPostsSwitch.IsOn = boardNotifications.Enabled;
        }
        finally
        {
            loading = previous;
        }
    }

    // Preview wording is only meaningful when notifications are on, so the
    // toggle greys out otherwise.
    private void ShowNotificationSettings()
    {
        // Re-read so a change made elsewhere is shown here.
        boardNotifications?.Refresh();
        bool previous = loading;
        // All switches are set under loading, so their Toggled handlers return straight away
        // instead of writing these values back.
        loading = true;
        try
        {
            NotificationsSwitch.IsOn = appSettings.Notifications;
            PreviewsSwitch.IsOn = appSettings.ShowPreviews;
            PreviewsSwitch.IsEnabled = appSettings.Notifications;
            // With no board notification helper, the board posts switch shows off.
            NotifyNewBoardPostsSwitch.IsOn = boardNotifications?.Enabled ?? false;
            // The board posts switch is enabled only while notifications are on, the same as the
            // previews switch.
            NotifyNewBoardPostsSwitch.IsEnabled = appSettings.Notifications;
        }
        finally
        {
            loading = previous;
        }
    }
}

/*
 * Shows the app's settings as a full screen of seven categories: a list picks which detail panel
 * is visible, and each panel is filled from the core Client and from small per-feature models
 * built afresh on each Open. The shell calls Open with the client, the current AppSettings and its
 * callbacks, then passes core events to Handle and calls Deactivate when leaving; the events
 * declared here ask the shell to act in return. A shared loading flag is set whenever code writes
 * to a switch or box, so that control's change handler returns early and only the user's own edits
 * get saved. App settings are changed by copying the owner's latest AppSettings with one field
 * replaced and handing the copy to the owner's callback.
 */
using System;
using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using Windows.ApplicationModel.DataTransfer;

namespace Valbera;

/// Settings as a full screen, not a dialog.
///
/// A dialog fixes its size and traps focus, and both hurt once there are this
/// many settings; changing the theme here would also leave the page behind it
/// half-restyled.
public sealed partial class SettingsPanel : UserControl
{
    /// <summary>
    /// The lambda reads CaptureExclusion.Current each time it is called rather than once here, so
    /// the hold always uses whatever value is current at that moment.
    /// </summary>
    WordsScreenHold wordsScreen = new(() => CaptureExclusion.Current);
    /// <summary>
    /// Empty until Open stores the profile folder; OnCopyDataPath returns without copying while it
    /// is still empty.
    /// </summary>
    string dataDir = "";
    IReadOnlyList<uint?> relayDailyChoices = Array.Empty<uint?>();
    /// <summary>
    /// A placeholder until Open replaces it with the owner's settings; handlers prefer
    /// readAppSettings over this copy whenever that callback is set.
    /// </summary>
    AppSettings appSettings = new(true, false, true, false, null, false, false, null);
    /// <summary>
    /// Computed once per panel; a null result makes SetUpStaticWording collapse the whole Tell a
    /// friend panel.
    /// </summary>
    readonly string tellAMessage = TellAFriend.Message();

    /// <summary>
    /// Writes the two background switches from appSettings with loading set, so the switches'
    /// Toggled handlers return early instead of saving the same values straight back.
    /// </summary>
    void ShowBackgroundSettings()
    {
        // The previous value is restored rather than cleared, because Open already holds loading
        // true around this call and must keep it true until its own finally block.
        var wasLoading = loading;
        loading = true;
        try
        {
            KeepRunningSwitch.IsOn = appSettings.KeepRunning;
            StartAtLoginSwitch.IsOn = appSettings.StartAtLogin;
        }
        finally { loading = wasLoading; }
    }
    /// <summary>
    /// Selects the theme entry whose index AppThemePreference.IndexOf gives for the stored theme;
    /// this works because the constructor added the choices to ThemeBox in that same order.
    /// </summary>
    void ShowThemeSettings()
    {
        var wasLoading = loading;
        loading = true;
        try
        {
            ThemeBox.SelectedIndex = AppThemePreference.IndexOf(appSettings.Theme);
        }
        finally { loading = wasLoading; }
    }
    /// <summary>
    /// Saves a theme the user picked, ignoring selections made by code while loading and picks that
    /// match the stored theme by ordinal comparison.
    /// </summary>
    void OnThemeChanged(object sender, SelectionChangedEventArgs e)
    {
        if (loading) { return; }
        var theme = AppThemePreference.FromIndex(ThemeBox.SelectedIndex);
        if (string.Equals(theme, appSettings.Theme, StringComparison.Ordinal)) { return; }
        // The owner's latest settings are read first, so fields changed elsewhere since Open, such
        // as a tray or login toggle, are kept and not overwritten by this panel's older copy;
        // without a reader the local copy is used instead.
        var current = readAppSettings?.Invoke() ?? appSettings;
        Change(current with { Theme = theme });
        // The Appearance rail summary includes the theme, so it is rebuilt after the change.
        RefreshProfileCardAndSummaries();
    }
    /// <summary>
    /// Refreshes the formatting model before reading it; when there is no model the switch shows
    /// on, matching the default that RefreshProfileCardAndSummaries also assumes.
    /// </summary>
    void ShowChatFormattingSettings()
    {
        markdownSettings?.Refresh();
        var wasLoading = loading;
        loading = true;
        try { FormatMessagesSwitch.IsOn = markdownSettings?.Enabled ?? true; }
        finally { loading = wasLoading; }
    }
    /// <summary>
    /// Tries to save the switch's new state through the formatting model; on failure the model's
    /// error is shown and the switch snaps back to the value the model still holds.
    /// </summary>
    void OnFormatMessagesToggled(object sender, RoutedEventArgs e)
    {
        if (loading || markdownSettings == null) { return; }
        var wanted = FormatMessagesSwitch.IsOn;
        // Setting the switch to the model's value below would fire this handler again; with
        // loading set, and with this equality check, that second call does nothing.
        if (wanted == markdownSettings.Enabled) { return; }
        FormatMessagesProblem.Clear();
        // SetEnabled reports whether the change was saved; an error is shown only when the save
        // failed and the model also holds an error.
        var saved = markdownSettings.SetEnabled(wanted);
        if (!saved && markdownSettings.Error is { } error) { FormatMessagesProblem.Show(error); }
        var wasLoading = loading;
        loading = true;
        // The switch always ends up showing the model's Enabled value, so after a failed save it
        // returns to the old state instead of showing a setting that was never stored.
        try { FormatMessagesSwitch.IsOn = markdownSettings.Enabled; }
        finally { loading = wasLoading; }
        // Summaries and the rendering event follow only a successful save, so listeners never
        // re-render for a change that did not happen.
        if (!saved) { return; }
        RefreshProfileCardAndSummaries();
        MarkdownRenderingChanged?.Invoke();
    }
    /// <summary>
    /// Same pattern as the theme: start from the owner's latest settings, replace only this field,
    /// and hand the copy on.
    /// </summary>
    void OnKeepRunningToggled(object sender, RoutedEventArgs e)
    {
        if (loading) { return; }
        var current = readAppSettings?.Invoke() ?? appSettings;
        Change(current with { KeepRunning = KeepRunningSwitch.IsOn });
    }
    void OnStartAtLoginToggled(object sender, RoutedEventArgs e)
    {
        if (loading) { return; }
        var current = readAppSettings?.Invoke() ?? appSettings;
        Change(current with { StartAtLogin = StartAtLoginSwitch.IsOn });
    }
    /// <summary>
    /// The local copy is updated first, so summaries built from appSettings show the change even
    /// when no callback was given to Open.
    /// </summary>
    void Change(AppSettings changed)
    {
        appSettings = changed;
        changeSettings?.Invoke(changed);
    }
    void OnScanRestoredPhone(object sender, RoutedEventArgs e) => ScanRestoredPhoneRequested?.Invoke();
    void OnUseReadd(object sender, RoutedEventArgs e) => ReaddUseRequested?.Invoke();

    /// <summary>
    /// Categories are labelled before anything else, and theme labels are added in
    /// AppThemePreference.Choices order, which is the order FromIndex and IndexOf rely on.
    /// </summary>
    public SettingsPanel()
    {
        InitializeComponent();
        SetUpCategories();
        foreach (var (_, label) in AppThemePreference.Choices)
        {
            ThemeBox.Items.Add(label);
        }
        // The display name draft state is worked out again whenever the panel's actual light or
        // dark theme changes.
        ActualThemeChanged += (_, _) => UpdateDisplayNameDraftState();
        Loaded += OnPanelLoaded;
        Unloaded += OnPanelUnloaded;
    }

    /// Called by Escape; the shell asks Model to close.
    internal event Action CloseRequested;

    /// Called after the existing server choice has been cleared so setup starts again.
    internal event Action ChooseServersAgainRequested;
    /// Called after the account is removed so the shell can start empty.
    internal event Action RemoveEverythingRequested;
    /// Starts a new device on another phone.
    internal event Action LinkDeviceRequested;
    /// <summary>
    /// Asks the shell to start identity recovery; the flag is passed through as given.
    /// </summary>
    internal event Action<bool> RecoverRequested;
    /// Declares an identity lost and signs its contacts the fresh words.
    internal event Action<string> DeclareWithWordsRequested;
    /// The owner read the words on display.
    internal event Action RecoveryWordsViewed;
    /// Opens accepting a re-add code from a group member.
    internal event Action ReaddUseRequested;
    /// Opens scanning a restored phone's code.
    internal event Action ScanRestoredPhoneRequested;
    /// Chat formatting was turned on or off.
    internal event Action MarkdownRenderingChanged;
    /// <summary>
    /// Raised for the shell when the display name changes.
    /// </summary>
    internal event Action DisplayNameChanged;

    /// <summary>
    /// highContrastSubscribed keeps the handler attached at most once, however many times Loaded
    /// fires, and the draft state is refreshed on every load.
    /// </summary>
    void OnPanelLoaded(object sender, RoutedEventArgs e)
    {
        if (!highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged += UpdateDisplayNameDraftState;
            highContrastSubscribed = true;
        }
        UpdateDisplayNameDraftState();
    }

    /// <summary>
    /// Detaches the high contrast handler when the panel leaves the tree, so that event no longer
    /// calls into a panel that is not shown; the flag lets a later Loaded attach it again.
    /// </summary>
    void OnPanelUnloaded(object sender, RoutedEventArgs e)
    {
        if (!highContrastSubscribed) { return; }
        ValberaTheme.HighContrastChanged -= UpdateDisplayNameDraftState;
        highContrastSubscribed = false;
    }

    // -- lifecycle ----------------------------------------------------------

    internal void Open(Client core, string profileDataDir, Func<nint> getWindowHandle,
        AppSettings currentAppSettings, Action<AppSettings> onSettingsChanged,
        Func<AppSettings> getAppSettings, ServeRelayModel serveRelay, RelayShareModel shareRelay)
    {
        // Handlers from the previous opening's relay models are removed before those models are
        // replaced, so an older model cannot keep updating this panel.
        DetachActiveSubscriptions();
        client = core;
        dataDir = profileDataDir;
        windowHandle = getWindowHandle;
        appSettings = currentAppSettings;
        changeSettings = onSettingsChanged;
        readAppSettings = getAppSettings;
        relay = serveRelay;
        relayShare = shareRelay;
        // Each per-feature model wraps the new client, so nothing read during an earlier opening,
        // perhaps from another client, carries over.
        displayName = new DisplayNameSettingsModel(new ClientDisplayNameControl(core));
        dropboxPush = new DropboxPushSettingsModel(new ClientDropboxPushControl(core));
        directoryProxy = new DirectoryProxySettingsModel(new ClientDirectoryProxyControl(core));
        boardNotifications = new BoardNotificationSettingsModel(new ClientBoardNotificationSettingsControl(core));
        markdownSettings = new MarkdownSettingsModel(new ClientMarkdownSettingsControl(core));
        // Unsaved edits from an earlier opening are forgotten.
        displayNameDirty = false;
        directoryProxyDirty = false;
        ResetWordsScreenHold();
        // openGeneration moves forward on every Open and every Deactivate, so its value tells one
        // opening from the next.
        openGeneration++;
        active = true;
        ResetTransientFeedback();
        SetUpStaticWording(profileDataDir);
        // The four Show methods below all write to controls; they run with loading held true, and
        // each restores that true value when it finishes, so no handler saves anything during the
        // fill.
        loading = true;
        try
        {
            ShowNotificationSettings();
            ShowBackgroundSettings();
            ShowThemeSettings();
            ShowChatFormattingSettings();
        }
        finally { loading = false; }
        // Reload sets loading itself; it runs after the relay setup and reports any failure
        // through Problem.
        SetUpRelay();
        Reload();
        SetBusy(changing);
        // Every opening starts on Account, at the top of its panel.
        CategoryList.SelectedIndex = 0;
        ShowCategory(SettingsCategory.Account);
    }

    /// <summary>
    /// Clears messages, result text and notices left over from an earlier opening, so a new opening
    /// never shows an old error or an old Copied label.
    /// </summary>
    void ResetTransientFeedback()
    {
        Problem.Clear();
        DisplayNameProblem.Clear(); DisplayNameSavedText.Visibility = Visibility.Collapsed;
        DirectDoorbellsProblem.Clear();
        NotifyNewBoardPostsProblem.Clear();
        ServeRelayProblem.Clear();
        EntryProblem.Clear();
        DirectoryProxyProblem.Clear();
        RelayProblem.Clear();
        FormatMessagesProblem.Clear();
        CopyDiagnostics.Content = "Share diagnostics: copy";
        TellCopied.Text = "";
        UpdateResultText.Text = "";
        UpdateLink.Visibility = Visibility.Collapsed;
        DevicesMessage.Text = "";
        DevicesNotice.Text = "";
        DevicesNotice.Visibility = Visibility.Collapsed;
        DevicesRecoverButton.Visibility = Visibility.Collapsed;
        FinishOldMessage.Text = "";
        RecoveryMessage.Text = "";
    }

    /// <summary>
    /// Does nothing unless the panel is open, so calling it twice is harmless. It moves
    /// openGeneration on, cancels and forgets any running update check, hides the recovery words
    /// and drops the relay subscriptions.
    /// </summary>
    internal void Deactivate()
    {
        if (!active) { return; }
        active = false;
        openGeneration++;
        updateCheck?.Cancel();
        updateCheck = null;
        HideRecoveryWords();
        CloseWordsScreenHold();
        DetachActiveSubscriptions();
    }

    /// <summary>
    /// Each removal is skipped while its model is null, which is the case before the first Open.
    /// </summary>
    void DetachActiveSubscriptions()
    {
        if (relayShare != null) { relayShare.Changed -= ShowRelayShare; }
        if (relay != null) { relay.StatusChanged -= ShowRelayStatus; }
    }

    /// <summary>
    /// Sets the seven categories in list order, Account first and Support last; OnCategoryChanged
    /// casts a list index straight to SettingsCategory, so this order must match that enum.
    /// </summary>
    void SetUpCategories()
    {
        SetUpCategory(AccountCategoryItem, AccountRailTitle, AccountRailSummary,
            AccountCategoryHeading, AccountCategorySummary,
            "Account & devices", "Linked devices, restored phones, and ignored users");
        SetUpCategory(NotificationsCategoryItem, NotificationsRailTitle, NotificationsRailSummary,
            NotificationsCategoryHeading, NotificationsCategorySummary,
            "Notifications & delivery", "Alerts, message previews, and wake settings");
        SetUpCategory(NetworkCategoryItem, NetworkRailTitle, NetworkRailSummary,
            NetworkCategoryHeading, NetworkCategorySummary,
            "Network, servers & relays", "Helper servers, offline delivery, relays, and connection");
        SetUpCategory(FilesCategoryItem, FilesRailTitle, FilesRailSummary,
            FilesCategoryHeading, FilesCategorySummary,
            "Files & local storage", "Local cache limits, profile data, and folder sync");
        SetUpCategory(AppearanceCategoryItem, AppearanceRailTitle, AppearanceRailSummary,
            AppearanceCategoryHeading, AppearanceCategorySummary,
            "Appearance & theme", "App theme and message formatting");
        SetUpCategory(RecoveryCategoryItem, RecoveryRailTitle, RecoveryRailSummary,
            RecoveryCategoryHeading, RecoveryCategorySummary,
            "Backup & recovery", "Recovery words, phone backup, and account recovery");
        SetUpCategory(SupportCategoryItem, SupportRailTitle, SupportRailSummary,
            SupportCategoryHeading, SupportCategorySummary,
            "Diagnostics & about", "Version, diagnostics export, updates, and reset");
    }

    /// <summary>
    /// The rail and the detail heading share one title and one summary, and the list item's
    /// automation name and help text take the same strings, so screen readers announce what is on
    /// screen.
    /// </summary>
    static void SetUpCategory(ListViewItem item, TextBlock railTitle, TextBlock railSummary,
        TextBlock heading, TextBlock summary, string titleText, string summaryText)
    {
        railTitle.Text = titleText;
        railSummary.Text = summaryText;
        heading.Text = titleText;
        summary.Text = summaryText;
        AutomationProperties.SetName(item, titleText);
        AutomationProperties.SetHelpText(item, summaryText);
    }

    /// <summary>
    /// Runs on every Open rather than once, because the data path text and the removal note include
    /// the profile folder passed to that Open.
    /// </summary>
    void SetUpStaticWording(string profileDataDir)
    {
        EscReturnsText.Text = "Esc returns";
        ProfileEditButton.Content = "Edit";
        CopyOwnIdButton.Content = "Copy ID";
        CopyDataPathButton.Content = "Copy path";
        ProfileDataPathText.Text = profileDataDir;
        FilesCacheOverviewHeading.Text = "Group file caches";
        FilesCacheOverviewNote.Text = "Each group stores its own encrypted local file cache. Open any group's Files tab to set a per-group cache limit (uncapped by default on desktop).";
        FilesDataFolderHeading.Text = "Local profile folder";
        FolderSyncHeading.Text = "Folder sync";
        FolderSyncSummary.Text = "Optional per-group local folder sync on desktop is planned for a future update.";
        ThemeHeading.Text = "Theme";
        ThemeBox.Header = "App theme";
        ThemeNote.Text = "Choose Light, Dark, or follow Windows. Windows High Contrast always takes precedence when turned on.";
        // The two server switch headers come from ServerWording, so they use the same server names
        // as the rest of the app.
        MatrixSwitch.Header = ServerWording.Label(ProjectService.Directory);
        ConstructSwitch.Header = ServerWording.Label(ProjectService.Rendezvous);
        ChooseAgain.Content = "Change server choice";
        DirectoryExplanation.Text =
            "When your contacts can't be found on the local network or at the addresses you have for them, " +
            "helper servers can help. They store sealed records that only your contacts can read. A server " +
            "sees that a record exists and when it is looked up, never who it belongs to or what it says.";
        EphemeralDropboxSwitch.Header = "Offline message delivery";
        EphemeralDropboxSummary.Text = "Temporarily hold encrypted text messages in memory on your helper server for up to 24 hours so they arrive while phones are asleep or on cellular networks. Media stays direct.";
        DirectDoorbellsSwitch.Header = "Allow contacts to wake this PC";
        DirectDoorbellsSummary.Text = "When you let contacts wake this PC without your own relay, VALBERA's push server temporarily sees the sender's network address, your push token, and when you were woken — never who you are, who your contacts are, or what was sent.";
        AdvancedNetworkTitle.Text = "Advanced network";
        AdvancedNetworkSummary.Text = "Own servers, relays, port forwarding, and addresses";
        AutomationProperties.SetName(AdvancedNetworkExpander, "Advanced network");
        AutomationProperties.SetHelpText(AdvancedNetworkExpander, "Own servers, relays, port forwarding, and addresses");
        RelayDetailsExpander.Header = "Relay details and limits";
        // Every Learn more expander on the page gets the same header.
        foreach (var expander in new[] { DirectDoorbellsLearnMore, EphemeralDropboxLearnMore, DirectoryLearnMore, StayRelayedLearnMore, PortMappingLearnMore, ShareAddressesLearnMore })
        {
            expander.Header = "Learn more";
        }
        EntryHint.Text =
            "Paste an address that looks like libp2p-kad:203.0.113.5:4433/… (Matrix) or " +
            "valbera-construct:203.0.113.5:4433/… (Construct) as the server's owner gave it to you. You can add up to ten.";
        DirectoryProxyHeading.Text = "Directory proxy (SOCKS5)";
        DirectoryProxyBox.Header = "Proxy address";
        DirectoryProxyBox.PlaceholderText = "127.0.0.1:9050";
        DirectoryProxyHint.Text = "Optional literal IP and port (such as 127.0.0.1:9050 or [::1]:9050; no hostnames) for Matrix and Construct directory lookups and publishes only. Fails closed with no DNS leaks if the proxy is unreachable. Does not hide your IP address from direct peers. Leave blank for no proxy.";
        RelayHint.Text =
            "Paste an address that looks like libp2p-relay:203.0.113.5:4433/… as the relay's owner gave it to " +
            "you. A relay sees which devices connect through it and when, never what you say.";
        PortMappingInfoText.Text = "Asks your home router to open a port to this device, so contacts on other networks can reach you directly. A router that agrees opens the port to anyone who has the address. The line under the switch says how far it got. It only helps on Wi-Fi at home.";
        ShareAddressesNote.Text =
            "Sends your device's direct network addresses, only to your contacts and over the encrypted link, " +
            "so they can reach you directly. Turning it on takes effect at the next connection or change of address. " +
            "Turning it off stops future sends, but contacts keep the addresses they already have.";
        DiagnosticsNote.Text =
            "A short log of what the app did recently, with the app and system versions. It holds no messages, keys or invite links, and contact IDs are scrambled. Nothing is sent unless you choose where to share it.";
        // Removing the whole elements is the accessibility answer; an
        // empty link and empty text boxes were still announced.
        TellPanel.Visibility = tellAMessage == null ? Visibility.Collapsed : Visibility.Visible;
        TellButton.Content = "Tell a friend about VALBERA";
        TellNote.Text =
            "Sends a message with the link to install VALBERA. It holds no invite; create one with Invite someone " +
            "when your friend has the app.";
        // The Support rail summary is built from the running assembly's version.
        VersionText.Text = AppVersion.Line();
        SupportRailSummary.Text = SettingsProfileSummary.DiagnosticsBrief(AppVersion.Of(typeof(AppVersion).Assembly));
        IgnoredHeading.Text = "Ignored users";
        IgnoredNote.Text = "Their messages are hidden, and their invites and group adds are refused. They are not told. Your other devices follow this list.";
        IgnoredNone.Text = "Nobody. Ignore someone from their chat or from a group's member list.";
        RecoveryHeading.Text = "Recovery words";
        ShowRecoveryButton.Content = "Show my recovery words";
        HideRecoveryButton.Content = "Hide the words";
        RecoverHeadingText.Text = "Recover my identity";
        RecoverButton.Content = "Recover my identity";
        PeopleHeadingText.Text = "People to tell";
        PeopleNote.Text = "These are your contacts before you recovered. Invite each one from your new identity; a name is ticked when that person accepts.";
        FinishOldButton.Content = "Finish with the old identity";
        GroupsHeading.Text = "Groups";
        GroupsNote.Text = "If someone's copy of a group is out of step and none of the members is their contact, they show you a code. Use it here to add them back.";
        ReaddUseButton.Content = "Use a re-add code";
        DevicesHeading.Text = "Your devices";
        DisplayNameHeading.Text = "Display name";
        DisplayNameBox.PlaceholderText = "Your name";
        AutomationProperties.SetName(DisplayNameBox, "Display name");
        DisplayNameSaveButton.Content = "Save";
        DisplayNameNote.Text = "Shown on this PC and to new contacts you add. People who already have you as a contact keep the name they saved.";
        DevicesNone.Text = "No devices are listed yet.";
        UpdatesHeading.Text = "Updates";
        UpdatesNote.Text =
            "VALBERA never looks for updates by itself. This button reads one small public file about the latest Windows build from " +
            "storage.googleapis.com, only when you press it. It sends nothing about you or your contacts, though that server sees this PC's network address as any web page does. VALBERA downloads and installs nothing: if there is a newer version, you open the link " +
            "and run the installer yourself.";
        CheckUpdates.Content = "Check for updates";
        NotificationsSwitch.Header = "Notifications";
        PreviewsSwitch.Header = "Show message previews";
        PreviewsNoteText.Text =
            "Off: a notification names the contact or group only. On: it also shows the newest " +
            "message, except while this PC is locked.";
        NotifyNewBoardPostsSwitch.Header = "Notify about new board posts";
        NotifyNewBoardPostsNoteText.Text =
            "Off by default. Shows a local notification for new group board posts while VALBERA is running. New posts never wake this PC; comments on your own posts still notify.";
        KeepRunningSwitch.Header = "Keep VALBERA running in the tray when the window is closed";
        StartAtLoginSwitch.Header = "Start VALBERA when I sign in to Windows";
        ChatFormattingHeading.Text = "Chat";
        FormatMessagesSwitch.Header = "Format messages";
        FormatMessagesSummaryText.Text = "Render bold, italics, code, lists, and quotes in chat. Turn off to show plain text.";
        ScanRestoredButton.Content = "Scan a restored phone";
        ScanRestoredNote.Text = "A phone you just restored from a backup shows a code. Scan it here to bring your contacts and conversations to it.";
        RemoveNote.Text = "Deletes your identity, contacts and messages from this PC: the folder " + profileDataDir +
                          " and the keys VALBERA keeps in Windows Credential Manager. It asks first.";
    }

    // -- category navigation ---------------------------------------------------

    void OnCloseSettings(object sender, RoutedEventArgs e) => CloseRequested?.Invoke();

    /// <summary>
    /// Jumps from the profile card to the Account category and selects the whole name, so typing
    /// replaces it straight away.
    /// </summary>
    void OnEditProfile(object sender, RoutedEventArgs e)
    {
        CategoryList.SelectedIndex = 0;
        ShowCategory(SettingsCategory.Account);
        DisplayNameBox.Focus(FocusState.Programmatic);
        DisplayNameBox.SelectAll();
    }

    /// <summary>
    /// Copies the user's own ID as plain text; nothing happens while no ID is known. A clipboard
    /// failure is shown in Problem instead of being thrown.
    /// </summary>
    void OnCopyOwnId(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(ownUserId)) { return; }
        try
        {
            var package = new DataPackage();
            package.SetText(ownUserId);
            Clipboard.SetContent(package);
            // The Copied label stays until RefreshProfileCardAndSummaries sets it back to Copy ID.
            CopyOwnIdButton.Content = "Copied";
        }
        catch (Exception error) { Problem.Show(error); }
    }

    /// <summary>
    /// Same as copying the ID, for the profile folder stored by Open; the Copy path label is set
    /// back only when the next Open rewrites the static wording.
    /// </summary>
    void OnCopyDataPath(object sender, RoutedEventArgs e)
    {
        if (string.IsNullOrEmpty(dataDir)) { return; }
        try
        {
            DataPackage package = new DataPackage();
            package.SetText(dataDir);
            Clipboard.SetContent(package);
            CopyDataPathButton.Content = "Copied";
        }
        catch (Exception error) { Problem.Show(error); }
    }

    /// <summary>
    /// SelectedIndex is -1 when nothing is selected, and anything above 6 is past the seven
    /// categories; both leave the current panel showing.
    /// </summary>
    void OnCategoryChanged(object sender, SelectionChangedEventArgs e)
    {
        var index = CategoryList.SelectedIndex;
        if (index < 0 || index > 6) { return; }
        ShowCategory((SettingsCategory)index);
    }

    /// <summary>
    /// Shows exactly one of the seven panels and scrolls the detail area to its top, with animation
    /// turned off by the last argument, so a new category never opens halfway down.
    /// </summary>
    void ShowCategory(SettingsCategory category)
    {
        AccountPanel.Visibility = category == SettingsCategory.Account ? Visibility.Visible : Visibility.Collapsed;
        NotificationsPanel.Visibility = category == SettingsCategory.Notifications ? Visibility.Visible : Visibility.Collapsed;
        NetworkPanel.Visibility = category == SettingsCategory.Network ? Visibility.Visible : Visibility.Collapsed;
        FilesStoragePanel.Visibility = category == SettingsCategory.Files ? Visibility.Visible : Visibility.Collapsed;
        AppearancePanel.Visibility = category == SettingsCategory.Appearance ? Visibility.Visible : Visibility.Collapsed;
        RecoveryPanel.Visibility = category == SettingsCategory.Recovery ? Visibility.Visible : Visibility.Collapsed;
        SupportPanel.Visibility = category == SettingsCategory.Support ? Visibility.Visible : Visibility.Collapsed;
        DetailScroll.ChangeView(null, 0, null, true);
    }

    // -- model read -------------------------------------------------------

    internal void Handle(Event e)
    {
        // Events that arrive before Open, after Deactivate, or while there is no client are
        // ignored.
        if (!active || client is null) { return; }
        // Only these three events change what the server and port mapping rows show, so only those
        // rows are read again; any failure goes to Problem.
        if (e is Event.ServersChanged or Event.PortMappingChanged or Event.Started)
        {
            Run(() => { ShowServerStatus(); ShowPortMappingState(); });
        }
    }

    /// <summary>
    /// Reads everything the client knows into the panels under loading, so switches set here do not
    /// save themselves. Run catches a failure, which then skips the rest of the list, and loading
    /// is cleared, not restored, when the list ends.
    /// </summary>
    void Reload() => Run(() =>
    {
        if (client is null) { return; }
        loading = true;
        try
        {
            ShowDisplayName();
            ShowServers();
            ShowDirectDoorbells();
            ShowRelays();
            ShowConnection();
            ShowRelay();
            ShowRelayShare();
            ShowIgnored();
            ShowLinking();
            ShowRecovery();
            ShowDevices();
            ShowRecoveryState();
            // Summaries are rebuilt last, after the display name and other values they use have
            // been read.
            RefreshProfileCardAndSummaries();
        }
        finally { loading = false; }
    });

    /// Refreshes profile identity, real integrations, settings, and Support summaries.
    void RefreshProfileCardAndSummaries()
    {
        if (client is not { } core) { return; }
        ownUserId = core.Identity()?.UserId;
        var currentDisplayName = displayName?.Current;
        // One count of active linked devices feeds both the profile card line and the Account rail
        // summary, so the two always agree.
        var linkedCount = SettingsProfileSummary.ActiveDeviceCount(core.OwnLinkedDevices());
        ProfileAvatarText.Text = SettingsProfileSummary.Initials(currentDisplayName, ownUserId);
        // A missing or blank name shows Set your name instead.
        ProfileDisplayNameText.Text = string.IsNullOrWhiteSpace(currentDisplayName) ? "Set your name" : currentDisplayName;
        ProfileShortIdText.Text = SettingsProfileSummary.ShortId(ownUserId);
        CopyOwnIdButton.Content = "Copy ID";
        CopyOwnIdButton.Visibility = string.IsNullOrEmpty(ownUserId) ? Visibility.Collapsed : Visibility.Visible;
        ProfileDevicesText.Text = "· " + SettingsProfileSummary.LinkedDevicesCount(linkedCount);
        AccountRailSummary.Text = SettingsProfileSummary.LinkedDevicesCount(linkedCount);
        // The notifications summary is rebuilt only once the dropbox push model exists; before the
        // first Open the rail keeps its text from SetUpCategories.
        if (dropboxPush is { } dropbox)
        {
            NotificationsRailSummary.Text = SettingsProfileSummary.NotificationsBrief(
                appSettings.Notifications, dropbox.EphemeralDropboxEnabled, dropbox.DirectPushDoorbellsEnabled);
        }
        // Without a formatting model, formatting is counted as on, the same default used by
        // ShowChatFormattingSettings.
        AppearanceRailSummary.Text = SettingsProfileSummary.AppearanceBrief(
            appSettings.Theme, markdownSettings?.Enabled ?? true);
    }

    /// <summary>
    /// Any exception from the given read is shown in Problem instead of reaching the caller, so a
    /// failing read leaves the panel open and usable.
    /// </summary>
    void Run(System.Action read)
    {
        try { read(); }
        catch (Exception error) { Problem.Show(error); }
    }
}

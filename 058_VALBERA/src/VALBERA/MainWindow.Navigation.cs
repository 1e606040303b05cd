/*
 * Handles the main window's switching between the chats, contacts and settings sections, along
 * with the server-choice flow, theme changes, confirmation dialogs and error display. A section
 * change starts either from the user picking a navigation item or from code calling SetNavSection.
 * Both paths end in ApplyNavSection, which swaps panel visibility, opens or deactivates the
 * settings view, remembers the last non-settings section and re-evaluates whether chat is active.
 * The syncingNav flag stops a selection made in code from being applied a second time by the
 * selection handler. Settings panel events are routed back here, so this window performs returns,
 * refreshes and Core actions.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using uniffi.valbera_ffi;
using Windows.Storage.Pickers;
using WinRT.Interop;
using MediaBrush = Microsoft.UI.Xaml.Media.Brush;
using WindowsStream = Windows.Storage.Streams.IRandomAccessStream;

namespace Valbera;

public sealed partial class MainWindow : Window
{
    private void SyncChatActive()
    {
        // Chat counts as active only while the window is active, no live chat screen is open (a
        // null liveChat counts as closed), and settings is not the current section.
        Chat.SetActive(windowActive
            && !(liveChat?.IsScreenOpen ?? false)
            && activeNavSection != MainNavSection.Settings);
    }

    private async Task OnServerChosen(ServerChoice choice)
    {
        // Reads client once into a local, so the null check and the awaited call use the same
        // instance.
        var core = client;
        if (core is null) return;
        await core.ChooseServers(choice);
        // Choosing own servers keeps the server question open and shows the own-server steps; any
        // other choice clears both flags before Refresh rebuilds the screen.
        choosingServersAgain = choice == ServerChoice.Own;
        showingOwnServerSteps = choice == ServerChoice.Own;
        Refresh();
    }

    private void OnServerQuestionOver()
    {
        // Clears both flags so the next Refresh shows neither the server question nor the
        // own-server steps.
        choosingServersAgain = false;
        showingOwnServerSteps = false;
        Refresh();
    }

    // MARK: - Settings

    /// Wire what the settings panel asks of its host. The panel renders and
    /// raises; this window decides.
    private void WireSettingsPanel()
    {
        SettingsView.CloseRequested += () => ReturnFromSettings();
        SettingsView.MarkdownRenderingChanged += () =>
        {
            Chat.RefreshMarkdownSetting();
            RefreshPopoutMarkdownSettings();
        };
        SettingsView.DisplayNameChanged += () =>
        {
            Chat.RefreshForIgnoreChange();
            RefreshPopoutIgnoreChanges(null);
        };
        SettingsView.RecoveryWordsViewed += () => SetRecoveryWordsReminderDismissed(true, true);
        SettingsView.ChooseServersAgainRequested += () =>
        {
            // Leaves settings first, then asks the server question again from the choice itself
            // rather than from the own-server steps.
            ReturnFromSettings();
            choosingServersAgain = true;
            showingOwnServerSteps = false;
            Refresh();
        };
        SettingsView.RemoveEverythingRequested += async () =>
        {
            // Settings is deactivated before RemoveEverything runs, so the panel is not left open
            // over data being removed.
            ReturnFromSettings();
            await RemoveEverything();
        };
        SettingsView.LinkDeviceRequested += async () =>
        {
            var core = client;
            if (core is not null) await LinkDevice(core);
        };
        SettingsView.ReaddUseRequested += async () =>
        {
            var core = client;
            if (core is not null) await ShowReaddUse(core, null);
        };
        SettingsView.ScanRestoredPhoneRequested += async () =>
        {
            var core = client;
            if (core is null) return;
            await ShowDialog(new RestoredPhoneDialog(
                core, () => WindowNative.GetWindowHandle(this)));
            // Refreshes after the dialog closes, because the dialog was given the Core and may
            // have changed its state.
            Refresh();
        };
        SettingsView.RecoverRequested += async unfinished =>
        {
            var core = client;
            if (core is null) return;
            ReturnFromSettings();
            await Recover(core, unfinished);
        };
        SettingsView.DeclareWithWordsRequested += async deviceId =>
        {
            var core = client;
            if (core is not null) await DeclareWithWords(core, deviceId);
        };
    }

    // MARK: - Sections

    /// Escape goes back from the settings screen, unless a dialog is open.
    private void OnRootPreviewKeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key != Windows.System.VirtualKey.Escape) return;
        // Escape is handled only on the contacts screen while settings is showing; everywhere else
        // it passes through untouched.
        if (shown != Screen.Contacts || activeNavSection != MainNavSection.Settings) return;
        // An open dialog keeps Escape for itself.
        if (openDialog is not null) return;
        e.Handled = true;
        ReturnFromSettings();
    }

    private void OnMainNavSelectionChanged(NavigationView sender, NavigationViewSelectionChangedEventArgs args)
    {
        // SetNavSection sets this flag while it changes the selection itself and then applies the
        // section directly, so the change is not applied twice.
        if (syncingNav) return;

        // Any item other than contacts or settings, including no selection, maps to Chats.
        var section = sender.SelectedItem == ContactsNavItem
            ? MainNavSection.Contacts
            : sender.SelectedItem == SettingsNavItem
            ? MainNavSection.Settings
            : MainNavSection.Chats;
        ApplyNavSection(section);
    }

    private void SetNavSection(MainNavSection section)
    {
        syncingNav = true;
        try
        {
            MainNav.SelectedItem = section switch
            {
                MainNavSection.Contacts => ContactsNavItem,
                MainNavSection.Settings => SettingsNavItem,
                _ => ChatsNavItem
            };
        }
        finally
        {
            // Reset in finally so a throwing assignment cannot leave user selections ignored for
            // good.
            syncingNav = false;
        }

        ApplyNavSection(section);
    }

    /// Leaving settings restores the section it was opened from.
    private void ReturnFromSettings() => SetNavSection(lastContentSection);

    private void ApplyNavSection(MainNavSection next)
    {
        var leavingSettings = activeNavSection == MainNavSection.Settings
            && next != MainNavSection.Settings;
        if (leavingSettings) SettingsView.Deactivate();

        // Settings is never stored as lastContentSection, so ReturnFromSettings always lands on
        // Chats or Contacts; Contacts, then Settings, then Escape returns to Contacts.
        if (next != MainNavSection.Settings) lastContentSection = next;
        activeNavSection = next;

        var showSettings = next == MainNavSection.Settings;
        ContactsPanel.Visibility = Shown(!showSettings);
        SettingsView.Visibility = Shown(showSettings);
        if (showSettings)
        {
            var core = client;
            // Without a client the settings panel becomes visible but is not opened.
            if (core is not null)
            {
                SettingsView.Open(
                    core,
                    Profile.DataDir,
                    () => WindowNative.GetWindowHandle(this),
                    appSettings,
                    ApplySettings,
                    () => appSettings,
                    relay,
                    relayShare);
            }
        }
        else
        {
            SidebarHeadingText.Text = SidebarLists.SectionHeading(next);
            ChatsPane.Visibility = Shown(next == MainNavSection.Chats);
            PeoplePane.Visibility = Shown(next == MainNavSection.Contacts);
            // Only when coming back from settings are contacts and ignore state reloaded, since
            // changes made there, such as a new display name, affect them.
            if (leavingSettings)
            {
                RefreshContacts();
                Chat.RefreshForIgnoreChange();
                RefreshPopoutIgnoreChanges(null);
            }
        }
        SyncChatActive();
    }

    /// <summary>
    /// Any normalized preference other than light or dark follows the system theme.
    /// </summary>
    private static ElementTheme ResolveElementTheme(string preference) => AppThemePreference.Normalize(preference) switch
    {
        "light" => ElementTheme.Light,
        "dark" => ElementTheme.Dark,
        _ => ElementTheme.Default
    };

    private void ApplyThemePreference(string preference)
    {
        var theme = ResolveElementTheme(preference);
        // Does nothing when the theme is unchanged, so repeated calls with the same preference
        // cost nothing.
        if (Root.RequestedTheme != theme)
        {
            Root.RequestedTheme = theme;
            // An open dialog is themed directly so it matches the retheme while it stays open.
            if (openDialog is not null) openDialog.RequestedTheme = theme;
            // Already-open floating windows outlive the main window's retheme
            // and would keep the appearance from when they were created.
            ReapplyContactsTheme();
            ApplyThemeToPopouts(theme);
        }
    }

    // MARK: - Dialogs

    /// Ask before doing something that cannot be undone. Returns true only if
    /// the asked party confirmed.
    private async Task<bool> Confirm(string title, string body, string doIt)
    {
        // Stays false unless the primary button is pressed; Cancel or any other way of closing
        // returns false.
        var confirmed = false;
        var dialog = new ContentDialog
        {
            Title = title,
            Content = new TextBlock { Text = body, TextWrapping = TextWrapping.Wrap },
            PrimaryButtonText = doIt,
            CloseButtonText = "Cancel",
            DefaultButton = ContentDialogButton.Close,
        };
        dialog.PrimaryButtonClick += (_, _) => confirmed = true;
        await ShowDialog(dialog);
        return confirmed;
    }

    private Task ShowNotice(string title, string words) =>
        ShowDialog(new ContentDialog
        {
            Title = title,
            Content = new TextBlock { Text = words, TextWrapping = TextWrapping.Wrap },
            CloseButtonText = "OK",
        });

    // MARK: - Errors

    private bool Run(Action action)
    {
        // Returns false after showing the error, so callers can stop a multi-step flow without
        // catching exceptions themselves.
        try
        {
            action();
            return true;
        }
        catch (Exception error)
        {
            ShowError(error);
            return false;
        }
    }

    private async Task<bool> RunAsync(Func<Task> action)
    {
        try
        {
            // Exceptions thrown after the first await are caught here too, because the awaited
            // task is observed inside the try.
            await action();
            return true;
        }
        catch (Exception error)
        {
            ShowError(error);
            return false;
        }
    }

    private void ShowError(Exception error) => ShowErrorText(ErrorText.For(error));

    private void ShowErrorText(string message)
    {
        // Reuses the single error bar, so a newer error replaces the message of an older one.
        ErrorBar.Severity = InfoBarSeverity.Warning;
        ErrorBar.Title = "Something went wrong";
        ErrorBar.Message = message;
        ErrorBar.IsOpen = true;
    }
}

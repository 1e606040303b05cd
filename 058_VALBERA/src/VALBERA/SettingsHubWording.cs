/*
 * Keeps the fixed English text of the settings hub as compile-time constants: a title and a
 * one-line summary for each section, plus labels for actions, headings and notes used inside the
 * sections. Nothing here holds state or logic; screens read the strings directly.
 */
namespace Valbera;

internal static class SettingsHubWording
{
    /// <summary>
    /// Most sections have a Title and a Summary constant named as a pair; NetworkRelaysTitle,
    /// RelayDetailsTitle and ChangeServerChoice stand alone with no summary.
    /// </summary>
    internal const string AccountTitle = "Account & devices";
    internal const string AccountSummary = "Linked devices, restored phones, and ignored users";
    internal const string NotificationsTitle = "Notifications & delivery";
    internal const string NotificationsSummary = "Alerts, message previews, and wake settings";
    internal const string NetworkTitle = "Network & servers";
    internal const string NetworkSummary = "Helper servers, offline delivery, relays, and connection";
    internal const string NetworkAdvancedTitle = "Advanced network";
    internal const string NetworkAdvancedSummary = "Own servers, relays, port forwarding, and addresses";
    internal const string RecoveryTitle = "Backup & recovery";
    internal const string RecoverySummary = "Recovery words, phone backup, and account recovery";
    internal const string SupportTitle = "Support & advanced";
    internal const string SupportSummary = "Diagnostics, group re-add, tell a friend, and reset";
    internal const string LearnMore = "Learn more";
    internal const string NetworkRelaysTitle = "Network, servers & relays";
    internal const string FilesStorageTitle = "Files & local storage";
    internal const string FilesStorageSummary = "Local cache limits, profile data, and folder sync";
    internal const string AppearanceTitle = "Appearance & theme";
    internal const string AppearanceSummary = "App theme and message formatting";
    internal const string DiagnosticsAboutTitle = "Diagnostics & about";
    internal const string DiagnosticsAboutSummary = "Version, diagnostics export, updates, and reset";
    /// <summary>
    /// Hint text naming Escape as the way back; the key handling that makes it true lies with the
    /// screen that shows it.
    /// </summary>
    internal const string EscReturnsHint = "Esc returns";
    internal const string ProfileEditAction = "Edit";
    /// <summary>
    /// CopyIdAction labels the button and CopiedIdFeedback is the shorter text shown after copying.
    /// </summary>
    internal const string CopyIdAction = "Copy ID";
    internal const string CopiedIdFeedback = "Copied";
    internal const string DisplayNameUnset = "Set your name";
    internal const string CopyDataPathAction = "Copy path";
    internal const string ThemeHeading = "Theme";
    internal const string ThemeLabel = "App theme";
    /// <summary>
    /// This note promises that Windows High Contrast wins over the chosen theme, so the theme logic
    /// and this wording have to change together.
    /// </summary>
    internal const string ThemeNote = "Choose Light, Dark, or follow Windows. Windows High Contrast always takes precedence when turned on.";
    internal const string FilesCacheOverviewHeading = "Group file caches";
    /// <summary>
    /// States that file caches are per group and uncapped by default on desktop; if that default
    /// changes, this text becomes untrue.
    /// </summary>
    internal const string FilesCacheOverviewNote = "Each group stores its own encrypted local file cache. Open any group's Files tab to set a per-group cache limit (uncapped by default on desktop).";
    internal const string FilesDataFolderHeading = "Local profile folder";
    internal const string FolderSyncHeading = "Folder sync";
    /// <summary>
    /// Describes folder sync as planned; it is text only.
    /// </summary>
    internal const string FolderSyncSummary = "Optional per-group local folder sync on desktop is planned for a future update.";
    internal const string ChangeServerChoice = "Change server choice";
    internal const string RelayDetailsTitle = "Relay details and limits";
}

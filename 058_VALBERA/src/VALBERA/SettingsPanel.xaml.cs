using System;
using System.Threading;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using QRCoder;
using uniffi.valbera_ffi;
using Windows.ApplicationModel.DataTransfer;

namespace Valbera;

public sealed partial class SettingsPanel : UserControl
{
    bool recoveryUnfinished;

    /// <summary>
    /// These references all start null on a new panel, and being nullable, every use has to handle
    /// the case where one has not been set yet.
    /// </summary>
    Client? client;
    DisplayNameSettingsModel? displayName;
    DropboxPushSettingsModel? dropboxPush;

    /// The "Directory" category's slots (spec/folder-push.md "The Directory").
    DirectoryProxySettingsModel? directoryProxy;

    /// The Notifications category's toggles and ignored rooms.
    BoardNotificationSettingsModel? boardNotifications;

    /// The "Message formatting" toggle and the one-off note above it
    /// (spec/markdown.md).
    MarkdownSettingsModel? markdownSettings;

    /// The "Peers" category's standing ask and its success-or-never change.
    ServeRelayModel? relay;

    /// The "Peers" category's sharing ask, loaded when it is opened
    /// (spec/relays.md "Relays the group shares"). Reading it is the step that
    /// finds the parties' peers, the same as the directory does.
    RelayShareModel? relayShare;

    /// The current saved app settings. MainWindow owns the settings file; this
    /// panel asks it for the newest value when the panel opens.
    Func<AppSettings>? readAppSettings;

    /// This window's native handle, for picking profile photos.
    Func<IntPtr>? windowHandle;

    /// One settings write path (MainWindow.ChangeSettings): the change is saved
    /// before another one can race the same file.
    Action<AppSettings>? changeSettings;

    // The signed-in account's id, for labelling which list entry is us
    // (spec/devices.md).
    string? ownUserId;
    /// <summary>
    /// Each flag starts false, so a freshly created panel reports nothing in progress until its own
    /// code sets one.
    /// </summary>
    bool loading;
    bool changing;
    bool hasActiveMatrixServer;
    bool hasActiveConstructServer;

    /// The slots control has an edit that has not reached its save: the edit
    /// has its own save button so a fumble is reversible without saving it
    /// (spec/folder-push.md "The Directory").
    bool directoryProxyDirty;

    /// The profile has an edit that has not reached its save — the display name
    /// is edited in the profile card now, so the card needs to know, not only
    /// this panel (spec/profiles.md).
    bool displayNameDirty;

    /// Panel lifetime. The recovery runtime outlives a window, so a switch that
    /// lands after this panel has left the screen must not fill it in.
    bool active;
    /// <summary>
    /// Belongs to this panel instance and starts at zero, so a value read from one panel never
    /// carries over to a later one. Kept next to active, which covers the panel's lifetime.
    /// </summary>
    int openGeneration;

    /// Contemporary content background (spec/visual-design.md "High contrast"):
    /// the raw RequestedTheme does not move when only the contrast setting does.
    bool highContrastSubscribed;

    // One wire discipline for the settings round trips and the update check:
  // leaving the window (or a refresh) forgets the round trip rather than
  // letting its answer land on top of another window (clean-code-csharp 5.3) —
  // so a check overtaken by one of those sits out its rate limit instead
  // (Client.checkForPreReleaseUpdate).
    CancellationTokenSource? updateCheck;
}

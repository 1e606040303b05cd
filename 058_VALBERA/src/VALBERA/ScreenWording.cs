/*
 * Keeps the fixed wording for the reset, start-again, relink, waiting and device-copy screens, and
 * picks titles and explanations from the state passed in. StartAgain maps a Screen to a title and
 * an explanation: KeysMissing and UnreadableSave offer a new identity, and every other screen
 * falls back to the update wording, which says there is nothing to delete. Each of the three
 * device-copy methods chooses between two texts by whether the copy equals DeviceCopy's default
 * value.
 */
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The wording of the screens for data that cannot be opened and for a
/// device that may have been copied.
/// </summary>
internal static class ScreenWording
{
    public const string ResetButton = "Delete all data and reset";
    public const string ResetConfirmTitle = "Delete everything on this PC?";
    public const string StartAgainButton = "Start again";
    /// <summary>
    /// Holds the same text as ResetConfirmTitle, but it is a separate constant, so changing one
    /// leaves the other as it is.
    /// </summary>
    public const string StartAgainConfirmTitle = "Delete everything on this PC?";
    public const string StartAgainConfirmButton = "Delete and start again";
    public const string RelinkButton = "Link as a new device";
    /// <summary>
    /// Makes the same promises as WaitingHelp: nothing is deleted before linking, and undelivered
    /// messages are lost afterwards. If the relink flow changes, both must change together.
    /// </summary>
    public const string RelinkHelp = "This copy then waits for your other device to link it. Nothing on it is deleted until that has happened, and you can go back. Once it is linked, its conversations are replaced by those of your other device, and messages written here that were not delivered are lost.";
    public const string WaitingTitle = "Waiting for your other device";
    /// <summary>
    /// Points to keeping this device, which is the choice GoBack offers.
    /// </summary>
    public const string WaitingExplanation = "Waiting for your other device. If no other device can approve this one, keep this one instead.";
    public const string WaitingHelp = "On your other device open Settings, then Link a device, and choose Add a device. Then use its link here. Nothing on this device is deleted until that device has linked this one. Then this device's conversations are replaced by those of your other device, and messages written here that were not delivered are lost. Your contacts stay, and the history comes from your other device.";
    public const string UseLink = "Use a link from my other device";
    public const string GoBack = "Go back and keep this device";
    public const string ActAsMainDevice = "Act as my main device";
    public const string ActAsMainDeviceTitle = "Act as your main device?";
    /// <summary>
    /// Spells out that two copies acting as main device is possible, because nothing here stops
    /// that choice being made while the other copy still runs.
    /// </summary>
    public const string ActAsMainDeviceWarning = "Only if your other copy is gone. This device keeps your identity and can link new devices. If the other copy is still in use, both will act as your main device.";
    public const string Cancel = "Cancel";
    public const string KeepDevice = "Keep using this device";
    public const string DecideLater = "Decide later";
    public const string ShowConversations = "Show my conversations";
    public const string Review = "Review";

    /// <summary>The title and explanation of a screen that offers to start again.</summary>
    public static (string, string) StartAgain(Screen screen) => screen switch
    {
        Screen.KeysMissing => (
            "Your keys are missing",
            "This device has VALBERA data, but the keys that go with it are not here. This can happen after a profile folder is restored from a backup, because keys never leave the PC they were made on. Without them the data cannot be used. You can start again with a new identity, and your contacts will need to invite you again."),
        Screen.UnreadableSave => (
            "Your saved data can't be read",
            "This device's saved data was written by a different version of VALBERA that this version can't read, and saved data is not converted. You can start again with a new identity, and your contacts will need to invite you again."),
        _ => (
            "Update VALBERA to open your data",
            "This data was saved by a newer version of VALBERA. Update the app to open it. There is nothing to delete."),
    };

    /// <summary>
    /// Only DeviceCopy's default value gets the suspected-copy title, and any other value gets the
    /// one where the other copy already kept the key.
    /// </summary>
    public static string DeviceCopyTitle(DeviceCopy copy) =>
        copy == default
            ? "This device seems to have been copied"
            : "Another copy of this device kept the key";

    /// <summary>
    /// The default case asks for a decision and says nothing is sent until then. The other case
    /// only points to linking again, which RelinkButton offers.
    /// </summary>
    public static string DeviceCopyExplanation(DeviceCopy copy) =>
        copy == default
            ? "Another copy of this device is using its key, as can happen after a restore from a backup or a copy of this PC's data. Both copies cannot keep it. Nothing is sent from this device until you answer. If this is the device you use, keep using it. If the other copy keeps the key too, one of the two is told afterwards."
            : "Another copy of this device kept the key and was added to your conversations in this one's place. Link this one again as a new device.";

    /// <summary>
    /// Uses the same default test as the title and explanation, so for one value all three describe
    /// the same case.
    /// </summary>
    public static string DeviceCopyReminder(DeviceCopy copy) =>
        copy == default
            ? "This device may be a copy. Some conversations can't send until you answer."
            : "Another copy of this device kept the key. Some conversations can't send.";
}

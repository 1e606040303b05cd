/*
 * Holds the user-facing wording for re-adding a member: the settings entry, the popup that shows a
 * code, the confirm dialog, the outcome lines and the lines shown once a link checks out. Most
 * members are fixed text. The methods build a line from values the caller supplies, such as a
 * group name, a formatted time or a user ID. Outcome maps each ReaddEnd to its line, and Asker
 * chooses between a contact's name and a short form of the ID.
 */
using System;
using System.Text.RegularExpressions;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Wording for re-adding a member.
/// </summary>
internal static class ReaddWording
{
    // Settings.
    internal const string SettingsHeader = "Groups";

    /// <summary>
    /// Shown in settings to explain when a code is used.
    /// </summary>
    internal const string SettingsNote =
        "If someone's copy of a group is out of step and none of the members is their contact, they show you a code. Use it here to add them back.";

    /// <summary>
    /// Label for the action that makes a code.
    /// </summary>
    internal const string MakeAction = "Show a code to be added again";

    // The popup that makes the code.
    internal const string NoContactExplanation =
        "None of this group's members is one of your contacts, so your device can't find "
        + "them. Give this code to any member of the group, the way you would send an invite.";

    /// <summary>
    /// Label placed before the lifetime choices.
    /// </summary>
    internal const string ValidFor = "Code valid for";

    // Listed short to long.
    internal static readonly string[] Lifetimes = ["5 min", "15 min", "1 h", "6 h"];

    /// <summary>
    /// These four strings equal the entries of Lifetimes, in the same order.
    /// </summary>
    internal const string Valid5Min = "5 min";

    internal const string Valid15Min = "15 min";

    internal const string Valid1H = "1 h";

    internal const string Valid6H = "6 h";

    /// <summary>
    /// Shown while a code is open, since adding needs this device online.
    /// </summary>
    internal const string KeepOpen = "Keep VALBERA open and online until you are added again.";

    internal const string Close = "Close the code";

    internal const string Copy = "Copy the link";

    // The confirm dialog.
    internal const string ConfirmTitle = "Add this device again?";

    internal const string Disclosure =
        "Confirming connects your device to theirs. They will learn your "
        + "user ID, your device and its network address, though they may not be one of your "
        + "contacts, and the group will see a change that adds them again.";

    // Outcomes: what the dialog says once the attempt has ended.
    internal const string OutcomeNotAddable =
        "This device couldn't add them from here. Give the code to another member.";

    /// <summary>
    /// Outcome for CouldNotReach; it suggests being on Wi-Fi or on the same network.
    /// </summary>
    internal const string OutcomeCouldNotReach =
        "Couldn't reach their device. Ask them to keep VALBERA open until you have confirmed. "
        + "If they are on mobile data, ask them to be on Wi-Fi, or on the same network.";

    /// <summary>
    /// Outcome for CouldNotReachHomeNetworkOnly.
    /// </summary>
    internal const string OutcomeHomeNetworkOnly =
        "Their device only has an address on its home network. Ask them to turn on port "
        + "forwarding in Settings, or join the same Wi-Fi.";

    /// <summary>
    /// The 30 seconds is wording only; nothing in this file waits or times.
    /// </summary>
    internal const string OutcomeDidNotAsk =
        "Nothing arrived from their device within 30 seconds. The code may have ended, or "
        + "their device doesn't list you: give the code to a member who was in the group before.";

    internal const string OutcomeBrokeItsCode =
        "Their device did not keep to its code, so nothing was added.";

    /// <summary>
    /// Outcome for Unfinished, which invites a retry.
    /// </summary>
    internal const string OutcomeUnfinished = "Their device stopped before it finished. Try again.";

    /// <summary>
    /// Besides its own case, Outcome uses this for any ReaddEnd it does not list.
    /// </summary>
    internal const string OutcomeBusy = "Another code is being used. Wait for it to finish.";

    /// <summary>When the code ends.</summary>
    internal static string EndsAt(string time) => "The code ends at " + time + ".";

    /// <summary>
    /// Only the Added outcome includes a name, which is the asker's name or short ID.
    /// </summary>
    internal static string OutcomeAdded(string name) => "Added. " + name + " is a member of the group again.";

    /// <summary>The end's own line. <c>name</c> is who asked.</summary>
    internal static string Outcome(ReaddEnd end, string name)
        => end switch
        {
            ReaddEnd.Added => OutcomeAdded(name),
            ReaddEnd.NotAddableFromHere => OutcomeNotAddable,
            ReaddEnd.CouldNotReach => OutcomeCouldNotReach,
            ReaddEnd.CouldNotReachHomeNetworkOnly => OutcomeHomeNetworkOnly,
            ReaddEnd.DeviceDidNotAsk => OutcomeDidNotAsk,
            ReaddEnd.DeviceBrokeItsCode => OutcomeBrokeItsCode,
            ReaddEnd.Unfinished => OutcomeUnfinished,
            _ => OutcomeBusy,
        };

    // Entering: the entry header, and the lines once a link checks out.
    internal const string UseCode = "Use a re-add code";

    /// <summary>
    /// Header of the box where the link is entered.
    /// </summary>
    internal const string CodeTitle = "Re-add code";

    /// <summary>
    /// Hint shown in the empty box.
    /// </summary>
    internal const string LinkPlaceholder = "valbera://readd/…";

    /// <summary>
    /// A null or empty name reads "Group: (no name)"; a name of "Book club" reads "Group: Book
    /// club".
    /// </summary>
    internal static string GroupLine(string? name) => "Group: " + (name is { Length: > 0 } ? name : "(no name)");

    /// <summary>
    /// The asker comes from Asker, so it is a contact name or a short ID.
    /// </summary>
    internal static string WhoAsksLine(string asker) => "Asked by: " + asker;

    /// <summary>
    /// Shows the full user ID, unlike Asker's short form.
    /// </summary>
    internal static string IdLine(string userId) => "Their ID: " + userId;

    internal const string AddThemAgain = "Add them again";

    internal const string Cancel = "Cancel";

    internal const string TryAgain = "Try again";

    internal const string Done = "Done";

    internal const string WaitingForTheirDevice = "Waiting for their device…";

    /// <summary>
    /// Accessible label for the QR image of a code.
    /// </summary>
    internal const string QrLabel = "QR code of the re-add code";

    /// <summary>Who asked it: their name when they are this device's contact, else their ID.</summary>
    internal static string Asker(string userId, Func<string, string?> contactName)
        => contactName(userId) is { Length: > 0 } name ? name : LinkWording.ShortIdentity(userId);
}

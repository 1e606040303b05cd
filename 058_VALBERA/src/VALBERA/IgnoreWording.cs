namespace Valbera;

/// <summary>
/// What ignoring someone does, in words.
///
/// Kept apart from the sentences that say a message has already been sent and simply never
/// arrived. Those are true, and a test pins them. Ignoring is different: it also refuses
/// the messages you are about to take back or retry, which is a real consequence a person
/// has to be able to weigh before they choose it.
/// </summary>
internal static class IgnoreWording
{
    /// <summary>
    /// The same text as the second entry of ConfirmLines. The array repeats the literal instead of
    /// referring to this, so a change must be made in both places.
    /// </summary>
    internal const string YouCantWriteInYourChatWith = "You can't write in your chat with them. Messages there that are still waiting to be sent are marked \"Not sent\" and stay unsent, even after you stop ignoring them.";
    /// <summary>
    /// The same text as the third entry of ConfirmLines, so edit both together.
    /// </summary>
    internal const string TheirInvitesAreRefusedAndSoIs = "Their invites are refused, and so is adding you to a group.";
    /// <summary>
    /// The same text as the fifth entry of ConfirmLines, so edit both together.
    /// </summary>
    internal const string InAGroupYouBothAreIn = "In a group you both are in, they still see what you write. Leave the group or vote them out to stop that.";
    /// <summary>
    /// The same sentence ends ConfirmLines and SettingsNote.
    /// </summary>
    internal const string YourOtherDevicesFollowThisList = "Your other devices follow this list.";
    /// <summary>
    /// The same text as StopConfirmMessage, so edit both together.
    /// </summary>
    internal const string TheirMessagesWillShowAgainVALBERAThen = "Their messages will show again. VALBERA then tells them that the messages you had hidden were delivered, and, once you read the chat, that you read them.";

    public const string Badge = "Ignored";
    public const string ConfirmButton = "Ignore";
    public const string StopButton = "Stop ignoring";
    public const string SettingsHeading = "Ignored users";

    /// <summary>
    /// Shown only when the list is empty. SettingsNote appears either way.
    /// </summary>
    public const string SettingsNone = "Nobody. Ignore someone from their chat or from a group's member list.";

    /// <summary>
    /// Always the same sentence, whether it describes an empty list or a populated
    /// one.
    /// </summary>
    public const string SettingsNote = "Their messages are hidden, and their invites and group adds are refused. They are not told. Your other devices follow this list.";

    /// <summary>
    /// The name is inserted exactly as given, with nothing escaped or trimmed.
    /// </summary>
    public static string ConfirmTitle(string name) => "Ignore " + name + "?";

    /// <summary>What ignoring costs, one consequence per line, in this order and saying the same thing on both platforms.</summary>
    public static string ConfirmMessage => string.Join("\n\n", ConfirmLines);

    /// <summary>
    /// One consequence per line. Split out of <c>ConfirmMessage</c> so a test can
    /// index a line by what it says rather than by where it falls.
    /// </summary>
    public static readonly string[] ConfirmLines =
    {
        "Their messages are hidden in every chat on this PC. You can still show one when you want to.",
        "You can't write in your chat with them. Messages there that are still waiting to be sent are marked \"Not sent\" and stay unsent, even after you stop ignoring them.",
        "Their invites are refused, and so is adding you to a group.",
        "They are not told.",
        "In a group you both are in, they still see what you write. Leave the group or vote them out to stop that.",
        "Your other devices follow this list."
    };

    public static string StopConfirmTitle(string name) => "Stop ignoring " + name + "?";

    public const string StopConfirmMessage = "Their messages will show again. VALBERA then tells them that the messages you had hidden were delivered, and, once you read the chat, that you read them.";

    public static string Ignore(string name) => "Ignore " + name;

    public static string StopIgnoring(string name) => "Stop ignoring " + name;

    public static string Ignored(string name) => "You now ignore " + name + ".";

    public static string NoLongerIgnored(string name) => "You no longer ignore " + name + ".";

    /// <summary>
    /// An id of 12 UTF-16 units or fewer is shown whole. A 20-unit id shows its first 12 plus the
    /// ellipsis.
    /// </summary>
    public static string IdStart(string userId) =>
        userId.Length <= 12 ? userId : userId[..12] + "…";

    /// <summary>
    /// Asked at the invite rather than assumed yes. Shown when it could not be read
    /// whether the invite's sender is ignored, so the invite cannot be accepted yet.
    /// </summary>
    public const string InviteIgnoreUnreadable =
        "VALBERA couldn't check whether you ignore the person who made this invite, " +
        "so it can't be accepted now. Try again in a moment, or close this window and open " +
        "the invite again.";

    /// <summary>
    /// The core's own sentence, mirrored because the core can only report it after
    /// the account exists. The fallback for a core newer than this build.
    /// </summary>
    public const string InviteFromIgnored =
        "This invite is from someone you ignore, so it can't be accepted. " +
        "To accept it, stop ignoring them in Settings first.";
}

/*
 * Supplies the fixed user-facing text for live chats and voice or video calls, plus helpers that
 * pick one of those strings from a media kind, end reason, hub preview, error or count. A null
 * media kind means a plain live chat, and Audio or Video switches to call wording. Every selector
 * ends in a default arm, so any value it does not match falls back to generic live chat text.
 * Display-name helpers prefer the caller's own tag, then a given name, then a short prefix of the
 * id.
 */
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Fixed wording for live chat. Anything interpolating a display name uses the caller's
/// resolved name.
/// </summary>
internal static class LiveChatWording
{
    public const string Title = "Live chat";
    public const string StartAction = "Start live chat";
    public const string JoinAction = "Join";
    public const string LeaveAction = "Leave";
    public const string EndForEveryone = "End for everyone";
    public const string CancelRing = "Cancel";
    public const string StartedOnAnotherDevice = "Live chat started on another device";
    public const string EndedNotice = "This live chat has ended";
    public const string Reconnecting = "Reconnecting";
    public const string FirstTimeNotice =
        "Messages in a live chat are not saved, except the invitation record in chat history. The session ends when the person who started it "
        + "ends it or stays offline for more than 60 seconds.";
    public const string DirectFallbackWarningTitle = "No relay available for live chat";

    public const string DirectFallbackWarningOneToOne =
        "This live chat will run directly on this device and end for everyone if you disconnect or leave the app for more than 60 seconds.";

    /// <summary>
    /// Repeats the one-to-one warning word for word and adds a sentence about members who are not
    /// direct contacts, so the two strings must be edited together.
    /// </summary>
    public const string DirectFallbackWarningGroup =
        "This live chat will run directly on this device and end for everyone if you disconnect or leave the app for more than 60 seconds. "
        + "Group members who are not your direct contacts cannot join without a relay.";

    public const string ScreenshotNotice = "VALBERA cannot stop a camera or every screenshot from keeping a copy of what is on screen.";
    public const string ActiveOnAnotherDevice = "Live chat active on another device";
    public const string SwitchHereAction = "Switch here";
    public const string SwitchingHere = "Switching…";
    public const string MovedHereNotice = "Live chat moved to this device.";
    public const string MovedToAnotherDevice = "Moved to another device";
    public const string MovedToAnotherDeviceDetail = "This live chat moved to another one of your devices.";
    public const string TransferUnsupported = "Direct sessions without a relay cannot move to another device.";
    public const string TransferUnreachable = "Could not reach your other device to switch this live chat.";
    public const string DeclineAction = "Decline";
    public const string CloseAction = "Close";
    public const string RejoinAction = "Rejoin";
    public const string KeepStayingAction = "Stay";
    public const string SendAction = "Send";
    public const string MessagePlaceholder = "Live message";
    public const string ParticipantsTitle = "In this live chat";
    public const string OriginatorTag = "Starter";
    public const string YouTag = "You";
    public const string WaitingForJoin = "Waiting for someone to join";
    public const string JoiningSession = "Joining live chat…";
    public const string BlindRelayGroupLabel = "Using the group's blind relay (encrypted end to end, nothing saved).";
    public const string BlindRelayOwnLabel = "Using your blind relay (encrypted end to end, nothing saved).";
    public const string DirectHubLabel = "Running directly on this device (no relay).";
    public const string OwnRelayPausedNote = "Your own relay is currently paused, so this live chat will run directly on this device.";
    public const string UnknownSenderNotice = "Some messages could not be verified and were not shown.";
    public const string MessageTooLong = "Live messages can be at most 2,048 bytes.";
    public const string AlreadyInSessionError = "Finish your current live chat before starting or joining another.";
    public const string LeaveConfirmTitle = "Leave this live chat?";
    public const string LeaveConfirmMessage = "Messages here are not saved and will disappear as soon as you leave.";
    public const string EndConfirmTitle = "End live chat for everyone?";
    public const string EndConfirmMessage = "All messages will disappear immediately for everyone in this live chat.";
    public const string VoiceCallTitle = "Voice call";
    public const string VideoCallTitle = "Video call";
    public const string VoiceCallAction = "Voice call";
    public const string VideoCallAction = "Video call";
    public const string StartVoiceCallAction = "Start voice call";
    public const string StartVideoCallAction = "Start video call";
    public const string AnswerAction = "Answer";
    public const string AnswerAudioOnlyAction = "Answer audio only";
    public const string VoiceCallStartedOnAnotherDevice = "Voice call started on another device";
    public const string VideoCallStartedOnAnotherDevice = "Video call started on another device";
    public const string VoiceCallActiveOnAnotherDevice = "Voice call active on another device";
    public const string VideoCallActiveOnAnotherDevice = "Video call active on another device";

    /// <summary>
    /// The name is concatenated as given. A null name becomes an empty string, which yields "
    /// started a live chat" with a leading space. The same holds for the other name-taking lines
    /// below.
    /// </summary>
    public static string InvitedLine(string name) => name + " started a live chat";

    public static string ContactsOnlyLine(string name) => name + "'s contacts can join";

    public static string Banner(string name) => "Live chat. Not saved. It ends when " + name + " ends it.";

    public static string IncomingVoiceCallLine(string name) => "Incoming voice call from " + name;

    public static string IncomingVideoCallLine(string name) => "Incoming video call from " + name;

    /// <summary>
    /// Null and any enum value other than Audio or Video fall through to the plain live chat title.
    /// For example, Audio gives "Voice call" and null gives "Live chat".
    /// </summary>
    public static string SessionTitle(FfiCallMediaKind? media) => media switch
    {
        FfiCallMediaKind.Audio => VoiceCallTitle,
        FfiCallMediaKind.Video => VideoCallTitle,
        _ => Title,
    };

    public static string StartActionLabel(FfiCallMediaKind? media) => media switch
    {
        FfiCallMediaKind.Audio => StartVoiceCallAction,
        FfiCallMediaKind.Video => StartVideoCallAction,
        _ => StartAction,
    };

    /// <summary>
    /// Checks only for null. Both Audio and Video give "Answer", and a plain live chat invitation
    /// gives "Join".
    /// </summary>
    public static string InvitePrimaryAction(FfiCallMediaKind? media) => media is null ? JoinAction : AnswerAction;

    public static string StartedOnAnotherDeviceLine(FfiCallMediaKind? media) => media switch
    {
        FfiCallMediaKind.Audio => VoiceCallStartedOnAnotherDevice,
        FfiCallMediaKind.Video => VideoCallStartedOnAnotherDevice,
        _ => StartedOnAnotherDevice,
    };

    public static string ActiveOnAnotherDeviceLine(FfiCallMediaKind? media) => media switch
    {
        FfiCallMediaKind.Audio => VoiceCallActiveOnAnotherDevice,
        FfiCallMediaKind.Video => VideoCallActiveOnAnotherDevice,
        _ => ActiveOnAnotherDevice,
    };

    /// <summary>
    /// Only a transfer gets the "moved" title. A null reason and every other reason show the
    /// generic ended notice.
    /// </summary>
    public static string EndedTitle(LiveEndedReason? reason) =>
        reason == LiveEndedReason.TransferredToAnotherDevice ? MovedToAnotherDevice : EndedNotice;

    /// <summary>
    /// Arms are tried in order and the first match wins. Failed errors are told apart by a
    /// case-insensitive substring of their message, so "Session Transfer Is Not Supported" still
    /// maps to TransferUnsupported. Any other Failed message, and any other exception type, goes to
    /// ErrorText.For.
    /// </summary>
    public static string TransferErrorMessage(Exception error) =>
        error switch
        {
            FfiException.NotConnected => TransferUnreachable,
            FfiException.Failed failed when failed.message.Contains(
                "session transfer is not supported",
                StringComparison.OrdinalIgnoreCase) => TransferUnsupported,
            FfiException.Failed failed when failed.message.Contains(
                "device already has an active live chat session",
                StringComparison.OrdinalIgnoreCase) => AlreadyInSessionError,
            _ => ErrorText.For(error),
        };

    /// <summary>
    /// Only a BlindRelay preview whose source is GroupRelay or OwnRelay gets a relay label. Any
    /// other source, and any other preview variant, is labelled as running directly on this device.
    /// </summary>
    public static string HubLabel(LiveHubPreview hub) => hub switch
    {
        LiveHubPreview.BlindRelay relay => relay.Source switch
        {
            LiveHubSource.GroupRelay => BlindRelayGroupLabel,
            LiveHubSource.OwnRelay => BlindRelayOwnLabel,
            _ => DirectHubLabel,
        },
        _ => DirectHubLabel,
    };

    /// <summary>
    /// Only exactly one takes the singular form, so 0 gives "0 messages were missed while
    /// reconnecting."
    /// </summary>
    public static string MissedEventsNotice(uint count) =>
        count == 1 ? "1 message was missed while reconnecting." : $"{count} messages were missed while reconnecting.";

    public static string EndedDetail(LiveEndedReason reason, string originatorName)
    {
        // A null or empty originator name is replaced by a generic phrase. Only the
        // OriginatorEnded and OriginatorLost messages interpolate it.
        var who = string.IsNullOrEmpty(originatorName) ? "The person who started it" : originatorName;
        // Reasons without an arm here, including any later enum values, show the generic "This
        // live chat has ended".
        return reason switch
        {
            LiveEndedReason.OriginatorEnded => who + " ended this live chat.",
            LiveEndedReason.Cancelled => "Nobody joined before the invitation timed out, or it was cancelled.",
            LiveEndedReason.NotAllowed => "You are not allowed to stay in this live chat.",
            LiveEndedReason.Full => "This live chat already has the maximum of 32 participants.",
            LiveEndedReason.NotFoundOrOver => "This live chat is no longer open.",
            LiveEndedReason.AlreadyInOnAnotherDevice => "You are already in this live chat on another device.",
            LiveEndedReason.OriginatorLost => "Connection to " + who + " was lost for more than 60 seconds.",
            LiveEndedReason.TransferredToAnotherDevice => MovedToAnotherDeviceDetail,
            _ => EndedNotice,
        };
    }

    /// <summary>
    /// Singular only for exactly one, so 0 gives "0 people" and 2 gives "2 people".
    /// </summary>
    public static string ParticipantCountLabel(int count) => count == 1 ? "1 person" : $"{count} people";

    /// <summary>
    /// The "You" tag takes precedence over any stored name. A null or empty name falls back to the
    /// first eight characters of the user id.
    /// </summary>
    public static string ParticipantName(LiveParticipant participant) =>
        participant.IsMe ? YouTag : string.IsNullOrEmpty(participant.Name) ? ShortId(participant.UserId) : participant.Name;

    /// <summary>
    /// Uses the same precedence as ParticipantName, but for message senders: FromMe, then
    /// SenderName, then a prefix of SenderId.
    /// </summary>
    public static string MessageSenderName(LiveMessage message) =>
        message.FromMe ? YouTag : string.IsNullOrEmpty(message.SenderName) ? ShortId(message.SenderId) : message.SenderName;

    /// <summary>
    /// Ids of eight characters or fewer are returned unchanged. Longer ones are cut to their first
    /// eight, so "abcdef0123" becomes "abcdef01". The id must be non-null, because reading Length
    /// on null throws.
    /// </summary>
    public static string ShortId(string id) => id.Length <= 8 ? id : id[..8];
}

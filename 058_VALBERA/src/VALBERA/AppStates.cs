/*
 * Holds the app's own state enums: results of starting call audio and video, flag sets that say
 * what changed on a sidebar row and what an open conversation must reload, which screen, tab,
 * stage or settings section is showing, and the outcomes of consent, delete, update, vote and
 * re-add steps. None of them carries behaviour. The first member of each plain enum is its default
 * value, for example Started for CallAudioStartStatus and Loading for Screen.
 */
namespace Valbera;

internal enum CallAudioStartStatus
{
    Started,
    ReceiveOnlyNoMicrophone,
    ReceiveOnlyMicrophoneDenied,
    Unavailable,
}

internal enum CallVideoCaptureStatus
{
    Started,
    PermissionDenied,
    Unavailable,
}

/// <summary>
/// The call bridge keeps the active codec in a byte-sized field.
/// </summary>
internal enum CallVideoCodec : byte
{
    /// <summary>
    /// H264 is 0 and Av1 is 1, the same order as FfiVideoCodec, so the two enums share numbers; the
    /// byte base keeps any value in 0 to 255.
    /// </summary>
    H264,
    Av1,
}

/// <summary>
/// What changed on a sidebar row; several changes combine.
/// </summary>
[Flags]
internal enum ChatRowChange
{
    /// <summary>
    /// Flags are single bits that combine with |; for example Name | Preview is 1 | 2 = 3, and None
    /// (0) means nothing changed. The highest bit, ContextMenu, is 1 &lt;&lt; 10 = 1024.
    /// </summary>
    None = 0,
    Name = 1 << 0,
    Preview = 1 << 1,
    UnreadCount = 1 << 2,
    UnreadMention = 1 << 3,
    Verified = 1 << 4,
    Ignored = 1 << 5,
    Status = 1 << 6,
    StatusRole = 1 << 7,
    Glyph = 1 << 8,
    BoardUnread = 1 << 9,
    ContextMenu = 1 << 10,
}

/// <summary>
/// Which parts of an open conversation a refresh reloads; several combine.
/// </summary>
[Flags]
internal enum ChatRefreshWork
{
    /// <summary>
    /// Work items OR together, for example Messages | MarkRead is 4 | 16 = 20; a check for one item
    /// must mask with &amp; rather than compare for equality, since 20 equals neither 4 nor 16.
    /// </summary>
    None = 0,
    Conversation = 1 << 0,
    History = 1 << 1,
    Messages = 1 << 2,
    Members = 1 << 3,
    MarkRead = 1 << 4,
    Presence = 1 << 5,
    LiveInvites = 1 << 6,
    Board = 1 << 7,
    BoardFull = 1 << 8,
    BoardRelay = 1 << 9,
    Files = 1 << 10,
    InvalidateGroupRelays = 1 << 11,
}

/// <summary>How much of the main window a refresh reads, narrowest first, so merging two takes the wider.</summary>
internal enum MainRefreshKind
{
    None = 0,
    /// <summary>
    /// NoRefresh is another name for None, so both are 0 and compare equal.
    /// </summary>
    NoRefresh = None,
    /// <summary>
    /// The numbers rise with breadth: PresenceOnly 1, ContactsOnly 2, FullScreen 3. Merging
    /// PresenceOnly with ContactsOnly by the larger number gives ContactsOnly.
    /// </summary>
    PresenceOnly,
    ContactsOnly,
    FullScreen,
}

internal enum ChatUpdateKind
{
    Full,
    Header,
}

internal enum CloseAction
{
    Quit,
    HideToTray,
}

internal enum ComposerKey
{
    Other,
    Enter,
    Escape,
    Tab,
    Up,
    Down,
}

internal enum ComposerKeyAction
{
    None,
    Send,
    CancelEdit,
    MentionAccept,
    MentionDismiss,
    MentionMoveUp,
    MentionMoveDown,
}

internal enum ConsentGate
{
    Ask,
    NotAvailable,
    Failed,
}

internal enum ConsentOutcome
{
    Verified,
    Cancelled,
    NotAvailable,
    Failed,
}

internal enum DeleteOutcome
{
    Deleted,
    AlreadyRunning,
    Failed,
}

internal enum FinishOutcome
{
    Done,
    Cancelled,
}

internal enum GroupConversationTab
{
    Chat,
    Board,
    Files,
}

internal enum H264BitstreamError
{
    /// <summary>
    /// None is 0, so an uninitialised H264BitstreamError reads as no error.
    /// </summary>
    None,
    Empty,
    PayloadTooLarge,
    MissingStartCode,
    TooManyNalus,
    EmptyNalu,
    ForbiddenZeroBitSet,
}

internal enum HelloAvailability
{
    Ready,
    NoDevice,
    NoCredential,
    DisabledByPolicy,
    DeviceBusy,
    Unknown,
}

internal enum HelloPrompt
{
    Verified,
    DeviceNotPresent,
    NotConfiguredForUser,
    DisabledByPolicy,
    DeviceBusy,
    RetriesExhausted,
    Canceled,
    Unknown,
}

internal enum JoinStage
{
    Entering,
    Waiting,
    Joined,
    Failed,
}

/// <summary>
/// LaunchKind and LaunchTarget line up by number from None (0) through Readd/ReaddUse (6); Quit (7)
/// has no LaunchTarget member.
/// </summary>
internal enum LaunchKind
{
    None,
    Conversation,
    Board,
    Invite,
    NotInvite,
    Link,
    Readd,
    Quit,
}

internal enum LaunchTarget
{
    None,
    Conversation,
    Board,
    AcceptInvite,
    NotInviteNotice,
    JoinWithLink,
    ReaddUse,
}

internal enum LinkLaunchAction
{
    OpenJoin,
    AlreadySetUp,
}

internal enum LinkStage
{
    Choosing,
    Offering,
    Confirming,
    Finishing,
    Linked,
    Failed,
}

internal enum LiveInviteDisplayKind
{
    Hidden,
    Joinable,
    StartedOnAnotherDevice,
}

internal enum MainNavSection
{
    Chats,
    Contacts,
    Settings,
}

internal enum MeetStage
{
    Entering,
    Reading,
    Asking,
    Confirming,
    Answered,
    Failed,
    Closed,
}

internal enum MessageMenuItemKind
{
    ReactBar,
    Edit,
    Delete,
    Resend,
    Dismiss,
    Ignore,
}

/// <summary>
/// Public, unlike most enums here, as is ReaddEnd.
/// </summary>
public enum ReaddCheckFailure
{
    NotACode,
    Ended,
    NotAMemberHere,
    CannotCommit,
    UserNotListed,
    DeviceNotInTheGroup,
    UserIgnored,
    Other,
}

internal enum ReaddCodeView
{
    None,
    Offer,
    Open,
}

/// <summary>
/// Has the same members in the same order as uniffi.valbera_ffi.ReaddOutcome. Any conversion between
/// the two, by name or by number, relies on that.
/// </summary>
public enum ReaddEnd
{
    Added,
    NotAddableFromHere,
    CouldNotReach,
    CouldNotReachHomeNetworkOnly,
    DeviceDidNotAsk,
    DeviceBrokeItsCode,
    Unfinished,
    Busy,
}

internal enum ReaddMakeFailure
{
    NoAddress,
    Other,
}

internal enum ReaddUseStep
{
    Idle,
    Checking,
    Refused,
    Confirming,
    Connecting,
    Done,
}

internal enum RecoveryEntry
{
    Show,
    Secondary,
    KeepsNone,
}

internal enum RoleChange
{
    None,
    Promote,
    Demote,
}

internal enum RunValueAction
{
    Write,
    Remove,
}

internal enum SamePersonKind
{
    Contact,
    Offer,
    Expired,
}

/// <summary>
/// Loading comes first, so a default Screen value is Loading.
/// </summary>
internal enum Screen
{
    Loading,
    Welcome,
    KeysMissing,
    UnreadableSave,
    SavedByNewerVersion,
    ProfileNotChosen,
    DeviceCopy,
    DeviceRemoved,
    RecoveryKey,
    ServerQuestion,
    Contacts,
}

internal enum SessionChange
{
    Lock,
    Unlock,
    Other,
}

internal enum SettingsCategory
{
    Account,
    Notifications,
    Network,
    Files,
    Appearance,
    Recovery,
    Support,
}

/// <summary>
/// Ahead and Unreachable are separate from BadData, so a caller can tell a reached but unreadable
/// result from no result.
/// </summary>
internal enum UpdateState
{
    UpToDate,
    Available,
    Ahead,
    Unreachable,
    BadData,
}

/// <summary>
/// None (0) is the default and means no vote action.
/// </summary>
internal enum VoteAction
{
    None,
    Approve,
    Remove,
    Demote,
}

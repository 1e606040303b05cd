namespace Valbera;

/// <summary>
/// Every enum here numbers its members from 0 in the order listed. Reordering or inserting a member
/// changes what an already stored value means.
/// </summary>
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

public enum ShutdownOutcome
{
    Completed,
    TimedOut,
}

/// <summary>
/// UpToDate is 0, so an UpdateState field that was never set reads as up to date.
/// </summary>
internal enum UpdateState
{
    UpToDate,
    Available,
    Ahead,
    Unreachable,
    BadData,
}

internal enum VoteAction
{
    None,
    Approve,
    Remove,
    Demote,
}

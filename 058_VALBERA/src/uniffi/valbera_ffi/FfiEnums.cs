namespace uniffi.valbera_ffi;

/// <summary>
/// The values of these enums pass between the app and the native client through IClient. Members
/// are numbered from 0 in declaration order. Inserting or reordering a member changes what a given
/// value means on either side.
/// </summary>
internal enum AddRequestOutcome
{
    Added,
    AlreadyAMember,
    ChangedMeanwhile,
    NotYetListed,
    NotAnAdmin,
    NotAMember,
    Declined,
    PeerOlder,
    PeerNewer,
}

internal enum AddToGroupOutcome
{
    Added,
    Requested,
}

internal enum AdminVoteKind
{
    Removal,
    Demotion,
}

internal enum ConnectionPath
{
    SameNetwork,
    Direct,
    Relayed,
}

internal enum DeviceCopy
{
    Asked,
    Replaced,
}

internal enum DirectFallbackReason
{
    NoRelayAvailable,
    OwnRelayPaused,
}

internal enum DropReason
{
    ChangedSince,
    NeedsVote,
    NoLongerApplies,
    Expired,
}

internal enum FfiCallMediaKind
{
    Audio,
    Video,
}

internal enum FfiLiveTransport
{
    Direct,
    BlindRelay,
    DirectWithRelayFallback,
}

internal enum FfiPresenceKind
{
    Presence,
    Typing,
    Cursor,
}

internal enum FfiPresenceStatus
{
    Online,
    Away,
}

internal enum FfiVideoCodec
{
    H264,
    Av1,
}

internal enum ForwardCheck
{
    Unchecked,
    Reached,
    Unreachable,
}

internal enum GroupRelaySource
{
    ThisDevice,
    OwnComputer,
    External,
}

internal enum KnownRoute
{
    LocalNetwork,
    PublicIpv4,
    GlobalIpv6,
    Relay,
    Directory,
}

internal enum LiveEndedReason
{
    OriginatorEnded,
    Cancelled,
    NotAllowed,
    Full,
    NotFoundOrOver,
    AlreadyInOnAnotherDevice,
    OriginatorLost,
    TransferredToAnotherDevice,
}

internal enum LiveHubSource
{
    GroupRelay,
    OwnRelay,
}

internal enum LiveInviteState
{
    Joinable,
    StartedHere,
    StartedOnAnotherDevice,
}

internal enum LivePhase
{
    Ringing,
    Live,
}

internal enum LiveRole
{
    Originator,
    Participant,
}

/// <summary>
/// Admin is 0, so default(MemberRole), and any field of this type that was never set, reads as
/// Admin, not Member.
/// </summary>
internal enum MemberRole
{
    Admin,
    Member,
}

internal enum NetworkChangeReason
{
    Status,
    PrimaryIface,
    Gateway,
    Expensive,
    Constrained,
    Ipv4,
    Ipv6,
    Dns,
    Wake,
}

internal enum OfflineKind
{
    NotOnThisNetwork,
    StayingRelayed,
    RelayNameUnreachable,
    Trying,
    Unreachable,
}

internal enum PeerVersion
{
    Older,
    Newer,
}

internal enum ProjectService
{
    Directory,
    Rendezvous,
}

/// <summary>
/// Matches Valbera.ReaddEnd member for member and in the same order. A change here needs the same
/// change there.
/// </summary>
internal enum ReaddOutcome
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

internal enum RefusalKind
{
    Message,
    Membership,
}

internal enum RefusalReason
{
    BrokeTheRules,
    ReusedAPlace,
}

internal enum RelayReach
{
    Unknown,
    NotForwarded,
    Forwarded,
    Reachable,
    Unreachable,
}

internal enum RelayState
{
    Off,
    NotRunning,
    Serving,
    PausedOnBattery,
    PausedOnMeteredNetwork,
    PausedOnDailyTotal,
}

internal enum RootKeyMove
{
    NotAsked,
    Moved,
    Unsettled,
}

internal enum RootKeyNotice
{
    None,
    MoveNeverSettled,
    MainDeviceWithWords,
}

internal enum ServerChoice
{
    NotChosen,
    Skipped,
    Project,
    Own,
}

internal enum ServerReach
{
    NotUsed,
    Waiting,
    Reached,
    Unreachable,
}

/// <summary>
/// Member is 0, so a Standing that was never set reads as still a member.
/// </summary>
internal enum Standing
{
    Member,
    Leaving,
    Left,
    Removed,
    Refused,
}

internal enum UnreadableReason
{
    BeforeJoined,
    BranchLost,
    MissingKey,
    BadSignature,
}

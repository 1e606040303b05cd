namespace uniffi.valbera_ffi;

/// <summary>
/// The values of these enums pass between the app and the native client through IClient. Members
/// are numbered from 0 in declaration order. Inserting or reordering a member changes what a given
/// value means on either side.
/// AddRequestOutcome, AddToGroupOutcome, AdminVoteKind and ConnectionPath stand in Iface.cs; RefusalKind,
/// RefusalReason, RelayReach, RelayState, RootKeyMove, RootKeyNotice, ServerChoice, ServerReach and
/// Standing in valbera_core_ffi.cs, each beside its converter.
/// </summary>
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

/// <summary>
/// Member is 0, so a Standing that was never set reads as still a member.
/// </summary>
internal enum UnreadableReason
{
    BeforeJoined,
    BranchLost,
    MissingKey,
    BadSignature,
}

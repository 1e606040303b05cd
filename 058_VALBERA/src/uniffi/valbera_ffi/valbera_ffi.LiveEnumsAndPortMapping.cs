/*
 * Converts several enums and one tagged union between C# values and the big-endian byte stream
 * used across the uniffi boundary. Each converter derives from FfiConverterRustBuffer and is
 * shared through a static INSTANCE. Read turns a 4-byte integer tag into a value, Write emits the
 * same tag, and AllocationSize reports how many bytes Write will produce so the buffer can be
 * sized before writing. Tags start at 1 and must match exactly on both sides; an unknown tag on
 * read, or a value with no case on write, throws InternalException. PortMappingState is the only
 * type carrying data: its Forwarded case writes a string after its tag.
 */
namespace uniffi.valbera_ffi;

/// <summary>
/// Encodes LiveHubSource as a single 4-byte tag: GroupRelay is 1 and OwnRelay is 2.
/// </summary>
internal class FfiConverterTypeLiveHubSource : FfiConverterRustBuffer<LiveHubSource>
{
    /// <summary>
    /// The converter holds no instance fields, so this one object can serve every caller.
    /// </summary>
    public static FfiConverterTypeLiveHubSource INSTANCE = new FfiConverterTypeLiveHubSource();

    public override LiveHubSource Read(BigEndianStream stream)
    {
        // The whole encoded value is this one integer, which is why AllocationSize returns 4.
        var value = stream.ReadInt();
        // Tag 2 gives OwnRelay; 0, 3 or any other integer throws instead of producing an unnamed
        // enum value.
        return value switch
        {
            1 => LiveHubSource.GroupRelay,
            2 => LiveHubSource.OwnRelay,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLiveHubSource.Read()", value))
        };
    }

    public override int AllocationSize(LiveHubSource value)
    {
        // Every LiveHubSource takes the same space, because only the tag is written and it has no
        // payload.
        return 4;
    }

    public override void Write(LiveHubSource value, BigEndianStream stream)
    {
        // These numbers must stay identical to the ones in Read; swapping them would make every
        // value come back as the other one.
        switch (value)
        {
            case LiveHubSource.GroupRelay:
                stream.WriteInt(1);
                break;
            case LiveHubSource.OwnRelay:
                stream.WriteInt(2);
                break;
            default:
                // Reached only by an integer cast to LiveHubSource outside its named members, for
                // example (LiveHubSource)7.
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLiveHubSource.Write()", value));
        }
    }
}

/// <summary>
/// Encodes LiveInviteState as tags 1 to 3, in the order Joinable, StartedHere,
/// StartedOnAnotherDevice.
/// </summary>
internal class FfiConverterTypeLiveInviteState : FfiConverterRustBuffer<LiveInviteState>
{
    public static FfiConverterTypeLiveInviteState INSTANCE = new FfiConverterTypeLiveInviteState();

    public override LiveInviteState Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Tag 3 gives StartedOnAnotherDevice; 4 or higher, 0 and negatives all throw.
        return value switch
        {
            1 => LiveInviteState.Joinable,
            2 => LiveInviteState.StartedHere,
            3 => LiveInviteState.StartedOnAnotherDevice,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLiveInviteState.Read()", value))
        };
    }

    public override int AllocationSize(LiveInviteState value)
    {
        // The size is fixed at the 4-byte tag whatever the state.
        return 4;
    }

    public override void Write(LiveInviteState value, BigEndianStream stream)
    {
        // Mirrors Read: a state written here with tag n must be the one Read maps from n.
        switch (value)
        {
            case LiveInviteState.Joinable:
                stream.WriteInt(1);
                break;
            case LiveInviteState.StartedHere:
                stream.WriteInt(2);
                break;
            case LiveInviteState.StartedOnAnotherDevice:
                stream.WriteInt(3);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLiveInviteState.Write()", value));
        }
    }
}

/// <summary>
/// Encodes LivePhase as tag 1 for Ringing and 2 for Live.
/// </summary>
internal class FfiConverterTypeLivePhase : FfiConverterRustBuffer<LivePhase>
{
    public static FfiConverterTypeLivePhase INSTANCE = new FfiConverterTypeLivePhase();

    public override LivePhase Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Any tag other than 1 or 2 throws rather than guessing a phase.
        return value switch
        {
            1 => LivePhase.Ringing,
            2 => LivePhase.Live,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLivePhase.Read()", value))
        };
    }

    public override int AllocationSize(LivePhase value)
    {
        return 4;
    }

    /// <summary>
    /// Write and Read share the 1 and 2 numbering; changing one side alone breaks round-tripping.
    /// </summary>
    public override void Write(LivePhase value, BigEndianStream stream)
    {
        switch (value)
        {
            case LivePhase.Ringing:
                stream.WriteInt(1);
                break;
            case LivePhase.Live:
                stream.WriteInt(2);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLivePhase.Write()", value));
        }
    }
}

/// <summary>
/// Encodes LiveRole as tag 1 for Originator and 2 for Participant.
/// </summary>
internal class FfiConverterTypeLiveRole : FfiConverterRustBuffer<LiveRole>
{
    public static FfiConverterTypeLiveRole INSTANCE = new FfiConverterTypeLiveRole();

    public override LiveRole Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Tag 1 gives Originator; anything outside 1 and 2 throws.
        return value switch
        {
            1 => LiveRole.Originator,
            2 => LiveRole.Participant,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLiveRole.Read()", value))
        };
    }

    public override int AllocationSize(LiveRole value)
    {
        return 4;
    }

    public override void Write(LiveRole value, BigEndianStream stream)
    {
        switch (value)
        {
            case LiveRole.Originator:
                stream.WriteInt(1);
                break;
            case LiveRole.Participant:
                stream.WriteInt(2);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeLiveRole.Write()", value));
        }
    }
}

/// <summary>
/// Encodes MemberRole as tag 1 for Admin and 2 for Member.
/// </summary>
internal class FfiConverterTypeMemberRole : FfiConverterRustBuffer<MemberRole>
{
    public static FfiConverterTypeMemberRole INSTANCE = new FfiConverterTypeMemberRole();

    public override MemberRole Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // A tag of 0 is not a valid role here: it falls to the throwing arm like any other unknown
        // number.
        return value switch
        {
            1 => MemberRole.Admin,
            2 => MemberRole.Member,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeMemberRole.Read()", value))
        };
    }

    public override int AllocationSize(MemberRole value)
    {
        return 4;
    }

    /// <summary>
    /// Admin is written as 1 and Member as 2, the same numbers Read expects.
    /// </summary>
    public override void Write(MemberRole value, BigEndianStream stream)
    {
        switch (value)
        {
            case MemberRole.Admin:
                stream.WriteInt(1);
                break;
            case MemberRole.Member:
                stream.WriteInt(2);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeMemberRole.Write()", value));
        }
    }
}

/// <summary>
/// Encodes NetworkChangeReason as tags 1 to 9, following the order of the cases below.
/// </summary>
internal class FfiConverterTypeNetworkChangeReason : FfiConverterRustBuffer<NetworkChangeReason>
{
    public static FfiConverterTypeNetworkChangeReason INSTANCE = new FfiConverterTypeNetworkChangeReason();

    public override NetworkChangeReason Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Tag 6 gives Ipv4 and tag 9 gives Wake; tag 10 throws.
        return value switch
        {
            1 => NetworkChangeReason.Status,
            2 => NetworkChangeReason.PrimaryIface,
            3 => NetworkChangeReason.Gateway,
            4 => NetworkChangeReason.Expensive,
            5 => NetworkChangeReason.Constrained,
            6 => NetworkChangeReason.Ipv4,
            7 => NetworkChangeReason.Ipv6,
            8 => NetworkChangeReason.Dns,
            9 => NetworkChangeReason.Wake,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeNetworkChangeReason.Read()", value))
        };
    }

    public override int AllocationSize(NetworkChangeReason value)
    {
        // Only the tag is written, so all nine reasons take 4 bytes.
        return 4;
    }

    public override void Write(NetworkChangeReason value, BigEndianStream stream)
    {
        // Each case writes the number Read maps back to the same reason; adding a reason needs a
        // new arm here and in Read with the same number.
        switch (value)
        {
            case NetworkChangeReason.Status:
                stream.WriteInt(1);
                break;
            case NetworkChangeReason.PrimaryIface:
                stream.WriteInt(2);
                break;
            case NetworkChangeReason.Gateway:
                stream.WriteInt(3);
                break;
            case NetworkChangeReason.Expensive:
                stream.WriteInt(4);
                break;
            case NetworkChangeReason.Constrained:
                stream.WriteInt(5);
                break;
            case NetworkChangeReason.Ipv4:
                stream.WriteInt(6);
                break;
            case NetworkChangeReason.Ipv6:
                stream.WriteInt(7);
                break;
            case NetworkChangeReason.Dns:
                stream.WriteInt(8);
                break;
            case NetworkChangeReason.Wake:
                stream.WriteInt(9);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeNetworkChangeReason.Write()", value));
        }
    }
}

/// <summary>
/// Encodes OfflineKind as tags 1 to 5, from NotOnThisNetwork to Unreachable.
/// </summary>
internal class FfiConverterTypeOfflineKind : FfiConverterRustBuffer<OfflineKind>
{
    public static FfiConverterTypeOfflineKind INSTANCE = new FfiConverterTypeOfflineKind();

    public override OfflineKind Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Tag 4 gives Trying; tag 6 throws.
        return value switch
        {
            1 => OfflineKind.NotOnThisNetwork,
            2 => OfflineKind.StayingRelayed,
            3 => OfflineKind.RelayNameUnreachable,
            4 => OfflineKind.Trying,
            5 => OfflineKind.Unreachable,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeOfflineKind.Read()", value))
        };
    }

    public override int AllocationSize(OfflineKind value)
    {
        return 4;
    }

    public override void Write(OfflineKind value, BigEndianStream stream)
    {
        // The numbering here must stay in step with Read, or a kind would decode as its neighbour.
        switch (value)
        {
            case OfflineKind.NotOnThisNetwork:
                stream.WriteInt(1);
                break;
            case OfflineKind.StayingRelayed:
                stream.WriteInt(2);
                break;
            case OfflineKind.RelayNameUnreachable:
                stream.WriteInt(3);
                break;
            case OfflineKind.Trying:
                stream.WriteInt(4);
                break;
            case OfflineKind.Unreachable:
                stream.WriteInt(5);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeOfflineKind.Write()", value));
        }
    }
}

/// <summary>
/// Encodes PeerVersion as tag 1 for Older and 2 for Newer.
/// </summary>
internal class FfiConverterTypePeerVersion : FfiConverterRustBuffer<PeerVersion>
{
    public static FfiConverterTypePeerVersion INSTANCE = new FfiConverterTypePeerVersion();

    public override PeerVersion Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Any tag other than 1 or 2 throws.
        return value switch
        {
            1 => PeerVersion.Older,
            2 => PeerVersion.Newer,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypePeerVersion.Read()", value))
        };
    }

    public override int AllocationSize(PeerVersion value)
    {
        return 4;
    }

    public override void Write(PeerVersion value, BigEndianStream stream)
    {
        switch (value)
        {
            case PeerVersion.Older:
                stream.WriteInt(1);
                break;
            case PeerVersion.Newer:
                stream.WriteInt(2);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypePeerVersion.Write()", value));
        }
    }
}

/// <summary>
/// Port mapping status as a record hierarchy, so one case can carry data; as records, two instances
/// of the same data-free case compare equal.
/// </summary>
internal record PortMappingState
{
    public record Off : PortMappingState
    {
    }

    public record Asking : PortMappingState
    {
    }

    public record Refused : PortMappingState
    {
    }

    /// <summary>
    /// The only case with data; Address is written after the tag and read back in the same
    /// position.
    /// </summary>
    public record Forwarded(
        string Address
    ) : PortMappingState;

    public record NoRouter : PortMappingState
    {
    }

    public record NotForwardable : PortMappingState
    {
    }

    public record RouterBehindNat : PortMappingState
    {
    }
}

/// <summary>
/// Encodes PortMappingState as a tag from 1 to 7, followed by the Address string for Forwarded.
/// </summary>
internal class FfiConverterTypePortMappingState : FfiConverterRustBuffer<PortMappingState>
{
    /// <summary>
    /// Typed as the base converter class, so callers reach it only through the
    /// FfiConverterRustBuffer members.
    /// </summary>
    public static FfiConverterRustBuffer<PortMappingState> INSTANCE = new FfiConverterTypePortMappingState();

    public override PortMappingState Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Tags follow the order the cases are declared in: 1 Off through 7 RouterBehindNat.
        return value switch
        {
            1 => new PortMappingState.Off(),
            2 => new PortMappingState.Asking(),
            3 => new PortMappingState.Refused(),
            4 => new PortMappingState.Forwarded(
                FfiConverterString.INSTANCE.Read(stream)
            ),
            5 => new PortMappingState.NoRouter(),
            6 => new PortMappingState.NotForwardable(),
            7 => new PortMappingState.RouterBehindNat(),
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypePortMappingState.Read()", value))
        };
    }

    /// <summary>
    /// Unlike the plain enums, the size depends on the case, since Forwarded adds its string.
    /// </summary>
    public override int AllocationSize(PortMappingState value)
    {
        switch (value)
        {
            case PortMappingState.Off:
            {
                return 4;
            }

            case PortMappingState.Asking:
            {
                return 4;
            }

            case PortMappingState.Refused:
            {
                return 4;
            }

            case PortMappingState.Forwarded forwarded:
            {
                // The 4-byte tag plus whatever the string converter reports for the address, so
                // this stays correct however that converter lays strings out.
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(forwarded.Address);
            }

            case PortMappingState.NoRouter:
            {
                return 4;
            }

            case PortMappingState.NotForwardable:
            {
                return 4;
            }

            case PortMappingState.RouterBehindNat:
            {
                return 4;
            }

            // Reached for null, for a bare PortMappingState, or for any other derived record, none
            // of which match a case above.
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypePortMappingState.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Writes the same tags Read consumes and, for Forwarded, the address right after its tag.
    /// </summary>
    public override void Write(PortMappingState value, BigEndianStream stream)
    {
        switch (value)
        {
            case PortMappingState.Off:
            {
                stream.WriteInt(1);
                break;
            }

            case PortMappingState.Asking:
            {
                stream.WriteInt(2);
                break;
            }

            case PortMappingState.Refused:
            {
                stream.WriteInt(3);
                break;
            }

            case PortMappingState.Forwarded forwarded:
            {
                // The tag must precede the address, because Read chooses the case before reading
                // the string.
                stream.WriteInt(4);
                FfiConverterString.INSTANCE.Write(forwarded.Address, stream);
                break;
            }

            case PortMappingState.NoRouter:
            {
                stream.WriteInt(5);
                break;
            }

            case PortMappingState.NotForwardable:
            {
                stream.WriteInt(6);
                break;
            }

            case PortMappingState.RouterBehindNat:
            {
                stream.WriteInt(7);
                break;
            }

            default:
                // Throws for the same unmatched values as AllocationSize, so a value that sized
                // without error also writes without error.
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypePortMappingState.Write()", value));
        }
    }
}

/// <summary>
/// Encodes ProjectService as tag 1 for Directory and 2 for Rendezvous.
/// </summary>
internal class FfiConverterTypeProjectService : FfiConverterRustBuffer<ProjectService>
{
    public static FfiConverterTypeProjectService INSTANCE = new FfiConverterTypeProjectService();

    public override ProjectService Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // An unknown tag throws instead of defaulting to either service.
        return value switch
        {
            1 => ProjectService.Directory,
            2 => ProjectService.Rendezvous,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeProjectService.Read()", value))
        };
    }

    public override int AllocationSize(ProjectService value)
    {
        return 4;
    }

    public override void Write(ProjectService value, BigEndianStream stream)
    {
        switch (value)
        {
            case ProjectService.Directory:
                stream.WriteInt(1);
                break;
            case ProjectService.Rendezvous:
                stream.WriteInt(2);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeProjectService.Write()", value));
        }
    }
}

/// <summary>
/// Encodes ReaddOutcome as tags 1 to 8, in the order of the cases from Added to Busy.
/// </summary>
internal class FfiConverterTypeReaddOutcome : FfiConverterRustBuffer<ReaddOutcome>
{
    public static FfiConverterTypeReaddOutcome INSTANCE = new FfiConverterTypeReaddOutcome();

    public override ReaddOutcome Read(BigEndianStream stream)
    {
        var value = stream.ReadInt();
        // Tag 1 gives Added and tag 8 gives Busy; 9 or more throws.
        return value switch
        {
            1 => ReaddOutcome.Added,
            2 => ReaddOutcome.NotAddableFromHere,
            3 => ReaddOutcome.CouldNotReach,
            4 => ReaddOutcome.CouldNotReachHomeNetworkOnly,
            5 => ReaddOutcome.DeviceDidNotAsk,
            6 => ReaddOutcome.DeviceBrokeItsCode,
            7 => ReaddOutcome.Unfinished,
            8 => ReaddOutcome.Busy,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeReaddOutcome.Read()", value))
        };
    }

    public override int AllocationSize(ReaddOutcome value)
    {
        // Only the tag is written, so all eight outcomes take 4 bytes.
        return 4;
    }

    public override void Write(ReaddOutcome value, BigEndianStream stream)
    {
        // Each outcome writes the number Read maps back to it; a new outcome needs matching arms
        // in both methods.
        switch (value)
        {
            case ReaddOutcome.Added:
                stream.WriteInt(1);
                break;
            case ReaddOutcome.NotAddableFromHere:
                stream.WriteInt(2);
                break;
            case ReaddOutcome.CouldNotReach:
                stream.WriteInt(3);
                break;
            case ReaddOutcome.CouldNotReachHomeNetworkOnly:
                stream.WriteInt(4);
                break;
            case ReaddOutcome.DeviceDidNotAsk:
                stream.WriteInt(5);
                break;
            case ReaddOutcome.DeviceBrokeItsCode:
                stream.WriteInt(6);
                break;
            case ReaddOutcome.Unfinished:
                stream.WriteInt(7);
                break;
            case ReaddOutcome.Busy:
                stream.WriteInt(8);
                break;
            default:
                // Reached only by an integer cast to ReaddOutcome outside its eight named members.
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeReaddOutcome.Write()", value));
        }
    }
}

/*
 * Converts a set of C# enums, variant records and one exception type to and from a byte stream,
 * with one converter class per type, each reachable through a static INSTANCE. Every converter
 * first writes an integer tag, counted as 4 bytes, numbered from 1 in declaration order. Variants
 * that carry data follow the tag with each field, written by that field's own converter. Read
 * consumes the tag and rebuilds the value, Write emits the same bytes in the same order, and
 * AllocationSize reports how many bytes Write will produce, so a buffer can be sized before
 * writing. Unknown tags on read and unmatched values on write or sizing throw InternalException.
 */
using System;

namespace uniffi.valbera_ffi {
    /// <summary>
    /// Closed set of states modelled as nested records deriving from this base; a value's state is
    /// its runtime type, which the converter tells apart by type patterns. The bare base record
    /// carries no tag, so passing it to the converter lands in the default branches.
    /// </summary>
    internal record RecoveryState() {
        public record None: RecoveryState
        {
        }
        public record NewIdentityMade: RecoveryState
        {
        }
        /// <summary>
        /// The positional parameter gives this record a NotTold property and a Deconstruct method,
        /// which the converter's HandedOver(var notTold) patterns rely on to pull the count out.
        /// </summary>
        public record HandedOver(uint NotTold): RecoveryState()
        {
        }
        public record ProfileNotChosen: RecoveryState
        {
        }
    }

    /// <summary>
    /// Tags for this type: None=1, NewIdentityMade=2, HandedOver=3, ProfileNotChosen=4. Read,
    /// AllocationSize and Write must agree on them and on the payload layout, or a value written
    /// here will be decoded as a different state.
    /// </summary>
    internal class FfiConverterTypeRecoveryState : FfiConverterRustBuffer<RecoveryState>
    {
        /// <summary>
        /// Typed as the base converter, so callers reach only the members FfiConverterRustBuffer
        /// declares.
        /// </summary>
        public static FfiConverterRustBuffer<RecoveryState> INSTANCE = new FfiConverterTypeRecoveryState();

        /// <summary>
        /// Reads the tag, then builds the matching record. For tag 3 it also reads a uint, so the
        /// stream holds tag 3 followed by the NotTold value; the other tags carry nothing after
        /// them.
        /// </summary>
        public override RecoveryState Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return new RecoveryState.None();
                case 2:
                    return new RecoveryState.NewIdentityMade();
                case 3:
                    // The payload is read only after the tag, matching the order in which Write
                    // emits them.
                    return new RecoveryState.HandedOver(
                        FfiConverterUInt32.INSTANCE.Read(stream));
                case 4:
                    return new RecoveryState.ProfileNotChosen();
                // A tag of 0, a negative tag, or anything above 4 ends up here, so a sender with
                // more states than this list fails loudly instead of being mapped to a wrong one.
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRecoveryState.Read()", value));
            }
        }

        /// <summary>
        /// Must match the byte count Write emits for the same value. The three data-free states
        /// cost just the 4-byte tag.
        /// </summary>
        public override int AllocationSize(RecoveryState value)
        {
            switch (value)
            {
                case RecoveryState.None:
                {
                    return 4;
                }
                case RecoveryState.NewIdentityMade:
                {
                    return 4;
                }
                // Size is the tag plus whatever the UInt32 converter reports for the NotTold
                // value, so it follows that converter rather than a fixed number.
                case RecoveryState.HandedOver(var notTold):
                {
                    return 4
                           + FfiConverterUInt32.INSTANCE.AllocationSize(notTold)
                        ;
                }
                case RecoveryState.ProfileNotChosen:
                {
                    return 4;
                }
                // Reached by null, because type patterns do not match null, and by an instance of
                // the bare RecoveryState base; both throw, and for null the message shows an empty
                // value.
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRecoveryState.AllocationSize()", value));
            }
        }

        /// <summary>
        /// Writes the tag first, then any payload, in the same layout Read expects; a new state
        /// must be added to all three switches with the same tag.
        /// </summary>
        public override void Write(RecoveryState value, BigEndianStream stream)
        {
            switch (value)
            {
                case RecoveryState.None:
                {
                    stream.WriteInt(1);
                    break;
                }
                case RecoveryState.NewIdentityMade:
                {
                    stream.WriteInt(2);
                    break;
                }
                case RecoveryState.HandedOver(var notTold):
                {
                    stream.WriteInt(3);
                    // Written right after tag 3, so Read finds the uint exactly where it looks for
                    // it.
                    FfiConverterUInt32.INSTANCE.Write(notTold, stream);
                    break;
                }
                case RecoveryState.ProfileNotChosen:
                {
                    stream.WriteInt(4);
                    break;
                }
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRecoveryState.Write()", value));
            }
        }
    }

    /// <summary>
    /// Crosses the boundary as tag 1 for Message and 2 for Membership, set by the converter's
    /// switches and not by the enum's underlying values 0 and 1.
    /// </summary>
    internal enum RefusalKind {
        Message,
        Membership
    }

    /// <summary>
    /// Each tag is mapped by name in the switches, so reordering the C# members leaves the byte
    /// format unchanged as long as the switches stay as they are.
    /// </summary>
    internal class FfiConverterTypeRefusalKind : FfiConverterRustBuffer<RefusalKind>
    {
        public static FfiConverterTypeRefusalKind INSTANCE = new FfiConverterTypeRefusalKind();

        /// <summary>
        /// Tag 1 gives Message and tag 2 gives Membership; any other tag throws.
        /// </summary>
        public override RefusalKind Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return RefusalKind.Message;
                case 2:
                    return RefusalKind.Membership;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRefusalKind.Read()", value));
            }
        }

        /// <summary>
        /// No member carries data, so every value is just the tag.
        /// </summary>
        public override int AllocationSize(RefusalKind value)
        {
            return 4;
        }

        /// <summary>
        /// The default branch catches integers cast to the enum that match no member, such as
        /// (RefusalKind)7, instead of writing a tag Read would reject.
        /// </summary>
        public override void Write(RefusalKind value, BigEndianStream stream)
        {
            switch (value)
            {
                case RefusalKind.Message:
                    stream.WriteInt(1);
                    break;
                case RefusalKind.Membership:
                    stream.WriteInt(2);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRefusalKind.Write()", value));
            }
        }
    }

    /// <summary>
    /// Crosses the boundary as tag 1 for BrokeTheRules and 2 for ReusedAPlace.
    /// </summary>
    internal enum RefusalReason {
        BrokeTheRules,
        ReusedAPlace
    }

    /// <summary>
    /// Same shape as the RefusalKind converter: fixed-size tags, no payload, and a throw for any
    /// unlisted value.
    /// </summary>
    internal class FfiConverterTypeRefusalReason : FfiConverterRustBuffer<RefusalReason>
    {
        public static FfiConverterTypeRefusalReason INSTANCE = new FfiConverterTypeRefusalReason();

        /// <summary>
        /// Anything other than 1 or 2 on the stream throws instead of producing a default reason.
        /// </summary>
        public override RefusalReason Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return RefusalReason.BrokeTheRules;
                case 2:
                    return RefusalReason.ReusedAPlace;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRefusalReason.Read()", value));
            }
        }

        public override int AllocationSize(RefusalReason value)
        {
            return 4;
        }

        public override void Write(RefusalReason value, BigEndianStream stream)
        {
            switch (value)
            {
                case RefusalReason.BrokeTheRules:
                    stream.WriteInt(1);
                    break;
                case RefusalReason.ReusedAPlace:
                    stream.WriteInt(2);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRefusalReason.Write()", value));
            }
        }
    }

    /// <summary>
    /// Five members sent as tags 1 to 5 in declaration order; Unknown is an ordinary member with
    /// tag 1, not the fallback for bad input.
    /// </summary>
    internal enum RelayReach {
        Unknown,
        NotForwarded,
        Forwarded,
        Reachable,
        Unreachable
    }

    /// <summary>
    /// Unknown tags throw rather than mapping to RelayReach.Unknown, so a bad or newer tag is
    /// reported and not silently read as Unknown.
    /// </summary>
    internal class FfiConverterTypeRelayReach : FfiConverterRustBuffer<RelayReach>
    {
        public static FfiConverterTypeRelayReach INSTANCE = new FfiConverterTypeRelayReach();

        /// <summary>
        /// Example: a tag of 3 returns Forwarded, the third member, although its underlying enum
        /// value is 2.
        /// </summary>
        public override RelayReach Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return RelayReach.Unknown;
                case 2:
                    return RelayReach.NotForwarded;
                case 3:
                    return RelayReach.Forwarded;
                case 4:
                    return RelayReach.Reachable;
                case 5:
                    return RelayReach.Unreachable;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRelayReach.Read()", value));
            }
        }

        public override int AllocationSize(RelayReach value)
        {
            return 4;
        }

        /// <summary>
        /// Example: Reachable writes 4; Read maps 4 back to Reachable, so the round trip holds.
        /// </summary>
        public override void Write(RelayReach value, BigEndianStream stream)
        {
            switch (value)
            {
                case RelayReach.Unknown:
                    stream.WriteInt(1);
                    break;
                case RelayReach.NotForwarded:
                    stream.WriteInt(2);
                    break;
                case RelayReach.Forwarded:
                    stream.WriteInt(3);
                    break;
                case RelayReach.Reachable:
                    stream.WriteInt(4);
                    break;
                case RelayReach.Unreachable:
                    stream.WriteInt(5);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRelayReach.Write()", value));
            }
        }
    }

    /// <summary>
    /// Six members sent as tags 1 to 6 in declaration order.
    /// </summary>
    internal enum RelayState {
        Off,
        NotRunning,
        Serving,
        PausedOnBattery,
        PausedOnMeteredNetwork,
        PausedOnDailyTotal
    }

    /// <summary>
    /// Like the other enum converters: the tag alone is the payload, and AllocationSize is fixed at
    /// 4.
    /// </summary>
    internal class FfiConverterTypeRelayState : FfiConverterRustBuffer<RelayState>
    {
        public static FfiConverterTypeRelayState INSTANCE = new FfiConverterTypeRelayState();

        /// <summary>
        /// Example: tag 5 returns PausedOnMeteredNetwork; tag 7 or 0 throws.
        /// </summary>
        public override RelayState Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return RelayState.Off;
                case 2:
                    return RelayState.NotRunning;
                case 3:
                    return RelayState.Serving;
                case 4:
                    return RelayState.PausedOnBattery;
                case 5:
                    return RelayState.PausedOnMeteredNetwork;
                case 6:
                    return RelayState.PausedOnDailyTotal;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRelayState.Read()", value));
            }
        }

        public override int AllocationSize(RelayState value)
        {
            return 4;
        }

        /// <summary>
        /// Example: PausedOnDailyTotal writes 6, the highest tag this converter accepts when
        /// reading.
        /// </summary>
        public override void Write(RelayState value, BigEndianStream stream)
        {
            switch (value)
            {
                case RelayState.Off:
                    stream.WriteInt(1);
                    break;
                case RelayState.NotRunning:
                    stream.WriteInt(2);
                    break;
                case RelayState.Serving:
                    stream.WriteInt(3);
                    break;
                case RelayState.PausedOnBattery:
                    stream.WriteInt(4);
                    break;
                case RelayState.PausedOnMeteredNetwork:
                    stream.WriteInt(5);
                    break;
                case RelayState.PausedOnDailyTotal:
                    stream.WriteInt(6);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRelayState.Write()", value));
            }
        }
    }

    /// <summary>
    /// Two outcomes as nested records: Removed carries nothing, while VoteOpen carries an AdminVote
    /// that its own converter writes and reads.
    /// </summary>
    internal record RemovalOutcome() {
        public record Removed: RemovalOutcome
        {
        }
        /// <summary>
        /// The positional parameter supplies the Deconstruct used by the VoteOpen(var vote)
        /// patterns in the converter.
        /// </summary>
        public record VoteOpen(AdminVote Vote): RemovalOutcome()
        {
        }
    }

    /// <summary>
    /// Tags are Removed=1 and VoteOpen=2; for tag 2 the AdminVote's bytes follow at once, so
    /// changing the AdminVote layout changes this type's bytes too.
    /// </summary>
    internal class FfiConverterTypeRemovalOutcome : FfiConverterRustBuffer<RemovalOutcome>
    {
        /// <summary>
        /// Typed as the base converter, like the RecoveryState converter's INSTANCE.
        /// </summary>
        public static FfiConverterRustBuffer<RemovalOutcome> INSTANCE = new FfiConverterTypeRemovalOutcome();

        /// <summary>
        /// For tag 2 the rest of the read is handed to FfiConverterTypeAdminVote, which consumes
        /// however many bytes an AdminVote takes.
        /// </summary>
        public override RemovalOutcome Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return new RemovalOutcome.Removed();
                case 2:
                    return new RemovalOutcome.VoteOpen(
                        FfiConverterTypeAdminVote.INSTANCE.Read(stream));
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRemovalOutcome.Read()", value));
            }
        }

        /// <summary>
        /// For VoteOpen the size is 4 plus what the AdminVote converter reports, so it changes with
        /// the vote's contents.
        /// </summary>
        public override int AllocationSize(RemovalOutcome value)
        {
            switch (value)
            {
                case RemovalOutcome.Removed:
                {
                    return 4;
                }
                case RemovalOutcome.VoteOpen(var vote):
                {
                    // If this sum and Write's output differ, a buffer sized from this method will
                    // not fit what Write emits.
                    return 4
                           + FfiConverterTypeAdminVote.INSTANCE.AllocationSize(vote)
                        ;
                }
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRemovalOutcome.AllocationSize()", value));
            }
        }

        /// <summary>
        /// Writes tag then vote in the same order Read consumes them.
        /// </summary>
        public override void Write(RemovalOutcome value, BigEndianStream stream)
        {
            switch (value)
            {
                case RemovalOutcome.Removed:
                {
                    stream.WriteInt(1);
                    break;
                }
                case RemovalOutcome.VoteOpen(var vote):
                {
                    stream.WriteInt(2);
                    FfiConverterTypeAdminVote.INSTANCE.Write(vote, stream);
                    break;
                }
                // Null or a bare RemovalOutcome instance matches neither pattern and throws here.
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRemovalOutcome.Write()", value));
            }
        }
    }



    /// <summary>
    /// Error type whose variants are nested classes; the private constructors mean only nested
    /// classes can derive from it, so Failed is its only subtype.
    /// </summary>
    internal class RestoreStorageException: UniffiException {
        // Each variant is a nested class
        private RestoreStorageException() {}
        private RestoreStorageException(string Message) : base(Message) {}
        
        public class Failed(
            string @reason
            ) : RestoreStorageException($"@reason={@reason}")
         {
             /// <summary>
             /// Public field holding the reason passed in, read by the converter when sizing and
             /// writing.
             /// </summary>
             public string reason = @reason;
         }
        
    }

    /// <summary>
    /// Implements the same tag scheme for an exception; it also implements CallStatusErrorHandler
    /// for this exception type.
    /// </summary>
    internal class FfiConverterTypeRestoreStorageError : FfiConverterRustBuffer<RestoreStorageException>, CallStatusErrorHandler<RestoreStorageException>
    {
        public static FfiConverterTypeRestoreStorageError INSTANCE = new FfiConverterTypeRestoreStorageError();

        /// <summary>
        /// Returns the exception object instead of throwing it; tag 1 is followed by the reason
        /// string.
        /// </summary>
        public override RestoreStorageException Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return new RestoreStorageException.Failed(
                        FfiConverterString.INSTANCE.Read(stream));
                // Unknown tags throw InternalException; its message says "error value" where the
                // enum converters say "enum value".
                default:
                    throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeRestoreStorageError.Read()", value));
            }
        }

        /// <summary>
        /// A Failed value costs 4 bytes for the tag plus the string converter's size for the
        /// reason.
        /// </summary>
        public override int AllocationSize(RestoreStorageException value)
        {
            switch (value)
            {
                case RestoreStorageException.Failed Failed:
                {
                    return 4
                           + FfiConverterString.INSTANCE.AllocationSize(Failed.reason)
                        ;
                }
                default:
                    throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeRestoreStorageError.AllocationSize()", value));
            }
        }

        public override void Write(RestoreStorageException value, BigEndianStream stream)
        {
            switch (value)
            {
                // The type pattern binds the variable Failed, so Failed.reason here reads the
                // field of this instance.
                case RestoreStorageException.Failed Failed:
                {
                    stream.WriteInt(1);
                    // The reason string follows tag 1, the order Read uses to rebuild it.
                    FfiConverterString.INSTANCE.Write(Failed.reason, stream);
                    break;
                }
                // Null or any other subtype of RestoreStorageException falls through to this
                // throw.
                default:
                    throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeRestoreStorageError.Write()", value));
            }
        }
    }

    /// <summary>
    /// Three members sent as tags 1 to 3 in declaration order.
    /// </summary>
    internal enum RootKeyMove {
        NotAsked,
        Moved,
        Unsettled
    }

    internal class FfiConverterTypeRootKeyMove : FfiConverterRustBuffer<RootKeyMove>
    {
        public static FfiConverterTypeRootKeyMove INSTANCE = new FfiConverterTypeRootKeyMove();

        /// <summary>
        /// Example: tag 2 returns Moved; 4 or higher throws.
        /// </summary>
        public override RootKeyMove Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return RootKeyMove.NotAsked;
                case 2:
                    return RootKeyMove.Moved;
                case 3:
                    return RootKeyMove.Unsettled;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRootKeyMove.Read()", value));
            }
        }

        public override int AllocationSize(RootKeyMove value)
        {
            return 4;
        }

        /// <summary>
        /// Example: Unsettled writes 3, the highest tag Read accepts for this type.
        /// </summary>
        public override void Write(RootKeyMove value, BigEndianStream stream)
        {
            switch (value)
            {
                case RootKeyMove.NotAsked:
                    stream.WriteInt(1);
                    break;
                case RootKeyMove.Moved:
                    stream.WriteInt(2);
                    break;
                case RootKeyMove.Unsettled:
                    stream.WriteInt(3);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRootKeyMove.Write()", value));
            }
        }
    }

    /// <summary>
    /// Three members sent as tags 1 to 3. RootKeyNotice.None is an ordinary member with tag 1 and
    /// has nothing to do with the RecoveryState.None record.
    /// </summary>
    internal enum RootKeyNotice {
        None,
        MoveNeverSettled,
        MainDeviceWithWords
    }

    internal class FfiConverterTypeRootKeyNotice : FfiConverterRustBuffer<RootKeyNotice>
    {
        public static FfiConverterTypeRootKeyNotice INSTANCE = new FfiConverterTypeRootKeyNotice();

        /// <summary>
        /// Example: tag 3 returns MainDeviceWithWords; tags outside 1 to 3 throw.
        /// </summary>
        public override RootKeyNotice Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return RootKeyNotice.None;
                case 2:
                    return RootKeyNotice.MoveNeverSettled;
                case 3:
                    return RootKeyNotice.MainDeviceWithWords;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRootKeyNotice.Read()", value));
            }
        }

        public override int AllocationSize(RootKeyNotice value)
        {
            return 4;
        }

        /// <summary>
        /// Each member writes a tag of its position plus one; None writes 1.
        /// </summary>
        public override void Write(RootKeyNotice value, BigEndianStream stream)
        {
            switch (value)
            {
                case RootKeyNotice.None:
                    stream.WriteInt(1);
                    break;
                case RootKeyNotice.MoveNeverSettled:
                    stream.WriteInt(2);
                    break;
                case RootKeyNotice.MainDeviceWithWords:
                    stream.WriteInt(3);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeRootKeyNotice.Write()", value));
            }
        }
    }

    /// <summary>
    /// Four members sent as tags 1 to 4 in declaration order.
    /// </summary>
    internal enum ServerChoice {
        NotChosen,
        Skipped,
        Project,
        Own
    }

    internal class FfiConverterTypeServerChoice : FfiConverterRustBuffer<ServerChoice>
    {
        public static FfiConverterTypeServerChoice INSTANCE = new FfiConverterTypeServerChoice();

        /// <summary>
        /// Example: tag 4 returns Own; tag 0 throws rather than meaning NotChosen.
        /// </summary>
        public override ServerChoice Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return ServerChoice.NotChosen;
                case 2:
                    return ServerChoice.Skipped;
                case 3:
                    return ServerChoice.Project;
                case 4:
                    return ServerChoice.Own;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeServerChoice.Read()", value));
            }
        }

        public override int AllocationSize(ServerChoice value)
        {
            return 4;
        }

        /// <summary>
        /// Example: Project writes 3, matching case 3 in Read.
        /// </summary>
        public override void Write(ServerChoice value, BigEndianStream stream)
        {
            switch (value)
            {
                case ServerChoice.NotChosen:
                    stream.WriteInt(1);
                    break;
                case ServerChoice.Skipped:
                    stream.WriteInt(2);
                    break;
                case ServerChoice.Project:
                    stream.WriteInt(3);
                    break;
                case ServerChoice.Own:
                    stream.WriteInt(4);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeServerChoice.Write()", value));
            }
        }
    }

    /// <summary>
    /// Four members sent as tags 1 to 4 in declaration order.
    /// </summary>
    internal enum ServerReach {
        NotUsed,
        Waiting,
        Reached,
        Unreachable
    }

    internal class FfiConverterTypeServerReach : FfiConverterRustBuffer<ServerReach>
    {
        public static FfiConverterTypeServerReach INSTANCE = new FfiConverterTypeServerReach();

        /// <summary>
        /// Example: tag 2 returns Waiting; anything outside 1 to 4 throws.
        /// </summary>
        public override ServerReach Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return ServerReach.NotUsed;
                case 2:
                    return ServerReach.Waiting;
                case 3:
                    return ServerReach.Reached;
                case 4:
                    return ServerReach.Unreachable;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeServerReach.Read()", value));
            }
        }

        public override int AllocationSize(ServerReach value)
        {
            return 4;
        }

        /// <summary>
        /// Example: Unreachable writes 4; this value differs from RelayReach.Unreachable, which
        /// writes 5 in its own converter.
        /// </summary>
        public override void Write(ServerReach value, BigEndianStream stream)
        {
            switch (value)
            {
                case ServerReach.NotUsed:
                    stream.WriteInt(1);
                    break;
                case ServerReach.Waiting:
                    stream.WriteInt(2);
                    break;
                case ServerReach.Reached:
                    stream.WriteInt(3);
                    break;
                case ServerReach.Unreachable:
                    stream.WriteInt(4);
                    break;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeServerReach.Write()", value));
            }
        }
    }

    /// <summary>
    /// Five members sent as tags 1 to 5 in declaration order.
    /// </summary>
    internal enum Standing {
        Member,
        Leaving,
        Left,
        Removed,
        Refused
    }

    internal class FfiConverterTypeStanding : FfiConverterRustBuffer<Standing>
    {
        public static FfiConverterTypeStanding INSTANCE = new FfiConverterTypeStanding();

        /// <summary>
        /// Example: tag 4 returns Removed and tag 5 returns Refused; 6 or higher throws.
        /// </summary>
        public override Standing Read(BigEndianStream stream)
        {
            var value = stream.ReadInt();
            switch (value)
            {
                case 1:
                    return Standing.Member;
                case 2:
                    return Standing.Leaving;
                case 3:
                    return Standing.Left;
                case 4:
                    return Standing.Removed;
                case 5:
                    return Standing.Refused;
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeStanding.Read()", value));
            }
        }

        public override int AllocationSize(Standing value)
        {
            return 4;
        }

        /// <summary>
        /// Example: Leaving writes 2; adding a member means updating both switches with the same
        /// new tag.
        /// </summary>
        public override void Write(Standing value, BigEndianStream stream)
        {
            switch (value)
            {
                case Standing.Member:
                    stream.WriteInt(1);
                    break;
                case Standing.Leaving:
                    stream.WriteInt(2);
                    break;
                case Standing.Left:
                    stream.WriteInt(3);
                    break;
                case Standing.Removed:
                    stream.WriteInt(4);
                    break;
                case Standing.Refused:
                    stream.WriteInt(5);
                    break;
                // Catches integers cast to Standing that match none of the five members.
                default:
                    throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeStanding.Write()", value));
            }
        }
    }

}

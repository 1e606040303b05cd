namespace uniffi.valbera_ffi {
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Serialization;
using System.Runtime.CompilerServices;

#pragma warning disable 8019

    /**
     * A not-quite-live sibling session. Anything that can be asked of it off the
     * history alone - is it still up, does it need to be answered?
     */
    internal record SiblingLiveSession (
        string ConversationId, 
        string SessionId, 
        bool IsOriginator, 
        bool Transferable, 
        FfiCallMediaKind? Media
    ) {
    }

    /// <summary>
    /// Read, AllocationSize and Write must list SiblingLiveSession's fields in one order, matching
    /// Core's encoding. A field added to the record needs all three methods changed together.
    /// </summary>
    class FfiConverterTypeSiblingLiveSession: FfiConverterRustBuffer<SiblingLiveSession> {
        public static FfiConverterTypeSiblingLiveSession INSTANCE = new FfiConverterTypeSiblingLiveSession();

        public override SiblingLiveSession Read(BigEndianStream stream) {
            // Arguments are read in the order Core wrote the fields. The buffer carries no names
            // or tags, so swapping two reads of the same type, such as the two strings or the two
            // booleans, would exchange values without any error.
            return new SiblingLiveSession(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFfiCallMediaKind.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// This must count exactly the fields Write emits, because the total sizes the buffer
        /// before anything is written. Media counts its presence marker even when it is null.
        /// </summary>
        public override int AllocationSize(SiblingLiveSession value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
                FfiConverterString.INSTANCE.AllocationSize(value.SessionId) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.IsOriginator) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Transferable) +
                FfiConverterOptionalTypeFfiCallMediaKind.INSTANCE.AllocationSize(value.Media);
        }

        public override void Write(SiblingLiveSession value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
            FfiConverterString.INSTANCE.Write(value.SessionId, stream);
            FfiConverterBoolean.INSTANCE.Write(value.IsOriginator, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Transferable, stream);
            // A null Media is encoded as absent rather than as a media kind, so Read returns null
            // for it.
            FfiConverterOptionalTypeFfiCallMediaKind.INSTANCE.Write(value.Media, stream);
        }
    }




    /**
     * The retired *Self*'s side of a succession: the successor it points at and
     * when the claim came out (ADR-0064). The successor's side has no companion
     * record - the new device *is* the successor, and Core already reports the key
     * swap as new keys.
     *
     * `expired` is computed from the device's own clock against Core's
     * `SUCCESSION_OFFER_TTL`, so every surface agrees on when "the successor never
     * completed" becomes a fact rather than a state.
     */
    internal record SuccessorOffer (
        string SuccessorUserId, 
        ulong RetiredAt, 
        ulong ExpiresAt, 
        bool Expired
    ) {
    }

    class FfiConverterTypeSuccessorOffer: FfiConverterRustBuffer<SuccessorOffer> {
        public static FfiConverterTypeSuccessorOffer INSTANCE = new FfiConverterTypeSuccessorOffer();

        public override SuccessorOffer Read(BigEndianStream stream) {
            // Expired is taken as sent and is not recomputed from ExpiresAt here, so it reflects
            // the clock when Core built the record.
            return new SuccessorOffer(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Each UInt64 takes 8 bytes and the boolean 1, so the fixed fields add 17 bytes on top of
        /// the successor id's string size.
        /// </summary>
        public override int AllocationSize(SuccessorOffer value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.SuccessorUserId) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.RetiredAt) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.Expired);
        }

        public override void Write(SuccessorOffer value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.SuccessorUserId, stream);
            // RetiredAt precedes ExpiresAt. Both are UInt64, so swapping the two writes would
            // still decode, but with the timestamps exchanged.
            FfiConverterUInt64.INSTANCE.Write(value.RetiredAt, stream);
            FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Expired, stream);
        }
    }




    /**
     * A preview Core would not make one of. Failure stays inside the preview
     * service: a surface falls back to its generic copy and the message still
     * arrives.
     */
    internal record Unreadable (
        UnreadableReason Reason, 
        string Text, 
        ulong Time
    ) {
    }

    class FfiConverterTypeUnreadable: FfiConverterRustBuffer<Unreadable> {
        public static FfiConverterTypeUnreadable INSTANCE = new FfiConverterTypeUnreadable();

        public override Unreadable Read(BigEndianStream stream) {
            // Reason comes first on the wire, ahead of Text and Time. Moving it would shift every
            // later field.
            return new Unreadable(
                FfiConverterTypeUnreadableReason.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(Unreadable value) {
            return 
                FfiConverterTypeUnreadableReason.INSTANCE.AllocationSize(value.Reason) +
                FfiConverterString.INSTANCE.AllocationSize(value.Text) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.Time);
        }

        public override void Write(Unreadable value, BigEndianStream stream) {
            FfiConverterTypeUnreadableReason.INSTANCE.Write(value.Reason, stream);
            FfiConverterString.INSTANCE.Write(value.Text, stream);
            FfiConverterUInt64.INSTANCE.Write(value.Time, stream);
        }
    }




    /**
     * Everything the shell needs to post one wake alert, decided once in Core
     * (ADR-0070): which conversation, who it is *from* and what it says - already
     * filtered, already truncated, already safe to show on a lock screen. No
     * timestamp, no title copy - the shell owns both.
     */
    internal record WakePreview (
        string ConversationId, 
        string? ConversationName, 
        bool IsGroup, 
        string? Sender, 
        string Preview
    ) {
    }

    class FfiConverterTypeWakePreview: FfiConverterRustBuffer<WakePreview> {
        public static FfiConverterTypeWakePreview INSTANCE = new FfiConverterTypeWakePreview();

        public override WakePreview Read(BigEndianStream stream) {
            // The second and fourth values are optional strings and need the optional converter,
            // because their encoding differs from a plain string's. ConversationId and Preview are
            // never null.
            return new WakePreview(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(WakePreview value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.ConversationName) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.IsGroup) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.Sender) +
                FfiConverterString.INSTANCE.AllocationSize(value.Preview);
        }

        public override void Write(WakePreview value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
            // ConversationName and Sender may be null; each is written with a presence marker so
            // Read can return null.
            FfiConverterOptionalString.INSTANCE.Write(value.ConversationName, stream);
            FfiConverterBoolean.INSTANCE.Write(value.IsGroup, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.Sender, stream);
            FfiConverterString.INSTANCE.Write(value.Preview, stream);
        }
    }




    /**
     * The outcome of asking an admin to process an *opt-in* group's add
     * (ADR-0059).
     */
    internal enum AddRequestOutcome {
        
        /**
         * The admin approved it and the member is now in - the add is in the
         * conversation.
         */
        Added,
        /**
         * The member was already in, so there was nothing to request.
         */
        AlreadyAMember,
        /**
         * The member changed between listing and adding, so the request couldn't
         * be formed (`MemberChangedMeanwhile`).
         */
        ChangedMeanwhile,
        /**
         * The candidate has no published key (`NotYetListed`).
         */
        NotYetListed,
        /**
         * The request was refused at submission (`NotAdmin`).
         */
        NotAnAdmin,
        /**
         * The requester is no longer a member of the room (`NotAMember`) - the
         * request was refused at submission.
         */
        NotAMember,
        /**
         * An admin reviewed it and declined.
         */
        Declined,
        PeerOlder,
        PeerNewer
    }

    /// <summary>
    /// Wire tags start at 1 and are fixed per case; they are not the C# ordinal. Added is 1 and
    /// PeerNewer is 9. A new case needs a new tag on both sides, and renumbering would change what
    /// values already agreed with Core mean.
    /// </summary>
    class FfiConverterTypeAddRequestOutcome: FfiConverterRustBuffer<AddRequestOutcome>{
        public static FfiConverterTypeAddRequestOutcome INSTANCE = new FfiConverterTypeAddRequestOutcome();

        public override AddRequestOutcome Read(BigEndianStream stream) {
            // Any tag outside 1 to 9, including 0, throws InternalException instead of falling
            // back to a default outcome.
            int value = stream.ReadInt();
            switch (value) {
                case 1: return AddRequestOutcome.Added;
                case 2: return AddRequestOutcome.AlreadyAMember;
                case 3: return AddRequestOutcome.ChangedMeanwhile;
                case 4: return AddRequestOutcome.NotYetListed;
                case 5: return AddRequestOutcome.NotAnAdmin;
                case 6: return AddRequestOutcome.NotAMember;
                case 7: return AddRequestOutcome.Declined;
                // PeerOlder and PeerNewer take 8 and 9, after Declined. Their tags must stay in
                // step with Write.
                case 8: return AddRequestOutcome.PeerOlder;
                case 9: return AddRequestOutcome.PeerNewer;
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeAddRequestOutcome.Read()");
            }
        }

        public override int AllocationSize(AddRequestOutcome value) {
            // Every case is one big-endian 4-byte int, whatever its value.
            return 4;
        }

        public override void Write(AddRequestOutcome value, BigEndianStream stream) {
            switch (value) {
                case AddRequestOutcome.Added:
                    stream.WriteInt(1);
                    break;
                case AddRequestOutcome.AlreadyAMember:
                    stream.WriteInt(2);
                    break;
                case AddRequestOutcome.ChangedMeanwhile:
                    stream.WriteInt(3);
                    break;
                case AddRequestOutcome.NotYetListed:
                    stream.WriteInt(4);
                    break;
                case AddRequestOutcome.NotAnAdmin:
                    stream.WriteInt(5);
                    break;
                case AddRequestOutcome.NotAMember:
                    stream.WriteInt(6);
                    break;
                case AddRequestOutcome.Declined:
                    stream.WriteInt(7);
                    break;
                case AddRequestOutcome.PeerOlder:
                    stream.WriteInt(8);
                    break;
                case AddRequestOutcome.PeerNewer:
                    stream.WriteInt(9);
                    break;
                // Reached only for a value cast from an int that names no declared case.
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeAddRequestOutcome.Write()");
            }
        }
    }




    /**
     * The outcome of adding a member to a group (ADR-0059): either the add is
     * already in the room, or it has been *requested*.
     */
    internal enum AddToGroupOutcome {
        
        /**
         * The member is already in the group.
         */
        Added,
        /**
         * This was *not* a direct add - it is a request an admin will see as an
         * approve/decline prompt.
         */
        Requested
    }

    /// <summary>
    /// Added is tag 1 and Requested is tag 2. Reading any other int throws rather than guessing
    /// between the two.
    /// </summary>
    class FfiConverterTypeAddToGroupOutcome: FfiConverterRustBuffer<AddToGroupOutcome>{
        public static FfiConverterTypeAddToGroupOutcome INSTANCE = new FfiConverterTypeAddToGroupOutcome();

        public override AddToGroupOutcome Read(BigEndianStream stream) {
            // Decoding stops at the first unknown tag, so a value Core adds later will fail here
            // until a case is added for it.
            int value = stream.ReadInt();
            switch (value) {
                case 1: return AddToGroupOutcome.Added;
                case 2: return AddToGroupOutcome.Requested;
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeAddToGroupOutcome.Read()");
            }
        }

        public override int AllocationSize(AddToGroupOutcome value) {
            return 4;
        }

        public override void Write(AddToGroupOutcome value, BigEndianStream stream) {
            switch (value) {
                case AddToGroupOutcome.Added:
                    stream.WriteInt(1);
                    break;
                case AddToGroupOutcome.Requested:
                    stream.WriteInt(2);
                    break;
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeAddToGroupOutcome.Write()");
            }
        }
    }




    /**
     * What a vote is about (ADR-0067): ejecting a member, or stripping an admin's
     * authority. Mirrors Core's `AdminVoteKind`.
     */
    internal enum AdminVoteKind {
        
        Removal,
        Demotion
    }

    /// <summary>
    /// Removal is 1 and Demotion is 2 on the wire. The two kinds are told apart only by this tag,
    /// so the mapping must stay identical in Read and Write.
    /// </summary>
    class FfiConverterTypeAdminVoteKind: FfiConverterRustBuffer<AdminVoteKind>{
        public static FfiConverterTypeAdminVoteKind INSTANCE = new FfiConverterTypeAdminVoteKind();

        public override AdminVoteKind Read(BigEndianStream stream) {
            int value = stream.ReadInt();
            switch (value) {
                case 1: return AdminVoteKind.Removal;
                case 2: return AdminVoteKind.Demotion;
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeAdminVoteKind.Read()");
            }
        }

        public override int AllocationSize(AdminVoteKind value) {
            return 4;
        }

        public override void Write(AdminVoteKind value, BigEndianStream stream) {
            switch (value) {
                case AdminVoteKind.Removal:
                    stream.WriteInt(1);
                    break;
                case AdminVoteKind.Demotion:
                    stream.WriteInt(2);
                    break;
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeAdminVoteKind.Write()");
            }
        }
    }




    /**
     * The most direct route between us and a peer's address.
     *
     * Inferred, never reported by iroh itself (ADR-0055). So:
     * `SameNetwork` is the most *confident* of the three, and the least true -
     * nothing exchanges local IPs, so it means "a direct path from a private
     * address", which on one LAN ordinarily *is* the same network, but not
     * always.
     */
    internal enum ConnectionPath {
        
        SameNetwork,
        Direct,
        Relayed
    }

    class FfiConverterTypeConnectionPath: FfiConverterRustBuffer<ConnectionPath>{
        public static FfiConverterTypeConnectionPath INSTANCE = new FfiConverterTypeConnectionPath();

        /// <summary>
        /// Tags follow declaration order, with SameNetwork as 1, Direct as 2 and Relayed as 3.
        /// Reordering the enum is fine as long as these numbers stay.
        /// </summary>
        public override ConnectionPath Read(BigEndianStream stream) {
            int value = stream.ReadInt();
            switch (value) {
                case 1: return ConnectionPath.SameNetwork;
                case 2: return ConnectionPath.Direct;
                case 3: return ConnectionPath.Relayed;
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeConnectionPath.Read()");
            }
        }

        /// <summary>
        /// Fixed at 4 bytes: Relayed, for example, is written as 00 00 00 03.
        /// </summary>
        public override int AllocationSize(ConnectionPath value) {
            return 4;
        }

        public override void Write(ConnectionPath value, BigEndianStream stream) {
            switch (value) {
                case ConnectionPath.SameNetwork:
                    stream.WriteInt(1);
                    break;
                case ConnectionPath.Direct:
                    stream.WriteInt(2);
                    break;
                case ConnectionPath.Relayed:
                    stream.WriteInt(3);
                    break;
                // Reached only for a ConnectionPath cast from an int outside the three declared
                // cases.
                default: throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeConnectionPath.Write()");
            }
        }
    }
}

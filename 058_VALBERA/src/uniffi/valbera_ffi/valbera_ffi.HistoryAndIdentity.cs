using System.Runtime.CompilerServices;


namespace uniffi.valbera_ffi;



/// <summary>
/// Moves GroupRelay to and from the big-endian buffer shared with the native core. The layout is
/// the five fields back to back, with no field tags and no version marker, so both sides must agree
/// on the order.
/// </summary>
class FfiConverterTypeGroupRelay: FfiConverterRustBuffer<GroupRelay> {
    public override GroupRelay Read(BigEndianStream stream) {
        // Arguments are read in the exact order Write emits them. The first three are all strings,
        // so swapping any two of them would still decode without error but quietly exchange their
        // values.
        return new GroupRelay(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Must total exactly the fields Write emits. The buffer is sized from this sum before Write
    /// runs, so a field added to Write but not here leaves it too short.
    /// </summary>
    public override int AllocationSize(GroupRelay value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.RelayAddress) +
            FfiConverterString.INSTANCE.AllocationSize(value.OfferedById) +
            FfiConverterString.INSTANCE.AllocationSize(value.OfferedByName) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IsMine) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.OfferedAt);
    }

    public override void Write(GroupRelay value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.RelayAddress, stream);
            FfiConverterString.INSTANCE.Write(value.OfferedById, stream);
            FfiConverterString.INSTANCE.Write(value.OfferedByName, stream);
            FfiConverterBoolean.INSTANCE.Write(value.IsMine, stream);
            FfiConverterUInt64.INSTANCE.Write(value.OfferedAt, stream);
    }


    /// <summary>
    /// The converter keeps no state, so this one shared instance serves every call.
    /// </summary>
    public static FfiConverterTypeGroupRelay INSTANCE = new FfiConverterTypeGroupRelay();
}



/// A relay candidate as known to this device, from either the relay's
/// signed public offer record or this account's local group offer state.
internal record GroupRelayCandidate(
    /// Native address of the hosting Iroh node, as advertised or configured.
    string RelayAddress,
    /// Why this device currently knows about this relay candidate.
    GroupRelaySource Source,
    /// Whether the public offer record marks this relay as currently offered.
    bool Offered
) {
}

/// <summary>
/// Source is handled by its own converter, so its size and encoding come from there rather than
/// from a fixed width.
/// </summary>
class FfiConverterTypeGroupRelayCandidate: FfiConverterRustBuffer<GroupRelayCandidate> {
    public override GroupRelayCandidate Read(BigEndianStream stream) {
        return new GroupRelayCandidate(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterTypeGroupRelaySource.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(GroupRelayCandidate value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.RelayAddress) +
            FfiConverterTypeGroupRelaySource.INSTANCE.AllocationSize(value.Source) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Offered);
    }

    public override void Write(GroupRelayCandidate value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.RelayAddress, stream);
            FfiConverterTypeGroupRelaySource.INSTANCE.Write(value.Source, stream);
            FfiConverterBoolean.INSTANCE.Write(value.Offered, stream);
    }


    public static FfiConverterTypeGroupRelayCandidate INSTANCE = new FfiConverterTypeGroupRelayCandidate();
}



/// One page of stored history, newest-first: `messages` ascend in time
/// — already reversed from the store's keyset scan, ready for display.
/// `has_earlier` saves the consumer a per-conversation count query.
internal record HistoryPage(
    Message[] Messages, 
    bool HasEarlier
) {
}

class FfiConverterTypeHistoryPage: FfiConverterRustBuffer<HistoryPage> {
    /// <summary>
    /// The message sequence carries its own length prefix, so HasEarlier is read only after every
    /// message has been consumed. An empty page still carries that prefix.
    /// </summary>
    public override HistoryPage Read(BigEndianStream stream) {
        return new HistoryPage(
            FfiConverterSequenceTypeMessage.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(HistoryPage value) {
        return 
            FfiConverterSequenceTypeMessage.INSTANCE.AllocationSize(value.Messages) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.HasEarlier);
    }

    public override void Write(HistoryPage value, BigEndianStream stream) {
            FfiConverterSequenceTypeMessage.INSTANCE.Write(value.Messages, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HasEarlier, stream);
    }


    public static FfiConverterTypeHistoryPage INSTANCE = new FfiConverterTypeHistoryPage();
}



/// A device's enrolled identity. `user_id` is stable across reinstalls; `device_id`
/// is this specific identity-key generation — equal to the account uuid for a
/// primary (first-boot) device, a fresh uuid for a linked device.
internal record Identity(
    string UserId, 
    string DeviceId, 
    /// True when THIS device holds the account signing (root) key locally —
    /// the primary. A linked device holds only delegated keys and depends on
    /// the primary reachable for authority changes. Refreshed after every
    /// roster merge, so a co-primary completing the root handoff flips it.
    bool HoldsRootKey
) {
}

class FfiConverterTypeIdentity: FfiConverterRustBuffer<Identity> {
    public override Identity Read(BigEndianStream stream) {
        // UserId and DeviceId are both strings, so reordering them here or in Write would swap the
        // values without any decode error. HoldsRootKey is whatever the core sent at read time,
        // and a held copy can go stale after a later roster merge.
        return new Identity(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(Identity value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterString.INSTANCE.AllocationSize(value.DeviceId) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.HoldsRootKey);
    }

    public override void Write(Identity value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.DeviceId, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HoldsRootKey, stream);
    }


    public static FfiConverterTypeIdentity INSTANCE = new FfiConverterTypeIdentity();
}



internal record IgnoredUser(
    string UserId, 
    string Name, 
    ulong IgnoredAt
) {
}

class FfiConverterTypeIgnoredUser: FfiConverterRustBuffer<IgnoredUser> {
    /// <summary>
    /// Same positional rule as the other converters. Name must stay between the two fields around
    /// it, or the later values shift.
    /// </summary>
    public override IgnoredUser Read(BigEndianStream stream) {
        return new IgnoredUser(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(IgnoredUser value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterString.INSTANCE.AllocationSize(value.Name) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.IgnoredAt);
    }

    public override void Write(IgnoredUser value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.Name, stream);
            FfiConverterUInt64.INSTANCE.Write(value.IgnoredAt, stream);
    }


    public static FfiConverterTypeIgnoredUser INSTANCE = new FfiConverterTypeIgnoredUser();
}



/// Minimal call preview recoverable from a call-wake APNs alert. This is
/// deliberately display-only: it may open/focus the app and let the user
/// accept or decline, but it is never treated as call admission authority.
internal record IncomingCallWakePreview(
    string ConversationId, 
    string? ConversationName, 
    bool IsGroup, 
    string? CallerName, 
    string SessionId, 
    string CallUuid, 
    bool HasVideo, 
    ulong InvitedAtMs
) {
}

class FfiConverterTypeIncomingCallWakePreview: FfiConverterRustBuffer<IncomingCallWakePreview> {
    public override IncomingCallWakePreview Read(BigEndianStream stream) {
        // Each optional string carries its own presence marker, so it must be consumed at the same
        // position Write placed it. SessionId and CallUuid are both plain strings, so swapping
        // them would decode cleanly but exchange the two values.
        return new IncomingCallWakePreview(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// A null optional string still has a size here, because its presence marker is written even
    /// when the value is absent.
    /// </summary>
    public override int AllocationSize(IncomingCallWakePreview value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.ConversationName) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IsGroup) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.CallerName) +
            FfiConverterString.INSTANCE.AllocationSize(value.SessionId) +
            FfiConverterString.INSTANCE.AllocationSize(value.CallUuid) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.HasVideo) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.InvitedAtMs);
    }

    public override void Write(IncomingCallWakePreview value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.ConversationName, stream);
            FfiConverterBoolean.INSTANCE.Write(value.IsGroup, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.CallerName, stream);
            FfiConverterString.INSTANCE.Write(value.SessionId, stream);
            FfiConverterString.INSTANCE.Write(value.CallUuid, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HasVideo, stream);
            FfiConverterUInt64.INSTANCE.Write(value.InvitedAtMs, stream);
    }


    public static FfiConverterTypeIncomingCallWakePreview INSTANCE = new FfiConverterTypeIncomingCallWakePreview();
}

/*
 * Converts LinkedDevice, LinkedDeviceNote, LiveInvite, LiveMessage and LiveParticipant values to
 * and from a BigEndianStream, with one converter class per record. Each converter passes every
 * field to the matching string, integer, boolean, optional or LiveInviteState converter singleton.
 * Write emits the fields one after another in a fixed order, and Read consumes them in that same
 * order into the record's positional constructor. AllocationSize adds up the per-field sizes from
 * those same converters, so it must cover exactly the fields that Write emits. The only state the
 * converters hold is their static INSTANCE field.
 */
namespace uniffi.valbera_ffi {

/// <summary>
/// The wire layout is DeviceId, LinkedAt, IsThisDevice, HoldsRootKey, Gone, Name, LastSeen. Name
/// and LastSeen are the two fields encoded through the optional converters.
/// </summary>
internal class FfiConverterTypeLinkedDevice : FfiConverterRustBuffer<LinkedDevice> {
    public override LinkedDevice Read(BigEndianStream stream) {
        // The three boolean reads are told apart only by position. Their order must match both
        // Write and the constructor's parameter order. Otherwise IsThisDevice, HoldsRootKey and
        // Gone would be silently swapped, with no error raised.
        return new LinkedDevice(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream),
            FfiConverterOptionalUInt64.INSTANCE.Read(stream));
    }

    public override int AllocationSize(LinkedDevice value) {
        // This is the sum of each field's encoded size as reported by its own converter. A field
        // added to Write but not here would make the computed size disagree with the bytes
        // actually written.
        return FfiConverterString.INSTANCE.AllocationSize(value.DeviceId) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.LinkedAt) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IsThisDevice) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.HoldsRootKey) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Gone) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.Name) +
            FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.LastSeen);    
    }

    /// <summary>
    /// The order of these calls defines the byte layout that Read expects.
    /// </summary>
    public override void Write(LinkedDevice value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.DeviceId, stream);
        FfiConverterUInt64.INSTANCE.Write(value.LinkedAt, stream);
        FfiConverterBoolean.INSTANCE.Write(value.IsThisDevice, stream);
        FfiConverterBoolean.INSTANCE.Write(value.HoldsRootKey, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Gone, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.Name, stream);
        FfiConverterOptionalUInt64.INSTANCE.Write(value.LastSeen, stream);
    }
    public static FfiConverterTypeLinkedDevice INSTANCE = new FfiConverterTypeLinkedDevice();
}


/// <summary>
/// Positional record. UserId and then Time is also the order in which its converter writes and
/// reads them.
/// </summary>
internal record LinkedDeviceNote(
    string UserId, 
    ulong Time
) {
}

internal class FfiConverterTypeLinkedDeviceNote: FfiConverterRustBuffer<LinkedDeviceNote> {
    /// <summary>
    /// C# evaluates constructor arguments left to right, so the string is consumed from the stream
    /// before the UInt64, which matches the order in Write.
    /// </summary>
    public override LinkedDeviceNote Read(BigEndianStream stream) {
        return new LinkedDeviceNote(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream));
    }

    public override int AllocationSize(LinkedDeviceNote value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.Time);    
    }

    public override void Write(LinkedDeviceNote value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.UserId, stream);
        FfiConverterUInt64.INSTANCE.Write(value.Time, stream);
    }
    public static FfiConverterTypeLinkedDeviceNote INSTANCE = new FfiConverterTypeLinkedDeviceNote();
}


/// <summary>
/// State is the only field here with its own record-specific converter. The others use the shared
/// primitive converters.
/// </summary>
internal record LiveInvite(
    string Id, 
    string SessionId, 
    string AuthorId, 
    string AuthorName, 
    ulong Time, 
    bool UsesBlindRelay, 
    bool CanJoin, 
    LiveInviteState State
) {
}

internal class FfiConverterTypeLiveInvite: FfiConverterRustBuffer<LiveInvite> {
    public override LiveInvite Read(BigEndianStream stream) {
        // The first four reads are all strings: Id, SessionId, AuthorId and AuthorName, in that
        // order. Reordering any of Write's string calls would, for example, hand AuthorName's
        // bytes to Id without raising an error.
        return new LiveInvite(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterTypeLiveInviteState.INSTANCE.Read(stream));
    }

    public override int AllocationSize(LiveInvite value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.Id) +
            FfiConverterString.INSTANCE.AllocationSize(value.SessionId) +
            FfiConverterString.INSTANCE.AllocationSize(value.AuthorId) +
            FfiConverterString.INSTANCE.AllocationSize(value.AuthorName) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.Time) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.UsesBlindRelay) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.CanJoin) +
            FfiConverterTypeLiveInviteState.INSTANCE.AllocationSize(value.State);    
    }

    /// <summary>
    /// State is written last, after the two booleans, and Read takes it in that same final
    /// position.
    /// </summary>
    public override void Write(LiveInvite value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Id, stream);
        FfiConverterString.INSTANCE.Write(value.SessionId, stream);
        FfiConverterString.INSTANCE.Write(value.AuthorId, stream);
        FfiConverterString.INSTANCE.Write(value.AuthorName, stream);
        FfiConverterUInt64.INSTANCE.Write(value.Time, stream);
        FfiConverterBoolean.INSTANCE.Write(value.UsesBlindRelay, stream);
        FfiConverterBoolean.INSTANCE.Write(value.CanJoin, stream);
        FfiConverterTypeLiveInviteState.INSTANCE.Write(value.State, stream);
    }
    public static FfiConverterTypeLiveInvite INSTANCE = new FfiConverterTypeLiveInvite();
}


/// <summary>
/// N and Seq are both uint but sit in different positions, second and sixth. Each is distinguished
/// only by its place in the stream.
/// </summary>
internal record LiveMessage(
    string ConversationId, 
    uint N, 
    string SenderId, 
    string SenderName, 
    bool FromMe, 
    uint Seq, 
    string Text
) {
}

internal class FfiConverterTypeLiveMessage: FfiConverterRustBuffer<LiveMessage> {
    public override LiveMessage Read(BigEndianStream stream) {
        // Field order on the wire is ConversationId, N, SenderId, SenderName, FromMe, Seq, Text.
        // Each read continues from where the previous one stopped, so this sequence must stay
        // identical to Write's.
        return new LiveMessage(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream));
    }

    /// <summary>
    /// Covers the same seven fields as Write, in the same order, so the size can be found before
    /// anything is written.
    /// </summary>
    public override int AllocationSize(LiveMessage value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.N) +
            FfiConverterString.INSTANCE.AllocationSize(value.SenderId) +
            FfiConverterString.INSTANCE.AllocationSize(value.SenderName) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.FromMe) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.Seq) +
            FfiConverterString.INSTANCE.AllocationSize(value.Text);    
    }

    public override void Write(LiveMessage value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
        FfiConverterUInt32.INSTANCE.Write(value.N, stream);
        FfiConverterString.INSTANCE.Write(value.SenderId, stream);
        FfiConverterString.INSTANCE.Write(value.SenderName, stream);
        FfiConverterBoolean.INSTANCE.Write(value.FromMe, stream);
        FfiConverterUInt32.INSTANCE.Write(value.Seq, stream);
        FfiConverterString.INSTANCE.Write(value.Text, stream);
    }
    public static FfiConverterTypeLiveMessage INSTANCE = new FfiConverterTypeLiveMessage();
}


internal record LiveParticipant(
    string UserId, 
    string Name, 
    bool IsOriginator, 
    bool IsMe
) {
}

internal class FfiConverterTypeLiveParticipant: FfiConverterRustBuffer<LiveParticipant> {
    public override LiveParticipant Read(BigEndianStream stream) {
        // The two strings UserId and Name come first, then IsOriginator and IsMe. Both pairs have
        // matching types, so swapping either pair would go undetected at compile time.
        return new LiveParticipant(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream));
    }

    public override int AllocationSize(LiveParticipant value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterString.INSTANCE.AllocationSize(value.Name) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IsOriginator) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IsMe);    
    }

    public override void Write(LiveParticipant value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.UserId, stream);
        FfiConverterString.INSTANCE.Write(value.Name, stream);
        FfiConverterBoolean.INSTANCE.Write(value.IsOriginator, stream);
        FfiConverterBoolean.INSTANCE.Write(value.IsMe, stream);
    }
    /// <summary>
    /// A shared instance that callers use instead of constructing a new converter each time.
    /// </summary>
    public static FfiConverterTypeLiveParticipant INSTANCE = new FfiConverterTypeLiveParticipant();
}


}

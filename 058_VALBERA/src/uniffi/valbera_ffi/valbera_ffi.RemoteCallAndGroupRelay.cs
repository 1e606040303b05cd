/*
 * Defines records passed across the native boundary, plus converters that write each record field
 * by field into a big-endian byte stream and rebuild it from one. A converter's Write emits fields
 * in declaration order. Its Read consumes them in the same order and passes them positionally to
 * the record's constructor. AllocationSize adds up the per-field sizes so a buffer can be sized
 * before writing. The three methods must stay in step: adding, removing or reordering a field in
 * one but not the others shifts every later value, and the other side then decodes the wrong data.
 */
namespace uniffi.valbera_ffi;


/// <summary>
/// Per-participant media snapshot. Read builds it positionally, so the parameter order here is also
/// the order of the encoded fields, and reordering parameters changes how the bytes are
/// interpreted.
/// </summary>
record FfiRemoteCallMediaState(
    string UserId, 
    uint SlotId, 
    bool AudioMuted, 
    bool VideoEnabled, 
    bool Speaking, 
    ulong TargetDelayMs, 
    ulong FramesReceived, 
    ulong PlcFrames, 
    ulong LateDrops, 
    ulong DecryptFailures
) {
}

class FfiConverterTypeFfiRemoteCallMediaState : FfiConverterRustBuffer<FfiRemoteCallMediaState> {
    /// <summary>
    /// Shared instance, used in the same way the nested field converters are reached through their
    /// own INSTANCE fields.
    /// </summary>
    public static FfiConverterTypeFfiRemoteCallMediaState INSTANCE = new FfiConverterTypeFfiRemoteCallMediaState();

    public override FfiRemoteCallMediaState Read(BigEndianStream stream) {
        // C# evaluates arguments left to right, so the stream is consumed in Write's order: user
        // id, slot id, the three flags, then the five 64-bit counters.
        return new FfiRemoteCallMediaState(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Must have one term for every field Write emits. A missing term would size the buffer smaller
    /// than the bytes actually written.
    /// </summary>
    public override int AllocationSize(FfiRemoteCallMediaState value) => (
            FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.SlotId) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.AudioMuted) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.VideoEnabled) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Speaking) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.TargetDelayMs) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.FramesReceived) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.PlcFrames) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.LateDrops) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.DecryptFailures)
    );

    /// <summary>
    /// These calls write only values, with no field names or tags, so a decoder can find each field
    /// only by its position in this sequence.
    /// </summary>
    public override void Write(FfiRemoteCallMediaState value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.UserId, stream);
        FfiConverterUInt32.INSTANCE.Write(value.SlotId, stream);
        FfiConverterBoolean.INSTANCE.Write(value.AudioMuted, stream);
        FfiConverterBoolean.INSTANCE.Write(value.VideoEnabled, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Speaking, stream);
        FfiConverterUInt64.INSTANCE.Write(value.TargetDelayMs, stream);
        FfiConverterUInt64.INSTANCE.Write(value.FramesReceived, stream);
        FfiConverterUInt64.INSTANCE.Write(value.PlcFrames, stream);
        FfiConverterUInt64.INSTANCE.Write(value.LateDrops, stream);
        FfiConverterUInt64.INSTANCE.Write(value.DecryptFailures, stream);
    }
}

/// <summary>
/// Platform-reported video capability used before invite/accept.
/// </summary>
record FfiVideoCodecCapabilities(
    bool CanEncodeAv1, 
    bool CanDecodeAv1
) {
}

class FfiConverterTypeFfiVideoCodecCapabilities : FfiConverterRustBuffer<FfiVideoCodecCapabilities> {
    public static FfiConverterTypeFfiVideoCodecCapabilities INSTANCE = new FfiConverterTypeFfiVideoCodecCapabilities();

    public override FfiVideoCodecCapabilities Read(BigEndianStream stream) {
        // The first boolean read is CanEncodeAv1 and the second is CanDecodeAv1, matching Write.
        // Swapping them would silently exchange the two capabilities, because both have the same
        // type.
        return new FfiVideoCodecCapabilities(
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(FfiVideoCodecCapabilities value) => (
            FfiConverterBoolean.INSTANCE.AllocationSize(value.CanEncodeAv1) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.CanDecodeAv1)
    );

    /// <summary>
    /// Encode capability first, then decode, the same order Read expects.
    /// </summary>
    public override void Write(FfiVideoCodecCapabilities value, BigEndianStream stream) {
        FfiConverterBoolean.INSTANCE.Write(value.CanEncodeAv1, stream);
        FfiConverterBoolean.INSTANCE.Write(value.CanDecodeAv1, stream);
    }
}

/// <summary>
/// An invitation to join someone else's group.
/// </summary>
record GroupInviteProposal(
    string UserId, 
    string ProposerId, 
    string[] ProposerIds, 
    ulong ProposedAt, 
    ulong ExpiresAt, 
    bool ProposedByMe, 
    bool RequestedByMe
) {
}

class FfiConverterTypeGroupInviteProposal : FfiConverterRustBuffer<GroupInviteProposal> {
    public static FfiConverterTypeGroupInviteProposal INSTANCE = new FfiConverterTypeGroupInviteProposal();

    public override GroupInviteProposal Read(BigEndianStream stream) {
        // ProposerIds is the third field and is decoded by the string-sequence converter. It holds
        // many strings, unlike the single ProposerId before it.
        return new GroupInviteProposal(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterSequenceString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The two string terms and the sequence term depend on the actual text and array contents, so
    /// this size differs from one proposal to the next.
    /// </summary>
    public override int AllocationSize(GroupInviteProposal value) => (
            FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterString.INSTANCE.AllocationSize(value.ProposerId) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.ProposerIds) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.ProposedAt) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.ProposedByMe) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.RequestedByMe)
    );

    /// <summary>
    /// ProposedAt and ExpiresAt are both unsigned 64-bit values, so swapping their order here would
    /// go unnoticed by the types but invert the proposal's time window on the reading side.
    /// </summary>
    public override void Write(GroupInviteProposal value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.UserId, stream);
        FfiConverterString.INSTANCE.Write(value.ProposerId, stream);
        // The whole ProposerIds array is written in place, between ProposerId and the two
        // timestamps.
        FfiConverterSequenceString.INSTANCE.Write(value.ProposerIds, stream);
        FfiConverterUInt64.INSTANCE.Write(value.ProposedAt, stream);
        FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
        FfiConverterBoolean.INSTANCE.Write(value.ProposedByMe, stream);
        FfiConverterBoolean.INSTANCE.Write(value.RequestedByMe, stream);
    }
}

/// <summary>
/// A group relay advertised by a member.
/// </summary>
record GroupRelay(
    string RelayAddress, 
    string OfferedById, 
    string OfferedByName, 
    bool IsMine, 
    ulong OfferedAt
) {
}

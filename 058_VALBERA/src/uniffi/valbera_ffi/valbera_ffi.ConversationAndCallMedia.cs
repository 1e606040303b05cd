/*
 * Converts four record types to and from the byte stream of a UniFFI RustBuffer, with one
 * converter class per record. Each class has three methods: Read rebuilds a record field by field
 * from a BigEndianStream, Write emits the same fields in the same order, and AllocationSize adds
 * up the byte sizes of those fields for a given value. Nothing in the stream marks where one field
 * ends or names it. So the three methods in a class, and the layout on the other side of the
 * buffer, must agree on one field order and one converter per field. Strings, options, arrays and
 * nested records are handed to other converters through their shared INSTANCE objects.
 */
namespace uniffi.valbera_ffi;

/// <summary>
/// Maps a Conversation, a record of thirty fields, to and from the buffer. It mixes plain flags,
/// optional values, arrays of strings and members, and nested records such as Standing and the
/// optional last Message.
/// </summary>
internal class FfiConverterTypeConversation: FfiConverterRustBuffer<Conversation> {
    /// <summary>
    /// One shared converter that every caller reuses. The class keeps no per-call state, so the
    /// same object serves all reads, writes and size queries.
    /// </summary>
    public static FfiConverterTypeConversation INSTANCE = new FfiConverterTypeConversation();

    /// <summary>
    /// Named arguments in C# are evaluated in the order they are written, so the argument list is
    /// the read order. Moving Title above ContactRemoved would still compile, but every field after
    /// the move would be filled from the wrong bytes.
    /// </summary>
    public override Conversation Read(BigEndianStream stream) {
        return new Conversation(
            Id: FfiConverterString.INSTANCE.Read(stream),
            IsGroup: FfiConverterBoolean.INSTANCE.Read(stream),
            ContactId: FfiConverterOptionalString.INSTANCE.Read(stream),
            ContactRemoved: FfiConverterBoolean.INSTANCE.Read(stream),
            ContactIgnored: FfiConverterBoolean.INSTANCE.Read(stream),
            Title: FfiConverterString.INSTANCE.Read(stream),
            SharedName: FfiConverterOptionalString.INSTANCE.Read(stream),
            LocalName: FfiConverterOptionalString.INSTANCE.Read(stream),
            Ready: FfiConverterBoolean.INSTANCE.Read(stream),
            HistoryPartial: FfiConverterBoolean.INSTANCE.Read(stream),
            PeerVersion: FfiConverterOptionalTypePeerVersion.INSTANCE.Read(stream),
            Standing: FfiConverterTypeStanding.INSTANCE.Read(stream),
            DeviceCopy: FfiConverterOptionalTypeDeviceCopy.INSTANCE.Read(stream),
            MyRole: FfiConverterOptionalTypeMemberRole.INSTANCE.Read(stream),
            Members: FfiConverterSequenceTypeMember.INSTANCE.Read(stream),
            AdminThreshold: FfiConverterOptionalUInt32.INSTANCE.Read(stream),
            RetentionSecs: FfiConverterOptionalUInt32.INSTANCE.Read(stream),
            RolesDistinct: FfiConverterBoolean.INSTANCE.Read(stream),
            PendingMembers: FfiConverterSequenceString.INSTANCE.Read(stream),
            JoinFailed: FfiConverterSequenceString.INSTANCE.Read(stream),
            GiveUpOffered: FfiConverterBoolean.INSTANCE.Read(stream),
            GiveUpRemovesUser: FfiConverterBoolean.INSTANCE.Read(stream),
            LeaveNeedsAsking: FfiConverterBoolean.INSTANCE.Read(stream),
            Stranded: FfiConverterBoolean.INSTANCE.Read(stream),
            AskToBeAddedAgainOffered: FfiConverterBoolean.INSTANCE.Read(stream),
            AskingToBeAddedAgain: FfiConverterBoolean.INSTANCE.Read(stream),
            LeaveWaiting: FfiConverterBoolean.INSTANCE.Read(stream),
            RejoinVersion: FfiConverterOptionalTypePeerVersion.INSTANCE.Read(stream),
            LastMessage: FfiConverterOptionalTypeMessage.INSTANCE.Read(stream),
            UnreadCount: FfiConverterUInt32.INSTANCE.Read(stream)
        );
    }
    
    /// <summary>
    /// Gives the byte count that Write will emit for this value, so its terms must match Write one
    /// for one. Take a one-to-one chat with ContactId set and an empty Members array. The ContactId
    /// term is then whatever the optional string converter reports for that string, and Members
    /// adds only what the sequence converter reports for zero elements. A term missing here would
    /// leave Write emitting more bytes than were counted.
    /// </summary>
    public override int AllocationSize(Conversation value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.Id) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.IsGroup) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.ContactId) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.ContactRemoved) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.ContactIgnored) +
            FfiConverterString.INSTANCE.AllocationSize(value.Title) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.SharedName) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.LocalName) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Ready) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.HistoryPartial) +
            FfiConverterOptionalTypePeerVersion.INSTANCE.AllocationSize(value.PeerVersion) +
            FfiConverterTypeStanding.INSTANCE.AllocationSize(value.Standing) +
            FfiConverterOptionalTypeDeviceCopy.INSTANCE.AllocationSize(value.DeviceCopy) +
            FfiConverterOptionalTypeMemberRole.INSTANCE.AllocationSize(value.MyRole) +
            FfiConverterSequenceTypeMember.INSTANCE.AllocationSize(value.Members) +
            FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.AdminThreshold) +
            FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.RetentionSecs) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.RolesDistinct) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.PendingMembers) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.JoinFailed) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.GiveUpOffered) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.GiveUpRemovesUser) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.LeaveNeedsAsking) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Stranded) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.AskToBeAddedAgainOffered) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.AskingToBeAddedAgain) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.LeaveWaiting) +
            FfiConverterOptionalTypePeerVersion.INSTANCE.AllocationSize(value.RejoinVersion) +
            FfiConverterOptionalTypeMessage.INSTANCE.AllocationSize(value.LastMessage) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.UnreadCount)
        );
    }
    
    /// <summary>
    /// Mirrors Read exactly. Adding a field means putting it at the same position in the record, in
    /// Read, in AllocationSize and here.
    /// </summary>
    public override void Write(Conversation value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Id, stream);
        FfiConverterBoolean.INSTANCE.Write(value.IsGroup, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.ContactId, stream);
        FfiConverterBoolean.INSTANCE.Write(value.ContactRemoved, stream);
        FfiConverterBoolean.INSTANCE.Write(value.ContactIgnored, stream);
        FfiConverterString.INSTANCE.Write(value.Title, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.SharedName, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.LocalName, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Ready, stream);
        FfiConverterBoolean.INSTANCE.Write(value.HistoryPartial, stream);
        FfiConverterOptionalTypePeerVersion.INSTANCE.Write(value.PeerVersion, stream);
        // Standing uses a non-optional converter, so a value for it is always written.
        // PeerVersion, DeviceCopy and MyRole around it may each be absent.
        FfiConverterTypeStanding.INSTANCE.Write(value.Standing, stream);
        FfiConverterOptionalTypeDeviceCopy.INSTANCE.Write(value.DeviceCopy, stream);
        FfiConverterOptionalTypeMemberRole.INSTANCE.Write(value.MyRole, stream);
        // Members goes through the sequence converter, which writes the whole array, including
        // each nested member, in one call.
        FfiConverterSequenceTypeMember.INSTANCE.Write(value.Members, stream);
        FfiConverterOptionalUInt32.INSTANCE.Write(value.AdminThreshold, stream);
        FfiConverterOptionalUInt32.INSTANCE.Write(value.RetentionSecs, stream);
        FfiConverterBoolean.INSTANCE.Write(value.RolesDistinct, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.PendingMembers, stream);
        FfiConverterSequenceString.INSTANCE.Write(value.JoinFailed, stream);
        FfiConverterBoolean.INSTANCE.Write(value.GiveUpOffered, stream);
        FfiConverterBoolean.INSTANCE.Write(value.GiveUpRemovesUser, stream);
        FfiConverterBoolean.INSTANCE.Write(value.LeaveNeedsAsking, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Stranded, stream);
        FfiConverterBoolean.INSTANCE.Write(value.AskToBeAddedAgainOffered, stream);
        FfiConverterBoolean.INSTANCE.Write(value.AskingToBeAddedAgain, stream);
        FfiConverterBoolean.INSTANCE.Write(value.LeaveWaiting, stream);
        // RejoinVersion reuses the same optional PeerVersion converter as PeerVersion, so both are
        // encoded the same way.
        FfiConverterOptionalTypePeerVersion.INSTANCE.Write(value.RejoinVersion, stream);
        FfiConverterOptionalTypeMessage.INSTANCE.Write(value.LastMessage, stream);
        // UnreadCount is the last field and is a plain unsigned 32-bit value, never absent. A
        // reader that stops before it would leave the stream mid-record.
        FfiConverterUInt32.INSTANCE.Write(value.UnreadCount, stream);
    }
}



/// <summary>
/// Record with a single flag, HoldsRootKey, carried across the buffer for a removed device.
/// </summary>
internal record DeviceRemoved(
    bool HoldsRootKey);
/// <summary>
/// Converter with one field, so its layout is just one boolean. AllocationSize equals the boolean
/// converter's size for one value, and Write emits exactly that.
/// </summary>
internal class FfiConverterTypeDeviceRemoved: FfiConverterRustBuffer<DeviceRemoved> {
    public static FfiConverterTypeDeviceRemoved INSTANCE = new FfiConverterTypeDeviceRemoved();

    public override DeviceRemoved Read(BigEndianStream stream) {
        return new DeviceRemoved(
            HoldsRootKey: FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }
    
    public override int AllocationSize(DeviceRemoved value) {
        return (
            FfiConverterBoolean.INSTANCE.AllocationSize(value.HoldsRootKey)
        );
    }
    
    public override void Write(DeviceRemoved value, BigEndianStream stream) {
        FfiConverterBoolean.INSTANCE.Write(value.HoldsRootKey, stream);
    }
}



/// <summary>
/// Snapshot of a call's media: the conversation id, local mute and video flags, one entry per
/// remote party, and five 64-bit frame and error counters. The counters are unsigned, so they
/// cannot go below zero, and this code copies them as they are without deriving anything from them.
/// </summary>
internal record FfiCallMediaState(
    string ConversationId, 
    bool LocalAudioMuted, 
    bool LocalVideoEnabled, 
    FfiRemoteCallMediaState[] RemoteMedia, 
    ulong FramesSent, 
    ulong FramesReceived, 
    ulong PlcFrames, 
    ulong LateDrops, 
    ulong DecryptFailures);
/// <summary>
/// Converts FfiCallMediaState. The RemoteMedia array sits in the middle, before the five counters,
/// so everything after it depends on the array's encoded length being right.
/// </summary>
internal class FfiConverterTypeFfiCallMediaState: FfiConverterRustBuffer<FfiCallMediaState> {
    public static FfiConverterTypeFfiCallMediaState INSTANCE = new FfiConverterTypeFfiCallMediaState();

    /// <summary>
    /// Reads in the order of the argument list: id, two flags, the remote array, then FramesSent,
    /// FramesReceived, PlcFrames, LateDrops and DecryptFailures.
    /// </summary>
    public override FfiCallMediaState Read(BigEndianStream stream) {
        return new FfiCallMediaState(
            ConversationId: FfiConverterString.INSTANCE.Read(stream),
            LocalAudioMuted: FfiConverterBoolean.INSTANCE.Read(stream),
            LocalVideoEnabled: FfiConverterBoolean.INSTANCE.Read(stream),
            RemoteMedia: FfiConverterSequenceTypeFfiRemoteCallMediaState.INSTANCE.Read(stream),
            FramesSent: FfiConverterUInt64.INSTANCE.Read(stream),
            FramesReceived: FfiConverterUInt64.INSTANCE.Read(stream),
            PlcFrames: FfiConverterUInt64.INSTANCE.Read(stream),
            LateDrops: FfiConverterUInt64.INSTANCE.Read(stream),
            DecryptFailures: FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }
    
    /// <summary>
    /// Sum of the field sizes. Only the id string and the RemoteMedia array vary with content, and
    /// the other seven terms come from fixed-type converters.
    /// </summary>
    public override int AllocationSize(FfiCallMediaState value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.LocalAudioMuted) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.LocalVideoEnabled) +
            FfiConverterSequenceTypeFfiRemoteCallMediaState.INSTANCE.AllocationSize(value.RemoteMedia) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.FramesSent) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.FramesReceived) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.PlcFrames) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.LateDrops) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.DecryptFailures)
        );
    }
    
    public override void Write(FfiCallMediaState value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
        FfiConverterBoolean.INSTANCE.Write(value.LocalAudioMuted, stream);
        FfiConverterBoolean.INSTANCE.Write(value.LocalVideoEnabled, stream);
        // The sequence converter writes the whole FfiRemoteCallMediaState array, including each
        // element's nested fields, before the first counter is written.
        FfiConverterSequenceTypeFfiRemoteCallMediaState.INSTANCE.Write(value.RemoteMedia, stream);
        FfiConverterUInt64.INSTANCE.Write(value.FramesSent, stream);
        FfiConverterUInt64.INSTANCE.Write(value.FramesReceived, stream);
        FfiConverterUInt64.INSTANCE.Write(value.PlcFrames, stream);
        FfiConverterUInt64.INSTANCE.Write(value.LateDrops, stream);
        FfiConverterUInt64.INSTANCE.Write(value.DecryptFailures, stream);
    }
}



/// <summary>
/// Result of checking a download against a size cap. CapBytes is nullable, so null stands for no
/// cap value at all. The three byte counts are unsigned 64-bit values.
/// </summary>
internal record FfiDownloadCapCheck(
    ulong? CapBytes, 
    ulong CurrentBytes, 
    ulong PinnedBytes, 
    ulong RequestedBytes, 
    bool Fits, 
    bool ExceedsCap);
/// <summary>
/// Converts FfiDownloadCapCheck. Fits and ExceedsCap are copied as they arrive. Nothing here
/// recomputes them from CapBytes, CurrentBytes, PinnedBytes or RequestedBytes, so the converter
/// never checks them against those counts.
/// </summary>
internal class FfiConverterTypeFfiDownloadCapCheck: FfiConverterRustBuffer<FfiDownloadCapCheck> {
    public static FfiConverterTypeFfiDownloadCapCheck INSTANCE = new FfiConverterTypeFfiDownloadCapCheck();

    /// <summary>
    /// CapBytes comes first through the optional converter, and an absent cap is read back as a
    /// null ulong. The three counts follow, then the two flags.
    /// </summary>
    public override FfiDownloadCapCheck Read(BigEndianStream stream) {
        return new FfiDownloadCapCheck(
            CapBytes: FfiConverterOptionalUInt64.INSTANCE.Read(stream),
            CurrentBytes: FfiConverterUInt64.INSTANCE.Read(stream),
            PinnedBytes: FfiConverterUInt64.INSTANCE.Read(stream),
            RequestedBytes: FfiConverterUInt64.INSTANCE.Read(stream),
            Fits: FfiConverterBoolean.INSTANCE.Read(stream),
            ExceedsCap: FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }
    
    /// <summary>
    /// The CapBytes term is whatever the optional converter reports for a null or non-null value.
    /// The other five terms come from fixed-type converters.
    /// </summary>
    public override int AllocationSize(FfiDownloadCapCheck value) {
        return (
            FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.CapBytes) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.CurrentBytes) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.PinnedBytes) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.RequestedBytes) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.Fits) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.ExceedsCap)
        );
    }
    
    public override void Write(FfiDownloadCapCheck value, BigEndianStream stream) {
        // Writes CapBytes with the optional converter so Read can tell a missing cap from a cap of
        // zero. The rest follow in Read's order.
        FfiConverterOptionalUInt64.INSTANCE.Write(value.CapBytes, stream);
        FfiConverterUInt64.INSTANCE.Write(value.CurrentBytes, stream);
        FfiConverterUInt64.INSTANCE.Write(value.PinnedBytes, stream);
        FfiConverterUInt64.INSTANCE.Write(value.RequestedBytes, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Fits, stream);
        FfiConverterBoolean.INSTANCE.Write(value.ExceedsCap, stream);
    }
}

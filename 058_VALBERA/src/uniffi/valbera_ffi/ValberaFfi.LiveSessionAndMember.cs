using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

// This is an auto-generated file, do not edit.

#nullable enable
namespace uniffi.valbera_ffi;

record LiveSessionInfo(
    string ConversationId, 
    string SessionId, 
    LiveRole Role, 
    LivePhase Phase, 
    LiveHubPreview Hub, 
    string OriginatorId, 
    string OriginatorName, 
    LiveParticipant[] Participants, 
    uint MissedCount, 
    bool UnknownSenderDropped
) {
}

// FfiConverterType for LiveSessionInfo
class FfiConverterTypeLiveSessionInfo : FfiConverterRustBuffer<LiveSessionInfo> {
    public static FfiConverterTypeLiveSessionInfo INSTANCE = new FfiConverterTypeLiveSessionInfo();

    public override LiveSessionInfo Read(BigEndianStream stream) {
        return new LiveSessionInfo(
            ConversationId: FfiConverterString.INSTANCE.Read(stream),
            SessionId: FfiConverterString.INSTANCE.Read(stream),
            Role: FfiConverterTypeLiveRole.INSTANCE.Read(stream),
            Phase: FfiConverterTypeLivePhase.INSTANCE.Read(stream),
            Hub: FfiConverterTypeLiveHubPreview.INSTANCE.Read(stream),
            OriginatorId: FfiConverterString.INSTANCE.Read(stream),
            OriginatorName: FfiConverterString.INSTANCE.Read(stream),
            Participants: FfiConverterSequenceTypeLiveParticipant.INSTANCE.Read(stream),
            MissedCount: FfiConverterUInt32.INSTANCE.Read(stream),
            UnknownSenderDropped: FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(LiveSessionInfo value) {
        return 
              FfiConverterString.INSTANCE.AllocationSize(value.ConversationId) + 
              FfiConverterString.INSTANCE.AllocationSize(value.SessionId) + 
              FfiConverterTypeLiveRole.INSTANCE.AllocationSize(value.Role) + 
              FfiConverterTypeLivePhase.INSTANCE.AllocationSize(value.Phase) + 
              FfiConverterTypeLiveHubPreview.INSTANCE.AllocationSize(value.Hub) + 
              FfiConverterString.INSTANCE.AllocationSize(value.OriginatorId) + 
              FfiConverterString.INSTANCE.AllocationSize(value.OriginatorName) + 
              FfiConverterSequenceTypeLiveParticipant.INSTANCE.AllocationSize(value.Participants) + 
              FfiConverterUInt32.INSTANCE.AllocationSize(value.MissedCount) + 
              FfiConverterBoolean.INSTANCE.AllocationSize(value.UnknownSenderDropped);
    }

    public override void Write(LiveSessionInfo value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.ConversationId, stream);
        FfiConverterString.INSTANCE.Write(value.SessionId, stream);
        FfiConverterTypeLiveRole.INSTANCE.Write(value.Role, stream);
        FfiConverterTypeLivePhase.INSTANCE.Write(value.Phase, stream);
        FfiConverterTypeLiveHubPreview.INSTANCE.Write(value.Hub, stream);
        FfiConverterString.INSTANCE.Write(value.OriginatorId, stream);
        FfiConverterString.INSTANCE.Write(value.OriginatorName, stream);
        FfiConverterSequenceTypeLiveParticipant.INSTANCE.Write(value.Participants, stream);
        FfiConverterUInt32.INSTANCE.Write(value.MissedCount, stream);
        FfiConverterBoolean.INSTANCE.Write(value.UnknownSenderDropped, stream);
    }
}


record Member(
    string UserId, 
    string Name, 
    MemberRole Role, 
    bool IsMe, 
    bool Online, 
    ConnectionPath? Path, 
    OfflineReason? OfflineReason = null, 
    bool Ignored = false
) {
}

// FfiConverterType for Member
class FfiConverterTypeMember : FfiConverterRustBuffer<Member> {
    public static FfiConverterTypeMember INSTANCE = new FfiConverterTypeMember();

    public override Member Read(BigEndianStream stream) {
        return new Member(
            UserId: FfiConverterString.INSTANCE.Read(stream),
            Name: FfiConverterString.INSTANCE.Read(stream),
            Role: FfiConverterTypeMemberRole.INSTANCE.Read(stream),
            IsMe: FfiConverterBoolean.INSTANCE.Read(stream),
            Online: FfiConverterBoolean.INSTANCE.Read(stream),
            Path: FfiConverterOptionalTypeConnectionPath.INSTANCE.Read(stream),
            OfflineReason: FfiConverterOptionalTypeOfflineReason.INSTANCE.Read(stream),
            Ignored: FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(Member value) {
        return 
              FfiConverterString.INSTANCE.AllocationSize(value.UserId) + 
              FfiConverterString.INSTANCE.AllocationSize(value.Name) + 
              FfiConverterTypeMemberRole.INSTANCE.AllocationSize(value.Role) + 
              FfiConverterBoolean.INSTANCE.AllocationSize(value.IsMe) + 
              FfiConverterBoolean.INSTANCE.AllocationSize(value.Online) + 
              FfiConverterOptionalTypeConnectionPath.INSTANCE.AllocationSize(value.Path) + 
              FfiConverterOptionalTypeOfflineReason.INSTANCE.AllocationSize(value.OfflineReason) + 
              FfiConverterBoolean.INSTANCE.AllocationSize(value.Ignored);
    }

    public override void Write(Member value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.UserId, stream);
        FfiConverterString.INSTANCE.Write(value.Name, stream);
        FfiConverterTypeMemberRole.INSTANCE.Write(value.Role, stream);
        FfiConverterBoolean.INSTANCE.Write(value.IsMe, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Online, stream);
        FfiConverterOptionalTypeConnectionPath.INSTANCE.Write(value.Path, stream);
        FfiConverterOptionalTypeOfflineReason.INSTANCE.Write(value.OfflineReason, stream);
        FfiConverterBoolean.INSTANCE.Write(value.Ignored, stream);
    }
}

/*
 * Converts values to and from a big-endian byte stream: a four-value reason enum, the WakeNotice
 * tagged union, one exception type, and nullable wrappers around many other types. Each
 * converter's Read, AllocationSize and Write must agree on layout. Write emits exactly
 * AllocationSize bytes, and Read consumes the same bytes in the same order. Enums and unions start
 * with a 4-byte integer tag numbered from 1, and optionals start with a 1-byte presence flag.
 * Converters are reached through a static INSTANCE and pass payloads to other converters'
 * INSTANCE, so nested values are written depth-first into one shared stream.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;
namespace uniffi.valbera_ffi {
    /// <summary>
    /// Encodes UnreadableReason as a bare 4-byte tag, 1 through 4, with no payload for any member.
    /// </summary>
    internal class FfiConverterTypeUnreadableReason: FfiConverterRustBuffer<UnreadableReason>
    {
    /// <summary>
    /// One shared converter that callers and other converters use instead of creating their own.
    /// </summary>
    public static FfiConverterTypeUnreadableReason INSTANCE = new FfiConverterTypeUnreadableReason();

    public override UnreadableReason Read(BigEndianStream stream) {
        
        // The tag is read as a 4-byte big-endian int, and its numbering must match Write exactly;
        // otherwise values decode as a different reason.
        var value = stream.ReadInt();
        switch (value) {
            case 1:
            return UnreadableReason.BeforeJoined;
            case 2:
            return UnreadableReason.BranchLost;
            case 3:
            return UnreadableReason.MissingKey;
            case 4:
            return UnreadableReason.BadSignature;
            // Any other tag, including 0, throws instead of returning a default, so a stream read
            // from the wrong offset fails at once rather than yielding a plausible value.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeUnreadableReason.Read()", value));
        }
    }

    /// <summary>
    /// Always 4 because only the tag is written; none of the members carries data.
    /// </summary>
    public override int AllocationSize(UnreadableReason value) {
        return 4;
    }

    /// <summary>
    /// Mirrors Read's numbering; for example, MissingKey is written as the bytes 00 00 00 03.
    /// </summary>
    public override void Write(UnreadableReason value, BigEndianStream stream) {
        switch (value) {
            case UnreadableReason.BeforeJoined:
                stream.WriteInt(1);
                break;
            case UnreadableReason.BranchLost:
                stream.WriteInt(2);
                break;
            case UnreadableReason.MissingKey:
                stream.WriteInt(3);
                break;
            case UnreadableReason.BadSignature:
                stream.WriteInt(4);
                break;
            // Reached only for a value cast from an integer that is not one of the four named
            // members.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeUnreadableReason.Write()", value));
        }
    }
    }

/// <summary>
/// Closed set of variants modelled as nested records deriving from one base; the converter below
/// tells them apart by type pattern, and records give value equality.
/// </summary>
internal record WakeNotice
{
    public record Message(WakePreview Preview) : WakeNotice;
    /// <summary>
    /// Carries no data, so on the wire it is the tag alone.
    /// </summary>
    public record InvitePending() : WakeNotice;
    public record BoardComment(BoardWakePreview Preview) : WakeNotice;
    public record IncomingCall(IncomingCallWakePreview Call) : WakeNotice;
}
    /// <summary>
    /// Encodes a WakeNotice as a 4-byte tag followed by the variant's payload, written by that
    /// payload type's own converter.
    /// </summary>
    internal class FfiConverterTypeWakeNotice : FfiConverterRustBuffer<WakeNotice>
    {
    public static FfiConverterRustBuffer<WakeNotice> INSTANCE = new FfiConverterTypeWakeNotice();

    public override WakeNotice Read(BigEndianStream stream) {
        
        // The tag picks the variant, and the payload is read straight after from the same stream;
        // each payload converter must consume exactly its own bytes, or every later field is
        // misread.
        var value = stream.ReadInt();
        switch (value) {
            case 1:
            return new WakeNotice.Message(
                FfiConverterTypeWakePreview.INSTANCE.Read(stream)
                );
            case 2:
            // Tag 2 reads nothing more, matching the empty record.
            return new WakeNotice.InvitePending();
            case 3:
            return new WakeNotice.BoardComment(
                FfiConverterTypeBoardWakePreview.INSTANCE.Read(stream)
                );
            case 4:
            return new WakeNotice.IncomingCall(
                FfiConverterTypeIncomingCallWakePreview.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeWakeNotice.Read()", value));
        }
    }

    /// <summary>
    /// Size is 4 for the tag plus the payload's size. For example, InvitePending is 4, and Message
    /// is 4 plus whatever the WakePreview converter reports for its preview.
    /// </summary>
    public override int AllocationSize(WakeNotice value) {
        switch(value) {
            case WakeNotice.Message(var Preview): {
                return 4
                    + FfiConverterTypeWakePreview.INSTANCE.AllocationSize(Preview)
                    ;
            }
            case WakeNotice.InvitePending _: {
                return 4
                    ;
            }
            case WakeNotice.BoardComment(var Preview): {
                return 4
                    + FfiConverterTypeBoardWakePreview.INSTANCE.AllocationSize(Preview)
                    ;
            }
            case WakeNotice.IncomingCall(var Call): {
                return 4
                    + FfiConverterTypeIncomingCallWakePreview.INSTANCE.AllocationSize(Call)
                    ;
            }
            // A null value matches none of the type patterns above, so it lands here and throws,
            // as does any other subtype.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeWakeNotice.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Writes the tag first and then the payload, the same order Read expects; the tag numbers here
    /// must stay in step with Read's switch.
    /// </summary>
    public override void Write(WakeNotice value, BigEndianStream stream) {
        switch (value) {
            case WakeNotice.Message(var Preview): {
                stream.WriteInt(1);
                FfiConverterTypeWakePreview.INSTANCE.Write(Preview, stream);
                break;
            }
            case WakeNotice.InvitePending _: {
                stream.WriteInt(2);
                break;
            }
            case WakeNotice.BoardComment(var Preview): {
                stream.WriteInt(3);
                FfiConverterTypeBoardWakePreview.INSTANCE.Write(Preview, stream);
                break;
            }
            case WakeNotice.IncomingCall(var Call): {
                stream.WriteInt(4);
                FfiConverterTypeIncomingCallWakePreview.INSTANCE.Write(Call, stream);
                break;
            }
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeWakeNotice.Write()", value));
        }
    }
}

#pragma warning disable CA1032

/// <summary>
/// The private constructors mean only classes nested here can derive from this type, which keeps
/// the set of error variants closed for the converter's switch.
/// </summary>
internal class WrapperException: UniffiException {
    private WrapperException() {}
    private WrapperException(string Message) : base(Message) {}

    // Each variant is a nested class
    // Flat enums carries a string error message, so no special implementation is necessary.
    public class Failed(string reason) : WrapperException("@reason=" + reason)
    {
        public string reason = reason;
    }
}
    /// <summary>
    /// Encodes the error as a 4-byte variant tag followed by that variant's fields; here the only
    /// variant is Failed with one string.
    /// </summary>
    internal class FfiConverterTypeWrapperError: FfiConverterRustBuffer<WrapperException>, CallStatusErrorHandler<WrapperException>
    {
    public static FfiConverterTypeWrapperError INSTANCE = new FfiConverterTypeWrapperError();

    public override WrapperException Read(BigEndianStream stream) {
        // Tag 1 builds Failed from the string that follows; any other tag throws, since no other
        // variant exists.
        var value = stream.ReadInt();
        var result = value switch {
            1 => new WrapperException.Failed(FfiConverterString.INSTANCE.Read(stream)),
            _ => throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeWrapperError.Read()", value)),        };
        return result;
    }

    /// <summary>
    /// 4 bytes for the tag plus the encoded size of the reason string.
    /// </summary>
    public override int AllocationSize(WrapperException value) {
        switch(value) {
            case WrapperException.Failed failed: {
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(failed.reason)
                    ;
            }
            // Null, or an instance that is not Failed, cannot be encoded and throws.
            default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeWrapperError.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Tag 1 then the reason string, the layout Read expects.
    /// </summary>
    public override void Write(WrapperException value, BigEndianStream stream) {
        switch(value) {
            case WrapperException.Failed failed: {
                stream.WriteInt(1);
                FfiConverterString.INSTANCE.Write(failed.reason, stream);
                break;
            }
            default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeWrapperError.Write()", value));
                }
    }
}

    /// <summary>
    /// Nullable uint layout: one flag byte, 0 for null with nothing after it, otherwise 1 followed
    /// by the value in the UInt32 converter's encoding.
    /// </summary>
    internal class FfiConverterOptionalUInt32: FfiConverterRustBuffer<uint?> {
    public static FfiConverterOptionalUInt32 INSTANCE = new FfiConverterOptionalUInt32();

    public override uint? Read(BigEndianStream stream) {
        // Only a zero byte means absent; any nonzero flag is treated as present and the value is
        // read next.
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterUInt32.INSTANCE.Read(stream);
    }

    /// <summary>
    /// A null takes 1 byte; a present value takes 1 plus the inner converter's size for it.
    /// </summary>
    public override int AllocationSize(uint? value) {
        if (value == null) {
            return 1;
        } else {
            // The cast unwraps the nullable, which the null check has already ruled out.
            return 1 + FfiConverterUInt32.INSTANCE.AllocationSize((uint)value);
        }
    }

    /// <summary>
    /// The flag and value order here must match Read, or the next field in the stream is
    /// misaligned.
    /// </summary>
    public override void Write(uint? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterUInt32.INSTANCE.Write((uint)value, stream);
        }
    }
}
    /// <summary>
    /// Same flag-byte scheme as the uint optional, with the value encoded by the UInt64 converter.
    /// </summary>
    internal class FfiConverterOptionalUInt64: FfiConverterRustBuffer<ulong?> {
    public static FfiConverterOptionalUInt64 INSTANCE = new FfiConverterOptionalUInt64();

    /// <summary>
    /// A zero flag returns null without reading the 64-bit value.
    /// </summary>
    public override ulong? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterUInt64.INSTANCE.Read(stream);
    }

    public override int AllocationSize(ulong? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterUInt64.INSTANCE.AllocationSize((ulong)value);
        }
    }

    public override void Write(ulong? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterUInt64.INSTANCE.Write((ulong)value, stream);
        }
    }
}
    /// <summary>
    /// Lets a bool carry a third state: a 0 flag is null, while a 1 flag is followed by the Boolean
    /// converter's encoding of true or false.
    /// </summary>
    internal class FfiConverterOptionalBoolean: FfiConverterRustBuffer<bool?> {
    public static FfiConverterOptionalBoolean INSTANCE = new FfiConverterOptionalBoolean();

    public override bool? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterBoolean.INSTANCE.Read(stream);
    }

    public override int AllocationSize(bool? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterBoolean.INSTANCE.AllocationSize((bool)value);
        }
    }

    public override void Write(bool? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterBoolean.INSTANCE.Write((bool)value, stream);
        }
    }
}
    /// <summary>
    /// Null and the empty string stay distinct on the wire: null is a single 0 byte, while an empty
    /// string writes flag 1 followed by the string converter's encoding.
    /// </summary>
    internal class FfiConverterOptionalString: FfiConverterRustBuffer<string?> {
    public static FfiConverterOptionalString INSTANCE = new FfiConverterOptionalString();

    public override string? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterString.INSTANCE.Read(stream);
    }

    /// <summary>
    /// A present string costs 1 byte more than the string converter's own size for it.
    /// </summary>
    public override int AllocationSize(string? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterString.INSTANCE.AllocationSize((string)value);
        }
    }

    public override void Write(string? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterString.INSTANCE.Write((string)value, stream);
        }
    }
}
    /// <summary>
    /// As with strings, a null array is a lone 0 byte, while an empty array writes flag 1 followed
    /// by the array converter's encoding.
    /// </summary>
    internal class FfiConverterOptionalByteArray: FfiConverterRustBuffer<byte[]?> {
    public static FfiConverterOptionalByteArray INSTANCE = new FfiConverterOptionalByteArray();

    public override byte[]? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterByteArray.INSTANCE.Read(stream);
    }

    public override int AllocationSize(byte[]? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterByteArray.INSTANCE.AllocationSize((byte[])value);
        }
    }

    public override void Write(byte[]? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterByteArray.INSTANCE.Write((byte[])value, stream);
        }
    }
}
    /// <summary>
    /// Optional wrapper for CallVideoCodecObserver; the inner converter is called only when the
    /// flag is nonzero or the value is non-null.
    /// </summary>
    internal class FfiConverterOptionalTypeCallVideoCodecObserver: FfiConverterRustBuffer<CallVideoCodecObserver?> {
    public static FfiConverterOptionalTypeCallVideoCodecObserver INSTANCE = new FfiConverterOptionalTypeCallVideoCodecObserver();

    public override CallVideoCodecObserver? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeCallVideoCodecObserver.INSTANCE.Read(stream);
    }

    public override int AllocationSize(CallVideoCodecObserver? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeCallVideoCodecObserver.INSTANCE.AllocationSize((CallVideoCodecObserver)value);
        }
    }

    public override void Write(CallVideoCodecObserver? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeCallVideoCodecObserver.INSTANCE.Write((CallVideoCodecObserver)value, stream);
        }
    }
}
    /// <summary>
    /// Optional BoardCommentNotice in the shared flag-then-payload layout.
    /// </summary>
    internal class FfiConverterOptionalTypeBoardCommentNotice: FfiConverterRustBuffer<BoardCommentNotice?> {
    public static FfiConverterOptionalTypeBoardCommentNotice INSTANCE = new FfiConverterOptionalTypeBoardCommentNotice();

    /// <summary>
    /// A 0 flag returns null and leaves the stream just past the flag byte.
    /// </summary>
    public override BoardCommentNotice? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeBoardCommentNotice.INSTANCE.Read(stream);
    }

    public override int AllocationSize(BoardCommentNotice? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeBoardCommentNotice.INSTANCE.AllocationSize((BoardCommentNotice)value);
        }
    }

    public override void Write(BoardCommentNotice? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeBoardCommentNotice.INSTANCE.Write((BoardCommentNotice)value, stream);
        }
    }
}
    /// <summary>
    /// Optional BoardPostNotice; the size is 1 for null, or 1 plus the inner converter's size.
    /// </summary>
    internal class FfiConverterOptionalTypeBoardPostNotice: FfiConverterRustBuffer<BoardPostNotice?> {
    public static FfiConverterOptionalTypeBoardPostNotice INSTANCE = new FfiConverterOptionalTypeBoardPostNotice();

    public override BoardPostNotice? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeBoardPostNotice.INSTANCE.Read(stream);
    }

    public override int AllocationSize(BoardPostNotice? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeBoardPostNotice.INSTANCE.AllocationSize((BoardPostNotice)value);
        }
    }

    public override void Write(BoardPostNotice? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeBoardPostNotice.INSTANCE.Write((BoardPostNotice)value, stream);
        }
    }
}
    /// <summary>
    /// Optional DeviceRemoved; Write emits flag 1 only for a non-null value, and the inner
    /// converter then writes the payload.
    /// </summary>
    internal class FfiConverterOptionalTypeDeviceRemoved: FfiConverterRustBuffer<DeviceRemoved?> {
    public static FfiConverterOptionalTypeDeviceRemoved INSTANCE = new FfiConverterOptionalTypeDeviceRemoved();

    public override DeviceRemoved? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeDeviceRemoved.INSTANCE.Read(stream);
    }

    public override int AllocationSize(DeviceRemoved? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeDeviceRemoved.INSTANCE.AllocationSize((DeviceRemoved)value);
        }
    }

    public override void Write(DeviceRemoved? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeDeviceRemoved.INSTANCE.Write((DeviceRemoved)value, stream);
        }
    }
}
    /// <summary>
    /// Optional FfiCallMediaState; the flag byte always comes first, so Read knows whether a media
    /// state follows.
    /// </summary>
    internal class FfiConverterOptionalTypeFfiCallMediaState: FfiConverterRustBuffer<FfiCallMediaState?> {
    public static FfiConverterOptionalTypeFfiCallMediaState INSTANCE = new FfiConverterOptionalTypeFfiCallMediaState();

    public override FfiCallMediaState? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFfiCallMediaState.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FfiCallMediaState? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFfiCallMediaState.INSTANCE.AllocationSize((FfiCallMediaState)value);
        }
    }

    public override void Write(FfiCallMediaState? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFfiCallMediaState.INSTANCE.Write((FfiCallMediaState)value, stream);
        }
    }
}
    /// <summary>
    /// Optional FfiMentionQuery using the same one-byte presence prefix.
    /// </summary>
    internal class FfiConverterOptionalTypeFfiMentionQuery: FfiConverterRustBuffer<FfiMentionQuery?> {
    public static FfiConverterOptionalTypeFfiMentionQuery INSTANCE = new FfiConverterOptionalTypeFfiMentionQuery();

    public override FfiMentionQuery? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFfiMentionQuery.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FfiMentionQuery? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFfiMentionQuery.INSTANCE.AllocationSize((FfiMentionQuery)value);
        }
    }

    public override void Write(FfiMentionQuery? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFfiMentionQuery.INSTANCE.Write((FfiMentionQuery)value, stream);
        }
    }
}
    /// <summary>
    /// Optional Identity; an absent identity takes exactly one byte in the stream.
    /// </summary>
    internal class FfiConverterOptionalTypeIdentity: FfiConverterRustBuffer<Identity?> {
    public static FfiConverterOptionalTypeIdentity INSTANCE = new FfiConverterOptionalTypeIdentity();

    public override Identity? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeIdentity.INSTANCE.Read(stream);
    }

    public override int AllocationSize(Identity? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeIdentity.INSTANCE.AllocationSize((Identity)value);
        }
    }

    public override void Write(Identity? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeIdentity.INSTANCE.Write((Identity)value, stream);
        }
    }
}
    /// <summary>
    /// Optional LinkProgress; Read and Write both delegate the payload to the LinkProgress
    /// converter after handling the flag.
    /// </summary>
    internal class FfiConverterOptionalTypeLinkProgress: FfiConverterRustBuffer<LinkProgress?> {
    public static FfiConverterOptionalTypeLinkProgress INSTANCE = new FfiConverterOptionalTypeLinkProgress();

    public override LinkProgress? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeLinkProgress.INSTANCE.Read(stream);
    }

    public override int AllocationSize(LinkProgress? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeLinkProgress.INSTANCE.AllocationSize((LinkProgress)value);
        }
    }

    public override void Write(LinkProgress? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeLinkProgress.INSTANCE.Write((LinkProgress)value, stream);
        }
    }
}
    /// <summary>
    /// Optional LiveSessionInfo; AllocationSize must count the flag byte, or a buffer sized from it
    /// is one byte short.
    /// </summary>
    internal class FfiConverterOptionalTypeLiveSessionInfo: FfiConverterRustBuffer<LiveSessionInfo?> {
    public static FfiConverterOptionalTypeLiveSessionInfo INSTANCE = new FfiConverterOptionalTypeLiveSessionInfo();

    public override LiveSessionInfo? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeLiveSessionInfo.INSTANCE.Read(stream);
    }

    public override int AllocationSize(LiveSessionInfo? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeLiveSessionInfo.INSTANCE.AllocationSize((LiveSessionInfo)value);
        }
    }

    public override void Write(LiveSessionInfo? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeLiveSessionInfo.INSTANCE.Write((LiveSessionInfo)value, stream);
        }
    }
}
    /// <summary>
    /// Optional Message in the same layout as the other optional converters: 0 for absent, or 1
    /// followed by the Message converter's bytes.
    /// </summary>
    internal class FfiConverterOptionalTypeMessage: FfiConverterRustBuffer<Message?> {
    public static FfiConverterOptionalTypeMessage INSTANCE = new FfiConverterOptionalTypeMessage();

    public override Message? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeMessage.INSTANCE.Read(stream);
    }

    public override int AllocationSize(Message? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeMessage.INSTANCE.AllocationSize((Message)value);
        }
    }

    public override void Write(Message? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeMessage.INSTANCE.Write((Message)value, stream);
        }
    }
}
}

/*
 * Serializes a closed set of inline text-span variants and a live-transport choice to and from a
 * big-endian byte stream. Each value is written as a 4-byte integer tag followed by its fields in
 * declaration order, and Read must consume the fields in exactly the order Write produced them.
 * AllocationSize reports the byte count Write will emit, so a buffer can be sized before writing.
 * An unknown tag or unmatched value raises InternalException instead of producing a partial value.
 */
using System;
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi;

/// <summary>
/// Base of the span variants; each nested record carries only its text or mention fields, and the
/// converter below maps each variant to a fixed tag.
/// </summary>
internal record FfiInlineSpan
{
    public record TextSpan(string @Text) : FfiInlineSpan;
    public record BoldSpan(string @Text) : FfiInlineSpan;
    public record ItalicSpan(string @Text) : FfiInlineSpan;
    public record StrikethroughSpan(string @Text) : FfiInlineSpan;
    public record CodeSpan(string @Text) : FfiInlineSpan;
    public record MentionSpan(
        string @UserId, 
        string @Display, 
        bool @IsMe) : FfiInlineSpan;
}

/// <summary>
/// Tags are one-based, running from TextSpan at 1 to MentionSpan at 6, and the numbers in Read and
/// Write must agree or bytes would decode as the wrong variant.
/// </summary>
class FfiConverterTypeFfiInlineSpan: FfiConverterRustBuffer<FfiInlineSpan> {
    public static FfiConverterRustBuffer<FfiInlineSpan> INSTANCE = new FfiConverterTypeFfiInlineSpan();

    public override FfiInlineSpan Read(BigEndianStream stream) {
        // The tag is read first because it decides which fields follow and how many of them there
        // are.
        var value = stream.ReadInt();
        switch(value) {
            case 1: return new FfiInlineSpan.TextSpan(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 2: return new FfiInlineSpan.BoldSpan(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 3: return new FfiInlineSpan.ItalicSpan(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 4: return new FfiInlineSpan.StrikethroughSpan(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 5: return new FfiInlineSpan.CodeSpan(
                FfiConverterString.INSTANCE.Read(stream)
                );
            // Mention fields are read as user id, display text, then the flag, mirroring Write;
            // swapping the two string reads would silently exchange id and display.
            case 6: return new FfiInlineSpan.MentionSpan(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
                );
            // A tag outside 1 to 6 is rejected with an exception rather than being mapped to some
            // default variant.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiInlineSpan.Read()", value));
        }
    }

    /// <summary>
    /// Each size is the 4-byte tag plus its fields' sizes; for example, a BoldSpan's size is 4 plus
    /// whatever the string converter reports for its text.
    /// </summary>
    public override int AllocationSize(FfiInlineSpan value) {
        switch(value) {
            case FfiInlineSpan.TextSpan(var v1):
                return 4
                      + FfiConverterString.INSTANCE.AllocationSize(v1);
            case FfiInlineSpan.BoldSpan(var v1):
                return 4
                      + FfiConverterString.INSTANCE.AllocationSize(v1);
            case FfiInlineSpan.ItalicSpan(var v1):
                return 4
                      + FfiConverterString.INSTANCE.AllocationSize(v1);
            case FfiInlineSpan.StrikethroughSpan(var v1):
                return 4
                      + FfiConverterString.INSTANCE.AllocationSize(v1);
            case FfiInlineSpan.CodeSpan(var v1):
                return 4
                      + FfiConverterString.INSTANCE.AllocationSize(v1);
            // A mention adds three field sizes to the tag: two strings and one boolean.
            case FfiInlineSpan.MentionSpan(var v1,var v2,var v3):
                return 4
                      + FfiConverterString.INSTANCE.AllocationSize(v1)
                      + FfiConverterString.INSTANCE.AllocationSize(v2)
                      + FfiConverterBoolean.INSTANCE.AllocationSize(v3);
            // A null value matches none of the positional patterns and lands here.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiInlineSpan.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Writes the tag first and then the fields, in the same order Read expects them.
    /// </summary>
    public override void Write(FfiInlineSpan value, BigEndianStream stream) {
        switch(value) {
            case FfiInlineSpan.TextSpan(var v1):
                stream.WriteInt(1);
                FfiConverterString.INSTANCE.Write(v1, stream);
                break;
            case FfiInlineSpan.BoldSpan(var v1):
                stream.WriteInt(2);
                FfiConverterString.INSTANCE.Write(v1, stream);
                break;
            case FfiInlineSpan.ItalicSpan(var v1):
                stream.WriteInt(3);
                FfiConverterString.INSTANCE.Write(v1, stream);
                break;
            case FfiInlineSpan.StrikethroughSpan(var v1):
                stream.WriteInt(4);
                FfiConverterString.INSTANCE.Write(v1, stream);
                break;
            case FfiInlineSpan.CodeSpan(var v1):
                stream.WriteInt(5);
                FfiConverterString.INSTANCE.Write(v1, stream);
                break;
            // The field order here (user id, display, flag) is the contract Read relies on.
            case FfiInlineSpan.MentionSpan(var v1,var v2,var v3):
                stream.WriteInt(6);
                FfiConverterString.INSTANCE.Write(v1, stream);
                FfiConverterString.INSTANCE.Write(v2, stream);
                FfiConverterBoolean.INSTANCE.Write(v3, stream);
                break;
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiInlineSpan.Write()", value));
        }
    }
}

/// <summary>
/// Maps the three transport values to tags 1 to 3, with no payload after the tag.
/// </summary>
class FfiConverterTypeFfiLiveTransport: FfiConverterRustBuffer<FfiLiveTransport> {
    public static FfiConverterTypeFfiLiveTransport INSTANCE = new FfiConverterTypeFfiLiveTransport();

    public override FfiLiveTransport Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch(value) {
            case 1: return FfiLiveTransport.Direct;
            case 2: return FfiLiveTransport.BlindRelay;
            case 3: return FfiLiveTransport.DirectWithRelayFallback;
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiLiveTransport.Read()", value));
        }
    }

    /// <summary>
    /// Only the 4-byte tag is ever written, so the size is constant regardless of the value.
    /// </summary>
    public override int AllocationSize(FfiLiveTransport value) {
        return 4;
    }

    public override void Write(FfiLiveTransport value, BigEndianStream stream) {
        switch(value) {
            case FfiLiveTransport.Direct:
                stream.WriteInt(1);
                break;
            case FfiLiveTransport.BlindRelay:
                stream.WriteInt(2);
                break;
            case FfiLiveTransport.DirectWithRelayFallback:
                stream.WriteInt(3);
                break;
            // Any value other than the three named ones throws here instead of being written with
            // an unknown tag.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiLiveTransport.Write()", value));
        }
    }
}

/*
 * Converts a markdown block union and five simple enumerations to and from a big-endian stream for
 * passing across the native boundary. Each converter first writes a 4-byte integer tag, counting
 * from 1, that picks the case; markdown cases then write their payload fields in declaration
 * order. Read consumes the same tag and fields in the same order, so Read, Write and
 * AllocationSize must agree on every tag number and field order. AllocationSize adds the tag bytes
 * to the sizes the nested converters report for the fields. An unknown tag on read, or an unlisted
 * value on write or size, throws InternalException.
 */
namespace uniffi.valbera_ffi;

using System.Runtime.InteropServices;

/// <summary>
/// Markdown block.
/// </summary>
internal record FfiMarkdownBlock
{
    /// <summary>
    /// Paragraph, Blockquote and BulletItem carry the same span-array payload and differ on the
    /// wire only by their tags: 1, 3 and 4.
    /// </summary>
    public record Paragraph(FfiInlineSpan[] Spans) : FfiMarkdownBlock;
    /// <summary>
    /// Lang may be null and goes through the optional-string converter, while Code goes through the
    /// plain string converter.
    /// </summary>
    public record CodeBlock(string? Lang, string Code) : FfiMarkdownBlock;
    public record Blockquote(FfiInlineSpan[] Spans) : FfiMarkdownBlock;
    public record BulletItem(FfiInlineSpan[] Spans) : FfiMarkdownBlock;
    /// <summary>
    /// Number is an unsigned 32-bit value and is written before the spans.
    /// </summary>
    public record OrderedItem(uint Number, FfiInlineSpan[] Spans) : FfiMarkdownBlock;
}

internal class FfiConverterTypeFfiMarkdownBlock : FfiConverterRustBuffer<FfiMarkdownBlock>
{
    /// <summary>
    /// Reads the tag first, then the fields in the order Write emitted them. For tag 2 the optional
    /// language comes before the code, and for tag 5 the number comes before the spans. A tag of 0,
    /// a negative tag or a tag above 5 throws.
    /// </summary>
    public override FfiMarkdownBlock Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => new FfiMarkdownBlock.Paragraph(FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Read(stream)),
            2 => new FfiMarkdownBlock.CodeBlock(
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)),
            3 => new FfiMarkdownBlock.Blockquote(
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Read(stream)),
            4 => new FfiMarkdownBlock.BulletItem(
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Read(stream)),
            5 => new FfiMarkdownBlock.OrderedItem(
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Read(stream)),
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiMarkdownBlock.Read()", index))
        };
    }

    /// <summary>
    /// Each arm is 4 bytes for the tag plus the sizes of its fields. For example, an OrderedItem
    /// costs 4 plus the UInt32 converter's size for Number plus the sequence converter's size for
    /// Spans. Any value that is not one of the five case records, including null, falls to the
    /// default arm and throws.
    /// </summary>
    public override int AllocationSize(FfiMarkdownBlock value)
    {
        return value switch
        {
            FfiMarkdownBlock.Paragraph p => 4 + FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.AllocationSize(p.Spans),
            FfiMarkdownBlock.CodeBlock cb => 4 + FfiConverterOptionalString.INSTANCE.AllocationSize(cb.Lang) + FfiConverterString.INSTANCE.AllocationSize(cb.Code),
            FfiMarkdownBlock.Blockquote bq => 4 + FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.AllocationSize(bq.Spans),
            FfiMarkdownBlock.BulletItem bi => 4 + FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.AllocationSize(bi.Spans),
            FfiMarkdownBlock.OrderedItem oi => 4 + FfiConverterUInt32.INSTANCE.AllocationSize(oi.Number) + FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.AllocationSize(oi.Spans),
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiMarkdownBlock.AllocationSize()", value))
        };
    }

    /// <summary>
    /// Emits the tag and then the fields in the same order Read expects them. Changing a tag number
    /// or the field order here without matching the change in Read and AllocationSize would corrupt
    /// decoding on the other side.
    /// </summary>
    public override void Write(FfiMarkdownBlock value, BigEndianStream stream)
    {
        switch (value)
        {
            case FfiMarkdownBlock.Paragraph p:
                stream.WriteInt(1);
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Write(p.Spans, stream);
                break;
            case FfiMarkdownBlock.CodeBlock cb:
                stream.WriteInt(2);
                FfiConverterOptionalString.INSTANCE.Write(cb.Lang, stream);
                FfiConverterString.INSTANCE.Write(cb.Code, stream);
                break;
            case FfiMarkdownBlock.Blockquote bq:
                stream.WriteInt(3);
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Write(bq.Spans, stream);
                break;
            case FfiMarkdownBlock.BulletItem bi:
                stream.WriteInt(4);
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Write(bi.Spans, stream);
                break;
            case FfiMarkdownBlock.OrderedItem oi:
                stream.WriteInt(5);
                FfiConverterUInt32.INSTANCE.Write(oi.Number, stream);
                FfiConverterSequenceTypeFfiInlineSpan.INSTANCE.Write(oi.Spans, stream);
                break;
            default:
                throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiMarkdownBlock.Write()", value));
        }
    }

    /// <summary>
    /// Shared converter used by other converters and calls; it is typed as the base converter
    /// class, unlike the enum converters below, which are typed as their own classes.
    /// </summary>
    public static FfiConverterRustBuffer<FfiMarkdownBlock> INSTANCE = new FfiConverterTypeFfiMarkdownBlock();
}

internal class FfiConverterTypeFfiPresenceKind : FfiConverterRustBuffer<FfiPresenceKind>
{
    /// <summary>
    /// Maps tags 1, 2 and 3 to Presence, Typing and Cursor; any other tag throws.
    /// </summary>
    public override FfiPresenceKind Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => FfiPresenceKind.Presence,
            2 => FfiPresenceKind.Typing,
            3 => FfiPresenceKind.Cursor,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiPresenceKind.Read()", index))
        };
    }

    /// <summary>
    /// Only the 4-byte tag is written, so every value has the same size.
    /// </summary>
    public override int AllocationSize(FfiPresenceKind value)
    {
        return 4;
    }

    /// <summary>
    /// Must use the same tag numbers as Read. A value outside the three listed members reaches the
    /// default arm and throws instead of being written.
    /// </summary>
    public override void Write(FfiPresenceKind value, BigEndianStream stream)
    {
        switch (value)
        {
            case FfiPresenceKind.Presence: stream.WriteInt(1); break;
            case FfiPresenceKind.Typing: stream.WriteInt(2); break;
            case FfiPresenceKind.Cursor: stream.WriteInt(3); break;
            default: throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiPresenceKind.Write()", value));
        }
    }

    /// <summary>
    /// Shared converter instance for presence kinds.
    /// </summary>
    public static FfiConverterTypeFfiPresenceKind INSTANCE = new FfiConverterTypeFfiPresenceKind();
}

internal class FfiConverterTypeFfiPresenceStatus : FfiConverterRustBuffer<FfiPresenceStatus>
{
    /// <summary>
    /// Maps tag 1 to Online and tag 2 to Away; any other tag throws.
    /// </summary>
    public override FfiPresenceStatus Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => FfiPresenceStatus.Online,
            2 => FfiPresenceStatus.Away,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiPresenceStatus.Read()", index))
        };
    }

    /// <summary>
    /// The size is always the 4-byte tag.
    /// </summary>
    public override int AllocationSize(FfiPresenceStatus value)
    {
        return 4;
    }

    /// <summary>
    /// Writes 1 for Online and 2 for Away, matching Read; any other value throws.
    /// </summary>
    public override void Write(FfiPresenceStatus value, BigEndianStream stream)
    {
        switch (value)
        {
            case FfiPresenceStatus.Online: stream.WriteInt(1); break;
            case FfiPresenceStatus.Away: stream.WriteInt(2); break;
            default: throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiPresenceStatus.Write()", value));
        }
    }

    public static FfiConverterTypeFfiPresenceStatus INSTANCE = new FfiConverterTypeFfiPresenceStatus();
}

internal class FfiConverterTypeFfiVideoCodec : FfiConverterRustBuffer<FfiVideoCodec>
{
    /// <summary>
    /// Maps tag 1 to H264 and tag 2 to Av1; any other tag throws.
    /// </summary>
    public override FfiVideoCodec Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => FfiVideoCodec.H264,
            2 => FfiVideoCodec.Av1,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiVideoCodec.Read()", index))
        };
    }

    /// <summary>
    /// The size is always the 4-byte tag.
    /// </summary>
    public override int AllocationSize(FfiVideoCodec value)
    {
        return 4;
    }

    /// <summary>
    /// The tag numbers must match Read; a value outside the two listed members throws.
    /// </summary>
    public override void Write(FfiVideoCodec value, BigEndianStream stream)
    {
        switch (value)
        {
            case FfiVideoCodec.H264: stream.WriteInt(1); break;
            case FfiVideoCodec.Av1: stream.WriteInt(2); break;
            default: throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeFfiVideoCodec.Write()", value));
        }
    }

    public static FfiConverterTypeFfiVideoCodec INSTANCE = new FfiConverterTypeFfiVideoCodec();
}

internal class FfiConverterTypeForwardCheck : FfiConverterRustBuffer<ForwardCheck>
{
    /// <summary>
    /// Maps tags 1, 2 and 3 to Unchecked, Reached and Unreachable; any other tag throws.
    /// </summary>
    public override ForwardCheck Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => ForwardCheck.Unchecked,
            2 => ForwardCheck.Reached,
            3 => ForwardCheck.Unreachable,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeForwardCheck.Read()", index))
        };
    }

    /// <summary>
    /// The size is always the 4-byte tag.
    /// </summary>
    public override int AllocationSize(ForwardCheck value)
    {
        return 4;
    }

    /// <summary>
    /// Writes 1, 2 or 3 to mirror Read; any other value throws.
    /// </summary>
    public override void Write(ForwardCheck value, BigEndianStream stream)
    {
        switch (value)
        {
            case ForwardCheck.Unchecked: stream.WriteInt(1); break;
            case ForwardCheck.Reached: stream.WriteInt(2); break;
            case ForwardCheck.Unreachable: stream.WriteInt(3); break;
            default: throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeForwardCheck.Write()", value));
        }
    }

    public static FfiConverterTypeForwardCheck INSTANCE = new FfiConverterTypeForwardCheck();
}

internal class FfiConverterTypeGroupRelaySource : FfiConverterRustBuffer<GroupRelaySource>
{
    /// <summary>
    /// Maps tags 1, 2 and 3 to ThisDevice, OwnComputer and External; any other tag throws.
    /// </summary>
    public override GroupRelaySource Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => GroupRelaySource.ThisDevice,
            2 => GroupRelaySource.OwnComputer,
            3 => GroupRelaySource.External,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeGroupRelaySource.Read()", index))
        };
    }

    /// <summary>
    /// The size is always the 4-byte tag.
    /// </summary>
    public override int AllocationSize(GroupRelaySource value)
    {
        return 4;
    }

    /// <summary>
    /// Writes the tag that Read maps back to the same member; a value outside the three listed
    /// members throws.
    /// </summary>
    public override void Write(GroupRelaySource value, BigEndianStream stream)
    {
        switch (value)
        {
            case GroupRelaySource.ThisDevice: stream.WriteInt(1); break;
            case GroupRelaySource.OwnComputer: stream.WriteInt(2); break;
            case GroupRelaySource.External: stream.WriteInt(3); break;
            default: throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeGroupRelaySource.Write()", value));
        }
    }

    public static FfiConverterTypeGroupRelaySource INSTANCE = new FfiConverterTypeGroupRelaySource();
}

internal class FfiConverterTypeKnownRoute : FfiConverterRustBuffer<KnownRoute>
{
    /// <summary>
    /// Maps tags 1 through 5 to LocalNetwork, PublicIpv4, GlobalIpv6, Relay and Directory in that
    /// order. For example, tag 4 yields Relay, and tag 6 throws.
    /// </summary>
    public override KnownRoute Read(BigEndianStream stream)
    {
        var index = stream.ReadInt();
        return index switch
        {
            1 => KnownRoute.LocalNetwork,
            2 => KnownRoute.PublicIpv4,
            3 => KnownRoute.GlobalIpv6,
            4 => KnownRoute.Relay,
            5 => KnownRoute.Directory,
            _ => throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeKnownRoute.Read()", index))
        };
    }

    /// <summary>
    /// The size is always the 4-byte tag, whichever of the five routes is written.
    /// </summary>
    public override int AllocationSize(KnownRoute value)
    {
        return 4;
    }

    /// <summary>
    /// Writes tags 1 through 5 in the same order Read decodes them; any other value throws.
    /// </summary>
    public override void Write(KnownRoute value, BigEndianStream stream)
    {
        switch (value)
        {
            case KnownRoute.LocalNetwork: stream.WriteInt(1); break;
            case KnownRoute.PublicIpv4: stream.WriteInt(2); break;
            case KnownRoute.GlobalIpv6: stream.WriteInt(3); break;
            case KnownRoute.Relay: stream.WriteInt(4); break;
            case KnownRoute.Directory: stream.WriteInt(5); break;
            default: throw new InternalException(string.Format("invalid enum value '{0}' in FfiConverterTypeKnownRoute.Write()", value));
        }
    }

    /// <summary>
    /// Shared converter instance for known routes.
    /// </summary>
    public static FfiConverterTypeKnownRoute INSTANCE = new FfiConverterTypeKnownRoute();
}

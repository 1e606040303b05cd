namespace Valbera;

/// <summary>What one AV1 access unit holds: a sequence header, a frame, and whether that frame
/// is a keyframe.</summary>
internal readonly record struct Av1AccessUnitInfo(bool HasSequenceHeader, bool HasFrame, bool HasKeyframe);

/// <summary>
/// Reads an AV1 access unit as the codecs pass it: one temporal unit of OBUs in the low-overhead
/// format (AV1 specification, section 5), each OBU with its size field; only the last may run to
/// the end of the unit without one.
/// </summary>
internal static class Av1Bitstream
{
    private const int ObuSequenceHeader = 1;
    private const int ObuTemporalDelimiter = 2;
    private const int ObuFrameHeader = 3;
    private const int ObuFrame = 6;

    /// <summary>
    /// False, with the reason, for an empty unit, a set forbidden bit, a size that runs past the
    /// end or an OBU type the unit cannot carry. With requireKeyframeSequenceHeader a keyframe
    /// must carry its sequence header in the same unit.
    /// </summary>
    public static bool TryValidateInboundAccessUnit(
        ReadOnlySpan<byte> accessUnit,
        out Av1AccessUnitInfo info,
        out string? error,
        bool requireKeyframeSequenceHeader)
    {
        info = default;
        if (accessUnit.IsEmpty)
        {
            error = "empty access unit";
            return false;
        }

        bool sequenceHeader = false, frame = false, keyframe = false, reducedStillPicture = false;
        var offset = 0;
        while (offset < accessUnit.Length)
        {
            if (!TryReadObu(accessUnit, offset, out var type, out var payloadStart, out var end, out error))
                return false;
            var payload = accessUnit[payloadStart..end];
            switch (type)
            {
                case ObuSequenceHeader:
                    // seq_profile (3 bits), still_picture (1), reduced_still_picture_header (1).
                    if (payload.IsEmpty)
                    {
                        error = "empty sequence header";
                        return false;
                    }
                    sequenceHeader = true;
                    reducedStillPicture = (payload[0] & 0x08) != 0;
                    break;
                case ObuFrameHeader:
                case ObuFrame:
                    if (payload.IsEmpty)
                    {
                        error = "empty frame header";
                        return false;
                    }
                    if (!frame)
                    {
                        // A reduced still picture header is always a keyframe. Otherwise
                        // show_existing_frame (1 bit) then frame_type (2 bits), 0 being KEY_FRAME.
                        keyframe = reducedStillPicture || ((payload[0] & 0x80) == 0 && (payload[0] & 0x60) == 0);
                    }
                    frame = true;
                    break;
                case 0:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    error = $"reserved OBU type {type}";
                    return false;
            }
            offset = end;
        }

        if (requireKeyframeSequenceHeader && keyframe && !sequenceHeader)
        {
            error = "keyframe without a sequence header";
            return false;
        }

        info = new Av1AccessUnitInfo(sequenceHeader, frame, keyframe);
        error = null;
        return true;
    }

    /// <summary>One OBU at offset: its type, where its payload starts and where it ends.</summary>
    internal static bool TryReadObu(ReadOnlySpan<byte> unit, int offset, out int type, out int payloadStart, out int end, out string? error)
    {
        type = payloadStart = end = 0;
        var header = unit[offset];
        if ((header & 0x80) != 0)
        {
            error = "forbidden bit set";
            return false;
        }
        type = (header >> 3) & 0x0F;
        var position = offset + 1 + ((header & 0x04) != 0 ? 1 : 0);
        if (position > unit.Length)
        {
            error = "truncated OBU header";
            return false;
        }

        if ((header & 0x02) == 0)
        {
            payloadStart = position;
            end = unit.Length;
            error = null;
            return true;
        }

        // leb128 size: 7 bits a byte, low group first, at most 8 bytes.
        ulong size = 0;
        for (var i = 0; ; i++)
        {
            if (i == 8 || position >= unit.Length)
            {
                error = "bad OBU size";
                return false;
            }
            var b = unit[position++];
            size |= (ulong)(b & 0x7F) << (7 * i);
            if ((b & 0x80) == 0)
                break;
        }

        if (size > (ulong)(unit.Length - position))
        {
            error = "OBU runs past the end of the unit";
            return false;
        }
        payloadStart = position;
        end = position + (int)size;
        error = null;
        return true;
    }

    internal static bool IsTemporalDelimiter(ReadOnlySpan<byte> unit, int offset) =>
        ((unit[offset] >> 3) & 0x0F) == ObuTemporalDelimiter;

    internal static bool IsSequenceHeader(ReadOnlySpan<byte> unit, int offset) =>
        ((unit[offset] >> 3) & 0x0F) == ObuSequenceHeader;
}

/// <summary>
/// The encoder side's last sequence header. The encoder writes it on the first keyframe only; a
/// receiver that joins later resynchronises at a keyframe that carries one, so every outbound
/// keyframe without its own gets the cached header put in front of its frame.
/// </summary>
internal sealed class Av1SequenceHeaderCache : IDisposable
{
    private byte[] header = [];

    /// <summary>
    /// The encoder's output as one valid access unit of at most maxBytes. False when the output
    /// does not parse, a keyframe has no sequence header yet, or the unit would be too large.
    /// </summary>
    public bool TryNormalizeOutbound(
        ReadOnlySpan<byte> output,
        int maxBytes,
        out byte[] accessUnit,
        out Av1AccessUnitInfo info,
        out string? error)
    {
        accessUnit = [];
        if (!Av1Bitstream.TryValidateInboundAccessUnit(output, out info, out error, false))
            return false;

        var insertAt = 0;
        for (var offset = 0; offset < output.Length;)
        {
            Av1Bitstream.TryReadObu(output, offset, out _, out _, out var end, out _);
            if (Av1Bitstream.IsSequenceHeader(output, offset))
            {
                CallVideoMemory.Zero(header.AsSpan());
                header = output[offset..end].ToArray();
            }
            else if (offset == insertAt && Av1Bitstream.IsTemporalDelimiter(output, offset))
            {
                insertAt = end;
            }
            offset = end;
        }

        var prepend = info.HasKeyframe && !info.HasSequenceHeader;
        if (prepend && header.Length == 0)
        {
            error = "keyframe before any sequence header";
            return false;
        }

        var length = output.Length + (prepend ? header.Length : 0);
        if (length > maxBytes)
        {
            error = "access unit too large";
            return false;
        }

        accessUnit = new byte[length];
        if (prepend)
        {
            output[..insertAt].CopyTo(accessUnit);
            header.CopyTo(accessUnit, insertAt);
            output[insertAt..].CopyTo(accessUnit.AsSpan(insertAt + header.Length));
            info = info with { HasSequenceHeader = true };
        }
        else
        {
            output.CopyTo(accessUnit);
        }
        return true;
    }

    /// <summary>Forgets the header, so the next keyframe must bring its own.</summary>
    public void Reset()
    {
        CallVideoMemory.Zero(header.AsSpan());
        header = [];
    }

    public void Dispose() => Reset();
}

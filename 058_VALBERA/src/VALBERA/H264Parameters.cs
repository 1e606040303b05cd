using System;
using System.Collections.Generic;

namespace Valbera;

/// <summary>
/// One NAL unit's place inside an Annex B byte string. <c>Offset</c> is the first byte of
/// the NAL HEADER, not of a start code, so a caller can slice the NAL out directly and a
/// parser can measure the last NAL's length to the end of its buffer.
/// </summary>
internal readonly record struct AnnexBNalu(byte NaluType, int Offset, int Length)
{
    /// <summary>
    /// Prints only the type and length and never the payload, so logging a NAL shows no frame
    /// content.
    /// </summary>
    public override string ToString() => $"AnnexBNalu(type={NaluType}, bytes={Length})";
}

/// <summary>
/// What one access unit contains, for deciding whether to inject the cached parameter
/// sets, marking a frame a key frame, and closing a decoder's first wait. Only NAL type 5
/// is a key frame: under 0.A item 4a the core never builds SPS+PPS+SEI+IDR units.
/// </summary>
internal readonly record struct AccessUnitInfo(bool HasIdr, bool HasSps, bool HasPps, int NaluCount);

/// <summary>
/// Byte-level H.264 prefix-NALU work for the call video core (CALL_VIDEO_PLAN section 8.2,
/// 0.A item 4a), with no platform framework behind it: the inbound gate and the decoder
/// both work on these bytes before they ever reach a <c>CreateFromStream</c> call, and
/// keeping the parsing off the framework is what lets the hostile-stream corpus run in a
/// plain unit test. Two Windows decoder stacks (oracle round-2 m1-B1) already framed
/// parsing this byte-level: the HoloLens <c>HiddenMfDecoder</c> and this app's own
/// <c>VideoFrameDecoder</c>, which hands SPS+PPS+IDR to its decoder one bounded NAL at a
/// time.
/// </summary>
internal static class H264Bitstream
{
    /// <summary>
    /// The 4-byte Annex B start code, a constant ONLY for frames the peer never framed.
    /// Frames that arrived with their own start codes keep those exact bytes: the spec pin
    /// is macOS VideoToolbox's, which preserves them, so every platform is byte-identical
    /// for framed input.
    /// </summary>
    internal static ReadOnlySpan<byte> StartCode4 => AnnexBStartCode4;

    /// <summary>
    /// Parses an access unit into its NAL units, or says precisely why it cannot: a
    /// <c>false</c> return always carries a <see cref="H264BitstreamError"/>. Accepts 3- and
    /// 4-byte start codes, rejects an empty NAL between two start codes, and bounds both
    /// the total and the count.
    /// </summary>
    public static bool TryParseAnnexBNalus(
        ReadOnlySpan<byte> bytes,
        int maxBytes,
        List<AnnexBNalu> destination,
        out H264BitstreamError error)
    {
        // Cleared first so a reused list never carries an earlier unit's NALs, and every failure
        // below clears it again.
        destination.Clear();
        if (bytes.IsEmpty)
        {
            error = H264BitstreamError.Empty;
            return false;
        }
        // The size is refused before any scanning, so an oversized payload costs no work.
        if (maxBytes <= 0 || bytes.Length > maxBytes)
        {
            // Nothing honest sends a zero byte bound; treat that as the size refusal.
            error = H264BitstreamError.PayloadTooLarge;
            return false;
        }
        if (!TryFindNextStartCode(bytes, 0, out var first, out var firstLength))
        {
            error = H264BitstreamError.MissingStartCode;
            return false;
        }
        // Nothing but zeros before the first start code: no real framing is preceded by
        // data.
        for (var i = 0; i < first; i++)
        {
            // One stray leading zero is accepted. In "00 00 00 00 01" the 4-byte code is found at
            // offset 1, and byte 0 is zero.
            if (bytes[i] != 0)
            {
                error = H264BitstreamError.MissingStartCode;
                return false;
            }
        }
        var nalStart = first + firstLength;
        while (true)
        {
            // The count is checked before each add, so the list never holds more than 64 entries
            // and a 65th NAL is refused.
            if (destination.Count >= CallVideoFormat.MaxNalusPerAccessUnit)
            {
                destination.Clear();
                error = H264BitstreamError.TooManyNalus;
                return false;
            }
            var found = TryFindNextStartCode(bytes, nalStart, out var next, out var nextLength);
            // With no further start code, the last NAL runs to the end of the buffer.
            var nalEnd = found ? next : bytes.Length;
            // This happens with two start codes back to back, or a start code as the final bytes.
            if (nalEnd == nalStart)
            {
                destination.Clear();
                error = H264BitstreamError.EmptyNalu;
                return false;
            }
            // Because nalEnd > nalStart here, nalStart is always inside the buffer.
            var header = bytes[nalStart];
            // The top bit of an H.264 NAL header is forbidden_zero_bit and must be 0.
            if ((header & 0x80) != 0)
            {
                destination.Clear();
                error = H264BitstreamError.ForbiddenZeroBitSet;
                return false;
            }
            // The low five bits are nal_unit_type. The offset points past the start code, at the
            // header.
            destination.Add(new AnnexBNalu((byte)(header & 0x1F), nalStart, nalEnd - nalStart));
            if (!found)
            {
                break;
            }
            // The next NAL begins after this start code's 3 or 4 bytes.
            nalStart = next + nextLength;
        }
        error = H264BitstreamError.None;
        return true;
    }

    /// <summary>
    /// Parses an INBOUND access unit (CALL_VIDEO_PLAN section 8.2). Hard drops, never
    /// truncation or repair: bytes the core accepted were replay-checked and key-confirmed
    /// malice-resistant, so "be liberal" in a codec means letting bytes by rather than
    /// making safe enough ones unsafe. Nothing here keeps a reference to
    /// <paramref name="bytes"/>.
    /// </summary>
    public static bool TryValidateInboundAccessUnit(ReadOnlySpan<byte> bytes, out AccessUnitInfo info, out H264BitstreamError error)
    {
        // The capacity is the NAL cap, so parsing never grows the list.
        var nalus = new List<AnnexBNalu>(CallVideoFormat.MaxNalusPerAccessUnit);
        // Inbound units are bounded by MaxDecodeFrameBytes, slightly above the outbound wire
        // bound.
        if (!TryParseAnnexBNalus(bytes, CallVideoFormat.MaxDecodeFrameBytes, nalus, out error))
        {
            info = default;
            return false;
        }
        info = Summarize(nalus);
        return true;
    }

    /// <summary>
    /// Types 5, 7 and 8 are IDR, SPS and PPS. Other types only count toward NaluCount.
    /// </summary>
    public static AccessUnitInfo Summarize(IReadOnlyList<AnnexBNalu> nalus)
    {
        var hasIdr = false;
        var hasSps = false;
        var hasPps = false;
        for (var i = 0; i < nalus.Count; i++)
        {
            switch (nalus[i].NaluType)
            {
                case 5:
                    hasIdr = true;
                    break;
                case 7:
                    hasSps = true;
                    break;
                case 8:
                    hasPps = true;
                    break;
            }
        }
        return new AccessUnitInfo(hasIdr, hasSps, hasPps, nalus.Count);
    }

    /// <summary>
    /// Finds the next start code at or after <paramref name="from"/>. A 4-byte code wins
    /// when both forms start at the same offset, so a NAL's trailing zero byte is never
    /// left behind as a 3-byte code's tail.
    /// </summary>
    private static bool TryFindNextStartCode(ReadOnlySpan<byte> bytes, int from, out int pos, out int length)
    {
        // A start code needs at least three bytes, and the 4-byte form is tried only when a fourth
        // byte exists.
        for (var i = from; i <= bytes.Length - 3; i++)
        {
            if (bytes[i] != 0 || bytes[i + 1] != 0)
            {
                continue;
            }
            // The two forms cannot both match at one i, because the third byte is 1 for one and 0
            // for the other. Scanning from the lowest i finds 00 00 00 01 at its first zero as the
            // 4-byte form.
            if (bytes[i + 2] == 1)
            {
                pos = i;
                length = 3;
                return true;
            }
            if (i + 3 < bytes.Length && bytes[i + 2] == 0 && bytes[i + 3] == 1)
            {
                pos = i;
                length = 4;
                return true;
            }
        }
        pos = 0;
        length = 0;
        return false;
    }

    /// <summary>
    /// Kept private behind a ReadOnlySpan property, so callers cannot change the bytes.
    /// </summary>
    private static readonly byte[] AnnexBStartCode4 = [0, 0, 0, 1];
}

/// <summary>
/// The most recent parameter sets on their way out (CALL_VIDEO_PLAN section 8.2,
/// 0.A item 4a): every outbound key frame that lacks SPS or PPS gets the cached ones
/// injected immediately before it, because an unprimed late joiner must still open.
/// </summary>
internal sealed class ParameterSetCache : System.IDisposable
{
    /// <summary>
    /// This scratch list is shared across calls, so one instance must not normalise two units at
    /// once.
    /// </summary>
    private readonly List<AnnexBNalu> naluScratch = new(8);
    private byte[]? sps;
    private byte[]? pps;

    public bool HasSps => sps is not null;
    public bool HasPps => pps is not null;

    /// <summary>
    /// Normalises one outbound access unit onto the Annex B framing the wire requires,
    /// refreshing the cache from any parameter sets it carries. A unit that needs no
    /// injection is returned as a copy of the caller's bytes; one that needs an injection
    /// gets a new array with the sets in front. Length
    /// conversion (VideoToolbox's AVCC network form) is the caller's concern, since that is
    /// per-platform framework work rather than prefix framing.
    /// </summary>
    public bool TryNormalizeOutbound(
        ReadOnlySpan<byte> raw,
        int maxBytes,
        out byte[] normalized,
        out AccessUnitInfo info,
        out H264BitstreamError error)
    {
        // Outputs are set first, so every failure returns an empty array and default info.
        normalized = Array.Empty<byte>();
        info = default;
        // Outbound uses the smaller of the caller's bound and the wire bound.
        var ceiling = Math.Min(maxBytes, CallVideoFormat.MaxWireFrameBytes);
        if (!H264Bitstream.TryParseAnnexBNalus(raw, ceiling, naluScratch, out error))
        {
            return false;
        }
        // The cache refreshes from any unit, key frame or not. If a unit carries two SPS, the last
        // one is kept.
        for (var i = 0; i < naluScratch.Count; i++)
        {
            var nalu = naluScratch[i];
            if (nalu.NaluType == 7)
            {
                ReplaceCached(ref sps, raw.Slice(nalu.Offset, nalu.Length));
            }
            else if (nalu.NaluType == 8)
            {
                ReplaceCached(ref pps, raw.Slice(nalu.Offset, nalu.Length));
            }
        }
        var observed = H264Bitstream.Summarize(naluScratch);
        // Injection happens only before an IDR and only from a cached set. A key frame with
        // nothing cached goes out as it came.
        var injectSps = observed.HasIdr && !observed.HasSps && sps is not null;
        var injectPps = observed.HasIdr && !observed.HasPps && pps is not null;
        var prefix = (injectSps ? 1 : 0) + (injectPps ? 1 : 0);
        // Injected sets count toward the 64-NAL cap, so 63 NALs plus both sets makes 65 and is
        // refused.
        if (observed.NaluCount + prefix > CallVideoFormat.MaxNalusPerAccessUnit)
        {
            error = H264BitstreamError.TooManyNalus;
            return false;
        }
        if (prefix == 0)
        {
            // The bytes are copied even when unchanged, so the caller owns an array independent of
            // raw.
            normalized = raw.ToArray();
            info = observed;
            error = H264BitstreamError.None;
            return true;
        }
        // A long total keeps the additions from wrapping.
        long total = raw.Length;
        if (injectSps)
        {
            total += 4L + sps!.Length;
        }
        if (injectPps)
        {
            total += 4L + pps!.Length;
        }
        // The size is rechecked after injection. For example, 293,990 raw bytes plus a 12-byte SPS
        // and its 4-byte code makes 294,006, which is over 294,000.
        if (total > ceiling)
        {
            error = H264BitstreamError.PayloadTooLarge;
            return false;
        }
        // The order is SPS, then PPS, then the original unit, so the parameter sets precede the
        // IDR.
        var wire = new byte[(int)total];
        var at = 0;
        if (injectSps)
        {
            // Injected sets always get the 4-byte code, while the raw bytes keep their own
            // framing.
            H264Bitstream.StartCode4.CopyTo(wire.AsSpan(at, 4));
            at += 4;
            sps!.CopyTo(wire.AsSpan(at, sps.Length));
            at += sps.Length;
        }
        if (injectPps)
        {
            H264Bitstream.StartCode4.CopyTo(wire.AsSpan(at, 4));
            at += 4;
            pps!.CopyTo(wire.AsSpan(at, pps.Length));
            at += pps.Length;
        }
        raw.CopyTo(wire.AsSpan(at, raw.Length));
        normalized = wire;
        info = new AccessUnitInfo(
            observed.HasIdr,
            observed.HasSps || injectSps,
            observed.HasPps || injectPps,
            observed.NaluCount + prefix);
        error = H264BitstreamError.None;
        return true;
    }

    public void Reset()
    {
        // The arrays are zeroed before they are dropped. The scratch list holds only offsets.
        if (sps is not null)
        {
            CallVideoMemory.Zero(sps.AsSpan());
            sps = null;
        }
        if (pps is not null)
        {
            CallVideoMemory.Zero(pps.AsSpan());
            pps = null;
        }
        naluScratch.Clear();
    }

    public void Dispose() => Reset();

    public override string ToString() => $"ParameterSetCache(hasSps={HasSps}, hasPps={HasPps})";

    private static void ReplaceCached(ref byte[]? slot, ReadOnlySpan<byte> source)
    {
        // The old sets are not secret (the SDP descriptions carry public, unencrypted
        // parameter sets), but a disposed cache still leaves nothing behind.
        if (slot is not null)
        {
            CallVideoMemory.Zero(slot.AsSpan());
        }
        // The bytes are copied so the cache never refers to the caller's buffer after the call.
        slot = source.ToArray();
    }
}

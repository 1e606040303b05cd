using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Valbera;

/// <summary>
/// The video call's one fixed wire format, per CALL_VIDEO_PLAN sections 2 and 7 and 0.A item 4b.
///
/// A call offers exactly one video format. Every caller sends at this size, at the frame
/// clock, and every callee must be able to show it. Under 0.A item 4b the format is the
/// contract itself and renegotiation is a MANUAL CHANGE: these constants are compared with
/// the FFI constants by the C# twin test on both platforms, so a change to either side
/// fails a build rather than silently mis-sizing frames. A caller never letterboxes to
/// fit a callee: if a change ever makes that necessary, it is a new format and every
/// platform is changed together.
///
/// Every dimension below is even, which NV12's 2x2 chroma subsampling requires.
/// </summary>
internal static class CallVideoFormat
{
    /// <summary>
    /// 16:9, which the capture sources can produce directly, so the encoder never crops or
    /// letterboxes. Smaller than 720p because the decoder is software and a Family chip
    /// reading a slow link must still keep full frame rate.
    /// </summary>
    public const int TargetWidth = 640;

    /// <summary>Together with <see cref="TargetWidth"/>, the level 3.1 figures for Main Profile.</summary>
    public const int TargetHeight = 360;

    /// <summary>
    /// 15 fps, not 30: on a 1.8 s RTT 2G link one key frame is (294 * 8) / 600 kbit/s = 3.9s.
    /// 30 fps would double the backlog while the key frame is retransmitted.
    /// </summary>
    public const int TargetFps = 15;

    /// <summary>1000 / <see cref="TargetFps"/>: pacing for the capture clock, never frame count as time.</summary>
    public const ulong FrameDurationMs = 1000UL / TargetFps;

    /// <summary>600 kbit/s, the bitrate asked of the encoder.</summary>
    public const int TargetBitrateBps = 600_000;

    /// <summary>The layer that carries video, kept apart from voice so video cannot starve voice.</summary>
    public const byte VideoLayerId = 1;

    /// <summary>
    /// The largest compressed access unit allowed on the wire, per section 8.2: 294,000 bytes,
    /// about 3.9 s at the target bitrate. NOT
    /// <see cref="TargetBitrateBps"/> / <see cref="TargetFps"/>, which is one frame's MEAN.
    /// </summary>
    public const int MaxWireFrameBytes = 294_000;

    /// <summary>
    /// The largest access unit the inbound gate accepts: 294,400 bytes, a little above the
    /// wire bound.
    /// </summary>
    public const int MaxDecodeFrameBytes = 294_400;

    /// <summary>
    /// How many remote participants' decoders a call may keep open. Matches the call's
    /// participant cap, which is why this is not one decoder.
    /// </summary>
    public const int MaxRemoteDecoders = 6;

    /// <summary>
    /// The most NAL units one access unit may hold: the 64-NALU contract of 8.2, round 2
    /// m2-N1. Enforced on inbound and outbound alike.
    /// </summary>
    public const int MaxNalusPerAccessUnit = 64;

    /// <summary>
    /// The largest frame either side decodes or converts. A sequence header above this is a
    /// hostile peer's choice and both platforms drop it (the Rust half of the one guard).
    /// </summary>
    public const int MaxFrameWidth = 1920;

    /// <summary>See <see cref="MaxFrameWidth"/>.</summary>
    public const int MaxFrameHeight = 1080;

    /// <summary>A BGRA frame at the wire's largest width and height.</summary>
    public const int MaxBgraFrameBytes = MaxFrameWidth * MaxFrameHeight * 4;

    /// <summary>An NV12 frame at the wire's largest width and height.</summary>
    public const int MaxNv12FrameBytes = MaxFrameWidth * MaxFrameHeight * 3 / 2;

    /// <summary>
    /// How many bytes a BGRA frame must be, or <c>null</c> when the size is not one this
    /// call speaks: non-positive or beyond the wire's pixel ceiling. Callers index
    /// these buffers, so every platform validates size before it indexes (the Rust converter
    /// through <c>checked_bgra_len</c>); this is the C# half of that one guard.
    /// </summary>
    public static int? CheckedBgraByteLength(int width, int height)
    {
        // The range check comes before any multiplication, so the product below is at most 1920 *
        // 1080 * 4 = 8,294,400 and always fits an int.
        if (width <= 0 || height <= 0 || width > MaxFrameWidth || height > MaxFrameHeight)
        {
            return null;
        }
        // Widened to long before multiplying, so the product cannot wrap even if the bounds above
        // are raised.
        var length = (long)width * height * 4;
        // Only a length within MaxBgraFrameBytes is narrowed back to int.
        return length is > 0 and <= MaxBgraFrameBytes ? (int)length : null;
    }

    /// <summary>
    /// How many bytes an NV12 frame must be, or <c>null</c> when the size is not one this
    /// call speaks. Subsampling needs even dimensions; see
    /// <see cref="CheckedBgraByteLength"/> for why the ceiling is the wire's.
    /// </summary>
    public static int? CheckedNv12ByteLength(int width, int height)
    {
        // Odd sizes are refused because NV12 keeps one chroma pair per 2x2 block, and a width of
        // 641 would leave a half block.
        if (width <= 0 || height <= 0 || (width & 1) != 0 || (height & 1) != 0
            || width > MaxFrameWidth || height > MaxFrameHeight)
        {
            return null;
        }
        // Luma is one byte per pixel and chroma half that again. For 640x360 that is 230,400 +
        // 115,200 = 345,600 bytes.
        var length = (long)width * height * 3 / 2;
        return length is > 0 and <= MaxNv12FrameBytes ? (int)length : null;
    }
}

/// <summary>
/// Decoded camera text is a memory disclosure (CALL_VIDEO_PLAN section 11), and managed
/// heap blocks are not erased when a participant leaves or the call ends: they wait for a
/// collection so far in the future it may never come. Every decoder therefore zeroizes a
/// frame it is about to hand back for reuse, and zeroizes everything when it is disposed
/// for any reason. One definition, used by both buffers and both converters, so a fix to
/// the erase needs to land once.
/// </summary>
internal static class CallVideoMemory
{
    /// <summary>
    /// Erases a buffer before it is reused or released. A zero-length span is a no-op
    /// rather than an error, so a caller need not check first.
    /// </summary>
    public static void Zero<T>(Span<T> buffer) where T : unmanaged
    {
        if (!buffer.IsEmpty)
        {
            // The contract's only erase with a guarantee: it cannot be optimised away as a
            // write nothing reads.
            CryptographicOperations.ZeroMemory(MemoryMarshal.AsBytes(buffer));
        }
    }
}

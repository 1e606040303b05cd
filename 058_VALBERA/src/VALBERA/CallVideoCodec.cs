/*
 * Declares the contracts for call video: a capture status result, an encoded access unit, encoder
 * and decoder interfaces, and a factory that creates them. The encoder and decoder overloads that
 * take an expected codec reject a mismatch before calling the codec-free overload, so implementers
 * supply only that overload, Reset and Dispose. The factory's parameterless create methods and its
 * capability probe default to H264 unless a factory overrides them.
 */
using System;

namespace Valbera;

internal readonly record struct CallVideoCaptureResult(
    CallVideoCaptureStatus Status,
    string? Detail = null)
{
    /// <summary>
    /// True only for Started; every other status, with or without Detail, counts as not capturing.
    /// </summary>
    public bool IsCapturing => Status == CallVideoCaptureStatus.Started;
}

internal readonly record struct EncodedVideoAccessUnit(
    byte[] Data,
    bool IsKeyframe,
    CallVideoCodec Codec = CallVideoCodec.H264)
{
    /// <summary>
    /// Reports the payload length rather than its bytes; a null Data prints as 0 bytes.
    /// </summary>
    public override string ToString() =>
        $"EncodedVideoAccessUnit(codec={Codec}, bytes={Data?.Length ?? 0}, keyframe={IsKeyframe})";
}

internal interface ICallVideoEncoder : IDisposable
{
    /// <summary>
    /// Defaults to H264, so an encoder for another codec must override this or the codec check
    /// rejects every expected codec except H264.
    /// </summary>
    CallVideoCodec Codec => CallVideoCodec.H264;

    bool TryEncode(
        CallVideoCodec expectedCodec,
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs,
        bool forceKeyframe,
        out EncodedVideoAccessUnit encoded)
    {
        // On a codec mismatch the frame is not encoded; encoded is the default value, so its Data
        // is null.
        if (expectedCodec != Codec)
        {
            encoded = default;
            return false;
        }

        return TryEncode(
            bgra,
            width,
            height,
            stride,
            timestampMs,
            forceKeyframe,
            out encoded);
    }

    bool TryEncode(
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs,
        bool forceKeyframe,
        out EncodedVideoAccessUnit encoded);

    void Reset();
}

internal interface ICallVideoDecoder : IDisposable
{
    CallVideoCodec Codec => CallVideoCodec.H264;

    bool TryDecode(
        CallVideoCodec expectedCodec,
        ReadOnlySpan<byte> accessUnit,
        ulong timestampMs,
        out int width,
        out int height,
        ref byte[] bgraOutput,
        out int bgraLength)
    {
        // On a mismatch, bgraOutput is passed by ref and left as the caller gave it, while the
        // size outputs are zeroed.
        if (expectedCodec != Codec)
        {
            width = 0;
            height = 0;
            bgraLength = 0;
            return false;
        }

        return TryDecode(
            accessUnit,
            timestampMs,
            out width,
            out height,
            ref bgraOutput,
            out bgraLength);
    }

    /// <summary>
    /// Because bgraOutput is passed by ref, an implementation can swap in a different array;
    /// bgraLength reports how many bytes hold the decoded frame.
    /// </summary>
    bool TryDecode(
        ReadOnlySpan<byte> accessUnit,
        ulong timestampMs,
        out int width,
        out int height,
        ref byte[] bgraOutput,
        out int bgraLength);

    void Reset();
}

internal interface ICallVideoCodecFactory
{
    /// <summary>
    /// A factory that does not override this reports no AV1 support, so only H264 is advertised.
    /// </summary>
    CallVideoCodecCapabilities ProbeCapabilities() =>
        CallVideoCodecCapabilities.H264Only;

    ICallVideoEncoder CreateEncoder() =>
        CreateEncoder(CallVideoCodec.H264);

    ICallVideoEncoder CreateEncoder(CallVideoCodec codec);

    ICallVideoDecoder CreateDecoder() =>
        CreateDecoder(CallVideoCodec.H264);

    ICallVideoDecoder CreateDecoder(CallVideoCodec codec);
}

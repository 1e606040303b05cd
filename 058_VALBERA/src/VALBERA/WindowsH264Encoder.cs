/*
 * Encodes BGRA frames into H.264 access units with a Media Foundation transform fixed at 640x360,
 * 15 frames per second, 600,000 bits per second and the baseline profile. TryEncode scales any
 * other size into a pooled BGRA buffer and converts it to NV12 in a second pooled buffer. It then
 * submits one sample and pulls at most one output unit, which ParameterSetCache normalizes to
 * Annex B before it is returned. The transform and its ICodecAPI interface are created only in the
 * constructor; Reset flushes without recreating them. Both pooled buffers are zeroed after every
 * encode call.
 */
using System;
using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Windows Media Foundation H.264 encoder MFT (CMSH264EncoderMFT CLSID).
/// Output access units are normalized to Annex B through <see cref="ParameterSetCache"/>.
/// </summary>
internal sealed class WindowsH264Encoder : ICallVideoEncoder
{
    /// <summary>
    /// 666667 × 100 ns ≈ 66.7 ms, one frame at the 15 frames per second the media types declare.
    /// </summary>
    private const long FrameDurationHns = 666667L;
    /// <summary>
    /// ProcessInput returns this when the transform holds output that must be pulled before it
    /// accepts more input.
    /// </summary>
    private const int MfENotAccepting = unchecked((int)0xC00D36B5);
    private const uint MftMessageNotifyEndStreaming = 0x1000_0001;
    private const uint MfVideoInterlaceProgressive = 2;
    /// <summary>
    /// Both the minimum size of self-allocated output samples and the largest encoded unit
    /// accepted; longer units are dropped.
    /// </summary>
    private const int MaxEncodedAccessUnitBytes = 294_000;

    private bool mfAcquired;
    private nint mft;
    private nint codecApi;
    private MediaFoundationCom.MftOutputStreamInfo outputInfo;
    private bool mftProvidesSamples;
    private bool disposed;
    private readonly ParameterSetCache parameterSets = new();
    /// <summary>
    /// 640 × 360 × 4 = 921,600 bytes, one BGRA frame at the fixed encode size.
    /// </summary>
    private readonly byte[] resizedBgra = new byte[921_600];
    /// <summary>
    /// 640 × 360 × 3 / 2 = 345,600 bytes: the full luma plane plus the half-height interleaved
    /// chroma plane.
    /// </summary>
    private readonly byte[] nv12Scratch = new byte[345_600];

    public WindowsH264Encoder()
    {
        if (!MediaFoundationRuntime.Acquire())
            throw new InvalidOperationException("Windows Media Foundation runtime could not start.");
        mfAcquired = true;
        // On a setup failure, Dispose releases codecApi, the transform and the runtime before
        // rethrowing.
        try { InitializeMft(); }
        catch { Dispose(); throw; }
    }

    public CallVideoCodec Codec => CallVideoCodec.H264;

    public bool TryEncode(
        CallVideoCodec expectedCodec,
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs,
        bool forceKeyframe,
        out EncodedVideoAccessUnit encoded)
    {
        if (expectedCodec != CallVideoCodec.H264)
        {
            encoded = default;
            return false;
        }

        return TryEncode(bgra, width, height, stride, timestampMs, forceKeyframe, out encoded);
    }

    public bool TryEncode(
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs,
        bool forceKeyframe,
        out EncodedVideoAccessUnit encoded)
    {
        encoded = default;
        // The transform is never recreated here, so if mft is zero every call fails.
        if (disposed || mft == nint.Zero || bgra.IsEmpty)
            return false;

        try
        {
            // Frames at a different size are scaled into the pooled scratch buffer;
            // the caller's span is never modified.
            ReadOnlySpan<byte> sourceBgra;
            int sourceStride;
            // Only exact 640x360 input uses the caller's stride. Scaled frames are tightly packed
            // at 640 × 4 = 2,560 bytes per row.
            if (width == 640 && height == 360)
            {
                sourceBgra = bgra;
                sourceStride = stride;
            }
            else
            {
                if (!VideoPixelConvert.TryResizeBgra32(
                        bgra,
                        width,
                        height,
                        stride,
                        resizedBgra,
                        640,
                        360))
                {
                    return false;
                }

                sourceBgra = resizedBgra;
                sourceStride = 640 * 4;
            }

            if (!VideoPixelConvert.TryBgra32ToNv12(
                    sourceBgra,
                    640,
                    360,
                    nv12Scratch,
                    sourceStride))
            {
                return false;
            }

            // The keyframe request is set before the sample is submitted. It is skipped when
            // ICodecAPI was not obtained, and its result is not checked.
            if (forceKeyframe && codecApi != nint.Zero)
            {
                MediaFoundationCom.CodecApiSetValue(
                    codecApi,
                    MediaFoundationCom.CodecApiForceKeyFrame,
                    MediaFoundationCom.CodecVariant.FromUInt32(1u));
            }

            // Milliseconds to 100-ns units, for example 33 ms becomes 330,000.
            long sampleTimeHns = (long)timestampMs * 10000L;
            nint sample = MediaFoundationCom.CreateSampleWithCopy(
                nv12Scratch, sampleTimeHns, FrameDurationHns);
            if (sample == nint.Zero)
                return false;

            int inputHr;
            try
            {
                inputHr = MediaFoundationCom.ProcessInput(mft, 0, sample, 0);
            }
            finally
            {
                MediaFoundationCom.SafeRelease(ref sample);
            }

            // This frame is not resubmitted. Pending output is pulled instead, and the result
            // reflects only whether that pull produced data.
            if (inputHr == MfENotAccepting)
            {
                TryPullEncodedSample(out encoded);
                return encoded.Data is { Length: > 0 };
            }
            // Other input failures return false; unlike the decoder, nothing is rebuilt.
            if (inputHr < 0)
                return false;

            // Returns false when the transform needs more input before producing a unit.
            return TryPullEncodedSample(out encoded);
        }
        finally
        {
            // Scrub both pooled buffers (BGRA + NV12 scratch) back to zero.
            CallVideoMemory.Zero(resizedBgra.AsSpan());
            CallVideoMemory.Zero(nv12Scratch.AsSpan());
        }
    }

    public void Reset()
    {
        parameterSets.Reset();
        CallVideoMemory.Zero(resizedBgra.AsSpan());
        CallVideoMemory.Zero(nv12Scratch.AsSpan());
        // A flush discards queued frames but keeps the configured transform.
        if (!disposed && mft != nint.Zero)
            MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageCommandFlush, 0);
    }

    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        parameterSets.Dispose();
        CallVideoMemory.Zero(resizedBgra.AsSpan());
        CallVideoMemory.Zero(nv12Scratch.AsSpan());
        if (mft != nint.Zero)
        {
            // End-of-stream and end-streaming are sent before release, and their results are
            // ignored. codecApi is released before the transform it was queried from.
            MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyEndOfStream, 0);
            MediaFoundationCom.ProcessMessage(mft, MftMessageNotifyEndStreaming, 0);
        }
        MediaFoundationCom.SafeRelease(ref codecApi);
        MediaFoundationCom.SafeRelease(ref mft);
        if (mfAcquired)
        {
            mfAcquired = false;
            MediaFoundationRuntime.Release();
        }
    }

    private void InitializeMft()
    {
        int createHr = MediaFoundationRuntime.CreateComObject(
            MediaFoundationCom.ClsidH264EncoderMft, MediaFoundationCom.IidImfTransform, out mft);
        // Never continue with a null COM pointer.
        if (createHr < 0 || mft == nint.Zero)
            throw new InvalidOperationException(
                $"CMSH264EncoderMFT unavailable (HRESULT 0x{createHr:X8}).");

        // The result is ignored. codecApi stays zero when the interface is unsupported, and every
        // later use checks for zero.
        MediaFoundationCom.QueryInterface(mft, MediaFoundationCom.IidICodecApi, out codecApi);

        // Codec settings are applied both before the media types are set and after them. No setter
        // result is checked, so a rejected setting does not stop setup.
        ConfigureEncoderCodecApi();
        // The output type is set before the input type, the order that Media Foundation encoder
        // transforms require.
        SetEncoderOutputType();
        SetEncoderInputType();
        ConfigureEncoderCodecApi();

        if (MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyBeginStreaming, 0) < 0
            || MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyStartOfStream, 0) < 0)
            throw new InvalidOperationException("CMSH264EncoderMFT failed to start streaming.");

        // Read once streaming has started; it decides whether TryPullEncodedSample allocates
        // output samples.
        RefreshOutputStreamInfo();
    }

    // Low-latency, constant bitrate rate control without B-frames.
    private void ConfigureEncoderCodecApi()
    {
        if (codecApi == nint.Zero)
            return;
        MediaFoundationCom.CodecApiSetValue(
            codecApi, MediaFoundationCom.CodecApiLowLatencyMode, MediaFoundationCom.CodecVariant.FromBool(true));
        MediaFoundationCom.CodecApiSetValue(
            codecApi, MediaFoundationCom.CodecApiRateControlMode, MediaFoundationCom.CodecVariant.FromUInt32(0));
        MediaFoundationCom.CodecApiSetValue(
            codecApi, MediaFoundationCom.CodecApiMeanBitRate, MediaFoundationCom.CodecVariant.FromUInt32(600_000));
        MediaFoundationCom.CodecApiSetValue(
            codecApi, MediaFoundationCom.CodecApiDefaultBPictureCount, MediaFoundationCom.CodecVariant.FromUInt32(0));
        // One IDR every 30 frames, two seconds at 15 frames per second, unless a keyframe is
        // forced.
        MediaFoundationCom.CodecApiSetValue(
            codecApi, MediaFoundationCom.CodecApiGopSize, MediaFoundationCom.CodecVariant.FromUInt32(30));
    }

    private void SetEncoderOutputType()
    {
        nint outputType = nint.Zero;
        try
        {
            if (MediaFoundationRuntime.MFCreateMediaType(out outputType) < 0 || outputType == nint.Zero)
                throw new InvalidOperationException("Failed to create H.264 output media type.");
            MediaFoundationCom.SetGuid(outputType, MediaFoundationCom.MfMtMajorType, MediaFoundationCom.MfMediaTypeVideo);
            MediaFoundationCom.SetGuid(outputType, MediaFoundationCom.MfMtSubtype, MediaFoundationCom.MfVideoFormatH264);
            MediaFoundationCom.SetUint32(outputType, MediaFoundationCom.MfMtAvgBitrate, 600_000u);
            MediaFoundationCom.SetUint64(outputType, MediaFoundationCom.MfMtFrameSize,
                MediaFoundationCom.PackUint64(640u, 360u));
            MediaFoundationCom.SetUint64(outputType, MediaFoundationCom.MfMtFrameRate,
                MediaFoundationCom.PackUint64(15u, 1u));
            MediaFoundationCom.SetUint32(outputType, MediaFoundationCom.MfMtInterlaceMode, MfVideoInterlaceProgressive);
            // Baseline profile, matching the configuration without B-frames above.
            MediaFoundationCom.SetUint32(outputType, MediaFoundationCom.MfMtMpeg2Profile, MediaFoundationCom.H264ProfileBase);

            int outputHr = MediaFoundationCom.SetOutputType(mft, 0, outputType, 0);
            if (outputHr < 0)
                throw new InvalidOperationException($"CMSH264EncoderMFT rejected H.264 output type (HRESULT 0x{outputHr:X8}).");
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref outputType);
        }
    }

    private void SetEncoderInputType()
    {
        nint inputType = nint.Zero;
        try
        {
            if (MediaFoundationRuntime.MFCreateMediaType(out inputType) < 0 || inputType == nint.Zero)
                throw new InvalidOperationException("Failed to create NV12 input media type.");
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtMajorType, MediaFoundationCom.MfMediaTypeVideo);
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtSubtype, MediaFoundationCom.MfVideoFormatNv12);
            MediaFoundationCom.SetUint64(inputType, MediaFoundationCom.MfMtFrameSize,
                MediaFoundationCom.PackUint64(640u, 360u));
            MediaFoundationCom.SetUint64(inputType, MediaFoundationCom.MfMtFrameRate,
                MediaFoundationCom.PackUint64(15u, 1u));
            MediaFoundationCom.SetUint32(inputType, MediaFoundationCom.MfMtInterlaceMode, MfVideoInterlaceProgressive);
            // Square pixels, so 640x360 is shown without stretching.
            MediaFoundationCom.SetUint64(inputType, MediaFoundationCom.MfMtPixelAspectRatio,
                MediaFoundationCom.PackUint64(1u, 1u));

            int inputHr = MediaFoundationCom.SetInputType(mft, 0, inputType, 0);
            if (inputHr < 0)
                throw new InvalidOperationException($"CMSH264EncoderMFT rejected NV12 input type (HRESULT 0x{inputHr:X8}).");
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref inputType);
        }
    }

    private void RefreshOutputStreamInfo()
    {
        if (MediaFoundationCom.GetOutputStreamInfo(mft, 0, out outputInfo) < 0)
            outputInfo = default;
        // Either flag means the transform supplies output samples, so the pull loop neither
        // allocates nor zeroes them.
        mftProvidesSamples = (outputInfo.Flags & (MediaFoundationCom.MftOutputStreamProvidesSamples |
            MediaFoundationCom.MftOutputStreamCanProvideSamples)) != 0;
    }

    // Pulls at most one completed access unit and normalizes it through the parameter set cache.
    private unsafe bool TryPullEncodedSample(out EncodedVideoAccessUnit encoded)
    {
        encoded = default;
        // Bound the retry so a misbehaving MFT cannot spin forever.
        for (int attempt = 0; attempt < 4; attempt++)
        {
            var output = new MediaFoundationCom.MftOutputDataBuffer { StreamId = 0 };
            if (!mftProvidesSamples)
            {
                // Self-allocated samples hold at least MaxEncodedAccessUnitBytes, even when the
                // transform reports a smaller size.
                uint sampleSize = Math.Max(outputInfo.Size, (uint)MaxEncodedAccessUnitBytes);
                output.Sample = MediaFoundationCom.CreateEmptyOutputSample(sampleSize);
                if (output.Sample == nint.Zero)
                    return false;
            }

            try
            {
                int processHr = MediaFoundationCom.ProcessOutput(mft, 0, ref output, out _);
                if (processHr == MediaFoundationCom.MfETransformNeedMoreInput)
                    return false;
                if (processHr == MediaFoundationCom.MfETransformStreamChange
                    || (output.Status & MediaFoundationCom.MftOutputDataBufferFormatChange) != 0)
                {
                    // Unlike the decoder, no output type is renegotiated here; only stream info is
                    // refreshed before the retry.
                    RefreshOutputStreamInfo();
                    continue;
                }
                // A success with no sample ends the pull rather than retrying.
                if (processHr < 0 || output.Sample == nint.Zero)
                    return false;

                int contiguousHr = MediaFoundationCom.ConvertToContiguousBuffer(output.Sample, out nint buffer);
                if (contiguousHr < 0 || buffer == nint.Zero)
                    return false;
                try
                {
                    byte* data;
                    uint max_length, current_length;
                    int lockHr = MediaFoundationCom.BufferLock(buffer, out data, out max_length, out current_length);
                    if (lockHr < 0 || data == null)
                        return false;
                    try
                    {
                        int length = (int)Math.Min(current_length, max_length);
                        // Units over the cap are dropped rather than truncated.
                        if (length <= 0 || length > MaxEncodedAccessUnitBytes)
                            return false;

                        var sampleSpan = new ReadOnlySpan<byte>(data, length);
                        // Produces a new array separate from the locked buffer, so the data stays
                        // valid after the buffer is zeroed and released. info.HasIdr marks the
                        // unit as a keyframe.
                        if (!parameterSets.TryNormalizeOutbound(
                                sampleSpan,
                                MaxEncodedAccessUnitBytes,
                                out byte[] repaired,
                                out AccessUnitInfo info,
                                out _))
                        {
                            return false;
                        }

                        encoded = new EncodedVideoAccessUnit(
                            repaired, info.HasIdr, CallVideoCodec.H264);
                        return true;
                    }
                    finally
                    {
                        if (!mftProvidesSamples)
                        {
                            // We own this sample; scrub it back to zero before release.
                            CallVideoMemory.Zero(new Span<byte>(
                                data,
                                (int)Math.Min(current_length, max_length)));
                        }
                        MediaFoundationCom.BufferUnlock(buffer);
                    }
                }
                finally
                {
                    MediaFoundationCom.SafeRelease(ref buffer);
                }
            }
            finally
            {
                // Runs on every attempt path, releasing the sample and any events ProcessOutput
                // attached.
                MediaFoundationCom.SafeRelease(ref output.Sample);
                MediaFoundationCom.SafeRelease(ref output.Events);
            }
        }

        // Reached only when all four attempts ended in stream changes.
        return false;
    }
}

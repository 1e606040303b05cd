/*
 * Encodes BGRA call-video frames to AV1 with the first hardware Media Foundation encoder transform
 * that accepts the setup. The constructor acquires the shared runtime, enumerates AV1 encoder
 * transforms and configures one for 640x360 NV12 input at 15 fps; if that fails it disposes and
 * rethrows. TryEncode scales each frame to 640x360 when needed and converts it to NV12 in a reused
 * scratch buffer. It then feeds the frame to the transform and pulls one encoded unit through
 * TryPullEncodedSample. For asynchronous transforms, asyncState counts NeedInput and HaveOutput
 * events, which the input and output steps consume; Reset flushes between streams and Dispose
 * tears down and releases the runtime once.
 */
using System;

namespace Valbera;

/// <summary>
/// Hardware AV1 encoder (BGRA -> NV12 -> AV1) on a Media Foundation MFT.
/// </summary>
internal sealed class WindowsAv1Encoder : ICallVideoEncoder, IDisposable
{
    /// <summary>
    /// Holds sequence-header state across output units; Reset and Dispose clear it.
    /// </summary>
    private readonly Av1SequenceHeaderCache sequenceHeaders = new();
    /// <summary>Scratch for a 640x360 frame as BGRA (640*360*4 = 921600).</summary>
    private readonly byte[] resizedBgra = new byte[WireWidth * WireHeight * 4];
    /// <summary>NV12 copy of the 640x360 wire frame.</summary>
    private readonly byte[] nv12Scratch = new byte[(WireWidth * WireHeight * 3) / 2];
    /// <summary>
    /// Set only after the runtime is acquired, so Dispose releases the runtime at most once,
    /// including when the constructor fails.
    /// </summary>
    private bool mfAcquired;
    /// <summary>
    /// Activation object of the chosen transform, kept so it can be shut down at teardown.
    /// </summary>
    private nint activate;
    /// <summary>
    /// Transform handle; while it is zero TryEncode returns false and Reset skips the flush.
    /// </summary>
    private nint mft;
    /// <summary>
    /// Codec-settings interface of the transform; it may stay zero, in which case settings and
    /// keyframe requests are skipped.
    /// </summary>
    private nint codecApi;
    private uint inputStreamId;
    private uint outputStreamId;
    /// <summary>
    /// Mutable struct held in a non-readonly field, so its methods update these counters in place
    /// rather than on a copy.
    /// </summary>
    private HardwareMftAsyncState asyncState;
    /// <summary>
    /// Output stream information; its Size feeds the capacity of output samples this code
    /// allocates.
    /// </summary>
    private MediaFoundationCom.MftOutputStreamInfo outputInfo;
    /// <summary>
    /// True when the transform hands out its own output samples, so no buffer is allocated for
    /// ProcessOutput and the output bytes are not zeroed afterwards.
    /// </summary>
    private bool mftProvidesSamples;
    private bool disposed;

    public CallVideoCodec Codec => CallVideoCodec.Av1;
    /// <summary>
    /// One frame at WireFps in 100-nanosecond units: 10,000,000 / 15 ≈ 666,667.
    /// </summary>
    private const long FrameDurationHns = 666_667L;
    /// <summary>Max wait for an async MFT event before giving up on this frame.</summary>
    private const int AsyncEventWaitMs = 25;
    private const int WireWidth = 640;
    private const int WireHeight = 360;
    private const int WireFps = 15;
    /// <summary>
    /// Upper bound on one encoded unit; larger output is rejected, and it is the minimum capacity
    /// of output samples this code allocates.
    /// </summary>
    private const int MaxEncodedBytes = 294_000;
    private const uint MftMessageNotifyBeginStreaming = 0x10000000;
    private const uint MftMessageNotifyEndStreaming = 0x10000001;
    private const int MfENotAccepting = unchecked((int)0xC00D36B5);
    private const int MfETransformNeedMoreInput = unchecked((int)0xC00D6D72);

    public WindowsAv1Encoder()
    {
        if (!MediaFoundationRuntime.Acquire())
            throw new InvalidOperationException("Windows Media Foundation runtime could not start.");
        mfAcquired = true;
        // If configuration throws, Dispose releases the runtime acquired above before the
        // exception is rethrown.
        try
        {
            InitializeHardwareMft();
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    /// <summary>
    /// Codec-checked entry point; any codec other than AV1 yields false with a default unit.
    /// </summary>
    public bool TryEncode(CallVideoCodec expectedCodec,
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs,
        bool forceKeyframe,
        out EncodedVideoAccessUnit encoded)
    {
        if (expectedCodec != CallVideoCodec.Av1)
        {
            encoded = default;
            return false;
        }

        return TryEncode(bgra, width, height, stride, timestampMs, forceKeyframe, out encoded);
    }

    /// <summary>
    /// Returns true only with an encoded unit; false covers a disposed encoder, empty input, failed
    /// scaling or conversion, rejected input, and frames that have produced no output yet.
    /// </summary>
    public bool TryEncode(ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs,
        bool forceKeyframe,
        out EncodedVideoAccessUnit encoded)
    {
        encoded = default;
        if (disposed || mft == 0 || bgra.IsEmpty)
            return false;

        try
        {
            ReadOnlySpan<byte> sourceBgra;
            int sourceStride;
            // Frames already at 640x360 are converted straight from the caller's buffer with the
            // caller's stride; others are scaled into resizedBgra, whose stride is 640 * 4 = 2560
            // bytes.
            if (width == WireWidth && height == WireHeight)
            {
                sourceBgra = bgra;
                sourceStride = stride;
            }
            else
            {
                if (!VideoPixelConvert.TryResizeBgra32(bgra, width, height, stride, resizedBgra, WireWidth, WireHeight))
                    return false;
                sourceBgra = resizedBgra;
                sourceStride = WireWidth * 4;
            }
            // NV12 holds width*height luma bytes plus half that again for chroma: 640*360*3/2 =
            // 345,600 bytes, the size of nv12Scratch.
            if (!VideoPixelConvert.TryBgra32ToNv12(sourceBgra, WireWidth, WireHeight, nv12Scratch, sourceStride))
                return false;

            // Ask the encoder for a keyframe.
            if (forceKeyframe && codecApi != 0)
            {
                MediaFoundationCom.CodecApiSetValue(
                    codecApi,
                    MediaFoundationCom.CodecApiForceKeyFrame,
                    MediaFoundationCom.CodecVariant.FromUInt32(1));
            }

            // Asynchronous transforms take input only after a NeedInput event; synchronous ones
            // skip this block and take input directly.
            if (asyncState.IsAsync)
            {
                asyncState.DrainPendingEvents();
                // When output is waiting and no input slot is, the waiting unit is returned and
                // this frame is not submitted.
                if (asyncState.PendingNeedInput == 0
                    && asyncState.PendingHaveOutput > 0
                    && TryPullEncodedSample(out encoded))
                {
                    return true;
                }

                // Wait for the MFT to request input.
                if (!asyncState.WaitForEvent(wantInput: true, maxWaitMs: AsyncEventWaitMs))
                {
                    // No input slot: return any pending output instead.
                    return TryPullEncodedSample(out encoded);
                }
            }

            // Milliseconds become 100-nanosecond units; 1,500 ms gives 15,000,000.
            var timestampHns = (long)timestampMs * 10_000L;
            var sampleInstance = MediaFoundationCom.CreateSampleWithCopy(
                nv12Scratch,
                timestampHns,
                FrameDurationHns);
            if (sampleInstance == 0)
                return false;

            int inputResult;
            try
            {
                // One NeedInput count is consumed per submitted frame, and the count is not taken
                // below zero here.
                if (asyncState.IsAsync && asyncState.PendingNeedInput > 0)
                    asyncState.PendingNeedInput--;

                inputResult = MediaFoundationCom.ProcessInput(mft, inputStreamId, sampleInstance, 0);
            }
            finally
            {
                // The local sample reference is released whether ProcessInput returns or throws.
                MediaFoundationCom.SafeRelease(ref sampleInstance);
            }

            if (inputResult == MfENotAccepting)
            {
                // The encoder is not accepting input: pull any queued output instead.
                TryPullEncodedSample(out encoded);
                // True only if the pulled unit has bytes.
                return encoded.Data is { Length: > 0 };
            }

            if (inputResult < 0)
                return false;

            // For an asynchronous transform this waits up to 25 ms per attempt for HaveOutput, so
            // a frame may return false now and its unit come out on a later call.
            return TryPullEncodedSample(out encoded);
        }
        finally
        {
            // Scrub the frame copies.
            CallVideoMemory.Zero(resizedBgra.AsSpan());
            CallVideoMemory.Zero(nv12Scratch.AsSpan());
        }
    }

    /// <summary>
    /// Clears header state and scratch even when no transform exists; with a live transform it
    /// flushes queued work, discards queued events and zeroes both counters.
    /// </summary>
    public void Reset()
    {
        sequenceHeaders.Reset();
        CallVideoMemory.Zero(resizedBgra.AsSpan());
        CallVideoMemory.Zero(nv12Scratch.AsSpan());
        if (disposed || mft == 0)
            return;
        MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageCommandFlush, 0);
        asyncState.DrainPendingEvents();
        asyncState.ResetCounts();
        // After a flush an asynchronous transform is told a new stream starts, so it sends
        // NeedInput events again.
        if (asyncState.IsAsync)
            MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyStartOfStream, 0);
    }

    /// <summary>
    /// Repeat calls return at once; the constructor's failure path also runs it on a partly set-up
    /// encoder.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        sequenceHeaders.Dispose();
        // Scrub the frame copies.
        CallVideoMemory.Zero(resizedBgra.AsSpan());
        CallVideoMemory.Zero(nv12Scratch.AsSpan());
        // Teardown runs before the runtime release, so no transform call follows that release.
        TearDownMft();
        if (mfAcquired)
        {
            mfAcquired = false;
            MediaFoundationRuntime.Release();
        }
    }

    /// <summary>
    /// Ends the stream and streaming before releasing interfaces; the event generator and codec
    /// interface go before the transform, and the activate is shut down last.
    /// </summary>
    private void TearDownMft()
    {
        if (mft != 0)
        {
            MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyEndOfStream, 0);
            MediaFoundationCom.ProcessMessage(mft, MftMessageNotifyEndStreaming, 0);
        }

        asyncState.Release();
        MediaFoundationCom.SafeRelease(ref codecApi);
        MediaFoundationCom.SafeRelease(ref mft);

        if (activate != 0)
        {
            MediaFoundationCom.ShutdownObject(activate);
            MediaFoundationCom.SafeReleaseMarshal(ref activate);
        }
    }

    /// <summary>
    /// The null input filter with an AV1 output filter selects encoders that produce AV1.
    /// </summary>
    private unsafe void InitializeHardwareMft()
    {
        var input = new MediaFoundationCom.MftRegisterTypeInfo
        {
            GuidMajorType = MediaFoundationCom.MfMediaTypeVideo,
            GuidSubtype = MediaFoundationCom.MfVideoFormatAv1,
        };

        nint activates = 0;
        uint count = 0;
        var hr = MediaFoundationRuntime.EnumMfts(
            MediaFoundationCom.MftCategoryVideoEncoder,
            WindowsCallVideoCodecProbe.HardwareMftEnumFlags,
            null,
            &input,
            out activates,
            out count);
        // The array is freed before throwing; the constructor's catch then disposes with no
        // transform kept.
        if (hr < 0 || count == 0 || activates == 0)
        {
            MediaFoundationCom.ReleaseActivateArray(ref activates, count);
            throw new InvalidOperationException("Hardware AV1 encoder MFT unavailable.");
        }

        try
        {
            var list = (nint*)activates;
            // Candidates are tried in enumeration order; the first that activates and configures
            // is kept and the rest go with the array.
            for (uint i = 0; i < count; i++)
            {
                var candidateActivate = list[i];
                if (candidateActivate == 0)
                    continue;
                if (!TryActivateAndConfigure(candidateActivate))
                    continue;
                activate = candidateActivate;
                // Detaches the kept activate from the array before the array is released in
                // finally.
                list[i] = 0;
                return;
            }
        }
        finally
        {
            MediaFoundationCom.ReleaseActivateArray(ref activates, count);
        }

        // Reached only when every candidate failed.
        throw new InvalidOperationException(
            "No hardware AV1 encoder MFT could be initialized for NV12 -> AV1.");
    }

    /// <summary>
    /// Writes the mft, codecApi, stream id and asyncState fields; on any exception it releases what
    /// it created, shuts the candidate down and returns false so the next candidate can be tried.
    /// </summary>
    private bool TryActivateAndConfigure(nint candidateActivate)
    {
        if (MediaFoundationCom.ActivateObject(candidateActivate, MediaFoundationCom.IidImfTransform, out mft) < 0 || mft == 0)
            return false;

        try
        {
            // Runs before any configuration, since an asynchronous transform has to be unlocked
            // before it is used.
            asyncState.Initialize(mft);
            MediaFoundationCom.GetStreamIds(mft, out inputStreamId, out outputStreamId);
            MediaFoundationCom.QueryInterface(mft, MediaFoundationCom.IidICodecApi, out codecApi);
            // The same settings are applied before the media types and again after both types are
            // set.
            ConfigureEncoderCodecApi();
            // The output type is set before the input type, the order Media Foundation encoders
            // expect.
            SetEncoderOutputType();
            SetEncoderInputType();
            ConfigureEncoderCodecApi();

            if (MediaFoundationCom.ProcessMessage(mft, MftMessageNotifyBeginStreaming, 0) < 0
                || MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyStartOfStream, 0) < 0)
            {
                throw new InvalidOperationException(
                    "Hardware AV1 encoder MFT failed to start streaming.");
            }

            // Stream info is read once the types are set; a format change during output reads it
            // again.
            RefreshOutputStreamInfo();
            return true;
        }
        catch (Exception)
        {
            asyncState.Release();
            MediaFoundationCom.SafeRelease(ref codecApi);
            MediaFoundationCom.SafeRelease(ref mft);
            MediaFoundationCom.ShutdownObject(candidateActivate);
            return false;
        }
    }

    /// <summary>
    /// Without a codec interface every setting is skipped; results of these calls are not checked
    /// here, so configuration goes on after a refused property.
    /// </summary>
    private void ConfigureEncoderCodecApi()
    {
        if (codecApi == 0)
            return;

        MediaFoundationCom.CodecApiSetValue(
            codecApi,
            MediaFoundationCom.CodecApiLowLatencyMode,
            MediaFoundationCom.CodecVariant.FromBool(true));
        MediaFoundationCom.CodecApiSetValue(
            codecApi,
            MediaFoundationCom.CodecApiRateControlMode,
            MediaFoundationCom.CodecVariant.FromUInt32(0)); // eAVEncCommonRateControlMode_CBR
        // Target of 600,000 bits per second, the same figure as the output type's average bitrate.
        MediaFoundationCom.CodecApiSetValue(
            codecApi,
            MediaFoundationCom.CodecApiMeanBitRate,
            MediaFoundationCom.CodecVariant.FromUInt32(600_000));
        MediaFoundationCom.CodecApiSetValue(
            codecApi,
            MediaFoundationCom.CodecApiDefaultBPictureCount,
            MediaFoundationCom.CodecVariant.FromUInt32(0));
        // A group of 30 frames lasts 2 seconds at 15 fps; forced keyframes come on top of that.
        MediaFoundationCom.CodecApiSetValue(
            codecApi,
            MediaFoundationCom.CodecApiGopSize,
            MediaFoundationCom.CodecVariant.FromUInt32(30));
    }

    /// <summary>
    /// Builds an AV1 output type for 640x360 at 15/1 fps; a failing HRESULT becomes an exception
    /// that shows it in hex, and the type is released either way.
    /// </summary>
    private void SetEncoderOutputType()
    {
        nint outputType = 0;
        try
        {
            if (MediaFoundationRuntime.MFCreateMediaType(out outputType) < 0 || outputType == 0)
                throw new InvalidOperationException("Failed to create AV1 output media type.");

            MediaFoundationCom.SetGuid(
                outputType,
                MediaFoundationCom.MfMtMajorType,
                MediaFoundationCom.MfMediaTypeVideo);
            MediaFoundationCom.SetGuid(
                outputType,
                MediaFoundationCom.MfMtSubtype,
                MediaFoundationCom.MfVideoFormatAv1);
            MediaFoundationCom.SetUint32(outputType, MediaFoundationCom.MfMtAvgBitrate, 600_000);
            // Width and height, 640 and 360, packed into one 64-bit value.
            MediaFoundationCom.SetUint64(outputType, MediaFoundationCom.MfMtFrameSize, MediaFoundationCom.PackUint64(WireWidth, WireHeight));
            MediaFoundationCom.SetUint64(outputType, MediaFoundationCom.MfMtFrameRate, MediaFoundationCom.PackUint64(WireFps, 1));
            MediaFoundationCom.SetUint32(outputType, MediaFoundationCom.MfMtInterlaceMode, 2);

            var hr = MediaFoundationCom.SetOutputType(mft, outputStreamId, outputType, 0);
            if (hr < 0)
            {
                throw new InvalidOperationException(
                    $"Hardware AV1 encoder rejected AV1 output type (HRESULT 0x{hr:X8}).");
            }
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref outputType);
        }
    }

    /// <summary>
    /// First tries a new NV12 type; if that is refused, it scans at most 32 advertised input types
    /// and configures each NV12 one to 640x360 at 15 fps. It sets the first of these that the
    /// transform accepts.
    /// </summary>
    private void SetEncoderInputType()
    {
        nint inputType = 0;
        try
        {
            // Prefer a freshly built NV12 type, then fall back to the types the MFT advertises.
            if (MediaFoundationRuntime.MFCreateMediaType(out inputType) >= 0 && inputType != 0)
            {
                ConfigureNv12MediaType(inputType);
                if (MediaFoundationCom.SetInputType(mft, inputStreamId, inputType, 0) >= 0)
                    return;
            }
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref inputType);
        }

        // A failed lookup ends the scan, as it does past the last advertised type.
        for (uint typeIndex = 0; typeIndex < 32; typeIndex++)
        {
            if (MediaFoundationCom.GetInputAvailableType(mft, inputStreamId, typeIndex, out var availableType) < 0
                || availableType == 0)
            {
                break;
            }

            try
            {
                if (MediaFoundationCom.GetGuid(availableType, MediaFoundationCom.MfMtSubtype, out var subtype) >= 0
                    && subtype == MediaFoundationCom.MfVideoFormatNv12)
                {
                    ConfigureNv12MediaType(availableType);
                    if (MediaFoundationCom.SetInputType(mft, inputStreamId, availableType, 0) >= 0)
                        return;
                }
            }
            finally
            {
                // Each advertised type is released whether or not it was accepted.
                MediaFoundationCom.SafeRelease(ref availableType);
            }
        }

        throw new InvalidOperationException("Hardware AV1 encoder rejected NV12 input type.");
    }

    /// <summary>
    /// Writes the same size, frame rate and interlace values used for the output type, plus a 1:1
    /// pixel aspect ratio.
    /// </summary>
    private static void ConfigureNv12MediaType(nint mediaType)
    {
        MediaFoundationCom.SetGuid(
            mediaType,
            MediaFoundationCom.MfMtMajorType,
            MediaFoundationCom.MfMediaTypeVideo);
        MediaFoundationCom.SetGuid(
            mediaType,
            MediaFoundationCom.MfMtSubtype,
            MediaFoundationCom.MfVideoFormatNv12);
        MediaFoundationCom.SetUint64(
            mediaType,
            MediaFoundationCom.MfMtFrameSize,
            MediaFoundationCom.PackUint64(WireWidth, WireHeight));
        MediaFoundationCom.SetUint64(
            mediaType,
            MediaFoundationCom.MfMtFrameRate,
            MediaFoundationCom.PackUint64(WireFps, 1));
        MediaFoundationCom.SetUint32(
            mediaType,
            MediaFoundationCom.MfMtInterlaceMode,
            2);
        MediaFoundationCom.SetUint64(
            mediaType,
            MediaFoundationCom.MfMtPixelAspectRatio,
            MediaFoundationCom.PackUint64(1, 1));
    }

    /// <summary>
    /// On failure the info is zeroed, which clears the sample-ownership flags, so callers allocate
    /// output samples of MaxEncodedBytes.
    /// </summary>
    private void RefreshOutputStreamInfo()
    {
        if (MediaFoundationCom.GetOutputStreamInfo(mft, outputStreamId, out outputInfo) < 0)
            outputInfo = default;
        mftProvidesSamples =
            (outputInfo.Flags & (MediaFoundationCom.MftOutputStreamProvidesSamples
                | MediaFoundationCom.MftOutputStreamCanProvideSamples)) != 0;
    }

    /// <summary>
    /// Makes at most 4 ProcessOutput attempts; only a stream or format change leads to another
    /// attempt, and every other outcome returns at once.
    /// </summary>
    private unsafe bool TryPullEncodedSample(out EncodedVideoAccessUnit encoded)
    {
        encoded = default;
        for (var attempt = 0; attempt < 4; attempt++)
        {
            if (asyncState.IsAsync)
            {
                if (!asyncState.WaitForEvent(wantInput: false, maxWaitMs: AsyncEventWaitMs))
                    return false;

                // Consumes one HaveOutput count per attempt in asynchronous mode.
                asyncState.PendingHaveOutput--;
            }

            var outputBuffer = new MediaFoundationCom.MftOutputDataBuffer
            {
                StreamId = outputStreamId,
            };
            if (!mftProvidesSamples)
            {
                // Capacity is the larger of the advertised size and 294,000 bytes; with Size 0 it
                // is 294,000.
                var capacity = Math.Max(outputInfo.Size, (uint)MaxEncodedBytes);
                outputBuffer.Sample = MediaFoundationCom.CreateEmptyOutputSample(capacity);
                if (outputBuffer.Sample == 0)
                    return false;
            }

            try
            {
                var hr = MediaFoundationCom.ProcessOutput(mft, 0, ref outputBuffer, out _);
                // The transform needs more input before it can produce output, so the caller gets
                // false.
                if (hr == MfETransformNeedMoreInput)
                    return false;

                if (hr == MediaFoundationCom.MfETransformStreamChange
                    || (outputBuffer.Status & MediaFoundationCom.MftOutputDataBufferFormatChange) != 0)
                {
                    RefreshOutputStreamInfo();
                    continue;
                }

                if (hr < 0 || outputBuffer.Sample == 0)
                    return false;

                // Reads the sample's buffers as one contiguous block.
                if (MediaFoundationCom.ConvertToContiguousBuffer(outputBuffer.Sample, out var mediaBuffer) < 0
                    || mediaBuffer == 0)
                {
                    return false;
                }

                try
                {
                    if (MediaFoundationCom.BufferLock(mediaBuffer, out var data, out var maxLength, out var currentLength) < 0
                        || (nint)data == 0)
                    {
                        return false;
                    }

                    try
                    {
                        // The smaller of current and max length bounds the read; zero bytes or
                        // more than 294,000 are rejected.
                        var length = (int)Math.Min((uint)currentLength, maxLength);
                        if (length <= 0 || length > MaxEncodedBytes)
                            return false;

                        var outputSpan = new ReadOnlySpan<byte>(data, length);
                        // The sequence-header cache turns the raw bytes into the returned access
                        // unit and reports whether it holds a keyframe.
                        if (!sequenceHeaders.TryNormalizeOutbound(
                            outputSpan,
                            MaxEncodedBytes,
                            out var accessUnit,
                            out var info,
                            out _))
                        {
                            return false;
                        }

                        encoded = new EncodedVideoAccessUnit(
                            accessUnit,
                            info.HasKeyframe,
                            CallVideoCodec.Av1);
                        return true;
                    }
                    finally
                    {
                        // Only samples this code allocated are zeroed; the buffer is always
                        // unlocked before it is released.
                        if (!mftProvidesSamples)
                            CallVideoMemory.Zero(new Span<byte>(data, (int)Math.Min((uint)currentLength, maxLength)));
                        MediaFoundationCom.BufferUnlock(mediaBuffer);
                    }
                }
                finally
                {
                    MediaFoundationCom.SafeRelease(ref mediaBuffer);
                }
            }
            finally
            {
                // Sample and events are released on every path, including the continue after a
                // format change.
                MediaFoundationCom.SafeRelease(ref outputBuffer.Sample);
                MediaFoundationCom.SafeRelease(ref outputBuffer.Events);
            }
        }

        // Reached when all 4 attempts hit format changes.
        return false;
    }
}

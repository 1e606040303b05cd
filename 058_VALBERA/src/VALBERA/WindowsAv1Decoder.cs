/*
 * Decodes AV1 access units into BGRA32 frames through a hardware Media Foundation decoder
 * transform chosen at construction. TryDecode validates each unit and, after a start or an error,
 * accepts only a keyframe. It wraps the bytes in a sample for ProcessInput, and
 * TryDrainDecodedFrames then pulls NV12 output and converts it using the geometry read from the
 * negotiated output type. In async mode, asyncState counts need-input and have-output events, so
 * input is sent only when requested and output is pulled only when announced. A hard failure calls
 * RebuildAfterError, which tears the transform down and builds a new one, so the next accepted
 * frame must again be a keyframe.
 */
using System.Buffers;
using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Hardware AV1 -> NV12 -> BGRA32 decoder built on a Media Foundation transform.
///
/// Pipeline per frame: AV1 access unit sample -> <c>ProcessInput</c> ->
///   <c>ProcessOutput</c> (NV12) -> NV12->BGRA32.
/// </summary>
internal sealed class WindowsAv1Decoder : ICallVideoDecoder
{
    /// <summary>
    /// Duration is in 100-nanosecond units, the Media Foundation time base; TryDecode converts
    /// timestamps into the same units.
    /// </summary>
    private const long FrameDurationHns = 666_667; // 15 fps display duration.
    /// <summary>
    /// Milliseconds to wait for one async event before the current call gives up on it.
    /// </summary>
    private const int AsyncEventWaitMs = 25;

    // MFT_ENUM_FLAG_HARDWARE | MFT_ENUM_FLAG_SORTANDFILTER.
    private const uint MftEnumHardwareSortAndFilter = 0x44;
    private const uint MftMessageNotifyEndStreaming = 0x1000_0001;
    private const int MfENotAccepting = unchecked((int)0xC00D36B5);

    /// <summary>
    /// Fallback geometry, used until the decoder reports a usable frame size, or when it never
    /// does.
    /// </summary>
    private const int DefaultWidth = 640;
    private const int DefaultHeight = 360;
    /// <summary>
    /// Limits checked in ReadOutputGeometry: a reported size outside them is ignored in favour of
    /// the defaults, and a stride above MaximumStride leaves the coded width as the stride.
    /// </summary>
    private const uint MinimumDimension = 2;
    private const uint MaximumCodedWidth = 1920;
    private const uint MaximumCodedHeight = 1080;
    private const int MaximumStride = 7680;

    /// <summary>
    /// True once MediaFoundationRuntime.Acquire succeeded, so Dispose releases the runtime exactly
    /// once.
    /// </summary>
    private bool mfAcquired;
    /// <summary>
    /// Activation object of the chosen decoder and the IMFTransform it produced; TearDownMft
    /// releases both.
    /// </summary>
    private nint activate;
    private nint mft;
    private uint inputStreamId;
    private uint outputStreamId;
    private HardwareMftAsyncState asyncState;
    private MediaFoundationCom.MftOutputStreamInfo outputInfo;
    /// <summary>
    /// True when the output stream flags say the transform supplies its own output samples;
    /// TryDrainDecodedFrames then passes no sample of its own to ProcessOutput.
    /// </summary>
    private bool mftProvidesSamples;

    // Geometry discovered from the negotiated NV12 output type.
    private int codedWidth = DefaultWidth, codedHeight = DefaultHeight;
    private int displayWidth = DefaultWidth, displayHeight = DefaultHeight;
    /// <summary>
    /// Bytes per luma row, also passed as the chroma stride, since NV12 interleaves U and V across
    /// a full row width.
    /// </summary>
    private int yStride = DefaultWidth;

    /// <summary>
    /// Set at start and after every rebuild; while it is true, only keyframes are fed, so the
    /// decoder never receives frames that reference pictures it has not seen.
    /// </summary>
    private bool awaitingKeyframe = true;
    /// <summary>
    /// Records that a sequence header has reached the current transform; it is cleared together
    /// with awaitingKeyframe on reset or rebuild.
    /// </summary>
    private bool seenSequenceHeader;
    private bool disposed;

    public CallVideoCodec Codec => CallVideoCodec.Av1;

    public WindowsAv1Decoder()
    {
        // The shared runtime is acquired before any transform call; if hardware setup then fails,
        // Dispose undoes the acquire before the exception is rethrown.
        if (!MediaFoundationRuntime.Acquire())
            throw new InvalidOperationException("Windows Media Foundation runtime could not start.");
        mfAcquired = true;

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
    /// Codec-checked entry point: any codec other than AV1 yields false with all outputs zero and
    /// leaves the decoder untouched.
    /// </summary>
    public bool TryDecode(
        CallVideoCodec expectedCodec,
        ReadOnlySpan<byte> accessUnit,
        ulong timestampMs,
        out int width,
        out int height,
        ref byte[] bgraOutput,
        out int bgraLength)
    {
        if (expectedCodec != CallVideoCodec.Av1)
        {
            width = height = bgraLength = 0;
            return false;
        }

        return TryDecode(accessUnit, timestampMs, out width, out height, ref bgraOutput, out bgraLength);
    }

    /// <summary>
    /// Returns true only when a frame was converted. bgraOutput may be replaced by a larger array,
    /// and the outputs describe the last frame drained during this call.
    /// </summary>
    public bool TryDecode(
        ReadOnlySpan<byte> accessUnit,
        ulong timestampMs,
        out int width,
        out int height,
        ref byte[] bgraOutput,
        out int bgraLength)
    {
        width = 0;
        height = 0;
        bgraLength = 0;
        if (disposed)
            return false;

        // Rejects units that fail bitstream validation or carry no frame.
        if (!Av1Bitstream.TryValidateInboundAccessUnit(
                accessUnit,
                out var info,
                out _,
                false)
            || !info.HasFrame)
        {
            return false;
        }

        // Example: after a rebuild, a keyframe without a sequence header is refused until one
        // arrives that carries it, because seenSequenceHeader was cleared.
        if (awaitingKeyframe)
        {
            // Resynchronise only at a keyframe with a known sequence header.
            if (!info.HasKeyframe || (!seenSequenceHeader && !info.HasSequenceHeader))
                return false;
        }

        // A failed rebuild leaves mft zero, so each later call retries the full hardware setup
        // here.
        if (mft == nint.Zero && !TryRecreateMft())
            return false;

        if (asyncState.IsAsync)
        {
            // Queued transform events are collected first; if output is waiting and no input was
            // requested, it is drained now, before the new sample is offered.
            asyncState.DrainPendingEvents();
            if (asyncState.PendingNeedInput == 0 && asyncState.PendingHaveOutput > 0)
            {
                if (TryDrainDecodedFrames(ref bgraOutput, out width, out height, out bgraLength) < 0)
                {
                    RebuildAfterError();
                    width = height = bgraLength = 0;
                    return false;
                }
            }

            // Waits up to 25 ms for a need-input event; on timeout this unit is not fed, but a
            // frame drained above is still returned.
            if (!asyncState.WaitForEvent(wantInput: true, AsyncEventWaitMs))
            {
                if (bgraLength > 0)
                {
                    awaitingKeyframe = false;
                    return true;
                }
                return false;
            }
        }

        // Converts milliseconds to 100-ns units: 33 ms becomes 330,000.
        var timestampHns = (long)timestampMs * 10_000L;
        // The bytes are copied into a Media Foundation sample, which the finally below releases
        // whether or not input succeeds.
        var sample = MediaFoundationCom.CreateSampleWithCopy(accessUnit, timestampHns, FrameDurationHns);
        if (sample == nint.Zero) return false;

        int hr;
        try
        {
            // Feeding a sample consumes one announced need-input event.
            if (asyncState.IsAsync && asyncState.PendingNeedInput > 0)
                asyncState.PendingNeedInput -= 1;

            hr = MediaFoundationCom.ProcessInput(mft, inputStreamId, sample, 0);
            // When the transform is full, output is drained, async mode waits again for input, and
            // ProcessInput is retried once; a second failure falls through to the rebuild below.
            if (hr == MfENotAccepting)
            {
                if (TryDrainDecodedFrames(ref bgraOutput, out width, out height, out bgraLength) < 0)
                {
                    RebuildAfterError();
                    width = height = bgraLength = 0;
                    return false;
                }
                if (asyncState.IsAsync)
                {
                    if (!asyncState.WaitForEvent(wantInput: true, AsyncEventWaitMs))
                    {
                        if (bgraLength > 0)
                        {
                            awaitingKeyframe = false;
                            return true;
                        }
                        return false;
                    }
                    if (asyncState.PendingNeedInput > 0) asyncState.PendingNeedInput -= 1;
                }
                hr = MediaFoundationCom.ProcessInput(mft, inputStreamId, sample, 0);
            }
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref sample);
        }

        // Any other failed input, including a failed retry, discards the transform and forces a
        // wait for the next keyframe.
        if (hr < 0)
        {
            RebuildAfterError();
            width = height = bgraLength = 0;
            return false;
        }

        // A sequence header counts for later resynchronisation only after its unit was accepted.
        if (info.HasSequenceHeader)
            seenSequenceHeader = true;

        // Drains after input; a frame found here replaces any frame drained earlier in this call.
        var drain = TryDrainDecodedFrames(ref bgraOutput, out var w, out var h, out var len);
        if (drain < 0)
        {
            RebuildAfterError();
            width = height = bgraLength = 0;
            return false;
        }
        if (len > 0)
        {
            width = w;
            height = h;
            bgraLength = len;
            awaitingKeyframe = false;
            return true;
        }

        // A keyframe that was accepted resets the reference chain even when
        // no output is available yet, so later inter frames are accepted.
        if (bgraLength > 0 || info.HasKeyframe)
            awaitingKeyframe = false;
        // Reached when the last drain produced nothing; a frame from an earlier drain in this call
        // is still reported.
        return bgraLength > 0;
    }

    /// <summary>
    /// Makes the next accepted unit a keyframe with a sequence header and rebuilds the transform,
    /// so no old reference pictures remain.
    /// </summary>
    public void Reset()
    {
        awaitingKeyframe = true;
        seenSequenceHeader = false;
        if (!disposed) RebuildAfterError();
    }

    public void Dispose()
    {
        // Repeated calls return here; the disposed flag also makes later TryDecode calls return
        // false.
        if (disposed) return;
        disposed = true;

        TearDownMft();

        if (mfAcquired)
        {
            mfAcquired = false;
            MediaFoundationRuntime.Release();
        }
    }

    /// <summary>
    /// Clears the resync state before rebuilding; if recreation fails, mft stays zero and TryDecode
    /// retries on its next call.
    /// </summary>
    private void RebuildAfterError()
    {
        awaitingKeyframe = true;
        seenSequenceHeader = false;
        TearDownMft();
        TryRecreateMft();
    }

    /// <summary>
    /// Turns setup exceptions into false after tearing down anything partly built.
    /// </summary>
    private bool TryRecreateMft()
    {
        try
        {
            InitializeHardwareMft();
            return true;
        }
        catch (Exception)
        {
            TearDownMft();
            return false;
        }
    }

    /// <summary>
    /// Ends streaming before releasing the transform, then shuts down the activation object; it can
    /// run with nothing built, since the messages are sent only to a live transform.
    /// </summary>
    private void TearDownMft()
    {
        if (mft != nint.Zero)
        {
            MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyEndOfStream, 0);
            MediaFoundationCom.ProcessMessage(mft, MftMessageNotifyEndStreaming, 0);
        }
        asyncState.Release();
        MediaFoundationCom.SafeRelease(ref mft);
        if (activate != nint.Zero)
        {
            MediaFoundationCom.ShutdownObject(activate);
            MediaFoundationCom.SafeReleaseMarshal(ref activate);
        }
    }

    /// <summary>
    /// Enumerates hardware AV1 video decoders and keeps the first one that activates and configures
    /// for NV12 output; it throws if none does.
    /// </summary>
    private unsafe void InitializeHardwareMft()
    {
        var searchInfo = new MediaFoundationCom.MftRegisterTypeInfo
        {
            GuidMajorType = MediaFoundationCom.MfMediaTypeVideo,
            GuidSubtype = MediaFoundationCom.MfVideoFormatAv1
        };
        nint activateArray = nint.Zero;
        uint count = 0;
        var hr = MediaFoundationRuntime.EnumMfts(
            MediaFoundationCom.MftCategoryVideoDecoder,
            MftEnumHardwareSortAndFilter,
            &searchInfo,
            null,
            out activateArray,
            out count);
        // Releases whatever the enumeration returned before reporting that no decoder is
        // available.
        if (hr < 0 || count == 0 || activateArray == nint.Zero)
        {
            MediaFoundationCom.ReleaseActivateArray(ref activateArray, count);
            throw new InvalidOperationException("Hardware AV1 decoder MFT unavailable.");
        }

        try
        {
            var activatePointers = (nint*)activateArray;
            for (uint index = 0; index < count; index++)
            {
                var candidateActivate = activatePointers[index];
                if (candidateActivate == nint.Zero) continue;
                if (TryActivateAndConfigure(candidateActivate))
                {
                    activate = candidateActivate;
                    // Clearing the slot keeps the chosen activation object, now held in activate,
                    // out of the array cleanup in the finally below.
                    activatePointers[index] = nint.Zero;
                    break;
                }
            }
        }
        finally
        {
            MediaFoundationCom.ReleaseActivateArray(ref activateArray, count);
        }

        if (activate == nint.Zero || mft == nint.Zero)
            throw new InvalidOperationException("No hardware AV1 decoder MFT could be initialized for AV1 -> NV12.");
    }

    /// <summary>
    /// Activates one candidate into the mft field and runs setup in order: async event hookup,
    /// stream ids, low-latency mode, input type, NV12 output type, then the begin-streaming and
    /// start-of-stream messages. Any failure releases the transform, shuts down the candidate and
    /// returns false, so the next candidate can be tried.
    /// </summary>
    private bool TryActivateAndConfigure(nint candidateActivate)
    {
        if (MediaFoundationCom.ActivateObject(candidateActivate, MediaFoundationCom.IidImfTransform, out mft) is < 0 || mft == nint.Zero)
            return false;

        try
        {
            asyncState.Initialize(mft);
            MediaFoundationCom.GetStreamIds(mft, out inputStreamId, out outputStreamId);

            // Request low-latency decode mode at the codec API level.
            if (MediaFoundationCom.QueryInterface(mft, MediaFoundationCom.IidICodecApi, out var codecApi) >= 0 && codecApi != nint.Zero)
            {
                // The result of CodecApiSetValue is not checked, so low latency is only requested;
                // a transform without the codec API interface is still used.
                try
                {
                    MediaFoundationCom.CodecApiSetValue(
                        codecApi,
                        MediaFoundationCom.CodecApiLowLatencyMode,
                        MediaFoundationCom.CodecVariant.FromBool(true));
                }
                finally
                {
                    MediaFoundationCom.SafeRelease(ref codecApi);
                }
            }

            // Input is configured first, because the NV12 output choice below is read from the
            // types the transform then offers.
            SetDecoderInputType();
            if (!TrySelectNv12OutputType())
                throw new InvalidOperationException("Hardware AV1 decoder did not offer an NV12 output type.");

            // Both begin-streaming and start-of-stream must succeed before TryDecode sends its
            // first ProcessInput.
            var hr = MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyBeginStreaming, 0);
            if (hr < 0)
                throw new InvalidOperationException("Hardware AV1 decoder MFT failed to start streaming.");
            hr = MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyStartOfStream, 0);
            if (hr < 0)
                throw new InvalidOperationException("Hardware AV1 decoder MFT failed to start streaming.");
            return true;
        }
        catch (Exception)
        {
            asyncState.Release();
            MediaFoundationCom.SafeRelease(ref mft);
            MediaFoundationCom.ShutdownObject(candidateActivate);
            return false;
        }
    }

    /// <summary>
    /// Throws only when both attempts fail; the first attempt advertises a 640x360 size and the
    /// retry drops it.
    /// </summary>
    private void SetDecoderInputType()
    {
        // First offer an input type with a frame size and progressive
        // interlace mode.
        nint inputType = nint.Zero;
        try
        {
            if (MediaFoundationRuntime.MFCreateMediaType(out inputType) < 0 || inputType == nint.Zero)
                throw new InvalidOperationException("Failed to create AV1 decoder input type.");
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtMajorType, MediaFoundationCom.MfMediaTypeVideo);
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtSubtype, MediaFoundationCom.MfVideoFormatAv1);
            MediaFoundationCom.SetUint64(inputType, MediaFoundationCom.MfMtFrameSize,
                MediaFoundationCom.PackUint64(DefaultWidth, DefaultHeight));
            MediaFoundationCom.SetUint32(inputType, MediaFoundationCom.MfMtInterlaceMode,
                MediaFoundationCom.MfVideoInterlaceProgressive);

            var hr = MediaFoundationCom.SetInputType(mft, inputStreamId, inputType, 0);
            // Accepted with geometry, so the retry is skipped; the finally still releases the
            // type.
            if (hr >= 0) return;
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref inputType);
        }

        // Retry without geometry for decoders that reject advertised sizes.
        try
        {
            if (MediaFoundationRuntime.MFCreateMediaType(out inputType) < 0 || inputType == nint.Zero)
                throw new InvalidOperationException("Failed to create AV1 decoder input type.");
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtMajorType, MediaFoundationCom.MfMediaTypeVideo);
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtSubtype, MediaFoundationCom.MfVideoFormatAv1);
            MediaFoundationCom.SetUint32(inputType, MediaFoundationCom.MfMtInterlaceMode,
                MediaFoundationCom.MfVideoInterlaceProgressive);
            var hr = MediaFoundationCom.SetInputType(mft, inputStreamId, inputType, 0);
            if (hr < 0) throw new InvalidOperationException($"Hardware AV1 decoder rejected AV1 input type (HRESULT 0x{hr:X8}).");
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref inputType);
        }
    }

    /// <summary>
    /// Walks at most 32 offered output types and sets the first NV12 one the transform accepts,
    /// then refreshes geometry and buffer info. It is also called on stream changes during
    /// draining.
    /// </summary>
    private bool TrySelectNv12OutputType()
    {
        for (uint index = 0; index < 32; index++)
        {
            if (MediaFoundationCom.GetOutputAvailableType(mft, outputStreamId, index, out var type) < 0 || type == nint.Zero)
                break;
            try
            {
                if (MediaFoundationCom.GetGuid(type, MediaFoundationCom.MfMtSubtype, out var subtype) >= 0
                    && subtype == MediaFoundationCom.MfVideoFormatNv12)
                {
                    if (MediaFoundationCom.SetOutputType(mft, outputStreamId, type, 0) >= 0)
                    {
                        ReadOutputGeometry(type);
                        RefreshOutputStreamInfo();
                        return true;
                    }
                }
            }
            finally
            {
                MediaFoundationCom.SafeRelease(ref type);
            }
        }
        return false;
    }

    /// <summary>
    /// Prefers the transform's current output type over the one just set and falls back to it when
    /// that query fails. Example: a reported 1920x1088 frame exceeds the 1080 height limit, so the
    /// coded size falls back to 640x360.
    /// </summary>
    private unsafe void ReadOutputGeometry(nint fallbackType)
    {
        nint current = nint.Zero;
        var outputType = fallbackType;
        if (MediaFoundationCom.GetOutputCurrentType(mft, outputStreamId, out current) >= 0 && current != nint.Zero)
            outputType = current;

        try
        {
            int width = DefaultWidth, height = DefaultHeight;
            if (MediaFoundationCom.GetUint64(outputType, MediaFoundationCom.MfMtFrameSize, out var frameSize) >= 0)
            {
                MediaFoundationCom.UnpackUint64(frameSize, out var w, out var h);
                if (w is >= MinimumDimension and <= MaximumCodedWidth
                    && h is >= MinimumDimension and <= MaximumCodedHeight)
                {
                    width = (int)w;
                    height = (int)h;
                }
            }
            codedWidth = width;
            codedHeight = height;

            // Display size comes from the minimum display aperture when it fits inside the coded
            // size, rounded down to even values: an aperture 641 pixels wide yields 640.
            int dw = width, dh = height;
            var aperture = default(MediaFoundationCom.MfVideoArea);
            if (MediaFoundationCom.GetBlob(outputType, MediaFoundationCom.MfMtMinimumDisplayAperture,
                    (byte*)&aperture, (uint)sizeof(MediaFoundationCom.MfVideoArea), out var blobSize) >= 0
                && blobSize == sizeof(MediaFoundationCom.MfVideoArea)
                && aperture.Width >= MinimumDimension && aperture.Width <= codedWidth
                && aperture.Height >= MinimumDimension && aperture.Height <= codedHeight)
            {
                dw = aperture.Width & ~1;
                dh = aperture.Height & ~1;
            }
            displayWidth = dw;
            displayHeight = dh;

            // Stride defaults to the coded width and accepts the reported default stride only
            // between the coded width and 7680; a negative stride read as uint turns negative in
            // the int cast and is refused.
            yStride = codedWidth;
            if (MediaFoundationCom.GetUint32(outputType, MediaFoundationCom.MfMtDefaultStride, out var stride) >= 0)
            {
                var s = (int)stride;
                if (s >= codedWidth && s <= MaximumStride) yStride = s;
            }
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref current);
        }
    }

    /// <summary>
    /// If the stream info query fails, outputInfo is zeroed, which clears the provides-samples
    /// flags, so this code allocates the output samples.
    /// </summary>
    private void RefreshOutputStreamInfo()
    {
        if (MediaFoundationCom.GetOutputStreamInfo(mft, outputStreamId, out outputInfo) < 0)
            outputInfo = default;
        mftProvidesSamples = (outputInfo.Flags
            & (MediaFoundationCom.MftOutputStreamProvidesSamples
               | MediaFoundationCom.MftOutputStreamCanProvideSamples)) != 0;
    }

    /// <summary>
    /// Pulls up to 8 outputs, converting each into bgraOutput, so the last one wins. Returns -1 on
    /// a fatal error, which callers answer with a rebuild, 1 if any frame was converted, and 0
    /// otherwise.
    /// </summary>
    private unsafe int TryDrainDecodedFrames(ref byte[] bgraOutput, out int width, out int height, out int bgraLength)
    {
        width = height = bgraLength = 0;
        var outputProduced = false;

        for (var drainAttempt = 0; drainAttempt < 8; drainAttempt++)
        {
            if (asyncState.IsAsync)
            {
                // In async mode, ProcessOutput is called only after a have-output event; once a
                // frame exists, the wait becomes a poll so queued frames are taken without delay.
                var waitMs = outputProduced ? 0 : AsyncEventWaitMs;
                if (!asyncState.WaitForEvent(wantInput: false, waitMs))
                    return outputProduced ? 1 : 0;
                asyncState.PendingHaveOutput -= 1;
            }

            var output = new MediaFoundationCom.MftOutputDataBuffer { StreamId = outputStreamId };
            if (!mftProvidesSamples)
            {
                // Size the output sample for at least a full NV12 frame of the
                // negotiated geometry in case the reported size is too small.
                var sampleSize = (uint)Math.Max(
                    (ulong)outputInfo.Size,
                    (ulong)yStride * (ulong)codedHeight * 3UL / 2UL);
                // Example: stride 640 and coded height 360 give 640 × 360 × 3 / 2 = 345,600 bytes.
                output.Sample = MediaFoundationCom.CreateEmptyOutputSample(sampleSize);
                if (output.Sample == nint.Zero) return -1;
            }

            try
            {
                // A media type change is reported as MF_E_TRANSFORM_STREAM_CHANGE (0xC00D6D61);
                // only need-more-input and stream change are non-fatal here.
                var hr = MediaFoundationCom.ProcessOutput(mft, 0, ref output, out _);
                // Running out of output is not an error; the return value reports whether this
                // call produced a frame.
                if (hr == MediaFoundationCom.MfETransformNeedMoreInput)
                    return outputProduced ? 1 : 0;
                // On a format change, NV12 and its geometry are renegotiated before the next
                // attempt.
                if (hr == MediaFoundationCom.MfETransformStreamChange || (output.Status & MediaFoundationCom.MftOutputDataBufferFormatChange) != 0)
                {
                    if (!TrySelectNv12OutputType())
                        return -1;
                    continue;
                }
                if (hr < 0) return -1;
                // Counts as an attempt without producing a frame.
                if (output.Sample == nint.Zero) continue;

                if (MediaFoundationCom.ConvertToContiguousBuffer(output.Sample, out var media) < 0 || media == nint.Zero)
                    return -1;
                try
                {
                    if (MediaFoundationCom.BufferLock(media, out var source, out var maxLength, out var currentLength) < 0
                        || source == null)
                    {
                        return -1;
                    }
                    try
                    {
                        var available = (int)Math.Min(currentLength, maxLength);
                        // An empty buffer is skipped; the finally blocks still unlock and release
                        // it.
                        if (available <= 0) continue;

                        var displaySpan = CallVideoFormat.CheckedBgraByteLength(displayWidth, displayHeight);
                        if (!displaySpan.HasValue)
                            return -1;
                        // The destination grows only when it is too small, and the old array is
                        // zeroed before it is replaced; bgraLength, not the array length, gives
                        // the frame size.
                        if (bgraOutput.Length < displaySpan.Value)
                        {
                            CallVideoMemory.Zero(bgraOutput.AsSpan());
                            bgraOutput = new byte[displaySpan.Value];
                        }

                        // Chroma normally starts after codedHeight luma rows. Example: stride 640
                        // with coded 640x368 and display 640x360 gives an offset of 235,520 and
                        // needs 350,720 bytes; if the buffer holds only 345,600, chroma is taken
                        // to start after the 360 displayed rows, at 230,400.
                        var uvOffset = (long)yStride * codedHeight;
                        var minimumNv12Bytes = (long)yStride * (displayHeight / 2) + uvOffset;
                        if (minimumNv12Bytes > available && codedHeight > displayHeight)
                        {
                            uvOffset = (long)yStride * displayHeight;
                        }
                        // The converter takes an int offset, so larger values are rejected.
                        if (uvOffset > int.MaxValue)
                            return -1;

                        var ok = VideoPixelConvert.TryNv12ToBgra32(
                            new ReadOnlySpan<byte>((void*)source, available),
                            displayWidth, displayHeight,
                            bgraOutput.AsSpan(0, displaySpan.Value),
                            yStride, yStride, (int)uvOffset);
                        if (!ok)
                            return -1;

                        width = displayWidth;
                        height = displayHeight;
                        bgraLength = displaySpan.Value;
                        outputProduced = true;
                    }
                    finally
                    {
                        // Buffers allocated by this code are zeroed after conversion; samples
                        // supplied by the transform are left as they are.
                        if (!mftProvidesSamples)
                            CallVideoMemory.Zero(new Span<byte>(
                                (void*)source,
                                (int)Math.Min(currentLength, maxLength)));
                        MediaFoundationCom.BufferUnlock(media);
                    }
                }
                finally
                {
                    MediaFoundationCom.SafeRelease(ref media);
                }
            }
            finally
            {
                // Both the sample and the events are released on every path, including continue
                // and return.
                MediaFoundationCom.SafeRelease(ref output.Sample);
                MediaFoundationCom.SafeRelease(ref output.Events);
            }
        }

        return outputProduced ? 1 : 0;
    }
}

/*
 * Encodes nothing; it decodes H.264 Annex B access units into BGRA frames through a Media
 * Foundation transform created from the H.264 decoder class id. TryDecode validates each unit and
 * drops input until an IDR picture arrives. It then feeds the unit as one sample and drains
 * decoded NV12 output, cropping it to the display aperture while converting to BGRA. The
 * transform, the NV12 geometry and the output stream info are shared state: InitializeMft and
 * TrySelectNv12OutputType write them, and the drain loop reads them. A failed input or drain tears
 * the transform down, rebuilds it and waits for a keyframe again.
 */
using System;
using System.Runtime.InteropServices;

namespace Valbera;

/// <summary>
/// Windows Media Foundation H.264 decoder MFT (CMSH264DecoderMFT CLSID).
/// </summary>
internal sealed class WindowsH264Decoder : ICallVideoDecoder
{
    /// <summary>
    /// Duration stamped on every input sample, in 100-nanosecond units (about 66.7 ms).
    /// </summary>
    private const long FrameDurationHns = 666667L;
    /// <summary>
    /// ProcessInput returns this when the transform wants output drained before it takes more
    /// input; TryDecode drains once and then retries the same sample.
    /// </summary>
    private const int MfENotAccepting = unchecked((int)0xC00D36B5);
    private const uint MftMessageNotifyEndStreaming = 0x1000_0001;
    private const uint MfVideoInterlaceProgressive = 2;

    private bool mfAcquired;
    private nint mft;
    private MediaFoundationCom.MftOutputStreamInfo outputInfo;
    private bool mftProvidesSamples;
    private bool disposed;
    /// <summary>
    /// Geometry stays at 640x360 until ReadOutputGeometry reads the negotiated output type. yStride
    /// is the NV12 luma row pitch in bytes and is also used for the chroma rows.
    /// </summary>
    private int codedWidth = 640, codedHeight = 360, displayWidth = 640, displayHeight = 360, yStride = 640;
    /// <summary>
    /// Set at construction, on Reset and on every rebuild. Only a frame from the post-input drain
    /// clears it, so non-IDR units that arrive before that never reach the transform.
    /// </summary>
    private bool awaitingKeyframe = true;

    public WindowsH264Decoder()
    {
        // Acquire is paired with the single Release in Dispose; mfAcquired keeps that Release from
        // running twice.
        if (!MediaFoundationRuntime.Acquire())
            throw new InvalidOperationException("Windows Media Foundation runtime could not start.");
        mfAcquired = true;
        // If setup throws, Dispose releases any partly built transform and the runtime before the
        // exception propagates.
        try { InitializeMft(); }
        catch { Dispose(); throw; }
    }

    public CallVideoCodec Codec => CallVideoCodec.H264;

    public bool TryDecode(
        CallVideoCodec expectedCodec,
        ReadOnlySpan<byte> accessUnit,
        ulong timestampMs,
        out int width,
        out int height,
        ref byte[] bgraOutput,
        out int bgraLength)
    {
        // A codec mismatch returns false without touching the transform or the keyframe gate.
        if (expectedCodec != CallVideoCodec.H264)
        {
            width = 0;
            height = 0;
            bgraLength = 0;
            return false;
        }

        return TryDecode(accessUnit, timestampMs, out width, out height, ref bgraOutput, out bgraLength);
    }

    public bool TryDecode(
        ReadOnlySpan<byte> annexB,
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

        // Units the bitstream validator rejects are dropped before any COM call; info.HasIdr feeds
        // the keyframe gate.
        if (!H264Bitstream.TryValidateInboundAccessUnit(annexB, out var info, out _))
            return false;
        if (awaitingKeyframe && !info.HasIdr)
            return false;
        // mft is zero after a failed rebuild, so each call retries creation instead of leaving the
        // decoder permanently dead.
        if (mft == nint.Zero && !TryRecreateMft())
            return false;

        // Milliseconds to 100-ns units, for example 1500 ms becomes 15,000,000.
        long sampleTimeHns = (long)timestampMs * 10000L;
        // The sample is released in the finally below on every path, including a failed
        // ProcessInput.
        nint sample = MediaFoundationCom.CreateSampleWithCopy(annexB, sampleTimeHns, FrameDurationHns);
        if (sample == nint.Zero)
            return false;

        int inputHr;
        try
        {
            inputHr = MediaFoundationCom.ProcessInput(mft, 0, sample, 0);
            if (inputHr == MfENotAccepting)
            {
                TryDrainDecodedFrames(ref bgraOutput, out width, out height, out bgraLength);
                inputHr = MediaFoundationCom.ProcessInput(mft, 0, sample, 0);
            }
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref sample);
        }

        // A failure that persists after the retry rebuilds the transform and re-arms the keyframe
        // gate.
        if (inputHr < 0)
        {
            RebuildAfterError();
            return false;
        }

        // This drain writes into the same bgraOutput, so any frame it produces replaces one from
        // the earlier drain.
        int drainHr = TryDrainDecodedFrames(ref bgraOutput, out int drainedWidth, out int drainedHeight, out int drainedLength);
        if (drainHr < 0)
        {
            RebuildAfterError();
            // The earlier drain may have filled these outs, so they are cleared on failure.
            width = 0; height = 0; bgraLength = 0;
            return false;
        }

        // Only a frame from this drain clears awaitingKeyframe.
        if (drainedLength > 0)
        {
            width = drainedWidth;
            height = drainedHeight;
            bgraLength = drainedLength;
            awaitingKeyframe = false;
            return true;
        }

        // True only when the pre-input drain produced a frame and this drain did not.
        return bgraLength > 0;
    }

    public void Reset()
    {
        // The rebuild discards any frames still held by the transform. After Dispose, only the
        // gate is set.
        awaitingKeyframe = true;
        if (!disposed)
            RebuildAfterError();
    }

    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;
        TearDownMft();
        if (mfAcquired)
        {
            mfAcquired = false;
            MediaFoundationRuntime.Release();
        }
    }

    /// <summary>
    /// Shared by Reset and the error paths. If recreation fails, mft stays zero and the next
    /// TryDecode retries creation.
    /// </summary>
    private void RebuildAfterError()
    {
        awaitingKeyframe = true;
        TearDownMft();
        TryRecreateMft();
    }

    private bool TryRecreateMft()
    {
        try
        {
            InitializeMft();
            return true;
        }
        catch
        {
            // Releases a half-configured transform so that mft is zero rather than pointing at an
            // object that never started streaming.
            TearDownMft();
            return false;
        }
    }

    private void TearDownMft()
    {
        // End-of-stream and end-streaming are sent before release. Their results are ignored
        // because the object is released either way.
        if (mft != nint.Zero)
        {
            MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyEndOfStream, 0);
            MediaFoundationCom.ProcessMessage(mft, MftMessageNotifyEndStreaming, 0);
            MediaFoundationCom.SafeRelease(ref mft);
        }
    }

    /// <summary>
    /// Order: create, set best-effort low-latency options, set the H.264 input type, choose an NV12
    /// output type, then start streaming. Output types are enumerated only after the input type is
    /// set, since a transform's offered output types depend on its input type. Any required step
    /// throws; callers clean up.
    /// </summary>
    private void InitializeMft()
    {
        int createHr = MediaFoundationRuntime.CreateComObject(
            MediaFoundationCom.ClsidH264DecoderMft, MediaFoundationCom.IidImfTransform, out mft);
        if (createHr < 0 || mft == nint.Zero)
            throw new InvalidOperationException($"CMSH264DecoderMFT unavailable (HRESULT 0x{createHr:X8}).");

        // Low latency decode.
        if (MediaFoundationCom.GetAttributes(mft, out nint mftAttributes) >= 0 && mftAttributes != nint.Zero)
        {
            // The result is not checked; low latency is optional here and through ICodecAPI below.
            try { MediaFoundationCom.SetUint32(mftAttributes, MediaFoundationCom.MfLowLatency, 1u); }
            finally { MediaFoundationCom.SafeRelease(ref mftAttributes); }
        }
        if (MediaFoundationCom.QueryInterface(mft, MediaFoundationCom.IidICodecApi, out nint codecApi) >= 0
            && codecApi != nint.Zero)
        {
            try
            {
                MediaFoundationCom.CodecApiSetValue(
                    codecApi, MediaFoundationCom.CodecApiLowLatencyMode, MediaFoundationCom.CodecVariant.FromBool(true));
            }
            finally { MediaFoundationCom.SafeRelease(ref codecApi); }
        }

        nint inputType = nint.Zero;
        try
        {
            if (MediaFoundationRuntime.MFCreateMediaType(out inputType) < 0 || inputType == nint.Zero)
                throw new InvalidOperationException("Failed to create H.264 decoder input type.");
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtMajorType, MediaFoundationCom.MfMediaTypeVideo);
            MediaFoundationCom.SetGuid(inputType, MediaFoundationCom.MfMtSubtype, MediaFoundationCom.MfVideoFormatH264);
            // No frame size is set on input. Geometry is read back from the chosen output type
            // instead.
            MediaFoundationCom.SetUint32(inputType, MediaFoundationCom.MfMtInterlaceMode, MfVideoInterlaceProgressive);

            int inputHr = MediaFoundationCom.SetInputType(mft, 0, inputType, 0);
            if (inputHr < 0)
                throw new InvalidOperationException($"CMSH264DecoderMFT rejected H.264 input type (HRESULT 0x{inputHr:X8}).");
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref inputType);
        }

        if (!TrySelectNv12OutputType())
            throw new InvalidOperationException("CMSH264DecoderMFT did not offer an NV12 output type.");

        if (MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyBeginStreaming, 0) < 0
            || MediaFoundationCom.ProcessMessage(mft, MediaFoundationCom.MftMessageNotifyStartOfStream, 0) < 0)
            throw new InvalidOperationException("CMSH264DecoderMFT failed to start streaming.");
    }

    private bool TrySelectNv12OutputType()
    {
        // Walks at most 32 offered types and stops at the first error. The first NV12 type that
        // SetOutputType accepts wins.
        for (uint typeIndex = 0; typeIndex < 32; typeIndex++)
        {
            int hr = MediaFoundationCom.GetOutputAvailableType(mft, 0, typeIndex, out nint available);
            if (hr < 0 || available == nint.Zero)
                break;
            try
            {
                if (MediaFoundationCom.GetGuid(available, MediaFoundationCom.MfMtSubtype, out Guid subtype) >= 0
                    && subtype == MediaFoundationCom.MfVideoFormatNv12
                    && MediaFoundationCom.SetOutputType(mft, 0, available, 0) >= 0)
                {
                    // Geometry and stream info are re-read on every selection, including
                    // renegotiation after a stream change in the drain loop.
                    ReadOutputGeometry(available);
                    RefreshOutputStreamInfo();
                    return true;
                }
            }
            finally
            {
                MediaFoundationCom.SafeRelease(ref available);
            }
        }

        return false;
    }

    private unsafe void ReadOutputGeometry(nint fallbackType)
    {
        // Current type can differ from the proposed one; prefer it when available.
        nint current = nint.Zero;
        // Uses the proposed type only when the current output type cannot be read. Only current is
        // released here; the caller owns fallbackType.
        nint source = fallbackType;
        if (MediaFoundationCom.GetOutputCurrentType(mft, 0, out current) >= 0 && current != nint.Zero)
            source = current;
        try
        {
            int coded_w = 640, coded_h = 360;
            // Sizes outside 2..1920 by 2..1088 are ignored and 640x360 is kept, which bounds the
            // buffer sizes computed later. 1088 is a 1080-row picture coded in whole 16-row
            // macroblocks; its display aperture below gives back the 1080 rows.
            if (MediaFoundationCom.GetUint64(source, MediaFoundationCom.MfMtFrameSize, out ulong frameSize) >= 0)
            {
                MediaFoundationCom.UnpackUint64(frameSize, out uint w, out uint h);
                if (w >= 2u && w <= 1920u && h >= 2u && h <= 1088u)
                {
                    coded_w = (int)w;
                    coded_h = (int)h;
                }
            }
            codedWidth = coded_w;
            codedHeight = coded_h;

            // Display size defaults to the coded size. The aperture is used only when the blob has
            // exactly the struct's size and fits inside the coded frame.
            int disp_w = coded_w, disp_h = coded_h;
            var area = default(MediaFoundationCom.MfVideoArea);
            if (MediaFoundationCom.GetBlob(source, MediaFoundationCom.MfMtMinimumDisplayAperture,
                    (byte*)&area,
                    (uint)sizeof(MediaFoundationCom.MfVideoArea),
                    out uint apertureSize) >= 0
                && (int)apertureSize == sizeof(MediaFoundationCom.MfVideoArea)
                && area.Width >= 2 && area.Width <= coded_w && area.Height >= 2 && area.Height <= coded_h)
            {
                // Rounded down to even because NV12 chroma covers 2x2 luma blocks; for example, a
                // width of 1279 becomes 1278.
                disp_w = (int)area.Width & ~1;
                disp_h = (int)area.Height & ~1;
            }
            displayWidth = disp_w;
            displayHeight = disp_h;

            // Stride defaults to the coded width, one byte per luma sample. A negative stride read
            // as uint becomes negative after the int cast, fails s >= coded_w and is ignored.
            yStride = coded_w;
            if (MediaFoundationCom.GetUint32(source, MediaFoundationCom.MfMtDefaultStride, out uint stride) >= 0)
            {
                int s = (int)stride;
                if (s >= coded_w && s <= 7680)
                    yStride = s;
            }
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref current);
        }
    }

    private void RefreshOutputStreamInfo()
    {
        // On failure, Size and Flags are zero. The drain loop then sizes samples from geometry
        // alone and allocates them itself.
        if (MediaFoundationCom.GetOutputStreamInfo(mft, 0, out outputInfo) < 0)
            outputInfo = default;
        // Either flag means ProcessOutput supplies its own sample, so none is allocated and
        // nothing is zeroed afterwards.
        mftProvidesSamples = (outputInfo.Flags & (MediaFoundationCom.MftOutputStreamProvidesSamples |
            MediaFoundationCom.MftOutputStreamCanProvideSamples)) != 0;
    }

    // Returns 1 when at least one frame was converted, 0 when none was pending and a
    // negative value on failure.
    private unsafe int TryDrainDecodedFrames(ref byte[] bgraOutput, out int width, out int height, out int bgraLength)
    {
        width = 0;
        height = 0;
        bgraLength = 0;
        bool wroteAny = false;
        // Up to 8 ProcessOutput calls per drain. Stream changes and empty results use attempts
        // too. Several frames each overwrite bgraOutput, so only the last one is returned.
        for (int attempt = 0; attempt < 8; attempt++)
        {
            var output = new MediaFoundationCom.MftOutputDataBuffer { StreamId = 0 };
            if (!mftProvidesSamples)
            {
                // Sample size is the larger of the transform's stated size and one NV12 frame,
                // stride × coded height × 3/2; for example, 640 × 360 × 3 / 2 = 345,600 bytes.
                uint sampleSize = (uint)Math.Max((ulong)outputInfo.Size, (ulong)yStride * (ulong)codedHeight * 3u / 2u);
                output.Sample = MediaFoundationCom.CreateEmptyOutputSample(sampleSize);
                if (output.Sample == nint.Zero)
                    return -1;
            }

            try
            {
                int processHr = MediaFoundationCom.ProcessOutput(mft, 0, ref output, out _);
                // The normal end of a drain; it reports whether any frame was converted before
                // this point.
                if (processHr == MediaFoundationCom.MfETransformNeedMoreInput)
                    return wroteAny ? 1 : 0;
                if (processHr == MediaFoundationCom.MfETransformStreamChange
                    || (output.Status & MediaFoundationCom.MftOutputDataBufferFormatChange) != 0)
                {
                    // The NV12 output is renegotiated and the geometry re-read, then the pull is
                    // retried. The finally releases this attempt's sample.
                    if (!TrySelectNv12OutputType())
                        return -1;
                    continue;
                }

                if (processHr < 0)
                    return -1;
                // A success with no sample moves on to the next attempt.
                if (output.Sample == nint.Zero)
                    continue;

                // Collapses a multi-buffer sample into one buffer that can be locked as a single
                // span.
                int contiguousHr = MediaFoundationCom.ConvertToContiguousBuffer(output.Sample, out nint buffer);
                if (contiguousHr < 0 || buffer == nint.Zero)
                    return -1;

                try
                {
                    byte* data;
                    uint max_length, current_length;
                    int lockHr = MediaFoundationCom.BufferLock(buffer, out data, out max_length, out current_length);
                    if (lockHr < 0 || data == null)
                        return -1;
                    try
                    {
                        // Taking the smaller length keeps reads within the locked memory.
                        int length = (int)Math.Min(current_length, max_length);
                        // continue still runs the finally blocks, so the buffer is unlocked and
                        // released before the next attempt.
                        if (length <= 0)
                            continue;

                        // Display-aperture crop of the NV12 output.
                        if (CallVideoFormat.CheckedBgraByteLength(displayWidth, displayHeight) is not int bgraMinimum)
                        {
                            return -1;
                        }

                        // A too-small caller array is zeroed and replaced, and the ref hands the
                        // new one back. A larger array is reused, and only its first bgraMinimum
                        // bytes are written.
                        if (bgraOutput.Length < bgraMinimum)
                        {
                            CallVideoMemory.Zero(bgraOutput.AsSpan());
                            bgraOutput = new byte[bgraMinimum];
                        }

                        // Chroma normally starts after codedHeight luma rows. If the buffer is too
                        // short for that, it is taken to start after displayHeight rows. Example:
                        // stride 1920, coded 1088, display 1080 gives 2,088,960 + 1,036,800 =
                        // 3,125,760, which is more than a 3,110,400-byte buffer, so the offset
                        // becomes 2,073,600.
                        long uvOffset = (long)yStride * codedHeight;
                        long uvRows = (long)yStride * (displayHeight / 2);
                        if (uvOffset + uvRows > length && codedHeight > displayHeight)
                            uvOffset = (long)yStride * displayHeight;
                        // The converter takes the offset as int.
                        if (uvOffset > int.MaxValue)
                            return -1;

                        // The same pitch is passed for the Y and UV planes, because NV12's
                        // interleaved U/V rows span the full luma width.
                        if (!VideoPixelConvert.TryNv12ToBgra32(
                                new ReadOnlySpan<byte>(data, length),
                                displayWidth,
                                displayHeight,
                                bgraOutput.AsSpan(0, bgraMinimum),
                                yStride,
                                yStride,
                                (int)uvOffset))
                        {
                            return -1;
                        }

                        width = displayWidth;
                        height = displayHeight;
                        bgraLength = bgraMinimum;
                        wroteAny = true;
                    }
                    finally
                    {
                        // Only buffers this code allocated are zeroed before unlocking;
                        // transform-supplied buffers are left as they are.
                        if (!mftProvidesSamples)
                        {
                            CallVideoMemory.Zero(
                                new Span<byte>(data, (int)Math.Min(current_length, max_length)));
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

        // All attempts were used without reaching NeedMoreInput.
        return wroteAny ? 1 : 0;
    }
}

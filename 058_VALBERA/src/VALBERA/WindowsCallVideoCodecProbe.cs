/*
 * Probes whether this machine can encode and decode AV1 in hardware, and holds the event
 * bookkeeping that asynchronous hardware transforms need. Probe acquires the Media Foundation
 * runtime and checks the encoder, then the decoder. It falls back to H.264-only capabilities off
 * Windows, when the runtime will not start, or on any exception. Each check enumerates matching
 * transforms and then builds and disposes a real codec, so a transform that enumerates but cannot
 * be configured counts as absent. HardwareMftAsyncState is a mutable struct owned by a codec:
 * Initialize detects async mode, DrainPendingEvents and WaitForEvent raise its counters, and
 * callers lower them.
 */
using System;
using System.Threading;

namespace Valbera;

/// <summary>
/// Detects hardware AV1 encode/decode MFTs on Windows.
/// </summary>
internal static class WindowsCallVideoCodecProbe
{
    // MFT_ENUM_FLAG_HARDWARE | MFT_ENUM_FLAG_SORTANDFILTER
    public const uint HardwareMftEnumFlags = 0x44;

    /// <summary>
    /// Probe holds one runtime acquisition while the helpers and codec constructors acquire and
    /// release their own.
    /// </summary>
    public static CallVideoCodecCapabilities Probe()
    {
        if (!OperatingSystem.IsWindows())
            return CallVideoCodecCapabilities.H264Only;
        if (!MediaFoundationRuntime.Acquire())
            return CallVideoCodecCapabilities.H264Only;
        try
        {
            var encode = ProbeHardwareEncoder();
            var decode = ProbeHardwareDecoder();
            return new CallVideoCodecCapabilities(encode, decode);
        }
        catch (Exception)
        {
            return CallVideoCodecCapabilities.H264Only;
        }
        finally
        {
            MediaFoundationRuntime.Release();
        }
    }

    /// <summary>
    /// Encoders are filtered on AV1 output and decoders on AV1 input; true only when enumeration
    /// succeeds with at least one activate, and the array is freed before returning.
    /// </summary>
    public static unsafe bool HasHardwareAv1Mft(bool isEncoder)
    {
        if (!OperatingSystem.IsWindows() || !MediaFoundationRuntime.Acquire())
            return false;
        try
        {
            var input = new MediaFoundationCom.MftRegisterTypeInfo
            {
                GuidMajorType = MediaFoundationCom.MfMediaTypeVideo,
                GuidSubtype = MediaFoundationCom.MfVideoFormatAv1,
            };
            nint activates = 0;
            uint count = 0;
            try
            {
                var hr = isEncoder
                    ? MediaFoundationRuntime.EnumMfts(
                        MediaFoundationCom.MftCategoryVideoEncoder,
                        HardwareMftEnumFlags,
                        null,
                        &input,
                        out activates,
                        out count)
                    : MediaFoundationRuntime.EnumMfts(
                        MediaFoundationCom.MftCategoryVideoDecoder,
                        HardwareMftEnumFlags,
                        &input,
                        null,
                        out activates,
                        out count);
                return hr >= 0 && count > 0 && activates != 0;
            }
            finally
            {
                MediaFoundationCom.ReleaseActivateArray(ref activates, count);
            }
        }
        catch (Exception)
        {
            return false;
        }
        finally
        {
            MediaFoundationRuntime.Release();
        }
    }

    private static bool ProbeHardwareEncoder()
    {
        if (!HasHardwareAv1Mft(isEncoder: true))
            return false;
        try
        {
            // Constructing the encoder runs its full activation and configuration; disposing it at
            // once frees the transform.
            using var encoder = new WindowsAv1Encoder();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static bool ProbeHardwareDecoder()
    {
        if (!HasHardwareAv1Mft(isEncoder: false))
            return false;
        try
        {
            using var decoder = new WindowsAv1Decoder();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}

/// <summary>
/// Async MFT event handling for hardware AV1 codecs.
/// </summary>
internal struct HardwareMftAsyncState
{
    /// <summary>
    /// Set from the transform's async attribute; when false every wait succeeds at once.
    /// </summary>
    public bool IsAsync;
    public nint EventGenerator;
    /// <summary>
    /// NeedInput and HaveOutput events seen but not yet consumed by a caller.
    /// </summary>
    public int PendingNeedInput;
    public int PendingHaveOutput;

    /// <summary>
    /// Clears all state first, so the struct starts fresh for each candidate transform; missing
    /// attributes leave it synchronous.
    /// </summary>
    public void Initialize(nint mft)
    {
        IsAsync = false;
        EventGenerator = 0;
        PendingNeedInput = 0;
        PendingHaveOutput = 0;

        if (MediaFoundationCom.GetAttributes(mft, out var attributes) < 0 || attributes == 0)
            return;

        try
        {
            if (MediaFoundationCom.GetUint32(attributes, MediaFoundationCom.MfTransformAsync, out var isAsync) >= 0
                && isAsync != 0)
            {
                IsAsync = true;
                // An asynchronous transform must be unlocked before use; failure throws and the
                // caller drops the candidate.
                if (MediaFoundationCom.SetUint32(attributes, MediaFoundationCom.MfTransformAsyncUnlock, 1) < 0)
                {
                    throw new InvalidOperationException(
                        "Failed to unlock asynchronous hardware AV1 MFT.");
                }
            }

            // Low latency is requested for both synchronous and asynchronous transforms, and its
            // result is not checked.
            MediaFoundationCom.SetUint32(attributes, MediaFoundationCom.MfLowLatency, 1);
        }
        finally
        {
            MediaFoundationCom.SafeRelease(ref attributes);
        }

        if (IsAsync)
        {
            if (MediaFoundationCom.QueryInterface(mft, MediaFoundationCom.IidImfMediaEventGenerator, out EventGenerator) < 0
                || EventGenerator == 0)
            {
                throw new InvalidOperationException(
                    "Asynchronous hardware AV1 MFT does not expose IMFMediaEventGenerator.");
            }
        }
    }

    /// <summary>
    /// Drains up to 64 queued MFT events without blocking and counts NeedInput/HaveOutput.
    /// </summary>
    public void DrainPendingEvents()
    {
        if (!IsAsync || EventGenerator == 0)
            return;

        // Events other than NeedInput and HaveOutput are released and ignored; an event whose type
        // cannot be read is skipped.
        for (var i = 0; i < 64; i++)
        {
            if (MediaFoundationCom.EventGeneratorGetEvent(EventGenerator, 1, out var eventInstance) < 0
                || eventInstance == 0)
            {
                break;
            }

            try
            {
                if (MediaFoundationCom.MediaEventGetType(eventInstance, out var eventType) < 0)
                    continue;

                switch (eventType)
                {
                    case MediaFoundationCom.MeTransformNeedInput:
                        PendingNeedInput++;
                        break;
                    case MediaFoundationCom.MeTransformHaveOutput:
                        PendingHaveOutput++;
                        break;
                }
            }
            finally
            {
                MediaFoundationCom.SafeRelease(ref eventInstance);
            }
        }
    }

    /// <summary>
    /// Wait until NeedInput (for input) or HaveOutput (else output) present in event queue.
    /// Returns true when the wanted event is pending, or when the MFT is synchronous.
    /// </summary>
    public bool WaitForEvent(bool wantInput, int maxWaitMs)
    {
        if (!IsAsync)
            return true;

        DrainPendingEvents();
        if (wantInput ? PendingNeedInput > 0 : PendingHaveOutput > 0)
            return true;

        // Polls about every millisecond until the deadline; with 25 ms that is up to about 25
        // drains, and the final check catches events from the last sleep. Counters are not lowered
        // here.
        var deadline = Environment.TickCount64 + maxWaitMs;
        while (Environment.TickCount64 < deadline)
        {
            Thread.Sleep(1);
            DrainPendingEvents();
            if (wantInput ? PendingNeedInput > 0 : PendingHaveOutput > 0)
                return true;
        }
        return wantInput ? PendingNeedInput > 0 : PendingHaveOutput > 0;
    }

    public void ResetCounts()
    {
        PendingNeedInput = 0;
        PendingHaveOutput = 0;
    }

    /// <summary>
    /// Drops the event generator and returns the struct to synchronous mode with zero counts, so a
    /// second call has nothing left to release.
    /// </summary>
    public void Release()
    {
        MediaFoundationCom.SafeRelease(ref EventGenerator);
        IsAsync = false;
        PendingNeedInput = 0;
        PendingHaveOutput = 0;
    }
}

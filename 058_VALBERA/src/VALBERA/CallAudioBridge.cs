/*
 * Carries two-way call audio between a local audio device and a call transport. Captured samples
 * are gathered into 960-sample frames, encoded, stamped with a timestamp that rises 20 ms per
 * frame, and handed to pushFrame. Inbound packets are decoded per remote user into ring buffers,
 * which the playback callback mixes and clamps to 16-bit output. Start, Stop and Dispose are
 * serialized on stateLock, while the device and transport callbacks recheck the running flag under
 * their own locks so that late callbacks do nothing after Stop. Scratch buffers are zeroed after
 * each use and again on teardown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Reusable call-audio transport core. Wires an <see cref="ICallAudioIO"/> capture
/// callback through an encoder to an outbound call <c>pushFrame</c>, and decodes
/// inbound frames per remote sender into a mixed playback ring.
/// </summary>
/// <remarks>
/// Inbound frames may arrive with <c>plc=true</c> for packet-loss concealment.
/// </remarks>
internal sealed class CallAudioBridge
    : uniffi.valbera_ffi.CallAudioSink,
      IDisposable
{
    /// <summary>
    /// Samples per frame. Encoding needs a full frame, and each frame advances the outbound
    /// timestamp by 960 / 48 = 20 ms.
    /// </summary>
    private const int PcmSamples = 960;
    /// <summary>
    /// Non-PLC inbound packets that are empty or longer than this are dropped before any decoder is
    /// created.
    /// </summary>
    private const int MaxPacketBytes = 4000;

    private readonly ICallAudioCodecFactory codecFactory;
    private readonly ICallAudioIO audioIO;
    private readonly Func<ulong, byte[], bool> pushFrame;
    private readonly int maxRemoteSenders;
    private readonly int ringCapacitySamples;

    /// <summary>
    /// Serializes Start, Stop and Dispose, and guards the disposed flag.
    /// </summary>
    private readonly object stateLock = new();

    /// <summary>
    /// Guards encoder, captureAccumulator, encodeScratch and nextTimestampMs, which the capture
    /// callback and Start/Stop share.
    /// </summary>
    private readonly object captureLock = new();
    private readonly object playbackLock = new();
    /// <summary>
    /// Guards only the senders dictionary; each track's decode work is guarded by its own SyncRoot.
    /// </summary>
    private readonly object sendersLock = new();

    private readonly Dictionary<string, SenderTrack> senders = new(StringComparer.Ordinal);
    /// <summary>
    /// Reused by every playback callback, so ring references are gathered without a new allocation
    /// each time.
    /// </summary>
    private readonly List<CallAudioRingBuffer> activeRingsScratch = new();
    private readonly CallAudioFrameAccumulator captureAccumulator = new(PcmSamples);
    private readonly byte[] encodeScratch = new byte[319];
    /// <summary>
    /// Uses int so that the sum of several senders can exceed the short range before it is clamped.
    /// It grows when the device asks for more samples.
    /// </summary>
    private int[] mixAccum = new int[PcmSamples];

    private ICallAudioEncoder? encoder;
    private ulong nextTimestampMs;
    /// <summary>
    /// Kept as int, not bool, so Volatile.Read and Volatile.Write can be used from the device and
    /// transport threads without taking a lock.
    /// </summary>
    private int running;
    private int muted;
    private bool disposed;

    /// <summary>Last <see cref="Start"/> result.</summary>
    public CallAudioStartResult LastStartResult { get; private set; } =
        new(CallAudioStartStatus.Unavailable, "Not started.");

    /// <summary>
    /// The defaults allow 6 remote senders, each with a 9600-sample ring. Every argument is checked
    /// up front, so a bridge never holds a null collaborator or a non-positive limit.
    /// </summary>
    public CallAudioBridge(
        ICallAudioCodecFactory codecFactory,
        ICallAudioIO audioIO,
        Func<ulong, byte[], bool> pushFrame,
        int maxRemoteSenders = 6,
        int ringCapacitySamples = 9600)
    {
        ArgumentNullException.ThrowIfNull(codecFactory);
        ArgumentNullException.ThrowIfNull(audioIO);
        ArgumentNullException.ThrowIfNull(pushFrame);
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(maxRemoteSenders);
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(ringCapacitySamples);

        this.codecFactory = codecFactory;
        this.audioIO = audioIO;
        this.pushFrame = pushFrame;
        this.maxRemoteSenders = maxRemoteSenders;
        this.ringCapacitySamples = ringCapacitySamples;
    }

    public bool IsRunning => Volatile.Read(ref running) != 0;

    public bool IsMuted => Volatile.Read(ref muted) != 0;

    public int ActiveRemoteSenderCount
    {
        get
        {
            lock (sendersLock)
            {
                return senders.Count;
            }
        }
    }

    /// <summary>
    /// Start capture + playback. Idempotent while running (returns the cached result).
    /// <paramref name="initialMuted"/> suppresses capture until muted is cleared;
    /// <see cref="running"/> stays true so PLC/mix can continue.
    /// </summary>
    public CallAudioStartResult Start(bool initialMuted = false)
    {
        lock (stateLock)
        {
            if (disposed)
            {
                return new CallAudioStartResult(CallAudioStartStatus.Unavailable, "Bridge disposed.");
            }

            // Muted is applied even when already running, so a repeated Start call can change the
            // mute state and still return the cached result.
            Volatile.Write(ref muted, initialMuted ? 1 : 0);

            if (Volatile.Read(ref running) != 0)
            {
                return LastStartResult;
            }

            // If encoder creation throws, running is never set and no device is touched.
            ICallAudioEncoder? newEncoder = null;
            try
            {
                newEncoder = codecFactory.CreateEncoder();
            }
            catch (Exception ex)
            {
                LastStartResult = new CallAudioStartResult(
                    CallAudioStartStatus.Unavailable,
                    ex.Message);
                return LastStartResult;
            }

            lock (captureLock)
            {
                encoder = newEncoder;
                nextTimestampMs = 0;
                captureAccumulator.ClearAndZero();
            }

            // Set running BEFORE Start: device callbacks fire once started and
            // would otherwise observe running==0 and drop every sample.
            Volatile.Write(ref running, 1);

            CallAudioStartResult result;
            try
            {
                // The lambdas route device callbacks into this instance; the device may call them
                // on its own threads as soon as Start returns.
                result = audioIO.Start(
                    frame => OnCapturedPcm(frame),
                    span => FillPlaybackPcm(span));
            }
            catch (Exception ex)
            {
                result = new CallAudioStartResult(
                    CallAudioStartStatus.Unavailable,
                    ex.Message);
            }

            LastStartResult = result;

            // On failure running is reset and the encoder disposed, so a later Start builds
            // everything again.
            if (!result.IsRunning)
            {
                Volatile.Write(ref running, 0);
                lock (captureLock)
                {
                    encoder?.Dispose();
                    encoder = null;
                    captureAccumulator.ClearAndZero();
                    CallAudioMemory.Zero(encodeScratch.AsSpan());
                }
                return result;
            }

            if (!result.CaptureActive)
            {
                // Receive-only: don't retain an encoder for capture we won't run.
                lock (captureLock)
                {
                    encoder?.Dispose();
                    encoder = null;
                    captureAccumulator.ClearAndZero();
                    CallAudioMemory.Zero(encodeScratch.AsSpan());
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Clearing on mute drops any partial frame, so audio captured before muting is not sent after
    /// unmuting.
    /// </summary>
    public void SetMuted(bool isMuted)
    {
        Volatile.Write(ref muted, isMuted ? 1 : 0);
        if (isMuted)
        {
            lock (captureLock)
            {
                captureAccumulator.ClearAndZero();
            }
        }
    }

    public void OnMediaStateChanged(FfiCallMediaState state)
    {
        ArgumentNullException.ThrowIfNull(state);
        SetMuted(state.LocalAudioMuted);
    }

    public void OnEnded()
    {
        Stop();
    }

    /// <summary>
    /// Called by the transport for each inbound frame. A user seen for the first time gets a
    /// decoder and a ring, up to maxRemoteSenders; extra senders are ignored.
    /// </summary>
    public void OnAudioFrame(string userId, byte[] frame, bool plc)
    {
        if (Volatile.Read(ref running) == 0 || string.IsNullOrEmpty(userId))
        {
            return;
        }

        // PLC frames skip the size check because their payload is replaced with an empty span
        // below.
        if (!plc)
        {
            if (frame is null || frame.Length == 0 || frame.Length > MaxPacketBytes)
            {
                return;
            }
        }

        SenderTrack? track;
        lock (sendersLock)
        {
            // Rechecked under the lock, so no track can be added after Stop has copied and cleared
            // the dictionary.
            if (Volatile.Read(ref running) == 0)
            {
                return;
            }

            if (!senders.TryGetValue(userId, out track))
            {
                if (senders.Count >= maxRemoteSenders)
                {
                    return;
                }

                ICallAudioDecoder? decoder;
                try
                {
                    decoder = codecFactory.CreateDecoder();
                }
                catch (Exception)
                {
                    // No track is stored when decoder creation fails, so the next frame from this
                    // user tries again.
                    return;
                }

                track = new SenderTrack(decoder, new CallAudioRingBuffer(ringCapacitySamples));
                senders[userId] = track;
            }
        }

        // A track removed by Stop may still be held here. The Closed check under the same SyncRoot
        // keeps a decoder from being used after Stop disposes it.
        lock (track.SyncRoot)
        {
            if (track.Closed || Volatile.Read(ref running) == 0)
            {
                return;
            }

            try
            {
                var packet = plc || frame is null
                    ? ReadOnlySpan<byte>.Empty
                    : (ReadOnlySpan<byte>)frame;
                var decoded = track.Decoder.Decode(packet, plc, track.DecodeScratch);
                if (decoded > 0)
                {
                    // Caps the write at the scratch length (5760 samples), even if a decoder
                    // reports more samples than it has room for.
                    var take = Math.Min(decoded, track.DecodeScratch.Length);
                    track.Ring.Write(track.DecodeScratch.AsSpan(0, take));
                }
            }
            finally
            {
                CallAudioMemory.Zero(track.DecodeScratch.AsSpan());
            }
        }
    }

    /// <summary>
    /// Stop capture + playback and release per-sender decode state.
    /// </summary>
    public void Stop()
    {
        lock (stateLock)
        {
            // Running is cleared first, so callbacks that are still in flight return early instead
            // of touching buffers that are about to be scrubbed.
            Volatile.Write(ref running, 0);
            try
            {
                audioIO.Stop();
            }
            catch (Exception)
            {
                // Best-effort: teardown must still scrub managed buffers below.
            }

            List<SenderTrack> toRelease;
            lock (captureLock)
            {
                captureAccumulator.ClearAndZero();
                CallAudioMemory.Zero(encodeScratch.AsSpan());
                encoder?.Dispose();
                encoder = null;
                nextTimestampMs = 0;
            }

            lock (playbackLock)
            {
                CallAudioMemory.Zero(mixAccum.AsSpan());
                activeRingsScratch.Clear();
            }

            lock (sendersLock)
            {
                // Tracks are copied and the dictionary cleared under sendersLock, but each track
                // is closed outside it, so mixing and the arrival of new frames are not blocked by
                // decoder disposal.
                toRelease = senders.Values.ToList();
                senders.Clear();
            }

            foreach (var track in toRelease)
            {
                lock (track.SyncRoot)
                {
                    track.Closed = true;
                    track.Ring.CloseAndZero();
                    track.Decoder.Dispose();
                    CallAudioMemory.Zero(track.DecodeScratch.AsSpan());
                }
            }
        }
    }

    public void Dispose()
    {
        lock (stateLock)
        {
            if (disposed)
            {
                return;
            }

            // Only the first call proceeds; Start checks this flag and then refuses to run again.
            disposed = true;
        }

        Stop();
        try
        {
            audioIO.Dispose();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Device capture callback. Samples are buffered until a full frame exists, then encoded and
    /// pushed to the transport.
    /// </summary>
    private void OnCapturedPcm(ReadOnlySpan<short> samples)
    {
        if (Volatile.Read(ref running) == 0 || samples.IsEmpty)
        {
            return;
        }

        lock (captureLock)
        {
            // Re-check under lock: Stop may have run between the outer check and here.
            if (Volatile.Read(ref running) == 0 || encoder is null)
            {
                captureAccumulator.ClearAndZero();
                return;
            }

            if (Volatile.Read(ref muted) != 0)
            {
                captureAccumulator.ClearAndZero();
                return;
            }

            var activeEncoder = encoder;
            captureAccumulator.Push(samples, frame =>
            {
                // Checked again for each frame the accumulator hands back, because mute or Stop
                // can change during a Push.
                if (Volatile.Read(ref running) == 0 || Volatile.Read(ref muted) != 0)
                {
                    return;
                }

                var timestampMs = nextTimestampMs;
                // The timestamp advances before encoding, so a frame that fails to encode still
                // uses up its 20 ms slot: the sequence runs 0, 20, 40 and so on.
                nextTimestampMs += (ulong)(PcmSamples / 48); // 20 ms @ 48 kHz
                try
                {
                    var encoded = activeEncoder.Encode(frame, encodeScratch);
                    // Lengths outside the scratch buffer are treated as encode failures and sent
                    // nowhere.
                    if (encoded <= 0 || encoded > encodeScratch.Length)
                    {
                        return;
                    }

                    // A new exact-length array goes to pushFrame. It is zeroed right after the
                    // call, so pushFrame must copy the data if it needs it later. The bool result
                    // is ignored.
                    var packet = new byte[encoded];
                    encodeScratch.AsSpan(0, encoded).CopyTo(packet);
                    try
                    {
                        _ = pushFrame(timestampMs, packet);
                    }
                    catch (Exception)
                    {
                        // Transport failure is non-fatal for the call pump.
                    }
                    finally
                    {
                        CallAudioMemory.Zero(packet.AsSpan());
                    }
                }
                finally
                {
                    CallAudioMemory.Zero(encodeScratch.AsSpan());
                }
            });
        }
    }

    /// <summary>
    /// Device playback callback. The output is cleared first, so any early return plays silence.
    /// </summary>
    private void FillPlaybackPcm(Span<short> output)
    {
        output.Clear();
        if (Volatile.Read(ref running) == 0 || output.IsEmpty)
        {
            return;
        }

        lock (playbackLock)
        {
            if (Volatile.Read(ref running) == 0)
            {
                return;
            }

            // For example, a request for 1920 samples while mixAccum holds 960: the old array is
            // zeroed, then replaced by a 1920-element array.
            if (mixAccum.Length < output.Length)
            {
                CallAudioMemory.Zero(mixAccum.AsSpan());
                mixAccum = new int[output.Length];
            }

            var accum = mixAccum.AsSpan(0, output.Length);
            accum.Clear();
            activeRingsScratch.Clear();

            try
            {
                // Only the ring references are taken under sendersLock, so mixing runs without
                // blocking inbound frames from being added.
                lock (sendersLock)
                {
                    foreach (var track in senders.Values)
                    {
                        activeRingsScratch.Add(track.Ring);
                    }
                }

                if (activeRingsScratch.Count == 0)
                {
                    return;
                }

                foreach (var ring in activeRingsScratch)
                {
                    ring.MixInto(accum);
                }

                for (var i = 0; i < output.Length; i++)
                {
                    // Saturates instead of wrapping. Two senders at 20000 sum to 40000 in the int
                    // accumulator, which is clamped to 32767.
                    output[i] = (short)Math.Clamp(accum[i], short.MinValue, short.MaxValue);
                }
            }
            finally
            {
                CallAudioMemory.Zero(accum);
                activeRingsScratch.Clear();
            }
        }
    }

    /// <summary>
    /// Reports whether the capture accumulator, the encode scratch and the mix buffer hold only
    /// zeros. Per-sender rings and decode scratch are not checked.
    /// </summary>
    internal bool AreBuffersZeroed()
    {
        lock (captureLock)
        {
            if (!captureAccumulator.IsAllZeroed())
            {
                return false;
            }
            foreach (var b in encodeScratch)
            {
                if (b != 0)
                {
                    return false;
                }
            }
        }

        lock (playbackLock)
        {
            foreach (var v in mixAccum)
            {
                if (v != 0)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public override string ToString() =>
        $"CallAudioBridge(running={IsRunning}, muted={IsMuted}, remoteSenders={ActiveRemoteSenderCount})";

    /// <summary>
    /// Holds the decode state for one remote user. SyncRoot guards Decoder, DecodeScratch and
    /// Closed; Stop sets Closed after removing the track.
    /// </summary>
    private sealed class SenderTrack
    {
        public SenderTrack(ICallAudioDecoder decoder, CallAudioRingBuffer ring)
        {
            Decoder = decoder;
            Ring = ring;
            // Room for 960 * 6 = 5760 samples per decode.
            DecodeScratch = new short[PcmSamples * 6];
        }

        public object SyncRoot { get; } = new();

        public ICallAudioDecoder Decoder { get; }

        public CallAudioRingBuffer Ring { get; }

        public short[] DecodeScratch { get; }

        public bool Closed { get; set; }
    }
}

internal static class CallAudioMemory
{
    /// <summary>
    /// Views any unmanaged span as bytes and clears it with CryptographicOperations.ZeroMemory.
    /// Empty spans return at once.
    /// </summary>
    public static void Zero<T>(Span<T> buffer)
        where T : unmanaged
    {
        if (buffer.IsEmpty)
        {
            return;
        }

        System.Security.Cryptography.CryptographicOperations.ZeroMemory(
            System.Runtime.InteropServices.MemoryMarshal.AsBytes(buffer));
    }
}

internal readonly record struct CallAudioStartResult(CallAudioStartStatus Status, string? Detail = null)
{
    /// <summary>
    /// Any of the three statuses counts as running: playback proceeds, even in the receive-only
    /// cases.
    /// </summary>
    public bool IsRunning =>
        Status is CallAudioStartStatus.Started
            or CallAudioStartStatus.ReceiveOnlyNoMicrophone
            or CallAudioStartStatus.ReceiveOnlyMicrophoneDenied;

    /// <summary>
    /// Only Started keeps an encoder; Start disposes it for the receive-only statuses.
    /// </summary>
    public bool CaptureActive => Status == CallAudioStartStatus.Started;
}

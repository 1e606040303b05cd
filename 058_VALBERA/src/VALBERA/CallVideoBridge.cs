/*
 * Connects a call's local camera to an outgoing frame push, and incoming encoded frames to decoded
 * BGRA tiles in RemoteVideoFrames. On the send path, captureIO calls OnCapturedBgraFrame, which
 * encodes under captureLock and hands each access unit to pushFrame. On the receive path,
 * OnVideoFrame copies payloads into bounded per-sender queues under decodeLock, and one background
 * thread started by StartReceiving drains at most one frame per sender per cycle, decodes it and
 * publishes it only if no epoch, codec generation or roster change has superseded it. Codec,
 * media-state and participant events prune queues and decoders and bump epochs; StartCapture
 * refuses until StartReceiving has cleared decodeStop. Payload and pixel buffers are zeroed once
 * used.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Receives inbound frames and codec, media, participant and end events through its On* methods,
/// and owns at most one encoder and one decode thread at a time.
/// </summary>
internal sealed class CallVideoBridge : IDisposable, CallVideoSink, CallVideoCodecObserver
{
    // FIFO depth per remote sender; bounded so one peer cannot exhaust memory.
    private const int InboundQueueCapacity = 4;

    private readonly ICallVideoCodecFactory codecFactory;
    private readonly ICallVideoCaptureIO captureIO;
    /// <summary>
    /// Arguments are frame id, timestamp in ms, layer id, keyframe flag, codec and data; a false
    /// result for a keyframe re-arms the keyframe request.
    /// </summary>
    private readonly Func<uint, ulong, byte, bool, CallVideoCodec, byte[]?, bool> pushFrame;
    private readonly RemoteVideoFrames remoteFrames;
    private readonly Action? onRemoteFrameUpdated;
    private readonly int maxRemoteSenders;
    // Only CallVideo events for the session currently being captured/rendered
    // may switch the bridge; other conversations on the process-wide subscriber
    // must not poison an active call.
    private readonly string? activeConversationId;
    /// <summary>
    /// Null when not receiving; set and cleared only while stateLock is held.
    /// </summary>
    private Thread? decodeThread;
    private ICallVideoEncoder? encoder;
    /// <summary>
    /// activeCodec and codecGeneration are authoritative under stateLock; activeCodecRaw and
    /// codecGenerationRaw are volatile mirrors read without a lock by Codec, CodecGeneration and
    /// the capture callback.
    /// </summary>
    private CallVideoCodec activeCodec;
    private ulong codecGeneration;
    private int activeCodecRaw;
    private long codecGenerationRaw;
    /// <summary>
    /// Codec and generation the current encoder was built for, guarded by captureLock; frames are
    /// encoded only while this generation matches the mirror.
    /// </summary>
    private CallVideoCodec encoderCodec;
    private ulong encoderCodecGeneration;
    /// <summary>
    /// Decode-side copy under decodeLock, used to tag queued frames and as the codec for senders
    /// with no hint.
    /// </summary>
    private CallVideoCodec decodeActiveCodec;
    private ulong decodeCodecGeneration;
    /// <summary>
    /// Tells the decode thread to dispose every decoder on its next cycle.
    /// </summary>
    private bool resetAllDecoders;
    /// <summary>
    /// Bumped on every full reset; the decode thread snapshots it per batch and publishes only if
    /// it is unchanged.
    /// </summary>
    private ulong globalEpoch;
    /// <summary>
    /// Receive flag under decodeLock, checked together with decodeStop, which is read without a
    /// lock.
    /// </summary>
    private bool decodeRunning;
    /// <summary>
    /// capturing and keyframeRequested are 0/1 ints so Volatile and Interlocked can be used on
    /// them.
    /// </summary>
    private int capturing;
    private int keyframeRequested;
    private bool disposed;

    // Lock order: stateLock strictly outside captureLock and decodeLock.
    //  - captureLock  guards the encoder instance and the outgoing push.
    //  - decodeLock   guards queues/codec hints/epochs and remote frame publication.
    private readonly object stateLock = new();
    private readonly object captureLock = new();
    private readonly object decodeLock = new();
    /// <summary>
    /// A key here marks a sender as active for publishing; the count is capped at maxRemoteSenders.
    /// </summary>
    private readonly Dictionary<string, Queue<QueuedEncodedVideo>> senderQueues = new(StringComparer.Ordinal);
    /// <summary>
    /// Per-sender counter bumped by PruneSenderLocked; it survives removal of the queue so
    /// in-flight frames from before a prune are rejected, and is cleared only in
    /// WipeDecodeStateLocked.
    /// </summary>
    private readonly Dictionary<string, ulong> senderEpochs = new(StringComparer.Ordinal);
    /// <summary>
    /// Per-sender codec hints; while empty, a local codec change resets every sender.
    /// </summary>
    private readonly Dictionary<string, CallVideoCodec> remoteSenderCodecs = new(StringComparer.Ordinal);
    /// <summary>
    /// Frames from these senders are dropped at enqueue and at publish.
    /// </summary>
    private readonly HashSet<string> disabledSenders = new(StringComparer.Ordinal);
    /// <summary>
    /// Senders whose decoder the decode thread must dispose; a new frame from the sender removes it
    /// again.
    /// </summary>
    private readonly HashSet<string> pruneDecoders = new(StringComparer.Ordinal);
    /// <summary>
    /// Starts at 1 and wraps back to 1, so 0 is never sent.
    /// </summary>
    private uint nextFrameId = 1u;
    /// <summary>
    /// 1 means stopped, which is the initial state; 0 only while receiving.
    /// </summary>
    private int decodeStop = 1;

    /// <summary>
    /// Adapts a push callback without a codec argument through WrapPushFrame, which discards the
    /// codec.
    /// </summary>
    public CallVideoBridge(
        ICallVideoCodecFactory codecFactory,
        ICallVideoCaptureIO captureIO,
        Func<uint, ulong, byte, bool, byte[]?, bool> pushFrame,
        RemoteVideoFrames? remoteFrames = null,
        Action? onRemoteFrameUpdated = null,
        int maxRemoteSenders = 6,
        CallVideoCodec initialCodec = CallVideoCodec.H264,
        string? activeConversationId = null)
        : this(
            codecFactory,
            captureIO,
            WrapPushFrame(pushFrame),
            remoteFrames,
            onRemoteFrameUpdated,
            maxRemoteSenders,
            initialCodec,
            activeConversationId)
    {
    }

    public CallVideoBridge(
        ICallVideoCodecFactory codecFactory,
        ICallVideoCaptureIO captureIO,
        Func<uint, ulong, byte, bool, CallVideoCodec, byte[]?, bool> pushFrame,
        RemoteVideoFrames? remoteFrames = null,
        Action? onRemoteFrameUpdated = null,
        int maxRemoteSenders = 6,
        CallVideoCodec initialCodec = CallVideoCodec.H264,
        string? activeConversationId = null)
    {
        ArgumentNullException.ThrowIfNull(codecFactory);
        ArgumentNullException.ThrowIfNull(captureIO);
        ArgumentNullException.ThrowIfNull(pushFrame);
        // Zero or negative sender limits throw ArgumentOutOfRangeException.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(maxRemoteSenders);
        this.codecFactory = codecFactory;
        this.captureIO = captureIO;
        this.pushFrame = pushFrame;
        // With no tile store supplied, one sized to maxRemoteSenders is created.
        this.remoteFrames = remoteFrames ?? new RemoteVideoFrames(maxRemoteSenders);
        this.onRemoteFrameUpdated = onRemoteFrameUpdated;
        this.maxRemoteSenders = maxRemoteSenders;
        // An empty id is stored as null, which MatchesConversation treats as accepting any
        // non-empty conversation id.
        this.activeConversationId = string.IsNullOrEmpty(activeConversationId) ? null : activeConversationId;
        // Seed every codec mirror from the initial codec.
        activeCodec = initialCodec;
        // The raw mirror takes the codec's byte value; codecGeneration starts at 0.
        activeCodecRaw = (byte)initialCodec;
        encoderCodec = initialCodec;
        decodeActiveCodec = initialCodec;
    }

    public RemoteVideoFrames RemoteFrames => remoteFrames;

    /// <summary>
    /// True between a successful StartReceiving and the next Stop.
    /// </summary>
    public bool IsRunning => Volatile.Read(ref decodeStop) == 0;
    public bool IsCapturing => Volatile.Read(ref capturing) != 0;
    /// <summary>
    /// Reads the volatile mirror, so no lock is taken.
    /// </summary>
    public CallVideoCodec Codec => (CallVideoCodec)Volatile.Read(ref activeCodecRaw);
    /// <summary>Current bridge-owned video codec generation for same-display reconciliation.</summary>
    internal ulong CodecGeneration => (ulong)Volatile.Read(ref codecGenerationRaw);
    public CallVideoCaptureResult? LastCaptureResult { get; private set; }
    /// <summary>
    /// Counts senders that have a queue, not tiles; takes decodeLock.
    /// </summary>
    public int ActiveRemoteSenderCount { get { lock (decodeLock) return senderQueues.Count; } }

    public CallVideoCodecCapabilities ProbeCodecCapabilities() =>
        codecFactory.ProbeCapabilities();
    /// <summary>
    /// Probes the Windows factory instance rather than the factory this bridge was built with.
    /// </summary>
    public static CallVideoCodecCapabilities ProbeHardwareCodecCapabilities() =>
        WindowsCallVideoCodecFactory.Instance.ProbeCapabilities();

    /// <summary>
    /// Returns true if receiving is already running or was started, and false once disposed.
    /// </summary>
    public bool StartReceiving()
    {
        lock (stateLock)
        {
            if (disposed) return false;
            // A live thread with decodeStop at 0 means this is a repeat call.
            if (decodeThread is not null && Volatile.Read(ref decodeStop) == 0) return true;
            // Clears any leftover capture, thread and tiles before a fresh start.
            StopLocked();
            // StopLocked lets go of stateLock while it joins the old thread, so a Dispose or a
            // start made meanwhile stands: no second decode thread is started.
            if (disposed) return false;
            if (decodeThread is not null) return true;
            lock (decodeLock)
            {
                // Drops queues, hints and disabled senders from any earlier session before the new
                // thread sees them.
                WipeDecodeStateLocked();
                decodeActiveCodec = activeCodec;
                decodeCodecGeneration = codecGeneration;
                decodeRunning = true;
            }
            // Cleared before the thread starts so the loop's first check sees the bridge running.
            Volatile.Write(ref decodeStop, 0);
            // A background thread does not keep the process alive.
            Thread worker = new(RunDecodeLoop) { IsBackground = true, Name = "valbera-call-video-dec" };
            decodeThread = worker;
            worker.Start();
            return true;
        }
    }

    /// <summary>
    /// Needs a running receive side; a repeat call while capturing returns the last result.
    /// </summary>
    public CallVideoCaptureResult StartCapture()
    {
        lock (stateLock)
        {
            if (disposed)
            {
                CallVideoCaptureResult disposedResult = new(
                    CallVideoCaptureStatus.Unavailable, "Bridge disposed.");
                LastCaptureResult = disposedResult;
                return disposedResult;
            }
            if (Volatile.Read(ref decodeStop) != 0)
            {
                CallVideoCaptureResult stopped = new(
                    CallVideoCaptureStatus.Unavailable, "Bridge not running.");
                LastCaptureResult = stopped;
                return stopped;
            }
            if (Volatile.Read(ref capturing) != 0)
                return LastCaptureResult ?? new CallVideoCaptureResult(
                    CallVideoCaptureStatus.Started, null);

            // Codec and generation are read together under stateLock so the encoder's tags match
            // the mirrors the capture callback checks.
            CallVideoCodec codecForEncoder = activeCodec;
            ulong generationForEncoder = codecGeneration;
            ICallVideoEncoder createdEncoder;
            try
            {
                // Created before captureLock is taken; a throwing factory leaves capture off and
                // records the exception message.
                createdEncoder = codecFactory.CreateEncoder(codecForEncoder);
            }
            catch (Exception ex)
            {
                CallVideoCaptureResult failed = new(
                    CallVideoCaptureStatus.Unavailable, ex.Message);
                LastCaptureResult = failed;
                return failed;
            }
            lock (captureLock)
            {
                // Any earlier encoder is disposed before it is replaced.
                SafeDisposeEncoder(encoder);
                encoder = createdEncoder;
                encoderCodec = codecForEncoder;
                encoderCodecGeneration = generationForEncoder;
                // Frame ids restart at 1 for each new encoder.
                nextFrameId = 1u;
            }
            // The first encoded frame is forced to be a keyframe; capturing is set before
            // captureIO.Start so frames delivered during Start are not dropped.
            Interlocked.Exchange(ref keyframeRequested, 1);
            Volatile.Write(ref capturing, 1);
            CallVideoCaptureResult captureResult;
            try
            {
                captureResult = captureIO.Start(OnCapturedBgraFrame);
            }
            catch (UnauthorizedAccessException)
            {
                captureResult = new CallVideoCaptureResult(
                    CallVideoCaptureStatus.PermissionDenied, "Camera access was denied.");
            }
            catch (Exception ex)
            {
                captureResult = new CallVideoCaptureResult(
                    CallVideoCaptureStatus.Unavailable, ex.Message);
            }

            LastCaptureResult = captureResult;
            // On failure, capture state is rolled back, the IO stopped and the new encoder
            // disposed, while the result stays in LastCaptureResult.
            if (!captureResult.IsCapturing)
            {
                Volatile.Write(ref capturing, 0);
                Interlocked.Exchange(ref keyframeRequested, 0);
                try { captureIO.Stop(); }
                catch (Exception) { }
                lock (captureLock)
                {
                    SafeDisposeEncoder(encoder);
                    encoder = null;
                }
            }
            return captureResult;
        }
    }

    /// <summary>
    /// Allowed while not receiving; the chosen codec is then used by the next StartCapture or
    /// StartReceiving.
    /// </summary>
    public bool SetCodec(CallVideoCodec newCodec) => SetCodecCore(newCodec, requireRunning: false);
    /// <summary>
    /// Ignored while stopped or for other conversations.
    /// </summary>
    public void OnActiveVideoCodecChanged(string conversationId, FfiVideoCodec codec)
    {
        if (Volatile.Read(ref decodeStop) != 0 || !MatchesConversation(conversationId)) return;
        SetCodecCore(codec.ToCallVideoCodec(), requireRunning: true);
    }
    /// <summary>
    /// A null or empty incoming id never matches; with no bound conversation, any non-empty id
    /// matches.
    /// </summary>
    private bool MatchesConversation(string? conversationId) =>
        !string.IsNullOrEmpty(conversationId)
        && (activeConversationId is null
            || string.Equals(activeConversationId, conversationId, StringComparison.Ordinal));
    /// <summary>
    /// Returns false if disposed, if stopped while requireRunning is set, or if a replacement
    /// encoder cannot be built; otherwise true, with no generation bump when the codec is
    /// unchanged.
    /// </summary>
    private bool SetCodecCore(CallVideoCodec newCodec, bool requireRunning)
    {
        bool changed = false;
        lock (stateLock)
        {
            if (disposed || requireRunning && Volatile.Read(ref decodeStop) != 0)
                return false;
            if (newCodec == activeCodec) return true;

            ICallVideoEncoder? replacementEncoder = null;
            if (Volatile.Read(ref capturing) != 0)
            {
                try
                {
                    // Built before any state changes, so a failure leaves the old codec fully in
                    // place.
                    replacementEncoder = codecFactory.CreateEncoder(newCodec);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // Wraps from ulong.MaxValue to 0 instead of throwing.
            ulong nextGeneration = unchecked(codecGeneration + 1UL);
            activeCodec = newCodec;
            codecGeneration = nextGeneration;
            // Between these writes and the encoder update below, the capture callback sees a
            // generation mismatch and skips frames instead of encoding them with the old encoder.
            Volatile.Write(ref activeCodecRaw, (int)newCodec);
            Volatile.Write(ref codecGenerationRaw, (long)nextGeneration);
            lock (captureLock)
            {
                // When not capturing, only the tags change; StartCapture later builds an encoder
                // for activeCodec.
                if (replacementEncoder is not null)
                {
                    SafeDisposeEncoder(encoder);
                    encoder = replacementEncoder;
                }
                encoderCodec = newCodec;
                encoderCodecGeneration = nextGeneration;
                // Each codec switch starts the outgoing stream with a keyframe.
                Interlocked.Exchange(ref keyframeRequested, 1);
            }
            lock (decodeLock)
            {
                decodeActiveCodec = newCodec;
                decodeCodecGeneration = nextGeneration;
                if (remoteSenderCodecs.Count == 0)
                {
                    // Without per-sender hints every queued frame and decoder
                    // belongs to the old codec: drop them all.
                    globalEpoch++;
                    foreach (Queue<QueuedEncodedVideo> queue in senderQueues.Values)
                        ZeroQueue(queue);
                    senderQueues.Clear();
                    pruneDecoders.Clear();
                    // Set because pruneDecoders was just cleared, so the decode thread disposes
                    // every decoder anyway.
                    resetAllDecoders = true;
                    changed = remoteFrames.Clear();
                }
                else
                {
                    // With hints present, only senders without a hint are pruned, since hinted
                    // senders keep their own codec.
                    List<string>? stale = null;
                    foreach (string senderId in senderQueues.Keys)
                    {
                        if (!remoteSenderCodecs.ContainsKey(senderId))
                            (stale ??= []).Add(senderId);
                    }
                    if (stale is not null)
                    {
                        foreach (string senderId in stale)
                            if (PruneSenderLocked(senderId)) changed = true;
                    }
                }
                // Wakes the decode thread to act on the reset or the prunes.
                Monitor.PulseAll(decodeLock);
            }
        }
        // The update callback runs after every lock is released.
        if (changed) onRemoteFrameUpdated?.Invoke();
        return true;
    }

    public void StopCapture()
    {
        lock (stateLock) StopCaptureLocked();
    }

    public void RequestKeyframe()
    {
        // Consumed by the next captured frame, which forces a keyframe.
        Interlocked.Exchange(ref keyframeRequested, 1);
    }

    public void OnKeyframeRequested()
    {
        Interlocked.Exchange(ref keyframeRequested, 1);
    }

    public void OnEnded()
    {
        // Converged stop on both edges; without this the bridge can strand
        // remote tiles after the peer hangs up.
        Stop();
    }

    public void Stop()
    {
        bool changedRemote;
        lock (stateLock)
        {
            changedRemote = StopLocked();
        }
        // The update callback runs after stateLock is released.
        if (changedRemote) onRemoteFrameUpdated?.Invoke();
    }

    public void Dispose()
    {
        lock (stateLock)
        {
            // Marked first so concurrent starts refuse; a second Dispose returns at once.
            if (disposed) return;
            disposed = true;
        }
        Stop();
        // The capture IO is disposed only after capture and decoding have stopped; its errors are
        // ignored.
        try { captureIO.Dispose(); }
        catch (Exception) { }
    }

    private void StopCaptureLocked()
    {
        // Clearing capturing first makes the capture callback bail before the encoder is disposed
        // under captureLock.
        Volatile.Write(ref capturing, 0);
        Interlocked.Exchange(ref keyframeRequested, 0);
        try { captureIO.Stop(); }
        catch (Exception) { }
        lock (captureLock)
        {
            SafeDisposeEncoder(encoder);
            encoder = null;
        }
    }

    /// <summary>
    /// Returns whether tiles were cleared, so the caller can notify outside stateLock.
    /// </summary>
    private bool StopLocked()
    {
        StopCaptureLocked();
        // decodeStop is set before decodeRunning is cleared; PulseAll wakes the loop's Wait so it
        // sees the stop and returns.
        Volatile.Write(ref decodeStop, 1);
        lock (decodeLock)
        {
            decodeRunning = false;
            globalEpoch++;
            Monitor.PulseAll(decodeLock);
        }
        Thread? worker = decodeThread;
        decodeThread = null;
        // Joining the current thread would never return, so the join is skipped when Stop runs on
        // the decode thread itself.
        if (worker is not null && worker != Thread.CurrentThread)
        {
            // stateLock is released for the join, since the update callback may need it.
            Monitor.Exit(stateLock);
            try { worker.Join(); }
            finally { Monitor.Enter(stateLock); }
            // A restart during the join owns the decode state now.
            if (decodeThread is not null) return false;
        }
        bool changedRemote;
        lock (decodeLock)
        {
            // The wipe and tile clear happen after the thread has finished, so nothing it
            // publishes survives.
            WipeDecodeStateLocked();
            changedRemote = remoteFrames.Clear();
        }
        return changedRemote;
    }

    // Capture adapters invoke this from their frame callback; encoding and the
    // push happen synchronously under captureLock.
    private void OnCapturedBgraFrame(
        ReadOnlySpan<byte> bgra,
        int width,
        int height,
        int stride,
        ulong timestampMs)
    {
        // A cheap lock-free check; it is repeated under captureLock because Stop may run in
        // between.
        if (Volatile.Read(ref decodeStop) != 0 ||
            Volatile.Read(ref capturing) == 0 ||
            bgra.IsEmpty)
            return;
        lock (captureLock)
        {
            if (Volatile.Read(ref decodeStop) != 0 ||
                Volatile.Read(ref capturing) == 0 ||
                encoder is null)
                return;
            ICallVideoEncoder activeEncoder = encoder;
            CallVideoCodec codecForFrame = encoderCodec;
            // An encoder tagged with an older generation is skipped without touching the keyframe
            // request.
            if ((long)encoderCodecGeneration != Volatile.Read(ref codecGenerationRaw))
                return;
            // Exchange claims the request so one attempt forces the keyframe; the failure paths
            // below put it back.
            bool requestedForThisAttempt =
                Interlocked.Exchange(ref keyframeRequested, 0) != 0;
            bool encoded;
            EncodedVideoAccessUnit accessUnit;
            try
            {
                encoded = activeEncoder.TryEncode(
                    codecForFrame, bgra, width, height, stride, timestampMs,
                    forceKeyframe: requestedForThisAttempt,
                    out accessUnit);
            }
            catch (Exception)
            {
                if (requestedForThisAttempt)
                    Interlocked.Exchange(ref keyframeRequested, 1);
                return;
            }
            // A failed encode, empty output or a codec other than the one requested counts as
            // failure; any output bytes are zeroed.
            if (!encoded || accessUnit.Data is null ||
                accessUnit.Data.Length == 0 ||
                accessUnit.Codec != codecForFrame)
            {
                if (accessUnit.Data is not null)
                    CallVideoMemory.Zero(accessUnit.Data.AsSpan());
                if (requestedForThisAttempt)
                    Interlocked.Exchange(ref keyframeRequested, 1);
                return;
            }
            try
            {
                // Oversized access units are skipped; a lost keyframe is requested again.
                if (accessUnit.Data.Length > 294_000)
                {
                    if (accessUnit.IsKeyframe || requestedForThisAttempt)
                        Interlocked.Exchange(ref keyframeRequested, 1);
                    return;
                }
                uint frameId = nextFrameId;
                // Wraps to 1: after 4294967295 the next id is 1.
                nextFrameId = nextFrameId == uint.MaxValue ? 1u : nextFrameId + 1u;
                bool pushed = false;
                try
                {
                    // Layer id 1 is always sent; an exception from pushFrame counts as not pushed.
                    pushed = pushFrame(
                        frameId, timestampMs, 1, accessUnit.IsKeyframe,
                        accessUnit.Codec, accessUnit.Data);
                }
                catch (Exception) { }
                // Only a lost keyframe re-arms the request; lost delta frames do not.
                if (!pushed && accessUnit.IsKeyframe)
                    Interlocked.Exchange(ref keyframeRequested, 1);
            }
            finally
            {
                // Zeroed after the push whatever the outcome, so pushFrame sees valid bytes only
                // during the call.
                CallVideoMemory.Zero(accessUnit.Data.AsSpan());
            }
        }
    }

    /// <summary>
    /// Null is tolerated and exceptions are swallowed so teardown always continues.
    /// </summary>
    private static void SafeDisposeEncoder(ICallVideoEncoder? activeEncoder)
    {
        if (activeEncoder is null) return;
        try
        {
            activeEncoder.Reset();
            activeEncoder.Dispose();
        }
        catch (Exception) { }
    }
    private static Func<uint, ulong, byte, bool, CallVideoCodec, byte[]?, bool> WrapPushFrame(
        Func<uint, ulong, byte, bool, byte[]?, bool> pushFrame)
    {
        ArgumentNullException.ThrowIfNull(pushFrame);
        return (frameId, timestampMs, layerId, isKeyframe, _, data) =>
            pushFrame(frameId, timestampMs, layerId, isKeyframe, data);
    }

    /// <summary>
    /// Takes decodeLock through ActiveRemoteSenderCount.
    /// </summary>
    public override string ToString() =>
        $"CallVideoBridge(running={IsRunning}, capturing={IsCapturing}, codec={Codec}, remoteSenders={ActiveRemoteSenderCount}, tiles={remoteFrames.Count})";

    public void OnRemoteVideoCodecChanged(string conversationId, string userId, FfiVideoCodec codec)
    {
        // Ignored while stopped or for other conversations.
        if (Volatile.Read(ref decodeStop) != 0 || !MatchesConversation(conversationId)) return;
        SetRemoteCodec(userId, codec.ToCallVideoCodec());
    }
    /// <summary>
    /// Records a per-sender codec hint. A changed hint drops that sender's queued
    /// frames, decoder and tile so decoding resumes with the new codec.
    /// </summary>
    public void SetRemoteCodec(string userId, CallVideoCodec codec)
    {
        // Empty ids are ignored, as is any call while not receiving.
        if (string.IsNullOrEmpty(userId)) return;
        bool changedRemote = false;
        lock (decodeLock)
        {
            if (!decodeRunning || Volatile.Read(ref decodeStop) != 0) return;
            bool known = remoteSenderCodecs.TryGetValue(userId, out CallVideoCodec old);
            // An unchanged hint does nothing.
            if (known && old == codec)
                return;
            remoteSenderCodecs[userId] = codec;
            // A first hint for a sender with no queue is only recorded; otherwise the sender is
            // pruned so old-codec frames and its decoder go.
            if (known || senderQueues.ContainsKey(userId))
            {
                changedRemote = PruneSenderLocked(userId);
                Monitor.Pulse(decodeLock);
            }
        }
        // Re-notify after the lock so a tile showing superseded-codec art re-syncs.
        if (changedRemote) onRemoteFrameUpdated?.Invoke();
    }

    internal CallVideoCodec? RemoteCodecFor(string userId)
    {
        // Returns null for empty or unknown users.
        if (string.IsNullOrEmpty(userId)) return null;
        lock (decodeLock)
            return remoteSenderCodecs.TryGetValue(userId, out var codec) ? codec : (CallVideoCodec?)null;
    }

    public void OnVideoFrame(
        string userId,
        uint frameId,
        ulong timestampMs,
        byte layerId,
        bool isKeyframe,
        byte[]? data)
    {
        // With no explicit codec, the codec is resolved at enqueue from a hint or the decode-side
        // codec.
        EnqueueVideoFrame(
            userId,
            frameId,
            timestampMs,
            layerId,
            isKeyframe,
            explicitCodec: null,
            data);
    }

    public void OnVideoFrame(
        string userId,
        uint frameId,
        ulong timestampMs,
        byte layerId,
        bool isKeyframe,
        CallVideoCodec codec,
        byte[]? data)
    {
        // An explicit codec takes precedence over any hint.
        EnqueueVideoFrame(
            userId,
            frameId,
            timestampMs,
            layerId,
            isKeyframe,
            codec,
            data);
    }

    /// <summary>
    /// A null state drops every remote queue, hint, disabled mark and tile; otherwise each listed
    /// remote is enabled or disabled and pruned.
    /// </summary>
    public void OnMediaStateChanged(FfiCallMediaState? state)
    {
        bool clearedRemote = false;
        lock (decodeLock)
        {
            if (state is null)
            {
                // Bumps the global epoch rather than per-sender epochs, so every in-flight decode
                // is rejected.
                globalEpoch++;
                foreach (var (userId, queue) in senderQueues)
                { ZeroQueue(queue); pruneDecoders.Add(userId); }
                senderQueues.Clear();
                remoteSenderCodecs.Clear();
                disabledSenders.Clear();
                clearedRemote = remoteFrames.Clear();
            }
            else
            {
                foreach (var remote in state.RemoteMedia)
                {
                    if (string.IsNullOrEmpty(remote.UserId)) continue;
                    // Re-enabling only lifts the drop; the next frame from that sender restarts
                    // its queue.
                    if (remote.VideoEnabled)
                    {
                        disabledSenders.Remove(remote.UserId);
                        continue;
                    }
                    disabledSenders.Add(remote.UserId);
                    if (PruneSenderLocked(remote.UserId)) clearedRemote = true;
                }
            }
            // Pulses only when decoders are waiting for disposal.
            if (pruneDecoders.Count > 0)
                Monitor.Pulse(decodeLock);
        }
        if (clearedRemote) onRemoteFrameUpdated?.Invoke();
    }

    /// <summary>
    /// Builds the remote roster without the local participant or empty ids, then trims queues,
    /// disabled marks, hints and tiles to it.
    /// </summary>
    public void OnParticipantsChanged(IReadOnlyList<LiveParticipant> participants)
    {
        HashSet<string> activeRemotes = new(StringComparer.Ordinal);
        for (int index = 0; index < participants.Count; index++)
        {
            LiveParticipant participant = participants[index];
            if (!participant.IsMe && !string.IsNullOrEmpty(participant.UserId)) activeRemotes.Add(participant.UserId);
        }

        bool clearedRemote = false;
        lock (decodeLock)
        {
            List<string>? stale = null; List<string>? staleCodecs = null;
            foreach (string senderId in senderQueues.Keys)
            {
                if (!activeRemotes.Contains(senderId))
                { (stale ??= []).Add(senderId); }
            }
            if (stale is not null)
            {
                foreach (string senderId in stale)
                    if (PruneSenderLocked(senderId)) clearedRemote = true;
            }
            // Drop every retained identity absent from the current roster.
            disabledSenders.RemoveWhere(id => !activeRemotes.Contains(id));
            foreach (string senderId in remoteSenderCodecs.Keys)
                if (!activeRemotes.Contains(senderId)) (staleCodecs ??= []).Add(senderId);
            if (staleCodecs is not null) foreach (string senderId in staleCodecs) remoteSenderCodecs.Remove(senderId);
            // RetainOnly also removes tiles of senders that no longer have a queue.
            if (remoteFrames.RetainOnly(activeRemotes)) clearedRemote = true;
            if (pruneDecoders.Count > 0) Monitor.Pulse(decodeLock);
        }
        if (clearedRemote) onRemoteFrameUpdated?.Invoke();
    }

    /// <summary>
    /// The hint is removed before the prune; the pulse is unconditional.
    /// </summary>
    public void RemoveRemoteSender(string userId)
    {
        if (string.IsNullOrEmpty(userId)) return;
        bool clearedRemote;
        lock (decodeLock)
        {
            remoteSenderCodecs.Remove(userId);
            clearedRemote = PruneSenderLocked(userId);
            Monitor.Pulse(decodeLock);
        }
        if (clearedRemote) onRemoteFrameUpdated?.Invoke();
    }

    // Bounded per-sender FIFO; decode/present run strictly on the decode thread.
    private void EnqueueVideoFrame(
        string userId,
        uint frameId,
        ulong timestampMs,
        byte layerId,
        bool isKeyframe,
        CallVideoCodec? explicitCodec,
        byte[]? data)
    {
        // Rejects frames while stopped, with no user, or with an empty or over-294,400-byte
        // payload; a non-null buffer is zeroed even when rejected.
        if (Volatile.Read(ref decodeStop) != 0 ||
            string.IsNullOrEmpty(userId) ||
            data is null ||
            data.Length == 0 ||
            data.Length > 294_400)
        {
            if (data is not null) CallVideoMemory.Zero(data.AsSpan());
            return;
        }
        // The upcall buffer is copied and wiped before the queue admits the copy.
        byte[] payload = new byte[data.Length];
        // The copy is taken before the upcall buffer is wiped, so the queue owns the only copy.
        data.AsSpan().CopyTo(payload);
        CallVideoMemory.Zero(data.AsSpan());
        lock (decodeLock)
        {
            // Rechecked under decodeLock; frames from disabled senders are wiped and dropped.
            if (!decodeRunning || Volatile.Read(ref decodeStop) != 0 ||
                disabledSenders.Contains(userId))
            { CallVideoMemory.Zero(payload.AsSpan()); return; }
            if (!senderQueues.TryGetValue(userId, out Queue<QueuedEncodedVideo>? queue))
            {
                // With maxRemoteSenders at 6, a seventh distinct sender's frames are dropped until
                // one of the six is pruned.
                if (senderQueues.Count >= maxRemoteSenders)
                { CallVideoMemory.Zero(payload.AsSpan()); return; }
                queue = new Queue<QueuedEncodedVideo>(InboundQueueCapacity);
                senderQueues[userId] = queue;
            }
            // Oldest frames give way so the queue stays bounded.
            while (queue.Count >= InboundQueueCapacity)
                CallVideoMemory.Zero(queue.Dequeue().Payload.AsSpan());
            // The codec comes from the explicit argument, then the sender's hint, then the
            // decode-side codec; the fallback flag tells the publish check to compare generations.
            CallVideoCodec codec;
            bool usesActiveCodecFallback;
            if (explicitCodec.HasValue)
            {
                codec = explicitCodec.Value;
                usesActiveCodecFallback = false;
            }
            else if (remoteSenderCodecs.TryGetValue(userId, out CallVideoCodec hinted))
            {
                codec = hinted;
                usesActiveCodecFallback = false;
            }
            else
            {
                codec = decodeActiveCodec;
                usesActiveCodecFallback = true;
            }
            // Tagged with the current decode generation so a later codec switch can reject it.
            queue.Enqueue(new QueuedEncodedVideo(
                timestampMs, codec, decodeCodecGeneration, usesActiveCodecFallback, payload));
            // A new frame withdraws a pending prune so the publish check does not discard it; a
            // decoder for the wrong codec is still replaced in the loop.
            pruneDecoders.Remove(userId);
            Monitor.Pulse(decodeLock);
        }
    }

    // Decode thread: the sole owner of decoders and pixel output; wakes on work.
    // Takes at most one payload per sender per cycle so one sender's backlog
    // cannot stall the others.
    private void RunDecodeLoop()
    {
        // Owned only by this thread, so it is used without a lock.
        Dictionary<string, ICallVideoDecoder> decoders = new(StringComparer.Ordinal);
        // Each entry carries the global and sender epochs read when it was dequeued.
        List<(string UserId, QueuedEncodedVideo Frame, ulong Epoch, ulong SenderEpoch)> batch = new(maxRemoteSenders);
        List<string> prune = new(maxRemoteSenders);
        // Reused across frames; the decoder may grow it through the ref argument.
        byte[] bgra = Array.Empty<byte>();
        try
        {
            while (true)
            {
                batch.Clear();
                prune.Clear();
                bool resetAll = false;
                lock (decodeLock)
                {
                    // The loop rechecks after each wake, so spurious wakeups are harmless.
                    while (decodeRunning && Volatile.Read(ref decodeStop) == 0 && !HasDecodeWorkLocked())
                        Monitor.Wait(decodeLock);
                    // Returning runs the outer finally, which wipes buffers and disposes decoders.
                    if (!decodeRunning || Volatile.Read(ref decodeStop) != 0) return;
                    if (resetAllDecoders)
                    {
                        resetAll = true;
                        resetAllDecoders = false;
                    }
                    // Names are copied out so decoders are disposed outside the lock.
                    foreach (string senderId in pruneDecoders) prune.Add(senderId);
                    pruneDecoders.Clear();
                    ulong epoch = globalEpoch;
                    foreach (var (senderId, queue) in senderQueues)
                    {
                        if (queue.Count > 0)
                            batch.Add((senderId, queue.Dequeue(), epoch, senderEpochs.GetValueOrDefault(senderId)));
                    }
                }

                // A full reset also covers the individual prune list.
                if (resetAll)
                {
                    foreach (ICallVideoDecoder staleDecoder in decoders.Values) SafeDisposeDecoder(staleDecoder);
                    decoders.Clear();
                }
                else
                {
                    for (int index = 0; index < prune.Count; index++)
                    {
                        if (decoders.Remove(prune[index], out ICallVideoDecoder? removed))
                            SafeDisposeDecoder(removed);
                    }
                }

                for (int index = 0; index < batch.Count; index++)
                {
                    var (senderId, frame, epoch, senderEpoch) = batch[index];
                    try
                    {
                        // After a stop, the rest of the batch is skipped, though the finally still
                        // zeroes each payload.
                        if (Volatile.Read(ref decodeStop) != 0) continue;
                        // A decoder for another codec is disposed and replaced.
                        if (decoders.TryGetValue(senderId, out ICallVideoDecoder? decoder) &&
                            decoder.Codec != frame.Codec)
                        {
                            decoders.Remove(senderId);
                            SafeDisposeDecoder(decoder);
                            decoder = null;
                        }
                        if (decoder is null)
                        {
                            // With the decoder cap reached, the frame is dropped.
                            if (decoders.Count >= maxRemoteSenders) continue;
                            try
                            {
                                decoder = codecFactory.CreateDecoder(frame.Codec);
                            }
                            catch (Exception)
                            {
                                // A factory failure drops only this frame; the next one retries.
                                continue;
                            }
                            decoders[senderId] = decoder;
                        }
                        bool decoded;
                        int width = 0, height = 0, length = 0;
                        try
                        {
                            decoded = decoder.TryDecode(
                                frame.Codec, frame.Payload, frame.TimestampMs,
                                out width, out height, ref bgra, out length);
                        }
                        catch (Exception)
                        {
                            // A decoder that throws is discarded, and the sender's next frame
                            // creates a new one.
                            decoders.Remove(senderId);
                            SafeDisposeDecoder(decoder);
                            decoded = false;
                        }
                        // The reported length must fit inside the pixel buffer.
                        if (!decoded || length <= 0 || length > bgra.Length) continue;

                        bool published = false;
                        lock (decodeLock)
                        {
                            // Publish only if nothing superseded this frame while it decoded.
                            bool codecCurrent = frame.UsesActiveCodecFallback
                                ? decodeCodecGeneration == frame.CodecGeneration && !remoteSenderCodecs.ContainsKey(senderId)
                                : !remoteSenderCodecs.TryGetValue(senderId, out CallVideoCodec hinted) || hinted == frame.Codec;
                            // Any stop, reset, prune, disable or removal since the dequeue blocks
                            // publishing.
                            if (decodeRunning && Volatile.Read(ref decodeStop) == 0 && globalEpoch == epoch &&
                                codecCurrent &&
                                senderEpochs.GetValueOrDefault(senderId) == senderEpoch &&
                                !resetAllDecoders &&
                                !pruneDecoders.Contains(senderId) &&
                                !disabledSenders.Contains(senderId) &&
                                senderQueues.ContainsKey(senderId))
                            {
                                // Insert reports whether a tile was stored.
                                published = remoteFrames.Insert(
                                    senderId, bgra.AsSpan(0, length), width, height, frame.TimestampMs);
                            }
                        }
                        // The update callback runs outside decodeLock.
                        if (published) onRemoteFrameUpdated?.Invoke();
                    }
                    finally
                    {
                        // Both the payload and the whole pixel buffer are zeroed after every
                        // frame, decoded or not.
                        CallVideoMemory.Zero(frame.Payload.AsSpan());
                        CallVideoMemory.Zero(bgra.AsSpan());
                    }
                }
            }
        }
        finally
        {
            // On exit, payloads still held in the batch are wiped before decoders are disposed.
            for (int index = 0; index < batch.Count; index++)
                CallVideoMemory.Zero(batch[index].Frame.Payload.AsSpan());
            batch.Clear();
            CallVideoMemory.Zero(bgra.AsSpan());
            foreach (ICallVideoDecoder remaining in decoders.Values) SafeDisposeDecoder(remaining);
            decoders.Clear();
        }
    }

    private bool HasDecodeWorkLocked()
    {
        // Pending resets or prunes count as work even when every queue is empty.
        if (resetAllDecoders || pruneDecoders.Count > 0) return true;
        foreach (Queue<QueuedEncodedVideo> queue in senderQueues.Values)
        {
            if (queue.Count > 0) return true;
        }
        return false;
    }

    // Drops the sender's queue, schedules its decoder for disposal and bumps
    // its epoch so an in-flight decode cannot publish.
    private bool PruneSenderLocked(string userId)
    {
        // Works for senders with no queue as well; returns whether a tile was removed.
        if (senderQueues.Remove(userId, out Queue<QueuedEncodedVideo>? queue))
            ZeroQueue(queue);
        pruneDecoders.Add(userId);
        // A sender never seen before moves from epoch 0 to 1.
        senderEpochs[userId] = senderEpochs.GetValueOrDefault(userId) + 1UL;
        return remoteFrames.Remove(userId);
    }

    // Full-stream reset; caller holds decodeLock.
    private void WipeDecodeStateLocked()
    {
        // The epoch bump rejects in-flight decodes; per-sender epochs restart at 0 afterwards.
        globalEpoch++;
        foreach (Queue<QueuedEncodedVideo> queue in senderQueues.Values)
            ZeroQueue(queue);
        senderQueues.Clear();
        senderEpochs.Clear();
        remoteSenderCodecs.Clear();
        disabledSenders.Clear();
        pruneDecoders.Clear();
        // The reset flag is dropped here since the caller resets the decode thread's state.
        resetAllDecoders = false;
    }

    private static void ZeroQueue(Queue<QueuedEncodedVideo> queue)
    {
        // Every dequeued payload is wiped before it is released.
        while (queue.Count > 0)
            CallVideoMemory.Zero(queue.Dequeue().Payload.AsSpan());
    }

    private static void SafeDisposeDecoder(ICallVideoDecoder decoder)
    {
        try
        {
            // Exceptions are swallowed so the decode loop and its teardown go on.
            decoder.Reset();
            decoder.Dispose();
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Queue entry holding the resolved codec, the generation it was queued under, and whether that
    /// codec came from the decode-side fallback.
    /// </summary>
    private readonly record struct QueuedEncodedVideo(
        ulong TimestampMs,
        CallVideoCodec Codec,
        ulong CodecGeneration,
        bool UsesActiveCodecFallback,
        byte[] Payload);
}

/*
 * Keeps the in-memory state of one live chat or call for a UI and drives it through an
 * ILiveChatControl core: starting, joining, rejoining and transferring sessions, applying core
 * events, running ring and reconnect countdowns, and tracking invites, sibling sessions and call
 * audio/video bridges. Every entry path sets IsStarting or TransferringConversationId, installs a
 * SessionEntryBuffer so events that arrive while the core call is awaited are staged rather than
 * applied, and then goes through FinishSessionEntryAsync into EnterSession. lifecycleEpoch is
 * captured before each await; WipeRam and a session end bump it, so continuations that resume
 * afterwards see IsStale and drop their results. Per-conversation counters play the same role for
 * invite and sibling refreshes. Changed is raised synchronously after each visible change, and
 * WipeRam returns everything to the idle state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

internal sealed partial class LiveChatSession : IDisposable
{
    /// <summary>
    /// Last known call media snapshot for the active conversation, taken from ReadCallMediaState or
    /// merged through LiveCallMedia helpers; null when there is no session or the core reports
    /// nothing for this conversation.
    /// </summary>
    public FfiCallMediaState? CallMediaState { get; private set; }
    /// <summary>
    /// Result of starting the audio bridge in AttachCallAudio; DetachCallAudio resets it to null.
    /// </summary>
    public CallAudioStartResult? CallAudioStatus { get; private set; }
    /// <summary>
    /// Result of the most recent capture start, or Unavailable when the video IO or bridge could
    /// not be attached; reset to null whenever capture is stopped or video is detached.
    /// </summary>
    public CallVideoCaptureResult? CallVideoStatus { get; private set; }

    /// <summary>
    /// The video bridge receives this collection and fills it; DetachCallVideo clears it.
    /// </summary>
    public RemoteVideoFrames RemoteVideoFrames { get; } = new(6);
    /// <summary>
    /// Raised through NotifyVideoFramesChanged, which the video bridge gets as its callback, and by
    /// DetachCallVideo when clearing removed frames.
    /// </summary>
    public event Action? VideoFramesChanged;

    internal CallAudioBridge? ActiveCallAudioBridge => callAudioBridge;
    internal CallVideoBridge? ActiveCallVideoBridge => callVideoBridge;

    /// <summary>
    /// Both flags read false when there is no media snapshot.
    /// </summary>
    public bool LocalAudioMuted => CallMediaState?.LocalAudioMuted == true;
    public bool LocalVideoEnabled => CallMediaState?.LocalVideoEnabled == true;

    /// <summary>
    /// Tells the core first, then merges the requested value with a fresh core read through
    /// LiveCallMedia.ApplyLocalMuted. Returns false without touching state when disposed, ending or
    /// without a session, and false with Error set when the core throws.
    /// </summary>
    public bool SetCallMuted(bool muted)
    {
        if (disposed || IsEnding) return false;
        var session = Session;
        if (session is null) return false;
        // A previous error is cleared up front, so a successful call leaves no stale message.
        Error = null;
        try
        {
            control.SetCallMuted(muted);
            var read = ReadCallMediaState(session.ConversationId);
            CallMediaState = LiveCallMedia.ApplyLocalMuted(CallMediaState, session.ConversationId, muted, read);
            // The bridge follows the merged LocalAudioMuted rather than the raw argument, so
            // bridge and CallMediaState stay consistent.
            callAudioBridge?.SetMuted(LocalAudioMuted);
            Changed?.Invoke();
            return true;
        }
        catch (Exception ex)
        {
            Error = ErrorText.For(ex);
            Changed?.Invoke();
            return false;
        }
    }

    /// <summary>
    /// Turning video off stops local capture before the core is told. Turning it on starts capture
    /// before the core is told, so the core is never switched on while capture failed. A capture
    /// failure rolls the core and the snapshot back to off and returns false with no Error; the
    /// reason stays in CallVideoStatus.
    /// </summary>
    public bool SetCallVideoEnabled(bool enabled)
    {
        if (disposed || IsEnding) return false;
        var session = Session;
        if (session is null) return false;
        Error = null;
        if (!enabled)
        {
            // Capture stays stopped even if the core call below throws.
            callVideoBridge?.StopCapture();
            CallVideoStatus = null;
            try
            {
                control.SetCallVideoEnabled(false);
                var read = ReadCallMediaState(session.ConversationId);
                CallMediaState = LiveCallMedia.ApplyLocalVideoEnabled(CallMediaState, session.ConversationId, false, read);
                Changed?.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                Error = ErrorText.For(ex);
                Changed?.Invoke();
                return false;
            }
        }

        // Without a bridge (no video factories, or attaching failed), capture is skipped and the
        // core is still switched on.
        var bridge = callVideoBridge;
        if (bridge is not null)
        {
            var status = bridge.StartCapture();
            CallVideoStatus = status;
            if (!status.IsCapturing) {
                // Rollback is best effort: a core failure here is ignored, and local state is
                // forced off regardless.
                try { control.SetCallVideoEnabled(false); } catch (Exception) { }
                var rolledBack = LiveCallMedia.ApplyLocalVideoEnabled(CallMediaState, session.ConversationId, false, ReadCallMediaState(session.ConversationId));
                // If the merge still reports video on (for example because the core read
                // disagrees), the flag is forced false so the UI matches the failed capture.
                CallMediaState = rolledBack.LocalVideoEnabled ? rolledBack with { LocalVideoEnabled = false } : rolledBack;
                Changed?.Invoke();
                return false;
            }
        }
        try
        {
            // Clears the audio-only mask, so later refreshes and media events report
            // LocalVideoEnabled as the core has it.
            forceLocalVideoOff = false;
            control.SetCallVideoEnabled(true);
            var read = ReadCallMediaState(session.ConversationId);
            CallMediaState = LiveCallMedia.ApplyLocalVideoEnabled(CallMediaState, session.ConversationId, true, read);
            // Once the core and capture both have video on, the bridge is asked for a keyframe.
            callVideoBridge?.RequestKeyframe();
            Changed?.Invoke();
            return true;
        }
        catch (Exception ex)
        {
            // Capture may already be running at this point, so it is stopped to match the core,
            // which did not accept the change.
            callVideoBridge?.StopCapture();
            CallVideoStatus = null;
            Error = ErrorText.For(ex);
            Changed?.Invoke();
            return false;
        }
    }
    /// <summary>
    /// Starting value in seconds of the originator's ringing countdown; TickTimers only counts it
    /// down to 0 and does not end anything itself.
    /// </summary>
    public const int RingDurationSeconds = 120;

    /// <summary>
    /// Starting value of the reconnect countdown. FormatCountdown also uses it as the number of
    /// seconds in a minute.
    /// </summary>
    public const int GraceDurationSeconds = 60;

    /// <summary>
    /// Invites stay open for 180,000 ms (3 minutes) after their Time.
    /// </summary>
    public const ulong OfferWindowMillis = 180_000;

    /// <summary>
    /// Invites stamped up to 60,000 ms in the future still count as open.
    /// </summary>
    public const ulong MaxFutureSkewMillis = 60_000;

    /// <summary>
    /// Limit in UTF-8 bytes, counted after line endings are normalized; the user-facing error text
    /// repeats this number literally.
    /// </summary>
    public const int MaxMessageBytes = 2048;

    private readonly ILiveChatControl control;
    private readonly ILiveChatNoticePreferences preferences;
    /// <summary>
    /// Supplies the CaptureExclusion whose Hold is taken while the screen is open.
    /// </summary>
    private readonly Func<CaptureExclusion> exclusion;
    /// <summary>
    /// The monotonic clock drives the ring and reconnect timers; the Unix clock is compared with
    /// invite timestamps.
    /// </summary>
    private readonly LiveChatClock clock;
    /// <summary>
    /// Invoked only by PruneExpiredInvites, and only when at least one invite was removed.
    /// </summary>
    private readonly Action? onInvitesExpired;

    /// <summary>
    /// With no audio IO factory, no audio bridge is ever attached.
    /// </summary>
    private readonly Func<ICallAudioIO>? callAudioIOFactory;
    private readonly ICallAudioCodecFactory callAudioCodecFactory;
    /// <summary>
    /// Video needs both this factory and callVideoCodecFactory; if either is null, AttachCallVideo
    /// does nothing.
    /// </summary>
    private readonly Func<ICallVideoCaptureIO>? callVideoIOFactory;
    private readonly ICallVideoCodecFactory? callVideoCodecFactory;
    private CallAudioBridge? callAudioBridge;
    private CallVideoBridge? callVideoBridge;
    /// <summary>
    /// Set for audio-only entry; while true, refreshes and media events force LocalVideoEnabled
    /// false. It is cleared when the user enables video, by ApplyInitialLocalVideoOn, or by
    /// DetachCallMedia.
    /// </summary>
    private bool forceLocalVideoOff;

    /// <summary>
    /// Held exactly while the screen is open; PresentScreen takes it at most once and DismissScreen
    /// releases it.
    /// </summary>
    private IDisposable? captureHold;

    /// <summary>
    /// Conversation, session and media choice of the last join or rejoin; CanRejoin and RejoinAsync
    /// depend on it, and a start or transfer sets it to null.
    /// </summary>
    private RejoinTarget? rejoinTarget;

    /// <summary>
    /// Non-null only while a start, join, rejoin or transfer is awaiting the core; Handle routes
    /// every event into it instead of applying it to live state.
    /// </summary>
    private SessionEntryBuffer? entryBuffer;

    /// <summary>
    /// Kept sorted by N with no duplicate N values.
    /// </summary>
    private readonly List<LiveMessage> messages = [];

    /// <summary>
    /// Per conversation, how many LiveSessionEnded events are expected from this device's own leave
    /// or end calls. Those events are swallowed instead of showing an ended screen. A count is used
    /// because several local ends can be in flight for one conversation; Dispose clears it, but
    /// WipeRam does not.
    /// </summary>
    private readonly Dictionary<string, int> expectedLocalEndCounts = new(StringComparer.Ordinal);

    /// <summary>
    /// Only invites that passed IsInviteOpen at refresh time. A list that becomes empty is removed,
    /// so every stored list has at least one invite.
    /// </summary>
    private readonly Dictionary<string, List<LiveInvite>> openInvitesByConversation = new(StringComparer.Ordinal);

    /// <summary>
    /// Media kind per invite session id; SyncInviteMediaLockstep drops entries whose invite is no
    /// longer stored.
    /// </summary>
    private readonly Dictionary<string, FfiCallMediaKind> openInviteMedia = new(StringComparer.Ordinal);

    /// <summary>
    /// Per conversation, the live session the core reports as running on another device, as last
    /// fetched by RefreshSiblingSessionAsync.
    /// </summary>
    private readonly Dictionary<string, SiblingLiveSession> siblingSessions = new(StringComparer.Ordinal);

    /// <summary>
    /// Per-conversation request counter: a sibling fetch stores its result only if the counter
    /// still holds the value it set, and ClearSiblingSessionQuiet bumps it to cancel fetches in
    /// flight.
    /// </summary>
    private readonly Dictionary<string, long> siblingRefreshSeq = new(StringComparer.Ordinal);

    /// <summary>
    /// Per-conversation invite refresh generation; refreshes, single-conversation clears and invite
    /// removals bump it so older refreshes discard their results.
    /// </summary>
    private readonly Dictionary<string, long> invitesRefreshGenByConversation = new(StringComparer.Ordinal);

    /// <summary>
    /// Monotonic start of the originator's ringing countdown; null when not ringing as originator.
    /// </summary>
    private long? ringStartedAtMs;

    /// <summary>
    /// Monotonic time at which the connection was reported lost; null while connected or without a
    /// session.
    /// </summary>
    private long? disconnectedAtMs;

    /// <summary>
    /// Session being closed locally; state changes for this session id are ignored until its
    /// expected end event is consumed or another session is entered.
    /// </summary>
    private string? localClosingSessionId;

    /// <summary>
    /// Bumped by WipeRam and by a remote session end; async operations capture it before awaiting
    /// and compare afterwards through IsStale.
    /// </summary>
    private long lifecycleEpoch;

    private bool disposed;

    /// <summary>
    /// Bumped when all invites are cleared, which invalidates every invite refresh in flight at
    /// once.
    /// </summary>
    private long invitesClearGeneration;

    /// <summary>
    /// Defaults: the current CaptureExclusion, the system clock and the Concentus audio codec
    /// factory. The video codec factory has no default, so video is off unless both video arguments
    /// are passed.
    /// </summary>
    public LiveChatSession(
        ILiveChatControl control,
        ILiveChatNoticePreferences preferences,
        Func<CaptureExclusion>? exclusion = null,
        LiveChatClock? clock = null,
        Action? onInvitesExpired = null,
        Func<ICallAudioIO>? callAudioIOFactory = null,
        ICallAudioCodecFactory? callAudioCodecFactory = null,
        Func<ICallVideoCaptureIO>? callVideoIOFactory = null,
        ICallVideoCodecFactory? callVideoCodecFactory = null)
    {
        this.control = control;
        this.preferences = preferences;
        this.exclusion = exclusion ?? (() => CaptureExclusion.Current);
        this.clock = clock ?? LiveChatClock.System;
        this.onInvitesExpired = onInvitesExpired;
        this.callAudioIOFactory = callAudioIOFactory;
        this.callAudioCodecFactory = callAudioCodecFactory ?? ConcentusCallAudioCodecFactory.Instance;
        this.callVideoIOFactory = callVideoIOFactory;
        this.callVideoCodecFactory = callVideoCodecFactory;
    }

    /// <summary>
    /// Raised synchronously on the calling thread after state changes; handlers are expected to
    /// read the public properties again.
    /// </summary>
    public event Action? Changed;

    public LiveSessionInfo? Session { get; private set; }

    /// <summary>
    /// Null means a text-only session; ToString prints it as "text".
    /// </summary>
    public FfiCallMediaKind? ActiveSessionMedia { get; private set; }

    public IReadOnlyList<LiveMessage> Messages => messages;

    /// <summary>
    /// Set only while an ended screen is shown; entering a session or wiping clears it.
    /// </summary>
    public LiveEndedReason? EndedReason { get; private set; }

    /// <summary>
    /// Kept after the session ends, because RejoinAsync reuses it.
    /// </summary>
    public string ConversationTitle { get; private set; } = "";

    /// <summary>
    /// Refreshed from each session update, so the ended screen can still name the starter once
    /// Session is null.
    /// </summary>
    public string EndedOriginatorName { get; private set; } = "";

    public bool IsScreenOpen { get; private set; }

    /// <summary>
    /// Set when the preview asks for direct fallback or the first-time notice is still unseen;
    /// ConfirmPendingStartAsync consumes it.
    /// </summary>
    public PendingLiveStart? PendingStart { get; private set; }

    public string? Error { get; private set; }

    public bool IsStarting { get; private set; }

    public bool IsSending { get; private set; }

    public bool IsEnding { get; private set; }

    public string? TransferringConversationId { get; private set; }

    public bool IsTransferring => TransferringConversationId is not null;

    /// <summary>
    /// True only for a session entered through TransferHereAsync.
    /// </summary>
    public bool TransferredHere { get; private set; }

    /// <summary>
    /// Null unless this device is the originator and the session is ringing.
    /// </summary>
    public int? RingRemainingSeconds { get; private set; }

    public int? ReconnectingRemainingSeconds { get; private set; }
    public bool IsReconnecting => ReconnectingRemainingSeconds is not null;

    public bool HasActiveSession => Session is not null;

    /// <summary>
    /// True whenever there is something for TickTimers or invite expiry to update.
    /// </summary>
    public bool NeedsTimerTick => HasActiveSession || HasOpenInvites;

    /// <summary>
    /// Only a join or rejoin stores a target, so a session this device started or transferred
    /// cannot be rejoined.
    /// </summary>
    public bool CanRejoin => Session is null && EndedReason == LiveEndedReason.OriginatorLost && rejoinTarget is not null;

    /// <summary>
    /// The name falls back from the originator's name, to "the starter" when this device is the
    /// originator, to a short form of the originator id. After the end it uses the saved name or
    /// "the starter".
    /// </summary>
    public string ActiveBannerText
    {
        get
        {
            var name = Session is { } session
                ? (!string.IsNullOrEmpty(session.OriginatorName) ? session.OriginatorName
                    : session.Role == LiveRole.Originator ? "the starter" : LiveChatWording.ShortId(session.OriginatorId))
                : string.IsNullOrEmpty(EndedOriginatorName) ? "the starter" : EndedOriginatorName;
            return LiveChatWording.Banner(name);
        }
    }

    /// <summary>
    /// Line endings are normalized before counting, so the limit applies to the text in the form
    /// SendAsync sends it.
    /// </summary>
    public static bool TooLong(string text) =>
        Encoding.UTF8.GetByteCount(ComposerInput.NormalizeLineEndings(text)) > MaxMessageBytes;

    /// <summary>
    /// Sending requires the Live phase, no reconnect countdown, no send in flight, some
    /// non-whitespace text, and a normalized size within MaxMessageBytes.
    /// </summary>
    public static bool CanSend(string text, LivePhase? phase, bool isReconnecting, bool isSending)
    {
        var normalized = ComposerInput.NormalizeLineEndings(text);
        return phase == LivePhase.Live
            && !isReconnecting
            && !isSending
            && !string.IsNullOrWhiteSpace(normalized)
            && !(Encoding.UTF8.GetByteCount(normalized) > MaxMessageBytes);
    }

    /// <summary>
    /// Worked examples: 125 gives "2:05", 60 gives "1:00", 59 gives "59s", and -3 is clamped to
    /// "0s".
    /// </summary>
    public static string FormatCountdown(int seconds)
    {
        var clamped = Math.Max(0, seconds);
        return clamped >= GraceDurationSeconds
            ? $"{clamped / GraceDurationSeconds}:{clamped % GraceDurationSeconds:00}"
            : $"{clamped}s";
    }

    /// <summary>
    /// Oversized text produces a user-facing Error, while the other CanSend failures return false
    /// silently. The epoch is captured before awaiting, so a send that completes after a wipe or
    /// end returns false and leaves state alone.
    /// </summary>
    public async Task<bool> SendAsync(string text)
    {
        if (disposed || Session is not { } session) return false;
        var normalized = ComposerInput.NormalizeLineEndings(text);
        if (TooLong(normalized))
        {
            Error = $"Live messages can be at most 2,048 bytes.";
            Changed?.Invoke();
            return false;
        }
        if (!CanSend(normalized, session.Phase, IsReconnecting, IsSending)) return false;

        var epoch = lifecycleEpoch;
        Error = null;
        IsSending = true;
        Changed?.Invoke();
        try
        {
            await control.SendLiveMessageAsync(normalized);
            return !IsStale(epoch);
        }
        catch (FfiException.MessageTooLong)
        {
            if (!IsStale(epoch)) Error = $"Live messages can be at most 2,048 bytes.";
            return false;
        }
        catch (Exception ex)
        {
            if (!IsStale(epoch)) Error = ErrorText.For(ex);
            return false;
        }
        finally
        {
            // When stale, WipeRam has already reset IsSending and raised Changed, so nothing is
            // reset here.
            if (!IsStale(epoch))
            {
                IsSending = false;
                Changed?.Invoke();
            }
        }
    }

    public void ClearError()
    {
        if (Error is null) return;
        Error = null;
        Changed?.Invoke();
    }

    /// <summary>
    /// Setting disposed first turns later events, continuations and public calls into no-ops.
    /// WipeRam then releases media, the capture hold and all RAM state.
    /// </summary>
    public void Dispose()
    {
        if (disposed) return;
        disposed = true;
        expectedLocalEndCounts.Clear();
        WipeRam();
    }

    /// <summary>
    /// Prints only flags, counts and the output of LiveCallMedia.RedactedSummary, with no ids or
    /// message text.
    /// </summary>
    public override string ToString() =>
        $"LiveChatSession(active={HasActiveSession}, screenOpen={IsScreenOpen}, media={ActiveSessionMedia?.ToString() ?? "text"}, transferring={IsTransferring}, transferredHere={TransferredHere}, siblingSessions={siblingSessions.Count}, openInvites={OpenInviteCount}, inviteMedia={openInviteMedia.Count}, callMedia={LiveCallMedia.RedactedSummary(CallMediaState)})";

    /// <summary>
    /// True after Dispose or after any epoch bump since the caller captured epoch.
    /// </summary>
    private bool IsStale(long epoch) => disposed || lifecycleEpoch != epoch;

    /// <summary>
    /// Empty ids are ignored, so nothing is counted for them.
    /// </summary>
    private void ExpectLocalEnd(string conversationId)
    {
        if (string.IsNullOrEmpty(conversationId)) return;
        expectedLocalEndCounts[conversationId] = expectedLocalEndCounts.GetValueOrDefault(conversationId) + 1;
    }

    /// <summary>
    /// Only reasons whose numeric value is 0 or 1 can be consumed; any other reason always goes
    /// through normal handling. Example: a count of 2 becomes 1, and a count of 1 removes the key.
    /// </summary>
    private bool ConsumeExpectedLocalEnd(string conversationId, LiveEndedReason reason)
    {
        if ((uint)reason > 1) return false;
        if (!expectedLocalEndCounts.TryGetValue(conversationId, out var pending) || pending <= 0) return false;
        if (pending == 1) expectedLocalEndCounts.Remove(conversationId);
        else expectedLocalEndCounts[conversationId] = pending - 1;
        return true;
    }

    private void PresentScreen()
    {
        if (disposed) return;
        IsScreenOpen = true;
        // ??= stops repeated presentations from stacking several holds.
        captureHold ??= exclusion().Hold();
    }

    /// <summary>
    /// Calling this again only resets the flag, because the hold was already released and nulled.
    /// </summary>
    private void DismissScreen()
    {
        IsScreenOpen = false;
        captureHold?.Dispose();
        captureHold = null;
    }

    /// <summary>
    /// Events are dropped after Dispose, staged while a session entry is in progress, and otherwise
    /// applied only when they match the active session or conversation.
    /// </summary>
    public void Handle(Event e)
    {
        if (disposed) return;

        if (entryBuffer is { } buffer)
        {
            BufferEventDuringSessionEntry(buffer, e);
            return;
        }

        switch (e)
        {
            case Event.LiveSessionStateChanged(var incoming):
            {
                // Updates for a session this device is closing must not revive it.
                if (localClosingSessionId == incoming.SessionId) return;
                // State events only update the current session; they never create one.
                if (Session is not { } current || current.SessionId != incoming.SessionId) return;
                var wasRinging = current.Phase == LivePhase.Ringing;
                // A Ringing update that arrives after Live is ignored through the merge, so the
                // phase never moves backwards.
                var merged = MergeMonotonicSession(current, incoming);
                if (current.SessionId != merged.SessionId) TransferredHere = false;
                Session = merged;
                // An active session here replaces any sibling record for the conversation, and the
                // counter bump discards sibling fetches in flight.
                ClearSiblingSessionQuiet(merged.ConversationId);
                EndedOriginatorName = merged.OriginatorName;
                EndedReason = null;
                // Any state update proves the connection is alive, so the reconnect countdown
                // stops.
                disconnectedAtMs = null;
                ReconnectingRemainingSeconds = null;
                if (merged.Phase == LivePhase.Live)
                {
                    ringStartedAtMs = null;
                    RingRemainingSeconds = null;
                    // Entering Live ends the ring countdown and picks up the core's media state
                    // for the call.
                    RefreshCallMediaIfAvailable(merged.ConversationId);
                    // On the Ringing to Live transition with local video on, a keyframe is
                    // requested for the peers that just joined.
                    if (wasRinging && LocalVideoEnabled) callVideoBridge?.RequestKeyframe();
                }
                else if (merged.Role == LiveRole.Originator)
                {
                    // Started only once, so repeated Ringing updates do not restart the countdown.
                    if (ringStartedAtMs is null)
                    {
                        ringStartedAtMs = clock.MonotonicMillis();
                        RingRemainingSeconds = RingDurationSeconds;
                    }
                }
                if (!IsScreenOpen) PresentScreen();
                Changed?.Invoke();
                break;
            }
            case Event.LiveParticipantsChanged(var convoId, var participants):
            {
                if (Session is not { } cur || cur.ConversationId != convoId) return;
                Session = cur with { Participants = participants };
                HandleCallParticipantsChanged(participants);
                disconnectedAtMs = null;
                ReconnectingRemainingSeconds = null;
                Changed?.Invoke();
                break;
            }
            case Event.LiveMessageReceived(var message):
            {
                if (Session is not { } session || session.ConversationId != message.ConversationId) return;
                disconnectedAtMs = null;
                ReconnectingRemainingSeconds = null;
                // Duplicates by N are skipped. A late arrival is sorted into place: N=3 arriving
                // after 1 and 5 gives 1, 3, 5.
                if (!messages.Any(m => m.N == message.N))
                {
                    messages.Add(message);
                    messages.Sort((a, b) => a.N.CompareTo(b.N));
                }
                Changed?.Invoke();
                break;
            }
            case Event.LiveSessionEnded(var convoId, var reason):
            {
                // The end this device caused: the count is consumed and the closing marker is
                // reset, with no UI change.
                if (ConsumeExpectedLocalEnd(convoId, reason))
                {
                    localClosingSessionId = null;
                    return;
                }
                if (Session is not { } active) return;
                if (active.ConversationId != convoId) return;
                var originator = active.OriginatorName;
                var sessionId = active.SessionId;
                // Invalidates every operation still awaiting the core for this session.
                lifecycleEpoch++;
                entryBuffer = null;
                DetachCallMedia();
                RemoveOpenInvite(sessionId);
                messages.Clear();
                messages.TrimExcess();
                Session = null;
                ActiveSessionMedia = null;
                CallMediaState = null;
                TransferredHere = false;
                IsSending = false;
                ringStartedAtMs = null;
                RingRemainingSeconds = null;
                disconnectedAtMs = null;
                ReconnectingRemainingSeconds = null;
                // With the screen open, an ended screen is shown and rejoinTarget is kept so
                // CanRejoin can apply. With the screen closed, nothing is left to show and all RAM
                // is wiped.
                if (IsScreenOpen)
                {
                    if (reason == LiveEndedReason.TransferredToAnotherDevice)
                    {
                        // The session continued on another device of the same user.
                        Error = null;
                        rejoinTarget = null;
                        ClearSiblingSessionQuiet(convoId);
                    }
                    EndedOriginatorName = originator;
                    EndedReason = reason;
                    Changed?.Invoke();
                }
                else
                {
                    WipeRam();
                }
                break;
            }
            case Event.CallMediaStateChanged(var state):
                HandleCallMediaStateChanged(state);
                break;
            case Event.SiblingLiveSessionChanged(var convoId):
                // Fire-and-forget; RefreshSiblingSessionAsync handles its own errors and
                // staleness.
                _ = RefreshSiblingSessionAsync(convoId);
                break;
        }
    }

    /// <summary>
    /// Keeps the latest state, participants, messages, end reason and sibling changes for the
    /// conversation being entered, so FinishSessionEntryAsync can replay them.
    /// </summary>
    private void BufferEventDuringSessionEntry(SessionEntryBuffer buffer, Event e)
    {
        switch (e)
        {
            case Event.LiveSessionStateChanged(var incoming):
                // Events for other conversations are dropped while entering.
                if (localClosingSessionId == incoming.SessionId || incoming.ConversationId != buffer.ConversationId) return;
                var previousSession = buffer.Session;
                var merged = MergeMonotonicSession(previousSession, incoming);
                buffer.Session = merged;
                // When the merge keeps the earlier object (Live beating a late Ringing), staged
                // participants remain valid. A new state object carries its own list, so the older
                // staged list is dropped.
                if (!ReferenceEquals(merged, previousSession)) buffer.Participants = null;
                break;
            case Event.LiveParticipantsChanged(var convoId, var participants):
            {
                if (convoId != buffer.ConversationId) return;
                buffer.Participants = participants;
                if (buffer.Session is { } staged)
                    buffer.Session = staged with { Participants = participants };
                break;
            }
            case Event.LiveMessageReceived(var message):
                // The buffer holds at most MaxBufferedMessages (256) distinct messages; later ones
                // are dropped.
                if (message.ConversationId != buffer.ConversationId
                    || buffer.Messages.Count >= SessionEntryBuffer.MaxBufferedMessages
                    || buffer.Messages.Any(m => m.N == message.N)) return;
                buffer.Messages.Add(message);
                break;
            case Event.LiveSessionEnded(var convoId, var reason):
                // Expected local ends are consumed here too, so a leave during entry is not
                // mistaken for the entered session ending.
                if (ConsumeExpectedLocalEnd(convoId, reason))
                {
                    localClosingSessionId = null;
                    return;
                }
                if (convoId != buffer.ConversationId) return;
                // Only the last reason is kept; FinishSessionEntryAsync shows an ended screen
                // instead of entering the session.
                buffer.EndedReason = reason;
                break;
            // Media events are not staged because EnterSession reads the media state fresh from
            // the core.
            case Event.CallMediaStateChanged:
                break;
            case Event.SiblingLiveSessionChanged(var convoId):
                // Deferred until entry finishes, then refreshed through
                // FlushDeferredSiblingChanges.
                if (!string.IsNullOrEmpty(convoId)) buffer.SiblingChanges.Add(convoId);
                break;
        }
    }

    /// <summary>
    /// Without a session, the call only clears any leftover countdown. A repeated lost report keeps
    /// the original start time, so the countdown is not reset.
    /// </summary>
    public void SetConnectionLost(bool lost)
    {
        if (disposed) return;
        if (Session is null)
        {
            if (disconnectedAtMs is null && ReconnectingRemainingSeconds is null) return;
            disconnectedAtMs = null;
            ReconnectingRemainingSeconds = null;
            Changed?.Invoke();
            return;
        }
        if (lost)
        {
            if (disconnectedAtMs is null)
            {
                disconnectedAtMs = clock.MonotonicMillis();
                ReconnectingRemainingSeconds = GraceDurationSeconds;
                Changed?.Invoke();
            }
        }
        else if (disconnectedAtMs is not null || ReconnectingRemainingSeconds is not null)
        {
            disconnectedAtMs = null;
            ReconnectingRemainingSeconds = null;
            Changed?.Invoke();
        }
    }

    /// <summary>
    /// Both countdowns are recomputed from the monotonic clock, and Changed fires only when a value
    /// differs. Example: ring started at 0 and now is 125,400 ms, so elapsed is 125 s and the ring
    /// value is max(0, 120 − 125) = 0. Each value goes back to null once its condition stops
    /// holding.
    /// </summary>
    public void TickTimers()
    {
        if (disposed) return;
        var now = clock.MonotonicMillis();
        var changed = false;

        int? nextRing = null;
        if (ringStartedAtMs is { } start && Session is { Role: LiveRole.Originator, Phase: LivePhase.Ringing })
        {
            var elapsedSec = (int)Math.Max(0, (now - start) / 1000);
            nextRing = Math.Max(0, RingDurationSeconds - elapsedSec);
        }
        if (RingRemainingSeconds != nextRing)
        {
            RingRemainingSeconds = nextRing;
            changed = true;
        }

        int? nextReconnect = null;
        if (disconnectedAtMs is { } lostAt && Session is not null)
        {
            var elapsedSec = (int)Math.Max(0, (now - lostAt) / 1000);
            nextReconnect = Math.Max(0, GraceDurationSeconds - elapsedSec);
        }
        if (ReconnectingRemainingSeconds != nextReconnect)
        {
            ReconnectingRemainingSeconds = nextReconnect;
            changed = true;
        }

        if (changed) Changed?.Invoke();
    }

    /// <summary>
    /// A different session id always lets the incoming state win. For the same session, Live is
    /// never replaced by Ringing; any other incoming phase wins.
    /// </summary>
    private static LiveSessionInfo MergeMonotonicSession(LiveSessionInfo? existing, LiveSessionInfo incoming)
    {
        if (existing is null || existing.SessionId != incoming.SessionId) return incoming;
        if (existing.Phase == LivePhase.Live && incoming.Phase == LivePhase.Ringing) return existing;
        return incoming;
    }

    /// <summary>
    /// Empty lists are always removed, so a non-zero count means at least one invite is stored.
    /// </summary>
    public bool HasOpenInvites => openInvitesByConversation.Count > 0;

    private int OpenInviteCount
    {
        get
        {
            var count = 0;
            foreach (var invites in openInvitesByConversation.Values) count += invites.Count;
            return count;
        }
    }

    /// <summary>
    /// Builds a new flattened list on every read.
    /// </summary>
    public IReadOnlyList<LiveInvite> OpenInvites
    {
        get
        {
            if (openInvitesByConversation.Count == 0) return Array.Empty<LiveInvite>();
            var all = new List<LiveInvite>(OpenInviteCount);
            foreach (var invites in openInvitesByConversation.Values) all.AddRange(invites);
            return all;
        }
    }

    /// <summary>
    /// Returns the stored list itself when present, and a new empty list otherwise.
    /// </summary>
    public IReadOnlyList<LiveInvite> OpenInvitesFor(string conversationId) =>
        openInvitesByConversation.TryGetValue(conversationId, out var invites) ? invites : new List<LiveInvite>();

    public IReadOnlyDictionary<string, FfiCallMediaKind> OpenInviteMedia => openInviteMedia;

    /// <summary>
    /// The conversation of the last requested invite refresh; cleared by either ClearInvites
    /// overload.
    /// </summary>
    public string? InvitesConversationId { get; private set; }

    public FfiCallMediaKind? InviteMedia(LiveInvite invite) =>
        openInviteMedia.TryGetValue(invite.SessionId, out var media) ? media : null;

    /// <summary>
    /// Time 0 is never open. Example with now = 1,000,000: Time 1,050,000 is 50,000 ahead (at most
    /// 60,000), so open; 820,000 is exactly 180,000 old, so open; 819,999 is closed. The
    /// comparisons come first so the unsigned subtractions cannot wrap.
    /// </summary>
    public static bool IsInviteOpen(LiveInvite invite, ulong nowMs)
    {
        if (invite.Time == 0) return false;
        if (invite.Time > nowMs) return invite.Time - nowMs <= MaxFutureSkewMillis;
        return nowMs - invite.Time <= OfferWindowMillis;
    }

    public static LiveInvitePresentation Present(LiveInvite invite, ulong nowMs) =>
        Present(invite, null, nowMs);

    /// <summary>
    /// Closed invites, invites started on this device and unknown states are hidden; the other two
    /// states get their own display kind.
    /// </summary>
    public static LiveInvitePresentation Present(LiveInvite invite, FfiCallMediaKind? media, ulong nowMs)
    {
        if (!IsInviteOpen(invite, nowMs)) return LiveInvitePresentation.Hidden;
        return invite.State switch
        {
            LiveInviteState.StartedHere => LiveInvitePresentation.Hidden,
            LiveInviteState.StartedOnAnotherDevice => new LiveInvitePresentation(
                LiveInviteDisplayKind.StartedOnAnotherDevice,
                false,
                LiveChatWording.StartedOnAnotherDeviceLine(media),
                null,
                media),
            LiveInviteState.Joinable => PresentJoinable(invite, media),
            _ => LiveInvitePresentation.Hidden,
        };
    }

    /// <summary>
    /// The author falls back to a short form of the id. The line depends on the media kind. When
    /// CanJoin is false, the join flag is false and a contacts-only note is added.
    /// </summary>
    private static LiveInvitePresentation PresentJoinable(LiveInvite invite, FfiCallMediaKind? media)
    {
        var author = string.IsNullOrEmpty(invite.AuthorName) ? LiveChatWording.ShortId(invite.AuthorId) : invite.AuthorName;
        var line = media switch
        {
            FfiCallMediaKind.Audio => LiveChatWording.IncomingVoiceCallLine(author),
            FfiCallMediaKind.Video => LiveChatWording.IncomingVideoCallLine(author),
            _ => LiveChatWording.InvitedLine(author),
        };
        return new LiveInvitePresentation(
            LiveInviteDisplayKind.Joinable,
            invite.CanJoin,
            line,
            invite.CanJoin ? null : LiveChatWording.ContactsOnlyLine(author),
            media);
    }

    /// <summary>
    /// Rounds up to whole seconds. Example: Time 1,000,000 and now 1,000,500 give elapsed 500,
    /// remaining 179,500 and a result of 180. A future-dated open invite counts elapsed as 0; a
    /// closed one gives 0.
    /// </summary>
    public static int OfferRemainingSeconds(LiveInvite invite, ulong nowMs)
    {
        if (!IsInviteOpen(invite, nowMs)) return 0;
        var elapsed = nowMs >= invite.Time ? nowMs - invite.Time : 0;
        var remaining = OfferWindowMillis > elapsed ? OfferWindowMillis - elapsed : 0;
        return (int)((remaining + 999) / 1000);
    }

    /// <summary>
    /// Uses the Unix clock now. A started-on-another-device invite for the same session as the
    /// known sibling is skipped, so that session is not listed twice.
    /// </summary>
    public IReadOnlyList<VisibleLiveInvite> VisibleInvites(string conversationId)
    {
        if (!openInvitesByConversation.TryGetValue(conversationId, out var invites) || invites.Count == 0)
            return Array.Empty<VisibleLiveInvite>();
        var siblingSessionId = SiblingSessionFor(conversationId)?.SessionId;
        var now = clock.UnixMillis();
        var visible = new List<VisibleLiveInvite>();
        foreach (var invite in invites)
        {
            var media = InviteMedia(invite);
            var presentation = Present(invite, media, now);
            if (presentation.Kind == LiveInviteDisplayKind.Hidden) continue;
            if (presentation.Kind == LiveInviteDisplayKind.StartedOnAnotherDevice
                && siblingSessionId is not null
                && invite.SessionId == siblingSessionId) continue;
            visible.Add(new VisibleLiveInvite(invite, presentation, media));
        }
        return visible;
    }

    public SiblingLiveSession? SiblingSessionFor(string conversationId) =>
        siblingSessions.TryGetValue(conversationId, out var sibling) ? sibling : null;

    /// <summary>
    /// The seq check makes only the latest fetch per conversation count. UnknownConversation clears
    /// the record, while other failures keep the previous one. While this conversation has the
    /// active session here, null is stored instead.
    /// </summary>
    public async Task RefreshSiblingSessionAsync(string conversationId)
    {
        if (disposed || string.IsNullOrEmpty(conversationId)) return;
        var epoch = lifecycleEpoch;
        var seq = siblingRefreshSeq.GetValueOrDefault(conversationId) + 1;
        siblingRefreshSeq[conversationId] = seq;
        SiblingLiveSession? sibling;
        try
        {
            sibling = await control.SiblingLiveSessionAsync(conversationId);
        }
        catch (FfiException.UnknownConversation)
        {
            sibling = null;
        }
        catch (Exception)
        {
            return;
        }
        if (IsStale(epoch) || siblingRefreshSeq.GetValueOrDefault(conversationId) != seq) return;
        var isActiveHere = HasActiveSession && Session?.ConversationId == conversationId;
        SetSiblingSession(conversationId, isActiveHere ? null : sibling);
    }

    /// <summary>
    /// Changed is raised only when the stored value actually changes under ==, or when a record is
    /// removed.
    /// </summary>
    private void SetSiblingSession(string conversationId, SiblingLiveSession? sibling)
    {
        if (sibling is not null)
        {
            if (siblingSessions.TryGetValue(conversationId, out var existing) && existing == sibling) return;
            siblingSessions[conversationId] = sibling;
            Changed?.Invoke();
            return;
        }
        if (siblingSessions.Remove(conversationId)) Changed?.Invoke();
    }

    /// <summary>
    /// No Changed is raised; callers raise it themselves after the larger update they are part of.
    /// </summary>
    private void ClearSiblingSessionQuiet(string conversationId)
    {
        if (string.IsNullOrEmpty(conversationId)) return;
        siblingRefreshSeq[conversationId] = siblingRefreshSeq.GetValueOrDefault(conversationId) + 1;
        siblingSessions.Remove(conversationId);
    }

    /// <summary>
    /// Empty ids and the excluded conversation are skipped; each refresh runs fire-and-forget.
    /// </summary>
    private void FlushDeferredSiblingChanges(IEnumerable<string> conversationIds, string? excludingConversationId = null)
    {
        if (disposed) return;
        foreach (var conversationId in conversationIds)
        {
            if (!string.IsNullOrEmpty(conversationId) && conversationId != excludingConversationId)
                _ = RefreshSiblingSessionAsync(conversationId);
        }
    }

    /// <summary>
    /// Captures the global and per-conversation generations, then checks them after each await so a
    /// clear or newer refresh wins. Invites are filtered by the window at fetch time, and media is
    /// looked up one invite at a time; an FfiException for one invite just leaves its media
    /// unknown. UnknownConversation removes the conversation's invites, other FfiExceptions keep
    /// the old list, and non-FFI exceptions propagate to the caller.
    /// </summary>
    public async Task RefreshInvitesAsync(string conversationId)
    {
        if (disposed || string.IsNullOrEmpty(conversationId)) return;
        var clearGen = invitesClearGeneration;
        var refreshGen = invitesRefreshGenByConversation.GetValueOrDefault(conversationId) + 1;
        invitesRefreshGenByConversation[conversationId] = refreshGen;
        InvitesConversationId = conversationId;
        try
        {
            var invites = await control.ActiveLiveInvitesAsync(conversationId);
            if (IsInviteRefreshStale(conversationId, clearGen, refreshGen)) return;
            var now = clock.UnixMillis();
            var open = new List<LiveInvite>(invites.Length);
            foreach (var invite in invites)
            {
                if (IsInviteOpen(invite, now)) open.Add(invite);
            }
            var resolvedMedia = new Dictionary<string, FfiCallMediaKind>(StringComparer.Ordinal);
            foreach (var invite in open)
            {
                try
                {
                    if (await control.LiveInviteMediaAsync(conversationId, invite.SessionId) is { } media)
                        resolvedMedia[invite.SessionId] = media;
                }
                catch (FfiException)
                {
                }
                if (IsInviteRefreshStale(conversationId, clearGen, refreshGen)) return;
            }
            if (open.Count == 0)
            {
                openInvitesByConversation.Remove(conversationId);
            }
            else
            {
                openInvitesByConversation[conversationId] = open;
                // Media is merged rather than replaced; SyncInviteMediaLockstep then drops entries
                // for invites that are gone.
                foreach (var (sessionId, media) in resolvedMedia) openInviteMedia[sessionId] = media;
            }
            SyncInviteMediaLockstep();
            Changed?.Invoke();
        }
        catch (FfiException.UnknownConversation)
        {
            if (IsInviteRefreshStale(conversationId, clearGen, refreshGen)) return;
            openInvitesByConversation.Remove(conversationId);
            SyncInviteMediaLockstep();
            Changed?.Invoke();
        }
        catch (FfiException)
        {
        }
    }

    private bool IsInviteRefreshStale(string conversationId, long clearGen, long refreshGen) =>
        disposed
        || invitesClearGeneration != clearGen
        || invitesRefreshGenByConversation.GetValueOrDefault(conversationId) != refreshGen;

    /// <summary>
    /// The generation is bumped even when nothing is stored, so a refresh in flight cannot add
    /// invites back afterwards.
    /// </summary>
    public void ClearInvites(string conversationId)
    {
        if (string.IsNullOrEmpty(conversationId)) return;
        invitesRefreshGenByConversation[conversationId] = invitesRefreshGenByConversation.GetValueOrDefault(conversationId) + 1;
        if (InvitesConversationId == conversationId) InvitesConversationId = null;
        if (!openInvitesByConversation.Remove(conversationId)) return;
        SyncInviteMediaLockstep();
        Changed?.Invoke();
    }

    public void ClearInvites()
    {
        // Bumped before the early return, so refreshes in flight are cancelled even when nothing
        // is stored.
        invitesClearGeneration++;
        invitesRefreshGenByConversation.Clear();
        if (InvitesConversationId is null && openInvitesByConversation.Count == 0 && openInviteMedia.Count == 0) return;
        InvitesConversationId = null;
        openInvitesByConversation.Clear();
        openInviteMedia.Clear();
        Changed?.Invoke();
    }

    /// <summary>
    /// Invites are removed in place and emptied conversations are collected, then removed after the
    /// loop, because removing dictionary entries while enumerating it would throw. Returns true and
    /// raises both callbacks only when something was removed.
    /// </summary>
    public bool PruneExpiredInvites()
    {
        if (disposed || openInvitesByConversation.Count == 0) return false;
        var nowMs = clock.UnixMillis();
        var removed = 0;
        List<string>? emptied = null;
        foreach (var (conversationId, invites) in openInvitesByConversation)
        {
            removed += invites.RemoveAll(invite => !IsInviteOpen(invite, nowMs));
            if (invites.Count == 0) (emptied ??= []).Add(conversationId);
        }
        if (emptied is not null)
        {
            foreach (var conversationId in emptied) openInvitesByConversation.Remove(conversationId);
        }
        if (removed > 0)
        {
            SyncInviteMediaLockstep();
            onInvitesExpired?.Invoke();
            Changed?.Invoke();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The invite is removed locally only after the core accepts the decline. A failure sets Error,
    /// and Changed fires on both paths unless disposed.
    /// </summary>
    public async Task DeclineInviteAsync(string conversationId, LiveInvite invite)
    {
        if (disposed) return;
        Error = null;
        try
        {
            await control.DeclineLiveInviteAsync(conversationId, invite.SessionId);
            if (disposed) return;
            RemoveOpenInvite(invite.SessionId, conversationId);
        }
        catch (Exception ex)
        {
            if (disposed) return;
            Error = ErrorText.For(ex);
        }
        Changed?.Invoke();
    }

    /// <summary>
    /// Bumps the generation of the given conversation and of every conversation that lost the
    /// invite, so refreshes in flight cannot put it back; its media entry is dropped too.
    /// </summary>
    private void RemoveOpenInvite(string sessionId, string? conversationId = null)
    {
        if (!string.IsNullOrEmpty(conversationId))
            invitesRefreshGenByConversation[conversationId] = invitesRefreshGenByConversation.GetValueOrDefault(conversationId) + 1;
        List<string>? emptied = null;
        foreach (var (id, invites) in openInvitesByConversation)
        {
            if (invites.RemoveAll(existing => existing.SessionId == sessionId) > 0)
            {
                invitesRefreshGenByConversation[id] = invitesRefreshGenByConversation.GetValueOrDefault(id) + 1;
                if (invites.Count == 0) (emptied ??= []).Add(id);
            }
        }
        if (emptied is not null)
        {
            foreach (var id in emptied) openInvitesByConversation.Remove(id);
        }
        openInviteMedia.Remove(sessionId);
        SyncInviteMediaLockstep();
    }

    /// <summary>
    /// Unlike the public ClearInvites, this also drops sibling records and raises no Changed,
    /// because WipeRam raises it once at the end.
    /// </summary>
    private void ClearAllInvitesInRam()
    {
        invitesClearGeneration++;
        invitesRefreshGenByConversation.Clear();
        InvitesConversationId = null;
        openInvitesByConversation.Clear();
        openInviteMedia.Clear();
        siblingSessions.Clear();
        siblingRefreshSeq.Clear();
    }

    /// <summary>
    /// Collects every stored invite session id and drops media entries for any other id; with no
    /// invites stored, all media is cleared at once.
    /// </summary>
    private void SyncInviteMediaLockstep()
    {
        if (openInviteMedia.Count == 0) return;
        if (openInvitesByConversation.Count == 0)
        {
            openInviteMedia.Clear();
            return;
        }
        var liveSessionIds = new HashSet<string>(StringComparer.Ordinal);
        foreach (var invites in openInvitesByConversation.Values)
        {
            foreach (var invite in invites) liveSessionIds.Add(invite.SessionId);
        }
        List<string>? stale = null;
        foreach (var sessionId in openInviteMedia.Keys)
        {
            if (!liveSessionIds.Contains(sessionId)) (stale ??= []).Add(sessionId);
        }
        if (stale is not null)
        {
            foreach (var sessionId in stale) openInviteMedia.Remove(sessionId);
        }
    }

    /// <summary>
    /// Only one session or entry at a time is allowed. The hub preview decides whether confirmation
    /// is needed: if so, PendingStart is set and returned; otherwise the session starts at once and
    /// null is returned. The finally block resets IsStarting on every non-stale path, including the
    /// pending one.
    /// </summary>
    public async Task<PendingLiveStart?> RequestStartAsync(string conversationId, string conversationTitle, FfiCallMediaKind? media = null)
    {
        if (disposed) return null;
        Error = null;
        if (Session is not null || IsStarting || IsTransferring)
        {
            Error = "Finish your current live chat before starting or joining another.";
            Changed?.Invoke();
            return null;
        }
        var epoch = lifecycleEpoch;
        IsStarting = true;
        Changed?.Invoke();
        try
        {
            var preview = await control.LiveHubPreviewAsync(conversationId);
            if (IsStale(epoch)) return null;
            var showNotice = !preferences.HasSeenFirstTimeNotice();
            var pending = new PendingLiveStart(conversationId, conversationTitle, preview, showNotice, media);
            if (pending.IsDirectFallback || showNotice)
            {
                PendingStart = pending;
                return pending;
            }
            await StartCoreAsync(conversationId, conversationTitle, media, epoch);
            return null;
        }
        catch (Exception ex)
        {
            if (!IsStale(epoch)) Error = ErrorText.For(ex);
            return null;
        }
        finally
        {
            if (!IsStale(epoch))
            {
                entryBuffer = null;
                IsStarting = false;
                Changed?.Invoke();
            }
        }
    }

    public Task<PendingLiveStart?> StartCallAsync(string conversationId, string conversationTitle, FfiCallMediaKind media) =>
        RequestStartAsync(conversationId, conversationTitle, media);

    /// <summary>
    /// The notice is marked seen before the guard, so even a refused start counts as having shown
    /// it.
    /// </summary>
    public async Task ConfirmPendingStartAsync()
    {
        if (disposed || PendingStart is not { } pending) return;
        PendingStart = null;
        preferences.MarkFirstTimeNoticeSeen();
        Error = null;
        if (Session is not null || IsStarting || IsTransferring)
        {
            Error = "Finish your current live chat before starting or joining another.";
            Changed?.Invoke();
            return;
        }
        var epoch = lifecycleEpoch;
        IsStarting = true;
        Changed?.Invoke();
        try
        {
            await StartCoreAsync(pending.ConversationId, pending.ConversationTitle, pending.Media, epoch);
        }
        catch (Exception ex)
        {
            if (!IsStale(epoch)) Error = ErrorText.For(ex);
        }
        finally
        {
            if (!IsStale(epoch))
            {
                entryBuffer = null;
                IsStarting = false;
                Changed?.Invoke();
            }
        }
    }

    public void CancelPendingStart()
    {
        if (PendingStart is null) return;
        PendingStart = null;
        Changed?.Invoke();
    }

    /// <summary>
    /// The buffer is installed before the core call, so events raised during the await are staged.
    /// A video call requests local video on; other kinds leave the core's choice (null).
    /// </summary>
    private async Task StartCoreAsync(string conversationId, string conversationTitle, FfiCallMediaKind? media, long epoch)
    {
        var localBuffer = new SessionEntryBuffer(conversationId);
        entryBuffer = localBuffer;
        try
        {
            var info = media is { } kind
                ? await control.StartLiveCallAsync(conversationId, kind)
                : await control.StartLiveChatAsync(conversationId);
            bool? initialLocalVideo = media == FfiCallMediaKind.Video ? true : null;
            await FinishSessionEntryAsync(info, conversationTitle, null, media, initialLocalVideo, localBuffer, epoch);
        }
        finally
        {
            // FinishSessionEntryAsync normally detaches the buffer itself, so this only flushes
            // when entry stopped earlier, for example when the core call threw.
            ClearAndFlushEntryBuffer(localBuffer);
        }
    }

    /// <summary>
    /// Media comes from the argument, then the cached invite media, then a core query, where
    /// failures give null. Video with audioOnly false turns local video on. Video with audioOnly
    /// true, or any other kind with audioOnly true, forces it off. Otherwise it is left to the
    /// core. The rejoin target records this choice.
    /// </summary>
    public async Task JoinAsync(string conversationId, string conversationTitle, LiveInvite invite, FfiCallMediaKind? inviteMedia = null, bool audioOnly = false)
    {
        if (disposed) return;
        Error = null;
        if (Session is not null || IsStarting || IsTransferring)
        {
            Error = "Finish your current live chat before starting or joining another.";
            Changed?.Invoke();
            return;
        }
        var epoch = lifecycleEpoch;
        IsStarting = true;
        Changed?.Invoke();
        SessionEntryBuffer? localBuffer = null;
        try
        {
            var resolvedMedia = inviteMedia;
            if (resolvedMedia is null && openInviteMedia.TryGetValue(invite.SessionId, out var known))
                resolvedMedia = known;
            if (resolvedMedia is null)
            {
                try
                {
                    resolvedMedia = await control.LiveInviteMediaAsync(conversationId, invite.SessionId);
                }
                catch (FfiException)
                {
                    resolvedMedia = null;
                }
                // A wipe during the media query ends the join before any buffer or core join
                // happens.
                if (IsStale(epoch)) return;
            }
            bool? initialLocalVideo = resolvedMedia == FfiCallMediaKind.Video
                ? !audioOnly
                : audioOnly ? false : null;
            localBuffer = new SessionEntryBuffer(conversationId);
            entryBuffer = localBuffer;
            var info = await control.JoinLiveChatAsync(conversationId, invite.SessionId);
            await FinishSessionEntryAsync(
                info,
                conversationTitle,
                new RejoinTarget(conversationId, invite.SessionId, resolvedMedia, audioOnly),
                resolvedMedia,
                initialLocalVideo,
                localBuffer,
                epoch);
        }
        catch (Exception ex)
        {
            if (!IsStale(epoch)) Error = ErrorText.For(ex);
        }
        finally
        {
            if (!IsStale(epoch))
            {
                ClearAndFlushEntryBuffer(localBuffer);
                IsStarting = false;
                Changed?.Invoke();
            }
        }
    }

    /// <summary>
    /// Returns silently when no target exists or another session or entry is active, and reuses the
    /// title kept from the ended session.
    /// </summary>
    public async Task RejoinAsync()
    {
        if (disposed || rejoinTarget is not { } target || Session is not null || IsStarting || IsTransferring) return;
        var epoch = lifecycleEpoch;
        Error = null;
        IsStarting = true;
        Changed?.Invoke();
        SessionEntryBuffer? localBuffer = null;
        try
        {
            bool? initialLocalVideo = target.Media == FfiCallMediaKind.Video
                ? !target.AudioOnly
                : target.AudioOnly ? false : null;
            localBuffer = new SessionEntryBuffer(target.ConversationId);
            entryBuffer = localBuffer;
            var info = await control.JoinLiveChatAsync(target.ConversationId, target.SessionId);
            await FinishSessionEntryAsync(info, ConversationTitle, target, target.Media, initialLocalVideo, localBuffer, epoch);
        }
        catch (Exception ex)
        {
            if (!IsStale(epoch)) Error = ErrorText.For(ex);
        }
        finally
        {
            if (!IsStale(epoch))
            {
                ClearAndFlushEntryBuffer(localBuffer);
                IsStarting = false;
                Changed?.Invoke();
            }
        }
    }

    /// <summary>
    /// The session id falls back to the known sibling, and media falls back from the argument to
    /// the sibling record. Local video always starts off. ownsEntryState tracks whether the finally
    /// block still has to release the transfer flag and buffer. If the wipe happened after the core
    /// already moved the session here, the orphaned core session is left again.
    /// </summary>
    public async Task TransferHereAsync(string conversationId, string conversationTitle, string? sessionId = null, FfiCallMediaKind? siblingMedia = null)
    {
        if (disposed || IsTransferring) return;
        if (Session is not null || IsStarting)
        {
            Error = "Finish your current live chat before starting or joining another.";
            Changed?.Invoke();
            return;
        }
        var epoch = lifecycleEpoch;
        var sibling = SiblingSessionFor(conversationId);
        var targetSessionId = sessionId ?? sibling?.SessionId;
        var fallbackMedia = siblingMedia ?? sibling?.Media;
        TransferringConversationId = conversationId;
        Error = null;
        PendingStart = null;
        var localBuffer = new SessionEntryBuffer(conversationId);
        entryBuffer = localBuffer;
        var ownsEntryState = true;
        Changed?.Invoke();
        try
        {
            try
            {
                var info = await control.TransferLiveSessionHereAsync(conversationId, targetSessionId);
                if (IsStale(epoch))
                {
                    // The core session exists but this object has moved on, so it is left, and its
                    // end event is marked as expected.
                    await TearDownOrphanedCoreSessionAsync(info);
                    return;
                }
                FfiCallMediaKind? resolvedMedia = null;
                try
                {
                    // A failed media lookup is ignored; fallbackMedia is used instead.
                    resolvedMedia = await control.ActiveLiveSessionMediaAsync();
                }
                catch (Exception)
                {
                }
                if (IsStale(epoch))
                {
                    await TearDownOrphanedCoreSessionAsync(info);
                    return;
                }
                // Ownership passes to FinishSessionEntryAsync, which detaches and flushes the
                // buffer itself.
                ownsEntryState = false;
                TransferringConversationId = null;
                await FinishSessionEntryAsync(info, conversationTitle, null, resolvedMedia ?? fallbackMedia, false, localBuffer, epoch, transferredHere: true);
                Changed?.Invoke();
            }
            catch (Exception ex)
            {
                if (IsStale(epoch)) return;
                ownsEntryState = false;
                if (TransferringConversationId == conversationId) TransferringConversationId = null;
                // Sibling changes are copied before the buffer is dropped. The target conversation
                // is refreshed first and the others one by one, stopping if a wipe intervenes.
                var pendingSiblings = localBuffer.SiblingChanges.ToArray();
                if (ReferenceEquals(entryBuffer, localBuffer)) entryBuffer = null;
                Error = LiveChatWording.TransferErrorMessage(ex);
                Changed?.Invoke();
                await RefreshSiblingSessionAsync(conversationId);
                foreach (var pending in pendingSiblings)
                {
                    if (IsStale(epoch)) break;
                    if (pending != conversationId) await RefreshSiblingSessionAsync(pending);
                }
            }
        }
        finally
        {
            if (ownsEntryState && !IsStale(epoch))
            {
                if (TransferringConversationId == conversationId) TransferringConversationId = null;
                ClearAndFlushEntryBuffer(localBuffer);
                Changed?.Invoke();
            }
        }
    }

    /// <summary>
    /// Does nothing unless the given buffer is still the current one, so a newer entry's buffer is
    /// never detached.
    /// </summary>
    private void ClearAndFlushEntryBuffer(SessionEntryBuffer? ownedBuffer)
    {
        if (ownedBuffer is null || !ReferenceEquals(entryBuffer, ownedBuffer)) return;
        entryBuffer = null;
        FlushDeferredSiblingChanges(ownedBuffer.SiblingChanges);
    }

    /// <summary>
    /// A stale entry leaves the core session it just created. An end reason staged during entry
    /// produces an ended screen instead of a session; the rejoin target is kept unless the session
    /// moved to another device. Otherwise the staged state and participants are merged into the
    /// core's answer before entering. After the stale check everything runs synchronously.
    /// </summary>
    private async Task FinishSessionEntryAsync(
        LiveSessionInfo info,
        string conversationTitle,
        RejoinTarget? rejoin,
        FfiCallMediaKind? initialMedia,
        bool? initialLocalVideo,
        SessionEntryBuffer buffered,
        long epoch,
        bool transferredHere = false)
    {
        if (IsStale(epoch))
        {
            await TearDownOrphanedCoreSessionAsync(info);
            return;
        }
        if (ReferenceEquals(entryBuffer, buffered)) entryBuffer = null;

        if (buffered.EndedReason is { } reason)
        {
            RemoveOpenInvite(info.SessionId);
            messages.Clear();
            messages.TrimExcess();
            Session = null;
            ActiveSessionMedia = null;
            CallMediaState = null;
            TransferredHere = false;
            ConversationTitle = conversationTitle;
            if (reason == LiveEndedReason.TransferredToAnotherDevice)
            {
                rejoinTarget = null;
                ClearSiblingSessionQuiet(info.ConversationId);
            }
            else
            {
                rejoinTarget = rejoin;
            }
            EndedOriginatorName = info.OriginatorName;
            EndedReason = reason;
            Error = null;
            localClosingSessionId = null;
            ringStartedAtMs = null;
            RingRemainingSeconds = null;
            disconnectedAtMs = null;
            ReconnectingRemainingSeconds = null;
            PresentScreen();
            FlushDeferredSiblingChanges(buffered.SiblingChanges, info.ConversationId);
            return;
        }

        var entered = info;
        // The staged state wins unless the core's answer is already Live and the staged one is
        // Ringing.
        if (buffered.Session is { } staged && staged.SessionId == info.SessionId)
            entered = MergeMonotonicSession(info, staged);
        if (buffered.Participants is { } participants)
            entered = entered with { Participants = participants };
        EnterSession(entered, conversationTitle, rejoin, initialMedia, initialLocalVideo, buffered.Messages, transferredHere);
        // The entered conversation is excluded because EnterSession just cleared its sibling
        // record.
        FlushDeferredSiblingChanges(buffered.SiblingChanges, info.ConversationId);
    }

    /// <summary>
    /// Resets session state, starts the ring countdown only for a ringing originator, then sets up
    /// media in a fixed order: mask video for audio-only, read media, attach bridges, push state
    /// into them, and only then turn video on, because capture needs the attached bridge. Staged
    /// messages are merged by N and sorted last.
    /// </summary>
    private void EnterSession(
        LiveSessionInfo info,
        string conversationTitle,
        RejoinTarget? rejoin,
        FfiCallMediaKind? initialMedia,
        bool? initialLocalVideo,
        List<LiveMessage>? bufferedMessages,
        bool transferredHere = false)
    {
        if (disposed) return;
        RemoveOpenInvite(info.SessionId);
        ClearSiblingSessionQuiet(info.ConversationId);
        messages.Clear();
        Session = info;
        ActiveSessionMedia = initialMedia;
        TransferredHere = transferredHere;
        ConversationTitle = conversationTitle;
        rejoinTarget = rejoin;
        EndedReason = null;
        EndedOriginatorName = info.OriginatorName;
        Error = null;
        localClosingSessionId = null;
        disconnectedAtMs = null;
        ReconnectingRemainingSeconds = null;
        if (info.Role == LiveRole.Originator && info.Phase == LivePhase.Ringing)
        {
            ringStartedAtMs = clock.MonotonicMillis();
            RingRemainingSeconds = RingDurationSeconds;
        }
        else
        {
            ringStartedAtMs = null;
            RingRemainingSeconds = null;
        }

        // Must run before the media read, so the read and later refreshes already see the
        // audio-only mask.
        if (initialLocalVideo == false) PrepareInitialLocalVideoOff(info.ConversationId);
        RefreshCallMediaOnEnter(info.ConversationId, initialLocalVideo == false);
        AttachCallMedia(info);
        if (CallMediaState is { } state)
        {
            callAudioBridge?.SetMuted(state.LocalAudioMuted);
            callVideoBridge?.OnMediaStateChanged(state);
        }
        if (initialLocalVideo == true) ApplyInitialLocalVideoOn(info.ConversationId);

        if (bufferedMessages is { Count: > 0 })
        {
            foreach (var message in bufferedMessages)
            {
                if (message.ConversationId == info.ConversationId && !messages.Any(m => m.N == message.N))
                    messages.Add(message);
            }
            messages.Sort((a, b) => a.N.CompareTo(b.N));
        }
        PresentScreen();
    }

    /// <summary>
    /// The end is marked as expected and media detached before the core call, so the resulting end
    /// event is swallowed and no frames are pushed. Core failures are ignored, and RAM is wiped in
    /// every case. IsEnding stops a second call until the wipe.
    /// </summary>
    public async Task LeaveAsync()
    {
        if (IsEnding) return;
        IsEnding = true;
        var active = Session;
        localClosingSessionId = active?.SessionId;
        if (active is not null) ExpectLocalEnd(active.ConversationId);
        Changed?.Invoke();
        DetachCallMedia();
        try
        {
            await control.LeaveLiveChatAsync();
        }
        catch (Exception)
        {
        }
        finally
        {
            WipeRam();
        }
    }

    public async Task EndForEveryoneAsync()
    {
        if (IsEnding) return;
        IsEnding = true;
        var active = Session;
        localClosingSessionId = active?.SessionId;
        if (active is not null) ExpectLocalEnd(active.ConversationId);
        Changed?.Invoke();
        DetachCallMedia();
        try
        {
            await control.EndLiveChatAsync();
        }
        catch (Exception)
        {
            // If ending for everyone fails, this device still tries to leave.
            try { await control.LeaveLiveChatAsync(); }
            catch (Exception) { }
        }
        finally
        {
            WipeRam();
        }
    }

    public void CloseEndedScreen()
    {
        WipeRam();
    }

    private void HandleCallParticipantsChanged(IReadOnlyList<LiveParticipant> participants)
    {
        callVideoBridge?.OnParticipantsChanged(participants);
    }

    /// <summary>
    /// Sets the mask and tells the core video is off, ignoring core failures.
    /// </summary>
    private void PrepareInitialLocalVideoOff(string conversationId)
    {
        forceLocalVideoOff = true;
        try { control.SetCallVideoEnabled(false); } catch (Exception) { }
        CallVideoStatus = null;
    }

    /// <summary>
    /// When a video IO factory is configured but no bridge is attached (attaching failed), video is
    /// rolled back rather than enabled without capture. With no factory at all, the core is enabled
    /// without local capture. Capture failures and core exceptions roll back to off; only the core
    /// exception sets Error.
    /// </summary>
    private void ApplyInitialLocalVideoOn(string conversationId)
    {
        forceLocalVideoOff = false;
        if (callVideoBridge is null && callVideoIOFactory is not null)
        {
            RollBackInitialLocalVideo(conversationId);
            return;
        }
        var bridge = callVideoBridge;
        if (bridge is not null)
        {
            var status = bridge.StartCapture();
            CallVideoStatus = status;
            if (!status.IsCapturing)
            {
                RollBackInitialLocalVideo(conversationId, bridge);
                return;
            }
        }
        try
        {
            control.SetCallVideoEnabled(true);
            var read = ReadCallMediaState(conversationId);
            CallMediaState = LiveCallMedia.ApplyLocalVideoEnabled(CallMediaState, conversationId, true, read);
            var videoBridge = callVideoBridge;
            if (videoBridge is not null)
            {
                videoBridge.OnMediaStateChanged(CallMediaState);
                videoBridge.RequestKeyframe();
            }
        }
        catch (Exception ex)
        {
            callVideoBridge?.StopCapture();
            CallVideoStatus = null;
            var rolledBack = LiveCallMedia.ApplyLocalVideoEnabled(CallMediaState, conversationId, false, ReadCallMediaState(conversationId));
            // Forces the flag off if the merge still reports video on.
            CallMediaState = rolledBack.LocalVideoEnabled ? rolledBack with { LocalVideoEnabled = false } : rolledBack;
            Error = ErrorText.For(ex);
        }
    }

    /// <summary>
    /// Local state is forced off whatever the core or the read returns, and the given bridge is
    /// updated to match.
    /// </summary>
    private void RollBackInitialLocalVideo(string conversationId, CallVideoBridge? bridge = null)
    {
        try
        {
            control.SetCallVideoEnabled(false);
        }
        catch (Exception)
        {
            // Local state is rolled back even when the core rejects the change.
        }
        var read = ReadCallMediaState(conversationId);
        var rolledBack = LiveCallMedia.ApplyLocalVideoEnabled(CallMediaState, conversationId, false, read);
        CallMediaState = rolledBack.LocalVideoEnabled ? rolledBack with { LocalVideoEnabled = false } : rolledBack;
        bridge?.OnMediaStateChanged(CallMediaState);
    }

    private void AttachCallMedia(LiveSessionInfo info)
    {
        AttachCallVideo(info);
        AttachCallAudio(info);
    }

    private void DetachCallMedia()
    {
        forceLocalVideoOff = false;
        DetachCallVideo();
        DetachCallAudio();
    }

    /// <summary>
    /// Any existing audio bridge is replaced. The bridge starts with the current mute state, and it
    /// is kept only if it started and the core accepted it as sink; otherwise it is disposed and
    /// the reason stays in CallAudioStatus.
    /// </summary>
    private void AttachCallAudio(LiveSessionInfo info)
    {
        if (disposed || callAudioIOFactory is null || string.IsNullOrEmpty(info.ConversationId)) return;
        DetachCallAudio();
        ICallAudioIO io;
        try { io = callAudioIOFactory(); }
        catch (Exception ex)
        {
            CallAudioStatus = new CallAudioStartResult(CallAudioStartStatus.Unavailable, ex.Message);
            return;
        }
        var bridge = new CallAudioBridge(callAudioCodecFactory, io, PushCallAudioFrameSafe);
        var startStatus = bridge.Start(initialMuted: LocalAudioMuted);
        CallAudioStatus = startStatus;
        if (!startStatus.IsRunning)
        {
            bridge.Dispose();
            return;
        }
        try
        {
            control.AttachCallAudioSink(bridge);
            callAudioBridge = bridge;
        }
        catch (Exception ex)
        {
            bridge.Dispose();
            CallAudioStatus = new CallAudioStartResult(CallAudioStartStatus.Unavailable, ex.Message);
        }
    }

    private void DetachCallAudio()
    {
        var bridge = callAudioBridge;
        // The field is cleared before the core detach, so a failing detach still leaves no bridge
        // referenced.
        callAudioBridge = null;
        CallAudioStatus = null;
        if (bridge is null) return;
        try { control.DetachCallAudioSink(); } catch (Exception) { }
        bridge.Dispose();
    }

    private void AttachCallVideo(LiveSessionInfo info)
    {
        if (disposed || callVideoIOFactory is null ||
            callVideoCodecFactory is null || string.IsNullOrEmpty(info.ConversationId)) return;
        DetachCallVideo();
        // If the probe throws, H264Only is still reported to the core.
        var capabilities = CallVideoCodecCapabilities.H264Only;
        try { capabilities = callVideoCodecFactory.ProbeCapabilities(); }
        catch (Exception) { }
        try { control.SetCallVideoCodecCapabilities(capabilities.ToFfi()); }
        catch (Exception) { }
        ICallVideoCaptureIO io;
        try { io = callVideoIOFactory(); }
        catch (Exception ex)
        {
            CallVideoStatus = new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, ex.Message);
            return;
        }
        var bridge = new CallVideoBridge(
            callVideoCodecFactory,
            io,
            PushCallVideoFrameSafe,
            RemoteVideoFrames,
            NotifyVideoFramesChanged,
            activeConversationId: info.ConversationId);
        // A bridge that cannot start receiving is disposed without setting a status.
        if (!bridge.StartReceiving())
        {
            bridge.Dispose();
            return;
        }
        var observerAttached = false;
        try
        {
            // The observer is registered before the sink, and the bridge is switched to the core's
            // active codec, so both sides start on the same codec. On failure the observer
            // registration is undone.
            control.SetCallVideoCodecObserver(bridge);
            observerAttached = true;
            control.AttachCallVideoSink(bridge);
            var active = control.ActiveCallVideoCodec().ToCallVideoCodec();
            if (active != bridge.Codec) bridge.SetCodec(active);
            callVideoBridge = bridge;
        }
        catch (Exception ex)
        {
            if (observerAttached) { try { control.SetCallVideoCodecObserver(null); } catch (Exception) { } }
            bridge.Dispose();
            CallVideoStatus = new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, ex.Message);
        }
    }

    private void DetachCallVideo()
    {
        var bridge = callVideoBridge;
        callVideoBridge = null;
        CallVideoStatus = null;
        if (bridge is not null)
        {
            try { control.SetCallVideoCodecObserver(null); } catch (Exception) { }
            try { control.DetachCallVideoSink(); } catch (Exception) { }
            bridge.Dispose();
        }
        // Remote frames are cleared even without a bridge; listeners are notified only when Clear
        // reports that it removed something.
        if (RemoteVideoFrames.Clear()) NotifyVideoFramesChanged();
    }

    /// <summary>
    /// Frames are dropped (false) when disposed, ending or without a session; core exceptions also
    /// become false instead of reaching the bridge.
    /// </summary>
    private bool PushCallAudioFrameSafe(ulong timestampMs, byte[] frame)
    {
        if (disposed || IsEnding || Session is null) return false;
        try
        {
            return control.PushCallAudioFrame(timestampMs, frame);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private bool PushCallVideoFrameSafe(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, CallVideoCodec codec, byte[] data)
    {
        if (disposed || IsEnding || Session is null) return false;
        try
        {
            return control.SendCallVideoFrameWithCodec(frameId, timestampMs, layerId, isKeyframe, codec.ToFfi(), data);
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// For audio-only entry, an empty snapshot is created when the core has none, so
    /// LocalVideoEnabled is explicitly false instead of unknown.
    /// </summary>
    private void RefreshCallMediaOnEnter(string conversationId, bool audioOnly = false)
    {
        var state = ReadCallMediaState(conversationId);
        if (audioOnly)
            state = (state ?? LiveCallMedia.EmptySnapshot(conversationId)) with { LocalVideoEnabled = false };
        CallMediaState = state;
        callAudioBridge?.SetMuted(LocalAudioMuted);
        if (CallMediaState is { } current) callVideoBridge?.OnMediaStateChanged(current);
    }

    /// <summary>
    /// Keeps the previous snapshot when the core has none for this conversation.
    /// </summary>
    private void RefreshCallMediaIfAvailable(string conversationId)
    {
        var state = ReadCallMediaState(conversationId);
        if (state is null) return;
        if (forceLocalVideoOff && state.LocalVideoEnabled)
            state = state with { LocalVideoEnabled = false };
        CallMediaState = state;
        callAudioBridge?.SetMuted(state.LocalAudioMuted);
        callVideoBridge?.OnMediaStateChanged(state);
    }

    /// <summary>
    /// Ignores other conversations. LiveCallMedia.ResolveEventSnapshot combines the event with a
    /// fresh read, and a null result discards the event. Capture stops once the snapshot says local
    /// video is off.
    /// </summary>
    private void HandleCallMediaStateChanged(FfiCallMediaState eventState)
    {
        var session = Session;
        if (session is null || session.ConversationId != eventState.ConversationId) return;
        var read = ReadCallMediaState(session.ConversationId);
        var snapshot = LiveCallMedia.ResolveEventSnapshot(session.ConversationId, eventState, read);
        if (snapshot is null) return;
        if (forceLocalVideoOff && snapshot.LocalVideoEnabled)
            snapshot = snapshot with { LocalVideoEnabled = false };
        CallMediaState = snapshot;
        callAudioBridge?.OnMediaStateChanged(snapshot);
        var bridge = callVideoBridge;
        if (bridge is not null)
        {
            if (!snapshot.LocalVideoEnabled && bridge.IsCapturing) bridge.StopCapture();
            bridge.OnMediaStateChanged(snapshot);
        }
        Changed?.Invoke();
    }

    /// <summary>
    /// Returns null for a snapshot of another conversation or on FfiException; other exceptions
    /// reach the caller.
    /// </summary>
    private FfiCallMediaState? ReadCallMediaState(string conversationId)
    {
        try
        {
            var state = control.CallMediaState();
            return state is not null && state.ConversationId == conversationId ? state : null;
        }
        catch (FfiException)
        {
            return null;
        }
    }

    private void NotifyVideoFramesChanged()
    {
        VideoFramesChanged?.Invoke();
    }
/// <summary>
/// RAM is wiped synchronously first, then the core leave runs in the background with failures
/// ignored. With notifyCore false, nothing is marked as expected and the core is not told.
/// </summary>
public void HandleSuspendOrStop(bool notifyCore = true)
    {
        var active = Session;
        localClosingSessionId = active?.SessionId;
        if (notifyCore && active is not null) ExpectLocalEnd(active.ConversationId);
        WipeRam();
        if (notifyCore && active is not null)
        {
            _ = Task.Run(async () =>
            {
                try { await control.LeaveLiveChatAsync(); }
                catch (Exception) { }
            });
        }
    }

    /// <summary>
    /// The epoch is bumped first so every awaiting operation becomes stale. Expected local ends and
    /// the closing session id survive, so end events for sessions closed here are still swallowed
    /// after the wipe. Changed is raised every time.
    /// </summary>
    public void WipeRam()
    {
        lifecycleEpoch++;
        entryBuffer = null;
        DetachCallMedia();
        ClearAllInvitesInRam();
        messages.Clear();
        messages.TrimExcess();
        Session = null;
        ActiveSessionMedia = null;
        CallMediaState = null;
        ConversationTitle = "";
        EndedReason = null;
        EndedOriginatorName = "";
        PendingStart = null;
        Error = null;
        IsStarting = false;
        IsSending = false;
        IsEnding = false;
        TransferringConversationId = null;
        TransferredHere = false;
        rejoinTarget = null;
        ringStartedAtMs = null;
        RingRemainingSeconds = null;
        disconnectedAtMs = null;
        ReconnectingRemainingSeconds = null;
        DismissScreen();
        Changed?.Invoke();
    }

    /// <summary>
    /// After Dispose no expectation is recorded, since Handle already ignores events; the core
    /// leave is attempted either way.
    /// </summary>
    private async Task TearDownOrphanedCoreSessionAsync(LiveSessionInfo info)
    {
        if (!disposed)
        {
            localClosingSessionId = info.SessionId;
            ExpectLocalEnd(info.ConversationId);
        }
        try { await control.LeaveLiveChatAsync(); }
        catch (Exception) { }
    }

    private sealed record RejoinTarget(
        string ConversationId,
        string SessionId,
        FfiCallMediaKind? Media,
        bool AudioOnly)
    {
        /// <summary>
        /// Prints no conversation or session id.
        /// </summary>
        public override string ToString() =>
            $"RejoinTarget(media={Media?.ToString() ?? "text"}, audioOnly={AudioOnly})";
    }

    /// <summary>
    /// Staged copy of what arrived during entry; only the latest session state, participant list
    /// and end reason are kept, plus at most 256 messages and a set of sibling conversation ids.
    /// </summary>
    private sealed class SessionEntryBuffer
    {
        public const int MaxBufferedMessages = 256;
        public SessionEntryBuffer(string conversationId)
        {
            ConversationId = conversationId;
            Messages = new List<LiveMessage>();
            SiblingChanges = new HashSet<string>(StringComparer.Ordinal);
        }
        public string ConversationId { get; }
        public LiveSessionInfo? Session { get; set; }
        public LiveParticipant[]? Participants { get; set; }
        public List<LiveMessage> Messages { get; }
        public LiveEndedReason? EndedReason { get; set; }
        public HashSet<string> SiblingChanges { get; }
    }
}

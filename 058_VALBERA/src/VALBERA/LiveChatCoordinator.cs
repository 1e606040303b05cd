/*
 * Connects the live-chat coordinator to the VALBERA client, the app settings and the system clock,
 * and defines the records it hands to the UI. ClientLiveChatControl forwards each ILiveChatControl
 * member to the same-named Client call. AppSettingsLiveChatNoticePreferences keeps the
 * first-time-notice flag through caller-supplied read and write delegates. PendingLiveStart builds
 * a start-confirmation dialog's title, warning and notes from a LiveHubPreview and the session
 * media. LiveInvitePresentation and VisibleLiveInvite carry the display decision for an
 * invitation.
 */
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The production host controls backed by the initialized VALBERA client.</summary>
internal sealed class ClientLiveChatControl : ILiveChatControl
{
    /// <summary>
    /// The only state; each member below is a one-line forward to this client, so results,
    /// exceptions and threading come from Client unchanged.
    /// </summary>
    private readonly Client _client;

    public ClientLiveChatControl(Client client)
    {
        _client = client;
    }

    public Task<LiveHubPreview> LiveHubPreviewAsync(string conversationId) => _client.LiveHubPreview(conversationId);
    public Task<LiveInvite[]> ActiveLiveInvitesAsync(string conversationId) => _client.ActiveLiveInvites(conversationId);
    public Task<FfiCallMediaKind?> LiveInviteMediaAsync(string conversationId, string sessionId) =>
        _client.LiveInviteMedia(conversationId, sessionId);
    public Task<LiveSessionInfo> StartLiveChatAsync(string conversationId) => _client.StartLiveChat(conversationId);
    public Task<LiveSessionInfo> StartLiveCallAsync(string conversationId, FfiCallMediaKind media) =>
        _client.StartLiveCall(conversationId, media);
    public Task<LiveSessionInfo> JoinLiveChatAsync(string conversationId, string sessionId) =>
        _client.JoinLiveChat(conversationId, sessionId);
    public Task SendLiveMessageAsync(string text) => _client.SendLiveMessage(text);
    public Task LeaveLiveChatAsync() => _client.LeaveLiveChat();
    public Task EndLiveChatAsync() => _client.EndLiveChat();
    public Task DeclineLiveInviteAsync(string conversationId, string sessionId) =>
        _client.DeclineLiveInvite(conversationId, sessionId);
    public Task<LiveSessionInfo?> ActiveLiveSessionAsync() => _client.ActiveLiveSession();
    public Task<FfiCallMediaKind?> ActiveLiveSessionMediaAsync() => _client.ActiveLiveSessionMedia();
    public Task<SiblingLiveSession?> SiblingLiveSessionAsync(string conversationId) =>
        _client.SiblingLiveSession(conversationId);
    public Task<LiveSessionInfo> TransferLiveSessionHereAsync(string conversationId, string sessionId) =>
        _client.TransferLiveSessionHere(conversationId, sessionId);
    /// <summary>
    /// The mute, video and sink members are synchronous and forward straight to the client, unlike
    /// the session calls above, which return the client's tasks.
    /// </summary>
    public void SetCallMuted(bool muted) => _client.SetCallMuted(muted);
    public void SetCallVideoEnabled(bool enabled) => _client.SetCallVideoEnabled(enabled);
    public FfiCallMediaState CallMediaState() => _client.CallMediaState();
    public void AttachCallAudioSink(CallAudioSink sink) => _client.AttachCallAudioSink(sink);
    public void DetachCallAudioSink() => _client.DetachCallAudioSink();
    /// <summary>
    /// Returns the client's bool as is; no checks on the timestamp or frame length are made here.
    /// </summary>
    public bool PushCallAudioFrame(ulong timestampMs, byte[] frame) => _client.PushCallAudioFrame(timestampMs, frame);

    public void AttachCallVideoSink(CallVideoSink sink) => _client.AttachCallVideoSink(sink);
    public void DetachCallVideoSink() => _client.DetachCallVideoSink();

    public bool PushCallVideoFrame(
        uint frameId,
        ulong timestampMs,
        byte layerId,
        bool isKeyframe,
        byte[] data) =>
        _client.PushCallVideoFrame(frameId, timestampMs, layerId, isKeyframe, data);

    public void SetCallVideoCodecCapabilities(FfiVideoCodecCapabilities capabilities) =>
        _client.SetCallVideoCodecCapabilities(capabilities);

    public void SetCallVideoCodecObserver(CallVideoCodecObserver? observer) =>
        _client.SetCallVideoCodecObserver(observer);

    public FfiVideoCodec ActiveCallVideoCodec() => _client.ActiveCallVideoCodec();

    public FfiVideoCodec? RemoteCallVideoCodec(string userId) => _client.RemoteCallVideoCodec(userId);

    /// <summary>
    /// Unlike PushCallVideoFrame, this passes the codec explicitly with each frame.
    /// </summary>
    public bool SendCallVideoFrameWithCodec(
        uint frameId,
        ulong timestampMs,
        byte layerId,
        bool isKeyframe,
        FfiVideoCodec codec,
        byte[] data) =>
        _client.SendCallVideoFrameWithCodec(frameId, timestampMs, layerId, isKeyframe, codec, data);
}

/// <summary>Read-modify-write against the app settings.</summary>
internal sealed class AppSettingsLiveChatNoticePreferences : ILiveChatNoticePreferences
{
    /// <summary>
    /// Both delegates are called on every use, so nothing is cached and each read sees the settings
    /// as they are at that moment.
    /// </summary>
    private readonly Func<AppSettings> _read;
    private readonly Action<AppSettings> _write;

    public AppSettingsLiveChatNoticePreferences(Func<AppSettings> read, Action<AppSettings> write)
    {
        _read = read;
        _write = write;
    }

    public bool HasSeenFirstTimeNotice() => _read().LiveChatNoticeSeen;

    public void MarkFirstTimeNoticeSeen()
    {
        // Reads first and writes only when the flag is still false, so repeated calls cause at
        // most one write. The `with` copy keeps every other setting from the read value.
        var current = _read();
        if (!current.LiveChatNoticeSeen)
        {
            _write(current with { LiveChatNoticeSeen = true });
        }
    }
}

/// <summary>Injectable time sources for the live-chat coordinator.</summary>
internal sealed record LiveChatClock(Func<long> MonotonicMillis, Func<ulong> UnixMillis)
{
    /// <summary>
    /// TickCount64 gives milliseconds since system start and is used for intervals. The Unix time
    /// is clamped at 0 before the unsigned cast, so a clock set before 1970 (say -5 ms) yields 0
    /// instead of wrapping to a huge ulong.
    /// </summary>
    public static readonly LiveChatClock System = new(
        () => Environment.TickCount64,
        () => (ulong)Math.Max(0, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
}

/// <summary>A "Chat live" request awaiting the UI-owned confirmation step.</summary>
internal sealed record PendingLiveStart(
    string ConversationId,
    string ConversationTitle,
    LiveHubPreview Preview,
    bool ShowsFirstTimeNotice,
    FfiCallMediaKind? Media = null
)
{
    /// <summary>
    /// True only for the direct-fallback preview. Title and PrimaryMessage test the same case to
    /// pick their wording.
    /// </summary>
    public bool IsDirectFallback => Preview is LiveHubPreview.DirectFallbackWarning;

    /// <summary>Confirmation-dialog title.</summary>
    public string Title => Preview is LiveHubPreview.DirectFallbackWarning
        ? "No relay available for live chat"
        : LiveChatWording.SessionTitle(Media);

    /// <summary>The primary button when the user agrees to start.</summary>
    public string ConfirmActionLabel => LiveChatWording.StartActionLabel(Media);

    /// <summary>The standing warning this confirmation is anchored to.</summary>
    public string PrimaryMessage => Preview switch
    {
        LiveHubPreview.DirectFallbackWarning direct when direct.IsGroup =>
            "This live chat will run directly on this device and end for everyone if you " +
            "disconnect or leave the app for more than 60 seconds. Group members who are not " +
            "your direct contacts cannot join without a relay.",
        LiveHubPreview.DirectFallbackWarning =>
            "This live chat will run directly on this device and end for everyone if you " +
            "disconnect or leave the app for more than 60 seconds.",
        _ =>
            "Messages in a live chat are not saved, except the invitation record in chat " +
            "history. The session ends when the person who started it ends it or stays " +
            "offline for more than 60 seconds.",
    };

    /// <summary>Lines shown under the warning — the relay origin or, for a direct start,
    /// the paused-relay reason and the first-time notice, then the screenshot caveat.</summary>
    public IReadOnlyList<string> SecondaryNotes
    {
        get
        {
            // A new list is built on each read, so callers may keep or change it without affecting
            // later reads.
            var notes = new List<string>();
            // Only two preview kinds add lines of their own. Any other kind falls through and gets
            // just the screenshot caveat.
            switch (Preview)
            {
                case LiveHubPreview.DirectFallbackWarning direct:
                    // Example: a direct start with reason OwnRelayPaused and ShowsFirstTimeNotice
                    // true yields three notes: the paused-relay line, the notice, then the caveat.
                    if (direct.Reason == DirectFallbackReason.OwnRelayPaused)
                    {
                        notes.Add("Your own relay is currently paused, so this live chat will run directly on this device.");
                    }
                    // On the direct path the primary message is the fallback warning. The
                    // not-saved notice text therefore appears here, and only when the caller
                    // marked this start as a first-time one.
                    if (ShowsFirstTimeNotice)
                    {
                        notes.Add(
                            "Messages in a live chat are not saved, except the invitation record in chat " +
                            "history. The session ends when the person who started it ends it or stays " +
                            "offline for more than 60 seconds.");
                    }
                    break;
                case LiveHubPreview.BlindRelay blind:
                    // Any source other than GroupRelay is worded as the user's own relay.
                    notes.Add(blind.Source == LiveHubSource.GroupRelay
                        ? "Using the group's blind relay (encrypted end to end, nothing saved)."
                        : "Using your blind relay (encrypted end to end, nothing saved).");
                    break;
            }
            // Appended after the switch, so it is the last line on every path.
            notes.Add("VALBERA cannot stop a camera or every screenshot from keeping a copy of what is on screen.");
            return notes;
        }
    }

    /// <summary>
    /// A null Media prints as "text". Conversation id, title and wording are left out of the
    /// string.
    /// </summary>
    public override string ToString() =>
        $"PendingLiveStart(directFallback={IsDirectFallback}, firstTime={ShowsFirstTimeNotice}, media={Media?.ToString() ?? "text"})";

}

/// <summary>The coordinator's presentation decision for a pending live-chat invitation.</summary>
internal sealed record LiveInvitePresentation(
    LiveInviteDisplayKind Kind,
    bool CanJoin,
    string Line,
    string? Detail,
    FfiCallMediaKind? Media = null
)
{
    /// <summary>The primary action's label for the session's media.</summary>
    public string PrimaryActionLabel => LiveChatWording.InvitePrimaryAction(Media);

    /// <summary>Whether the audio-only secondary action applies (video sessions only).</summary>
    public bool ShowsAudioOnlyAction =>
        Kind == LiveInviteDisplayKind.Joinable && CanJoin && Media == FfiCallMediaKind.Video;

    /// <summary>
    /// Prints only kind, joinability and media. Line and Detail are not included.
    /// </summary>
    public override string ToString() =>
        $"LiveInvitePresentation(kind={Kind}, canJoin={CanJoin}, media={Media?.ToString() ?? "text"})";

    /// <summary>
    /// Shared instance with no Media, so ShowsAudioOnlyAction is false. PrimaryActionLabel uses the
    /// wording for null media.
    /// </summary>
    public static readonly LiveInvitePresentation Hidden =
        new(LiveInviteDisplayKind.Hidden, CanJoin: false, Line: "", Detail: null);
}

/// <summary>A live-chat invitation coupled to its presentation decision, ready to render.</summary>
internal sealed record VisibleLiveInvite(LiveInvite Invite, LiveInvitePresentation Presentation, FfiCallMediaKind? Media = null)
{
    /// <summary>
    /// Prints this record's own Media, which is set separately from Presentation.Media. The kind
    /// and joinability come from Presentation.
    /// </summary>
    public override string ToString() =>
        $"VisibleLiveInvite(kind={Presentation.Kind}, canJoin={Presentation.CanJoin}, media={Media?.ToString() ?? "text"})";
}

using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>Live chats and calls of the core client, as the live chat coordinator and session use them.</summary>
internal interface ILiveChatControl
{
    Task<LiveHubPreview> LiveHubPreviewAsync(string conversationId);
    Task<LiveInvite[]> ActiveLiveInvitesAsync(string conversationId);
    Task<FfiCallMediaKind?> LiveInviteMediaAsync(string conversationId, string sessionId);
    Task<LiveSessionInfo> StartLiveChatAsync(string conversationId);
    Task<LiveSessionInfo> StartLiveCallAsync(string conversationId, FfiCallMediaKind media);
    Task<LiveSessionInfo> JoinLiveChatAsync(string conversationId, string sessionId);
    Task SendLiveMessageAsync(string text);
    Task LeaveLiveChatAsync();
    Task EndLiveChatAsync();
    Task DeclineLiveInviteAsync(string conversationId, string sessionId);
    Task<LiveSessionInfo?> ActiveLiveSessionAsync();
    Task<FfiCallMediaKind?> ActiveLiveSessionMediaAsync();
    Task<SiblingLiveSession?> SiblingLiveSessionAsync(string conversationId);
    Task<LiveSessionInfo> TransferLiveSessionHereAsync(string conversationId, string sessionId);
    void SetCallMuted(bool muted);
    void SetCallVideoEnabled(bool enabled);
    FfiCallMediaState CallMediaState();
    void AttachCallAudioSink(CallAudioSink sink);
    void DetachCallAudioSink();
    bool PushCallAudioFrame(ulong timestampMs, byte[] frame);
    void AttachCallVideoSink(CallVideoSink sink);
    void DetachCallVideoSink();
    bool PushCallVideoFrame(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, byte[] data);
    void SetCallVideoCodecCapabilities(FfiVideoCodecCapabilities capabilities);
    void SetCallVideoCodecObserver(CallVideoCodecObserver? observer);
    FfiVideoCodec ActiveCallVideoCodec();
    FfiVideoCodec? RemoteCallVideoCodec(string userId);
    bool SendCallVideoFrameWithCodec(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, FfiVideoCodec codec, byte[] data);
}

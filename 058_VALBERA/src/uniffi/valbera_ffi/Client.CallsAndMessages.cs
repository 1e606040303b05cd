/*
 * Exposes the native client's live-call, call-media, Markdown-flag, message and relay-share
 * operations as C# methods on the partial Client class, each forwarding to exactly one exported
 * native function through the handle supplied by CallWithPointer. Network-facing operations are
 * async: each starts a native future, and _UniFFIAsync.UniffiRustCallAsync drives it with a poll,
 * complete and free trio matched to the result's wire shape (void, RustBuffer or i8), lifts the
 * result, and maps error statuses to FfiException through FfiConverterTypeFfiError. Frame pushing,
 * sink attachment, toggles and codec queries are synchronous RustCall or RustCallWithError
 * invocations that hold the calling thread until native code returns. Arguments are lowered by
 * FfiConverter singletons before crossing and results are lifted back into C# types; this part of
 * the class declares no fields, so all call and message state sits behind the native handle.
 */
using System.Threading.Tasks;

namespace uniffi.valbera_ffi;

internal partial class Client: IClient, System.IDisposable {
    
    /// <summary>
    /// Decline a live-call invite.
    /// </summary>
    public async Task DeclineLiveInvite(string conversationId, string sessionId)  {
        // The void trio (poll_void, complete_void, free_void) is used because the native method
        // yields no value, so the task only signals completion or throws FfiException. Both ids
        // are lowered in the native function's parameter order, conversation first and session
        // second, so swapping the C# arguments would send them to the wrong slots.
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_decline_live_invite(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(sessionId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_void,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// End the local live-chat attempt.
    /// </summary>
    public async Task EndLiveChat()  {
        // Only the handle crosses, with no conversation or session id, so the native side decides
        // which attempt is ended.
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_end_live_chat(
            thisPtr
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_void,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Join the native live call on this device.
    /// </summary>
    public async Task<LiveSessionInfo> JoinLiveChat(string conversationId, string sessionId)  {
        // The result arrives as a RustBuffer, hence the rust_buffer trio, and the lift lambda
        // decodes it into LiveSessionInfo only after the future completes. StartLiveCall,
        // StartLiveChat and TransferLiveSessionHere use the same trio and lifter, so all four
        // return the same session record shape.
        return await _UniFFIAsync.UniffiRustCallAsync<LiveSessionInfo, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_join_live_chat(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(sessionId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeLiveSessionInfo.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Leave the native live call on this device.
    /// </summary>
    public async Task LeaveLiveChat()  {
        // Counterpart of JoinLiveChat that takes no ids, so it acts on whatever call the native
        // client holds for this device.
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_leave_live_chat(
            thisPtr
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_void,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Returns the newest messages of the conversation's live call
    /// on this device.
    /// </summary>
    public async Task<LiveHubPreview> LiveHubPreview(string conversationId)  {
        // Only the conversation id is lowered, with no session id, so the preview is selected by
        // conversation alone; the buffer is lifted into LiveHubPreview only when the future
        // completes without an error status.
        return await _UniFFIAsync.UniffiRustCallAsync<LiveHubPreview, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_live_hub_preview(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeLiveHubPreview.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Audio vs Video of the targeted live-call invite, if still
    /// pending — `None` once answered or declined.
    /// </summary>
    public async Task<FfiCallMediaKind?> LiveInviteMedia(string conversationId, string sessionId)  {
        // An optional enum travels in a RustBuffer rather than as a plain integer, which is why
        // the rust_buffer trio is used here. FfiConverterOptionalTypeFfiCallMediaKind yields null
        // for the absent case, so callers must test for null before reading the kind.
        return await _UniFFIAsync.UniffiRustCallAsync<FfiCallMediaKind?, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_live_invite_media(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(sessionId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterOptionalTypeFfiCallMediaKind.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Queue a message for the live chat on this device.
    /// </summary>
    public async Task SendLiveMessage(string text)  {
        // Only the text is lowered, with no conversation or session id, so the target is whichever
        // live chat the native client currently holds; completion means the native side accepted
        // the message, not that it was delivered.
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_send_live_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(text)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_void,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Probe for a sibling device's already-started live call in
    /// this conversation. `None` when no sibling live call is
    /// reachable.
    /// </summary>
    public async Task<SiblingLiveSession?> SiblingLiveSession(string conversationId)  {
        // A null result from FfiConverterOptionalTypeSiblingLiveSession means no sibling call was
        // reachable, while a failure during the probe raises FfiException instead, so callers
        // should handle the two outcomes separately.
        return await _UniFFIAsync.UniffiRustCallAsync<SiblingLiveSession?, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_sibling_live_session(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterOptionalTypeSiblingLiveSession.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Start the live call for a freshly-composed chat call
    /// (`media` = Audio or Video).
    /// </summary>
    public async Task<LiveSessionInfo> StartLiveCall(string conversationId, FfiCallMediaKind media)  {
        // media is lowered through FfiConverterTypeFfiCallMediaKind, the same enum LiveInviteMedia
        // returns, so a kind read from an invite can be passed straight in.
        return await _UniFFIAsync.UniffiRustCallAsync<LiveSessionInfo, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_start_live_call(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterTypeFfiCallMediaKind.INSTANCE.Lower(media)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeLiveSessionInfo.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Start a live-chat attempt for the targeted conversation.
    /// </summary>
    public async Task<LiveSessionInfo> StartLiveChat(string conversationId)  {
        // Unlike StartLiveCall, no media kind is lowered; only the conversation id crosses, and
        // the result is lifted into the same LiveSessionInfo shape.
        return await _UniFFIAsync.UniffiRustCallAsync<LiveSessionInfo, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_start_live_chat(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeLiveSessionInfo.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// "Transfer to this device": move the live local attempt (or a
    /// named remote `session_id`) to this device.
    /// </summary>
    public async Task<LiveSessionInfo> TransferLiveSessionHere(string conversationId, string? sessionId)  {
        // sessionId goes through FfiConverterOptionalString, so null is sent as an explicit absent
        // value rather than as a string; per the summary, null selects the local attempt and a
        // value names a remote session.
        return await _UniFFIAsync.UniffiRustCallAsync<LiveSessionInfo, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_transfer_live_session_here(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterOptionalString.INSTANCE.Lower(sessionId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeLiveSessionInfo.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Negotiated video codec for the active live call.
    /// </summary>
    public FfiVideoCodec ActiveCallVideoCodec() {
        // RustCall holds the calling thread until native code returns, and no
        // FfiConverterTypeFfiError handler is passed, so error statuses are not mapped to
        // FfiException here. The raw return is lifted into FfiVideoCodec after the call.
        return CallWithPointer(thisPtr =>
            FfiConverterTypeFfiVideoCodec.INSTANCE.Lift(
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_active_call_video_codec(
                    thisPtr,
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Attach Layer-2 call audio playback. Idempotent.
    /// </summary>
    public void AttachCallAudioSink(CallAudioSink sink) {
        // The sink is lowered through FfiConverterTypeCallAudioSink and handed to native code for
        // playback. DetachCallAudioSink takes no argument, so removal never names a particular
        // sink.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_attach_call_audio_sink(
                thisPtr,
                FfiConverterTypeCallAudioSink.INSTANCE.Lower(sink),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Attach the Layer-2 call-video render sink.
    /// </summary>
    public void AttachCallVideoSink(CallVideoSink sink) {
        // Same pattern as the audio sink; DetachCallVideoSink also takes no argument, so attach
        // and detach pair by call order rather than by object.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_attach_call_video_sink(
                thisPtr,
                FfiConverterTypeCallVideoSink.INSTANCE.Lower(sink),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Reads the call's media state synchronously, with no argument beyond the handle.
    /// </summary>
    public FfiCallMediaState CallMediaState() {
        // The raw value is lifted by FfiConverterTypeFfiCallMediaState; with plain RustCall and no
        // typed handler, error statuses are not mapped to FfiException.
        return CallWithPointer(thisPtr =>
            FfiConverterTypeFfiCallMediaState.INSTANCE.Lift(
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_call_media_state(
                    thisPtr,
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Detach Layer-2 call audio playback. Idempotent.
    /// </summary>
    public void DetachCallAudioSink() {
        // Completes synchronously and no argument identifies a sink, matching the idempotent
        // attach described above.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_detach_call_audio_sink(
                thisPtr,
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Video counterpart of DetachCallAudioSink, taking no argument and acting on whatever
    /// AttachCallVideoSink registered.
    /// </summary>
    public void DetachCallVideoSink() {
        // Uses plain RustCall without a typed error handler, like the attach call it pairs with.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_detach_call_video_sink(
                thisPtr,
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Push one audio frame into the live call's Opus encoder.
    /// Returns `true` if the frame was queued, `false` when
    /// there is no connected call. 
    /// </summary>
    public bool PushCallAudioFrame(ulong timestampMs, byte[] frame) {
        // timestampMs is lowered as an unsigned 64-bit value (for example 1000 for a frame one
        // second in) and frame through FfiConverterByteArray. A false result is a normal outcome
        // rather than an exception, so callers pushing frames in a loop should check the returned
        // bool instead of relying on catch blocks.
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_push_call_audio_frame(
                    thisPtr,
                    FfiConverterUInt64.INSTANCE.Lower(timestampMs),FfiConverterByteArray.INSTANCE.Lower(frame),
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Push one video frame into the live call.
    /// Returns `true` if queued.
    /// </summary>
    public bool PushCallVideoFrame(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, byte[] data) {
        // Arguments are lowered in declared order: frameId as uint32, timestampMs as uint64,
        // layerId as one byte (0 to 255), isKeyframe as a boolean and data as a byte array; no
        // codec is passed, unlike SendCallVideoFrameWithCodec.
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_push_call_video_frame(
                    thisPtr,
                    FfiConverterUInt32.INSTANCE.Lower(frameId),FfiConverterUInt64.INSTANCE.Lower(timestampMs),FfiConverterByte.INSTANCE.Lower(layerId),FfiConverterBoolean.INSTANCE.Lower(isKeyframe),FfiConverterByteArray.INSTANCE.Lower(data),
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Queries the video codec for one remote user by id; the result is optional, so callers must
    /// handle null.
    /// </summary>
    public FfiVideoCodec? RemoteCallVideoCodec(string userId) {
        // The result is lifted by FfiConverterOptionalTypeFfiVideoCodec, and plain RustCall means
        // error statuses are not mapped to FfiException.
        return CallWithPointer(thisPtr =>
            FfiConverterOptionalTypeFfiVideoCodec.INSTANCE.Lift(
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_remote_call_video_codec(
                    thisPtr,
                    FfiConverterString.INSTANCE.Lower(userId),
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Synchronous and returns nothing, unlike the codec queries, which return values.
    /// </summary>
    public void RequestCallKeyframe(string userId) {
        // RustCallWithError with FfiConverterTypeFfiError means a native failure raises
        // FfiException here, unlike RemoteCallVideoCodec, which has no typed handler.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCallWithError((CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_request_call_keyframe(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(userId),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Variant of PushCallVideoFrame that also lowers an explicit FfiVideoCodec between isKeyframe
    /// and data; the bool result is lifted the same way.
    /// </summary>
    public bool SendCallVideoFrameWithCodec(uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, FfiVideoCodec codec, byte[] data) {
        // codec uses FfiConverterTypeFfiVideoCodec, the same enum returned by ActiveCallVideoCodec
        // and RemoteCallVideoCodec, so a queried codec can be passed back unchanged.
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_send_call_video_frame_with_codec(
                    thisPtr,
                    FfiConverterUInt32.INSTANCE.Lower(frameId),FfiConverterUInt64.INSTANCE.Lower(timestampMs),FfiConverterByte.INSTANCE.Lower(layerId),FfiConverterBoolean.INSTANCE.Lower(isKeyframe),FfiConverterTypeFfiVideoCodec.INSTANCE.Lower(codec),FfiConverterByteArray.INSTANCE.Lower(data),
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Lowers a single boolean, with true meaning muted; synchronous and without typed error
    /// mapping.
    /// </summary>
    public void SetCallMuted(bool muted) {
        // Plain RustCall with no typed handler, so error statuses are not mapped to FfiException.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_call_muted(
                thisPtr,
                FfiConverterBoolean.INSTANCE.Lower(muted),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// The capabilities record is lowered through FfiConverterTypeFfiVideoCodecCapabilities.
    /// </summary>
    public void SetCallVideoCodecCapabilities(FfiVideoCodecCapabilities capabilities) {
        // RustCallWithError makes a rejected capability set raise FfiException, unlike
        // SetCallMuted and SetCallVideoEnabled, which use plain RustCall.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCallWithError((CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_call_video_codec_capabilities(
                thisPtr,
                FfiConverterTypeFfiVideoCodecCapabilities.INSTANCE.Lower(capabilities),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// The observer is lowered through FfiConverterOptionalTypeCallVideoCodecObserver, so null
    /// detaches it, and handed to native code. No error handler is passed.
    /// </summary>
    public void SetCallVideoCodecObserver(CallVideoCodecObserver? observer) {
        // Unlike the sinks, which use a separate detach method, this single setter both installs
        // and clears the observer.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_call_video_codec_observer(
                thisPtr,
                FfiConverterOptionalTypeCallVideoCodecObserver.INSTANCE.Lower(observer),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Lowers one boolean and returns nothing; the call is synchronous.
    /// </summary>
    public void SetCallVideoEnabled(bool enabled) {
        // Plain RustCall, so error statuses are not mapped to FfiException.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_call_video_enabled(
                thisPtr,
                FfiConverterBoolean.INSTANCE.Lower(enabled),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Applies per userId; maxLayer is one byte (0 to 255) and maxBitrateKbps an unsigned 16-bit
    /// value, so a cap of 1500 crosses as 1500 while anything above 65535 cannot be expressed by
    /// the C# type.
    /// </summary>
    public void SetCallVideoLayerPreference(string userId, byte maxLayer, ushort maxBitrateKbps) {
        // The three arguments are lowered in declared order and the call runs synchronously with
        // no typed error handler.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_call_video_layer_preference(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(userId),FfiConverterByte.INSTANCE.Lower(maxLayer),FfiConverterUInt16.INSTANCE.Lower(maxBitrateKbps),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Current process-global feature flag for native Markdown
    /// rendering.
    /// </summary>
    public bool MarkdownRenderingEnabled() {
        // Although the summary calls the flag process-global, it is still read through this
        // client's handle; RustCallWithError maps failures to FfiException before the result is
        // lifted into bool.
        return CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError((CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_markdown_rendering_enabled(
                    thisPtr,
                    ref status
                    )
                )
            )
        );
    }
    
    /// <summary>
    /// Enable or disable native Markdown rendering process-wide.
    /// </summary>
    public void SetMarkdownRenderingEnabled(bool enabled) {
        // Uses the same error path as the getter; per the summary the effect is process-wide, so a
        // later MarkdownRenderingEnabled read through any client should reflect it.
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCallWithError((CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_markdown_rendering_enabled(
                thisPtr,
                FfiConverterBoolean.INSTANCE.Lower(enabled),
                ref status
                )
            )
        );
    }
    
    /// <summary>
    /// Mark a message deleted and tombstone its attachment.
    /// </summary>
    public async Task<Message> DeleteMessage(string conversationId, string messageId)  {
        // The updated Message is lifted from a RustBuffer after completion, giving callers the
        // post-delete view without a separate fetch.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_delete_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Takes the same two ids as ResendNotSentMessage and SendAgainMessage.
    /// </summary>
    public async Task DismissNotSentMessage(string conversationId, string messageId)  {
        // Uses the void trio, so unlike the resend paths the caller receives no Message and must
        // update its own view of the conversation.
        await _UniFFIAsync.UniffiRustCallAsync<FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_dismiss_not_sent_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_void,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_void,
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Publish an edit of the message and return the updated view.
    /// </summary>
    public async Task<Message> EditMessage(string conversationId, string messageId, string text)  {
        // The three strings are lowered in order (conversation, message, new text) and the
        // returned buffer is lifted into Message.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_edit_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId),FfiConverterString.INSTANCE.Lower(text)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// The emoji is passed as a plain string with no checks on this side, and the caller gets back
    /// the message with its reactions as updated natively.
    /// </summary>
    public async Task<Message> React(string conversationId, string messageId, string emoji)  {
        // The rust_buffer trio and FfiConverterTypeMessage lifter match the other
        // message-returning calls, so any failure surfaces as FfiException.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_react(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId),FfiConverterString.INSTANCE.Lower(emoji)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Takes the same arguments as React and returns a Message the same way.
    /// </summary>
    public async Task<Message> RemoveReaction(string conversationId, string messageId, string emoji)  {
        // The emoji string is lowered unchanged; matching it to an existing reaction is left to
        // native code.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_remove_reaction(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId),FfiConverterString.INSTANCE.Lower(emoji)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Takes the same two ids as SendAgainMessage; the two differ only in which native function
    /// they call.
    /// </summary>
    public async Task<Message> ResendNotSentMessage(string conversationId, string messageId)  {
        // The result buffer is lifted into Message after completion, and failures raise
        // FfiException.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_resend_not_sent_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Same signature and result path as ResendNotSentMessage, but it calls a separate native
    /// function.
    /// </summary>
    public async Task<Message> SendAgainMessage(string conversationId, string messageId)  {
        // Lowers the same two ids and lifts the returned buffer into Message.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_send_again_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Send `text` to `conversation_id` and return the local view.
    /// Creates the conversation on first send.
    /// </summary>
    public async Task<Message> SendMessage(string conversationId, string text)  {
        // Lowers the conversation id and text, then lifts the returned buffer into the Message the
        // summary calls the local view.
        return await _UniFFIAsync.UniffiRustCallAsync<Message, RustBuffer, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_send_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(text)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer,
            (result) => FfiConverterTypeMessage.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
    
    /// <summary>
    /// Accept (`true`) and consume, or decline (`false`) a
    /// pending-share offer. Returns whether an offer existed.
    /// </summary>
    public async Task<bool> AnswerRelayShare(string relay, bool accept)  {
        // The only call here whose native future yields an i8: the poll_i8, complete_i8 and
        // free_i8 trio with the sbyte type parameter carries the boolean, which
        // FfiConverterBoolean lifts back, while accept is lowered with the same converter.
        return await _UniFFIAsync.UniffiRustCallAsync<bool, sbyte, FfiException>(
        CallWithPointer((thisPtr) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_answer_relay_share(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(relay),FfiConverterBoolean.INSTANCE.Lower(accept)
            )),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_i8(future, callback, continuation),
            _UniFFILib.ffi_valbera_ffi_rust_future_complete_i8,
            _UniFFILib.ffi_valbera_ffi_rust_future_free_i8,
            (result) => FfiConverterBoolean.INSTANCE.Lift(result),
            (CallStatusErrorHandler<FfiException>) FfiConverterTypeFfiError.INSTANCE
        );
    }
}

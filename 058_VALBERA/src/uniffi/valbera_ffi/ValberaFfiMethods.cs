/*
 * Exposes the native library's top-level functions to C# as static methods. Each method lowers its
 * C# arguments with the matching FfiConverter, calls the export in _UniFFILib, and lifts the reply
 * back into a C# value. Synchronous calls go through _UniffiHelpers.RustCall or RustCallWithError
 * with a status struct passed by ref. Asynchronous calls start a Rust future and give _UniFFIAsync
 * the poll, complete and free functions for the result kind (void or RustBuffer), plus a lifter
 * when a value comes back. The class holds no state of its own, so calls need no setup order here.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi;


// Top level functions
static class ValberaFfiMethods {
    
    /// <summary>
    /// Asks Rust for the limit on every call and lifts the raw uint unchanged; nothing is cached on
    /// this side. It uses RustCall with no error converter, so no FfiException lifting is set up
    /// for it.
    /// </summary>
    public static uint MaxBoardBodyBytes() =>
        FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_max_board_body_bytes(ref _status)
        ));
        
    /// <summary>
    /// Fetched the same way as MaxBoardBodyBytes: one native call each time, with no error
    /// converter, and the value is returned as a uint.
    /// </summary>
    public static uint MaxBoardTitleBytes() =>
        FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_max_board_title_bytes(ref _status)
        ));
        
    /// <summary>
    /// The fn_func call takes no status argument; it returns a future handle that
    /// UniffiRustCallAsync polls through the void poll function until it is ready. The complete
    /// function then reads the final status, the free function releases the handle, and an error
    /// status is lifted through FfiConverterTypeFfiError into FfiException. Here, service is
    /// lowered as a plain string.
    /// </summary>
    public static async Task EraseProfile(string dataDir, string service) =>
            await _UniFFIAsync.UniffiRustCallAsync<valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_erase_profile(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterString.INSTANCE.Lower(service)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Makes a synchronous call with no error converter. The string comes back in a RustBuffer and
    /// is lifted through FfiConverterString.
    /// </summary>
    public static string ProfileScope(string dataDir) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_profile_scope(
                    FfiConverterString.INSTANCE.Lower(dataDir), ref _status)
        ));
        
    /// <summary>
    /// Unlike EraseProfile, this method lowers service with FfiConverterOptionalString, so its
    /// encoding must match the optional parameter on the native side. The dataProtection flag
    /// crosses as a lowered boolean. The void future is driven the same way as in EraseProfile.
    /// </summary>
    public static async Task ResetProfile(string dataDir, string service, bool dataProtection) =>
            await _UniFFIAsync.UniffiRustCallAsync<valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_reset_profile(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterOptionalString.INSTANCE.Lower(service),
                FfiConverterBoolean.INSTANCE.Lower(dataProtection)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Takes a SecretWrapper lowered by FfiConverterTypeSecretWrapper in place of the service name
    /// and data-protection flag; otherwise the future handling matches ResetProfile.
    /// </summary>
    public static async Task ResetWrappedProfile(string dataDir, SecretWrapper wrapper) =>
            await _UniFFIAsync.UniffiRustCallAsync<valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_reset_wrapped_profile(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterTypeSecretWrapper.INSTANCE.Lower(wrapper)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Has the same argument lowering as ResetProfile (service as an optional string, then the
    /// boolean), but calls the wipe export. Arguments are positional, so their order must stay the
    /// same as the native signature.
    /// </summary>
    public static async Task WipeProfile(string dataDir, string service, bool dataProtection) =>
            await _UniFFIAsync.UniffiRustCallAsync<valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_wipe_profile(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterOptionalString.INSTANCE.Lower(service),
                FfiConverterBoolean.INSTANCE.Lower(dataProtection)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Uses RustCallWithError with the FfiError converter, so an error status from Rust is lifted
    /// into a typed error rather than producing an InvitePreview.
    /// </summary>
    public static InvitePreview PreviewInvite(string uri) =>
        FfiConverterTypeInvitePreview.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_preview_invite(
                    FfiConverterString.INSTANCE.Lower(uri), ref _status)
        ));
        
    /// <summary>
    /// Shares a call shape with ExpandMentionsForEdit, ParseMessageMarkdown and
    /// RenderMentionsPlain: text, isGroup and the members array are lowered in that order, and the
    /// array goes through the sequence converter. Only the export called and the result converter
    /// differ.
    /// </summary>
    public static string CanonicalizeOutgoingMentions(string text, bool isGroup, FfiMentionCandidate[] members) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_canonicalize_outgoing_mentions(
                    FfiConverterString.INSTANCE.Lower(text), 
                    FfiConverterBoolean.INSTANCE.Lower(isGroup), 
                    FfiConverterSequenceTypeFfiMentionCandidate.INSTANCE.Lower(members), ref _status)
        ));
        
    /// <summary>
    /// Passes the same three arguments as CanonicalizeOutgoingMentions to a different export. It
    /// makes no error-converting call, so a failure is not lifted into FfiException here.
    /// </summary>
    public static string ExpandMentionsForEdit(string text, bool isGroup, FfiMentionCandidate[] members) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_expand_mentions_for_edit(
                    FfiConverterString.INSTANCE.Lower(text), 
                    FfiConverterBoolean.INSTANCE.Lower(isGroup), 
                    FfiConverterSequenceTypeFfiMentionCandidate.INSTANCE.Lower(members), ref _status)
        ));
        
    /// <summary>
    /// The cursor is lowered as a uint without any conversion on this side. The result goes through
    /// the optional converter, so a null return means Rust found no mention query at that position.
    /// </summary>
    public static FfiMentionQuery? ExtractMentionQuery(string draft, uint cursorUtf16) =>
        FfiConverterOptionalTypeFfiMentionQuery.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_extract_mention_query(
                    FfiConverterString.INSTANCE.Lower(draft), 
                    FfiConverterUInt32.INSTANCE.Lower(cursorUtf16), ref _status)
        ));
        
    /// <summary>
    /// Lifts a structured FfiParsedMessage instead of a string; otherwise it has the same
    /// three-argument lowering as the other mention functions.
    /// </summary>
    public static FfiParsedMessage ParseMessageMarkdown(string text, bool isGroup, FfiMentionCandidate[] members) =>
        FfiConverterTypeFfiParsedMessage.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_parse_message_markdown(
                    FfiConverterString.INSTANCE.Lower(text), 
                    FfiConverterBoolean.INSTANCE.Lower(isGroup), 
                    FfiConverterSequenceTypeFfiMentionCandidate.INSTANCE.Lower(members), ref _status)
        ));
        
    /// <summary>
    /// Uses the same argument order and plain RustCall as the other mention functions, and lifts a
    /// single string.
    /// </summary>
    public static string RenderMentionsPlain(string text, bool isGroup, FfiMentionCandidate[] members) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_render_mentions_plain(
                    FfiConverterString.INSTANCE.Lower(text), 
                    FfiConverterBoolean.INSTANCE.Lower(isGroup), 
                    FfiConverterSequenceTypeFfiMentionCandidate.INSTANCE.Lower(members), ref _status)
        ));
        
    /// <summary>
    /// Reads the limit from Rust on each call, like the other Max methods, with no caching and no
    /// error converter.
    /// </summary>
    public static uint MaxEmojiBytes() =>
        FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_max_emoji_bytes(ref _status)
        ));
        
    /// <summary>
    /// Makes the same uncached native call as MaxEmojiBytes and returns the value unchanged.
    /// </summary>
    public static uint MaxMessageBytes() =>
        FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_max_message_bytes(ref _status)
        ));
        
    /// <summary>
    /// Lifts the returned string only on success. When the input fails the Rust-side check, the
    /// error status goes through FfiConverterTypeFfiError, the same way as in PreviewInvite.
    /// </summary>
    public static string CheckDirectoryEntry(string text) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_check_directory_entry(
                    FfiConverterString.INSTANCE.Lower(text), ref _status)
        ));
        
    /// <summary>
    /// Follows the same pattern as CheckDirectoryEntry: one string goes in, and either a string
    /// comes back or a typed error is raised through the FfiError converter.
    /// </summary>
    public static string CheckRelay(string text) =>
        FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_valbera_ffi_fn_func_check_relay(
                    FfiConverterString.INSTANCE.Lower(text), ref _status)
        ));
        
    /// <summary>
    /// Uses the RustBuffer poll, complete and free functions because the future yields a buffer.
    /// The result lambda lifts it with the optional WakeNotice converter, so a null means there is
    /// no notice. The service is a plain string here, while conversationId and relay are optional
    /// and may be null.
    /// </summary>
    public static async Task<WakeNotice?> FetchWakeNoticeWithPlatformKeystore(string dataDir, string service, bool dataProtection, string? conversationId, string? relay) =>
            await _UniFFIAsync.UniffiRustCallAsync<WakeNotice?, RustBuffer, valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_fetch_wake_notice_with_platform_keystore(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterString.INSTANCE.Lower(service),
                FfiConverterBoolean.INSTANCE.Lower(dataProtection),
                FfiConverterOptionalString.INSTANCE.Lower(conversationId),
                FfiConverterOptionalString.INSTANCE.Lower(relay)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterOptionalTypeWakeNotice.INSTANCE.Lift(result), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Replaces the service and data-protection pair with a lowered SecretWrapper. The buffer
    /// future handling and optional WakeNotice lifting are the same as in the platform-keystore
    /// variant.
    /// </summary>
    public static async Task<WakeNotice?> FetchWakeNoticeWithSecretWrapper(string dataDir, SecretWrapper wrapper, string? conversationId, string? relay) =>
            await _UniFFIAsync.UniffiRustCallAsync<WakeNotice?, RustBuffer, valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_fetch_wake_notice_with_secret_wrapper(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterTypeSecretWrapper.INSTANCE.Lower(wrapper),
                FfiConverterOptionalString.INSTANCE.Lower(conversationId),
                FfiConverterOptionalString.INSTANCE.Lower(relay)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterOptionalTypeWakeNotice.INSTANCE.Lift(result), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Has the same five arguments and buffer future handling as
    /// FetchWakeNoticeWithPlatformKeystore, but the result is lifted with the optional WakePreview
    /// converter, and a null result means no preview.
    /// </summary>
    public static async Task<WakePreview?> FetchWakeWithPlatformKeystore(string dataDir, string service, bool dataProtection, string? conversationId, string? relay) =>
            await _UniFFIAsync.UniffiRustCallAsync<WakePreview?, RustBuffer, valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_fetch_wake_with_platform_keystore(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterString.INSTANCE.Lower(service),
                FfiConverterBoolean.INSTANCE.Lower(dataProtection),
                FfiConverterOptionalString.INSTANCE.Lower(conversationId),
                FfiConverterOptionalString.INSTANCE.Lower(relay)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterOptionalTypeWakePreview.INSTANCE.Lift(result), FfiConverterTypeFfiError.INSTANCE);

        
    /// <summary>
    /// Uses SecretWrapper credentials like FetchWakeNoticeWithSecretWrapper, and lifts an optional
    /// WakePreview. A null conversationId or relay is sent as an absent optional.
    /// </summary>
    public static async Task<WakePreview?> FetchWakeWithSecretWrapper(string dataDir, SecretWrapper wrapper, string? conversationId, string? relay) =>
            await _UniFFIAsync.UniffiRustCallAsync<WakePreview?, RustBuffer, valbera_ffi.FfiException>(_UniFFILib.uniffi_valbera_ffi_fn_func_fetch_wake_with_secret_wrapper(
                FfiConverterString.INSTANCE.Lower(dataDir),
                FfiConverterTypeSecretWrapper.INSTANCE.Lower(wrapper),
                FfiConverterOptionalString.INSTANCE.Lower(conversationId),
                FfiConverterOptionalString.INSTANCE.Lower(relay)),
                (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
                (future, ref completeStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref completeStatus),
                (future) => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterOptionalTypeWakePreview.INSTANCE.Lift(result), FfiConverterTypeFfiError.INSTANCE);

        
}

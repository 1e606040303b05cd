/*
 * Exposes the Rust client's presence, re-add code, recovery, restore and retirement operations to
 * C#, along with two static factories that create the object. Synchronous methods lower their
 * arguments with FfiConverter singletons, call the native function inside CallWithPointer, and let
 * RustCallWithError check the status slot before the result is lifted. Asynchronous methods start
 * a native future inside CallWithPointer and hand it to UniffiRustCallAsync together with matching
 * poll, complete and free functions. Each method passes FfiConverterTypeFfiError.INSTANCE so that
 * a failed status surfaces as FfiException. The factories produce the ulong handle that is handed
 * to the Client constructor.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

#pragma warning disable 8625


namespace uniffi.valbera_ffi {
internal partial class Client :
    IClient
    , IDisposable
{
    /// <summary>
    /// The native side returns the presence list packed in a RustBuffer, and the sequence converter
    /// lifts it into an array of FfiPresenceEntry.
    /// </summary>
    public FfiPresenceEntry[] ConversationPresence(String conversationId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterSequenceTypeFfiPresenceEntry.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_conversation_presence(
        thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
));
        });
    }
    
    /// <summary>
    /// The native call only starts a future; the void poll, complete and free family matches a call
    /// with no result, so awaiting this yields either completion or an FfiException. A null ttlMs
    /// is encoded by the optional converter as absent rather than as 0, so the native side can tell
    /// an omitted TTL from a TTL of zero.
    /// </summary>
    public async Task PublishCursor(String conversationId, byte[] anchorId, uint offset, uint? ttlMs) {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_publish_cursor(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(conversationId),
                    FfiConverterByteArray.INSTANCE.Lower(anchorId),
                    FfiConverterUInt32.INSTANCE.Lower(offset),
                    FfiConverterOptionalUInt32.INSTANCE.Lower(ttlMs))),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// The complete lambda names its status argument callStatus so it stays distinct from this
    /// method's status parameter. Swapping the names would make the lambda and the presence value
    /// collide.
    /// </summary>
    public async Task PublishPresence(String conversationId, FfiPresenceStatus status, uint? ttlMs) {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_publish_presence(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(conversationId),
                    FfiConverterTypeFfiPresenceStatus.INSTANCE.Lower(status),
                    FfiConverterOptionalUInt32.INSTANCE.Lower(ttlMs))),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus callStatus) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref callStatus),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// Same void future shape as PublishCursor, with the active flag lowered through the boolean
    /// converter and ttlMs through the optional converter.
    /// </summary>
    public async Task PublishTyping(String conversationId, bool active, uint? ttlMs) {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_publish_typing(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(conversationId),
                    FfiConverterBoolean.INSTANCE.Lower(active),
                    FfiConverterOptionalUInt32.INSTANCE.Lower(ttlMs))),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// The single-type-argument RustCallWithError is the variant for native functions that return
    /// nothing, so success is signalled only by the absence of an exception.
    /// </summary>
    public void CancelUseReaddCode() {
            CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<FfiException>(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_use_readd_code(thisPtr, ref _status));
        });
    }
    
    /// <summary>
    /// Runs synchronously, unlike UseReaddCode, which takes the same uri but goes through a future.
    /// The summary comes back in a RustBuffer and is lifted by its type converter.
    /// </summary>
    public ReaddCodeSummary CheckReaddCode(String uri) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterTypeReaddCodeSummary.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_check_readd_code(
        thisPtr, FfiConverterString.INSTANCE.Lower(uri), ref _status)
));
        });
    }
    
    /// <summary>
    /// Void synchronous call keyed by conversationId; apart from an exception on a failed status,
    /// nothing comes back to confirm the close.
    /// </summary>
    public void CloseReaddCode(String conversationId) {
            CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<FfiException>(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_close_readd_code(
        thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
);
        });
    }
    
    /// <summary>
    /// minutes crosses as an unsigned 32-bit value without any check here. Because the result is a
    /// RustBuffer, the rust_buffer poll, complete and free functions must be used, and the extra
    /// lift lambda turns the finished buffer into a ReaddCodeLink.
    /// </summary>
    public async Task<ReaddCodeLink> MakeReaddCode(String conversationId, uint minutes) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_make_readd_code(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(conversationId),
                    FfiConverterUInt32.INSTANCE.Lower(minutes))),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterTypeReaddCodeLink.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// Native booleans cross the boundary as sbyte, which is why RustCallWithError is typed on
    /// sbyte and FfiConverterBoolean does the lift.
    /// </summary>
    public bool ReaddCodeOffered(String conversationId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<sbyte, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_readd_code_offered(
        thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
));
        });
    }
    
    /// <summary>
    /// The optional converter decodes the buffer, so the method returns null when the native side
    /// reports no value. A present value of 0 stays 0 rather than turning into null.
    /// </summary>
    public ulong? ReaddCodeOpen(String conversationId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterOptionalUInt64.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_readd_code_open(
        thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
));
        });
    }
    
    /// <summary>
    /// Asynchronous counterpart to CheckReaddCode for the same uri. The rust_buffer future
    /// functions are paired with a lift into ReaddOutcome.
    /// </summary>
    public async Task<ReaddOutcome> UseReaddCode(String uri) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_use_readd_code(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(uri))),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterTypeReaddOutcome.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// The string array is lowered as a single sequence buffer, the same argument shape
    /// SetTellMarks uses. The RecoveryFinish result is lifted from the returned RustBuffer.
    /// </summary>
    public RecoveryFinish FinishRecovery(String[] tellUserIds) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterTypeRecoveryFinish.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_finish_recovery(
        thisPtr, FfiConverterSequenceString.INSTANCE.Lower(tellUserIds), ref _status)
));
        });
    }
    
    /// <summary>
    /// Needs only the object handle; the returned buffer is lifted into an array of PersonToTell.
    /// </summary>
    public PersonToTell[] PeopleToTell() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterSequenceTypePersonToTell.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_people_to_tell(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// words crosses as one string, not as a list, and the Recovery result is lifted from the
    /// returned buffer.
    /// </summary>
    public Recovery RecoverIdentity(String words) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterTypeRecovery.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_recover_identity(
        thisPtr, FfiConverterString.INSTANCE.Lower(words), ref _status)
));
        });
    }
    
    /// <summary>
    /// Lowers the ids with the same sequence converter as FinishRecovery and returns nothing.
    /// </summary>
    public void SetTellMarks(String[] tellUserIds) {
            CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<FfiException>(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_tell_marks(
        thisPtr, FfiConverterSequenceString.INSTANCE.Lower(tellUserIds), ref _status)
);
        });
    }
    
    /// <summary>
    /// Void future; there is no lift lambda because the void complete function produces no value to
    /// convert.
    /// </summary>
    public async Task AnswerRestoredPhone(bool confirmed) {
        await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_answer_restored_phone(
                    thisPtr, 
                    FfiConverterBoolean.INSTANCE.Lower(confirmed))),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// Uses the optional converter, so this can return null even though the return type is not
    /// marked nullable. Callers must check for null.
    /// </summary>
    public DeviceRemoved DeviceRemoved() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterOptionalTypeDeviceRemoved.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_device_removed(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Unlike RestoreOffer and RestoreStatus, the converter here is not optional, so the result is
    /// lifted directly as an Identity.
    /// </summary>
    public Identity RestoreFromBackup() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterTypeIdentity.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_restore_from_backup(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Optional converter: returns null when the native side has no offer.
    /// </summary>
    public RestoreOffer RestoreOffer() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterOptionalTypeRestoreOffer.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_restore_offer(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Optional converter: returns null when the native side reports no status.
    /// </summary>
    public RestoreStatus RestoreStatus() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterOptionalTypeRestoreStatus.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_restore_status(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Reads the flag as sbyte, lifted to bool; SetRootKeyEscrow writes the same setting.
    /// </summary>
    public bool RootKeyEscrowOn() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<sbyte, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_root_key_escrow_on(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Asynchronous; the uri is lowered as a string and the finished buffer is lifted into
    /// RestoredPhone.
    /// </summary>
    public async Task<RestoredPhone> ScanRestoredPhone(String uri) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_scan_restored_phone(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(uri))),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterTypeRestoredPhone.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// The storage value is lowered by its own type converter before the void synchronous call.
    /// </summary>
    public void SetRestoreStorage(RestoreStorage storage) {
            CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<FfiException>(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_restore_storage(
        thisPtr, FfiConverterTypeRestoreStorage.INSTANCE.Lower(storage), ref _status)
);
        });
    }
    
    /// <summary>
    /// Lowers the flag through the boolean converter; no result comes back beyond the status check.
    /// </summary>
    public void SetRootKeyEscrow(bool on) {
            CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<FfiException>(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_root_key_escrow(
        thisPtr, FfiConverterBoolean.INSTANCE.Lower(on), ref _status)
);
        });
    }
    
    /// <summary>
    /// Starts a future that produces a RustBuffer and lifts it into a LinkOffer once the future
    /// completes.
    /// </summary>
    public async Task<LinkOffer> ShowRestoreOffer(String deviceName) {
        return await _UniFFIAsync.UniffiRustCallAsync(
            CallWithPointer(thisPtr =>
                _UniFFILib.uniffi_valbera_ffi_fn_method_client_show_restore_offer(
                    thisPtr, 
                    FfiConverterString.INSTANCE.Lower(deviceName))),
            (future, callback, continuation) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, callback, continuation),
            (ulong future, ref UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
                result => FfiConverterTypeLinkOffer.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE);
    }

    
    /// <summary>
    /// Returns the native boolean, received as sbyte and lifted; a failure status throws instead of
    /// returning false.
    /// </summary>
    public bool ConfirmSuccessor(String userId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<sbyte, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_confirm_successor(
        thisPtr, FfiConverterString.INSTANCE.Lower(userId), ref _status)
));
        });
    }
    
    /// <summary>
    /// Same sbyte-to-bool shape as ConfirmSuccessor, keyed by a user id.
    /// </summary>
    public bool MarkRetirementTold(String userId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<sbyte, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_retirement_told(
        thisPtr, FfiConverterString.INSTANCE.Lower(userId), ref _status)
));
        });
    }
    
    /// <summary>
    /// Both arguments are strings and are lowered in order, words first and then successorUserId.
    /// Swapping them would compile but send each value to the wrong native parameter.
    /// </summary>
    public bool RetireIdentity(String words, String successorUserId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<sbyte, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_retire_identity(
        thisPtr, FfiConverterString.INSTANCE.Lower(words), FfiConverterString.INSTANCE.Lower(successorUserId), ref _status)
));
        });
    }
    
    /// <summary>
    /// Lifts the returned buffer into an array of RetiredContact; no arguments besides the handle.
    /// </summary>
    public RetiredContact[] RetiredContacts() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterSequenceTypeRetiredContact.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_retired_contacts(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Optional converter: can return null despite the non-nullable return type.
    /// </summary>
    public Retirement Retirement() {
        return CallWithPointer((thisPtr) => {
            return FfiConverterOptionalTypeRetirement.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_retirement(
        thisPtr, ref _status)
));
        });
    }
    
    /// <summary>
    /// Non-optional converter, so a SuccessorOffer is always lifted when the call succeeds.
    /// </summary>
    public SuccessorOffer SuccessorOffer(String userId) {
        return CallWithPointer((thisPtr) => {
            return FfiConverterTypeSuccessorOffer.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_method_client_successor_offer(
        thisPtr, FfiConverterString.INSTANCE.Lower(userId), ref _status)
));
        });
    }
    
    
    /// <summary>
    /// The native constructor returns the new object's handle as a ulong. Because RustCallWithError
    /// runs while the constructor argument is being evaluated, a failed status throws before any
    /// Client is created.
    /// </summary>
    public static Client NewWithPlatformKeystore(String dataDir, String service, bool dataProtection) {
        return new Client(_UniffiHelpers.RustCallWithError<ulong, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_constructor_client_new_with_platform_keystore(FfiConverterString.INSTANCE.Lower(dataDir), FfiConverterString.INSTANCE.Lower(service), FfiConverterBoolean.INSTANCE.Lower(dataProtection), ref _status)
));
    }

    /// <summary>
    /// Same construction path as NewWithPlatformKeystore, but it passes a SecretWrapper lowered by
    /// its converter in place of the service name and data-protection flag.
    /// </summary>
    public static Client NewWithSecretWrapper(String dataDir, SecretWrapper wrapper) {
        return new Client(_UniffiHelpers.RustCallWithError<ulong, FfiException>(FfiConverterTypeFfiError.INSTANCE,(ref UniffiRustCallStatus _status) => 
    _UniFFILib.uniffi_valbera_ffi_fn_constructor_client_new_with_secret_wrapper(FfiConverterString.INSTANCE.Lower(dataDir), FfiConverterTypeSecretWrapper.INSTANCE.Lower(wrapper), ref _status)
));
    }

    } // Client

}
#pragma warning restore 8625
#pragma warning restore 1591

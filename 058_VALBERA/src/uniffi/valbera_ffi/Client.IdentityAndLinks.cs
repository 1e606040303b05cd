/*
 * Forwards client operations to a native library over the UniFFI boundary and turns the results
 * back into C# values. Each method gets the native handle as thisPtr through CallWithPointer and
 * lowers its arguments with the matching FfiConverter. Synchronous methods run through
 * _UniffiHelpers.RustCallWithError or RustCall, which hand a _UniffiRustCallStatus to the native
 * side and check it when the call returns. Asynchronous methods get a native future handle and
 * pass it to _UniFFIAsync.UniffiRustCallAsync with the poll, complete and free functions that
 * match the return kind. Returned values are lifted by the converter named for the declared C#
 * type.
 */
using System;
using System.Threading.Tasks;

namespace uniffi.valbera_ffi;

internal partial class Client : IClient, IDisposable {
    /// <summary>
    /// Lowers both strings, starts the native call to obtain a future handle, and awaits it; the
    /// Task carries no value, and an error reported by the native side surfaces as an exception
    /// lifted by FfiConverterTypeFfiError.
    /// </summary>
    public async Task RenameGroup(String conversationId, String name) {
        // The three lambdas must all be the void variants, because the future was created for a
        // unit result; UniffiRustCallAsync polls it until ready, reads the outcome with complete,
        // then releases it with free.
        await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_rename_group(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(name)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );

    }
    /// <summary>
    /// The threshold crosses as a plain UInt32, so any value from 0 to 4294967295 reaches the
    /// native side unchanged; no range check happens here.
    /// </summary>
    public async Task SetGroupAdminThreshold(String conversationId, UInt32 adminThreshold) {
        await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_group_admin_threshold(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterUInt32.INSTANCE.Lower(adminThreshold)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );

    }
    /// <summary>
    /// Synchronous, unlike the neighbouring group setters, so it blocks the calling thread until
    /// the native function returns.
    /// </summary>
    public void SetGroupLocalName(String conversationId, String name) {
        
        // The status is passed by ref into the native function; RustCallWithError inspects it
        // afterwards and throws the lifted FfiError when the native side reported one.
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_group_local_name(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(name), ref status)
        ));
    }
    /// <summary>
    /// Seconds travel as UInt32, so the largest expressible retention is 4294967295 seconds, about
    /// 136 years; a caller holding a TimeSpan must convert and bound it before calling.
    /// </summary>
    public async Task SetGroupRetention(String conversationId, UInt32 seconds) {
        await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_group_retention(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterUInt32.INSTANCE.Lower(seconds)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );

    }
    /// <summary>
    /// The relay string is lowered as is; parsing or validating it is left to the native side.
    /// </summary>
    public async Task WithdrawGroupRelay(String conversationId, String relay) {
        await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_withdraw_group_relay(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(relay)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            FfiConverterTypeFfiError.INSTANCE
        );

    }
    /// <summary>
    /// Takes no arguments besides the handle and returns nothing, so success is signalled only by
    /// the absence of an exception.
    /// </summary>
    public void ActAsMainDevice() {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_act_as_main_device(
            thisPtr
        , ref status)
        ));
    }
    /// <summary>
    /// The native side returns a one-byte flag that FfiConverterBoolean lifts into a Boolean;
    /// errors still throw instead of yielding false.
    /// </summary>
    public Boolean CanActAsMainDevice() {
        return FfiConverterBoolean.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_can_act_as_main_device(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// The UInt64 is returned without scaling, so it is whole seconds; comparing it with
    /// DateTimeOffset.ToUnixTimeSeconds, which returns long, needs an explicit cast.
    /// </summary>
    public UInt64 CorrectedUnixSeconds() {
        return FfiConverterUInt64.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_corrected_unix_seconds(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Returns a non-optional record decoded by FfiConverterTypeNewIdentity, so a failure can only
    /// appear as an exception, never as null.
    /// </summary>
    public NewIdentity CreateIdentity() {
        return FfiConverterTypeNewIdentity.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_create_identity(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// The device id is lowered to a native string; the resulting RootKeyNotice record is decoded
    /// only after the status shows success.
    /// </summary>
    public RootKeyNotice DeclareDeviceGone(String deviceId) {
        return FfiConverterTypeRootKeyNotice.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_declare_device_gone(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(deviceId), ref status)
)));}
    /// <summary>
    /// Same path as DeclareDeviceGone with a second string; both strings are lowered in parameter
    /// order, so swapping the two arguments would still compile.
    /// </summary>
    public RootKeyNotice DeclareDeviceGoneWithWords(String deviceId, String words) {
        return FfiConverterTypeRootKeyNotice.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_declare_device_gone_with_words(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(deviceId),FfiConverterString.INSTANCE.Lower(words), ref status)
)));}
    /// <summary>
    /// The optional converter yields null when the native side returns no value, which is a
    /// separate outcome from the exception thrown on error.
    /// </summary>
    public DeviceCopy? DeviceCopy() {
        return FfiConverterOptionalTypeDeviceCopy.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_device_copy(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Lifted through FfiConverterOptionalString, so an absent name comes back as null rather than
    /// as an exception.
    /// </summary>
    public String? DisplayName() {
        return FfiConverterOptionalString.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_display_name(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// The four arguments are lowered in declared order as string, UInt64, byte array and string;
    /// here the token is text, unlike GivePushRegistration, and the Boolean result comes from the
    /// native side.
    /// </summary>
    public Boolean GiveFcmPushRegistration(String deviceId, UInt64 registeredAt, Byte[] gatewayKey, String token) {
        return FfiConverterBoolean.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_give_fcm_push_registration(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(deviceId),FfiConverterUInt64.INSTANCE.Lower(registeredAt),FfiConverterByteArray.INSTANCE.Lower(gatewayKey),FfiConverterString.INSTANCE.Lower(token), ref status)
)));}
    /// <summary>
    /// Identical to GiveFcmPushRegistration except that the token is lowered as a byte array;
    /// gatewayKey and token are both Byte[], so the compiler cannot catch them being swapped.
    /// </summary>
    public Boolean GivePushRegistration(String deviceId, UInt64 registeredAt, Byte[] gatewayKey, Byte[] token) {
        return FfiConverterBoolean.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_give_push_registration(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(deviceId),FfiConverterUInt64.INSTANCE.Lower(registeredAt),FfiConverterByteArray.INSTANCE.Lower(gatewayKey),FfiConverterByteArray.INSTANCE.Lower(token), ref status)
)));}
    /// <summary>
    /// Void and synchronous; the only observable result is whether RustCallWithError throws.
    /// </summary>
    public void GiveUpLink() {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_up_link(
            thisPtr
        , ref status)
        ));
    }
    /// <summary>
    /// Returns the same RootKeyNotice record type as the DeclareDeviceGone methods, decoded after a
    /// successful status.
    /// </summary>
    public RootKeyNotice GiveUpMove() {
        return FfiConverterTypeRootKeyNotice.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_give_up_move(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Boolean answer lifted from the native flag; an error throws rather than reporting false.
    /// </summary>
    public Boolean HoldsRecoveryWords() {
        return FfiConverterBoolean.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_holds_recovery_words(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Unlike CreateIdentity, the result is optional, so null is a normal outcome here.
    /// </summary>
    public Identity? Identity() {
        return FfiConverterOptionalTypeIdentity.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_identity(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// No arguments and no result; errors arrive as exceptions from the FfiError converter.
    /// </summary>
    public void KeepDeviceKey() {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_keep_device_key(
            thisPtr
        , ref status)
        ));
    }
    /// <summary>
    /// Optional record, so callers must handle null separately from exceptions.
    /// </summary>
    public LinkProgress? LinkProgress() {
        return FfiConverterOptionalTypeLinkProgress.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_link_progress(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Boolean flag read synchronously from the native side on each call; nothing is cached here.
    /// </summary>
    public Boolean MoveUnsettled() {
        return FfiConverterBoolean.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_move_unsettled(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// The sequence converter always produces an array, so "no devices" comes back as an empty
    /// array, not null.
    /// </summary>
    public LinkedDevice[] OwnLinkedDevices() {
        return FfiConverterSequenceTypeLinkedDevice.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_own_linked_devices(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Optional string: null when the native side has none, a string otherwise; errors still throw.
    /// </summary>
    public String? RecoveryWords() {
        return FfiConverterOptionalString.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_recovery_words(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Void and synchronous, with the same error path as the other handle-only commands.
    /// </summary>
    public void RelinkDeviceKey() {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_relink_device_key(
            thisPtr
        , ref status)
        ));
    }
    /// <summary>
    /// Both parameters are Byte[] and are lowered in the order gatewayKey then token; passing them
    /// the other way round compiles.
    /// </summary>
    public void SetApnsDoorbellToken(Byte[] gatewayKey, Byte[] token) {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_apns_doorbell_token(
            thisPtr,
            FfiConverterByteArray.INSTANCE.Lower(gatewayKey),FfiConverterByteArray.INSTANCE.Lower(token)
         ,
            ref status)
        ));
    }
    /// <summary>
    /// Same signature as SetApnsDoorbellToken but calls a different native entry point, so choosing
    /// the wrong method is not caught at compile time.
    /// </summary>
    public void SetApnsVoipDoorbellToken(Byte[] gatewayKey, Byte[] token) {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_apns_voip_doorbell_token(
            thisPtr,
            FfiConverterByteArray.INSTANCE.Lower(gatewayKey),FfiConverterByteArray.INSTANCE.Lower(token)
         ,
            ref status)
        ));
    }
    /// <summary>
    /// The name is lowered as a native string; any length or content checks happen on the native
    /// side.
    /// </summary>
    public void SetDisplayName(String name) {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_display_name(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(name)
         ,
            ref status)
        ));
    }
    /// <summary>
    /// Unlike the APNs setters, the token here is a string and is lowered with FfiConverterString.
    /// </summary>
    public void SetFcmDoorbellToken(Byte[] gatewayKey, String token) {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_fcm_doorbell_token(
            thisPtr,
            FfiConverterByteArray.INSTANCE.Lower(gatewayKey),FfiConverterString.INSTANCE.Lower(token)
         ,
            ref status)
        ));
    }
    /// <summary>
    /// Boolean flag lifted from the native side; an error throws instead of returning false.
    /// </summary>
    public Boolean WaitsToRelink() {
        return FfiConverterBoolean.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_waits_to_relink(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Returns the native Boolean for the given user id; no checks on the id happen before the
    /// call.
    /// </summary>
    public Boolean IgnoreUser(String userId) {
        return FfiConverterBoolean.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_ignore_user(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(userId), ref status)
)));}
    /// <summary>
    /// Array of records lifted from the returned buffer; empty when the native list is empty.
    /// </summary>
    public IgnoredUser[] IgnoredUsers() {
        return FfiConverterSequenceTypeIgnoredUser.INSTANCE.Lift(CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_ignored_users(
            thisPtr
        , ref status)
        )));}
    /// <summary>
    /// Read-only check with the same Boolean lifting and error behaviour as IgnoreUser.
    /// </summary>
    public Boolean IsIgnored(String userId) {
        return FfiConverterBoolean.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_is_ignored(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(userId), ref status)
)));}
    /// <summary>
    /// Needs both ids, lowered in parameter order; the result is a non-optional Message, so a
    /// message that cannot be returned surfaces as an exception.
    /// </summary>
    public Message RevealMessage(String conversationId, String messageId) {
        return FfiConverterTypeMessage.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_reveal_message(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId),FfiConverterString.INSTANCE.Lower(messageId), ref status)
)));}
    /// <summary>
    /// Same shape as IgnoreUser, calling the unignore entry point and lifting its Boolean.
    /// </summary>
    public Boolean UnignoreUser(String userId) {
        return FfiConverterBoolean.INSTANCE.Lift(
        CallWithPointer(thisPtr =>
    _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) =>
_UniFFILib.uniffi_valbera_ffi_fn_method_client_unignore_user(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(userId), ref status)
)));}
    /// <summary>
    /// The optional name is lowered with FfiConverterOptionalString, so null is sent as an absent
    /// value; the result buffer uses the rust_buffer poll, complete and free trio.
    /// </summary>
    public async Task<Contact> AcceptInvite(String uri, String? name) {
        // liftFunc runs only after complete reports success, turning the returned buffer into a
        // Contact; on error the FfiError converter throws instead.
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_accept_invite(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(uri),FfiConverterOptionalString.INSTANCE.Lower(name)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterTypeContact.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// Uses NullCallStatusErrorHandler instead of the FfiError converter, so no FfiError is lifted
    /// for this call.
    /// </summary>
    public async Task CancelInvites() {
        await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_invites(
            thisPtr
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_void(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_void(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_void(future),
            NullCallStatusErrorHandler.INSTANCE
        );

    }
    /// <summary>
    /// Same async buffer path as AcceptInvite, taking a user id instead of a link and also
    /// resolving to a Contact.
    /// </summary>
    public async Task<Contact> ConnectToSuccessor(String userId, String? name) {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_connect_to_successor(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(userId),FfiConverterOptionalString.INSTANCE.Lower(name)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterTypeContact.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// Minutes are a UInt32 lowered unchanged; the InviteLink record is lifted from the buffer once
    /// the future completes.
    /// </summary>
    public async Task<InviteLink> CreateInvite(String? name, UInt32 minutes) {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_create_invite(
            thisPtr,
            FfiConverterOptionalString.INSTANCE.Lower(name),FfiConverterUInt32.INSTANCE.Lower(minutes)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterTypeInviteLink.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The only synchronous method here that uses RustCall without an FfiError converter, so no
    /// typed error is lifted; the result is a lifted Boolean.
    /// </summary>
    public Boolean CancelLink() {
        return FfiConverterBoolean.INSTANCE.Lift(
CallWithPointer(
    thisPtr => _UniffiHelpers.RustCall(
        (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_link(
            thisPtr
        , ref status)
)));
    }
    /// <summary>
    /// The code string is passed to the native side as is; a rejected code surfaces as an exception
    /// through FfiConverterTypeFfiError.
    /// </summary>
    public void ConfirmLink(String code) {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_confirm_link(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(code)
         ,
            ref status)
        ));
    }
    /// <summary>
    /// Handle-only void call with the same error path as ConfirmLink.
    /// </summary>
    public void DeclineLink() {
        
        CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref _UniffiRustCallStatus status) => _UniFFILib.uniffi_valbera_ffi_fn_method_client_decline_link(
            thisPtr
        , ref status)
        ));
    }
    /// <summary>
    /// Lowers the link and device name in parameter order and resolves to a LinkJoin record decoded
    /// from the returned buffer.
    /// </summary>
    public async Task<LinkJoin> JoinLink(String uri, String deviceName) {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_join_link(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(uri),FfiConverterString.INSTANCE.Lower(deviceName)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterTypeLinkJoin.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The Boolean is lowered to its native flag form; the LinkOffer record is lifted after the
    /// future completes.
    /// </summary>
    public async Task<LinkOffer> StartLinkOffer(Boolean replacePhone) {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_start_link_offer(
            thisPtr,
            FfiConverterBoolean.INSTANCE.Lower(replacePhone)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterTypeLinkOffer.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// The returned buffer holds a sequence that is lifted into an array, so "no invites" is an
    /// empty array rather than null.
    /// </summary>
    public async Task<LiveInvite[]> ActiveLiveInvites(String conversationId) {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_active_live_invites(
            thisPtr,
            FfiConverterString.INSTANCE.Lower(conversationId)
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterSequenceTypeLiveInvite.INSTANCE.Lift(result),
            FfiConverterTypeFfiError.INSTANCE
        );
    }
    /// <summary>
    /// Optional result under NullCallStatusErrorHandler: null comes back when the native side
    /// returns no value, and no FfiError is lifted.
    /// </summary>
    public async Task<LiveSessionInfo?> ActiveLiveSession() {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_active_live_session(
            thisPtr
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterOptionalTypeLiveSessionInfo.INSTANCE.Lift(result),
            NullCallStatusErrorHandler.INSTANCE
        );
    }
    /// <summary>
    /// Same optional, error-handler-free shape as ActiveLiveSession, lifting an optional
    /// FfiCallMediaKind.
    /// </summary>
    public async Task<FfiCallMediaKind?> ActiveLiveSessionMedia() {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_active_live_session_media(
            thisPtr
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterOptionalTypeFfiCallMediaKind.INSTANCE.Lift(result),
            NullCallStatusErrorHandler.INSTANCE
        );
    }
    /// <summary>
    /// Same pattern again for the optional FfiLiveTransport; callers must check for null before
    /// using the value.
    /// </summary>
    public async Task<FfiLiveTransport?> ActiveLiveTransport() {
        return await _UniFFIAsync.UniffiRustCallAsync(
        CallWithPointer(
            thisPtr =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_active_live_transport(
            thisPtr
        )),
            (future, continuation, data) => _UniFFILib.ffi_valbera_ffi_rust_future_poll_rust_buffer(future, continuation, data),
            (ulong future, ref _UniffiRustCallStatus status) => _UniFFILib.ffi_valbera_ffi_rust_future_complete_rust_buffer(future, ref status),
            future => _UniFFILib.ffi_valbera_ffi_rust_future_free_rust_buffer(future),
            liftFunc: (result) => FfiConverterOptionalTypeFfiLiveTransport.INSTANCE.Lift(result),
            NullCallStatusErrorHandler.INSTANCE
        );
    }
}

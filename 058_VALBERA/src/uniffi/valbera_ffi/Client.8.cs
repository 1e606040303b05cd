/*
 * Exposes part of the Client object's operations to C#, with each method forwarding to one native
 * function in _UniFFILib. Instance methods run inside CallWithPointer, which supplies the object's
 * native handle as thisPtr for that call; the two static factories have no handle yet, so they
 * call a constructor function directly and lift the returned handle into a new Client. Arguments
 * pass through their converter's Lower before the call and results through Lift after it, and
 * these methods keep no C# state of their own. Calls wrapped in RustCallWithError turn a failed
 * status into an exception through FfiConverterTypeFfiError, while calls using RustCall have no
 * such error type.
 */
using System;

namespace uniffi.valbera_ffi;
#pragma warning disable
#nullable enable
internal partial class Client : IClient, IDisposable {
    /// <summary>
    /// Lifts the native sequence into a new string array; the return type is non-nullable, so an
    /// empty native list gives an empty array.
    /// </summary>
    public string[] SharedRelays() {
        return CallWithPointer(thisPtr => FfiConverterSequenceString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_shared_relays(thisPtr, ref _status))));
    }

    /// <summary>
    /// Returns the signed byte exactly as the native call gives it, with no Lift step, because an
    /// sbyte crosses the boundary unchanged; any meaning of its values is defined natively.
    /// </summary>
    public sbyte StayRelayed() {
        return CallWithPointer(thisPtr =>
                       _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_stay_relayed(thisPtr, ref _status))
        );
    }

    /// <summary>
    /// All four arguments are lowered in order before the single native call. after is an optional
    /// string, so null is sent as an absent value rather than an empty string, and limit is passed
    /// on with no range check here. A failed status is lifted and thrown, so no partial page is
    /// returned.
    /// </summary>
    public BoardThreadPage BoardThread(string @conversationId, string @postId, string? @after, uint @limit) {
        return CallWithPointer(thisPtr => FfiConverterTypeBoardThreadPage.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_thread(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), FfiConverterString.INSTANCE.Lower(@postId), FfiConverterOptionalString.INSTANCE.Lower(@after), FfiConverterUInt32.INSTANCE.Lower(@limit), ref _status))
        ));
    }

    /// <summary>
    /// Returns nothing: success is shown only by the absence of an exception from
    /// RustCallWithError.
    /// </summary>
    public void ChooseProfile(string @id) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_choose_profile(thisPtr, FfiConverterString.INSTANCE.Lower(@id), ref _status)));
    }

    /// <summary>
    /// Uses RustCall without an error converter, so this native call declares no FfiError. The
    /// whole array is lowered as one sequence, and an empty array still makes the call.
    /// </summary>
    public void ConfirmScopesDeleted(string[] @scopes) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_confirm_scopes_deleted(thisPtr, FfiConverterSequenceString.INSTANCE.Lower(@scopes), ref _status)));
    }

    /// <summary>
    /// Returns the same string-array shape that ConfirmScopesDeleted accepts, so values read here
    /// can be passed back there unchanged.
    /// </summary>
    public string[] DeletedScopes() {
        return CallWithPointer(thisPtr => FfiConverterSequenceString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_deleted_scopes(thisPtr, ref _status))));
    }

    /// <summary>
    /// Each element is lifted with the UniffiDevice record converter; PeopleToTell uses the same
    /// sequence converter and element type.
    /// </summary>
    public UniffiDevice[] ProfileCandidates() {
        return CallWithPointer(thisPtr => FfiConverterSequenceTypeUniffiDevice.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_profile_candidates(thisPtr, ref _status))));
    }

    /// <summary>
    /// Naming the method after its return type compiles because a return-type position looks up
    /// only types, not methods.
    /// </summary>
    public RecoveryState RecoveryState() {
        return CallWithPointer(thisPtr => FfiConverterTypeRecoveryState.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_recovery_state(thisPtr, ref _status))));
    }

    /// <summary>
    /// Throws when the native call reports an FfiError; otherwise the whole presence sequence is
    /// lifted at once.
    /// </summary>
    public FfiPresenceEntry[] ConversationPresence(string @conversationId) {
        return CallWithPointer(thisPtr => FfiConverterSequenceTypeFfiPresenceEntry.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_conversation_presence(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), ref _status))
        ));
    }

    /// <summary>
    /// Lowers the conversation id the same way as ConversationPresence, but lifts a single
    /// BoardUnread record instead of a sequence.
    /// </summary>
    public BoardUnread BoardUnread(string @conversationId) {
        return CallWithPointer(thisPtr => FfiConverterTypeBoardUnread.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_unread(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), ref _status))
        ));
    }

    /// <summary>
    /// Takes no conversation id, unlike CloseReaddCode, and uses plain RustCall, so it reports no
    /// FfiError.
    /// </summary>
    public void CancelUseReaddCode() {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_use_readd_code(thisPtr, ref _status)));
    }

    /// <summary>
    /// The uri is lowered as an ordinary string and is not parsed or checked here; a malformed
    /// value reaches the native function, and any rejection returns as a thrown FfiError.
    /// </summary>
    public ReaddCodeSummary CheckReaddCode(string @uri) {
        return CallWithPointer(thisPtr => FfiConverterTypeReaddCodeSummary.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_check_readd_code(thisPtr, FfiConverterString.INSTANCE.Lower(@uri), ref _status))
        ));
    }

    /// <summary>
    /// Void result; the only observable outcome on failure is the exception raised from the lifted
    /// FfiError.
    /// </summary>
    public void CloseReaddCode(string @conversationId) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_close_readd_code(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), ref _status)));
    }

    /// <summary>
    /// A failed status throws rather than returning false, so false here always comes from a
    /// successful native call.
    /// </summary>
    public bool ReaddCodeOffered(string @conversationId) {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_readd_code_offered(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), ref _status))
        ));
    }

    /// <summary>
    /// Lifts an optional 64-bit value: an absent native value becomes null, so null and zero stay
    /// distinct, and a returned 0 arrives as 0UL rather than null.
    /// </summary>
    public ulong? ReaddCodeOpen(string @conversationId) {
        return CallWithPointer(thisPtr => FfiConverterOptionalUInt64.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_readd_code_open(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), ref _status))
        ));
    }

    /// <summary>
    /// tellUserIds is lowered as one sequence, the same string-array shape that SetTellMarks
    /// accepts.
    /// </summary>
    public RecoveryFinish FinishRecovery(string[] @tellUserIds) {
        return CallWithPointer(thisPtr => FfiConverterTypeRecoveryFinish.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_finish_recovery(thisPtr, FfiConverterSequenceString.INSTANCE.Lower(@tellUserIds), ref _status))
        ));
    }

    /// <summary>
    /// Plain RustCall with no arguments beyond the handle; the lifted array has the same element
    /// type as ProfileCandidates.
    /// </summary>
    public UniffiDevice[] PeopleToTell() {
        return CallWithPointer(thisPtr => FfiConverterSequenceTypeUniffiDevice.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_people_to_tell(thisPtr, ref _status))));
    }

    /// <summary>
    /// words travels as a single string, with no splitting, trimming or counting done on this side
    /// before the native call.
    /// </summary>
    public Recovery RecoverIdentity(string @words) {
        return CallWithPointer(thisPtr => FfiConverterTypeRecovery.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_recover_identity(thisPtr, FfiConverterString.INSTANCE.Lower(@words), ref _status))
        ));
    }

    /// <summary>
    /// Void result, so a successful call gives no feedback; errors come back only as a thrown
    /// FfiError.
    /// </summary>
    public void SetTellMarks(string[] @tellUserIds) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_tell_marks(thisPtr, FfiConverterSequenceString.INSTANCE.Lower(@tellUserIds), ref _status)));
    }

    /// <summary>
    /// Optional record: null when the native side returns no value, otherwise a lifted
    /// DeviceRemovalInfo. Without an error converter, a failure is not lifted as FfiError.
    /// </summary>
    public DeviceRemovalInfo? DeviceRemoved() {
        return CallWithPointer(thisPtr =>
FfiConverterOptionalTypeDeviceRemovalInfo.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_device_removed(thisPtr, ref _status))
        ));
    }

    /// <summary>
    /// Although it returns a result, it goes through plain RustCall, so a failure is not lifted as
    /// FfiError; null means no RestoreFinish came back.
    /// </summary>
    public RestoreFinish? RestoreFromBackup() {
        return CallWithPointer(thisPtr => FfiConverterOptionalTypeRestoreFinish.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_restore_from_backup(thisPtr, ref _status))));
    }

    /// <summary>
    /// Same optional pattern as RestoreFromBackup: null when the native side returns nothing.
    /// </summary>
    public RestoreOffer? RestoreOffer() {
        return CallWithPointer(thisPtr => FfiConverterOptionalTypeRestoreOffer.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_restore_offer(thisPtr, ref _status))));
    }

    /// <summary>
    /// Method and type share a name, resolved as in RecoveryState; an absent native value lifts to
    /// null.
    /// </summary>
    public RestoreStatus? RestoreStatus() {
        return CallWithPointer(thisPtr => FfiConverterOptionalTypeRestoreStatus.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_restore_status(thisPtr, ref _status))));
    }

    /// <summary>
    /// Read path through RustCall, while the matching SetRootKeyEscrow write can throw an FfiError.
    /// </summary>
    public bool RootKeyEscrowOn() {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
                       _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_root_key_escrow_on(thisPtr, ref _status))
        ));
    }

    /// <summary>
    /// The RestoreStorage value is lowered by its own converter, and this setter uses RustCall, so
    /// it declares no FfiError, unlike SetRootKeyEscrow.
    /// </summary>
    public void SetRestoreStorage(RestoreStorage @storage) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_restore_storage(thisPtr, FfiConverterTypeRestoreStorage.INSTANCE.Lower(@storage), ref _status)));
    }

    /// <summary>
    /// The flag is lowered through FfiConverterBoolean before the call; a failed status throws
    /// instead of returning silently.
    /// </summary>
    public void SetRootKeyEscrow(bool @on) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_root_key_escrow(thisPtr, FfiConverterBoolean.INSTANCE.Lower(@on), ref _status)));
    }

    /// <summary>
    /// The bool result is lifted only on success; on failure an FfiError is thrown and no value is
    /// returned.
    /// </summary>
    public bool ConfirmSuccessor(string @userId) {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_confirm_successor(thisPtr, FfiConverterString.INSTANCE.Lower(@userId), ref _status))
        ));
    }

    /// <summary>
    /// Same shape as ConfirmSuccessor: one lowered user id in, one lifted bool out.
    /// </summary>
    public bool MarkRetirementTold(string @userId) {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_retirement_told(thisPtr, FfiConverterString.INSTANCE.Lower(@userId), ref _status))
        ));
    }

    /// <summary>
    /// Both strings are lowered in argument order, words first, then successorUserId; swapped
    /// arguments would still compile because both are strings.
    /// </summary>
    public bool RetireIdentity(string @words, string @successorUserId) {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_retire_identity(thisPtr, FfiConverterString.INSTANCE.Lower(@words), FfiConverterString.INSTANCE.Lower(@successorUserId), ref _status))
        ));
    }

    /// <summary>
    /// Lifts a single Retirements record, not an array, through plain RustCall.
    /// </summary>
    public Retirements RetiredContacts() {
        return CallWithPointer(thisPtr => FfiConverterTypeRetirements.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_retired_contacts(thisPtr, ref _status))));
    }

    /// <summary>
    /// Non-optional result, so this call always yields a RetirementDeclaration or fails without an
    /// FfiError lift.
    /// </summary>
    public RetirementDeclaration Retirement() {
        return CallWithPointer(thisPtr => FfiConverterTypeRetirementDeclaration.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_retirement(thisPtr, ref _status))));
    }

    /// <summary>
    /// Combines an optional result with an error converter: null means no offer, while a failure
    /// throws rather than returning null.
    /// </summary>
    public SuccessorOffer? SuccessorOffer(string @userId) {
        return CallWithPointer(thisPtr => FfiConverterOptionalTypeSuccessorOffer.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_successor_offer(thisPtr, FfiConverterString.INSTANCE.Lower(@userId), ref _status))
        ));
    }

    /// <summary>
    /// Static factory: no instance exists yet, so it calls the constructor function without
    /// CallWithPointer and lifts the returned handle into a new Client. The caller owns that
    /// object, which implements IDisposable. Any failure throws an FfiError, and no Client is
    /// created.
    /// </summary>
    public static Client NewWithPlatformKeystore(string @dataDir, string @service, bool @dataProtection) {
            return FfiConverterTypeClient.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_constructor_client_new_with_platform_keystore(FfiConverterString.INSTANCE.Lower(@dataDir), FfiConverterString.INSTANCE.Lower(@service), FfiConverterBoolean.INSTANCE.Lower(@dataProtection), ref _status)));
    }

    /// <summary>
    /// Second factory: the SecretWrapper is lowered by its own converter and passed with dataDir;
    /// errors and ownership follow NewWithPlatformKeystore.
    /// </summary>
    public static Client NewWithSecretWrapper(string @dataDir, SecretWrapper @wrapper) {
            return FfiConverterTypeClient.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_constructor_client_new_with_secret_wrapper(FfiConverterString.INSTANCE.Lower(@dataDir), FfiConverterTypeSecretWrapper.INSTANCE.Lower(@wrapper), ref _status)));
    }

    /// <summary>
    /// covers is lowered whole through FfiConverterByteArray, so every byte is passed and an empty
    /// array still makes the call.
    /// </summary>
    public void MarkBoardNotified(string @conversationId, byte[] @covers) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_board_notified(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), FfiConverterByteArray.INSTANCE.Lower(@covers), ref _status)));
    }

    /// <summary>
    /// Reads the setting written by SetNotifyNewBoardPosts, through RustCall with no FfiError.
    /// </summary>
    public bool NotifyNewBoardPosts() {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
                       _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_notify_new_board_posts(thisPtr, ref _status))
        ));
    }

    /// <summary>
    /// Unlike its getter, this write can fail with a thrown FfiError.
    /// </summary>
    public void SetNotifyNewBoardPosts(bool @enabled) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_notify_new_board_posts(thisPtr, FfiConverterBoolean.INSTANCE.Lower(@enabled), ref _status)));
    }

    /// <summary>
    /// Lifts every address book entry into one array through plain RustCall.
    /// </summary>
    public AddressBookEntry[] Contacts() {
        return CallWithPointer(thisPtr => FfiConverterSequenceTypeAddressBookEntry.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_contacts(thisPtr, ref _status))));
    }

    /// <summary>
    /// Returns a lifted bool on success; a failed status throws instead.
    /// </summary>
    public bool MarkIntroducerTold(string @contactId) {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_introducer_told(thisPtr, FfiConverterString.INSTANCE.Lower(@contactId), ref _status))
        ));
    }

    /// <summary>
    /// Both strings are lowered in order, contact id first, then the new name; no length or
    /// empty-name check happens here.
    /// </summary>
    public void RenameContact(string @contactId, string @name) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_rename_contact(thisPtr, FfiConverterString.INSTANCE.Lower(@contactId), FfiConverterString.INSTANCE.Lower(@name), ref _status)));
    }

    /// <summary>
    /// Lifts a SafetyNumber record for one contact; a failed status is thrown as FfiError.
    /// </summary>
    public SafetyNumber SafetyNumber(string @contactId) {
        return CallWithPointer(thisPtr => FfiConverterTypeSafetyNumber.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_safety_number(thisPtr, FfiConverterString.INSTANCE.Lower(@contactId), ref _status))
        ));
    }

    /// <summary>
    /// The verified flag is lowered with FfiConverterBoolean, so true and false both reach the
    /// native side through the same call.
    /// </summary>
    public void SetContactVerified(string @contactId, bool @verified) {
        CallWithPointer(thisPtr =>
        _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_contact_verified(thisPtr, FfiConverterString.INSTANCE.Lower(@contactId), FfiConverterBoolean.INSTANCE.Lower(@verified), ref _status)));
    }

    /// <summary>
    /// Keyed by a conversation id, not a contact id; it returns a lifted bool, and failures throw.
    /// </summary>
    public bool AcceptContactRequest(string @conversationId) {
        return CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(
            _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_method_client_accept_contact_request(thisPtr, FfiConverterString.INSTANCE.Lower(@conversationId), ref _status))
        ));
    }
}
#pragma warning restore
#nullable restore

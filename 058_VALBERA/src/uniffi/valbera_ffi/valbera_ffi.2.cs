/*
 * Client methods that each forward one call to a native valbera_ffi function through a shared
 * pattern: CallWithPointer passes the object's native handle to a lambda as thisPtr, each argument
 * is lowered by its FfiConverter into native form, the native function reports its outcome through
 * a ref UniffiRustCallStatus, and RustCallWithError, given the FfiError converter, handles that
 * status before any return value is lifted back into a C# type. The dataDir constructor gets a
 * handle from the native constructor and passes it to another Client constructor that takes the
 * handle. FfiConverterTypeClient carries a Client across the boundary as its 64-bit handle, either
 * directly or as eight big-endian bytes in a stream.
 */
using System;
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi {
    // The ObjectType for Client
    internal partial class Client: IClient, IDisposable {
        /// <summary>
        /// Void methods lift nothing, so on the C# side the only outcome of the call is how
        /// RustCallWithError handles the status.
        /// </summary>
        public void ActAsMainDevice() => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_act_as_main_device(thisPtr, ref _status)
        ));

        /// <summary>
        /// The native result is not a C# bool; FfiConverterBoolean.Lift converts it, and only after
        /// RustCallWithError has handled the status.
        /// </summary>
        public bool CanActAsMainDevice() => CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_can_act_as_main_device(thisPtr, ref _status)
        )));

        /// <summary>
        /// The 64-bit native result is passed through FfiConverterUInt64.Lift rather than used
        /// directly, in the same way as the other return types.
        /// </summary>
        public ulong CorrectedUnixSeconds() => CallWithPointer(thisPtr => FfiConverterUInt64.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_corrected_unix_seconds(thisPtr, ref _status)
        )));

        /// <summary>
        /// FfiConverterString.Lift builds the C# string from the native return value.
        /// </summary>
        public string CreateIdentity() => CallWithPointer(thisPtr => FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_create_identity(thisPtr, ref _status)
        )));

        /// <summary>
        /// conversationId is lowered inside the lambda, so the conversion runs on every call and
        /// happens after thisPtr is obtained.
        /// </summary>
        public bool ConversationPushEnabled(string conversationId) => CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_conversation_push_enabled(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        /// <summary>
        /// The whole native sequence is lifted in one step into a Conversation[]; converting each
        /// element is left to FfiConverterSequenceTypeConversation.
        /// </summary>
        public Conversation[] Conversations() => CallWithPointer(thisPtr => FfiConverterSequenceTypeConversation.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_conversations(thisPtr, ref _status)
        )));

        public void DeleteConversation(string conversationId) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_delete_conversation(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        ));

        /// <summary>
        /// Arguments are lowered in the native parameter order: conversationId, before, limit.
        /// Because before is nullable it goes through FfiConverterOptionalString, so null arrives
        /// as an absent value rather than an empty string. limit is lowered as a 32-bit unsigned
        /// value, so a limit of 50 crosses as 50.
        /// </summary>
        public HistoryPage History(string conversationId, string? before, uint limit) => CallWithPointer(thisPtr => FfiConverterTypeHistoryPage.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_history(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterOptionalString.INSTANCE.Lower(before), FfiConverterUInt32.INSTANCE.Lower(limit), ref _status)
        )));

        /// <summary>
        /// Unlike History's before, from is a plain string and is lowered with FfiConverterString,
        /// so it cannot express an absent value.
        /// </summary>
        public HistoryPage HistorySince(string conversationId, string from) => CallWithPointer(thisPtr => FfiConverterTypeHistoryPage.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_history_since(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(from), ref _status)
        )));

        public LinkedDeviceNote[] LinkedDevices(string conversationId) => CallWithPointer(thisPtr => FfiConverterSequenceTypeLinkedDeviceNote.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_linked_devices(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        /// <summary>
        /// covers is lowered by FfiConverterByteArray, and the whole array crosses along with the
        /// conversation id.
        /// </summary>
        public void MarkNotified(string conversationId, byte[] covers) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_notified(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterByteArray.INSTANCE.Lower(covers), ref _status)
        ));

        public void MarkRead(string conversationId, string upTo) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_mark_read(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(upTo), ref _status)
        ));

        /// <summary>
        /// The returned sequence is lifted element by element by
        /// FfiConverterSequenceTypeNotifiable. The method needs nothing but the handle.
        /// </summary>
        public Notifiable[] Notifiable() => CallWithPointer(thisPtr => FfiConverterSequenceTypeNotifiable.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_notifiable(thisPtr, ref _status)
        )));

        public Refusal[] Refusals(string conversationId) => CallWithPointer(thisPtr => FfiConverterSequenceTypeRefusal.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_refusals(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        /// <summary>
        /// enabled goes through FfiConverterBoolean.Lower, the inverse of the Lift used by
        /// ConversationPushEnabled.
        /// </summary>
        public void SetConversationPushEnabled(string conversationId, bool enabled) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_conversation_push_enabled(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterBoolean.INSTANCE.Lower(enabled), ref _status)
        ));

        public Unreadable[] Unreadable(string conversationId) => CallWithPointer(thisPtr => FfiConverterSequenceTypeUnreadable.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_unreadable(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        public bool UpdateNeeded() => CallWithPointer(thisPtr => FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_update_needed(thisPtr, ref _status)
        )));

        /// <summary>
        /// The result is lifted by FfiConverterSequenceString into a string[]. The two ids are
        /// lowered conversationId first, then entryId.
        /// </summary>
        public string[] BoardFileRefs(string conversationId, string entryId) => CallWithPointer(thisPtr => FfiConverterSequenceString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_board_file_refs(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(entryId), ref _status)
        )));

        /// <summary>
        /// The single returned record is lifted by FfiConverterTypeFfiDownloadCapCheck. The ids are
        /// lowered conversationId first, then fileId.
        /// </summary>
        public FfiDownloadCapCheck CheckGroupFileDownloadCap(string conversationId, string fileId) => CallWithPointer(thisPtr => FfiConverterTypeFfiDownloadCapCheck.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_check_group_file_download_cap(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(fileId), ref _status)
        )));

        /// <summary>
        /// No CallWithPointer here: no handle exists until the native constructor returns.
        /// RustCallWithError yields the raw handle, which this(...) hands to the constructor that
        /// takes a ulong, the same one FfiConverterTypeClient.Lift uses. If the status reports a
        /// failure, it is handled before any Client is built around a handle.
        /// </summary>
        public Client(string dataDir) :
            this(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
        _UniFFILib.uniffi_valbera_ffi_fn_constructor_client_new(FfiConverterString.INSTANCE.Lower(dataDir), ref _status))
        ) {}

        public FfiGroupFilesSnapshot ListGroupFiles(string conversationId) => CallWithPointer(thisPtr => FfiConverterTypeFfiGroupFilesSnapshot.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_list_group_files(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        /// <summary>
        /// maxBytes is nullable and lowered by FfiConverterOptionalUInt64, so null and 0 reach the
        /// native side as different values. The result is a stats record lifted by
        /// FfiConverterTypeFfiFileBlobEvictionStats.
        /// </summary>
        public FfiFileBlobEvictionStats SetGroupFileCacheCap(string conversationId, ulong? maxBytes) => CallWithPointer(thisPtr => FfiConverterTypeFfiFileBlobEvictionStats.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_group_file_cache_cap(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterOptionalUInt64.INSTANCE.Lower(maxBytes), ref _status)
        )));

        public AdminVote[] AdminVotes(string conversationId) => CallWithPointer(thisPtr => FfiConverterSequenceTypeAdminVote.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_admin_votes(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        public void AskToBeAddedAgain(string conversationId) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_ask_to_be_added_again(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        ));

        /// <summary>
        /// Argument order matters because both parameters are strings: conversationId is lowered
        /// first and contactId second, matching the native signature.
        /// </summary>
        public void CancelAddRequest(string conversationId, string contactId) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_cancel_add_request(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterString.INSTANCE.Lower(contactId), ref _status)
        ));

        /// <summary>
        /// Returns one Conversation through FfiConverterTypeConversation, not a sequence as
        /// Conversations() does.
        /// </summary>
        public Conversation CreateGroup(string name) => CallWithPointer(thisPtr => FfiConverterTypeConversation.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_create_group(thisPtr, FfiConverterString.INSTANCE.Lower(name), ref _status)
        )));

        public GroupInviteProposal[] GroupInviteProposals(string conversationId) => CallWithPointer(thisPtr => FfiConverterSequenceTypeGroupInviteProposal.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_group_invite_proposals(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        public GroupRelay[] GroupRelays(string conversationId) => CallWithPointer(thisPtr => FfiConverterSequenceTypeGroupRelay.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_group_relays(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        )));

        public void KeepJoinFailed(string conversationId) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_keep_join_failed(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), ref _status)
        ));

        /// <summary>
        /// name goes through FfiConverterOptionalString, so passing null sends an absent value
        /// rather than an empty string.
        /// </summary>
        public void SetGroupLocalName(string conversationId, string? name) => CallWithPointer(thisPtr => _UniffiHelpers.RustCallWithError(FfiConverterTypeFfiError.INSTANCE, (ref UniffiRustCallStatus _status) =>
            _UniFFILib.uniffi_valbera_ffi_fn_method_client_set_group_local_name(thisPtr, FfiConverterString.INSTANCE.Lower(conversationId), FfiConverterOptionalString.INSTANCE.Lower(name), ref _status)
        ));

    }

    /// <summary>
    /// Lets a Client be passed to or returned from native code as its 64-bit handle, which is the
    /// ulong type parameter.
    /// </summary>
    internal class FfiConverterTypeClient: FfiConverter<Client, ulong> {
        /// <summary>
        /// One shared instance, reached through INSTANCE in the same way as the other converters
        /// used above.
        /// </summary>
        public static FfiConverterTypeClient INSTANCE = new FfiConverterTypeClient();

        public override ulong Lower(Client value) {
            // Returns the thisPtr value that CallWithPointer hands to the lambda, so the lowered
            // form is the raw handle itself.
            return value.CallWithPointer(thisPtr => thisPtr);
        }

        public override Client Lift(ulong value) {
            // Each Lift creates a new wrapper, so lifting the same handle twice gives two distinct
            // Client objects.
            return new Client(value);
        }

        public override Client Read(BigEndianStream stream) {
            // Reads the handle as an eight-byte big-endian ulong, then wraps it through Lift.
            return Lift(stream.ReadULong());
        }

        public override int AllocationSize(Client value) {
            // Always 8, whatever the value, because the serialized form is exactly one ulong
            // handle.
            return 8;
        }

        public override void Write(Client value, BigEndianStream stream) {
            // Writes the lowered handle, so a later Read of these eight bytes produces a new
            // Client around the same handle value.
            stream.WriteULong(Lower(value));
        }
    }
}

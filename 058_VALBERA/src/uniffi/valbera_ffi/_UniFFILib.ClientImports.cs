/*
 * Declares the native entry points of the valbera_ffi library that the C# bindings call, each as a
 * LibraryImport partial method using the C calling convention, with a marshalling stub generated
 * at compile time. Calls that take a UniffiRustCallStatus by reference are synchronous, and the
 * native side writes the outcome into that status; their return value is meaningful only when the
 * status reports success. Calls that return a ulong and take no status start a native future
 * instead. The caller drives that future with the poll function for its result type and releases
 * it with the matching free function. The callback-vtable functions at the end register tables of
 * function pointers through which the library calls back into C#, so they have to run before any
 * handle of those callback types is passed in.
 */
namespace uniffi.valbera_ffi;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static partial class _UniFFILib {
    /// <summary>
    /// ptr is the client object's handle as a 64-bit integer. conversationId is a string lowered
    /// into a RustBuffer, and ownership of that buffer passes to the library with the call, so the
    /// caller must not free or reuse it afterwards. The return type is void, so the status is the
    /// only sign of failure.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_ask_to_be_added_again")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_ask_to_be_added_again(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Both identifiers cross as RustBuffer, so swapping conversationId and contactId at a call
    /// site still compiles; the order here, conversation first and then contact, is what the native
    /// symbol expects.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_add_request")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_cancel_add_request(ulong ptr, RustBuffer conversationId, RustBuffer contactId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The returned RustBuffer is serialized data owned by the caller: the bindings read the value
    /// out of it and then hand the buffer back to the library to be freed. Its contents are only to
    /// be read when the status code is success.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_create_group")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_create_group(ulong ptr, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Same shape as create_group: one string in, one serialized buffer out, which the bindings
    /// lift into the declared return type and then free.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_group_invite_proposals")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_group_invite_proposals(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The result comes back serialized in a RustBuffer, not as native objects, so reading it never
    /// leaves a pointer into library memory on the C# side.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_group_relays")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_group_relays(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Void return with a status: the call either succeeds or fills in the status, and no buffer
    /// comes back that would need freeing.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_keep_join_failed")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_keep_join_failed(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// conversationId comes before name; both are lowered strings, so the compiler cannot catch a
    /// swap between them.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_group_local_name")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_group_local_name(ulong ptr, RustBuffer conversationId, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Nothing crosses here except the client handle and the outcome, so a caller learns of failure
    /// only by checking the status code after the call returns.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_act_as_main_device")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_act_as_main_device(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A bool lowered to sbyte: the library answers 1 for true and 0 for false, and the bindings
    /// turn that byte back into a bool.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_can_act_as_main_device")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_can_act_as_main_device(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A plain u64 result, not a future handle. This method takes the status parameter and runs
    /// synchronously, which is the difference from the futures later in this class that also come
    /// back as ulong.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_corrected_unix_seconds")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_corrected_unix_seconds(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Takes no input but the handle and returns a serialized buffer that the caller owns and has
    /// to free once lifted.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_create_identity")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_create_identity(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// deviceId goes in as a lowered string; the returned buffer carries the serialized result and
    /// is owned by the caller.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_declare_device_gone")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_declare_device_gone(ulong ptr, RustBuffer deviceId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Same result type as declare_device_gone with one extra words buffer after deviceId, so both
    /// can share the same lifting code for their result.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_declare_device_gone_with_words")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_declare_device_gone_with_words(ulong ptr, RustBuffer deviceId, RustBuffer words, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Returns a caller-owned RustBuffer; when the status is not success, the returned value is not
    /// read.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_device_copy")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_device_copy(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The display name comes back serialized in a RustBuffer rather than as a C string, so no
    /// terminator or native string lifetime is involved.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_display_name")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_display_name(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// registeredAt is a raw u64 passed by value, unlike the three string arguments. The outcome is
    /// a bool carried in an sbyte, with 1 for true.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_fcm_push_registration")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_give_fcm_push_registration(ulong ptr, RustBuffer deviceId, ulong registeredAt, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The signature is identical to give_fcm_push_registration (deviceId, registeredAt,
    /// gatewayKey, token, then status), so the two differ only in the entry point they bind.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_push_registration")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_give_push_registration(ulong ptr, RustBuffer deviceId, ulong registeredAt, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Void, unlike give_up_move just below, which returns a buffer; the two give_up calls cannot
    /// share a result path.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_up_link")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_give_up_link(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Returns a serialized result that the caller owns. It is synchronous even though its
    /// neighbours in purpose may run as futures.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_up_move")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_give_up_move(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A bool carried as sbyte: 1 means true and 0 means false.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_holds_recovery_words")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_holds_recovery_words(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The caller lifts the returned buffer and then frees it; nothing in the signature keeps a
    /// native pointer alive on the C# side.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_identity")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_identity(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Handle and status only: the outcome is success or an error code in the status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_keep_device_key")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_keep_device_key(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A synchronous read that returns serialized data, so callers can query it without driving a
    /// future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_link_progress")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_link_progress(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Another sbyte-encoded bool; a value of 0 means false.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_move_unsettled")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_move_unsettled(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A list, if that is what the return type encodes, crosses as one serialized RustBuffer, not
    /// as an array of pointers.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_own_linked_devices")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_own_linked_devices(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Returned as a caller-owned buffer like every other string result; the bindings free it after
    /// lifting.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_recovery_words")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_recovery_words(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Void with status, the same shape as keep_device_key above.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_relink_device_key")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_relink_device_key(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// gatewayKey comes before token; both are lowered strings, and the library takes ownership of
    /// both buffers.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_apns_doorbell_token")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_apns_doorbell_token(ulong ptr, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Same argument list as set_apns_doorbell_token, bound to a different native symbol.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_apns_voip_doorbell_token")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_apns_voip_doorbell_token(ulong ptr, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// name is lowered into a RustBuffer that passes to the library, and the call returns nothing
    /// besides the status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_display_name")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_display_name(ulong ptr, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Third doorbell-token setter with the gatewayKey, token order; a wrong argument order here is
    /// not caught by the types.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_fcm_doorbell_token")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_fcm_doorbell_token(ulong ptr, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A bool answer encoded as sbyte, read only when the status is success.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_waits_to_relink")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_waits_to_relink(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// ignore_user, is_ignored and unignore_user all take a single userId and return an sbyte bool.
    /// They are distinct entry points, so which one a call reaches depends only on the symbol
    /// bound.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_ignore_user")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_ignore_user(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The set of ignored users comes back in one serialized RustBuffer owned by the caller.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_ignored_users")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_ignored_users(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A pure query by signature: userId in, an sbyte bool out, with 1 meaning true.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_is_ignored")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_is_ignored(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// conversationId and then messageId, both lowered strings; the result buffer has to be freed
    /// after lifting.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_reveal_message")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_reveal_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The counterpart signature to ignore_user: the same argument and return types, bound to a
    /// different symbol.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_unignore_user")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_unignore_user(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Synchronous with an sbyte bool result, while decline_link and confirm_link below return
    /// void.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_link")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_cancel_link(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// code is passed as a lowered string, not a number, so any format checking is left to the
    /// library.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_confirm_link")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_confirm_link(ulong ptr, RustBuffer code, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Handle and status only; the result is success or an error in the status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_decline_link")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_decline_link(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    // The rest of the client's methods and the future functions. A method that the bindings await
    // starts a native future and answers its handle; it takes no status, the future's complete
    // function reports the outcome. Poll hands the future a continuation (a cdecl function pointer)
    // and the data to call it with.
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_free_rust_buffer")]
    public unsafe static partial void ffi_valbera_ffi_rust_future_free_rust_buffer(ulong handle);
    /// <summary>
    /// Free releases the native future behind a handle. It is called once per handle after the
    /// result has been collected, and the handle is not used again afterwards. The free function
    /// must come from the same family as the poll, so a handle polled with poll_i8 is freed with
    /// free_i8.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_free_i8")]
    public unsafe static partial void ffi_valbera_ffi_rust_future_free_i8(ulong handle);
    /// <summary>
    /// Frees futures whose result is void; it takes only the handle, because a void future leaves
    /// no result buffer to release.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_free_void")]
    public unsafe static partial void ffi_valbera_ffi_rust_future_free_void(ulong handle);
    /// <summary>
    /// callback is a cdecl function pointer that the library invokes with callbackData and a poll
    /// code. That call may come before poll returns or later on another thread. callbackData is an
    /// opaque 64-bit value the bindings use to find their waiting task, so whatever it refers to
    /// must stay reachable until the callback has fired.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_poll_i8")]
    public unsafe static partial void ffi_valbera_ffi_rust_future_poll_i8(ulong handle, System.IntPtr callback, ulong callbackData);
    /// <summary>
    /// Every future handle is a plain ulong, so the types cannot stop a handle of one result family
    /// from being polled with another family's function; the caller has to pair them.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_poll_rust_buffer")]
    public unsafe static partial void ffi_valbera_ffi_rust_future_poll_rust_buffer(ulong handle, System.IntPtr callback, ulong callbackData);
    /// <summary>
    /// Each poll arms the callback for one wake-up. When the poll code says the future is not ready
    /// yet, the bindings call poll again with the callback.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_poll_void")]
    public unsafe static partial void ffi_valbera_ffi_rust_future_poll_void(ulong handle, System.IntPtr callback, ulong callbackData);
    /// <summary>
    /// A free function rather than a method: it takes no client handle, so it can start before any
    /// client exists. dataDir and service are lowered strings, and the ulong returned is a future
    /// handle.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_erase_profile")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_erase_profile(RustBuffer dataDir, RustBuffer service);
    /// <summary>
    /// dataProtection is a bool lowered to sbyte (1 or 0). The argument order is dataDir, service,
    /// dataProtection, conversationId, relay, with four of them sharing the RustBuffer type.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_fetch_wake_notice_with_platform_keystore")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_fetch_wake_notice_with_platform_keystore(RustBuffer dataDir, RustBuffer service, sbyte dataProtection, RustBuffer conversationId, RustBuffer relay);
    /// <summary>
    /// wrapper is a 64-bit handle to a C# object of the secretwrapper callback interface, which the
    /// library reaches through the table registered by the last entry of this class.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_fetch_wake_notice_with_secret_wrapper")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_fetch_wake_notice_with_secret_wrapper(RustBuffer dataDir, ulong wrapper, RustBuffer conversationId, RustBuffer relay);
    /// <summary>
    /// Same argument list as fetch_wake_notice_with_platform_keystore, bound to a different symbol.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_fetch_wake_with_platform_keystore")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_fetch_wake_with_platform_keystore(RustBuffer dataDir, RustBuffer service, sbyte dataProtection, RustBuffer conversationId, RustBuffer relay);
    /// <summary>
    /// Mirrors fetch_wake_notice_with_secret_wrapper: a wrapper handle in place of service and
    /// dataProtection.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_fetch_wake_with_secret_wrapper")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_fetch_wake_with_secret_wrapper(RustBuffer dataDir, ulong wrapper, RustBuffer conversationId, RustBuffer relay);
    /// <summary>
    /// Starts a future from dataDir, service and an sbyte bool; it needs no client handle.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_reset_profile")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_reset_profile(RustBuffer dataDir, RustBuffer service, sbyte dataProtection);
    /// <summary>
    /// Takes the wrapper handle in place of service and dataProtection, so it depends on the same
    /// callback registration as the secret-wrapper fetches.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_reset_wrapped_profile")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_reset_wrapped_profile(RustBuffer dataDir, ulong wrapper);
    /// <summary>
    /// The signature is identical to reset_profile, so only the bound symbol tells the two apart at
    /// a call site.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_wipe_profile")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_func_wipe_profile(RustBuffer dataDir, RustBuffer service, sbyte dataProtection);
    /// <summary>
    /// Synchronous despite sitting among the futures: it takes the status and returns an sbyte
    /// bool. arg1 is a lowered string.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_accept_contact_request")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_accept_contact_request(ulong ptr, RustBuffer arg1, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Returns a future handle, not a result; the bindings poll it and then free it with the family
    /// matching its return type.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_accept_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_accept_invite(ulong ptr, RustBuffer uri, RustBuffer name);
    /// <summary>
    /// One lowered string in and a future handle out; no status here, since the future reports the
    /// outcome.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_active_live_invites")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_active_live_invites(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// Only the client handle goes in. Each call starts its own future with its own handle.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_active_live_session")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_active_live_session(ulong ptr);
    /// <summary>
    /// Like active_live_session, a future started from the handle alone.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_active_live_session_media")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_active_live_session_media(ulong ptr);
    /// <summary>
    /// Another handle-only future; the caller frees it after taking its result.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_active_live_transport")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_active_live_transport(ulong ptr);
    /// <summary>
    /// shareHistory and shareBoardHistory are positional sbyte bools (1 or 0), so passing them in
    /// the wrong order compiles unnoticed.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_add_to_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_add_to_group(ulong ptr, RustBuffer conversationId, RustBuffer contactId, sbyte shareHistory, sbyte shareBoardHistory);
    /// <summary>
    /// Adds shareFilesHistory as the last bool after the same four arguments as add_to_group, so
    /// the first four keep their positions.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_add_to_group_with_files")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_add_to_group_with_files(ulong ptr, RustBuffer conversationId, RustBuffer contactId, sbyte shareHistory, sbyte shareBoardHistory, sbyte shareFilesHistory);
    /// <summary>
    /// accept is an sbyte bool, 1 for accept and 0 for not; relay is a lowered string.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_answer_relay_share")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_answer_relay_share(ulong ptr, RustBuffer relay, sbyte accept);
    /// <summary>
    /// confirmed is the only argument besides the handle, lowered to 1 or 0.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_answer_restored_phone")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_answer_restored_phone(ulong ptr, sbyte confirmed);
    /// <summary>
    /// conversationId then userId, both RustBuffer; the future handle comes back at once and the
    /// outcome arrives when the future completes.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_approve_demotion")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_approve_demotion(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// The same argument shape as add_to_group, including the two positional bools.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_approve_group_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_approve_group_invite(ulong ptr, RustBuffer conversationId, RustBuffer contactId, sbyte shareHistory, sbyte shareBoardHistory);
    /// <summary>
    /// Matches add_to_group_with_files argument for argument, with shareFilesHistory last.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_approve_group_invite_with_files")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_approve_group_invite_with_files(ulong ptr, RustBuffer conversationId, RustBuffer contactId, sbyte shareHistory, sbyte shareBoardHistory, sbyte shareFilesHistory);
    /// <summary>
    /// The same signature as approve_demotion, bound to a different symbol.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_approve_removal")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_approve_removal(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// fileRefs crosses as a single serialized RustBuffer after conversationId, postId and body.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_board_comment_with_files")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_board_comment_with_files(ulong ptr, RustBuffer conversationId, RustBuffer postId, RustBuffer body, RustBuffer fileRefs);
    /// <summary>
    /// title comes before body; both are lowered strings, and fileRefs comes last.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_board_post_with_files")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_board_post_with_files(ulong ptr, RustBuffer conversationId, RustBuffer title, RustBuffer body, RustBuffer fileRefs);
    /// <summary>
    /// Two lowered strings in and a future handle out, like decline_group_invite.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_group_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_cancel_group_invite(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// A handle-only future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_invites")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_cancel_invites(ulong ptr);
    /// <summary>
    /// Synchronous, with the status, unlike use_readd_code, which runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_use_readd_code")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_cancel_use_readd_code(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Checks a uri synchronously and returns a caller-owned buffer, while use_readd_code takes the
    /// same uri type but runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_check_readd_code")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_check_readd_code(ulong ptr, RustBuffer uri, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// id is a lowered string. Void with status, so only the status shows whether it took effect.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_choose_profile")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_choose_profile(ulong ptr, RustBuffer id, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// choice is a serialized value in a RustBuffer; the call starts a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_choose_servers")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_choose_servers(ulong ptr, RustBuffer choice);
    /// <summary>
    /// Synchronous and void, keyed by conversationId only.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_close_readd_code")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_close_readd_code(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// conversationId, postId, body: three lowered strings in that order, then a future handle out.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_comment")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_comment(ulong ptr, RustBuffer conversationId, RustBuffer postId, RustBuffer body);
    /// <summary>
    /// scopes goes in as one serialized buffer, the same kind of buffer deleted_scopes returns.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_confirm_scopes_deleted")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_confirm_scopes_deleted(ulong ptr, RustBuffer scopes, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A synchronous bool answer in an sbyte for a userId.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_confirm_successor")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_confirm_successor(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// userId then name, both strings; the call returns a future handle.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_connect_to_successor")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_connect_to_successor(ulong ptr, RustBuffer userId, RustBuffer name);
    /// <summary>
    /// A synchronous read that returns a caller-owned serialized buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_conversation_presence")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_conversation_presence(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// parentId sits between conversationId and name; all three are RustBuffer, so only position
    /// tells them apart.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_create_group_folder")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_create_group_folder(ulong ptr, RustBuffer conversationId, RustBuffer parentId, RustBuffer name);
    /// <summary>
    /// minutes is a u32 passed by value and cannot be negative; a one-day span is 24 × 60 = 1440,
    /// and the largest value that fits is 4294967295.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_create_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_create_invite(ulong ptr, RustBuffer name, uint minutes);
    /// <summary>
    /// The same shape as cancel_group_invite.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_decline_group_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_decline_group_invite(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// sessionId follows conversationId, and the call starts a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_decline_live_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_decline_live_invite(ulong ptr, RustBuffer conversationId, RustBuffer sessionId);
    /// <summary>
    /// entryId is a lowered string, and the outcome comes through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_delete_board_entry")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_delete_board_entry(ulong ptr, RustBuffer conversationId, RustBuffer entryId);
    /// <summary>
    /// Only contactId and the handle go in; the result comes from the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_delete_contact")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_delete_contact(ulong ptr, RustBuffer contactId);
    /// <summary>
    /// targetId names the item by string; the call runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_delete_group_file_item")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_delete_group_file_item(ulong ptr, RustBuffer conversationId, RustBuffer targetId);
    /// <summary>
    /// conversationId then messageId, with the outcome through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_delete_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_delete_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId);
    /// <summary>
    /// Returns the scopes as one serialized, caller-owned buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_deleted_scopes")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_deleted_scopes(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The same signature as promote_in_group, bound to a different symbol.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_demote_in_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_demote_in_group(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// A synchronous read that returns a caller-owned serialized buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_device_removed")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_device_removed(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// dismiss_not_sent_message, resend_not_sent_message and send_again_message share this exact
    /// signature.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_dismiss_not_sent_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_dismiss_not_sent_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId);
    /// <summary>
    /// destPath is a lowered string like the identifiers; the download runs as a future, so the
    /// call returns before the file exists.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_download_group_file")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_download_group_file(ulong ptr, RustBuffer conversationId, RustBuffer fileId, RustBuffer destPath);
    /// <summary>
    /// commentId replaces postId compared with board_comment_with_files; fileRefs is still last.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_edit_board_comment_with_files")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_edit_board_comment_with_files(ulong ptr, RustBuffer conversationId, RustBuffer commentId, RustBuffer body, RustBuffer fileRefs);
    /// <summary>
    /// Five buffers in the order conversationId, postId, title, body, fileRefs.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_edit_board_post_with_files")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_edit_board_post_with_files(ulong ptr, RustBuffer conversationId, RustBuffer postId, RustBuffer title, RustBuffer body, RustBuffer fileRefs);
    /// <summary>
    /// The same shape as comment, with commentId in the middle position.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_edit_comment")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_edit_comment(ulong ptr, RustBuffer conversationId, RustBuffer commentId, RustBuffer body);
    /// <summary>
    /// text is the last lowered string; the edit runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_edit_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_edit_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId, RustBuffer text);
    /// <summary>
    /// title comes before body, as in post.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_edit_post")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_edit_post(ulong ptr, RustBuffer conversationId, RustBuffer postId, RustBuffer title, RustBuffer body);
    /// <summary>
    /// A handle-only future, like leave_live_chat.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_end_live_chat")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_end_live_chat(ulong ptr);
    /// <summary>
    /// force is an sbyte bool; the call returns a future handle.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_finish_old_identity")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_finish_old_identity(ulong ptr, sbyte force);
    /// <summary>
    /// Synchronous: tellUserIds goes in as one serialized buffer, and a caller-owned buffer comes
    /// back.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_finish_recovery")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_finish_recovery(ulong ptr, RustBuffer tellUserIds, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A group call keyed only by conversationId, run as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_up_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_give_up_group(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// uri and deviceName, both strings; the call starts a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_join_link")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_join_link(ulong ptr, RustBuffer uri, RustBuffer deviceName);
    /// <summary>
    /// conversationId and sessionId, run as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_join_live_chat")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_join_live_chat(ulong ptr, RustBuffer conversationId, RustBuffer sessionId);
    /// <summary>
    /// A future keyed only by conversationId.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_keep_group_copy")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_keep_group_copy(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// The same signature as leave_group_after_asking.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_leave_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_leave_group(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// Identical argument list to leave_group; only the symbol differs.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_leave_group_after_asking")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_leave_group_after_asking(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// A handle-only future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_leave_live_chat")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_leave_live_chat(ulong ptr);
    /// <summary>
    /// Returns a future handle for the preview of one conversation.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_live_hub_preview")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_live_hub_preview(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// conversationId and sessionId again, with the media result delivered through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_live_invite_media")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_live_invite_media(ulong ptr, RustBuffer conversationId, RustBuffer sessionId);
    /// <summary>
    /// minutes is a u32 by value, as in create_invite; a half-hour code would pass 30.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_make_readd_code")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_make_readd_code(ulong ptr, RustBuffer conversationId, uint minutes);
    /// <summary>
    /// A synchronous bool in an sbyte for one userId.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_mark_retirement_told")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_mark_retirement_told(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// parentId is the destination and comes after targetId; all three are strings.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_move_group_file_item")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_move_group_file_item(ulong ptr, RustBuffer conversationId, RustBuffer targetId, RustBuffer parentId);
    /// <summary>
    /// A handle-only future; network_changed_with_reasons adds one serialized buffer of reasons.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_network_changed")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_network_changed(ulong ptr);
    /// <summary>
    /// reasons is a serialized value in one RustBuffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_network_changed_with_reasons")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_network_changed_with_reasons(ulong ptr, RustBuffer reasons);
    /// <summary>
    /// Each call starts a separate future; its handle has to be freed even after an event has been
    /// taken from it.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_next_event")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_next_event(ulong ptr);
    /// <summary>
    /// offer_group_relay and withdraw_group_relay share this signature: conversationId then relay.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_offer_group_relay")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_offer_group_relay(ulong ptr, RustBuffer conversationId, RustBuffer relay);
    /// <summary>
    /// Returns a future handle; the relays it yields come through that future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_offerable_group_relays")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_offerable_group_relays(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// Only contactId goes in, and the call runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_open_conversation")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_open_conversation(ulong ptr, RustBuffer contactId);
    /// <summary>
    /// Synchronous read returning a serialized buffer, of the same kind as finish_recovery and
    /// set_tell_marks take.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_people_to_tell")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_people_to_tell(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// conversationId, title, body in that order.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_post")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_post(ulong ptr, RustBuffer conversationId, RustBuffer title, RustBuffer body);
    /// <summary>
    /// A synchronous read whose buffer the caller frees after lifting.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_profile_candidates")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_profile_candidates(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The same shape as demote_in_group.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_promote_in_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_promote_in_group(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// conversationId then userId, run as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_propose_group_invite")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_propose_group_invite(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// offset is a u32 by value, while ttlMs is a RustBuffer, so the bindings serialize it rather
    /// than passing a raw integer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_publish_cursor")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_publish_cursor(ulong ptr, RustBuffer conversationId, RustBuffer anchorId, uint offset, RustBuffer ttlMs);
    /// <summary>
    /// status and ttlMs are both buffers following conversationId.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_publish_presence")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_publish_presence(ulong ptr, RustBuffer conversationId, RustBuffer status, RustBuffer ttlMs);
    /// <summary>
    /// active is an sbyte bool placed between conversationId and ttlMs.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_publish_typing")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_publish_typing(ulong ptr, RustBuffer conversationId, sbyte active, RustBuffer ttlMs);
    /// <summary>
    /// react and remove_reaction share conversationId, messageId, emoji; emoji crosses as a lowered
    /// string.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_react")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_react(ulong ptr, RustBuffer conversationId, RustBuffer messageId, RustBuffer emoji);
    /// <summary>
    /// A synchronous bool in an sbyte.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_readd_code_offered")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_readd_code_offered(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A synchronous read that returns a caller-owned buffer for one conversation.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_readd_code_open")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_readd_code_open(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// words goes in as one lowered string, and the result buffer comes back synchronously.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_recover_identity")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_recover_identity(ulong ptr, RustBuffer words, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A handle-only synchronous read returning a caller-owned buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_recovery_state")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_recovery_state(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// conversationId then userId; the outcome comes through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_remove_from_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_remove_from_group(ulong ptr, RustBuffer conversationId, RustBuffer userId);
    /// <summary>
    /// The same signature as react.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_remove_reaction")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_remove_reaction(ulong ptr, RustBuffer conversationId, RustBuffer messageId, RustBuffer emoji);
    /// <summary>
    /// name follows conversationId; the rename runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_rename_group")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_rename_group(ulong ptr, RustBuffer conversationId, RustBuffer name);
    /// <summary>
    /// targetId sits between conversationId and name.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_rename_group_file_item")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_rename_group_file_item(ulong ptr, RustBuffer conversationId, RustBuffer targetId, RustBuffer name);
    /// <summary>
    /// The same signature as dismiss_not_sent_message.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_resend_not_sent_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_resend_not_sent_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId);
    /// <summary>
    /// restart_if_running, resume, start, stop and suspend all take only the client handle and
    /// start a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_restart_if_running")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_restart_if_running(ulong ptr);
    /// <summary>
    /// Synchronous, returning a caller-owned buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_restore_from_backup")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_restore_from_backup(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Synchronous like restore_status; the buffer is freed after lifting.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_restore_offer")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_restore_offer(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The third synchronous restore read, with the same handling.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_restore_status")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_restore_status(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A handle-only lifecycle future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_resume")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_resume(ulong ptr);
    /// <summary>
    /// words then successorUserId, both lowered strings; the answer is an sbyte bool.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_retire_identity")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_retire_identity(ulong ptr, RustBuffer words, RustBuffer successorUserId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A synchronous read with a serialized list-like result in a buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_retired_contacts")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_retired_contacts(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A caller-owned serialized buffer, returned synchronously.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_retirement")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_retirement(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The getter pairs with set_root_key_escrow, and both run synchronously with the status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_root_key_escrow_on")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_root_key_escrow_on(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A lowered uri in and a future handle out.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_scan_restored_phone")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_scan_restored_phone(ulong ptr, RustBuffer uri);
    /// <summary>
    /// Identical signature to resend_not_sent_message.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_send_again_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_send_again_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId);
    /// <summary>
    /// conversationId and postId, run as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_send_board_again")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_send_board_again(ulong ptr, RustBuffer conversationId, RustBuffer postId);
    /// <summary>
    /// text is the only argument besides the handle; no conversationId is passed.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_send_live_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_send_live_message(ulong ptr, RustBuffer text);
    /// <summary>
    /// conversationId then text; the send completes through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_send_message")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_send_message(ulong ptr, RustBuffer conversationId, RustBuffer text);
    /// <summary>
    /// enabled is an sbyte bool, 1 or 0.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_direct_push_doorbells_enabled")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_direct_push_doorbells_enabled(ulong ptr, sbyte enabled);
    /// <summary>
    /// Another single-bool setter that runs as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_directory_enabled")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_directory_enabled(ulong ptr, sbyte enabled);
    /// <summary>
    /// entries is one serialized buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_directory_entries")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_directory_entries(ulong ptr, RustBuffer entries);
    /// <summary>
    /// proxy is a serialized value in a RustBuffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_directory_proxy")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_directory_proxy(ulong ptr, RustBuffer proxy);
    /// <summary>
    /// adminThreshold is a u32 by value, so 0 and large counts both pass through the signature
    /// unchecked.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_group_admin_threshold")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_group_admin_threshold(ulong ptr, RustBuffer conversationId, uint adminThreshold);
    /// <summary>
    /// seconds is a u32: a week is 7 × 86400 = 604800, and the largest value, 4294967295, is
    /// roughly 136 years.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_group_retention")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_group_retention(ulong ptr, RustBuffer conversationId, uint seconds);
    /// <summary>
    /// A single-bool setter run as a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_port_mapping")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_port_mapping(ulong ptr, sbyte enabled);
    /// <summary>
    /// service is a lowered string and on is an sbyte bool.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_project_service")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_project_service(ulong ptr, RustBuffer service, sbyte on);
    /// <summary>
    /// settings is serialized into one buffer.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_relay_settings")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_relay_settings(ulong ptr, RustBuffer settings);
    /// <summary>
    /// addresses is one serialized buffer, not an array.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_relays")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_relays(ulong ptr, RustBuffer addresses);
    /// <summary>
    /// storage is a 64-bit handle to a C# object of the restorestorage callback interface, reached
    /// through the table registered further down.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_restore_storage")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_restore_storage(ulong ptr, ulong storage, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// on is an sbyte bool. Void with status, and synchronous like root_key_escrow_on.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_root_key_escrow")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_root_key_escrow(ulong ptr, sbyte on, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A synchronous setter, while the getter share_addresses is also synchronous.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_share_addresses")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_share_addresses(ulong ptr, sbyte enabled, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// This setter runs as a future, while the getter stay_relayed is synchronous; callers cannot
    /// treat the pair alike.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_stay_relayed")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_set_stay_relayed(ulong ptr, sbyte enabled);
    /// <summary>
    /// tellUserIds is one serialized buffer. Void with status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_tell_marks")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_tell_marks(ulong ptr, RustBuffer tellUserIds, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A synchronous bool in an sbyte.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_share_addresses")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_share_addresses(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A caller-owned serialized buffer, returned synchronously.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_shared_relays")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_shared_relays(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// deviceName is a lowered string; the call starts a future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_show_restore_offer")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_show_restore_offer(ulong ptr, RustBuffer deviceName);
    /// <summary>
    /// One conversationId in, with the session result delivered through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_sibling_live_session")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_sibling_live_session(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// A handle-only future, like stop.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_start")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_start(ulong ptr);
    /// <summary>
    /// replacePhone is an sbyte bool.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_start_link_offer")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_start_link_offer(ulong ptr, sbyte replacePhone);
    /// <summary>
    /// media is serialized into a buffer after conversationId.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_start_live_call")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_start_live_call(ulong ptr, RustBuffer conversationId, RustBuffer media);
    /// <summary>
    /// Only conversationId and the handle; the result comes through the future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_start_live_chat")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_start_live_chat(ulong ptr, RustBuffer conversationId);
    /// <summary>
    /// A synchronous bool getter.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_stay_relayed")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_stay_relayed(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A handle-only future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_stop")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_stop(ulong ptr);
    /// <summary>
    /// userId in and a caller-owned buffer out, synchronously.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_successor_offer")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_successor_offer(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A handle-only future.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_suspend")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_suspend(ulong ptr);
    /// <summary>
    /// conversationId then sessionId.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_transfer_live_session_here")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_transfer_live_session_here(ulong ptr, RustBuffer conversationId, RustBuffer sessionId);
    /// <summary>
    /// Five strings in the order conversationId, parentId, name, mimeType, sourcePath; all are
    /// RustBuffer, so the types do not guard the order.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_upload_group_file")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_upload_group_file(ulong ptr, RustBuffer conversationId, RustBuffer parentId, RustBuffer name, RustBuffer mimeType, RustBuffer sourcePath);
    /// <summary>
    /// uri goes in and a future handle comes out.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_use_readd_code")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_use_readd_code(ulong ptr, RustBuffer uri);
    /// <summary>
    /// The same signature as offer_group_relay.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_withdraw_group_relay")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_withdraw_group_relay(ulong ptr, RustBuffer conversationId, RustBuffer relay);
    // Each callback interface hands the library its table of function pointers once.
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_init_callback_vtable_callaudiosink")]
    public unsafe static partial void uniffi_valbera_ffi_fn_init_callback_vtable_callaudiosink(System.IntPtr vtable);
    /// <summary>
    /// vtable is a raw pointer to a struct of cdecl function pointers. The signature carries no
    /// size or type for it, so a layout that does not match what the library expects is not caught
    /// at this call.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_init_callback_vtable_callvideocodecobserver")]
    public unsafe static partial void uniffi_valbera_ffi_fn_init_callback_vtable_callvideocodecobserver(System.IntPtr vtable);
    /// <summary>
    /// Registration has to happen before the library can call back through any object of this
    /// interface.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_init_callback_vtable_callvideosink")]
    public unsafe static partial void uniffi_valbera_ffi_fn_init_callback_vtable_callvideosink(System.IntPtr vtable);
    /// <summary>
    /// set_restore_storage passes a restorestorage handle, so this table has to be registered
    /// before that call.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_init_callback_vtable_restorestorage")]
    public unsafe static partial void uniffi_valbera_ffi_fn_init_callback_vtable_restorestorage(System.IntPtr vtable);
    /// <summary>
    /// The _with_secret_wrapper fetches and reset_wrapped_profile pass the wrapper only as a ulong,
    /// so the library can reach the C# object only once this table is registered.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_init_callback_vtable_secretwrapper")]
    public unsafe static partial void uniffi_valbera_ffi_fn_init_callback_vtable_secretwrapper(System.IntPtr vtable);
}

namespace uniffi.valbera_ffi;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static partial class _UniFFILib {
    /// <summary>
    /// Every import here is bound by exact symbol name and the cdecl convention, so a renamed entry
    /// point fails only at its first call with EntryPointNotFoundException. The ptr argument is the
    /// handle of a native client object and must still be alive when the call is made. Each call
    /// reports its outcome in _uniffi_out_err; a nonzero code means it failed, and any returned
    /// value must be ignored. RustBuffer arguments hand their bytes over to the native side, so a
    /// buffer passed here must not be reused or freed by the caller afterwards.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_ask_to_be_added_again")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_ask_to_be_added_again(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The two RustBuffer arguments have the same type, so swapping conversationId and contactId
    /// still compiles and sends the wrong ids. With no return value, the status is the only sign
    /// the call succeeded.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_add_request")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_cancel_add_request(ulong ptr, RustBuffer conversationId, RustBuffer contactId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The returned RustBuffer belongs to the caller. It must be read and then freed exactly once,
    /// even when its contents are thrown away. The same holds for every RustBuffer return in this
    /// class.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_create_group")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_create_group(ulong ptr, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_group_invite_proposals")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_group_invite_proposals(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_group_relays")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_group_relays(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_keep_join_failed")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_keep_join_failed(ulong ptr, RustBuffer conversationId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_group_local_name")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_group_local_name(ulong ptr, RustBuffer conversationId, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_act_as_main_device")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_act_as_main_device(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// A bool crosses the boundary as sbyte, with 1 for true and 0 for false. Every sbyte return in
    /// this class follows this rule.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_can_act_as_main_device")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_can_act_as_main_device(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The result is unsigned. A cast to long wraps to a negative number for values above
    /// long.MaxValue, and DateTimeOffset.FromUnixTimeSeconds rejects such a value.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_corrected_unix_seconds")]
    public unsafe static partial ulong uniffi_valbera_ffi_fn_method_client_corrected_unix_seconds(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_create_identity")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_create_identity(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_declare_device_gone")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_declare_device_gone(ulong ptr, RustBuffer deviceId, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// Both deviceId and words are consumed by this call, like every RustBuffer argument here. The
    /// caller's own copy of the words is not affected.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_declare_device_gone_with_words")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_declare_device_gone_with_words(ulong ptr, RustBuffer deviceId, RustBuffer words, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_device_copy")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_device_copy(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_display_name")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_display_name(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// registeredAt is unsigned, so a negative long cast to it arrives as a very large number, for
    /// example -1 becomes 18446744073709551615. This entry point and the next take the same
    /// parameter list, so swapping them compiles without error and routes the registration to the
    /// wrong call.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_fcm_push_registration")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_give_fcm_push_registration(ulong ptr, RustBuffer deviceId, ulong registeredAt, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_push_registration")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_give_push_registration(ulong ptr, RustBuffer deviceId, ulong registeredAt, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_up_link")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_give_up_link(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_give_up_move")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_give_up_move(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_holds_recovery_words")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_holds_recovery_words(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_identity")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_identity(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_keep_device_key")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_keep_device_key(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_link_progress")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_link_progress(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_move_unsettled")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_move_unsettled(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_own_linked_devices")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_own_linked_devices(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_recovery_words")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_recovery_words(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_relink_device_key")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_relink_device_key(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The three doorbell setters take (gatewayKey, token) in that order. Both are RustBuffers, so
    /// reversing them compiles without error. They return nothing, so failure shows only in the
    /// status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_apns_doorbell_token")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_apns_doorbell_token(ulong ptr, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_apns_voip_doorbell_token")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_apns_voip_doorbell_token(ulong ptr, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_display_name")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_display_name(ulong ptr, RustBuffer name, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_set_fcm_doorbell_token")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_set_fcm_doorbell_token(ulong ptr, RustBuffer gatewayKey, RustBuffer token, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_waits_to_relink")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_waits_to_relink(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The sbyte result is a bool lifted by the 1/0 rule; userId is consumed by the call.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_ignore_user")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_ignore_user(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_ignored_users")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_ignored_users(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_is_ignored")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_is_ignored(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_reveal_message")]
    public unsafe static partial RustBuffer uniffi_valbera_ffi_fn_method_client_reveal_message(ulong ptr, RustBuffer conversationId, RustBuffer messageId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_unignore_user")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_unignore_user(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_cancel_link")]
    public unsafe static partial sbyte uniffi_valbera_ffi_fn_method_client_cancel_link(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
    /// <summary>
    /// The code buffer is consumed by the call. With no return value, a rejected code can show only
    /// as a nonzero status.
    /// </summary>
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_confirm_link")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_confirm_link(ulong ptr, RustBuffer code, ref UniffiRustCallStatus _uniffi_out_err);
    [UnmanagedCallConv(CallConvs = [typeof(CallConvCdecl)])]
    [LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_client_decline_link")]
    public unsafe static partial void uniffi_valbera_ffi_fn_method_client_decline_link(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
}

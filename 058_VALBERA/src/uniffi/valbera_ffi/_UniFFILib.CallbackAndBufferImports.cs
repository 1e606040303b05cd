/*
 * Declares the managed entry points into the native valbera_ffi library for this part of
 * _UniFFILib: calls on handle-based objects (clone, free and methods), free functions over text
 * and size limits, the RustBuffer allocation routines, and the typed completion calls for futures.
 * Every import uses LibraryImport with the cdecl convention, so the marshaling stubs are generated
 * at compile time and each signature has to match its native export exactly. Each call ends with a
 * ref UniffiRustCallStatus that the native side fills in, and the return value is only meaningful
 * once that status shows success. Objects travel as ulong handles, and strings and structured
 * values travel as RustBuffer in both directions.
 */
namespace uniffi.valbera_ffi {
using System;
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using System.Diagnostics.CodeAnalysis;

 static partial class _UniFFILib {
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_free_callvideosink")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_free_callvideosink( ulong @handle,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Frame fields cross as plain scalars plus two RustBuffers. userId and data are handed
        /// over to the native side, so the managed caller must not free or reuse them afterwards.
        /// isKeyframe is an sbyte rather than a bool and has to be converted explicitly, for
        /// example true to 1.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_callvideosink_on_video_frame")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_callvideosink_on_video_frame( ulong @ptr,RustBuffer @userId,uint @frameId,ulong @timestampMs,byte @layerId,sbyte @isKeyframe,RustBuffer @data,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Takes only the object handle and the status slot, so an error can be reported only
        /// through the status.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_callvideosink_on_keyframe_requested")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_callvideosink_on_keyframe_requested( ulong @ptr,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Returns a second ulong handle to the same restorestorage object. Each handle obtained
        /// this way needs its own matching free call, or the native object stays alive.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_clone_restorestorage")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial ulong uniffi_valbera_ffi_fn_clone_restorestorage( ulong @handle,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Drops one handle; calling it twice with the same value, or after passing that handle
        /// elsewhere to be freed, releases the object twice.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_free_restorestorage")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_free_restorestorage( ulong @handle,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The returned RustBuffer belongs to the caller and must go back through
        /// ffi_valbera_ffi_rustbuffer_free once it has been decoded. If the status reports an
        /// error, it must not be decoded at all.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_restorestorage_read_root_key")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_restorestorage_read_root_key( ulong @ptr,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The key buffer is consumed by the call, so freeing or reusing it on the managed side
        /// afterwards would act on memory the native library now owns.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_restorestorage_write_root_key")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_restorestorage_write_root_key( ulong @ptr,RustBuffer @key,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// No buffer crosses in either direction; only the handle and the status are involved.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_restorestorage_delete_root_key")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_restorestorage_delete_root_key( ulong @ptr,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same ownership rule as read_root_key: the caller frees the returned buffer after reading
        /// it.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_restorestorage_read_marker")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_restorestorage_read_marker( ulong @ptr,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The marker buffer is handed over just like the key in write_root_key.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_restorestorage_write_marker")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_restorestorage_write_marker( ulong @ptr,RustBuffer @marker,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Works like the restorestorage clone: a new handle that needs its own free call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_clone_secretwrapper")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial ulong uniffi_valbera_ffi_fn_clone_secretwrapper( ulong @handle,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Pairs with the clone above; each handle is freed exactly once.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_free_secretwrapper")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void uniffi_valbera_ffi_fn_free_secretwrapper( ulong @handle,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Takes the object handle, a name buffer and a secret buffer, and returns one caller-owned
        /// RustBuffer. Both inputs are consumed, so a caller that needs the same name for a later
        /// unwrap must lower it again rather than reuse this buffer.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_secretwrapper_wrap")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_secretwrapper_wrap( ulong @ptr,RustBuffer @name,RustBuffer @secret,ref UniffiRustCallStatus _uniffi_out_err);
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_method_secretwrapper_unwrap")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_secretwrapper_unwrap( ulong @ptr,RustBuffer @name,RustBuffer @wrapped,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Takes nothing but the status slot and returns the limit as a uint. Comparing it with an
        /// int length needs a cast that keeps values above int.MaxValue from turning negative.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_max_board_body_bytes")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial uint uniffi_valbera_ffi_fn_func_max_board_body_bytes(ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same shape as max_board_body_bytes: no input, uint result.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_max_board_title_bytes")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial uint uniffi_valbera_ffi_fn_func_max_board_title_bytes(ref UniffiRustCallStatus _uniffi_out_err);
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_profile_scope")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_profile_scope( RustBuffer @dataDir,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// One consumed buffer in and one caller-owned buffer out. Parse problems come back through
        /// the status or the returned value, not through a managed exception from this declaration.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_preview_invite")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_preview_invite( RustBuffer @uri,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The four functions taking text, isGroup and members share this signature. text and
        /// members are consumed, and isGroup is the sbyte flag. Code that passes the same members
        /// list to several of these calls must lower it anew for each one.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_canonicalize_outgoing_mentions")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_canonicalize_outgoing_mentions( RustBuffer @text,sbyte @isGroup,RustBuffer @members,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same arguments and ownership rules as canonicalize_outgoing_mentions.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_expand_mentions_for_edit")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_expand_mentions_for_edit( RustBuffer @text,sbyte @isGroup,RustBuffer @members,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The cursor is a uint, so a negative int index has to be rejected before casting;
        /// otherwise it wraps to a value near uint.MaxValue.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_extract_mention_query")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_extract_mention_query( RustBuffer @draft,uint @cursorUtf16,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same argument layout as the other mention functions; the caller owns and frees the
        /// returned buffer.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_parse_message_markdown")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_parse_message_markdown( RustBuffer @text,sbyte @isGroup,RustBuffer @members,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same argument layout again, with the same consumed inputs and caller-owned result.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_render_mentions_plain")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_render_mentions_plain( RustBuffer @text,sbyte @isGroup,RustBuffer @members,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// No input, uint limit as the result, like the other max_ getters.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_max_emoji_bytes")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial uint uniffi_valbera_ffi_fn_func_max_emoji_bytes(ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same shape as max_emoji_bytes.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_max_message_bytes")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial uint uniffi_valbera_ffi_fn_func_max_message_bytes(ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// One consumed text buffer in, one caller-owned buffer out, with failures carried by the
        /// status.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_check_directory_entry")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_check_directory_entry( RustBuffer @text,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Same shape and ownership rules as check_directory_entry.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="uniffi_valbera_ffi_fn_func_check_relay")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_func_check_relay( RustBuffer @text,ref UniffiRustCallStatus _uniffi_out_err);
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rustbuffer_alloc")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer ffi_valbera_ffi_rustbuffer_alloc( ulong @size,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// ForeignBytes only borrows managed memory for the duration of this call, and the bytes
        /// are copied into a buffer the library owns. Keep the source pinned until the call
        /// returns, then free the result through ffi_valbera_ffi_rustbuffer_free.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rustbuffer_from_bytes")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer ffi_valbera_ffi_rustbuffer_from_bytes( ForeignBytes @bytes,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Each RustBuffer the caller owns, whether it comes from alloc, from_bytes, reserve or a
        /// returned value, ends here exactly once. Freeing one that was already passed into another
        /// call frees the memory twice.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rustbuffer_free")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial void ffi_valbera_ffi_rustbuffer_free( RustBuffer @buf,ref UniffiRustCallStatus _uniffi_out_err);
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rustbuffer_reserve")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial RustBuffer ffi_valbera_ffi_rustbuffer_reserve( RustBuffer @buf,ulong @additional,ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The rust_future_complete_ family reads the result of a finished future by its ulong
        /// handle, with one entry per primitive result type. The caller has to pick the variant
        /// that matches the native future, because the handle carries no type the marshaler could
        /// check.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_u8")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial byte ffi_valbera_ffi_rust_future_complete_u8(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Signed 8-bit variant of the same call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_i8")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial sbyte ffi_valbera_ffi_rust_future_complete_i8(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Unsigned 16-bit variant of the same call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_u16")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial ushort ffi_valbera_ffi_rust_future_complete_u16(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Signed 16-bit variant of the same call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_i16")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial short ffi_valbera_ffi_rust_future_complete_i16(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Unsigned 32-bit variant of the same call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_u32")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial uint ffi_valbera_ffi_rust_future_complete_u32(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Signed 32-bit variant of the same call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_i32")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial int ffi_valbera_ffi_rust_future_complete_i32(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Unsigned 64-bit variant. Its result is a plain ulong, which is the same type handles
        /// use, so the declaration cannot tell the two apart.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_u64")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial ulong ffi_valbera_ffi_rust_future_complete_u64(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Signed 64-bit variant of the same call.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_i64")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial long ffi_valbera_ffi_rust_future_complete_i64(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Single-precision variant; the value is returned as a float with no conversion.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_f32")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial float ffi_valbera_ffi_rust_future_complete_f32(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Double-precision variant, the last in this family. As with the others, check the status
        /// before using the value.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("valbera_ffi", EntryPoint="ffi_valbera_ffi_rust_future_complete_f64")]
        [UnmanagedCallConv(CallConvs = new Type[] { typeof(CallConvCdecl) })]
        public static unsafe partial double ffi_valbera_ffi_rust_future_complete_f64(ulong @handle, ref UniffiRustCallStatus _uniffi_out_err);
    }
}

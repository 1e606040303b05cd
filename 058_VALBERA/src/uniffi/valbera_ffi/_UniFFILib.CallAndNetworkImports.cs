/*
 * Declares source-generated P/Invoke bindings from the partial _UniFFILib class into the
 * valbera_ffi native library, covering call media, feature toggles, directory, relay, port
 * mapping, gateway and network-condition entry points. Every function takes a ulong ptr as its
 * first argument, naming the native client object it acts on. Every function also takes a ref
 * UniffiRustCallStatus as its last argument, which the native side fills in to report success or
 * failure. Structured values cross the boundary as RustBuffer, flags as sbyte and numbers as
 * fixed-width unsigned integers. Callers must read the status after each call before trusting the
 * returned value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace uniffi.valbera_ffi {
    internal static partial class _UniFFILib {
        /// <summary>
        /// Each declaration binds by its exact exported symbol name in the valbera_ffi native library.
        /// A renamed or misspelled method still compiles and fails only on its first call, when the
        /// entry point lookup fails. The cdecl convention must match how the library exports these
        /// functions. SkipLocalsInit only stops the generated stub from zeroing its stack locals.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_active_call_video_codec(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The sink is a second ulong passed by value, so no managed reference or marshaling is
        /// involved and the native side sees only the number. The detach counterpart takes no sink
        /// at all, only the client handle.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_attach_call_audio_sink(ulong ptr, ulong sink, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_attach_call_video_sink(ulong ptr, ulong sink, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The result comes back as serialized bytes inside a RustBuffer, not as a C# object, and
        /// the caller decodes it. If the status reports an error, those bytes carry no meaningful
        /// state.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_call_media_state(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_detach_call_audio_sink(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_detach_call_video_sink(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The sbyte return is how UniFFI lowers a boolean: 1 reads as true and 0 as false. The
        /// audio frame bytes travel in a RustBuffer, and timestampMs is a full 64-bit unsigned
        /// count.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_push_call_audio_frame(ulong ptr, ulong timestampMs, RustBuffer frame, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Arguments bind purely by position under cdecl, so the order frameId, timestampMs,
        /// layerId, isKeyframe, data must match the export exactly. frameId spans 0 to 4294967295
        /// and layerId spans 0 to 255. isKeyframe is a byte flag, 1 or 0, rather than a C# bool.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_push_call_video_frame(ulong ptr, uint frameId, ulong timestampMs, byte layerId, sbyte isKeyframe, RustBuffer data, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The userId is passed as a RustBuffer holding the serialized identifier, and the codec
        /// comes back the same way. This differs from the local-codec query above, which takes only
        /// the handle.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_remote_call_video_codec(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_request_call_keyframe(ulong ptr, RustBuffer userId, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// This takes two RustBuffer arguments in a row, codec and then data. Because both have the
        /// same type, swapping them still compiles and would hand the frame bytes to the native
        /// side as the codec.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_send_call_video_frame_with_codec(ulong ptr, uint frameId, ulong timestampMs, byte layerId, sbyte isKeyframe, RustBuffer codec, RustBuffer data, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// muted is lowered as sbyte, so true must be passed as 1 and false as 0.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_call_muted(ulong ptr, sbyte muted, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_call_video_codec_capabilities(ulong ptr, RustBuffer capabilities, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The observer crosses as a RustBuffer, that is as serialized bytes, not as a callback
        /// handle like the sinks above.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_call_video_codec_observer(ulong ptr, RustBuffer observer, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_call_video_enabled(ulong ptr, sbyte enabled, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// maxBitrateKbps is a ushort, so at most 65535 can be expressed. An unchecked
        /// int-to-ushort conversion wraps rather than clamps: 70000 becomes 4464 (70000 minus
        /// 65536). maxLayer is a byte, limited to 0 to 255.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_call_video_layer_preference(ulong ptr, RustBuffer userId, byte maxLayer, ushort maxBitrateKbps, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// This getter and the setter below form a pair over the same flag, each encoded as an
        /// sbyte of 1 or 0.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_markdown_rendering_enabled(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_markdown_rendering_enabled(ulong ptr, sbyte enabled, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_direct_push_doorbells_enabled(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_directory_enabled(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The entries come back as one RustBuffer holding the whole serialized collection, which
        /// the caller decodes in a single pass.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_directory_entries(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_directory_proxy(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_ephemeral_dropbox_enabled(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_forward_check(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_own_computer_relays(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Unlike the next binding, this query returns only an sbyte boolean, while the state query
        /// returns serialized detail in a RustBuffer.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_port_mapping(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_port_mapping_state(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The service description is passed in as a RustBuffer, and the sbyte result encodes a
        /// boolean outcome.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_project_service(ulong ptr, RustBuffer service, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_relay_settings(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_relay_share_asks(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_relay_status(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_relays(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The relay is identified by a serialized RustBuffer together with a 64-bit announcedAt
        /// value. Both must match whatever the native side holds for the removal to report true
        /// (1).
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_remove_own_computer_relay(ulong ptr, RustBuffer relay, ulong announcedAt, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Unlike the own-computer removal above, this one takes only the serialized relay, with no
        /// announcedAt value.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial sbyte uniffi_valbera_ffi_fn_method_client_remove_shared_relay(ulong ptr, RustBuffer relay, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_server_choice(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial RustBuffer uniffi_valbera_ffi_fn_method_client_server_status(ulong ptr, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// This is the setter matching the ephemeral dropbox getter earlier in the class. enabled
        /// travels as sbyte 1 or 0.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_ephemeral_dropbox_enabled(ulong ptr, sbyte enabled, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// The address is passed as a RustBuffer carrying serialized text, not as a C# string, so
        /// the caller must lower it before the call.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_gateway(ulong ptr, RustBuffer address, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// present is a single sbyte flag, with 1 meaning present and 0 meaning absent.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_network_present(ulong ptr, sbyte present, ref UniffiRustCallStatus _uniffi_out_err);
        /// <summary>
        /// Both flags are sbyte and bind by position, so swapping onMains and metered compiles
        /// cleanly and silently reverses their meaning on the native side.
        /// </summary>
        [LibraryImport("valbera_ffi")]
        [UnmanagedCallConv(CallConvs = new[] { typeof(CallConvCdecl) })]
        [SkipLocalsInit]
        public static unsafe partial void uniffi_valbera_ffi_fn_method_client_set_relay_conditions(ulong ptr, sbyte onMains, sbyte metered, ref UniffiRustCallStatus _uniffi_out_err);
    }
}

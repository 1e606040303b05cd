// The callback interfaces of the bindings: objects that the app hands to valbera_ffi (audio and
// video sinks, the codec observer, the restore storage and the secret wrapper) cross as a handle
// into a map kept here, and the library calls their methods back through a table of cdecl function
// pointers that each interface registers once (see _UniFFILib's static constructor).

#nullable enable

using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;

namespace uniffi.valbera_ffi {
    /// <summary>The managed objects that the library holds by handle; a handle stays valid until the library frees it.</summary>
    internal class UniffiHandleMap<T> where T : class {
        readonly ConcurrentDictionary<ulong, T> map = new ConcurrentDictionary<ulong, T>();
        long lastHandle = 0;

        public ulong Insert(T obj) {
            var handle = (ulong)Interlocked.Increment(ref lastHandle);
            map[handle] = obj;
            return handle;
        }

        public T Get(ulong handle) {
            if (!map.TryGetValue(handle, out var obj)) {
                throw new InternalException($"callback handle {handle} is not known");
            }
            return obj;
        }

        public void Remove(ulong handle) => map.TryRemove(handle, out _);
    }

    /// <summary>A callback object crosses as its handle: Lower stores it, Lift finds it again.</summary>
    internal abstract class FfiConverterCallbackInterface<T> : FfiConverter<T, ulong> where T : class {
        public readonly UniffiHandleMap<T> handleMap = new UniffiHandleMap<T>();

        public override T Lift(ulong handle) => handleMap.Get(handle);
        public override ulong Lower(T value) => handleMap.Insert(value);
        public override T Read(BigEndianStream stream) => Lift(stream.ReadULong());
        public override int AllocationSize(T value) => 8;
        public override void Write(T value, BigEndianStream stream) => stream.WriteULong(Lower(value));
    }

    internal class FfiConverterTypeCallAudioSink : FfiConverterCallbackInterface<CallAudioSink> {
        public static FfiConverterTypeCallAudioSink INSTANCE = new FfiConverterTypeCallAudioSink();
    }

    internal class FfiConverterTypeCallVideoCodecObserver : FfiConverterCallbackInterface<CallVideoCodecObserver> {
        public static FfiConverterTypeCallVideoCodecObserver INSTANCE = new FfiConverterTypeCallVideoCodecObserver();
    }

    internal class FfiConverterTypeCallVideoSink : FfiConverterCallbackInterface<CallVideoSink> {
        public static FfiConverterTypeCallVideoSink INSTANCE = new FfiConverterTypeCallVideoSink();
    }

    internal class FfiConverterTypeRestoreStorage : FfiConverterCallbackInterface<RestoreStorage> {
        public static FfiConverterTypeRestoreStorage INSTANCE = new FfiConverterTypeRestoreStorage();
    }

    internal class FfiConverterTypeSecretWrapper : FfiConverterCallbackInterface<SecretWrapper> {
        public static FfiConverterTypeSecretWrapper INSTANCE = new FfiConverterTypeSecretWrapper();
    }

    /// <summary>
    /// Runs one callback for the library and reports its outcome in the call status: an error the
    /// interface declares is lowered into the status (code 1), anything else is unexpected (code 2,
    /// with its message).
    /// </summary>
    internal static class UniffiCallbacks {
        public static void Invoke(ref UniffiRustCallStatus status, Action call) {
            try {
                call();
            } catch (Exception e) {
                Unexpected(ref status, e);
            }
        }

        public static void Invoke<E>(ref UniffiRustCallStatus status, Action call, FfiConverterRustBuffer<E> errors) where E : Exception {
            try {
                call();
            } catch (E e) {
                status.code = _UniffiHelpers.UNIFFI_CALL_ERROR;
                status.error_buf = errors.Lower(e);
            } catch (Exception e) {
                Unexpected(ref status, e);
            }
        }

        static void Unexpected(ref UniffiRustCallStatus status, Exception e) {
            status.code = _UniffiHelpers.UNIFFI_CALL_UNEXPECTED_ERROR;
            status.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }

        /// <summary>Hands the library a table of function pointers that lives as long as the process.</summary>
        public static IntPtr Table<V>(V vtable) where V : struct {
            var pointer = Marshal.AllocHGlobal(Marshal.SizeOf<V>());
            Marshal.StructureToPtr(vtable, pointer, false);
            return pointer;
        }

        public static IntPtr Pointer(Delegate callback) => Marshal.GetFunctionPointerForDelegate(callback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void UniffiCallbackFree(ulong handle);

    static class UniffiCallbackInterfaceCallAudioSink {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnAudioFrameMethod(ulong handle, RustBuffer userId, RustBuffer frame, sbyte plc, IntPtr outReturn, ref UniffiRustCallStatus status);

        [StructLayout(LayoutKind.Sequential)]
        struct VTable {
            public IntPtr onAudioFrame;
            public IntPtr uniffiFree;
        }

        static readonly OnAudioFrameMethod onAudioFrame = (ulong handle, RustBuffer userId, RustBuffer frame, sbyte plc, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => FfiConverterTypeCallAudioSink.INSTANCE.Lift(handle).OnAudioFrame(
                FfiConverterString.INSTANCE.Lift(userId), FfiConverterByteArray.INSTANCE.Lift(frame), FfiConverterBoolean.INSTANCE.Lift(plc)));
        static readonly UniffiCallbackFree free = handle => FfiConverterTypeCallAudioSink.INSTANCE.handleMap.Remove(handle);

        public static void Register() {
            _UniFFILib.uniffi_valbera_ffi_fn_init_callback_vtable_callaudiosink(UniffiCallbacks.Table(new VTable {
                onAudioFrame = UniffiCallbacks.Pointer(onAudioFrame),
                uniffiFree = UniffiCallbacks.Pointer(free),
            }));
        }
    }

    static class UniffiCallbackInterfaceCallVideoCodecObserver {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnActiveVideoCodecChangedMethod(ulong handle, RustBuffer conversationId, RustBuffer codec, IntPtr outReturn, ref UniffiRustCallStatus status);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnRemoteVideoCodecChangedMethod(ulong handle, RustBuffer conversationId, RustBuffer userId, RustBuffer codec, IntPtr outReturn, ref UniffiRustCallStatus status);

        [StructLayout(LayoutKind.Sequential)]
        struct VTable {
            public IntPtr onActiveVideoCodecChanged;
            public IntPtr onRemoteVideoCodecChanged;
            public IntPtr uniffiFree;
        }

        static readonly OnActiveVideoCodecChangedMethod onActive = (ulong handle, RustBuffer conversationId, RustBuffer codec, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => FfiConverterTypeCallVideoCodecObserver.INSTANCE.Lift(handle).OnActiveVideoCodecChanged(
                FfiConverterString.INSTANCE.Lift(conversationId), FfiConverterTypeFfiVideoCodec.INSTANCE.Lift(codec)));
        static readonly OnRemoteVideoCodecChangedMethod onRemote = (ulong handle, RustBuffer conversationId, RustBuffer userId, RustBuffer codec, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => FfiConverterTypeCallVideoCodecObserver.INSTANCE.Lift(handle).OnRemoteVideoCodecChanged(
                FfiConverterString.INSTANCE.Lift(conversationId), FfiConverterString.INSTANCE.Lift(userId), FfiConverterTypeFfiVideoCodec.INSTANCE.Lift(codec)));
        static readonly UniffiCallbackFree free = handle => FfiConverterTypeCallVideoCodecObserver.INSTANCE.handleMap.Remove(handle);

        public static void Register() {
            _UniFFILib.uniffi_valbera_ffi_fn_init_callback_vtable_callvideocodecobserver(UniffiCallbacks.Table(new VTable {
                onActiveVideoCodecChanged = UniffiCallbacks.Pointer(onActive),
                onRemoteVideoCodecChanged = UniffiCallbacks.Pointer(onRemote),
                uniffiFree = UniffiCallbacks.Pointer(free),
            }));
        }
    }

    static class UniffiCallbackInterfaceCallVideoSink {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnVideoFrameMethod(ulong handle, RustBuffer userId, uint frameId, ulong timestampMs, byte layerId, sbyte isKeyframe, RustBuffer data, IntPtr outReturn, ref UniffiRustCallStatus status);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnKeyframeRequestedMethod(ulong handle, IntPtr outReturn, ref UniffiRustCallStatus status);

        [StructLayout(LayoutKind.Sequential)]
        struct VTable {
            public IntPtr onVideoFrame;
            public IntPtr onKeyframeRequested;
            public IntPtr uniffiFree;
        }

        static readonly OnVideoFrameMethod onVideoFrame = (ulong handle, RustBuffer userId, uint frameId, ulong timestampMs, byte layerId, sbyte isKeyframe, RustBuffer data, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => FfiConverterTypeCallVideoSink.INSTANCE.Lift(handle).OnVideoFrame(
                FfiConverterString.INSTANCE.Lift(userId), frameId, timestampMs, layerId, FfiConverterBoolean.INSTANCE.Lift(isKeyframe), FfiConverterByteArray.INSTANCE.Lift(data)));
        static readonly OnKeyframeRequestedMethod onKeyframeRequested = (ulong handle, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => FfiConverterTypeCallVideoSink.INSTANCE.Lift(handle).OnKeyframeRequested());
        static readonly UniffiCallbackFree free = handle => FfiConverterTypeCallVideoSink.INSTANCE.handleMap.Remove(handle);

        public static void Register() {
            _UniFFILib.uniffi_valbera_ffi_fn_init_callback_vtable_callvideosink(UniffiCallbacks.Table(new VTable {
                onVideoFrame = UniffiCallbacks.Pointer(onVideoFrame),
                onKeyframeRequested = UniffiCallbacks.Pointer(onKeyframeRequested),
                uniffiFree = UniffiCallbacks.Pointer(free),
            }));
        }
    }

    static class UniffiCallbackInterfaceRestoreStorage {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void ReadMethod(ulong handle, ref RustBuffer outReturn, ref UniffiRustCallStatus status);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void WriteMethod(ulong handle, RustBuffer bytes, IntPtr outReturn, ref UniffiRustCallStatus status);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void DeleteMethod(ulong handle, IntPtr outReturn, ref UniffiRustCallStatus status);

        [StructLayout(LayoutKind.Sequential)]
        struct VTable {
            public IntPtr readRootKey;
            public IntPtr writeRootKey;
            public IntPtr deleteRootKey;
            public IntPtr readMarker;
            public IntPtr writeMarker;
            public IntPtr uniffiFree;
        }

        static RestoreStorage Storage(ulong handle) => FfiConverterTypeRestoreStorage.INSTANCE.Lift(handle);

        static void Read(ulong handle, ref RustBuffer outReturn, ref UniffiRustCallStatus status, Func<RestoreStorage, byte[]> read) {
            RustBuffer result = default;
            UniffiCallbacks.Invoke(ref status, () => result = FfiConverterByteArray.INSTANCE.Lower(read(Storage(handle))), FfiConverterTypeRestoreStorageError.INSTANCE);
            outReturn = result;
        }

        static readonly ReadMethod readRootKey = (ulong handle, ref RustBuffer outReturn, ref UniffiRustCallStatus status) =>
            Read(handle, ref outReturn, ref status, storage => storage.ReadRootKey());
        static readonly WriteMethod writeRootKey = (ulong handle, RustBuffer key, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => Storage(handle).WriteRootKey(FfiConverterByteArray.INSTANCE.Lift(key)), FfiConverterTypeRestoreStorageError.INSTANCE);
        static readonly DeleteMethod deleteRootKey = (ulong handle, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => Storage(handle).DeleteRootKey(), FfiConverterTypeRestoreStorageError.INSTANCE);
        static readonly ReadMethod readMarker = (ulong handle, ref RustBuffer outReturn, ref UniffiRustCallStatus status) =>
            Read(handle, ref outReturn, ref status, storage => storage.ReadMarker());
        static readonly WriteMethod writeMarker = (ulong handle, RustBuffer marker, IntPtr outReturn, ref UniffiRustCallStatus status) =>
            UniffiCallbacks.Invoke(ref status, () => Storage(handle).WriteMarker(FfiConverterByteArray.INSTANCE.Lift(marker)), FfiConverterTypeRestoreStorageError.INSTANCE);
        static readonly UniffiCallbackFree free = handle => FfiConverterTypeRestoreStorage.INSTANCE.handleMap.Remove(handle);

        public static void Register() {
            _UniFFILib.uniffi_valbera_ffi_fn_init_callback_vtable_restorestorage(UniffiCallbacks.Table(new VTable {
                readRootKey = UniffiCallbacks.Pointer(readRootKey),
                writeRootKey = UniffiCallbacks.Pointer(writeRootKey),
                deleteRootKey = UniffiCallbacks.Pointer(deleteRootKey),
                readMarker = UniffiCallbacks.Pointer(readMarker),
                writeMarker = UniffiCallbacks.Pointer(writeMarker),
                uniffiFree = UniffiCallbacks.Pointer(free),
            }));
        }
    }

    static class UniffiCallbackInterfaceSecretWrapper {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void TransformMethod(ulong handle, RustBuffer name, RustBuffer bytes, ref RustBuffer outReturn, ref UniffiRustCallStatus status);

        [StructLayout(LayoutKind.Sequential)]
        struct VTable {
            public IntPtr wrap;
            public IntPtr unwrap;
            public IntPtr uniffiFree;
        }

        static void Transform(ulong handle, RustBuffer name, RustBuffer bytes, ref RustBuffer outReturn, ref UniffiRustCallStatus status,
                              Func<SecretWrapper, string, byte[], byte[]> transform) {
            RustBuffer result = default;
            UniffiCallbacks.Invoke(ref status, () => result = FfiConverterByteArray.INSTANCE.Lower(transform(
                FfiConverterTypeSecretWrapper.INSTANCE.Lift(handle), FfiConverterString.INSTANCE.Lift(name), FfiConverterByteArray.INSTANCE.Lift(bytes))),
                FfiConverterTypeWrapperError.INSTANCE);
            outReturn = result;
        }

        static readonly TransformMethod wrap = (ulong handle, RustBuffer name, RustBuffer secret, ref RustBuffer outReturn, ref UniffiRustCallStatus status) =>
            Transform(handle, name, secret, ref outReturn, ref status, (wrapper, n, s) => wrapper.Wrap(n, s));
        static readonly TransformMethod unwrap = (ulong handle, RustBuffer name, RustBuffer wrapped, ref RustBuffer outReturn, ref UniffiRustCallStatus status) =>
            Transform(handle, name, wrapped, ref outReturn, ref status, (wrapper, n, w) => wrapper.Unwrap(n, w));
        static readonly UniffiCallbackFree free = handle => FfiConverterTypeSecretWrapper.INSTANCE.handleMap.Remove(handle);

        public static void Register() {
            _UniFFILib.uniffi_valbera_ffi_fn_init_callback_vtable_secretwrapper(UniffiCallbacks.Table(new VTable {
                wrap = UniffiCallbacks.Pointer(wrap),
                unwrap = UniffiCallbacks.Pointer(unwrap),
                uniffiFree = UniffiCallbacks.Pointer(free),
            }));
        }
    }
}

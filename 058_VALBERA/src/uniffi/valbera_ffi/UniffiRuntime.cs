// The runtime part of the uniffi bindings: the buffer and call-status types that cross the native
// boundary, the big-endian stream the converters read and write, the converter bases, the
// primitive converters and the helpers that make synchronous and asynchronous calls into
// valbera_ffi and turn a failed call status into an exception.

// Parts of the bindings name the call status _UniffiRustCallStatus or RustCallStatus.
global using _UniffiRustCallStatus = uniffi.valbera_ffi.UniffiRustCallStatus;
global using RustCallStatus = uniffi.valbera_ffi.UniffiRustCallStatus;

#nullable enable

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace uniffi.valbera_ffi {
    /// <summary>
    /// A byte buffer owned by the native library: capacity, length and a pointer to the bytes, in
    /// that order. A buffer received from a call is freed with Free once it has been read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RustBuffer {
        public ulong capacity;
        public ulong len;
        public IntPtr data;

        public static RustBuffer Alloc(int size) {
            return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
                var buffer = _UniFFILib.ffi_valbera_ffi_rustbuffer_alloc(Convert.ToUInt64(size), ref status);
                if (buffer.data == IntPtr.Zero) {
                    throw new AllocationException($"RustBuffer.Alloc() returned null data pointer (size={size})");
                }
                return buffer;
            });
        }

        public static void Free(RustBuffer buffer) {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
                _UniFFILib.ffi_valbera_ffi_rustbuffer_free(buffer, ref status);
            });
        }

        /// <summary>Copies managed bytes into a new native buffer.</summary>
        public static unsafe RustBuffer FromBytes(byte[] bytes) {
            fixed (byte* pointer = bytes) {
                var foreign = new ForeignBytes { length = bytes.Length, data = (nint)pointer };
                return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
                    _UniFFILib.ffi_valbera_ffi_rustbuffer_from_bytes(foreign, ref status));
            }
        }

        /// <summary>A stream over the buffer's written bytes, for reading.</summary>
        public unsafe BigEndianStream AsStream() {
            return new BigEndianStream(new UnmanagedMemoryStream((byte*)data, checked((long)len)));
        }

        /// <summary>A stream over the buffer's whole capacity, for writing.</summary>
        public unsafe BigEndianStream AsWriteableStream() {
            return new BigEndianStream(new UnmanagedMemoryStream((byte*)data, 0, checked((long)capacity), FileAccess.Write));
        }

        public byte[] ToArray() {
            var bytes = new byte[checked((int)len)];
            if (len > 0) {
                Marshal.Copy(data, bytes, 0, bytes.Length);
            }
            return bytes;
        }
    }

    /// <summary>
    /// The outcome of a native call: code 0 is success, 1 an error serialized into error_buf,
    /// 2 an unexpected failure (error_buf may hold its message as a string).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct UniffiRustCallStatus {
        public sbyte code;
        public RustBuffer error_buf;

        public bool IsSuccess() => code == _UniffiHelpers.UNIFFI_CALL_SUCCESS;
        public bool IsError() => code == _UniffiHelpers.UNIFFI_CALL_ERROR;
        public bool IsPanic() => code == _UniffiHelpers.UNIFFI_CALL_UNEXPECTED_ERROR;
    }

    /// <summary>Reads and writes the big-endian encoding that the converters share with the library.</summary>
    internal class BigEndianStream {
        readonly Stream stream;

        public BigEndianStream(Stream stream) {
            this.stream = stream;
        }

        public bool HasRemaining() => (stream.Length - stream.Position) > 0;

        public long Position {
            get => stream.Position;
            set => stream.Position = value;
        }

        public void WriteBytes(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
        public void WriteByte(byte value) => stream.WriteByte(value);
        public void WriteSByte(sbyte value) => stream.WriteByte((byte)value);
        public void WriteUShort(ushort value) {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
        public void WriteUInt(uint value) {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
        public void WriteULong(ulong value) {
            WriteUInt((uint)(value >> 32));
            WriteUInt((uint)value);
        }
        public void WriteInt(int value) => WriteUInt((uint)value);

        public byte[] ReadBytes(int length) {
            var result = new byte[length];
            var read = 0;
            while (read < length) {
                var count = stream.Read(result, read, length - read);
                if (count == 0) {
                    throw new InternalException($"buffer ended after {read} of {length} bytes");
                }
                read += count;
            }
            return result;
        }
        public byte ReadByte() {
            var value = stream.ReadByte();
            if (value < 0) {
                throw new InternalException("buffer ended before the expected byte");
            }
            return (byte)value;
        }
        public sbyte ReadSByte() => (sbyte)ReadByte();
        public ushort ReadUShort() => (ushort)((ReadByte() << 8) | ReadByte());
        public uint ReadUInt() => ((uint)ReadByte() << 24) | ((uint)ReadByte() << 16) | ((uint)ReadByte() << 8) | ReadByte();
        public ulong ReadULong() => ((ulong)ReadUInt() << 32) | ReadUInt();
        public int ReadInt() => (int)ReadUInt();
    }

    /// <summary>
    /// Converts a C# value of type CsType to and from its native form FfiType (Lift/Lower) and to
    /// and from its place inside a serialized buffer (Read/Write, sized by AllocationSize).
    /// </summary>
    internal abstract class FfiConverter<CsType, FfiType> {
        public abstract CsType Lift(FfiType value);
        public abstract FfiType Lower(CsType value);
        public abstract CsType Read(BigEndianStream stream);
        public abstract int AllocationSize(CsType value);
        public abstract void Write(CsType value, BigEndianStream stream);

        /// <summary>Reads a value that travels alone in a buffer, then frees the buffer.</summary>
        public CsType LiftFromRustBuffer(RustBuffer buffer) {
            try {
                var stream = buffer.AsStream();
                var value = Read(stream);
                if (stream.HasRemaining()) {
                    throw new InternalException("junk remaining in buffer after lifting, something is very wrong!!");
                }
                return value;
            } finally {
                RustBuffer.Free(buffer);
            }
        }

        /// <summary>Writes a value alone into a newly allocated buffer.</summary>
        public RustBuffer LowerIntoRustBuffer(CsType value) {
            var buffer = RustBuffer.Alloc(AllocationSize(value));
            try {
                var stream = buffer.AsWriteableStream();
                Write(value, stream);
                buffer.len = Convert.ToUInt64(stream.Position);
                return buffer;
            } catch {
                RustBuffer.Free(buffer);
                throw;
            }
        }
    }

    /// <summary>Base of every converter whose native form is a serialized buffer.</summary>
    internal abstract class FfiConverterRustBuffer<CsType> : FfiConverter<CsType, RustBuffer> {
        public override CsType Lift(RustBuffer value) => LiftFromRustBuffer(value);
        public override RustBuffer Lower(CsType value) => LowerIntoRustBuffer(value);
    }

    internal class FfiConverterByte : FfiConverter<byte, byte> {
        public static FfiConverterByte INSTANCE = new FfiConverterByte();
        public override byte Lift(byte value) => value;
        public override byte Lower(byte value) => value;
        public override byte Read(BigEndianStream stream) => stream.ReadByte();
        public override int AllocationSize(byte value) => 1;
        public override void Write(byte value, BigEndianStream stream) => stream.WriteByte(value);
    }

    internal class FfiConverterUInt16 : FfiConverter<ushort, ushort> {
        public static FfiConverterUInt16 INSTANCE = new FfiConverterUInt16();
        public override ushort Lift(ushort value) => value;
        public override ushort Lower(ushort value) => value;
        public override ushort Read(BigEndianStream stream) => stream.ReadUShort();
        public override int AllocationSize(ushort value) => 2;
        public override void Write(ushort value, BigEndianStream stream) => stream.WriteUShort(value);
    }

    internal class FfiConverterUInt32 : FfiConverter<uint, uint> {
        public static FfiConverterUInt32 INSTANCE = new FfiConverterUInt32();
        public override uint Lift(uint value) => value;
        public override uint Lower(uint value) => value;
        public override uint Read(BigEndianStream stream) => stream.ReadUInt();
        public override int AllocationSize(uint value) => 4;
        public override void Write(uint value, BigEndianStream stream) => stream.WriteUInt(value);
    }

    internal class FfiConverterUInt64 : FfiConverter<ulong, ulong> {
        public static FfiConverterUInt64 INSTANCE = new FfiConverterUInt64();
        public override ulong Lift(ulong value) => value;
        public override ulong Lower(ulong value) => value;
        public override ulong Read(BigEndianStream stream) => stream.ReadULong();
        public override int AllocationSize(ulong value) => 8;
        public override void Write(ulong value, BigEndianStream stream) => stream.WriteULong(value);
    }

    /// <summary>A boolean crosses as one signed byte, 1 for true and 0 for false.</summary>
    internal class FfiConverterBoolean : FfiConverter<bool, sbyte> {
        public static FfiConverterBoolean INSTANCE = new FfiConverterBoolean();
        public override bool Lift(sbyte value) => value != 0;
        public override sbyte Lower(bool value) => value ? (sbyte)1 : (sbyte)0;
        public override bool Read(BigEndianStream stream) => Lift(stream.ReadSByte());
        public override int AllocationSize(bool value) => 1;
        public override void Write(bool value, BigEndianStream stream) => stream.WriteSByte(Lower(value));
    }

    /// <summary>
    /// A string crosses alone as a buffer of UTF-8 bytes; inside a buffer it is a 4-byte length
    /// followed by those bytes.
    /// </summary>
    internal class FfiConverterString : FfiConverter<string, RustBuffer> {
        public static FfiConverterString INSTANCE = new FfiConverterString();

        public override string Lift(RustBuffer value) {
            try {
                return Encoding.UTF8.GetString(value.ToArray());
            } finally {
                RustBuffer.Free(value);
            }
        }

        public override RustBuffer Lower(string value) => RustBuffer.FromBytes(Encoding.UTF8.GetBytes(value));

        public override string Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            return Encoding.UTF8.GetString(stream.ReadBytes(length));
        }

        // The length prefix and the UTF-8 bytes exactly: "ab" takes 6.
        public override int AllocationSize(string value) => 4 + Encoding.UTF8.GetByteCount(value);

        public override void Write(string value, BigEndianStream stream) {
            var bytes = Encoding.UTF8.GetBytes(value);
            stream.WriteInt(bytes.Length);
            stream.WriteBytes(bytes);
        }
    }

    /// <summary>Bytes travel as a 4-byte length followed by the bytes.</summary>
    internal class FfiConverterByteArray : FfiConverterRustBuffer<byte[]> {
        public static FfiConverterByteArray INSTANCE = new FfiConverterByteArray();

        public override byte[] Read(BigEndianStream stream) => stream.ReadBytes(stream.ReadInt());
        public override int AllocationSize(byte[] value) => 4 + value.Length;
        public override void Write(byte[] value, BigEndianStream stream) {
            stream.WriteInt(value.Length);
            stream.WriteBytes(value);
        }
    }

    /// <summary>Base of the exceptions that the library's errors are lifted into.</summary>
    internal class UniffiException : Exception {
        public UniffiException() : base() {}
        public UniffiException(string message) : base(message) {}

        /// <summary>A file the bindings' caller wrote for the library could not be written.</summary>
        public class Io : UniffiException {}
    }

    /// <summary>A call failed in a way that the interface does not declare, or a buffer was malformed.</summary>
    internal class InternalException : UniffiException {
        public InternalException(string message) : base(message) {}
    }

    internal class AllocationException : UniffiException {
        public AllocationException(string message) : base(message) {}
    }

    /// <summary>The library was built against another uniffi contract version.</summary>
    internal class UniffiContractVersionException : UniffiException {
        public UniffiContractVersionException(string message) : base(message) {}
    }

    /// <summary>The library was built from another interface definition.</summary>
    internal class UniffiContractChecksumException : UniffiException {
        public UniffiContractChecksumException(string message) : base(message) {}
    }

    /// <summary>For calls that declare no error type: a serialized error is unexpected.</summary>
    internal class NullCallStatusErrorHandler : CallStatusErrorHandler<UniffiException> {
        public static NullCallStatusErrorHandler INSTANCE = new NullCallStatusErrorHandler();

        public UniffiException Lift(RustBuffer error_buf) {
            RustBuffer.Free(error_buf);
            return new UniffiException("library has returned an unexpected error");
        }
    }

    internal static class UniffiArrayExtensions {
        /// <summary>The sequence converters write their items with value.ForEach.</summary>
        public static void ForEach<T>(this T[] items, Action<T> action) => Array.ForEach(items, action);
    }

    internal delegate void UniffiRustCallAction(ref UniffiRustCallStatus status);
    internal delegate T UniffiRustCallFunc<T>(ref UniffiRustCallStatus status);

    /// <summary>Makes a synchronous call and raises its failure as an exception.</summary>
    internal static class _UniffiHelpers {
        public const sbyte UNIFFI_CALL_SUCCESS = 0;
        public const sbyte UNIFFI_CALL_ERROR = 1;
        public const sbyte UNIFFI_CALL_UNEXPECTED_ERROR = 2;

        public static U RustCallWithError<U, E>(CallStatusErrorHandler<E> errorHandler, UniffiRustCallFunc<U> callback)
            where E : UniffiException {
            var status = new UniffiRustCallStatus();
            var result = callback(ref status);
            CheckCallStatus(errorHandler, status);
            return result;
        }

        public static void RustCallWithError<E>(CallStatusErrorHandler<E> errorHandler, UniffiRustCallAction callback)
            where E : UniffiException {
            RustCallWithError(errorHandler, (ref UniffiRustCallStatus status) => {
                callback(ref status);
                return 0;
            });
        }

        public static U RustCall<U>(UniffiRustCallFunc<U> callback) {
            return RustCallWithError(NullCallStatusErrorHandler.INSTANCE, callback);
        }

        public static void RustCall(UniffiRustCallAction callback) {
            RustCallWithError(NullCallStatusErrorHandler.INSTANCE, callback);
        }

        public static void CheckCallStatus<E>(CallStatusErrorHandler<E> errorHandler, UniffiRustCallStatus status)
            where E : UniffiException {
            if (status.IsSuccess()) {
                return;
            }
            if (status.IsError()) {
                throw errorHandler.Lift(status.error_buf);
            }
            if (status.IsPanic()) {
                // The library may have put the panic's message into error_buf.
                if (status.error_buf.len > 0) {
                    throw new InternalException(FfiConverterString.INSTANCE.Lift(status.error_buf));
                }
                throw new InternalException("library has panicked");
            }
            throw new InternalException($"unknown rust call status: {status.code}");
        }
    }

    internal delegate void UniffiRustFuturePoll(ulong handle, IntPtr callback, ulong callbackData);
    internal delegate F UniffiRustFutureComplete<F>(ulong handle, ref UniffiRustCallStatus status);
    internal delegate void UniffiRustFutureCompleteVoid(ulong handle, ref UniffiRustCallStatus status);
    internal delegate void UniffiRustFutureFree(ulong handle);

    /// <summary>
    /// Drives a future of the library: polls it until it reports ready, collects its result with
    /// the matching complete function, then frees it. Each poll hands the library a continuation
    /// that resumes the awaiting task.
    /// </summary>
    internal static class _UniFFIAsync {
        internal const byte UNIFFI_RUST_FUTURE_POLL_READY = 0;
        internal const byte UNIFFI_RUST_FUTURE_POLL_MAYBE_READY = 1;

        // Kept referenced for the life of the process: the library calls through its pointer.
        static readonly UniFfiFutureCallback continuation = OnContinuation;
        static readonly IntPtr continuationPointer = Marshal.GetFunctionPointerForDelegate(continuation);

        static void OnContinuation(ulong continuationHandle, byte pollResult) {
            var handle = GCHandle.FromIntPtr((IntPtr)(long)continuationHandle);
            var completion = (TaskCompletionSource<byte>)handle.Target!;
            handle.Free();
            completion.SetResult(pollResult);
        }

        static async Task PollUntilReady(ulong rustFuture, UniffiRustFuturePoll pollFunc) {
            byte pollResult;
            do {
                var completion = new TaskCompletionSource<byte>(TaskCreationOptions.RunContinuationsAsynchronously);
                var handle = GCHandle.Alloc(completion);
                pollFunc(rustFuture, continuationPointer, (ulong)(long)GCHandle.ToIntPtr(handle));
                pollResult = await completion.Task.ConfigureAwait(false);
            } while (pollResult != UNIFFI_RUST_FUTURE_POLL_READY);
        }

        public static async Task<T> UniffiRustCallAsync<T, F, E>(
            ulong rustFuture,
            UniffiRustFuturePoll pollFunc,
            UniffiRustFutureComplete<F> completeFunc,
            UniffiRustFutureFree freeFunc,
            Func<F, T> liftFunc,
            CallStatusErrorHandler<E> errorHandler
        ) where E : UniffiException {
            try {
                await PollUntilReady(rustFuture, pollFunc);
                var result = _UniffiHelpers.RustCallWithError(errorHandler,
                    (ref UniffiRustCallStatus status) => completeFunc(rustFuture, ref status));
                return liftFunc(result);
            } finally {
                freeFunc(rustFuture);
            }
        }

        public static async Task UniffiRustCallAsync<E>(
            ulong rustFuture,
            UniffiRustFuturePoll pollFunc,
            UniffiRustFutureCompleteVoid completeFunc,
            UniffiRustFutureFree freeFunc,
            CallStatusErrorHandler<E> errorHandler
        ) where E : UniffiException {
            try {
                await PollUntilReady(rustFuture, pollFunc);
                _UniffiHelpers.RustCallWithError(errorHandler,
                    (ref UniffiRustCallStatus status) => completeFunc(rustFuture, ref status));
            } finally {
                freeFunc(rustFuture);
            }
        }
    }
}

/*
 * Wraps the Media Foundation COM calls the encoder and decoder code uses: error and flag
 * constants, GUIDs, interop structs, and helpers that build and release samples. Every release
 * helper takes the pointer by ref and sets it to zero before releasing it. Because of that, a
 * failure path and a later finally block can both release the same pointer without releasing it
 * twice. CreateSampleWithCopy and CreateEmptyOutputSample rely on this. Each builds a sample and
 * attaches a memory buffer to it. The caller gets back one reference to the sample, or zero on any
 * failure.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable SYSLIB1054

namespace Valbera
{
    internal static partial class MediaFoundationCom
    {
        public const int MfETransformNeedMoreInput = unchecked((int)0xC00D6D72);
        public const int MfETransformStreamChange = unchecked((int)0xC00D6D61);
        public const int MfENotAccepting = unchecked((int)0xC00D36B5);
        public const int MfENoEventsAvailable = unchecked((int)0xC00D3E80);

        public const uint MftEnumFlagHardware = 0x00000004;
        public const uint MftEnumFlagSortAndFilter = 0x00000040;

        public const uint MfEventFlagNoWait = 0x00000001;

        public const uint MeTransformNeedInput = 601;
        public const uint MeTransformHaveOutput = 602;

        public const uint MftMessageCommandFlush = 0;
        public const uint MftMessageNotifyBeginStreaming = 0x10000000;
        public const uint MftMessageNotifyEndStreaming = 0x10000001;
        public const uint MftMessageNotifyEndOfStream = 0x10000002;
        public const uint MftMessageNotifyStartOfStream = 0x10000003;

        public const uint MftOutputStreamProvidesSamples = 0x00000100;
        public const uint MftOutputStreamCanProvideSamples = 0x00000200;
        public const uint MftOutputDataBufferFormatChange = 0x00000100;

        public const uint MfVideoInterlaceProgressive = 2;
        public const uint H264ProfileBase = 66;
        public const uint RateControlCbr = 0;

        /// <summary>
        /// Puts high in the upper 32 bits and low in the lower 32. For example, high 1920 and low
        /// 1080 give 1920 × 2^32 + 1080 = 8246337209400. UnpackUint64 reverses this exactly.
        /// </summary>
        public static ulong PackUint64(uint high, uint low)
        {
            return ((ulong)high << 32) | low;
        }

        public static void UnpackUint64(ulong packed, out uint high, out uint low)
        {
            // The shift moves the upper half down, and the mask below keeps only the lower half.
            // With unchecked, the narrowing casts cannot throw.
            high = unchecked((uint)(packed >> 32));
            low = unchecked((uint)(packed & 0xFFFFFFFFUL));
        }

        /// <summary>
        /// Does nothing on zero. The ref is cleared before Release is called, so a second call on
        /// the same variable is a no-op.
        /// </summary>
        public static void SafeRelease(ref IntPtr ptr)
        {
            if (ptr != IntPtr.Zero)
            {
                var released = ptr;
                ptr = IntPtr.Zero;
                Release(released);
            }
        }

        /// <summary>
        /// Same pattern as SafeRelease, but it releases through Marshal.Release.
        /// </summary>
        public static void SafeReleaseMarshal(ref IntPtr ptr)
        {
            if (ptr != IntPtr.Zero)
            {
                var released = ptr;
                ptr = IntPtr.Zero;
                Marshal.Release(released);
            }
        }

        /// <summary>
        /// count must match the number of entries in the array. The method releases each non-zero
        /// entry, then frees the array itself as task memory and zeroes the caller's pointer. A
        /// zero array returns at once and nothing is freed.
        /// </summary>
        public static unsafe void ReleaseActivateArray(ref IntPtr activatesArray, uint count)
        {
            if (activatesArray == IntPtr.Zero)
            {
                return;
            }

            var array = (IntPtr*)activatesArray;
            for (uint i = 0; i < count; i++)
            {
                if (array[i] != IntPtr.Zero)
                {
                    Marshal.Release(array[i]);
                    // Clearing each slot stops an entry from being released twice if this code
                    // meets the same memory again before it is freed.
                    array[i] = IntPtr.Zero;
                }
            }

            Marshal.FreeCoTaskMem(activatesArray);
            activatesArray = IntPtr.Zero;
        }

        /// <summary>
        /// Returns zero for an empty payload as well as on any failure, so the caller cannot tell
        /// the two cases apart. On success, the buffer has the payload's exact length and the
        /// sample carries the given time and duration.
        /// </summary>
        public static unsafe IntPtr CreateSampleWithCopy(ReadOnlySpan<byte> payload, long sampleTimeHns, long durationHns)
        {
            if (payload.IsEmpty)
            {
                return IntPtr.Zero;
            }

            var hr = MediaFoundationRuntime.MFCreateSample(out var sample);
            if (hr < 0 || sample == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            IntPtr buffer = IntPtr.Zero;
            try
            {
                hr = MediaFoundationRuntime.MFCreateMemoryBuffer((uint)payload.Length, out buffer);
                if (hr < 0 || buffer == IntPtr.Zero)
                {
                    SafeRelease(ref sample);
                    return IntPtr.Zero;
                }

                // maxLength is what the locked buffer can hold. It is checked against the payload
                // length so the copy below cannot run past the buffer.
                hr = BufferLock(buffer, out var data, out var maxLength, out _);
                if (hr < 0 || data == null || maxLength < payload.Length)
                {
                    // Unlocks only when the lock succeeded. A failed lock has nothing to undo.
                    if (hr >= 0)
                    {
                        BufferUnlock(buffer);
                    }
                    SafeRelease(ref buffer);
                    SafeRelease(ref sample);
                    return IntPtr.Zero;
                }

                try
                {
                    payload.CopyTo(new Span<byte>(data, payload.Length));
                }
                finally
                {
                    // Unlocking in finally keeps the buffer from staying locked if the copy
                    // throws.
                    BufferUnlock(buffer);
                }

                // Sets the valid data length to the payload size, which can be smaller than the
                // buffer's capacity.
                if (BufferSetCurrentLength(buffer, (uint)payload.Length) < 0)
                {
                    SafeRelease(ref buffer);
                    SafeRelease(ref sample);
                    return IntPtr.Zero;
                }

                if (AddBuffer(sample, buffer) < 0)
                {
                    SafeRelease(ref buffer);
                    SafeRelease(ref sample);
                    return IntPtr.Zero;
                }

                // Drops this method's own reference to the buffer once it is attached to the
                // sample.
                SafeRelease(ref buffer);
                SetSampleTime(sample, sampleTimeHns);
                SetSampleDuration(sample, durationHns);
                // Moves the pointer into result and zeroes sample. The finally block below then
                // has nothing to release, and the caller keeps the only reference this method
                // handed out.
                var result = sample;
                sample = IntPtr.Zero;
                return result;
            }
            finally
            {
                // These calls only take effect if an exception left a pointer set. On every normal
                // return, both pointers are already zero.
                SafeRelease(ref buffer);
                SafeRelease(ref sample);
            }
        }

        public static IntPtr CreateEmptyOutputSample(uint minCapacity)
        {
            // Requests at least one byte, so a minCapacity of 0 becomes a capacity of 1.
            var capacity = Math.Max(minCapacity, 1u);
            if (MediaFoundationRuntime.MFCreateSample(out var sample) < 0 || sample == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            IntPtr buffer = IntPtr.Zero;
            try
            {
                if (MediaFoundationRuntime.MFCreateMemoryBuffer(capacity, out buffer) < 0 || buffer == IntPtr.Zero)
                {
                    SafeRelease(ref buffer);
                    SafeRelease(ref sample);
                    return IntPtr.Zero;
                }

                if (AddBuffer(sample, buffer) < 0)
                {
                    SafeRelease(ref buffer);
                    SafeRelease(ref sample);
                    return IntPtr.Zero;
                }

                SafeRelease(ref buffer);
                var result = sample;
                sample = IntPtr.Zero;
                return result;
            }
            finally
            {
                SafeRelease(ref buffer);
                SafeRelease(ref sample);
            }
        }

        public static readonly Guid ClsidH264EncoderMft = new("6ca50344-051a-4ded-9779-a43305165e35");
        public static readonly Guid ClsidH264DecoderMft = new("62ce7e72-4c71-4d20-b15d-452831a87d9d");

        public static readonly Guid MftCategoryVideoEncoder = new("f79eac7d-e545-4387-bdee-d647d7bde42a");
        public static readonly Guid MftCategoryVideoDecoder = new("d6c02d4b-6833-45b4-971a-05a4b04bab91");

        public static readonly Guid IidImfTransform = new("bf94c121-5b05-4e6f-8000-ba598961414d");
        public static readonly Guid IidICodecApi = new("901db4c7-31ce-41a2-85dc-8fa0bf41b8da");
        public static readonly Guid IidImfMediaEventGenerator = new("2cd0bd52-bcd5-4b89-b62c-eadc0c031e7d");

        public static readonly Guid MfMediaTypeVideo = new("73646976-0000-0010-8000-00aa00389b71");
        public static readonly Guid MfVideoFormatH264 = new("34363248-0000-0010-8000-00aa00389b71");
        public static readonly Guid MfVideoFormatAv1 = new("31305641-0000-0010-8000-00aa00389b71");
        public static readonly Guid MfVideoFormatNv12 = new("3231564e-0000-0010-8000-00aa00389b71");

        public static readonly Guid MfMtMajorType = new("48eba18e-f8c9-4687-bf11-0a74c9f96a8f");
        public static readonly Guid MfMtSubtype = new("f7e34c9a-42e8-4714-b74b-cb29d72c35e5");
        public static readonly Guid MfMtFrameSize = new("1652c33d-d6b2-4012-b834-72030849a37d");
        public static readonly Guid MfMtFrameRate = new("c459a2e8-3d2c-4e44-b132-fee5156c7bb0");
        public static readonly Guid MfMtAvgBitrate = new("20332624-fb0d-4d9e-bd0d-cbf6786c102e");
        public static readonly Guid MfMtInterlaceMode = new("e2724bb8-e676-4806-b4b2-a8d6efb44ccd");
        public static readonly Guid MfMtMpeg2Profile = new("ad76a80b-2d5c-4e0b-b375-64e520137036");
        public static readonly Guid MfMtDefaultStride = new("644b4e48-1e02-4516-b0eb-c01ca9d49ac6");
        public static readonly Guid MfMtPixelAspectRatio = new("c6376a1e-8d0a-4027-be45-6d9a0ad39bb6");
        public static readonly Guid MfMtMinimumDisplayAperture = new("d7388766-18fe-48c6-a177-ee894867c8c4");

        public static readonly Guid MfLowLatency = new("9c27891a-ed7a-40e1-88e8-b22727a024ee");
        public static readonly Guid MfTransformAsync = new("f81a699a-649a-497d-8c73-29f8fed6ad7a");
        public static readonly Guid MfTransformAsyncUnlock = new("e5666d6b-3422-4eb6-a421-da7db1f8e207");
        public static readonly Guid CodecApiForceKeyFrame = new("398c1b98-8353-475a-9ef2-8f265d260345");
        public static readonly Guid CodecApiLowLatencyMode = new("9c27891a-ed7a-40e1-88e8-b22727a024ee");
        public static readonly Guid CodecApiRateControlMode = new("1c0608e9-370c-4710-8a58-cb6181c42423");
        public static readonly Guid CodecApiMeanBitRate = new("f7222374-2144-4815-b550-a37f8e12ee52");
        public static readonly Guid CodecApiGopSize = new("95f31b26-95a4-41aa-9303-246a7fc6eef1");
        public static readonly Guid CodecApiDefaultBPictureCount = new("8d390aac-dc5c-4200-b57f-814d04babab2");

        /// <summary>
        /// Explicit layout with a fixed size of 24. UIntVal and BoolVal share offset 8, so only the
        /// field that matches the type tag in Vt holds meaningful data.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 24)]
        public struct CodecVariant
        {
            [FieldOffset(0)]
            public ushort Vt;

            [FieldOffset(8)]
            public uint UIntVal;

            [FieldOffset(8)]
            public short BoolVal;

            /// <summary>
            /// Pairs type tag 19 with the unsigned value in the shared slot.
            /// </summary>
            public static CodecVariant FromUInt32(uint value)
            {
                return new CodecVariant
                {
                    Vt = 19,
                    UIntVal = value
                };
            }

            public static CodecVariant FromBool(bool value)
            {
                // Pairs type tag 11 with a 16-bit flag. true is stored as -1, which sets all bits,
                // and false as 0.
                return new CodecVariant
                {
                    Vt = 11,
                    BoolVal = value ? unchecked((short)-1) : (short)0
                };
            }
        }

        public struct MfOffset
        {
            public ushort Fract;
            public short Value;
        }

        public struct MfVideoArea
        {
            public MfOffset OffsetX;
            public MfOffset OffsetY;
            public int Width;
            public int Height;
        }

        /// <summary>
        /// Field order and types follow the native output-buffer layout. Sample and Events are raw
        /// COM pointers, and this struct does not release them.
        /// </summary>
        public struct MftOutputDataBuffer
        {
            public uint StreamId;
            public IntPtr Sample;
            public uint Status;
            public IntPtr Events;
        }

        public struct MftOutputStreamInfo
        {
            public uint Flags;
            public uint Size;
            public uint Alignment;
        }

        public struct MftRegisterTypeInfo
        {
            public Guid GuidMajorType;
            public Guid GuidSubtype;
        }
    }
}
#pragma warning restore SYSLIB1054

using System;

namespace Valbera
{
    /// <summary>
    /// The COM calls the codecs make on Media Foundation objects, each through the object's
    /// vtable at the slot its interface declares (IUnknown 0-2, IMFAttributes 3-32, then the
    /// derived interface's own methods). Every call returns the HRESULT.
    /// </summary>
    internal static unsafe partial class MediaFoundationCom
    {
        private static void* Slot(nint obj, int index) => (*(void***)obj)[index];

        // IUnknown
        public static int QueryInterface(nint obj, Guid iid, out nint result)
        {
            nint found;
            var hr = ((delegate* unmanaged[Stdcall]<nint, Guid*, nint*, int>)Slot(obj, 0))(obj, &iid, &found);
            result = hr >= 0 ? found : nint.Zero;
            return hr;
        }

        public static uint Release(nint obj) =>
            ((delegate* unmanaged[Stdcall]<nint, uint>)Slot(obj, 2))(obj);

        // IMFAttributes (and the media types, samples and events built on it)
        public static int GetUint32(nint attributes, Guid key, out uint value)
        {
            uint v;
            var hr = ((delegate* unmanaged[Stdcall]<nint, Guid*, uint*, int>)Slot(attributes, 7))(attributes, &key, &v);
            value = v;
            return hr;
        }

        public static int GetUint64(nint attributes, Guid key, out ulong value)
        {
            ulong v;
            var hr = ((delegate* unmanaged[Stdcall]<nint, Guid*, ulong*, int>)Slot(attributes, 8))(attributes, &key, &v);
            value = v;
            return hr;
        }

        public static int GetGuid(nint attributes, Guid key, out Guid value)
        {
            Guid v;
            var hr = ((delegate* unmanaged[Stdcall]<nint, Guid*, Guid*, int>)Slot(attributes, 10))(attributes, &key, &v);
            value = v;
            return hr;
        }

        public static int GetBlob(nint attributes, Guid key, byte* buffer, uint bufferSize, out uint blobSize)
        {
            uint size;
            var hr = ((delegate* unmanaged[Stdcall]<nint, Guid*, byte*, uint, uint*, int>)Slot(attributes, 15))(attributes, &key, buffer, bufferSize, &size);
            blobSize = size;
            return hr;
        }

        public static int SetUint32(nint attributes, Guid key, uint value) =>
            ((delegate* unmanaged[Stdcall]<nint, Guid*, uint, int>)Slot(attributes, 21))(attributes, &key, value);

        public static int SetUint64(nint attributes, Guid key, ulong value) =>
            ((delegate* unmanaged[Stdcall]<nint, Guid*, ulong, int>)Slot(attributes, 22))(attributes, &key, value);

        public static int SetGuid(nint attributes, Guid key, Guid value) =>
            ((delegate* unmanaged[Stdcall]<nint, Guid*, Guid*, int>)Slot(attributes, 24))(attributes, &key, &value);

        // IMFActivate
        public static int ActivateObject(nint activate, Guid iid, out nint result)
        {
            nint obj;
            var hr = ((delegate* unmanaged[Stdcall]<nint, Guid*, nint*, int>)Slot(activate, 33))(activate, &iid, &obj);
            result = hr >= 0 ? obj : nint.Zero;
            return hr;
        }

        public static int ShutdownObject(nint activate) =>
            ((delegate* unmanaged[Stdcall]<nint, int>)Slot(activate, 34))(activate);

        // IMFMediaEventGenerator and IMFMediaEvent
        public static int EventGeneratorGetEvent(nint generator, uint flags, out nint mediaEvent)
        {
            nint e;
            var hr = ((delegate* unmanaged[Stdcall]<nint, uint, nint*, int>)Slot(generator, 3))(generator, flags, &e);
            mediaEvent = hr >= 0 ? e : nint.Zero;
            return hr;
        }

        public static int MediaEventGetType(nint mediaEvent, out uint eventType)
        {
            uint t;
            var hr = ((delegate* unmanaged[Stdcall]<nint, uint*, int>)Slot(mediaEvent, 33))(mediaEvent, &t);
            eventType = t;
            return hr;
        }

        // IMFMediaBuffer
        public static int BufferLock(nint buffer, out byte* data, out uint maxLength, out uint currentLength)
        {
            byte* d = null;
            uint max = 0, current = 0;
            var hr = ((delegate* unmanaged[Stdcall]<nint, byte**, uint*, uint*, int>)Slot(buffer, 3))(buffer, &d, &max, &current);
            data = d;
            maxLength = max;
            currentLength = current;
            return hr;
        }

        public static int BufferUnlock(nint buffer) =>
            ((delegate* unmanaged[Stdcall]<nint, int>)Slot(buffer, 4))(buffer);

        public static int BufferSetCurrentLength(nint buffer, uint length) =>
            ((delegate* unmanaged[Stdcall]<nint, uint, int>)Slot(buffer, 6))(buffer, length);

        // IMFSample
        public static int SetSampleTime(nint sample, long timeHns) =>
            ((delegate* unmanaged[Stdcall]<nint, long, int>)Slot(sample, 36))(sample, timeHns);

        public static int SetSampleDuration(nint sample, long durationHns) =>
            ((delegate* unmanaged[Stdcall]<nint, long, int>)Slot(sample, 38))(sample, durationHns);

        public static int ConvertToContiguousBuffer(nint sample, out nint buffer)
        {
            nint b;
            var hr = ((delegate* unmanaged[Stdcall]<nint, nint*, int>)Slot(sample, 41))(sample, &b);
            buffer = hr >= 0 ? b : nint.Zero;
            return hr;
        }

        public static int AddBuffer(nint sample, nint buffer) =>
            ((delegate* unmanaged[Stdcall]<nint, nint, int>)Slot(sample, 42))(sample, buffer);

        // IMFTransform
        /// <summary>A transform with fixed streams answers E_NOTIMPL; its streams are then 0 and 0.</summary>
        public static void GetStreamIds(nint transform, out uint inputStreamId, out uint outputStreamId)
        {
            uint input = 0, output = 0;
            if (((delegate* unmanaged[Stdcall]<nint, uint, uint*, uint, uint*, int>)Slot(transform, 5))(transform, 1, &input, 1, &output) < 0)
            {
                input = 0;
                output = 0;
            }
            inputStreamId = input;
            outputStreamId = output;
        }

        public static int GetOutputStreamInfo(nint transform, uint streamId, out MftOutputStreamInfo info)
        {
            MftOutputStreamInfo i;
            var hr = ((delegate* unmanaged[Stdcall]<nint, uint, MftOutputStreamInfo*, int>)Slot(transform, 7))(transform, streamId, &i);
            info = i;
            return hr;
        }

        public static int GetAttributes(nint transform, out nint attributes)
        {
            nint a;
            var hr = ((delegate* unmanaged[Stdcall]<nint, nint*, int>)Slot(transform, 8))(transform, &a);
            attributes = hr >= 0 ? a : nint.Zero;
            return hr;
        }

        public static int GetInputAvailableType(nint transform, uint streamId, uint typeIndex, out nint type) =>
            GetType(transform, 13, streamId, typeIndex, out type);

        public static int GetOutputAvailableType(nint transform, uint streamId, uint typeIndex, out nint type) =>
            GetType(transform, 14, streamId, typeIndex, out type);

        private static int GetType(nint transform, int slot, uint streamId, uint typeIndex, out nint type)
        {
            nint t;
            var hr = ((delegate* unmanaged[Stdcall]<nint, uint, uint, nint*, int>)Slot(transform, slot))(transform, streamId, typeIndex, &t);
            type = hr >= 0 ? t : nint.Zero;
            return hr;
        }

        public static int SetInputType(nint transform, uint streamId, nint type, uint flags) =>
            ((delegate* unmanaged[Stdcall]<nint, uint, nint, uint, int>)Slot(transform, 15))(transform, streamId, type, flags);

        public static int SetOutputType(nint transform, uint streamId, nint type, uint flags) =>
            ((delegate* unmanaged[Stdcall]<nint, uint, nint, uint, int>)Slot(transform, 16))(transform, streamId, type, flags);

        public static int GetOutputCurrentType(nint transform, uint streamId, out nint type)
        {
            nint t;
            var hr = ((delegate* unmanaged[Stdcall]<nint, uint, nint*, int>)Slot(transform, 18))(transform, streamId, &t);
            type = hr >= 0 ? t : nint.Zero;
            return hr;
        }

        public static int ProcessMessage(nint transform, uint message, nuint param) =>
            ((delegate* unmanaged[Stdcall]<nint, uint, nuint, int>)Slot(transform, 23))(transform, message, param);

        public static int ProcessInput(nint transform, uint streamId, nint sample, uint flags) =>
            ((delegate* unmanaged[Stdcall]<nint, uint, nint, uint, int>)Slot(transform, 24))(transform, streamId, sample, flags);

        /// <summary>One output buffer, written in place.</summary>
        public static int ProcessOutput(nint transform, uint flags, ref MftOutputDataBuffer output, out uint status)
        {
            uint s;
            int hr;
            fixed (MftOutputDataBuffer* buffer = &output)
            {
                hr = ((delegate* unmanaged[Stdcall]<nint, uint, uint, MftOutputDataBuffer*, uint*, int>)Slot(transform, 25))(transform, flags, 1, buffer, &s);
            }
            status = s;
            return hr;
        }

        // ICodecAPI
        public static int CodecApiSetValue(nint codecApi, Guid api, CodecVariant value) =>
            ((delegate* unmanaged[Stdcall]<nint, Guid*, CodecVariant*, int>)Slot(codecApi, 9))(codecApi, &api, &value);
    }
}

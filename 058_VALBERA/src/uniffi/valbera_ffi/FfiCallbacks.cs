/*
 * Declares the callback interfaces the app implements and hands to the native client: receivers
 * for decoded call audio and video, codec-change notices, storage for a root key and marker, and
 * secret wrapping. It also defines the raw byte-buffer struct and the Cdecl delegate that async
 * native calls use to report completion.
 */
using System.Runtime.InteropServices;

namespace uniffi.valbera_ffi;

internal interface CallAudioSink
{
    /// <summary>
    /// Called once per received frame with the sender's user id and the frame bytes.
    /// </summary>
    void OnAudioFrame(string userId, byte[] frame, bool plc);
}

internal interface CallStatusErrorHandler<E> where E : Exception
{
    /// <summary>
    /// Turns an error buffer from the native side into the exception type E.
    /// </summary>
    E Lift(RustBuffer error_buf);
}

internal interface CallVideoCodecObserver
{
    void OnActiveVideoCodecChanged(string conversationId, FfiVideoCodec codec);
    void OnRemoteVideoCodecChanged(string conversationId, string userId, FfiVideoCodec codec);
}

internal interface CallVideoSink
{
    /// <summary>
    /// Parameters follow IClient.PushCallVideoFrame's order, with the sender's user id added first.
    /// </summary>
    void OnVideoFrame(string userId, uint frameId, ulong timestampMs, byte layerId, bool isKeyframe, byte[] data);
    void OnKeyframeRequested();
}

internal interface RestoreStorage
{
    byte[] ReadRootKey();
    void WriteRootKey(byte[] key);
    void DeleteRootKey();
    byte[] ReadMarker();
    void WriteMarker(byte[] marker);
}

internal interface SecretWrapper
{
    byte[] Wrap(string name, byte[] secret);
    byte[] Unwrap(string name, byte[] wrapped);
}

internal struct ForeignBytes
{
    public int length;
    /// <summary>
    /// Native pointer, not a managed array.
    /// </summary>
    public nint data;
}

/// <summary>
/// The Cdecl convention must match the native caller; a managed instance passed as a callback must
/// stay referenced for as long as native code may call it, or the garbage collector can free it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate void UniFfiFutureCallback(ulong continuationHandle, byte pollResult);

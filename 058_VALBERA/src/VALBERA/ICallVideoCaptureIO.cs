namespace Valbera;

/// <summary>
/// The camera a call sends from: Start hands each captured BGRA frame (pixels, width, height,
/// stride, timestamp in ms) to the callback and reports how far it got.
/// </summary>
internal interface ICallVideoCaptureIO : IDisposable
{
    CallVideoCaptureResult Start(Action<ReadOnlySpan<byte>, int, int, int, ulong> onCapturedFrame);
    void Stop();
}

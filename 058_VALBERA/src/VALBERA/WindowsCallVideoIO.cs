/*
 * Opens the first color camera that reports a video preview or record stream, in shared read-only
 * mode, and hands throttled BGRA8 frames to a caller-supplied callback. Start blocks the caller,
 * waiting up to five seconds for initialization and another five for the stream to start, and
 * turns each failure into a CallVideoCaptureResult rather than throwing. The frame handler and the
 * lifecycle methods share the stopped flag and a scratch pixel buffer guarded by its own lock.
 * Stop and Dispose release the reader, then the capture, and zero the scratch buffer; after
 * Dispose, Start always reports Unavailable.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Graphics.Imaging;
using Windows.Media.Capture;
using Windows.Media.Capture.Frames;
using Windows.Media.MediaProperties;

namespace Valbera;

internal sealed class WindowsCallVideoIO : ICallVideoCaptureIO, IDisposable
{
    /// <summary>
    /// ClassifyException reports this HRESULT, like SharingViolation, as the camera being in use by
    /// another app.
    /// </summary>
    private const int StartStreamingFailed = unchecked((int)0xC00D3704);

    // Win32 ERROR_SHARING_VIOLATION, the COM face of another app holding the camera.
    private const int SharingViolation = unchecked((int)0x80070020);
    /// <summary>
    /// Frames that arrive sooner than this after the last delivered one are dropped, so at most
    /// about 16 frames per second reach the callback (1000 / 60).
    /// </summary>
    private const long MinFrameIntervalMs = 60;
    private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Start, Stop, Dispose and StopLocked run under this lock; the frame handler never takes it
    /// and uses only pixelScratchLock.
    /// </summary>
    private readonly object lifecycleLock = new();
    private readonly object pixelScratchLock = new();
    /// <summary>
    /// Holds one frame's pixels while the callback runs, and is zeroed after every use and on stop.
    /// </summary>
    private byte[] pixelScratch = [];
    private MediaCapture? capture;
    private MediaFrameReader? reader;
    private Action<ReadOnlySpan<byte>, int, int, int, ulong>? onCapturedFrame;
    private long startTickMs;
    private long lastFrameTickMs;
    /// <summary>
    /// Set to 1 while a frame is being handled, so overlapping FrameArrived events are dropped
    /// rather than queued.
    /// </summary>
    private int processingFrame;
    /// <summary>
    /// Nonzero means frames must be ignored; it starts at 1 because nothing runs until Start
    /// succeeds.
    /// </summary>
    private int stopped = 1;
    private bool disposed;

    public CallVideoCaptureResult Start(Action<ReadOnlySpan<byte>, int, int, int, ulong> onCapturedFrame)
    {
        ArgumentNullException.ThrowIfNull(onCapturedFrame);

        lock (lifecycleLock)
        {
            if (disposed)
            {
                return new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, "Camera I/O disposed.");
            }

            // A second Start while both handles are held changes nothing and reports Started.
            if (capture is not null && reader is not null)
            {
                return new CallVideoCaptureResult(CallVideoCaptureStatus.Started);
            }

            // The callback and clock are set and stopped cleared before any frame can arrive; each
            // failure path below clears them again.
            this.onCapturedFrame = onCapturedFrame;
            startTickMs = Environment.TickCount64;
            // Backdating by one interval lets the very first frame pass the throttle check at
            // once.
            lastFrameTickMs = startTickMs - MinFrameIntervalMs;
            Volatile.Write(ref stopped, 0);

            try
            {
                // Running the async work on the thread pool keeps its continuations off the
                // caller's synchronization context while this thread blocks on the result.
                var init = Task.Run(InitializeCaptureAsync);
                CaptureInitOutcome outcome;
                try
                {
                    outcome = init.WaitAsync(StartTimeout).GetAwaiter().GetResult();
                }
                catch (TimeoutException)
                {
                    // The init task may still complete after a timeout; release it then
                    // — dropping it would leak the MediaCapture and its device handle.
                    _ = init.ContinueWith(
                        static task =>
                        {
                            if (task.Status == TaskStatus.RanToCompletion)
                            {
                                DisposeHandles(task.Result.Reader, task.Result.Capture);
                            }
                        },
                        TaskScheduler.Default);
                    // StopLocked resets the callback and flag; the late init task's handles are
                    // released only by the continuation above.
                    StopLocked();
                    return new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, "Timed out starting camera.");
                }

                if (!outcome.Result.IsCapturing || outcome.Capture is null || outcome.Reader is null)
                {
                    // Failed outcomes normally carry no handles, but any that are present are
                    // released here.
                    DisposeHandles(outcome.Reader, outcome.Capture);
                    Volatile.Write(ref stopped, 1);
                    this.onCapturedFrame = null;
                    return outcome.Result;
                }

                capture = outcome.Capture;
                reader = outcome.Reader;
                // Both handlers are attached before StartAsync, so no early frame or failure event
                // is missed.
                capture.Failed += OnCaptureFailed;
                reader.FrameArrived += OnFrameArrived;

                var start = Task.Run(async () => await reader.StartAsync());
                MediaFrameReaderStartStatus status;
                try
                {
                    status = start.WaitAsync(StartTimeout).GetAwaiter().GetResult();
                }
                catch (TimeoutException)
                {
                    // A stream start that times out tears down both handles now held in the
                    // fields.
                    StopLocked();
                    return new CallVideoCaptureResult(
                        CallVideoCaptureStatus.Unavailable,
                        "Timed out starting camera stream.");
                }

                if (status is not MediaFrameReaderStartStatus.Success)
                {
                    StopLocked();

                    // Example: a camera held exclusively elsewhere yields
                    // ExclusiveControlNotAvailable and the "in use" message; any other status is
                    // reported by its name.
                    var busy = status is MediaFrameReaderStartStatus.DeviceNotAvailable or
                                  MediaFrameReaderStartStatus.ExclusiveControlNotAvailable;
                    var message = busy
                        ? "Camera is in use by another app."
                        : $"Camera could not start ({status}).";

                    return new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, message);
                }

                return new CallVideoCaptureResult(CallVideoCaptureStatus.Started);
            }
            catch (UnauthorizedAccessException)
            {
                StopLocked();
                return new CallVideoCaptureResult(CallVideoCaptureStatus.PermissionDenied, "Camera access was denied.");
            }
            catch (Exception error)
            {
                StopLocked();
                return ClassifyException(error);
            }
        }
    }

    public void Stop()
    {
        lock (lifecycleLock)
        {
            StopLocked();
        }
    }

    public void Dispose()
    {
        lock (lifecycleLock)
        {
            disposed = true;
            StopLocked();
        }
    }

    /// <summary>
    /// Never throws to Start: every outcome, including permission and COM errors, comes back as a
    /// CaptureInitOutcome, with any objects created so far disposed on failure.
    /// </summary>
    private static async Task<CaptureInitOutcome> InitializeCaptureAsync()
    {
        MediaCapture? mediaCapture = null;
        MediaFrameReader? frameReader = null;
        try
        {
            var source = await FindColorSourceAsync();
            if (source is null)
            {
                return new CaptureInitOutcome(
                    new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, "No camera is available."));
            }

            var (group, sourceInfo) = source.Value;
            mediaCapture = new MediaCapture();
            await mediaCapture.InitializeAsync(new MediaCaptureInitializationSettings
            {
                SourceGroup = group,
                // Shared: an exclusive open fails while another app holds the camera; shared coexists.
                // StreamingCaptureMode.Video keeps the shared capture on the video pipeline.
                SharingMode = MediaCaptureSharingMode.SharedReadOnly,
                MemoryPreference = MediaCaptureMemoryPreference.Cpu, // request CPU-readable frames
                StreamingCaptureMode = StreamingCaptureMode.Video
            });

            // The frame source is looked up by the id found in FindColorSourceAsync, and BGRA8 is
            // requested; the frame handler still converts any frame not BGRA8 premultiplied.
            frameReader = await mediaCapture.CreateFrameReaderAsync(mediaCapture.FrameSources[sourceInfo.Id],
                                                                  MediaEncodingSubtypes.Bgra8);
            frameReader.AcquisitionMode = MediaFrameReaderAcquisitionMode.Realtime;
            return new CaptureInitOutcome(new CallVideoCaptureResult(CallVideoCaptureStatus.Started), mediaCapture,
                                         frameReader);
        }
        catch (UnauthorizedAccessException)
        {
            DisposeHandles(frameReader, mediaCapture);
            return new CaptureInitOutcome(
                new CallVideoCaptureResult(CallVideoCaptureStatus.PermissionDenied, "Camera access was denied."));
        }
        catch (Exception error)
        {
            DisposeHandles(frameReader, mediaCapture);
            return new CaptureInitOutcome(ClassifyException(error));
        }
    }

    /// <summary>
    /// Returns the first match in enumeration order across all groups, or null when no group has a
    /// color preview or record stream.
    /// </summary>
    private static async Task<(MediaFrameSourceGroup Group, MediaFrameSourceInfo SourceInfo)?> FindColorSourceAsync()
    {
        foreach (var group in await MediaFrameSourceGroup.FindAllAsync())
        {
            foreach (var sourceInfo in group.SourceInfos)
            {
                // Color, not infrared.
                if (sourceInfo.SourceKind == MediaFrameSourceKind.Color &&
                    sourceInfo.MediaStreamType is MediaStreamType.VideoPreview or MediaStreamType.VideoRecord)
                {
                    return (group, sourceInfo);
                }
            }
        }

        return null;
    }

    private static CallVideoCaptureResult ClassifyException(Exception error)
    {
        if (error is UnauthorizedAccessException)
        {
            return new CallVideoCaptureResult(CallVideoCaptureStatus.PermissionDenied, "Camera access was denied.");
        }

        if (error is COMException com && com.HResult is SharingViolation or StartStreamingFailed)
        {
            return new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, "Camera is in use by another app.");
        }

        // Errors with no specific mapping report Unavailable with the exception's own message.
        return new CallVideoCaptureResult(CallVideoCaptureStatus.Unavailable, error.Message);
    }

    /// <summary>
    /// Only sets the flag, so frames stop being delivered; the handles stay in place until Stop or
    /// Dispose.
    /// </summary>
    private void OnCaptureFailed(MediaCapture sender, MediaCaptureFailedEventArgs args)
    {
        Volatile.Write(ref stopped, 1);
    }

    /// <summary>
    /// The stopped flag is checked again at each stage because StopLocked may run on another thread
    /// at any point during the handler.
    /// </summary>
    private void OnFrameArrived(MediaFrameReader sender, MediaFrameArrivedEventArgs args)
    {
        if (Volatile.Read(ref stopped) != 0)
        {
            return;
        }

        var now = Environment.TickCount64;
        if (now - Volatile.Read(ref lastFrameTickMs) < MinFrameIntervalMs)
        {
            return;
        }

        // Only one frame is handled at a time; a frame arriving while the previous one is still
        // being copied is skipped, not queued.
        if (Interlocked.Exchange(ref processingFrame, 1) != 0)
        {
            return;
        }

        try
        {
            var callback = onCapturedFrame;
            if (callback is null || Volatile.Read(ref stopped) != 0)
            {
                return;
            }

            // Takes the newest frame, not necessarily the one that raised this event.
            using var frame = sender.TryAcquireLatestFrame();
            var bitmap = frame?.VideoMediaFrame?.SoftwareBitmap;
            if (bitmap is null || Volatile.Read(ref stopped) != 0)
            {
                return;
            }

            SoftwareBitmap? converted = null;
            try
            {
                var source = bitmap;
                if (bitmap.BitmapPixelFormat != BitmapPixelFormat.Bgra8 ||
                    bitmap.BitmapAlphaMode != BitmapAlphaMode.Premultiplied)
                {
                    converted = SoftwareBitmap.Convert(
                        bitmap,
                        BitmapPixelFormat.Bgra8,
                        BitmapAlphaMode.Premultiplied);
                    source = converted;
                }

                var width = source.PixelWidth;
                var height = source.PixelHeight;

                // Zero-clear a reused BGRA scratch buffer
                if (CallVideoFormat.CheckedBgraByteLength(width, height) is not { } byteLength)
                {
                    return; // exceeds the engine frame cap
                }

                lock (pixelScratchLock)
                {
                    // StopLocked sets the flag before taking this lock, so once it holds the lock
                    // no new callback can start.
                    if (Volatile.Read(ref stopped) != 0)
                    {
                        return;
                    }

                    // The buffer is reused across frames of the same size; it is replaced only
                    // when the size changes, and the old contents are zeroed first.
                    if (pixelScratch.Length != byteLength)
                    {
                        CallVideoMemory.Zero(pixelScratch.AsSpan());
                        pixelScratch = new byte[byteLength];
                    }

                    try
                    {
                        source.CopyToBuffer(pixelScratch.AsBuffer());

                        // The throttle clock moves only after a successful copy, so a failed frame
                        // does not delay the next one.
                        Volatile.Write(ref lastFrameTickMs, now);

                        // Example: started at tick 10,000 and now at 10,250 gives timestamp 250;
                        // the clamp keeps the unsigned value from wrapping.
                        var timestampMs = (ulong)Math.Max(0L, now - startTickMs);
                        // The span aliases the scratch buffer and is zeroed as soon as the
                        // callback returns, so the callback must copy any pixels it keeps. The
                        // stride is width times 4, e.g. 2560 for a 640-pixel-wide frame.
                        callback(pixelScratch.AsSpan(0, byteLength), width, height, width * 4, timestampMs);
                    }
                    finally
                    {
                        CallVideoMemory.Zero(pixelScratch.AsSpan());
                    }
                }
            }
            finally
            {
                converted?.Dispose();
            }
        }
        catch (Exception)
        {
            // Never let a frame fault escape the frame callback.
        }
        finally
        {
            Volatile.Write(ref processingFrame, 0);
        }
    }

    /// <summary>
    /// The caller must hold lifecycleLock. The fields are cleared before the handlers are detached
    /// and disposed, so a repeated call finds nothing to release and only resets the scratch
    /// buffer.
    /// </summary>
    private void StopLocked()
    {
        Volatile.Write(ref stopped, 1);

        var localReader = reader;
        var localCapture = capture;
        reader = null;
        capture = null;
        onCapturedFrame = null;

        if (localReader is not null)
        {
            try { localReader.FrameArrived -= OnFrameArrived; }
            catch (Exception) { /* reader already gone */ }
        }

        if (localCapture is not null)
        {
            try { localCapture.Failed -= OnCaptureFailed; }
            catch (Exception) { /* capture already gone */ }
        }

        DisposeHandles(localReader, localCapture);

        lock (pixelScratchLock)
        {
            CallVideoMemory.Zero(pixelScratch.AsSpan());
            pixelScratch = [];
        }
    }

    /// <summary>
    /// Disposes the reader before the capture it reads from, swallowing errors so one failure does
    /// not prevent the other release.
    /// </summary>
    private static void DisposeHandles(MediaFrameReader? reader, MediaCapture? capture)
    {
        if (reader is not null)
        {
            try { reader.Dispose(); }
            catch (Exception) { }
        }

        if (capture is not null)
        {
            try { capture.Dispose(); }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Failed outcomes leave Capture and Reader null; Start treats a missing handle as failure even
    /// if Result says capturing.
    /// </summary>
    private readonly record struct CaptureInitOutcome(
        CallVideoCaptureResult Result,
        MediaCapture? Capture = null,
        MediaFrameReader? Reader = null);
}

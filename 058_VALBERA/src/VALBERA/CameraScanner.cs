using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Graphics.Imaging;
using Windows.Media.Capture;
using Windows.Media.Capture.Frames;
using Windows.Media.MediaProperties;

namespace Valbera;

/// <summary>Feeds the camera capture path to the QR reader.</summary>
/// <remarks>
/// The first color source that streams preview or record video is opened
/// shared and read-only. A frame reader asks for Bgra8, and each frame is
/// converted to premultiplied Bgra8. The converted frame goes to the preview
/// and to the decoder, one decode at a time.
/// </remarks>
sealed class CameraScanner : IScanCamera, IDisposable
{
    /// <summary>MF_E_HW_MFT_FAILED_START_STREAMING: the camera could not start streaming.</summary>
    private const int StartStreamingFailed = unchecked((int)0xC00D3704);

    /// <summary>SHARING_VIOLATION: the camera is held by another process.</summary>
    private const int SharingViolation = unchecked((int)0x80070020);

    MediaCapture capture;
    MediaFrameReader reader;
    int decoding;
    volatile bool stopped;
    byte[] pixels;

    /// <summary>A code decoded from one frame.</summary>
    public event Action<string> Scanned;

    /// <summary>The frame the decoder read, for preview only.</summary>
    public event Action<SoftwareBitmap> Previewed;

    /// <summary>The capture path failed after start, or the camera was lost.</summary>
    public event Action<CameraProblem> Lost;

    /// <summary>Selects the color source and begins streaming.</summary>
    /// <returns>
    /// Null when streaming is running or the scanner was stopped meanwhile,
    /// or the problem otherwise.
    /// </returns>
    public async Task<CameraProblem?> Start()
    {
        try
        {
            var source = await CameraScanner.FindColorSource();
            if (source is null) return CameraProblem.NoCamera;

            // Dispose can run while an await is pending. Start checks this flag after each await
            // and returns null, so a stop during start is not reported as a problem.
            if (stopped) return null;

            capture = new MediaCapture();
            await capture.InitializeAsync(new MediaCaptureInitializationSettings
            {
                SourceGroup = source.Value.Item1,
                SharingMode = MediaCaptureSharingMode.SharedReadOnly,
                MemoryPreference = MediaCaptureMemoryPreference.Cpu,
                StreamingCaptureMode = StreamingCaptureMode.Video
            });
            // The scanner was stopped during initialization, so the capture made here is released
            // before returning.
            if (stopped) { Dispose(); return null; }

            capture.Failed += (_, _) => Lost?.Invoke(CameraProblem.Other);

            reader = await capture.CreateFrameReaderAsync(capture.FrameSources[source.Value.Item2.Id], MediaEncodingSubtypes.Bgra8);
            // Realtime mode lets the reader drop frames that pile up while a handler runs, instead
            // of buffering them.
            reader.AcquisitionMode = MediaFrameReaderAcquisitionMode.Realtime;
            reader.FrameArrived += OnFrame;

            var status = await reader.StartAsync();
            if (stopped) { Dispose(); return null; }
            if (status != MediaFrameReaderStartStatus.Success)
            {
                Dispose();
                // Both statuses mean another user holds the camera.
                return status is MediaFrameReaderStartStatus.DeviceNotAvailable or
                        MediaFrameReaderStartStatus.ExclusiveControlNotAvailable
                    ? CameraProblem.Busy
                    : CameraProblem.Other;
            }
            return null;
        }
        catch (Exception error)
        {
            Dispose();
            return CameraScanner.Problem(error);
        }
    }

    /// <summary>Maps a capture failure to a problem.</summary>
    internal static CameraProblem Problem(Exception error) =>
        error is UnauthorizedAccessException ? CameraProblem.Denied :
        error is System.Runtime.InteropServices.COMException se &&
            (se.HResult == SharingViolation || se.HResult == StartStreamingFailed) ? CameraProblem.Busy :
        CameraProblem.Other;

    /// <summary>The first source group with a color source that streams preview or record video.</summary>
    private static async Task<(MediaFrameSourceGroup, MediaFrameSourceInfo)?> FindColorSource()
    {
        var groups = await MediaFrameSourceGroup.FindAllAsync();
        foreach (var group in groups)
            foreach (var info in group.SourceInfos)
                if (info.SourceKind == MediaFrameSourceKind.Color &&
                    (info.MediaStreamType == MediaStreamType.VideoRecord ||
                     info.MediaStreamType == MediaStreamType.VideoPreview))
                    return (group, info);
        return null;
    }

    /// <summary>Reads each arriving frame; a frame that fails is dropped.</summary>
    private void OnFrame(MediaFrameReader sender, MediaFrameArrivedEventArgs args)
    {
        // Exceptions are swallowed here, so one bad frame is dropped without stopping later
        // frames.
        try
        {
            Read(sender);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>Decodes the newest frame and hands both it and the code on.</summary>
    /// <remarks>One decode at a time; a frame arriving while one decodes is only previewed.</remarks>
    private void Read(MediaFrameReader sender)
    {
        // This can be null when no new frame is ready. The acquired frame is disposed when Read
        // returns.
        using var latest = sender.TryAcquireLatestFrame();
        if (latest?.VideoMediaFrame?.SoftwareBitmap is not SoftwareBitmap frame || stopped) return;

        using var bitmap = SoftwareBitmap.Convert(frame, BitmapPixelFormat.Bgra8, BitmapAlphaMode.Premultiplied);
        // The preview gets its own copy because this bitmap is disposed when Read returns. The
        // receiver then owns the copy and must dispose it.
        Previewed?.Invoke(SoftwareBitmap.Copy(bitmap));

        // Only the thread that flips the flag from 0 to 1 decodes. Other frames have already been
        // previewed and go undecoded.
        if (Interlocked.Exchange(ref decoding, 1) == 1) return;
        try
        {
            // Bgra8 uses four bytes per pixel, so 640×480 needs 1,228,800 bytes. The buffer is
            // reused while the frame size stays the same.
            var length = bitmap.PixelWidth * bitmap.PixelHeight * 4;
            if (pixels is null || pixels.Length != length)
                pixels = new byte[length];
            bitmap.CopyToBuffer(pixels.AsBuffer());
            var text = QrDecoder.Read(pixels, bitmap.PixelWidth, bitmap.PixelHeight);
            if (text is not null) Scanned?.Invoke(text);
        }
        finally
        {
            // The flag is cleared even when decoding throws. Otherwise no later frame would ever
            // be decoded.
            Volatile.Write(ref decoding, 0);
        }
    }

    public void Dispose()
    {
        // This is set first, so a pending Start and any arriving frame see the stop before the
        // objects go away.
        stopped = true;
        if (reader is not null)
        {
            reader.FrameArrived -= OnFrame;
            reader.Dispose();
            reader = null;
        }
        capture?.Dispose();
        capture = null;
    }
}

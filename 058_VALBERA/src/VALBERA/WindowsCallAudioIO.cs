using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Media;
using Windows.Media.Audio;
using Windows.Media.Capture;
using Windows.Media.MediaProperties;
using Windows.Media.Render;
using WinRT;

namespace Valbera;

/// <summary>
/// A call's audio devices through a Windows audio graph at 48 kHz mono: the default microphone
/// feeds a frame output node whose frames are handed on as 16-bit PCM each quantum, and a frame
/// input node asks for what to play each quantum and feeds the default speaker. Without a
/// microphone, or with its use refused, the call still plays (a receive-only start).
/// </summary>
internal sealed class WindowsCallAudioIO : ICallAudioIO
{
    private const uint SampleRate = 48000;

    /// <summary>Applied to the graph's whole set-up, which awaits the devices.</summary>
    private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(5);

    [ComImport]
    [Guid("5B0D3235-4DBA-4D44-865E-8F1D0E4FD04D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    private unsafe interface IMemoryBufferByteAccess
    {
        void GetBuffer(out byte* buffer, out uint capacity);
    }

    private readonly object lifecycleLock = new();
    private AudioGraph? graph;
    private AudioFrameOutputNode? captured;
    private CallAudioCaptureCallback? onCaptured;
    private CallAudioPlaybackCallback? fillPlayback;
    private CallAudioStartResult started;
    private short[] captureScratch = [];
    private short[] playbackScratch = [];
    private bool disposed;

    public CallAudioStartResult Start(CallAudioCaptureCallback onCaptured, CallAudioPlaybackCallback fillPlayback)
    {
        ArgumentNullException.ThrowIfNull(onCaptured);
        ArgumentNullException.ThrowIfNull(fillPlayback);
        lock (lifecycleLock)
        {
            if (disposed) return new CallAudioStartResult(CallAudioStartStatus.Unavailable, "Audio I/O disposed.");
            if (graph is not null) return started;
            this.onCaptured = onCaptured;
            this.fillPlayback = fillPlayback;
            try
            {
                // Set up on the thread pool, so blocking here does not wait on the caller's
                // synchronization context.
                started = Task.Run(BuildGraphAsync).WaitAsync(StartTimeout).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Release();
                started = new CallAudioStartResult(CallAudioStartStatus.Unavailable, ex.Message);
            }
            return started;
        }
    }

    public void Stop()
    {
        lock (lifecycleLock)
        {
            Release();
        }
    }

    public void Dispose()
    {
        lock (lifecycleLock)
        {
            disposed = true;
            Release();
        }
    }

    private async Task<CallAudioStartResult> BuildGraphAsync()
    {
        var encoding = AudioEncodingProperties.CreatePcm(SampleRate, 1, 32);
        encoding.Subtype = MediaEncodingSubtypes.Float;
        var settings = new AudioGraphSettings(AudioRenderCategory.Communications)
        {
            EncodingProperties = encoding,
        };
        var made = await AudioGraph.CreateAsync(settings);
        if (made.Status != AudioGraphCreationStatus.Success)
            return new CallAudioStartResult(CallAudioStartStatus.Unavailable, made.Status.ToString());
        var audio = made.Graph;
        var speaker = await audio.CreateDeviceOutputNodeAsync();
        if (speaker.Status != AudioDeviceNodeCreationStatus.Success)
        {
            audio.Dispose();
            return new CallAudioStartResult(CallAudioStartStatus.Unavailable, speaker.Status.ToString());
        }
        var playback = audio.CreateFrameInputNode(encoding);
        playback.QuantumStarted += OnPlaybackQuantum;
        playback.AddOutgoingConnection(speaker.DeviceOutputNode);

        var status = CallAudioStartStatus.Started;
        string? detail = null;
        var microphone = await audio.CreateDeviceInputNodeAsync(MediaCategory.Communications, encoding);
        if (microphone.Status == AudioDeviceNodeCreationStatus.Success)
        {
            captured = audio.CreateFrameOutputNode(encoding);
            microphone.DeviceInputNode.AddOutgoingConnection(captured);
            audio.QuantumStarted += OnGraphQuantum;
        }
        else
        {
            status = microphone.Status == AudioDeviceNodeCreationStatus.AccessDenied
                ? CallAudioStartStatus.ReceiveOnlyMicrophoneDenied
                : CallAudioStartStatus.ReceiveOnlyNoMicrophone;
            detail = microphone.Status.ToString();
        }
        graph = audio;
        audio.Start();
        return new CallAudioStartResult(status, detail);
    }

    private void Release()
    {
        var audio = graph;
        graph = null;
        captured = null;
        onCaptured = null;
        fillPlayback = null;
        if (audio is null) return;
        audio.QuantumStarted -= OnGraphQuantum;
        audio.Stop();
        audio.Dispose();
    }

    /// <summary>Each quantum's microphone frame, handed on as PCM.</summary>
    private unsafe void OnGraphQuantum(AudioGraph sender, object args)
    {
        var output = captured;
        var callback = onCaptured;
        if (output is null || callback is null) return;
        using var frame = output.GetFrame();
        using var buffer = frame.LockBuffer(AudioBufferAccessMode.Read);
        using var reference = buffer.CreateReference();
        reference.As<IMemoryBufferByteAccess>().GetBuffer(out var bytes, out _);
        var samples = new ReadOnlySpan<float>(bytes, (int)(buffer.Length / sizeof(float)));
        var pcm = Scratch(ref captureScratch, samples.Length);
        for (var i = 0; i < samples.Length; i++)
            pcm[i] = (short)Math.Clamp(samples[i] * short.MaxValue, short.MinValue, short.MaxValue);
        callback(pcm);
    }

    /// <summary>Fills the samples the speaker needs this quantum.</summary>
    private unsafe void OnPlaybackQuantum(AudioFrameInputNode sender, FrameInputNodeQuantumStartedEventArgs args)
    {
        var callback = fillPlayback;
        var needed = args.RequiredSamples;
        if (callback is null || needed <= 0) return;
        var pcm = Scratch(ref playbackScratch, needed);
        pcm.Clear();
        callback(pcm);
        var frame = new AudioFrame((uint)(needed * sizeof(float)));
        using (var buffer = frame.LockBuffer(AudioBufferAccessMode.Write))
        using (var reference = buffer.CreateReference())
        {
            reference.As<IMemoryBufferByteAccess>().GetBuffer(out var bytes, out _);
            var samples = new Span<float>(bytes, needed);
            for (var i = 0; i < needed; i++) samples[i] = pcm[i] / (float)short.MaxValue;
        }
        sender.AddFrame(frame);
    }

    /// <summary>Each callback keeps its own buffer, grown to the largest quantum seen.</summary>
    private static Span<short> Scratch(ref short[] scratch, int length)
    {
        if (scratch.Length < length) scratch = new short[length];
        return scratch.AsSpan(0, length);
    }
}

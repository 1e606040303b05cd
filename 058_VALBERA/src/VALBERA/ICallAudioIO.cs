namespace Valbera;

/// <summary>Takes one block of captured 48 kHz mono PCM.</summary>
internal delegate void CallAudioCaptureCallback(ReadOnlySpan<short> samples);

/// <summary>Fills one block of PCM for the playback device.</summary>
internal delegate void CallAudioPlaybackCallback(Span<short> output);

/// <summary>
/// The audio devices a call uses: capture hands its blocks to one callback, playback asks another
/// for what to play. Start reports how far it got (a receive-only start still plays).
/// </summary>
internal interface ICallAudioIO : IDisposable
{
    CallAudioStartResult Start(CallAudioCaptureCallback onCaptured, CallAudioPlaybackCallback fillPlayback);
    void Stop();
}

namespace Valbera;

/// <summary>Encodes one frame of call audio; answers the bytes written.</summary>
internal interface ICallAudioEncoder : IDisposable
{
    int Encode(ReadOnlySpan<short> pcm, Span<byte> output);
}

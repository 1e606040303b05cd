namespace Valbera;

/// <summary>Decodes one packet of call audio (or conceals a lost one); answers the samples written.</summary>
internal interface ICallAudioDecoder : IDisposable
{
    int Decode(ReadOnlySpan<byte> packet, bool plc, Span<short> pcmOut);
}

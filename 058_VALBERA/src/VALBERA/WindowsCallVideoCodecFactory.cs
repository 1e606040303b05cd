/*
 * Singleton factory that reports Windows codec capabilities and creates H.264 or AV1 encoders and
 * decoders for a given codec.
 */
namespace Valbera;

internal sealed class WindowsCallVideoCodecFactory : ICallVideoCodecFactory
{
    public static WindowsCallVideoCodecFactory Instance { get; } = new();

    public CallVideoCodecCapabilities ProbeCapabilities() => WindowsCallVideoCodecProbe.Probe();

    /// <summary>
    /// Without a codec argument, both the encoder and the decoder use H.264.
    /// </summary>
    public ICallVideoEncoder CreateEncoder() => CreateEncoder(CallVideoCodec.H264);

    public ICallVideoDecoder CreateDecoder() => CreateDecoder(CallVideoCodec.H264);

    /// <summary>
    /// Codecs other than H.264 and AV1 throw ArgumentOutOfRangeException.
    /// </summary>
    public ICallVideoEncoder CreateEncoder(CallVideoCodec codec) => codec switch
    {
        CallVideoCodec.H264 => new WindowsH264Encoder(),
        CallVideoCodec.Av1 => new WindowsAv1Encoder(),
        _ => throw new ArgumentOutOfRangeException(nameof(codec), codec, "Unsupported call video codec.")
    };

    public ICallVideoDecoder CreateDecoder(CallVideoCodec codec) => codec switch
    {
        CallVideoCodec.H264 => new WindowsH264Decoder(),
        CallVideoCodec.Av1 => new WindowsAv1Decoder(),
        _ => throw new ArgumentOutOfRangeException(nameof(codec), codec, "Unsupported call video codec.")
    };
}

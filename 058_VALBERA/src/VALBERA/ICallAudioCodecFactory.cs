namespace Valbera;

/// <summary>Makes the call audio encoder and decoder.</summary>
internal interface ICallAudioCodecFactory
{
    ICallAudioEncoder CreateEncoder();
    ICallAudioDecoder CreateDecoder();
}

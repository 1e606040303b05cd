using Concentus;
using Concentus.Enums;

namespace Valbera;

/// <summary>
/// Concentus <see cref="OpusCodecFactory"/> wrapper fixed to the
/// desktop call-audio contract: 48 kHz mono, voip, 20 ms (960 samples),
/// 24 kbps, mobile-tuned (DTX on, in-band FEC on, 10% expected loss).
/// </summary>
internal sealed class ConcentusCallAudioCodecFactory : ICallAudioCodecFactory
{
    public static ConcentusCallAudioCodecFactory Instance { get; } = new();

    /// <summary>
    /// Set once before any codec is built. Each constructor sets it again as well.
    /// </summary>
    static ConcentusCallAudioCodecFactory()
    {
        // Disable the native Opus P/Invoke path: use the managed implementation only.
        OpusCodecFactory.AttemptToUseNativeLibrary = false;
    }

    public ICallAudioEncoder CreateEncoder() => new ConcentusOpusEncoder();

    public ICallAudioDecoder CreateDecoder() => new ConcentusOpusDecoder();
}

internal sealed class ConcentusOpusEncoder : ICallAudioEncoder
{
    private readonly IOpusEncoder encoder;
    private bool disposed;

    public ConcentusOpusEncoder()
    {
        // Force managed path + construct the encoder eagerly so any setup fault
        // surfaces at CreateEncoder, not while serializing the first captured frame.
        Concentus.OpusCodecFactory.AttemptToUseNativeLibrary = false;
        encoder = Concentus.OpusCodecFactory.CreateEncoder(
            48000, 1, Concentus.Enums.OpusApplication.OPUS_APPLICATION_VOIP);
        encoder.Bitrate = 24000;
        encoder.UseDTX = true;
        encoder.UseInbandFEC = true;
        encoder.PacketLossPercent = 10;
        encoder.SignalType = Concentus.Enums.OpusSignal.OPUS_SIGNAL_VOICE;
    }

    public int Encode(ReadOnlySpan<short> pcm, Span<byte> output)
    {
        // Input shorter than one 20 ms frame yields no packet. Only the first 960 samples are
        // encoded.
        if (disposed || pcm.Length < 960 || output.IsEmpty)
        {
            return 0;
        }

        // The 319-byte cap matches the bridge's encode scratch size.
        var outBytes = Math.Min(output.Length, 319);
        try
        {
            var written = encoder.Encode(pcm[..960], 960, output[..outBytes], outBytes);
            // On any failure the output is wiped and 0 is returned, which the bridge treats as "no
            // packet".
            if (written <= 0 || written > outBytes)
            {
                CallAudioMemory.Zero(output[..outBytes]);
                return 0;
            }

            return written;
        }
        catch (OpusException)
        {
            CallAudioMemory.Zero(output[..outBytes]);
            return 0;
        }
        catch (ArgumentException)
        {
            CallAudioMemory.Zero(output[..outBytes]);
            return 0;
        }
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }

        disposed = true;

        // Best-effort: Concentus keeps encoder state (LPC predictor, noise
        // shaper, prev signal, range coder) that can encode recent samples;
        // clear it before releasing managed memory for GC.
        try
        {
            // Clears retained signal history so recent speech cannot be reconstructed from encoder
            // state.
            encoder.ResetState();
        }
        catch (Exception)
        {
            // Non-fatal: rely on Dispose + GC if the method is unavailable.
        }

        encoder.Dispose();
    }
}

internal sealed class ConcentusOpusDecoder : ICallAudioDecoder
{
    private readonly IOpusDecoder decoder;
    private bool disposed;

    public ConcentusOpusDecoder()
    {
        Concentus.OpusCodecFactory.AttemptToUseNativeLibrary = false;
        decoder = Concentus.OpusCodecFactory.CreateDecoder(48000, 1);
    }

    public int Decode(ReadOnlySpan<byte> packet, bool plc, Span<short> pcmOut)
    {
        // Any call must leave room for at least one 20 ms frame.
        if (disposed || pcmOut.Length < 960)
        {
            return 0;
        }

        try
        {
            if (plc)
            {
                // Explicit PLC: zero-length payload conceals loss.
                const int PlcBuf = 960;
                // Each PLC call conceals exactly one 20 ms frame (960 samples).
                return Math.Clamp(
                    decoder.Decode(ReadOnlySpan<byte>.Empty, pcmOut[..PlcBuf], PlcBuf, false),
                    0,
                    PlcBuf);
            }

            // Matches the bridge's MaxPacketBytes limit.
            if (packet.IsEmpty || packet.Length > 4000)
            {
                return 0;
            }

            const int MaxBuf = 960 * 6; // 120 ms @ 48 kHz
            var buf = Math.Min(pcmOut.Length, MaxBuf);
            return Math.Clamp(decoder.Decode(packet, pcmOut[..buf], buf, false), 0, buf);
        }
        catch (Exception ex) when (ex is OpusException or ArgumentException or IndexOutOfRangeException)
        {
            // Partial output from a failed decode is wiped before reporting 0 samples.
            CallAudioMemory.Zero(pcmOut);
            return 0;
        }
    }

    public void Dispose()
    {
        if (disposed)
        {
            return;
        }

        disposed = true;
        try
        {
            decoder.ResetState();
        }
        catch (Exception)
        {
            // Optional hook; ignore if unavailable.
        }

        decoder.Dispose();
    }
}

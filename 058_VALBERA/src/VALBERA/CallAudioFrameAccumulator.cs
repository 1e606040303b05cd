namespace Valbera;

/// <summary>
/// Gathers captured PCM, which arrives in blocks of any size, into whole encoder frames. A full
/// frame is handed on and then wiped, so captured audio does not linger in memory.
/// </summary>
internal sealed class CallAudioFrameAccumulator
{
    /// <summary>Takes one whole frame; the span is only valid during the call.</summary>
    public delegate void FrameCallback(ReadOnlySpan<short> frame);

    private readonly short[] frame;
    private int count;

    public CallAudioFrameAccumulator(int frameSamples)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(frameSamples);
        frame = new short[frameSamples];
    }

    /// <summary>Samples held towards the next frame.</summary>
    public int Count => count;

    public void Push(ReadOnlySpan<short> samples, FrameCallback onFrame)
    {
        while (!samples.IsEmpty)
        {
            var take = Math.Min(frame.Length - count, samples.Length);
            samples[..take].CopyTo(frame.AsSpan(count));
            count += take;
            samples = samples[take..];
            if (count == frame.Length)
            {
                try
                {
                    onFrame(frame);
                }
                finally
                {
                    ClearAndZero();
                }
            }
        }
    }

    public void ClearAndZero()
    {
        count = 0;
        CallAudioMemory.Zero(frame.AsSpan());
    }

    public bool IsAllZeroed() => count == 0 && Array.TrueForAll(frame, s => s == 0);
}

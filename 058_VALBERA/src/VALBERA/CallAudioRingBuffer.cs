namespace Valbera;

/// <summary>
/// One remote sender's decoded PCM waiting to be played. The decoder writes, the playback device
/// reads by mixing into its block; when the writer runs ahead of the capacity, the oldest samples
/// go, so the delay never grows past it. Played and dropped samples are wiped.
/// </summary>
internal sealed class CallAudioRingBuffer
{
    private readonly object sync = new();
    private readonly short[] samples;
    private int start;
    private int count;
    private bool closed;

    public CallAudioRingBuffer(int capacitySamples)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(capacitySamples);
        samples = new short[capacitySamples];
    }

    /// <summary>Samples waiting to be played.</summary>
    public int Count
    {
        get { lock (sync) return count; }
    }

    public void Write(ReadOnlySpan<short> pcm)
    {
        lock (sync)
        {
            if (closed)
            {
                return;
            }
            // Only the newest capacity's worth of a long write can be kept.
            if (pcm.Length > samples.Length)
            {
                pcm = pcm[^samples.Length..];
            }
            var overflow = count + pcm.Length - samples.Length;
            if (overflow > 0)
            {
                Consume(overflow, default);
            }
            var end = (start + count) % samples.Length;
            var first = Math.Min(pcm.Length, samples.Length - end);
            pcm[..first].CopyTo(samples.AsSpan(end));
            pcm[first..].CopyTo(samples);
            count += pcm.Length;
        }
    }

    /// <summary>
    /// Adds the oldest waiting samples into the block, as many as it holds or as are waiting.
    /// </summary>
    public void MixInto(Span<int> accum)
    {
        lock (sync)
        {
            if (!closed)
            {
                Consume(Math.Min(count, accum.Length), accum);
            }
        }
    }

    public void CloseAndZero()
    {
        lock (sync)
        {
            closed = true;
            start = 0;
            count = 0;
            CallAudioMemory.Zero(samples.AsSpan());
        }
    }

    private void Consume(int n, Span<int> accum)
    {
        for (var i = 0; i < n; i++)
        {
            if (!accum.IsEmpty)
            {
                accum[i] += samples[start];
            }
            samples[start] = 0;
            start = (start + 1) % samples.Length;
        }
        count -= n;
    }
}

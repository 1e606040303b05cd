using Valbera;
using Xunit;

public class Av1BitstreamTests
{
    // OBUs with their size field: temporal delimiter, sequence header, key and inter frames.
    private static readonly byte[] Delimiter = [0x12, 0x00];
    private static readonly byte[] SequenceHeader = [0x0A, 0x02, 0x00, 0x00];
    private static readonly byte[] KeyFrame = [0x32, 0x02, 0x10, 0xAA];
    private static readonly byte[] InterFrame = [0x32, 0x02, 0x30, 0xAA];

    // A call's AV1 encoder writes the sequence header once; a later keyframe leaves with it in front.
    [Fact]
    public void LaterKeyframeLeavesWithTheCachedSequenceHeader()
    {
        using var cache = new Av1SequenceHeaderCache();
        Assert.False(cache.TryNormalizeOutbound([.. Delimiter, .. KeyFrame], 100, out _, out _, out _));
        Assert.True(cache.TryNormalizeOutbound([.. Delimiter, .. SequenceHeader, .. KeyFrame], 100, out _, out _, out _));
        Assert.True(cache.TryNormalizeOutbound([.. Delimiter, .. InterFrame], 100, out var inter, out var interInfo, out _));
        Assert.Equal([.. Delimiter, .. InterFrame], inter);
        Assert.False(interInfo.HasKeyframe);

        Assert.True(cache.TryNormalizeOutbound([.. Delimiter, .. KeyFrame], 100, out var unit, out var info, out _));
        Assert.Equal([.. Delimiter, .. SequenceHeader, .. KeyFrame], unit);
        Assert.True(info.HasKeyframe && info.HasSequenceHeader);
        Assert.False(cache.TryNormalizeOutbound([.. Delimiter, .. KeyFrame], 9, out _, out _, out _));
    }

    [Fact]
    public void InboundUnitThatRunsPastItsEndIsRefused()
    {
        Assert.False(Av1Bitstream.TryValidateInboundAccessUnit([0x32, 0x05, 0x10], out _, out _, false));
        Assert.False(Av1Bitstream.TryValidateInboundAccessUnit([0xB2, 0x01, 0x10], out _, out _, false));
        Assert.True(Av1Bitstream.TryValidateInboundAccessUnit([.. SequenceHeader, .. KeyFrame], out var info, out _, true));
        Assert.True(info.HasFrame && info.HasKeyframe);
        Assert.False(Av1Bitstream.TryValidateInboundAccessUnit(KeyFrame, out _, out _, true));
    }
}

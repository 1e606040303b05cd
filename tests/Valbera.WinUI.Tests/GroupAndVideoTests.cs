using Valbera;
using Xunit;

public class GroupAndVideoTests
{
    // The group page's admin threshold box (GroupInfoDialog): only a new positive whole number is sent.
    [Theory]
    [InlineData("4", 3u, 4u)]
    [InlineData(" 4 ", null, 4u)]
    [InlineData("3", 3u, null)]
    [InlineData("0", null, null)]
    [InlineData("+3", null, null)]
    [InlineData("3.0", null, null)]
    [InlineData("99999999999", null, null)]
    public void AdminThresholdSendsOnlyNewPositiveNumbers(string text, uint? current, uint? expected)
    {
        Assert.Equal(expected, AdminThreshold.Value(text, current));
    }

    [Fact]
    public void AdminThresholdTurnsRolesOnOnceTheGroupIsThatLarge()
    {
        Assert.True(AdminThreshold.TurnsRolesOn(3, 3, false));
        Assert.False(AdminThreshold.TurnsRolesOn(4, 3, false));
        Assert.False(AdminThreshold.TurnsRolesOn(3, 5, true));
    }

    // A call's outgoing frame goes BGRA -> NV12 for the encoder and back for the preview.
    [Fact]
    public void GreyFrameSurvivesTheNv12RoundTrip()
    {
        const int w = 4, h = 2;
        var bgra = new byte[w * h * 4];
        for (int i = 0; i < bgra.Length; i += 4) { bgra[i] = 128; bgra[i + 1] = 128; bgra[i + 2] = 128; bgra[i + 3] = 255; }
        var nv12 = new byte[w * h * 3 / 2];
        Assert.True(VideoPixelConvert.TryBgra32ToNv12(bgra, w, h, nv12));
        var back = new byte[bgra.Length];
        Assert.True(VideoPixelConvert.TryNv12ToBgra32(nv12, w, h, back));
        for (int i = 0; i < back.Length; i++)
            Assert.InRange(back[i], (i % 4 == 3 ? 255 : 126), (i % 4 == 3 ? 255 : 130));
    }

    [Fact]
    public void OddSizesAndShortBuffersAreRefused()
    {
        Assert.False(VideoPixelConvert.TryBgra32ToNv12(new byte[3 * 2 * 4], 3, 2, new byte[64]));
        Assert.False(VideoPixelConvert.TryBgra32ToNv12(new byte[4 * 2 * 4], 4, 2, new byte[11]));
    }
}

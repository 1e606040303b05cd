using System.IO;
using uniffi.valbera_ffi;
using Valbera;
using Xunit;

public class BindingsAndCallTests
{
    static T RoundTrip<T>(FfiConverterRustBuffer<T> converter, T value)
    {
        var memory = new MemoryStream();
        converter.Write(value, new BigEndianStream(memory));
        Assert.Equal(converter.AllocationSize(value), (int)memory.Length);
        memory.Position = 0;
        var stream = new BigEndianStream(memory);
        var back = converter.Read(stream);
        Assert.False(stream.HasRemaining());
        return back;
    }

    // Events from the core are read by tag; a variant with fields and one without come back as written.
    [Fact]
    public void EventsComeBackAsTheyWereWritten()
    {
        var refused = new Event.MessageRefused("c1", "u1", "d1", RefusalReason.ReusedAPlace);
        Assert.Equal(refused, RoundTrip(FfiConverterTypeEvent.INSTANCE, refused));
        Assert.IsType<Event.ServersChanged>(RoundTrip(FfiConverterTypeEvent.INSTANCE, new Event.ServersChanged()));
    }

    // A failed link reaches the app as FfiException.LinkFailed carrying why it failed.
    [Fact]
    public void LinkFailedErrorKeepsItsFailure()
    {
        var error = new FfiException.LinkFailed(new LinkFailure.NotAnOffer());
        var back = Assert.IsType<FfiException.LinkFailed>(RoundTrip(FfiConverterTypeFfiError.INSTANCE, error));
        Assert.IsType<LinkFailure.NotAnOffer>(back.failure);
    }

    sealed class LoopbackAudio : ICallAudioIO
    {
        public CallAudioCaptureCallback? Captured;
        public CallAudioPlaybackCallback? Playback;
        public CallAudioStartResult Start(CallAudioCaptureCallback onCaptured, CallAudioPlaybackCallback fillPlayback)
        {
            Captured = onCaptured;
            Playback = fillPlayback;
            return new CallAudioStartResult(CallAudioStartStatus.Started);
        }
        public void Stop() { }
        public void Dispose() { }
    }

    // A call's audio: captured PCM goes out as one Opus packet a 20 ms frame, and a packet from a
    // remote sender comes back as playback.
    [Fact]
    public void CallAudioSendsOnePacketAFrameAndPlaysWhatArrives()
    {
        var io = new LoopbackAudio();
        var sent = new List<byte[]>();
        using var bridge = new CallAudioBridge(ConcentusCallAudioCodecFactory.Instance, io, (_, packet) => { sent.Add((byte[])packet.Clone()); return true; });
        Assert.True(bridge.Start().CaptureActive);

        var tone = new short[480];
        for (var i = 0; i < tone.Length; i++) tone[i] = (short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 48000.0));
        for (var block = 0; block < 20; block++) io.Captured!(tone);
        Assert.Equal(10, sent.Count);

        foreach (var packet in sent) bridge.OnAudioFrame("remote", packet, false);
        var output = new short[960 * 4];
        io.Playback!(output);
        Assert.Contains(output, s => s != 0);
        Assert.Equal(1, bridge.ActiveRemoteSenderCount);

        bridge.Stop();
        Assert.True(bridge.AreBuffersZeroed());
    }

    // The update check compares the published build with the installed one.
    [Theory]
    [InlineData("1.2.0", "1.3.0", UpdateStateName.Available)]
    [InlineData("1.3.0", "1.3.0", UpdateStateName.UpToDate)]
    [InlineData("1.4.0", "1.3.0", UpdateStateName.Ahead)]
    [InlineData("nonsense", "1.3.0", UpdateStateName.BadData)]
    public void UpdateCheckJudgesThePublishedBuild(string installed, string published, UpdateStateName expected)
    {
        var json = "{\"version\":\"" + published + "\",\"url\":\"https://storage.googleapis.com/direct-private-chat-downloads/windows/VALBERA.msix\"}";
        Assert.Equal(expected.ToString(), UpdateCheck.Judge(installed, json).State.ToString());
    }

    public enum UpdateStateName { UpToDate, Available, Ahead, BadData }

    static Message Msg(string id, string author, bool hidden) =>
        new(id, author, false, 1, "text " + id, false, false, false, false, [], [], [], [], null, hidden);

    // An ignored user's consecutive messages collapse into one row per author; a revealed one stands alone.
    [Fact]
    public void TimelineCollapsesEachIgnoredAuthorsRunAndShowsRevealedMessages()
    {
        var messages = new[] { Msg("a", "ann", false), Msg("h1", "x", true), Msg("h2", "x", true), Msg("h3", "y", true), Msg("h4", "y", true), Msg("b", "ann", false) };
        var revealed = new Dictionary<string, Message> { ["h4"] = Msg("h4", "y", false) };

        var entries = TimelineEntry.Build(messages, revealed);

        Assert.Equal(new[] { "a", "h1", "h3", "h4", "b" }, entries.Select(e => e.First.Id));
        Assert.Equal(new[] { 1, 2, 1, 1, 1 }, entries.Select(e => e.Count));
        Assert.True(entries[1].Collapsed && entries[2].Collapsed);
        Assert.True(entries[3].Revealed && !entries[3].First.Hidden);
    }
}

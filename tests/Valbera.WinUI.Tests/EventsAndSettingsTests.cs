using System.Reflection;
using uniffi.valbera_ffi;
using Valbera;
using Xunit;

namespace Valbera.WinUI.Tests;

/// <summary>The event loops' stop (CancellableEvents) and the "tell a friend" message.</summary>
public class EventsAndSettingsTests
{
    // A core whose next event waits until one is given or the wait is woken; what a woken wait
    // yields stands for whatever the native core answers then.
    internal class WaitingCore : DispatchProxy
    {
        public TaskCompletionSource<Event> Next = new(TaskCreationOptions.RunContinuationsAsynchronously);
        public int Wakes;

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            switch (method!.Name)
            {
                case nameof(IClient.NextEvent): return Next.Task;
                case nameof(IClient.WakeEvents): Wakes++; Next.TrySetResult(new Event.Started()); return null;
                default: throw new NotSupportedException(method.Name);
            }
        }
    }

    private static (IClient Core, WaitingCore Fake) Core()
    {
        var core = DispatchProxy.Create<IClient, WaitingCore>();
        return (core, (WaitingCore)(object)core);
    }

    [Fact]
    public async Task An_event_loop_gets_the_cores_event_and_a_stop_ends_its_wait()
    {
        var (core, fake) = Core();
        using var stop = new CancellationTokenSource();
        var given = new Event.DeviceRemoved();
        var waiting = CancellableEvents.Next(core, stop.Token);
        fake.Next.SetResult(given);
        Assert.Same(given, await waiting);

        fake.Next = new(TaskCreationOptions.RunContinuationsAsynchronously);
        waiting = CancellableEvents.Next(core, stop.Token);
        Assert.False(waiting.IsCompleted);
        stop.Cancel();
        // The wait is woken in the core, and what it yields then is not handed on.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waiting.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.Equal(1, fake.Wakes);
        // A stopped loop does not wait again.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => CancellableEvents.Next(core, stop.Token));
    }

    [Fact]
    public void Tell_a_friend_has_a_message_only_where_the_packager_wrote_one()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Assert.Null(TellAFriend.Message(folder));
            File.WriteAllText(Path.Combine(folder, "tell_a_friend.txt"), "  \r\n");
            Assert.Null(TellAFriend.Message(folder));
            File.WriteAllText(Path.Combine(folder, "tell_a_friend.txt"), "Try VALBERA:\r\nhttps://example.invalid/get\r\n");
            Assert.Equal("Try VALBERA:\nhttps://example.invalid/get", TellAFriend.Message(folder));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}

using System.Runtime.InteropServices;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.Windows.AppLifecycle;
using Microsoft.Windows.AppNotifications;
using Windows.ApplicationModel.Activation;
using WinRT;

namespace Valbera;

public static class Program {
    const int Attempts = 6;
    static readonly TimeSpan HandOverTimeout = TimeSpan.FromSeconds(15);
    static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(500);

    // Read once: a profile decides which instance this process is and whether
    // it may reach a server, so it cannot change while the process runs.
    internal static readonly DevOverrides Profile = DevOverrides.Read(
        Environment.GetEnvironmentVariable,
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                     "VALBERA"));

    // Exit status of a quit attempt that finds no running copy, or whose
    // request the running copy did not take.
    const int NothingToQuit = 4;
    const int QuitNotReached = 5;

    enum HandOverResult { Taken, Failed, Stuck }

    const string UnregisterNotificationsArgument = "--unregister-notifications";

    const uint MbOk = 0, MbIconInformation = 0x40;

    const uint MbSetForeground = 0x10000;

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    static extern int MessageBox(nint window, string text, string caption, uint type);

    [DllImport("user32.dll")]
    static extern bool AllowSetForegroundWindow(uint processId);

    [STAThread]
    public static int Main() {
        ComWrappersSupport.InitializeComWrappers();

        // Removes the notification registration with no window open.
        if (Environment.GetCommandLineArgs()
                .Contains(UnregisterNotificationsArgument,
                          StringComparer.OrdinalIgnoreCase)) {
            // Handled before any instance key is registered, so this run never claims the profile
            // or redirects to its running copy.
            SystemNoticeCenter.Unregister();
            return 0;
        }

        // The QR assembly's self-test, run where the app normally runs: rendering
        // and loopback recognition are otherwise reached by nothing headless.
        if (Environment.GetCommandLineArgs()
                .Contains("--self-test-qr", StringComparer.OrdinalIgnoreCase))
            return QrSelfTest.Passes() ? 0 : 1;

        var instance = AppInstance.GetCurrent();
        // Subscribed before the key is registered, so activations redirected here once this
        // process owns the key reach App.Receive.
        instance.Activated += (_, redirected) => App.Receive(Link(redirected));

        var activation = instance.GetActivatedEventArgs();
        // One key per profile keeps one running copy per profile while other profiles run beside
        // it.
        var key = InstanceKey.For(Profile);
        var explicitQuit = Link(activation).Kind == LaunchKind.Quit;
        // Only a Failed hand-off is retried, with a 500 ms pause, at most 6 times. This gives a
        // copy that is exiting time to release its key.
        for (var attempt = 1; attempt <= Attempts; attempt++) {
            var mine = AppInstance.FindOrRegisterForKey(key);
            if (mine.IsCurrent) {
                // A quit with no running copy exits with 4 and never starts the UI.
                if (explicitQuit) return NothingToQuit;
                break;
            }
            // Lets the running copy raise its window. Skipped for NoFocus and for quit, where
            // nothing is to be shown.
            if (!Profile.NoFocus && !explicitQuit)
                AllowSetForegroundWindow(mine.ProcessId);
            var running = (int)mine.ProcessId;
            var outcome = HandOver(mine, activation);
            // Taken and Stuck end the loop at once. A Failed result ends it only on the sixth
            // attempt.
            if (outcome != HandOverResult.Failed || attempt == Attempts)
                return explicitQuit ? outcome switch {
                    // Quit is asked for, so there is no window to raise.
                    HandOverResult.Taken => 0,
                    _ => QuitNotReached,
                } : TellIfAnotherVersion(running);
            Thread.Sleep(RetryDelay);
        }

        // The launch link is queued before the App exists, so the first window sees it.
        App.Receive(Link(activation));
        Application.Start(callbackParams => {
            // Awaits in App then resume on the UI thread.
            SynchronizationContext.SetSynchronizationContext(
                new DispatcherQueueSynchronizationContext(
                    DispatcherQueue.GetForCurrentThread()));
            _ = new App();
        });
        return 0;
    }

    // A running copy of another version never restarts itself, so a launch against
    // one only sends the activation: without this the user sees nothing at all. A
    // missing or unreadable version raises no note.
    static int TellIfAnotherVersion(int runningId) {
        var note = AppVersion.StillRunningNote(AppVersion.OfProcess(runningId),
                                               AppVersion.Of(typeof(Program).Assembly));
        if (note is null) return 0;
        // Exit status 3 reports the other version without a modal box.
        if (Profile.NoFocus) return 3;
        MessageBox(nint.Zero, note, "VALBERA", MbOk | MbIconInformation | MbSetForeground);
        return 0;
    }

    // Blocking on the rerouting thread breaks this pipe link, so the hand-off runs
    // on a pool thread and the wait is bounded.
    static HandOverResult HandOver(AppInstance running, AppActivationArguments activation) {
        var redirect = Task.Run(async () =>
            await running.RedirectActivationToAsync(activation));
        try {
            // Wait throws AggregateException for a faulted or cancelled redirect. A timeout
            // returns false and becomes Stuck.
            if (!redirect.Wait(HandOverTimeout)) return HandOverResult.Stuck;
            return redirect.IsCompletedSuccessfully ? HandOverResult.Taken : HandOverResult.Failed;
        } catch (AggregateException) {
            return HandOverResult.Failed;
        }
    }

    /// <summary>
    /// Activation kinds that are not recognised map to LaunchLink.Nothing.
    /// </summary>
    static LaunchLink Link(AppActivationArguments activation) => activation.Data switch {
        IProtocolActivatedEventArgs link => LaunchLink.Parse(link.Uri.OriginalString),
        AppNotificationActivatedEventArgs notification =>
            LaunchLink.OfNotification(notification.Arguments),
        ILaunchActivatedEventArgs launch => LaunchLink.FromCommandLine(launch.Arguments),
        _ => LaunchLink.Nothing,
    };
}

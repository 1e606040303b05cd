using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;

namespace Valbera;

public partial class App : Application
{
    private static readonly object Gate = new();
    private static MainWindow? current;
    private static LaunchLink waiting = LaunchLink.Nothing;

    public App()
    {
        // Every step of startup lands here first, so a launch that dies is recorded
        // rather than being a window that opens and disappears.
        UnhandledException += (_, e) => LogCrash(e.Exception);
        try
        {
            InitializeComponent();
        }
        catch (System.Exception error)
        {
            LogCrash(error);
            // Rethrown after logging, so a failed InitializeComponent still ends the launch.
            throw;
        }
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        ValberaTheme.Start();

        var window = new MainWindow();
        LaunchLink appeal;

        // This takes the same lock as Receive. A link arriving during launch is either already in
        // waiting here or gets dispatched to this window, and is never dropped in between.
        lock (Gate)
        {
            current = window;
            appeal = waiting;
            waiting = LaunchLink.Nothing;
        }

        var showWindow = TrayPolicy.OpensWindow(
            startedAtSignIn: TrayPolicy.StartedAtSignIn(System.Environment.GetCommandLineArgs()),
            keepRunning: AppSettingsFile.Load(Program.Profile.DataDir).KeepRunning,
            hasLink: appeal.Kind != LaunchKind.None);

        // A quit link goes to the window without showing it.
        if (appeal.Kind == LaunchKind.Quit)
        {
            window.Open(appeal);
            return;
        }

        if (showWindow)
        {
            window.Show();
            window.Open(appeal);
        }
    }

    // A URI the app is opened with arrives here: on a fresh launch already waiting,
    // otherwise on the process that is already running, which does not start a second
    // instance but hands the URI over (see Program.IsRedirection).
    internal static void Receive(LaunchLink link)
    {
        MainWindow? window;
        lock (Gate)
        {
            window = current;
            if (window is null)
            {
                // A None link must not overwrite a real one already waiting.
                waiting = link.Kind == LaunchKind.None ? waiting : link;
                return;
            }
        }

        // Receive can run off the UI thread, so Open is queued onto the window's dispatcher.
        window.DispatcherQueue.TryEnqueue(
            DispatcherQueuePriority.Normal, () => window.Open(link));
    }

    // A crash on a path with no UI on it would leave no record at all. On disk
    // instead, so it is there to read when the user is.
    private static void LogCrash(System.Exception error)
    {
        try
        {
            var dir = Program.Profile.CrashDir;
            System.IO.Directory.CreateDirectory(dir);
            // WriteAllText overwrites, so only the most recent crash is kept.
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "crash.log"), error.ToString());
        }
        catch (System.Exception)
        {
            // Already failing; there is nowhere left to report this to.
        }
    }
}

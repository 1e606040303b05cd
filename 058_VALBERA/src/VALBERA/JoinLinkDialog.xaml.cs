/*
 * Joins an account from a link that is passed in, pasted or scanned. Connect is enabled only when
 * LinkText.Offer accepts the link and a device name is given. It calls client.JoinLink and feeds
 * the outcome into a JoinFlow, whose Stage drives Render. While waiting, events come from the
 * client through CancellableEvents.Next or, when an EventHandover is given, are pushed into
 * Handle. One CancellationTokenSource, cancelled in OnClosing, ends either wait, and once the
 * device has joined a two-second timer polls the link's progress.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

// Joins this device to an account through the link its other device shows, then
// waits there until the code has been compared and confirmed.
public sealed partial class JoinLinkDialog : ContentDialog
{
    private readonly Client client;
    private readonly Microsoft.UI.Dispatching.DispatcherQueueTimer hintTimer;
    private readonly Microsoft.UI.Dispatching.DispatcherQueueTimer progressTick;
    private readonly EventHandover<Event>? handover;
    /// <summary>
    /// True exactly when a handover was supplied; Handle ignores every event otherwise.
    /// </summary>
    private bool relinking => handover != null;

    internal event Action? Joined;
    private readonly JoinFlow flow = new();
    private readonly LinkHint hint = new();
    private readonly CancellationTokenSource stop = new();
    /// <summary>
    /// RunContinuationsAsynchronously keeps TrySetResult in Handle from running the rest of
    /// WaitForTheEnd (Render, Joined) inline inside the handover's call.
    /// </summary>
    private readonly TaskCompletionSource ended = new(TaskCreationOptions.RunContinuationsAsynchronously);

    internal JoinLinkDialog(Client client, string link, EventHandover<Event>? handover = null)
    {
        this.client = client;
        this.handover = handover;
        InitializeComponent();
        LinkBox.Header = "Link";
        LinkBox.PlaceholderText = "valbera://link/...";
        LinkBox.Description = "Paste the link your other device shows.";
        hintTimer = Microsoft.UI.Dispatching.DispatcherQueue
            .GetForCurrentThread().CreateTimer();
        hintTimer.Interval = LinkHint.Idle;
        hintTimer.IsRepeating = false;
        // Fires once typing has paused for LinkHint.Idle, letting the hint settle and refreshing
        // the hint line and Connect button.
        hintTimer.Tick += (_, _) => { hint.Settle(); OnTyped(null, null); };
        LinkBox.Text = link ?? "";
        hint.Changed(LinkBox.Text);
        Scan.Accepts = LinkText.Offer;
        Scan.PointAt = "Point the camera at the QR code on your other device.";
        Scan.NotAccepted = "That is not a link from your other device. Use the QR code or link its Link a device screen shows.";
        Scan.Scanned += pasted => LinkBox.Text = pasted;
        NameBox.Header = "Name of this device";
        NameBox.Description = "Your other device shows this name next to the code.";
        NameBox.Text = DefaultDeviceName();
        CompareTitle.Text = "Compare this code";
        CompareHelp.Text = "Check that your other device shows the same six digits and the same identity, then confirm there. Nothing is linked until you do.";
        WaitingText.Text = "Waiting for your other device";
        PrimaryButtonText = "Connect";
        progressTick = Microsoft.UI.Dispatching.DispatcherQueue
            .GetForCurrentThread().CreateTimer();
        progressTick.Interval = TimeSpan.FromSeconds(2);
        progressTick.Tick += (_, _) => ShowProgress();
        Closing += OnClosing;
        // Sets the first hint and button state for the link passed in.
        OnTyped(null, null);
    }

    internal bool Cancellable => flow.Active;

    // This device's own name as the default: the other device shows it next to
    // the code.
    private static string DefaultDeviceName()
    {
        var name = Environment.MachineName.Trim();
        // Caps the default at 64 characters, so a 70-character machine name keeps only its first
        // 64.
        return name.Length <= 64 ? name : name[..64];
    }

    private void OnLinkTyped(object sender, TextChangedEventArgs e)
    {
        hint.Changed(LinkBox.Text);
        // Stop then Start restarts the idle interval, so the tick comes only after a full pause
        // with no typing.
        hintTimer.Stop();
        hintTimer.Start();
        OnTyped(sender, e);
    }

    private void OnTyped(object? sender, TextChangedEventArgs? e)
    {
        var line = hint.Line();
        HintText.Text = line ?? "";
        HintText.Visibility = Shown(line != null);
        // Connect needs the Entering stage, a link that Offer accepts and a name that is not blank
        // once trimmed.
        IsPrimaryButtonEnabled = flow.Stage == JoinStage.Entering
            && LinkText.Offer(LinkBox.Text) != null
            && NameBox.Text.Trim().Length > 0;
    }

    private async void OnConnect(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // Keeps the dialog open after Connect; the outcome is shown inside it.
        args.Cancel = true;
        Scan.Stop();
        string? link = LinkText.Offer(LinkBox.Text);
        if (link == null) return;
        // The deferral holds the click only until JoinLink returns and the result is rendered; it
        // is released before the long wait below.
        var deferral = args.GetDeferral();
        try
        {
            IsPrimaryButtonEnabled = false;
            ErrorText.Visibility = Visibility.Collapsed;
            try { flow.Connected(await client.JoinLink(link, NameBox.Text.Trim())); }
            // A specific refusal reads as itself.
            catch (FfiException.LinkFailed failed) { flow.Refused(failed.failure); }
            catch (FfiException.IdentityExists) { flow.AlreadySetUp(); }
            catch (Exception error)
            {
                ErrorText.Text = Valbera.ErrorText.For(error);
                ErrorText.Visibility = Visibility.Visible;
                // Re-enables Connect from the current input so the user can retry.
                OnTyped(null, null);
                return;
            }
            Render();
        }
        finally { deferral.Complete(); }
        // Only a successful connect leaves the flow Waiting; a refusal or an already set-up
        // identity has already been rendered.
        if (flow.Stage == JoinStage.Waiting) try { await WaitForTheEnd(); }
        catch (Exception error)
        {
            flow.ReadFailed(Valbera.ErrorText.For(error));
            ErrorText.Text = flow.Problem;
            ErrorText.Visibility = Visibility.Visible;
        }
    }

    // A sign-in event handed over while relinking.
    internal void Handle(Event e)
    {
        if (!relinking) return;
        flow.Handle(e);
        // Completing ended releases the await in WaitForTheEnd; TrySetResult makes later events
        // harmless.
        if (!flow.Active) ended.TrySetResult();
    }

    // Waits for the sign-in to end: on handed-over events when relinking, and on
    // the client's own events otherwise.
    private async Task WaitForTheEnd()
    {
        try
        {
            if (handover != null)
            {
                // Closing cancels stop, which cancels ended, so the await throws
                // OperationCanceledException and returns; the registration is dropped when this
                // block ends.
                using var _ = stop.Token.Register(() => ended.TrySetCanceled());
                handover.Attach(Handle);
                await ended.Task;
            }
            else while (flow.Active) flow.Handle(await CancellableEvents.Next(client, stop.Token));
        }
        catch (OperationCanceledException) { return; }
        // Reached only when the wait ended by the flow itself, not by closing.
        Render();
        // Progress polling starts only once the device has joined.
        if (flow.Stage == JoinStage.Joined) { Joined?.Invoke(); progressTick.Start(); }
    }

    private void Render()
    {
        // The hint follows the link box only while a link is being entered.
        if (flow.Stage != JoinStage.Entering) hintTimer.Stop();
        EnterPanel.Visibility = Shown(flow.Stage == JoinStage.Entering);
        bool waiting = flow.Stage == JoinStage.Waiting;
        WaitPanel.Visibility = Shown(waiting);
        WaitingProgress.IsActive = waiting;
        ResultText.Visibility = Shown(flow.Stage is JoinStage.Joined or JoinStage.Failed);
        ResultText.Text = flow.Result ?? "";
        // An empty text hides the primary button, so it is cleared and set again only for the
        // Entering stage.
        PrimaryButtonText = "";
        CloseButtonText = flow.Stage is JoinStage.Waiting ? "Stop"
            : flow.Stage is JoinStage.Joined or JoinStage.Failed ? "Done" : "Close";
        // Connect is offered only while a link is being entered.
        if (flow.Stage == JoinStage.Entering) PrimaryButtonText = "Connect";
        if (flow.Stage == JoinStage.Waiting)
        {
            // Relies on flow.Join being set whenever the stage is Waiting.
            CodeText.Text = flow.Join!.Code;
            // Screen readers hear the spoken form of the code rather than the raw digits.
            AutomationProperties.SetName(CodeText, "Code: " + LinkWording.SpokenCode(flow.Join.Code));
            IdentityText.Text = "Identity: " + LinkWording.ShortIdentity(flow.Join.UserId);
        }
    }

    // Progress is asked rather than awaited, so a failed read reads as nothing.
    private void ShowProgress()
    {
        // Called synchronously on each two-second tick; an exception leaves the previous progress
        // text in place.
        try { flow.ProgressIs(client.LinkProgress()); }
        catch (Exception) { return; }
        ProgressText.Text = flow.Progress ?? "";
        ProgressText.Visibility = Shown(flow.Progress != null);
    }

    private void OnClosing(ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        WaitingProgress.IsActive = false;
        progressTick.Stop();
        hintTimer.Stop();
        // Ends whichever wait is running, for both the handover and the client's own events.
        stop.Cancel();
        Scan.Stop();
        // Stopping the wait abandons this device's own request, whatever has and
        // has not happened so far.
        if (flow.Active) client.CancelLink();
    }

    /// <summary>
    /// Collapsed rather than hidden, so hidden parts take no space.
    /// </summary>
    private static Visibility Shown(bool shown) => shown ? Visibility.Visible : Visibility.Collapsed;
}

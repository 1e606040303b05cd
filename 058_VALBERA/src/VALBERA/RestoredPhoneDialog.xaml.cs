using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
namespace Valbera;

/// <summary>
/// Meets a phone the user has restored: reads the code the phone shows, asks
/// whether it is the phone in the user's hand, and asks for Windows Hello
/// before anything is shared. If the phone replaces this PC, this PC is
/// signed out once the conversations have come across.
/// </summary>
public sealed partial class RestoredPhoneDialog : ContentDialog
{
    private readonly Client client;
    private readonly Func<nint> windowHandle;
    /// <summary>
    /// Holds the stage. Every handler asks it before acting, so a step cannot start twice.
    /// </summary>
    private readonly MeetFlow flow = new();

    internal RestoredPhoneDialog(Client client, Func<nint> windowHandle)
    {
        this.client = client;
        this.windowHandle = windowHandle;
        InitializeComponent();

        Title = "Scan a restored phone";
        HelpText.Text =
            "On the phone you restored, VALBERA shows a code. Paste its link. "
            + "Both devices need to be on the same Wi-Fi.";

        LinkBox.Header = "Code";
        LinkBox.PlaceholderText = "valbera://link/...";

        AskBodyText.Text =
            "It will receive your contacts and be added to your conversations. "
            + "Confirm only if it is the phone in your hand.";
        AskFooterText.Text =
            "The name is the one the phone chose for itself. You will be asked for "
            + "Windows Hello before anything is shared.";
        ReplacesText.Text =
            "It replaces this PC. Once your conversations have come across, this PC is "
            + "signed out and deletes its own copy of your master key. Keep both on until "
            + "then. Afterwards this PC no longer holds your master key; reset it before "
            + "you pass it on.";

        // Closing is where a dialog left without an answer turns into a "no".
        Closing += OnClosing;
        Render();
    }

    // ---- input ----

    private void OnTyped(object sender, global::Microsoft.UI.Xaml.Controls.TextChangedEventArgs e)
    {
        Render();
    }

    // ---- buttons: reading one step, confirming the next ----

    private async void OnPrimary(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // The dialog must never close mid-step on its own. Every click keeps
        // it open, and closes it only once we are actually Answered.
        args.Cancel = true;

        switch (flow.Stage)
        {
            case MeetStage.Entering:
            case MeetStage.Failed:
                await Read();
                break;
            case MeetStage.Asking:
                await Confirm();
                break;
            default:
                // Set before any await, so WinUI sees it. Reading and Confirming keep the dialog
                // open; only Answered lets "Done" close it.
                args.Cancel = flow.Stage != MeetStage.Answered;
                break;
        }
    }

    private async void OnSecondary(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        args.Cancel = true;
        // "No" is sent only while Asking. At any other stage the click just keeps the dialog open.
        if (flow.Stage == MeetStage.Asking) await Answer(false);
    }

    // ---- steps ----

    private async Task Read()
    {
        // A second click while a read is running starts nothing.
        if (!flow.BeginReading()) return;
        Render();
        try
        {
            // When Offer does not recognise the text, the trimmed raw text is sent as it is.
            var payload = LinkText.Offer(LinkBox.Text) ?? LinkBox.Text.Trim();
            flow.Scanned(await client.ScanRestoredPhone(payload));
        }
        catch (FfiException.LinkFailed failure)
        {
            // A link failure carries its own reason into the flow. Any other exception becomes
            // generic error text.
            flow.ReadingFailed(failure.failure);
        }
        catch (Exception exception)
        {
            flow.Fail(ErrorText.For(exception));
        }
        Render();
    }

    private async Task Confirm()
    {
        if (flow.Phone is not { } phone) return;
        if (!flow.BeginConfirming()) return;
        Render();

        // The handle is fetched at prompt time, so the prompt is parented to the window as it is
        // now.
        var consent = await WindowsHello.Verify(
            MeetWording.AuthenticationReason(phone.Name), windowHandle());

        // The dialog can close while the prompt is up; then there is no yes
        // left to give.
        if (!flow.CanAnswerYes) return;

        var decision = LinkConsent.Decide(consent);
        if (decision.Confirm) await Answer(true);
        else { flow.NotConfirmed(consent); Render(); }
    }

    private async Task Answer(bool confirmed)
    {
        try
        {
            await client.AnswerRestoredPhone(confirmed);
            flow.Answered(confirmed);
        }
        catch (Exception exception)
        {
            flow.Fail(ErrorText.For(exception));
        }
        Render();
    }

    private void OnClosing(ContentDialog sender, ContentDialogClosingEventArgs args)
    {
        // A closing dialog leaves no loading ring spinning.
        ReadingRing.IsActive = false;
        if (!flow.Close()) return;

        // Closed without an answer, so the answer is no.
        _ = TellNo();
    }

    private async Task TellNo()
    {
        try { await client.AnswerRestoredPhone(false); }
        // Best effort only: the dialog is already closing.
        catch (Exception) { }
    }

    // ---- rendering ----

    private void Render()
    {
        // Failed shows the code box again, so the code can be edited and read once more.
        var entering = flow.Stage == MeetStage.Entering || flow.Stage == MeetStage.Failed;
        var asking = flow.Stage == MeetStage.Asking
            || flow.Stage == MeetStage.Confirming;

        EnterPanel.Visibility = Shown(entering);
        ProblemText.Text = flow.Problem ?? "";
        ProblemText.Visibility = Shown(flow.Problem is not null);

        ReadingRing.IsActive = flow.Stage == MeetStage.Reading;
        ReadingRing.Visibility = Shown(flow.Stage == MeetStage.Reading);

        AskPanel.Visibility = Shown(asking);
        if (flow.Phone is { } phone)
        {
            AskTitleText.Text = MeetWording.AskTitle(phone.Name);
            NameText.Text = "Name: " + phone.Name;
            ReplacesText.Visibility = Shown(phone.ReplacesThisDevice);
        }
        ConfirmNoteText.Text = flow.ConfirmNote ?? "";
        ConfirmNoteText.Visibility = Shown(flow.ConfirmNote is not null);
        ResultText.Text = flow.Result ?? "";
        ResultText.Visibility = Shown(flow.Stage == MeetStage.Answered);

        // After a failure the SAME primary button reads again, from the code box.
        PrimaryButtonText = flow.Stage switch
        {
            MeetStage.Entering or MeetStage.Failed => "Read the code",
            MeetStage.Asking => "Yes, it is my new phone",
            MeetStage.Answered => "Done",
            _ => "",
        };
        // While entering, the button is enabled only for text that Offer recognises.
        IsPrimaryButtonEnabled = flow.Stage switch
        {
            MeetStage.Entering or MeetStage.Failed => LinkText.Offer(LinkBox.Text) is not null,
            _ => true,
        };
        // The second button only exists while "yes" is on offer.
        SecondaryButtonText = flow.Stage == MeetStage.Asking ? "No, it is not" : "";
        // Once answered, "Done" is the only way out.
        CloseButtonText = flow.Stage == MeetStage.Answered ? "" : "Close";
    }

    private static Visibility Shown(bool shown) =>
        shown ? Visibility.Visible : Visibility.Collapsed;
}

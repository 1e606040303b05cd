using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using System;

namespace Valbera;

public sealed partial class DeviceCopyPanel : UserControl
{
    internal event Action? KeepRequested;
    internal event Action? RelinkRequested;

    // Use a link from the other device instead.
    internal event Action? UseLinkRequested;

    internal event Action? ActAsMainRequested;

    // Leave this copy where it is and list it as it arrived.
    internal event Action? DecideLaterRequested;

    public DeviceCopyPanel() => InitializeComponent();

    /// <summary>
    /// The waiting state wins over whatever copy is passed. A null copy is worded as an asked one,
    /// but the keep button stays hidden for it, because that test compares the copy itself and not
    /// the fallback.
    /// </summary>
    internal void Show(uniffi.valbera_ffi.DeviceCopy? copy, bool waitsToRelink, bool canActAsMainDevice)
    {
        // Used only for the later button's wording; the title and explanation come from
        // ScreenWording.
        bool replaced = copy == uniffi.valbera_ffi.DeviceCopy.Replaced;
        if (waitsToRelink)
        {
            // One and the same answer is right whether something has already happened here or is
            // about to, so neither copy's present tense is used for it.
            TitleText.Text = "Waiting for your other device";
            ExplanationText.Text = "Waiting for your other device. If no other device can approve this one, keep this one instead.";
            // Relinking is not something this screen's other buttons amount to, so it is said,
            // and in the one place that is asked for, rather than left for someone to find out.
            HelpText.Text = "On your other device open Settings, then Link a device, and choose Add a device. Then use its link here. Nothing on this device is deleted until that device has linked this one. "
                + "Then this device's conversations are replaced by those of your other device, and messages written here that were not delivered are lost. "
                + "Your contacts stay, and the history comes from your other device.";
        }
        else
        {
            TitleText.Text = ScreenWording.DeviceCopyTitle(copy ?? uniffi.valbera_ffi.DeviceCopy.Asked);
            ExplanationText.Text = ScreenWording.DeviceCopyExplanation(copy ?? uniffi.valbera_ffi.DeviceCopy.Asked);
            // The one thing a notice says is not something its buttons do, and it matters more here
            // than anywhere else: this is one button among others, a stranger to everyone's mind
            // until it is pressed, and without it the "or not yet" in <see cref="ExplanationText"/>
            // was a promise nothing on the screen could be asked to keep. It is written for what this
            // copy has done on this machine, since nothing anyone else was told changes there.
            HelpText.Text = "This copy then waits for your other device to link it. Nothing on it is deleted until that has happened, and you can go back. Once it is linked, its conversations are replaced by those of your other device, and messages written here that were not delivered are lost.";
        }
        // The keep option is offered only for a copy that was asked about.
        bool keep = !waitsToRelink && copy == uniffi.valbera_ffi.DeviceCopy.Asked;
        KeepButton.Visibility = keep ? Visibility.Visible : Visibility.Collapsed;
        RelinkButton.Content = "Link as a new device";
        // The relink and use-link buttons are never shown together: waiting swaps one for the
        // other.
        RelinkButton.Visibility = waitsToRelink ? Visibility.Collapsed : Visibility.Visible;
        UseLinkButton.Content = "Use a link from my other device";
        UseLinkButton.Visibility = waitsToRelink ? Visibility.Visible : Visibility.Collapsed;
        // There is no such choice while the answer is about whether to link at all.
        ActAsMainButton.Content = "Act as my main device";
        // Needs both conditions, so a caller that cannot act as main never shows this button, even
        // while waiting.
        ActAsMainButton.Visibility = waitsToRelink && canActAsMainDevice ? Visibility.Visible : Visibility.Collapsed;
        // Both labels raise the same DecideLaterRequested event. Only the wording follows a
        // replaced copy or the waiting state.
        LaterButton.Content = replaced || waitsToRelink ? "Show my conversations" : "Decide later";
        // This must come after the visibility set above: while waiting, that line has just
        // collapsed the keep button, and this shows it again with the go-back wording.
        if (waitsToRelink)
        {
            KeepButton.Content = "Go back and keep this device";
            KeepButton.Visibility = Visibility.Visible;
        }
        else
        {
            KeepButton.Content = "Keep using this device";
        }
    }

    private void OnKeep(object sender, RoutedEventArgs e) => KeepRequested?.Invoke();

    private void OnRelink(object sender, RoutedEventArgs e) => RelinkRequested?.Invoke();

    private void OnUseLink(object sender, RoutedEventArgs e) => UseLinkRequested?.Invoke();

    private void OnLater(object sender, RoutedEventArgs e) => DecideLaterRequested?.Invoke();

    private void OnActAsMain(object sender, RoutedEventArgs e) => ActAsMainRequested?.Invoke();
}

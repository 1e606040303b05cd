/*
 * Shows the profile candidates reported by the core in a list, with fixed explanation text and an
 * optional message, and raises Chosen with the string Tag of whichever element's choose handler
 * fires.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.UI;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class ProfileChoicePanel : UserControl {
    public ProfileChoicePanel() { InitializeComponent(); }

    internal event Action<string>? Chosen;

    internal void Show(Client core, string? message = null) {
        TitleText.Text = "Your identity is on this device, but it could not be chosen automatically";
        ExplanationText.Text =
            "VALBERA found more than one saved profile beside its data folder and will not guess " +
            "which one is yours. Choose yours below. Nothing is deleted or moved, and the " +
            "others stay as they are. Keep every VALBERA folder as it is: deleting any of them " +
            "could delete your identity.";
        // A null message clears any text left from an earlier Show.
        MessageText.Text = message ?? "";
        ChoicesList.ItemsSource = ProfileChoices.Rows(core.ProfileCandidates());
    }

    void OnChoose(object sender, RoutedEventArgs e) {
        // Clicks from a sender without a string Tag are ignored, and nothing happens when no
        // handler is attached.
        if ((sender as FrameworkElement)?.Tag is string id) Chosen?.Invoke(id);
    }

}

/*
 * Fills a panel telling the user that another of their devices signed this PC out, and turns its
 * three buttons into events for whoever hosts it. Show writes all the wording, and only the key
 * line depends on the DeviceRemoved it gets.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class DeviceRemovedPanel : UserControl
{
    public DeviceRemovedPanel()
    {
        this.InitializeComponent();
    }

    internal event Action? ResetRequested;

    internal event Action? RelinkRequested;

    internal event Action? DismissRequested;

    /// <summary>
    /// Every call rewrites every text. HoldsRootKey is passed to RestoreWording, which chooses the
    /// key line.
    /// </summary>
    internal void Show(DeviceRemoved removed)
    {
        TitleText.Text = "This PC was removed from your identity";
        ExplanationText.Text =
            "Another device of yours signed this PC out. It no longer " +
            "reads new messages in your conversations.";
        KeyText.Text = RestoreWording.RemovedKeyLine(removed.HoldsRootKey);
        ResetButton.Content = "Reset this PC";
        RelinkButton.Content = "Link again as a new device";
        HelpText.Text =
            "Another device of yours then links this PC as a new device. " +
            "Nothing on this PC is deleted until that has happened, and " +
            "you can go back.";
        LaterButton.Content = "Show my conversations";
    }

    /// <summary>
    /// Raises the event with no arguments. With no subscriber the null-conditional call does
    /// nothing, so the click has no effect.
    /// </summary>
    private void OnReset(object sender, RoutedEventArgs e) => ResetRequested?.Invoke();

    private void OnRelink(object sender, RoutedEventArgs e) => RelinkRequested?.Invoke();

    private void OnLater(object sender, RoutedEventArgs e) => DismissRequested?.Invoke();
}

/*
 * Collects the typed recovery words and passes them to a DeclareWithWords model built around the
 * client's declare call; the model holds the error, the outcome and the busy flag, and the dialog
 * only mirrors them. The words hold opens with the dialog and closes, with the box emptied, when
 * it closes.
 */
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Removes a device with the 24 recovery words when no master key is at hand. Everything is
/// decided in <see cref="DeclareWithWords"/>; the core performs the declaration.
/// </summary>
public sealed partial class DeclareWithWordsDialog : ContentDialog
{
    readonly DeclareWithWords model;
    readonly WordsScreenHold words = new(() => CaptureExclusion.Current);

    internal DeclareWithWordsDialog(Client client, string deviceId)
    {
        model = new DeclareWithWords(deviceId, client.DeclareDeviceGoneWithWords);
        InitializeComponent();
        Title = "Remove with recovery words";
        Explanation.Text =
            "Use this if your main device is lost, so nothing here holds your master key. Type your " +
            "24 recovery words: VALBERA uses them for this one removal and does not keep them. The device " +
            "is taken out of your conversations and refused from now on, as when your main device " +
            "removes it. This can't be undone.";
        WordsBox.Header = "Your 24 recovery words";
        DeclareButton.Content = "Remove";
        Opened += (_, _) => words.Open();
        // Closing is cancelled while the model is working, so the dialog stays open until
        // DeclareAsync has finished.
        Closing += (_, args) => args.Cancel = !model.MayClose;
        Closed += (_, _) =>
        {
            WordsBox.Text = "";
            words.Close();
        };
    }

    internal RootKeyNotice? Notice => model.Notice;

    internal bool Declared => model.Declared;

    void OnWordsChanged(object sender, TextChangedEventArgs e)
    {
        Problem.Text = "";
    }

    async void OnDeclare(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
    {
        DeclareButton.IsEnabled = false;
        // True means the core was asked, so the words are cleared whether it succeeded or failed;
        // on false the typed text stays for correction.
        if (await model.DeclareAsync(WordsBox.Text))
        {
            WordsBox.Text = "";
        }
        Problem.Text = model.Error ?? "";
        if (model.Declared)
        {
            Done.Text = "The device was removed.";
            Done.Visibility = Microsoft.UI.Xaml.Visibility.Visible;
            WordsBox.Visibility = Explanation.Visibility = DeclareButton.Visibility =
                Microsoft.UI.Xaml.Visibility.Collapsed;
            CloseButtonText = "Done";
        }
        else
        {
            // Re-enabled only when nothing was declared, so a refused or failed attempt can be
            // retried.
            DeclareButton.IsEnabled = true;
        }
    }
}

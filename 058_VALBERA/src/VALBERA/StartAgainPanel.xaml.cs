#nullable enable
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace Valbera;

/// <summary>
/// The one-button fallback for the states the rest-state screen cannot resolve, such as a
/// saved file written by a newer version.
/// </summary>
public sealed partial class StartAgainPanel : UserControl
{
    internal event Action? StartRequested;

    public StartAgainPanel()
    {
        InitializeComponent();
    }

    internal void Show(Screen screen)
    {
        // Show may be called again with another screen. The button's visibility is set each time,
        // so a collapsed button does not carry over.
        var (title, explanation) = ScreenWording.StartAgain(screen);
        TitleText.Text = title;
        ExplanationText.Text = explanation;

        // A file saved by a newer version is left untouched, so that state offers no button.
        StartButton.Visibility = screen == Screen.SavedByNewerVersion ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// The panel only raises the request. Whatever starts again is done by the subscriber.
    /// </summary>
    private void OnStart(object sender, RoutedEventArgs e) => StartRequested?.Invoke();
}

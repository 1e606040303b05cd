/*
 * Dismissing the error InfoBar clears the shown error, the session's error and, only when its
 * screen is closed, the live chat's error.
 */
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.UI.Windowing;
using Microsoft.UI.Composition.SystemBackdrops;
using muxc = Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;

namespace Valbera;

public sealed partial class ChatPanel : UserControl
{
    private void OnErrorBarClosed(InfoBar sender, InfoBarClosedEventArgs args)
    {
        shownError = null;
        session?.ClearError();
        // The property pattern is false when liveChat is null, so a missing live chat or an open
        // screen leaves its error untouched.
        if (liveChat is { IsScreenOpen: false })
            liveChat.ClearError();
    }
}

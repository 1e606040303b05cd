using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// "That device is gone", for a move to a new phone that never finished: asked in a flyout on the
/// button that offers it, then told to the core. The main window's move bar and the link dialog
/// both offer it.
/// </summary>
internal static class GiveUpMove
{
    /// <param name="done">Given the root-key notice the core answers with.</param>
    /// <param name="failed">Given the words of a refusal.</param>
    public static void Ask(Button anchor, Client core, Action<RootKeyNotice> done, Action<string> failed)
    {
        var flyout = new Flyout();
        var confirm = new Button { Content = LinkWording.GiveUpMove };
        confirm.Click += (_, _) =>
        {
            // Hidden before the core is told, so the answer cannot be given twice.
            flyout.Hide();
            RootKeyNotice notice;
            try { notice = core.GiveUpMove(); }
            catch (Exception error)
            {
                failed(ErrorText.For(error));
                return;
            }
            done(notice);
        };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        // Focus starts on Cancel, so a stray Enter or Space does not give the move up.
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);
        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8 };
        buttons.Children.Add(confirm);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = 12, MaxWidth = 360 };
        panel.Children.Add(new TextBlock { Text = LinkWording.GiveUpMoveTitle, FontWeight = FontWeights.SemiBold });
        panel.Children.Add(new TextBlock { Text = LinkWording.GiveUpMoveMessage, TextWrapping = TextWrapping.Wrap });
        panel.Children.Add(buttons);
        flyout.Content = panel;
        flyout.ShowAt(anchor);
    }
}

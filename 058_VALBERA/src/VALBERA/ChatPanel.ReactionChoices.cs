/*
 * Nested helpers drive the reaction flyout for one message row. CustomReactionEntry checks the
 * typed text on every change against the row's byte limit, enabling submit only when the row
 * accepts the normalised result and showing the warning when the text is too long. Enter or the
 * submit button calls Submit, which hides the flyout and then reacts; ReactionChoice does the same
 * for a preset reaction through the shared entry.
 */
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Windows.Foundation;
using Windows.System;
using Windows.UI;

namespace Valbera;

public sealed partial class ChatPanel : UserControl
{
    private sealed class CustomReactionEntry
    {
        public Microsoft.UI.Xaml.Controls.TextBox box;

        public Microsoft.UI.Xaml.Controls.Button submitButton;

        public Microsoft.UI.Xaml.Controls.TextBlock warningText;

        public System.Action onBack;

        public MessageRow row;

        public Microsoft.UI.Xaml.Controls.Flyout host;

        internal void OnBackClick(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            this.onBack();
        }

        internal void Submit()
        {
            // A null result skips CanReactWith, so the flyout stays open and no reaction is sent.
            string graphemeString = ChatWording.NormalizeReactionEmoji(this.box.Text, this.row.MaxEmojiBytes);

            if (graphemeString != null && this.row.CanReactWith(graphemeString))
            {
                this.host.Hide();
                this.row.ReactWith(graphemeString);
            }
        }

        internal void OnTextChanged(object sender, Microsoft.UI.Xaml.Controls.TextChangedEventArgs e)
        {
            string graphemeString = ChatWording.NormalizeReactionEmoji(this.box.Text, this.row.MaxEmojiBytes);
            this.submitButton.IsEnabled = graphemeString != null && this.row.CanReactWith(graphemeString);
            // The length warning is judged on the raw text, separately from the enable state
            // above.
            if (ChatWording.IsReactionTooLong(this.box.Text, this.row.MaxEmojiBytes))
            {
                this.warningText.Visibility = Microsoft.UI.Xaml.Visibility.Visible;
                return;
            }

            this.warningText.Visibility = Microsoft.UI.Xaml.Visibility.Collapsed;
        }

        internal void OnKeyDown(object sender, Microsoft.UI.Xaml.Input.KeyRoutedEventArgs args)
        {
            // Checking IsEnabled reuses the validation from OnTextChanged, so Enter does nothing
            // while submit is disabled.
            if (args.Key == Windows.System.VirtualKey.Enter && this.submitButton.IsEnabled)
            {
                args.Handled = true;
                this.Submit();
            }
        }

        internal void OnSubmitClick(object sender, Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            this.Submit();
        }
    }

    private sealed class ReactionChoice
    {
        /// <summary>
        /// Shares the entry's flyout and row, so a preset reaction closes the same flyout as a
        /// typed one.
        /// </summary>
        public CustomReactionEntry entry;

        public string chosen;

        internal void Choose()
        {
            this.entry.host.Hide();
            this.entry.row.ReactWith(this.chosen);
        }
    }
}

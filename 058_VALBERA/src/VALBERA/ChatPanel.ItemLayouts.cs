/*
 * Builds in code the visual trees for four kinds of list items in the chat panel: mention
 * suggestions, chat notes, reaction chips and message rows. Each factory call returns a new,
 * independent tree whose displayed values come from bindings resolved against the DataContext,
 * through BindToItem. Click and tap handlers read DataContext when the event fires rather than
 * capturing an item at creation. A tree that is later given another item therefore shows and
 * forwards to whichever item it currently holds.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;

namespace Valbera
{
    public sealed partial class ChatPanel : UserControl
    {
        // Item layouts of the panel's lists. Every element built here takes its item
        // as DataContext and reads the item's values through bindings.
        private static void BindToItem(FrameworkElement target, DependencyProperty property, string path)
        {
            // The Binding sets no Source, so it resolves against the target's DataContext, which
            // it inherits from its parent when not set directly. A path that names no property on
            // the item does not throw; the property simply stays unset. Callers pass nameof values
            // so that the paths follow renames of the item's properties.
            target.SetBinding(property, new Binding { Path = new PropertyPath(path) });
        }

        // Mention suggestion: preview, label and detail; the row is announced by its accessible name.
        private static Grid CreateMentionSuggestionItem()
        {
            var root = new Grid();
            // Three Auto rows stack the preview, label and detail from top to bottom, and each row
            // takes only the height of its text.
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The accessible name is read from the item as a whole instead of being composed from
            // the three text blocks below.
            BindToItem(root, AutomationProperties.NameProperty, nameof(MentionSuggestion.AccessibleName));

            // No Grid.SetRow call is made here, so the preview stays in row 0 by default.
            var insertPreview = new TextBlock();
            BindToItem(insertPreview, TextBlock.TextProperty, nameof(MentionSuggestion.InsertPreview));

            var primaryLabel = new TextBlock();
            Grid.SetRow(primaryLabel, 1);
            BindToItem(primaryLabel, TextBlock.TextProperty, nameof(MentionSuggestion.PrimaryLabel));

            var detailLabel = new TextBlock();
            Grid.SetRow(detailLabel, 2);
            BindToItem(detailLabel, TextBlock.TextProperty, nameof(MentionSuggestion.DetailLabel));

            root.Children.Add(insertPreview);
            root.Children.Add(primaryLabel);
            root.Children.Add(detailLabel);
            return root;
        }

        // Chat note: its text.
        private static TextBlock CreateChatNoteItem()
        {
            var text = new TextBlock();
            BindToItem(text, TextBlock.TextProperty, nameof(ChatNote.Text));
            return text;
        }

        // Reaction chip: a button styled by the chip; clicks go to the chip itself.
        private static Button CreateReactionChipItem()
        {
            var chip = new Button();
            // The Text value becomes the button's content, while the remaining bindings let each
            // chip supply its own brushes, border, tooltip and enabled state.
            BindToItem(chip, ContentControl.ContentProperty, nameof(ReactionChip.Text));
            BindToItem(chip, Control.IsEnabledProperty, nameof(ReactionChip.Enabled));
            BindToItem(chip, Control.BackgroundProperty, nameof(ReactionChip.Background));
            BindToItem(chip, Control.ForegroundProperty, nameof(ReactionChip.Foreground));
            BindToItem(chip, Control.BorderBrushProperty, nameof(ReactionChip.BorderBrush));
            BindToItem(chip, Control.BorderThicknessProperty, nameof(ReactionChip.BorderThickness));
            BindToItem(chip, ToolTipService.ToolTipProperty, nameof(ReactionChip.ToolTip));
            BindToItem(chip, AutomationProperties.NameProperty, nameof(ReactionChip.AccessibleName));
            // When DataContext is null or is not a ReactionChip, the cast yields null and the
            // click is ignored.
            chip.Click += (sender, e) => (chip.DataContext as ReactionChip)?.OnClick(sender, e);
            // A right tap is forwarded the same way, so the chip handles both gestures itself.
            chip.RightTapped += (sender, e) => (chip.DataContext as ReactionChip)?.OnRightTapped(sender, e);
            return chip;
        }

        // Message row: all its parts follow the row's alignment; the buttons hand their
        // clicks to the row.
        private static StackPanel CreateMessageRowItem()
        {
            var root = new StackPanel();
            BindToItem(root, AutomationProperties.NameProperty, nameof(MessageRow.AccessibleName));

            var firstLine = new StackPanel();
            var secondLine = new StackPanel();
            var labelGrid = new Grid();
            var label = new TextBlock();
            var receiptLine = new StackPanel { Orientation = Orientation.Horizontal };
            var deliveryLine = new StackPanel { Orientation = Orientation.Horizontal };
            var reactions = new ItemsControl();
            var receiptIcon = new FontIcon();
            var receiptText = new TextBlock();
            var deliveryIcon = new FontIcon();
            var deliveryText = new TextBlock();
            var sendAgainButton = new Button();
            var bubble = new Border();
            var bubbleContent = new StackPanel();
            var actionsButton = new Button();
            var body = new ContentPresenter();
            var hiddenLabel = new TextBlock();
            var showButton = new Button();
            var authorText = new TextBlock();
            var timeText = new TextBlock();
            var editedText = new TextBlock();
            var mentionedYouText = new TextBlock();
            var hideLink = new HyperlinkButton();

            // The same Align value drives all nine containers. For example, when Align is Right,
            // the root, both text lines, the label, status lines, reactions and bubble all move to
            // the right edge. Elements outside this list keep their default alignment inside their
            // aligned parents.
            foreach (var aligned in new FrameworkElement[] { root, firstLine, secondLine, labelGrid, label, receiptLine, deliveryLine, reactions, bubble })
            {
                BindToItem(aligned, FrameworkElement.HorizontalAlignmentProperty, nameof(MessageRow.Align));
            }

            // Only the root's DataContext is consulted, because the buttons inherit the same item
            // from the root; a root without a MessageRow makes each click do nothing.
            sendAgainButton.Click += (sender, e) => (root.DataContext as MessageRow)?.OnSendAgain(sender, e);
            actionsButton.Click += (sender, e) => (root.DataContext as MessageRow)?.OnOpenActions(sender, e);
            showButton.Click += (sender, e) => (root.DataContext as MessageRow)?.OnShow(sender, e);
            hideLink.Click += (sender, e) => (root.DataContext as MessageRow)?.OnHide(sender, e);

            labelGrid.Children.Add(label);
            receiptLine.Children.Add(receiptIcon);
            receiptLine.Children.Add(receiptText);
            deliveryLine.Children.Add(deliveryIcon);
            deliveryLine.Children.Add(deliveryText);
            bubbleContent.Children.Add(actionsButton);
            bubbleContent.Children.Add(body);
            bubbleContent.Children.Add(hiddenLabel);
            bubbleContent.Children.Add(showButton);
            bubble.Child = bubbleContent;

            // The order in which children are added sets the vertical order: author and time, then
            // edited and mention marker, label, receipt, delivery, reactions, send-again button
            // and bubble.
            root.Children.Add(firstLine);
            root.Children.Add(secondLine);
            root.Children.Add(labelGrid);
            root.Children.Add(receiptLine);
            root.Children.Add(deliveryLine);
            root.Children.Add(reactions);
            root.Children.Add(sendAgainButton);
            root.Children.Add(bubble);
            firstLine.Children.Add(authorText);
            firstLine.Children.Add(timeText);
            secondLine.Children.Add(editedText);
            secondLine.Children.Add(mentionedYouText);
            // Added after the other root children, so the hide link sits below the bubble.
            root.Children.Add(hideLink);
            return root;
        }
    }
}

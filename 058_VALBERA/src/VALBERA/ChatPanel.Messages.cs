/*
 * Builds the content of a message's action flyout and manages the lifetime of the flyouts it is
 * shown in. It also brings the visible message list up to date with a chat session on each render.
 * BuildMessageActionContent puts a quick-reaction bar, a hidden custom-emoji picker and one button
 * per action in a single Grid, and swaps panel visibility to move between them. The Opened and
 * Closed handlers track open menus in openMessageMenus; once none remain and a render was
 * deferred, Render(true) runs. RenderMessages reconciles rows, notes and banners, returns early
 * when nothing changed, and otherwise asks ChatScrollPlanner for a scroll plan to schedule.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using Microsoft.UI.Composition;
using Microsoft.UI.Input;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Linq;
using System.Runtime.InteropServices;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.System;
using WinRT.Interop;
using uniffi.valbera_ffi;
using Windows.Media;
using Windows.Media.Core;
using Windows.Media.Playback;
using Windows.ApplicationModel;

namespace Valbera;

public sealed partial class ChatPanel
{
    /// <summary>
    /// Returns a Grid holding the main panel and, when the react entry carries sub-items, the emoji
    /// picker in the same cell; visibility decides which one shows, starting with the main panel.
    /// </summary>
    UIElement BuildMessageActionContent(
        MessageRow row,
        List<MessageMenuEntry> entries,
        Flyout host)
    {
        var theme = ActualTheme;
        var root = new Grid();
        var mainPanel = new StackPanel { Spacing = 4, MinWidth = 220 };
        // Declared as null before the lambdas that capture them; both are assigned by the
        // BuildCustomEmojiPicker call before any click can reach those lambdas.
        StackPanel pickerPanel = null;
        TextBox customEmojiBox = null;

        // Only the first ReactBar entry is used; every other entry becomes an action button, in
        // the order given.
        var react = entries.FirstOrDefault(e => e.Kind == MessageMenuItemKind.ReactBar);
        var actions = entries.Where(e => e.Kind != MessageMenuItemKind.ReactBar).ToList();
        // Needs both a ReactBar entry and non-null SubItems; without them no bar or picker is
        // built and root holds only the main panel.
        if (react is { SubItems: { } quickReactions })
        {
            pickerPanel = BuildCustomEmojiPicker(row, host, theme, () =>
            {
                pickerPanel.Visibility = Visibility.Collapsed;
                mainPanel.Visibility = Visibility.Visible;
            }, out customEmojiBox);
            pickerPanel.Visibility = Visibility.Collapsed;

            var bar = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 2,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            AutomationProperties.SetAutomationId(bar, "quick-react-bar");
            foreach (var emoji in quickReactions)
            {
                var chosen = emoji; // per-iteration capture for the closure
                bar.Children.Add(CreateEmojiButton(
                    chosen, () => { host.Hide(); row.ReactWith(chosen); }));
            }
            var more = new Button
            {
                Content = new FontIcon { Glyph = "\uE710", FontSize = 14 },
                MinWidth = 32,
                MinHeight = 32,
                Padding = new Thickness(4),
                Background = new SolidColorBrush(Microsoft.UI.Colors.Transparent),
                BorderThickness = new Thickness(0)
            };
            ToolTipService.SetToolTip(more, "More reactions…");
            AutomationProperties.SetName(more, "More reactions");
            AutomationProperties.SetAutomationId(more, "more-reactions-button");
            // Focus is queued on the dispatcher rather than set here, so it is attempted after the
            // visibility swap instead of while the box is still collapsed.
            more.Click += (_, _) =>
            {
                mainPanel.Visibility = Visibility.Collapsed;
                pickerPanel.Visibility = Visibility.Visible;
                DispatcherQueue.TryEnqueue(() => customEmojiBox?.Focus(FocusState.Programmatic));
            };
            bar.Children.Add(more);
            mainPanel.Children.Add(bar);
        }

        // The separator appears only when there is a react entry and at least one action below it.
        if (react != null && actions.Count > 0)
        {
            mainPanel.Children.Add(new Border
            {
                Height = 1,
                Background = ValberaTheme.Brush("Border", theme),
                Margin = new Thickness(0, 2, 0, 2)
            });
        }

        foreach (var entry in actions)
        {
            var content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 10,
                VerticalAlignment = VerticalAlignment.Center
            };
            // Glyph is optional; entries without one render text only.
            if (entry.Glyph is { } glyph)
                content.Children.Add(new FontIcon { Glyph = glyph, FontSize = 14 });
            content.Children.Add(new TextBlock
            {
                Text = entry.Text,
                VerticalAlignment = VerticalAlignment.Center
            });

            var item = new Button
            {
                Content = content,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Background = new SolidColorBrush(Microsoft.UI.Colors.Transparent),
                BorderThickness = new Thickness(0),
                Padding = new Thickness(8, 6, 8, 6)
            };
            AutomationProperties.SetName(item, entry.Text);
            // Copies the kind into a local so each button's handler keeps its own entry's kind.
            var kind = entry.Kind;
            item.Click += (_, _) =>
            {
                // The flyout is hidden before the row action runs; a kind not listed in the switch
                // only hides the flyout.
                host.Hide();
                switch (kind)
                {
                    case MessageMenuItemKind.Edit:
                        row.Edit();
                        break;
                    case MessageMenuItemKind.Delete:
                        row.Delete();
                        break;
                    case MessageMenuItemKind.Resend:
                        row.Resend();
                        break;
                    case MessageMenuItemKind.Dismiss:
                        row.Dismiss();
                        break;
                    case MessageMenuItemKind.Ignore:
                        row.ToggleIgnore();
                        break;
                }
            };
            mainPanel.Children.Add(item);
        }

        root.Children.Add(mainPanel);
        if (pickerPanel != null)
            root.Children.Add(pickerPanel);
        return root;
    }

    /// <summary>
    /// Lays out a back button and title, a text box with a React button and an over-length warning,
    /// then a scrollable grid of category emojis. The text box is handed back through inputBox so
    /// the caller can focus it when the picker opens.
    /// </summary>
    static StackPanel BuildCustomEmojiPicker(
        MessageRow row,
        Flyout host,
        ElementTheme theme,
        Action onBack,
        out TextBox inputBox)
    {
        var panel = new StackPanel { Spacing = 8, Width = 280 };
        AutomationProperties.SetAutomationId(panel, "emoji-picker-panel");

        var header = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6,
            VerticalAlignment = VerticalAlignment.Center
        };
        var back = new Button
        {
            Content = new FontIcon { Glyph = "\uE72B", FontSize = 12 },
            MinWidth = 28,
            MinHeight = 28,
            Padding = new Thickness(4),
            Background = new SolidColorBrush(Microsoft.UI.Colors.Transparent),
            BorderThickness = new Thickness(0)
        };
        ToolTipService.SetToolTip(back, "Back");
        AutomationProperties.SetName(back, "Back to message actions");
        AutomationProperties.SetAutomationId(back, "emoji-picker-back");
        back.Click += (_, _) => onBack();
        header.Children.Add(back);
        header.Children.Add(new TextBlock
        {
            Text = "Add reaction",
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
            Foreground = ValberaTheme.Brush("TextPrimary", theme),
            VerticalAlignment = VerticalAlignment.Center
        });
        panel.Children.Add(header);

        var inputRow = new Grid { ColumnSpacing = 6 };
        inputRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        inputRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var box = new TextBox { PlaceholderText = "Type or paste emoji (Win+.)" };
        AutomationProperties.SetName(box, "Custom reaction emoji");
        AutomationProperties.SetAutomationId(box, "custom-reaction-input");
        Grid.SetColumn(box, 0);
        var submitButton = new Button
        {
            Content = "React",
            Style = (Style)Application.Current.Resources["AccentButtonStyle"],
            IsEnabled = false,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        AutomationProperties.SetAutomationId(submitButton, "custom-reaction-submit");
        Grid.SetColumn(submitButton, 1);
        var warningText = new TextBlock
        {
            Text = "This reaction is too long.",
            Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
            Foreground = ValberaTheme.Brush("Warning", theme),
            TextWrapping = TextWrapping.Wrap,
            Visibility = Visibility.Collapsed
        };
        AutomationProperties.SetAutomationId(warningText, "custom-reaction-warning");

        // The limit is checked against the UTF-8 byte count of the untrimmed text, because emoji
        // take several bytes each: a single thumbs-up is 4 bytes. Surrounding spaces count toward
        // the limit but not toward emptiness, so whitespace alone keeps React disabled.
        box.TextChanged += (_, _) =>
        {
            var byteCount = System.Text.Encoding.UTF8.GetByteCount(box.Text);
            warningText.Visibility = byteCount > maxCustomReactionBytes
                ? Visibility.Visible : Visibility.Collapsed;
            submitButton.IsEnabled = box.Text.Trim().Length > 0
                && byteCount <= maxCustomReactionBytes;
        };
        box.KeyDown += (_, args) =>
        {
            // Only Enter is intercepted; other keys reach the TextBox unchanged.
            if (args.Key != Windows.System.VirtualKey.Enter)
                return;
            // Enter is marked handled even when the text is empty or too long, so nothing is sent
            // in that case.
            args.Handled = true;
            var trimmed = box.Text.Trim();
            // Repeats the TextChanged rules, because Enter does not depend on the button being
            // enabled; the trimmed text is what gets sent.
            if (trimmed.Length == 0
                || System.Text.Encoding.UTF8.GetByteCount(box.Text) > maxCustomReactionBytes)
                return;
            host.Hide();
            row.ReactWith(trimmed);
        };
        submitButton.Click += (_, _) =>
        {
            var trimmed = box.Text.Trim();
            // Rechecks the same rules at click time, then hides the flyout and sends the trimmed
            // text.
            if (trimmed.Length == 0
                || System.Text.Encoding.UTF8.GetByteCount(box.Text) > maxCustomReactionBytes)
                return;
            host.Hide();
            row.ReactWith(trimmed);
        };

        inputRow.Children.Add(box);
        inputRow.Children.Add(submitButton);
        panel.Children.Add(inputRow);
        panel.Children.Add(warningText);

        var grid = new StackPanel { Spacing = 8 };
        foreach (var category in MessageMenuSpec.EmojiCategories)
        {
            var section = new StackPanel { Spacing = 4 };
            section.Children.Add(new TextBlock
            {
                Text = category.Title,
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = ValberaTheme.Brush("TextSecondary", theme)
            });
            // 7 columns per row.
            for (var start = 0; start < category.Emojis.Count; start += 7)
            {
                var rowPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 2
                };
                // Chunks the list into rows of at most seven. For 16 emojis, rows start at 0, 7
                // and 14, and the last row holds indexes 14 and 15.
                var end = Math.Min(start + 7, category.Emojis.Count);
                for (var index = start; index < end; index++)
                {
                    var chosen = category.Emojis[index];
                    rowPanel.Children.Add(CreateEmojiButton(
                        chosen, () => { host.Hide(); row.ReactWith(chosen); }));
                }
                section.Children.Add(rowPanel);
            }
            grid.Children.Add(section);
        }
        // MaxHeight keeps a long category list scrolling inside the flyout instead of stretching
        // it.
        panel.Children.Add(new ScrollViewer
        {
            Content = grid,
            MaxHeight = 220,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        });

        inputBox = box;
        return panel;
    }

    static Button CreateEmojiButton(string emoji, Action onClick)
    {
        // The emoji itself is the button content; the tooltip and the accessible name both read
        // "React with" followed by the emoji.
        var button = new Button
        {
            Content = emoji,
            MinWidth = 34,
            MinHeight = 32,
            Padding = new Thickness(2),
            FontSize = 16,
            Background = new SolidColorBrush(Microsoft.UI.Colors.Transparent),
            BorderThickness = new Thickness(0)
        };
        ToolTipService.SetToolTip(button, "React with " + emoji);
        AutomationProperties.SetName(button, "React with " + emoji);
        button.Click += (_, _) => onClick();
        return button;
    }

    // One flyout is shared between the visible list and its hidden-message sheet,
    // so hiding a chat or changing selected tab must not retain detached controls.
    void CloseSharedMessageMenu()
    {
        // Clearing the deferred flag and the tracked set before hiding means a Closed event raised
        // by the Hide below finds no rebuild to trigger.
        deferredMessageRender = false;
        openMessageMenus.Clear();
        if (sharedMessageMenu is { } flyout)
        {
            if (flyout.IsOpen)
                flyout.Hide();
            // Detaching the content releases the action tree, which is bound to a row that may be
            // leaving the view.
            flyout.Content = null;
        }
        // The reaction details flyout is separate from sharedMessageMenu
        // and has to be closed independently too.
        if (sharedReactionDetailsFlyout is { } reactionFlyout)
        {
            // Hidden only if open, then emptied the same way as the shared message menu.
            if (reactionFlyout.IsOpen)
                reactionFlyout.Hide();
            reactionFlyout.Content = null;
        }
    }

    void OnMessageMenuOpened(object sender, object e)
    {
        // Senders that are not a FlyoutBase are ignored.
        if (sender is FlyoutBase flyout)
            openMessageMenus.Add(flyout);
    }

    void OnMessageMenuClosed(object sender, object e)
    {
        if (sender is FlyoutBase flyout)
        {
            // Removed before the live-state sweep below, which would also drop it once it reports
            // closed.
            openMessageMenus.Remove(flyout);
            // The shared flyout is never rebound while it is still open. Once
            // this close event is no longer switching to another row, release
            // the detached action tree instead of retaining it until rebind.
            if (flyout is Flyout xamlFlyout && !switchingMessageMenu)
                xamlFlyout.Content = null;
        }

        // Some flyouts close without raising Closed. Reconcile against live
        // state before deciding whether a deferred rebuild is now safe.
        openMessageMenus.RemoveWhere(f => !f.IsOpen);
        // While a switch to another row is under way, the next menu is about to open, so no
        // rebuild runs and the deferred flag is kept.
        if (switchingMessageMenu)
            return;

        // A deferred render runs only when no menu remains open and the session exists and is not
        // deleted.
        if (openMessageMenus.Count == 0 && deferredMessageRender
            && session is { IsDeleted: false } chat)
        {
            // The flag is cleared even when a group chat is not on its Chat tab, so in that case
            // the render is dropped rather than postponed again.
            deferredMessageRender = false;
            // Group chats only re-render while the chat tab is selected.
            if (!chat.IsGroup || selectedTab == GroupConversationTab.Chat)
                Render(true);
        }
    }
    /// <summary>
    /// One-shot state is consumed up front: the restore flag, ScrollToNewest via DidScroll, and the
    /// prepended-earlier marker. Each therefore applies to this render only, even when the method
    /// returns early. The scroll range and offset are read before the list changes, so the planner
    /// sees the geometry the user was looking at.
    /// </summary>
    void RenderMessages(ChatSession chat)
    {
        var restoreScroll = needsScrollRestore;
        needsScrollRestore = false;
        // A saved position is used only when a restore was requested and the history holds an
        // entry for this conversation's id.
        SavedScrollPosition? saved = restoreScroll
            && scrollHistory.TryGet(chat.Conversation.Id, out var scroll)
            ? scroll : null;

        var jumpToNewest = chat.ScrollToNewest;
        chat.DidScroll();
        var prependedEarlier = chat.ConsumePrependedEarlier();
        var range = Scroller.ScrollableHeight;
        var offset = Scroller.VerticalOffset;

        var theme = ActualTheme;
        var themeName = ThemeName.For(theme == ElementTheme.Dark, ValberaTheme.HighContrast);
        var snaps = MessageRowSnapshot.From(chat, themeName);
        // Rows are matched by Key; a row whose snapshot is SameAs the new one is kept, and any
        // other is replaced by a new MessageRow wired to this panel's callbacks. The result
        // reports whether the list changed.
        var rowsChanged = ObservableListSync.ReconcileReplacing(
            messageRows,
            snaps,
            id => id.Key,
            snap => snap.Key,
            (id, snap) => id.Snapshot.SameAs(snap),
            snap => new MessageRow(chat, snap, theme, StartEdit, ToggleIgnore,
                OpenMessageMenu, OpenReactionDetails));

        var warningsChanged = false;
        // ItemsSource is reassigned only when the notes differ, so an unchanged list is not
        // rebound on every render.
        if (!NotesEqual(renderedWarningNotes, chat.WarningNotes))
        {
            renderedWarningNotes = chat.WarningNotes;
            WarningNotesList.ItemsSource = chat.WarningNotes;
            warningsChanged = true;
        }
        var devicesChanged = false;
        if (!NotesEqual(renderedDeviceNotes, chat.DeviceNotes))
        {
            renderedDeviceNotes = chat.DeviceNotes;
            DeviceNotesList.ItemsSource = chat.DeviceNotes;
            devicesChanged = true;
        }

        if (chat.FocusRow() is { } row)
        {
            // OnHideLink is read before FocusTaken consumes the request, and the focus is queued
            // at low priority so it runs after the reconciled rows are laid out.
            var onHideLink = chat.Focus.OnHideLink;
            chat.FocusTaken();
            DispatcherQueue.TryEnqueue(
                Microsoft.UI.Dispatching.DispatcherQueuePriority.Low,
                () => FocusRow(row, onHideLink));
        }

        var hasEarlier = chat.HasEarlier;
        var partialHistoryNote = ChatWording.PartialHistoryNote(
            chat.Conversation,
            chat.HasEarlier);
        var earlierVisibility = hasEarlier ? Visibility.Visible : Visibility.Collapsed;
        var partialHistoryVisibility = partialHistoryNote == null
            ? Visibility.Collapsed : Visibility.Visible;
        var noMessagesVisibility = chat.Messages.Count == 0
            ? Visibility.Visible : Visibility.Collapsed;
        // Computed before the assignments below so it compares against what is currently on
        // screen; a null note compares as an empty string.
        var bannerChanged =
            EarlierButton.Visibility != earlierVisibility
            || PartialHistoryText.Visibility != partialHistoryVisibility
            || !string.Equals(PartialHistoryText.Text, partialHistoryNote ?? "", StringComparison.Ordinal)
            || NoMessagesText.Visibility != noMessagesVisibility;
        EarlierButton.Visibility = earlierVisibility;
        PartialHistoryText.Text = partialHistoryNote ?? "";
        PartialHistoryText.Visibility = partialHistoryVisibility;
        NoMessagesText.Visibility = noMessagesVisibility;
        // The new-below button is updated but does not count as a change that calls for scroll
        // work.
        NewBelowButton.Visibility =
            chat.HasNewBelow ? Visibility.Visible : Visibility.Collapsed;

        var changed = rowsChanged || warningsChanged
            || devicesChanged || bannerChanged;
        // The one-shot flags read above are already consumed at this point, so an early return
        // discards them.
        if (!restoreScroll && !jumpToNewest && !prependedEarlier && !changed)
            return; // No observable change and no scroll work requested.

        var plan = ChatScrollPlanner.PlanForRender(
            restoreScroll,
            saved,
            jumpToNewest,
            prependedEarlier,
            atEnd,
            changed,
            range,
            offset,
            pendingScroll);
        // The planner can return null, in which case nothing is scheduled.
        if (plan is { } resolved)
            SchedulePendingScroll(resolved);
    }

    /// <summary>
    /// A null current list, meaning nothing has been rendered yet, counts as unequal, so the first
    /// render always assigns. Elements are compared pairwise in order with ChatNote's != operator.
    /// </summary>
    static bool NotesEqual(IReadOnlyList<ChatNote> current, IReadOnlyList<ChatNote> next)
    {
        if (current == null || current.Count != next.Count)
            return false;
        for (var i = 0; i < next.Count; i++)
        {
            if (current[i] != next[i])
                return false;
        }
        return true;
    }

    void FocusRow(int row, bool onHideLink)
    {
        // FocusRequest.MayTake is told whether the draft box holds focus and can decline; when it
        // does, focus stays where it is.
        if (!FocusRequest.MayTake(
            DraftBox.FocusState != FocusState.Unfocused))
            return;

        // Forces layout so the row's container exists. A null container means the row is not
        // realised, and nothing is focused.
        MessagesList.UpdateLayout();
        var container = MessagesList.ContainerFromIndex(row);
        if (container == null)
            return;
        // Picks the row's hide or show link by automation id and gives it keyboard focus.
        var automationId = onHideLink ? "hide-message" : "show-message";
        if (Find(container, automationId) is Control link)
            link.Focus(FocusState.Keyboard);
    }

    /// <summary>
    /// Depth-first, pre-order search of the visual tree; returns the first element with a matching
    /// automation id, or null when none matches.
    /// </summary>
    static DependencyObject Find(DependencyObject parent, string automationId)
    {
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (AutomationProperties.GetAutomationId(child) == automationId)
                return child;
            if (Find(child, automationId) is { } found)
                return found;
        }
        return null;
    }
    void CaptureCurrentScroll(string conversationId)
    {
        // The pending plan and the current geometry go to the planner, and its result is stored
        // under the conversation id for a later restore.
        var saved = ChatScrollPlanner.CaptureForLeave(
            pendingScroll,
            Scroller.ScrollableHeight,
            Scroller.VerticalOffset,
            2);
        scrollHistory.Save(conversationId, saved);
    }

    void CancelPendingScroll()
    {
        // Advancing the counter together with clearing pendingScroll makes the generation differ
        // from its value when any earlier scroll was scheduled.
        scrollGeneration++;
        pendingScroll = null;
    }
}

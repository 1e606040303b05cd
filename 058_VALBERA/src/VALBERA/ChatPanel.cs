/*
 * Builds the chat panel's live-call strip, runs the @mention picker on the draft box, routes
 * composer keys and manages two reusable flyouts for message actions and reaction details.
 * RenderLiveInvites rebuilds the strip from liveChat each time it is called, and its buttons only
 * raise the Transfer, Join and Decline request events. The mention picker holds the suggestion
 * state. Update feeds it the draft and caret, Render mirrors it into the list, and the
 * applyingMention flag stops programmatic draft edits from re-running Update. The message menu and
 * reaction details share lazy single flyouts, and any open one is hidden before the next is shown.
 */
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Input;
using System;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class ChatPanel : UserControl
{
    /// <summary>
    /// Rebuilds the strip from scratch on every call: old rows are cleared first, a sibling-session
    /// banner comes first if there is one, then one row per visible invite. The stack is collapsed
    /// when there is no live chat or nothing to show.
    /// </summary>
    void RenderLiveInvites(ChatSession chat) {
        LiveInvitesStack.Children.Clear();
        // The field is read once into a local, so the null check and every later use below see the
        // same object.
        var live = liveChat;
        if (live == null) {
            LiveInvitesStack.Visibility = Visibility.Collapsed;
            return;
        }
        // Both lookups are keyed by the same conversation id, so the strip only ever shows state
        // for the chat being rendered.
        var sibling = live.SiblingSessionFor(chat.Conversation.Id);
        var invites = live.VisibleInvites(chat.Conversation.Id);
        if (sibling == null && invites.Count == 0) {
            LiveInvitesStack.Visibility = Visibility.Collapsed;
            return;
        }

        var theme = ActualTheme;
        var surface = ValberaTheme.Brush("Surface", theme);
        var border = ValberaTheme.Brush("Border", theme);
        var primary = ValberaTheme.Brush("TextPrimary", theme);
        var secondary = ValberaTheme.Brush("TextSecondary", theme);
        var accentText = ValberaTheme.Brush("AccentText", theme);
        // This one style is reused for the Switch here button and every Join button.
        var button = (Style)Microsoft.UI.Xaml.Application.Current.Resources["AccentButtonStyle"];
        // These values are captured by the click handlers below. Group titles pass through
        // GroupWording.Shown before they go out with an event.
        var conversationId = chat.Conversation.Id;
        var conversationTitle = chat.Conversation.IsGroup
            ? GroupWording.Shown(chat.Conversation.Title)
            : chat.Conversation.Title;

        if (sibling != null) {
            var banner = new Grid { ColumnSpacing = 12 };
            banner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            banner.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            banner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var existingIcon = new FontIcon {
                Glyph = LiveCallMedia.SessionGlyph(sibling.Media),
                FontSize = 16,
                Foreground = accentText,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Grid.SetColumn(existingIcon, 0);
            banner.Children.Add(existingIcon);

            var copy = new StackPanel { Spacing = 2, VerticalAlignment = VerticalAlignment.Center };
            var line = new TextBlock {
                Text = LiveChatWording.ActiveOnAnotherDeviceLine(sibling.Media),
                TextWrapping = TextWrapping.Wrap,
                Foreground = primary,
                FontWeight = FontWeights.SemiBold,
            };
            AutomationProperties.SetAutomationId(line, "live-sibling-session-line");
            copy.Children.Add(line);
            // A sibling that cannot be transferred gets this note in place of the Switch here
            // button, which is only added when Transferable is true.
            if (!sibling.Transferable) {
                var unsupported = new TextBlock {
                    Text = "Direct sessions without a relay cannot move to another device.",
                    TextWrapping = TextWrapping.Wrap,
                    FontSize = 12,
                    Foreground = secondary,
                };
                AutomationProperties.SetAutomationId(unsupported, "live-sibling-transfer-unsupported");
                copy.Children.Add(unsupported);
            }
            Grid.SetColumn(copy, 1);
            banner.Children.Add(copy);

            if (sibling.Transferable) {
                // A local copy is used so the click lambda captures this exact sibling.
                var activeSibling = sibling;
                // The label reads Switching… when this conversation is the one mid-transfer. The
                // button is disabled while any session is active, starting or transferring, so
                // during its own transfer it shows Switching… and cannot be clicked again.
                var transferring = live.TransferringConversationId == conversationId;
                var canTransfer = !live.HasActiveSession && !live.IsStarting && !live.IsTransferring;
                var transfer = new Button {
                    Content = transferring ? "Switching…" : "Switch here",
                    Style = button,
                    IsEnabled = canTransfer,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                AutomationProperties.SetAutomationId(transfer, "live-sibling-switch-here");
                AutomationProperties.SetName(transfer, transferring ? "Switching…" : "Switch here");
                // The handler only raises the event with the captured id, title and sibling; the
                // subscriber performs the transfer.
                transfer.Click += (_, _) =>
                    TransferLiveSessionRequested?.Invoke(conversationId, conversationTitle, activeSibling);
                Grid.SetColumn(transfer, 2);
                banner.Children.Add(transfer);
            }

            var row = new Border {
                Background = surface,
                BorderBrush = border,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(12, 8, 12, 8),
                Child = banner,
            };
            AutomationProperties.SetAutomationId(row, "live-sibling-session-banner");
            LiveInvitesStack.Children.Add(row);
        }

        // Each invite row uses the same three columns as the banner: a media icon, the text, and
        // an optional action area.
        foreach (var inviteRow in invites) {
            var grid = new Grid { ColumnSpacing = 12 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var kindIcon = new FontIcon {
                Glyph = LiveCallMedia.SessionGlyph(inviteRow.Media),
                FontSize = 16,
                Foreground = accentText,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Grid.SetColumn(kindIcon, 0);
            grid.Children.Add(kindIcon);

            var copy = new StackPanel { Spacing = 2, VerticalAlignment = VerticalAlignment.Center };
            // StartedOnAnotherDevice lines are drawn in the secondary colour and Joinable lines in
            // semibold; other kinds use primary colour at normal weight.
            var line = new TextBlock {
                Text = inviteRow.Presentation.Line,
                TextWrapping = TextWrapping.Wrap,
                Foreground = inviteRow.Presentation.Kind == LiveInviteDisplayKind.StartedOnAnotherDevice
                    ? secondary
                    : primary,
                FontWeight = inviteRow.Presentation.Kind == LiveInviteDisplayKind.Joinable
                    ? FontWeights.SemiBold
                    : FontWeights.Normal,
            };
            if (inviteRow.Presentation.Kind == LiveInviteDisplayKind.StartedOnAnotherDevice)
                AutomationProperties.SetAutomationId(line, "live-invite-other-device");
            copy.Children.Add(line);
            // Detail text is optional. When present it always gets the live-invite-contacts-only
            // automation id, whatever its content.
            if (inviteRow.Presentation.Detail is { } detail) {
                var detailText = new TextBlock {
                    Text = detail,
                    TextWrapping = TextWrapping.Wrap,
                    FontSize = 12,
                    Foreground = secondary,
                };
                AutomationProperties.SetAutomationId(detailText, "live-invite-contacts-only");
                copy.Children.Add(detailText);
            }
            Grid.SetColumn(copy, 1);
            grid.Children.Add(copy);

            // Actions appear only for joinable invites the presentation allows joining; every
            // other kind is text only.
            if (inviteRow.Presentation.Kind == LiveInviteDisplayKind.Joinable &&
                inviteRow.Presentation.CanJoin) {
                var invite = inviteRow.Invite;
                var media = inviteRow.Media;
                // This uses the same gate as canTransfer, so joining is blocked while another
                // session is active, starting or transferring.
                var canJoin = !live.HasActiveSession && !live.IsStarting && !live.IsTransferring;
                var actions = new StackPanel {
                    Orientation = Orientation.Horizontal,
                    Spacing = 8,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                var join = new Button {
                    Content = inviteRow.Presentation.PrimaryActionLabel,
                    Style = button,
                    IsEnabled = canJoin,
                };
                AutomationProperties.SetAutomationId(join, "live-invite-join");
                AutomationProperties.SetName(join, inviteRow.Presentation.PrimaryActionLabel);
                // The last argument picks the mode: false for the normal join, true for the
                // audio-only button below.
                join.Click += (_, _) =>
                    JoinLiveInviteRequested?.Invoke(conversationId, conversationTitle, invite, media, false);
                actions.Children.Add(join);
                if (inviteRow.Presentation.ShowsAudioOnlyAction) {
                    var audioOnly = new Button {
                        Content = "Answer audio only",
                        IsEnabled = canJoin,
                    };
                    AutomationProperties.SetAutomationId(audioOnly, "live-invite-answer-audio-only");
                    AutomationProperties.SetName(audioOnly, "Answer audio only");
                    audioOnly.Click += (_, _) =>
                        JoinLiveInviteRequested?.Invoke(conversationId, conversationTitle, invite, media, true);
                    actions.Children.Add(audioOnly);
                }
                // Decline is not tied to canJoin, so it stays enabled even while the join buttons
                // are disabled.
                var decline = new Button { Content = "Decline" };
                AutomationProperties.SetAutomationId(decline, "live-invite-decline");
                decline.Click += (_, _) => DeclineLiveInviteRequested?.Invoke(conversationId, invite);
                actions.Children.Add(decline);
                Grid.SetColumn(actions, 2);
                grid.Children.Add(actions);
            }

            var row = new Border {
                Background = surface,
                BorderBrush = border,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(12, 8, 12, 8),
                Child = grid,
            };
            AutomationProperties.SetAutomationId(row, "live-invite-row");
            LiveInvitesStack.Children.Add(row);
        }

        // This is reached only when there is a sibling banner, at least one invite row, or both.
        LiveInvitesStack.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Clears the picker state and hides the list right away.
    /// </summary>
    void ResetMentionPicker() {
        mentionPicker.Reset();
        RenderMentionPicker();
    }

    /// <summary>
    /// Passes the draft text, caret selection, write permission and candidates to mentionPicker,
    /// which decides whether it is open and what it suggests, then mirrors the result. The call
    /// returns early while ApplyMentionResult is changing the draft.
    /// </summary>
    void UpdateMentionPicker() {
        if (applyingMention) return;
        var s = session;
        // In groups, mentions work only on the Chat tab. On any other tab the picker is closed.
        if (s == null || (s.IsGroup && selectedTab != GroupConversationTab.Chat)) {
            mentionPicker.Reset();
            RenderMentionPicker();
            return;
        }
        mentionPicker.Update(
            s.IsGroup,
            s.CanWrite,
            DraftBox.Text,
            DraftBox.SelectionStart,
            DraftBox.SelectionLength,
            s.MentionCandidates);
        RenderMentionPicker();
    }

    /// <summary>
    /// Only mirrors mentionPicker state into the list and does not change it. A closed picker also
    /// drops ItemsSource so no stale suggestions stay bound.
    /// </summary>
    void RenderMentionPicker() {
        if (!mentionPicker.IsOpen) {
            MentionPickerBorder.Visibility = Visibility.Collapsed;
            MentionPickerList.ItemsSource = null;
            return;
        }
        // ItemsSource is reassigned only when the picker holds a new list instance, so an
        // unchanged list is not rebound on every keystroke.
        if (!ReferenceEquals(MentionPickerList.ItemsSource, mentionPicker.Suggestions)) {
            MentionPickerList.ItemsSource = mentionPicker.Suggestions;
        }
        MentionPickerList.SelectedIndex = mentionPicker.SelectedIndex;
        // SelectedIndex can be -1 (nothing selected) or fall outside the list, so scrolling is
        // skipped in those cases.
        if (mentionPicker.SelectedIndex >= 0 && mentionPicker.SelectedIndex < mentionPicker.Suggestions.Count) {
            MentionPickerList.ScrollIntoView(mentionPicker.Suggestions[mentionPicker.SelectedIndex]);
        }
        MentionPickerBorder.Visibility = Visibility.Visible;
    }

    void OnDraftSelectionChanged(object sender, RoutedEventArgs e) => UpdateMentionPicker();

    /// <summary>
    /// Maps the key to a ComposerKey and reads the modifier state, then lets ComposerInput.RouteKey
    /// choose the action. The picker-open flag and whether a message is being edited decide between
    /// mention, cancel-edit and send handling. Setting Handled keeps the TextBox from also acting
    /// on the key, for example inserting a newline or tab.
    /// </summary>
    void OnDraftPreviewKeyDown(object sender, KeyRoutedEventArgs e) {
        var key = e.Key switch {
            VirtualKey.Enter => ComposerKey.Enter,
            VirtualKey.Tab => ComposerKey.Tab,
            VirtualKey.Up => ComposerKey.Up,
            VirtualKey.Down => ComposerKey.Down,
            VirtualKey.Escape => ComposerKey.Escape,
            _ => ComposerKey.Other,
        };
        // VirtualKey.Menu is the Alt key.
        var shift = IsKeyDown(VirtualKey.Shift);
        var hasOtherModifier = IsKeyDown(VirtualKey.Control)
            || IsKeyDown(VirtualKey.Menu)
            || IsKeyDown(VirtualKey.LeftWindows)
            || IsKeyDown(VirtualKey.RightWindows);
        switch (ComposerInput.RouteKey(key, shift, hasOtherModifier, mentionPicker.IsOpen, editing != null)) {
            case ComposerKeyAction.MentionMoveDown:
                e.Handled = true;
                mentionPicker.MoveSelection(1);
                RenderMentionPicker();
                break;
            case ComposerKeyAction.MentionMoveUp:
                e.Handled = true;
                mentionPicker.MoveSelection(-1);
                RenderMentionPicker();
                break;
            case ComposerKeyAction.MentionAccept:
                e.Handled = true;
                // AcceptSelected may return null; the key is still marked handled, so nothing
                // reaches the TextBox.
                if (mentionPicker.AcceptSelected(DraftBox.Text) is { } acceptedMention)
                    ApplyMentionResult(acceptedMention);
                break;
            case ComposerKeyAction.MentionDismiss:
                e.Handled = true;
                mentionPicker.Dismiss();
                RenderMentionPicker();
                break;
            case ComposerKeyAction.CancelEdit:
                e.Handled = true;
                // The button handlers are reused here, with the keyboard event's sender and args.
                OnCancelEdit(sender, e);
                break;
            case ComposerKeyAction.Send:
                e.Handled = true;
                OnSend(sender, e);
                break;
            // Handled stays false, so the TextBox processes the key normally.
            case ComposerKeyAction.None:
                break;
        }
    }

    /// <summary>
    /// Reads the live key state for the current thread instead of a modifier value carried on the
    /// event.
    /// </summary>
    static bool IsKeyDown(VirtualKey key)
        => Microsoft.UI.Input.InputKeyboardSource.GetKeyStateForCurrentThread(key)
            .HasFlag(CoreVirtualKeyStates.Down);

    /// <summary>
    /// AcceptAt takes an index, so the tapped item is found in the current suggestions by UserId
    /// and the first match wins. If it is no longer listed (idx stays -1), nothing is applied.
    /// </summary>
    void OnMentionItemClick(object sender, ItemClickEventArgs e) {
        if (e.ClickedItem is not MentionSuggestion tapped) {
            return;
        }
        var idx = -1;
        for (var i = 0; i < mentionPicker.Suggestions.Count; i++) {
            if (mentionPicker.Suggestions[i].UserId == tapped.UserId) {
                idx = i;
                break;
            }
        }
        if (idx >= 0 && mentionPicker.AcceptAt(DraftBox.Text, idx) is { } accepted) {
            ApplyMentionResult(accepted);
        }
    }

    /// <summary>
    /// The flag is set while Text and Select change the draft so selection-change handling does not
    /// re-run UpdateMentionPicker against a half-applied edit. The finally block clears it even if
    /// a setter throws. The cursor is a UTF-16 offset, which matches TextBox selection indices.
    /// </summary>
    void ApplyMentionResult(MentionEditResult result) {
        applyingMention = true;
        try {
            DraftBox.Text = result.NewDraft;
            DraftBox.Select(result.NewCursorUtf16, 0);
        } finally {
            applyingMention = false;
        }
        RenderMentionPicker();
        var s = session;
        if (s != null) {
            UpdateDraftState(s);
        }
        // Focus goes back to the draft, which matters after a click on the suggestion list.
        DraftBox.Focus(FocusState.Programmatic);
    }

    /// <summary>
    /// Builds the entries from the row's snapshot and does nothing if there are none or the panel
    /// is not loaded. One flyout is created on first use and reused, with its handlers attached
    /// only at creation. Any open shared flyout is hidden before new content is set.
    /// </summary>
    void OpenMessageMenu(MessageRow row, FrameworkElement anchor) {
        var entries = MessageMenuSpec.Build(row.Snapshot);
        if (entries.Count == 0 || !IsLoaded) {
            return;
        }
        if (sharedMessageMenu == null) {
            sharedMessageMenu = new Flyout {
                ShouldConstrainToRootBounds = true,
            };
            sharedMessageMenu.Opened += OnMessageMenuOpened;
            sharedMessageMenu.Closed += OnMessageMenuClosed;
        }
        HideOpenSharedFlyoutsForSwitch();

        sharedMessageMenu.Content = BuildMessageActionContent(row, entries, sharedMessageMenu);
        ShowFlyoutAt(sharedMessageMenu, anchor);
    }

    /// <summary>
    /// Shows the reaction's emoji and count, then each reactor on its own line. The list scrolls
    /// once it passes 200 pixels. Nothing opens for a chip with no reactors or while the panel is
    /// not loaded.
    /// </summary>
    void OpenReactionDetails(ReactionChip chip, FrameworkElement anchor) {
        if (chip.Reactors.Count == 0 || !IsLoaded) {
            return;
        }
        if (sharedReactionDetailsFlyout == null) {
            sharedReactionDetailsFlyout = new Flyout {
                ShouldConstrainToRootBounds = true,
            };
            // This flyout shares the message menu's Opened and Closed handlers.
            sharedReactionDetailsFlyout.Opened += OnMessageMenuOpened;
            sharedReactionDetailsFlyout.Closed += OnMessageMenuClosed;
        }
        HideOpenSharedFlyoutsForSwitch();

        var theme = ActualTheme;
        var content = new StackPanel {
            Spacing = 6,
            MinWidth = 148,
            MaxWidth = 260,
        };
        AutomationProperties.SetAutomationId(content, "reaction-details-panel");
        content.Children.Add(new TextBlock {
            Text = $"{chip.Emoji} {chip.Count}",
            Style = (Style)Microsoft.UI.Xaml.Application.Current.Resources["BodyStrongTextBlockStyle"],
            Foreground = ValberaTheme.Brush("TextPrimary", theme),
        });
        var reactors = new StackPanel { Spacing = 2 };
        foreach (var reactor in chip.Reactors) {
            reactors.Children.Add(new TextBlock {
                Text = reactor,
                Style = (Style)Microsoft.UI.Xaml.Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
                TextWrapping = TextWrapping.Wrap,
            });
        }
        content.Children.Add(new ScrollViewer {
            MaxHeight = 200,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Content = reactors,
        });
        sharedReactionDetailsFlyout.Content = content;
        ShowFlyoutAt(sharedReactionDetailsFlyout, anchor);
    }

    /// <summary>
    /// A loaded anchor gets normal placement. Otherwise, if it still has a XamlRoot, the flyout
    /// opens at the anchor's bottom centre in panel coordinates; for a 40×20 anchor that is its
    /// local point (20, 20), transformed to this panel. If neither works, the panel itself is the
    /// target.
    /// </summary>
    void ShowFlyoutAt(Flyout flyout, FrameworkElement anchor) {
        if (anchor.IsLoaded) {
            flyout.ShowAt(anchor);
            return;
        }
        if (anchor.XamlRoot != null) {
            try {
                var point = anchor.TransformToVisual(this).TransformPoint(
                    new Point(anchor.ActualWidth / 2, anchor.ActualHeight));
                flyout.ShowAt(this, new FlyoutShowOptions { Position = point });
                return;
            } catch (ArgumentException) {
                // Off-tree or otherwise non-comparable XamlRoot — fall back to
                // this panel as the placement target.
            }
        }
        flyout.ShowAt(this);
    }

    /// <summary>
    /// Hides whichever shared flyouts are open. switchingMessageMenu is true only while the Hide
    /// calls run, and the finally block resets it even if a Hide throws. The method returns at once
    /// when neither flyout is open.
    /// </summary>
    void HideOpenSharedFlyoutsForSwitch() {
        var actionOpen = sharedMessageMenu is { IsOpen: true };
        var detailsOpen = sharedReactionDetailsFlyout is { IsOpen: true };
        if (!actionOpen && !detailsOpen) {
            return;
        }
        switchingMessageMenu = true;
        try {
            if (actionOpen) {
                sharedMessageMenu!.Hide();
            }
            if (detailsOpen) {
                sharedReactionDetailsFlyout!.Hide();
            }
        } finally {
            switchingMessageMenu = false;
        }
    }
}

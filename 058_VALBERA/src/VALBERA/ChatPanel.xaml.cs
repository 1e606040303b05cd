/*
 * Renders the open conversation's composer and header, and turns button presses into events that
 * the host handles. The composer follows the shared `session` and `editing` fields. Starting,
 * cancelling or finishing an edit changes `editing` and then calls `RenderComposer` again, so the
 * Send/Save label and the editing bar stay in step. The header layout is recomputed from the panel
 * width on each resize and after each header render. `SetLiveChat` subscribes to the live-chat
 * source's `Changed` event, and that event keeps the call buttons, error and invite areas current.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using System;
using System.Collections.Generic;
using System.Text.Json;
using Windows.System;
using uniffi.valbera_ffi;

namespace Valbera;

public sealed partial class ChatPanel : UserControl {
    /// <summary>
    /// The message being edited, or null when the composer sends a new message. It chooses the Send
    /// or Save label and whether the editing bar is shown.
    /// </summary>
    Message editing;
    /// <summary>
    /// The live-chat source whose `Changed` event this panel follows. When it is null, the start
    /// buttons stay enabled.
    /// </summary>
    LiveChatSession liveChat;
    bool applyingMention;

    // The open conversation, the tab it shows, and its refresher.
    ChatSession? session;
    GroupConversationTab selectedTab;
    CoalescingRefresh<ChatRefreshWork, ChatSession.ChatRefreshSnapshot>? sessionRefresh;
    string? shownError;
    // A render runs once at a time; a message render waits while a message menu is open.
    bool rendering;
    bool deferredMessageRender;
    bool? renderedHighContrast;
    IReadOnlyList<ChatNote>? renderedWarningNotes;
    IReadOnlyList<ChatNote>? renderedDeviceNotes;
    bool highContrastSubscribed;
    // The messages' scroll: where the reader is, the plan still to apply and its generation.
    bool atEnd;
    bool needsScrollRestore;
    bool applyingScroll;
    PendingScrollPlan? pendingScroll;
    long scrollGeneration;
    // The message and reaction menus, one of each shared by every row.
    Flyout? sharedMessageMenu;
    Flyout? sharedReactionDetailsFlyout;
    bool switchingMessageMenu;

    /// <summary>A custom reaction's limit is the core's emoji limit, the one ChatSession checks.</summary>
    static uint maxCustomReactionBytes => ValberaFfiMethods.MaxEmojiBytes();

    /// <summary>
    /// The composer and the read-only explanation are shown one at a time, chosen by `CanWrite`.
    /// The draft checks and the mention picker are refreshed last, so they match the current draft.
    /// </summary>
    void RenderComposer(ChatSession chat) {
        string reason = ChatWording.ReadOnlyExplanation(chat.Conversation);
        Composer.Visibility = chat.CanWrite ? Visibility.Visible : Visibility.Collapsed;
        // `ReadOnlyExplanation` may return null, and an empty string is shown in its place.
        ReadOnlyText.Text = reason ?? "";
        ReadOnlyText.Visibility = chat.CanWrite ? Visibility.Collapsed : Visibility.Visible;
        EditingBar.Visibility = editing == null ? Visibility.Collapsed : Visibility.Visible;
        SendButton.Content = editing == null ? "Send" : "Save";
        UpdateDraftState(chat);
        UpdateMentionPicker();
    }

    /// <summary>
    /// Sending and the too-long warning are decided separately, so each one follows its own
    /// `ChatSession` check on the same draft text.
    /// </summary>
    void UpdateDraftState(ChatSession chat) {
        SendButton.IsEnabled = chat.CanSend(DraftBox.Text);
        TooLongText.Visibility = chat.TooLong(DraftBox.Text) ? Visibility.Visible : Visibility.Collapsed;
    }

    void StartEdit(Message message) {
        editing = message;
        // In a session, the stored body is expanded with the conversation's mention candidates
        // before editing. Without a session, the raw body is used.
        DraftBox.Text = session != null
            ? ChatBodyPlan.ExpandForEdit(message.Body, session.IsGroup, session.MentionCandidates)
            : message.Body;
        // A zero-length selection at the text's length puts the caret after the last character.
        DraftBox.Select(DraftBox.Text.Length, 0);
        DraftBox.Focus(FocusState.Programmatic);
        // Rendering again switches the button to Save and shows the editing bar.
        if (session != null) RenderComposer(session);
    }

    void OnCancelEdit(object sender, RoutedEventArgs e) {
        // Clearing `editing` before rendering returns the composer to Send mode with an empty
        // draft.
        editing = null;
        DraftBox.Text = "";
        ResetMentionPicker();
        if (session != null) RenderComposer(session);
    }

    void OnDraftChanged(object sender, TextChangedEventArgs e) {
        if (session != null) UpdateDraftState(session);
        UpdateMentionPicker();
    }

    async void OnSend(object sender, RoutedEventArgs e) {
        // The draft, session and edited message are captured before the await, because the user
        // can switch conversations or edits while the send is pending.
        string rawDraft = DraftBox.Text;
        string body = ComposerInput.NormalizeLineEndings(rawDraft);
        ChatSession chat = session;
        // `CanSend` is checked on the normalized body, the same text that is sent or saved.
        if (chat == null || !chat.CanSend(body)) return;
        Message edited = editing;
        bool sent = edited != null
            ? await chat.Edit(edited, body)
            : await chat.Send(body);
        // The composer is only touched if the send succeeded and the panel still shows the same
        // conversation. Otherwise a different conversation's draft would be cleared.
        if (sent && session == chat) {
            // `Clears` gets both the values captured before sending and the current ones, so its
            // decision can take account of edits or typing made while the send was pending.
            if (ComposerAfterSend.Clears(sent, edited?.Id, rawDraft, editing?.Id, DraftBox.Text)) {
                editing = null;
                DraftBox.Text = "";
                ResetMentionPicker();
            }
            RenderComposer(chat);
        }
    }

    void OnPanelSizeChanged(object sender, SizeChangedEventArgs e) {
        ApplyHeaderLayout(e.NewSize.Width);
    }

    void ApplyHeaderLayout(double width) {
        // A width of zero or less, as before the first layout, leaves the header as it is.
        if (width <= 0) { return; }
        bool switchWrap = WindowLayout.WrapGroupSwitcher(width);
        bool headerWrap = WindowLayout.WrapChatHeader(width);
        // Example: for a group whose switcher does not wrap, the right column takes the star width
        // to reserve room for the tabs. When the switcher wraps, or in a one-to-one chat, the
        // column is Auto.
        bool reserveTabSpace = !switchWrap && (session?.IsGroup ?? false);
        HeaderRightColumn.Width = reserveTabSpace ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
        // A wrapped switcher moves to row 1 and spans all three columns. Otherwise it sits in the
        // middle column of row 0.
        if (switchWrap) {
            Grid.SetRow(GroupViewSwitchContainer, 1);
            Grid.SetColumn(GroupViewSwitchContainer, 0);
            Grid.SetColumnSpan(GroupViewSwitchContainer, 3);
            GroupViewSwitchContainer.HorizontalAlignment = HorizontalAlignment.Center;
        } else {
            Grid.SetRow(GroupViewSwitchContainer, 0);
            Grid.SetColumn(GroupViewSwitchContainer, 1);
            Grid.SetColumnSpan(GroupViewSwitchContainer, 1);
            GroupViewSwitchContainer.HorizontalAlignment = HorizontalAlignment.Center;
        }
        // Wrapped header actions drop to row 2, span the full width and align left. Otherwise they
        // sit right-aligned in row 0's third column.
        if (headerWrap) {
            Grid.SetRow(HeaderActionsScroller, 2);
            Grid.SetColumn(HeaderActionsScroller, 0);
            Grid.SetColumnSpan(HeaderActionsScroller, 3);
            HeaderActionsScroller.HorizontalAlignment = HorizontalAlignment.Left;
        } else {
            Grid.SetRow(HeaderActionsScroller, 0);
            Grid.SetColumn(HeaderActionsScroller, 2);
            Grid.SetColumnSpan(HeaderActionsScroller, 1);
            HeaderActionsScroller.HorizontalAlignment = HorizontalAlignment.Right;
        }
    }

    internal bool ShowPopOutButton {
        get => showPopOutButton;
        // Setting the same value does nothing. The button is only shown while a session is open.
        set {
            if (showPopOutButton == value) return;
            showPopOutButton = value;
            PopOutButton.Visibility = showPopOutButton && session != null
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
    }
    internal event Action<ChatSession> PopOutRequested;
    internal event Action<ChatSession> ContactDetailsRequested;

    void OnContactDetails(object sender, RoutedEventArgs e) {
        // Contact details apply only to one-to-one chats, and group info only to groups.
        if (session != null && !session.IsGroup) {
            ContactDetailsRequested?.Invoke(session);
        }
    }

    internal event Action<ChatSession> GroupInfoRequested;

    void OnGroupInfo(object sender, RoutedEventArgs e) {
        if (session != null && session.IsGroup) {
            GroupInfoRequested?.Invoke(session);
        }
    }

    void OnPopOut(object sender, RoutedEventArgs e) {
        ChatSession chat = session;
        if (chat != null) PopOutRequested?.Invoke(chat);
    }

    void RenderHeader(ChatSession chat) {
        // All header brushes are resolved for the panel's current theme.
        ElementTheme headerTheme = ActualTheme;
        TitleText.Text = chat.Conversation.IsGroup
            ? GroupWording.Shown(chat.Conversation.Title)
            : chat.Conversation.Title;
        // The verified badge is never shown for groups.
        bool showBadge = !chat.IsGroup && SafetyWording.ShowHeaderBadge(chat.Verified);
        VerifiedPanel.Visibility = showBadge ? Visibility.Visible : Visibility.Collapsed;
        if (showBadge) {
            VerifiedIcon.Glyph = SafetyWording.MarkGlyph(true);
            VerifiedText.Text = SafetyWording.MarkText(true);
            Microsoft.UI.Xaml.Media.Brush verifiedBrush = ValberaTheme.Brush(
                SafetyWording.MarkRole(true), headerTheme);
            VerifiedIcon.Foreground = verifiedBrush;
            VerifiedText.Foreground = verifiedBrush;
        }
        var status = chat.Connection;
        // The connection icon and text share one brush, chosen by the status role.
        Microsoft.UI.Xaml.Media.Brush pathBrush = ValberaTheme.Brush(status.Role, headerTheme);
        PathIcon.Glyph = status.Glyph;
        PathIcon.Foreground = pathBrush;
        PathText.Text = status.Text;
        PathText.Foreground = pathBrush;
        ContactDetailsButton.Visibility = chat.IsGroup ? Visibility.Collapsed : Visibility.Visible;
        GroupInfoButton.Visibility = chat.IsGroup ? Visibility.Visible : Visibility.Collapsed;
        PopOutButton.Visibility = showPopOutButton ? Visibility.Visible : Visibility.Collapsed;
        bool writable = chat.CanWrite;
        // The live-launch controls are offered only when the conversation is writable.
        LiveLaunchPanel.Visibility = writable ? Visibility.Visible : Visibility.Collapsed;
        StartLiveChatButton.Visibility = writable ? Visibility.Visible : Visibility.Collapsed;
        UpdateStartLiveChatButton();
        string setup = ChatWording.SetupNote(chat.Conversation);
        SetupText.Text = setup ?? "";
        SetupText.Visibility = setup == null ? Visibility.Collapsed : Visibility.Visible;
        // The layout is applied again because the new conversation may change whether tab space is
        // reserved.
        ApplyHeaderLayout(ActualWidth);
    }

    internal event Action<string, string> StartLiveChatRequested;
    internal event Action<string, string, FfiCallMediaKind> StartLiveCallRequested;
    internal event Action<string, string, LiveInvite, FfiCallMediaKind?, bool> JoinLiveInviteRequested;
    internal event Action<string, LiveInvite> DeclineLiveInviteRequested;
    internal event Action<string, string, SiblingLiveSession> TransferLiveSessionRequested;

    internal void SetLiveChat(LiveChatSession value) {
        // The old source is unsubscribed before it is replaced, so only the current source can
        // trigger renders.
        if (liveChat != null) liveChat.Changed -= OnLiveChatChanged;
        liveChat = value;
        if (liveChat != null) {
            liveChat.Changed += OnLiveChatChanged;
            if (session != null) {
                // The invites and sibling session for the open conversation are requested without
                // awaiting them. Their results arrive through `Changed`.
                liveChat.RefreshInvitesAsync(session.Conversation.Id);
                liveChat.RefreshSiblingSessionAsync(session.Conversation.Id);
            }
        }
        // This is called even when `value` is null, so the buttons and areas match the new state
        // right away.
        OnLiveChatChanged();
    }

    void OnLiveChatChanged() {
        ChatSession chat = session;
        if (chat == null) return;
        UpdateStartLiveChatButton();
        // On a group's non-Chat tab, the error and invite areas are not rendered.
        if (!chat.IsGroup || selectedTab == GroupConversationTab.Chat) {
            RenderError(chat);
            RenderLiveInvites(chat);
        }
    }

    void UpdateStartLiveChatButton() {
        // Example: with no live-chat source all three buttons are enabled. An active, starting or
        // transferring session disables all of them.
        bool canStart = liveChat == null ||
            (!liveChat.HasActiveSession && !liveChat.IsStarting && !liveChat.IsTransferring);
        StartVoiceCallButton.IsEnabled = canStart;
        StartVideoCallButton.IsEnabled = canStart;
        StartLiveChatButton.IsEnabled = canStart;
    }

    void OnStartLiveChat(object sender, RoutedEventArgs e) {
        ChatSession chat = session;
        if (chat == null || !chat.CanWrite) return;
        // The title is formatted the same way as the header title.
        string title = chat.Conversation.IsGroup
            ? GroupWording.Shown(chat.Conversation.Title)
            : chat.Conversation.Title;
        StartLiveChatRequested?.Invoke(chat.Conversation.Id, title);
    }

    void OnStartVoiceCall(object sender, RoutedEventArgs e)
        => RequestStartLiveCall(FfiCallMediaKind.Audio);

    void OnStartVideoCall(object sender, RoutedEventArgs e)
        => RequestStartLiveCall(FfiCallMediaKind.Video);

    /// <summary>
    /// The voice and video handlers share this method and differ only in `media`.
    /// </summary>
    void RequestStartLiveCall(FfiCallMediaKind media) {
        ChatSession chat = session;
        if (chat == null || !chat.CanWrite) return;
        string title = chat.Conversation.IsGroup
            ? GroupWording.Shown(chat.Conversation.Title)
            : chat.Conversation.Title;
        StartLiveCallRequested?.Invoke(chat.Conversation.Id, title, media);
    }
}

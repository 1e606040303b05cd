using System;
using System.Collections.Generic;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using Windows.Foundation;
using FontStyle = Windows.UI.Text.FontStyle;

namespace Valbera;

/// <summary>
/// Board tab: the post list, new-post composer and thread view (comments,
/// attachments, unread markers and delivery receipts). Every row is built in
/// code through <see cref="ValberaTheme"/> with wording from
/// <see cref="BoardWording"/> / <see cref="FilesWording"/>; the XAML is only
/// the static shell. Group swaps go through <see cref="Show"/>, which detaches
/// the outgoing session's events, drops form state (editing, draft file refs,
/// drafts) and wires the incoming session. On wide windows the list stays
/// beside the open thread; on narrow windows the thread takes over.
/// </summary>
public sealed partial class BoardPanel
{
    /// <summary>
    /// Every visible string is assigned here; the XAML leaves these labels empty.
    /// </summary>
    public BoardPanel()
    {
        InitializeComponent();

        NoRelayBar.Message =
            "This group has no always-on relay — posts sync when members are online together";
        EmptyBoardText.Text = "Nothing posted yet. Write the first post.";
        NewPostButton.Content = "New post";
        LoadOlderPostsButton.Content = "Load older posts";
        EditPostRetentionText.Text =
            "Edited text stays hidden in the group's log until the group's retention period expires "
            + "rather than being immediately erased. Earlier versions are not shown.";
        PostTitleBox.Header = "Title";
        PostTitleBox.PlaceholderText = "Post title";
        PostBodyBox.Header = "Body";
        PostBodyBox.PlaceholderText = "Write your post";
        CancelPostButton.Content = "Cancel";
        BackToBoardText.Text = "Board";
        NoCommentsText.Text = "No comments yet.";
        LoadMoreCommentsButton.Content = "Load more comments";
        EditingCommentHeading.Text = "Edit comment";
        EditCommentRetentionText.Text =
            "Edited text stays hidden in the group's log until the group's retention period expires "
            + "rather than being immediately erased. Earlier versions are not shown.";
        CommentBox.PlaceholderText = "Write a comment";
        AutomationProperties.SetName(CommentBox, "Write a comment");

        // Re-render on theme change so the self-built brushes follow the
        // new theme.
        ActualThemeChanged += (_, _) => Render();

        // The width decides the list/detail split: wide windows show the list
        // plus the selected thread in the detail column; narrow windows let
        // the thread take over with a Board back control.
        SizeChanged += OnBoardSizeChanged;

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnBoardSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The split is re-evaluated on every resize. Work is done only when the mode flips, not on
        // every pixel of a drag.
        var split = WindowLayout.UseBoardMasterDetail(e.NewSize.Width);
        if (split != lastSplitMode)
        {
            lastSplitMode = split;
            // An open thread switches between side-by-side and thread-only
            // as the window crosses the threshold; re-render so the layout
            // stays consistent (no-op without a session).
            if (board?.ActiveThread != null && !composingPost)
            {
                // Only an open thread depends on the split. The list alone and the post composer
                // look the same in both modes.
                Render();
            }
        }
    }

    /// <summary>Subscribe to the shared high-contrast flag while loaded and
    /// repaint if it changed meanwhile (self-built colours would otherwise stay
    /// stale). Also resubscribe to the chat session's Updated event, again
    /// only while loaded so a torn-down panel never leaks a subscription on
    /// the shared object.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire again after Unloaded. The flag keeps exactly one subscription to the
        // static event.
        if (!highContrastSubscribed)
        {
            ValberaTheme.HighContrastChanged += Render;
            highContrastSubscribed = true;
        }

        // Subscribes only when both sessions exist, the same condition Show uses, so Loaded and
        // Show never add a second handler.
        if (chat != null && board != null && !chatSubscribed)
        {
            chat.Updated += OnChatUpdated;
            chatSubscribed = true;
        }

        // A null renderedHighContrast means no tree has been built yet, so it never forces a
        // rerender.
        var needsRerender =
            renderedHighContrast is { } renderedValue && renderedValue != ValberaTheme.HighContrast;

        // Chat updates that arrived while unloaded were not seen; check a full
        // update against what the current tree was built for.
        if (chat is { } currentChat && board != null
            && BoardWording.ShouldRerenderOnChatUpdate(
                ChatUpdateKind.Full,
                composingPost,
                renderedMarkdownEnabled,
                renderedMentionCandidates,
                currentChat.MarkdownRenderingEnabled,
                currentChat.MentionCandidates))
        {
            // A Full update kind asks the gate to compare every input, since individual updates
            // during the unload were missed.
            needsRerender = true;
        }

        if (needsRerender)
        {
            Render();
        }
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (highContrastSubscribed)
        {
            // Removing the handler on unload keeps the static event from holding this panel alive.
            ValberaTheme.HighContrastChanged -= Render;
            highContrastSubscribed = false;
        }

        if (chat != null && chatSubscribed)
        {
            chat.Updated -= OnChatUpdated;
            chatSubscribed = false;
        }
    }

    /// <summary>
    /// Rebuilding the whole tree is costly. ShouldRerenderOnChatUpdate decides, from the update
    /// kind and the recorded inputs, whether the tree is actually stale.
    /// </summary>
    private void OnChatUpdated(ChatUpdateKind kind)
    {
        if (chat is not { } currentChat || board == null)
        {
            return;
        }

        if (BoardWording.ShouldRerenderOnChatUpdate(
            kind,
            composingPost,
            renderedMarkdownEnabled,
            renderedMentionCandidates,
            currentChat.MarkdownRenderingEnabled,
            currentChat.MentionCandidates))
        {
            Render();
        }
    }

    // Raised with the author's id and display name when the user chooses to
    // ignore an author.
    internal event Action<string, string>? IgnoreRequested;

    // --- Data binding ------------------------------------------------

    /// <summary>Re-bind to another group's board without destroying the
    /// panel.</summary>
    internal void Show(ChatSession next)
    {
        // Detach the outgoing session's events BEFORE clearing `board`, or
        // its Board.Changed keeps firing into this panel for as long as
        // that (detached but still alive) ChatSession survives.
        if (chat != null && chatSubscribed)
        {
            // Clearing the flag keeps a later Show or Loaded from adding a second handler.
            chat.Updated -= OnChatUpdated;
            chatSubscribed = false;
        }
        if (board != null)
        {
            board.Changed -= Render;
        }

        // next?. means a null session is tolerated. Render then collapses every panel.
        chat = next;
        board = next?.Board;
        // Forget the outgoing session's render inputs so the update gate
        // compares against the incoming session only.
        renderedMarkdownEnabled = null;
        renderedMentionCandidates = null;
        // Runs after chat is replaced so the files handler is moved to the incoming group.
        // AttachFilesSession also detaches the outgoing one.
        AttachFilesSession(next?.Files);
        composingPost = false;
        editingPost = null;
        editingComment = null;
        // A group swap discards both composers' drafts, including unsent text, so nothing typed
        // for one group can be submitted to another.
        ResetFileDrafts();
        shownError = null;
        PostTitleBox.Text = "";
        PostBodyBox.Text = "";
        CommentBox.Text = "";
        if (chat != null && board != null)
        {
            chat.Updated += OnChatUpdated;
            chatSubscribed = true;
        }

        if (board != null)
        {
            board.Changed += Render;
        }
        // Runs even without a session so the previous group's tree is hidden.
        Render();
    }

    /// <summary>Open a post's thread by id. Does nothing without a
    /// board session.</summary>
    internal void OpenThread(string postId)
    {
        if (board == null)
        {
            return;
        }
        composingPost = false;
        editingPost = null;
        editingComment = null;
        ResetFileDrafts();
        // Sweep any half-typed reply left over from a previously-opened thread
        // away before switching. Show() only clears these boxes on a group
        // swap, not a thread-to-thread switch.
        CommentBox.Text = "";
        // Goes through the board; the Changed event then triggers Render.
        board.OpenThread(postId); // raises Changed -> Render()
    }

    /// <summary>Sync the visible panels to the board session's state.
    /// Called from Show(), the event handlers here, and on Board.Changed.</summary>
    private void Render()
    {
        // Without both sessions, every panel and bar is hidden.
        if (chat is not { } currentChat || board is not { } currentBoard)
        {
            // Drop the rebuild gates so the first render of a later session
            // never compares against this blank tree.
            renderedHighContrast = null;
            renderedMarkdownEnabled = null;
            renderedMentionCandidates = null;
            NoRelayBar.IsOpen = false;
            BoardErrorBar.IsOpen = false;
            BoardWorkspaceGrid.Visibility = Visibility.Collapsed;
            PostListPanel.Visibility = Visibility.Collapsed;
            PostComposerPanel.Visibility = Visibility.Collapsed;
            ThreadPanel.Visibility = Visibility.Collapsed;
            return;
        }

        // Record the high-contrast value this tree is baked with so the
        // OnLoaded rebuild gate can tell whether it's stale.
        renderedHighContrast = ValberaTheme.HighContrast;

        // The no-relay notice follows the board on every render.
        NoRelayBar.IsOpen = !currentBoard.HasAlwaysOnRelay;

        // The board's error takes precedence; a files error shows only while the board has none.
        var error = currentBoard.Error ?? files?.Error;
        if (error != shownError)
        {
            shownError = error;
            BoardErrorBar.Title = "Not done";
            BoardErrorBar.Message = error ?? "";
            BoardErrorBar.IsOpen = error != null;
        }

        if (composingPost)
        {
            BoardWorkspaceGrid.Visibility = Visibility.Collapsed;
            PostListPanel.Visibility = Visibility.Collapsed;
            ThreadPanel.Visibility = Visibility.Collapsed;
            PostComposerPanel.Visibility = Visibility.Visible;
            RenderPostComposer(currentChat, currentBoard);
            // Returning before the capture below leaves the recorded markdown and mention inputs
            // describing the last list or thread tree, which the composer does not replace.
            return;
        }

        // Capture this tree's body-render inputs now that this render is
        // actually going to repaint.
        renderedMarkdownEnabled = currentChat.MarkdownRenderingEnabled;
        renderedMentionCandidates = currentChat.MentionCandidates;

        PostComposerPanel.Visibility = Visibility.Collapsed;
        BoardWorkspaceGrid.Visibility = Visibility.Visible;

        var splitMode = WindowLayout.UseBoardMasterDetail(ActualWidth);
        // Recorded here too, so OnBoardSizeChanged compares against the layout just built.
        lastSplitMode = splitMode;
        // The column gap is a real gutter on the wide split; otherwise it
        // stays zero.
        BoardWorkspaceGrid.ColumnSpacing = splitMode && currentBoard.ActiveThread != null
            ? Space(3) : 0;

        if (currentBoard.ActiveThread is { } thread)
        {
            if (splitMode)
            {
                // A fixed list column of 280 in the split. The thread takes the remaining width.
                BoardListColumn.Width = new GridLength(280);
                BoardDetailColumn.Width = new GridLength(1, GridUnitType.Star);
                PostListPanel.Visibility = Visibility.Visible;
                ThreadPanel.Visibility = Visibility.Visible;
                // The list must render before the thread. RenderPostList clears threadPostCard and
                // commentCards, and RenderThread fills them again. Reversing the order would leave
                // the thread's entries unreported.
                RenderPostList(currentChat, currentBoard);
                RenderThread(currentChat, currentBoard, thread);
            }
            else
            {
                BoardListColumn.Width = new GridLength(0);
                BoardDetailColumn.Width = new GridLength(1, GridUnitType.Star);
                PostListPanel.Visibility = Visibility.Collapsed;
                ThreadPanel.Visibility = Visibility.Visible;
                RenderThread(currentChat, currentBoard, thread);
            }
            // The report is deferred until the new cards have been measured.
            ScheduleVisibilityUpdate();
            return;
        }

        // Nothing selected: show the list full-width.
        BoardListColumn.Width = new GridLength(1, GridUnitType.Star);
        // The detail column collapses to zero width, so the list fills the workspace.
        BoardDetailColumn.Width = new GridLength(0);
        ThreadPanel.Visibility = Visibility.Collapsed;
        PostListPanel.Visibility = Visibility.Visible;
        RenderPostList(currentChat, currentBoard);
        ScheduleVisibilityUpdate();
    }

    private void RenderPostList(ChatSession currentChat, BoardSession currentBoard)
    {
        var canWrite = currentChat.CanWrite;
        // This is the Visibility helper Show(bool), not Show(ChatSession).
        NewPostButton.Visibility = Show(canWrite);

        var readOnly = ChatWording.ReadOnlyExplanation(currentChat.Conversation);
        ListReadOnlyText.Text = readOnly ?? "";
        ListReadOnlyText.Visibility = Show(!canWrite && !string.IsNullOrEmpty(readOnly));

        var posts = currentBoard.VisibleListPosts;
        // With older posts still to load, the board is not called empty. The Load button shows
        // instead.
        EmptyBoardText.Visibility = Show(posts.Count == 0 && !currentBoard.HasOlderPosts);
        LoadOlderPostsButton.Visibility = Show(currentBoard.HasOlderPosts);

        PostsStack.Children.Clear();
        postCards.Clear();
        // List cards replace any thread tree, so the thread's card references are dropped with it.
        threadPostCard = null;
        commentCards.Clear();
        foreach (var post in posts)
        {
            var card = BuildPostListCard(currentChat, currentBoard, post, canWrite);
            postCards.Add((post.Id, card));
            PostsStack.Children.Add(card);
        }
    }

    private Microsoft.UI.Xaml.FrameworkElement BuildPostListCard(
        ChatSession currentChat,
        BoardSession currentBoard,
        BoardPost post,
        bool canWrite)
    {
        var theme = ActualTheme;
        // In the split, the row of the open thread is drawn as selected.
        var isSelected = currentBoard.ActiveThread?.Post.Id == post.Id;

        var card = new Border
        {
            Background = ValberaTheme.Brush(isSelected && !ValberaTheme.HighContrast ? "AccentSubtle" : "Surface", theme),
            BorderBrush = ValberaTheme.Brush(isSelected ? "AccentText" : "Border", theme),
            BorderThickness = new Thickness(isSelected ? 2 : 1),
            CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusMd"],
            Padding = (Thickness)Application.Current.Resources["ValberaInset3"],
        };

        // A hidden row gets no button, so it cannot open the thread.
        if (post.Hidden)
        {
            card.Child = new TextBlock
            {
                Text = "Hidden post: ignored user",
                FontStyle = FontStyle.Italic,
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
                TextWrapping = TextWrapping.Wrap,
            };
            return card;
        }

        // --- Row 1: unread marker, title, "(edited)" marker ---

        var row = new StackPanel { Spacing = Space(1) };
        var headerRow = new Grid { ColumnSpacing = Space(2) };
        // Columns are added only as needed, so col tracks the next index. Unread and edited gives
        // dot 0, title 1, edited 2. Read and edited gives title 0, edited 1.
        var col = 0;
        if (post.Unread)
        {
            headerRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var unreadDot = new Microsoft.UI.Xaml.Shapes.Ellipse
            {
                Width = 8,
                Height = 8,
                Fill = ValberaTheme.Brush("Accent", theme),
                VerticalAlignment = VerticalAlignment.Center,
            };
            AutomationProperties.SetName(unreadDot, "Unread board activity");
            Grid.SetColumn(unreadDot, col++);
            headerRow.Children.Add(unreadDot);
        }

        headerRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        var titleText = new TextBlock
        {
            Text = post.Deleted ? "This post was deleted" : post.Title,
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
            Foreground = ValberaTheme.Brush(post.Deleted ? "TextSecondary" : "TextPrimary", theme),
            FontStyle = post.Deleted ? FontStyle.Italic : FontStyle.Normal,
            TextWrapping = TextWrapping.Wrap,
        };
        Grid.SetColumn(titleText, col++);
        headerRow.Children.Add(titleText);

        if (post.Edited && !post.Deleted)
        {
            headerRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var editedCaption = Caption("(edited)");
            // The edited caption is always last, so col is not advanced.
            Grid.SetColumn(editedCaption, col);
            headerRow.Children.Add(editedCaption);
        }
        row.Children.Add(headerRow);

        // --- Row 2: author + relative time + comment/unread summary ---

        var author = currentChat.BoardAuthorName(post.FromMe, post.Author);
        // Empty time or summary parts are left out of the list, so the joined caption never
        // doubles a separator. A full caption reads author · time · summary.
        var timeLabel = BoardWording.TimeLabel(post.Time);
        var summary = BoardWording.CommentSummary(post.CommentCount, post.UnreadComments, post.Unread);
        var caption = new System.Collections.Generic.List<string> { author };
        if (!string.IsNullOrEmpty(timeLabel)) caption.Add(timeLabel);
        if (!string.IsNullOrEmpty(summary)) caption.Add(summary);
        row.Children.Add(Caption(string.Join(" · ", caption)));

        // --- Body preview (first line) and attachments ---

        if (!post.Deleted)
        {
            var preview = BoardWording.BodyPreviewLine(post.Body, currentChat.MarkdownRenderingEnabled, currentChat.MentionCandidates);
            if (preview.Length > 0)
            {
                row.Children.Add(new TextBlock
                {
                    Text = preview,
                    MaxLines = 1,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Foreground = ValberaTheme.Brush("TextSecondary", theme),
                });
            }

            var attachments = BuildAttachmentChips(currentChat, post.FileRefs, false);
            if (attachments != null)
            {
                row.Children.Add(attachments);
            }
        }

        var sharedByNote = currentChat.BoardSharedByNote(post.SharedBy);
        if (sharedByNote != null)
        {
            row.Children.Add(Caption(sharedByNote));
        }

        // --- Delivery receipt -------------------------

        var deliveryText = BoardWording.Delivery(post.NotCarried);
        if (deliveryText.Length > 0)
        {
            var receiptRow = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
            var notYet = post.NotCarried?.SentAgainAs == null;
            receiptRow.Children.Add(new TextBlock
            {
                Text = deliveryText,
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = ValberaTheme.Brush(notYet ? "Warning" : "TextSecondary", theme),
                VerticalAlignment = VerticalAlignment.Center,
            });
            if (BoardWording.CanSendAgain(post, canWrite))
            {
                var sendAgain = new Button
                {
                    Content = "Send again",
                    Padding = (Thickness)Application.Current.Resources["ValberaInset1"],
                };
                sendAgain.Click += async (_, _) => await currentBoard.SendAgainAsync(post);
                receiptRow.Children.Add(sendAgain);
            }
            row.Children.Add(receiptRow);
        }

        // The whole row sits in a transparent, borderless button, so a click anywhere on it opens
        // the thread without restyling the card.
        var cardButton = new Button
        {
            Content = row,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Background = null,
            BorderThickness = new Thickness(0),
            Padding = new Thickness(0),
        };
        // The button's accessible name combines the title and the caption parts.
        AutomationProperties.SetName(cardButton, titleText.Text + ", " + string.Join(", ", caption));
        cardButton.Click += (_, _) => OpenThread(post.Id);
        card.Child = cardButton;

        return card;
    }

    private void OnLoadOlderPosts(object sender, RoutedEventArgs e)
    {
        board?.LoadOlderPosts();
    }

    private void OnPostListViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
    {
        UpdateVisibleEntries();
    }

    private void OnPostListSizeChanged(object sender, SizeChangedEventArgs e)
    {
        UpdateVisibleEntries();
    }

    private void OnThreadViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
    {
        UpdateVisibleEntries();
    }

    private void OnThreadSizeChanged(object sender, SizeChangedEventArgs e)
    {
        UpdateVisibleEntries();
    }

    /// <summary>
    /// Reports which entries are on screen. Nothing is reported while the post composer shows. With
    /// a thread open, only the thread's post and comments count, even when the list is beside it.
    /// </summary>
    internal void UpdateVisibleEntries()
    {
        if (board is not { } currentBoard || composingPost)
        {
            return;
        }

        if (currentBoard.ActiveThread != null)
        {
            var viewport = ThreadScroller.ViewportHeight;

            var postIds = new List<string>();
            if (threadPostCard is { } postEntry && IsVisibleIn(postEntry.Card, ThreadScroller, viewport))
            {
                postIds.Add(postEntry.ThreadId);
            }
            var commentIds = new List<string>();
            foreach (var (id, card) in commentCards)
            {
                if (IsVisibleIn(card, ThreadScroller, viewport))
                {
                    commentIds.Add(id);
                }
            }

            // Both lists are sent even when empty, so the board also learns when nothing is
            // visible.
            currentBoard.SetVisiblePosts(postIds);
            currentBoard.SetVisibleComments(commentIds);
        }
        else
        {
            var viewport = PostListScroller.ViewportHeight;
            var postIds = new List<string>();
            foreach (var (id, card) in postCards)
            {
                if (IsVisibleIn(card, PostListScroller, viewport))
                {
                    postIds.Add(id);
                }
            }

            currentBoard.SetVisiblePosts(postIds);
        }
    }

    /// <summary>Report the visible entries after the next layout pass, at low
    /// dispatcher priority so the freshly built cards have their sizes.</summary>
    internal void ScheduleVisibilityUpdate()
    {
        // Low priority lets the layout pass run first, so ActualHeight and positions are set.
        DispatcherQueue.TryEnqueue(DispatcherQueuePriority.Low, UpdateVisibleEntries);
    }

    /// <summary>Whether the element's current rendered area overlaps the
    /// scroller's visible band.</summary>
    private static bool IsVisibleIn(FrameworkElement element, ScrollViewer scroller, double viewportHeight)
    {
        // An unmeasured card or a zero viewport counts as not visible. This is the state before
        // the first layout.
        if (viewportHeight <= 0 || element.ActualHeight <= 0)
        {
            return false;
        }
        try
        {
            var topLeft = element.TransformToVisual(scroller).TransformPoint(new Point(0, 0));
            // Y is relative to the scroller's top edge. A card 40 above that edge with height 100
            // spans -40 to 60. The overlap rule itself is in IntersectsViewport.
            return BoardWording.IntersectsViewport(topLeft.Y, topLeft.Y + element.ActualHeight, viewportHeight);
        }
        catch (ArgumentException)
        {
            // The card is not under the scroller (e.g. a queued tick landed
            // after a reset) -- treated as not visible; the next real
            // scroll/size event re-evaluates.
            return false;
        }
    }

    /// <summary>Builds a right-side ⋯ actions button with the given populate
    /// callback as a MenuFlyout.</summary>
    private static Button BuildActionsButton(string accessibleName, Action<MenuFlyout> populate)
    {
        var menu = new MenuFlyout();
        // Items are filled once, at build time. Their captured state changes only when the card is
        // rebuilt.
        populate(menu);

        var button = new Button
        {
            Content = new FontIcon { Glyph = "\uE712", FontSize = 14 },
            Flyout = menu,
            Background = null,
            BorderThickness = new Thickness(0),
            Padding = (Thickness)Application.Current.Resources["ValberaInset1"],
            VerticalAlignment = VerticalAlignment.Top,
        };
        AutomationProperties.SetName(button, accessibleName);
        return button;
    }

    // --- Small builders ----------------------------------------------

    /// <summary>Caption-style helper text in the secondary text colour of the
    /// current theme.</summary>
    private TextBlock Caption(string text) => new()
    {
        Text = text,
        Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
        Foreground = ValberaTheme.Brush("TextSecondary", ActualTheme),
        TextWrapping = TextWrapping.Wrap,
        VerticalAlignment = VerticalAlignment.Center,
    };

    /// <summary>
    /// Space(3) reads the resource ValberaSpace3. The resource must hold a boxed double, or the
    /// unboxing cast throws.
    /// </summary>
    private static double Space(int step) =>
        (double)Application.Current.Resources[$"ValberaSpace{step}"];

    private static Visibility Show(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;
}

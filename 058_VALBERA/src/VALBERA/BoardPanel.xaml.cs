/*
 * Holds the panel's shared state and builds the thread's post card and comment cards with their
 * action menus. Render and the composer handlers read and write the session fields, the edit
 * targets and the draft lists. The card lists here record which elements UpdateVisibleEntries
 * checks against the scrollers. Menu items route Edit to StartEditPost or StartEditComment, route
 * Delete through ConfirmDelete to DeleteEntryAsync, and route Ignore to the IgnoreRequested event.
 * Back and load-more only change board state and rely on the board's Changed event to repaint.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Shapes;
using Microsoft.UI.Xaml.Input;
using uniffi.valbera_ffi;
using Windows.Foundation;
using FontStyle = Windows.UI.Text.FontStyle;

namespace Valbera;

public sealed partial class BoardPanel : UserControl
{
    // --- Data binding ------------------------------------------------

    private Func<nint> windowHandle;
    /// <summary>
    /// Attached through AttachFilesSession. Render reads its Error when the board reports none.
    /// </summary>
    private FilesSession? files;
    /// <summary>
    /// Set together with board by Show. Handlers do nothing unless both are non-null.
    /// </summary>
    private ChatSession? chat;
    /// <summary>
    /// Always the Board of chat, or null. Its Changed event is what triggers Render.
    /// </summary>
    private BoardSession? board;

    // These flags decide which of the three center panels is showing
    // (board / new post / thread).
    private bool composingPost;
    /// <summary>
    /// Non-null puts the post composer in edit mode. It only matters while composingPost is set.
    /// </summary>
    private BoardPost? editingPost;
    /// <summary>
    /// The comment the comment box is currently editing. RenderThread clears it when that comment
    /// disappears from the page.
    /// </summary>
    private BoardComment? editingComment;
    /// <summary>
    /// The last error pushed to the info bar. Render touches the bar only when the error differs,
    /// so a bar the user closed stays closed until a different error arrives.
    /// </summary>
    private string? shownError;
    /// <summary>
    /// Set by RenderThread and cleared by RenderPostList, which lets visibility reporting include
    /// the open post.
    /// </summary>
    private (string ThreadId, FrameworkElement Card)? threadPostCard;
    /// <summary>
    /// Whether this panel is subscribed to the shared high-contrast flag
    /// (only while loaded). Every panel builds its visual tree in code, so a
    /// flip of the flag needs a re-render.
    /// </summary>
    private bool highContrastSubscribed;
    /// <summary>
    /// The high-contrast value the current tree was built for, so OnLoaded can
    /// re-render when the shared setting changed while the panel was unloaded.
    /// </summary>
    private bool? renderedHighContrast;
    /// <summary>
    /// Whether this panel is subscribed to the chat session's Updated
    /// event, so a resolved mention name elsewhere repaints this view.
    /// </summary>
    private bool chatSubscribed;
    /// <summary>
    /// The Show-markdown value and mention candidates the current tree was
    /// built for, so OnChatUpdated can re-render exactly when they changed.
    /// </summary>
    private bool? renderedMarkdownEnabled;
    private FfiMentionCandidate[]? renderedMentionCandidates;
    /// <summary>The wide/narrow split mode the current thread layout was built
    /// for. Re-evaluated on resize so a thread switches between side-by-side
    /// and thread-only on its own.</summary>
    private bool lastSplitMode;

    // Composer draft attachments. They are cleared on Show and after a successful
    // submit; a failed submit keeps them so a retry never silently loses files.
    private readonly List<string> draftPostFileRefs = new();
    private readonly List<string> draftCommentFileRefs = new();

    // Rendered cards by entry id, used to report which entries are on screen.
    private readonly List<(string, FrameworkElement)> postCards = new();
    /// <summary>
    /// Filled only by RenderThread, so it holds entries only while a thread is open.
    /// </summary>
    private readonly List<(string, FrameworkElement)> commentCards = new();

    /// <summary>
    /// Builds the full post shown at the top of a thread: title, meta line, actions menu, markdown
    /// body, downloadable attachments and receipt.
    /// </summary>
    private Microsoft.UI.Xaml.FrameworkElement BuildThreadPostCard(
        ChatSession currentChat,
        BoardSession currentBoard,
        BoardPost post,
        bool canWrite
                                                               )
    {
        var theme = ActualTheme;

                                                                     // The card shell is created first so the hidden case
                                                                     // can return it with only a placeholder.
                                                                     var                 postCard = new Border
                                                                     {
                                                                         Background = ValberaTheme.Brush("Surface", theme),
                                                                         BorderBrush = ValberaTheme.Brush("Border", theme),
                                                                         BorderThickness = new Thickness(1),
                                                                         CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusMd"],
                                                                         Padding = (Thickness)Application.Current.Resources["ValberaInset4"],
                                                                     };

        // A hidden post gets no actions menu and no body, which also means it cannot be ignored a
        // second time.
        if (post.Hidden)
        {
            postCard.Child = new TextBlock
            {
                Text = "Hidden post: ignored user",
                FontStyle = FontStyle.Italic,
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
                TextWrapping = TextWrapping.Wrap,
                IsTextSelectionEnabled = false,
            };
            return postCard;
        }

        var postBody = new StackPanel { Spacing = Space(2) };

        // --- Body header: title + author name + relative time + edited
        // marker, with an unobtrusive actions control pinned right.

                                                                                  var            headerGrid = new Grid { ColumnSpacing = Space(2) };
                                                                                  // The star column takes the text and the auto column
                                                                                  // holds the actions button on the right.
                                                                                  headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                                                                  headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                                                                                  var leftStack = new StackPanel { Spacing = Space(1) };
                                                                                  leftStack.Children.Add(new TextBlock
                                                                                  {
                                                                                      Text = post.Deleted ? "This post was deleted" : post.Title,
                                                                                      Style = (Style)Application.Current.Resources["SubtitleTextBlockStyle"],
                                                                                      Foreground = ValberaTheme.Brush(post.Deleted ? "TextSecondary" : "TextPrimary", theme),
                                                                                      FontStyle = post.Deleted ? FontStyle.Italic : FontStyle.Normal,
                                                                                      TextWrapping = TextWrapping.Wrap,
                                                                                      IsTextSelectionEnabled = !post.Deleted,
                                                                                  });

        var author = currentChat.BoardAuthorName(post.FromMe, post.Author);
        var timeLabel = BoardWording.TimeLabel(post.Time);
        // Joins the parts with " · ", so author A with time label T reads "A · T", and an edited
        // post reads "A · T · (edited)". An empty time label leaves just the author.
        var meta = string.IsNullOrEmpty(timeLabel) ? author : $"{author} · {timeLabel}";
        if (post.Edited && !post.Deleted)
        {
            meta += " · (edited)";
        }
        leftStack.Children.Add(Caption(meta));
        headerGrid.Children.Add(leftStack);

        // Edit and delete rights come from BoardWording, while ignoring is offered only on another
        // member's visible, undeleted post.
        var canEditDelete = BoardWording.CanEditOrDelete(post, canWrite);
        var canIgnore = !post.FromMe && !post.Deleted && !post.Hidden;
        // The actions button is added only when at least one menu item would be in it.
        if (canEditDelete || canIgnore)
        {
            var actionsButton = BuildActionsButton("Post actions", menu =>
            {
                if (canEditDelete)
                {
                    var editItem = new MenuFlyoutItem { Text = "Edit", Icon = new FontIcon { Glyph = "\uE70F" } };
                    editItem.Click += (_, _) => StartEditPost(post);
                    menu.Items.Add(editItem);

                    var deleteItem = new MenuFlyoutItem { Text = "Delete", Icon = new FontIcon { Glyph = "\uE74D" } };
                    // The delete call sits inside a lambda, so it runs only when the user confirms
                    // in the flyout anchored to the header.
                    deleteItem.Click += (_, _) => ConfirmDelete(
                        headerGrid,
                        "Delete post?",
                        "Deleting hides this post, but its text stays hidden in the group's "
                        + "log until the group's retention period expires rather than being immediately "
                        + "erased. Comments on this post stay visible.",
                        () => currentBoard.DeleteEntryAsync(post.Id)
                    );
                    menu.Items.Add(deleteItem);
                }
                if (canIgnore)
                {
                    var ignoreItem = new MenuFlyoutItem { Text = IgnoreWording.Ignore(author), Icon = new FontIcon { Glyph = "\uE8F8" } };
                    // Passes the raw author id and the display name. Handling the ignore is left
                    // to the event's subscriber.
                    ignoreItem.Click += (_, _) => IgnoreRequested?.Invoke(post.Author, author);
                    menu.Items.Add(ignoreItem);
                }
            });
            Grid.SetColumn(actionsButton, 1);
            headerGrid.Children.Add(actionsButton);
        }

        postBody.Children.Add(headerGrid);

        // --- Markdown body + attachments, both suppressed on a
        // deleted post.

        if (!post.Deleted && !string.IsNullOrEmpty(post.Body))
        {
            // The markdown flag and mention candidates used here are the inputs Render records, so
            // OnChatUpdated can rebuild this body when either changes.
            var bodyPlan = BoardWording.BuildBodyPlan(post.Body, currentChat.MarkdownRenderingEnabled, currentChat.MentionCandidates);
            postBody.Children.Add(ChatMarkdownRenderer.Build(bodyPlan, ValberaTheme.Brush("TextPrimary", theme), FontStyle.Normal, false, theme));
        }

        if (!post.Deleted)
        {
            // Interactive chips let files on the open post be downloaded, unlike the list card's
            // preview.
            var attachments = BuildAttachmentChips(currentChat, post.FileRefs, true);
            if (attachments != null)
            {
                postBody.Children.Add(attachments);
            }
        }

        // --- Shared-by note and delivery receipt.

        var sharedByNote = currentChat.BoardSharedByNote(post.SharedBy);
        if (sharedByNote != null)
        {
            postBody.Children.Add(Caption(sharedByNote));
        }

        // An empty receipt text means there is nothing to report. The warning colour marks an
        // entry that has not yet been sent again.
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
            // Send again is offered on posts only. Comment receipts show text alone.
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
            postBody.Children.Add(receiptRow);
        }

        postCard.Child = postBody;
        return postCard;
    }

    /// <summary>
    /// Builds one comment row: unread dot, author, time and edited caption, actions menu, body or
    /// deleted label, attachments, shared-by note and receipt.
    /// </summary>
    private Microsoft.UI.Xaml.FrameworkElement BuildCommentCard(
        ChatSession currentChat,
        BoardSession currentBoard,
        BoardComment comment,
        bool canWrite
    )
    {
        var theme = ActualTheme;

                                                                             // A sunken background and smaller radius set
                                                                             // comments apart from the post card.
                                                                             var                 commentCard = new Border
                                                                             {
                                                                                 Background = ValberaTheme.Brush("SurfaceSunken", theme),
                                                                                 BorderBrush = ValberaTheme.Brush("Border", theme),
                                                                                 BorderThickness = new Thickness(1),
                                                                                 CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusSm"],
                                                                                 Padding = (Thickness)Application.Current.Resources["ValberaInset3"],
                                                                             };

        // A hidden comment shows only a placeholder with no author, actions or body.
        if (comment.Hidden)
        {
            commentCard.Child = new TextBlock
            {
                Text = "Hidden comment: ignored user",
                FontStyle = FontStyle.Italic,
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
                TextWrapping = TextWrapping.Wrap,
                IsTextSelectionEnabled = false,
            };
            return commentCard;
        }

        var body = new StackPanel { Spacing = Space(1) };

        // The header right-aligns the actions control; a star/auto Grid keeps
        // this readable on a very narrow thread.

        var headerGrid = new Grid { ColumnSpacing = Space(2) };
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var author = currentChat.BoardAuthorName(comment.FromMe, comment.Author);
        var timeLabel = BoardWording.TimeLabel(comment.Time);
        var headerLeft = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        // The unread dot appears only while the comment is unread.
        if (comment.Unread)
        {
            headerLeft.Children.Add(new Ellipse
            {
                Width = 6,
                Height = 6,
                Fill = ValberaTheme.Brush("Accent", theme),
                VerticalAlignment = VerticalAlignment.Center,
            });
        }
        headerLeft.Children.Add(new TextBlock
        {
            Text = author,
            Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
            FontWeight = FontWeights.SemiBold,
            Foreground = ValberaTheme.Brush("TextPrimary", theme),
            VerticalAlignment = VerticalAlignment.Center,
        });
        if (!string.IsNullOrEmpty(timeLabel))
        {
            headerLeft.Children.Add(Caption(timeLabel));
        }
        if (comment.Edited && !comment.Deleted)
        {
            headerLeft.Children.Add(Caption("(edited)"));
        }
        headerGrid.Children.Add(headerLeft);

        // Uses the same rules as the post card: edit and delete come from BoardWording, and ignore
        // only applies to another member's visible, undeleted comment.
        var canEditDelete = BoardWording.CanEditOrDelete(comment, canWrite);
        var canIgnore = !comment.FromMe && !comment.Deleted && !comment.Hidden;
        if (canEditDelete || canIgnore)
        {
            var actionsButton = BuildActionsButton("Comment actions", menu =>
            {
                if (canEditDelete)
                {
                    var editItem = new MenuFlyoutItem { Text = "Edit", Icon = new FontIcon { Glyph = "\uE70F" } };
                    editItem.Click += (_, _) => StartEditComment(comment);
                    menu.Items.Add(editItem);

                    var deleteItem = new MenuFlyoutItem { Text = "Delete", Icon = new FontIcon { Glyph = "\uE74D" } };
                    // Its notice omits the post version's remark about comments staying visible,
                    // since a comment has no replies here.
                    deleteItem.Click += (_, _) => ConfirmDelete(
                        headerGrid,
                        "Delete comment?",
                        "Deleting hides this comment, but its text stays hidden in the group's "
                        + "log until the group's retention period expires rather than being immediately "
                        + "erased.",
                        () => currentBoard.DeleteEntryAsync(comment.Id)
                    );
                    menu.Items.Add(deleteItem);
                }
                if (canIgnore)
                {
                    var ignoreItem = new MenuFlyoutItem { Text = IgnoreWording.Ignore(author), Icon = new FontIcon { Glyph = "\uE8F8" } };
                    ignoreItem.Click += (_, _) => IgnoreRequested?.Invoke(comment.Author, author);
                    menu.Items.Add(ignoreItem);
                }
            });
            Grid.SetColumn(actionsButton, 1);
            headerGrid.Children.Add(actionsButton);
        }

        body.Children.Add(headerGrid);

        // --- Comment body / attachments: a deleted comment shows no
        // body or attachments at all, just a small label.

        if (comment.Deleted)
        {
            // A deleted comment keeps its header so the thread order still reads clearly, but its
            // body becomes this label.
            body.Children.Add(new TextBlock
            {
                Text = "This comment was deleted",
                TextWrapping = TextWrapping.Wrap,
                IsTextSelectionEnabled = false,
                FontStyle = FontStyle.Italic,
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
            });
        }
        else
        {
            // The body plan uses the same inputs as the post body, so a change in mention
            // candidates repaints comments as well.
            var bodyPlan = BoardWording.BuildBodyPlan(comment.Body, currentChat.MarkdownRenderingEnabled, currentChat.MentionCandidates);
            body.Children.Add(ChatMarkdownRenderer.Build(bodyPlan, ValberaTheme.Brush("TextPrimary", theme), FontStyle.Normal, false, theme));
        }

        if (!comment.Deleted)
        {
            // Attachments are skipped for a deleted comment, matching the deleted post.
            var attachments = BuildAttachmentChips(currentChat, comment.FileRefs, true);
            if (attachments != null)
            {
                body.Children.Add(attachments);
            }
        }

        var sharedByNote = currentChat.BoardSharedByNote(comment.SharedBy);
        if (sharedByNote != null)
        {
            body.Children.Add(Caption(sharedByNote));
        }

        // Only the receipt text is shown here; resending is available only from post cards.
        var deliveryText = BoardWording.Delivery(comment.NotCarried);
        if (deliveryText.Length > 0)
        {
            body.Children.Add(new TextBlock
            {
                Text = deliveryText,
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = ValberaTheme.Brush(comment.NotCarried?.SentAgainAs == null ? "Warning" : "TextSecondary", theme),
            });
        }

        commentCard.Child = body;
        return commentCard;
    }

    /// <summary>
    /// Shows a confirmation flyout. The flyout is hidden before awaiting the delete so it closes at
    /// once, and the delete's bool result is not used here.
    /// </summary>
    private void ConfirmDelete(
        FrameworkElement anchor,
        string title,
        string notice,
        Func<Task<bool>> deleteAction
                              )
    {
        var flyout = new Flyout();
        var deleteButton = new Button { Content = "Delete" };
        deleteButton.Click += async (_, _) =>
        {
            flyout.Hide();
            await deleteAction();
        };
        var cancel = new Button { Content = "Cancel" };
        cancel.Click += (_, _) => flyout.Hide();
        // Moves focus to Cancel when the flyout opens, so the keyboard starts on the
        // non-destructive choice.
        flyout.Opened += (_, _) => cancel.Focus(FocusState.Programmatic);

        var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
        buttons.Children.Add(deleteButton);
        buttons.Children.Add(cancel);
        var panel = new StackPanel { Spacing = Space(3), MaxWidth = 360 };
        panel.Children.Add(new TextBlock
        {
            Text = title,
            Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
            TextWrapping = TextWrapping.Wrap,
        });
        panel.Children.Add(new TextBlock { Text = notice, TextWrapping = TextWrapping.Wrap });
        panel.Children.Add(buttons);

        flyout.Content = panel;
        flyout.ShowAt(anchor);
    }

    /// <summary>
    /// Comment edit state is cleared before CloseThread, because CloseThread raises Changed and the
    /// resulting Render must not show a leftover edit or draft.
    /// </summary>
    private void OnBackToBoardClick(object sender, RoutedEventArgs e)
    {
        editingComment = null;
        draftCommentFileRefs.Clear();
        CommentBox.Text = "";
        board?.CloseThread(); // raises Changed -> Render()
    }

    /// <summary>
    /// Loading more only asks the board. The added comments arrive through Changed and the next
    /// Render.
    /// </summary>
    private void OnLoadMoreComments(object sender, RoutedEventArgs e)
    {
        board?.LoadMoreComments();
    }
}

/*
 * Drives the two board composers, their draft attachments and the open thread, all on state shared
 * with the rest of the panel. Render calls RenderPostComposer while composingPost is set and
 * RenderThread otherwise, and both finish by recomputing byte counters and the submit button. Text
 * edits only refresh counters and submit state, without a full Render. Edit starters and cancel or
 * submit handlers change editingPost, editingComment and the draft lists, then call Render so the
 * visible form matches. Draft attachments live in two lists that are changed by the chip remove
 * buttons and the attach flyout and are read at submit time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;
using FontStyle = Windows.UI.Text.FontStyle;

namespace Valbera;

/// <summary>
/// Board composers and attachments: the new-post / edit-post form, the
/// comment composer, draft attachment chips and the attach-files flyout,
/// attachment chips on posted entries, and the thread view.
/// </summary>
public sealed partial class BoardPanel
{
    /// <summary>
    /// Upper bound on attachments per composer draft. The attach buttons are disabled at this
    /// count, the flyout's check handler refuses further files, and the composer note tells the
    /// user to choose 1 to 16 files.
    /// </summary>
    private const int MaxDraftFileRefs = 16;

    // --- Composer ------------------------------------------------------

    private void RenderPostComposer(ChatSession currentChat, BoardSession currentBoard)
    {
        // The same form serves both create and edit, and editingPost being non-null is what
        // selects edit mode for the heading, the retention notice and the submit label.
        var editing = editingPost != null;
        PostComposerHeading.Text = editing ? "Edit post" : "New post";
        EditPostRetentionBox.Visibility = Show(editing);
        SubmitPostButton.Content = editing ? "Save" : "Post";
        RenderPostComposerAttachments(currentChat);
        // Runs last so the counters and the enabled state of the submit button reflect the title
        // and body already in the text boxes, which the edit and new-post handlers set before
        // calling Render.
        UpdatePostDraftState(currentChat, currentBoard);
    }

    private void UpdatePostDraftState(ChatSession currentChat, BoardSession currentBoard)
    {
        // Validation is recomputed from the live text box contents on every call, so the counters
        // and the submit button never depend on an earlier result.
        var validation = BoardWording.ValidatePost(
            PostTitleBox.Text,
            PostBodyBox.Text,
            currentChat.CanWrite,
            currentBoard.MaxTitleBytes,
            currentBoard.MaxBodyBytes);

        var theme = ActualTheme;
        PostTitleCountText.Text = BoardWording.ByteCounter(validation.TitleBytes, validation.MaxTitleBytes);
        PostTitleCountText.Foreground = ValberaTheme.Brush(
            validation.TitleTooLong ? "Warning" : "TextSecondary",
            theme);
        PostBodyCountText.Text = BoardWording.ByteCounter(validation.BodyBytes, validation.MaxBodyBytes);
        PostBodyCountText.Foreground = ValberaTheme.Brush(
            validation.BodyTooLong ? "Warning" : "TextSecondary",
            theme);

        // Submitting needs a draft that passes validation and no board submission in progress.
        SubmitPostButton.IsEnabled = validation.CanSubmit && !currentBoard.IsSubmitting;
    }

    private void UpdateCommentDraftState(ChatSession currentChat, BoardSession currentBoard)
    {
        var validation = BoardWording.ValidateComment(CommentBox.Text, currentChat.CanWrite, currentBoard.MaxBodyBytes);

        var theme = ActualTheme;
        CommentCountText.Text = BoardWording.ByteCounter(validation.BodyBytes, validation.MaxBodyBytes);
        CommentCountText.Foreground = ValberaTheme.Brush(
            validation.BodyTooLong ? "Warning" : "TextSecondary",
            theme);

        // Same gate as the post form, applied to the comment box.
        SubmitCommentButton.IsEnabled = validation.CanSubmit && !currentBoard.IsSubmitting;
    }

    /// <summary>
    /// Fields and text boxes are set before Render so Render shows the composer in edit mode and
    /// validates the loaded text. Focus is requested after Render, once the composer panel is
    /// visible.
    /// </summary>
    private void StartEditPost(BoardPost post)
    {
        editingPost = post;
        composingPost = true;
        LoadEditPostFileRefs(post);
        PostTitleBox.Text = post.Title;
        PostBodyBox.Text = post.Body;
        Render();
        PostTitleBox.Focus(FocusState.Programmatic);
    }

    /// <summary>
    /// Comment edits happen in place inside the thread view, so composingPost is left unchanged and
    /// Render keeps showing the thread with the editing bar.
    /// </summary>
    private void StartEditComment(BoardComment comment)
    {
        editingComment = comment;
        LoadEditCommentFileRefs(comment);
        CommentBox.Text = comment.Body;
        // Places the caret after the loaded text and selects nothing.
        CommentBox.Select(CommentBox.Text.Length, 0);
        Render();
        CommentBox.Focus(FocusState.Programmatic);
    }

    /// <summary>
    /// Clearing editingPost and the draft refs keeps an earlier edit's title, body and attachments
    /// from leaking into a fresh post.
    /// </summary>
    private void OnNewPostClick(object sender, RoutedEventArgs e)
    {
        editingPost = null;
        composingPost = true;
        draftPostFileRefs.Clear();
        PostTitleBox.Text = "";
        PostBodyBox.Text = "";
        Render();
        PostTitleBox.Focus(FocusState.Programmatic);
    }

    /// <summary>
    /// Resets the same state as a successful submit, and Render then goes back to the list or to
    /// the open thread.
    /// </summary>
    private void OnCancelPostClick(object sender, RoutedEventArgs e)
    {
        composingPost = false;
        editingPost = null;
        draftPostFileRefs.Clear();
        PostTitleBox.Text = "";
        PostBodyBox.Text = "";
        Render();
    }

    /// <summary>
    /// Only the counters and the submit button are refreshed here. No cards are rebuilt while
    /// typing.
    /// </summary>
    private void OnPostDraftChanged(object sender, TextChangedEventArgs e)
    {
        if (chat is { } currentChat && board is { } currentBoard)
        {
            UpdatePostDraftState(currentChat, currentBoard);
        }
    }

    /// <summary>
    /// Validates again at click time with the current text. The session is captured before the
    /// await, so the result is applied to the board it was sent to.
    /// </summary>
    private async void OnSubmitPostClick(object sender, RoutedEventArgs e)
    {
        if (chat is not { } currentChat || board is not { } currentBoard)
        {
            return;
        }

        var title = PostTitleBox.Text;
        var body = PostBodyBox.Text;

        var validation = BoardWording.ValidatePost(
            title,
            body,
            currentChat.CanWrite,
            currentBoard.MaxTitleBytes,
            currentBoard.MaxBodyBytes);
        if (!validation.CanSubmit)
        {
            return;
        }

        bool accepted;
        if (editingPost is { } post)
        {
            accepted = await currentBoard.EditPostAsync(post, title, body, EffectivePostFileRefsForSubmit());
        }
        else
        {
            // A non-null result from CreatePostAsync counts as accepted.
            var created = await currentBoard.CreatePostAsync(title, body, EffectivePostFileRefsForSubmit()) != null;
            accepted = created;
        }

        // The form is cleared only on success and only if Show did not swap to another group
        // during the await. A failed submit keeps the title, body and attachments for a retry.
        // After a group swap, the incoming group's form, which Show has already reset, is left
        // alone.
        if (accepted && board == currentBoard)
        {
            composingPost = false;
            editingPost = null;
            draftPostFileRefs.Clear();
            PostTitleBox.Text = "";
            PostBodyBox.Text = "";
            Render();
        }
    }

    /// <summary>
    /// Leaves the thread open and drops only the comment edit state and its attachments.
    /// </summary>
    private void OnCancelEditComment(object sender, RoutedEventArgs e)
    {
        editingComment = null;
        draftCommentFileRefs.Clear();
        CommentBox.Text = "";
        Render();
    }

    private void OnCommentDraftChanged(object sender, TextChangedEventArgs e)
    {
        if (chat is { } currentChat && board is { } currentBoard)
        {
            UpdateCommentDraftState(currentChat, currentBoard);
        }
    }

    /// <summary>
    /// Needs an open thread, because a new comment is addressed to the post id captured here before
    /// the await.
    /// </summary>
    private async void OnSubmitCommentClick(object sender, RoutedEventArgs e)
    {
        if (chat is not { } currentChat
            || board is not { } currentBoard
            || currentBoard.ActiveThread is not { } thread)
        {
            return;
        }

        var text = CommentBox.Text;
        var validation = BoardWording.ValidateComment(text, currentChat.CanWrite, currentBoard.MaxBodyBytes);
        if (!validation.CanSubmit)
        {
            return;
        }

        bool accepted;
        if (editingComment is { } comment)
        {
            accepted = await currentBoard.EditCommentAsync(comment, text, EffectiveCommentFileRefsForSubmit());
        }
        else
        {
            accepted = await currentBoard.AddCommentAsync(thread.Post.Id, text, EffectiveCommentFileRefsForSubmit());
        }

        // Same success and group-swap check as the post submit.
        if (accepted && board == currentBoard)
        {
            editingComment = null;
            draftCommentFileRefs.Clear();
            CommentBox.Text = "";
            Render();
        }
    }

    /// <summary>
    /// Stores a callback, not a handle value, so the download chips read the window handle when
    /// they are clicked.
    /// </summary>
    internal void SetWindowHandle(Func<nint> handle)
    {
        windowHandle = handle;
    }

    // --- Attachments in board drafts ---------------------------------------

    /// <summary>Hook this panel's current FilesSession (called from Show()).
    /// Detaches the previous session first, same reason as Show's entry
    /// cleanup: a detached-but-alive session must never keep firing into
    /// Render(), and the same session object can be re-attached later (group
    /// switch back).</summary>
    private void AttachFilesSession(FilesSession? nextFiles)
    {
        if (files != null)
        {
            files.Changed -= OnFilesChanged;
        }
        files = nextFiles;
        if (files != null)
        {
            files.Changed += OnFilesChanged;
        }
    }

    /// <summary>
    /// A full Render is needed because a change in the files session can change how chips resolve
    /// and which error Render shows, since Render falls back to files?.Error.
    /// </summary>
    private void OnFilesChanged()
    {
        Render();
    }

    /// <summary>Drop the draft attachments of both composers.</summary>
    private void ResetFileDrafts()
    {
        draftPostFileRefs.Clear();
        draftCommentFileRefs.Clear();
    }

    /// <summary>Start an edit's draft attachments from the entry's existing
    /// file refs.</summary>
    private void LoadEditPostFileRefs(BoardPost post)
    {
        // Copies the entry's refs into the draft list so removing a chip changes only the draft,
        // not the post's own FileRefs array.
        draftPostFileRefs.Clear();
        if (post.FileRefs is { Length: > 0 } existingFileRefs)
        {
            draftPostFileRefs.AddRange(existingFileRefs);
        }
    }

    private void LoadEditCommentFileRefs(BoardComment comment)
    {
        draftCommentFileRefs.Clear();
        if (comment.FileRefs is { Length: > 0 } existingFileRefs)
        {
            draftCommentFileRefs.AddRange(existingFileRefs);
        }
    }

    /// <summary>
    /// An empty draft is sent as null rather than an empty list. As the composer note says, saving
    /// an edit with no files then keeps the existing attachments.
    /// </summary>
    private IReadOnlyList<string>? EffectivePostFileRefsForSubmit()
    {
        return draftPostFileRefs.Count > 0 ? draftPostFileRefs : null;
    }

    private IReadOnlyList<string>? EffectiveCommentFileRefsForSubmit()
    {
        return draftCommentFileRefs.Count > 0 ? draftCommentFileRefs : null;
    }

    /// <summary>Render the new-post form's draft attachment area: chips for
    /// what's already attached plus the attach button itself.</summary>
    private void RenderPostComposerAttachments(ChatSession currentChat)
    {
        AttachPostFileButton.Content = "Attach files";
        // Attaching is disabled for read-only members and once the draft holds 16 refs.
        AttachPostFileButton.IsEnabled = currentChat.CanWrite && draftPostFileRefs.Count < MaxDraftFileRefs;
        // The refresh callback rebuilds only this attachment area, so removing a chip does not
        // repaint the whole panel.
        RenderDraftAttachmentChips(PostAttachedFilesPanel, currentChat, draftPostFileRefs, () => RenderPostComposerAttachments(currentChat));
        // When an edited post had attachments and none are left in the draft,
        // saving keeps the existing ones -- say so.
        PostFilesNoteText.Text =
            "Removing all files here keeps the existing attachments unchanged. "
            + "Choose 1 to 16 files to replace them.";
        // Shown only while editing a post that had attachments and whose draft is now empty, which
        // is the case where saving keeps the old files.
        PostFilesNoteText.Visibility = Show(editingPost?.FileRefs is { Length: > 0 } && draftPostFileRefs.Count == 0);
    }

    private void RenderCommentComposerAttachments(ChatSession currentChat)
    {
        AttachCommentFileButton.Content = "Attach files";
        AttachCommentFileButton.IsEnabled = currentChat.CanWrite && draftCommentFileRefs.Count < MaxDraftFileRefs;
        RenderDraftAttachmentChips(CommentAttachedFilesPanel, currentChat, draftCommentFileRefs, () => RenderCommentComposerAttachments(currentChat));
        // Same note as the post composer's above.
        CommentFilesNoteText.Text =
            "Removing all files here keeps the existing attachments unchanged. "
            + "Choose 1 to 16 files to replace them.";
        // Same condition as the post note, applied to the comment being edited.
        CommentFilesNoteText.Visibility = Show(editingComment?.FileRefs is { Length: > 0 } && draftCommentFileRefs.Count == 0);
    }

    /// <summary>
    /// Rebuilds the host from draftIds each time and hides the host when the list is empty.
    /// </summary>
    private void RenderDraftAttachmentChips(StackPanel host, ChatSession currentChat, List<string> draftIds, Action refresh)
    {
        host.Children.Clear();
        host.Visibility = Show(draftIds.Count > 0);
        if (draftIds.Count == 0)
        {
            return;
        }

        var theme = ActualTheme;
        // Iterates a snapshot, so the chips built here do not depend on later changes to draftIds.
        foreach (var fileId in draftIds.ToList())
        {
            // Falls back to a placeholder record when there is no files session or the ref does
            // not resolve. The chip then shows "File unavailable" in italic secondary text instead
            // of being dropped.
            var resolved = currentChat.Files?.ResolveFileRef(fileId)
                ?? new ResolvedBoardFileRef(fileId, null, "File unavailable", false);

            var chipContent = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(2) };
            chipContent.Children.Add(new FontIcon
            {
                Glyph = "\uE723",
                FontSize = 12,
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
                VerticalAlignment = VerticalAlignment.Center,
            });
            chipContent.Children.Add(new TextBlock
            {
                Text = resolved.DisplayLabel,
                Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                Foreground = ValberaTheme.Brush(resolved.IsAvailable ? "TextPrimary" : "TextSecondary", theme),
                FontStyle = resolved.IsAvailable ? FontStyle.Normal : FontStyle.Italic,
                VerticalAlignment = VerticalAlignment.Center,
            });

            var removeButton = new Button
            {
                Content = new FontIcon { Glyph = "\uE711", FontSize = 10 },
                Background = null,
                BorderThickness = new Thickness(0),
                Padding = (Thickness)Application.Current.Resources["ValberaInset1"],
                VerticalAlignment = VerticalAlignment.Center,
            };
            AutomationProperties.SetName(removeButton, "Remove " + resolved.DisplayLabel);
            // Removing by id and then calling refresh rebuilds the chips from the updated list.
            // The attach button is re-enabled as well when the count drops below the limit.
            removeButton.Click += (_, _) =>
            {
                draftIds.Remove(fileId);
                refresh();
            };
            chipContent.Children.Add(removeButton);

            host.Children.Add(new Microsoft.UI.Xaml.Controls.Border
            {
                Background = ValberaTheme.Brush("SurfaceSunken", theme),
                BorderBrush = ValberaTheme.Brush("Border", theme),
                BorderThickness = new Thickness(1),
                CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusPill"],
                Padding = new Thickness(8, 2, 4, 2),
                HorizontalAlignment = HorizontalAlignment.Left,
                Child = chipContent,
            });
        }
    }

    private void OnAttachPostFileClick(object sender, RoutedEventArgs e)
    {
        if (chat is { } currentChat)
        {
            // No write check happens here, because the attach button is already disabled for
            // read-only members.
            ShowAttachFileFlyout(AttachPostFileButton, currentChat, draftPostFileRefs, () => RenderPostComposerAttachments(currentChat));
        }
    }

    private void OnAttachCommentFileClick(object sender, RoutedEventArgs e)
    {
        if (chat is { } currentChat)
        {
            ShowAttachFileFlyout(AttachCommentFileButton, currentChat, draftCommentFileRefs, () => RenderCommentComposerAttachments(currentChat));
        }
    }

    /// <summary>Flyout listing this group's existing files with a check box
    /// each: checking adds the file to the draft (up to the limit), unchecking
    /// removes it.</summary>
    private void ShowAttachFileFlyout(FrameworkElement anchor, ChatSession currentChat, List<string> draftIds, Action refresh)
    {
        // A new flyout is built on every click, so its check boxes always reflect the draft as it
        // is at that moment.
        var flyout = new Flyout();
        var panel = new StackPanel
        {
            Spacing = Space(2),
            MaxWidth = 340,
        };

        // A missing files session is treated the same as a group with no files.
        var allFiles = currentChat.Files?.AllFiles ?? Array.Empty<FfiFileItem>();
        if (allFiles.Count == 0)
        {
            panel.Children.Add(new TextBlock
            {
                Text = "No shared files in this group yet. Upload a file in the Files tab first.",
                TextWrapping = TextWrapping.Wrap,
                Foreground = ValberaTheme.Brush("TextSecondary", ActualTheme),
            });
        }
        else
        {
            var list = new StackPanel { Spacing = Space(1) };
            foreach (var file in allFiles)
            {
                var fileId = file.Id;
                var check = new CheckBox
                {
                    Content = FilesWording.AttachmentChipLabel(file),
                    IsChecked = draftIds.Contains(fileId, StringComparer.Ordinal),
                };
                // When the draft is full, the check is reverted. That raises Unchecked, whose
                // Remove returns false for an id that was never added, so nothing refreshes. For
                // example, with 16 refs a 17th check box goes back to clear and the draft stays at
                // 16. The Contains guard also prevents duplicate ids.
                check.Checked += (_, _) =>
                {
                    if (!draftIds.Contains(fileId, StringComparer.Ordinal))
                    {
                        if (draftIds.Count >= MaxDraftFileRefs)
                        {
                            check.IsChecked = false;
                            return;
                        }
                        draftIds.Add(fileId);
                        refresh();
                    }
                };
                // Refreshes only when the id was actually in the draft.
                check.Unchecked += (_, _) =>
                {
                    if (draftIds.Remove(fileId))
                    {
                        refresh();
                    }
                };
                list.Children.Add(check);
            }
            // Caps the list height at 260 so a long file list scrolls inside the flyout.
            panel.Children.Add(new ScrollViewer
            {
                Content = list,
                MaxHeight = 260,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            });
        }

        flyout.Content = panel;
        flyout.ShowAt(anchor);
    }

    /// <summary>Chips for an already-posted entry's file refs, each resolved
    /// against the group's files; an available file can be downloaded, an
    /// unresolved one shows as a placeholder instead of disappearing. Returns
    /// null when the entry carries no file refs.</summary>
    /// <param name="interactive">False for the board list card's preview,
    /// which sits inside the card's own button; chips there are plain.</param>
    private FrameworkElement? BuildAttachmentChips(ChatSession currentChat, string[]? fileRefs, bool interactive)
    {
        // Null or empty refs return null, and callers then add nothing to the card.
        if (fileRefs is not { Length: > 0 })
        {
            return null;
        }

        var theme = ActualTheme;
        var container = new StackPanel { Spacing = Space(1) };

        foreach (var fileRef in fileRefs)
        {
            // Uses the same placeholder as the draft chips, so an unresolved ref stays visible.
            var resolved = currentChat.Files?.ResolveFileRef(fileRef)
                ?? new ResolvedBoardFileRef(fileRef, null, "File unavailable", false);

            var chipContent = new StackPanel { Orientation = Orientation.Horizontal, Spacing = Space(1) };
            chipContent.Children.Add(new FontIcon
            {
                Glyph = resolved.IsAvailable ? "\uE8A5" : "\uE7BA",
                FontSize = 12,
                Foreground = ValberaTheme.Brush(resolved.IsAvailable ? "AccentText" : "TextSecondary", theme),
                VerticalAlignment = VerticalAlignment.Center,
            });
            chipContent.Children.Add(
                new TextBlock
                {
                    Text = resolved.DisplayLabel,
                    Style = (Style)Application.Current.Resources["CaptionTextBlockStyle"],
                    Foreground = ValberaTheme.Brush(resolved.IsAvailable ? "TextPrimary" : "TextSecondary", theme),
                    FontStyle = resolved.IsAvailable ? FontStyle.Normal : FontStyle.Italic,
                    TextWrapping = TextWrapping.Wrap,
                    VerticalAlignment = VerticalAlignment.Center,
                });

            // A download button is built only for an interactive chip whose file resolved to a
            // live item while a files session exists. Every other case falls through to a plain
            // bordered chip.
            if (interactive && resolved.IsAvailable && resolved.File is { } liveFile && currentChat.Files is { } currentFiles)
            {
                var chipButton = new Button
                {
                    Content = chipContent,
                    Background = ValberaTheme.Brush("SurfaceSunken", theme),
                    BorderBrush = ValberaTheme.Brush("Border", theme),
                    BorderThickness = new Thickness(1),
                    CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusPill"],
                    Padding = new Thickness(10, 4, 10, 4),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    IsEnabled = !currentFiles.IsBusy,
                };
                AutomationProperties.SetName(chipButton, "Download " + liveFile.Name);
                // The chip is passed as the anchor for the download prompt, and the stored handle
                // callback is passed along with it.
                chipButton.Click += async (_, _) =>
                    await FileTransferUi.PromptCapAndDownloadAsync(
                        chipButton,
                        currentFiles,
                        liveFile,
                        windowHandle
                    );
                container.Children.Add(chipButton);
            }
            else
            {
                container.Children.Add(new Microsoft.UI.Xaml.Controls.Border
                {
                    Background = ValberaTheme.Brush("SurfaceSunken", theme),
                    BorderBrush = ValberaTheme.Brush("Border", theme),
                    BorderThickness = new Thickness(1),
                    CornerRadius = (CornerRadius)Application.Current.Resources["ValberaRadiusPill"],
                    Padding = new Thickness(10, 4, 10, 4),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Child = chipContent,
                });
            }
        }

        return container;
    }

    // --- Thread view ---------------------------------------------------

    private void RenderThread(ChatSession currentChat, BoardSession currentBoard, BoardThreadPage thread)
    {
        // Both card lists are cleared here even after RenderPostList has filled postCards in split
        // mode. While a thread is open, visibility is reported from threadPostCard and
        // commentCards only. This must run after RenderPostList, which resets threadPostCard.
        var canWrite = currentChat.CanWrite;
        var post = thread.Post;

        ThreadPostHost.Children.Clear();
        CommentsStack.Children.Clear();
        postCards.Clear();
        commentCards.Clear();

        var postCard = BuildThreadPostCard(currentChat, currentBoard, post, canWrite);
        // Records the post id with its card so UpdateVisibleEntries can report the post when it is
        // on screen.
        threadPostCard = (post.Id, postCard);
        ThreadPostHost.Children.Add(postCard);

        // commentCards stays empty for a hidden post, so none of its comments are reported as
        // seen.
        if (post.Hidden)
        {
            // A hidden post shows no comments.
            NoCommentsText.Visibility = Visibility.Collapsed;
            LoadMoreCommentsButton.Visibility = Visibility.Collapsed;
        }
        else
        {
            NoCommentsText.Visibility = Show(thread.Comments.Length == 0);
            LoadMoreCommentsButton.Visibility = Show(thread.HasMore);

            foreach (var comment in thread.Comments)
            {
                var card = BuildCommentCard(currentChat, currentBoard, comment, canWrite);
                commentCards.Add((comment.Id, card));
                CommentsStack.Children.Add(card);
            }
        }

        // Drops an in-progress comment edit when that comment is no longer in the loaded page or
        // has been deleted, so Save cannot target an entry that is not shown.
        if (editingComment != null
            && !thread.Comments.Any(c => c.Id == editingComment.Id && !c.Deleted))
        {
            editingComment = null;
            draftCommentFileRefs.Clear();
            CommentBox.Text = "";
        }

        // The checks run in order: deleted, then hidden, then read-only. Only a visible, writable,
        // undeleted post shows the comment composer.
        if (post.Deleted)
        {
            CommentComposerPanel.Visibility = Visibility.Collapsed;
            ThreadReadOnlyText.Text = "This post was deleted. You can't add new comments.";
            ThreadReadOnlyText.Visibility = Visibility.Visible;
        }
        else if (post.Hidden)
        {
            CommentComposerPanel.Visibility = Visibility.Collapsed;
            ThreadReadOnlyText.Visibility = Visibility.Collapsed;
        }
        else if (!canWrite)
        {
            CommentComposerPanel.Visibility = Visibility.Collapsed;
            var readOnly = ChatWording.ReadOnlyExplanation(currentChat.Conversation);
            ThreadReadOnlyText.Text = readOnly ?? "";
            ThreadReadOnlyText.Visibility = Show(!string.IsNullOrEmpty(readOnly));
        }
        else
        {
            ThreadReadOnlyText.Visibility = Visibility.Collapsed;
            CommentComposerPanel.Visibility = Visibility.Visible;
            // The editing bar and the Save label appear only while a comment is being edited;
            // otherwise the button reads Send.
            EditingCommentBar.Visibility = Show(editingComment != null);
            SubmitCommentButton.Content = editingComment == null ? "Send" : "Save";
            RenderCommentComposerAttachments(currentChat);
            UpdateCommentDraftState(currentChat, currentBoard);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The words and small rules of a group's board.</summary>
internal static class BoardWording
{
    /// <summary>Whether the board has a post or comment the user has not seen.</summary>
    public static bool HasUnread(BoardUnread unread) => unread.Posts > 0 || unread.Comments > 0;

    /// <summary>The author of a post or comment under the name the user knows: "You", a member's or contact's name, else the shortened id.</summary>
    public static string AuthorName(bool fromMe, string authorId, Conversation conversation, IReadOnlyList<Contact> contacts) =>
        fromMe ? "You" : ChatWording.ReactorName(authorId, conversation, contacts, null);

    /// <summary>The count on the board's tab: its unread posts and comments together.</summary>
    public static uint SwitchCount(BoardUnread unread) => unread.Posts + unread.Comments;

    /// <summary>The board tab's accessible name.</summary>
    public static string BoardSwitchLabel(uint unread) => unread == 0 ? "Board" : $"Board, {unread} unread";

    /// <summary>A post can go out while the user may write, its title is not blank and both fields fit their limits.</summary>
    public static BoardDraftValidation ValidatePost(string title, string body, bool canWrite, uint maxTitleBytes, uint maxBodyBytes)
    {
        int titleBytes = Encoding.UTF8.GetByteCount(title), bodyBytes = Encoding.UTF8.GetByteCount(body);
        bool titleTooLong = titleBytes > maxTitleBytes, bodyTooLong = bodyBytes > maxBodyBytes;
        return new BoardDraftValidation(titleBytes, maxTitleBytes, titleTooLong, bodyBytes, maxBodyBytes, bodyTooLong,
            canWrite && !string.IsNullOrWhiteSpace(title) && !titleTooLong && !bodyTooLong);
    }

    /// <summary>A comment can go out while the user may write and its text is not blank and fits.</summary>
    public static BoardDraftValidation ValidateComment(string body, bool canWrite, uint maxBodyBytes)
    {
        var bodyBytes = Encoding.UTF8.GetByteCount(body);
        var bodyTooLong = bodyBytes > maxBodyBytes;
        return new BoardDraftValidation(0, 0, false, bodyBytes, maxBodyBytes, bodyTooLong,
            canWrite && !string.IsNullOrWhiteSpace(body) && !bodyTooLong);
    }

    public static string ByteCounter(int bytes, uint maxBytes) => $"{bytes} / {maxBytes} bytes";

    /// <summary>Today's entries show the time, older ones the date too; zero (untimed) shows nothing.</summary>
    public static string TimeLabel(ulong unixMilliseconds)
    {
        if (unixMilliseconds == 0) return "";
        var time = DateTimeOffset.FromUnixTimeMilliseconds((long)unixMilliseconds).LocalDateTime;
        return time.Date == DateTime.Today ? ChatWording.Time(unixMilliseconds) : time.ToString("g");
    }

    /// <summary>A post's caption: new, its comment count and how many of them are new; empty when there is nothing to say.</summary>
    public static string CommentSummary(uint commentCount, uint unreadComments, bool unread)
    {
        var parts = new List<string>(3);
        if (unread) parts.Add("New");
        if (commentCount > 0) parts.Add(commentCount == 1 ? "1 comment" : $"{commentCount} comments");
        if (unreadComments > 0) parts.Add($"{unreadComments} new");
        return string.Join(" · ", parts);
    }

    /// <summary>The first line of a body that says something, as plain text with the mentions' names.</summary>
    public static string BodyPreviewLine(string body, bool markdownEnabled, FfiMentionCandidate[] candidates) =>
        ChatBodyPlan.RenderPlain(body, true, candidates)
            .Split('\n').Select(line => line.Trim()).FirstOrDefault(line => line.Length > 0) ?? "";

    public static ChatBodyPlan BuildBodyPlan(string body, bool markdownEnabled, FfiMentionCandidate[] candidates) =>
        ChatBodyPlan.Build(body, false, markdownEnabled, true, candidates);

    /// <summary>As a message's receipt (ChatWording.Delivery): empty when carried.</summary>
    public static string Delivery(NotCarried? notCarried) => notCarried switch
    {
        { SentAgainAs: not null } => $"{ChatWording.NotDelivered} · {ChatWording.SentAgain}",
        not null => ChatWording.NotDelivered,
        _ => "",
    };

    public static bool CanSendAgain(BoardPost post, bool canWrite) =>
        canWrite && !post.Deleted && post.NotCarried is { SentAgainAs: null };

    public static bool CanEditOrDelete(BoardPost post, bool canWrite) => canWrite && post.FromMe && !post.Deleted;

    public static bool CanEditOrDelete(BoardComment comment, bool canWrite) => canWrite && comment.FromMe && !comment.Deleted;

    /// <summary>Whether an element spanning top..bottom shows in a viewport of the given height.</summary>
    public static bool IntersectsViewport(double top, double bottom, double viewportHeight) =>
        bottom > 0 && top < viewportHeight;

    /// <summary>
    /// A chat update redraws the board only when it changes how bodies render (the markdown
    /// setting or the mention names) and no post is being written; header updates never do.
    /// </summary>
    public static bool ShouldRerenderOnChatUpdate(ChatUpdateKind kind, bool composingPost,
        bool? renderedMarkdownEnabled, FfiMentionCandidate[]? renderedCandidates,
        bool markdownEnabled, FfiMentionCandidate[] candidates) =>
        kind == ChatUpdateKind.Full && !composingPost
        && (renderedMarkdownEnabled != markdownEnabled
            || renderedCandidates == null || !renderedCandidates.SequenceEqual(candidates));
}

/// <summary>A board draft's sizes against the core's limits, and whether it can be submitted.</summary>
internal sealed record BoardDraftValidation(
    int TitleBytes, uint MaxTitleBytes, bool TitleTooLong,
    int BodyBytes, uint MaxBodyBytes, bool BodyTooLong,
    bool CanSubmit);

using System.Globalization;
using System.Text;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Decides which warnings are posted, withdrawn and marked as notified, both
/// for conversations and for boards.
/// </summary>
internal static class NotificationPlan
{
    private const string ConversationPrefix = "c-";

    /// <summary>
    /// The tag is "c-" plus the first 32 uppercase hex digits of the SHA-256 of the UTF-8 id, 34
    /// characters in all. The same id always gives the same tag, and the id cannot be read back
    /// from it.
    /// </summary>
    public static string TagOf(string conversationId) =>
        ConversationPrefix + Convert.ToHexString(
            System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(conversationId)))[..32];

    public static IReadOnlyDictionary<string, string> TapArguments(PlannedPost post) =>
        new Dictionary<string, string> { ["tag"] = post.Tag };

    /// <summary>
    /// True only for the exact 34-character form TagOf produces. Hex digits of either case pass.
    /// </summary>
    public static bool IsTag(string text) =>
        text.Length == ConversationPrefix.Length + 32
        && IsConversationTag(text)
        && text[ConversationPrefix.Length..].All(Uri.IsHexDigit);

    /// <summary>
    /// Checks the prefix only, so the sweep in Plan also withdraws shown "c-" tags that IsTag would
    /// reject.
    /// </summary>
    public static bool IsConversationTag(string tag) =>
        tag.StartsWith(ConversationPrefix, StringComparison.Ordinal);

    public static NoticePlan Plan(
        IReadOnlyList<Notifiable> listed,
        IReadOnlyCollection<string> shownTags,
        AppSettings settings,
        string? focusedConversation,
        bool locked,
        Func<string, ConversationInfo?> info,
        Func<string, NewestMessage?> newest)
    {
        var posts = new List<PlannedPost>();
        var marks = new List<PlannedMark>();
        var listedTags = new HashSet<string>();
        var withdraw = new List<string>();

        foreach (var item in listed)
        {
            var tag = TagOf(item.ConversationId);
            listedTags.Add(tag);

            // An addition to a group counts as new even when no message arrived since the last
            // warning.
            var updated = item.NewSinceNotified || item.Added;
            // With nothing pending and no addition, any shown warning is withdrawn and nothing is
            // posted or marked.
            if (item.Pending == 0 && !item.Added)
            {
                if (shownTags.Contains(tag)) withdraw.Add(tag);
                continue;
            }
            // Pending but already warned about: the shown warning is left as it is and nothing is
            // marked.
            if (!updated) continue;

            var about = info(item.ConversationId);
            // An unknown conversation, or the one the user has open, is neither posted nor marked.
            if (about is null || item.ConversationId == focusedConversation) continue;

            // Marked before the setting is checked, so with notifications off the change still
            // counts as notified although nothing was posted.
            marks.Add(new PlannedMark(item.ConversationId, item.Covers));
            if (!settings.Notifications) continue;
            posts.Add(new PlannedPost(tag, item.ConversationId, about.Title,
                BodyOf(item, about, settings, locked, newest)));
        }

        // Listed no longer, read on whichever device did it: the drain
        // reported nothing for it, so nothing will change this display and it
        // would otherwise persist beyond having nothing behind it.
        withdraw.AddRange(shownTags.Where(tag => IsConversationTag(tag) && !listedTags.Contains(tag)));
        return new NoticePlan(posts, withdraw, marks);
    }

    private static string BodyOf(
        Notifiable item,
        ConversationInfo about,
        AppSettings settings,
        bool locked,
        Func<string, NewestMessage?> newest)
    {
        // An addition shows its fixed wording. No message is read and the preview setting does not
        // apply.
        if (item.Added) return NotificationText.AddedToGroup;

        // While locked, previews is false and newest is never called, so no message text is read
        // at all.
        var previews = settings.ShowPreviews && !locked;
        var message = previews ? newest(item.ConversationId) : null;
        return NotificationText.MessageBody(
            (int)item.Pending, previews, locked, about.IsGroup, message?.Sender, message?.Text);
    }

    private const string BoardPrefix = "b-";

    public static string BoardTagOf(string conversationId) =>
        BoardPrefix + Convert.ToHexString(
            System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(conversationId)))[..32];

    /// <summary>
    /// A thread tag is the board tag, "-", then 16 hex digits of the post id's hash: 34 + 1 + 16 =
    /// 51 characters. BoardBaseOf can recover the board from either form.
    /// </summary>
    public static string BoardThreadTagOf(string conversationId, string postId) =>
        BoardTagOf(conversationId) + "-" + Convert.ToHexString(
            System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(postId)))[..16];

    public static bool IsBoardTag(string text) =>
        BoardBaseOf(text) is not null;

    /// <summary>
    /// A 34-character board tag returns itself. A 51-character thread tag with '-' at index 34
    /// returns its first 34 characters. Anything else, a conversation tag included, gives null.
    /// </summary>
    public static string? BoardBaseOf(string tag)
    {
        if (!tag.StartsWith(BoardPrefix, StringComparison.Ordinal))
        {
            return null;
        }
        var baseLength = BoardPrefix.Length + 32;
        if (tag.Length == baseLength)
        {
            return tag[BoardPrefix.Length..].All(Uri.IsHexDigit) ? tag : null;
        }
        if (tag.Length == baseLength + 1 + 16 && tag[baseLength] == '-'
            && tag[BoardPrefix.Length..baseLength].All(Uri.IsHexDigit)
            && tag[(baseLength + 1)..].All(Uri.IsHexDigit))
        {
            return tag[..baseLength];
        }
        return null;
    }

    public static NoticePlan BoardPlan(
        IReadOnlyList<BoardNotifiable> listed,
        IReadOnlyCollection<string> shownTags,
        AppSettings settings,
        string? focusedBoardConversation,
        bool locked,
        Func<string, ConversationInfo?> info,
        Func<string, string, string> senderName)
    {
        var posts = new List<PlannedPost>();
        var marks = new List<PlannedMark>();
        var listedBases = new HashSet<string>(StringComparer.Ordinal);
        var withdraw = new List<string>();
        // Computed once, so the same preview rule applies to every board in the pass.
        var previews = settings.ShowPreviews && !locked;

        foreach (var item in listed)
        {
            var baseTag = BoardTagOf(item.ConversationId);
            listedBases.Add(baseTag);

            if (item.CommentPending == 0 && item.PostPending == 0)
            {
                // This device's drain no longer finds anything for the
                // conversation, so whatever is shown is this device's own
                // residue and will change nothing by being named again.
                withdraw.AddRange(shownTags.Where(tag => BoardBaseOf(tag) == baseTag));
                continue;
            }
            if (!item.NewCommentsSinceNotified && !item.NewPostsSinceNotified)
            {
                // Nothing arrived here since the last warning, so whatever is
                // shown already says it and rewriting it would carry nothing
                // new.
                continue;
            }
            var about = info(item.ConversationId);
            if (about is null || item.ConversationId == focusedBoardConversation) continue;

            marks.Add(new PlannedMark(item.ConversationId, item.Covers));
            if (!settings.Notifications) continue;

            // Counts of different things cannot be added. The comment wording
            // wins when both are pending.
            string tag;
            string body;
            // Comment wording is chosen when comments are pending and either new comments arrived
            // or no new posts did. New posts with only old comments pending get the post wording.
            if (item.CommentPending > 0 && (item.NewCommentsSinceNotified || !item.NewPostsSinceNotified))
            {
                var newest = item.NewestComment;
                // A comment names its post's thread when the post id is known; otherwise the board
                // tag is used.
                tag = newest is not null && !string.IsNullOrEmpty(newest.PostId)
                    ? BoardThreadTagOf(item.ConversationId, newest.PostId)
                    : baseTag;
                // The sender is looked up only when there is a newest comment. A null name leaves
                // the body without one.
                var who = newest is null ? null : senderName(item.ConversationId, newest.Author);
                body = NotificationText.BoardCommentNotificationBody(
                    (int)item.CommentPending, previews, locked, who, item.NewestComment?.Preview);
            }
            else
            {
                var newest = item.NewestPost;
                tag = newest is not null && !string.IsNullOrEmpty(newest.PostId)
                    ? BoardThreadTagOf(item.ConversationId, newest.PostId)
                    : baseTag;
                body = NotificationText.BoardPostNotificationBody(
                    (int)item.PostPending, previews, locked, item.NewestPost?.Title);
            }
            // The other warning's identifier is always withdrawn in the same
            // pass: it describes a different kind of change and a second
            // warning would be left saying it.
            withdraw.AddRange(shownTags.Where(shown => BoardBaseOf(shown) == baseTag && shown != tag));
            posts.Add(new PlannedPost(tag, item.ConversationId, about.Title, body));
        }

        // Boards no longer listed lose every warning, board and thread tags alike.
        withdraw.AddRange(shownTags.Where(tag =>
        {
            var baseTag = BoardBaseOf(tag);
            return baseTag is not null && !listedBases.Contains(baseTag);
        }));
        return new NoticePlan(posts, withdraw, marks);
    }
}

/// <summary>
/// Carries out a plan: withdraws first, then posts, then marks as notified
/// what was posted.
/// </summary>
internal static class NotificationRun
{
    /// <summary>
    /// The newest message of a conversation with something new, read as a
    /// message first and as a live invitation otherwise.
    /// </summary>
    public static async Task<NewestMessage?> ResolveNewestAsync(
        Notifiable item,
        Func<string, string, NewestMessage?> readMessage,
        Func<string, string, Task<NewestMessage?>> readLiveInvite)
    {
        // Null whenever Plan would not read message text: nothing newest, nothing pending, nothing
        // new since the last warning, or an addition.
        if (item.Newest is not { } newest || item.Pending == 0 || !item.NewSinceNotified || item.Added)
        {
            return null;
        }
        var message = readMessage(item.ConversationId, newest);
        if (message is not null)
        {
            return message;
        }
        // Reached only when no message is found for the id; the live invite is the fallback.
        return await readLiveInvite(item.ConversationId, newest);
    }

    public static async Task Execute(
        INoticeCenter center,
        Func<IReadOnlyList<Notifiable>> notifiable,
        Action<string, byte[]> markNotified,
        AppSettings settings,
        string? focusedConversation,
        bool locked,
        Func<string, ConversationInfo?> info,
        Func<Notifiable, NewestMessage?> newest)
    {
        // Read at the moment the warning is written, not when the gesture
        // that asked for it was made.
        var listed = notifiable();
        // Conversation ids must be unique in the listing, because ToDictionary throws on a
        // duplicate. The lookup below only ever receives ids taken from this listing.
        var newestByConversation = listed.ToDictionary(item => item.ConversationId);
        var plan = NotificationPlan.Plan(listed, await center.ShownTags(), settings,
            focusedConversation, locked, info,
            id => newest(newestByConversation[id]));

        // Withdrawals are not guarded, so one that throws ends the run before any post or mark.
        foreach (var tag in plan.Withdraw) await center.Withdraw(tag);

        // A post that fails is left out of the marks as well: marking what was
        // never written would mean nothing shows for it on this occasion,
        // ever.
        var failed = new HashSet<string>();
        foreach (var post in plan.Posts)
        {
            try { await center.Post(post); }
            catch (Exception) { failed.Add(post.ConversationId); }
        }
        foreach (var mark in plan.Marks.Where(mark => !failed.Contains(mark.ConversationId)))
        {
            markNotified(mark.ConversationId, mark.Covers);
        }
    }

    public static async Task ExecuteBoard(
        INoticeCenter center,
        Func<IReadOnlyList<BoardNotifiable>> boardNotifiable,
        Action<string, byte[]> markBoardNotified,
        AppSettings settings,
        string? focusedBoardConversation,
        bool locked,
        Func<string, ConversationInfo?> info,
        Func<string, string, string> senderName)
    {
        // Read at the moment the warning is written.
        var listed = boardNotifiable();
        // Board listings go straight to the plan, so repeated conversation ids do not throw here.
        var plan = NotificationPlan.BoardPlan(listed, await center.ShownTags(), settings,
            focusedBoardConversation, locked, info, senderName);

        foreach (var tag in plan.Withdraw) await center.Withdraw(tag);

        var failed = new HashSet<string>();
        foreach (var post in plan.Posts)
        {
            try { await center.Post(post); }
            catch (Exception) { failed.Add(post.ConversationId); }
        }
        foreach (var mark in plan.Marks.Where(mark => !failed.Contains(mark.ConversationId)))
        {
            markBoardNotified(mark.ConversationId, mark.Covers);
        }
    }
}

/// <summary>
/// Words for warnings and the rule for how much of a message a warning shows.
/// </summary>
internal static class NotificationText
{
    public const string NotificationsLabel = "Notifications";
    public const string PreviewsLabel = "Show message previews";
    public const string PreviewsNote =
        "Off: a notification names the contact or group only. On: it also shows the newest message, "
        + "except while this PC is locked.";
    public const string BoardPostsLabel = "Notify about new board posts";
    public const string BoardPostsNote =
        "Off by default. Shows a local notification for new group board posts while VALBERA is running. "
        + "New posts never wake this PC; comments on your own posts still notify.";
    public const string InviteAccepted = "Accepted your invite.";
    public const string AddedToGroup = "You were added to this group.";
    public const string LiveInvitePreview = "Started a live chat";
    public const string BoardCommentBody = "New comment on your post";
    public const string BoardPostBody = "New post";
    public const string DeviceLinkTitle = "Device link request";
    public const string DeviceLinkBody = "A new device wants to link. Open VALBERA to check the code.";
    public const string IdentityChanged = "Identity changed. Check that it is the same person.";
    public const string IntroducerGone = "The person who introduced you may have lost control of a device.";

    /// <summary>
    /// Zero and one both read "New message"; 3 reads "3 new messages".
    /// </summary>
    public static string Count(int pending) =>
        pending <= 1 ? "New message" : pending + " new messages";

    /// <summary>The most grapheme clusters a preview shows.</summary>
    public const int PreviewLength = 100;

    /// <summary>
    /// Text that is only whitespace cuts to an empty snippet and falls back to the count. A comment
    /// gets its sender prefix whenever a name is known, group or not.
    /// </summary>
    public static string BoardCommentNotificationBody(
        int pending, bool previews, bool locked, string? sender, string? text) =>
        previews && !locked && !string.IsNullOrEmpty(text) is { } shown && shown && Cut(text!) is { Length: > 0 } snippet
            ? sender is { Length: > 0 } named ? named + ": " + snippet : snippet
            : BoardCommentCount(pending);

    public static string BoardPostNotificationBody(int pending, bool previews, bool locked, string? title) =>
        previews && !locked && !string.IsNullOrEmpty(title) is { } shown && shown && Cut(title!) is { Length: > 0 } snippet
            ? snippet
            : BoardPostCount(pending);

    public static string BoardCommentCount(int pending) =>
        pending <= 1 ? BoardCommentBody : pending + " new comments on your post";

    public static string BoardPostCount(int pending) =>
        pending <= 1 ? BoardPostBody : pending + " new posts";

    /// <summary>
    /// Only group messages carry the sender's name before the snippet.
    /// </summary>
    public static string MessageBody(int pending, bool previews, bool locked, bool isGroup, string? sender, string? text) =>
        previews && !locked && !string.IsNullOrEmpty(text) is { } shown && shown && Cut(text!) is { Length: > 0 } snippet
            ? isGroup && !string.IsNullOrEmpty(sender) ? sender + ": " + snippet : snippet
            : Count(pending);

    /// <summary>
    /// The visible form of a message body: newlines collapsed into one line,
    /// then cut by grapheme clusters.
    /// </summary>
    public static string Cut(string text)
    {
        // An empty or all-space text comes back as "".
        var clusters = Clusters(OneLine(text));
        Trim(clusters);
        // For example, 150 clusters keep the first 99, lose any spaces now at the end, and gain
        // "…", so the result never exceeds 100 clusters.
        if (clusters.Count > PreviewLength)
        {
            // A horizontal ellipsis, one cluster, with no trailing blanks
            // before it.
            clusters.RemoveRange(PreviewLength - 1, clusters.Count - (PreviewLength - 1));
            Trim(clusters);
            clusters.Add("…");
        }
        return string.Concat(clusters);
    }

    /// <summary>
    /// Every line break and tab becomes one space; a CRLF pair becomes one
    /// space as well.
    /// </summary>
    private static string OneLine(string text)
    {
        var sb = new StringBuilder(text.Length);
        for (var i = 0; i < text.Length; i++)
        {
            // CRLF counts as a single break. Every other break becomes its own space, so
            // "a\r\n\nb" gives "a  b"; runs of spaces are not merged.
            if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
            {
                i++;
                sb.Append(' ');
            }
            else
            {
                sb.Append(text[i] is '\n' or '\r' or '\t' or '\u0085' or '\u2028' or '\u2029' ? ' ' : text[i]);
            }
        }
        return sb.ToString();
    }

    private static List<string> Clusters(string text)
    {
        var list = new List<string>();
        // Text elements follow grapheme clusters, so an emoji sequence or a letter with combining
        // marks counts as one and is never split by the cut.
        var enumerator = StringInfo.GetTextElementEnumerator(text);
        while (enumerator.MoveNext())
        {
            list.Add((string)enumerator.Current);
        }
        return list;
    }

    /// <summary>Removes leading and trailing spaces only.</summary>
    private static void Trim(List<string> clusters)
    {
        var first = 0;
        while (first < clusters.Count && clusters[first] == " ") first++;
        clusters.RemoveRange(0, first);
        while (clusters.Count > 0 && clusters[clusters.Count - 1] == " ") clusters.RemoveAt(clusters.Count - 1);
    }
}

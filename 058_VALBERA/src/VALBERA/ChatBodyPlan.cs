using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>A run of a message body the renderer lays out as one piece: rich text, or a code
/// block that scrolls on its own.</summary>
internal abstract record MarkdownRenderSegment
{
    public sealed record RichTextSegment(FfiMarkdownBlock[] Blocks) : MarkdownRenderSegment;
    public sealed record CodeBlockSegment(string? Lang, string Code) : MarkdownRenderSegment;
}

/// <summary>The people a body's mentions can name: the conversation's members, under the name
/// the user knows them by.</summary>
internal static class ChatMentionCandidates
{
    /// <summary>Members in the conversation's order; the user under their own display name, a
    /// contact under the contact's name, anyone else under the name the group gives them.</summary>
    public static FfiMentionCandidate[] Build(Conversation conversation, IReadOnlyList<Contact> contacts, string? ownDisplayName) =>
        conversation.Members
            .Select(member => new FfiMentionCandidate(
                member.UserId,
                member.IsMe && !string.IsNullOrEmpty(ownDisplayName)
                    ? ownDisplayName
                    : contacts.FirstOrDefault(c => c.Id == member.UserId)?.Name is { Length: > 0 } contactName
                        ? contactName
                        : member.Name,
                member.IsMe))
            .ToArray();
}

/// <summary>
/// How one message body is shown: the core's parse of its markdown and mentions, or, with
/// markdown off or for a deleted message, the plain text.
/// </summary>
internal sealed class ChatBodyPlan
{
    private readonly string? plainText;

    private ChatBodyPlan(string rawText, FfiMarkdownBlock[] blocks, string? plainText, bool mentionsMe)
    {
        RawText = rawText;
        Blocks = blocks;
        this.plainText = plainText;
        MentionsMe = mentionsMe;
    }

    /// <summary>The body as written (what is copied and edited).</summary>
    public string RawText { get; }

    public FfiMarkdownBlock[] Blocks { get; }

    public bool MentionsMe { get; }

    public static ChatBodyPlan Build(string body, bool deleted, bool markdownEnabled, bool isGroup, FfiMentionCandidate[] candidates)
    {
        if (deleted)
            return new ChatBodyPlan(body, [], body, false);
        var parsed = ValberaFfiMethods.ParseMessageMarkdown(body, isGroup, candidates);
        return markdownEnabled
            ? new ChatBodyPlan(body, parsed.Blocks, null, parsed.MentionsMe)
            : new ChatBodyPlan(body, [], RenderPlain(body, isGroup, candidates), parsed.MentionsMe);
    }

    /// <summary>The body as plain text, each mention written as the name it points to.</summary>
    public static string RenderPlain(string body, bool isGroup, FfiMentionCandidate[] candidates) =>
        ValberaFfiMethods.RenderMentionsPlain(body, isGroup, candidates);

    /// <summary>The stored body with its mentions written back as the user typed them, for editing.</summary>
    public static string ExpandForEdit(string body, bool isGroup, FfiMentionCandidate[] candidates) =>
        ValberaFfiMethods.ExpandMentionsForEdit(body, isGroup, candidates);

    public static string MentionDisplayText(FfiInlineSpan.MentionSpan mention) => "@" + mention.Display;

    /// <summary>
    /// Whether one of the unreadCount newest messages, written by someone else and not deleted,
    /// mentions the user. first: the page holds the newest message first.
    /// </summary>
    public static bool HasUnreadMention(bool first, uint unreadCount, IReadOnlyList<Message> messages, FfiMentionCandidate[] candidates)
    {
        var count = (int)Math.Min(unreadCount, (uint)messages.Count);
        var unread = first ? messages.Take(count) : messages.Skip(messages.Count - count);
        return unread.Any(m => !m.FromMe && !m.Deleted
            && ValberaFfiMethods.ParseMessageMarkdown(m.Body, true, candidates).MentionsMe);
    }

    /// <summary>The text when the body is one run of plain text, so a light text block shows it.</summary>
    public string? TryGetSinglePlainText()
    {
        if (plainText is not null)
            return plainText;
        if (Blocks is [FfiMarkdownBlock.Paragraph paragraph] && paragraph.Spans.All(s => s is FfiInlineSpan.TextSpan))
            return string.Concat(paragraph.Spans.Select(s => ((FfiInlineSpan.TextSpan)s).Text));
        return null;
    }

    /// <summary>Code blocks stand alone; the blocks between them are kept together, in order.</summary>
    public static IReadOnlyList<MarkdownRenderSegment> SegmentBlocks(FfiMarkdownBlock[] blocks)
    {
        var segments = new List<MarkdownRenderSegment>();
        var run = new List<FfiMarkdownBlock>();
        foreach (var block in blocks)
        {
            if (block is FfiMarkdownBlock.CodeBlock code)
            {
                if (run.Count > 0)
                {
                    segments.Add(new MarkdownRenderSegment.RichTextSegment(run.ToArray()));
                    run.Clear();
                }
                segments.Add(new MarkdownRenderSegment.CodeBlockSegment(code.Lang, code.Code));
            }
            else
            {
                run.Add(block);
            }
        }
        if (run.Count > 0)
            segments.Add(new MarkdownRenderSegment.RichTextSegment(run.ToArray()));
        return segments;
    }

    /// <summary>Whether the two plans show the same thing, so a row need not be redrawn.</summary>
    public bool SameAs(ChatBodyPlan? other) =>
        other is not null
        && (ReferenceEquals(this, other)
            || (plainText == other.plainText && MentionsMe == other.MentionsMe
                && Blocks.Length == other.Blocks.Length
                && Blocks.Zip(other.Blocks).All(pair => SameBlock(pair.First, pair.Second))));

    private static bool SameBlock(FfiMarkdownBlock a, FfiMarkdownBlock b) => (a, b) switch
    {
        (FfiMarkdownBlock.Paragraph x, FfiMarkdownBlock.Paragraph y) => x.Spans.SequenceEqual(y.Spans),
        (FfiMarkdownBlock.Blockquote x, FfiMarkdownBlock.Blockquote y) => x.Spans.SequenceEqual(y.Spans),
        (FfiMarkdownBlock.BulletItem x, FfiMarkdownBlock.BulletItem y) => x.Spans.SequenceEqual(y.Spans),
        (FfiMarkdownBlock.OrderedItem x, FfiMarkdownBlock.OrderedItem y) => x.Number == y.Number && x.Spans.SequenceEqual(y.Spans),
        _ => a.Equals(b),
    };
}

using System.Collections.Generic;

namespace Valbera;

/// <summary>
/// What a notice shows about a conversation.
///
/// Kept off the wire and out of the core: it is the text Windows displays,
/// nothing that has to agree between the two sides. The title is who or
/// what the conversation is; IsGroup tells a group from a single contact.
/// </summary>
internal sealed record ConversationInfo(string Title, bool IsGroup);

/// <summary>
/// A conversation's newest message, for the group notice's body.
/// </summary>
internal sealed record NewestMessage(string Sender, string Text);

/// <summary>
/// One notice to post: the tag it is posted and withdrawn by, everything it
/// shows, and the conversation whose window it waits for. Windowless notices
/// hold no window, so they pass null.
/// </summary>
internal sealed record PlannedPost(
    string Tag,
    string? ConversationId,
    string Title,
    string Body
);

/// <summary>
/// One notice to acknowledge: the conversation its delivery was recorded
/// for, and the message identifiers whose publication it covered.
/// </summary>
internal sealed record PlannedMark(string ConversationId, byte[] Covers);

/// <summary>
/// Everything one pass decided: what to post, what to take down, and what to
/// acknowledge. Marks carry the message identifiers each window
/// covered, which is the acknowledgement's entire argument.
/// </summary>
internal sealed record NoticePlan(
    IReadOnlyList<PlannedPost> Posts,
    IReadOnlyList<string> Withdraw,
    IReadOnlyList<PlannedMark> Marks
);

using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The sentences the conversation screen shows, kept apart from the screen itself.
/// </summary>
internal static class ChatWording
{
    // Whose fault, in the sentence itself, so neither side reads it as an accusation against
    // themselves.

    /// <summary>The other side's app is too old: they need to update.</summary>
    internal const string TheirAppIsOlderAndCantSet =
        "Their app is older and can't set up this conversation. Ask them to update.";

    /// <summary>This app is too old: the other side's is newer.</summary>
    internal const string YourAppIsOlderThanTheirsAnd =
        "Your app is older than theirs and can't set up this conversation. Update it.";

    /// <summary>Nobody is at fault yet: the preparation just has not finished.</summary>
    internal const string SettingUpMessagesWaitUntilYouAre =
        "Setting up. Messages wait until you are both online.";

    /// <summary>Shown on a device that may be a copy of another one using the same key.</summary>
    internal const string ThisDeviceMayBeACopyOf =
        "This device may be a copy of another one that uses the same key, so it can't send until that is sorted out.";

    /// <summary>The other half: another copy of this device kept the key.</summary>
    internal const string AnotherCopyOfThisDeviceKeptThe =
        "Another copy of this device kept the key, so this one can't send. Link it again as a new device.";

    /// <summary>A write that was given away: it reached nobody.</summary>
    internal const string NotDelivered = "Not delivered";

    /// <summary>The note on a message that was sent again in its place.</summary>
    internal const string SentAgain = "Sent again";

    // How a partial history reads.

    /// <summary>Earlier messages were not brought to this device.</summary>
    internal const string EarlierMessagesArentShownOnThisDevice =
        "Earlier messages aren't shown on this device.";

    // Why there is no one to write to.

    /// <summary>The other side is no longer a contact.</summary>
    internal const string NoLongerAContact = "No longer a contact";

    // A message arriving within this margin after the previous one is ordinary delivery lag;
    // sixty seconds keeps slow clocks and syncing from reading as late arrivals.
    /// <summary>Hover text for a message later than the one before it.</summary>
    internal const string ArrivedLaterHelp =
        "This message was sent earlier while offline and synced later.";

    /// <summary>Beyond this, a received message counts as having arrived later.</summary>
    internal const ulong LateArrivalThresholdMs = 60_000;

    public const string ShowHidden = "Show";

    public const string HideAgain = "Hide";

    /// <param name="formattedTime">The message's time as shown (e.g. "14:32").</param>
    public static string ArrivedLater(string formattedTime) => $"Sent {formattedTime} · arrived later";

    /// <summary>
    /// Whether a message counts as arriving later: its time is more than
    /// <see cref="LateArrivalThresholdMs"/> behind the message displayed above it. Pending, not
    /// sent and untimed messages never count.
    /// </summary>
    public static bool IsLateArrival(
        ulong messageTimeMs, ulong? previousTimeMs, bool pending = false, bool notSent = false) =>
        !pending
        && !notSent
        && messageTimeMs > 0
        && previousTimeMs is { } prev
        && prev > messageTimeMs
        && prev - messageTimeMs > LateArrivalThresholdMs;

    /// <summary>
    /// The time shown under a message and whether it carries the late-arrival mark. Untimed is never
    /// late: a zero time shows nothing and marks nothing.
    /// </summary>
    public static (string Time, bool LateArrival) TimeDisplay(
        ulong messageTimeMs, ulong? previousTimeMs, bool pending = false, bool notSent = false)
    {
        // Time returns an empty string only for a zero time, so this is the untimed case.
        var time = Time(messageTimeMs);
        if (time.Length == 0) return ("", false);
        // The same zero check runs again inside IsLateArrival; it has no effect here, since
        // untimed returned above.
        var late = IsLateArrival(messageTimeMs, previousTimeMs, pending, notSent);
        return (late ? ArrivedLater(time) : time, late);
    }

    /// <summary>
    /// The comparison time for the rendering after <paramref name="entry"/>: its own
    /// single timed message, else whatever was comparable before.
    /// </summary>
    public static ulong? NextDisplayedTimeMs(ulong? previousTimeMs, TimelineEntry entry)
        => entry.Count == 1 && entry.First.Time > 0 ? entry.First.Time : previousTimeMs;

    /// <summary>
    /// The calm line shown near the composer when this conversation is not ready, naming whoever
    /// is holding it back. Null when it is ready, or for a group.
    /// </summary>
    public static string? SetupNote(Conversation conversation)
    {
        // A group is decided before the contact checks, so a group never shows the contact notes.
        if (conversation.IsGroup) return null;

        // The contact checks come before Ready, so a removed or ignored contact is named even when
        // the conversation is otherwise ready.
        if (conversation.ContactRemoved) return NoLongerAContact;
        if (conversation.ContactIgnored) return "You ignore this contact";

        if (conversation.Ready) return null;
        return conversation.PeerVersion switch
        {
            PeerVersion.Older => TheirAppIsOlderAndCantSet,
            PeerVersion.Newer => YourAppIsOlderThanTheirsAnd,
            _ => SettingUpMessagesWaitUntilYouAre,
        };
    }

    /// <summary>
    /// The calm line shown in place of the composer, saying why this conversation is
    /// read-only and what - if anything - will end it. Null when it can be written in.
    /// </summary>
    public static string? ReadOnlyExplanation(Conversation conversation) =>
        conversation.DeviceCopy switch
        {
            DeviceCopy.Asked => ThisDeviceMayBeACopyOf,
            DeviceCopy.Replaced => AnotherCopyOfThisDeviceKeptThe,
            _ when conversation.IsGroup => GroupWording.ReadOnlyExplanation(conversation),
            _ when conversation.ContactRemoved =>
                $"{conversation.Title} is no longer a contact. You can still read this conversation, but you can't write in it. To talk again, one of you needs to send the other a new invite.",
            _ when conversation.ContactIgnored =>
                $"You ignore {conversation.Title}, so you can't write in this conversation. Their messages are hidden. Stop ignoring them to write again.",
            _ => null,
        };

    /// <summary>
    /// The quiet note shown at the start of a partial history when no earlier message
    /// is displayed. Null when not partial, or when earlier messages are displayed.
    /// </summary>
    public static string? PartialHistoryNote(Conversation conversation, bool hasEarlier) =>
        !conversation.HistoryPartial || hasEarlier ? null : EarlierMessagesArentShownOnThisDevice;

    /// <summary>
    /// Whether a hover-bar reaction toward a message can be pressed. Never in a read-only
    /// conversation; within a writable one, toward an unhidden message, or toward a
    /// reaction of one's own.
    /// </summary>
    public static bool CanPressReaction(bool canWrite, bool messageHidden, bool mine) =>
        canWrite && (!messageHidden || mine);

    /// <summary>
    /// Accepted fresh reaction emoji: nonblank with no control characters
    /// (newlines included), trimmed, at most <paramref name="maxBytes"/> UTF-8 bytes.
    /// Null means reject. <paramref name="maxBytes"/> comes from the core's typed constant.
    /// </summary>
    public static string? NormalizeReactionEmoji(string? raw, uint maxBytes)
    {
        if (string.IsNullOrWhiteSpace(raw)) return null;
        // Control characters are checked on the raw text before trimming, so "👍\n" is rejected
        // rather than trimmed down to a valid emoji.
        foreach (var ch in raw)
            if (char.IsControl(ch)) return null;
        var trimmed = raw.Trim();
        // The bound is on UTF-8 bytes, not chars: "👍" is two chars but four bytes.
        return System.Text.Encoding.UTF8.GetByteCount(trimmed) <= maxBytes ? trimmed : null;
    }

    /// <summary>
    /// Over-long input that only a fresh emoji would submit. Empty and plain
    /// whitespace are not.
    /// </summary>
    public static bool IsReactionTooLong(string? raw, uint maxBytes) =>
        !string.IsNullOrWhiteSpace(raw)
        && System.Text.Encoding.UTF8.GetByteCount(raw.Trim()) > maxBytes;

    /// <summary>
    /// Same test as NormalizeReactionEmoji, so a press is offered only for text that would also be
    /// accepted.
    /// </summary>
    public static bool CanReact(bool canWrite, string? emoji, uint maxBytes) =>
        canWrite && NormalizeReactionEmoji(emoji, maxBytes) is not null;

    /// <param name="ownUserId">
    /// This install's own user id, the fallback for "You" when the conversation carries
    /// no self row. Null keeps the contact lookup's old behavior.
    /// </param>
    public static string ReactorName(string userId, Conversation conversation,
        IEnumerable<Contact> contacts, string? ownUserId)
    {
        // The conversation's own member list comes first: it marks this device's own
        // entry as "me".
        var member = conversation.Members.FirstOrDefault(m => m.UserId == userId);
        // A member with a blank name falls through to the own-id and contact lookups rather than
        // showing blank.
        if (member is not null)
        {
            if (member.IsMe) return "You";
            if (!string.IsNullOrWhiteSpace(member.Name)) return member.Name!;
        }
        // Ordinal comparison: ids are matched exactly, never by culture or case.
        if (ownUserId is not null && string.Equals(userId, ownUserId, StringComparison.Ordinal))
            return "You";
        var contact = contacts.FirstOrDefault(c => c.Id == userId);
        if (contact is not null && !string.IsNullOrWhiteSpace(contact.Name)) return contact.Name!;
        // Nothing human to show. A raw id can be long enough to run into the count on the
        // button itself, so it gets shortened.
        return userId.Length > 8 ? userId[..8] : userId;
    }

    /// <summary>
    /// Who reacted, in the order given (never sorted), each id resolved by the caller.
    /// Empty ids contribute no entry.
    /// </summary>
    public static IReadOnlyList<string> ReactorNames(
        Reaction reaction, Func<string, string> resolveName)
    {
        if (reaction.UserIds.Length == 0) return Array.Empty<string>();
        var names = new List<string>(reaction.UserIds.Length);
        foreach (var id in reaction.UserIds)
        {
            // Empty ids are skipped, so the list can be shorter than UserIds and may be empty even
            // when UserIds is not.
            if (string.IsNullOrEmpty(id)) continue;
            names.Add(resolveName(id));
        }
        return names;
    }

    /// <summary>
    /// The hover tooltip for one reaction tally. Empty when there are no names.
    /// "A, B" up to the cap, otherwise the first <paramref name="maxShown"/> names
    /// and "and N others".
    /// </summary>
    public static string FormatReactorTooltip(IReadOnlyList<string> names, int maxShown = 8)
    {
        if (names.Count == 0) return "";
        if (names.Count <= maxShown) return string.Join(", ", names);
        var first = string.Join(", ", names.Take(maxShown));
        // For example, 10 names with the cap at 8 reads "A, B, C, D, E, F, G, H, and 2 others".
        var rest = names.Count - maxShown;
        return $"{first}, and {rest} {(rest == 1 ? "other" : "others")}";
    }

    /// <summary>
    /// The count is passed in separately and is not taken from the names, which can be fewer.
    /// </summary>
    public static string ReactionAccessibleName(
        string emoji, int count, IReadOnlyList<string> names, bool mine)
    {
        var who = FormatReactorTooltip(names, 8);
        // With no names, only the emoji and count are read out.
        var core = who.Length > 0 ? $"{emoji}, {count}: {who}." : $"{emoji}, {count}.";
        return mine
            ? core + " You reacted. Press to take it back."
            : core + " Press to react the same.";
    }

    /// <summary>
    /// Every condition must hold; any non-null DeviceCopy blocks writing, not only the two states
    /// worded in ReadOnlyExplanation.
    /// </summary>
    public static bool CanWrite(Conversation conversation) =>
        conversation.Standing == Standing.Member &&
        !conversation.ContactRemoved &&
        !conversation.ContactIgnored &&
        conversation.DeviceCopy is null &&
        !conversation.Stranded;

    /// <summary>
    /// Whether the composer text is worth submitting: nonblank, and within the UTF-8 bound the
    /// core enforces at send. The bound is the core's typed constant, never a hand-copied byte count.
    /// </summary>
    public static bool CanSend(string text, uint maxBytes)
    {
        // Measured on the same line breaks the core counts (CRLF is one).
        var normalized = ComposerInput.NormalizeLineEndings(text);
        // The whitespace and byte checks both run on the normalized text, so "\r\n" counts as one
        // byte, not two.
        return !string.IsNullOrWhiteSpace(normalized)
            && System.Text.Encoding.UTF8.GetByteCount(normalized) <= maxBytes;
    }

    /// <summary>
    /// The name comes only from the conversation's members; a missing member or a null name shows
    /// as "Unknown".
    /// </summary>
    public static string Author(Message message, Conversation conversation) =>
        // A message of your own shows as "You", not the device's own user name.
        message.FromMe
            ? "You"
            : conversation.Members.FirstOrDefault(m => m.UserId == message.Author)?.Name
                ?? "Unknown";

    public static string Time(ulong unixMilliseconds)
    {
        // Zero means untimed and shows nothing; TimeDisplay and its callers rely on this empty
        // string.
        if (unixMilliseconds == 0) return "";
        var time = DateTimeOffset.FromUnixTimeMilliseconds((long)unixMilliseconds).LocalDateTime;
        // "t" is the short time pattern of the current culture, so the wording follows the user's
        // locale.
        return time.ToString("t");
    }

    /// <summary>The label on the row of hidden messages from an ignored user.</summary>
    public static string HiddenLabel(int count) =>
        count != 1 ? $"{count} hidden messages: ignored user" : "hidden: ignored user";

    /// <summary>The show-hidden control is named for what it resurfaces.</summary>
    public static string ShowHiddenName(string author, int count) =>
        count != 1
            ? $"Show the {count} hidden messages from {author}"
            : $"Show the hidden message from {author}";

    /// <summary>
    /// Order matters: a pending or not-sent message shows that state even if it also carries
    /// NotCarried, and the sent-again case must come before the plain not-delivered one.
    /// </summary>
    public static string Delivery(Message message) =>
        message switch
        {
            { Pending: true } => "Waiting to be sent",
            { NotSent: true } => "Not sent",
            { NotCarried: { SentAgainAs: not null } } => $"{NotDelivered} · {SentAgain}",
            { NotCarried: not null } => NotDelivered,
            _ => "",
        };

    /// <remarks>
    /// Offered only where a new write could still happen: the conversation is
    /// writable, the message is not deleted, and it was not delivered nor sent again yet.
    /// </remarks>
    public static bool CanSendAgain(Message message, bool canWrite) =>
        canWrite && !message.Deleted && message.NotCarried is { SentAgainAs: null };
}

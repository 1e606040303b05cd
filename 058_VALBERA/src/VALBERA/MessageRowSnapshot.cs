/*
 * Turns each chat timeline entry into an immutable set of display values and compares two such
 * sets to tell whether a row's rendering would change. From walks the session's timeline in order
 * and calls FromEntry for each entry, carrying the previously displayed sent time forward through
 * ChatWording.NextDisplayedTimeMs so that time labels can be deduplicated. FromEntry takes text,
 * delivery and receipt markers, reactions and action flags from the entry's first message and the
 * session. SameAs compares every derived field, the body plan and the reactions, but not the Entry
 * or Message objects themselves.
 */
namespace Valbera;

/// One message row's UI-facing state. Snapshotted (`From`) when the timeline loads and changes.
internal sealed record MessageRowSnapshot(
TimelineEntry Entry, uniffi.valbera_ffi.Message Message, ChatBodyPlan BodyPlan,
string Key, string ConversationId, string ThemeKey, string EntrySignature,
string Author, string AuthorId, string Time, bool IsLateArrival, string HiddenLabel,
bool Edited, bool Deleted, bool Hidden, bool Placeholder, bool Revealed,
bool FromMe, bool MentionsMe,
string Delivery, bool DeliveryLost, string DeliveryGlyph,
string ReceiptText, string ReceiptGlyph, bool ReceiptIsRead,
IReadOnlyList<MessageReactionSnapshot> Reactions,
bool CanReact, bool CanChange, bool CanIgnore, bool CanResend, bool CanDismiss, bool CanSendAgain,
string IgnoreText, string ShowName, string SharedBy)
{
    /// <summary>
    /// Counts only reacting, ignoring, resending and dismissing; CanChange and CanSendAgain do not
    /// affect it, and FromEntry only sets CanChange when CanReact is already true.
    /// </summary>
    public bool HasActions => this.CanReact || this.CanIgnore || this.CanResend || this.CanDismiss;

    /// The stable key for a timeline row: "msg:<id>" for an ordinary message, "hidden:<first-id>" for a
    /// collapsed run.
    public static string KeyFor(TimelineEntry entry) =>
        entry.Collapsed ? "hidden:" + entry.First.Id : "msg:" + entry.First.Id;

    /// Snapshot every row of a timeline. Time dedup walks rows in display order, carrying the previous displayed
    /// message's sent time forward.
    public static List<MessageRowSnapshot> From(ChatSession session, string themeKey)
    {
        IReadOnlyList<TimelineEntry> entries = session.Timeline;
        var rows = new List<MessageRowSnapshot>(entries.Count);
        // Null before the first row, so the first entry is formatted with no earlier time to
        // compare against.
        ulong? previousTimeMs = null;
        foreach (TimelineEntry entry in entries)
        {
            rows.Add(FromEntry(session, entry, themeKey, previousTimeMs));
            // Updated after the row is built, so each row sees only the times of the rows before
            // it; NextDisplayedTimeMs decides whether this entry moves the carried time.
            previousTimeMs = ChatWording.NextDisplayedTimeMs(previousTimeMs, entry);
        }
        return rows;
    }

    /// Snapshot one entry. `previousTimeMs` is the previous displayed message's sent-time, or `null` when there is none.
    public static MessageRowSnapshot FromEntry(ChatSession session, TimelineEntry entry, string themeKey, ulong? previousTimeMs = null)
    {
        // Every per-message field below comes from the run's first message; the later messages of
        // a collapsed run only show up through Count and EntrySignature.
        uniffi.valbera_ffi.Message message = entry.First;
        bool fromMe = message.FromMe;
        string author = ChatWording.Author(message, session.Conversation);

        string time;
        bool isLateArrival;
        // Only a single-message entry gets a time label and a late-arrival flag.
        if (entry.Count == 1)
        {
            (time, isLateArrival) = ChatWording.TimeDisplay(message.Time, previousTimeMs, message.Pending, message.NotSent);
        }
        else
        {
            // a group row shows no sent-time of its own
            time = "";
            isLateArrival = false;
        }
        string hiddenLabel = ChatWording.HiddenLabel(entry.Count);

        // A deleted message is never shown as edited, even if its Edited flag is set.
        bool edited = message.Edited && !message.Deleted;
        ChatBodyPlan bodyPlan = session.BodyPlanFor(message);
        // The mention highlight is limited to other people's undeleted messages outside a
        // collapsed run.
        bool mentionsMe = !message.Deleted && !fromMe && !entry.Collapsed && bodyPlan.MentionsMe;

        string delivery = ChatWording.Delivery(message);
        // A not-carried message counts as lost only while SentAgainAs is null; once it has been
        // sent again it is no longer lost but still gets the glyph on the next line.
        bool deliveryLost = message.NotSent || (message.NotCarried is not null && message.NotCarried.SentAgainAs == null);
        // The not-sent or not-carried glyph wins over the pending one; a message in none of these
        // states gets an empty glyph.
        string deliveryGlyph = message.NotSent || message.NotCarried is not null ? "\uE7BA" : message.Pending ? "\uE916" : "";
        // Receipts apply only to your own undeleted messages that have been fully sent; a null
        // receipt gives empty receipt text and glyph and ReceiptIsRead false.
        Receipt? receipt = fromMe && !message.Deleted && !message.Pending && !message.NotSent ? Receipt.For(message) : null;

        // Reactions keep the message's order, which matters because ReactionsEqual compares them
        // by index.
        var reactions = new List<MessageReactionSnapshot>(message.Reactions.Length);
        foreach (uniffi.valbera_ffi.Reaction r in message.Reactions)
        {
            reactions.Add(MessageReactionSnapshot.From(session, message, r));
        }

        // Pending, unsent and deleted messages block reacting, changing and ignoring alike.
        bool canReactOrChange = !message.Pending && !message.NotSent && !message.Deleted;
        // Reacting also needs write access and an unhidden message.
        bool canReact = session.CanWrite && canReactOrChange && !message.Hidden;
        bool canChange = canReact && fromMe;
        // Ignoring does not depend on session.CanWrite.
        bool canIgnore = canReactOrChange && !fromMe && !entry.Collapsed;   // can't ignore your own or a run
        // Resending needs write access, while dismissing an unsent message does not.
        bool canResend = session.CanWrite && message.NotSent;
        bool canDismiss = message.NotSent;
        bool canSendAgain = ChatWording.CanSendAgain(message, session.CanWrite);
        string ignoreText = message.Hidden ? IgnoreWording.StopIgnoring(author) : IgnoreWording.Ignore(author);
        string showName = ChatWording.ShowHiddenName(author, entry.Count);
        string sharedBy = session.SharedByNote(message) ?? "";

        // For a run, the signature joins all ids, for example "a,b,c". Adding a message to the run
        // therefore changes the signature even though Key, built from the first id, stays the
        // same.
        string entrySignature = entry.Collapsed ? string.Join(",", entry.Messages.Select(m => m.Id)) : message.Id;

        return new MessageRowSnapshot(
            Entry: entry,
            Message: message,
            BodyPlan: bodyPlan,
            Key: KeyFor(entry),
            ConversationId: session.Conversation.Id,
            ThemeKey: themeKey,
            EntrySignature: entrySignature,
            Author: author,
            AuthorId: message.Author,
            Time: time,
            IsLateArrival: isLateArrival,
            HiddenLabel: hiddenLabel,
            Edited: edited,
            Deleted: message.Deleted,
            Hidden: message.Hidden,
            Placeholder: entry.Collapsed,
            Revealed: entry.Revealed,
            FromMe: fromMe,
            MentionsMe: mentionsMe,
            Delivery: delivery,
            DeliveryLost: deliveryLost,
            DeliveryGlyph: deliveryGlyph,
            ReceiptText: receipt?.Text ?? "",
            ReceiptGlyph: receipt?.Glyph ?? "",
            ReceiptIsRead: receipt?.Tick == Receipt.Mark.Read,
            Reactions: reactions,
            CanReact: canReact,
            CanChange: canChange,
            CanIgnore: canIgnore,
            CanResend: canResend,
            CanDismiss: canDismiss,
            CanSendAgain: canSendAgain,
            IgnoreText: ignoreText,
            ShowName: showName,
            SharedBy: sharedBy);
    }

    /// Whether the rendered row would be visually identical to `other`'s.
    public bool SameAs(MessageRowSnapshot other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Strings are compared ordinally. Entry and Message are left out, so a change to them that
        // alters none of these fields counts as the same row.
        return this.Edited == other.Edited
            && this.Deleted == other.Deleted
            && this.Hidden == other.Hidden
            && this.Placeholder == other.Placeholder
            && this.Revealed == other.Revealed
            && this.FromMe == other.FromMe
            && this.MentionsMe == other.MentionsMe
            && this.IsLateArrival == other.IsLateArrival
            && this.DeliveryLost == other.DeliveryLost
            && this.ReceiptIsRead == other.ReceiptIsRead
            && this.CanReact == other.CanReact
            && this.CanChange == other.CanChange
            && this.CanIgnore == other.CanIgnore
            && this.CanResend == other.CanResend
            && this.CanDismiss == other.CanDismiss
            && this.CanSendAgain == other.CanSendAgain
            && string.Equals(this.Key, other.Key, StringComparison.Ordinal)
            && string.Equals(this.ConversationId, other.ConversationId, StringComparison.Ordinal)
            && string.Equals(this.ThemeKey, other.ThemeKey, StringComparison.Ordinal)
            && string.Equals(this.EntrySignature, other.EntrySignature, StringComparison.Ordinal)
            && string.Equals(this.Author, other.Author, StringComparison.Ordinal)
            && string.Equals(this.AuthorId, other.AuthorId, StringComparison.Ordinal)
            && string.Equals(this.Time, other.Time, StringComparison.Ordinal)
            && string.Equals(this.HiddenLabel, other.HiddenLabel, StringComparison.Ordinal)
            && string.Equals(this.Delivery, other.Delivery, StringComparison.Ordinal)
            && string.Equals(this.DeliveryGlyph, other.DeliveryGlyph, StringComparison.Ordinal)
            && string.Equals(this.ReceiptText, other.ReceiptText, StringComparison.Ordinal)
            && string.Equals(this.ReceiptGlyph, other.ReceiptGlyph, StringComparison.Ordinal)
            && string.Equals(this.IgnoreText, other.IgnoreText, StringComparison.Ordinal)
            && string.Equals(this.ShowName, other.ShowName, StringComparison.Ordinal)
            && string.Equals(this.SharedBy, other.SharedBy, StringComparison.Ordinal)
            && this.BodyPlan.SameAs(other.BodyPlan)
            && ReactionsEqual(this.Reactions, other.Reactions);
    }

    private static bool ReactionsEqual(IReadOnlyList<MessageReactionSnapshot> a, IReadOnlyList<MessageReactionSnapshot> b)
    {
        // The comparison depends on order: the same reactions in a different order count as
        // different.
        if (a.Count != b.Count) return false;
        for (int i = 0; i < a.Count; i++)
        {
            if (!a[i].SameAs(b[i])) return false;
        }
        return true;
    }
}

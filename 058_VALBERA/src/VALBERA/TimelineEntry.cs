using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// One row of a conversation's timeline: a message, or a collapsed run of consecutive hidden
/// messages from one author (an ignored user). A hidden message the user revealed stands alone,
/// with the revealed copy in place of the hidden one.
/// </summary>
internal sealed record TimelineEntry(IReadOnlyList<Message> Messages, bool Collapsed, bool Revealed)
{
    public Message First => Messages[0];

    public int Count => Messages.Count;

    public static IReadOnlyList<TimelineEntry> Build(IReadOnlyList<Message> messages, IReadOnlyDictionary<string, Message> revealed)
    {
        var entries = new List<TimelineEntry>(messages.Count);
        List<Message>? run = null;
        foreach (var message in messages)
        {
            if (message.Hidden && !revealed.ContainsKey(message.Id))
            {
                // A run goes on while the hidden messages come from the same author.
                if (run is not null && run[0].Author != message.Author)
                {
                    entries.Add(new TimelineEntry(run, true, false));
                    run = null;
                }
                (run ??= new List<Message>()).Add(message);
                continue;
            }
            if (run is not null)
            {
                entries.Add(new TimelineEntry(run, true, false));
                run = null;
            }
            entries.Add(message.Hidden
                ? new TimelineEntry(new[] { revealed[message.Id] }, false, true)
                : new TimelineEntry(new[] { message }, false, false));
        }
        if (run is not null)
        {
            entries.Add(new TimelineEntry(run, true, false));
        }
        return entries;
    }
}

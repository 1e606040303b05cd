/*
 * Delays some changes in a contact's shown presence so brief drops and path downgrades do not
 * flicker, while comebacks and path upgrades show at once. For each contact it keeps the displayed
 * presence, a pending one, and the time the pending one may settle. Smooth decides what to show
 * for each new raw value. SmoothRows and SmoothLists feed row lists through it, rewrite each row's
 * status text, glyph and role, and prune contacts no longer listed. FlushDue promotes pending
 * values whose time has passed, and NextSettleDelay tells a caller how long until FlushDue next
 * has work.
 */
using System;
using System.Collections.Generic;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Holds back transient presence changes for sidebar contacts: coming online and
/// path upgrades show at once, while drops and path downgrades must persist past a
/// hold before they are displayed.
/// </summary>
internal sealed class SidebarPresenceSmoother
{
    public static readonly TimeSpan DefaultPathHold = TimeSpan.FromSeconds(2);
    public static readonly TimeSpan DefaultOfflineHold = TimeSpan.FromMilliseconds(1500);

    /// <summary>
    /// All timing reads this; a caller may pass its own clock, and otherwise UtcNow is used.
    /// </summary>
    private readonly Func<DateTimeOffset> clock;
    private readonly TimeSpan pathHold;
    private readonly TimeSpan offlineHold;
    /// <summary>
    /// Keyed by contact id. Entry is a class, so changes made through a looked-up entry persist
    /// without being written back.
    /// </summary>
    private readonly Dictionary<string, Entry> entries = new(StringComparer.Ordinal);

    public SidebarPresenceSmoother(
        Func<DateTimeOffset>? clock = null,
        TimeSpan? pathHold = null,
        TimeSpan? offlineHold = null)
    {
        this.clock = clock ?? (() => DateTimeOffset.UtcNow);
        this.pathHold = pathHold ?? DefaultPathHold;
        this.offlineHold = offlineHold ?? DefaultOfflineHold;
    }

    /// <summary>
    /// A contact seen for the first time is displayed as is. A raw value equal to the shown one
    /// cancels any pending change.
    /// </summary>
    public ContactPresence Smooth(string contactId, ContactPresence raw)
    {
        var now = clock();
        if (!entries.TryGetValue(contactId, out var entry))
        {
            entries[contactId] = new Entry(raw);
            return raw;
        }

        if (raw.SameAs(entry.Displayed))
        {
            entry.Pending = null;
            return entry.Displayed;
        }

        var hold = HoldDuration(entry.Displayed, raw);
        if (hold <= TimeSpan.Zero)
        {
            entry.Displayed = raw;
            entry.Pending = null;
            return raw;
        }

        // A further change on the same side of online/offline keeps the existing deadline instead
        // of restarting it, while the pending value tracks the latest raw one. For example, with a
        // 2 s path hold, downgrades at 0 s and 1 s both settle at 2 s. A flip of Online starts a
        // new hold below.
        if (entry.Pending is { } pending && pending.Online == raw.Online)
        {
            entry.Pending = raw;
            if (now >= entry.SettleAt)
            {
                entry.Displayed = raw;
                entry.Pending = null;
                return raw;
            }

            return entry.Displayed;
        }

        entry.Pending = raw;
        entry.SettleAt = now + hold;
        return entry.Displayed;
    }

    /// <summary>
    /// Smooths a single list; afterwards, contacts absent from it lose their state.
    /// </summary>
    public List<ChatRowData> SmoothRows(IReadOnlyList<ChatRowData> rows)
    {
        var activeIds = new HashSet<string>(StringComparer.Ordinal);
        var smoothedById = new Dictionary<string, ConnectionStatus>(StringComparer.Ordinal);
        var result = ApplySmoothedRows(rows, activeIds, smoothedById);
        PruneMissing(activeIds);
        return result;
    }

    /// <summary>
    /// Contacts are processed before chats, and smoothedById shares one smoothed status per contact
    /// across both lists. As a result, Smooth runs once per contact per pass and both lists show
    /// the same status. Entries for contacts in neither list are pruned.
    /// </summary>
    public SidebarLists SmoothLists(SidebarLists lists)
    {
        var activeIds = new HashSet<string>(StringComparer.Ordinal);
        var smoothedById = new Dictionary<string, ConnectionStatus>(StringComparer.Ordinal);
        var contacts = ApplySmoothedRows(lists.Contacts, activeIds, smoothedById);
        var chats = ApplySmoothedRows(lists.Chats, activeIds, smoothedById);
        PruneMissing(activeIds);
        return lists with { Chats = chats, Contacts = contacts };
    }

    private List<ChatRowData> ApplySmoothedRows(
        IReadOnlyList<ChatRowData> rows,
        HashSet<string> activeIds,
        Dictionary<string, ConnectionStatus> smoothedById)
    {
        var result = new List<ChatRowData>(rows.Count);
        for (var i = 0; i < rows.Count; i++)
        {
            var row = rows[i];
            // Only plain contact rows with a RawPresence are smoothed and counted as active.
            // Groups, former contacts and rows without presence pass through untouched, and their
            // ids are not kept.
            if (!row.IsGroup && !row.IsFormerContact && row.RawPresence is { } raw)
            {
                activeIds.Add(row.Id);
                if (!smoothedById.TryGetValue(row.Id, out var shown))
                {
                    shown = Smooth(row.Id, raw).ToStatus();
                    smoothedById[row.Id] = shown;
                }

                // A copy of the row is made only when the shown status differs from the row's.
                if (!string.Equals(row.Status, shown.Text, StringComparison.Ordinal)
                    || !string.Equals(row.Glyph, shown.Glyph, StringComparison.Ordinal)
                    || !string.Equals(row.StatusRole, shown.Role, StringComparison.Ordinal))
                {
                    row = row with { Status = shown.Text, Glyph = shown.Glyph, StatusRole = shown.Role };
                }
            }

            result.Add(row);
        }

        return result;
    }

    /// <summary>
    /// Each due entry drops its pending value, which is shown and returned only if it still differs
    /// from the displayed one. Returns an empty list when nothing is due.
    /// </summary>
    public List<(string ContactId, ContactPresence Presence)> FlushDue()
    {
        var now = clock();
        List<(string ContactId, ContactPresence Presence)>? flushed = null;
        foreach (var (contactId, entry) in entries)
        {
            if (entry.Pending is { } pending && now >= entry.SettleAt)
            {
                entry.Pending = null;
                if (!pending.SameAs(entry.Displayed))
                {
                    entry.Displayed = pending;
                    flushed ??= new List<(string ContactId, ContactPresence Presence)>();
                    flushed.Add((contactId, pending));
                }
            }
        }

        return flushed ?? new List<(string ContactId, ContactPresence Presence)>();
    }

    /// <summary>
    /// Returns the time until the earliest pending deadline, clamped to zero when already overdue,
    /// or null when nothing is pending. SettleAt is only considered for entries that have a pending
    /// value.
    /// </summary>
    public TimeSpan? NextSettleDelay()
    {
        var now = clock();
        DateTimeOffset? earliest = null;
        foreach (var entry in entries.Values)
        {
            if (entry.Pending.HasValue && (!earliest.HasValue || entry.SettleAt < earliest.Value))
            {
                earliest = entry.SettleAt;
            }
        }

        if (!earliest.HasValue)
        {
            return null;
        }

        var delay = earliest.Value - now;
        return delay > TimeSpan.Zero ? delay : TimeSpan.Zero;
    }

    /// <summary>
    /// Forgets all state, so every contact's next presence is shown at once.
    /// </summary>
    public void Clear() => entries.Clear();

    /// <summary>
    /// Ids are gathered first and removed after the loop, so the key collection is not modified
    /// while it is being enumerated. A pruned contact starts fresh on its next appearance.
    /// </summary>
    private void PruneMissing(HashSet<string> activeIds)
    {
        if (entries.Count == 0)
        {
            return;
        }

        List<string>? missing = null;
        foreach (var contactId in entries.Keys)
        {
            if (!activeIds.Contains(contactId))
            {
                missing ??= new List<string>();
                missing.Add(contactId);
            }
        }

        if (missing != null)
        {
            for (var i = 0; i < missing.Count; i++)
            {
                entries.Remove(missing[i]);
            }
        }
    }

    /// <summary>
    /// Picks how long raw must persist before it replaces displayed; zero means show now. Offline
    /// to online is immediate. Between online states, a path of equal or lower rank waits pathHold
    /// (for example Direct 2 to Relayed 1), while a higher rank such as SameNetwork 3 is immediate.
    /// Online to offline waits offlineHold only for a transient reason. Offline to offline is
    /// immediate only when the shown state had no reason and the new one is not transient;
    /// otherwise it waits offlineHold.
    /// </summary>
    private TimeSpan HoldDuration(ContactPresence displayed, ContactPresence raw)
    {
        if (!displayed.Online && raw.Online)
        {
            return TimeSpan.Zero;
        }

        if (displayed.Online && raw.Online)
        {
            return PathRank(raw.Path) <= PathRank(displayed.Path) ? pathHold : TimeSpan.Zero;
        }

        if (displayed.Online && !raw.Online)
        {
            return IsTransientOffline(raw.OfflineReason) ? offlineHold : TimeSpan.Zero;
        }

        if (displayed.OfflineReason is null && !IsTransientOffline(raw.OfflineReason))
        {
            return TimeSpan.Zero;
        }

        return offlineHold;
    }

    /// <summary>
    /// A missing reason counts as transient, as does the Trying kind.
    /// </summary>
    private static bool IsTransientOffline(OfflineReason? reason) =>
        reason is null || reason.Kind == OfflineKind.Trying;

    /// <summary>
    /// Higher is better; a null or unlisted path ranks 0.
    /// </summary>
    private static int PathRank(ConnectionPath? path) => path switch
    {
        ConnectionPath.SameNetwork => 3,
        ConnectionPath.Direct => 2,
        ConnectionPath.Relayed => 1,
        _ => 0,
    };

    /// <summary>
    /// SettleAt is meaningful only while Pending is set.
    /// </summary>
    private sealed class Entry
    {
        public ContactPresence Displayed;
        public ContactPresence? Pending;
        public DateTimeOffset SettleAt;

        public Entry(ContactPresence displayed)
        {
            Displayed = displayed;
        }
    }
}

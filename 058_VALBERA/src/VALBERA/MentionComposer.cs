/*
 * Ranks mention candidates against the text typed after "@", gives each a short unique lowercase
 * id token, and splices an accepted suggestion into the draft. BuildSuggestions normalizes and
 * deduplicates candidates, scores them with MatchRank, and takes short tokens from
 * UniqueHexPrefix. It then passes each token through an expander, which defaults to the FFI edit
 * expansion, to get the inserted text. MentionPickerState holds the open list and the selection,
 * and should see every draft or caret change through Update. AcceptAt and Dismiss record the
 * mention's start offset so that the next Update keeps the picker closed for that same mention.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>Mention query, ranking and edit helpers for the composer.</summary>
internal static class MentionComposer
{
    /// <summary>
    /// Caps BuildSuggestions output: after sorting, only the first eight ranked entries are
    /// expanded and returned.
    /// </summary>
    public const int MaxSuggestions = 8;

    /// <summary>
    /// Rank candidates in normalized form: others before yourself, then display-name prefix, display substring, then user id prefix.
    /// Ties sort by display label, then user id.
    /// </summary>
    public static IReadOnlyList<MentionSuggestion> BuildSuggestions(
        IReadOnlyList<FfiMentionCandidate> candidates,
        string query,
        Func<string, bool, FfiMentionCandidate[], string>? editExpander = null)
    {
        // Empty input returns the shared empty array, and the expander is never called.
        if (candidates.Count == 0)
        {
            return Array.Empty<MentionSuggestion>();
        }

        var normalized = new List<(string UserId, string DisplayName, bool IsMe)>(candidates.Count);
        // Ids are trimmed and lowercased before deduplication, so "AB12 " and "ab12" collide. The
        // first one seen wins, and a later duplicate's display name and IsMe are dropped. Ids that
        // are blank after trimming are skipped.
        var seen = new HashSet<string>(StringComparer.Ordinal);
        foreach (var candidate in candidates)
        {
            var userId = candidate.UserId.Trim().ToLowerInvariant();
            if (userId.Length == 0 || !seen.Add(userId))
            {
                continue;
            }

            normalized.Add((userId, candidate.DisplayName.Trim(), candidate.IsMe));
        }

        if (normalized.Count == 0)
        {
            return Array.Empty<MentionSuggestion>();
        }

        // Holds every normalized id, not only the matching ones, so a short token stays unique
        // across the whole member list.
        var allIds = new string[normalized.Count];
        for (var index = 0; index < normalized.Count; index++)
        {
            allIds[index] = normalized[index].UserId;
        }

        // The query is lowercased but not trimmed, so a trailing space in the query is part of the
        // match.
        var lowerQuery = query.ToLowerInvariant();
        var ranked = new List<(int Me, int Match, string SortKey, string UserId, string DisplayName, bool IsMe, string InsertToken)>();
        foreach (var entry in normalized)
        {
            var match = MatchRank(entry.DisplayName, entry.UserId, lowerQuery);
            if (match < 0)
            {
                continue;
            }

            var insertToken = UniqueHexPrefix(entry.UserId, allIds);
            // Candidates with no display name sort by their id instead.
            var sortKey = entry.DisplayName.Length > 0 ? entry.DisplayName.ToLowerInvariant() : entry.UserId;
            // Me is 0 for others and 1 for yourself, so the ascending sort puts your own entry
            // after every other match.
            ranked.Add((
                entry.IsMe ? 1 : 0,
                match,
                sortKey,
                entry.UserId,
                entry.DisplayName,
                entry.IsMe,
                insertToken));
        }

        if (ranked.Count == 0)
        {
            return Array.Empty<MentionSuggestion>();
        }

        // Sort keys in order: self flag, match rank, lowercased label, then user id, all compared
        // ordinally. Because ids are unique after deduplication, the order is fully determined.
        ranked.Sort((a, b) =>
        {
            var comparison = a.Me.CompareTo(b.Me);
            if (comparison != 0)
            {
                return comparison;
            }

            comparison = a.Match.CompareTo(b.Match);
            if (comparison != 0)
            {
                return comparison;
            }

            comparison = string.Compare(a.SortKey, b.SortKey, StringComparison.Ordinal);
            if (comparison != 0)
            {
                return comparison;
            }

            return string.Compare(a.UserId, b.UserId, StringComparison.Ordinal);
        });

        var take = Math.Min(ranked.Count, MaxSuggestions);
        // The expander gets the full normalized list, not only the ranked entries, so it resolves
        // a token against the same set the token was made unique in.
        var ffiCandidates = new FfiMentionCandidate[normalized.Count];
        for (var index = 0; index < normalized.Count; index++)
        {
            var entry = normalized[index];
            ffiCandidates[index] = new FfiMentionCandidate(entry.UserId, entry.DisplayName, entry.IsMe);
        }

        Func<string, bool, FfiMentionCandidate[], string> expand =
            editExpander ?? ValberaFfiMethods.ExpandMentionsForEdit;

        var result = new MentionSuggestion[take];
        for (var index = 0; index < take; index++)
        {
            var entry = ranked[index];
            // If the expanded text starts with '@', the rest becomes the inserted token. For
            // example, "@abcdef0123" gives "abcdef0123", while output without '@' falls back to
            // the short token. Both the short token and the chosen value go into the suggestion.
            var expanded = expand("@" + entry.InsertToken, true, ffiCandidates);
            var canonicalId = expanded.StartsWith('@') ? expanded[1..] : string.Empty;
            var insertToken = canonicalId.Length > 0 ? canonicalId : entry.InsertToken;
            result[index] = new MentionSuggestion(
                entry.UserId,
                entry.DisplayName,
                entry.InsertToken,
                entry.IsMe,
                insertToken);
        }

        return result;
    }

    public static MentionEditResult ApplySuggestion(
        string draft,
        FfiMentionQuery query,
        MentionSuggestion suggestion)
    {
        // Start is clamped to the draft, and end to the range from start to the draft length.
        // Out-of-range or inverted offsets from the query therefore can't make AsSpan throw.
        var start = (int)Math.Clamp(query.ReplaceStartUtf16, 0u, (uint)draft.Length);
        var end = (int)Math.Clamp(query.ReplaceEndUtf16, (uint)start, (uint)draft.Length);
        // A trailing space is added only when the character after the replaced range is not
        // already a space.
        var replacement = end < draft.Length && draft[end] == ' '
            ? "@" + suggestion.InsertToken
            : "@" + suggestion.InsertToken + " ";
        var updated = string.Concat(draft.AsSpan(0, start), replacement.AsSpan(), draft.AsSpan(end));
        // The caret lands after '@', the token and one space. With start 3 and an 8-character
        // token, that is 3+1+8+1 = 13. When an existing space was reused, this skips past that
        // space.
        var caret = start + 1 + suggestion.InsertToken.Length + 1;
        return new MentionEditResult(updated, Math.Min(caret, updated.Length));
    }

    /// <summary>Minimal lowercase hex prefix (≥8) unique among <paramref name="allUserIds"/>; full id when it is 8 chars or less.</summary>
    public static string UniqueHexPrefix(string userId, IReadOnlyList<string> allUserIds)
    {
        // Ids of eight characters or fewer are returned whole.
        if (userId.Length <= 8)
        {
            return userId;
        }

        // The prefix grows one character at a time from 8 until at most one listed id starts with
        // it. With ids "abcdef0123" and "abcdef0199", "abcdef01" matches both, so "abcdef012" is
        // returned.
        for (var length = 8; length <= userId.Length; length++)
        {
            var prefix = userId[..length];
            var matches = 0;
            for (var index = 0; index < allUserIds.Count; index++)
            {
                if (!allUserIds[index].StartsWith(prefix, StringComparison.Ordinal))
                {
                    continue;
                }

                matches++;
                // Counting stops at a second match, because that already rules out this length.
                if (matches > 1)
                {
                    break;
                }
            }

            if (matches <= 1)
            {
                return prefix;
            }
        }

        // Reached only when another listed id starts with the whole userId, such as a longer id or
        // a repeat. The full id is then returned.
        return userId;
    }

    /// <summary>
    /// Returns 0 for a display-name prefix, 1 for a display substring, 2 for a user-id prefix, and
    /// -1 to exclude. With query "an", "Anna" gets 0 and "Dana" gets 1.
    /// </summary>
    private static int MatchRank(string displayName, string normalizedUserId, string lowerNeedle)
    {
        if (lowerNeedle.Length == 0)
        {
            // An empty query matches everyone: named candidates rank 0 and unnamed ones rank 1.
            return displayName.Length > 0 ? 0 : 1;
        }

        var normalizedDisplay = displayName.ToLowerInvariant();
        if (normalizedDisplay.Length > 0 && normalizedDisplay.StartsWith(lowerNeedle, StringComparison.Ordinal))
        {
            return 0;
        }

        if (normalizedDisplay.Length > 0 && normalizedDisplay.Contains(lowerNeedle, StringComparison.Ordinal))
        {
            return 1;
        }

        if (normalizedUserId.StartsWith(lowerNeedle, StringComparison.Ordinal))
        {
            return 2;
        }

        return -1;
    }
}

// Transient, in-memory composer state.
internal sealed class MentionPickerState
{
    /// <summary>
    /// Remembers the start offset and exact query text the user closed. The same mention stays
    /// closed until its text changes.
    /// </summary>
    private uint? dismissedStart;
    private string? dismissedQuery;
    /// <summary>
    /// After an accept, remembers the start offset and the inserted token plus a space, so the
    /// finished mention does not reopen the picker.
    /// </summary>
    private uint? acceptedStart;
    private string? acceptedPrefix;

    public bool IsOpen => ActiveQuery is not null && Suggestions.Count > 0;

    public FfiMentionQuery? ActiveQuery { get; private set; }

    public IReadOnlyList<MentionSuggestion> Suggestions { get; private set; } = Array.Empty<MentionSuggestion>();

    public int SelectedIndex { get; private set; }

    public void Update(
        bool isGroup,
        bool canWrite,
        string draft,
        int selectionStart,
        int selectionLength,
        IReadOnlyList<FfiMentionCandidate> candidates)
    {
        // Not a group, read-only, a selected range, or no candidates: the picker closes and
        // forgets both dismiss and accept memory.
        if (!isGroup || !canWrite || selectionLength > 0 || candidates.Count == 0)
        {
            Close();
            ClearDismissed();
            ClearAccepted();
            return;
        }

        // A negative selectionStart becomes 0, and a value past the end becomes the draft length.
        var caret = (uint)Math.Clamp(selectionStart, 0, draft.Length);
        var extracted = ValberaFfiMethods.ExtractMentionQuery(draft, caret);
        if (extracted is null)
        {
            Close();
            ClearDismissed();
            ClearAccepted();
            return;
        }
        // While the query at the accepted start still begins with the accepted token, the picker
        // stays closed. Once it stops matching, the memory is cleared below.
        if (acceptedStart == extracted.ReplaceStartUtf16 &&
            acceptedPrefix is not null &&
            extracted.Query.StartsWith(acceptedPrefix, StringComparison.Ordinal))
        {
            Close();
            return;
        }

        ClearAccepted();

        // Exact match on both start and text. Typing one more character reopens the picker.
        if (dismissedStart == extracted.ReplaceStartUtf16 && dismissedQuery == extracted.Query)
        {
            Close();
            return;
        }

        ClearDismissed();
        var suggestions = MentionComposer.BuildSuggestions(candidates, extracted.Query);
        if (suggestions.Count == 0)
        {
            Close();
            return;
        }

        // The selected user id is captured before the list is replaced. If that user is still
        // present, the selection follows them; otherwise it resets to 0.
        var previousUserId = IsOpen && SelectedIndex >= 0 && SelectedIndex < Suggestions.Count
            ? Suggestions[SelectedIndex].UserId
            : null;
        ActiveQuery = extracted;
        Suggestions = suggestions;
        SelectedIndex = 0;
        if (previousUserId is not null)
        {
            for (var index = 0; index < suggestions.Count; index++)
            {
                if (suggestions[index].UserId != previousUserId)
                {
                    continue;
                }

                SelectedIndex = index;
                break;
            }
        }
    }

    public void MoveSelection(int delta)
    {
        if (!IsOpen)
        {
            return;
        }

        var count = Suggestions.Count;
        // The selection wraps in both directions, and IsOpen guarantees count > 0. With count 5,
        // index 0 and delta -1: ((-1 % 5) + 5) % 5 = 4.
        SelectedIndex = ((SelectedIndex + delta) % count + count) % count;
    }

    public void Dismiss()
    {
        // With no active query, Dismiss only closes the picker and records nothing.
        if (ActiveQuery is { } active)
        {
            dismissedStart = active.ReplaceStartUtf16;
            dismissedQuery = active.Query;
        }

        Close();
    }

    public MentionEditResult? AcceptSelected(string draft) =>
        AcceptAt(draft, SelectedIndex);

    public MentionEditResult? AcceptAt(string draft, int index)
    {
        // Returns null when the picker is closed or the index is outside the list, and leaves the
        // state unchanged.
        if (!IsOpen || ActiveQuery is not { } query || index < 0 || index >= Suggestions.Count)
        {
            return null;
        }

        var suggestion = Suggestions[index];
        // This local shadows the field of the same name, so the field is set through this after
        // Close.
        var acceptedStart = query.ReplaceStartUtf16;
        var result = MentionComposer.ApplySuggestion(draft, query, suggestion);
        Close();
        ClearDismissed();
        this.acceptedStart = acceptedStart;
        // Stored as the suggestion's token followed by a space. Update compares it against the
        // query text.
        acceptedPrefix = suggestion.InsertToken + " ";
        return result;
    }

    /// <summary>
    /// Clears the open list and both dismiss and accept memory.
    /// </summary>
    public void Reset()
    {
        Close();
        ClearDismissed();
        ClearAccepted();
    }

    /// <summary>
    /// Closing keeps the dismiss and accept memory; only the Clear helpers drop it.
    /// </summary>
    private void Close()
    {
        ActiveQuery = null;
        Suggestions = Array.Empty<MentionSuggestion>();
        SelectedIndex = 0;
    }

    private void ClearDismissed()
    {
        dismissedStart = null;
        dismissedQuery = null;
    }

    private void ClearAccepted()
    {
        acceptedStart = null;
        acceptedPrefix = null;
    }
}

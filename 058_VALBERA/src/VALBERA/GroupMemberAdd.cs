using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>What adding several contacts to a group came to, target by target.</summary>
internal sealed record AddMembersResult(
    IReadOnlyList<string> AddedIds,
    IReadOnlyList<string> RequestedIds,
    IReadOnlyList<string> FailedIds,
    string? Notice,
    string? Error,
    bool RefreshConversationOnError,
    bool WasBusy = false)
{
    /// <summary>Nothing was asked for.</summary>
    public static readonly AddMembersResult Empty = new([], [], [], null, null, false);
    /// <summary>Another group command was running, so nothing was tried.</summary>
    public static readonly AddMembersResult Busy = new([], [], [], null, null, false, true);

    /// <summary>At least one target was added or is waiting to be added.</summary>
    public bool SucceededAny => AddedIds.Count + RequestedIds.Count > 0;
    /// <summary>Something was tried and nothing failed.</summary>
    public bool AllSucceeded => SucceededAny && FailedIds.Count == 0;
}

/// <summary>Adds contacts to a group one by one and words the outcome.</summary>
internal static class GroupMemberAdd
{
    /// <summary>
    /// Runs <paramref name="add"/> for each target with the same history grants. A refused
    /// target does not stop the others; a cancel stops before the next target.
    /// </summary>
    public static async Task<AddMembersResult> RunAsync(
        IReadOnlyList<AddMemberTarget> targets,
        Func<string, bool, bool, bool, Task<AddToGroupOutcome>> add,
        bool shareHistory, bool shareBoardHistory, bool shareFilesHistory,
        CancellationToken cancellationToken)
    {
        var added = new List<AddMemberTarget>();
        var requested = new List<AddMemberTarget>();
        var failed = new List<(AddMemberTarget Target, string Reason)>();
        var refresh = false;
        foreach (var target in targets)
        {
            if (cancellationToken.IsCancellationRequested) break;
            try
            {
                var outcome = await add(target.ContactId, shareHistory, shareBoardHistory, shareFilesHistory);
                (outcome == AddToGroupOutcome.Added ? added : requested).Add(target);
            }
            catch (FfiException e)
            {
                failed.Add((target, ErrorText.For(e)));
                // As in ChatSession.Perform: these mean the membership may have changed underneath.
                refresh |= e is FfiException.NotAMember or FfiException.NotAContact
                    or FfiException.NotAnAdmin or FfiException.Ignored;
            }
        }
        var succeededAny = added.Count + requested.Count > 0;
        return new AddMembersResult(
            added.Select(t => t.ContactId).ToList(),
            requested.Select(t => t.ContactId).ToList(),
            failed.Select(f => f.Target.ContactId).ToList(),
            GroupWording.AddMembersNotice(added.Select(t => t.Name).ToList(), requested.Select(t => t.Name).ToList()),
            GroupWording.AddMembersFailure(failed.Select(f => (f.Target.Name, f.Reason)).ToList(), targets.Count, succeededAny),
            refresh);
    }

    /// <summary>
    /// Keeps selected only the targets that failed and are still candidates, so the user can try
    /// them again; added and requested ones drop out.
    /// </summary>
    public static void ApplyOutcome(ISet<string> selectedIds, AddMembersResult result, IEnumerable<string> candidateIds)
    {
        if (result.WasBusy) return;
        var candidates = candidateIds.ToHashSet(StringComparer.Ordinal);
        selectedIds.ExceptWith(result.AddedIds);
        selectedIds.ExceptWith(result.RequestedIds);
        selectedIds.IntersectWith(candidates);
    }
}

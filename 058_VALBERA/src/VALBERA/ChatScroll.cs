using System;
using System.Collections.Generic;

namespace Valbera;

/// <summary>Where a scroll plan puts the messages: the default is the newest end.</summary>
internal enum ScrollPlanMode
{
    End,
    /// <summary>A saved offset from the top (a conversation opened again).</summary>
    Offset,
    /// <summary>The same distance from the end as before (earlier history added above).</summary>
    FromEnd,
}

/// <summary>A conversation's place in its messages when it was left.</summary>
internal readonly record struct SavedScrollPosition(bool AtEnd, double Offset)
{
    public static SavedScrollPosition Create(bool atEnd, double offset) => new(atEnd, offset);
}

/// <summary>
/// A scroll the chat still has to make, and what its passes have seen so far. Value is the offset
/// (Offset) or the distance from the end (FromEnd).
/// </summary>
internal sealed record PendingScrollPlan(ScrollPlanMode Mode, double Value = 0)
{
    public int Attempts { get; init; }
    public bool HasApplied { get; init; }
    public double LastAppliedTarget { get; init; }
    public double PreApplyOffset { get; init; }
    public bool ReachedAppliedTarget { get; init; }

    /// <summary>The offset this plan asks for, within the scrollable height given.</summary>
    public double ResolveTarget(double scrollableHeight)
    {
        var height = Math.Max(0, scrollableHeight);
        return Mode switch
        {
            ScrollPlanMode.Offset => Math.Clamp(Value, 0, height),
            ScrollPlanMode.FromEnd => Math.Clamp(height - Value, 0, height),
            _ => height,
        };
    }

    /// <summary>The place the last accepted pass left; an end plan is always at the end.</summary>
    public SavedScrollPosition ToSavedPosition(double scrollableHeight, double tolerance) =>
        Mode == ScrollPlanMode.End
            ? SavedScrollPosition.Create(true, Math.Max(0, scrollableHeight))
            : SavedScrollPosition.Create(
                ChatScrollPlanner.IsAtEnd(scrollableHeight, LastAppliedTarget, tolerance),
                LastAppliedTarget);
}

/// <summary>
/// The places of the conversations left, newest saves kept: past the capacity the one saved
/// longest ago is dropped.
/// </summary>
internal sealed class ChatScrollHistory
{
    private readonly int capacity;
    private readonly Dictionary<string, LinkedListNode<(string Id, SavedScrollPosition Position)>> byId =
        new(StringComparer.Ordinal);
    private readonly LinkedList<(string Id, SavedScrollPosition Position)> order = new();

    public ChatScrollHistory(int capacity) => this.capacity = capacity;

    public void Save(string conversationId, SavedScrollPosition position)
    {
        Remove(conversationId);
        byId[conversationId] = order.AddLast((conversationId, position));
        if (order.Count > capacity && order.First is { } oldest)
        {
            byId.Remove(oldest.Value.Id);
            order.RemoveFirst();
        }
    }

    public bool TryGet(string conversationId, out SavedScrollPosition position)
    {
        if (byId.TryGetValue(conversationId, out var node))
        {
            position = node.Value.Position;
            return true;
        }
        position = default;
        return false;
    }

    public void Remove(string conversationId)
    {
        if (byId.Remove(conversationId, out var node)) order.Remove(node);
    }

    public void Clear()
    {
        byId.Clear();
        order.Clear();
    }
}

/// <summary>
/// The chat's scroll rules, as plain values: which plan a render asks for, whether a pass has
/// settled, and whether a view change is the reader's. ChatPanel owns only the WinUI wiring.
/// </summary>
internal static class ChatScrollPlanner
{
    /// <summary>At the end when the offset is within the tolerance of the scrollable height
    /// (a view with nothing to scroll is at its end).</summary>
    public static bool IsAtEnd(double scrollableHeight, double verticalOffset, double tolerance) =>
        verticalOffset >= scrollableHeight - tolerance;

    /// <summary>
    /// The plan a render asks for, from the geometry before it: the newest end when asked, a
    /// conversation opened again at its saved place (or its end), earlier history added above at
    /// the same distance from the end, and new rows followed while the reader is at the end. A
    /// pending plan goes on over a change; otherwise nothing moves the reader.
    /// </summary>
    public static PendingScrollPlan? PlanForRender(
        bool restoreScroll,
        SavedScrollPosition? saved,
        bool jumpToNewest,
        bool prependedEarlier,
        bool atEnd,
        bool changed,
        double scrollableHeight,
        double verticalOffset,
        PendingScrollPlan? pending)
    {
        if (jumpToNewest) return new PendingScrollPlan(ScrollPlanMode.End);
        if (restoreScroll)
            return saved is { AtEnd: false } place
                ? new PendingScrollPlan(ScrollPlanMode.Offset, place.Offset)
                : new PendingScrollPlan(ScrollPlanMode.End);
        if (prependedEarlier)
            return new PendingScrollPlan(ScrollPlanMode.FromEnd, Math.Max(0, scrollableHeight - verticalOffset));
        if (!changed) return null;
        if (pending is { } going) return going with { Attempts = 0 };
        return atEnd ? new PendingScrollPlan(ScrollPlanMode.End) : null;
    }

    /// <summary>
    /// The place kept when the reader leaves: where a pending plan was going, else where the
    /// view is.
    /// </summary>
    public static SavedScrollPosition CaptureForLeave(
        PendingScrollPlan? pending,
        double scrollableHeight,
        double verticalOffset,
        double tolerance)
    {
        if (pending is { Mode: ScrollPlanMode.End })
            return SavedScrollPosition.Create(true, Math.Max(0, scrollableHeight));
        var offset = pending?.ResolveTarget(scrollableHeight) ?? verticalOffset;
        return SavedScrollPosition.Create(IsAtEnd(scrollableHeight, offset, tolerance), offset);
    }

    /// <summary>
    /// Another pass is needed while there are rows and the viewport refused the target or did not
    /// reach it.
    /// </summary>
    public static bool NeedsSettleRetry(
        PendingScrollPlan plan,
        bool acceptedByViewport,
        bool hasRows,
        double scrollableHeight,
        double resolvedOffset,
        double target,
        double tolerance)
    {
        if (!hasRows) return false;
        if (!acceptedByViewport) return true;
        return !plan.ReachedAppliedTarget || Math.Abs(resolvedOffset - target) > tolerance;
    }

    /// <summary>
    /// The reader counts as at the end during a pass when the plan is an end plan, or when its
    /// target is at the end and this pass reached it (no retry needed, or the target was read back).
    /// </summary>
    public static bool ShouldMarkAtEndDuringApply(
        PendingScrollPlan plan,
        bool needsRetry,
        double scrollableHeight,
        double target,
        double tolerance)
    {
        if (plan.Mode == ScrollPlanMode.End) return true;
        return (!needsRetry || plan.ReachedAppliedTarget) && IsAtEnd(scrollableHeight, target, tolerance);
    }

    /// <summary>
    /// Whether a view change is the reader's to record (enter), whether it ends the pending plan
    /// (abort: the reader moved off both the plan's target and where the view was before the pass),
    /// and whether it shows the plan's target reached (recordReadTarget, even when not entered).
    /// Changes during a render or a pass, or with no chat shown, are not entered.
    /// </summary>
    public static (bool Enter, bool Abort, bool RecordReadTarget) EvaluateViewChanged(
        bool active,
        bool rendering,
        bool treeLoaded,
        bool applyingScroll,
        PendingScrollPlan? pendingScroll,
        double scrollableHeight,
        double verticalOffset,
        double tolerance)
    {
        var applied = pendingScroll is { HasApplied: true } plan ? plan : null;
        var onTarget = applied is not null
            && Math.Abs(verticalOffset - applied.LastAppliedTarget) <= tolerance;
        var recordReadTarget = onTarget && !applied!.ReachedAppliedTarget;
        var enter = active && treeLoaded && !rendering && !applyingScroll;
        var abort = enter && applied is not null && !onTarget
            && Math.Abs(verticalOffset - applied.PreApplyOffset) > tolerance;
        return (enter, abort, recordReadTarget);
    }
}

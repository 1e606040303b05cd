using uniffi.valbera_ffi;
using Valbera;
using Xunit;

namespace Valbera.WinUI.Tests;

/// <summary>The start bar's retries, the chat's scroll rules and the markdown switch.</summary>
public class StartAndScrollTests
{
    [Fact]
    public void StartRetry_takes_the_cores_own_restart_once_and_not_a_start_already_handled()
    {
        var retry = new StartRetry();
        var first = retry.Begin();
        retry.Succeeded(first);
        Assert.False(retry.OnStarted());

        retry.OnStartFailed(30);
        Assert.True(retry.RetryShown);
        Assert.True(retry.TryingAgain);
        Assert.True(retry.OnStarted());
        Assert.False(retry.RetryShown);
        Assert.False(retry.OnStarted());
    }

    [Fact]
    public void StartRetry_ignores_an_older_attempts_failure_and_stop_reports_a_begun_start()
    {
        var retry = new StartRetry();
        var old = retry.Begin();
        var newest = retry.Begin();
        retry.Threw(old);
        Assert.False(retry.RetryShown);
        retry.Threw(newest);
        Assert.True(retry.RetryShown);
        Assert.False(retry.TryingAgain);

        Assert.True(retry.Stop());
        Assert.False(retry.RetryShown);
        Assert.False(retry.Stop());
    }

    [Fact]
    public void A_conversation_opened_again_goes_back_to_its_saved_place()
    {
        var history = new ChatScrollHistory(128);
        history.Save("c1", ChatScrollPlanner.CaptureForLeave(null, 1000, 400, 2));
        Assert.True(history.TryGet("c1", out var saved));
        var plan = ChatScrollPlanner.PlanForRender(true, saved, false, false, false, true, 0, 0, null);
        Assert.Equal(ScrollPlanMode.Offset, plan!.Mode);
        Assert.Equal(400, plan.ResolveTarget(1000));
        // Less to scroll than before: the place is kept within the view.
        Assert.Equal(300, plan.ResolveTarget(300));
    }

    [Fact]
    public void Render_plans_follow_the_end_keep_the_place_over_earlier_history_and_leave_a_reader_alone()
    {
        Assert.Equal(ScrollPlanMode.End,
            ChatScrollPlanner.PlanForRender(true, null, false, false, false, false, 0, 0, null)!.Mode);
        Assert.Equal(ScrollPlanMode.End,
            ChatScrollPlanner.PlanForRender(false, null, false, false, true, true, 500, 500, null)!.Mode);
        Assert.Null(ChatScrollPlanner.PlanForRender(false, null, false, false, false, true, 500, 200, null));

        // 300 above the end before older messages came in: still 300 above the end after.
        var earlier = ChatScrollPlanner.PlanForRender(false, null, false, true, false, true, 500, 200, null)!;
        Assert.Equal(900, earlier.ResolveTarget(1200));
    }

    [Fact]
    public void Only_the_readers_scroll_away_from_a_plans_target_ends_the_plan()
    {
        var applied = new PendingScrollPlan(ScrollPlanMode.End)
        {
            HasApplied = true, LastAppliedTarget = 800, PreApplyOffset = 100, ReachedAppliedTarget = false,
        };
        var duringPass = ChatScrollPlanner.EvaluateViewChanged(true, false, true, true, applied, 800, 300, 2);
        Assert.False(duringPass.Enter);

        var reached = ChatScrollPlanner.EvaluateViewChanged(true, false, true, false, applied, 800, 799, 2);
        Assert.True(reached.RecordReadTarget);
        Assert.False(reached.Abort);

        var stale = ChatScrollPlanner.EvaluateViewChanged(true, false, true, false, applied, 800, 100, 2);
        Assert.False(stale.Abort);

        var away = ChatScrollPlanner.EvaluateViewChanged(true, false, true, false, applied, 800, 300, 2);
        Assert.True(away.Enter);
        Assert.True(away.Abort);
    }

    [Fact]
    public void A_pass_retries_until_the_viewport_takes_its_target()
    {
        var plan = new PendingScrollPlan(ScrollPlanMode.Offset, 400) { ReachedAppliedTarget = true };
        Assert.True(ChatScrollPlanner.NeedsSettleRetry(plan, false, true, 1000, 0, 400, 2));
        Assert.False(ChatScrollPlanner.NeedsSettleRetry(plan, true, true, 1000, 400, 400, 2));
        Assert.False(ChatScrollPlanner.NeedsSettleRetry(plan, false, false, 0, 0, 0, 2));
        Assert.False(ChatScrollPlanner.ShouldMarkAtEndDuringApply(plan, false, 1000, 400, 2));
        Assert.True(ChatScrollPlanner.ShouldMarkAtEndDuringApply(plan, false, 400, 400, 2));
    }

    [Fact]
    public void Scroll_history_drops_the_place_saved_longest_ago()
    {
        var history = new ChatScrollHistory(2);
        history.Save("a", SavedScrollPosition.Create(false, 1));
        history.Save("b", SavedScrollPosition.Create(false, 2));
        history.Save("a", SavedScrollPosition.Create(false, 3));
        history.Save("c", SavedScrollPosition.Create(true, 4));
        Assert.False(history.TryGet("b", out _));
        Assert.True(history.TryGet("a", out var a));
        Assert.Equal(3, a.Offset);
    }

    sealed class FakeMarkdown : IMarkdownSettingsControl
    {
        public bool Stored = true;
        public bool Refuse;
        public bool MarkdownRenderingEnabled() => Stored;
        public void SetMarkdownRenderingEnabled(bool enabled)
        {
            if (Refuse) throw new FfiException.NotAMember();
            Stored = enabled;
        }
    }

    [Fact]
    public void Markdown_switch_stores_through_the_core_and_keeps_the_stored_value_on_a_refusal()
    {
        var core = new FakeMarkdown();
        var model = new MarkdownSettingsModel(core);
        Assert.True(model.SetEnabled(false));
        Assert.False(model.Enabled);
        Assert.Null(model.Error);

        core.Refuse = true;
        Assert.False(model.SetEnabled(true));
        Assert.False(model.Enabled);
        Assert.NotNull(model.Error);
    }
}

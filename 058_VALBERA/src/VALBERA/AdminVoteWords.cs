using System.Linq;
using uniffi.valbera_ffi;
namespace Valbera
{
    /// <summary>
    /// What a vote on an admin says: what it's about, where it stands, and what this device can do about it.
    /// </summary>
    internal static class AdminVoteWords
    {
        /// <summary>The action, as a phrase that fits into "You approved ... ." and as a page title.</summary>
        public static string Subject(this AdminVote vote, string targetName) => vote.Kind switch
        {
            AdminVoteKind.Demotion => "making " + targetName + " a member again",
            _ => "removing " + targetName,
        };
        /// <summary>
        /// The same action as Subject, phrased as a command with a capital letter for use as a
        /// title.
        /// </summary>
        public static string Title(this AdminVote vote, string targetName) => vote.Kind switch
        {
            AdminVoteKind.Demotion => "Make " + targetName + " a member again",
            _ => "Remove " + targetName,
        };
        /// <summary>A key naming the change a vote is about.</summary>
        public static string Key(this AdminVote vote)
        => (vote.Kind == AdminVoteKind.Demotion ? "demotion-" : "removal-") + vote.TargetId;
        /// <summary>How far along it is, and what finishing it will do.</summary>
        public static string Progress(this AdminVote vote)
        {
            // Subtracting as long keeps the result signed, so more approvals than needed gives
            // zero or less, which reads "It can go ahead." With Needed 3 and Approvals 1, it shows
            // "1 of 3 admins have approved. 2 more admins have to approve."
            var needsMore = (long)vote.Needed - vote.Approvals;
            var counted = $"{vote.Approvals} of {vote.Needed} admins have approved.";
            return needsMore <= 0
                ? counted + " It can go ahead."
                : counted + " " + (needsMore == 1 ? "1 more admin has" : $"{needsMore} more admins have") + " to approve.";
        }
        /// <summary>Whose approval is still missing, which is what tells an admin whether to approve or ask again.</summary>
        public static string AwaitingNames(this AdminVote vote, System.Func<string, string> name)
        => vote.Approvals < vote.Needed && vote.Awaiting.Length > 0
            ? "Waiting for " + string.Join(", ", vote.Awaiting.Select(name)) + "."
            : null;
        /// <summary>Progress and, while it's still waiting on somebody, exactly whose approval that is.</summary>
        public static string Summary(this AdminVote vote, System.Func<string, string> name)
        => string.Join(" ", new[] { vote.Progress(), vote.AwaitingNames(name) }.OfType<string>());
        /// <summary>What this device can do about one vote right now, which is None when it can be neither approved nor carried out.</summary>
        public static VoteAction ActionFor(this AdminVote vote, string userId, bool isAdmin)
        {
            // Non-admins, and the admin the vote is about, can't act on it.
            if (!isAdmin || vote.TargetId == userId) return VoteAction.None;
            // Once there are enough approvals, the action is to carry the change out, even if this
            // device never approved.
            if (vote.Approvals >= vote.Needed)
                return vote.Kind == AdminVoteKind.Demotion ? VoteAction.Demote : VoteAction.Remove;
            // An admin who has already approved has nothing more to do until the vote has enough
            // approvals.
            return vote.ApprovedByMe ? VoteAction.None : VoteAction.Approve;
        }
    }
}

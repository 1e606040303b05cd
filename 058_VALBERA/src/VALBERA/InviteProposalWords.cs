using System.Linq;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The words that tell someone about an add-a-member request, written once so that the
/// window for it and the line in the chat say the same thing. A proposal can name more
/// than one person as a proposer. Asking again, or a second admin asking, only adds
/// their name.
/// </summary>
internal static class InviteProposalWords
{
    /// <summary>
    /// "Proposed by Maya and Jae." with the names from whichever proposers this PC
    /// knows, and "Proposed by Maya." when it knows one. There is always at least one.
    /// </summary>
    public static string ProposedByText(this GroupInviteProposal proposal, System.Func<string, string> name)
    {
        // When ProposerIds is empty the single ProposerId stands in, so there is always at least
        // one id to hand to the name lookup.
        var ids = proposal.ProposerIds.Length > 0 ? proposal.ProposerIds : [proposal.ProposerId];
        var names = ids.Select(name).ToList();
        // One name stands alone, two join with " and ", and three give "Maya, Jae and Sam", with
        // no comma before "and".
        var who = names.Count switch
        {
            0 => "",
            1 => names[0],
            var count => string.Join(", ", names.Take(count - 1)) + " and " + names[^1],
        };
        return "Proposed by " + who + ".";
    }

    /// <summary>
    /// Whether this PC may push the request through: only as an admin, and only for
    /// someone who is already among its contacts.
    /// </summary>
    public static bool CanApprove(this GroupInviteProposal proposal, bool isAdmin,
        System.Collections.Generic.IEnumerable<Contact> contacts)
        => isAdmin && contacts.Any(contact => contact.Id == proposal.UserId);

    /// <summary>
    /// The proposal row and its chat line are automation-invoked elements rather than
    /// accessible list rows, so their labels must carry the full meaning.
    /// </summary>
    public static string AccessibleSummary(this GroupInviteProposal proposal, string targetName,
        System.Func<string, string> name)
        => proposal.RequestedByMe
            ? targetName + ". " + proposal.ProposedByText(name) + " "
                + "Waiting to be added. They are added the next time your devices meet, unless the request ends first."
            : targetName + ". " + proposal.ProposedByText(name);
}

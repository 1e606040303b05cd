using System.Collections.Generic;
using System.Text.Json;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// A group page's re-poll signature: everything the page can show, written out as one string, so
/// the page rebuilds only when the signature differs from the one it last showed.
/// </summary>
internal static class GroupSignature
{
    public static string Of(Conversation conversation, IReadOnlyList<AdminVote> adminVotes,
        IReadOnlyList<GroupInviteProposal> inviteProposals, IReadOnlyList<Contact> contacts,
        string? notice, string? nameProblem, string? error, bool? pushEnabled,
        IReadOnlyList<GroupRelay> groupRelays, string? ownDisplayName) =>
        JsonSerializer.Serialize(new object?[]
        {
            conversation, adminVotes, inviteProposals, contacts, notice, nameProblem, error,
            pushEnabled, groupRelays, ownDisplayName,
        });
}

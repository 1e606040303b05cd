using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The relays a group is offered, as the group relays model uses them.</summary>
internal interface IGroupRelayControl
{
    IReadOnlyList<GroupRelay> GroupRelays(string conversationId);
    Task<IReadOnlyList<GroupRelayCandidate>> OfferableGroupRelays(string conversationId);
    Task OfferGroupRelay(string conversationId, string relay);
    Task WithdrawGroupRelay(string conversationId, string relay);
}

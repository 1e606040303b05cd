using System.Collections.Generic;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The live client behind the relay-share seam: the pending asks, the answer to one,
/// and the shared relays with their removal.
/// </summary>
internal sealed class ClientRelayShareControl : IRelayShareControl
{
    private readonly Client client;

    /// <summary>
    /// Every call goes straight to the client. This class adds no state, caching or checks.
    /// </summary>
    public ClientRelayShareControl(Client client) => this.client = client;

    public IReadOnlyList<RelayShareAsk> RelayShareAsks() => client.RelayShareAsks();
    public IReadOnlyList<SharedRelay> SharedRelays() => client.SharedRelays();
    public Task<bool> AnswerRelayShare(string relay, bool accept)
        => client.AnswerRelayShare(relay, accept);
    public bool RemoveSharedRelay(string relay) => client.RemoveSharedRelay(relay);
}

using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>Relays contacts share with this device and their requests to share one, as the model uses them.</summary>
internal interface IRelayShareControl
{
    IReadOnlyList<RelayShareAsk> RelayShareAsks();
    IReadOnlyList<SharedRelay> SharedRelays();
    Task<bool> AnswerRelayShare(string relay, bool accept);
    bool RemoveSharedRelay(string relay);
}

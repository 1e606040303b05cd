/*
 * Adapts a live Client to the relay-control interface: every call passes straight through, and the
 * held client is the only state.
 */
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// The live client behind the relay-control seam.
/// </summary>
internal sealed class ClientRelayControl : IRelayControl
{
    private readonly Client client;

    public ClientRelayControl(Client client) => this.client = client;

    public RelaySettings RelaySettings() => client.RelaySettings();
    public RelayStatus RelayStatus() => client.RelayStatus();
    public Task SetRelaySettings(RelaySettings settings) => client.SetRelaySettings(settings);
    /// <summary>
    /// Both flags reach the client unchanged; this class keeps nothing from them.
    /// </summary>
    public void SetRelayConditions(bool onMains, bool metered)
        => client.SetRelayConditions(onMains, metered);
}

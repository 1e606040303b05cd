using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>The core client's relay settings and status, as the serve-relay settings model uses them.</summary>
internal interface IRelayControl
{
    RelaySettings RelaySettings();
    RelayStatus RelayStatus();
    Task SetRelaySettings(RelaySettings settings);
    void SetRelayConditions(bool onMains, bool metered);
}

namespace Valbera;

/// <summary>
/// Where the relay conditions are read from: the power line and the network's cost. Changed may be
/// raised on any thread.
/// </summary>
internal interface IRelayConditionsSource
{
    event Action Changed;
    bool OnMains();
    bool Metered();
}

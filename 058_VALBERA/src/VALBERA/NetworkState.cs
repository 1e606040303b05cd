namespace Valbera;

/// <summary>A reading of the network.</summary>
/// <param name="Gateway">Where the gateway points - <c>null</c> where it points nowhere.</param>
/// <param name="Present">Whether there is a network to speak of at all.</param>
/// <param name="Signature">The part of the reading whose change a reconcile acts on.</param>
public sealed record NetworkState(string? Gateway, bool Present, string Signature);

using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// A contact's presence as the core reports it: online or not, the path when online, and why
/// not when offline.
/// </summary>
internal readonly record struct ContactPresence(bool Online, ConnectionPath? Path, OfflineReason? OfflineReason)
{
    /// <summary>The same presence: the same online flag, path and reason.</summary>
    public bool SameAs(ContactPresence other) =>
        Online == other.Online && Path == other.Path && Equals(OfflineReason, other.OfflineReason);

    /// <summary>The status line the sidebar shows for it.</summary>
    public ConnectionStatus ToStatus() => ConnectionStatus.For(Online, Path, OfflineReason!);
}

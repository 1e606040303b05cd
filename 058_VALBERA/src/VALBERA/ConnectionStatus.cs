/*
 * Maps a peer's connection state from the FFI layer into display text, an icon glyph and a style
 * role name. For branches on the online flag: online results depend only on the connection path,
 * while offline results share one glyph and role and take their text from OfflineLabel, which
 * picks wording by the reason's kind and, in one case, its known routes.
 */
using uniffi.valbera_ffi;

namespace Valbera;

internal sealed record ConnectionStatus(string Text, string Glyph, string Role)
{
    internal const string OfflineTryingToConnect = "Offline · trying to connect";
    internal const string OfflineYoureStayingOnARelayAnd = "Offline · you're staying on a relay and they have none. " +
                                                           "They can reach you through your relay, or from the same Wi-Fi.";
    internal const string OfflineCantReachRightNowTheirDevice = "Offline · can't reach right now. Their device may be off, " +
                                                                "or on a network we can't get through to.";

    public static ConnectionStatus For(bool online, ConnectionPath? path, OfflineReason? reason = null)
    {
        if (online)
        {
            // A null or unrecognised path while online falls back to plain "Online" with the
            // Verified role, and any reason passed is ignored.
            return path switch
            {
                ConnectionPath.SameNetwork => new ConnectionStatus("Online · same network", "\uE701", "PathSameNetwork"),
                ConnectionPath.Direct => new ConnectionStatus("Online · direct", "\uE774", "PathDirect"),
                ConnectionPath.Relayed => new ConnectionStatus("Online · via relay", "\uE753", "PathRelayed"),
                _ => new ConnectionStatus("Online", "\uE73E", "Verified"),
            };
        }

        return new ConnectionStatus(OfflineLabel(reason), "\uE711", "TextSecondary");
    }

    /// <summary>
    /// A null reason yields a null kind, which matches no case and ends in the plain "Offline"
    /// default.
    /// </summary>
    private static string OfflineLabel(OfflineReason? reason) => reason?.Kind switch
    {
        OfflineKind.Trying => OfflineTryingToConnect,
        OfflineKind.StayingRelayed => OfflineYoureStayingOnARelayAnd,
        OfflineKind.RelayNameUnreachable => OfflineCantReachRightNowTheirDevice,
        OfflineKind.Unreachable => OfflineCantReachRightNowTheirDevice,
        OfflineKind.NotOnThisNetwork =>
            // Say why, briefly, and offer the way through — but only while there is nothing to
            // dial.
            "Offline · can't reach from this network." +
            (reason!.Routes.Contains(KnownRoute.Relay) ? "" : " A relay would help."),
        _ => "Offline",
    };
}

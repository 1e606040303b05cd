using System;
using System.ComponentModel;

namespace VALBERA.UI.Models
{
    /// <summary>Contact presence, mirrors the Rust Liveness enum.</summary>
    public enum Liveness { Unknown, Offline, Online }

    /// <summary>Why the last probe of a contact failed, mirrors the Rust
    /// OfflineReason enum. Absent while online or unprobed.</summary>
    public enum OfflineReason
    {
        WrongKey,          // answered with another identity: re-add needed
        Unreachable,       // could not establish a connection
        SessionInterrupted, // connected, then lost mid-exchange
    }

    /// <summary>
    /// One contact, mirrors the Rust Contact struct. ContactCode stays null
    /// until the probe learns it; the row shows the channel identifier meanwhile.
    /// </summary>
    public sealed class Contact : INotifyPropertyChanged
    {
        public required string Name { get; set; }
        public required string ContactId { get; set; }
        public string? RelayListUrl { get; set; }
        public string? ContactCode { get; set; }
        public string? DiscoveryShortId { get; set; }
        public string? SafetyCode { get; set; }
        public uint DisplayIndex { get; set; }
        public uint TrustGeneration { get; set; }
        public uint BindingRevision { get; set; }
        // ContactState: 0=PendingYouAccepted, 1=PendingTheyAccepted,
        // 2=Active, 3=Successor (same-name re-add awaits acceptance).
        public int State { get; set; }
        public bool HasPhone { get; set; }
        public bool HasEmail { get; set; }
        public bool IsNearby { get; set; }
        public bool IsSelfContact { get; set; }

        private Liveness _liveness = Liveness.Unknown;
        public Liveness Liveness
        {
            get => _liveness;
            set
            {
                // These setters notify only on a real change. Plain auto-properties such as Name
                // and State never notify. Derived members such as Subtitle, Summary and
                // DisplayLabel raise no notification of their own.
                if (_liveness != value) { _liveness = value; Notify(nameof(Liveness)); }
            }
        }
        private OfflineReason? _offlineReason;
        public OfflineReason? OfflineReason
        {
            get => _offlineReason;
            set
            {
                if (_offlineReason != value)
                {
                    _offlineReason = value;
                    Notify(nameof(OfflineReason));
                }
            }
        }
        /// <summary>Transport currently carrying the live session, when known.</summary>
        private string? _connectionPath;
        public string? ConnectionPath
        {
            get => _connectionPath;
            set
            {
                if (_connectionPath != value)
                {
                    _connectionPath = value;
                    Notify(nameof(ConnectionPath));
                }
            }
        }
        /// <summary>Last presence timestamp seen locally, when known.</summary>
        public ulong? LastSeenTs { get; set; }
        public int? InviteExpiryWarningDays { get; set; }
        public DateTimeOffset? InviteExpiresAt { get; set; }
        private string? _copiedAppVersion;
        public string? CopiedAppVersion
        {
            get => _copiedAppVersion;
            // The CopiedAppVersion setters notify on every assignment, even when the value is
            // unchanged.
            set { _copiedAppVersion = value; Notify(nameof(CopiedAppVersion)); }
        }
        private bool _copiedAppVersionKnown;
        public bool CopiedAppVersionKnown
        {
            get => _copiedAppVersionKnown;
            set { _copiedAppVersionKnown = value; Notify(nameof(CopiedAppVersionKnown)); }
        }
        private ulong? _copiedAppVersionTs;
        public ulong? CopiedAppVersionTs
        {
            get => _copiedAppVersionTs;
            set { _copiedAppVersionTs = value; Notify(nameof(CopiedAppVersionTs)); }
        }
        /// <summary>A successor's name for this departed device, when learned.</summary>
        public string? SuccessorName { get; set; }
        public bool IntroducerGone { get; set; }
        public string? SubtitleOverride { get; set; }

        /// <summary>Channel identifier used until the contact code is learned.</summary>
        public string Subtitle =>
            IsNearby && State == 0
                ? "Found on your network"
                : SubtitleOverride
                  ?? (ContactCode
                      ?? (string.IsNullOrEmpty(ContactId) || ContactId.Length <= 12
                          ? ContactId
                          : ContactId[..12] + "…"));

        public static string? AppVersionDisplay(Contact contact) =>
            AppVersionDisplay(contact.CopiedAppVersion, contact.CopiedAppVersionKnown);

        /// <summary>Withheld versions have one fixed string.</summary>
        public static string? AppVersionDisplay(string? version, bool known) =>
            known
                ? string.IsNullOrWhiteSpace(version) ? null : "copied app: " + version
                : "copied app: hidden until verified";

        /// <summary>Single-line label for picker buttons and inline lists.
        /// The liveness segment is included only once the probe has answered,
        /// so untouched contacts read by name alone.</summary>
        public string DisplayLabel =>
            connectivity switch
            {
                "online" => $"{Name} (online)",
                "offline" => $"{Name} (offline)",
                _ => Name,
            };

        /// <summary>Multi-line tooltip for flyouts and overflow buttons: a
        /// word for the probe state, then a short form of the channel
        /// identifier so a name collision never leaves the player guessing.
        /// </summary>
        public string Summary
        {
            get
            {
                // Offline with no reason reads "Unreachable". Unknown liveness reads "Not probed
                // yet" whatever the reason holds.
                var state = (Liveness, OfflineReason) switch
                {
                    (Liveness.Online, _) => "Online",
                    (Liveness.Offline, global::VALBERA.UI.Models.OfflineReason.WrongKey) => "Different device using this name",
                    (Liveness.Offline, global::VALBERA.UI.Models.OfflineReason.Unreachable) => "Couldn't reach them",
                    (Liveness.Offline, global::VALBERA.UI.Models.OfflineReason.SessionInterrupted) => "Connection interrupted",
                    (Liveness.Offline, _) => "Unreachable",
                    _ => "Not probed yet",
                };
                return $"{state} · {Subtitle}";
            }
        }

        // Probe state with a safe default. Computed rather than stored so
        // every member change is automatically visible to listeners.
        public string connectivity =>
            Liveness switch
            {
                Liveness.Online => "online",
                Liveness.Offline => "offline",
                _ => "unknown",
            };

        public event PropertyChangedEventHandler? PropertyChanged;
        private void Notify(string name)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}

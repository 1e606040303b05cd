using System.Collections.Generic;
using System.ComponentModel;

namespace VALBERA.UI.Models
{
    /// <summary>Conversation role, mirrors the Rust ConversationRole enum.</summary>
    public enum ConversationRole { Private, Shared }

    /// <summary>
    /// One member of a conversation, mirrors the Rust MemberInfo struct, so
    /// every screen reads the core's roster as-is.
    ///
    /// Display-name precedence: name (local group members) → pending invite
    /// (details page, invitees added but not yet accepted) → contact name
    /// from the Favorites book by user id →
    /// "Device " + first 8 characters of user id (unverified name, never a
    /// blank row).
    ///  - added_by: user id of the inviting member (always a member).
    ///  - is_self: the row is me (not removable).
    ///  - removable: whether the local user may remove that id.
    /// </summary>
    public sealed class Member
    {
        public required string UserId { get; set; }
        public string? Name { get; set; }
        public PendingInvite? PendingInvite { get; set; }
        public bool IsSelf { get; set; }
        public bool Removable { get; set; }
        public ulong AddedAt { get; set; }
        public string? AddedBy { get; set; }
        public string? InviterSafetyCode { get; set; }

        /// <summary>Inviter name with the same fallback chain as display.</summary>
        public string? AddedByName => AddedBy is { } id ? Id.InviterName(id) : null;

        /// <summary>Row text, following the display-name precedence.</summary>
        public string DisplayName => this.Resolve().Name;

        /// <summary>Display ordinal of the row, as resolved.</summary>
        public uint DisplayLing => this.Resolve().Ling;
    }

    public sealed class PendingInvite
    {
        public string? RelayListUrl { get; set; }
        public string? ContactCode { get; set; }
        public string? DiscoveryShortId { get; set; }
        public string? SafetyCode { get; set; }
        public uint DisplayIndex { get; set; }
        public uint BindingRevision { get; set; }
        /// <summary>
        /// Eight lowercase hex digits, zero-padded: 255 gives "000000ff".
        /// </summary>
        public string ShortId => DisplayIndex.ToString("x8");
    }

    /// <summary>
    /// One conversation on the main list, mirrors the Rust Summary struct
    /// plus the probe's connectivity field. 1:1 chats are the degenerate
    /// case: one other member, no board.
    /// </summary>
    public sealed class Conversation : INotifyPropertyChanged
    {
        public required string ConversationId { get; set; }
        public required string Name { get; set; }
        /// <summary>
        /// The list can be replaced or mutated without any change notification.
        /// </summary>
        public List<Member> Members { get; set; } = new();

        /// <summary>Owner first, then ascending user id.</summary>
        public string MemberSummary => Density.MemberSummary(Members);
        public string? ResolvedName { get; set; }
        public ConversationProjectionHealth ProjectionHealth { get; set; }
        public int State { get; set; }
        public ConversationRole Role { get; set; }
        public uint MessageCount { get; set; }
        public string? FinishReason { get; set; }
        public List<ConversationWarning> Warnings { get; set; } = new();

        public uint TopJotLing { get; set; }

        /// <summary>
        /// The title the home board shows this row on its first line: the
        /// resolved name, else the backend summary's name.
        /// </summary>
        public string Title => ResolvedName ?? Name;

        private string _preview = "";
        public string Preview
        {
            get => _preview;
            // Preview and UpdatedTs notify on every set. Title, MemberSummary and AccessibleName
            // are derived and raise nothing themselves.
            set { _preview = value; Notify(nameof(Preview)); }
        }

        private ulong _updatedTs;
        public ulong UpdatedTs
        {
            get => _updatedTs;
            set { _updatedTs = value; Notify(nameof(UpdatedTs)); }
        }

        /// <summary>
        /// The list needs an accessible name naming title, preview, and
        /// engagement.
        /// </summary>
        public string AccessibleName =>
            $"{Title}: {Preview}, {Density.EngagementLine(this)}";

        private void Notify(string name)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        public event PropertyChangedEventHandler? PropertyChanged;
    }
}

/*
 * Events the core reports to the app, each a nested record deriving from Event, so consumers
 * dispatch on them with type patterns. Most carry identifiers plus a small payload. Some, such as
 * ServersChanged, MoveSettled, UpdateNeeded, DeviceRemoved, Started and the relay-list signals,
 * carry no fields at all. For those, the receiver has to fetch the current state itself.
 */
namespace uniffi.valbera_ffi
{
    /// <summary>
    /// Record equality compares the runtime type as well as the fields. A BoardChanged and a
    /// ConversationChanged with the same id therefore never compare equal.
    /// </summary>
    internal record Event
    {
        public record ConversationChanged(string ConversationId) : Event;

        public record BoardChanged(string ConversationId) : Event;

        public record MembershipChanged(string ConversationId) : Event;

        public record DeviceCopyChanged(string ConversationId) : Event;

        /// <summary>
        /// Consumers read Outcome to tell a still-pending add request from the other outcomes.
        /// </summary>
        public record AddRequestEnded(string ConversationId, string UserId, AddRequestOutcome Outcome) : Event;

        public record ChangeDropped(string ConversationId, DroppedChange Change, DropReason Reason) : Event;

        public record JoinFailed(string ConversationId, string UserId) : Event;

        public record PeerConnected(string ContactId) : Event;

        public record PeerDisconnected(string ContactId) : Event;

        public record ConnectionPathChanged(string ContactId, ConnectionPath Path) : Event;

        public record FoundThroughDirectory(string ContactId) : Event;

        public record OfflineReasonChanged(string ContactId, OfflineReason Reason) : Event;

        public record PortMappingChanged(PortMappingState State) : Event;

        public record ServersChanged : Event;

        public record DiscoveryCodeRefreshed(string ContactId) : Event;

        public record DiscoveryRepairFailed(string ContactId) : Event;

        public record DiscoveryRecovered(string ContactId) : Event;

        public record InviteAccepted(Contact Contact) : Event;

        public record Error(string Message) : Event;

        public record MessageRefused(string ConversationId, string UserId, string DeviceId, RefusalReason Reason) : Event;

        public record MembershipChangeRefused(string ConversationId, string UserId, string DeviceId, RefusalReason Reason) : Event;

        public record MessageUnreadable(string ConversationId, UnreadableReason Reason, uint Count) : Event;

        /// <summary>
        /// Path is nullable, so a link request may arrive without any known connection path.
        /// </summary>
        public record LinkRequested(string Name, string Code, ConnectionPath? Path) : Event;

        public record LinkEnded(LinkResult Result) : Event;

        public record ContactLinkedDevice(string ConversationId, string UserId) : Event;

        public record MoveSettled : Event;

        public record UnknownDeviceCertificate(string DeviceId) : Event;

        public record GoneDeviceConnected(string DeviceId) : Event;

        public record UpdateNeeded : Event;

        public record DeviceRemoved : Event;

        public record DeviceDeclaredGone(string DeviceId) : Event;

        public record ContactIntroducerGone(string ContactId) : Event;

        public record ContactSuccessorFound(string OldId, string SuccessorId) : Event;

        /// <summary>
        /// A null RetryInSeconds is a valid value and is carried through as it is.
        /// </summary>
        public record StartFailed(uint? RetryInSeconds) : Event;

        public record Started : Event;

        public record RelayChanged(RelayStatus Status) : Event;

        public record RelayShareAsked(string ContactId, string Relay) : Event;

        public record RelayShareGranted(string ContactId) : Event;

        public record AnnouncedRelaysChanged : Event;

        public record SharedRelaysChanged : Event;

        public record LiveSessionStateChanged(LiveSessionInfo Session) : Event;

        public record LiveMessageReceived(LiveMessage Message) : Event;

        /// <summary>
        /// The generated equality compares the Participants array by reference. Two events with
        /// identical participant lists in different arrays are not equal.
        /// </summary>
        public record LiveParticipantsChanged(string ConversationId, LiveParticipant[] Participants) : Event;

        public record LiveSessionEnded(string ConversationId, LiveEndedReason Reason) : Event;

        public record SiblingLiveSessionChanged(string ConversationId) : Event;

        public record CallMediaStateChanged(FfiCallMediaState State) : Event;

        /// <summary>
        /// This carries only the conversation id, so the receiver reads the presence data itself.
        /// </summary>
        public record PresenceGossipChanged(string ConversationId) : Event;
    }
}

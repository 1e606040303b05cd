/*
 * Maps a two-valued call media kind to and from a 4-byte integer in a big-endian stream, and
 * defines an exception family whose nested subclasses each name one distinct failure. Read and
 * Write are inverses: Audio is stored as 1 and Video as 2. Any other integer read, or any other
 * enum value written, raises InternalException rather than falling back to a default.
 * AllocationSize reports the fixed byte count Write emits, so a buffer can be sized before
 * writing. Most exception variants carry no data, some carry a uint, a string, a LinkFailure or a
 * string array, and the uint and string variants also fold their value into Message as
 * "@name=value".
 */
using System;

namespace uniffi.valbera_ffi {
    
    /// <summary>
    /// The converter keeps no state between calls, so the one shared INSTANCE can serve every read
    /// and write.
    /// </summary>
    class FfiConverterTypeFfiCallMediaKind: FfiConverterRustBuffer<FfiCallMediaKind> {
        public static FfiConverterTypeFfiCallMediaKind INSTANCE = new FfiConverterTypeFfiCallMediaKind();

        public override FfiCallMediaKind Read(BigEndianStream stream) {
            // This consumes exactly four bytes from the stream before the value is checked. The
            // numbering starts at 1, so 2 becomes Video, while 0 or 3 falls to the default branch
            // and throws with the bad number in the text.
            var value = stream.ReadInt();
            switch (value) {
                case 1:
                return FfiCallMediaKind.Audio;
                case 2:
                return FfiCallMediaKind.Video;
                default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiCallMediaKind.Read()", value));
            }
        }

        /// <summary>
        /// This returns the same 4 for every value because Write always emits exactly one WriteInt.
        /// It must stay equal to what Write produces, or a buffer sized from it would be too small.
        /// </summary>
        public override int AllocationSize(FfiCallMediaKind value) {
            return 4;
        }

        public override void Write(FfiCallMediaKind value, BigEndianStream stream) {
            // The numbers here must match Read's cases exactly, so that Video writes 2 and reads
            // back as Video. An int cast to the enum outside its two members reaches the default
            // branch and throws without writing anything.
            switch (value) {
                case FfiCallMediaKind.Audio:
                stream.WriteInt(1);
                break;
                case FfiCallMediaKind.Video:
                stream.WriteInt(2);
                break;
                default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeFfiCallMediaKind.Write()", value));
            }
        }
    }
    
    /// <summary>
    /// Both constructors are private, and C# lets nested classes reach them, so only the variants
    /// declared inside this class can derive from it. Code can catch FfiException to handle any
    /// variant, or catch one nested type to handle a single case.
    /// </summary>
    class FfiException: UniffiException {
        // Each variant is a nested class
        public class NoIdentity: FfiException {
            
            /// <summary>
            /// Variants built with the parameterless base constructor carry no fields and get the
            /// default exception Message. The nested type is the only thing that tells these
            /// failures apart, so handlers should test the type and not the text.
            /// </summary>
            public NoIdentity() : base() { 
            }
        }
        public class IdentityExists: FfiException {
            
            public IdentityExists() : base() { 
            }
        }
        public class KeysMissing: FfiException {
            
            public KeysMissing() : base() { 
            }
        }
        public class UnreadableSave: FfiException {
            
            public UnreadableSave() : base() { 
            }
        }
        public class SavedByNewerVersion: FfiException {
            
            public SavedByNewerVersion() : base() { 
            }
        }
        public class DataInUse: FfiException {
            
            public DataInUse() : base() { 
            }
        }
        public class InviteExpired: FfiException {
            
            public InviteExpired() : base() { 
            }
        }
        public class InviteOnlyOnHomeNetwork: FfiException {
            
            public InviteOnlyOnHomeNetwork() : base() { 
            }
        }
        public class InviterUnreachable: FfiException {
            
            public InviterUnreachable() : base() { 
            }
        }
        public class MovingToNewPhone: FfiException {
            
            public MovingToNewPhone() : base() { 
            }
        }
        public class NotMainDevice: FfiException {
            
            public NotMainDevice() : base() { 
            }
        }
        public class UnknownDevice: FfiException {
            
            public UnknownDevice() : base() { 
            }
        }
        public class ThisDevice: FfiException {
            
            public ThisDevice() : base() { 
            }
        }
        public class NoLinkRequest: FfiException {
            
            public NoLinkRequest() : base() { 
            }
        }
        public class LinkInProgress: FfiException {
            
            public LinkInProgress() : base() { 
            }
        }
        public class UnknownContact: FfiException {
            
            public UnknownContact() : base() { 
            }
        }
        public class UnknownConversation: FfiException {
            
            public UnknownConversation() : base() { 
            }
        }
        public class UnknownMessage: FfiException {
            
            public UnknownMessage() : base() { 
            }
        }
        public class NotMessageAuthor: FfiException {
            
            public NotMessageAuthor() : base() { 
            }
        }
        public class NothingToSendAgain: FfiException {
            
            public NothingToSendAgain() : base() { 
            }
        }
        public class ConversationNotReady: FfiException {
            
            public ConversationNotReady() : base() { 
            }
        }
        public class NotReadyToSendAgain: FfiException {
            
            public NotReadyToSendAgain() : base() { 
            }
        }
        public class MessageTooLong: FfiException {
            public uint limit;
            public MessageTooLong(uint limit) : base("@limit=" + limit.ToString()) {
                this.limit = limit;
            }
        }
        public class EmojiTooLong: FfiException {
            public uint limit;
            /// <summary>
            /// This uses the same pattern as MessageTooLong but is a separate type, so a handler
            /// can tell the two limits apart by type alone.
            /// </summary>
            public EmojiTooLong(uint limit) : base("@limit=" + limit.ToString()) {
                this.limit = limit;
            }
        }
        public class UnknownBoardEntry: FfiException {
            
            public UnknownBoardEntry() : base() { 
            }
        }
        public class NotBoardAuthor: FfiException {
            
            public NotBoardAuthor() : base() { 
            }
        }
        public class BoardTitleTooLong: FfiException {
            public uint limit;
            /// <summary>
            /// The title and body limits are separate variants, each with its own limit field, so a
            /// caught exception shows which board field went over.
            /// </summary>
            public BoardTitleTooLong(uint limit) : base("@limit=" + limit.ToString()) {
                this.limit = limit;
            }
        }
        public class BoardBodyTooLong: FfiException {
            public uint limit;
            public BoardBodyTooLong(uint limit) : base("@limit=" + limit.ToString()) {
                this.limit = limit;
            }
        }
        public class NotAGroup: FfiException {
            
            public NotAGroup() : base() { 
            }
        }
        public class NotAMember: FfiException {
            
            public NotAMember() : base() { 
            }
        }
        public class StillAMember: FfiException {
            
            public StillAMember() : base() { 
            }
        }
        public class NotAContact: FfiException {
            
            public NotAContact() : base() { 
            }
        }
        public class Ignored: FfiException {
            
            public Ignored() : base() { 
            }
        }
        public class InviteFromIgnoredUser: FfiException {
            
            public InviteFromIgnoredUser() : base() { 
            }
        }
        public class InviteFromRetiredUser: FfiException {
            
            public InviteFromRetiredUser() : base() { 
            }
        }
        public class UserRetired: FfiException {
            
            public UserRetired() : base() { 
            }
        }
        public class IdentityRetired: FfiException {
            
            public IdentityRetired() : base() { 
            }
        }
        public class RecoveryWordsInvalid: FfiException {
            public uint position;
            public RecoveryWordsInvalid(uint position) : base("@position=" + position.ToString()) {
                this.position = position;
            }
        }
        public class RecoveryWordsNotThisIdentity: FfiException {
            
            public RecoveryWordsNotThisIdentity() : base() { 
            }
        }
        public class RecoveryInProgress: FfiException {
            
            public RecoveryInProgress() : base() { 
            }
        }
        public class ProfileChoiceStale: FfiException {
            
            public ProfileChoiceStale() : base() { 
            }
        }
        public class RecoveryWordsUnreadable: FfiException {
            
            public RecoveryWordsUnreadable() : base() { 
            }
        }
        public class RecoveryNeedsWords: FfiException {
            
            public RecoveryNeedsWords() : base() { 
            }
        }
        public class CannotIgnoreSelf: FfiException {
            
            public CannotIgnoreSelf() : base() { 
            }
        }
        public class UnknownUser: FfiException {
            
            public UnknownUser() : base() { 
            }
        }
        public class IgnoreListFull: FfiException {
            
            public IgnoreListFull() : base() { 
            }
        }
        public class NotAnAdmin: FfiException {
            
            public NotAnAdmin() : base() { 
            }
        }
        public class AlreadyAMember: FfiException {
            
            public AlreadyAMember() : base() { 
            }
        }
        public class UnknownMember: FfiException {
            
            public UnknownMember() : base() { 
            }
        }
        public class NotYetListed: FfiException {
            
            public NotYetListed() : base() { 
            }
        }
        public class ResendHeld: FfiException {
            
            public ResendHeld() : base() { 
            }
        }
        public class CannotRemoveYourself: FfiException {
            
            public CannotRemoveYourself() : base() { 
            }
        }
        public class NoSuchVote: FfiException {
            
            public NoSuchVote() : base() { 
            }
        }
        public class InvalidGroupName: FfiException {
            
            public InvalidGroupName() : base() { 
            }
        }
        public class InvalidDisplayName: FfiException {
            
            public InvalidDisplayName() : base() { 
            }
        }
        public class DeviceCopyUnanswered: FfiException {
            
            public DeviceCopyUnanswered() : base() { 
            }
        }
        public class ReaddCodeInvalid: FfiException {
            
            public ReaddCodeInvalid() : base() { 
            }
        }
        public class ReaddCodeEnded: FfiException {
            
            public ReaddCodeEnded() : base() { 
            }
        }
        public class ReaddCodeNotAMemberHere: FfiException {
            
            public ReaddCodeNotAMemberHere() : base() { 
            }
        }
        public class ReaddCodeCannotCommit: FfiException {
            
            public ReaddCodeCannotCommit() : base() { 
            }
        }
        public class ReaddCodeUserNotListed: FfiException {
            
            public ReaddCodeUserNotListed() : base() { 
            }
        }
        public class ReaddCodeDeviceNotInTheGroup: FfiException {
            
            public ReaddCodeDeviceNotInTheGroup() : base() { 
            }
        }
        public class ReaddCodeUserIgnored: FfiException {
            
            public ReaddCodeUserIgnored() : base() { 
            }
        }
        public class ReaddCodeNoAddress: FfiException {
            
            public ReaddCodeNoAddress() : base() { 
            }
        }
        public class NotStarted: FfiException {
            
            public NotStarted() : base() { 
            }
        }
        public class NotConnected: FfiException {
            
            public NotConnected() : base() { 
            }
        }
        public class Failed: FfiException {
            public string message;
            public Failed(string message) : base("@message=" + message) {
                this.message = message;
            }
        }
        /// <summary>
        /// Message says nothing of the failure. Read the failure field for the detail.
        /// </summary>
        public class LinkFailed: FfiException {
            public LinkFailure failure;
            /// <summary>
            /// No base constructor is named here, so the private parameterless FfiException
            /// constructor runs. Nothing from failure reaches Message.
            /// </summary>
            public LinkFailed(LinkFailure failure) { this.failure = failure; }
        }
        public class OldConversationsUnpaid: FfiException {
            public string[] conversations;
            /// <summary>
            /// The array reference is stored as passed, without copying, so later changes to the
            /// caller's array show through this field. A null argument is stored as null. None of
            /// the conversation entries are added to Message.
            /// </summary>
            public OldConversationsUnpaid(string[] conversations) { this.conversations = conversations; }
        }
        // Impossible to construct, see https://github.com/dotnet/runtime/issues/103576
        private FfiException() : base() {}
        // Impossible to construct, see https://github.com/dotnet/runtime/issues/103576
        private FfiException(string Message) : base(Message) {}
    }
}

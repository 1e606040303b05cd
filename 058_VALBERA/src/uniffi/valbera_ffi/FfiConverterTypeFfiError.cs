/*
 * Converts FfiException values to and from a tagged byte form. Each variant becomes a four-byte
 * integer tag from 1 to 69. The few variants that carry data add that data after the tag, encoded
 * by the matching nested converter. Read turns a tag back into a new exception object,
 * AllocationSize predicts how many bytes Write will emit, and Write emits the tag and then the
 * payload. The three switches must therefore list the same variants, with the same tags and
 * payloads, in the same order. Any tag or value outside the listed cases ends in an
 * InternalException, not a guessed variant.
 */
using System;
using System.Threading.Tasks.Sources;
using System.Runtime.CompilerServices;
namespace uniffi.valbera_ffi;

/// <summary>
/// Gets the Read, AllocationSize and Write contract from the buffer converter base for
/// FfiException. It also declares itself a CallStatusErrorHandler for the same type, so one object
/// can be passed wherever either role is expected. It keeps no per-call state, so one shared
/// instance can serve every call.
/// </summary>
internal class FfiConverterTypeFfiError: FfiConverterRustBuffer<FfiException>, CallStatusErrorHandler<FfiException> {
    /// <summary>
    /// Consumes one tag and then only the payload that tag implies, so the stream ends up just past
    /// this error and a caller can keep reading after it. The stream must already be at the start
    /// of an encoded error, because nothing here looks for a boundary.
    /// </summary>
    public override FfiException Read(BigEndianStream stream) {
        // The tag is read first and alone decides which variant, and which payload, follows.
        // AllocationSize counts it as four bytes.
        var value = stream.ReadInt();
        switch (value) {

        
            // Tags start at 1, not 0, so a zero tag reaches the default branch below. Payload-free
            // variants like this one consume nothing beyond the tag, and the new object has no
            // fields to fill.
            case 1: return new FfiException.NoIdentity(
                );
            
        
            case 2: return new FfiException.IdentityExists(
                );
            
        
            case 3: return new FfiException.KeysMissing(
                );
            
        
            case 4: return new FfiException.UnreadableSave(
                );
            
        
            case 5: return new FfiException.SavedByNewerVersion(
                );
            
        
            case 6: return new FfiException.DataInUse(
                );
            
        
            case 7: return new FfiException.InviteExpired(
                );
            
        
            case 8: return new FfiException.InviteOnlyOnHomeNetwork(
                );
            
        
            case 9: return new FfiException.InviterUnreachable(
                );
            
        
            case 10: return new FfiException.MovingToNewPhone(
                );
            
        
            case 11: return new FfiException.NotMainDevice(
                );
            
        
            case 12: return new FfiException.UnknownDevice(
                );
            
        
            case 13: return new FfiException.ThisDevice(
                );
            
        
            // LinkFailed is the first tag with a payload. Its failure value is decoded by the
            // LinkFailure converter straight from the same stream, so that converter's byte layout
            // becomes part of this one. If it reads too much or too little, every later read is
            // misaligned.
            case 14: return new FfiException.LinkFailed(
                    FfiConverterTypeLinkFailure.INSTANCE.Read(stream)
                );
            
        
            case 15: return new FfiException.NoLinkRequest(
                );
            
        
            case 16: return new FfiException.LinkInProgress(
                );
            
        
            case 17: return new FfiException.UnknownContact(
                );
            
        
            case 18: return new FfiException.UnknownConversation(
                );
            
        
            case 19: return new FfiException.UnknownMessage(
                );
            
        
            case 20: return new FfiException.NotMessageAuthor(
                );
            
        
            case 21: return new FfiException.NothingToSendAgain(
                );
            
        
            case 22: return new FfiException.ConversationNotReady(
                );
            
        
            case 23: return new FfiException.NotReadyToSendAgain(
                );
            
        
            // The size-limit variants carry one number, decoded by the UInt32 converter. Write
            // fills it from the limit field, so tag 24 followed by that number rebuilds a
            // MessageTooLong with the same limit.
            case 24: return new FfiException.MessageTooLong(
                    FfiConverterUInt32.INSTANCE.Read(stream)
                );
            
        
            // Same layout as tag 24: the tag, then one UInt32 taken from and restored to the limit
            // field of EmojiTooLong.
            case 25: return new FfiException.EmojiTooLong(
                    FfiConverterUInt32.INSTANCE.Read(stream)
                );
            
        
            case 26: return new FfiException.UnknownBoardEntry(
                );
            
        
            case 27: return new FfiException.NotBoardAuthor(
                );
            
        
            // Tags 28 and 29 repeat the single-UInt32 layout for the board title and board body
            // variants, each through its limit field.
            case 28: return new FfiException.BoardTitleTooLong(
                    FfiConverterUInt32.INSTANCE.Read(stream)
                );
            
        
            case 29: return new FfiException.BoardBodyTooLong(
                    FfiConverterUInt32.INSTANCE.Read(stream)
                );
            
        
            case 30: return new FfiException.NotAGroup(
                );
            
        
            case 31: return new FfiException.NotAMember(
                );
            
        
            case 32: return new FfiException.StillAMember(
                );
            
        
            case 33: return new FfiException.NotAContact(
                );
            
        
            case 34: return new FfiException.Ignored(
                );
            
        
            case 35: return new FfiException.InviteFromIgnoredUser(
                );
            
        
            case 36: return new FfiException.InviteFromRetiredUser(
                );
            
        
            case 37: return new FfiException.UserRetired(
                );
            
        
            case 38: return new FfiException.IdentityRetired(
                );
            
        
            // Tag 39 uses the same UInt32 payload, but Write fills it from the position field
            // rather than from a limit.
            case 39: return new FfiException.RecoveryWordsInvalid(
                    FfiConverterUInt32.INSTANCE.Read(stream)
                );
            
        
            case 40: return new FfiException.RecoveryWordsNotThisIdentity(
                );
            
        
            case 41: return new FfiException.RecoveryInProgress(
                );
            
        
            case 42: return new FfiException.ProfileChoiceStale(
                );
            
        
            // Tag 43 carries a sequence of strings, decoded as a whole by the sequence converter.
            // The count and the framing of each string are handled there, not in this switch.
            case 43: return new FfiException.OldConversationsUnpaid(
                    FfiConverterSequenceString.INSTANCE.Read(stream)
                );
            
        
            case 44: return new FfiException.RecoveryWordsUnreadable(
                );
            
        
            case 45: return new FfiException.RecoveryNeedsWords(
                );
            
        
            case 46: return new FfiException.CannotIgnoreSelf(
                );
            
        
            case 47: return new FfiException.UnknownUser(
                );
            
        
            case 48: return new FfiException.IgnoreListFull(
                );
            
        
            case 49: return new FfiException.NotAnAdmin(
                );
            
        
            case 50: return new FfiException.AlreadyAMember(
                );
            
        
            case 51: return new FfiException.UnknownMember(
                );
            
        
            case 52: return new FfiException.NotYetListed(
                );
            
        
            case 53: return new FfiException.ResendHeld(
                );
            
        
            case 54: return new FfiException.CannotRemoveYourself(
                );
            
        
            case 55: return new FfiException.NoSuchVote(
                );
            
        
            case 56: return new FfiException.InvalidGroupName(
                );
            
        
            case 57: return new FfiException.InvalidDisplayName(
                );
            
        
            case 58: return new FfiException.DeviceCopyUnanswered(
                );
            
        
            // Tags 59 to 66 form a run of ReaddCode variants, and all of them are payload-free, so
            // each consumes only its tag.
            case 59: return new FfiException.ReaddCodeInvalid(
                );
            
        
            case 60: return new FfiException.ReaddCodeEnded(
                );
            
        
            case 61: return new FfiException.ReaddCodeNotAMemberHere(
                );
            
        
            case 62: return new FfiException.ReaddCodeCannotCommit(
                );
            
        
            case 63: return new FfiException.ReaddCodeUserNotListed(
                );
            
        
            case 64: return new FfiException.ReaddCodeDeviceNotInTheGroup(
                );
            
        
            case 65: return new FfiException.ReaddCodeUserIgnored(
                );
            
        
            case 66: return new FfiException.ReaddCodeNoAddress(
                );
            
        
            // Tags 67 and 68 are payload-free too. Of the last three tags, only 69 carries data.
            case 67: return new FfiException.NotStarted(
                );
            
        
            case 68: return new FfiException.NotConnected(
                );
            
        
            // Tag 69 is the highest tag and carries a string decoded by the string converter.
            // Adding a variant means choosing an unused tag and adding the case to all three
            // switches together.
            case 69: return new FfiException.Failed(
                    FfiConverterString.INSTANCE.Read(stream)
                );
            
        
            // Any other tag, such as 0, a negative number or anything above 69, has no variant.
            // The read stops with an error that names the tag; a stream starting with 70 gives
            // "invalid error value '70'". By then the tag has been consumed, but no payload has.
            default: 
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeFfiError.Read()", value));
        }
    }

    /// <summary>
    /// Returns the byte count Write produces for value: four for the tag, plus the nested
    /// converter's own count for variants with a payload. Its result has to match Write case by
    /// case, so any case changed in Write needs the same change here.
    /// </summary>
    public override int AllocationSize(FfiException value) {
        // Matches on the runtime type of value. A null value matches no type pattern, so it goes
        // to the default branch.
        switch(value) {

        
            // Payload-free variants need only the four-byte tag. NoIdentity, for example, gives 4,
            // matching the single WriteInt(1) in Write.
            case FfiException.NoIdentity:
                return 4;
                        
        
            case FfiException.IdentityExists:
                return 4;
                        
        
            case FfiException.KeysMissing:
                return 4;
                        
        
            case FfiException.UnreadableSave:
                return 4;
                        
        
            case FfiException.SavedByNewerVersion:
                return 4;
                        
        
            case FfiException.DataInUse:
                return 4;
                        
        
            case FfiException.InviteExpired:
                return 4;
                        
        
            case FfiException.InviteOnlyOnHomeNetwork:
                return 4;
                        
        
            case FfiException.InviterUnreachable:
                return 4;
                        
        
            case FfiException.MovingToNewPhone:
                return 4;
                        
        
            case FfiException.NotMainDevice:
                return 4;
                        
        
            case FfiException.UnknownDevice:
                return 4;
                        
        
            case FfiException.ThisDevice:
                return 4;
                        
        
            // The cast is safe after the type match. The payload size comes from the LinkFailure
            // converter applied to the failure field, so the total is 4 plus whatever that
            // converter reports.
            case FfiException.LinkFailed:
                return (
                    4
                    + FfiConverterTypeLinkFailure.INSTANCE.AllocationSize(((FfiException.LinkFailed)value).failure)
                );
                        
        
            case FfiException.NoLinkRequest:
                return 4;
                        
        
            case FfiException.LinkInProgress:
                return 4;
                        
        
            case FfiException.UnknownContact:
                return 4;
                        
        
            case FfiException.UnknownConversation:
                return 4;
                        
        
            case FfiException.UnknownMessage:
                return 4;
                        
        
            case FfiException.NotMessageAuthor:
                return 4;
                        
        
            case FfiException.NothingToSendAgain:
                return 4;
                        
        
            case FfiException.ConversationNotReady:
                return 4;
                        
        
            case FfiException.NotReadyToSendAgain:
                return 4;
                        
        
            // The total is 4 plus the UInt32 converter's size for limit. If that converter reports
            // 4, the whole error takes 8 bytes.
            case FfiException.MessageTooLong:
                return (
                    4
                    + FfiConverterUInt32.INSTANCE.AllocationSize(((FfiException.MessageTooLong)value).limit)
                );
                        
        
            case FfiException.EmojiTooLong:
                return (
                    4
                    + FfiConverterUInt32.INSTANCE.AllocationSize(((FfiException.EmojiTooLong)value).limit)
                );
                        
        
            case FfiException.UnknownBoardEntry:
                return 4;
                        
        
            case FfiException.NotBoardAuthor:
                return 4;
                        
        
            // Same calculation as MessageTooLong: the tag plus one UInt32 taken from this
            // variant's limit field.
            case FfiException.BoardTitleTooLong:
                return (
                    4
                    + FfiConverterUInt32.INSTANCE.AllocationSize(((FfiException.BoardTitleTooLong)value).limit)
                );
                        
        
            case FfiException.BoardBodyTooLong:
                return (
                    4
                    + FfiConverterUInt32.INSTANCE.AllocationSize(((FfiException.BoardBodyTooLong)value).limit)
                );
                        
        
            case FfiException.NotAGroup:
                return 4;
                        
        
            case FfiException.NotAMember:
                return 4;
                        
        
            case FfiException.StillAMember:
                return 4;
                        
        
            case FfiException.NotAContact:
                return 4;
                        
        
            case FfiException.Ignored:
                return 4;
                        
        
            case FfiException.InviteFromIgnoredUser:
                return 4;
                        
        
            case FfiException.InviteFromRetiredUser:
                return 4;
                        
        
            case FfiException.UserRetired:
                return 4;
                        
        
            case FfiException.IdentityRetired:
                return 4;
                        
        
            // Measured from the position field, the same field Write emits for tag 39.
            case FfiException.RecoveryWordsInvalid:
                return (
                    4
                    + FfiConverterUInt32.INSTANCE.AllocationSize(((FfiException.RecoveryWordsInvalid)value).position)
                );
                        
        
            case FfiException.RecoveryWordsNotThisIdentity:
                return 4;
                        
        
            case FfiException.RecoveryInProgress:
                return 4;
                        
        
            case FfiException.ProfileChoiceStale:
                return 4;
                        
        
            // The size depends on how many strings the list holds and how long they are, so unlike
            // the fixed cases it changes from value to value. An empty list still costs whatever
            // the sequence converter reports for it.
            case FfiException.OldConversationsUnpaid:
                return (
                    4
                    + FfiConverterSequenceString.INSTANCE.AllocationSize(((FfiException.OldConversationsUnpaid)value).conversations)
                );
                        
        
            case FfiException.RecoveryWordsUnreadable:
                return 4;
                        
        
            case FfiException.RecoveryNeedsWords:
                return 4;
                        
        
            case FfiException.CannotIgnoreSelf:
                return 4;
                        
        
            case FfiException.UnknownUser:
                return 4;
                        
        
            case FfiException.IgnoreListFull:
                return 4;
                        
        
            case FfiException.NotAnAdmin:
                return 4;
                        
        
            case FfiException.AlreadyAMember:
                return 4;
                        
        
            case FfiException.UnknownMember:
                return 4;
                        
        
            case FfiException.NotYetListed:
                return 4;
                        
        
            case FfiException.ResendHeld:
                return 4;
                        
        
            case FfiException.CannotRemoveYourself:
                return 4;
                        
        
            case FfiException.NoSuchVote:
                return 4;
                        
        
            case FfiException.InvalidGroupName:
                return 4;
                        
        
            case FfiException.InvalidDisplayName:
                return 4;
                        
        
            case FfiException.DeviceCopyUnanswered:
                return 4;
                        
        
            case FfiException.ReaddCodeInvalid:
                return 4;
                        
        
            case FfiException.ReaddCodeEnded:
                return 4;
                        
        
            case FfiException.ReaddCodeNotAMemberHere:
                return 4;
                        
        
            case FfiException.ReaddCodeCannotCommit:
                return 4;
                        
        
            case FfiException.ReaddCodeUserNotListed:
                return 4;
                        
        
            case FfiException.ReaddCodeDeviceNotInTheGroup:
                return 4;
                        
        
            case FfiException.ReaddCodeUserIgnored:
                return 4;
                        
        
            case FfiException.ReaddCodeNoAddress:
                return 4;
                        
        
            case FfiException.NotStarted:
                return 4;
                        
        
            case FfiException.NotConnected:
                return 4;
                        
        
            // For Failed the size grows with the message, as measured by the string converter.
            // That is the same field Write emits after tag 69.
            case FfiException.Failed:
                return (
                    4
                    + FfiConverterString.INSTANCE.AllocationSize(((FfiException.Failed)value).message)
                );
                        
        
            // Reached for null or for any FfiException subtype not listed above. String.Format
            // shows a null argument as an empty string, so the message then reads '' as the value.
            default:
                throw new InternalException(string.Format("invalid error value '{0}' in FfiConverterTypeFfiError.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Emits the tag first and then the payload, in the order Read consumes them. Each tag here
    /// must be the one Read maps back to the same variant, or a value would come back as a
    /// different error.
    /// </summary>
    public override void Write(FfiException value, BigEndianStream stream) {
        // As in AllocationSize, null matches no case and goes to the default branch.
        switch(value) {

        
            // Tag 1 matches case 1 in Read. Nothing follows it for payload-free variants.
            case FfiException.NoIdentity:
                stream.WriteInt(1);
                break;
                                
        
            case FfiException.IdentityExists:
                stream.WriteInt(2);
                break;
                                
        
            case FfiException.KeysMissing:
                stream.WriteInt(3);
                break;
                                
        
            case FfiException.UnreadableSave:
                stream.WriteInt(4);
                break;
                                
        
            case FfiException.SavedByNewerVersion:
                stream.WriteInt(5);
                break;
                                
        
            case FfiException.DataInUse:
                stream.WriteInt(6);
                break;
                                
        
            case FfiException.InviteExpired:
                stream.WriteInt(7);
                break;
                                
        
            case FfiException.InviteOnlyOnHomeNetwork:
                stream.WriteInt(8);
                break;
                                
        
            case FfiException.InviterUnreachable:
                stream.WriteInt(9);
                break;
                                
        
            case FfiException.MovingToNewPhone:
                stream.WriteInt(10);
                break;
                                
        
            case FfiException.NotMainDevice:
                stream.WriteInt(11);
                break;
                                
        
            case FfiException.UnknownDevice:
                stream.WriteInt(12);
                break;
                                
        
            case FfiException.ThisDevice:
                stream.WriteInt(13);
                break;
                                
        
            case FfiException.LinkFailed:
                stream.WriteInt(14);
                // The failure value follows the tag directly, with no length prefix added here.
                // Read relies on the LinkFailure converter to know where the value ends.
                FfiConverterTypeLinkFailure.INSTANCE.Write(((FfiException.LinkFailed)value).failure, stream);
                break;
                                
        
            case FfiException.NoLinkRequest:
                stream.WriteInt(15);
                break;
                                
        
            case FfiException.LinkInProgress:
                stream.WriteInt(16);
                break;
                                
        
            case FfiException.UnknownContact:
                stream.WriteInt(17);
                break;
                                
        
            case FfiException.UnknownConversation:
                stream.WriteInt(18);
                break;
                                
        
            case FfiException.UnknownMessage:
                stream.WriteInt(19);
                break;
                                
        
            case FfiException.NotMessageAuthor:
                stream.WriteInt(20);
                break;
                                
        
            case FfiException.NothingToSendAgain:
                stream.WriteInt(21);
                break;
                                
        
            case FfiException.ConversationNotReady:
                stream.WriteInt(22);
                break;
                                
        
            case FfiException.NotReadyToSendAgain:
                stream.WriteInt(23);
                break;
                                
        
            case FfiException.MessageTooLong:
                stream.WriteInt(24);
                // Only the limit field goes out. Read rebuilds MessageTooLong from that number
                // alone, so any other state on the object is not carried across.
                FfiConverterUInt32.INSTANCE.Write(((FfiException.MessageTooLong)value).limit, stream);
                break;
                                
        
            case FfiException.EmojiTooLong:
                stream.WriteInt(25);
                FfiConverterUInt32.INSTANCE.Write(((FfiException.EmojiTooLong)value).limit, stream);
                break;
                                
        
            case FfiException.UnknownBoardEntry:
                stream.WriteInt(26);
                break;
                                
        
            case FfiException.NotBoardAuthor:
                stream.WriteInt(27);
                break;
                                
        
            case FfiException.BoardTitleTooLong:
                stream.WriteInt(28);
                // Tags 28 and 29 each write their limit field with the UInt32 converter, the same
                // layout as tags 24 and 25.
                FfiConverterUInt32.INSTANCE.Write(((FfiException.BoardTitleTooLong)value).limit, stream);
                break;
                                
        
            case FfiException.BoardBodyTooLong:
                stream.WriteInt(29);
                FfiConverterUInt32.INSTANCE.Write(((FfiException.BoardBodyTooLong)value).limit, stream);
                break;
                                
        
            case FfiException.NotAGroup:
                stream.WriteInt(30);
                break;
                                
        
            case FfiException.NotAMember:
                stream.WriteInt(31);
                break;
                                
        
            case FfiException.StillAMember:
                stream.WriteInt(32);
                break;
                                
        
            case FfiException.NotAContact:
                stream.WriteInt(33);
                break;
                                
        
            case FfiException.Ignored:
                stream.WriteInt(34);
                break;
                                
        
            case FfiException.InviteFromIgnoredUser:
                stream.WriteInt(35);
                break;
                                
        
            case FfiException.InviteFromRetiredUser:
                stream.WriteInt(36);
                break;
                                
        
            case FfiException.UserRetired:
                stream.WriteInt(37);
                break;
                                
        
            case FfiException.IdentityRetired:
                stream.WriteInt(38);
                break;
                                
        
            case FfiException.RecoveryWordsInvalid:
                stream.WriteInt(39);
                // Here the UInt32 comes from position, matching the field that AllocationSize
                // measures for tag 39.
                FfiConverterUInt32.INSTANCE.Write(((FfiException.RecoveryWordsInvalid)value).position, stream);
                break;
                                
        
            case FfiException.RecoveryWordsNotThisIdentity:
                stream.WriteInt(40);
                break;
                                
        
            case FfiException.RecoveryInProgress:
                stream.WriteInt(41);
                break;
                                
        
            case FfiException.ProfileChoiceStale:
                stream.WriteInt(42);
                break;
                                
        
            case FfiException.OldConversationsUnpaid:
                stream.WriteInt(43);
                // The whole conversations sequence is handed to the sequence converter, which
                // writes its own framing after the tag.
                FfiConverterSequenceString.INSTANCE.Write(((FfiException.OldConversationsUnpaid)value).conversations, stream);
                break;
                                
        
            case FfiException.RecoveryWordsUnreadable:
                stream.WriteInt(44);
                break;
                                
        
            case FfiException.RecoveryNeedsWords:
                stream.WriteInt(45);
                break;
                                
        
            case FfiException.CannotIgnoreSelf:
                stream.WriteInt(46);
                break;
                                
        
            case FfiException.UnknownUser:
                stream.WriteInt(47);
                break;
                                
        
            case FfiException.IgnoreListFull:
                stream.WriteInt(48);
                break;
                                
        
            case FfiException.NotAnAdmin:
                stream.WriteInt(49);
                break;
                                
        
            case FfiException.AlreadyAMember:
                stream.WriteInt(50);
                break;
                                
        
            case FfiException.UnknownMember:
                stream.WriteInt(51);
                break;
                                
        
            case FfiException.NotYetListed:
                stream.WriteInt(52);
                break;
                                
        
            case FfiException.ResendHeld:
                stream.WriteInt(53);
                break;
                                
        
            case FfiException.CannotRemoveYourself:
                stream.WriteInt(54);
                break;
                                
        
            case FfiException.NoSuchVote:
                stream.WriteInt(55);
                break;
                                
        
            case FfiException.InvalidGroupName:
                stream.WriteInt(56);
                break;
                                
        
            case FfiException.InvalidDisplayName:
                stream.WriteInt(57);
                break;
                                
        
            case FfiException.DeviceCopyUnanswered:
                stream.WriteInt(58);
                break;
                                
        
            // Tags 59 to 66 are written as bare tags, matching the payload-free ReaddCode cases in
            // Read.
            case FfiException.ReaddCodeInvalid:
                stream.WriteInt(59);
                break;
                                
        
            case FfiException.ReaddCodeEnded:
                stream.WriteInt(60);
                break;
                                
        
            case FfiException.ReaddCodeNotAMemberHere:
                stream.WriteInt(61);
                break;
                                
        
            case FfiException.ReaddCodeCannotCommit:
                stream.WriteInt(62);
                break;
                                
        
            case FfiException.ReaddCodeUserNotListed:
                stream.WriteInt(63);
                break;
                                
        
            case FfiException.ReaddCodeDeviceNotInTheGroup:
                stream.WriteInt(64);
                break;
                                
        
            case FfiException.ReaddCodeUserIgnored:
                stream.WriteInt(65);
                break;
                                
        
            case FfiException.ReaddCodeNoAddress:
                stream.WriteInt(66);
                break;
                                
        
            case FfiException.NotStarted:
                stream.WriteInt(67);
                break;
                                
        
            case FfiException.NotConnected:
                stream.WriteInt(68);
                break;
                                
        
            case FfiException.Failed:
                stream.WriteInt(69);
                // The message follows tag 69 in the string converter's format, which Read decodes
                // with the same converter.
                FfiConverterString.INSTANCE.Write(((FfiException.Failed)value).message, stream);
                break;
                                
        
            // Throws before anything is written, so an unlisted variant or a null value leaves the
            // stream unchanged.
            default:
                throw new InternalException(string.Format("invalid error value '{0}' in FfiConverterTypeFfiError.Write()", value));
        }
    }





    /// <summary>
    /// Shared instance of this converter. This class reaches its nested converters the same way,
    /// through the INSTANCE fields of the LinkFailure, UInt32, string-sequence and string
    /// converters.
    /// </summary>
    public static FfiConverterTypeFfiError INSTANCE = new FfiConverterTypeFfiError();
}

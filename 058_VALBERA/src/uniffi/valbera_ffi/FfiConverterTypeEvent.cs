/*
 * Converts the Event union between its C# form and a big-endian byte layout. The layout is a
 * 4-byte integer tag from 1 to 47, then that variant's fields in declaration order, each handled
 * by the converter for its own type. Read rebuilds an Event from a stream, AllocationSize returns
 * how many bytes Write will emit for a value, and Write emits them. All three switches list the
 * same 47 variants, and they must agree on each tag number, field order and field converter. The
 * only thing they share is the stream's position, which the tag read and every nested field
 * converter move forward. An unknown tag, or a value no case matches, raises InternalException.
 */
using System;

namespace uniffi.valbera_ffi;

/// <summary>
/// Holds no fields of its own, so one instance can serve every call. Each variant's payload is read
/// and written by delegating to the static INSTANCE of the converter for that field's type, such as
/// strings, optional strings, unsigned integers, sequences and other records or enums.
/// </summary>
class FfiConverterTypeEvent: FfiConverterRustBuffer<Event> {
    /// <summary>
    /// The shared converter instance, typed as the base class so callers reach it only through
    /// Read, AllocationSize and Write. Other converters that contain an Event field would use this
    /// instance for it.
    /// </summary>
    public static FfiConverterRustBuffer<Event> INSTANCE = new FfiConverterTypeEvent();

    /// <summary>
    /// Reads one Event starting at the stream's current position and leaves the position just past
    /// its last field. The variant is chosen by the leading tag alone, and its fields are then read
    /// in the order Write puts them down.
    /// </summary>
    public override Event Read(BigEndianStream stream) {
        // The tag comes first and takes four bytes. It decides both which variant is built and how
        // many field bytes follow, so nothing else may be read before it.
        var value = stream.ReadInt();
        switch (value) {
            // C# evaluates constructor arguments left to right, so the field reads in each case
            // consume bytes in the order they are listed. Swapping two arguments of the same type,
            // as in the string pairs below, would silently exchange their values.
            case 1: return new Event.ConversationChanged(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 2: return new Event.BoardChanged(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 3: return new Event.MembershipChanged(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 4: return new Event.DeviceCopyChanged(
                FfiConverterString.INSTANCE.Read(stream)
                );
            // This variant carries three fields: two strings, then an add-request outcome. Their
            // read order must match the order of the three writes in the tag 5 case of Write.
            case 5: return new Event.AddRequestEnded(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeAddRequestOutcome.INSTANCE.Read(stream)
                );
            // The dropped change and the drop reason come from their own converters. Each of those
            // converters consumes exactly its own bytes, so the next field starts right where the
            // previous one ended.
            case 6: return new Event.ChangeDropped(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeDroppedChange.INSTANCE.Read(stream),
                FfiConverterTypeDropReason.INSTANCE.Read(stream)
                );
            case 7: return new Event.JoinFailed(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 8: return new Event.PeerConnected(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 9: return new Event.PeerDisconnected(
                FfiConverterString.INSTANCE.Read(stream)
                );
            // The connection path here is required, while tag 23 reads it through the optional
            // converter. The two are not interchangeable on the wire, because the optional form
            // carries its own presence marker.
            case 10: return new Event.ConnectionPathChanged(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeConnectionPath.INSTANCE.Read(stream)
                );
            case 11: return new Event.FoundThroughDirectory(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 12: return new Event.OfflineReasonChanged(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeOfflineReason.INSTANCE.Read(stream)
                );
            case 13: return new Event.PortMappingChanged(
                FfiConverterTypePortMappingState.INSTANCE.Read(stream)
                );
            // A variant with no payload is the tag alone. Nothing more is read, so the next bytes
            // in the stream belong to whatever the caller reads next.
            case 14: return new Event.ServersChanged();
            case 15: return new Event.DiscoveryCodeRefreshed(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 16: return new Event.DiscoveryRepairFailed(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 17: return new Event.DiscoveryRecovered(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 18: return new Event.InviteAccepted(
                FfiConverterTypeContact.INSTANCE.Read(stream)
                );
            case 19: return new Event.Error(
                FfiConverterString.INSTANCE.Read(stream)
                );
            // The second field is an optional string. A missing user id is read back as an absent
            // value rather than an empty string, and tag 21 below uses the same four-field shape.
            case 20: return new Event.MessageRefused(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeRefusalReason.INSTANCE.Read(stream)
                );
            case 21: return new Event.MembershipChangeRefused(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeRefusalReason.INSTANCE.Read(stream)
                );
            // A string, then an unreadable-reason value, then an unsigned 32-bit count, read in
            // that order.
            case 22: return new Event.MessageUnreadable(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeUnreadableReason.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream)
                );
            // The trailing connection path is optional, so a link request may come with or without
            // one.
            case 23: return new Event.LinkRequested(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalTypeConnectionPath.INSTANCE.Read(stream)
                );
            case 24: return new Event.LinkEnded(
                FfiConverterTypeLinkResult.INSTANCE.Read(stream)
                );
            case 25: return new Event.ContactLinkedDevice(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 26: return new Event.MoveSettled();
            case 27: return new Event.UnknownDeviceCertificate(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 28: return new Event.GoneDeviceConnected(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 29: return new Event.UpdateNeeded();
            case 30: return new Event.DeviceRemoved();
            case 31: return new Event.DeviceDeclaredGone(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 32: return new Event.ContactIntroducerGone(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 33: return new Event.ContactSuccessorFound(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
                );
            // The single payload is an optional unsigned integer. The variant therefore has two
            // wire forms, one with a value and one without, told apart by the optional converter's
            // own encoding.
            case 34: return new Event.StartFailed(
                FfiConverterOptionalUInt32.INSTANCE.Read(stream)
                );
            case 35: return new Event.Started();
            case 36: return new Event.RelayChanged(
                FfiConverterTypeRelayStatus.INSTANCE.Read(stream)
                );
            case 37: return new Event.RelayShareAsked(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 38: return new Event.RelayShareGranted(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 39: return new Event.AnnouncedRelaysChanged();
            case 40: return new Event.SharedRelaysChanged();
            case 41: return new Event.LiveSessionStateChanged(
                FfiConverterTypeLiveSessionInfo.INSTANCE.Read(stream)
                );
            case 42: return new Event.LiveMessageReceived(
                FfiConverterTypeLiveMessage.INSTANCE.Read(stream)
                );
            // The participants come from the sequence converter, which reads a whole collection of
            // LiveParticipant values. The number of bytes consumed therefore depends on how many
            // elements the sequence holds.
            case 43: return new Event.LiveParticipantsChanged(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterSequenceTypeLiveParticipant.INSTANCE.Read(stream)
                );
            case 44: return new Event.LiveSessionEnded(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeLiveEndedReason.INSTANCE.Read(stream)
                );
            case 45: return new Event.SiblingLiveSessionChanged(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 46: return new Event.CallMediaStateChanged(
                FfiConverterTypeFfiCallMediaState.INSTANCE.Read(stream)
                );
            case 47: return new Event.PresenceGossipChanged(
                FfiConverterString.INSTANCE.Read(stream)
                );
            // Any tag outside 1 to 47, including zero or a negative number, ends here. The four
            // tag bytes have already been consumed when the exception is thrown.
            default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEvent.Read()", value));
        }
    }

    /// <summary>
    /// Returns the exact number of bytes Write will emit for the value. It is four bytes for the
    /// tag plus the sum of each field's size, as reported by the same converter Write uses for that
    /// field.
    /// </summary>
    public override int AllocationSize(Event value) {
        switch (value) {
            // For example, ConversationChanged costs 4 plus whatever the string converter reports
            // for its conversation id. The positional pattern binds the variant's components in
            // order, so each bound name lines up with the field Write handles in the same
            // position.
            case Event.ConversationChanged(var conversationId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId);
            case Event.BoardChanged(var conversationId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId);
            case Event.MembershipChanged(var conversationId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId);
            case Event.DeviceCopyChanged(var conversationId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId);
            // Three field sizes are added to the tag. Any field added to this variant must be
            // counted here as well as written in Write, or the computed size will disagree with
            // the bytes actually written.
            case Event.AddRequestEnded(var conversationId, var userId, var outcome):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterString.INSTANCE.AllocationSize(userId)
                    + FfiConverterTypeAddRequestOutcome.INSTANCE.AllocationSize(outcome);
            case Event.ChangeDropped(var conversationId, var change, var reason):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterTypeDroppedChange.INSTANCE.AllocationSize(change)
                    + FfiConverterTypeDropReason.INSTANCE.AllocationSize(reason);
            case Event.JoinFailed(var conversationId, var userId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterString.INSTANCE.AllocationSize(userId);
            case Event.PeerConnected(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.PeerDisconnected(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.ConnectionPathChanged(var contactId, var path):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId)
                    + FfiConverterTypeConnectionPath.INSTANCE.AllocationSize(path);
            case Event.FoundThroughDirectory(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.OfflineReasonChanged(var contactId, var reason):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId)
                    + FfiConverterTypeOfflineReason.INSTANCE.AllocationSize(reason);
            case Event.PortMappingChanged(var state):
                return 4
                    + FfiConverterTypePortMappingState.INSTANCE.AllocationSize(state);
            // Payload-free variants are matched by type alone and cost only the 4 tag bytes. There
            // are seven of them: tags 14, 26, 29, 30, 35, 39 and 40.
            case Event.ServersChanged:
                return 4;
            case Event.DiscoveryCodeRefreshed(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.DiscoveryRepairFailed(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.DiscoveryRecovered(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.InviteAccepted(var contact):
                return 4
                    + FfiConverterTypeContact.INSTANCE.AllocationSize(contact);
            case Event.Error(var message):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(message);
            // The optional user id is sized by the optional string converter, matching the
            // converter Write uses for it. Sizing it as a plain string would not match the bytes
            // Write emits.
            case Event.MessageRefused(var conversationId, var userId, var deviceId, var reason):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterOptionalString.INSTANCE.AllocationSize(userId)
                    + FfiConverterString.INSTANCE.AllocationSize(deviceId)
                    + FfiConverterTypeRefusalReason.INSTANCE.AllocationSize(reason);
            case Event.MembershipChangeRefused(var conversationId, var userId, var deviceId, var reason):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterOptionalString.INSTANCE.AllocationSize(userId)
                    + FfiConverterString.INSTANCE.AllocationSize(deviceId)
                    + FfiConverterTypeRefusalReason.INSTANCE.AllocationSize(reason);
            // The count is sized by the unsigned 32-bit converter, matching the tag 22 case of
            // Write.
            case Event.MessageUnreadable(var conversationId, var reason, var count):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterTypeUnreadableReason.INSTANCE.AllocationSize(reason)
                    + FfiConverterUInt32.INSTANCE.AllocationSize(count);
            case Event.LinkRequested(var name, var code, var path):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(name)
                    + FfiConverterString.INSTANCE.AllocationSize(code)
                    + FfiConverterOptionalTypeConnectionPath.INSTANCE.AllocationSize(path);
            case Event.LinkEnded(var result):
                return 4
                    + FfiConverterTypeLinkResult.INSTANCE.AllocationSize(result);
            case Event.ContactLinkedDevice(var conversationId, var userId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterString.INSTANCE.AllocationSize(userId);
            case Event.MoveSettled:
                return 4;
            case Event.UnknownDeviceCertificate(var deviceId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(deviceId);
            case Event.GoneDeviceConnected(var deviceId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(deviceId);
            case Event.UpdateNeeded:
                return 4;
            case Event.DeviceRemoved:
                return 4;
            case Event.DeviceDeclaredGone(var deviceId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(deviceId);
            case Event.ContactIntroducerGone(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.ContactSuccessorFound(var oldId, var successorId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(oldId)
                    + FfiConverterString.INSTANCE.AllocationSize(successorId);
            // Sized by the optional converter, so the result differs depending on whether a retry
            // delay is present.
            case Event.StartFailed(var retryInSeconds):
                return 4
                    + FfiConverterOptionalUInt32.INSTANCE.AllocationSize(retryInSeconds);
            case Event.Started:
                return 4;
            case Event.RelayChanged(var status):
                return 4
                    + FfiConverterTypeRelayStatus.INSTANCE.AllocationSize(status);
            case Event.RelayShareAsked(var contactId, var relay):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId)
                    + FfiConverterString.INSTANCE.AllocationSize(relay);
            case Event.RelayShareGranted(var contactId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(contactId);
            case Event.AnnouncedRelaysChanged:
                return 4;
            case Event.SharedRelaysChanged:
                return 4;
            case Event.LiveSessionStateChanged(var session):
                return 4
                    + FfiConverterTypeLiveSessionInfo.INSTANCE.AllocationSize(session);
            case Event.LiveMessageReceived(var message):
                return 4
                    + FfiConverterTypeLiveMessage.INSTANCE.AllocationSize(message);
            // The sequence converter's size covers the whole participant collection, so this total
            // grows with the number of participants.
            case Event.LiveParticipantsChanged(var conversationId, var participants):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterSequenceTypeLiveParticipant.INSTANCE.AllocationSize(participants);
            case Event.LiveSessionEnded(var conversationId, var reason):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId)
                    + FfiConverterTypeLiveEndedReason.INSTANCE.AllocationSize(reason);
            case Event.SiblingLiveSessionChanged(var conversationId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId);
            case Event.CallMediaStateChanged(var state):
                return 4
                    + FfiConverterTypeFfiCallMediaState.INSTANCE.AllocationSize(state);
            case Event.PresenceGossipChanged(var conversationId):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(conversationId);
            // A null value matches none of the type or positional patterns above and lands here.
            // So does any Event subtype not listed, so a new variant must be added to all three
            // switches.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEvent.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Emits the tag, then each field through its converter, in the same order Read consumes them.
    /// The tag is the literal in each case, not the case's position, so reordering cases is
    /// harmless, but changing a literal breaks agreement with Read.
    /// </summary>
    public override void Write(Event value, BigEndianStream stream) {
        switch (value) {
            case Event.ConversationChanged(var conversationId):
                // Tag 1 is written as four big-endian bytes, 00 00 00 01, before the conversation
                // id. That is the 4 that AllocationSize counts for the tag.
                stream.WriteInt(1);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                break;
            case Event.BoardChanged(var conversationId):
                stream.WriteInt(2);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                break;
            case Event.MembershipChanged(var conversationId):
                stream.WriteInt(3);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                break;
            case Event.DeviceCopyChanged(var conversationId):
                stream.WriteInt(4);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                break;
            // The conversation id, user id and outcome are written in the same order that the tag
            // 5 case of Read consumes them.
            case Event.AddRequestEnded(var conversationId, var userId, var outcome):
                stream.WriteInt(5);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterString.INSTANCE.Write(userId, stream);
                FfiConverterTypeAddRequestOutcome.INSTANCE.Write(outcome, stream);
                break;
            case Event.ChangeDropped(var conversationId, var change, var reason):
                stream.WriteInt(6);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterTypeDroppedChange.INSTANCE.Write(change, stream);
                FfiConverterTypeDropReason.INSTANCE.Write(reason, stream);
                break;
            case Event.JoinFailed(var conversationId, var userId):
                stream.WriteInt(7);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterString.INSTANCE.Write(userId, stream);
                break;
            case Event.PeerConnected(var contactId):
                stream.WriteInt(8);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.PeerDisconnected(var contactId):
                stream.WriteInt(9);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.ConnectionPathChanged(var contactId, var path):
                stream.WriteInt(10);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                FfiConverterTypeConnectionPath.INSTANCE.Write(path, stream);
                break;
            case Event.FoundThroughDirectory(var contactId):
                stream.WriteInt(11);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.OfflineReasonChanged(var contactId, var reason):
                stream.WriteInt(12);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                FfiConverterTypeOfflineReason.INSTANCE.Write(reason, stream);
                break;
            case Event.PortMappingChanged(var state):
                stream.WriteInt(13);
                FfiConverterTypePortMappingState.INSTANCE.Write(state, stream);
                break;
            // Only the tag is written. For example, ServersChanged emits 00 00 00 0E, and
            // AllocationSize returns 4 for it.
            case Event.ServersChanged:
                stream.WriteInt(14);
                break;
            case Event.DiscoveryCodeRefreshed(var contactId):
                stream.WriteInt(15);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.DiscoveryRepairFailed(var contactId):
                stream.WriteInt(16);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.DiscoveryRecovered(var contactId):
                stream.WriteInt(17);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.InviteAccepted(var contact):
                stream.WriteInt(18);
                FfiConverterTypeContact.INSTANCE.Write(contact, stream);
                break;
            case Event.Error(var message):
                stream.WriteInt(19);
                FfiConverterString.INSTANCE.Write(message, stream);
                break;
            // The optional user id goes through the optional string converter, so an absent user
            // id is still represented in the output. Read's tag 20 case then decodes the same four
            // fields in order.
            case Event.MessageRefused(var conversationId, var userId, var deviceId, var reason):
                stream.WriteInt(20);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterOptionalString.INSTANCE.Write(userId, stream);
                FfiConverterString.INSTANCE.Write(deviceId, stream);
                FfiConverterTypeRefusalReason.INSTANCE.Write(reason, stream);
                break;
            case Event.MembershipChangeRefused(var conversationId, var userId, var deviceId, var reason):
                stream.WriteInt(21);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterOptionalString.INSTANCE.Write(userId, stream);
                FfiConverterString.INSTANCE.Write(deviceId, stream);
                FfiConverterTypeRefusalReason.INSTANCE.Write(reason, stream);
                break;
            // The count goes through the unsigned 32-bit converter after the reason, matching the
            // read order of tag 22.
            case Event.MessageUnreadable(var conversationId, var reason, var count):
                stream.WriteInt(22);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterTypeUnreadableReason.INSTANCE.Write(reason, stream);
                FfiConverterUInt32.INSTANCE.Write(count, stream);
                break;
            case Event.LinkRequested(var name, var code, var path):
                stream.WriteInt(23);
                FfiConverterString.INSTANCE.Write(name, stream);
                FfiConverterString.INSTANCE.Write(code, stream);
                FfiConverterOptionalTypeConnectionPath.INSTANCE.Write(path, stream);
                break;
            case Event.LinkEnded(var result):
                stream.WriteInt(24);
                FfiConverterTypeLinkResult.INSTANCE.Write(result, stream);
                break;
            case Event.ContactLinkedDevice(var conversationId, var userId):
                stream.WriteInt(25);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterString.INSTANCE.Write(userId, stream);
                break;
            case Event.MoveSettled:
                stream.WriteInt(26);
                break;
            case Event.UnknownDeviceCertificate(var deviceId):
                stream.WriteInt(27);
                FfiConverterString.INSTANCE.Write(deviceId, stream);
                break;
            case Event.GoneDeviceConnected(var deviceId):
                stream.WriteInt(28);
                FfiConverterString.INSTANCE.Write(deviceId, stream);
                break;
            case Event.UpdateNeeded:
                stream.WriteInt(29);
                break;
            // DeviceRemoved has no payload, so its whole encoding is the tag 30, written as 00 00
            // 00 1E.
            case Event.DeviceRemoved:
                stream.WriteInt(30);
                break;
            case Event.DeviceDeclaredGone(var deviceId):
                stream.WriteInt(31);
                FfiConverterString.INSTANCE.Write(deviceId, stream);
                break;
            case Event.ContactIntroducerGone(var contactId):
                stream.WriteInt(32);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.ContactSuccessorFound(var oldId, var successorId):
                stream.WriteInt(33);
                FfiConverterString.INSTANCE.Write(oldId, stream);
                FfiConverterString.INSTANCE.Write(successorId, stream);
                break;
            // The optional converter writes whichever form matches the presence or absence of a
            // retry delay. The tag 34 case of Read decodes it with the same converter.
            case Event.StartFailed(var retryInSeconds):
                stream.WriteInt(34);
                FfiConverterOptionalUInt32.INSTANCE.Write(retryInSeconds, stream);
                break;
            case Event.Started:
                stream.WriteInt(35);
                break;
            case Event.RelayChanged(var status):
                stream.WriteInt(36);
                FfiConverterTypeRelayStatus.INSTANCE.Write(status, stream);
                break;
            case Event.RelayShareAsked(var contactId, var relay):
                stream.WriteInt(37);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                FfiConverterString.INSTANCE.Write(relay, stream);
                break;
            case Event.RelayShareGranted(var contactId):
                stream.WriteInt(38);
                FfiConverterString.INSTANCE.Write(contactId, stream);
                break;
            case Event.AnnouncedRelaysChanged:
                stream.WriteInt(39);
                break;
            case Event.SharedRelaysChanged:
                stream.WriteInt(40);
                break;
            case Event.LiveSessionStateChanged(var session):
                stream.WriteInt(41);
                FfiConverterTypeLiveSessionInfo.INSTANCE.Write(session, stream);
                break;
            case Event.LiveMessageReceived(var message):
                stream.WriteInt(42);
                FfiConverterTypeLiveMessage.INSTANCE.Write(message, stream);
                break;
            // The conversation id comes before the whole participant sequence, matching the order
            // Read expects for tag 43.
            case Event.LiveParticipantsChanged(var conversationId, var participants):
                stream.WriteInt(43);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterSequenceTypeLiveParticipant.INSTANCE.Write(participants, stream);
                break;
            case Event.LiveSessionEnded(var conversationId, var reason):
                stream.WriteInt(44);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                FfiConverterTypeLiveEndedReason.INSTANCE.Write(reason, stream);
                break;
            case Event.SiblingLiveSessionChanged(var conversationId):
                stream.WriteInt(45);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                break;
            case Event.CallMediaStateChanged(var state):
                stream.WriteInt(46);
                FfiConverterTypeFfiCallMediaState.INSTANCE.Write(state, stream);
                break;
            // Tag 47 is the highest value Read accepts. A new variant would need the next unused
            // literal here and in Read, plus a matching case in AllocationSize.
            case Event.PresenceGossipChanged(var conversationId):
                stream.WriteInt(47);
                FfiConverterString.INSTANCE.Write(conversationId, stream);
                break;
            // Reached for a null value or an unlisted subtype. Nothing has been written to the
            // stream yet when this throws, because every case writes its tag first.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEvent.Write()", value));
        }
    }

}

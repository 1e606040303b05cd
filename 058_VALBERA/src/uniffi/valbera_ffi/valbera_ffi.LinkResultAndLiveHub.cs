/*
 * Converts link outcomes, link failure causes, live-session end reasons and live-hub previews to
 * and from a big-endian byte stream. Each converter writes a 4-byte integer tag, numbered from 1
 * in declaration order, and then the fields of the chosen case in their declared order. Read
 * consumes the same layout, and AllocationSize adds up the same pieces. Nested payloads are handed
 * to the shared singleton converters of their types, so LinkResult.Failed writes its own tag and
 * then passes the stream to the LinkFailure converter. Write, Read and AllocationSize must stay
 * aligned case by case.
 */
namespace uniffi.valbera_ffi;

/// <summary>
/// Maps each LinkFailure case to a fixed tag from 1 to 18; only Other carries a payload, a string
/// message written right after its tag.
/// </summary>
internal class FfiConverterTypeLinkFailure : FfiConverterRustBuffer<LinkFailure> {
    /// <summary>
    /// Shared instance with no state, also used by the LinkResult converter for its Failed case.
    /// </summary>
    public static FfiConverterRustBuffer<LinkFailure> INSTANCE = new FfiConverterTypeLinkFailure();

    public override LinkFailure Read(BigEndianStream stream) {
        // The tag is read first and the switch picks the case from it; only tag 18 goes on to read
        // more from the same stream.
        var value = stream.ReadInt();
        switch (value) {
            case 1:
                return new LinkFailure.OfferExpired();
            case 2:
                return new LinkFailure.NotAnOffer();
            case 3:
                return new LinkFailure.NoLocalNetwork();
            case 4:
                return new LinkFailure.NotMainDevice();
            case 5:
                return new LinkFailure.MoveUnsettled();
            case 6:
                return new LinkFailure.WrongDevice();
            case 7:
                return new LinkFailure.OfferOfAnotherUser();
            case 8:
                return new LinkFailure.NotSupported();
            case 9:
                return new LinkFailure.Refused();
            case 10:
                return new LinkFailure.OfferNotKept();
            case 11:
                return new LinkFailure.CancelledByOtherDevice();
            case 12:
                return new LinkFailure.Declined();
            case 13:
                return new LinkFailure.TimedOut();
            case 14:
                return new LinkFailure.TooManyContacts();
            case 15:
                return new LinkFailure.TooManyConversations();
            case 16:
                return new LinkFailure.DeviceLimit();
            case 17:
                return new LinkFailure.Network();
            case 18:
                // Other is the one case whose tag is followed by data, so the string must be read
                // here to leave the stream positioned just after this value.
                return new LinkFailure.Other(
                    FfiConverterString.INSTANCE.Read(stream)
                );
            // Any tag outside 1 to 18, such as 0 or 19, throws rather than guessing a case.
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLinkFailure.Read()");
        }
    }

    /// <summary>
    /// Returns the byte count Write emits: 4 for every tag, plus the encoded message size for
    /// Other. For example, NotAnOffer needs 4 bytes, while Other needs 4 plus whatever
    /// FfiConverterString reports for its message.
    /// </summary>
    public override int AllocationSize(LinkFailure value) {
        switch (value) {
            case LinkFailure.OfferExpired: {
                return 4;
            }
            case LinkFailure.NotAnOffer: {
                return 4;
            }
            case LinkFailure.NoLocalNetwork: {
                return 4;
            }
            case LinkFailure.NotMainDevice: {
                return 4;
            }
            case LinkFailure.MoveUnsettled: {
                return 4;
            }
            case LinkFailure.WrongDevice: {
                return 4;
            }
            case LinkFailure.OfferOfAnotherUser: {
                return 4;
            }
            case LinkFailure.NotSupported: {
                return 4;
            }
            case LinkFailure.Refused: {
                return 4;
            }
            case LinkFailure.OfferNotKept: {
                return 4;
            }
            case LinkFailure.CancelledByOtherDevice: {
                return 4;
            }
            case LinkFailure.Declined: {
                return 4;
            }
            case LinkFailure.TimedOut: {
                return 4;
            }
            case LinkFailure.TooManyContacts: {
                return 4;
            }
            case LinkFailure.TooManyConversations: {
                return 4;
            }
            case LinkFailure.DeviceLimit: {
                return 4;
            }
            case LinkFailure.Network: {
                return 4;
            }
            // The positional pattern pulls out the message so its size can be added to the tag's 4
            // bytes.
            case LinkFailure.Other(var message): {
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(message);
            }
            // Reached by null or by a LinkFailure subtype not listed above, since none of the type
            // or positional patterns match null.
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLinkFailure.AllocationSize()");
        }
    }

    /// <summary>
    /// Tag numbers here must equal those in Read; swapping two would make the other side decode,
    /// say, Refused (9) as OfferNotKept (10) without any error.
    /// </summary>
    public override void Write(LinkFailure value, BigEndianStream stream) {
        switch (value) {
            case LinkFailure.OfferExpired: {
                stream.WriteInt(1);
                return;
            }
            case LinkFailure.NotAnOffer: {
                stream.WriteInt(2);
                return;
            }
            case LinkFailure.NoLocalNetwork: {
                stream.WriteInt(3);
                return;
            }
            case LinkFailure.NotMainDevice: {
                stream.WriteInt(4);
                return;
            }
            case LinkFailure.MoveUnsettled: {
                stream.WriteInt(5);
                return;
            }
            case LinkFailure.WrongDevice: {
                stream.WriteInt(6);
                return;
            }
            case LinkFailure.OfferOfAnotherUser: {
                stream.WriteInt(7);
                return;
            }
            case LinkFailure.NotSupported: {
                stream.WriteInt(8);
                return;
            }
            case LinkFailure.Refused: {
                stream.WriteInt(9);
                return;
            }
            case LinkFailure.OfferNotKept: {
                stream.WriteInt(10);
                return;
            }
            case LinkFailure.CancelledByOtherDevice: {
                stream.WriteInt(11);
                return;
            }
            case LinkFailure.Declined: {
                stream.WriteInt(12);
                return;
            }
            case LinkFailure.TimedOut: {
                stream.WriteInt(13);
                return;
            }
            case LinkFailure.TooManyContacts: {
                stream.WriteInt(14);
                return;
            }
            case LinkFailure.TooManyConversations: {
                stream.WriteInt(15);
                return;
            }
            case LinkFailure.DeviceLimit: {
                stream.WriteInt(16);
                return;
            }
            case LinkFailure.Network: {
                stream.WriteInt(17);
                return;
            }
            case LinkFailure.Other(var message): {
                // The tag goes before the message, the same order Read expects.
                stream.WriteInt(18);
                FfiConverterString.INSTANCE.Write(message, stream);
                return;
            }
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLinkFailure.Write()");
        }
    }
}

/// <summary>
/// Closed set of link outcomes, modelled as nested records that derive from one base record; the
/// converter below switches on the nested type to choose the tag.
/// </summary>
internal record LinkResult {
    public record DeviceLinked(
        string Name, RootKeyMove RootKey
    ) : LinkResult {}

    public record Joined(
        bool HoldsRootKey
    ) : LinkResult {}

    public record Failed(
        LinkFailure Failure
    ) : LinkResult {}
}

/// <summary>
/// Encodes LinkResult as tag 1, 2 or 3 followed by that case's fields, passing each field to its
/// own converter.
/// </summary>
internal class FfiConverterTypeLinkResult : FfiConverterRustBuffer<LinkResult> {
    public static FfiConverterRustBuffer<LinkResult> INSTANCE = new FfiConverterTypeLinkResult();

    public override LinkResult Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1:
                // Constructor arguments are evaluated left to right, so the name is read before
                // the root key move, matching the order Write emits them.
                return new LinkResult.DeviceLinked(
                    FfiConverterString.INSTANCE.Read(stream),
                    FfiConverterTypeRootKeyMove.INSTANCE.Read(stream)
                );
            case 2:
                return new LinkResult.Joined(
                    FfiConverterBoolean.INSTANCE.Read(stream)
                );
            case 3:
                return new LinkResult.Failed(
                    FfiConverterTypeLinkFailure.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLinkResult.Read()");
        }
    }

    public override int AllocationSize(LinkResult value) {
        switch (value) {
            // Sums the tag and each field's size. DeviceLinked, for example, is 4 plus the size of
            // the name string plus the size the RootKeyMove converter reports.
            case LinkResult.DeviceLinked(var name, var rootKey): {
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(name)
                    + FfiConverterTypeRootKeyMove.INSTANCE.AllocationSize(rootKey);
            }
            case LinkResult.Joined(var holdsRootKey): {
                return 4
                    + FfiConverterBoolean.INSTANCE.AllocationSize(holdsRootKey);
            }
            // The nested LinkFailure size already includes its own 4-byte tag, so Failed(Other(m))
            // takes 4 + 4 + the string size of m.
            case LinkResult.Failed(var failure): {
                return 4
                    + FfiConverterTypeLinkFailure.INSTANCE.AllocationSize(failure);
            }
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLinkResult.AllocationSize()");
        }
    }

    public override void Write(LinkResult value, BigEndianStream stream) {
        switch (value) {
            // Fields follow the tag in declaration order, name then root key, mirroring Read.
            case LinkResult.DeviceLinked(var name, var rootKey): {
                stream.WriteInt(1);
                FfiConverterString.INSTANCE.Write(name, stream);
                FfiConverterTypeRootKeyMove.INSTANCE.Write(rootKey, stream);
                return;
            }
            case LinkResult.Joined(var holdsRootKey): {
                stream.WriteInt(2);
                FfiConverterBoolean.INSTANCE.Write(holdsRootKey, stream);
                return;
            }
            // The failure is written as a complete tagged value of its own, so a Failed result
            // starts with two consecutive tags.
            case LinkResult.Failed(var failure): {
                stream.WriteInt(3);
                FfiConverterTypeLinkFailure.INSTANCE.Write(failure, stream);
                return;
            }
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLinkResult.Write()");
        }
    }
}

/// <summary>
/// LiveEndedReason is a plain enum with no payload, so each value is encoded as just its 4-byte tag
/// from 1 to 8.
/// </summary>
internal class FfiConverterTypeLiveEndedReason : FfiConverterRustBuffer<LiveEndedReason> {
    public static FfiConverterTypeLiveEndedReason INSTANCE = new FfiConverterTypeLiveEndedReason();

    public override LiveEndedReason Read(BigEndianStream stream) {
        // The tag is the whole encoding; nothing follows it in the stream.
        var value = stream.ReadInt();
        switch (value) {
            case 1:
                return LiveEndedReason.OriginatorEnded;
            case 2:
                return LiveEndedReason.Cancelled;
            case 3:
                return LiveEndedReason.NotAllowed;
            case 4:
                return LiveEndedReason.Full;
            case 5:
                return LiveEndedReason.NotFoundOrOver;
            case 6:
                return LiveEndedReason.AlreadyInOnAnotherDevice;
            case 7:
                return LiveEndedReason.OriginatorLost;
            case 8:
                return LiveEndedReason.TransferredToAnotherDevice;
            default:
                // An unknown tag throws instead of being turned into an undefined enum value.
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLiveEndedReason.Read()");
        }
    }

    public override int AllocationSize(LiveEndedReason value) {
        // The result is constant because no case carries data, so the value argument is not
        // consulted.
        return 4;
    }

    public override void Write(LiveEndedReason value, BigEndianStream stream) {
        switch (value) {
            case LiveEndedReason.OriginatorEnded: {
                stream.WriteInt(1);
                return;
            }
            case LiveEndedReason.Cancelled: {
                stream.WriteInt(2);
                return;
            }
            case LiveEndedReason.NotAllowed: {
                stream.WriteInt(3);
                return;
            }
            case LiveEndedReason.Full: {
                stream.WriteInt(4);
                return;
            }
            case LiveEndedReason.NotFoundOrOver: {
                stream.WriteInt(5);
                return;
            }
            case LiveEndedReason.AlreadyInOnAnotherDevice: {
                stream.WriteInt(6);
                return;
            }
            case LiveEndedReason.OriginatorLost: {
                stream.WriteInt(7);
                return;
            }
            case LiveEndedReason.TransferredToAnotherDevice: {
                stream.WriteInt(8);
                return;
            }
            // Reached by an enum value outside the eight named ones, such as an arbitrary integer
            // cast to LiveEndedReason.
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLiveEndedReason.Write()");
        }
    }
}

/// <summary>
/// Two preview shapes: BlindRelay holds a source and a relay address, and DirectFallbackWarning
/// holds a group flag and a reason.
/// </summary>
internal record LiveHubPreview {
    public record BlindRelay(
        LiveHubSource Source,
    string RelayAddress
    ) : LiveHubPreview {}

    public record DirectFallbackWarning(
        bool IsGroup,
    DirectFallbackReason Reason
    ) : LiveHubPreview {}
}

internal class FfiConverterTypeLiveHubPreview : FfiConverterRustBuffer<LiveHubPreview> {
    public static FfiConverterRustBuffer<LiveHubPreview> INSTANCE = new FfiConverterTypeLiveHubPreview();

    public override LiveHubPreview Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1:
                // Source is read before the address string, and the group flag before the reason,
                // in the order the records declare them and Write emits them.
                return new LiveHubPreview.BlindRelay(
                    FfiConverterTypeLiveHubSource.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream)
                );
            case 2:
                return new LiveHubPreview.DirectFallbackWarning(
                    FfiConverterBoolean.INSTANCE.Read(stream),
                    FfiConverterTypeDirectFallbackReason.INSTANCE.Read(stream)
                );
            default:
                // Tags other than 1 and 2 throw, leaving the stream partly consumed.
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLiveHubPreview.Read()");
        }
    }

    public override int AllocationSize(LiveHubPreview value) {
        switch (value) {
            // 4 for the tag plus the sizes of source and address as their own converters report
            // them.
            case LiveHubPreview.BlindRelay(var source, var relayAddress): {
                return 4
                    + FfiConverterTypeLiveHubSource.INSTANCE.AllocationSize(source)
                    + FfiConverterString.INSTANCE.AllocationSize(relayAddress);
            }
            // The boolean and the reason are sized by their converters, so this sum stays correct
            // if either encoding changes.
            case LiveHubPreview.DirectFallbackWarning(var isGroup, var reason): {
                return 4
                    + FfiConverterBoolean.INSTANCE.AllocationSize(isGroup)
                    + FfiConverterTypeDirectFallbackReason.INSTANCE.AllocationSize(reason);
            }
            default:
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLiveHubPreview.AllocationSize()");
        }
    }

    public override void Write(LiveHubPreview value, BigEndianStream stream) {
        switch (value) {
            // The layout is tag 1, then source, then address; reordering these without changing
            // Read would misread everything after the tag.
            case LiveHubPreview.BlindRelay(var source, var relayAddress): {
                stream.WriteInt(1);
                FfiConverterTypeLiveHubSource.INSTANCE.Write(source, stream);
                FfiConverterString.INSTANCE.Write(relayAddress, stream);
                return;
            }
            case LiveHubPreview.DirectFallbackWarning(var isGroup, var reason): {
                stream.WriteInt(2);
                FfiConverterBoolean.INSTANCE.Write(isGroup, stream);
                FfiConverterTypeDirectFallbackReason.INSTANCE.Write(reason, stream);
                return;
            }
            default:
                // Null or an unlisted LiveHubPreview subtype ends here and writes nothing.
                throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeLiveHubPreview.Write()");
        }
    }
}

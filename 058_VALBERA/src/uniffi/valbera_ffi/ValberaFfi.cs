/*
 * Defines plain records and, for most of them, a converter that moves each record across the
 * foreign boundary by reading, sizing and writing its fields one after another on a
 * BigEndianStream. Each converter handles fields in one fixed sequence, so Read must consume them
 * in exactly the sequence Write produced them, and AllocationSize sums the per-field sizes those
 * same writes need. Field work is delegated to shared primitive converters (string, unsigned
 * integers, booleans, optional string) through their INSTANCE fields. In every converter shown,
 * the wire order equals the record's parameter order.
 */
using System;
using System.Runtime.CompilerServices;

namespace uniffi.valbera_ffi;


record InviteLink (
    string Uri,
    ulong ExpiresAt,
    bool RelayPlacesFull
) {
}

class FfiConverterTypeInviteLink : FfiConverterRustBuffer<InviteLink> {
    public override InviteLink Read(BigEndianStream stream) {
        // Constructor arguments are evaluated left to right, so the three reads consume the stream
        // in the sequence Write emits: string, then 64-bit unsigned, then boolean.
        return new InviteLink(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The size is the plain sum of each field's size, so a longer Uri grows the total only through
    /// the string converter's share.
    /// </summary>
    public override int AllocationSize(InviteLink value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.Uri) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.RelayPlacesFull);
    }

    /// <summary>
    /// Any change here must be mirrored in Read and AllocationSize, or the other side decodes later
    /// fields from the wrong bytes.
    /// </summary>
    public override void Write(InviteLink value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Uri, stream);
        FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
        FfiConverterBoolean.INSTANCE.Write(value.RelayPlacesFull, stream);
    }

    public static FfiConverterTypeInviteLink INSTANCE = new FfiConverterTypeInviteLink();
}

/// <summary>
/// Group is nullable and goes through the optional-string converter, which carries its absence as
/// well as its value.
/// </summary>
record InvitePreview (
    string InviterId,
    ulong ExpiresAt,
    string? Group
) {
}

class FfiConverterTypeInvitePreview : FfiConverterRustBuffer<InvitePreview> {
    public override InvitePreview Read(BigEndianStream stream) {
        // Reads InviterId, ExpiresAt and Group in that order, matching Write below.
        return new InvitePreview(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterOptionalString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(InvitePreview value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.InviterId) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt) +
            FfiConverterOptionalString.INSTANCE.AllocationSize(value.Group);
    }

    public override void Write(InvitePreview value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.InviterId, stream);
        FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.Group, stream);
    }

    public static FfiConverterTypeInvitePreview INSTANCE = new FfiConverterTypeInvitePreview();
}

/// <summary>
/// Code and UserId are both strings, so swapping them in Read or Write would still compile but
/// would silently exchange their values.
/// </summary>
record LinkJoin (
    string Code,
    string UserId,
    ulong ExpiresAt
) {
}

class FfiConverterTypeLinkJoin : FfiConverterRustBuffer<LinkJoin> {
    public override LinkJoin Read(BigEndianStream stream) {
        return new LinkJoin(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(LinkJoin value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.Code) +
            FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt);
    }

    public override void Write(LinkJoin value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Code, stream);
        FfiConverterString.INSTANCE.Write(value.UserId, stream);
        FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
    }

    public static FfiConverterTypeLinkJoin INSTANCE = new FfiConverterTypeLinkJoin();
}

/// <summary>
/// LinkOffer has the same three field types in the same order as InviteLink, so their converters
/// produce the same byte layout for equal values.
/// </summary>
record LinkOffer (
    string Uri,
    ulong ExpiresAt,
    bool RelayPlacesFull
) {
}

class FfiConverterTypeLinkOffer : FfiConverterRustBuffer<LinkOffer> {
    public override LinkOffer Read(BigEndianStream stream) {
        return new LinkOffer(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(LinkOffer value) {
        return FfiConverterString.INSTANCE.AllocationSize(value.Uri) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.ExpiresAt) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.RelayPlacesFull);
    }

    public override void Write(LinkOffer value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.Uri, stream);
        FfiConverterUInt64.INSTANCE.Write(value.ExpiresAt, stream);
        FfiConverterBoolean.INSTANCE.Write(value.RelayPlacesFull, stream);
    }

    public static FfiConverterTypeLinkOffer INSTANCE = new FfiConverterTypeLinkOffer();
}

/// <summary>
/// Ready and Total are 32-bit unsigned counts, and nothing here checks that Ready stays at or below
/// Total.
/// </summary>
record LinkProgress (
    uint Ready,
    uint Total
) {
}

class FfiConverterTypeLinkProgress : FfiConverterRustBuffer<LinkProgress> {
    public override LinkProgress Read(BigEndianStream stream) {
        // Two consecutive reads of the same type: the first becomes Ready, the second Total.
        return new LinkProgress(
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(LinkProgress value) {
        return FfiConverterUInt32.INSTANCE.AllocationSize(value.Ready) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.Total);
    }

    public override void Write(LinkProgress value, BigEndianStream stream) {
        FfiConverterUInt32.INSTANCE.Write(value.Ready, stream);
        FfiConverterUInt32.INSTANCE.Write(value.Total, stream);
    }

    public static FfiConverterTypeLinkProgress INSTANCE = new FfiConverterTypeLinkProgress();
}

/// <summary>
/// LastSeen is the only nullable field of LinkedDevice, while LinkedAt is required, and no rule
/// here ties the three booleans to each other.
/// </summary>
record LinkedDevice (
    string DeviceId,
    ulong LinkedAt,
    bool IsThisDevice,
    bool HoldsRootKey,
    bool Gone,
    string Name,
    ulong? LastSeen
) {
}

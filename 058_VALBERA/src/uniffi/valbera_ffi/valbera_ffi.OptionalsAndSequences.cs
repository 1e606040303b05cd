/*
 * Converts optional values and arrays to and from the byte layout that a BigEndianStream reads and
 * writes, for data passed across the Rust buffer boundary. Each optional converter writes a
 * one-byte presence tag and, when a value is present, hands the payload to the matching per-type
 * converter. Each sequence converter writes a four-byte count and then every element through the
 * element converter. For every converter, AllocationSize counts the same bytes that Write
 * produces, so a buffer sized by one call fits the output of the other. Every converter is a
 * stateless singleton reached through its INSTANCE field.
 */
using System.Linq;
using System.Buffers;
using System.Runtime.CompilerServices;
#pragma warning disable 8625


namespace uniffi.valbera_ffi {
// NotCarried
class FfiConverterOptionalTypeNotCarried: FfiConverterRustBuffer<NotCarried?> {
    /// <summary>
    /// Shared singleton instance. The converter keeps no per-call state, so every caller and every
    /// enclosing converter can reuse this one object.
    /// </summary>
    public static FfiConverterOptionalTypeNotCarried INSTANCE = new FfiConverterOptionalTypeNotCarried();

    /// <summary>
    /// Reads the tag byte first. Only when the tag says a value is present does it read the
    /// payload, which starts on the very next byte.
    /// </summary>
    public override NotCarried? Read(BigEndianStream stream) {
        // Only a tag of 0 means absent. Any other byte, not just the 1 that Write emits, is taken
        // as present and the payload is read.
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeNotCarried.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Returns the tag byte plus the payload size from the inner converter. A null value takes 1
    /// byte, and a present value whose inner size is 10 takes 11.
    /// </summary>
    public override int AllocationSize(NotCarried? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeNotCarried.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// Writes the tag before the payload, which is the same order Read expects. Swapping the two
    /// steps would make Read treat the payload's first byte as the tag.
    /// </summary>
    public override void Write(NotCarried? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeNotCarried.INSTANCE.Write(value, stream);
        }
    }
}






// OfflineReason
class FfiConverterOptionalTypeOfflineReason: FfiConverterRustBuffer<OfflineReason?> {
    /// <summary>
    /// Same singleton pattern as the other converters. The tag-and-payload layout is identical;
    /// only the inner converter differs.
    /// </summary>
    public static FfiConverterOptionalTypeOfflineReason INSTANCE = new FfiConverterOptionalTypeOfflineReason();

    public override OfflineReason? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The stream position must sit just after the tag here. The inner converter reads the
        // OfflineReason payload from that point.
        return FfiConverterTypeOfflineReason.INSTANCE.Read(stream);
    }

    public override int AllocationSize(OfflineReason? value) {
        if (value == null) {
            return 1;
        } else {
            // This size has to equal what Write emits for the same value, otherwise a buffer sized
            // from it would be too small or would hold trailing bytes.
            return 1 + FfiConverterTypeOfflineReason.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(OfflineReason? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            // The tag 1 marks presence, and the inner converter then writes the full OfflineReason
            // payload.
            stream.WriteByte(1);
            FfiConverterTypeOfflineReason.INSTANCE.Write(value, stream);
        }
    }
}






// RestoreOffer
class FfiConverterOptionalTypeRestoreOffer: FfiConverterRustBuffer<RestoreOffer?> {
    public static FfiConverterOptionalTypeRestoreOffer INSTANCE = new FfiConverterOptionalTypeRestoreOffer();

    public override RestoreOffer? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // Returns whatever the RestoreOffer converter decodes. A malformed payload surfaces from
        // that converter, not from this wrapper.
        return FfiConverterTypeRestoreOffer.INSTANCE.Read(stream);
    }

    public override int AllocationSize(RestoreOffer? value) {
        if (value == null) {
            return 1;
        } else {
            // A null input returns 1 before the inner converter is consulted, so the inner
            // AllocationSize never receives null from here.
            return 1 + FfiConverterTypeRestoreOffer.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(RestoreOffer? value, BigEndianStream stream) {
        if (value == null) {
            // A null value becomes a single 0 byte and nothing else. The stream advances by
            // exactly the 1 that AllocationSize reported.
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeRestoreOffer.INSTANCE.Write(value, stream);
        }
    }
}






// RestoreStatus
class FfiConverterOptionalTypeRestoreStatus: FfiConverterRustBuffer<RestoreStatus?> {
    public static FfiConverterOptionalTypeRestoreStatus INSTANCE = new FfiConverterOptionalTypeRestoreStatus();

    public override RestoreStatus? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // Present values are delegated to the RestoreStatus converter, which reads the rest of the
        // encoding.
        return FfiConverterTypeRestoreStatus.INSTANCE.Read(stream);
    }

    public override int AllocationSize(RestoreStatus? value) {
        if (value == null) {
            return 1;
        } else {
            // Example: if the RestoreStatus converter reports 5 bytes, this returns 6, adding the
            // one-byte tag.
            return 1 + FfiConverterTypeRestoreStatus.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(RestoreStatus? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            // The tag and the payload are written back to back with no padding, so the sizes
            // simply add.
            stream.WriteByte(1);
            FfiConverterTypeRestoreStatus.INSTANCE.Write(value, stream);
        }
    }
}






// Retirement
class FfiConverterOptionalTypeRetirement: FfiConverterRustBuffer<Retirement?> {
    public static FfiConverterOptionalTypeRetirement INSTANCE = new FfiConverterOptionalTypeRetirement();

    public override Retirement? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The wrapper adds nothing after the payload. The next read on the stream starts right
        // after the Retirement bytes.
        return FfiConverterTypeRetirement.INSTANCE.Read(stream);
    }

    public override int AllocationSize(Retirement? value) {
        if (value == null) {
            return 1;
        } else {
            // The 1 counts the tag byte that Write always emits, whether or not a value follows
            // it.
            return 1 + FfiConverterTypeRetirement.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(Retirement? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The payload is written only on this branch, so an absent Retirement costs no bytes
            // beyond the tag.
            FfiConverterTypeRetirement.INSTANCE.Write(value, stream);
        }
    }
}






// SiblingLiveSession
class FfiConverterOptionalTypeSiblingLiveSession: FfiConverterRustBuffer<SiblingLiveSession?> {
    public static FfiConverterOptionalTypeSiblingLiveSession INSTANCE = new FfiConverterOptionalTypeSiblingLiveSession();

    public override SiblingLiveSession? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // Because the tag is consumed before this call, the SiblingLiveSession converter never
        // sees it.
        return FfiConverterTypeSiblingLiveSession.INSTANCE.Read(stream);
    }

    public override int AllocationSize(SiblingLiveSession? value) {
        if (value == null) {
            return 1;
        } else {
            // Payload size comes entirely from the inner converter. This wrapper contributes only
            // the tag byte.
            return 1 + FfiConverterTypeSiblingLiveSession.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(SiblingLiveSession? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // Write and Read share the 0 or 1 tag convention, so a value written here reads back
            // as present.
            FfiConverterTypeSiblingLiveSession.INSTANCE.Write(value, stream);
        }
    }
}






// SuccessorOffer
class FfiConverterOptionalTypeSuccessorOffer: FfiConverterRustBuffer<SuccessorOffer?> {
    public static FfiConverterOptionalTypeSuccessorOffer INSTANCE = new FfiConverterOptionalTypeSuccessorOffer();

    public override SuccessorOffer? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // Decoding of the SuccessorOffer body belongs to its own converter. This class only
        // decides presence.
        return FfiConverterTypeSuccessorOffer.INSTANCE.Read(stream);
    }

    public override int AllocationSize(SuccessorOffer? value) {
        if (value == null) {
            return 1;
        } else {
            // An absent SuccessorOffer costs 1 byte, and a present one costs 1 byte plus its body.
            return 1 + FfiConverterTypeSuccessorOffer.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(SuccessorOffer? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // Writing goes through the shared inner instance, just as Read and AllocationSize do,
            // so all three agree on the encoding.
            FfiConverterTypeSuccessorOffer.INSTANCE.Write(value, stream);
        }
    }
}






// WakePreview
class FfiConverterOptionalTypeWakePreview: FfiConverterRustBuffer<WakePreview?> {
    public static FfiConverterOptionalTypeWakePreview INSTANCE = new FfiConverterOptionalTypeWakePreview();

    public override WakePreview? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // A zero tag returns null before this line is reached, so no WakePreview payload is read
        // for it.
        return FfiConverterTypeWakePreview.INSTANCE.Read(stream);
    }

    public override int AllocationSize(WakePreview? value) {
        if (value == null) {
            return 1;
        } else {
            // The value is passed as-is, because the inner converter takes the same WakePreview
            // type that this wrapper holds.
            return 1 + FfiConverterTypeWakePreview.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(WakePreview? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // Tag 1 followed by the WakePreview encoding.
            FfiConverterTypeWakePreview.INSTANCE.Write(value, stream);
        }
    }
}






// ConnectionPath
class FfiConverterOptionalTypeConnectionPath: FfiConverterRustBuffer<ConnectionPath?> {
    public static FfiConverterOptionalTypeConnectionPath INSTANCE = new FfiConverterOptionalTypeConnectionPath();

    public override ConnectionPath? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The inner result is converted to the nullable return type of this method.
        return FfiConverterTypeConnectionPath.INSTANCE.Read(stream);
    }

    public override int AllocationSize(ConnectionPath? value) {
        if (value == null) {
            return 1;
        } else {
            // Unlike the wrappers above, this one passes value.Value to the inner converter. That
            // unwraps the nullable, which is known to be non-null on this branch.
            return 1 + FfiConverterTypeConnectionPath.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(ConnectionPath? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The value is unwrapped again for writing. This branch runs only after the null
            // check, so the unwrap always has a value.
            FfiConverterTypeConnectionPath.INSTANCE.Write(value.Value, stream);
        }
    }
}






// DeviceCopy
class FfiConverterOptionalTypeDeviceCopy: FfiConverterRustBuffer<DeviceCopy?> {
    public static FfiConverterOptionalTypeDeviceCopy INSTANCE = new FfiConverterOptionalTypeDeviceCopy();

    public override DeviceCopy? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // Reading is the same for both kinds of wrapper. Only AllocationSize and Write need the
        // unwrap.
        return FfiConverterTypeDeviceCopy.INSTANCE.Read(stream);
    }

    public override int AllocationSize(DeviceCopy? value) {
        if (value == null) {
            return 1;
        } else {
            // Example: if a DeviceCopy encodes to 4 bytes, this returns 5. A null DeviceCopy
            // returns 1.
            return 1 + FfiConverterTypeDeviceCopy.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(DeviceCopy? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The unwrapped DeviceCopy is written right after the presence tag.
            FfiConverterTypeDeviceCopy.INSTANCE.Write(value.Value, stream);
        }
    }
}






// FfiCallMediaKind
class FfiConverterOptionalTypeFfiCallMediaKind: FfiConverterRustBuffer<FfiCallMediaKind?> {
    public static FfiConverterOptionalTypeFfiCallMediaKind INSTANCE = new FfiConverterOptionalTypeFfiCallMediaKind();

    public override FfiCallMediaKind? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The FfiCallMediaKind converter reads its own encoding right after the tag byte.
        return FfiConverterTypeFfiCallMediaKind.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FfiCallMediaKind? value) {
        if (value == null) {
            return 1;
        } else {
            // Size is 1 for the tag plus whatever the media-kind converter reports for the
            // unwrapped value.
            return 1 + FfiConverterTypeFfiCallMediaKind.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(FfiCallMediaKind? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The unwrap is safe here only because the null branch above has already returned the
            // 0 tag.
            FfiConverterTypeFfiCallMediaKind.INSTANCE.Write(value.Value, stream);
        }
    }
}






// FfiLiveTransport
class FfiConverterOptionalTypeFfiLiveTransport: FfiConverterRustBuffer<FfiLiveTransport?> {
    public static FfiConverterOptionalTypeFfiLiveTransport INSTANCE = new FfiConverterOptionalTypeFfiLiveTransport();

    public override FfiLiveTransport? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // Any nonzero tag leads here, and the FfiLiveTransport payload is decoded.
        return FfiConverterTypeFfiLiveTransport.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FfiLiveTransport? value) {
        if (value == null) {
            return 1;
        } else {
            // The sum must match the bytes written below for the same value.
            return 1 + FfiConverterTypeFfiLiveTransport.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(FfiLiveTransport? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The unwrapped FfiLiveTransport is written immediately after tag 1.
            FfiConverterTypeFfiLiveTransport.INSTANCE.Write(value.Value, stream);
        }
    }
}






// FfiPresenceStatus
class FfiConverterOptionalTypeFfiPresenceStatus: FfiConverterRustBuffer<FfiPresenceStatus?> {
    public static FfiConverterOptionalTypeFfiPresenceStatus INSTANCE = new FfiConverterOptionalTypeFfiPresenceStatus();

    public override FfiPresenceStatus? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // After the tag, the presence-status converter reads the encoded value.
        return FfiConverterTypeFfiPresenceStatus.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FfiPresenceStatus? value) {
        if (value == null) {
            return 1;
        } else {
            // A null value needs only the 1-byte tag. Otherwise the inner size of the unwrapped
            // status is added.
            return 1 + FfiConverterTypeFfiPresenceStatus.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(FfiPresenceStatus? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The order is tag first, then the encoding, which matches Read.
            FfiConverterTypeFfiPresenceStatus.INSTANCE.Write(value.Value, stream);
        }
    }
}






// FfiVideoCodec
class FfiConverterOptionalTypeFfiVideoCodec: FfiConverterRustBuffer<FfiVideoCodec?> {
    public static FfiConverterOptionalTypeFfiVideoCodec INSTANCE = new FfiConverterOptionalTypeFfiVideoCodec();

    public override FfiVideoCodec? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The codec converter decodes the value that follows a nonzero tag.
        return FfiConverterTypeFfiVideoCodec.INSTANCE.Read(stream);
    }

    public override int AllocationSize(FfiVideoCodec? value) {
        if (value == null) {
            return 1;
        } else {
            // Example: an inner size of 4 gives 5, and null gives 1.
            return 1 + FfiConverterTypeFfiVideoCodec.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(FfiVideoCodec? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The unwrapped codec is written after the presence byte.
            FfiConverterTypeFfiVideoCodec.INSTANCE.Write(value.Value, stream);
        }
    }
}






// MemberRole
class FfiConverterOptionalTypeMemberRole: FfiConverterRustBuffer<MemberRole?> {
    public static FfiConverterOptionalTypeMemberRole INSTANCE = new FfiConverterOptionalTypeMemberRole();

    public override MemberRole? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The MemberRole decode is delegated to its converter once the tag shows a value is
        // present.
        return FfiConverterTypeMemberRole.INSTANCE.Read(stream);
    }

    public override int AllocationSize(MemberRole? value) {
        if (value == null) {
            return 1;
        } else {
            // The value is unwrapped before sizing, following the same pattern as the other
            // value-type wrappers.
            return 1 + FfiConverterTypeMemberRole.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(MemberRole? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // Tag 1 is followed by the MemberRole encoding from the shared converter.
            FfiConverterTypeMemberRole.INSTANCE.Write(value.Value, stream);
        }
    }
}






// PeerVersion
class FfiConverterOptionalTypePeerVersion: FfiConverterRustBuffer<PeerVersion?> {
    public static FfiConverterOptionalTypePeerVersion INSTANCE = new FfiConverterOptionalTypePeerVersion();

    public override PeerVersion? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The PeerVersion bytes follow the tag directly and are read by its converter.
        return FfiConverterTypePeerVersion.INSTANCE.Read(stream);
    }

    public override int AllocationSize(PeerVersion? value) {
        if (value == null) {
            return 1;
        } else {
            // The result is the tag byte plus the inner size of the unwrapped PeerVersion.
            return 1 + FfiConverterTypePeerVersion.INSTANCE.AllocationSize(value.Value);
        }
    }

    public override void Write(PeerVersion? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // The unwrapped PeerVersion is written only after the null case has been ruled out.
            FfiConverterTypePeerVersion.INSTANCE.Write(value.Value, stream);
        }
    }
}






// WakeNotice
class FfiConverterOptionalTypeWakeNotice: FfiConverterRustBuffer<WakeNotice?> {
    public static FfiConverterOptionalTypeWakeNotice INSTANCE = new FfiConverterOptionalTypeWakeNotice();

    public override WakeNotice? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // WakeNotice is read like the first group of wrappers, with no unwrapping on any path.
        return FfiConverterTypeWakeNotice.INSTANCE.Read(stream);
    }

    public override int AllocationSize(WakeNotice? value) {
        if (value == null) {
            return 1;
        } else {
            // The value is passed without .Value, matching the reference-style wrappers at the top
            // of the file.
            return 1 + FfiConverterTypeWakeNotice.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(WakeNotice? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            // Tag 1, then the WakeNotice payload.
            FfiConverterTypeWakeNotice.INSTANCE.Write(value, stream);
        }
    }
}






// string
class FfiConverterOptionalSequenceString: FfiConverterRustBuffer<string[]?> {
    public static FfiConverterOptionalSequenceString INSTANCE = new FfiConverterOptionalSequenceString();

    /// <summary>
    /// Wraps a whole string array in one presence tag. A present array is then read as a
    /// length-prefixed sequence.
    /// </summary>
    public override string[]? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // On the present path the sequence converter reads the four-byte count and every element.
        return FfiConverterSequenceString.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Example: null takes 1 byte. An empty array takes 1 + 4 = 5, since the sequence still writes
    /// its zero count.
    /// </summary>
    public override int AllocationSize(string[]? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterSequenceString.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// A null array and an empty array stay distinct here: null writes only tag 0, while an empty
    /// array writes tag 1 and a zero count.
    /// </summary>
    public override void Write(string[]? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterSequenceString.INSTANCE.Write(value, stream);
        }
    }
}






// string
class FfiConverterSequenceString: FfiConverterRustBuffer<string[]> {
    /// <summary>
    /// Sequence converters have no presence tag. Every encoding starts with a four-byte element
    /// count.
    /// </summary>
    public static FfiConverterSequenceString INSTANCE = new FfiConverterSequenceString();

    /// <summary>
    /// Reads the count, then reads exactly that many strings in order. Each string read starts
    /// where the previous one ended.
    /// </summary>
    public override string[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        // A zero count returns an empty array at once. A negative count would make the array
        // allocation below throw an OverflowException.
        if (length == 0) {
            return [];
        }
        var result = new string[length];
        for (int i = 0; i < length; i++) {
            // Elements are filled in stream order, so index i holds the i-th encoded string.
            result[i] = FfiConverterString.INSTANCE.Read(stream);
        }
        return result;
    }

    /// <summary>
    /// The result is 4 bytes for the count plus the summed element sizes. A null array counts as 4,
    /// matching the zero count that Write emits for it.
    /// </summary>
    public override int AllocationSize(string[] value) {
        int sizeForLength = 4;
        // Binds the element sizing method to a delegate once, before the sum runs over the items.
        var allocationSizeFn = FfiConverterString.INSTANCE.AllocationSize;
        // Enumerable.Sum over int values throws OverflowException if the total exceeds
        // int.MaxValue, rather than wrapping.
        int sizeForItems = value?.Sum(item => allocationSizeFn(item)) ?? 0;
        return sizeForLength + sizeForItems;
    }

    public override void Write(string[] value, BigEndianStream stream) {
        // A null array is written as a zero count. It therefore reads back as an empty array, not
        // as null.
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        // The count must be written before any element, because Read allocates the result array
        // from it.
        stream.WriteInt(value.Length);
        var writerFn = FfiConverterString.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }
}






// AdminVote
class FfiConverterSequenceTypeAdminVote: FfiConverterRustBuffer<AdminVote[]> {
    public static FfiConverterSequenceTypeAdminVote INSTANCE = new FfiConverterSequenceTypeAdminVote();

    public override AdminVote[] Read(BigEndianStream stream) {
        // The count comes first. Every AdminVote after it is decoded by the element converter.
        var length = stream.ReadInt();
        if (length == 0) {
            return [];
        }
        // The array is sized from the count before any element is read.
        var result = new AdminVote[length];
        for (int i = 0; i < length; i++) {
            result[i] = FfiConverterTypeAdminVote.INSTANCE.Read(stream);
        }
        return result;
    }

    public override int AllocationSize(AdminVote[] value) {
        int sizeForLength = 4;
        var allocationSizeFn = FfiConverterTypeAdminVote.INSTANCE.AllocationSize;
        // Each vote's size comes from the AdminVote converter. Example: three votes of 8 bytes
        // each give 4 + 24 = 28.
        int sizeForItems = value?.Sum(item => allocationSizeFn(item)) ?? 0;
        return sizeForLength + sizeForItems;
    }

    public override void Write(AdminVote[] value, BigEndianStream stream) {
        if (value == null) {
            // A null array is written as a count of 0 and no elements.
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Length);
        var writerFn = FfiConverterTypeAdminVote.INSTANCE.Write;
        // Elements are written in array order, which is the order Read fills them.
        value.ForEach(item => writerFn(item, stream));
    }
}






// BoardComment
class FfiConverterSequenceTypeBoardComment: FfiConverterRustBuffer<BoardComment[]> {
    public static FfiConverterSequenceTypeBoardComment INSTANCE = new FfiConverterSequenceTypeBoardComment();

    public override BoardComment[] Read(BigEndianStream stream) {
        // Reads the four-byte count of BoardComment entries that follow.
        var length = stream.ReadInt();
        if (length == 0) {
            return [];
        }
        var result = new BoardComment[length];
        for (int i = 0; i < length; i++) {
            // Each comment is decoded in sequence from the current stream position.
            result[i] = FfiConverterTypeBoardComment.INSTANCE.Read(stream);
        }
        return result;
    }

    public override int AllocationSize(BoardComment[] value) {
        int sizeForLength = 4;
        var allocationSizeFn = FfiConverterTypeBoardComment.INSTANCE.AllocationSize;
        // A null array contributes 0 item bytes, leaving only the 4-byte count.
        int sizeForItems = value?.Sum(item => allocationSizeFn(item)) ?? 0;
        return sizeForLength + sizeForItems;
    }

    public override void Write(BoardComment[] value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        // The count written here is the array length, so Read gets back the same number of
        // comments.
        stream.WriteInt(value.Length);
        var writerFn = FfiConverterTypeBoardComment.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }
}






// BoardNotifiable
class FfiConverterSequenceTypeBoardNotifiable: FfiConverterRustBuffer<BoardNotifiable[]> {
    public static FfiConverterSequenceTypeBoardNotifiable INSTANCE = new FfiConverterSequenceTypeBoardNotifiable();

    public override BoardNotifiable[] Read(BigEndianStream stream) {
        // The count of BoardNotifiable entries precedes the entries themselves.
        var length = stream.ReadInt();
        if (length == 0) {
            return [];
        }
        var result = new BoardNotifiable[length];
        for (int i = 0; i < length; i++) {
            // The element converter decodes one entry per iteration.
            result[i] = FfiConverterTypeBoardNotifiable.INSTANCE.Read(stream);
        }
        return result;
    }

    public override int AllocationSize(BoardNotifiable[] value) {
        int sizeForLength = 4;
        var allocationSizeFn = FfiConverterTypeBoardNotifiable.INSTANCE.AllocationSize;
        // The summed entry sizes plus the count must match the bytes that Write produces for the
        // same array.
        int sizeForItems = value?.Sum(item => allocationSizeFn(item)) ?? 0;
        return sizeForLength + sizeForItems;
    }

    public override void Write(BoardNotifiable[] value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Length);
        var writerFn = FfiConverterTypeBoardNotifiable.INSTANCE.Write;
        // Entries are written back to back with no separators, relying on each element encoding to
        // delimit itself.
        value.ForEach(item => writerFn(item, stream));
    }
}






// BoardPost
class FfiConverterSequenceTypeBoardPost: FfiConverterRustBuffer<BoardPost[]> {
    public static FfiConverterSequenceTypeBoardPost INSTANCE = new FfiConverterSequenceTypeBoardPost();

    public override BoardPost[] Read(BigEndianStream stream) {
        // A zero count returns an empty BoardPost array without reading further.
        var length = stream.ReadInt();
        if (length == 0) {
            return [];
        }
        var result = new BoardPost[length];
        for (int i = 0; i < length; i++) {
            // Posts are decoded one after another, in the order they were written.
            result[i] = FfiConverterTypeBoardPost.INSTANCE.Read(stream);
        }
        return result;
    }

    public override int AllocationSize(BoardPost[] value) {
        int sizeForLength = 4;
        var allocationSizeFn = FfiConverterTypeBoardPost.INSTANCE.AllocationSize;
        // An empty array gives a total of 4, the size of the zero count alone.
        int sizeForItems = value?.Sum(item => allocationSizeFn(item)) ?? 0;
        return sizeForLength + sizeForItems;
    }

    public override void Write(BoardPost[] value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Length);
        var writerFn = FfiConverterTypeBoardPost.INSTANCE.Write;
        // Each post is written through the shared BoardPost converter after the count.
        value.ForEach(item => writerFn(item, stream));
    }
}






// Contact
class FfiConverterSequenceTypeContact: FfiConverterRustBuffer<Contact[]> {
    public static FfiConverterSequenceTypeContact INSTANCE = new FfiConverterSequenceTypeContact();

    public override Contact[] Read(BigEndianStream stream) {
        // The count leads, followed by that many Contact encodings.
        var length = stream.ReadInt();
        if (length == 0) {
            return [];
        }
        var result = new Contact[length];
        for (int i = 0; i < length; i++) {
            // Every contact is read by the Contact converter from where the previous one stopped.
            result[i] = FfiConverterTypeContact.INSTANCE.Read(stream);
        }
        return result;
    }

    public override int AllocationSize(Contact[] value) {
        int sizeForLength = 4;
        var allocationSizeFn = FfiConverterTypeContact.INSTANCE.AllocationSize;
        // Example: two contacts of 12 and 20 bytes give 4 + 32 = 36.
        int sizeForItems = value?.Sum(item => allocationSizeFn(item)) ?? 0;
        return sizeForLength + sizeForItems;
    }

    public override void Write(Contact[] value, BigEndianStream stream) {
        if (value == null) {
            // A null array and an empty array produce identical bytes, a single zero count.
            stream.WriteInt(0);
            return;
        }

        stream.WriteInt(value.Length);
        var writerFn = FfiConverterTypeContact.INSTANCE.Write;
        // Contacts are written in index order after the count.
        value.ForEach(item => writerFn(item, stream));
    }
}
}

/*
 * Converts arrays of fifteen element types to and from a length-prefixed binary layout on a
 * BigEndianStream, with one converter class per element type. Each class reads or writes a 4-byte
 * item count and then passes each element to the matching single-item converter's INSTANCE, so a
 * sequence is the count followed by the element encodings placed back to back. AllocationSize
 * follows Write: 4 bytes for the count plus the sum of the element sizes, and both treat a null
 * array as an empty one. Read relies on the count alone to decide how many element reads follow.
 */
using System;
using System.Linq;

namespace uniffi.valbera_ffi {

    /// <summary>
    /// Sequence converter for Conversation[]. Read, AllocationSize and Write must keep the same
    /// layout, so changing one of them without the others breaks the round trip.
    /// </summary>
    internal class FfiConverterSequenceTypeConversation : FfiConverterRustBuffer<Conversation[]> {
      /// <summary>
      /// Shared instance used by callers; the class holds no fields of its own, so one object
      /// serves every call.
      /// </summary>
      public static FfiConverterSequenceTypeConversation INSTANCE = new FfiConverterSequenceTypeConversation();

      public override Conversation[] Read(BigEndianStream stream) {
        // The count comes first. A negative count makes the array allocation below throw
        // OverflowException, and a count larger than the remaining data fails inside an element
        // read.
        var length = stream.ReadInt();
        // A zero count returns the shared empty array without calling the element converter, so
        // every empty result is the same zero-length instance.
        if (length == 0) {
            return System.Array.Empty<Conversation>();
        }
        var result = new Conversation[length];
        // Elements are read back to back in index order, and each call advances the stream past
        // one element, so result[0] holds the first element that was written.
        Func<BigEndianStream, Conversation> readerFn = FfiConverterTypeConversation.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(Conversation[] value) {
        // The 4 covers the single int that Write emits for the count.
        var sizeForLength = 4;
        // A null array is sized as the count alone, which matches Write emitting a bare 0 for
        // null.
        if (value == null) {
          return sizeForLength;
        }
        Func<Conversation, int> allocationSizeFn = FfiConverterTypeConversation.INSTANCE.AllocationSize;

            // Example: three elements sized 10, 12 and 8 sum to 30, so the method returns 34.
            // Enumerable.Sum over ints is checked and throws OverflowException if the total
            // exceeds int.MaxValue.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(Conversation[] value, BigEndianStream stream) {
        // Null is written as count 0, so reading it back gives an empty array rather than null.
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // The count has to precede the elements because Read sizes its array from it before
        // reading any element.
        stream.WriteInt(value.Length);
        Action<Conversation, BigEndianStream> writerFn = FfiConverterTypeConversation.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for FfiFileItem[], using the same count-then-elements layout; the bytes
    /// of each element come from FfiConverterTypeFfiFileItem.
    /// </summary>
    internal class FfiConverterSequenceTypeFfiFileItem : FfiConverterRustBuffer<FfiFileItem[]> {
      public static FfiConverterSequenceTypeFfiFileItem INSTANCE = new FfiConverterSequenceTypeFfiFileItem();

      public override FfiFileItem[] Read(BigEndianStream stream) {
        // Example: a stream holding count 2 followed by two encoded items yields a two-element
        // array, with the stream left just after the second item.
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<FfiFileItem>();
        }
        var result = new FfiFileItem[length];
        Func<BigEndianStream, FfiFileItem> readerFn = FfiConverterTypeFfiFileItem.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(FfiFileItem[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<FfiFileItem, int> allocationSizeFn = FfiConverterTypeFfiFileItem.INSTANCE.AllocationSize;

            // Each element is sized through its own converter, so every element adds whatever size
            // that converter reports for it rather than a fixed width.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(FfiFileItem[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // Value.Length is the count Read will later use to allocate its array, so the number of
        // elements written must equal it.
        stream.WriteInt(value.Length);
        Action<FfiFileItem, BigEndianStream> writerFn = FfiConverterTypeFfiFileItem.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for FfiFolderItem[]. It shares the layout of the other sequence
    /// converters here and differs only in the element converter it delegates to.
    /// </summary>
    internal class FfiConverterSequenceTypeFfiFolderItem : FfiConverterRustBuffer<FfiFolderItem[]> {
      public static FfiConverterSequenceTypeFfiFolderItem INSTANCE = new FfiConverterSequenceTypeFfiFolderItem();

      public override FfiFolderItem[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            // Returning early skips both the array allocation and the delegate lookup for empty
            // sequences.
            return System.Array.Empty<FfiFolderItem>();
        }
        var result = new FfiFolderItem[length];
        Func<BigEndianStream, FfiFolderItem> readerFn = FfiConverterTypeFfiFolderItem.INSTANCE.Read;

        // If an element read throws partway through, the partially filled array is dropped and the
        // stream stays wherever that element read stopped.
        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(FfiFolderItem[] value) {
        var sizeForLength = 4;
        // Sizing null as 4 bytes keeps this method in step with Write, so a buffer sized from it
        // fits what Write produces.
        if (value == null) {
          return sizeForLength;
        }
        Func<FfiFolderItem, int> allocationSizeFn = FfiConverterTypeFfiFolderItem.INSTANCE.AllocationSize;

            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(FfiFolderItem[] value, BigEndianStream stream) {
        // Writing 0 for null keeps the stream well formed, since Read always expects a count
        // first.
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        stream.WriteInt(value.Length);
        Action<FfiFolderItem, BigEndianStream> writerFn = FfiConverterTypeFfiFolderItem.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for FfiMentionCandidate[]; the layout is a 4-byte count followed by each
    /// candidate's encoding from FfiConverterTypeFfiMentionCandidate.
    /// </summary>
    internal class FfiConverterSequenceTypeFfiMentionCandidate : FfiConverterRustBuffer<FfiMentionCandidate[]> {
      public static FfiConverterSequenceTypeFfiMentionCandidate INSTANCE = new FfiConverterSequenceTypeFfiMentionCandidate();

      public override FfiMentionCandidate[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            // An empty sequence on the wire becomes a zero-length array here, never null.
            return System.Array.Empty<FfiMentionCandidate>();
        }
        var result = new FfiMentionCandidate[length];
        Func<BigEndianStream, FfiMentionCandidate> readerFn = FfiConverterTypeFfiMentionCandidate.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(FfiMentionCandidate[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<FfiMentionCandidate, int> allocationSizeFn = FfiConverterTypeFfiMentionCandidate.INSTANCE.AllocationSize;

            // Example: five candidates of 20 bytes each give 100, so the total is 104.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(FfiMentionCandidate[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // Example: an array of five candidates writes 5 first, then the five element encodings.
        stream.WriteInt(value.Length);
        Action<FfiMentionCandidate, BigEndianStream> writerFn = FfiConverterTypeFfiMentionCandidate.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for FfiPresenceEntry[], with the count-prefixed layout used by each class
    /// in this namespace.
    /// </summary>
    internal class FfiConverterSequenceTypeFfiPresenceEntry : FfiConverterRustBuffer<FfiPresenceEntry[]> {
      public static FfiConverterSequenceTypeFfiPresenceEntry INSTANCE = new FfiConverterSequenceTypeFfiPresenceEntry();

      public override FfiPresenceEntry[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<FfiPresenceEntry>();
        }
        // The array is allocated at full size from the count before any element is read, so a
        // large count allocates memory up front.
        var result = new FfiPresenceEntry[length];
        Func<BigEndianStream, FfiPresenceEntry> readerFn = FfiConverterTypeFfiPresenceEntry.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(FfiPresenceEntry[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<FfiPresenceEntry, int> allocationSizeFn = FfiConverterTypeFfiPresenceEntry.INSTANCE.AllocationSize;

            // A zero-length array sums to 0, so the result is 4, the same as for null.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(FfiPresenceEntry[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // An empty array and null produce identical bytes, a single count of 0.
        stream.WriteInt(value.Length);
        Action<FfiPresenceEntry, BigEndianStream> writerFn = FfiConverterTypeFfiPresenceEntry.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for FfiRemoteCallMediaState[]; the element encoding comes from
    /// FfiConverterTypeFfiRemoteCallMediaState.
    /// </summary>
    internal class FfiConverterSequenceTypeFfiRemoteCallMediaState : FfiConverterRustBuffer<FfiRemoteCallMediaState[]> {
      public static FfiConverterSequenceTypeFfiRemoteCallMediaState INSTANCE = new FfiConverterSequenceTypeFfiRemoteCallMediaState();

      public override FfiRemoteCallMediaState[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<FfiRemoteCallMediaState>();
        }
        var result = new FfiRemoteCallMediaState[length];
        // The element reader is taken once as a delegate and reused for every index in the loop
        // below.
        Func<BigEndianStream, FfiRemoteCallMediaState> readerFn = FfiConverterTypeFfiRemoteCallMediaState.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(FfiRemoteCallMediaState[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<FfiRemoteCallMediaState, int> allocationSizeFn = FfiConverterTypeFfiRemoteCallMediaState.INSTANCE.AllocationSize;

            // Example: one element of 9 bytes gives 4 + 9 = 13.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(FfiRemoteCallMediaState[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        stream.WriteInt(value.Length);
        // Elements are written straight after the count with no separators, so Read depends on
        // each element reader consuming exactly that element's bytes.
        Action<FfiRemoteCallMediaState, BigEndianStream> writerFn = FfiConverterTypeFfiRemoteCallMediaState.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for GroupInviteProposal[], laid out as a count followed by the proposals.
    /// </summary>
    internal class FfiConverterSequenceTypeGroupInviteProposal : FfiConverterRustBuffer<GroupInviteProposal[]> {
      public static FfiConverterSequenceTypeGroupInviteProposal INSTANCE = new FfiConverterSequenceTypeGroupInviteProposal();

      public override GroupInviteProposal[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        // A count of 0 ends the read after only the 4 count bytes have been consumed.
        if (length == 0) {
            return System.Array.Empty<GroupInviteProposal>();
        }
        var result = new GroupInviteProposal[length];
        Func<BigEndianStream, GroupInviteProposal> readerFn = FfiConverterTypeGroupInviteProposal.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(GroupInviteProposal[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<GroupInviteProposal, int> allocationSizeFn = FfiConverterTypeGroupInviteProposal.INSTANCE.AllocationSize;

            // This total must equal the number of bytes Write emits for the same array, otherwise
            // a buffer sized from it will be too small or too large.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(GroupInviteProposal[] value, BigEndianStream stream) {
        // Null takes the same 4-byte path here that AllocationSize reserves for it.
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        stream.WriteInt(value.Length);
        Action<GroupInviteProposal, BigEndianStream> writerFn = FfiConverterTypeGroupInviteProposal.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for GroupRelay[], delegating each relay to FfiConverterTypeGroupRelay.
    /// </summary>
    internal class FfiConverterSequenceTypeGroupRelay : FfiConverterRustBuffer<GroupRelay[]> {
      public static FfiConverterSequenceTypeGroupRelay INSTANCE = new FfiConverterSequenceTypeGroupRelay();

      public override GroupRelay[] Read(BigEndianStream stream) {
        // Example: a count of 1 leads to exactly one element read, after which the stream sits at
        // the first byte past that relay.
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<GroupRelay>();
        }
        var result = new GroupRelay[length];
        Func<BigEndianStream, GroupRelay> readerFn = FfiConverterTypeGroupRelay.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(GroupRelay[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<GroupRelay, int> allocationSizeFn = FfiConverterTypeGroupRelay.INSTANCE.AllocationSize;

            // Example: relays sized 16 and 24 sum to 40, so the method returns 44.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(GroupRelay[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // The count is the array length at the moment of writing; any element the array holds,
        // including a null slot, is passed to the element writer.
        stream.WriteInt(value.Length);
        Action<GroupRelay, BigEndianStream> writerFn = FfiConverterTypeGroupRelay.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for GroupRelayCandidate[], with the same count-then-elements layout.
    /// </summary>
    internal class FfiConverterSequenceTypeGroupRelayCandidate : FfiConverterRustBuffer<GroupRelayCandidate[]> {
      public static FfiConverterSequenceTypeGroupRelayCandidate INSTANCE = new FfiConverterSequenceTypeGroupRelayCandidate();

      public override GroupRelayCandidate[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<GroupRelayCandidate>();
        }
        // Result slots stay at their default value until the loop fills them, and the array is
        // returned only after all of them are read.
        var result = new GroupRelayCandidate[length];
        Func<BigEndianStream, GroupRelayCandidate> readerFn = FfiConverterTypeGroupRelayCandidate.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(GroupRelayCandidate[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<GroupRelayCandidate, int> allocationSizeFn = FfiConverterTypeGroupRelayCandidate.INSTANCE.AllocationSize;

            // Each element's size comes from FfiConverterTypeGroupRelayCandidate, so this total
            // depends on that converter and the element writer agreeing.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(GroupRelayCandidate[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // The count is written before the delegate lookup so that it always comes first in the
        // stream.
        stream.WriteInt(value.Length);
        Action<GroupRelayCandidate, BigEndianStream> writerFn = FfiConverterTypeGroupRelayCandidate.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for IgnoredUser[], reading and writing a 4-byte count followed by each
    /// element.
    /// </summary>
    internal class FfiConverterSequenceTypeIgnoredUser : FfiConverterRustBuffer<IgnoredUser[]> {
      public static FfiConverterSequenceTypeIgnoredUser INSTANCE = new FfiConverterSequenceTypeIgnoredUser();

      public override IgnoredUser[] Read(BigEndianStream stream) {
        // The count is the only bound on the loop; no end-of-data check runs here besides what the
        // element reads do.
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<IgnoredUser>();
        }
        var result = new IgnoredUser[length];
        Func<BigEndianStream, IgnoredUser> readerFn = FfiConverterTypeIgnoredUser.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(IgnoredUser[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<IgnoredUser, int> allocationSizeFn = FfiConverterTypeIgnoredUser.INSTANCE.AllocationSize;

            // Example: an array of two users sized 12 each gives 24, so the total is 28.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(IgnoredUser[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // Example: two users produce count 2 followed by the first user's bytes and then the
        // second's.
        stream.WriteInt(value.Length);
        Action<IgnoredUser, BigEndianStream> writerFn = FfiConverterTypeIgnoredUser.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for LinkedDevice[], built on FfiConverterTypeLinkedDevice for each
    /// element.
    /// </summary>
    internal class FfiConverterSequenceTypeLinkedDevice : FfiConverterRustBuffer<LinkedDevice[]> {
      public static FfiConverterSequenceTypeLinkedDevice INSTANCE = new FfiConverterSequenceTypeLinkedDevice();

      public override LinkedDevice[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            // Because the empty array is shared, callers comparing by reference see every empty
            // result as the same object.
            return System.Array.Empty<LinkedDevice>();
        }
        var result = new LinkedDevice[length];
        Func<BigEndianStream, LinkedDevice> readerFn = FfiConverterTypeLinkedDevice.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(LinkedDevice[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<LinkedDevice, int> allocationSizeFn = FfiConverterTypeLinkedDevice.INSTANCE.AllocationSize;

            // The count's 4 bytes are added once for the whole array, not once per element.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(LinkedDevice[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // Read fills indices in ascending order, so elements must appear in the stream in array
        // order for them to land at the same positions.
        stream.WriteInt(value.Length);
        Action<LinkedDevice, BigEndianStream> writerFn = FfiConverterTypeLinkedDevice.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for LinkedDeviceNote[], with a count prefix followed by each note's
    /// encoding.
    /// </summary>
    internal class FfiConverterSequenceTypeLinkedDeviceNote : FfiConverterRustBuffer<LinkedDeviceNote[]> {
      public static FfiConverterSequenceTypeLinkedDeviceNote INSTANCE = new FfiConverterSequenceTypeLinkedDeviceNote();

      public override LinkedDeviceNote[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<LinkedDeviceNote>();
        }
        // Example: a count of 3 allocates three slots and performs three element reads, one per
        // slot.
        var result = new LinkedDeviceNote[length];
        Func<BigEndianStream, LinkedDeviceNote> readerFn = FfiConverterTypeLinkedDeviceNote.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(LinkedDeviceNote[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<LinkedDeviceNote, int> allocationSizeFn = FfiConverterTypeLinkedDeviceNote.INSTANCE.AllocationSize;

            // Example: notes sized 7, 7 and 30 sum to 44, so the method returns 48.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(LinkedDeviceNote[] value, BigEndianStream stream) {
        // Writing only the count keeps a null array at 4 bytes, which is what AllocationSize
        // reported for it.
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        stream.WriteInt(value.Length);
        Action<LinkedDeviceNote, BigEndianStream> writerFn = FfiConverterTypeLinkedDeviceNote.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for LiveInvite[], delegating each invite to FfiConverterTypeLiveInvite.
    /// </summary>
    internal class FfiConverterSequenceTypeLiveInvite : FfiConverterRustBuffer<LiveInvite[]> {
      public static FfiConverterSequenceTypeLiveInvite INSTANCE = new FfiConverterSequenceTypeLiveInvite();

      public override LiveInvite[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<LiveInvite>();
        }
        var result = new LiveInvite[length];
        // Each element read picks up exactly where the previous one stopped, so a wrong byte count
        // in one invite misaligns all those after it.
        Func<BigEndianStream, LiveInvite> readerFn = FfiConverterTypeLiveInvite.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(LiveInvite[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<LiveInvite, int> allocationSizeFn = FfiConverterTypeLiveInvite.INSTANCE.AllocationSize;

            // With no elements the sum is 0 and only the 4-byte count remains.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(LiveInvite[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // Example: an empty array writes the single count 0 and no element bytes.
        stream.WriteInt(value.Length);
        Action<LiveInvite, BigEndianStream> writerFn = FfiConverterTypeLiveInvite.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for LiveParticipant[], using the same count-prefixed layout.
    /// </summary>
    internal class FfiConverterSequenceTypeLiveParticipant : FfiConverterRustBuffer<LiveParticipant[]> {
      public static FfiConverterSequenceTypeLiveParticipant INSTANCE = new FfiConverterSequenceTypeLiveParticipant();

      public override LiveParticipant[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            // The early return means an empty sequence consumes only its 4 count bytes from the
            // stream.
            return System.Array.Empty<LiveParticipant>();
        }
        var result = new LiveParticipant[length];
        Func<BigEndianStream, LiveParticipant> readerFn = FfiConverterTypeLiveParticipant.INSTANCE.Read;

        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(LiveParticipant[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<LiveParticipant, int> allocationSizeFn = FfiConverterTypeLiveParticipant.INSTANCE.AllocationSize;

            // Example: four participants of 15 bytes each give 60, so the total is 64.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(LiveParticipant[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // After the count, each participant is handed to FfiConverterTypeLiveParticipant.Write on
        // the same stream.
        stream.WriteInt(value.Length);
        Action<LiveParticipant, BigEndianStream> writerFn = FfiConverterTypeLiveParticipant.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }

    /// <summary>
    /// Sequence converter for Member[], laid out as a count and then each member's encoding from
    /// FfiConverterTypeMember.
    /// </summary>
    internal class FfiConverterSequenceTypeMember : FfiConverterRustBuffer<Member[]> {
      public static FfiConverterSequenceTypeMember INSTANCE = new FfiConverterSequenceTypeMember();

      public override Member[] Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        if (length == 0) {
            return System.Array.Empty<Member>();
        }
        var result = new Member[length];
        Func<BigEndianStream, Member> readerFn = FfiConverterTypeMember.INSTANCE.Read;

        // Example: count 2 fills result[0] and then result[1], each from consecutive bytes of the
        // stream.
        for (int i = 0; i < length; i++) {
            result[i] = readerFn(stream);
        }
        return result;
      }

      public override int AllocationSize(Member[] value) {
        var sizeForLength = 4;
        if (value == null) {
          return sizeForLength;
        }
        Func<Member, int> allocationSizeFn = FfiConverterTypeMember.INSTANCE.AllocationSize;

            // The sum adds each member's reported size, so this result equals the bytes Write
            // emits only when the element converter's size and write agree.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
      }

      public override void Write(Member[] value, BigEndianStream stream) {
        if (value == null) {
          stream.WriteInt(0);
          return;
        }
        // Writing the length first lets Read allocate the Member array before it reads any member.
        stream.WriteInt(value.Length);
        Action<Member, BigEndianStream> writerFn = FfiConverterTypeMember.INSTANCE.Write;

        value.ForEach(item => writerFn(item, stream));
      }
    }
}

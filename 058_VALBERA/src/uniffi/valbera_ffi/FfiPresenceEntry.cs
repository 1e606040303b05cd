/*
 * Serializes a presence entry of nine fields: two identifier strings, the presence kind, four
 * optional values (status, typing flag, cursor anchor bytes and cursor offset), a 64-bit Seq and a
 * 32-bit ExpiresInMs. Read, AllocationSize and Write each walk that same field order and hand
 * every field to its own converter's shared INSTANCE. Changing the order or a field's converter in
 * one method therefore means changing it in all three.
 */
namespace uniffi.valbera_ffi {
    using System.Runtime.CompilerServices;
    internal class FfiConverterTypeFfiPresenceEntry : FfiConverterRustBuffer<FfiPresenceEntry> {
        public override FfiPresenceEntry Read(BigEndianStream stream)
        {
            // Arguments go to the positional constructor in declaration order. UserId and DeviceId
            // are both strings, so swapping them would compile and go unnoticed.
            return new FfiPresenceEntry(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterTypeFfiPresenceKind.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFfiPresenceStatus.INSTANCE.Read(stream),
                FfiConverterOptionalBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalByteArray.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream)
                );
        }

        public override int AllocationSize(FfiPresenceEntry value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
                FfiConverterString.INSTANCE.AllocationSize(value.DeviceId) +
                FfiConverterTypeFfiPresenceKind.INSTANCE.AllocationSize(value.Kind) +
                FfiConverterOptionalTypeFfiPresenceStatus.INSTANCE.AllocationSize(value.Status) +
                FfiConverterOptionalBoolean.INSTANCE.AllocationSize(value.TypingActive) +
                FfiConverterOptionalByteArray.INSTANCE.AllocationSize(value.CursorAnchorId) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.CursorOffset) +
                FfiConverterUInt64.INSTANCE.AllocationSize(value.Seq) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.ExpiresInMs);
        }

        public override void Write(FfiPresenceEntry value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.DeviceId, stream);
            FfiConverterTypeFfiPresenceKind.INSTANCE.Write(value.Kind, stream);
            FfiConverterOptionalTypeFfiPresenceStatus.INSTANCE.Write(value.Status, stream);
            FfiConverterOptionalBoolean.INSTANCE.Write(value.TypingActive, stream);
            FfiConverterOptionalByteArray.INSTANCE.Write(value.CursorAnchorId, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.CursorOffset, stream);
            FfiConverterUInt64.INSTANCE.Write(value.Seq, stream);
            FfiConverterUInt32.INSTANCE.Write(value.ExpiresInMs, stream);
        }
        public static FfiConverterTypeFfiPresenceEntry INSTANCE = new FfiConverterTypeFfiPresenceEntry();
    }

    /// <summary>
    /// The parameter order here fixes the order in which Read supplies its values.
    /// </summary>
    internal record FfiPresenceEntry (
        string UserId, 
        string DeviceId, 
        FfiPresenceKind Kind, 
        FfiPresenceStatus? Status, 
        bool? TypingActive, 
        byte[]? CursorAnchorId, 
        uint? CursorOffset, 
        ulong Seq, 
        uint ExpiresInMs
    ) {
    }


}

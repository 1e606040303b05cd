/*
 * Converts a group files snapshot to and from a byte stream as three fields in a fixed order: the
 * folder sequence, the file sequence, then the HistoryPartial flag. Read, AllocationSize and Write
 * all walk that same order, and each hands its field to that field's converter through the shared
 * INSTANCE.
 */
namespace uniffi.valbera_ffi {
    using System.Runtime.CompilerServices;
    internal class FfiConverterTypeFfiGroupFilesSnapshot : FfiConverterRustBuffer<FfiGroupFilesSnapshot> {
        public override FfiGroupFilesSnapshot Read(BigEndianStream stream)
        {
            // Arguments are read by position, so the stream order must match both the constructor
            // parameters and the order Write uses; reordering either side shifts every later
            // field.
            return new FfiGroupFilesSnapshot(
                FfiConverterSequenceTypeFfiFolderItem.INSTANCE.Read(stream),
                FfiConverterSequenceTypeFfiFileItem.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
                );
        }

        public override int AllocationSize(FfiGroupFilesSnapshot value)
        {
            return FfiConverterSequenceTypeFfiFolderItem.INSTANCE.AllocationSize(value.Folders) +
                FfiConverterSequenceTypeFfiFileItem.INSTANCE.AllocationSize(value.Files) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.HistoryPartial);
        }

        public override void Write(FfiGroupFilesSnapshot value, BigEndianStream stream)
        {
            FfiConverterSequenceTypeFfiFolderItem.INSTANCE.Write(value.Folders, stream);
            FfiConverterSequenceTypeFfiFileItem.INSTANCE.Write(value.Files, stream);
            FfiConverterBoolean.INSTANCE.Write(value.HistoryPartial, stream);
        }
        public static FfiConverterTypeFfiGroupFilesSnapshot INSTANCE = new FfiConverterTypeFfiGroupFilesSnapshot();
    }


}

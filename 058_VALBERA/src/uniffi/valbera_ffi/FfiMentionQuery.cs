/*
 * Serializes a mention query as its Query string followed by two unsigned 32-bit values,
 * ReplaceStartUtf16 and ReplaceEndUtf16. Read, AllocationSize and Write keep these fields in the
 * same order.
 */
namespace uniffi.valbera_ffi {
    using System.Runtime.CompilerServices;
    internal class FfiConverterTypeFfiMentionQuery : FfiConverterRustBuffer<FfiMentionQuery> {
        public override FfiMentionQuery Read(BigEndianStream stream)
        {
            // The two UInt32 reads are told apart only by position: the first becomes
            // ReplaceStartUtf16 and the second ReplaceEndUtf16. Reversing them would compile and
            // swap the two range ends.
            return new FfiMentionQuery(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream)
                );
        }

        public override int AllocationSize(FfiMentionQuery value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.Query) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.ReplaceStartUtf16) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.ReplaceEndUtf16);
        }

        public override void Write(FfiMentionQuery value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.Query, stream);
            FfiConverterUInt32.INSTANCE.Write(value.ReplaceStartUtf16, stream);
            FfiConverterUInt32.INSTANCE.Write(value.ReplaceEndUtf16, stream);
        }
        public static FfiConverterTypeFfiMentionQuery INSTANCE = new FfiConverterTypeFfiMentionQuery();
    }

    /// <summary>
    /// Both range values are uint, so neither can be negative.
    /// </summary>
    internal record FfiMentionQuery (
        string Query, 
        uint ReplaceStartUtf16, 
        uint ReplaceEndUtf16
    ) {
    }


}

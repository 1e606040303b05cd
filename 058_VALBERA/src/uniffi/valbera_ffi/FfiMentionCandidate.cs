/*
 * Serializes a mention candidate as UserId, DisplayName and IsMe, in that order. Read,
 * AllocationSize and Write each handle the fields in the same sequence through the string and
 * boolean converters.
 */
namespace uniffi.valbera_ffi {
    using System.Runtime.CompilerServices;
    internal class FfiConverterTypeFfiMentionCandidate : FfiConverterRustBuffer<FfiMentionCandidate> {
        public override FfiMentionCandidate Read(BigEndianStream stream)
        {
            // UserId and DisplayName are both strings, so swapping the first two reads would still
            // compile but would silently exchange the two values.
            return new FfiMentionCandidate(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
                );
        }

        public override int AllocationSize(FfiMentionCandidate value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.UserId) +
                FfiConverterString.INSTANCE.AllocationSize(value.DisplayName) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.IsMe);
        }

        public override void Write(FfiMentionCandidate value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.UserId, stream);
            FfiConverterString.INSTANCE.Write(value.DisplayName, stream);
            FfiConverterBoolean.INSTANCE.Write(value.IsMe, stream);
        }
        public static FfiConverterTypeFfiMentionCandidate INSTANCE = new FfiConverterTypeFfiMentionCandidate();
    }

    /// <summary>
    /// This is a positional record, and its parameter order is the order in which Read passes the
    /// arguments.
    /// </summary>
    internal record FfiMentionCandidate (
        string UserId, 
        string DisplayName, 
        bool IsMe
    ) {
    }


}

/*
 * Serializes a parsed message as its sequence of markdown blocks, then the list of mentioned user
 * IDs, then the MentionsMe flag. Read rebuilds the record from those three fields in that order
 * and Write emits them in the same order. AllocationSize adds up the size that each field's
 * converter reports.
 */
namespace uniffi.valbera_ffi {
    using System.Runtime.CompilerServices;
    internal class FfiConverterTypeFfiParsedMessage : FfiConverterRustBuffer<FfiParsedMessage> {
        public override FfiParsedMessage Read(BigEndianStream stream)
        {
            return new FfiParsedMessage(
                FfiConverterSequenceTypeFfiMarkdownBlock.INSTANCE.Read(stream),
                FfiConverterSequenceString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
                );
        }

        public override int AllocationSize(FfiParsedMessage value)
        {
            // The total is the sum of the three per-field sizes. The terms must stay in step with
            // the fields Write emits, or the reported size and the written bytes will differ.
            return FfiConverterSequenceTypeFfiMarkdownBlock.INSTANCE.AllocationSize(value.Blocks) +
                FfiConverterSequenceString.INSTANCE.AllocationSize(value.MentionedUserIds) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.MentionsMe);
        }

        public override void Write(FfiParsedMessage value, BigEndianStream stream)
        {
            FfiConverterSequenceTypeFfiMarkdownBlock.INSTANCE.Write(value.Blocks, stream);
            FfiConverterSequenceString.INSTANCE.Write(value.MentionedUserIds, stream);
            FfiConverterBoolean.INSTANCE.Write(value.MentionsMe, stream);
        }
        public static FfiConverterTypeFfiParsedMessage INSTANCE = new FfiConverterTypeFfiParsedMessage();
    }

    internal record FfiParsedMessage (
        FfiMarkdownBlock[] Blocks, 
        string[] MentionedUserIds, 
        bool MentionsMe
    ) {
    }


}

namespace uniffi.valbera_ffi {
    /// <summary>
    /// A list crosses as a 4-byte count followed by each item in the item converter's own
    /// encoding, read back in index order; a null list is written as an empty one.
    /// </summary>
    internal abstract class FfiConverterSequence<T> : FfiConverterRustBuffer<T[]> {
        readonly FfiConverterRustBuffer<T> item;

        protected FfiConverterSequence(FfiConverterRustBuffer<T> item) {
            this.item = item;
        }

        public override T[] Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new T[length];
            for (int i = 0; i < length; i++) {
                result[i] = item.Read(stream);
            }
            return result;
        }

        public override int AllocationSize(T[] value) {
            int size = 4;
            if (value != null) {
                foreach (var entry in value) {
                    size += item.AllocationSize(entry);
                }
            }
            return size;
        }

        public override void Write(T[] value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Length);
            foreach (var entry in value) {
                item.Write(entry, stream);
            }
        }
    }

    internal class FfiConverterSequenceTypeFfiInlineSpan : FfiConverterSequence<FfiInlineSpan> {
        public static FfiConverterSequenceTypeFfiInlineSpan INSTANCE = new FfiConverterSequenceTypeFfiInlineSpan();
        FfiConverterSequenceTypeFfiInlineSpan() : base(FfiConverterTypeFfiInlineSpan.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeFfiMarkdownBlock : FfiConverterSequence<FfiMarkdownBlock> {
        public static FfiConverterSequenceTypeFfiMarkdownBlock INSTANCE = new FfiConverterSequenceTypeFfiMarkdownBlock();
        FfiConverterSequenceTypeFfiMarkdownBlock() : base(FfiConverterTypeFfiMarkdownBlock.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeKnownRoute : FfiConverterSequence<KnownRoute> {
        public static FfiConverterSequenceTypeKnownRoute INSTANCE = new FfiConverterSequenceTypeKnownRoute();
        FfiConverterSequenceTypeKnownRoute() : base(FfiConverterTypeKnownRoute.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeMessage : FfiConverterSequence<Message> {
        public static FfiConverterSequenceTypeMessage INSTANCE = new FfiConverterSequenceTypeMessage();
        FfiConverterSequenceTypeMessage() : base(FfiConverterTypeMessage.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeReaction : FfiConverterSequence<Reaction> {
        public static FfiConverterSequenceTypeReaction INSTANCE = new FfiConverterSequenceTypeReaction();
        FfiConverterSequenceTypeReaction() : base(FfiConverterTypeReaction.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeNetworkChangeReason : FfiConverterSequence<NetworkChangeReason> {
        public static FfiConverterSequenceTypeNetworkChangeReason INSTANCE = new FfiConverterSequenceTypeNetworkChangeReason();
        FfiConverterSequenceTypeNetworkChangeReason() : base(FfiConverterTypeNetworkChangeReason.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeOwnComputerRelay : FfiConverterSequence<OwnComputerRelay> {
        public static FfiConverterSequenceTypeOwnComputerRelay INSTANCE = new FfiConverterSequenceTypeOwnComputerRelay();
        FfiConverterSequenceTypeOwnComputerRelay() : base(FfiConverterTypeOwnComputerRelay.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypePersonToTell : FfiConverterSequence<PersonToTell> {
        public static FfiConverterSequenceTypePersonToTell INSTANCE = new FfiConverterSequenceTypePersonToTell();
        FfiConverterSequenceTypePersonToTell() : base(FfiConverterTypePersonToTell.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeProfileChoice : FfiConverterSequence<ProfileChoice> {
        public static FfiConverterSequenceTypeProfileChoice INSTANCE = new FfiConverterSequenceTypeProfileChoice();
        FfiConverterSequenceTypeProfileChoice() : base(FfiConverterTypeProfileChoice.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeRelayShareAsk : FfiConverterSequence<RelayShareAsk> {
        public static FfiConverterSequenceTypeRelayShareAsk INSTANCE = new FfiConverterSequenceTypeRelayShareAsk();
        FfiConverterSequenceTypeRelayShareAsk() : base(FfiConverterTypeRelayShareAsk.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeRetiredContact : FfiConverterSequence<RetiredContact> {
        public static FfiConverterSequenceTypeRetiredContact INSTANCE = new FfiConverterSequenceTypeRetiredContact();
        FfiConverterSequenceTypeRetiredContact() : base(FfiConverterTypeRetiredContact.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeSharedRelay : FfiConverterSequence<SharedRelay> {
        public static FfiConverterSequenceTypeSharedRelay INSTANCE = new FfiConverterSequenceTypeSharedRelay();
        FfiConverterSequenceTypeSharedRelay() : base(FfiConverterTypeSharedRelay.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeUnreadable : FfiConverterSequence<Unreadable> {
        public static FfiConverterSequenceTypeUnreadable INSTANCE = new FfiConverterSequenceTypeUnreadable();
        FfiConverterSequenceTypeUnreadable() : base(FfiConverterTypeUnreadable.INSTANCE) {}
    }

    internal class FfiConverterSequenceTypeNotifiable : FfiConverterSequence<Notifiable> {
        public static FfiConverterSequenceTypeNotifiable INSTANCE = new FfiConverterSequenceTypeNotifiable();
        FfiConverterSequenceTypeNotifiable() : base(FfiConverterTypeNotifiable.INSTANCE) {}
    }
}

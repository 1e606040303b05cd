namespace VALBERA.Documenting.DataInterface.Error
{
    using ProtoBuf;
    using VALBERA.Documenting.Error;

    [ProtoContract]
    public class DISpanErrorTolerance : DITolerance
    {
        [ProtoMember(1)]
        public double Accuracy { get; set; }
        [ProtoMember(2)]
        public int AccuracyDecimals { get; set; }

        public DISpanErrorTolerance() : base() { }

        public DISpanErrorTolerance(SpanErrorTolerance info)
            : base(info)
        {
            Accuracy = info.Accuracy.Value;
            AccuracyDecimals = info.Accuracy.Decimals;
        }

        public override Tolerance ConvertToTolerance()
        {
            return new SpanErrorTolerance(this);
        }
    }

    [ProtoContract]
    public class DIReadingErrorTolerance : DITolerance
    {
        [ProtoMember(1)]
        public double Accuracy { get; set; }
        [ProtoMember(2)]
        public int AccuracyDecimals { get; set; }

        public DIReadingErrorTolerance() : base() { }

        public DIReadingErrorTolerance(ReadingErrorTolerance info)
            : base(info)
        {
            Accuracy = info.Accuracy.Value;
            AccuracyDecimals = info.Accuracy.Decimals;
        }

        public override Tolerance ConvertToTolerance()
        {
            return new ReadingErrorTolerance(this);
        }
    }

    [ProtoContract]
    public class DIAbsoluteErrorTolerance : DITolerance
    {
        [ProtoMember(1)]
        public double Value { get; set; }
        [ProtoMember(2)]
        public int ValueDecimals { get; set; }

        public DIAbsoluteErrorTolerance() : base() { }

        public DIAbsoluteErrorTolerance(AbsoluteErrorTolerance info)
            : base(info)
        {
            Value = info.Value.Value;
            ValueDecimals = info.Value.Decimals;
        }

        public override Tolerance ConvertToTolerance()
        {
            return new AbsoluteErrorTolerance(this);
        }
    }
}

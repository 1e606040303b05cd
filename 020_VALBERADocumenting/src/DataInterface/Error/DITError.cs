namespace VALBERA.Documenting.DataInterface.Error
{
    using System.Collections.Generic;
    using ProtoBuf;
    using SelreFen.Application.Core;
    using VALBERA.Documenting.Common;
    using VALBERA.Documenting.Error;

    /// <summary>
    /// An instrument's permissible error as stored (TError).
    /// </summary>
    [ProtoContract]
    public class DITError
    {
        [ProtoMember(1)]
        public ErrorCalType CalType { get; set; }

        [ProtoMember(2)]
        public List<DISegmentError> Errors { get; set; }

        [ProtoMember(3)]
        public ErrorDivideType DivideType { get; set; }

        public DITError()
        {
            Errors = new List<DISegmentError>();
        }

        public DITError(TError error)
            : this()
        {
            CalType = error.CalType;
            DivideType = error.DivideType;
            foreach (SegmentError segment in error.Errors)
                Errors.Add(new DISegmentError(segment));
        }

        public static implicit operator DITError(TError error)
        {
            return error == null ? null : new DITError(error);
        }

        public static implicit operator TError(DITError error)
        {
            if (error == null)
                return null;
            List<SegmentError> segments = new List<SegmentError>();
            if (error.Errors != null)
            {
                foreach (DISegmentError segment in error.Errors)
                    segments.Add(segment.ConvertToSegmentError());
            }
            return new TError(error.DivideType, error.CalType, segments);
        }
    }

    /// <summary>
    /// One segment of a permissible error as stored (SegmentError with its SegmentInfo).
    /// </summary>
    [ProtoContract]
    public class DISegmentError
    {
        [ProtoMember(1)]
        public ErrorType ErrorType { get; set; }
        [ProtoMember(2)]
        public double Lower { get; set; }
        [ProtoMember(3)]
        public double Upper { get; set; }
        [ProtoMember(4)]
        public DIUnit Unit { get; set; }
        [ProtoMember(5)]
        public DITolerance Tolerance { get; set; }

        public DISegmentError()
        {
        }

        public DISegmentError(SegmentError error)
        {
            ErrorType = error.ErrorType;
            if (error.SegmentInfo != null)
            {
                Lower = error.SegmentInfo.Lower;
                Upper = error.SegmentInfo.Upper;
                Unit = (DIUnit)error.SegmentInfo.Unit;
            }
            Tolerance = error.Tolerace;
        }

        public SegmentError ConvertToSegmentError()
        {
            return new SegmentError(ErrorType, new SegmentInfo(Lower, Upper, (Unit)Unit), Tolerance);
        }
    }
}

/*
 * Abstract root for transfer tolerances: protobuf-net writes the unit as field 1 and tells the
 * four subclasses apart by include tags 10 to 40, so those tags must stay unchanged for data
 * written earlier to read back. The implicit operators convert to and from Tolerance by calling
 * each side's conversion method, and they map null to null.
 */
namespace VALBERA.Documenting.DataInterface.Error
{
    using ProtoBuf;

    using VALBERA.Documenting.Error;

    /// <summary>
    /// 特有的误差计算方式
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(DISpanErrorTolerance))]
    [ProtoInclude(20, typeof(DIReadingErrorTolerance))]
    [ProtoInclude(30, typeof(DIAbsoluteErrorTolerance))]
    [ProtoInclude(40, typeof(DIFixReadingErrorTolerance))]
    public abstract class DITolerance
    {
        [ProtoMember(1)]
        public DIUnit ToleranceUnit
        {
            get { return _toleranceUnit; }
            set { _toleranceUnit = value; }
        }
        private DIUnit _toleranceUnit;

        public DITolerance()
        { }

        public DITolerance(DIUnit unit)
        {
            ToleranceUnit = unit;
        }

        /// <summary>
        /// Copies only the unit; subclasses set their own values.
        /// </summary>
        public DITolerance(Tolerance info)
        {
            ToleranceUnit = (DIUnit)info.ToleranceUnit;
        }

        /// <summary>
        /// Each subclass returns the matching Tolerance built from its own fields; the implicit
        /// operator below relies on it.
        /// </summary>
        public abstract Tolerance ConvertToTolerance();

        /// <summary>
        /// 隐式转换成Tolerance类
        /// </summary>
        public static implicit operator Tolerance(DITolerance diInfo)
        {
            if (diInfo != null)
                return diInfo.ConvertToTolerance();
            return null;
        }

        /// <summary>
        /// 隐式转换
        /// </summary>
        public static implicit operator DITolerance(Tolerance info)
        {
            if (info != null)
                return info.ConvertToDITolerance();
            return null;
        }
    }
}

/*
 * Describes a tolerance made of a fixed value and a parameter value, each with its own decimal
 * count, plus the unit kept in DITolerance. It converts both ways with FixReadingErrorTolerance:
 * one constructor unpacks that object's Value and Decimals pairs, and ConvertToTolerance hands
 * this object to a FixReadingErrorTolerance constructor.
 */
namespace VALBERA.Documenting.DataInterface.Error
{
    using VALBERA.Documenting.DataInterface;
    using VALBERA.Documenting.Error;
    using ProtoBuf;

    [ProtoContract]
    public class DIFixReadingErrorTolerance : DITolerance
    {
        [ProtoMember(1)]
        public double FixedValue
        {
            get { return _fixedValue; }
            set { _fixedValue = value; }
        }
        [ProtoMember(2)]
        public int FixedValueDecimal
        {
            get { return _fixedValueDecimal; }
            set { _fixedValueDecimal = value; }
        }
        [ProtoMember(3)]
        public double ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }
        [ProtoMember(4)]
        public int ParamValueDecimal
        {
            get { return _paramValueDecimal; }
            set { _paramValueDecimal = value; }
        }

        double _fixedValue;
        int _fixedValueDecimal;
        double _paramValue;
        int _paramValueDecimal;

        /// <summary>
        /// Empty form for the serializer to create the object; the four values stay 0 until set.
        /// </summary>
        public DIFixReadingErrorTolerance() : base() { }

        public DIFixReadingErrorTolerance(double fix, int fixDecimal, double param, int paramDecimal, DIUnit unit)
            : base(unit)
        {
            FixedValue = fix;
            FixedValueDecimal = fixDecimal;
            ParamValue = param;
            ParamValueDecimal = paramDecimal;
        }

        /// <summary>
        /// info.FixedValue and info.ParamValue each supply a value and a decimal count, and the
        /// unit is cast to DIUnit before chaining to the full constructor.
        /// </summary>
        public DIFixReadingErrorTolerance(FixReadingErrorTolerance info)
            :
            this(info.FixedValue.Value, info.FixedValue.Decimals, info.ParamValue.Value, info.ParamValue.Decimals,
            (DIUnit)info.ToleranceUnit) { }

        public override Tolerance ConvertToTolerance()
        {
            return new FixReadingErrorTolerance(this);
        }
    }
}

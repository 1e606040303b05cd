/*
 * Holds one piece of a piecewise polynomial: a low and a high range bound plus a coefficient
 * array, serialized with protobuf-net under field numbers 1 to 3. The EMF bounds are internal and
 * carry no ProtoMember, so they are neither serialized nor copied by Clone.
 */
using System;
using ProtoBuf;

namespace SelreFen.Formulae.Temperature.TCS
{
    [ProtoContract]
    public class PolynomSegment
    {
        #region Private Fields

        private double _rangeLow = 0;
        private double _rangeHigh = 0;
        private double[] _polynomialCoefficient = new double[] { };
        #endregion

        #region Member & Properties

        /// <summary>
        /// 多项式系数的最大个数
        /// </summary>
        public static readonly int CoefficientMaxCount = 10;

        /// <summary>
        /// The ProtoMember numbers identify the fields in serialized data; renumbering them stops
        /// existing data from reading back into the same properties.
        /// </summary>
        [ProtoMember(1)]
        public double RangeLow
        {
            get { return _rangeLow; }
            set { _rangeLow = value; }
        }
        [ProtoMember(2)]
        public double RangeHigh
        {
            get { return _rangeHigh; }
            set { _rangeHigh = value; }
        }
        [ProtoMember(3)]
        public double[] PolynomialCoefficient
        {
            get
            {
                return _polynomialCoefficient;
            }
            set
            {
                _polynomialCoefficient = value;
            }
        }
        internal double EmfRangeLow
        {
            get;
            set;
        }
        internal double EmfRangeHigh
        {
            get;
            set;
        }
        #endregion

        #region Constructor

        public PolynomSegment()
        {
            
        }

        public PolynomSegment(double rangeLow, double rangeHigh)
        {
            RangeHigh = rangeHigh;
            RangeLow = rangeLow;
            // Starts with CoefficientMaxCount zeros.
            PolynomialCoefficient = new double[PolynomSegment.CoefficientMaxCount];
        }


        public PolynomSegment(double rangeLow, double rangeHigh, double[] coefficients)
        {
            RangeHigh = rangeHigh;
            RangeLow = rangeLow;
            // Keeps the caller's array itself, so later changes to that array show here; Clone is
            // the way to get an independent copy.
            PolynomialCoefficient = coefficients;
        }
        #endregion

        #region Methods
        public PolynomSegment Clone()
        {
            // Copies the coefficients so the clone shares no array with this segment; a null
            // PolynomialCoefficient throws here.
            double[] newArr = new double[PolynomialCoefficient.Length];
            Array.Copy(PolynomialCoefficient, newArr, newArr.Length);
            return new PolynomSegment(RangeLow, RangeHigh, newArr);
        }
        #endregion
    }
}

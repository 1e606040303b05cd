/*
 * Defines the tolerance base type. It keeps a unit and declares what each tolerance kind must
 * supply: decimal places, display text, a representative value, absolute lower and upper limits,
 * and conversion to its data interface form. FixReadingErrorTolerance implements these for a limit
 * made of a fixed part plus a factor times the absolute reading.
 */
using System;

namespace VALBERA.Documenting.Error
{
    using VALBERA.Documenting.DataInterface.Error;
    using SelreFen.Application.Core;
    using SelreFen.Conversion;

    /// <summary>
    /// 误差值
    /// </summary>
    public abstract class Tolerance
    {
        Unit _toleranceUnit;
        public Unit ToleranceUnit
        {
            get { return _toleranceUnit; }
            set { _toleranceUnit = value; }
        }

        public abstract int GetToleranceDecimals();
        public abstract string GetToleranceStr();
        public abstract TValue GetTolerange();
        public abstract void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper);
        public Tolerance() { }
        public Tolerance(Unit unit)
        {
            this.ToleranceUnit = unit;
        }
        /// <summary>
        /// Only the unit is copied here; each derived type reads its own values from its specific
        /// DI type.
        /// </summary>
        public Tolerance(DITolerance diInfo) 
        {
            this.ToleranceUnit = diInfo.ToleranceUnit;
        }

        public abstract DITolerance ConvertToDITolerance();
    }


    /// <summary>
    /// 固定误差值
    /// </summary>
    public class FixReadingErrorTolerance : Tolerance
    {
        TValue _fixedValue;
        public TValue FixedValue
        {
            get { return _fixedValue; }
            set { _fixedValue = value; }
        }

        TValue _paramValue;
        public TValue ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }

        public FixReadingErrorTolerance(TValue fix, TValue param, Unit unit)
            : base(unit)
        {
            FixedValue = fix;
            ParamValue = param;
        }

       
        public override int GetToleranceDecimals()
        {
            return ParamValue.Decimals;
        }

        public override string GetToleranceStr()
        {
            // A fixed part that compares equal to zero is left out of the text, so the result
            // reads ±(0.01*|t|) plus the unit name instead of ±(0.5+0.01*|t|).
            if (FixedValue == 0.0)
                return string.Format("±({0}*|t|){1}", TextConverter.Format((float)ParamValue, ParamValue.Decimals, false), ToleranceUnit.Name);
            else
                return string.Format("±({0}+{1}*|t|){2}", TextConverter.Format((float)FixedValue, FixedValue.Decimals, false), TextConverter.Format((float)ParamValue, ParamValue.Decimals, false), ToleranceUnit.Name);
                
        }

        public override TValue GetTolerange()
        {
            return this.FixedValue;
        }

        /// <summary>
        /// The limits are symmetric around zero. With ParamValue 0.01, FixedValue 0.5 and
        /// idealValue -20, tmp is 0.01*20+0.5 = 0.7, so lower is -0.7 and upper is 0.7.
        /// </summary>
        public override void GetAbsoluteTolerance(double span, double idealValue, out double toleranceLower, out double toleranceUpper)
        {
            double tmp = ParamValue.Value * Math.Abs(idealValue) + FixedValue.Value;
            toleranceLower = -tmp;
            toleranceUpper = tmp;
        }

        /// <summary>
        /// Rebuilds both TValues from the stored numbers and decimal counts, then chains to the
        /// main constructor.
        /// </summary>
        public FixReadingErrorTolerance(DIFixReadingErrorTolerance diInfo)
            : this(new TValue(diInfo.FixedValue, diInfo.FixedValueDecimal), new TValue(diInfo.ParamValue, diInfo.ParamValueDecimal), diInfo.ToleranceUnit)
        {
            
        }

        public override DITolerance ConvertToDITolerance()
        {
            return new DIFixReadingErrorTolerance(this);
        }
    }

}

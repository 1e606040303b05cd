using SelreFen.Application.Core;

namespace VALBERA.Module.Common
{
    /// <summary>
    /// A range with no limits beyond its bounds' reach: the limits are unbounded, so no value is
    /// over range. The step and entry forms use it for a range the user sets.
    /// </summary>
    public class TNoLimitRange : TRange
    {
        public TNoLimitRange(TRange range)
            : base(range.Name, range.Digits, range.Decimals, range.LRV, range.URV, range.Unit, range.Text,
                   double.NegativeInfinity, double.PositiveInfinity, range.DigitsLimit)
        {
        }

        public TNoLimitRange(int digits, double lrv, double urv, Unit unit)
            : this(string.Empty, digits, lrv, urv, unit, string.Empty, digits)
        {
        }

        public TNoLimitRange(int digits, double lrv, double urv, Unit unit, string text)
            : this(string.Empty, digits, lrv, urv, unit, text, digits)
        {
        }

        public TNoLimitRange(string name, int digits, int decimals, double lrv, double urv, Unit unit)
            : base(name, digits, decimals, lrv, urv, unit, string.Empty, double.NegativeInfinity, double.PositiveInfinity, digits)
        {
        }

        /// <summary>
        /// digitsLimit: the most digits the range may be shown with; the range's own digits when
        /// null.
        /// </summary>
        public TNoLimitRange(string name, int digits, double lrv, double urv, Unit unit, string text, int? digitsLimit)
            : base(name, digits, lrv, urv, unit, text, double.NegativeInfinity, double.PositiveInfinity, digitsLimit ?? digits)
        {
        }

        public TNoLimitRange(string name, int digits, int decimals, double lrv, double urv, Unit unit, string text)
            : base(name, digits, decimals, lrv, urv, unit, text, double.NegativeInfinity, double.PositiveInfinity, digits)
        {
        }

        /// <summary>
        /// A range with the limits given: the task forms keep a unit's last range so, its bounds
        /// as its limits.
        /// </summary>
        public TNoLimitRange(string name, int digits, double lrv, double urv, Unit unit, string text, double lrvLimit, double urvLimit)
            : base(name, digits, lrv, urv, unit, text, lrvLimit, urvLimit, digits)
        {
        }
    }
}

using SelreFen.Application.Core;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The range input form of the task screens; the unit button calls the handler given.
    /// </summary>
    public class NumericRangeBox : RangeBoxForm
    {
        private readonly NumericRangeBoxUnitHandler unitHandler;

        public NumericRangeBox(string title, double lower, double upper, double lowLimit, double highLimit, int decimals, Unit unit)
            : this(title, lower, upper, lowLimit, highLimit, decimals, true, unit)
        {
        }

        public NumericRangeBox(string title, double lower, double upper, double lowLimit, double highLimit, int decimals, bool enableSign, Unit unit)
            : this(title, lower, upper, decimals, lowLimit, highLimit, enableSign, unit, false, null)
        {
        }

        public NumericRangeBox(string title, double lower, double upper, int decimals, double lowLimit, double highLimit, bool enableSign, Unit unit,
            bool unitVisible, NumericRangeBoxUnitHandler unitHandler)
            : base(title, lower, upper, null, null, lowLimit, highLimit, decimals, decimals, enableSign, unit, unitVisible || unitHandler != null)
        {
            this.unitHandler = unitHandler;
        }

        protected override void OnUnitTapped(ucButton button)
        {
            if (unitHandler != null)
                unitHandler(this, button, Unit);
        }
    }
}

using SelreFen.Application.Core;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The range input form; the unit button calls the handler given.
    /// </summary>
    public class NewNumericRangeBox : RangeBoxForm
    {
        private readonly NewNumericRangeBoxUnitHandler unitHandler;

        public NewNumericRangeBox(string title, double lower, double upper, double lowLimit, double highLimit, int decimals, Unit unit)
            : this(title, lower, upper, decimals, lowLimit, highLimit, true, unit, false, null)
        {
        }

        public NewNumericRangeBox(string title, double lower, double upper, int decimals, double lowLimit, double highLimit, bool enableSign, Unit unit)
            : this(title, lower, upper, decimals, lowLimit, highLimit, enableSign, unit, false, null)
        {
        }

        public NewNumericRangeBox(string title, double lower, double upper, int decimals, double lowLimit, double highLimit, bool enableSign, Unit unit,
            bool unitVisible)
            : this(title, lower, upper, decimals, lowLimit, highLimit, enableSign, unit, unitVisible, null)
        {
        }

        public NewNumericRangeBox(string title, double lower, double upper, int decimals, double lowLimit, double highLimit, bool enableSign, Unit unit,
            bool unitVisible, NewNumericRangeBoxUnitHandler unitHandler)
            : this(title, lower, upper, null, null, lowLimit, highLimit, decimals, decimals, enableSign, unit, unitVisible, unitHandler)
        {
        }

        /// <summary>
        /// lowerText and upperText are shown as they are, each value with its own decimals.
        /// </summary>
        public NewNumericRangeBox(string title, double lower, double upper, string lowerText, string upperText, double lowLimit, double highLimit,
            int lowerDecimals, int upperDecimals, bool enableSign, Unit unit)
            : this(title, lower, upper, lowerText, upperText, lowLimit, highLimit, lowerDecimals, upperDecimals, enableSign, unit, false, null)
        {
        }

        public NewNumericRangeBox(string title, double lower, double upper, string lowerText, string upperText, double lowLimit, double highLimit,
            int lowerDecimals, int upperDecimals, bool enableSign, Unit unit, bool unitVisible, NewNumericRangeBoxUnitHandler unitHandler)
            : base(title, lower, upper, lowerText, upperText, lowLimit, highLimit, lowerDecimals, upperDecimals, enableSign, unit, unitVisible || unitHandler != null)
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

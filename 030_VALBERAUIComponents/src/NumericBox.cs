namespace VALBERA.UI.Components
{
    /// <summary>
    /// The numeric input form opened without a range: the caller sets LowLimit, HighLimit,
    /// Decimals and RangeText itself.
    /// </summary>
    public class NumericBox : NewNumericBox
    {
        public NumericBox()
        {
        }
    }
}

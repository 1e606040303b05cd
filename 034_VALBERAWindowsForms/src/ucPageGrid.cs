namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A paged grid of items whose checked values are the items themselves.
    /// </summary>
    public class ucPageGrid<TValue> : ucGenericPageGrid<TValue, TValue>
    {
        protected override TValue GetCheckedDictionaryValue(TValue value)
        {
            return value;
        }

        protected override TValue GetCheckedValue(TValue value)
        {
            return value;
        }
    }
}

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A list row whose value cycles through options, as ucListComboItem.
    /// </summary>
    public class ucListOptionsItem : ucListComboItem
    {
    }
}

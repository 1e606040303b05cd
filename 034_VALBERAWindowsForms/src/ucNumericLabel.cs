namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A label showing a number, drawn as ucLabel draws it.
    /// </summary>
    public class ucNumericLabel : ucLabel
    {
    }
}

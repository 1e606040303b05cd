namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A tappable text, drawn as ucLabel draws it.
    /// </summary>
    public class ucTextButton : ucLabel
    {
    }
}

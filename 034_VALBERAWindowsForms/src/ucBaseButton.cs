namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Base of the buttons: a touch control that takes the focus of nothing, so a tap on it
    /// leaves the keyboard focus where it was.
    /// </summary>
    public class ucBaseButton : ucBaseControl
    {
        public ucBaseButton()
        {
            SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
        }
    }
}

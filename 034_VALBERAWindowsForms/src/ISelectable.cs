using System;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A control the instrument's keypad can select on a form: its place in the form's keyboard
    /// navigation (SetSelectedFeatures), the keys it takes while selected, and the window a
    /// selected Enter taps.
    /// </summary>
    public interface ISelectable
    {
        int SelectedRow { get; }
        int SelectedColumn { get; }
        bool Selected { get; set; }
        bool ProcessKeyUp(XKeyEventArgs e);
        IntPtr ControlHandle { get; }
    }
}

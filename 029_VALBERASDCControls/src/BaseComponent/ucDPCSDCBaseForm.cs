using VALBERA.UI.Components;

namespace VALBERA.SDCControls.BaseComponent
{
    /// <summary>
    /// Base of the SDC screens that take a value copied from the instrument. The screen that can
    /// take one sets OnCopyValueText; while it is null the control center offers no copy.
    /// </summary>
    public class ucDPCSDCBaseForm : ucThreadForm
    {
        public static OnCopyValueTextEventHandler OnCopyValueText = null;
    }
}

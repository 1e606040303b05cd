using System.Windows.Forms;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using VALBERA.UI.Base.SettingForms;

namespace VALBERA.App.Task.Creation
{
    /// <summary>
    /// The scale setting screen as a task opens it: a task that switches its scaling on itself
    /// (showEnableSwitch false) hides the screen's own enable switch, the scaling being on.
    /// </summary>
    public class TaskScaleSettingForm : ScaleSettingForm
    {
        public TaskScaleSettingForm(ScaleConfig config, TRange inputRange, bool showEnableSwitch)
            : base(config, inputRange)
        {
            Control[] enable = Controls.Find("lbEnable", false);
            if (enable.Length > 0)
                enable[0].Visible = showEnableSwitch;
        }
    }
}

using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using SDCModule.SDCSupportModule;

namespace VALBERA.SDC
{
    /// <summary>
    /// Parameterless, so subscribers get no detail about the change.
    /// </summary>
    public delegate void OnZOrderChangedEventHandler();

    public delegate void OnRegisterSDCMainformShowDialogEventHandler(bool isRegister);

    /// <summary>
    /// The root form of the SDC screens. While it is shown the home screen's SDC hooks are
    /// registered (SDCManager.OnRegisterSDCMainformShowDialog), and the instance stays reachable
    /// for switching back to the SDC screens.
    /// </summary>
    public partial class SDCMainForm : Form
    {
        /// <summary>
        /// Whether the SDC screens are in the foreground.
        /// </summary>
        public static bool IsShowingSDC = false;

        /// <summary>
        /// The SDC main form while it exists, else null.
        /// </summary>
        public static SDCMainForm SDCMainFormInstanceRunTime { get; private set; }

        public SDCMainForm()
        {
            SDCMainFormInstanceRunTime = this;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IsShowingSDC = true;
            if (SDCManager.OnRegisterSDCMainformShowDialog != null) SDCManager.OnRegisterSDCMainformShowDialog(true);
        }

        protected override void OnClosed(EventArgs e)
        {
            IsShowingSDC = false;
            if (SDCManager.OnRegisterSDCMainformShowDialog != null) SDCManager.OnRegisterSDCMainformShowDialog(false);
            if (SDCMainFormInstanceRunTime == this) SDCMainFormInstanceRunTime = null;
            base.OnClosed(e);
        }
    }
}

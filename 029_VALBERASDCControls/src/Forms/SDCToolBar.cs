using System.Drawing;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.SDCControls.Forms
{
    /// <summary>
    /// The bar at the foot of the SDC screens: the communication status, device status and
    /// help buttons, left to right. The screens show, enable and hook each button themselves.
    /// </summary>
    public class SDCToolBar : ucUserControl
    {
        private const int BarHeight = 70;

        private readonly ucButton buttonCommStatus = new ucButton();
        private readonly ucButton buttonDeviceStatus = new ucButton();
        private readonly ucButton buttonHelp = new ucButton();

        public SDCToolBar()
        {
            Size = new Size(ucBaseControl.NormalWidth, BarHeight);
            BackColor = ThemesManager.Theme.PanelBackClr;
            int buttonWidth = ucBaseControl.NormalWidth / 3;
            int x = 0;
            foreach (ucButton button in new[] { buttonCommStatus, buttonDeviceStatus, buttonHelp })
            {
                button.TransParent = true;
                button.Size = new Size(buttonWidth, BarHeight);
                button.Location = new Point(x, 0);
                button.Visible = false;
                x += buttonWidth;
                Controls.Add(button);
            }
        }

        public ucButton ButtonCommStatus
        {
            get { return buttonCommStatus; }
        }

        public ucButton ButtonDeviceStatus
        {
            get { return buttonDeviceStatus; }
        }

        public ucButton ButtonHelp
        {
            get { return buttonHelp; }
        }
    }
}

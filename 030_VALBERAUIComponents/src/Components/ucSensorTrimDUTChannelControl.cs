using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using VALBERA.FieldBus.HART.Common;
using VALBERA.FieldBus.HARTDD;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.HART.Components;
using VALBERA.UI.HART.Service;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The device under test of a HART trim or rerange screen: the connected device's tag, its
    /// PV as it reads now (lblValue, in the unit the screen conforms to; refreshed every half
    /// second) and the range the screen works in (InitializeControl: upper value first, then
    /// lower). Style lays it out above a reference channel (ZeroScreen) or alone; a line or the
    /// BottomLineImage closes it at the bottom. It shows the same for each trim type.
    /// </summary>
    public class ucSensorTrimDUTChannelControl : ucUserControl
    {
        private readonly EMHartChannel hartChannel;
        private readonly Unit conformUnit;
        private readonly ucLabel lblTitle = new ucLabel();
        private readonly ucLabel lblUnit = new ucLabel();
        private readonly ucLabel lblUpper = new ucLabel();
        private readonly ucLabel lblLower = new ucLabel();
        private readonly Timer refreshTimer = new Timer();
        private DUTChannelStyle style = DUTChannelStyle.withoutRefChannel;
        private Image bottomLineImage;

        /// <summary>The device's present PV.</summary>
        public ucNumericLabel lblValue = new ucNumericLabel();

        public ucSensorTrimDUTChannelControl(TrimType type, EMHartChannel channel, Unit conformUnit)
        {
            hartChannel = channel;
            this.conformUnit = conformUnit ?? Unit.Empty;
            SuspendLayout();
            Size = new Size(480, 560);
            BackColor = ThemesManager.Theme.PanelBackClr;
            BorderColor = ThemesManager.Theme.LineClr;
            lblTitle.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            lblValue.Font = new Font("Lucida Sans Unicode", 40, FontStyle.Bold);
            lblUnit.Font = lblUpper.Font = lblLower.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
            lblValue.Alignment = Alignment.MiddleRight;
            lblUpper.Alignment = lblLower.Alignment = Alignment.MiddleLeft;
            foreach (ucLabel label in new ucLabel[] { lblTitle, lblValue, lblUnit, lblUpper, lblLower })
            {
                label.Transparent = true;
                label.ForeColor = ThemesManager.Theme.ForeColor;
                Controls.Add(label);
            }
            refreshTimer.Interval = 500;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            ResumeLayout(false);
            Layout();
        }

        public DUTChannelStyle Style
        {
            get { return style; }
            set { style = value; Layout(); }
        }

        /// <summary>An image drawn along the bottom edge; none when null.</summary>
        public Image BottomLineImage
        {
            get { return bottomLineImage; }
            set { bottomLineImage = value; Invalidate(); }
        }

        /// <summary>
        /// Shows the range given (upper value first, then lower) and starts showing the device's
        /// PV; false without a connected device or a range.
        /// </summary>
        public bool InitializeControl(string[] trimInfo)
        {
            HartDDDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            if (device == null || hartChannel == null || trimInfo == null || trimInfo.Length < 2)
                return false;
            lblTitle.Text = string.Format("{0}  {1}", StringsManager.GetString("HART"), TagOf(device));
            lblUnit.Text = conformUnit.Name;
            lblUpper.Text = string.Format("{0}: {1}", StringsManager.GetString("HART_URV"), trimInfo[0]);
            lblLower.Text = string.Format("{0}: {1}", StringsManager.GetString("HART_LRV"), trimInfo[1]);
            RefreshValue();
            refreshTimer.Enabled = true;
            return true;
        }

        private static string TagOf(HartDDDevice device)
        {
            var tag = device.FindParam("Tag");
            return tag != null && tag.IsGood ? tag.ToString() : device.DeviceType;
        }

        private void RefreshValue()
        {
            HartDDDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            HValueStatus<float> pv = device == null ? default(HValueStatus<float>) : device.GetDynamicVariable(0);
            lblValue.Text = pv.IsGood ? TextFormat.Format(pv.Value, hartChannel.Decimals) : "-----";
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            RefreshValue();
        }

        /// <summary>
        /// Title on top, the value with its unit in the middle, the range at the bottom; the
        /// screen with a reference channel stacks them tighter.
        /// </summary>
        private new void Layout()
        {
            int height = Height;
            bool compact = style == DUTChannelStyle.ZeroScreen;
            lblTitle.Bounds = new Rectangle(20, 10, 440, 50);
            lblValue.Bounds = new Rectangle(20, compact ? 60 : 120, 360, 100);
            lblUnit.Bounds = new Rectangle(380, compact ? 60 : 120, 90, 100);
            lblUpper.Bounds = new Rectangle(20, height - 110, 440, 45);
            lblLower.Bounds = new Rectangle(20, height - 60, 440, 45);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Layout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (bottomLineImage != null)
                e.Graphics.DrawImage(bottomLineImage, 0, Height - bottomLineImage.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                refreshTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

using VALBERA.Core.Power;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Components.Components
{
    /// <summary>
    /// The battery as an icon: its outline filled to the charge left (green, red at 20 % or
    /// less), upright when IsVertical, with a lightning mark while it charges and the abnormal
    /// icon when the battery reports a fault or is missing.
    /// </summary>
    public class ucBatteryStatusIndicator : ucBaseControl
    {
        private const int LowPercent = 20;

        private BatteryStatusInfo batteryStatus;
        public BatteryStatusInfo BatteryStatus
        {
            get { return batteryStatus; }
            set { batteryStatus = value; Invalidate(); }
        }

        private bool isVertical = false;
        public bool IsVertical
        {
            get { return isVertical; }
            set { isVertical = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width <= 0 || Height <= 0)
                return;
            using (Bitmap bitmap = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor);
                    if (batteryStatus == null || !batteryStatus.IsBatteryOnline || !batteryStatus.IsBatteryOk)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, ImagesManager.Battery.Abnormal, ClientRectangle, Alignment.MiddleCenter);
                    else
                        DrawLevel(g);
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }

        private void DrawLevel(Graphics g)
        {
            int percent = System.Math.Max(0, System.Math.Min(100, batteryStatus.LifePercent));
            Rectangle body = isVertical
                ? new Rectangle(Width / 4, Height / 8, Width / 2, Height * 3 / 4)
                : new Rectangle(Width / 8, Height / 4, Width * 3 / 4, Height / 2);
            Rectangle level = isVertical
                ? new Rectangle(body.X, body.Bottom - body.Height * percent / 100, body.Width, body.Height * percent / 100)
                : new Rectangle(body.X, body.Y, body.Width * percent / 100, body.Height);
            using (SolidBrush fill = new SolidBrush(percent <= LowPercent ? ThemesManager.Theme.AlarmTextClr : ThemesManager.Theme.StabledTextClr))
                g.FillRectangle(fill, level);
            using (Pen outline = new Pen(ForeColor, 2))
                g.DrawRectangle(outline, body);
            if (batteryStatus.IsCharging)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, ImagesManager.Battery.SmallLighting, body, Alignment.MiddleCenter);
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A round progress: a full circle in BackLineColor and, from the top clockwise, the arc of
    /// ProgressValue percent in LineColor.
    /// </summary>
    public class ucProgressRound : ucBaseControl
    {
        private float progressValue = 0;
        /// <summary>
        /// 0 to 100.
        /// </summary>
        public float ProgressValue
        {
            get { return progressValue; }
            set { progressValue = Math.Max(0, Math.Min(100, value)); Invalidate(); }
        }

        private Color lineColor = ThemesManager.Theme.AccentColor;
        public Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; Invalidate(); }
        }

        private int lineWidth = 6;
        public int LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; Invalidate(); }
        }

        private Color backLineColor = ThemesManager.Theme.LightLineClr;
        public Color BackLineColor
        {
            get { return backLineColor; }
            set { backLineColor = value; Invalidate(); }
        }

        private int backLineWidth = 6;
        public int BackLineWidth
        {
            get { return backLineWidth; }
            set { backLineWidth = value; Invalidate(); }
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
                    GraphicsHelper.DrawBackground(g, this);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    int inset = Math.Max(lineWidth, backLineWidth) / 2 + 1;
                    int d = Math.Min(Width, Height) - 2 * inset;
                    if (d > 0)
                    {
                        Rectangle r = new Rectangle((Width - d) / 2, (Height - d) / 2, d, d);
                        using (Pen back = new Pen(backLineColor, backLineWidth))
                            g.DrawEllipse(back, r);
                        if (progressValue > 0)
                            using (Pen line = new Pen(lineColor, lineWidth))
                                g.DrawArc(line, r, -90, 360 * progressValue / 100);
                    }
                    GraphicsHelper.DrawString(g, Text, Font, ForeColor, ClientRectangle, Alignment.MiddleCenter, true);
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}

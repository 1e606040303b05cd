/*
 * List row control with a fixed 480 by 70 size, a free-text Help string and text that is shortened
 * to fit. Each paint draws into an off-screen bitmap: the background, top and bottom border lines,
 * head and tail text truncated by AdjustText, and a rounded outline when Selected. That bitmap is
 * then copied to the screen in one step.
 */
using System.Windows.Forms;
using VALBERA.UI.Components;
using System.Drawing;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
namespace VALBERA.SDCControls.Forms
{
    public class SDCListItem : ucListItem
    {
        string help = string.Empty;
        public string Help
        {
            get { return help; }
            set { help = value; }
        }
        public SDCListItem() : base()
        {
            this.Size = new Size(480, 70);
            this.Left = 0;
            this.Help = string.Empty;
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // The row repaints only when the colour actually changes, which avoids redundant
                // Refresh calls.
                if (value != base.BackColor)
                {
                    base.BackColor = value;
                    this.Refresh();
                }
            }
        }
        protected void AdjustText(ucListItem listItem, Graphics g)
        {
            int headTextMaxWidth = 0;
            int tailTextMaxWidth = 0;
            SizeF headSize = g.MeasureString(this.HeadText, this.Font);
            SizeF tailSize = new SizeF(0f, this.Width / 2);
            // Without tail text, the head may use the full width minus 8 pixels. With tail text,
            // the head and the tail each get half the width.
            if (string.IsNullOrEmpty(this.TailText))
            {
                headTextMaxWidth = this.Width - 8;
            }
            else
            {
                headTextMaxWidth = this.Width / 2;
                tailTextMaxWidth = this.Width / 2;
                tailSize = g.MeasureString(this.TailText, this.Font);
            }
            if (headSize.Width > headTextMaxWidth)
            {
                // Keeps about the share of characters that fits, then drops 10 more to leave room
                // for "...". For example, 40 chars measuring 400 px with a 240 px limit keeps
                // 24-10 = 14. A negative result is raised to zero. HeadText is
                // overwritten, so later paints measure the shortened text.
                this.HeadText = this.HeadText.Substring(0, System.Math.Max(0, (int)System.Math.Round(this.HeadText.Length * headTextMaxWidth / headSize.Width) - 10)) + "...";
            }
            if (!string.IsNullOrEmpty(this.TailText) && tailSize.Width > tailTextMaxWidth)
            {
                // The tail is truncated by the same rule as the head, against half the row width.
                this.TailText = this.TailText.Substring(0, System.Math.Max(0, (int)System.Math.Round(this.TailText.Length * tailTextMaxWidth / tailSize.Width) - 10)) + "...";
            }
            this.OnDrawListHead(g);
            this.DrawListTail(g);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A new bitmap and Graphics are created on every paint and disposed at the end, so
            // nothing is kept between paints.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            var lineColor = this.Active ? VALBERA.Resources.ThemesManager.Theme.LabelBoxActivedBackColor : VALBERA.Resources.ThemesManager.Theme.LabelBoxBackColor;
            graphics.Clear(this.Active ? VALBERA.Resources.ThemesManager.Theme.ButtonActivedBackClr : this.BackColor);
            Pen pen = new Pen(this.BorderColor, this.BorderWidth);
            // Each line is offset by half the pen width, rounded up, so the full stroke stays
            // inside the control. For example, BorderWidth 3 draws at y = 2 and at Height - 2.
            graphics.DrawLine(pen, 0, (this.BorderWidth + 1) / 2, this.Width, (this.BorderWidth + 1) / 2);
            graphics.DrawLine(pen, 0, this.Height - (this.BorderWidth + 1) / 2, this.Width, this.Height - (this.BorderWidth + 1) / 2);
            pen.Dispose();
            AdjustText(this, graphics);
            if (this.Selected)
            {
                // The selection outline is inset by 1 pixel on every side so its 2-pixel stroke is
                // not clipped.
                GraphicsHelper.DrawHollowRoundRectangle(graphics, System.Drawing.Drawing2D.DashStyle.Solid, 2, VALBERA.Resources.ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(ClientRectangle.X + 1, ClientRectangle.Y + 1, ClientRectangle.Width - 2, ClientRectangle.Height - 2), 24, 24);
            }
            e.Graphics.DrawImage(bitmap, 0, 0);
            graphics.Dispose();
            bitmap.Dispose();
        }
    }
}

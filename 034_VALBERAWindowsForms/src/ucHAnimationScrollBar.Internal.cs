/*
 * Lays out a horizontal animated scroll bar along the bottom of its parent and paints its thumb in
 * proportion to the scroller's range. The scroller shows and hides the bar through the
 * DrawScrollBar callback.
 */
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    internal class ucHAnimationScrollBar : ucAnimationScrollBar
    {
        public override Control Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
                if (this.Parent != null)
                {
                    // The bar is inset 2 px from the left, right and bottom edges. Example: a 240
                    // by 320 parent with SBWidth 6 gives location (2, 312) and size 236 by 6.
                    this.Location = new Point(2, this.Parent.Height - 2 - this.Scroller.SBWidth);
                    this.Size = new Size(this.Parent.Width - 4, this.Scroller.SBWidth);
                }
            }
        }

        public ucHAnimationScrollBar(int pageSize, int nMin, int nMax)
            : base(false, pageSize, nMin, nMax)
        {
        }

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp = new Bitmap(this.Width, this.Height);

            Graphics g = Graphics.FromImage(bmp);
            g.Clear(this.Scroller.SBColor);

            Brush sbThumbBrush = new SolidBrush(this.Scroller.SBThumbColor);
            int nMinMax = this.Scroller.ScrollInfo.nMax - this.Scroller.ScrollInfo.nMin;
            // A zero range is treated as 1 so the scaling below never divides by zero.
            nMinMax = (0 == nMinMax) ? 1 : nMinMax;
            int width = this.Width;
            // Position and page are scaled into the bar's pixel width. For example, with range 0 to
            // 1000, page 250, position 500 and a 236 px bar, the thumb gets left 118 and width 59.
            int nThumbLeft = this.Scroller.ScrollInfo.nPos * width / nMinMax;
            int nThumbWidth = this.Scroller.ScrollInfo.nPage * width / nMinMax;
            // The thumb is centred vertically: its top is half the difference between the bar
            // height and the thumb height.
            g.FillRectangle(sbThumbBrush, new Rectangle(nThumbLeft, (this.Scroller.SBWidth - this.Scroller.SBThumbWidth) / 2,
                                                         nThumbWidth, this.Scroller.SBThumbWidth));
            sbThumbBrush.Dispose();

            e.Graphics.DrawImage(bmp, 0, 0);
            g.Dispose();
            bmp.Dispose();
        }
        #endregion Painting

        protected override void DrawScrollBar(AnimationScroller scroller, Graphics graphics, bool bShow, int newPos)
        {
            if (bShow)
                this.Location = new Point(2, this.Parent.Height - 2 - this.Scroller.SBWidth);
            this.Visible = bShow;
        }
    }
}

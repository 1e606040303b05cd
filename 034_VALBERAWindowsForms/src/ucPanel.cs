using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A panel of the touch UI: a press released over it is a tap (OnTap, Tapped); it paints its
    /// Image, its parent's background when TransParent, and lets OnDrawPanel draw on it.
    /// </summary>
    public partial class ucPanel : Panel
    {
        public delegate void OnDrawPanelEventHandler(ucPanel panel, Graphics g);

        /// <summary>
        /// Raised at the end of painting, to draw over the panel.
        /// </summary>
        public event OnDrawPanelEventHandler OnDrawPanel;

        public event EventHandler Tapped;

        private bool locked = false;
        public virtual bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        private bool transParent = false;
        public bool TransParent
        {
            get { return transParent; }
            set { transParent = value; Invalidate(); }
        }

        private Image image = null;
        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        private Color borderColor = Color.Empty;
        /// <summary>
        /// Colour of a one-pixel frame; Color.Empty draws none.
        /// </summary>
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// Sets the vertical scroll range (nMin to nMax) and position (nPos) of the panel's
        /// content.
        /// </summary>
        public void SetScrollInfo(SelreFen.OS.SCROLLINFO info)
        {
            AutoScroll = true;
            AutoScrollMinSize = new Size(0, info.nMax - info.nMin);
            AutoScrollPosition = new Point(0, info.nPos - info.nMin);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location))
                OnTap(new GestureEventArgs(e.X, e.Y));
        }

        protected virtual void OnTap(EventArgs e)
        {
            if (Locked)
                return;
            EventHandler handler = Tapped;
            if (handler != null)
                handler(this, e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (transParent)
                GraphicsHelper.DrawBackground(e.Graphics, this);
            else
                base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
                GraphicsHelper.DrawImage(e.Graphics, image, ClientRectangle, Alignment.MiddleCenter);
            if (borderColor != Color.Empty)
            {
                using (Pen pen = new Pen(borderColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            OnDrawPanelEventHandler handler = OnDrawPanel;
            if (handler != null)
                handler(this, e.Graphics);
        }
    }
}

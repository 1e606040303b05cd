using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Plays Images one after another, a frame every 200 milliseconds, while it is visible.
    /// </summary>
    public class ucAnimation : ucBaseControl
    {
        private readonly Timer timer = new Timer();
        private int frame = 0;

        public ucAnimation()
        {
            timer.Interval = 200;
            timer.Tick += timer_Tick;
        }

        private Image[] images = null;
        public Image[] Images
        {
            get { return images; }
            set
            {
                images = value;
                frame = 0;
                UpdateTimer();
                Invalidate();
            }
        }

        private void UpdateTimer()
        {
            timer.Enabled = Visible && images != null && images.Length > 1;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            frame = (frame + 1) % images.Length;
            Invalidate();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateTimer();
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
                    if (images != null && images.Length > 0)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, images[frame % images.Length], ClientRectangle, Alignment.MiddleCenter);
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}

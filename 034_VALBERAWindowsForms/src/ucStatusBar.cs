using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// The status bar across the top of the screen, one for the instrument (Entity) and one for
    /// the SDC forms (SDCEntity). It moves from form to form: its Parent is the form in front
    /// that shows a status bar. It shows the time of day over the theme's background; a tap on it
    /// (or a swipe down from it) opens the control center (only its unlock button while the screen is locked), so the bar
    /// itself is never locked.
    /// </summary>
    public class ucStatusBar : ucBaseControl
    {
        private const int BarHeight = 50;

        private static ucStatusBar entity;
        private static ucStatusBar sdcEntity;

        public static ucStatusBar Entity
        {
            get
            {
                if (entity == null || entity.IsDisposed)
                    entity = new ucStatusBar();
                return entity;
            }
        }

        public static ucStatusBar SDCEntity
        {
            get
            {
                if (sdcEntity == null || sdcEntity.IsDisposed)
                    sdcEntity = new ucStatusBar();
                return sdcEntity;
            }
        }

        /// <summary>
        /// True once the SDC status bar exists and is not disposed.
        /// </summary>
        public static bool SDCStatusBarCreated
        {
            get { return sdcEntity != null && !sdcEntity.IsDisposed; }
        }

        private readonly Timer clock = new Timer();

        private ucStatusBar()
        {
            Bounds = new Rectangle(0, 0, NormalWidth, BarHeight);
            BackColor = ThemesManager.Theme.PanelBackClr;
            ForeColor = ThemesManager.Theme.ForeColor;
            Font = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);
            clock.Interval = 1000;
            clock.Tick += clock_Tick;
            clock.Enabled = true;
        }

        private void clock_Tick(object sender, EventArgs e)
        {
            if (Parent != null)
                Invalidate();
        }

        /// <summary>
        /// Makes the bar the row of the form's keyboard navigation that the form gives.
        /// </summary>
        public void SetKeyboardFunctions(int row)
        {
            SetSelectedFeatures(row, 0);
        }

        /// <summary>
        /// Takes the bar out of the keyboard navigation of the form it leaves.
        /// </summary>
        public void ResetFormKeyboardFunctions()
        {
            SetSelectedFeatures(-1, -1);
            Selected = false;
        }

        public override bool Locked
        {
            get { return false; }
            set { }
        }

        protected override void OnTap(GestureEventArgs e)
        {
            base.OnTap(e);
            using (VALBERA.UI.Base.ucControlCenter center = new VALBERA.UI.Base.ucControlCenter(ScreenLocker.Entity.Locked))
            {
                center.IsSDCControlCenter = this == sdcEntity;
                center.ShowDialog();
            }
        }

        /// <summary>
        /// A swipe down from the bar (pressed on it, let go below it) opens the control center as
        /// a tap does.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (TouchEnabled && Utils.TouchEnabled && e.Button == MouseButtons.Left && e.Y >= Height)
                OnTap(new GestureEventArgs(e.X, e.Y));
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                Location = Point.Empty;
                BringToFront();
            }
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
                    Image background = ImagesManager.StatusBar.Background;
                    if (background != null)
                        g.DrawImage(background, ClientRectangle);
                    GraphicsHelper.DrawString(g, DateTime.Now.ToString("HH:mm"), Font, ForeColor, ClientRectangle, Alignment.MiddleCenter, false);
                }
                if (Weakened)
                {
                    using (Bitmap darker = Drawing.ImageConverter.MakeDarker(bitmap))
                        e.Graphics.DrawImage(darker, 0, 0);
                }
                else
                    e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                clock.Dispose();
            base.Dispose(disposing);
        }
    }
}

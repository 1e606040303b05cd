using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VALBERA.Resources;
using ImageConverter = VALBERA.Windows.Drawing.ImageConverter;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Themed text with an optional image, placed by TextImageRelationStyle and Alignment, drawn
    /// into an offscreen bitmap; it can be tapped (Tapped) like a button.
    /// </summary>
    public class ucLabel : ucBaseControl
    {
        public ucLabel()
        {
            ForeColor = ThemesManager.Theme.LabelForeClr;
            BackColor = ThemesManager.Theme.WorkspaceBackClr;
            borderColor = ThemesManager.Theme.LabelBoderClr;
            Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
        }

        #region Properties

        private Image image = null;
        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        /// <summary>
        /// Shown instead of Image while the label is pressed.
        /// </summary>
        public Image ActiveImage { get; set; }

        private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.Overlay;
        public TextImageRelationStyle TextImageRelationStyle
        {
            get { return textImageRelationStyle; }
            set { textImageRelationStyle = value; Invalidate(); }
        }

        private Alignment alignment = Alignment.MiddleCenter;
        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; Invalidate(); }
        }

        public Alignment ImageAlignment { get; set; } = Alignment.MiddleCenter;

        private int textHeight = 30;
        /// <summary>
        /// Height of the text band when the text is above or below the image.
        /// </summary>
        public int TextHeight
        {
            get { return textHeight; }
            set { textHeight = value; Invalidate(); }
        }

        /// <summary>
        /// Draws the image with the theme's key colour transparent.
        /// </summary>
        public bool IsDefaultColorKey { get; set; } = true;

        private bool transparent = false;
        /// <summary>
        /// Shows the parent's background instead of BackColor.
        /// </summary>
        public bool Transparent
        {
            get { return transparent; }
            set { transparent = value; Invalidate(); }
        }

        private bool border = false;
        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        private bool dashBorder = false;
        public bool DashBorder
        {
            get { return dashBorder; }
            set { dashBorder = value; Invalidate(); }
        }

        protected Color borderColor;
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        private bool isGrayed = false;
        /// <summary>
        /// Draws the label as disabled while it stays enabled.
        /// </summary>
        public bool IsGrayed
        {
            get { return isGrayed; }
            set { isGrayed = value; Invalidate(); }
        }

        /// <summary>
        /// Makes the font smaller until the text fits.
        /// </summary>
        public bool AutoAdjustmentFont { get; set; }

        /// <summary>
        /// Ends a text that does not fit in "...".
        /// </summary>
        public bool IsEllipsis { get; set; }

        /// <summary>
        /// Breaks a text that does not fit over two lines in a smaller font, as a range is shown.
        /// </summary>
        public bool FormatTextAsRange { get; set; }

        /// <summary>
        /// Wraps the text over lines.
        /// </summary>
        public bool Wrapped { get; set; }

        private bool active = false;
        protected bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    active = value;
                    Invalidate();
                }
            }
        }

        #endregion

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && !Locked && TappedEvent != null)
                Active = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Active = false;
            base.OnMouseUp(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked && TappedEvent != null)
            {
                Utils.TouchingSound();
                base.OnTap(e);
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
                    Draw(g);
                if (Weakened)
                {
                    using (Bitmap darker = ImageConverter.MakeDarker(bitmap))
                        e.Graphics.DrawImage(darker, 0, 0);
                }
                else
                    e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }

        /// <summary>
        /// The image drawn now: ActiveImage while pressed, else Image.
        /// </summary>
        protected virtual Image CurrentImage
        {
            get { return active && ActiveImage != null ? ActiveImage : image; }
        }

        protected virtual Color CurrentBackColor
        {
            get { return BackColor; }
        }

        private void Draw(Graphics g)
        {
            if (transparent)
                GraphicsHelper.DrawBackground(g, this);
            else
                g.Clear(active ? ThemesManager.Theme.LabelBoxActivedBackColor : CurrentBackColor);

            bool grayed = !Enabled || isGrayed;
            Rectangle textRect = ClientRectangle;
            Image shown = CurrentImage;
            if (shown != null)
            {
                Rectangle imageRect = TextImageRelation.CalculateTextImageRelationRectangle(textImageRelationStyle, ClientRectangle, shown, out textRect, textHeight);
                Image drawn = grayed ? ImageConverter.ConvertToGrayWithoutDefaultKeyColor(shown) : shown;
                if (IsDefaultColorKey || grayed)
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, drawn, imageRect, ImageAlignment);
                else
                    GraphicsHelper.DrawImage(g, drawn, imageRect, ImageAlignment);
                if (drawn != shown)
                    drawn.Dispose();
            }

            Color foreColor = grayed ? ThemesManager.Theme.DisabledTextClr : ForeColor;
            DrawText(g, textRect, foreColor);

            if (border || dashBorder)
            {
                using (Pen pen = new Pen(borderColor))
                {
                    if (dashBorder)
                        pen.DashStyle = DashStyle.Dash;
                    GraphicsHelper.DrawRectangle(g, pen, ClientRectangle);
                }
            }
            if (Selected)
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, ClientRectangle, 24, 24);
            if (IsDesignMode)
            {
                using (Pen pen = new Pen(Color.Gray) { DashStyle = DashStyle.Dot })
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        /// <summary>
        /// Draws Text in the rectangle the image leaves; a subclass may draw more text.
        /// </summary>
        protected virtual void DrawText(Graphics g, Rectangle textRect, Color foreColor)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            if (Wrapped)
            {
                using (StringFormat format = GraphicsHelper.GetStringFormat(alignment, true))
                using (SolidBrush brush = new SolidBrush(foreColor))
                    g.DrawString(Text, Font, brush, textRect, format);
                return;
            }
            if (FormatTextAsRange)
            {
                Size size;
                Font font;
                System.Collections.Generic.List<string> lines;
                if (GraphicsHelper.AutoAdjustRangeText(g, Text, textRect, Font, 2, out size, out font, out lines))
                {
                    using (StringFormat format = GraphicsHelper.GetStringFormat(alignment, true))
                    using (SolidBrush brush = new SolidBrush(foreColor))
                        g.DrawString(GraphicsHelper.GetAdjustText(lines), font, brush, textRect, format);
                    font.Dispose();
                    return;
                }
            }
            GraphicsHelper.DrawString(g, Text, Font, foreColor, textRect, alignment, AutoAdjustmentFont, IsEllipsis);
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A row of a settings list: the head text (and image) on the left, the tail text on the
    /// right with an additional text after it in a smaller font, a line at the bottom when
    /// Border. Tapping it raises Tapped; OnDrawItem lets the owner draw over it.
    /// </summary>
    public class ucListItem : ucBaseControl
    {
        public delegate void OnDrawItemHandler(ucListItem item, Graphics g);

        /// <summary>
        /// Raised at the end of painting, to draw over the item.
        /// </summary>
        public event OnDrawItemHandler OnDrawItem;

        private const int Margin = 10;

        public ucListItem()
        {
            BackColor = ThemesManager.Theme.ListBackClr;
            ForeColor = ThemesManager.Theme.LabelForeClr;
            Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
        }

        #region Properties

        private bool shown = true;
        /// <summary>
        /// The row's own visibility as set, also while its screen is not shown yet (WinForms'
        /// own reports false until then): the screens lay their rows out in their constructors
        /// by the rows they show.
        /// </summary>
        public new bool Visible
        {
            get { return shown; }
            set { base.Visible = value; }
        }

        protected override void SetVisibleCore(bool value)
        {
            shown = value;
            base.SetVisibleCore(value);
        }

        private string headText = string.Empty;
        public string HeadText
        {
            get { return headText; }
            // while a string key is set, its text stays (see LocalizableHeadTextKeyword)
            set { headText = string.IsNullOrEmpty(localizableHeadTextKeyword) ? value : StringsManager.GetString(localizableHeadTextKeyword); Invalidate(); }
        }

        private string localizableHeadTextKeyword = null;
        /// <summary>
        /// The string key of HeadText; setting it sets HeadText in the current language, and a
        /// text given after it gives way to the key's.
        /// </summary>
        public string LocalizableHeadTextKeyword
        {
            get { return localizableHeadTextKeyword; }
            set
            {
                localizableHeadTextKeyword = value;
                if (!string.IsNullOrEmpty(value))
                    HeadText = StringsManager.GetString(value);
            }
        }

        private string tailText = string.Empty;
        /// <summary>
        /// The value shown on the right; null is kept as empty, as a control's text is.
        /// </summary>
        public string TailText
        {
            get { return tailText; }
            set { tailText = value ?? string.Empty; Invalidate(); }
        }

        private string tailAdditionalText = string.Empty;
        public string TailAdditionalText
        {
            get { return tailAdditionalText; }
            set { tailAdditionalText = value; Invalidate(); }
        }

        private Color tailTextColor = ThemesManager.Theme.LabelBoxValueTextForeClr;
        public Color TailTextColor
        {
            get { return tailTextColor; }
            set { tailTextColor = value; Invalidate(); }
        }

        private Color tailAdditionalTextColor = ThemesManager.Theme.InfoTextClr;
        public Color TailAdditionalTextColor
        {
            get { return tailAdditionalTextColor; }
            set { tailAdditionalTextColor = value; Invalidate(); }
        }

        private ListItemStyle itemStyle = ListItemStyle.Normal;
        public ListItemStyle ItemStyle
        {
            get { return itemStyle; }
            set { itemStyle = value; Invalidate(); }
        }

        private Alignment headTextAlignment = Alignment.MiddleLeft;
        public Alignment HeadTextAlignment
        {
            get { return headTextAlignment; }
            set { headTextAlignment = value; Invalidate(); }
        }

        private int headTextWidth = 0;
        /// <summary>
        /// Width of the head column; 0 gives the head half of the item.
        /// </summary>
        public int HeadTextWidth
        {
            get { return headTextWidth; }
            set { headTextWidth = value; Invalidate(); }
        }

        private Image headImage = null;
        public Image HeadImage
        {
            get { return headImage; }
            set { headImage = value; Invalidate(); }
        }

        private bool headImageVisible = true;
        public bool HeadImageVisible
        {
            get { return headImageVisible; }
            set { headImageVisible = value; Invalidate(); }
        }

        private bool border = true;
        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        private Color borderColor = ThemesManager.Theme.LineClr;
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        private int borderWidth = 1;
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; Invalidate(); }
        }

        private bool active = false;
        /// <summary>
        /// True while pressed.
        /// </summary>
        public bool Active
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

        public object BindingObject { get; set; }

        public Font TextFont
        {
            get { return Font; }
            set { Font = value; }
        }

        #endregion

        protected Rectangle HeadRectangle
        {
            get
            {
                int x = Margin;
                if (headImage != null && headImageVisible)
                    x += headImage.Width + Margin;
                int width = headTextWidth > 0 ? headTextWidth : Width / 2;
                return new Rectangle(x, 0, Math.Max(0, width - x), Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled && !Locked)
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
            if (!Locked && Enabled)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }

        /// <summary>
        /// The head text as drawn.
        /// </summary>
        protected virtual string HeadDisplayText
        {
            get { return headText; }
        }

        /// <summary>
        /// Draws the head image and head text.
        /// </summary>
        protected void OnDrawListHead(Graphics g)
        {
            if (headImage != null && headImageVisible)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, headImage, new Rectangle(Margin, 0, headImage.Width, Height), Alignment.MiddleLeft);
            Color color = Enabled ? ForeColor : ThemesManager.Theme.DisabledTextClr;
            GraphicsHelper.DrawString(g, HeadDisplayText, Font, color, HeadRectangle, headTextAlignment, true, true);
        }

        /// <summary>
        /// Draws the tail text, right-aligned, followed by the additional text.
        /// </summary>
        protected void DrawListTail(Graphics g)
        {
            int right = Width - Margin;
            if (!string.IsNullOrEmpty(tailAdditionalText))
            {
                using (Font small = new Font(Font.FontFamily, Math.Max(6, Font.Size - 4), Font.Style))
                {
                    int w = (int)Math.Ceiling(g.MeasureString(tailAdditionalText, small).Width);
                    GraphicsHelper.DrawString(g, tailAdditionalText, small, tailAdditionalTextColor, new Rectangle(right - w, 0, w, Height), Alignment.MiddleRight, false);
                    right -= w;
                }
            }
            int left = HeadRectangle.Right + Margin;
            Color color = Enabled ? tailTextColor : ThemesManager.Theme.DisabledTextClr;
            GraphicsHelper.DrawString(g, tailText, Font, color, new Rectangle(left, 0, Math.Max(0, right - left), Height), Alignment.MiddleRight, true, true);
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
                    g.Clear(active ? ThemesManager.Theme.LabelBoxActivedBackColor : BackColor);
                    OnDrawListHead(g);
                    DrawListTail(g);
                    if (border)
                    {
                        using (Pen pen = new Pen(borderColor, borderWidth))
                            g.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                    }
                    if (Selected)
                        GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, ClientRectangle, 24, 24);
                    OnDrawItemHandler handler = OnDrawItem;
                    if (handler != null)
                        handler(this, g);
                }
                if (Weakened)
                {
                    using (Bitmap darker = VALBERA.Windows.Drawing.ImageConverter.MakeDarker(bitmap))
                        e.Graphics.DrawImage(darker, 0, 0);
                }
                else
                    e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using ImageConverter = VALBERA.Windows.Drawing.ImageConverter;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// One row of ucListBox as its painter sees it: where it is drawn, the object it shows, and
    /// the font and brush of its text.
    /// </summary>
    public class LBItem
    {
        public Rectangle Rect { get; internal set; }
        public object BindingContext { get; internal set; }
        public Font TextFont { get; internal set; }
        public Brush TextBrush { get; internal set; }
    }

    /// <summary>
    /// A list of TotalItemCount rows of ItemHeight that asks GetData for the rows it shows and
    /// lets DrawItem paint each (the Normal style first draws the object's text). It scrolls by
    /// dragging (ScrollerPos, in pixels); a tap on a row calls OnItemClicked with it.
    /// </summary>
    public class ucListBox : ucBaseControl
    {
        public delegate void DrawItemHandler(Graphics g, LBItem item);
        public delegate List<object> GetDataHandler(int index, int count);
        public delegate void OnItemClickedHanlder(LBItem item);

        public DrawItemHandler DrawItem = null;
        public GetDataHandler GetData = null;
        public OnItemClickedHanlder OnItemClicked = null;

        private readonly bool showScrollBar;
        private Point dragStart;
        private int dragStartPos;
        private bool dragging;

        public ucListBox()
            : this(false)
        {
        }

        /// <summary>
        /// showScrollBar draws a bar at the right edge that shows where the rows shown are.
        /// </summary>
        public ucListBox(bool showScrollBar)
        {
            this.showScrollBar = showScrollBar;
            BackColor = ThemesManager.Theme.ListBackClr;
            ForeColor = ThemesManager.Theme.LabelBoxValueTextForeClr;
            Font = new Font("Lucida Sans Unicode", 16, FontStyle.Regular);
        }

        #region Properties

        private int totalItemCount = 0;
        public int TotalItemCount
        {
            get { return totalItemCount; }
            set { totalItemCount = Math.Max(0, value); ScrollerPos = scrollerPos; Invalidate(); }
        }

        private int itemHeight = 60;
        public int ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = Math.Max(1, value); ScrollerPos = scrollerPos; Invalidate(); }
        }

        public ListItemStyle ItemStyle { get; set; } = ListItemStyle.Normal;

        /// <summary>
        /// Draws a line above the first row.
        /// </summary>
        public bool FirstBorder { get; set; }

        /// <summary>
        /// Draws a line under each row.
        /// </summary>
        public bool ItemBorder { get; set; } = true;

        private int scrollerPos = 0;
        /// <summary>
        /// How far the rows are scrolled, in pixels, within what the rows leave below the view.
        /// </summary>
        public int ScrollerPos
        {
            get { return scrollerPos; }
            set
            {
                int max = Math.Max(0, totalItemCount * itemHeight - Height);
                scrollerPos = Math.Max(0, Math.Min(value, max));
                Invalidate();
            }
        }

        #endregion

        private List<object> RowsFrom(int first, int count)
        {
            count = Math.Min(count, totalItemCount - first);
            if (GetData == null || count <= 0)
                return new List<object>();
            return GetData(first, count) ?? new List<object>();
        }

        private LBItem ItemAt(int y)
        {
            int index = (y + scrollerPos) / itemHeight;
            if (y < 0 || index >= totalItemCount)
                return null;
            List<object> data = RowsFrom(index, 1);
            return new LBItem
            {
                Rect = new Rectangle(0, index * itemHeight - scrollerPos, Width, itemHeight),
                BindingContext = data.Count > 0 ? data[0] : null,
                TextFont = Font
            };
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            dragStart = e.Location;
            dragStartPos = scrollerPos;
            dragging = false;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
                return;
            int dy = e.Y - dragStart.Y;
            if (!dragging && Math.Abs(dy) < 10)
                return;
            dragging = true;
            ScrollerPos = dragStartPos - dy;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (dragging)
            {
                dragging = false;
                return;
            }
            base.OnMouseUp(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (Locked)
                return;
            LBItem item = ItemAt(e.Y);
            if (item != null && OnItemClicked != null)
            {
                Utils.TouchingSound();
                OnItemClicked(item);
                return;
            }
            base.OnTap(e);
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
                using (SolidBrush textBrush = new SolidBrush(ForeColor))
                using (Pen linePen = new Pen(ThemesManager.Theme.LightLineClr))
                {
                    g.Clear(BackColor);
                    int first = scrollerPos / itemHeight;
                    int count = Height / itemHeight + 2;
                    List<object> data = RowsFrom(first, count);
                    for (int i = 0; i < data.Count; i++)
                    {
                        Rectangle rect = new Rectangle(0, (first + i) * itemHeight - scrollerPos, Width, itemHeight);
                        LBItem item = new LBItem { Rect = rect, BindingContext = data[i], TextFont = Font, TextBrush = textBrush };
                        if (ItemStyle != ListItemStyle.Custom_DrawByYourself && data[i] != null)
                            GraphicsHelper.DrawString(g, data[i].ToString(), Font, ForeColor, new Rectangle(rect.X + 10, rect.Y, rect.Width - 20, rect.Height), Alignment.MiddleLeft, false, true);
                        if (DrawItem != null)
                            DrawItem(g, item);
                        if (ItemBorder)
                            g.DrawLine(linePen, 0, rect.Bottom - 1, Width, rect.Bottom - 1);
                    }
                    if (FirstBorder && scrollerPos == 0)
                        g.DrawLine(linePen, 0, 0, Width, 0);
                    int content = totalItemCount * itemHeight;
                    if (showScrollBar && content > Height)
                    {
                        int barHeight = Math.Max(20, Height * Height / content);
                        int barTop = (Height - barHeight) * scrollerPos / (content - Height);
                        using (SolidBrush barBrush = new SolidBrush(ThemesManager.Theme.DarkLineClr))
                            g.FillRectangle(barBrush, Width - 6, barTop, 4, barHeight);
                    }
                }
                if (Weakened)
                {
                    using (Bitmap darker = ImageConverter.MakeDarker(bitmap))
                        e.Graphics.DrawImage(darker, 0, 0);
                }
                else
                    e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }
    }
}

using System;
using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A cell of ucTable: its text, image, colours and place (X, Y relative to the table's
    /// content). A cell draws itself; TableCell is one grid cell, MergedTableCell spans several.
    /// </summary>
    public abstract class BaseTableCell : IDisposable
    {
        protected BaseTableCell(string text, int row, int col, int x, int y, int width, int height,
            Font font, Alignment alignment, Color borderClr, int borderWidth)
        {
            Text = text;
            RowNumber = row;
            ColumnNumber = col;
            X = x;
            Y = y;
            width_ = width;
            height_ = height;
            Font = font;
            Alignment = alignment;
            BorderColor = borderClr;
            BorderWidth = borderWidth;
        }

        public string Text { get; set; }
        public Font Font { get; set; }
        public Image Image { get; set; }
        public Alignment Alignment { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public int RowNumber { get; internal set; }
        public int ColumnNumber { get; internal set; }
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public bool IsColumnHead { get; internal set; }

        /// <summary>
        /// The table's offset of its content while it is scrolled; OnDraw(g, handle) draws there.
        /// </summary>
        internal int OffsetX;
        internal int OffsetY;

        private int width_;
        public virtual int Width
        {
            get { return width_; }
            internal set { width_ = value; }
        }

        private int height_;
        public virtual int Height
        {
            get { return height_; }
            internal set { height_ = value; }
        }

        /// <summary>
        /// Draws the cell at its place plus the table's content offset; returns the rectangle drawn.
        /// </summary>
        public Rectangle OnDraw(Graphics g, IntPtr handle)
        {
            return OnDraw(g, handle, OffsetX, OffsetY);
        }

        internal abstract Rectangle OnDraw(Graphics g, IntPtr handle, int x0, int y0);

        /// <summary>
        /// Sets what is given (null or empty keeps the value) and redraws the cell.
        /// </summary>
        public abstract Rectangle SetText(Graphics g, IntPtr handle, string text, Font font, Color textColor, Color backColor);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

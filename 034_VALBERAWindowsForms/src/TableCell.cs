using System;
using System.Drawing;

using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// One cell of a ucTable row. A tap on it raises OnTableCellClick with the cell as sender;
    /// while it is part of a merged cell, the merged cell is drawn in its place.
    /// </summary>
    public class TableCell : BaseTableCell
    {
        public static Color DefaultForeColor = ThemesManager.Theme.ForeColor;
        public static Color DefaultBackColor = ThemesManager.Theme.ListBackClr;
        public static Color ActiveForeColor = ThemesManager.Theme.ActivedTextClr;
        public static Color ActiveBackColor = ThemesManager.Theme.FocusedBackClr;

        public TableCell(string text, int row, int col, int x, int y, int width, int height,
            Font font, Alignment alignment, Color borderClr, int borderWidth)
            : base(text, row, col, x, y, width, height, font, alignment, borderClr, borderWidth)
        {
            ForeColor = DefaultForeColor;
            BackColor = DefaultBackColor;
        }

        public event EventHandler OnTableCellClick;

        /// <summary>
        /// The merged cell this one is part of, or null.
        /// </summary>
        public MergedTableCell MergedCell { get; set; }

        internal bool HasClickHandler
        {
            get { return OnTableCellClick != null; }
        }

        internal void RaiseClick(EventArgs e)
        {
            EventHandler handler = OnTableCellClick;
            if (handler != null)
                handler(this, e);
        }

        internal override Rectangle OnDraw(Graphics g, IntPtr handle, int x0, int y0)
        {
            if (g == null)
                return Rectangle.Empty;
            if (MergedCell != null)
                return MergedCell.OnDraw(g, handle, x0, y0);

            Rectangle r = new Rectangle(X + x0, Y + y0, Width, Height);
            using (SolidBrush backBrush = new SolidBrush(BackColor))
                g.FillRectangle(backBrush, r);
            if (BorderWidth > 0)
            {
                using (Pen borderPen = new Pen(BorderColor, BorderWidth))
                    GraphicsHelper.DrawRectangle(g, borderPen, r);
            }
            if (Image != null)
            {
                if (!string.IsNullOrEmpty(Text))
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, r, Alignment.TopRight);
                    GraphicsHelper.DrawString(g, Text, Font, ForeColor, r, Alignment.MiddleCenter, false);
                }
                else
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, r, Alignment);
            }
            else
                GraphicsHelper.DrawString(g, Text, Font, ForeColor, r, Alignment, false);
            return r;
        }

        public override Rectangle SetText(Graphics g, IntPtr handle, string text, Font font, Color textColor, Color backColor)
        {
            if (text != null)
                Text = text;
            if (font != null)
                Font = font;
            if (!textColor.IsEmpty)
                ForeColor = textColor;
            if (!backColor.IsEmpty)
                BackColor = backColor;
            return OnDraw(g, handle);
        }
    }
}

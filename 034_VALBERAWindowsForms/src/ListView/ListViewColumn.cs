using System.Drawing;

namespace VALBERA.Windows.Forms.ListView
{
    /// <summary>
    /// 列表列: a column of ucListView, its head text, its place and how its texts align.
    /// </summary>
    public class ListViewColumn
    {
        public ListViewColumn(int index, string text, Rectangle rect, Alignment alignment)
        {
            Index = index;
            Text = text;
            Rect = rect;
            Alignment = alignment;
        }

        public int Index { get; private set; }
        public string Text { get; set; }
        public Rectangle Rect { get; set; }
        public Alignment Alignment { get; set; }

        public int X { get { return Rect.X; } }
        public int Width { get { return Rect.Width; } }
    }

    /// <summary>
    /// 操作列: a column whose cells are a button showing the column's text; a tap on it raises
    /// the list's OnListViewItemTapped.
    /// </summary>
    public class OperationListViewColumn : ListViewColumn
    {
        public OperationListViewColumn(int index, string text, Rectangle rect, Alignment alignment)
            : base(index, text, rect, alignment)
        {
        }

        /// <summary>
        /// Draws the operation in the cell, in the pressed look when pressed.
        /// </summary>
        public void DrawOperations(Graphics g, bool pressed, Rectangle cell)
        {
            Rectangle button = Rectangle.Inflate(cell, -4, -4);
            using (SolidBrush back = new SolidBrush(pressed ? ucListView.ListViewItemActivedColor : ucListView.ColumnBackColor))
                g.FillRectangle(back, button);
            using (Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Regular))
                GraphicsHelper.DrawString(g, Text, font, ucListView.ColumnForeColor, button, Alignment.MiddleCenter, true);
        }
    }
}

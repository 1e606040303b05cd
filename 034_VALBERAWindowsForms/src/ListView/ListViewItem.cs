using System;
using System.Drawing;

namespace VALBERA.Windows.Forms.ListView
{
    /// <summary>
    /// 列表行: one row of ucListView, its place in the list's frame and its data: a string[]
    /// gives one text a column, any other object its text in the first column.
    /// </summary>
    public class ListViewItem : IDisposable
    {
        private readonly ucListView owner;
        private readonly Color foreColor;

        public ListViewItem(ucListView owner, int rowIndex, Rectangle rect, Color foreColor, Brush backBrush, object rowData)
        {
            this.owner = owner;
            RowIndex = rowIndex;
            Rect = rect;
            this.foreColor = foreColor;
            BackBrush = backBrush;
            BindingData = rowData;
        }

        public int RowIndex { get; set; }
        public Rectangle Rect { get; set; }
        public Brush BackBrush { get; set; }
        public object BindingData { get; private set; }

        public int X { get { return Rect.X; } }
        public int Y { get { return Rect.Y; } }
        public int Height { get { return Rect.Height; } }

        private string TextOf(int column)
        {
            string[] texts = BindingData as string[];
            if (texts != null)
                return column < texts.Length ? texts[column] : null;
            return column == 0 && BindingData != null ? BindingData.ToString() : null;
        }

        /// <summary>
        /// Draws the row into the list's frame: its stripe, then each column's text, an
        /// operation column as its operation.
        /// </summary>
        public void OnDraw(Graphics g)
        {
            if (g == null)
                return;
            if (BackBrush != null)
                g.FillRectangle(BackBrush, Rect);
            for (int i = 0; i < owner.Columns.Count; i++)
            {
                ListViewColumn column = owner.Columns[i];
                Rectangle cell = new Rectangle(column.X, Rect.Y, column.Width, Rect.Height);
                OperationListViewColumn operation = column as OperationListViewColumn;
                if (operation != null)
                {
                    if (BindingData != null)
                        operation.DrawOperations(g, false, cell);
                }
                else
                    GraphicsHelper.DrawString(g, TextOf(i), owner.Font, foreColor, cell, column.Alignment, true);
            }
        }

        /// <summary>
        /// Takes new data and, given the frame's graphics, draws the row again; returns the
        /// row's rectangle, the part of the frame that changed.
        /// </summary>
        public Rectangle SetItemData(Graphics g, object rowData)
        {
            BindingData = rowData;
            OnDraw(g);
            return Rect;
        }

        public void Dispose()
        {
            BindingData = null;
        }
    }
}

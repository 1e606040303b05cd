/*
 * Groups a rectangular block of TableCell objects into one cell that is drawn as a single box with
 * its own text, image, border and background. The constructor stores the block, points every child
 * cell's MergedCell back at this object and records the row and column range it covers. Width and
 * Height are not stored: they are summed from the child cells each time they are read. OnDraw
 * paints the combined area, and Split clears each back-link and lets each child draw itself again.
 */
using SelreFen.OS;
using System;
using System.Collections;
using System.Drawing;


namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 合并表格框
    /// </summary>
    public class MergedTableCell : BaseTableCell, IEnumerable, IDisposable
    {
        #region Constuctor

        /// <summary>
        /// Same as the full constructor with isColumnHead set to false.
        /// </summary>
        public MergedTableCell(string text, TableCell[][] cells, Font font, Alignment aligment,
            Color borderClr, int borderWidth) :
            this(text, cells, false, font, aligment, borderClr, borderWidth)
        {
        }

        /// <summary>
        /// cells must hold at least one row with at least one cell: cells[0][0] supplies the row,
        /// column and position passed to the base. Width and height go to the base as 0 because the
        /// overridden properties below compute them.
        /// </summary>
        public MergedTableCell(string text, TableCell[][] cells, bool isColumnHead,
            Font font, Alignment aligment,
            Color borderClr, int borderWidth)
            : base(text, cells[0][0].RowNumber, cells[0][0].ColumnNumber, cells != null ? cells[0][0].X : 0, cells != null ? cells[0][0].Y : 0, 0, 0, font, aligment, borderClr, borderWidth)
        {
            this.Cells = cells;

            int iRowCount = this.Cells.Length;
            int iColumnCount = this.Cells[0].Length;

            for (int i = 0; i < iRowCount; i++)
            {
                TableCell[] cellLine = this.Cells[i];

                for (int j = 0; j < cellLine.Length; j++)
                {
                    TableCell cell = cellLine[j];
                    // Each child points back at this merged cell until Split sets the link to null
                    // again.
                    cell.MergedCell = this;
                }
            }

            StartRowNumber = cells[0][0].RowNumber;
            StartColumnNumber = cells[0][0].ColumnNumber;
            // The end row comes from the first cell of the last row and the end column from the
            // last cell of the first row, so the block is read as a rectangle. For example, a 2x3
            // block whose cells carry rows 4–5 and columns 1–3 gives StartRow 4, EndRow 5,
            // StartColumn 1, EndColumn 3.
            EndRowNumber = Cells[iRowCount - 1][0].RowNumber;
            EndColumnNumber = Cells[0][iColumnCount - 1].ColumnNumber;

            IsColumnHead = isColumnHead;
        }

        #endregion
        /// <summary>
        /// 合并单元格
        /// </summary>
        private TableCell[][] _Cells = new TableCell[0][];
        public TableCell[][] Cells
        {
            get
            {
                return _Cells;
            }
            private set
            {
                // A null value is ignored, so the previous array is kept.
                if (value != null) _Cells = value;
            }
        }

        /// <summary>
        /// 合并单元格总高度
        /// </summary>
        public override int Height
        {
            get
            {
                int iReturnValue = 0;

                // Adds the height of the first cell in each row. For example, rows of height 20
                // and 25 give 45.
                for (int i = 0; i < this.Cells.Length; i++)
                {
                    iReturnValue += this.Cells[i][0].Height;
                }

                return iReturnValue;
            }
        }

        /// <summary>
        /// 合并单元格总宽度
        /// </summary>
        public override int Width
        {
            get
            {
                int iReturnValue = 0;

                // Adds the width of each cell in the first row.
                for (int i = 0; i < this.Cells[0].Length; i++)
                {
                    iReturnValue += this.Cells[0][i].Width;
                }

                return iReturnValue;
            }
        }

        public Rectangle Rect
        {
            get
            {
                // Uses the block origin and the summed size, without the border widening that
                // OnDraw applies.
                return new Rectangle(X, Y, Width, Height);
            }
        }

        private int _StartRowNumber;
        public int StartRowNumber
        {
            get
            {
                return _StartRowNumber;
            }
            private set
            {
                _StartRowNumber = value;
            }
        }

        private int _EndRowNumber;
        public int EndRowNumber
        {
            get
            {
                return _EndRowNumber;
            }
            private set
            {
                _EndRowNumber = value;
            }
        }

        private int _StartColumnNumber;
        public int StartColumnNumber
        {
            get
            {
                return _StartColumnNumber;
            }
            private set
            {
                _StartColumnNumber = value;
            }
        }

        private int _EndColumnNumber;
        public int EndColumnNumber
        {
            get
            {
                return _EndColumnNumber;
            }
            private set
            {
                _EndColumnNumber = value;
            }
        }
        private bool _IsColumnHead;
        private bool IsColumnHead
        {
            get
            {
                return _IsColumnHead;
            }
            set
            {
                _IsColumnHead = value;
            }
        }

        /// <summary>
        /// 拆分行
        /// </summary>
        public void Split(Graphics g, IntPtr handle)
        {
            // Each child loses its merged link before it is redrawn through the base class's
            // two-argument OnDraw, so it draws as a normal cell again.
            for (int i = 0; i < Cells.Length; i++)
            {
                TableCell cell;
                TableCell[] cells = Cells[i];
                for (int j = 0; j < cells.Length; j++)
                {
                    cell = cells[j];

                    cell.MergedCell = null;

                    cell.OnDraw(g, handle);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Cells != null) Cells = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Yields the cells row by row, and left to right within each row.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Cells.Length; i++)
            {
                TableCell[] cellLine = Cells[i];
                for (int j = 0; j < cellLine.Length; j++)
                {
                    yield return cellLine[j];
                }
            }
        }

        #region internal override

        /// <returns>相对于当前控件的位置</returns>
        internal override Rectangle OnDraw(Graphics g, IntPtr handle, int x0, int y0)
        {
            // A missing Graphics or window handle draws nothing and returns Rectangle.Empty.
            if (g == null || handle == IntPtr.Zero) return Rectangle.Empty;

            int x = X + x0;
            int y = Y + y0;
            int width = Width;
            int height = Height;

            // A block that does not start in column 0 or row 0 is pushed out by one border width
            // to the left or top, so its border overlaps its neighbour's border. For example, X
            // 100 with BorderWidth 2 gives x 98 and width + 2.
            if (StartColumnNumber != 0)
            {
                x -= BorderWidth;
                width += BorderWidth;
            }

            if (StartRowNumber != 0)
            {
                y -= BorderWidth;
                height += BorderWidth;
            }

            Rectangle r = new Rectangle(x, y, width, height);

            SolidBrush backBrush = new SolidBrush(BackColor);

            g.FillRectangle(backBrush, r);
            backBrush.Dispose();

            Pen borderPen = new Pen(BorderColor == Color.Empty ? BorderColor : BorderColor, BorderWidth);
            GraphicsHelper.DrawRectangle(g, borderPen, r);
            borderPen.Dispose();

            Size size;
            // When there is both an image and text, the image goes top-right and the text is
            // centred. An image on its own uses the cell's Alignment.
            if (Image != null)
            {
                if (!String.IsNullOrEmpty(Text))
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, r, Alignment.TopRight);

                    size = Native.MeasureString(handle, Text, r, Font);

                    GraphicsHelper.DrawString(g, Text, Font, ForeColor, BackColor == Color.Empty ? BackColor : BackColor, r, Alignment.MiddleCenter, false);
                }
                else
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, r, this.Alignment);
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(Text))
                {
                    size = Native.MeasureString(handle, Text, r, Font);

                    GraphicsHelper.DrawString(g, Text, Font, ForeColor, BackColor == Color.Empty ? BackColor : BackColor, r, this.Alignment, false);
                }
            }
            return r;
        }

        public override Rectangle SetText(Graphics g, IntPtr handle, string text, Font font, Color textColor, Color backColor)
        {
            // A null text or font, or an empty colour, leaves the current value in place. The
            // whole merged box is then redrawn and its rectangle is returned.
            if (text != null)
                Text = text;

            if (font != null)
                Font = font;

            if (!textColor.IsEmpty) ForeColor = textColor;

            if (!backColor.IsEmpty) BackColor = backColor;

            return OnDraw(g, handle);
        }


        #endregion
    }
}

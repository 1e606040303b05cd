using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Resources;
using ImageConverter = VALBERA.Windows.Drawing.ImageConverter;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// A table of text cells: a column head (AddColumn) above rows (AddRow), cells that can be
    /// merged (MergeCells), set (SetCellText, SetRowText) and tapped (TableCell.OnTableCellClick).
    /// A table taller or wider than the control scrolls by dragging or SetVScrollPos/SetHScrollPos.
    /// </summary>
    public class ucTable : ucBaseControl
    {
        private readonly TableRow columnHead = new TableRow(-1, 0);
        private readonly List<TableRow> rows = new List<TableRow>();
        private readonly List<MergedTableCell> mergedCells = new List<MergedTableCell>();
        private int vScrollPos = 0;
        private int hScrollPos = 0;
        private Point dragStart;
        private int dragVStart, dragHStart;
        private bool dragging;

        public ucTable()
        {
            BackColor = ThemesManager.Theme.ListBackClr;
            rowBorderClr = ThemesManager.Theme.LightLineClr;
            BorderColor = ThemesManager.Theme.LightLineClr;
        }

        #region Properties

        public TableRow ColumnHead
        {
            get { return columnHead; }
        }

        public List<TableRow> Rows
        {
            get { return rows; }
        }

        public int RowCount
        {
            get { return rows.Count; }
        }

        public TableRow this[int row]
        {
            get { return rows[row]; }
        }

        public TableCell this[int row, int column]
        {
            get { return rows[row][column]; }
        }

        private int paddingTop = 0;
        public int PaddingTop
        {
            get { return paddingTop; }
            set { paddingTop = value; Layout_(); }
        }

        private int paddingLeft = 0;
        public int PaddingLeft
        {
            get { return paddingLeft; }
            set { paddingLeft = value; Layout_(); }
        }

        private int columnHeadHeight = 50;
        public int ColumnHeadHeight
        {
            get { return columnHeadHeight; }
            set { columnHeadHeight = value; Layout_(); }
        }

        private bool columnHeadAlwaysVisible = true;
        /// <summary>
        /// Keeps the column head in place while the rows scroll.
        /// </summary>
        public bool ColumnHeadAlwaysVisible
        {
            get { return columnHeadAlwaysVisible; }
            set { columnHeadAlwaysVisible = value; Invalidate(); }
        }

        public int DefaultRowHeight { get; set; } = 40;

        private Font rowFont = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);
        /// <summary>
        /// Font of the row cells; cells still in the old font take the new one.
        /// </summary>
        public Font RowFont
        {
            get { return rowFont; }
            set
            {
                foreach (TableRow row in rows)
                    foreach (TableCell cell in row)
                        if (cell.Font == rowFont)
                            cell.Font = value;
                rowFont = value;
                Invalidate();
            }
        }

        private Font headFont = new Font("Lucida Sans Unicode", 14, FontStyle.Bold);
        public Font HeadFont
        {
            get { return headFont; }
            set
            {
                foreach (TableCell cell in columnHead)
                    if (cell.Font == headFont)
                        cell.Font = value;
                headFont = value;
                Invalidate();
            }
        }

        private int rowBorderWidth = 1;
        public int RowBorderWidth
        {
            get { return rowBorderWidth; }
            set
            {
                rowBorderWidth = value;
                foreach (TableRow row in rows)
                    foreach (TableCell cell in row)
                        cell.BorderWidth = value;
                Invalidate();
            }
        }

        private Color rowBorderClr;
        public Color RowBorderClr
        {
            get { return rowBorderClr; }
            set
            {
                rowBorderClr = value;
                foreach (TableRow row in rows)
                    foreach (TableCell cell in row)
                        cell.BorderColor = value;
                Invalidate();
            }
        }

        private int headBorderWidth = 1;
        public int HeadBorderWidth
        {
            get { return headBorderWidth; }
            set
            {
                headBorderWidth = value;
                foreach (TableCell cell in columnHead)
                    cell.BorderWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Colour of the head's cell borders and of the frame around the table.
        /// </summary>
        public Color BorderColor { get; set; }

        private int ContentHeight
        {
            get
            {
                int height = paddingTop + columnHeadHeight;
                foreach (TableRow row in rows)
                    height += row.Height;
                return height;
            }
        }

        private int ContentWidth
        {
            get
            {
                int width = paddingLeft;
                foreach (TableCell cell in columnHead)
                    width += cell.Width;
                return width;
            }
        }

        #endregion

        #region Building

        public TableCell AddColumn(string text, int width)
        {
            int column = columnHead.Count;
            int x = paddingLeft;
            foreach (TableCell c in columnHead)
                x += c.Width;
            TableCell head = new TableCell(text, -1, column, x, paddingTop, width, columnHeadHeight,
                headFont, Alignment.MiddleCenter, BorderColor, headBorderWidth);
            head.IsColumnHead = true;
            head.ForeColor = ThemesManager.Theme.ListHeadForeClr;
            head.BackColor = ThemesManager.Theme.ListDarkBackClr;
            columnHead.Cells.Add(head);
            foreach (TableRow row in rows)
                row.Cells.Add(NewRowCell(string.Empty, row, column));
            Invalidate();
            return head;
        }

        public TableRow AddRow(params string[] texts)
        {
            return AddRow(DefaultRowHeight, texts);
        }

        public TableRow AddRow(int height, params string[] texts)
        {
            return AddRow(height, TableCell.DefaultForeColor, TableCell.DefaultBackColor, texts);
        }

        /// <summary>
        /// Adds a row of the given height and colours, one cell a column; texts fill the first
        /// cells and the rest stay empty.
        /// </summary>
        public TableRow AddRow(int height, Color foreColor, Color backColor, params string[] texts)
        {
            TableRow row = new TableRow(rows.Count, height);
            rows.Add(row);
            for (int i = 0; i < columnHead.Count; i++)
            {
                TableCell cell = NewRowCell(texts != null && i < texts.Length ? texts[i] : string.Empty, row, i);
                cell.ForeColor = foreColor;
                cell.BackColor = backColor;
                row.Cells.Add(cell);
            }
            Invalidate();
            return row;
        }

        private TableCell NewRowCell(string text, TableRow row, int column)
        {
            int y = paddingTop + columnHeadHeight;
            for (int i = 0; i < row.Number; i++)
                y += rows[i].Height;
            TableCell head = columnHead[column];
            return new TableCell(text, row.Number, column, head.X, y, head.Width, row.Height,
                rowFont, Alignment.MiddleCenter, rowBorderClr, rowBorderWidth);
        }

        /// <summary>
        /// Places the head and cells again after a padding or head height changed.
        /// </summary>
        private void Layout_()
        {
            int x = paddingLeft;
            foreach (TableCell head in columnHead)
            {
                head.X = x;
                head.Y = paddingTop;
                head.Height = columnHeadHeight;
                x += head.Width;
            }
            int y = paddingTop + columnHeadHeight;
            foreach (TableRow row in rows)
            {
                for (int i = 0; i < row.Count; i++)
                {
                    row[i].X = columnHead[i].X;
                    row[i].Y = y;
                }
                y += row.Height;
            }
            foreach (MergedTableCell merged in mergedCells)
            {
                merged.X = merged.Cells[0][0].X;
                merged.Y = merged.Cells[0][0].Y;
            }
            Invalidate();
        }

        /// <summary>
        /// Merges the cells from (startRow, startColumn) to (endRow, endColumn) into one, which
        /// shows the first cell's text.
        /// </summary>
        public MergedTableCell MergeCells(int startRow, int startColumn, int endRow, int endColumn)
        {
            TableCell[][] cells = new TableCell[endRow - startRow + 1][];
            for (int r = startRow; r <= endRow; r++)
            {
                cells[r - startRow] = new TableCell[endColumn - startColumn + 1];
                for (int c = startColumn; c <= endColumn; c++)
                    cells[r - startRow][c - startColumn] = rows[r][c];
            }
            TableCell first = cells[0][0];
            MergedTableCell merged = new MergedTableCell(first.Text, cells, first.Font, first.Alignment, first.BorderColor, first.BorderWidth);
            merged.ForeColor = first.ForeColor;
            merged.BackColor = first.BackColor;
            merged.Image = first.Image;
            mergedCells.Add(merged);
            Invalidate();
            return merged;
        }

        /// <summary>
        /// Merges rowCount rows and columnCount columns starting at the cell.
        /// </summary>
        public MergedTableCell MergeCells(TableCell cell, int rowCount, int columnCount)
        {
            return MergeCells(cell.RowNumber, cell.ColumnNumber, cell.RowNumber + rowCount - 1, cell.ColumnNumber + columnCount - 1);
        }

        public MergedTableCell MergeCells(TableCell cell, int rowCount)
        {
            return MergeCells(cell, rowCount, 1);
        }

        public void RemoveAllRows()
        {
            foreach (MergedTableCell merged in mergedCells)
                merged.Dispose();
            mergedCells.Clear();
            rows.Clear();
            vScrollPos = 0;
            Invalidate();
        }

        /// <summary>
        /// Removes the rows and the columns.
        /// </summary>
        public void Clear()
        {
            RemoveAllRows();
            columnHead.Cells.Clear();
            hScrollPos = 0;
        }

        #endregion

        #region Setting text

        public void SetCellText(int row, int column, string text)
        {
            SetCellText(rows[row][column], text, null, Color.Empty, Color.Empty, true);
        }

        public void SetCellText(int row, int column, string text, Color foreColor)
        {
            SetCellText(rows[row][column], text, null, foreColor, Color.Empty, true);
        }

        public void SetCellText(TableCell cell, string text, Color foreColor)
        {
            SetCellText(cell, text, null, foreColor, Color.Empty, true);
        }

        public void SetCellText(TableCell cell, string text, Font font, Color foreColor, Color backColor)
        {
            SetCellText(cell, text, font, foreColor, backColor, true);
        }

        /// <summary>
        /// Sets what is given of the cell, or of the merged cell it is part of: a null text or
        /// font and an empty colour keep the value. Redraws the table when isInvalidate is set.
        /// </summary>
        public void SetCellText(TableCell cell, string text, Font font, Color foreColor, Color backColor, bool isInvalidate)
        {
            BaseTableCell target = cell.MergedCell != null ? (BaseTableCell)cell.MergedCell : cell;
            if (text != null)
                target.Text = text;
            if (font != null)
                target.Font = font;
            if (!foreColor.IsEmpty)
                target.ForeColor = foreColor;
            if (!backColor.IsEmpty)
                target.BackColor = backColor;
            if (isInvalidate)
                Invalidate();
        }

        /// <summary>
        /// Marks the row a reading is recorded into now; it is drawn framed.
        /// </summary>
        public void SetRowRecordable(TableRow row, bool recordable)
        {
            if (row == null || row.Recordable == recordable)
                return;
            row.Recordable = recordable;
            Invalidate();
        }

        public void SetRowText(int row, string[] texts, Font font, Color foreColor, Color backColor)
        {
            SetRowText(rows[row], texts, font, foreColor, backColor, true);
        }

        /// <summary>
        /// Sets each cell of the row as SetCellText does; texts[i] goes to column i, a null array
        /// keeps the texts.
        /// </summary>
        public void SetRowText(TableRow row, string[] texts, Font font, Color foreColor, Color backColor, bool isInvalidate)
        {
            for (int i = 0; i < row.Count; i++)
            {
                string text = texts != null && i < texts.Length ? texts[i] : null;
                SetCellText(row[i], text, font, foreColor, backColor, false);
            }
            if (isInvalidate)
                Invalidate();
        }

        #endregion

        #region Scrolling

        /// <summary>
        /// Scrolls the least that shows the whole row (its top when it is taller than the table).
        /// </summary>
        public void EnableRowVisible(TableRow row)
        {
            if (row == null || !rows.Contains(row))
                return;
            int top = paddingTop + columnHeadHeight;
            foreach (TableRow r in rows)
            {
                if (r == row)
                    break;
                top += r.Height;
            }
            int visibleTop = vScrollPos + (columnHeadAlwaysVisible ? paddingTop + columnHeadHeight : 0);
            if (top < visibleTop)
                SetVScrollPos(top - (visibleTop - vScrollPos));
            else if (top + row.Height > vScrollPos + Height)
                SetVScrollPos(top + row.Height - Height);
        }

        public void SetVScrollPos(int pos)
        {
            int max = Math.Max(0, ContentHeight - Height);
            vScrollPos = Math.Max(0, Math.Min(pos, max));
            Invalidate();
        }

        public void SetHScrollPos(int pos)
        {
            int max = Math.Max(0, ContentWidth - Width);
            hScrollPos = Math.Max(0, Math.Min(pos, max));
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            dragStart = e.Location;
            dragVStart = vScrollPos;
            dragHStart = hScrollPos;
            dragging = false;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
                return;
            int dx = e.X - dragStart.X, dy = e.Y - dragStart.Y;
            if (!dragging && Math.Abs(dx) < 10 && Math.Abs(dy) < 10)
                return;
            dragging = true;
            SetVScrollPos(dragVStart - dy);
            SetHScrollPos(dragHStart - dx);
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

        #endregion

        /// <summary>
        /// A tap on a cell raises its OnTableCellClick; a tap elsewhere raises Tapped.
        /// </summary>
        protected override void OnTap(GestureEventArgs e)
        {
            if (Locked)
                return;
            TableCell cell = CellAt(e.X, e.Y);
            if (cell != null && cell.HasClickHandler)
            {
                Utils.TouchingSound();
                cell.RaiseClick(e);
                return;
            }
            base.OnTap(e);
        }

        private TableCell CellAt(int x, int y)
        {
            int cx = x + hScrollPos;
            int headBottom = paddingTop + columnHeadHeight;
            if (columnHeadAlwaysVisible && y < headBottom)
                return null;
            int cy = y + vScrollPos;
            foreach (TableRow row in rows)
                foreach (TableCell cell in row)
                    if (cx >= cell.X && cx < cell.X + cell.Width && cy >= cell.Y && cy < cell.Y + cell.Height)
                        return cell;
            return null;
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
                    IntPtr handle = IsHandleCreated ? Handle : IntPtr.Zero;
                    List<MergedTableCell> drawn = new List<MergedTableCell>();
                    foreach (TableRow row in rows)
                    {
                        foreach (TableCell cell in row)
                        {
                            cell.OffsetX = -hScrollPos;
                            cell.OffsetY = -vScrollPos;
                            if (cell.MergedCell != null)
                            {
                                if (drawn.Contains(cell.MergedCell))
                                    continue;
                                drawn.Add(cell.MergedCell);
                                cell.MergedCell.OffsetX = -hScrollPos;
                                cell.MergedCell.OffsetY = -vScrollPos;
                            }
                            if (cell.Y - vScrollPos + cell.Height < 0 || cell.Y - vScrollPos > Height)
                                continue;
                            cell.OnDraw(g, handle);
                        }
                    }
                    foreach (TableRow row in rows)
                    {
                        if (!row.Recordable || row.Count == 0)
                            continue;
                        TableCell first = row[0];
                        using (Pen pen = new Pen(TableCell.ActiveForeColor, 2))
                            g.DrawRectangle(pen, first.X - hScrollPos + 1, first.Y - vScrollPos + 1, ContentWidth - paddingLeft - 2, row.Height - 2);
                    }
                    if (columnHeadHeight > 0)
                    {
                        int headOffset = columnHeadAlwaysVisible ? 0 : -vScrollPos;
                        foreach (TableCell head in columnHead)
                        {
                            head.OffsetX = -hScrollPos;
                            head.OffsetY = headOffset;
                            head.OnDraw(g, handle);
                        }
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                RemoveAllRows();
            base.Dispose(disposing);
        }
    }
}

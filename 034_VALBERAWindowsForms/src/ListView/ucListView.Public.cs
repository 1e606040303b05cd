/*
 * Holds the table model: the Columns and Rows lists, row geometry and brushes, plus construction
 * and disposal. AddColumn places columns left to right and sets RowWidth. AddRow stacks rows below
 * the header at ColumnHeight + RowHeight × index and draws each new row straight into the existing
 * buffer, doubling the buffer's height when it runs short. SetRowData draws changed data into the
 * buffer and refreshes only the changed area. Removals and Clear only raise modifiedNumber, and
 * the next paint rebuilds the whole buffer.
 */
#region using statements
using System;
using System.Collections.Generic;
using System.Drawing;
#endregion

namespace VALBERA.Windows.Forms.ListView
{
    /// <summary>
    /// 重定义的ListView类
    /// </summary>
    partial class ucListView
    {
        #region Item项相关
        /// <summary>
        /// 每行的颜色
        /// 偶数行背景
        /// </summary>
        internal System.Drawing.Brush EvenListViewItemBackBrush { get; private set; }
        /// <summary>
        /// 每行的颜色
        /// 奇数行背景
        /// </summary>
        internal System.Drawing.Brush OddListViewItemBackBrush { get; private set; }

        /// <summary>
        /// Column颜色
        /// </summary>
        internal System.Drawing.Brush ColumnBackBrush { get; private set; }
        /// <summary>
        /// 每行的文字字体
        /// </summary>
        public System.Drawing.Font RowFont { get; set; }
        /// <summary>
        /// 行宽度
        /// </summary>
        public int RowWidth { get; private set; }
        /// <summary>
        /// 行高度
        /// </summary>
        public int RowHeight { get; set; }
        /// <summary>
        /// Text高度
        /// </summary>
        public int ColumnHeight { get; set; }
        /// <summary>
        /// 获取数据列的个数
        /// </summary>
        public int ColumnCount
        {
            get
            {
                return this.Columns.Count;
            }
        }
        /// <summary>
        /// 读取/设置指定的行
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public ListViewItem this[int itemIndex]
        {
            get
            {
                // Returns null for an index at or past the end of Rows.
                if (itemIndex < Rows.Count)
                    return Rows[itemIndex];
                return null;
            }
            private set
            {
                // Out-of-range writes are ignored.
                if (itemIndex < Rows.Count)
                    Rows[itemIndex] = value;
            }
        }
        /// <summary>
        /// 行个数
        /// </summary>
        public int RowCount
        {
            get
            {
                return this.Rows.Count;
            }
        }
        #endregion
        #region 属性设置
        /// <summary>
        /// Column数据
        /// </summary>
        public List<ListViewColumn> Columns = new List<ListViewColumn>();
        /// <summary>
        /// 每行的数据
        /// </summary>
        public List<ListViewItem> Rows = new List<ListViewItem>();
        #endregion
        public ucListView()
        {
            // Header and row heights default to 55 pixels. GetItemRectangle and the row count
            // together set ContentHeight.
            this.ColumnHeight = 55;
            this.RowHeight = 55;
            this.Font = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            this.RowFont = new Font("Arial", 15, FontStyle.Bold);
            this.ForeColor = Color.FromArgb(255, 255, 255);
            this.BackColor = Color.Black;

            // The brushes are built once from the static colors, so changing those colors later
            // does not affect an existing control.
            this.EvenListViewItemBackBrush = new SolidBrush(EvenListViewItemBackColor);
            this.OddListViewItemBackBrush = new SolidBrush(OddListViewItemBackColor);
            this.ColumnBackBrush = new SolidBrush(ColumnBackColor);

            // The scrollers are created from the control's handle and current size, and
            // OnHScrolling and OnVScrolling are given to them as redraw callbacks.
            this.HScroller = new AnimationScroller(false, this.Handle, this.Width, 0, this.Width, OnHScrolling);
            this.VScroller = new AnimationScroller(true, this.Handle, this.Height, 0, this.Height, OnVScrolling);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (frame != null)
                    {
                        frame.Dispose();
                        frame = null;
                    }
                    if (EvenListViewItemBackBrush != null)
                    {
                        EvenListViewItemBackBrush.Dispose();
                        EvenListViewItemBackBrush= null;
                    }
                    if (OddListViewItemBackBrush != null)
                    {
                        OddListViewItemBackBrush.Dispose();
                        OddListViewItemBackBrush = null;
                    }
                    if (ColumnBackBrush != null)
                    {
                        ColumnBackBrush.Dispose();
                        ColumnBackBrush = null;
                    }
                    // RowFont is disposed only at run time and only when it is not one of the
                    // theme's shared fonts, so shared fonts stay usable.
                    if (!ucBaseControl.IsDesignMode && RowFont != null && !VALBERA.Resources.ThemesManager.Theme.StaticFontList.Contains(RowFont))
                    {
                        RowFont.Dispose();
                        RowFont = null;
                    }
                }
            }
            catch { }
            finally
            {
                // base.Dispose runs even if releasing the resources above throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// 根据行数得到画刷
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        internal Brush GetItemBrush(int rowIndex)
        {
            // Index 0 uses the even brush and index 1 the odd brush, which gives alternating row
            // shading.
            return rowIndex % 2 == 0 ? EvenListViewItemBackBrush : OddListViewItemBackBrush;
        }

        /// <summary>
        /// 获取指定行的Rect
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        internal Rectangle GetItemRectangle(int rowIndex)
        {
            // Example: row 2 with ColumnHeight 55 and RowHeight 55 starts at y = 55 + 110 = 165.
            int y = ColumnHeight + RowHeight * rowIndex;
            int x = 0;
            return new Rectangle(x, y, this.RowWidth, RowHeight);
        }

        /// <summary>
        /// 根据列的索引获取列的水平起始位置
        /// </summary>
        /// <param name="columnIdx"></param>
        /// <returns></returns>
        internal int GetColumnWidth(int columnIdx)
        {
            // Despite its name, this returns the left edge of column columnIdx: the summed widths
            // of all earlier columns. Example: widths 100 and 150 with columnIdx 2 give 250.
            int width = 0;
            int count = Columns.Count;
            for (int i = 0; i < count && i < columnIdx; i++)
            {
                width += Columns[i].Rect.Width;
            }
            return width;
        }

        /// <summary>
        /// 添加数据Column
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public ListViewColumn AddColumn(string text, int width, Alignment align)
        {
            // int.MaxValue adds up every existing column, so the new column starts at the current
            // right edge and RowWidth grows to the new total.
            int x = GetColumnWidth(int.MaxValue);
            var col = new ListViewColumn(Columns.Count, text, new Rectangle(x, 0, width, ColumnHeight), align);
            this.Columns.Add(col);
            this.RowWidth = x + col.Rect.Width;
            return col;
        }

        /// <summary>
        /// 添加操作列
        /// </summary>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public OperationListViewColumn AddOperationColumn(string text, int width, Alignment align)
        {
            // Same placement as AddColumn, but creates an operation column, which OnTap,
            // OnMouseDown and OnMouseUp treat specially.
            int x = GetColumnWidth(int.MaxValue);
            var col = new OperationListViewColumn(Columns.Count, text, new Rectangle(x, 0, width, ColumnHeight), align);
            this.Columns.Add(col);
            this.RowWidth = x + col.Rect.Width;
            return col;
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="texts">每列填入的数据</param>
        public ListViewItem AddRow(string[] texts)
        {
            // The cast selects the object overload.
            return AddRow((object)texts);
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="rowData">每列填入的数据</param>
        public ListViewItem AddRow(object rowData)
        {
            // The new row takes the next index, and its rectangle and brush follow from that
            // index.
            var rowIndex = RowCount;
            var rect = GetItemRectangle(rowIndex);
            var item = new ListViewItem(this, rowIndex, rect, ListViewItemForeColor, GetItemBrush(rowIndex), rowData);

            this.Rows.Add(item);
            // ContentHeight assumes every row is RowHeight tall.
            this.ContentHeight = ColumnHeight + Rows.Count * RowHeight;

            #region 修改绘制 保证一个frame一次 绘制
            //绘制Item
            if (Frame != null)
            {
                var sumHeight = ContentHeight;//此时的ListView总高度

                // When the buffer is too short, a bitmap twice as tall receives the old content
                // and the new row. Assigning Frame then disposes the old bitmap.
                if (Frame.Height < sumHeight)//需要分配更大空间
                {
                    Bitmap b = new Bitmap(Frame.Width, Frame.Height * 2);
                    Graphics g;
                    g = Graphics.FromImage(b);
                    g.DrawImage(Frame, 0, 0);
                    item.OnDraw(g);
                    g.Dispose();
                    Frame = b;
                }
                else
                {
                    Graphics g;
                    g = Graphics.FromImage(Frame);
                    g.DrawImage(Frame, 0, 0);
                    item.OnDraw(g);
                    g.Dispose();

                }


                // Scroll ranges are updated to the new height before only the new row is
                // refreshed. Without a buffer nothing is drawn here, and the first paint builds
                // everything.
                ReSetScrollInfo(ContentWidth, sumHeight);

                this.InvalidateFrame(item.Rect);
            }
            #endregion

            return item;
        }

        /// <summary>
        /// 增加指定个数的空白行
        /// </summary>
        /// <param name="count"></param>
        public void AddEmptyRows(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each blank row carries null data.
                AddRow((string[])null);
            }
        }

        /// <summary>
        /// 通过索引修改指定列的数据
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="itemData"></param>
        public void SetRowData(int rowNum, object itemData)
        {
            // Passes no font and empty colors.
            SetRowData(rowNum, itemData, null, Color.Empty, Color.Empty);
        }

        /// <summary>
        /// 修改指定行
        /// </summary>
        /// <param name="rowNum"></param>
        /// <param name="rowData"></param>
        /// <param name="font">指定字体</param>
        /// <param name="textColor">指定字体颜色</param>
        /// <param name="backColor">指定字体背景</param>
        public void SetRowData(int rowNum, object rowData, Font font, Color textColor, Color backColor)
        {
            if (rowNum < Rows.Count && Columns.Count > 0)
            {
                // Only runs for an existing row index and when at least one column exists.
                var item = this[rowNum];
                SetRowData(item, rowData, font, textColor, backColor, true);
            }
        }

        /// <summary>
        /// 修改指定行
        /// </summary>
        /// <param name="item"></param>
        /// <param name="rowData"></param>
        /// <param name="font">指定字体</param>
        /// <param name="textColor">指定字体颜色</param>
        /// <param name="backColor">指定字体背景</param>
        /// <param name="isInvalidate">是否刷新变化的数据</param>
        public void SetRowData(ListViewItem item, object rowData, Font font, Color textColor, Color backColor, bool isInvalidate)
        {
            if (item != null && Columns.Count > 0)
            {
                if (Frame != null)
                {
                    var g = Graphics.FromImage(Frame);
                    // SetItemData draws into the buffer and returns the rectangle that changed,
                    // which alone is refreshed.
                    var invalidateLR = item.SetItemData(g, rowData);
                    //刷新变化的数据
                    g.Dispose();
                    if (isInvalidate)
                        InvalidateFrame(invalidateLR);
                }
                else
                    item.SetItemData(null, rowData);
            }
        }

        /// <summary>
        /// 删除排定的行
        /// </summary>
        /// <param name="rowIndex"></param>
        public void RemoveRow(int rowIndex)
        {
            if (rowIndex >= 0 && rowIndex < RowCount)
            {
                var oldItem = Rows[rowIndex];
                Rows.RemoveAt(rowIndex);
                //更新该行后面的所有item的行号以及坐标信息
                var RowCount = this.RowCount;
                for (int idx = rowIndex; idx < RowCount; idx++)
                {
                    this.Rows[idx].RowIndex = idx;
                    var rect = this.Rows[idx].Rect;
                    // Rect is reassigned after Offset because it is a copy. Example: removing row
                    // 1 of four 55-pixel rows moves the old row 2 from y = 165 to y = 110, makes
                    // it index 1 and gives it the odd brush.
                    rect.Offset(0, -oldItem.Height);
                    this.Rows[idx].Rect = rect;
                    this.Rows[idx].BackBrush = GetItemBrush(idx);
                }
                // The buffer is rebuilt only at the next paint.
                modifiedNumber++;
            }
        }

        /// <summary>
        /// 删除全部行
        /// </summary>
        public void RemoveAllRows()
        {
            // The row list is emptied, and the buffer is redrawn at the next paint.
            Rows.Clear();
            modifiedNumber++;
        }

        /// <summary>
        /// 清除全部数据
        /// </summary>
        public void Clear()
        {
            //清除item
            foreach (var item in Rows)
            {
                // Each row is disposed before both lists are emptied and both scroll positions
                // return to zero.
                if (item != null)
                    item.Dispose();
            }
            Rows.Clear();
            Columns.Clear();
            this.HScroller.Pos = 0;
            this.VScroller.Pos = 0;
            modifiedNumber++;
        }
    }
}

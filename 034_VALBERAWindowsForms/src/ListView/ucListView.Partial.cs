/*
 * Draws a table into an off-screen bitmap (Frame) laid out in frame coordinates, then copies the
 * visible part onto the control, shifted by the two AnimationScroller positions and the padding.
 * OnPaint rebuilds the buffer when it is missing or when modifiedNumber has been raised, and
 * ScrollFrame copies the visible part. The scroller callbacks compose content and scroll bar in a
 * temporary bitmap and draw it in one step. DefWndProc passes gesture messages to OnGesture, which
 * turns them into pans, animated scrolls, holds and taps. Taps and mouse events map client points
 * back to frame coordinates to find the row and column, and operation cells are drawn pressed on
 * mouse down and restored from the buffer on mouse up.
 */
#region using statements
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SelreFen.OS;
using VALBERA.Resources;
#endregion

namespace VALBERA.Windows.Forms.ListView
{
    /// <summary>
    /// 重定义的ListView类
    /// </summary>
    partial class ucListView
    {
        #region 公共接口

        #region Row相关接口

        /// <summary>
        /// 根据指定ListViewItem, 刷新显示
        /// </summary>
        /// <param name="item"></param>
        public void InvalidateRow(ListViewItem item)
        {
            // Copies only this row's area from the existing buffer to the screen, so the row must
            // already have been drawn into Frame.
            this.InvalidateFrame(item.Rect);
        }

        /// <summary>
        /// 启用显示指定的行
        /// </summary>
        /// <param name="row"></param>
        public void EnableRowVisible(ListViewItem row)
        {
            if (row == null) return;

            // A negative client Y means the row's top edge lies above the visible area.
            var rect = this.FramePointToClient(new Point(row.X, row.Y));
            if (rect.Y < 0)//超出上部
            {
                // Example: row.Y = 200 with a pinned 55-pixel header gives Pos = 200 - 55 - 5 =
                // 140.
                VScroller.Pos = row.Y - (ColumnHeadAlwaysVisible ? ColumnHeight : 0) - 5;//前面留出5个点
                this.Invalidate();
            }
            else if (rect.Y + row.Height > VScroller.ScrollInfo.nPage)//超出下部
            {
                // Example: row.Y = 600, Height = 55, pinned header 55 and nPage = 400 give Pos =
                // 656 - 55 - 400 + 5 = 206.
                VScroller.Pos = (row.Y + row.Height + 1) - (ColumnHeadAlwaysVisible ? ColumnHeight : 0) - VScroller.ScrollInfo.nPage + 5;//后面留出5个点
                this.Invalidate();
            }
        }
        #endregion

        #region 坐标转换接口

        /// <summary>
        /// 将帧上的一个坐标从当前坐标系转回到控件的坐标系中
        /// </summary>
        /// <param name="framePt"></param>
        /// <returns></returns>
        public Point FramePointToClient(Point framePt)
        {
            // Subtracts the scroll offsets and adds the padding, the exact inverse of
            // ClientPointToFrame. Example: frame (100, 300) with HPos 0, VPos 250 and padding (0,
            // 2) gives client (100, 52).
            int x = framePt.X - this.HScroller.Pos + PaddingLeft;
            int y = framePt.Y - this.VScroller.Pos + PaddingTop;

            return new Point(x, y);
        }

        /// <summary>
        /// 将控件的一个坐标从控件的坐标系中转换到当前坐标系中
        /// </summary>
        /// <param name="clientPt"></param>
        /// <returns></returns>
        public Point ClientPointToFrame(Point clientPt)
        {
            // Adds the scroll offsets back and removes the padding, so a round trip through both
            // methods returns the starting point.
            int x = clientPt.X + this.HScroller.Pos - PaddingLeft;
            int y = clientPt.Y + this.VScroller.Pos - PaddingTop;

            return new Point(x, y);
        }

        /// <summary>
        /// 将控件中一个位置从控件的坐标系中转换到当前坐标系中
        /// </summary>
        /// <param name="clientRect"></param>
        /// <returns></returns>
        public Rectangle ClientRectToFrame(Rectangle clientRect)
        {
            Point pt = ClientPointToFrame(clientRect.Location);

            // Only the location moves, because frame and client use the same pixel scale.
            return new Rectangle(pt.X, pt.Y, clientRect.Width, clientRect.Height);
        }

        /// <summary>
        /// 将帧上的一个位置从当前坐标系中转换到控件的坐标系中
        /// </summary>
        /// <param name="frameRect"></param>
        /// <returns></returns>
        public Rectangle FrameRectToClient(Rectangle frameRect)
        {
            Point pt = FramePointToClient(frameRect.Location);

            return new Rectangle(pt.X, pt.Y, frameRect.Width, frameRect.Height);
        }
        #endregion

        #endregion

        #region 保护方法(包括 Getter/Setter)
        /// <summary>
        /// 刷新指定的frame区域
        /// </summary>
        /// <param name="rcFrame"></param>
        public void InvalidateFrame(Rectangle rcFrame)
        {
            // Does nothing until OnDrawFrameBuffer has built the buffer.
            if (Frame != null)
            {
                var frame = FrameRectToClient(rcFrame);
                // The visible content area starts below the pinned header, so a row redraw never
                // paints over the header strip.
                var top = PaddingTop + (ColumnHeadAlwaysVisible ? ColumnHeight : 0);
                var rcClient = new Rectangle(PaddingLeft, top, this.Width - PaddingLeft, this.Height - top);
                if (rcClient.IntersectsWith(frame))
                {
                    // The target is clipped to the visible area so that only on-screen pixels are
                    // copied.
                    frame.Intersect(rcClient);
                    if (!frame.IsEmpty)
                    {
                        // Converting the clipped client rectangle back gives a source rectangle of
                        // the same size, so the copy is 1:1.
                        Rectangle clientRect = ClientRectToFrame(frame);
                        // Draws straight onto the control instead of waiting for a paint message.
                        Graphics g = this.CreateGraphics();
                        g.DrawImage(Frame, frame, clientRect, GraphicsUnit.Pixel);
                        g.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 重设滚动条的数值
        /// </summary>
        private void ReSetScrollInfo(int tableWidth, int tableHeight)
        {
            // With a pinned header, the vertical scroll range leaves out the header height because
            // the header never scrolls vertically.
            if (ColumnHeadAlwaysVisible)
            {
                this.VScroller.Location = new Point(this.Width - 2, ScrollWindowTop);
                // Passes the height of the area below ScrollWindowTop, then 0, then the content
                // height plus one minus the header.
                this.VScroller.SetScrollInfo(this.Height - ScrollWindowTop, 0, tableHeight + 1 - ColumnHeight);
            }
            else
            {
                this.VScroller.Location = Point.Empty;
                this.VScroller.SetScrollInfo(this.Height - ScrollWindowTop, 0, tableHeight + 1);
            }

            // The horizontal range is the full table width measured against the width to the right
            // of ScrollWindowLeft.
            this.HScroller.SetScrollInfo(this.Width - ScrollWindowLeft, 0, tableWidth);
        }

        /// <summary>
        /// 设置滚动条横向位置
        /// </summary>
        /// <param name="hPos"></param>
        public void SetHScrollPos(int hPos)
        {
            // The call is ignored when the horizontal scroller is not scrollable.
            if (this.HScroller.Scrollable)
            {
                this.HScroller.Pos = hPos;
            }
        }

        /// <summary>
        /// 设置滚动条纵向位置
        /// </summary>
        /// <param name="vPos"></param>
        public void SetVScrollPos(int vPos)
        {
            if (this.VScroller.Scrollable)
            {
                this.VScroller.Pos = vPos;
            }
        }

        // 滚动条横向滚动动作
        private bool OnHScrolling(AnimationScroller scroller, int newPos)
        {
            // The horizontal scroller calls this with newPos. The frame and the bar are drawn with
            // newPos rather than HScroller.Pos, and the result goes to the screen in a single
            // DrawImage. The method returns false when the scroller is not scrollable.
            if (scroller.Scrollable)
            {
                Graphics g1 = this.CreateGraphics();
                Bitmap bmp = new Bitmap(this.Width, this.Height);
                Graphics g2 = Graphics.FromImage(bmp);

                g2.Clear(BackColor);
                this.ScrollFrame(g2, newPos, this.VScroller.Pos);
                scroller.ShowScrollBar(g2, true, newPos);
                g1.DrawImage(bmp, 0, 0);

                g2.Dispose();
                bmp.Dispose();
                g1.Dispose();
                return true;
            }
            return false;
        }

        // 滚动条纵向滚动动作
        private bool OnVScrolling(AnimationScroller scroller, int newPos)
        {
            // Same as OnHScrolling, except that newPos is applied vertically and the current
            // horizontal position is kept.
            if (scroller.Scrollable)
            {
                Graphics g1 = this.CreateGraphics();
                Bitmap bmp = new Bitmap(this.Width, this.Height);
                Graphics g2 = Graphics.FromImage(bmp);

                g2.Clear(BackColor);

                this.ScrollFrame(g2, this.HScroller.Pos, newPos);
                scroller.ShowScrollBar(g2, true, newPos);
                g1.DrawImage(bmp, 0, 0);

                g2.Dispose();
                bmp.Dispose();
                g1.Dispose();
                return true;
            }
            return false;
        }

        #endregion

        #region 私有方法和成员
        #region Delegate && Event

        /// <summary>
        /// TextList条目的被点击后发生的事件定义
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="item"></param>
        /// <param name="column"></param>
        public delegate void OnListViewItemTappedHandler(ucListView sender, ListViewItem item, ListViewColumn column);

        /// <summary>
        /// TextList条目的被点击后发生的事件的Event
        /// </summary>
        public event OnListViewItemTappedHandler OnListViewItemTapped;

        #endregion

        #region 框架部分的私有成员与方法
        private Bitmap frame = null;

        /// <summary>
        /// 帧缓冲
        /// </summary>
        protected Bitmap Frame
        {
            get { return frame; }
            set
            {
                // The old bitmap is disposed before it is replaced, so any Graphics drawing on it
                // must be disposed before this setter runs. Errors from Dispose are ignored.
                if (frame != null)
                    try
                    {
                        frame.Dispose();
                        frame = null;
                    }
                    catch { }
                frame = value;
            }
        }
        /// <summary>
        /// 处理消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool processed = false;

            switch (msg)
            {
                // Mouse button messages are left unprocessed and fall through to the base
                // handling.
                case WM.LBUTTONDOWN:
                case WM.LBUTTONDBLCLK:
                    break;

                case WM.LBUTTONUP:
                    break;

                case WM.GESTURE:
                    // A gesture goes to the parent when forwarding is enabled. Otherwise OnGesture
                    // decodes it, and its result decides whether default handling is skipped.
                    if (this.IsForwardingClickToParent && this.Parent != null)
                    {
                        Native.SendMessage(this.Parent.Handle, msg, wParam, lParam);
                        processed = true;
                    }
                    else
                    {
                        processed = OnGesture(lParam);
                    }
                    break;
            }
            // Returning zero for a handled message skips the base window procedure.
            if (processed)
                return IntPtr.Zero;
            else
                return base.DefWndProc(hWnd, msg, wParam, lParam);
        }
        /// <summary>
        /// 处理paint消息
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Rebuilds the buffer if needed and composes into a temporary bitmap, so the screen is
            // written once per paint.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g2 = Graphics.FromImage(bmp);
            g2.Clear(BackColor);
            //绘制frameBuffer
            this.OnDrawFrameBuffer();
            //处理滚动
            this.ScrollFrame(g2, this.HScroller.Pos, this.VScroller.Pos);
            //绘制
            e.Graphics.DrawImage(bmp, 0, 0);
            bmp.Dispose();
            g2.Dispose();
        }
        /// <summary>
        /// Left empty because OnPaint clears the whole area with BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        private void ScrollFrame(Graphics g, int hPos, int vPos)
        {
            // With a pinned header, the header strip is taken from the top of the frame with only
            // the horizontal offset, so it scrolls sideways but stays at the top. The body is
            // taken from below the header, shifted by vPos.
            if (ColumnHeadAlwaysVisible)
            {
                g.DrawImage(Frame, ScrollWindowLeft, PaddingTop, new Rectangle(hPos, 0, this.Width, ColumnHeight + 1), GraphicsUnit.Pixel);
                g.DrawImage(Frame, ScrollWindowLeft, ScrollWindowTop + 1, new Rectangle(hPos, ColumnHeight + 1 + vPos, this.Width, this.Height - ColumnHeight), GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(Frame, ScrollWindowLeft, ScrollWindowTop + 1, new Rectangle(hPos, vPos, this.Width, this.Height), GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Raised by RemoveRow, RemoveAllRows and Clear. A value above zero forces a full rebuild
        /// at the next paint.
        /// </summary>
        private int modifiedNumber = 0;//表示需要重绘的次数
        /// <summary>
        /// 将内容全部绘制到FrameBuffer上
        /// </summary>
        private void OnDrawFrameBuffer()
        {
            // Rebuilds everything when there is no buffer yet or when rows were removed or
            // cleared.
            if (Frame == null || modifiedNumber > 0)
            {
                modifiedNumber = 0;
                int contentWidth = ContentWidth;
                int contentHeight = ContentHeight;
                // The buffer is as tall as the control or twice the content height plus one,
                // whichever is larger, which leaves room for AddRow to draw more rows without
                // reallocating. Example: content 275 and control 480 give 551, while content 100
                // gives 480.
                Frame = new Bitmap(contentWidth + 1, (contentHeight * 2 + 1) < this.Height ? this.Height : (contentHeight * 2 + 1));
                Graphics g = Graphics.FromImage(Frame);
                g.Clear(BackColor);
                //第一步 绘制Column
                g.FillRectangle(ColumnBackBrush, new Rectangle(0, 0, RowWidth, ColumnHeight));
                //绘制Column
                foreach (var column in Columns)
                    GraphicsHelper.DrawString(g, column.Text, Font, ColumnForeColor, column.Rect, column.Alignment, true);
                //绘制行
                foreach (var item in Rows)
                {
                    // Each row draws itself at its own Rect in frame coordinates.
                    item.OnDraw(g);
                }
                // Scroll ranges are refreshed after each rebuild because the content size may have
                // changed.
                ReSetScrollInfo(contentWidth, contentHeight);
                g.Dispose();
            }
        }
        #endregion

        #region 触控滚动处理
        /// <summary>
        /// Holds the last pan anchor in screen coordinates. It is updated only when a pan step
        /// actually scrolls.
        /// </summary>
        private POINTS _PanStartPt = new POINTS();//Gesture使用

        private bool OnGesture(IntPtr lParam)
        {
            var processed = true;

            var gi = new GESTUREINFO();
            // cbSize must be set before the structure is passed to GetGestureInfo.
            gi.cbSize = Marshal.SizeOf(gi);
            Native.GetGestureInfo(lParam, ref gi);

            switch (gi.dwID)
            {
                case GID.PAN:
                    //Begin event - start point for panning
                    if ((gi.dwFlags & GF.BEGIN) != 0)
                    {
                        this._PanStartPt = gi.ptsLocation;
                    }
                    //Intermediate event - action point for panning
                    else if (gi.dwFlags == 0)
                    {
                        // The deltas are positive when the finger moves up or to the left. Because
                        // of the ||, the horizontal scroller is tried only when the vertical one
                        // did not scroll. Movements too small to scroll pile up against the old
                        // anchor.
                        var dy = this._PanStartPt.Y - gi.ptsLocation.Y;
                        var dx = this._PanStartPt.X - gi.ptsLocation.X;
                        if ((this.VScroller.Scroll(dy) || this.HScroller.Scroll(dx)))
                        {
                            this._PanStartPt = gi.ptsLocation;
                        }
                    }
                    // end event 仅在有了横向的以后 不再处理
                    else if ((gi.dwFlags & GF.END) != 0 && (gi.dwFlags & GF.INERTIA) == 0)
                    {
                        // A plain end without inertia applies the leftover vertical distance since
                        // the last anchor.
                        this.VScroller.Scroll(this._PanStartPt.Y - gi.ptsLocation.Y);
                    }
                    // A pan counts as handled only when vertical scrolling is possible.
                    processed = this.VScroller.Scrollable;
                    break;

                case GID.ROTATE:
                    break;

                case GID.SCROLL:
                    // Direction and velocity are unpacked from ullArguments and start an animated
                    // line scroll on the matching scroller.
                    var direction = Native.GetGIDScrollDirection(gi.ullArguments);
                    var velocity = Native.GetGIDScrollVelocity(gi.ullArguments);

                    if (direction == GID_SCROLL_DIR.UP || direction == GID_SCROLL_DIR.DOWN)
                        this.VScroller.Start(direction == GID_SCROLL_DIR.UP ? SBCommand.SB_LINEUP : SBCommand.SB_LINEDOWN, velocity);
                    else if (direction == GID_SCROLL_DIR.LEFT || direction == GID_SCROLL_DIR.RIGHT)
                        this.HScroller.Start(direction == GID_SCROLL_DIR.LEFT ? SBCommand.SB_LINELEFT : SBCommand.SB_LINERIGHT, velocity);

                    /*-* 由于没有横向滚动 不处理滚动引起的ClickEvent *-*/
                    processed = this.VScroller.Scrollable;
                    break;

                case GID.HOLD:
                    OnHold(EventArgs.Empty);
                    break;

                case GID.TAP:
                    // The tap location arrives in screen coordinates and is converted to client
                    // coordinates before OnTap runs.
                    Point ptScreen = new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y);
                    Point pt = PointToClient(ptScreen);
                    OnTap(new GestureEventArgs(pt.X, pt.Y));
                    break;

                case GID.SELECT:
                    break;

                case GID.DOUBLETAP:
                    break;

                default:
                    // Unknown gesture IDs are left to the default window procedure.
                    processed = false;
                    break;
            }
            return processed;
        }
        #endregion
        #region 鼠标消息处理
        /// <summary>
        /// 根据Frame坐标得到对应的ListViewItem
        /// </summary>
        /// <param name="frameY"></param>
        /// <returns></returns>
        private ListViewItem GetLVItemFromFramePoint(int frameY)
        {
            // Frame Y values inside the header band never match a row.
            if (frameY < ColumnHeight)
            {
                return null;
            }

            foreach (var item in Rows)
            {
                // Each row covers (Y, Y + Height], so a point exactly on a row's top edge belongs
                // to the row above. The search is a linear scan in row order.
                if (item.Y < frameY && item.Y + item.Height >= frameY)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// 根据Frame坐标得到对应的ListViewColumn
        /// </summary>
        /// <param name="frameX"></param>
        /// <returns></returns>
        private ListViewColumn GetLVColumnFromFramePoint(int frameX)
        {
            foreach (var col in Columns)
            {
                // Columns use the same half-open rule on X, (Left, Right].
                if (col.Rect.Left < frameX && col.Rect.Right >= frameX)
                {
                    return col;
                }
            }
            return null;
        }
        /// <summary>
        /// 根据控件坐标得到对应的ListViewItem(通过坐标变换)
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        private ListViewItem GetLVItemFromClientPoint(int y)
        {
            // The pinned header is checked in client coordinates first, because converting a point
            // in the header would map it onto a row scrolled underneath.
            if (ColumnHeadAlwaysVisible && y < PaddingTop + ColumnHeight)
            {
                return null;
            }
            var ptFrame = ClientPointToFrame(new Point(0, y));
            return GetLVItemFromFramePoint(ptFrame.Y);
        }
        /// <summary>
        /// 根据控件坐标得到对应的ListViewColumn(通过坐标变换)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private ListViewColumn GetLVColumnFromClientPoint(int x)
        {
            var ptFrame = ClientPointToFrame(new Point(x, 0));
            return GetLVColumnFromFramePoint(ptFrame.X);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            var item = GetLVItemFromClientPoint(e.Y);//行点击事件
            var column = GetLVColumnFromClientPoint(e.X);//列点击事件
            // Only taps on an operation cell raise OnListViewItemTapped. The left-button OnMouseUp
            // that follows then restores the cell from the buffer.
            if (item != null && column != null)
            {
                if (column is OperationListViewColumn)
                {
                    if (OnListViewItemTapped != null)
                    {
                        OnListViewItemTapped(this, item, column);
                    }
                    OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, e.X, e.Y, 0));
                }
            }
            base.OnTap(e);
        }

        /// <summary>
        /// 鼠标被按下时的消息
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            var item = GetLVItemFromClientPoint(e.Y);//行点击事件
            var column = GetLVColumnFromClientPoint(e.X);//列点击事件
            // A pressed look is drawn only for rows that have BindingData.
            if (item != null && item.BindingData != null && column != null)
            {
                if (column is OperationListViewColumn)//遇到操作列 重绘
                {
                    OperationListViewColumn opCol = column as OperationListViewColumn;
                    // The cell rectangle is built in frame coordinates from the column's X and the
                    // row's Y, then mapped to client coordinates.
                    Rectangle frameRect = new Rectangle(column.X, item.Y, column.Width, item.Height);
                    Rectangle clientRect = FrameRectToClient(frameRect);
                    Graphics g = this.CreateGraphics();
                    // The pressed state is drawn only on the screen, not into Frame, so copying
                    // the cell back from the buffer removes it.
                    opCol.DrawOperations(g, true, clientRect);
                    g.Dispose();
                }
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// 鼠标被弹起的消息
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            var item = GetLVItemFromClientPoint(e.Y);//行点击事件
            var column = GetLVColumnFromClientPoint(e.X);//列点击事件
            if (item != null && column != null)
            {
                if (column is OperationListViewColumn)//遇到操作列 重绘
                {
                    // Copies the unpressed cell from the buffer over the pressed drawing made in
                    // OnMouseDown.
                    InvalidateFrame(new Rectangle(column.X, item.Y, column.Width, item.Height));
                }
            }
            base.OnMouseUp(e);
        }
        #endregion
        #endregion
    }
}

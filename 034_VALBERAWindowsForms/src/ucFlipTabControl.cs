/*
 * A page container that shows one page at a time and draws a row of indicator dots along the
 * bottom strip, one per page, with the selected one highlighted. The selected index decides which
 * page is visible. Tapping a dot or calling ScrollPage or SetSelectedPage changes it, and every
 * change raises the selection event and repaints. A slow scroll starts a 50 ms timer that moves
 * the current and neighbouring page sideways by 100 pixels per tick, then sets the selected index
 * to the neighbour, which puts both pages back at the origin and hides the old one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 滑动菜单控件
    /// </summary>
    public class ucFlipTabControl : ucPanel
    {
        /// <summary>
        /// Raised with the new index every time SelectedIndex is assigned, even when the value does
        /// not change.
        /// </summary>
        public event OnFlipTabControlSelectIndexChangedEventHandler OnFlipTabControlSelectIndexChanged;
        /// <summary>
        /// 获取或设置滑动切换时过度区的宽
        /// </summary>
        public int TransitionAreaWidth
        {
            get { return _transitionAreaWidth; }
            set { _transitionAreaWidth = value; }
        }

        /// <summary>
        /// 获取或设置页签选择区域的高
        /// </summary>
        public int FooterHeight
        {
            get
            {
                // With one page or none the strip collapses to 0, so pages fill the full height
                // and taps never hit the indicator area.
                if (_tabPages.Count > 1)
                    return _footerHeight;
                else
                    return 0;
            }
            set { _footerHeight = value; }
        }

        /// <summary>
        /// 获取或设置控件的页签集合
        /// </summary>
        public ucFlipTabPageCollection TabPages
        {
            get { return _tabPages; }
            set { _tabPages = value; }
        }

        /// <summary>
        /// 页签数
        /// </summary>
        public int TabpageCount
        {
            get { return _tabPages.Count; }
        }

        /// <summary>
        /// 获取或设置当前选中的索引
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                int tabs = _tabPages.Count;
                // Out-of-range values are clamped rather than rejected. With no pages the value
                // first becomes 0, then tabs - 1, so the index ends up at -1.
                if (value < 0)
                    value = 0;
                else if (value >= tabs)
                    value = tabs - 1;

                _selectedIndex = value;
                for (int i = 0; i < tabs; i++)
                {
                    bool isvisible = false;
                    if (_selectedIndex == i)
                        isvisible = true;

                    // Resetting every page to the origin undoes any offset left by PanPage or the
                    // slide animation.
                    _tabPages[i].Location = new System.Drawing.Point(0, 0);
                    _tabPages[i].Visible = isvisible;
                }

                if (OnFlipTabControlSelectIndexChanged != null)
                    OnFlipTabControlSelectIndexChanged(this.SelectedIndex);

                // Repaints so the indicator dots follow the new selection.
                this.Refresh();
            }
        }

        private Image pointActive = ImagesManager.Control.Point_Active;

        private Image pointNormal = ImagesManager.Control.Point_Normal;

        /// <summary>
        /// Created on the first slow scroll and disposed together with the control.
        /// </summary>
        private System.Windows.Forms.Timer _refreshTimer = null;
        /// <summary>
        /// Index of the page being moved towards during a scroll.
        /// </summary>
        private int _linkIndex = 0;
        /// <summary>
        /// Width of each indicator cell in the bottom strip. It is used both for drawing and for
        /// hit-testing taps.
        /// </summary>
        private int _tabButtonWidth = 60;
        //切换至相邻页（会改变当前选择的页）
        //true--切换至下一页
        //false--切换至上一页
        public bool ScrollPage(bool next, int dx)
        {
            return ScrollPage(next, dx, false);
        }

        //过渡效果（会改变当前选择的页）
        //true--滑动至下一页
        //false--滑动至上一页
        public bool ScrollPage(bool next, int dx, bool slowly)
        {
            // Both directions need a neighbour, so a single page never scrolls.
            if (TabpageCount <= 1)
                return false;
            if (slowly)
            {
                if (_refreshTimer == null)
                {
                    _refreshTimer = new System.Windows.Forms.Timer();
                    _refreshTimer.Tick += new EventHandler(_refreshTimer_Tick);
                    _refreshTimer.Interval = 50;
                    // Registered once, in the same block that creates the timer, so the handler is
                    // never added twice.
                    this.Disposed += new EventHandler(ucFlipTabControl_Disposed);
                }
                // While a slide is already running, the request falls through to the final return
                // false.
                if (_refreshTimer.Enabled == false)
                {
                    if (next)
                    {
                        _linkIndex = SelectedIndex + 1;
                        if (_linkIndex < TabpageCount)
                        {
                            // The incoming page starts one control width to the right, shifted by
                            // dx, and moves left until _start reaches 0.
                            _start = this.Width + dx;
                            _refreshTimer.Enabled = true;
                            return true;
                        }
                    }
                    else
                    {
                        _linkIndex = SelectedIndex - 1;
                        if (_linkIndex >= 0)
                        {
                            // For a backward slide, _start is the current page's x. The previous
                            // page sits one width to its left, and both move right until _start
                            // reaches the control width.
                            _start = 0 + dx;
                            _refreshTimer.Enabled = true;
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (next)
                {
                    _linkIndex = SelectedIndex + 1;
                    if (_linkIndex < TabpageCount)
                    {
                        SelectedIndex = _linkIndex;
                        return true;
                    }
                }
                else
                {
                    _linkIndex = SelectedIndex - 1;
                    if (_linkIndex >= 0)
                    {
                        SelectedIndex = _linkIndex;
                        return true;
                    }
                }
            }
            // Reached when there is no neighbour in the requested direction or a slide is in
            // progress.
            this.Refresh();
            return false;
        }

        private void ucFlipTabControl_Disposed(object sender, EventArgs e)
        {
            if (_refreshTimer != null)
            {
                _refreshTimer.Tick -= new EventHandler(_refreshTimer_Tick);
                _refreshTimer.Dispose();
                _refreshTimer = null;
            }
        }

        private void _refreshTimer_Tick(object sender, EventArgs e)
        {
            _tabPages[_linkIndex].Location = _tabPages[SelectedIndex].Location = new Point(0, 0);
            _tabPages[_linkIndex].Visible = true;

            // Example with Width 300 and dx 0 going forward: the neighbour is drawn at 300, 200,
            // 100 while the current page moves to 0, -100, -200. After the third tick _start is 0
            // and the selection switches.
            if (_linkIndex > SelectedIndex)
            {
                _tabPages[_linkIndex].Location = new Point(_start, 0);
                _tabPages[_linkIndex].Visible = true;
                _tabPages[SelectedIndex].Location = new Point(_start - this.Width, 0);
                _start -= 100;
                if (_start <= 0)
                {
                    _refreshTimer.Enabled = false;
                    this.SelectedIndex = _linkIndex;
                }
            }
            else
            {
                _tabPages[_linkIndex].Location = new Point(_start - this.Width, 0);
                _tabPages[_linkIndex].Visible = true;
                _tabPages[SelectedIndex].Location = new Point(_start, 0);
                _start += 100;
                // Backward from _start 0 with Width 300: the previous page moves -300, -200, -100
                // while the current page moves 0, 100, 200. After _start reaches 300, the
                // selection switches.
                if (_start >= this.Width)
                {
                    _refreshTimer.Enabled = false;
                    // Assigning SelectedIndex ends the slide by resetting both pages to the origin
                    // and leaving only the target visible.
                    this.SelectedIndex = _linkIndex;
                }
            }
        }

        //将控件滑动到某页
        public bool SetSelectedPage(int pageIndex)
        {
            // Unlike the SelectedIndex setter, an out-of-range index is refused here and the
            // selection stays unchanged.
            if (pageIndex >= 0 && pageIndex < TabpageCount)
            {
                this.SelectedIndex = pageIndex;
                this.Refresh();
                return true;
            }
            else
                return false;
        }

        //将控件移动某个偏移值(留用)
        public void PanPage(int dx)
        {

            //调整页签位置
            int curPage = 0;
            if (TabpageCount <= 1)
                return;
            if (dx >= 0)//向右移动
            {
                // Dragging right reveals the previous page at dx minus one width. On the first
                // page, curPage equals SelectedIndex, so that page just ends at dx.
                curPage = SelectedIndex - 1;
                if (SelectedIndex == 0)
                    curPage = 0;
                if (curPage >= 0)
                {
                    ucFlipTabPage page1 = TabPages[curPage];
                    ucFlipTabPage page2 = TabPages[SelectedIndex];
                    Point k = new Point(0, 0);
                    Point d = new Point(0, 0);
                    page2.Location = k;
                    page1.Location = d;
                    TabPages[curPage].Location = new Point(dx - this.Width, 0);
                    TabPages[curPage].Visible = true;
                    TabPages[SelectedIndex].Location = new Point(dx, 0);
                }
            }
            else//向左移动
            {
                // Dragging left reveals the next page at dx plus one width. On the last page, the
                // same page is used and ends at dx.
                curPage = SelectedIndex + 1;
                if (SelectedIndex == TabpageCount - 1)
                    curPage = TabpageCount - 1;
                if (curPage < TabpageCount)
                {
                    ucFlipTabPage page1 = TabPages[curPage];
                    ucFlipTabPage page2 = TabPages[SelectedIndex];
                    Point k = new Point(0, 0);
                    Point d = new Point(0, 0);
                    page2.Location = k;
                    page1.Location = d;
                    TabPages[curPage].Location = new Point(dx + this.Width, 0);
                    TabPages[curPage].Visible = true;
                    TabPages[SelectedIndex].Location = new Point(dx, 0);

                }
            }
            this.Refresh();
        }


        protected override void OnResize(EventArgs e)
        {
            foreach (ucFlipTabPage page in TabPages)
            {
                page.Location = new Point(0, 0);
                // Each page fills the area above the indicator strip. When there is at most one
                // page, that is the whole control.
                page.Size = new Size(this.Width, this.Height - this.FooterHeight);
            }
        }

        protected override void OnTap(EventArgs e)
        {
            int width = TabpageCount * _tabButtonWidth;
            // Example: Width 300 and three pages give a 180-pixel row starting at x 60. A tap at x
            // 150 gives (150 - 60) / 60 = 1, which selects the second page.
            int wscr = (this.Width - width) / 2;
            int hscr = this.Height - FooterHeight;
            Rectangle rect = new Rectangle(wscr, hscr, width, FooterHeight);

            // Assumes the tap arguments are GestureEventArgs. Any other type makes the cast yield
            // null and the coordinate read throw.
            Point point = new Point((e as GestureEventArgs).X, (e as GestureEventArgs).Y);
            if (rect.Contains(point))
            {
                Core.Sound.Touch();
                int i = (point.X - wscr) / _tabButtonWidth;
                this.SetSelectedPage(i);
            }
        }

        public ucFlipTabControl()
        {
            // The collection is given this control as its owner.
            _tabPages = new ucFlipTabPageCollection(this);
        }

        private int _transitionAreaWidth = 150;
        private int _footerHeight = 50;
        private ucFlipTabPageCollection _tabPages = null;
        private int _selectedIndex = 0;
        int _start = 0;

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into an off-screen bitmap first and copied to the screen in one
            // step.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(this.BackColor);

            if (TabpageCount > 1)
            {
                int width = TabpageCount * _tabButtonWidth;
                int wscr = (this.Width - width) / 2;
                for (int i = 0; i < TabpageCount; i++)
                {
                    if (i == this.SelectedIndex)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, pointActive, new Rectangle(wscr + (_tabButtonWidth * i), this.Height - FooterHeight, _tabButtonWidth, FooterHeight), Alignment.MiddleCenter);
                    else
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, pointNormal, new Rectangle(wscr + (_tabButtonWidth * i), this.Height - FooterHeight, _tabButtonWidth, FooterHeight), Alignment.MiddleCenter);
                }
            }
            // When the control is Locked, a grayscale copy of the drawn bitmap is painted over it.
            if (this.Locked)
            {
                Bitmap gray = VALBERA.Windows.Drawing.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(bmp);
                GraphicsHelper.DrawImageWithDefaultColorKey(g, gray, 0, 0);
                gray.Dispose();
            }
            e.Graphics.DrawImage(bmp, 0, 0);
            bmp.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Left empty, so the base background is not painted. OnPaint fills the whole area with
        /// BackColor instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

    }

}

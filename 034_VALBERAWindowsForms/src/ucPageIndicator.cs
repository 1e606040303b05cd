/*
 * Shows one dot per page centred in a row, drawing the selected page with the active dot image,
 * and lets a tap on the dot row pick a page. Changing TotalPageNo or SelectedPageIndex repaints
 * the control. OnTap maps the tap's X to a dot index and passes it to SetSelectedPage, which
 * checks the range and calls OnPageIndexChanged only on a real change. Setting SelectedPageIndex
 * directly repaints but calls nothing.
 */
using System;
using VALBERA.Core;
using VALBERA.Resources;
using System.Windows.Forms;
namespace VALBERA.Windows.Forms
{
    public class ucPageIndicator : ucBaseControl
    {
        public delegate void OnPageIndexChangedHandler(int currentPageIndex, int Count);
        /// <summary>
        /// A public delegate field rather than an event. It receives the new index and the page
        /// count.
        /// </summary>
        public OnPageIndexChangedHandler OnPageIndexChanged = null;

        private System.Drawing.Image pointActive = ImagesManager.Control.Point_Active;
        private System.Drawing.Image pointNormal = ImagesManager.Control.Point_Normal;

        private const int Point_Gap = 20; //每個點的間隔
        private const int Point_Height = 50; //點選區域高度

        public ucPageIndicator()
        {
            init();
        }
        #region 修正init的overhead (c#上, 不要一個init call 過一個init, 會多吃1倍的overhead)
        private void init()
        {
            // Wide enough for five dots and the four gaps between them.
            this.Width = 4 * (Point_Gap + pointNormal.Width) + pointNormal.Width;
            this.Height = Point_Height;
        }
        #endregion

        private int _TotalPageNo = 1;
        public int TotalPageNo
        {
            get { return _TotalPageNo; }
            // Values of zero or less are ignored. SelectedPageIndex is not brought back into range
            // when the total shrinks.
            set { if (_TotalPageNo != value && value > 0) { _TotalPageNo = value; Refresh(); } }
        }

        private int _SelectedPageIndex = 0;
        public int SelectedPageIndex
        {
            get { return _SelectedPageIndex; }
            // Negative values are ignored. The upper bound is checked only in SetSelectedPage.
            set { if (_SelectedPageIndex != value && value >= 0) { _SelectedPageIndex = value; Refresh(); } }
        }

        private bool _transparent = true;
        public bool Transparent
        {
            get
            {
                return _transparent;
            }
            set
            {
                _transparent = value;
            }
        }
        private bool ShouldSerializeTransparent()
        {
            return !this.Transparent;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            System.Drawing.Bitmap offScreenImg = new System.Drawing.Bitmap(this.Width, this.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(offScreenImg);

            int TotalPageNo = this.TotalPageNo;

            //背景色
            if (Transparent)
            {
                GraphicsHelper.DrawBackground(g, this);
            }
            else
            {
                g.Clear(this.BackColor);
            }

            // A single page draws no dots.
            if (TotalPageNo > 1)
            {
                //圓點
                int left = (this.Width - (TotalPageNo - 1) * (pointNormal.Width + Point_Gap) - pointNormal.Width) / 2;
                for (int index = 0; index < TotalPageNo; index++)
                {
                    if (index == this.SelectedPageIndex)
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, pointActive, new System.Drawing.Rectangle(left + index * (pointNormal.Width + Point_Gap), (this.Height - pointActive.Height) / 2, pointActive.Width, pointActive.Height));
                    else
                        GraphicsHelper.DrawImageWithDefaultColorKey(g, pointNormal, new System.Drawing.Rectangle(left + index * (pointNormal.Width + Point_Gap), (this.Height - pointActive.Height) / 2, pointActive.Width, pointActive.Height));
                }
            }
            e.Graphics.DrawImage(offScreenImg, 0, 0);
            offScreenImg.Dispose(); offScreenImg = null;
            g.Dispose(); g = null;
        }
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // do nothing
        }

        protected override void OnTap(GestureEventArgs e)
        {
            // The same run width as in OnPaint, so the tappable area matches the drawn dots, with
            // Point_Height rows centred vertically.
            int pointarea_width = (TotalPageNo - 1) * (pointNormal.Width + Point_Gap) + pointNormal.Width;//整個圓點區域的寬度
            int pointarea_left = (this.Width - pointarea_width) / 2;//圓點區域左邊界
            int pointarea_top = (this.Height - Point_Height) / 2;//圓點區域上邊界

            System.Drawing.Rectangle pointareaRect = new System.Drawing.Rectangle(pointarea_left, pointarea_top, pointarea_width, Point_Height);

            System.Drawing.Point tappoint = new System.Drawing.Point(e.X, e.Y);

            //判斷點擊座標是否在圓點區域中
            if (pointareaRect.Contains(tappoint))
            {
                Sound.Touch();

                //求出點擊座標對應圓點的序號,並設置selected page 為對應圓點序號
                int point_index = (tappoint.X - pointarea_left) / (pointNormal.Width + Point_Gap);

                SetSelectedPage(point_index);

            }
        }
        /// <summary>
        /// Returns true for any in-range index, even when it is already selected.
        /// </summary>
        public bool SetSelectedPage(int pageIndex)
        {
            if (pageIndex >= 0 && pageIndex < TotalPageNo)
            {
                if (SelectedPageIndex != pageIndex)
                {
                    SelectedPageIndex = pageIndex;
                    if (OnPageIndexChanged != null)
                        OnPageIndexChanged(SelectedPageIndex, TotalPageNo);
                }
                return true;
            }
            else
                return false;
        }
    }
}

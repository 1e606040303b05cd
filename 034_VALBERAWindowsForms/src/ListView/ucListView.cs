/*
 * Declares the list control on top of ucBaseControl, with its shared default colors and its layout
 * state: the two AnimationScroller instances, the header-pinning flag, padding and content size.
 * ScrollWindowTop and ScrollWindowLeft give the client position where the scrolled area begins,
 * and both painting and scroller setup rely on them.
 */
#region using statements
using VALBERA.Resources;
using SelreFen.OS;
#endregion

namespace VALBERA.Windows.Forms.ListView
{
    /// <summary>
    /// 重定义的ListView类
    /// </summary>
    public partial class ucListView : ucBaseControl
    {
        /// <summary>
        /// These static colors are shared by every instance. The constructor reads them once to
        /// build its brushes.
        /// </summary>
        internal static System.Drawing.Color EvenListViewItemBackColor = System.Drawing.Color.FromArgb(30, 30, 30);
        internal static System.Drawing.Color OddListViewItemBackColor = System.Drawing.Color.FromArgb(50, 50, 50);
        internal static System.Drawing.Color ListViewItemActivedColor = System.Drawing.Color.FromArgb(40, 40, 40);
        internal static System.Drawing.Color ListViewItemForeColor = System.Drawing.Color.FromArgb(255, 255, 255);

        internal static System.Drawing.Color ColumnBackColor = System.Drawing.Color.FromArgb(0, 90, 230);
        internal static System.Drawing.Color ColumnForeColor = System.Drawing.Color.FromArgb(255, 255, 255);

        #region SCROLL 项

        /// <summary>
        /// Assigned in the constructor with OnHScrolling as its redraw callback.
        /// </summary>
        private AnimationScroller  _HScroller = null;
        /// <summary>
        /// 横向滚动条
        /// </summary>
        public AnimationScroller HScroller
        {
            get { return _HScroller; }
            private set { _HScroller = value; }
        }

        /// <summary>
        /// Assigned in the constructor with OnVScrolling as its redraw callback.
        /// </summary>
        private AnimationScroller _VScroller = null;
        /// <summary>
        /// 纵向滚动条
        /// </summary>
        protected AnimationScroller VScroller
        {
            get { return _VScroller; }
            private set { _VScroller = value; }
        }

        #endregion

        #region 列表头的总是Visible的属性与Getter/Setter

        /// <summary>
        /// Defaults to true, which keeps the header fixed at the top while rows scroll.
        /// </summary>
        private bool _ColumnHeadAlwaysVisible = true;

        /// <summary>
        /// Column Head 部分是否始终停靠在界面最上方
        /// true 则停靠
        /// false 则根据Scroll 滚动而不停靠
        /// </summary>
        public bool ColumnHeadAlwaysVisible
        {
            get { return _ColumnHeadAlwaysVisible; }
            set { _ColumnHeadAlwaysVisible = value; }
        }

        /// <summary>
        /// Following the WinForms ShouldSerialize convention, the designer saves this property only
        /// when it differs from its default of true.
        /// </summary>
        private bool ShouldSerializeColumnHeadAlwaysVisible()
        {
            return !_ColumnHeadAlwaysVisible;
        }

        #endregion

        #region PaddingLeft && PaddingTop

        private int _PaddingLeft = 0;

        /// <summary>
        /// 距离左边的距离
        /// </summary>
        public int PaddingLeft
        {
            get { return _PaddingLeft; }
            set { _PaddingLeft = value; }
        }

        /// <summary>
        /// Defaults to 2 pixels, which shifts every frame-to-client conversion down by 2.
        /// </summary>
        private int _PaddingTop = 2;

        /// <summary>
        /// 距离上边的距离
        /// </summary>
        public int PaddingTop
        {
            get { return _PaddingTop; }
            set { _PaddingTop = value; }
        }
        #endregion

        #region 内容大小的属性与Getter/Setter

        /// <summary>
        /// 内容的宽度, 不包括滚动条的宽度
        /// </summary>
        public int ContentWidth
        {
            get { return RowWidth; }
        }

        /// <summary>
        /// Set by AddRow to the header height plus one RowHeight per row.
        /// </summary>
        private int _ContentHeight = 0;

        /// <summary>
        /// 内容的高度, 不包括滚动条的高度
        /// </summary>
        public int ContentHeight
        {
            get { return _ContentHeight; }
            private set { _ContentHeight = value; }
        }

        /// <summary>
        /// 控件的总宽度, 包括滚动条的宽度
        /// </summary>
        public int TotalWidth
        {
            get { return ContentWidth + PaddingLeft; }
        }

        /// <summary>
        /// 控件的总高度, 包括滚动条的高度
        /// </summary>
        public int TotalHeight
        {
            // Adds the top padding and one pixel to the content height.
            get { return ContentHeight + PaddingTop + 1; }
        }

        /// <summary>
        /// 滚动条窗口上边沿的位置
        /// </summary>
        private int ScrollWindowTop
        {
            get
            {
                // Example: with PaddingTop 2 and ColumnHeight 55, the scrolled area begins at y =
                // 57. Without a pinned header it begins at y = 2.
                if (ColumnHeadAlwaysVisible)
                    return PaddingTop + ColumnHeight;
                else
                    return PaddingTop;
            }
        }

        private int ScrollWindowLeft
        {
            get { return PaddingLeft; }
        }
        #endregion
    }
}

/*
 * Draws a row of tab buttons across the top of a panel and shows one page at a time beneath it.
 * Pages live in the nested ucTabPageCollection, which adds each page to the owner's Controls and
 * repaints it, while the SelectedIndex setter clamps the index and makes only the selected page
 * visible. A tap inside the header strip is turned into a tab index and raises
 * SelectedIndexChanged. TabWidth, TabHeight and HeadAlignment feed HeadRectangle and
 * GetTabRectangle, which both the tap hit-test and DrawTabButtons use, so taps line up with the
 * drawn buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// 标签页 手机风格
    /// </summary>
    public class ucTabControl : ucPanel
    {
        /// <summary>
        /// Backing delegate for SelectedIndexChanged; the accessors are marked Synchronized, so
        /// concurrent subscribe and unsubscribe calls on one instance are serialized.
        /// </summary>
        private EventHandler cb;

		#region events
        public event EventHandler SelectedIndexChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                cb += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                cb -= value;
            }
        }
		#endregion


        /// <summary>
        /// 选项卡按钮宽度 默认160
        /// </summary>
		private int tabWidth = 160;
		/// <summary>
		/// Recomputed and stored on every read: 200 for up to two tabs (including none), 176 for
		/// exactly three, and for more than three the control width split evenly with integer
		/// division, e.g. Width 480 and 4 tabs gives 120.
		/// </summary>
		public int TabWidth
		{
			get
			{
				int cnt=this.TabCount;
				if(cnt<=2)
					this.tabWidth=200;
				else if(cnt==3)
					this.tabWidth=176;
				else if(cnt>3)
					this.tabWidth=this.Width/cnt;
				return this.tabWidth;
			}
		}

        /// <summary>
        /// 选项卡按钮高度 默认55 (按设计图的比例来的)
        /// </summary>
        private int tabHeight = 55;
        public int TabHeight
		{
			get
			{
				return this.tabHeight;
			}
			set
			{
				this.tabHeight=value;
			}
		}
		/// <summary>
		/// 判断是否需要保存(仅在设计状态有效)
		/// </summary>
		public bool ShouldSerializeTabHeight()
		{
			// Follows the designer's ShouldSerialize naming convention, so TabHeight is written
			// out only when it differs from 55.
			return !(this.TabHeight == 55);
		}
		/// <summary>
		/// 选项卡的索引
		/// </summary>
		private int selectedIndex=0;
		/// <summary>
		/// Reads are clamped: a stored value at or below 0 reads as 0 and one at or past the end
		/// reads as the last index, e.g. stored 5 with 3 pages reads 2; with no pages the first
		/// check returns 0.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				if(this.selectedIndex<=0)
					return 0;
				if(this.selectedIndex>=tabPages.Count)
					return tabPages.Count-1;
				return this.selectedIndex;
			}
			set
			{
				// Out-of-range values are clamped rather than rejected, e.g. 7 with 3 pages
				// becomes 2 and -1 becomes 0; the comparison uses the clamped getter, so nothing
				// happens when the visible selection would not change.
				int cnt=tabPages.Count;
				if(value < 0)
					value = 0;
				else if(value >= cnt)
					value = cnt - 1;
				if(this.SelectedIndex!=value)
				{
					this.selectedIndex = value;
					// Exactly the selected page is made visible and the rest hidden, then Refresh
					// redraws the header; this setter does not raise SelectedIndexChanged.
					for(int i = 0; i < cnt; i ++)
					{
						bool vis=false;
						if(this.selectedIndex == i)
							vis=true;
						this.tabPages[i].Visible=vis;
					}
					this.Refresh();
				}
			}
		}
		/// <summary>
		/// 选项卡控件
		/// </summary>
		public ucTabPage SelectedTab
		{
			get
			{
				// Indexes with the clamped SelectedIndex; assignment goes through the collection
				// indexer, which only swaps the list entry.
				return tabPages[SelectedIndex];
			}
			set
			{
				tabPages[SelectedIndex] = value;
			}
		}

		/// <summary>
		/// 选项卡按钮的对齐方式
		/// </summary>
		private HorizontalAlignment headAlignment = HorizontalAlignment.Left;
		public HorizontalAlignment HeadAlignment
		{
				get
				{
					return this.headAlignment;
				}
				set
				{
					this.headAlignment = value;
				}
		}
		/// <summary>
		/// Designer convention again: HeadAlignment is serialized only when it is not Left.
		/// </summary>
		private bool ShouldSerializeHeadAlignment()
		{
			return !(this.headAlignment == HorizontalAlignment.Left);
		}

		/// <summary>
		/// 返回选项卡整块的区域
		/// </summary>
		public Rectangle HeadRectangle
		{
			get
			{
				// The strip is TabCount * TabWidth wide; with Width 480 and two 200-pixel tabs,
				// Center gives left 40 and Right gives 80, and a strip wider than the control
				// gives a negative left, e.g. three 176-pixel tabs in 480 centre at -24.
				int cnt=TabCount;
                int left = 0;
                switch (HeadAlignment)
                {
                    case HorizontalAlignment.Center:
                        left = (this.Width - cnt * TabWidth) / 2;
                        break;
                    case HorizontalAlignment.Right:
                        left = (this.Width - cnt * TabWidth);
                        break;
                    case HorizontalAlignment.Left:
                    default:
                        left = 0;
                        break;
                }
                return new Rectangle(left, 0, TabCount * TabWidth, TabHeight);

			}
		}
		private Rectangle GetTabRectangle(int tabIndex)
		{
            int cnt = TabCount;
            // Only the upper end is clamped, to the last tab; tab n then starts n tab widths after
            // the strip's left edge, the same origin OnTap uses.
            tabIndex = (tabIndex)<cnt?tabIndex:(cnt-1);
			int left = HeadRectangle.Left+tabIndex*TabWidth;
			return new Rectangle(left, 0, TabWidth, TabHeight);
		}

		/// <summary>
		/// 选项卡的个数
		/// </summary>
		public int TabCount
        {
            get
            {
                return TabPages.Count;
            }
        }


		/// <summary>
		/// 管理选项卡的对象
		/// </summary>
		private ucTabPageCollection tabPages = null;

		public ucTabPageCollection TabPages
		{
			get
			{
				return this.tabPages;
			}
			set
			{
				this.tabPages = value;
			}
		}

        public ucTabControl()
        {
            // The collection gets this control as owner so that Add, Insert and RemoveAt can
            // change its Controls and refresh it.
            tabPages = new ucTabPageCollection(this);
        }
        protected override void OnResize(EventArgs e)
        {
            // Every page sits just below the header, inset one pixel left and right, e.g. a
            // 480x800 control with a 55-pixel header gives pages at (1,55) sized 478x745.
            foreach (ucTabPage item in TabPages)
            {
                item.Location = new Point(1, HeadRectangle.Height);
                item.Size = new Size(Width - 2, Height - HeadRectangle.Height);
            }
        }
        protected override void OnTap(EventArgs e)
        {
            GestureEventArgs mme = e as GestureEventArgs;
            // Only taps with Y from 1 to TabHeight count as header taps.
            if ((mme != null) && (mme.Y > 0) && (mme.Y < 1 + TabHeight))
            {
                Rectangle head = HeadRectangle;
                // Strip-relative X divided by tab width, e.g. left 40, width 200, X 290 gives 1;
                // division truncates toward zero, so X up to one tab width left of the strip gives
                // 0, and larger negative results are clamped to 0 by the setter.
                int i = (mme.X - head.Left) / TabWidth;
                if (i < tabPages.Count)
                {
                    SelectedIndex = i;
                    // Raised on every header tap that maps below the page count, even when that
                    // tab was already selected, because it does not depend on whether the setter
                    // changed anything.
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
            // The base handler runs for every tap, whether or not it hit the header.
            base.OnTap(e);
        }
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (cb != null)
            {
                cb(this, e);
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The header is drawn into an off-screen bitmap cleared to BackColor and copied to the
            // screen in one DrawImage call; the pages are child controls and paint themselves.
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(BackColor);

            int selIndex = SelectedIndex;

            DrawTabButtons(g, selIndex);
            e.Graphics.DrawImage(bitmap, 0, 0);
            bitmap.Dispose();
            g.Dispose();
        }
        /// <summary>
        /// These theme colours and the separator image are read once when the type is first used,
        /// so theme changes made afterwards do not reach this class.
        /// </summary>
        static readonly Color tabTextColor = ThemesManager.Theme.TabControlForeClr;
        static readonly Color tabBackColor = ThemesManager.Theme.TabControlBackClr;
        static readonly Color tabFocusedBackColor = ThemesManager.Theme.TabControlFocusedBackClr;
        static readonly Color tabFocusedTextColor = ThemesManager.Theme.TabControlFocusedForeClr;
        static readonly Image SeparatorImage = ImagesManager.Line.TabSeparateLine;

        /// <summary>
        /// One brush is shared by all unselected tabs; the selected tab gets its own brush,
        /// disposed straight after use.
        /// </summary>
        private void DrawTabButtons(Graphics g, int selIndex)
        {
            int cnt = tabPages.Count;
            Color tbc = tabBackColor;
            Brush brush = new SolidBrush(tbc);
            for (int n = 0; n < cnt; n++)
            {
                Color txtclr = tabTextColor;
                // The selected tab shows TitleActiveImage, every other tab TitleImage.
                Image img = (n == selIndex) ? tabPages[n].TitleActiveImage : tabPages[n].TitleImage;
                Rectangle r2 = GetTabRectangle(n);
                Rectangle r = r2;
                if (n == selIndex)
                {
                    txtclr = tabFocusedTextColor;
                    Brush focusedBrush = new SolidBrush(tabFocusedBackColor);
                    // The selected fill is widened by 2 pixels on each side; the left part covers
                    // the end of the previous tab, including its separator, and the right part is
                    // painted over again when the next tab is filled.
                    r2.Inflate(2, 0);
                    g.FillRectangle(focusedBrush, r2);
                    focusedBrush.Dispose();
                }
                else
                {
                    g.FillRectangle(brush, r2);

                    // A separator is drawn at the right edge of each unselected tab except the
                    // last, stretched to the tab height.
                    if (n != cnt - 1)
                        g.DrawImage(SeparatorImage, new Rectangle(r2.Right - SeparatorImage.Width, r2.Top, SeparatorImage.Width, r2.Height), new Rectangle(0, 0, SeparatorImage.Width, SeparatorImage.Height), GraphicsUnit.Pixel);
                }
                // The image is centred in the possibly widened fill rectangle, while the text
                // below uses the unwidened rectangle r and is drawn last so it sits on top.
                if (img != null)
                {
                    GraphicsHelper.DrawImage(g, img, r2, new Rectangle(0, 0, img.Width, img.Height), Alignment.MiddleCenter, null);
                }
                GraphicsHelper.DrawString(g, tabPages[n].TitleText, tabPages[n].TitleFont, txtclr, r, Alignment.MiddleCenter, true);

            }
            brush.Dispose();
        }
        /// <summary>
        /// Left empty so no background erase happens; the bitmap from OnPaint covers the whole
        /// control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }


        /// <summary>
        /// 内部类，管理所有的 TabPgae对象
        /// </summary>
        public class ucTabPageCollection : IList
        {
            /// <summary>
            /// 被管理对象的实体
            /// </summary>
            private List<ucTabPage> pages = new List<ucTabPage>();
      
            /// <summary>
            /// 指向被管理的主体
            /// </summary>
            private ucTabControl owner = null;

            /// <summary>
            /// 属性
            /// </summary>
            private ucTabControl Owner
            {
                get
                {
                    return this.owner;
                }
                set
                {
                    this.owner = value;
                }
            }
            //构造函数，初始化成员变量
            public ucTabPageCollection(ucTabControl owner)
            {
                this.Owner = owner;
            }


            /// <summary>
            /// 添加指定的 TabPage 到集合
            /// </summary>
            public void Add(ucTabPage value)
            {
                // A page already in the list is ignored, so adding it twice leaves one entry and
                // one child control.
                if (pages.IndexOf(value) == -1)
                {
                    pages.Add(value);
                    Owner.Controls.Add(value);
                    Owner.Refresh();
                }
            }


            /// <summary>
            /// 删除所有容器
            /// </summary>
            public virtual void Clear()
            {
                // Clears all of the owner's child controls, not only pages; selectedIndex is left
                // as it is, and the getter's clamp makes reads return 0.
                pages.Clear();
                Owner.Controls.Clear();
            }
            public bool Contains(ucTabPage page)
            {
                return (pages.Contains(page));
            }
            /// <summary>
            /// 枚举器的的开始处（便于foreach循环语句)
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return pages.GetEnumerator();
            }
            /// <summary>
            /// 返回 TabPage 在集合中的索引
            /// </summary>
            public int IndexOf(ucTabPage page)
            {
                return (pages.IndexOf(page));
            }

            /// <summary>
            /// 插入TabPage到TabPage集合的指定位置
            /// </summary>
            public void Insert(int index, ucTabPage tabPage)
            {
                // Unlike Add, there is no duplicate check; an invalid index makes List.Insert
                // throw before the page reaches Controls.
                pages.Insert(index, tabPage);
                Owner.Controls.Add(tabPage);
                Owner.Refresh();
            }

            /// <summary>
            /// 删除指定位置的容器
            /// </summary>
            public void RemoveAt(int index)
            {
                // Out-of-range indexes are ignored, which also covers the -1 that IList.Remove
                // passes for a page not in the list.
                if (index < 0 || index >= pages.Count)
                    return;
                ucTabPage removed = pages[index];
                // When the selected tab is removed, selection first moves one left; with three
                // pages and index 1 selected, removing it selects 0, and removing selected 0
                // clamps -1 back to 0, so the old page 1 becomes the shown page 0.
                if (index == Owner.SelectedIndex)
                    Owner.SelectedIndex -= 1;
                pages.RemoveAt(index);
                Owner.Controls.Remove(removed);
                // Visibility is recomputed after removal because later pages have shifted down one
                // index since the setter last set it.
                for (int i = 0; i < pages.Count; i++)
                    pages[i].Visible = (i == Owner.SelectedIndex);
                Owner.Refresh();
            }

            void ICollection.CopyTo(Array dest, int index)
            {
                ucTabPage[] array = pages.ToArray();
                array.CopyTo(dest, index);
            }

            int IList.Add(object value)
            {
                // Returns Count - 1, which is the new page's index after a real add; for a page
                // already present, Add does nothing and this is the last page's index instead.
                ucTabPage page = value as ucTabPage;
                if (page != null)
                {
                    Add(page);
                    return pages.Count - 1;
                }
                return -1;
            }

            bool IList.Contains(object value)
            {
                ucTabPage page = value as ucTabPage;
                if (page != null)
                    return pages.Contains(page);
                return false;
            }

            int IList.IndexOf(object value)
            {
                ucTabPage page = value as ucTabPage;
                if (page != null)
                    return pages.IndexOf(page);
                return -1;
            }

            void IList.Insert(int index, object value)
            {
                ucTabPage page = value as ucTabPage;
                if (page != null)
                    Insert(index, page);
            }

            void IList.Remove(object value)
            {
                ucTabPage page = value as ucTabPage;
                // IndexOf gives -1 for an unknown page, which RemoveAt then ignores.
                if (page != null)
                    RemoveAt(pages.IndexOf(page));
            }

            /// <summary>
            /// TabPage 的个数
            /// </summary>
            public int Count
            {
                get
                {
                    return pages.Count;
                }
            }

            /// <summary>
            /// 只读属性
            /// </summary>
            public bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// 根据指定的索引返回 TabPage 对象
            /// </summary>
            public virtual ucTabPage this[int index]
            {
                get
                {
                    return pages[index];
                }
                set
                {
                    // Only the list entry is replaced; the owner's Controls and page visibility
                    // are not touched.
                    pages[index] = value;
                }
            }

            bool ICollection.IsSynchronized
            {
                get
                {
                    return false;
                }
            }

            object ICollection.SyncRoot
            {
                get
                {
                    // The collection itself serves as the lock object.
                    return this;
                }
            }

            bool IList.IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            object IList.this[int index]
            {
                get
                {
                    return this[index];
                }
                set
                {
                    // A value that is not a ucTabPage makes this cast throw, whereas IList.Add and
                    // IList.Insert silently ignore such values.
                    this[index] = (ucTabPage)value;
                }
            }

            /// <summary>
            /// 删除所有的容器
            /// </summary>
            void IList.Clear()
            {
                Clear();
            }

            bool IList.IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            void IList.RemoveAt(int index)
            {
                RemoveAt(index);
            }

            int ICollection.Count
            {
                get
                {
                    return pages.Count;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return pages.GetEnumerator();
            }
        }
    }
}

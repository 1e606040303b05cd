/*
 * Displays a list of SDCListItemData items as a paged grid (one column by seven rows, as set in
 * the constructor) and owns the list behind it. AddItem and RemoveItem keep SDCItemList, each
 * item's Index and TotalItemCount in step, then call SetPageButtons to choose the paging control:
 * the dot indicator for five pages or fewer, or previous/next buttons with an "n/m" label for
 * more. The base grid fetches each page through PageList_GetPageData and renders it with DrawPage
 * and DrawItem. Page changes made in the grid and in the indicator are copied to each other. A
 * single item is repainted in place by DrawActiveItem, or by item_OnUpdateListItem when that item
 * raises OnUpdateListItem.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using SelreFen.OS;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.SDCControls.Resources;
using VALBERA.SDCControls.Forms;

namespace VALBERA.SDCControls.BaseComponent
{
    public partial class ucSDCBasePageGrid<TValue> : ucPageGrid<TValue> where TValue:SDCListItemData
    {
        /// <summary>
        /// Releases the designer container only on explicit disposal; the items themselves are
        /// disposed by the Disposed handler instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region regio InitializeComponent
        private void InitializeComponent()
        {
            this.ucPageIndicator = new VALBERA.Windows.Forms.ucPageIndicator();
            this.btnPagePre = new VALBERA.Windows.Forms.ucButton();
            this.btnPageNext = new VALBERA.Windows.Forms.ucButton();
            this.lblPageNo = new VALBERA.Windows.Forms.ucLabel();
            // 
            // ucPageIndicator
            // 
            this.ucPageIndicator.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.ucPageIndicator.Location = new System.Drawing.Point(60, 630);
            this.ucPageIndicator.Name = "ucPageIndicator";
            this.ucPageIndicator.SelectedPageIndex = 0;
            this.ucPageIndicator.Size = new System.Drawing.Size(360, 50);
            this.ucPageIndicator.TabIndex = 8;
            this.ucPageIndicator.TotalPageNo = 1;
            // 
            // btnPagePre
            // 
            this.btnPagePre.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnPagePre.Location = new System.Drawing.Point(145, 630);
            this.btnPagePre.Name = "btnPagePre";
            this.btnPagePre.Size = new System.Drawing.Size(50, 50);
            this.btnPagePre.TabIndex = 9;
            this.btnPagePre.TextHeight = 50;
            this.btnPagePre.TransParent = true;
            this.btnPagePre.Visible = false;
            this.btnPagePre.Tapped += new System.EventHandler(this.btnPagePre_Tapped);
            // 
            // btnPageNext
            // 
            this.btnPageNext.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnPageNext.Location = new System.Drawing.Point(285, 630);
            this.btnPageNext.Name = "btnPageNext";
            this.btnPageNext.Size = new System.Drawing.Size(50, 50);
            this.btnPageNext.TabIndex = 10;
            this.btnPageNext.TextHeight = 50;
            this.btnPageNext.TransParent = true;
            this.btnPageNext.Visible = false;
            this.btnPageNext.Tapped += new System.EventHandler(this.btnPageNext_Tapped);
            // 
            // lblPageNo
            // 
            this.lblPageNo.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.lblPageNo.Location = new System.Drawing.Point(195, 630);
            this.lblPageNo.Name = "lblPageNo";
            this.lblPageNo.Size = new System.Drawing.Size(90, 50);
            this.lblPageNo.TabIndex = 11;
            this.lblPageNo.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.OverLay;
            this.lblPageNo.Visible = false;
            this.lblPageNo.Tapped += new System.EventHandler(this.lblPageNo_Tapped);
            // 
            // Container
            // 
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Size = new System.Drawing.Size(480, 620);
            this.Controls.Add(lblPageNo);
            this.Controls.Add(btnPagePre);
            this.Controls.Add(ucPageIndicator);
            this.Controls.Add(btnPageNext);

        }
        #endregion

        /// <summary>
        /// The order matters: InitializeComponent must create the child controls before they are
        /// styled below, and SDCItemList must exist before any AddItem call.
        /// </summary>
        public ucSDCBasePageGrid()
        {
            components = null;
            InitializeComponent();

            this.SDCItemList = new List<TValue>();

            // Layout is suspended so the property changes below take effect together at
            // ResumeLayout.
            this.SuspendLayout();
            //UI init
            this.lblPageNo.Font = new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Bold);
            this.lblPageNo.ForeColor = ThemesManager.Theme.LabelForeClr;
            this.btnPageNext.Image = ImagesManager.General.NextPage;
            this.btnPagePre.Image = ImagesManager.General.PrevPage;

            //ucPageList
            this.ItemBorder = true;
            this.IsRoundItem = false;
            this.TopMargin = 0;
            // The 85-pixel bottom band holds the 50-pixel-high paging controls, which OnResize
            // positions inside it.
            this.BottomMargin = 85;
            this.Location = new System.Drawing.Point(0, 120);
            this.Size = new System.Drawing.Size(480, 620);
            this.VerticalGap = 0;
            this.LeftMargin = 0;
            this.RightMargin = 0;

            this.ColumnCount = 1;
            this.ItemBackgroundColor = ThemesManager.Theme.ListBackClr;
            this.ItemActiveBackgroundColor = ThemesManager.Theme.ButtonActivedBackClr;
            this.RowCount = 7;

            // Wires the base grid's data source and page-change callback to this class, and the
            // indicator's own page change back to the grid, so both show the same page.
            this.GetPageData = new GetPageDataHandler(PageList_GetPageData);
            this.OnPageIndexChanged = new OnPageIndexChangedHandler(PageList_OnPageIndexChanged);
            this.ucPageIndicator.OnPageIndexChanged += new ucPageIndicator.OnPageIndexChangedHandler(PageIndicator_OnPageIndexChanged);

            this.ResumeLayout();
            this.Disposed += new EventHandler(ucSDCBasePageGrid_Disposed);
        }

        /// <summary>
        /// Zeroes the count, then disposes and clears every item through RemoveAllItems; does
        /// nothing if SDCItemList was set to null.
        /// </summary>
        private void ucSDCBasePageGrid_Disposed(object sender, EventArgs e)
        {
            if (SDCItemList != null)
            {
                TotalItemCount = 0;
                RemoveAllItems();
            }
        }

        /// <summary>
        /// Backing list. The setter accepts any list, including null, without subscribing its items
        /// or updating TotalItemCount.
        /// </summary>
        private List<TValue> sDCItemList;

        public List<TValue> SDCItemList
        {
            get
            {
                return sDCItemList;
            }
            set
            {
                sDCItemList = value;
            }
        }

        /// <summary>
        /// Sets Index to the item's list position, so the fourth item added gets Index 3. Removing
        /// the handler before adding it means a repeated call registers item_OnUpdateListItem only
        /// once. Returns false for a null item or a disposed control.
        /// </summary>
        public virtual bool AddItem(TValue item)
        {
            bool result = false;
            if (item != null && !this.IsDisposed)
            {
                item.Index = SDCItemList.Count;
                SDCItemList.Add(item);

                item.OnUpdateListItem -= new OnUpdateListItemEventHandler(item_OnUpdateListItem);
                item.OnUpdateListItem += new OnUpdateListItemEventHandler(item_OnUpdateListItem);
                TotalItemCount = SDCItemList.Count;
                SetPageButtons();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Returns the removed item's former Index, or -1 for null input or a disposed control.
        /// Removing Index 2 from five items leaves four, and the loop renumbers the items that were
        /// at 3 and 4 to 2 and 3. The item is disposed, so callers must not use it afterwards.
        /// </summary>
        public virtual int RemoveItem(TValue item)
        {
            int index = -1;
            if (item != null && !this.IsDisposed)
            {
                index = item.Index;
                item.OnUpdateListItem -= new OnUpdateListItemEventHandler(item_OnUpdateListItem);
                SDCItemList.Remove(item);
                for (int i = item.Index; i < SDCItemList.Count; i++)
                {
                    TValue it = SDCItemList[i];
                    it.Index = i;
                }
                TotalItemCount = SDCItemList.Count;
                SetPageButtons();
                item.Dispose();
            }
            return index;
        }

        /// <summary>
        /// Disposes each item and empties the list. It does not unsubscribe handlers, update
        /// TotalItemCount or call SetPageButtons, so callers reset those themselves, as the
        /// Disposed handler does with the count.
        /// </summary>
        public virtual void RemoveAllItems()
        {
            foreach (TValue item in SDCItemList)
            {
                item.Dispose();
            }
            SDCItemList.Clear();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The null check covers resizes that happen before InitializeComponent has created the
            // children. With Height 620, BottomMargin 85 and an indicator height of 50, the
            // indicator's Top is 535 + 17 = 552, which centres it in the band; the buttons and
            // label get Top 535.
            if (ucPageIndicator != null && btnPageNext != null && btnPagePre != null && lblPageNo != null)
            {
                this.ucPageIndicator.Top = this.Height - this.BottomMargin + (this.BottomMargin - this.ucPageIndicator.Height) / 2;
                this.lblPageNo.Top = this.btnPagePre.Top = this.btnPageNext.Top = this.Height - this.BottomMargin;
            }
        }

        /// <summary>
        /// Six or more pages show btnPagePre, lblPageNo and btnPageNext; five or fewer show
        /// ucPageIndicator. This runs after every add and remove, and each time it resets the
        /// indicator to page 0 without changing the grid's current page.
        /// </summary>
        protected virtual void SetPageButtons()
        {
            bool visible;
            lblPageNo.Visible = btnPageNext.Visible = btnPagePre.Visible = visible = this.TotalPageCount > 5 ? true : false;
            ucPageIndicator.Visible = this.TotalPageCount <= 5 ? true : false;
            {
                this.ucPageIndicator.TotalPageNo = this.TotalPageCount;
                this.ucPageIndicator.SelectedPageIndex = 0;
            }
        }

        /// <summary>
        /// Grid to indicator: selects the same page and writes a 1-based label, so index 2 of 9
        /// pages shows "3/9".
        /// </summary>
        private void PageList_OnPageIndexChanged(int currentPageIndex, int count)
        {
            this.ucPageIndicator.SelectedPageIndex = currentPageIndex;
            this.lblPageNo.Text = string.Format("{0}/{1}", currentPageIndex + 1, count);
        }

        /// <summary>
        /// Indicator to grid: tapping a dot moves the grid with SetCurrentPage.
        /// </summary>
        private void PageIndicator_OnPageIndexChanged(int currentPageIndex, int count)
        {
            this.SetCurrentPage(currentPageIndex);
            this.lblPageNo.Text = string.Format("{0}/{1}", currentPageIndex + 1, count);
        }

        /// <summary>
        /// The box allows 1 to TotalPageCount and starts at the current page in 1-based form. The
        /// typed value is turned back into a 0-based index by subtracting 1.
        /// </summary>
        private void lblPageNo_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox nb = new NewNumericBox(1, TotalPageCount, 0, null))
            {
                nb.Style = TextStyle.Integer;
                nb.Value = this.CurrentPageIndex + 1;
                nb.Title = VALBERA.Resources.StringsManager.GetString("PageNumber");
                if (nb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.SetCurrentPage(int.Parse(nb.ValueText) - 1);
                }
            }
        }

        /// <summary>
        /// Moves one page back; any range check on the new index is left to SetCurrentPage.
        /// </summary>
        private void btnPagePre_Tapped(object sender, EventArgs e)
        {
            SetCurrentPage(CurrentPageIndex - 1);
        }

        private void btnPageNext_Tapped(object sender, EventArgs e)
        {
            SetCurrentPage(CurrentPageIndex + 1);
        }

        /// <summary>
        /// Returns one page's slice. With ItemsPerPage 7 and 10 items, page 0 gives GetRange(0, 7),
        /// and page 1 has start 7 and remainder 3, so it gives GetRange(7, 3). A negative remainder
        /// is clamped to a count of 0.
        /// </summary>
        protected virtual List<TValue> PageList_GetPageData(int pageIndex)
        {
            int index = pageIndex * this.ItemsPerPage;
            int count = this.SDCItemList.Count - index;
            return this.SDCItemList.GetRange(pageIndex * this.ItemsPerPage, (count > this.ItemsPerPage) ? this.ItemsPerPage : (count < 0 ? 0 : count));
        }
        
        /// <summary>
        /// Builds the page in an off-screen bitmap that is wider than the control by
        /// _TransitionAreaWidth on each side. Items are shifted right by that width, and the left
        /// and right page images sit in the two side areas. Returns without drawing for a page out
        /// of range or null data.
        /// </summary>
        protected override void DrawPage(Graphics g, int pageIndex, List<TValue> dataList, Point location, bool slowly, bool direction)
        {
            if (pageIndex < 0 || pageIndex >= this.TotalPageCount || dataList == null)
                return;
            Bitmap bitmap = new Bitmap(this.Width + _TransitionAreaWidth * 2, this.Height);
            Graphics memg = Graphics.FromImage(bitmap);
            memg.Clear(this.BackColor);
            // This is the number of items from the page's first global index onward. The loop also
            // stops at dataList.Count and at ItemsPerPage.
            int itemCount = this.TotalItemCount - pageIndex * this.ItemsPerPage;
            if (itemCount < 0)
                itemCount = 0;

            int itemIndex = pageIndex * this.ItemsPerPage;
            for (int i = 0; i < itemCount && i < dataList.Count && i < this.ItemsPerPage; i++)
            {
                TValue item = dataList[i];
                // With ColumnCount 1, item i is placed at x = _TransitionAreaWidth + LeftMargin
                // and y = TopMargin + i * (ItemHeight + VerticalGap).
                int x = _TransitionAreaWidth + LeftMargin + i % ColumnCount * (this.ItemWidth + HorizonGap);
                int y = TopMargin + i / ColumnCount * (ItemHeight + VerticalGap);
                Rectangle rect = new Rectangle(x, y, this.ItemWidth, ItemHeight);


                // Colours are compared with ToArgb because Color equality also compares name and
                // known-colour state; comparing ARGB values matches the highlight however the
                // colour was created.
                if (item.BackColor.ToArgb() == SDCControlResourceManager.HighlightColor.ToArgb())
                {
                    Color color = SDCControlResourceManager.HighlightColor;
                    g.Clear(color);
                }

                // itemIndex + i is the item's global index, which DrawItem uses for the
                // checked-item lookup and the selection test.
                DrawItem(memg, itemIndex + i, item, rect, _textFont, _textBrush);
            }
            //draw the page indicator image
            GraphicsHelper.DrawImage(memg, _leftImage, new Rectangle(0, (this.Height - _leftImage.Height) / 2, _leftImage.Width, _leftImage.Height), Alignment.VCenter);
            GraphicsHelper.DrawImage(memg, _rightImage, new Rectangle(this.Width + _TransitionAreaWidth, (this.Height - _rightImage.Height) / 2, _rightImage.Width, _rightImage.Height), Alignment.VCenter);
            
            // The slide moves the bitmap 30 pixels per frame with a 5 ms pause. When direction is
            // true the page enters from the right, starting at x = Width and stopping once x
            // reaches 0 or below; with Width 480 that takes 16 frames.
            if (slowly)
            {
                if (direction)
                {
                    // During the slide from the right, the leading left side area shows the right
                    // image in place of the left one.
                    GraphicsHelper.DrawImage(memg, _rightImage, new Rectangle(0, (this.Height - _leftImage.Height) / 2, _leftImage.Width, _leftImage.Height), Alignment.VCenter);
                    location = new Point(this.Width, 0);
                    while (location.X > 0)
                    {
                        g.Clear(this.BackColor);
                        g.DrawImage(bitmap,location.X-_TransitionAreaWidth,location.Y);
                        location.X -= 30;
                        Thread.Sleep(5);
                    }
                }
                else
                {
                    // In the opposite slide, which starts at -Width and moves right until x
                    // reaches 0, the leading right side area shows the left image.
                    GraphicsHelper.DrawImage(memg, _leftImage, new Rectangle(this.Width + _TransitionAreaWidth, (this.Height - _rightImage.Height) / 2, _rightImage.Width, _rightImage.Height), Alignment.VCenter);

                    location = new Point(0-Width, 0);
                    while (location.X < 0)
                    {
                        g.Clear(this.BackColor);
                        g.DrawImage(bitmap, location.X - _TransitionAreaWidth, location.Y);
                        location.X += 30;
                        Thread.Sleep(5);
                    }
                }
                //draw the page indicator image
                GraphicsHelper.DrawImage(memg, _leftImage, new Rectangle(0, (this.Height - _leftImage.Height) / 2, _leftImage.Width, _leftImage.Height), Alignment.VCenter);
                GraphicsHelper.DrawImage(memg, _rightImage, new Rectangle(this.Width + _TransitionAreaWidth, (this.Height - _rightImage.Height) / 2, _rightImage.Width, _rightImage.Height), Alignment.VCenter);
                
                g.DrawImage(bitmap, -_TransitionAreaWidth, location.Y);
            }
            else
                g.DrawImage(bitmap, location.X - _TransitionAreaWidth, location.Y);
            memg.Dispose();
            bitmap.Dispose();
            memg = null;
            bitmap = null;
        }

        /// <summary>
        /// Paints one item straight onto the control surface, so x carries no transition offset.
        /// The background is the active colour first, then the highlight colour if the item is
        /// highlighted, otherwise the normal colour. Disabled items are left unchanged.
        /// </summary>
        protected override void DrawActiveItem(int itemIndexInPage, TValue bindObj, bool active)
        {
            if (!bindObj.Enabled)
                return;
            Graphics g = CreateGraphics();
            
            Bitmap bitmap = new Bitmap(ItemWidth, this.ItemHeight);
            Graphics memg = Graphics.FromImage(bitmap);
            bool isSelected = bindObj.BackColor.ToArgb() == SDCControlResourceManager.HighlightColor.ToArgb();
            Color itemColor = active ? this.ItemActiveBackgroundColor : isSelected ? SDCControlResourceManager.HighlightColor : this.ItemBackgroundColor;
            memg.Clear(itemColor);

            Rectangle rect = new Rectangle(0, 0, this.ItemWidth, this.ItemHeight);

            int x = LeftMargin + (itemIndexInPage % ColumnCount) * (this.ItemWidth + HorizonGap);
            int y = TopMargin + (itemIndexInPage / ColumnCount) * (ItemHeight + VerticalGap);
            // Global index = page start + in-page index; on page 2 with 7 items per page, in-page
            // item 3 is item 17.
            DrawItemContent(memg, CurrentPageIndex * this.ItemsPerPage + itemIndexInPage, bindObj, rect, _textFont, _textBrush);

            g.DrawImage(bitmap, x, y);

            bitmap.Dispose();
            memg.Dispose();
            g.Dispose();
            bitmap = null;
            memg = null;
            g = null;
        }

        /// <summary>
        /// 绘制每一个 Item
        /// </summary>
        /// <param name="g">绘图容器</param>
        /// <param name="itemIndex">Item在整个列表中的位置索引</param>
        /// <param name="bindingObj">绑定的数据对象</param>
        /// <param name="itemRect">绘制区域</param>
        /// <param name="textFont">文本字体</param>
        /// <param name="textBrush">文本画刷</param>
        protected override void DrawItem(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The checked image is used only in Check style when the global index is present in
            // _checkedItems.
            Image image = null;
            if (ItemStyle == ListItemStyle.Check && _checkedItems.ContainsKey(itemIndex))
                image = _checkedImage;
            else
                image = _image;

            
            // The cell is first filled with the control's BackColor so the corners outside the
            // rounded rectangle match the control. Then the rounded rectangle is filled and
            // outlined in the item colour.
            if (IsRoundItem == true)
            {
                using (SolidBrush b = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(b, itemRect);
                }
                Color backColor;
                backColor = bindingObj.BackColor.ToArgb() == SDCControlResourceManager.HighlightColor.ToArgb() ? SDCControlResourceManager.HighlightColor : this.ItemBackgroundColor;
                Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, backColor, backColor, itemRect, RoundDiameter, RoundDiameter);
            }
            else
            {
                Color backColor;
                backColor = bindingObj.BackColor.ToArgb() == SDCControlResourceManager.HighlightColor.ToArgb() ? SDCControlResourceManager.HighlightColor : this.ItemBackgroundColor;
                using (SolidBrush b = new SolidBrush(backColor))
                {
                    g.FillRectangle(b, itemRect);
                }
            }
            
            // Content from the OnDrawItem callback lies above the background and below the border,
            // image and selection frame.
            if (OnDrawItem != null)
                OnDrawItem(g, bindingObj, itemRect, textFont, textBrush);
            //draw item border
            if (this.ItemBorder == true)
            {
                using (Pen borderPen = new Pen(_borderColor, _borderWidth))
                {
                    g.DrawRectangle(borderPen, itemRect);
                }
            }

            // The image is anchored to the cell's bottom-left corner with a 2-pixel inset.
            if(image != null)
            GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(itemRect.Left + 2, itemRect.Bottom - image.Height - 2, image.Width, image.Height), Alignment.VCenter);

            //draw drap box if the item was selected
            if (Selected && SelectedIndex == itemIndex - this.CurrentPageIndex * this.ItemsPerPage)
            {
                // SelectedIndex counts within the current page, so the global itemIndex is reduced
                // by the current page's start before comparing.
                GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height), 24, 24);
            }
        }

        /// <summary>
        /// Receives an item's list index. It ignores indices out of range and items not on the
        /// current page. With 7 per page, page 1 covers indices 7 to 13, and index 9 is redrawn as
        /// in-page row 2. Only the background and content are repainted, not the border, check
        /// image or selection frame.
        /// </summary>
        private void item_OnUpdateListItem(int listItemIndex)
        {
            if (listItemIndex < 0 || listItemIndex >= SDCItemList.Count)
                return;
            TValue item = SDCItemList[listItemIndex];
            if (listItemIndex >= CurrentPageIndex * ItemsPerPage && listItemIndex < (CurrentPageIndex + 1) * ItemsPerPage)
            {
                // The remainder gives the in-page position only because the range check above has
                // already placed the index on the current page.
                int pageItemIndex = listItemIndex % ItemsPerPage;
                Graphics g = CreateGraphics();

                Bitmap bitmap = new Bitmap(ItemWidth, ItemHeight);
                Graphics memg = Graphics.FromImage(bitmap);
                int x = LeftMargin + (pageItemIndex % ColumnCount) * (this.ItemWidth + HorizonGap);
                int y = TopMargin + (pageItemIndex / ColumnCount) * (ItemHeight + VerticalGap);
                Rectangle rect = new Rectangle(0, 0, this.ItemWidth, this.ItemHeight);

                Color color;
                color = item.BackColor.ToArgb() == SDCControlResourceManager.HighlightColor.ToArgb() ? SDCControlResourceManager.HighlightColor : this.ItemBackgroundColor;
                Brush brush = new SolidBrush(color);
                memg.FillRectangle(brush, rect);
                brush.Dispose();
                DrawItemContent(memg, listItemIndex, item, rect, this._textFont, _textBrush);
                g.DrawImage(bitmap, x, y);
                bitmap.Dispose();
                memg.Dispose();
                bitmap = null;
                memg = null;
                g.Dispose();
            }
        }
    }
}

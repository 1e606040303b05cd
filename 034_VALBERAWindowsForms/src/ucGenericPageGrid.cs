/*
 * Shows a paged grid of cells, RowCount by ColumnCount, whose items come one page at a time from
 * the GetPageData delegate and are drawn by DrawItem plus the OnDrawItem callback. DrawPage
 * renders a page onto an offscreen bitmap that has a flip-arrow band of _TransitionAreaWidth on
 * each side, then copies the middle of it to the screen, with or without a slide. WndProc sends
 * pointer presses to OnLButtonDown, and OnTap or a select gesture sends the release to
 * OnLButtonUp, which toggles check or radio state and raises OnItemClicked. Pan and scroll
 * gestures turn pages, and ProcessKeyUp moves a keyboard highlight. Checked state lives in
 * _checkedItems, keyed by absolute item index, so it survives page turns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using SelreFen.OS;
using VALBERA.Resources;
using VALBERA.Windows.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// TValue is the item type passed to the drawing and click callbacks. TCheckedValue is the
    /// value stored for each checked item; GetCheckedDictionaryValue produces it and
    /// GetCheckedValue maps it back.
    /// </summary>
    public class ucGenericPageGrid<TValue, TCheckedValue> : ucUserControl
    {
        /// <summary>
        /// Shared text formats, all centred vertically, with near, far or centred horizontal
        /// alignment, for item drawing code. Each closed generic type gets its own set from the
        /// static constructor.
        /// </summary>
        public static readonly StringFormat MiddleLeftFormat;
        public static readonly StringFormat MiddleRightFormat;
        public static readonly StringFormat MiddleCenterFormat;
        private bool _itemBorder;
        /// <summary>
        /// Gesture IDs that OnGesture treats as a complete press and release on a cell, next to the
        /// Native GID_ constants.
        /// </summary>
        private const int GestureHold = 9;
        private const int GestureSelect = 10;
        private const int GestureDoubleSelect = 11;
        static ucGenericPageGrid()
        {
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleLeftFormat = new StringFormat();
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleRightFormat = new StringFormat();
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleCenterFormat = new StringFormat();
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleLeftFormat.Alignment = StringAlignment.Near;
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleLeftFormat.LineAlignment = StringAlignment.Center;
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleRightFormat.Alignment = StringAlignment.Far;
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleRightFormat.LineAlignment = StringAlignment.Center;
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleCenterFormat.Alignment = StringAlignment.Center;
            ucGenericPageGrid<TValue, TCheckedValue>.MiddleCenterFormat.LineAlignment = StringAlignment.Center;
        }
        /// <summary>
        /// Starts with the theme's grid background and ItemStyle None, so no check or arrow images
        /// are drawn until a style is set.
        /// </summary>
        public ucGenericPageGrid()
        {
            this.BackColor = ThemesManager.Theme.PageGridBackClr;
            ItemBorder = false;
        }
        public bool SetCurrentPage(int pageIndex)
        {
            // Rejects negative pages and, because && binds tighter than ||, pages at or past
            // TotalPageCount. A lower index counts as going back (direction false), and the same
            // or a higher index passes true. UpdatePage(int, bool) draws without the slide, so
            // DrawPage only uses direction when slowly is set.
            if (pageIndex < 0 || pageIndex >= TotalPageCount && TotalPageCount != 0)
                return false;
            else if (pageIndex < CurrentPageIndex)//PrePage
                return UpdatePage(pageIndex, false);
            else
                return UpdatePage(pageIndex, true);
        }
        /// <summary>
        /// Switching to Check clears every existing check, because the ItemStyle setter empties
        /// _checkedItems on any style change. Only values found on the current page are marked; the
        /// key used is the value's absolute index (page start plus position within that page).
        /// </summary>
        public void SetDefaultCheckd(List<TValue> values)
        {
            // Only a change of style clears existing checks. If the grid is already in Check
            // style, earlier checks are kept and these are added to them.
            if (ItemStyle != ListItemStyle.Check)
                ItemStyle = ListItemStyle.Check;
            // Only the current page is searched, so values that belong to other pages stay
            // unchecked.
            List<TValue> pageItems = GetPageData(CurrentPageIndex);
            if (pageItems != null)
            {
                int index = -1;
                for (int i = 0; i < values.Count; i++)
                {
                    // FindIndex compares with object.Equals and returns the first match, so a
                    // value that appears twice on the page is checked only at its first position.
                    // Example: page 2, 12 items per page and a match at position 3 gives key 27.
                    index = pageItems.FindIndex(delegate(TValue value)
                    {
                        return object.Equals(value, values[i]);
                    });
                    if (index > -1)
                    {
                        // Nothing is redrawn here, so callers must refresh the grid before the
                        // checks appear.
                        _checkedItems[CurrentPageIndex * ItemsPerPage + index] = GetCheckedDictionaryValue(values[i]);
                    }
                }
            }
        }
        public void UpdateCurrentPage()
        {
            // Pulls the index back onto the last page, for example after the item count shrank;
            // with no pages the last index is 0. The page is then redrawn at once through
            // CreateGraphics instead of waiting for a paint message.
            int lastPageIndex = (TotalPageCount == 0) ? 0 : (TotalPageCount - 1);
            if (CurrentPageIndex >= lastPageIndex)
                CurrentPageIndex = lastPageIndex;
            UpdatePage();
        }
        public void UpdateFirstPage()
        {
            CurrentPageIndex = 0;
            UpdatePage();
        }
        public void UpdateLastPage()
        {
            // The TotalPageCount setter keeps the count at least 1, so this normally lands on
            // TotalPageCount - 1.
            CurrentPageIndex = (TotalPageCount == 0) ? 0 : (TotalPageCount - 1);
            UpdatePage();
        }
        /// <summary>
        /// Draws the current page directly onto the control, without animation. Nothing happens
        /// until GetPageData is assigned.
        /// </summary>
        private void UpdatePage()
        {
            if (GetPageData != null)
            {
                Graphics grap = base.CreateGraphics();
                DrawPage(grap, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), false, false);
                grap.Dispose(); grap = null;
            }
        }
        /// <summary>
        /// Works like UpdatePage() but draws the visible page shifted by location. DrawPage
        /// subtracts only _TransitionAreaWidth from location.X before copying.
        /// </summary>
        private void UpdatePage(Point location)
        {
            if (GetPageData != null)
            {
                Graphics grap = base.CreateGraphics();
                DrawPage(grap, CurrentPageIndex, GetPageData(CurrentPageIndex), location, false, false);
                grap.Dispose(); grap = null;
            }
        }
        /// <summary>
        /// Sets the page and draws it at once. It returns false, leaving the page unchanged, for an
        /// index outside 0..TotalPageCount-1 or when no data delegate is set. The gesture path uses
        /// the result to know whether a turn happened.
        /// </summary>
        private bool UpdatePage(int pageIndex, bool direction)
        {
            if (GetPageData != null)
            {
                if (pageIndex < 0 || pageIndex >= TotalPageCount && TotalPageCount != 0)
                    return false;
                else
                {
                    // The setter raises OnPageIndexChanged when the index actually changes.
                    CurrentPageIndex = pageIndex;
                    Graphics grap = base.CreateGraphics();
                    DrawPage(grap, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), false, direction);
                    grap.Dispose(); grap = null;
                    return true;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Like UpdatePage(int, bool), but asks DrawPage for the sliding animation, which blocks
        /// the calling thread until the slide ends. Direction true slides the page in from the
        /// right, false from the left.
        /// </summary>
        private bool UpdatePageSlowly(int pageIndex, bool direction)
        {
            if (GetPageData != null)
            {
                if (pageIndex < 0 || pageIndex >= TotalPageCount && TotalPageCount != 0)
                    return false;
                else
                {
                    CurrentPageIndex = pageIndex;
                    Graphics grap = base.CreateGraphics();
                    DrawPage(grap, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), true, direction);
                    grap.Dispose(); grap = null;
                    return true;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Checks or unchecks every item on the current page, after clamping the page the same way
        /// UpdateCurrentPage does. Keys are absolute: on page 1 with 12 per page and 5 items, keys
        /// 12 to 16 are set or removed. Checking overwrites any stored value, and unchecking an
        /// absent key does nothing.
        /// </summary>
        public void CheckCurrentPageItems(bool isChecked)
        {
            int lastPageIndex = (TotalPageCount == 0) ? 0 : (TotalPageCount - 1);
            if (CurrentPageIndex >= lastPageIndex)
                CurrentPageIndex = lastPageIndex;
            if (GetPageData != null)
            {
                List<TValue> items = GetPageData(CurrentPageIndex);
                if (items != null && items.Count > 0)
                {
                    int indexStart = CurrentPageIndex * ItemsPerPage;
                    int totalCount = items.Count;
                    if (isChecked)
                    {
                        for (int i = 0; i < ItemsPerPage && i < totalCount; i++)
                        {
                            _checkedItems[indexStart + i] = GetCheckedDictionaryValue(items[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < ItemsPerPage && i < totalCount; i++)
                        {
                            _checkedItems.Remove(indexStart + i);
                        }
                    }
                    // The redraw updates the check images; an empty page skips both the change and
                    // the redraw.
                    UpdatePage();
                }
            }
        }
        /// <summary>
        /// Returns the stored values in the dictionary's enumeration order, which is not guaranteed
        /// to follow item index. The array is empty when nothing is checked.
        /// </summary>
        public TCheckedValue[] GetCheckedValues()
        {
            TCheckedValue[] ret = new TCheckedValue[_checkedItems.Count];
            int i = 0;
            foreach (KeyValuePair<int, TCheckedValue> item in _checkedItems)
            {
                ret[i++] = item.Value;
            }
            return ret;
        }
        /// <summary>
        /// Counts checked keys within one page's absolute range, limited to the items that exist
        /// there. Example: with 30 items and 12 per page, page 2 starts at 24 and holds 6 items, so
        /// keys 24 to 29 are tested.
        /// </summary>
        public int GetCurrentPageSelectedCount(int pageIndex)
        {
            int total = 0;
            int startIndex = pageIndex * ItemsPerPage;
            int count = TotalItemCount - startIndex;
            if (count < 0) count = 0;
            for (int i = 0; i < count && i < ItemsPerPage; i++)
            {
                if (_checkedItems.ContainsKey(startIndex + i)) total++;
            }
            return total;
        }
        /// <summary>
        /// Does not redraw; call UpdateCurrentPage or Refresh to remove the images from the screen.
        /// </summary>
        public void ClearCheckedItems()
        {
            _checkedItems.Clear();
        }
        /// <summary>
        /// Maps an item to the value stored while it is checked. Subclasses override this, because
        /// the base stores default(TCheckedValue) for every checked item.
        /// </summary>
        protected virtual TCheckedValue GetCheckedDictionaryValue(TValue value)
        {
            return default(TCheckedValue);
        }
        /// <summary>
        /// The reverse mapping, used to build the checked list passed to OnCheckChanging. The base
        /// returns default(TValue) for every entry.
        /// </summary>
        protected virtual TValue GetCheckedValue(TCheckedValue value)
        {
            return default(TValue);
        }
        /// <summary>
        /// Paints through the same unanimated DrawPage path. Without a data delegate the client
        /// area is only cleared, because OnPaintBackground paints nothing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (GetPageData != null)
                DrawPage(e.Graphics, CurrentPageIndex, GetPageData(CurrentPageIndex), new Point(0, 0), false, false);
            else
                e.Graphics.Clear(this.BackColor);
        }
        /// <summary>
        /// Builds the page on a bitmap Width + 2 * _TransitionAreaWidth wide: the left band holds
        /// _leftImage, the right band holds _rightImage, and the items sit between them, shifted
        /// right by one band width. Copying the bitmap at location.X - _TransitionAreaWidth puts
        /// exactly the item area on screen when location.X is 0. The arrows stay hidden until a
        /// slide or an offset exposes them.
        /// </summary>
        protected virtual void DrawPage(Graphics g, int pageIndex, List<TValue> dataList, Point location, bool slowly, bool direction)
        {
            // An out-of-range page or null data draws nothing, not even the background.
            if (pageIndex < 0 || pageIndex >= TotalPageCount || dataList == null)
                return;
            Bitmap scrollBitmap = new Bitmap(base.Width + _TransitionAreaWidth * 2, base.Height);
            Graphics scrollGraphics = System.Drawing.Graphics.FromImage(scrollBitmap);
            scrollGraphics.Clear(this.BackColor);

            // Counts the items from this page onward. The loop is also capped by the data list and
            // by ItemsPerPage, so a short last page or a short list leaves blank cells.
            int count = TotalItemCount - pageIndex * ItemsPerPage;
            if (count < 0) count = 0;
            // Every full redraw forgets the pressed cell.
            _selectedIndexInPage = -1;
            int iB = (pageIndex * ItemsPerPage);
            for (int i = 0; i < count && i < dataList.Count && i < ItemsPerPage; i++)
            {
                TValue bindObj = dataList[i];
                // Cells fill row by row. Example with ColumnCount 3: i = 4 is column 1, row 1, so
                // left = band + LeftMargin + (ItemWidth + HorizonGap) and top = TopMargin +
                // (ItemHeight + VerticalGap).
                int left = _TransitionAreaWidth + LeftMargin + i % ColumnCount * (ItemWidth + HorizonGap);
                int top = TopMargin + i / ColumnCount * (ItemHeight + VerticalGap);
                Rectangle itemRect = new Rectangle(left, top, ItemWidth, ItemHeight);
                // DrawItem gets the absolute index, which is the key _checkedItems uses.
                DrawItem(scrollGraphics, iB + i, bindObj, itemRect, _textFont, _textBrush);
            }
            GraphicsHelper.DrawImage(scrollGraphics, _leftImage, new Rectangle(0, (base.Height - _leftImage.Height) / 2,
                                                   _leftImage.Width, _leftImage.Height), Alignment.MiddleCenter);
            GraphicsHelper.DrawImage(scrollGraphics, _rightImage, new Rectangle(base.Width + _TransitionAreaWidth, (base.Height - _rightImage.Height) / 2,
                                                   _rightImage.Width, _rightImage.Height), Alignment.MiddleCenter);
            if (slowly)
            {
                // Going forward, the bitmap starts one control width to the right and moves left
                // 30 pixels per frame with a 5 ms pause. With Width 480 that gives 16 frames at X
                // = 480, 450, ... 30, and the loop ends at 0. During the slide the left band,
                // which trails on screen to the left of the incoming page, shows _rightImage.
                if (direction)
                {
                    //right drag several portion until arriving the original page
                    GraphicsHelper.DrawImage(scrollGraphics, _rightImage, new Rectangle(0, (base.Height - _leftImage.Height) / 2,
                                                   _leftImage.Width, _leftImage.Height), Alignment.MiddleCenter);
                    location = new Point(base.Width, 0);
                    while (location.X > 0)
                    {
                        g.Clear(this.BackColor);
                        g.DrawImage(scrollBitmap, location.X - _TransitionAreaWidth, location.Y);
                        location.X -= 30;
                        System.Threading.Thread.Sleep(5);
                    }
                }
                else
                {
                    //left drag several portion until arriving the original page
                    GraphicsHelper.DrawImage(scrollGraphics, _leftImage, new Rectangle(base.Width + _TransitionAreaWidth, (base.Height - _rightImage.Height) / 2,
                                                   _rightImage.Width, _rightImage.Height), Alignment.MiddleCenter);
                    // Going back mirrors this: the bitmap starts one width to the left and moves
                    // right until X reaches 0, with _leftImage in the right band for the duration.
                    location = new Point(-base.Width, 0);
                    while (location.X < 0)
                    {
                        g.Clear(this.BackColor);
                        g.DrawImage(scrollBitmap, location.X - _TransitionAreaWidth, location.Y);
                        location.X += 30;
                        System.Threading.Thread.Sleep(5);
                    }
                }
                // Puts each arrow back in its own band, then optionally darkens the finished
                // frame. Darkening happens only on this animated path.
                GraphicsHelper.DrawImage(scrollGraphics, _leftImage, new Rectangle(0, (base.Height - _leftImage.Height) / 2,
                                                   _leftImage.Width, _leftImage.Height), Alignment.MiddleCenter);
                GraphicsHelper.DrawImage(scrollGraphics, _rightImage, new Rectangle(base.Width + _TransitionAreaWidth, (base.Height - _rightImage.Height) / 2,
                                                   _rightImage.Width, _rightImage.Height), Alignment.MiddleCenter);
                if (Weakened)
                {
                    // MakeDarker returns a new bitmap, so the original is disposed and
                    // scrollBitmap now refers to the darker copy, which is disposed at the end.
                    Bitmap bitmap = scrollBitmap;
                    scrollBitmap = VALBERA.Windows.Drawing.ImageConverter.MakeDarker(bitmap);
                    bitmap.Dispose();
                }
                // Draws the final frame at offset 0, the same result as the unanimated copy below.
                g.DrawImage(scrollBitmap, -_TransitionAreaWidth, location.Y);
            }
            else g.DrawImage(scrollBitmap, location.X - _TransitionAreaWidth, location.Y);//no slowly show,just drawImage.  
            scrollGraphics.Dispose(); scrollGraphics = null;
            scrollBitmap.Dispose(); scrollBitmap = null;
        }
        /// <summary>
        /// Layers one cell in this order: background (rounded or flat), the OnDrawItem callback's
        /// content, an optional border, the check or style image, and the keyboard selection
        /// outline. A checked absolute index shows _checkedImage, otherwise _image. Both are null
        /// in style None, so no image is drawn; in Next style both are the same arrow.
        /// </summary>
        protected virtual void DrawItem(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Image checkOrNexImage = null;
            if (_checkedItems.ContainsKey(itemIndex))
                checkOrNexImage = _checkedImage;
            else
                checkOrNexImage = _image;
            // Rounded cells first fill their rectangle with the control's BackColor so the corners
            // outside the rounded shape match the grid. They then draw the shape in
            // RoundItemButtonBackColor.
            if (_IsRoundItem)
            {
                //Tried to solve the edge sawtooth problem.
                SolidBrush bBackground = new SolidBrush(this.BackColor);
                g.FillRectangle(bBackground, itemRect);
                bBackground.Dispose();

                Native.RoundRect(g, DashStyle.Solid, 1, RoundItemButtonBackColor, RoundItemButtonBackColor, itemRect, RoundDiameter, RoundDiameter);
            }
            else
            {
                SolidBrush backgroundBrush = new SolidBrush(_itemBackgroundColor);
                g.FillRectangle(backgroundBrush, itemRect);
                backgroundBrush.Dispose();
            }
            if (OnDrawItem != null)
                OnDrawItem(g, bindingObj, itemRect, textFont, textBrush);
            if (ItemBorder)
            {
                Pen borderPen = new Pen(_borderColor, _borderWidth);
                g.DrawRectangle(borderPen, itemRect);
            }
            // Check style puts the image 10 pixels in from the top-right corner. Other styles
            // place it 2 pixels from the right edge, centred vertically.
            if (checkOrNexImage != null)
                if (ItemStyle == ListItemStyle.Check)
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, checkOrNexImage, new Rectangle(itemRect.Right - checkOrNexImage.Width - 10, itemRect.Top + 10,
                        checkOrNexImage.Width, checkOrNexImage.Height), Alignment.MiddleCenter);
                }
                else
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, checkOrNexImage, new Rectangle(itemRect.Right - 2 - checkOrNexImage.Width, itemRect.Top + (itemRect.Height - checkOrNexImage.Height) / 2,
                        checkOrNexImage.Width, checkOrNexImage.Height), Alignment.MiddleCenter);
                }

            // SelectedIndex counts within the page, so the absolute index is converted back. On
            // page 1 with 12 per page, item 14 is outlined when SelectedIndex is 2.
            if (Selected && SelectedIndex == (itemIndex - CurrentPageIndex * ItemsPerPage))
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height), 24, 24);
            }
        }
        /// <summary>
        /// Same as DrawItem without the background. It serves DrawActiveItem, which fills the
        /// pressed or normal background itself before calling this.
        /// </summary>
        protected virtual void DrawItemContent(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Image checkOrNexImage = null;
            if (_checkedItems.ContainsKey(itemIndex))
                checkOrNexImage = _checkedImage;
            else
                checkOrNexImage = _image;

            if (OnDrawItem != null)
                OnDrawItem(g, bindingObj, itemRect, textFont, textBrush);
            if (ItemBorder)
            {
                Pen borderPen = new Pen(_borderColor, _borderWidth);
                g.DrawRectangle(borderPen, itemRect);
            }
            if (checkOrNexImage != null)
                if (ItemStyle == ListItemStyle.Check)
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, checkOrNexImage, new Rectangle(itemRect.Right - checkOrNexImage.Width - 10, itemRect.Top + 10,
                        checkOrNexImage.Width, checkOrNexImage.Height), Alignment.MiddleCenter);
                }
                else
                {
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, checkOrNexImage, new Rectangle(itemRect.Right - 2 - checkOrNexImage.Width, itemRect.Top + (itemRect.Height - checkOrNexImage.Height) / 2,
                        checkOrNexImage.Width, checkOrNexImage.Height), Alignment.MiddleCenter);
                }
            if (Selected && SelectedIndex == (itemIndex - CurrentPageIndex * ItemsPerPage))
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr, new Rectangle(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height), 24, 24);
            }
        }
        /// <summary>
        /// Redraws one cell in its pressed (active) or normal look without rebuilding the page. The
        /// cell is drawn at (0,0) on a cell-sized bitmap and then copied to the control. Its
        /// position has no transition band because it targets the screen directly.
        /// </summary>
        protected virtual void DrawActiveItem(int itemIndexInPage, TValue bindObj, bool active)
        {
            Graphics g = this.CreateGraphics();
            Bitmap activeBmp = new Bitmap(ItemWidth, ItemHeight);
            Graphics ag = Graphics.FromImage(activeBmp);
            Color activeColor;
            Rectangle itemRect = new Rectangle(0, 0, ItemWidth, ItemHeight);
            if (IsRoundItem)
            {
                ag.Clear(this.BackColor);
                activeColor = active ? RoundItemButtonActivedBackColor : RoundItemButtonBackColor;
                Native.RoundRect(ag, DashStyle.Solid, 1, activeColor, activeColor, itemRect, RoundDiameter, RoundDiameter);
            }
            else
            {
                // Flat cells show the active colour only when IsAllowClick is set; rounded cells
                // show it whenever active is true.
                activeColor = (active && IsAllowClick) ? _itemActiveBackgroundColor : _itemBackgroundColor;
                ag.Clear(activeColor);
            }
            // Passing the absolute index keeps the check image in step with _checkedItems.
            DrawItemContent(ag, CurrentPageIndex * ItemsPerPage + itemIndexInPage, bindObj, itemRect, _textFont, _textBrush);
            int left = LeftMargin + itemIndexInPage % ColumnCount * (ItemWidth + HorizonGap);
            int top = TopMargin + itemIndexInPage / ColumnCount * (ItemHeight + VerticalGap);
            g.DrawImage(activeBmp, left, top);
            activeBmp.Dispose();
            ag.Dispose();
            g.Dispose();
            activeBmp = null; ag = null; g = null;
        }
        /// <summary>
        /// Left empty so the base class erases nothing; DrawPage and OnPaint clear and paint the
        /// whole area themselves.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        /// <summary>
        /// A font listed in the theme's StaticFontList is shared, so only a font this control owns
        /// is disposed. The brush is always disposed before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_textFont != null && !ThemesManager.Theme.StaticFontList.Contains(_textFont))
            {
                _textFont.Dispose(); _textFont = null;
            }
            if (_textBrush != null)
            {
                _textBrush.Dispose(); _textBrush = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Where no gesture engine sends the select gesture, the tap (the press released over the
        /// grid) completes the press the way the select gesture does.
        /// </summary>
        protected override void OnTap(EventArgs e)
        {
            base.OnTap(e);
            GestureEventArgs tap = e as GestureEventArgs;
            // OnLButtonUp calls OnItemClicked without a null check, so the release is forwarded
            // only when a handler exists. With no pressed item there is nothing to complete.
            if (tap != null && !Locked && _selectedItemBindObj != null && OnItemClicked != null)
                OnLButtonUp(new Point(tap.X, tap.Y));
        }
        protected override IntPtr WndProc(IntPtr hWnd, SelreFen.OS.WM msg, IntPtr wParam, IntPtr lParam)
        {
            // A handled press or gesture returns zero instead of going to the base. While Locked,
            // Utils.IsClickEventHandled decides whether the message is swallowed. A double click
            // is treated as another press.
            bool handled = false;
            switch (msg)
            {
                
                case SelreFen.OS.WM.LBUTTONDOWN:
                case SelreFen.OS.WM.LBUTTONDBLCLK:
                    if (Locked)
                    {
                        handled = Utils.IsClickEventHandled(Locked);
                    }
                    else
                    {
                        handled = OnLButtonDown(SelreFen.OS.Native.LParamToPoint((int)lParam));
                    }
                    break;
                case SelreFen.OS.WM.GESTURE:
                    if (Locked)
                    {
                        handled = Utils.IsClickEventHandled(Locked);
                    }
                    else
                    {
                        handled = OnGesture(lParam);
                    }
                    break;
                // Releases go on to the base handler; the click is completed from OnTap or a
                // select gesture instead.
                case SelreFen.OS.WM.LBUTTONUP:
                    break;

                default:
                    break;
            }
            if (handled) return IntPtr.Zero;
            return base.WndProc(hWnd, msg, wParam, lParam);
        }
        /// <summary>
        /// Hit-tests the point against each cell of the layout in client coordinates. Points in
        /// margins or gaps miss and return false, so the message goes on to the base. A hit on an
        /// empty cell still returns true but records no item. A hit on a filled cell records its
        /// position and item and draws it pressed until the release.
        /// </summary>
        protected virtual bool OnLButtonDown(Point pt)
        {
            int itemIndex = -1;
            for (int i = 0; i < ItemsPerPage; i++)
            {
                int left = LeftMargin + i % ColumnCount * (ItemWidth + HorizonGap);
                int top = TopMargin + i / ColumnCount * (ItemHeight + VerticalGap);
                Rectangle itemRect = new Rectangle(left, top, ItemWidth, ItemHeight);
                if (itemRect.Contains(pt))
                {
                    itemIndex = i;
                    break;
                }
            }
            if (itemIndex >= 0 && itemIndex < ItemsPerPage)
            {
                if (GetPageData != null)
                {
                    _selectedIndexInPage = itemIndex;
                    List<TValue> itemsValue = GetPageData(CurrentPageIndex);
                    if (itemsValue != null && _selectedIndexInPage >= 0 && _selectedIndexInPage < itemsValue.Count)
                    {
                        _IsListItemDown = true;
                        _selectedItemBindObj = itemsValue[_selectedIndexInPage];
                        DrawActiveItem(_selectedIndexInPage, _selectedItemBindObj, true);
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Completes a press. It hit-tests the release point and acts only when it falls on the
        /// cell that was pressed, so sliding off the cell cancels the click. Either way the page is
        /// redrawn and the press state cleared, which restores the pressed cell's normal look.
        /// </summary>
        private bool OnLButtonUp(Point pt)
        {
            if (_IsListItemDown && _selectedItemBindObj != null)
            {
                int itemIndex = -1;

                for (int i = 0; i < ItemsPerPage; i++)
                {
                    int left = LeftMargin + i % ColumnCount * (ItemWidth + HorizonGap);
                    int top = TopMargin + i / ColumnCount * (ItemHeight + VerticalGap);
                    Rectangle itemRect = new Rectangle(left, top, ItemWidth, ItemHeight);
                    if (itemRect.Contains(pt))
                    {
                        itemIndex = i;
                        break;
                    }
                }
                if (itemIndex == _selectedIndexInPage)
                {
                    Utils.TouchingSound();
                    if (ItemStyle == ListItemStyle.Check)
                    {
                        bool canCheck = true;
                        // In Check style, OnCheckChanging may veto the toggle, for checking and
                        // unchecking alike. It receives the item and the current checked values,
                        // converted back through GetCheckedValue.
                        if (OnCheckChanging != null)
                        {
                            List<TValue> list = new List<TValue>();
                            foreach (TCheckedValue item in _checkedItems.Values)
                            {
                                list.Add(GetCheckedValue(item));
                            }
                            canCheck = OnCheckChanging(_selectedItemBindObj, list);
                        }
                        if (canCheck)
                        {
                            // Toggles by absolute index: a present key is unchecked and an absent
                            // one is checked.
                            int index = CurrentPageIndex * ItemsPerPage + _selectedIndexInPage;
                            if (!_checkedItems.ContainsKey(index))
                                _checkedItems[index] = GetCheckedDictionaryValue(_selectedItemBindObj);
                            else
                                _checkedItems.Remove(index);
                        }
                    }
                    else if (ItemStyle == ListItemStyle.Radio)
                    {
                        int index = CurrentPageIndex * ItemsPerPage + _selectedIndexInPage;
                        // Radio style keeps at most one entry. The dictionary is cleared before
                        // the new key is stored, so checks on other pages are removed too.
                        _checkedItems.Clear();
                        _checkedItems[index] = GetCheckedDictionaryValue(_selectedItemBindObj);
                    }
                    // The click fires after the state change, so the handler sees the updated
                    // checks.
                    OnItemClicked(_selectedItemBindObj);
                }
                _IsListItemDown = false;
                UpdatePage();
                _selectedIndexInPage = -1;
                _selectedItemBindObj = default(TValue);
                return true;
            }
            else
            {
                _selectedIndexInPage = -1;
                _selectedItemBindObj = default(TValue);
                return false;
            }
        }
        /// <summary>
        /// Checks or unchecks one absolute index directly, with no OnCheckChanging call and no
        /// redraw. Checking leaves an existing stored value in place instead of replacing it.
        /// </summary>
        public void SetItemChecked(int index, TCheckedValue vALUE, bool check)
        {
            if (check)
            {
                if (!_checkedItems.ContainsKey(index))
                    _checkedItems[index] = vALUE;
            }
            else
            {
                if (_checkedItems.ContainsKey(index))
                    _checkedItems.Remove(index);
            }
        }
        /// <summary>
        /// BEGIN records the start point and re-enables turning. A PAN or a fast SCROLL turns at
        /// most one page per gesture, and END redraws the current page if no turn happened. Hold
        /// and select gestures act as a press plus a release. Unknown IDs return false, so WndProc
        /// passes them on.
        /// </summary>
        private bool OnGesture(IntPtr lParam)
        {
            bool handled = true;
            GESTUREINFO gi = new GESTUREINFO();
            // cbSize must be filled in before GetGestureInfo reads the structure.
            gi.cbSize = Marshal.SizeOf(gi);

            Native.GetGestureInfo(lParam, ref gi);

            switch (gi.dwID)
            {
                case Native.GID_BEGIN:
                    // _IsPageTurning starts true, so pans and scrolls are ignored until a gesture
                    // has begun.
                    _IsPageTurning = false;
                    _PanStartPt = gi.ptsLocation;
                    break;
                case Native.GID_END:
                    // A gesture that ended without turning a page just redraws the current one.
                    if (!_IsPageTurning)
                    {
                        _IsPageTurning = true;
                        UpdateCurrentPage();
                    }
                    break;
                case Native.GID_PAN:
                    if (!_IsPageTurning)
                    {
                        bool changePage = false;

                        // Measures horizontal travel since BEGIN; once it exceeds the band width
                        // the page turns, and after the clamp only its sign is used. Example with
                        // band 150: start X 200 and current X 360 give 160, so the finger moved
                        // right and the previous page is shown.
                        int deltaX = gi.ptsLocation.X - _PanStartPt.X;

                        if (Math.Abs(deltaX) > _TransitionAreaWidth)
                        {
                            changePage = true;
                            deltaX = deltaX > 0 ? _TransitionAreaWidth : -_TransitionAreaWidth;
                        }
                        if (changePage)
                        {
                            // _IsPageTurning takes UpdatePage's result, so a turn refused at the
                            // first or last page lets later pan events in the same gesture try
                            // again.
                            if (deltaX > 0)
                                _IsPageTurning = UpdatePage(CurrentPageIndex - 1, false);
                            else
                                _IsPageTurning = UpdatePage(CurrentPageIndex + 1, true); 

                            _selectedIndexInPage = -1;
                            _selectedItemBindObj = default(TValue);
                        }
                    }
                    break;
                case Native.GID_SCROLL:
                    if (!_IsPageTurning)
                    {
                        // Scroll gestures turn pages only above a velocity of 100. A Left scroll
                        // goes back and a Right scroll goes forward, both through SetCurrentPage.
                        // Other directions turn nothing but still clear the pressed cell.
                        GID_SCROLL_DIR dir = Native.GetGIDScrollDirection(gi.ullArguments);
                        int vel = Native.GetGIDScrollVelocity(gi.ullArguments);
                        if (vel > 100)
                        {
                            if (dir == GID_SCROLL_DIR.Left)
                                _IsPageTurning = SetCurrentPage(CurrentPageIndex - 1);
                            else if (dir == GID_SCROLL_DIR.Right)
                                _IsPageTurning = SetCurrentPage(CurrentPageIndex + 1);
                            _selectedIndexInPage = -1;
                            _selectedItemBindObj = default(TValue);
                        }
                    }
                    break;
                case GestureHold:
                case GestureSelect:
                case GestureDoubleSelect:

                    // Gesture locations are in screen coordinates, so they are converted to client
                    // coordinates before the hit test. A press is simulated only when none is
                    // pending, and the release follows at once if a click handler exists, giving a
                    // full click from one gesture.
                    Point pt;
                    if (!_IsListItemDown || _selectedItemBindObj == null)
                    {
                        pt = base.PointToClient(new System.Drawing.Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));

                        OnLButtonDown(pt);
                    }
                    if (_IsListItemDown && _selectedItemBindObj != null && OnItemClicked != null)
                    {
                        pt = base.PointToClient(new System.Drawing.Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
                        OnLButtonUp(pt);
                    }
                    break;
                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        


        /// <summary>
        /// The host assigns these delegates directly. GetPageData supplies the items for a page,
        /// position 0 first. OnDrawItem draws a cell's content and OnItemClicked receives a clicked
        /// item. OnPageIndexChanged gets the current index and page count, and OnCheckChanging
        /// returns false to block a toggle.
        /// </summary>
        public delegate void OnPageIndexChangedHandler(int currentPageIndex, int Count);
        public delegate List<TValue> GetPageDataHandler(int pageIndex);
        public delegate void OnItemClickedHandler(TValue bindingObj);
        public delegate void OnDrawItemHandler(Graphics g, TValue obj, Rectangle itemRect, Font textFont, Brush textBrush);
        public delegate bool OnCheckChangingHandler(TValue sender, List<TValue> checkdList);
        public OnDrawItemHandler OnDrawItem = null;
        public OnItemClickedHandler OnItemClicked = null;
        public GetPageDataHandler GetPageData = null;
        public OnPageIndexChangedHandler OnPageIndexChanged = null;
        public OnCheckChangingHandler OnCheckChanging = null;
        /// <summary>
        /// Owned by the control and released in Dispose, unless the font is one of the theme's
        /// shared fonts.
        /// </summary>
        protected Font _textFont = new System.Drawing.Font("Lucida Sans Unicode", 12, FontStyle.Regular);
        protected Brush _textBrush = new SolidBrush(ThemesManager.Theme.InfoTextClr);
        protected Color _borderColor = ThemesManager.Theme.LightLineClr;
        protected int _borderWidth = 1;
        /// <summary>
        /// Width of each hidden band on either side of the page bitmap, and also the pan distance
        /// that turns a page.
        /// </summary>
        protected int _TransitionAreaWidth = 150;
        protected Image _leftImage = ImagesManager.Control.Flip_Left;
        protected Image _rightImage = ImagesManager.Control.Flip_Right;
        /// <summary>
        /// Images for unchecked and checked cells; the ItemStyle setter replaces both.
        /// </summary>
        public Image _image = null;
        public Image _checkedImage = ImagesManager.Control.Checked;
        /// <summary>
        /// Keyed by absolute item index (page times ItemsPerPage plus position), so checks persist
        /// across page turns. Choosing Check style replaces it with a new dictionary.
        /// </summary>
        protected Dictionary<int, TCheckedValue> _checkedItems = new Dictionary<int, TCheckedValue>(0);
       
        /// <summary>
        /// Margins and gaps set both the cell size (ItemWidth, ItemHeight) and the cell positions,
        /// and changes take effect at the next redraw.
        /// </summary>
        private int _topMargin = 6;
        public int TopMargin
        {
            get
            {
                return _topMargin;
            }
            set
            {
                _topMargin = value;
            }
        }
        private int _bottomMargin = 6;
        public int BottomMargin
        {
            get
            {
                return _bottomMargin;
            }
            set
            {
                _bottomMargin = value;
            }
        }
        private int _leftMargin = 15;
        public int LeftMargin
        {
            get
            {
                return _leftMargin;
            }
            set
            {
                _leftMargin = value;
            }
        }
        private int _rightMargin = 15;
        public int RightMargin
        {
            get
            {
                return _rightMargin;
            }
            set
            {
                _rightMargin = value;
            }
        }
        private int _horizonGap = 10;
        public int HorizonGap
        {
            get
            {
                return _horizonGap;
            }
            set
            {
                _horizonGap = value;
            }
        }
        private int _verticalGap = 6;
        public int VerticalGap
        {
            get
            {
                return _verticalGap;
            }
            set
            {
                _verticalGap = value;
            }
        }
        /// <summary>
        /// RowCount and ColumnCount define ItemsPerPage. TotalPageCount is recomputed only when
        /// TotalItemCount changes, so set the layout before the item count. Neither may be zero,
        /// because the cell sizes divide by them.
        /// </summary>
        private int _rowCount = 4;
        public int RowCount
        {
            get
            {
                return _rowCount;
            }
            set
            {
                _rowCount = value;
            }
        }
        private int _columnCount = 3;
        public int ColumnCount
        {
            get
            {
                return _columnCount;
            }
            set
            {
                _columnCount = value;
            }
        }
        public bool ItemBorder
        {
            get
            {
                return _itemBorder;
            }
            set
            {
                _itemBorder = value;
            }
        }
        public int ItemHeight
        {
            get
            {
                // Cell height is what remains after margins and gaps, split across the rows with
                // integer division. Example: Height 300, margins 6 and 6, gap 6 and 4 rows give
                // (300 - 12 - 18) / 4 = 67, leaving 2 pixels unused.
                return (base.Height - TopMargin - BottomMargin - VerticalGap * (RowCount - 1)) / RowCount;
            }
        }
        public virtual int ItemWidth
        {
            get
            {
                // Example: Width 480, margins 15 and 15, gap 10 and 3 columns give (480 - 30 - 20)
                // / 3 = 143. Subclasses may override this width.
                return (base.Width - LeftMargin - RightMargin - HorizonGap * (ColumnCount - 1)) / ColumnCount;
            }
        }
        public int ItemsPerPage
        {
            get
            {
                return RowCount * ColumnCount;
            }
        }
        private int _totalItemCount = 0;
        public int TotalItemCount
        {
            get
            {
                return _totalItemCount;
            }
            set
            {
                // Negative or unchanged counts are ignored. The page count uses ceiling division:
                // 25 items at 12 per page give (25 + 11) / 12 = 3 pages. 0 items give 0, which the
                // TotalPageCount setter raises to 1.
                if (_totalItemCount != value && value >= 0)
                {
                    _totalItemCount = value;
                    TotalPageCount = (_totalItemCount + ItemsPerPage - 1) / ItemsPerPage;
                }
            }
        }
        private int _totalPageCount = 1;
        public int TotalPageCount
        {
            get
            {
                return _totalPageCount;
            }
            private set
            {
                if (_totalPageCount != value)
                {
                    // Keeps at least one page, pulls the current index back onto the last page if
                    // it now lies beyond it, and reports the change through OnPageIndexChanged.
                    // The backing field is written directly, so the CurrentPageIndex setter's
                    // event does not fire as well.
                    _totalPageCount = (value <= 0) ? 1 : value;
                    if (_currentPageIndex >= _totalPageCount)
                        _currentPageIndex = _totalPageCount - 1;
                    if (OnPageIndexChanged != null)
                        OnPageIndexChanged(_currentPageIndex, _totalPageCount);
                }
            }
        }
        private int _currentPageIndex = 0;
        public int CurrentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
            set
            {
                // Accepts a different index that is not beyond the last page, or 0; larger values
                // are ignored without notice. Only an accepted change raises OnPageIndexChanged.
                if (_currentPageIndex != value && (value <= TotalPageCount - 1 || value == 0))
                {
                    _currentPageIndex = value;
                    if (OnPageIndexChanged != null)
                        OnPageIndexChanged(_currentPageIndex, (_totalPageCount == 0) ? 1 : _totalPageCount);
                }
            }
        }
        private Color _itemBackgroundColor = ThemesManager.Theme.PageGridItemBackClr;
        public Color ItemBackgroundColor
        {
            get
            {
                return _itemBackgroundColor;
            }
            set
            {
                _itemBackgroundColor = value;
            }
        }
        private Color _itemActiveBackgroundColor = ThemesManager.Theme.PageGridItemActiveBackClr;
        public Color ItemActiveBackgroundColor
        {
            get
            {
                return _itemActiveBackgroundColor;
            }
            set
            {
                _itemActiveBackgroundColor = value;
            }
        }
        /// <summary>
        /// Affects only the pressed colour of flat cells in DrawActiveItem; clicks are processed
        /// either way.
        /// </summary>
        private bool _isAllowClick = false;
        public bool IsAllowClick
        {
            get
            {
                return _isAllowClick;
            }
            set
            {
                _isAllowClick = value;
            }
        }
        private ListItemStyle _itemStyle = ListItemStyle.None;
        public virtual ListItemStyle ItemStyle
        {
            get
            {
                return _itemStyle;
            }
            set
            {
                // Any style change empties _checkedItems, and Check also starts a new dictionary
                // sized to the current item count. Each style picks its images: Next uses one
                // arrow for both states, Radio and Check have unchecked and checked images, and
                // other styles draw none. No redraw happens here.
                if (_itemStyle != value)
                {
                    if (_checkedItems != null) _checkedItems.Clear();
                    _itemStyle = value;
                    if (_itemStyle == ListItemStyle.Next)
                    {
                        _image = ImagesManager.General.DetailArrow;
                        _checkedImage = _image;
                    }
                    else if (_itemStyle == ListItemStyle.Radio)
                    {
                        _image = ImagesManager.Control.Radio_UnChecked;
                        _checkedImage = ImagesManager.Control.Radio_Checked;
                    }
                    else if (_itemStyle == ListItemStyle.Check)
                    {
                        _checkedItems = new Dictionary<int, TCheckedValue>(_totalItemCount);
                        _image = ImagesManager.Control.UnCheck;
                        _checkedImage = ImagesManager.Control.Checked;
                    }
                    else
                    {
                        _image = null;
                        _checkedImage = null;
                    }
                }
            }
        }
        private bool _IsRoundItem = false;
        /// <summary>
        /// 是否为圆角矩形
        /// </summary>
        public bool IsRoundItem
        {
            get { return _IsRoundItem; }
            set
            {
                // Changing any round-item setting repaints at once through Refresh.
                if (_IsRoundItem != value)
                {
                    _IsRoundItem = value;
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// Returning false keeps the designer from writing this property into generated code; the
        /// same pattern follows for the other round-item properties.
        /// </summary>
        private bool ShouldSerializeIsRoundItem() { return false; }
        private int _RoundDiameter = ThemesManager.Theme.Button_Round_Diameter;
        /// <summary>
        /// 圆角矩形椭圆的直径值
        /// </summary>
        public int RoundDiameter
        {
            get { return _RoundDiameter; }
            set
            {
                if (_RoundDiameter != value)
                {
                    _RoundDiameter = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeRoundDiameter() { return false; }
        private Color _RoundItemBackColor = ThemesManager.Theme.BackColor;
        /// <summary>
        /// 圆角矩形常态下的背景色
        /// </summary>
        public Color RoundItemBackColor
        {
            get { return _RoundItemBackColor; }
            set
            {
                if (_RoundItemBackColor != value)
                {
                    _RoundItemBackColor = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeRoundItemBackColor() { return false; }
        private Color _RoundItemButtonBackColor = ThemesManager.Theme.PageGridItemBackClr;
        /// <summary>
        /// 圆角矩形Item常态下背景色
        /// </summary>
        public Color RoundItemButtonBackColor
        {
            get { return _RoundItemButtonBackColor; }
            set
            {
                if (_RoundItemButtonBackColor != value)
                {
                    _RoundItemButtonBackColor = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeRoundItemButtonBackColor() { return false; }
        private Color _RoundItemButtonActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
        /// <summary>
        /// 圆角矩形Item激活时的背景色
        /// </summary>
        public Color RoundItemButtonActivedBackColor
        {
            get { return _RoundItemButtonActivedBackColor; }
            set
            {
                if (_RoundItemButtonActivedBackColor != value)
                {
                    _RoundItemButtonActivedBackColor = value;
                    this.Refresh();
                }
            }
        }
        private bool ShouldSerializeRoundItemButtonActivedBackColor() { return false; }
        /// <summary>
        /// Press state shared by OnLButtonDown, OnLButtonUp, OnGesture and the Enter key: whether a
        /// cell is held, its item, and its position in the page (-1 for none).
        /// </summary>
        protected bool _IsListItemDown = false;
        protected TValue _selectedItemBindObj = default(TValue);
        protected int _selectedIndexInPage = -1;
        /// <summary>
        /// Start point of the current gesture, used to measure pans, and whether a page has already
        /// turned during it.
        /// </summary>
        private POINTS _PanStartPt = new POINTS();
        private bool _IsPageTurning = true;
        private int _selectedIndex = 0;
        /// <summary>
        /// Keyboard highlight, as a position within the current page; DrawItem outlines it while
        /// Selected is true.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            private set { _selectedIndex = value;}
        }
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                // Gaining or losing selection restarts the highlight at the first cell.
                if (base.Selected != value)
                {
                    SelectedIndex = 0;
                    base.Selected = value;
                }
            }
        }
        /// <summary>
        /// Moves the keyboard highlight within the page, turning pages at its ends, and Enter
        /// clicks the highlighted cell. Keys that change nothing stay unhandled, and the return
        /// value reports e.Handled.
        /// </summary>
        public override bool ProcessKeyUp(XKeyEventArgs e)
        {
            // Items on the current page and beyond. Highlights are kept below this so they land on
            // real items; when it is 0, the number keys set SelectedIndex to -1.
            int count = TotalItemCount - CurrentPageIndex * ItemsPerPage;
            if (count < 0) count = 0;
            switch (e.KeyCode)
            {
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    e.Handled = true;
                    // Keys.D1 is 49, so digits 1 to 9 map to positions 0 to 8; D0, Add and Decimal
                    // below pick positions 10, 9 and 11. Out-of-range picks clamp: with 12 per
                    // page and 5 items left, key 9 gives 8, which is clamped to 4.
                    SelectedIndex = (int)e.KeyCode - 48 - 1;
                    if (SelectedIndex >= ItemsPerPage) SelectedIndex = ItemsPerPage - 1;
                    if (SelectedIndex < 0 || SelectedIndex >= count) SelectedIndex = count - 1;
                    this.Refresh();
                    break;
                case Keys.D0:
                    e.Handled = true;
                    SelectedIndex = 10;
                    if (SelectedIndex >= ItemsPerPage) SelectedIndex = ItemsPerPage - 1;
                    if (SelectedIndex < 0 || SelectedIndex >= count) SelectedIndex = count - 1;
                    this.Refresh();
                    break;
                case Keys.Decimal:
                    e.Handled = true;
                    SelectedIndex = 11;
                    if (SelectedIndex >= ItemsPerPage) SelectedIndex = ItemsPerPage - 1;
                    if (SelectedIndex < 0 || SelectedIndex >= count) SelectedIndex = count - 1;
                    this.Refresh();
                    break;
                case Keys.Add:
                    e.Handled = true;
                    SelectedIndex = 9;
                    if (SelectedIndex >= ItemsPerPage) SelectedIndex = ItemsPerPage - 1;
                    if (SelectedIndex < 0 || SelectedIndex >= count) SelectedIndex = count - 1;
                    this.Refresh();
                    break;
                case Keys.Up:
                    // Up and Down move one row. Leaving the page or the items resets the highlight
                    // to 0 and leaves the key unhandled, without a repaint.
                    SelectedIndex -= ColumnCount;
                    if (SelectedIndex >= 0 && SelectedIndex < ItemsPerPage && SelectedIndex < count)
                    {
                        e.Handled = true;
                        this.Refresh();
                    }
                    else
                        SelectedIndex = 0;
                    break;
                case Keys.Down:
                    SelectedIndex += ColumnCount;
                    if (SelectedIndex >= 0 && SelectedIndex < ItemsPerPage && SelectedIndex < count)
                    {
                        e.Handled = true;
                        this.Refresh();
                    }
                    else
                        SelectedIndex = 0;
                    break;
                case Keys.Right:
                    // Right steps one cell, and stepping past the last cell of a full page when
                    // more items follow opens the next page at position 0. Example: 12 per page
                    // and 30 items, on page 0 at position 11 the index becomes 12, which is under
                    // 30, so page 1 opens. Past the last item the highlight returns to 0,
                    // unhandled and without a repaint.
                    SelectedIndex += 1;
                    if (SelectedIndex >= 0 && SelectedIndex < ItemsPerPage && SelectedIndex < count)
                    {
                        e.Handled = true;
                        this.Refresh();
                    }
                    else if (SelectedIndex < count)
                    {
                        e.Handled = true;
                        SelectedIndex = 0;
                        SetCurrentPage(CurrentPageIndex + 1);
                    }
                    else
                        SelectedIndex = 0;
                    break;
                case Keys.Left:
                    // Left steps back. Before the first cell it opens the previous page at
                    // position 0; on the first page it stays at 0, unhandled.
                    SelectedIndex -= 1;
                    if (SelectedIndex >= 0 && SelectedIndex < ItemsPerPage)
                    {
                        e.Handled = true;
                        this.Refresh();
                    }
                    else if (SelectedIndex < 0 && CurrentPageIndex > 0)
                    {
                        e.Handled = true;
                        SelectedIndex = 0;
                        SetCurrentPage(CurrentPageIndex - 1);
                    }
                    else
                        SelectedIndex = 0;
                    break;
                case Keys.Enter:
                    // Enter acts on the highlighted cell like a click, with three differences: it
                    // fires OnItemClicked before toggling the check, skips OnCheckChanging, and
                    // changes nothing in Radio style. Instead of redrawing the page, it draws the
                    // cell pressed and then normal again.
                    if (SelectedIndex >= 0 && SelectedIndex < ItemsPerPage)
                    {
                        e.Handled = true;
                        bool picked = false;
                        if (GetPageData != null)
                        {
                            _selectedIndexInPage = SelectedIndex;
                            List<TValue> itemsValue = GetPageData(CurrentPageIndex);
                            if (itemsValue != null && _selectedIndexInPage >= 0 && _selectedIndexInPage < itemsValue.Count)
                            {
                                Utils.TouchingSound();
                                _selectedItemBindObj = itemsValue[_selectedIndexInPage];
                                picked = true;
                                DrawActiveItem(_selectedIndexInPage, _selectedItemBindObj, true);
                            }
                        }
                        // Also guards against a cell without data: nothing is clicked.
                        if (picked)
                        {
                            if (OnItemClicked != null)
                                OnItemClicked(_selectedItemBindObj);
                            if (ItemStyle == ListItemStyle.Check)
                            {
                                // The same absolute-index toggle as the pointer path.
                                int index = CurrentPageIndex * ItemsPerPage + _selectedIndexInPage;
                                if (!_checkedItems.ContainsKey(index))
                                    _checkedItems[index] = GetCheckedDictionaryValue(_selectedItemBindObj);
                                else
                                    _checkedItems.Remove(index);
                            }
                            DrawActiveItem(_selectedIndexInPage, _selectedItemBindObj, false);
                            _selectedIndexInPage = -1;
                            _selectedItemBindObj = default(TValue);
                        }
                    }
                    break;
                default:
                    break;
            }
            return e.Handled;
        }
    }
}

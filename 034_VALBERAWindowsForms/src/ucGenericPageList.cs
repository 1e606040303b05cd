/*
 * Shows a paged list of TValue rows drawn by the owner. GetPageData is called for a page index on
 * every paint, key press, click and page change, and OnDrawItem draws each row's content.
 * TotalItemCount and RowsPerPage determine TotalPageCount, and CurrentPageIndex is kept within it;
 * both raise OnPageIndexChanged. Mouse, gesture and Enter-key input highlight a row, raise
 * OnItemClicked and, in Check style, toggle an entry in checkedItems. checkedItems is keyed by the
 * item's absolute index and holds values produced by GetCheckedDictionaryValue. Each page is drawn
 * into an off-screen bitmap before being copied to the screen. A pressed row is redrawn alone
 * through DrawActiveItem.
 */
using SelreFen.OS;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VALBERA.Resources;

namespace VALBERA.Windows.Forms
{
    public class ucGenericPageList<TValue, TCheckedValue> : ucUserControl
    {
        #region Static

        /// <summary>
        /// Shared StringFormats. The language gives each closed generic type its own set, created
        /// once in the static constructor.
        /// </summary>
        public static readonly StringFormat MiddleLeftFormat;
        public static readonly StringFormat MiddleRightFormat;
        public static readonly StringFormat MiddleCenterFormat;

        static ucGenericPageList()
        {
            ucGenericPageList<TValue, TCheckedValue>.MiddleLeftFormat = new StringFormat();
            ucGenericPageList<TValue, TCheckedValue>.MiddleRightFormat = new StringFormat();
            ucGenericPageList<TValue, TCheckedValue>.MiddleCenterFormat = new StringFormat();

            ucGenericPageList<TValue, TCheckedValue>.MiddleLeftFormat.Alignment = StringAlignment.Near;
            ucGenericPageList<TValue, TCheckedValue>.MiddleLeftFormat.LineAlignment = StringAlignment.Center;

            ucGenericPageList<TValue, TCheckedValue>.MiddleRightFormat.Alignment = StringAlignment.Far;
            ucGenericPageList<TValue, TCheckedValue>.MiddleRightFormat.LineAlignment = StringAlignment.Center;

            ucGenericPageList<TValue, TCheckedValue>.MiddleCenterFormat.Alignment = StringAlignment.Center;
            ucGenericPageList<TValue, TCheckedValue>.MiddleCenterFormat.LineAlignment = StringAlignment.Center;
        }

        #endregion

        public ucGenericPageList()
        {
            
            // The background comes from the current theme when the control is created.
            this.BackColor = Resources.ThemesManager.Theme.PageGridBackClr;
        }

        #region Delegates

        /// <summary>
        /// Returns the items of one page. The list's first element is drawn in the page's first
        /// row.
        /// </summary>
        public delegate List<TValue> GetDataHandler(int pageIndex);
        /// <summary>
        /// Receives the row area already narrowed to leave room for the row image on the right.
        /// </summary>
        public delegate void OnDrawItemHandler(Graphics g, TValue obj, Rectangle itemRect,
            Font textFont, Font secondtextFont, Brush textBrush);
        public delegate void OnItemClickedHandler(TValue bindObj);
        public delegate void OnPageIndexChangedHandler(int currentPageIndex, int Count);
        #endregion

        #region Event

        /// <summary>
        /// These are plain public delegate fields, so assigning one replaces any handler set before
        /// it.
        /// </summary>
        public OnPageIndexChangedHandler OnPageIndexChanged = null;
        public GetDataHandler GetPageData = null;
        public OnItemClickedHandler OnItemClicked = null;
        public OnDrawItemHandler OnDrawItem = null;

        #endregion

        #region Properties

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Fonts listed in the theme's StaticFontList are shared and are left
                    // undisposed. Only this control's own fonts are disposed.
                    if (_TextFont != null && !(ThemesManager.Theme.StaticFontList.Contains(_TextFont)))
                    {                        
                        _TextFont.Dispose();
                        _TextFont = null;
                    }

                    if (_SecondTextFont != null && !(ThemesManager.Theme.StaticFontList.Contains(_SecondTextFont)))
                    {
                        _SecondTextFont.Dispose();
                        _SecondTextFont = null;
                    }

                    if (_TextBrush != null)
                    {
                        _TextBrush.Dispose();
                        _TextBrush = null;
                    }

                    _Image = null;
                    _CheckedImage = null;

                    _SelectedItemBindObj = default(TValue);

                    if (checkedItems != null)
                    {
                        checkedItems.Clear();
                    }
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }


        /// <summary>
        /// Set only in OnResize: the control width minus the left margin and 2 pixels.
        /// </summary>
        public int RowWidth
        {
            get
            {
                return _RowWidth;
            }
        }

        private int _RowWidth;
        private int _RowHeight = 55;
        public int RowHeight
        {
            get
            {
                return _RowHeight;
            }
            set
            {
                _RowHeight = value;
            }
        }

        private int _RowsPerPage = 7;
        public int RowsPerPage
        {
            get
            {
                return _RowsPerPage;
            }
            set
            {
                _RowsPerPage = value;
                // Forces PageHeight to be recomputed the next time it is read.
                _bInitPageHight = false;
            }
        }

        private bool _bInitPageHight = false;
        private int _PageHeight = 385;
        public int PageHeight
        {
            get
            {
                // Computed once and cached. The defaults give 55 × 7 = 385.
                if (!_bInitPageHight)
                {
                    _bInitPageHight = true;
                    _PageHeight = _RowHeight * _RowsPerPage;
                }
                return _PageHeight;
            }
        }

        private int _TotalItemCount = 0;
        public int TotalItemCount
        {
            get
            {
                return _TotalItemCount;
            }
            set
            {
                // Negative values and unchanged values are ignored. The page count rounds up: 10
                // items at 7 per page gives (10 + 6) / 7 = 2 pages.
                if (_TotalItemCount != value && value >= 0)
                {
                    _TotalItemCount = value;
                    TotalPageCount = (_TotalItemCount + RowsPerPage - 1) / RowsPerPage;
                }
            }
        }

        private int _TotalPageCount = 1;
        public int TotalPageCount
        {
            get
            {
                return _TotalPageCount;
            }
           private set
            {
                if (_TotalPageCount != value)
                {
                    // A count of 0 or less is stored as 1, so at least one page always exists. The
                    // current page is then pulled back if it now lies past the end.
                    _TotalPageCount = value <= 0 ? 1 : value;
                    if (_CurrentPageIndex >= _TotalPageCount) _CurrentPageIndex = _TotalPageCount - 1;

                    if (OnPageIndexChanged != null) OnPageIndexChanged(_CurrentPageIndex, _TotalPageCount);
                }
            }
        }

        private int _CurrentPageIndex = 0;
        public int CurrentPageIndex
        {
            get
            {
                return _CurrentPageIndex;
            }
            private set
            {
                // A value is accepted only if it is within the last page or is 0, and only a real
                // change raises OnPageIndexChanged.
                if (_CurrentPageIndex != value && (value <= TotalPageCount - 1 || value == 0))
                {
                    _CurrentPageIndex = value;

                    if (OnPageIndexChanged != null) OnPageIndexChanged(_CurrentPageIndex, _TotalPageCount == 0 ? 1 : _TotalPageCount);
                }
            }
        }

        public void SetCurrentPage(int pageIndex)
        {
            // Negative indexes and indexes past the last page are ignored.
            if (pageIndex < 0 || pageIndex >= TotalPageCount && TotalPageCount !=0) return;

            CurrentPageIndex = pageIndex;
            this.UpdatePage(CurrentPageIndex <= 0 ? 0 : CurrentPageIndex);
        }

        public void UpdateCurrentPage()
        {
            // Moves back to the last page if the current page is now beyond it, for example after
            // TotalItemCount shrank, then redraws.
            int nLastPageIndex = TotalPageCount == 0 ? 0 : TotalPageCount - 1;
            if (CurrentPageIndex >= nLastPageIndex) CurrentPageIndex = nLastPageIndex;
            this.UpdatePage(CurrentPageIndex <= 0 ? 0 : CurrentPageIndex);
        }

        public void UpdateFirstPage()
        {
            CurrentPageIndex = 0;

            this.UpdatePage(CurrentPageIndex);
        }

        public void UpdateLastPage()
        {
            CurrentPageIndex = TotalPageCount == 0 ? 0 : TotalPageCount - 1;

            this.UpdatePage(CurrentPageIndex <= 0 ? 0 : CurrentPageIndex);
        }

        private void UpdatePage(int pageIndex)
        {
            if (this.GetPageData != null)
            {
                // Draws CurrentPageIndex with fresh data onto a temporary Graphics from
                // CreateGraphics, outside the normal paint cycle.
                Graphics g = this.CreateGraphics();

                this.DrawPage(g, CurrentPageIndex, this.GetPageData(CurrentPageIndex));
                g.Dispose();
                g = null;
            }
        }

        public void CheckCurrentPageItems(bool isChecked)
        {
            int nLastPageIndex = TotalPageCount == 0 ? 0 : TotalPageCount - 1;
            if (CurrentPageIndex >= nLastPageIndex) CurrentPageIndex = nLastPageIndex;

            if (this.GetPageData != null)
            {
                List<TValue> dataList = this.GetPageData(CurrentPageIndex);

                if (dataList != null && dataList.Count > 0)
                {
                    // Rows are keyed by absolute item index. For example, page 2 with 7 rows per
                    // page starts at key 14.
                    int nStart = CurrentPageIndex * _RowsPerPage;
                    int nCount = dataList.Count;

                    if (isChecked)
                    {
                        for (int i = 0; i < _RowsPerPage && i < nCount; i++)
                        {
                            // Adds or overwrites the entry for each row shown on this page. The
                            // else branch removes the same keys.
                            checkedItems[nStart + i] = GetCheckedDictionaryValue(dataList[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _RowsPerPage && i < nCount; i++)
                        {
                            checkedItems.Remove(nStart + i);
                        }
                    }

                    UpdatePage(_CurrentPageIndex);
                }
            }
        }

        public TCheckedValue[] GetCheckedValues()
        {
            // Values come out in the dictionary's enumeration order, not sorted by item index.
            TCheckedValue[] checkedValues = new TCheckedValue[checkedItems.Count];
            int index = 0;
            foreach (KeyValuePair<int, TCheckedValue> item in checkedItems)            
            {
                checkedValues[index++] = item.Value;
            }

            return checkedValues;
        }

        public void ClearCheckecItems()
        {
            checkedItems.Clear();
        }

        #region set image

        /// <summary>
        /// The default images belong to ListItemStyle.Next: the arrow is used whether or not the
        /// row is checked.
        /// </summary>
        protected Image _Image = ImagesManager.General.DetailArrow;
        protected Image _CheckedImage = ImagesManager.Control.List_Checked;
        #endregion

        private ListItemStyle _ItemStyle = ListItemStyle.Next;

        public virtual ListItemStyle ItemStyle
        {
            get
            {
                return _ItemStyle;
            }
            set
            {
                // Each style change replaces both images. Check style also creates a new, empty
                // checkedItems dictionary sized to the current item count, so earlier checks are
                // discarded.
                if (value != _ItemStyle)
                {
                    _ItemStyle = value;
                    if (_ItemStyle == ListItemStyle.Next)
                    {
                        _Image = ImagesManager.General.DetailArrow;
                        _CheckedImage = _Image;
                    }
                    else if (_ItemStyle == ListItemStyle.Radio)
                    {
                        _Image = ImagesManager.Control.Radio_UnChecked;
                        _CheckedImage = ImagesManager.Control.Radio_Checked;
                    }
                    else if (_ItemStyle == ListItemStyle.Check)
                    {
                        checkedItems = new Dictionary<int, TCheckedValue>(_TotalItemCount);
                        _Image = ImagesManager.Control.List_UnChecked;
                        _CheckedImage = ImagesManager.Control.List_Checked;
                    }
                    else
                    {
                        _Image = null;
                        _CheckedImage = null;
                    }
                }
            }
        }

        private bool _FirstBorder = false;
        public bool FirstBorder
        {
            get
            {
                return _FirstBorder;
            }
            set
            {
                _FirstBorder = value;
            }
        }

        /// <summary>
        /// True between a press that picked a row and the matching release. OnLButtonUp and
        /// OnGesture read it.
        /// </summary>
        private bool _IsListItemDown = false;

        private TValue _SelectedItemBindObj = default(TValue);

        /// <summary>
        /// The row index on the current page that is being pressed, or -1 when no row is pressed.
        /// </summary>
        private int _SelectedRowIndex = -1;
        public int SelectedRowIndex
        {
            get
            {
                return _SelectedRowIndex;
            }
            set
            {
                // Values at or above TotalItemCount are ignored.
                if (value < this.TotalItemCount)
                    _SelectedRowIndex = value;

            }
        }

        protected Font _TextFont = new Font("Lucida Sans Unicode", 16f, FontStyle.Bold);
        protected Font _SecondTextFont = new Font("Lucida Sans Unicode", 13f, FontStyle.Bold);
        protected Brush _TextBrush = new SolidBrush(ThemesManager.Theme.InfoTextClr);

        protected Color _BorderColor = ThemesManager.Theme.LightLineClr;
        private int borderWidth = 2;

        private int _RowLeft = 8;

        /// <summary>
        /// Key is the absolute item index (page × RowsPerPage + row). Value comes from
        /// GetCheckedDictionaryValue.
        /// </summary>
        protected Dictionary<int, TCheckedValue> checkedItems = new Dictionary<int, TCheckedValue>(0);

        /// <summary>
        /// The keyboard-focused row on the current page. DrawItem outlines it while the control is
        /// Selected.
        /// </summary>
        int _selectedIndex = 0;
        public int SelectedIndex
        {
            get
            { return _selectedIndex; }
            private set
            { _selectedIndex = value; }
        }

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                // Changing the selection state moves keyboard focus back to the first row.
                if (this.Selected != value)
                {
                    this.SelectedIndex = 0;
                    base.Selected = value;
                }
            }
        }

        public override bool ProcessKeyUp(XKeyEventArgs e)
        {
            // The number of items from this page to the end of the list. For example, 10 items at
            // 7 per page gives 3 on page 1.
            int nRowCount = TotalItemCount - CurrentPageIndex * RowsPerPage;
            if (nRowCount < 0) nRowCount = 0;

            switch (e.KeyCode)
            {
                case Keys.Up:
                    {
                        SelectedIndex--;
                        // If the focus stays on a visible row, the page is repainted. If it moves
                        // above row 0 and a previous page exists, that page is loaded with focus
                        // on row 0. Otherwise the focus resets to 0 and the key is left unhandled.
                        if (SelectedIndex >= 0 && SelectedIndex < RowsPerPage && SelectedIndex < nRowCount)
                        {
                            e.Handled = true;
                            Refresh();
                        }
                        else if (SelectedIndex < 0 && CurrentPageIndex > 0)
                        {
                            e.Handled = true;
                            SelectedIndex = 0;
                            SetCurrentPage(CurrentPageIndex - 1);
                        }
                        else SelectedIndex = 0;
                    }
                    break;
                case Keys.Down:
                    {
                        SelectedIndex++;

                        // Moving past the last row goes to the next page when more items exist.
                        // With 10 items and 7 per page, Down from row 6 on page 0 opens page 1. On
                        // page 1 (3 rows), Down from row 2 falls back to row 0.
                        if (SelectedIndex >= 0 && SelectedIndex < RowsPerPage && SelectedIndex < nRowCount)
                        {
                            e.Handled = true;
                            Refresh();
                        }
                        else if (SelectedIndex < nRowCount )
                        {
                            e.Handled = true;
                            SelectedIndex = 0;
                            SetCurrentPage(CurrentPageIndex + 1);
                        }
                        else
                            SelectedIndex = 0;
                    }
                    break;
                case Keys.Left:
                    SelectedIndex = 0;
                    break;
                case Keys.Right:
                    SelectedIndex = 0;
                    break;
               case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                    {
                        e.Handled = true;
                        // D1 maps to row 0 and D9 to row 8. The result is clamped to RowsPerPage −
                        // 1 and then to the last filled row, which gives −1 on an empty page.
                        SelectedIndex = ((int)e.KeyCode) - ((int)Keys.D1);

                        if (SelectedIndex >= RowsPerPage)
                            SelectedIndex = RowsPerPage - 1;

                        if (SelectedIndex < 0 || SelectedIndex >= nRowCount)
                            SelectedIndex = nRowCount - 1;

                        Refresh();
                    }
                    break;
                case Keys.Enter:
                    {
                        if (SelectedIndex >= 0 && SelectedIndex < RowsPerPage)
                        {
                            e.Handled = true;
                            bool bRowPicked = false;

                            #region down
                            if (this.GetPageData != null)
                            {
                                // Enter follows the same sequence as a mouse press and release:
                                // highlight the row, raise OnItemClicked, toggle its check, redraw
                                // it normally and clear the selection.
                                _SelectedRowIndex = SelectedIndex;

                                List<TValue> dataList = this.GetPageData(CurrentPageIndex);

                                if (dataList != null &&
                                    _SelectedRowIndex >= 0 && _SelectedRowIndex < dataList.Count)
                                {
                                    Utils.TouchingSound();

                                    _SelectedItemBindObj = dataList[_SelectedRowIndex];
                                    bRowPicked = true;
                                    DrawActiveItem(_SelectedRowIndex, _SelectedItemBindObj, true);
                                }
                            }
                            #endregion

                            #region Up
                            // The click only fires when a row was actually picked above.
                            if (bRowPicked)
                            {
                                if (this.OnItemClicked != null)
                                    OnItemClicked(_SelectedItemBindObj);

                                if (ItemStyle == ListItemStyle.Check)
                                {
                                    // Converts the row on the page to its absolute key. For
                                    // example, page 1, row 2, 7 per page gives 9.
                                    int itemTotalIndex = CurrentPageIndex * RowsPerPage + _SelectedRowIndex;
                                    if (!checkedItems.ContainsKey(itemTotalIndex))
                                        checkedItems[itemTotalIndex] = GetCheckedDictionaryValue(_SelectedItemBindObj);
                                    else
                                        checkedItems.Remove(itemTotalIndex);
                                }

                                DrawActiveItem(_SelectedRowIndex, _SelectedItemBindObj, false);
                                _SelectedRowIndex = -1;
                                _SelectedItemBindObj = default(TValue);
                            }
                            #endregion
                        }
                    }
                    break;
            }

            return e.Handled;
        }

        protected virtual TCheckedValue GetCheckedDictionaryValue(TValue value)
        {
            // The base class returns the default value. A derived class can override this to
            // choose what GetCheckedValues returns for a checked item.
            return default(TCheckedValue);
        }

        #endregion

        protected override IntPtr WndProc(IntPtr hWnd, SelreFen.OS.WM msg, IntPtr wParam, IntPtr lParam)
        {
            bool handled = false;

            switch (msg)
            {
                // A double-click is handled like a press, so the second click of a pair also picks
                // the row.
                case WM.LBUTTONDOWN:
                    handled = this.OnLButtonDown(Native.LParamToPoint((int)lParam));
                    break;
                case WM.LBUTTONDBLCLK:
                    handled = this.OnLButtonDown(Native.LParamToPoint((int)lParam));
                    break;
                case WM.LBUTTONUP:
                    handled = this.OnLButtonUp(Native.LParamToPoint((int)lParam));
                    break;
                case WM.GESTURE:
                    handled = OnGesture(lParam);
                    break;
                default:
                    break;
            }

            // A handled message returns zero without reaching the base WndProc.
            if (handled)
                return IntPtr.Zero;


            return base.WndProc(hWnd, msg, wParam, lParam);
        }

        private bool OnLButtonDown(Point pt)
        {
            // Picks the row by vertical position. For example, y 120 with RowHeight 55 gives row
            // 2.
            int rowIndex = pt.Y / this._RowHeight;

            if (rowIndex >= 0 && rowIndex < _RowsPerPage)
            {
                if (this.GetPageData != null)
                {
                    _SelectedRowIndex = rowIndex;

                    List<TValue> dataList = this.GetPageData(CurrentPageIndex);

                    if (dataList != null &&
                        _SelectedRowIndex >= 0 && _SelectedRowIndex < dataList.Count)
                    {
                        Utils.TouchingSound();

                        _IsListItemDown = true;
                        _SelectedItemBindObj = dataList[_SelectedRowIndex];
                        DrawActiveItem(_SelectedRowIndex, _SelectedItemBindObj, true);
                    }
                }
                // Returns true for any point inside the page's row area, even when that row has no
                // item, so the base WndProc does not see the message.
                return true;
            }
            else
                return false;

        }

        private bool OnLButtonUp(Point pt)
        {
            // Acts only after a press that picked an item. The release point is not checked, so
            // releasing outside the row still completes the click.
            if (_IsListItemDown && _SelectedItemBindObj != null)
            {
                // The sound plays only for styles other than None and Custom.
                if (this.ItemStyle != ListItemStyle.None && this.ItemStyle != ListItemStyle.Custom) Utils.TouchingSound();

                _IsListItemDown = false;


                if (ItemStyle == ListItemStyle.Check)
                {
                    int itemTotalIndex = CurrentPageIndex * _RowsPerPage + _SelectedRowIndex;
                    if (!checkedItems.ContainsKey(itemTotalIndex))
                        checkedItems[itemTotalIndex] = GetCheckedDictionaryValue(_SelectedItemBindObj);
                    else
                        checkedItems.Remove(itemTotalIndex);
                }

                DrawActiveItem(_SelectedRowIndex, _SelectedItemBindObj, false);
                _SelectedRowIndex = -1;
                // Clearing the picked row and item in both branches stops a later release from
                // acting on a stale row.
                _SelectedItemBindObj = default(TValue);

                return true;
            }
            else
            {
                _SelectedRowIndex = -1;
                _SelectedItemBindObj = default(TValue);

                return false;
            }
        }

        private bool OnGesture(IntPtr lParam)
        {
            bool handled = true;

            // Create a structure to populate and retrieve the extra message info.
            GESTUREINFO gi = new GESTUREINFO();

            // cbSize must be filled in before GetGestureInfo is called.
            gi.cbSize = Marshal.SizeOf(gi);

            Native.GetGestureInfo(lParam, ref gi);

            switch (gi.dwID)
            {

                // IDs 1, 2, 4 and 8 are marked handled with no action, so they never reach the
                // base WndProc.
                case 1:
                    break;
                case 2:
                    break;
                case 4:
                    break;
                case 8:
                    break;

                case 9:
                case 10:
                case 11:
                    {
                        // IDs 9, 10 and 11 press the row under the gesture location unless a row
                        // is already pressed. The screen point is converted to client coordinates
                        // first.
                        if (!_IsListItemDown || _SelectedItemBindObj == null)
                        {
                            Point pt = this.PointToClient(new Point((int)gi.ptsLocation.X, (int)gi.ptsLocation.Y));
                            this.OnLButtonDown(pt);
                        }

                        // The click completes only when OnItemClicked is set, and it is raised
                        // before the release path toggles the check and clears the selection.
                        if (_IsListItemDown && _SelectedItemBindObj != null && this.OnItemClicked != null)
                        {
                            this.OnItemClicked(_SelectedItemBindObj);

                            this.OnLButtonUp(Point.Empty);
                        }
                    }
                    break;

                default:
                    // Any other gesture ID returns false and falls through to the base WndProc.
                    handled = false;
                    break;
            }

            return handled;
        }

        protected override void OnResize(EventArgs e)
        {
            // The row width leaves the left margin of 8 and 2 pixels on the right.
            _RowWidth = this.Width - this._RowLeft - 2;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.GetPageData != null)
                this.DrawPage(e.Graphics, this.CurrentPageIndex, this.GetPageData(this.CurrentPageIndex));
            else
                e.Graphics.Clear(this.BackColor);
        }

        /// <summary>
        /// Left empty so the background is not erased separately. DrawPage clears its own
        /// off-screen bitmap and copies it over the whole control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }


        private void DrawPage(Graphics g, int pageIndex, List<TValue> dataList)
        {
            // Nothing is drawn for an out-of-range page or a null list.
            if (pageIndex < 0 || pageIndex >= this.TotalPageCount || dataList == null) return;

            Bitmap backBuff = new Bitmap(this.Width, this.Height);
            Graphics gBuffer = Graphics.FromImage(backBuff);
            gBuffer.Clear(this.BackColor);

            Color tempClr = this.BorderColor;
            Pen borderPen = new Pen(_BorderColor, borderWidth);

            // Limits the rows drawn on the last page. For example, 10 items, page 1, 7 per page
            // gives 3 rows.
            int restCount = this.TotalItemCount - pageIndex * this._RowsPerPage;
            if (restCount < 0) restCount = 0;

            int yStart = 0;
            int rowBottmo = _RowHeight;
            // Half the border width, rounded up: a width of 2 gives 1. Separator lines are drawn
            // this far above each row's bottom edge.
            int borderWidthPixels = (borderWidth + 1) / 2;
            // FirstBorder adds a top line and shifts the first row's content down by the same
            // amount.
            if (this._FirstBorder)
            {
                gBuffer.DrawLine(borderPen, _RowLeft, borderWidthPixels, _RowLeft + this._RowWidth, borderWidthPixels);
                yStart = borderWidthPixels;
            }

            Rectangle arrowRect = Rectangle.Empty;
            Image imageResource = this._Image;

            if (imageResource != null)
                arrowRect = new Rectangle(this._RowLeft + this._RowWidth - 2 - imageResource.Width, (this._RowHeight - imageResource.Height) / 2, imageResource.Width, imageResource.Height);
            else
                arrowRect = new Rectangle(this._RowLeft + this._RowWidth - 12, yStart, 12, 1);

            int startIndex = pageIndex * this._RowsPerPage;

            Rectangle listItemBounds = new Rectangle(this._RowLeft, yStart, this._RowWidth, this._RowHeight - borderWidthPixels);
            // The loop stops at whichever is smallest: the remaining item count, the returned
            // list's length, or RowsPerPage.
            for (int i = 0; i < restCount && i < dataList.Count && i < this.RowsPerPage; i++)
            {
                TValue dataItem = dataList[i];

                this.DrawItem(gBuffer, startIndex + i, dataList[i], listItemBounds, _TextFont, _SecondTextFont, _TextBrush);
                gBuffer.DrawLine(borderPen, _RowLeft, rowBottmo - borderWidthPixels, _RowLeft + this._RowWidth, rowBottmo - borderWidthPixels);

                listItemBounds.Y += _RowHeight;
                arrowRect.Y += _RowHeight;
                rowBottmo += _RowHeight;
            }

            // When the control is Weakened, the finished bitmap is replaced by a darker copy
            // before it is shown.
            if (Weakened)
            {
                Bitmap bmp = backBuff;
                backBuff = Drawing.ImageConverter.MakeDarker(bmp);
                bmp.Dispose();
            }

            g.DrawImage(backBuff, 0, 0);

            gBuffer.Dispose();
            backBuff.Dispose();

            borderPen.Dispose();

            gBuffer = null;
            backBuff = null;
        }

        private void DrawActiveItem(int rowIndex, TValue bindObj, bool active)
        {
            DrawActiveItem(rowIndex, bindObj, active, this.ItemStyle);
        }

        protected virtual void DrawActiveItem(int rowIndex, TValue bindObj, bool active, ListItemStyle itmeStyle)
        {
            // None style never highlights a pressed row.
            if (itmeStyle == ListItemStyle.None) return;

            Graphics g = this.CreateGraphics();

            // A pressed row uses the theme's active button colour, and a released row uses the
            // normal background.
            Color color = active ? ThemesManager.Theme.ButtonActivedBackClr : this.BackColor;

            // Only one row is redrawn, into a bitmap of row size that is then drawn at the left
            // margin and rowIndex × RowHeight.
            Bitmap buff = new Bitmap(this._RowWidth, this._RowHeight);
            Graphics gItemBuffer = Graphics.FromImage(buff);

            gItemBuffer.Clear(color);

            int borderWidthPixels = (borderWidth + 1) / 2;
            int yStart = 0;
            Pen borderPen = new Pen(_BorderColor, borderWidth);
            // The top border is repeated only for row 0, matching DrawPage.
            if (rowIndex == 0 && this._FirstBorder)
            {
                gItemBuffer.DrawLine(borderPen, 0, borderWidthPixels, _RowWidth, borderWidthPixels);
                yStart += borderWidthPixels;
            }

            int rowBottmo = _RowHeight;

            // The absolute index passed here lets DrawItem look up the row's checked state.
            DrawItem(gItemBuffer, (CurrentPageIndex) * _RowsPerPage + rowIndex, bindObj, new Rectangle(0, yStart, _RowWidth, rowBottmo - borderWidthPixels),
                _TextFont, _SecondTextFont, _TextBrush);
            gItemBuffer.DrawLine(borderPen, 0, rowBottmo - borderWidthPixels, _RowWidth, rowBottmo - borderWidthPixels);

            g.DrawImage(buff, _RowLeft, rowIndex * _RowHeight);
            buff.Dispose();

            gItemBuffer.Dispose();
            borderPen.Dispose();
            g.Dispose();

            buff = null;
            gItemBuffer = null;
            g = null;

        }

        protected virtual void DrawItem(Graphics g, int totalRowIndex, TValue bindingObj, Rectangle itemRect, Font textFont,
            Font secondtextFont, Brush textBrush)
        {
            Image imageResource = null;
            // The checked image is shown only in Check style, for an item whose absolute index is
            // in checkedItems.
            if (ItemStyle == ListItemStyle.Check && checkedItems.ContainsKey(totalRowIndex))
                imageResource = _CheckedImage;
            else
                imageResource = _Image;

            int drawImageWidth = 0;
            if (imageResource != null) drawImageWidth = imageResource.Width;

            // The owner draws the content in the row area minus the image width and 6 pixels,
            // which keeps the text clear of the image.
            if (OnDrawItem != null)
                OnDrawItem(g, bindingObj,
                    new System.Drawing.Rectangle(itemRect.Left, itemRect.Top, itemRect.Width - drawImageWidth - 6, itemRect.Height),
                    textFont, secondtextFont, textBrush);

            // The image is placed 2 pixels from the right edge and centred vertically.
            if (imageResource != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, imageResource,
                    new Rectangle(itemRect.Left + itemRect.Width - 2 - imageResource.Width, itemRect.Top + (itemRect.Height - imageResource.Height) / 2,
                                  imageResource.Width, imageResource.Height), Alignment.MiddleCenter);

            // Converts the absolute index back to a row on the page so it can be compared with the
            // keyboard-focused SelectedIndex.
            if (Selected && SelectedIndex == totalRowIndex - CurrentPageIndex * RowsPerPage)
            {
                GraphicsHelper.DrawHollowRoundRectangle(g, System.Drawing.Drawing2D.DashStyle.Solid, 2, ThemesManager.Theme.LabelBoxSelectedBorderClr,
                new System.Drawing.Rectangle(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height), 24, 24);
            }
        }
    }
}

/*
 * Lists saved leak-test results as a two-column paged grid of header files, sorted newest first,
 * and lets the user open one, start a new test, or delete results. The constructor reads the
 * header folder into _fileInfos, builds the grid, and calls the DeleteMode setter, which swaps
 * button images, sizes and item style between browsing and deleting. The grid pulls each page
 * through pnlList_GetListPageData and paints items through pnlList_DrawItem, both of which read
 * _fileInfos. After any action that can change the folders (a test run, a details dialog closed
 * with OK, a deletion, or a header that fails to load), the code rereads the header folder, resets
 * TotalItemCount and redraws the page. Each result is identified by its header file's base name,
 * which is shared by its .json header, .txt data and .png image.
 */
using VALBERA.App.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALBERA.App.LeakTest.Result
{
    /// <summary>
    /// The bottom row is the left button, the right button and btnDeleteAll; their sizes and
    /// positions depend on DeleteMode and canStart.
    /// </summary>
    public class ResultsForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucAutoPageIndicator pageIndicator;
        private ucToolButton btnRight;
        private ucToolButton btnLeft;
        private ucButton btnDeleteAll;
        /// <summary>
        /// When false, the right (start test) button is hidden and the left button spans the full
        /// 480-pixel width outside delete mode.
        /// </summary>
        private bool canStart = true;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components is object)
                components.Dispose();
            base.Dispose(disposing);
        }
        private IContainer components = null;
        /// <summary>
        /// Places the controls on a 480x800 borderless form. btnDeleteAll starts hidden and is
        /// shown only by the DeleteMode setter.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnRight = new ucToolButton();
            btnLeft = new ucToolButton();
            pageIndicator = new ucAutoPageIndicator();
            btnDeleteAll = new ucButton();
            SuspendLayout();
            // 
            // titleBar
            // 
            titleBar.AutoScroll = true;
            titleBar.Location = new Point(0, 50);
            titleBar.Name = "titleBar";
            titleBar.Style = TitleBarStyle.Back | TitleBarStyle.Enter | TitleBarStyle.Title;
            // 
            // btnRight
            // 
            btnRight.Location = new Point(240, 740);
            btnRight.Name = "btnRight";
            btnRight.Size = new Size(240, 60);
            btnRight.TabIndex = 5;
            btnRight.TextHeight = 50;
            btnRight.TransParent = false;
            btnRight.Tapped += new EventHandler(btnRight_Tapped);
            // 
            // btnLeft
            // 
            btnLeft.Location = new Point(0, 740);
            btnLeft.Name = "btnLeft";
            btnLeft.Size = new Size(240, 60);
            btnLeft.TabIndex = 3;
            btnLeft.TextHeight = 50;
            btnLeft.TransParent = false;
            btnLeft.Tapped += new EventHandler(btnLeft_Tapped);
            // 
            // btnDeleteAll
            // 
            btnDeleteAll.CancelSelectedColor = false;
            btnDeleteAll.IsDefaultColorKey = true;
            btnDeleteAll.Location = new Point(320, 740);
            btnDeleteAll.Name = "btnDeleteAll";
            btnDeleteAll.Size = new Size(160, 60);
            btnDeleteAll.TabIndex = 4;
            btnDeleteAll.TextHeight = 50;
            btnDeleteAll.Visible = false;
            btnDeleteAll.TextMarin = 0;
            btnDeleteAll.TransParent = false;
            btnDeleteAll.Tapped += new EventHandler(btnDeleteAll_Tapped);
            // 
            // pageIndicator
            // 
            pageIndicator.Font = new Font("SimSun", 9F, FontStyle.Regular);
            pageIndicator.ForeColor = Color.FromArgb(200, 200, 200);
            pageIndicator.Location = new Point(85, 705);
            pageIndicator.Name = "pageIndicator";
            pageIndicator.SelectedPageIndex = 0;
            pageIndicator.Size = new Size(310, 35);
            pageIndicator.TabIndex = 2;
            pageIndicator.TotalPageNo = 1;
            // 
            // ResultsForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(480, 800);
            Controls.Add(pageIndicator);
            Controls.Add(titleBar);
            Controls.Add(btnRight);
            Controls.Add(btnDeleteAll);
            Controls.Add(btnLeft);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ResultsForm";
            ResumeLayout(false);
        }
        public ResultsForm(bool canStart) : base()
        {
            InitializeComponent();
            // The three result folders are created before the header folder is listed below, so
            // GetFiles has a directory to read on first use.
            if (!System.IO.Directory.Exists(VALBERA.Core.FilePath.LeakTestHeader))
                System.IO.Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTestHeader);
            if (!System.IO.Directory.Exists(VALBERA.Core.FilePath.LeakTestData))
                System.IO.Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTestData);
            if (!System.IO.Directory.Exists(VALBERA.Core.FilePath.LeakTestImage))
                System.IO.Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTestImage);
            titleBar.Title = VALBERA.Resources.StringsManager.GetString("LeakTest");
            titleBar.RightButton.DialogResult = DialogResult.None;
            // The title bar's right button stays hidden, and its handler has an empty body.
            titleBar.RightButton.Tapped += BottomButton_Tapped;
            titleBar.RightButton.Visible = false;
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += TopButton_Tapped;
            titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Home;
            btnDeleteAll.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.File_Clear;
            pageIndicator.OnBtnPageTapped += btnPage_Tapped;
            // Two-way paging: the indicator's page change moves the grid here, and the grid's own
            // page change updates the indicator in pnlList_PageIndexChanged.
            pageIndicator.IndicatorPageChangeHander = IndicatorPageIndexChanged;
            SuspendLayout();
            _fileInfos.Clear();
            var logger = new LeakTestLogger();
            var d = new DirectoryInfo(logger._loggerHeaderFolder);
            var g = d.GetFiles();
            // Newest results come first because the list is ordered by descending creation time.
            _fileInfos = g.ToList().OrderByDescending(x => x.CreationTime).ToList();
            // canStart must be stored before DeleteMode is set, because the DeleteMode setter
            // reads it to size the left button and hide the right one.
            this.canStart = canStart;
            InitialPageList();
            // Runs after InitialPageList so that _pnlList exists and the setter can set its item
            // style and redraw it.
            DeleteMode = false;
            if (!canStart)
            {
                btnLeft.Size = new Size(480, 60);
                btnRight.Visible = false;
            }

            ResumeLayout(false);
        }

        private void BottomButton_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The title bar's left button has two roles: in delete mode it returns to browsing and
        /// drops every selection; otherwise it closes the form with Cancel.
        /// </summary>
        private void TopButton_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                SuspendLayout();
                DeleteMode = false;
                _selectedAll = false;
                _pnlList.Update();
                ResumeLayout();
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Builds the grid once, wires its callbacks and sizes the page indicator. The indicator is
        /// shown only when there is more than one page.
        /// </summary>
        private void InitialPageList()
        {
            if (_pnlList is null)
                _pnlList = new ucPageGrid<FileInfo>();
            _pnlList.Location = new Point(0, 120);
            _pnlList.Size = new Size(480, 560);
            _pnlList.ColumnCount = 2;
            _pnlList.RowCount = 5;
            _pnlList.TopMargin = 15;
            _pnlList.LeftMargin = 15;
            _pnlList.VerticalGap = 10;
            _pnlList.HorizonGap = 10;
            _pnlList.RightMargin = 15;
            _pnlList.BottomMargin = 15;
            _pnlList.IsRoundItem = true;
            _pnlList.RoundDiameter = 15;
            _pnlList.OnItemClicked = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.IsRoundItem = true;
            _pnlList.Parent = this;
            pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            // Called directly so that the indicator matches the grid's starting page, since no
            // page change has fired yet.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            _pnlList.SetCurrentPage(pageIndex);
        }

        /// <summary>
        /// The numeric box works with 1-based page numbers limited to 1..TotalPageCount, while the
        /// grid uses 0-based indexes. For example, entering 3 calls SetCurrentPage(2).
        /// </summary>
        private void btnPage_Tapped(object sender, EventArgs e)
        {

            using (var dialog = new NewNumericBox(1d, _pnlList.TotalPageCount))
            {
                dialog.Style = TextStyle.Integer;
                dialog.Value = _pnlList.CurrentPageIndex + 1d;
                dialog.Title = VALBERA.Resources.StringsManager.GetString("PageNumber");
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    int pageIndex = (int)dialog.Value;
                    _pnlList.SetCurrentPage(pageIndex - 1);
                }
            }
        }

        /// <summary>
        /// In delete mode a tap toggles the item in _selectedInfos, and the start/delete button is
        /// enabled only while at least one item is selected. Otherwise the tap opens the details
        /// form for that result.
        /// </summary>
        private void item_Click(FileInfo info)
        {
            if (DeleteMode)
            {
                // Membership is checked by file name, because the same file can be represented by
                // different FileInfo objects after the list is reread.
                if (_selectedInfos.Exists(x => x.Name == info.Name))
                    _selectedInfos.Remove(info);
                else
                    _selectedInfos.Add(info);
                JudgeBtnSelectAllState();
                btnRight.Enabled = _selectedInfos.Count > 0;
            }
            else
            {
                // The details form is keyed by the header file's base name, the same name shared
                // by the .txt and .png files of that result.
                string sn = Path.GetFileNameWithoutExtension(info.FullName);
                using (var form = new ResultInfosForm(sn))
                {
                    // An OK result means the details form may have changed the files, so the list
                    // is rebuilt from disk.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        _fileInfos.Clear();
                        var d = new DirectoryInfo(LeakTestLogger.Entity._loggerHeaderFolder);
                        var g = d.GetFiles();
                        _fileInfos = g.ToList().OrderByDescending(x => x.CreationTime).ToList();
                        _pnlList.TotalItemCount = _fileInfos.Count;
                        _pnlList.UpdateCurrentPage();
                    }
                }
            }
        }

        /// <summary>
        /// The setter lays out both modes. In delete mode the three bottom buttons are each 160
        /// wide at x = 0, 160 and 320, the grid shows checkboxes, and the title bar shows Back. In
        /// browse mode the left and right buttons are 240 wide each (or the left button is 480 wide
        /// when canStart is false) and the grid shows normal items. Both branches clear
        /// _selectedInfos and _selectedAll.
        /// </summary>
        private bool DeleteMode
        {
            get
            {
                return _deleteMode;
            }
            set
            {
                _deleteMode = value;
                if (_deleteMode)
                {
                    SuspendLayout();
                    btnRight.Image = VALBERA.Resources.ImagesManager.File.File_Delete;
                    btnLeft.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.AllSelect;
                    btnLeft.Size = new Size(160, 60);
                    btnRight.Size = new Size(160, 60);
                    btnRight.Location = new Point(160, 740);
                    btnRight.Visible = true;
                    btnDeleteAll.Visible = true;
                    titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Back;
                    // Entering delete mode always starts with nothing selected, so the left button
                    // starts as "select all".
                    _selectedInfos.Clear();
                    _selectedAll = false;
                    if (_pnlList is object)
                    {
                        _pnlList.ItemStyle = ListItemStyle.CheckBox;
                        _pnlList.UpdateCurrentPage();
                    }
                    ResumeLayout();
                }
                else
                {
                    SuspendLayout();
                    btnRight.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Run;
                    btnLeft.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Delete;
                    // When the form is in see mode, the title bar keeps its Back image instead of
                    // switching back to Home.
                    if (!IsSeeMode)
                        titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Home;
                    if (!canStart)
                    {
                        btnRight.Visible = false;
                        btnLeft.Size = new Size(480, 60);
                    }
                    else
                    {
                        btnLeft.Size = new Size(240, 60);
                    }
                    btnRight.Location = new Point(240, 740);
                    btnRight.Size = new Size(240, 60);
                    // Re-enabled here because item_Click and btnLeft_Tapped can leave it disabled
                    // while in delete mode.
                    btnRight.Enabled = true;
                    _selectedInfos.Clear();
                    _selectedAll = false;
                    btnDeleteAll.Visible = false;
                    if (_pnlList is object)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Normal;
                        _pnlList.UpdateCurrentPage();
                    }
                    btnLeft.Refresh();
                    btnRight.Refresh();
                    ResumeLayout();
                }
            }
        }

        /// <summary>
        /// When set to true, the title bar's left button shows Back. The DeleteMode setter checks
        /// this flag so it does not replace that image with Home on leaving delete mode.
        /// </summary>
        public bool IsSeeMode
        {
            get
            {
                return _isSeeMode;
            }
            set
            {
                _isSeeMode = value;
                if (value)
                    titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Back;
            }
        }

        /// <summary>
        /// Files checked in delete mode. Entries are looked up by Name, and the list is cleared
        /// whenever DeleteMode is set.
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Header files of the saved results, newest first. This list backs the grid's item count
        /// and page data and is replaced whenever the folder is reread.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();
        private ucPageGrid<FileInfo> _pnlList = null;
        /// <summary>
        /// True when every item on the current page is checked. It chooses between the AllSelect
        /// and UnSelect images on the left button and is flipped by btnLeft_Tapped.
        /// </summary>
        private bool _selectedAll = false;
        private bool _deleteMode = false;
        private bool _isSeeMode = false;

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
            JudgeBtnSelectAllState();
        }

        /// <summary>
        /// Works only in delete mode. It compares the checked count on the current page with the
        /// number of items actually on that page, which can be fewer than a full page on the last
        /// one. For example, with 23 files, 10 items per page and page index 2: min(23 - 20, 10) =
        /// 3, so the button shows UnSelect only when all 3 items are checked.
        /// </summary>
        private void JudgeBtnSelectAllState()
        {
            if (DeleteMode)
            {
                int dataCount = Math.Min(_fileInfos.Count - _pnlList.CurrentPageIndex * _pnlList.ItemsPerPage, _pnlList.ItemsPerPage);
                if (_pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex) < dataCount)
                {
                    _selectedAll = false;
                    btnLeft.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.AllSelect;
                }
                else
                {
                    _selectedAll = true;
                    btnLeft.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.UnSelect;
                }
            }
        }

        /// <summary>
        /// Draws one result tile: an icon on the left, then the name and operator on the top two
        /// thirds of the tile and the start time on the bottom third. If the header cannot be
        /// loaded, the catch block deletes the result's .json, .txt and .png files, rebuilds the
        /// list and redraws the page. The fonts and brush are created on every draw and disposed in
        /// finally.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            var fntName = new Font("Arial", 18f);
            var fntDetail = new Font("Arial", 16f);
            var brsRed = new SolidBrush(Color.White);
            Image bottleIamge = VALBERA.Resources.ImagesManager.Setup.DataManage_LeakTestIcon;

            try
            {
                ResultInfo resultInfo = null;
                if (ResultInfo.LoadProfile(obj.FullName, out resultInfo) == false)
                    throw new Exception();
                if (bottleIamge is object)
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, bottleIamge, new Rectangle(itemRect.Left + 10, itemRect.Top + 10, bottleIamge.Width, bottleIamge.Height), Alignment.MiddleLeft);

                int lineHeight = itemRect.Height / 3;
                int lineFormat = 0x48000;
                lineFormat = lineFormat | 0x4;
                // In delete mode the name rectangle is 30 pixels narrower (40 instead of 10 taken
                // off the right side). The operator line below always uses the wider width.
                Native.DrawText(g, resultInfo.Name, fntName, Color.White, new Rectangle(itemRect.Left + 10 + bottleIamge.Width + 10, itemRect.Top, DeleteMode ? itemRect.Width - 40 - bottleIamge.Width - 10 : itemRect.Width - 10 - bottleIamge.Width - 10, lineHeight), lineFormat);
                Native.DrawText(g, resultInfo.Operator, fntName, Color.White, new Rectangle(itemRect.Left + 10 + bottleIamge.Width + 10, itemRect.Top + lineHeight, itemRect.Width - 10 - bottleIamge.Width - 10, lineHeight), lineFormat);
                g.DrawString(DateTimeEx.ToDateTimeString(resultInfo.StartTime, " "), fntDetail, brsRed, new Rectangle(itemRect.Left + 10, itemRect.Top + lineHeight * 2, itemRect.Left + itemRect.Width, lineHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
            }
            catch (Exception)
            {
                // Removes all three files for this base name, so the broken entry does not come
                // back when the list is reread.
                string sn = Path.GetFileNameWithoutExtension(obj.FullName);
                File.Delete(obj.FullName);
                File.Delete(string.Format("{0}\\{1}.txt", LeakTestLogger.Entity._loggerFileFolder, sn));
                File.Delete(string.Format("{0}\\{1}.png", LeakTestLogger.Entity._loggerImageFolder, sn));
                _fileInfos.Clear();
                var d = new DirectoryInfo(LeakTestLogger.Entity._loggerHeaderFolder);
                var g2 = d.GetFiles();
                _fileInfos = g2.ToList().OrderByDescending(x => x.CreationTime).ToList();
                _pnlList.TotalItemCount = _fileInfos.Count;
                _pnlList.UpdateCurrentPage();
            }
            finally
            {
                fntName.Dispose();
                fntDetail.Dispose();
                brsRed.Dispose();
            }
        }

        /// <summary>
        /// Returns the slice of _fileInfos for a page. The start is pageIndex * ItemsPerPage and
        /// the count is the number of remaining items, kept between 0 and ItemsPerPage. For
        /// example, with 23 files and 10 items per page, page 2 gives GetRange(20, 3).
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int start = pageIndex * _pnlList.ItemsPerPage;
            int cnt = _fileInfos.Count - start;
            return _fileInfos.GetRange(start, cnt < 0 ? 0 : cnt < _pnlList.ItemsPerPage ? cnt : _pnlList.ItemsPerPage);
        }

        /// <summary>
        /// Outside delete mode this starts a new test; in delete mode it deletes the selected
        /// results after the user confirms.
        /// </summary>
        private void btnRight_Tapped(object sender, EventArgs e)
        {
            if (!DeleteMode)
            {
                using (var form = new SettingForm())
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // The screen locker stays enabled only while the test form is open. The
                        // finally block turns it off even if the test form throws.
                        ScreenLocker.Entity.Enabled = true;
                        // 啟動 --> 開始測試
                        LeakTest.Entity.TestConfig = form.Config;
                        try
                        {
                            using (var test = new MainForm())
                                test.ShowDialog();
                        }
                        finally
                        {
                            ScreenLocker.Entity.Enabled = false;
                        }
                        // A finished test can add a new header file, so the list and the page
                        // indicator are rebuilt.
                        _fileInfos.Clear();
                        var d = new DirectoryInfo(LeakTestLogger.Entity._loggerHeaderFolder);
                        var g = d.GetFiles();
                        _fileInfos = g.ToList().OrderByDescending(x => x.CreationTime).ToList();
                        _pnlList.TotalItemCount = _fileInfos.Count;
                        _pnlList.UpdateCurrentPage();
                        pageIndicator.TotalPageNo = _pnlList.TotalItemCount;
                        pageIndicator.Visible = _pnlList.TotalPageCount > 1;
                        pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
                    }
                }
            }
            else
            {
                if (_selectedInfos.Count > 0)
                {
                    if (GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("AskToDeleteSelectedItems"), VALBERA.Resources.StringsManager.GetString("LeakTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // For each selected item, the three files that share its base name are
                        // deleted from the header, data and image folders.
                        foreach (var info in _selectedInfos)
                        {
                            string sn = Path.GetFileNameWithoutExtension(info.FullName);
                            File.Delete(string.Format("{0}\\{1}.json", LeakTestLogger.Entity._loggerHeaderFolder, sn));
                            File.Delete(string.Format("{0}\\{1}.txt", LeakTestLogger.Entity._loggerFileFolder, sn));
                            File.Delete(string.Format("{0}\\{1}.png", LeakTestLogger.Entity._loggerImageFolder, sn));
                        }

                        _fileInfos.Clear();
                        var d = new DirectoryInfo(LeakTestLogger.Entity._loggerHeaderFolder);
                        var g = d.GetFiles();
                        _fileInfos = g.ToList().OrderByDescending(x => x.CreationTime).ToList();
                        _pnlList.TotalItemCount = _fileInfos.Count;
                        _selectedAll = false;
                        _pnlList.UpdateCurrentPage();
                        pageIndicator.Visible = _pnlList.TotalPageCount > 1;
                        pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
                        // Leaving delete mode also clears _selectedInfos and restores the
                        // browse-mode buttons.
                        DeleteMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// The first tap enters delete mode. Later taps toggle "select all" for the current page
        /// only, then add that page's items to _selectedInfos or remove them, matching by name so
        /// an item already selected is not added twice.
        /// </summary>
        private void btnLeft_Tapped(object sender, EventArgs e)
        {
            if (!DeleteMode)
                DeleteMode = true;
            else
            {
                var currentPageItems = pnlList_GetListPageData(_pnlList.CurrentPageIndex);
                // An empty page leaves the toggle and the image unchanged.
                if (currentPageItems.Count > 0)
                {
                    _selectedAll = !_selectedAll;
                    btnLeft.Image = _selectedAll ? VALBERA.Resources.ImagesManager.BottomWhiteButton.UnSelect : VALBERA.Resources.ImagesManager.BottomWhiteButton.AllSelect;
                    _pnlList.CheckCurrentPageItems(_selectedAll);
                    // The right button's enabled state follows the grid's checked values after the
                    // page has been checked or unchecked.
                    btnRight.Enabled = _pnlList.GetCheckedValues().Count() > 0;
                    for (int i = 0, loopTo = currentPageItems.Count - 1; i <= loopTo; i++)
                    {
                        if (_selectedAll)
                        {
                            if (!_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name))
                                _selectedInfos.Add(currentPageItems[i]);
                        }
                        else if (_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name))
                            _selectedInfos.Remove(currentPageItems[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the whole leak-test folder tree recursively and then recreates the root and its
        /// data, header and image subfolders. This keeps the later folder listings and the
        /// constructor's assumptions valid, and the list ends up empty.
        /// </summary>
        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("AskToDeleteAllItems"), VALBERA.Resources.StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                var d = new DirectoryInfo(VALBERA.Core.FilePath.LeakTest);
                d.Delete(true);
                if (!Directory.Exists(VALBERA.Core.FilePath.LeakTest))
                    Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTest);
                if (!Directory.Exists(VALBERA.Core.FilePath.LeakTestData))
                    Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTestData);
                if (!Directory.Exists(VALBERA.Core.FilePath.LeakTestHeader))
                    Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTestHeader);
                if (!Directory.Exists(VALBERA.Core.FilePath.LeakTestImage))
                    Directory.CreateDirectory(VALBERA.Core.FilePath.LeakTestImage);
                _fileInfos.Clear();
                var d2 = new DirectoryInfo(LeakTestLogger.Entity._loggerHeaderFolder);
                var g = d2.GetFiles();
                _fileInfos = g.ToList().OrderByDescending(x => x.CreationTime).ToList();
                _pnlList.TotalItemCount = _fileInfos.Count;
                _selectedAll = false;
                _pnlList.UpdateCurrentPage();
                pageIndicator.Visible = _pnlList.TotalPageCount > 1;
                pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
                DeleteMode = false;
            }
        }

        protected override void SetKeyboardFunctions()
        {
            _pnlList.SetSelectedFeatures(0, 0);
            base.SetKeyboardFunctions();
        }

        /// <summary>
        /// In delete mode, Enter is routed to BottomButton_Tapped instead of the base handler.
        /// </summary>
        protected override void FormEnterTapped()
        {
            if (DeleteMode)
                BottomButton_Tapped(this, new EventArgs());
            else
                base.FormEnterTapped();
        }

        /// <summary>
        /// Writes one result as two-column CSV lines, each made of a localized label, the list
        /// separator and a value, with numbers formatted through CsvFormatEx.
        /// </summary>
        private void ExportToCSV(string filePath, ResultInfo info)
        {
            StreamWriter sw = null;
            // When the decimal symbol is a dot, the file is UTF-8, with a byte order mark only if
            // the CSVWithBOM setting says so. For any other decimal symbol it is UTF-16 through
            // UnicodeEncoding.
            if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
                sw = new StreamWriter(filePath, false, new UTF8Encoding(VALBERA.Core.Settings.SystemSettings.CSVWithBOM));
            else
                sw = new StreamWriter(filePath, false, new UnicodeEncoding());
            sw.AutoFlush = true;
            var sb = new StringBuilder();
            // The format string puts argument 2 (the separator) between the label (0) and the
            // value (1), giving lines shaped as label, separator, value.
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("Name"), info.Name, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("Operator"), info.Operator, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("Model"), info.Model, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("SN"), info.Sn, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("Note"), info.TestNotes, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_StartTime"), info.StartTime, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_Count"), info.ActualCount, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_StartPressure"), CsvFormatEx.FormatNumberText(info.StartP), CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_StartTime"), info.StartPTime, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_EndPressure"), CsvFormatEx.FormatNumberText(info.EndP), CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_EndTime"), info.EndPTime, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_MinPressure"), CsvFormatEx.FormatNumberText(info.MinP), CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_MinPressTime"), info.MinPTime, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_MaxPressure"), CsvFormatEx.FormatNumberText(info.MaxP), CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_MaxPressTime"), info.MaxPTime, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_Leakage"), CsvFormatEx.FormatNumberText(info.LeakAge), CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("Pressure_Units"), Units.GetUnitById(info.UnitID).Name, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_LeakRate"), CsvFormatEx.FormatNumberText(info.LeakRate), CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", VALBERA.Resources.StringsManager.GetString("LeakTest_RateUnit"), info.LeakRateUnit, CsvFormatEx.ListSeparator.Symbol));
            sb.AppendLine(string.Format("{0}{2}{1}", "guid", info.Guid, CsvFormatEx.ListSeparator.Symbol));
            // The whole text is written in one WriteLine call, so one extra blank line follows the
            // last row.
            sw.WriteLine(sb.ToString());
            sw.Flush();
            sw.Close();
        }
    }
}

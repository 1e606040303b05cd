/*
 * Shows saved test results as a paged grid of tiles, newest first, and lets the user open a
 * result, delete results or start a new run. Each result shares one base name across three
 * folders: a .json header, a .txt data file and a .png image. GetAllInfos fills _fileInfos from
 * the header folder. The page grid then fetches pages through pnlList_GetListPageData and paints
 * tiles through pnlList_DrawItem. The DeleteMode property switches between browsing and
 * multi-select deletion, and after any change on disk GetAllInfos runs before TotalItemCount and
 * UpdateCurrentPage are reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using System.IO;
using VALBERA.App.Base;
using VALBERA.Module;
using VALBERA.Core;
using Newtonsoft.Json;
using System.Linq;
using SelreFen.Application.Core;
using SelreFen.OS;

namespace VALBERA.App.PSVTest
{
    public class ResultMgrForm : ucForm
    {
        public static readonly int Item_Max = 500;
        /// <summary>
        /// Assigned once in the static constructor from FilePath; every delete path builds the
        /// three file names of a result from these folders plus the header's base name.
        /// </summary>
        public static readonly string HeaderPath, DataPath,ImagePath;
        /// <summary>
        /// When true, btnRight stays hidden and btnLeft spans the full 480-pixel width; only the
        /// constructor sets it.
        /// </summary>
        private bool _dataView = false;
        private ucPageGrid<FileInfo> _pageList = null;
        /// <summary>
        /// Files ticked in delete mode; membership is tested by Name, and every assignment to
        /// DeleteMode empties it.
        /// </summary>
        List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Header files sorted newest first by creation time; the grid's page data is sliced from
        /// this list, so it must be reloaded before TotalItemCount is reset.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();
        /// <summary>
        /// Tracks whether the current page counts as fully checked and picks the left button image
        /// between AllSelect and UnSelect.
        /// </summary>
        private bool _selectedAll = false;
        private bool _deleteMode = false;
        private bool _isSeeMode = false;

        private IContainer components = null;
        private ucTitleBar titleBar;
        private ucToolButton btnRight;
        private ucButton btnLeft;
        private ucButton btnDeleteAll;
        private ucAutoPageIndicator pageIndicator;

        /// <summary>
        /// The setter re-lays the bottom bar. In delete mode btnLeft (0), btnRight (160) and
        /// btnDeleteAll (320) are 160 wide each and fill 480 pixels. Otherwise btnLeft is 240 wide,
        /// or 480 in data view, and btnRight sits at 240. Both branches clear the selection, even
        /// when the same value is assigned again.
        /// </summary>
        bool DeleteMode
        {
            get { return _deleteMode; }
            set
            {
                this.SuspendLayout();
                _deleteMode = value;
                if (_deleteMode)
                {
                    btnRight.Image = ImagesManager.File.File_Delete;
                    titleBar.LeftButton.Image = ImagesManager.General.Back;
                    btnLeft.Image = ImagesManager.BottomWhiteButton.AllSelect;
                    btnRight.Visible = true;
                    btnLeft.Size = new Size(160, 60);
                    btnRight.Location = new Point(160, 740);
                    btnRight.Size = new Size(160, 60);
                    _selectedInfos.Clear();
                    _selectedAll = false;
                    btnDeleteAll.Visible = true;

                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.Checked;
                        _pageList.UpdateCurrentPage();
                    }
                    // Shows the "Selected" text followed by the count, which is 0 here because the
                    // list was just cleared.
                    titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
                }
                else
                {
                    btnLeft.Image = ImagesManager.BottomWhiteButton.Delete;
                    btnRight.Image = ImagesManager.BottomWhiteButton.Run;
                    // In see mode the Back image set by IsSeeMode is kept instead of Home.
                    if (!IsSeeMode)
                    {
                        titleBar.LeftButton.Image = ImagesManager.General.Home;
                    }
                    
                    _selectedInfos.Clear();
                    _selectedAll = false;
                    btnDeleteAll.Visible = false;
                    // In data view btnRight stays hidden, so btnLeft takes the full bar.
                    if (_dataView)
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
                    if (_pageList != null)
                    {
                        _pageList.ItemStyle = ListItemStyle.None;
                        _pageList.UpdateCurrentPage();
                    }
                    btnLeft.Refresh();
                    btnRight.Refresh();
                    titleBar.Title = StringsManager.GetString("SafetyValveTest");
                }
                this.ResumeLayout();
            }
        }
        /// <summary>
        /// Runs once, before the first use of the class. It makes sure all three folders exist, so
        /// GetFiles in GetAllInfos and the later file checks work on a fresh device.
        /// </summary>
        static ResultMgrForm()
        {
           
            HeaderPath = FilePath.SafetyValveTestHeader;
            DataPath = FilePath.SafetyValveTestData;
            ImagePath = FilePath.SafetyValveTestImage;

            if (!Directory.Exists(HeaderPath))
                Directory.CreateDirectory(HeaderPath);
            if (!Directory.Exists(DataPath))
                Directory.CreateDirectory(DataPath);
            if (!Directory.Exists(ImagePath))
                Directory.CreateDirectory(ImagePath);
        }


        /// <summary>
        /// Setting true only swaps the title's left icon to Back. Setting false changes nothing
        /// here; the next DeleteMode = false then restores Home.
        /// </summary>
        public bool IsSeeMode
        {
            get { return _isSeeMode; }
            set
            {
                _isSeeMode = value;
                if (value)
                {
                    titleBar.LeftButton.Image = ImagesManager.General.Back;
                }
            }
        }

        /// <summary>
        /// Order matters. The controls must exist before the setters touch them, and the file list
        /// must load before InitialPageList reads its count. DeleteMode = false comes last to apply
        /// the browse layout and title.
        /// </summary>
        public ResultMgrForm(bool dataView)
        {
            InitializeComponent();
            this.SuspendLayout();

            //*******************************************************
            _dataView = dataView;
            //If this view used simplely,set button Right hidden
            btnRight.Visible = !_dataView;
            btnLeft.Size = new Size(_dataView ? 480 : 240, 60);

            //******************************************
            // Title
            titleBar.Title = StringsManager.GetString("SafetyValveTest");
            titleBar.Style = TitleBarStyle.Page;
            titleBar.LeftButton.Image = ImagesManager.General.Home;
            btnDeleteAll.Image = ImagesManager.BottomWhiteButton.File_Clear;
            // Install UserControl
            this.titleBar.LeftButton.DialogResult = DialogResult.None;
            //*****************************************
            // Button

            this.titleBar.LeftButton.Tapped += new EventHandler(btnBack_Tapped);
            btnRight.Image = ImagesManager.File.File_Delete;

            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChange);

            GetAllInfos();
            InitialPageList();
            DeleteMode = false;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Lists every file in the header folder, whatever its extension. The sorted copy replaces
        /// _fileInfos, so the grid reads the new list from the next page fetch on.
        /// </summary>
        private void GetAllInfos()
        {
            _fileInfos.Clear();
            DirectoryInfo directory = new DirectoryInfo(HeaderPath);
            FileInfo[] fileList = directory.GetFiles();
            _fileInfos = fileList.ToList().OrderByDescending(x => x.CreationTime).ToList();//newest first
        }
        /// <summary>
        /// Builds the grid only once and places it at y=120 with a height of 600, as two columns by
        /// five rows of rounded tiles. The page indicator is shown only when there is more than one
        /// page. The closing call syncs the indicator and the select-all button with the current
        /// page.
        /// </summary>
        private void InitialPageList()
        {
           
                if (_pageList == null)
                    _pageList = new ucPageGrid<FileInfo>();
                #region

                _pageList.Location = new Point(0, 120);
                _pageList.Size = new Size(480, 600);
                _pageList.ColumnCount = 2;
                _pageList.RowCount = 5;
                _pageList.TopMargin = 15;
                _pageList.LeftMargin = 15;
                _pageList.VerticalGap = 10;
                _pageList.HorizonGap = 10;
                _pageList.RightMargin = 15;
                _pageList.BottomMargin = 15;
                _pageList.IsRoundItem = true;
                _pageList.RoundDiameter = 15;
                _pageList.ItemBorder = false;

                // The grid drives the form through these callbacks: taps, page changes, fetching a
                // page of items and painting each tile.
                _pageList.OnItemClicked = new ucGenericPageGrid<FileInfo, FileInfo>.OnItemClickedHandler(item_Click);
                _pageList.OnPageIndexChanged = new ucGenericPageGrid<FileInfo, FileInfo>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
                _pageList.GetPageData = new ucGenericPageGrid<FileInfo, FileInfo>.GetPageDataHandler(pnlList_GetListPageData);
                _pageList.OnDrawItem = new ucGenericPageGrid<FileInfo, FileInfo>.OnDrawItemHandler(pnlList_DrawItem);
                _pageList.TotalItemCount = _fileInfos.Count;
                _pageList.Parent = this;
                #endregion

                pageIndicator.Visible = _pageList.TotalPageCount > 1;
                pageIndicator.TotalPageNo = _pageList.TotalPageCount;
                pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);

            
        }

        /// <summary>
        /// Passes a page picked on the indicator on to the grid, which then reports back through
        /// pnlList_PageIndexChanged.
        /// </summary>
        private void IndicatorPageIndexChange(int pageIndex, int count)
        {
            _pageList.SetCurrentPage(pageIndex);
        }


        /// <summary>
        /// Splits each tile into three rows of height/3: name, operator and start time. For
        /// example, a tile 102 high gives y=34, so the rows begin at Top, Top+34 and Top+68. The
        /// icon is drawn 10 pixels in from the top-left, and the text starts 10 pixels to its
        /// right.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {          
            int y = itemRect.Height/3;

            Font headerFont = new Font("Arial", 16F, FontStyle.Regular);
            Brush headerFontBrush = new SolidBrush(Color.White);
            Image btnIcon = ImagesManager.Setup.DataManage_PSVTestIcon;
            if (btnIcon != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, btnIcon,
                    new Rectangle(itemRect.Left+10, itemRect.Top+10, btnIcon.Width,btnIcon.Height),
                    Alignment.MiddleCenter);
            
            // The header JSON is read and parsed again on every repaint. Any read or parse error
            // is swallowed, so that tile shows only its icon, and the fonts below are still
            // disposed.
            try
            {
                StreamReader readFile = new StreamReader(obj.FullName, System.Text.Encoding.UTF8);
                string text = readFile.ReadToEnd();
                readFile.Close();
                readFile.Dispose();
                var header = JsonConvert.DeserializeObject(text, typeof(PSVTestHeader)) as PSVTestHeader;

                // word ellipsis, end ellipsis, vertical centre
                int drawTextFormat = 0x40000 | 0x8000 | 0x4;
                // In delete mode the name box is 30 pixels narrower than the operator box, which
                // keeps the right edge of the tile clear.
                Native.DrawText(g, header.Name, headerFont, Color.White, new Rectangle(
                    itemRect.Left + 10 + btnIcon.Width+10,
                    itemRect.Top,
                    DeleteMode ? itemRect.Width - 40 - btnIcon.Width-10 : itemRect.Width - 10 - btnIcon.Width-10,
                    y), drawTextFormat);

                Native.DrawText(g, header.Operator, headerFont, Color.White, new Rectangle(
                    itemRect.Left +10 + btnIcon.Width+10,
                    itemRect.Top + y,
                    itemRect.Width - 10 -btnIcon.Width-10,
                    y), drawTextFormat);
               
                // The start time spans the whole tile width and sits in the bottom third.
                g.DrawString(header.StartPTime.ToDateTimeString(" "), headerFont, headerFontBrush, new Rectangle(itemRect.Left+10,itemRect.Top + 2 * y,
                    itemRect.Width + itemRect.Left, y), ucGenericPageList<string, string>.MiddleLeftFormat);



            }
            catch (Exception)
            {
            }
            headerFont.Dispose();
            headerFontBrush.Dispose();

        }

        /// <summary>
        /// Returns the slice for one page. With 23 files and 10 per page, page index 2 gives index
        /// 20 and remain 3, so GetRange(20, 3) returns the last three files.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int index = pageIndex * _pageList.ItemsPerPage;
            int remain = _fileInfos.Count - index;
            return _fileInfos.GetRange(index, remain < 0 ? 0 : (remain < _pageList.ItemsPerPage ? remain : _pageList.ItemsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
            JudgeBtnSelectAllState();
        }

        /// <summary>
        /// Works only in delete mode. maxCount is the number of items on the current page: with 23
        /// files and 10 per page, page index 2 gives min(3, 10) = 3. When all 3 are checked, the
        /// button offers UnSelect.
        /// </summary>
        private void JudgeBtnSelectAllState()
        {
            if (DeleteMode)
            {
                int maxCount = Math.Min(_fileInfos.Count - _pageList.CurrentPageIndex * _pageList.ItemsPerPage,
                    _pageList.ItemsPerPage);
                if (_pageList.GetCurrentPageSelectedCount(_pageList.CurrentPageIndex) < maxCount)
                {
                    _selectedAll = false;
                    btnLeft.Image = ImagesManager.BottomWhiteButton.AllSelect;
                }
                else
                {
                    _selectedAll = true;
                    btnLeft.Image = ImagesManager.BottomWhiteButton.UnSelect;
                }
            }
        }

        /// <summary>
        /// In delete mode a tap toggles the file in the selection. Otherwise it opens the detail
        /// form for the header's base name, and a result of DialogResult.No deletes that result's
        /// three files and reloads the list.
        /// </summary>
        private void item_Click(FileInfo info)
        {
            if (DeleteMode)
            {

                if (_selectedInfos.Exists(x => x.Name == info.Name))
                    _selectedInfos.Remove(info);
                else _selectedInfos.Add(info);

                JudgeBtnSelectAllState();
                // The right button acts as the delete button in this mode, so it is enabled only
                // while something is selected.
                btnRight.Enabled = _selectedInfos.Count > 0;
                titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
            }
            else
            {
                string headerName = Path.GetFileNameWithoutExtension(info.FullName);
                using (ResultInfoForm infoFrm = new ResultInfoForm(headerName))
                {

                    var result = infoFrm.ShowDialog();
                    if (result == DialogResult.No)
                    {
                        string dataName = DataPath+ "\\" + headerName + ".txt";
                        string headerFile = HeaderPath + "\\" + headerName + ".json";
                        string imageName = ImagePath+ "\\" + headerName + ".png";
                        if (System.IO.File.Exists(dataName))
                            System.IO.File.Delete(dataName);
                        if (System.IO.File.Exists(headerFile))
                            System.IO.File.Delete(headerFile);
                        if (System.IO.File.Exists(imageName))
                            System.IO.File.Delete(imageName);
                        GetAllInfos();
                        _pageList.TotalItemCount = _fileInfos.Count;
                        _pageList.UpdateCurrentPage();
                    }
                }
            }
        }

        /// <summary>
        /// The first tap leaves delete mode and re-enables btnRight. Only a tap outside delete mode
        /// closes the form, with Cancel.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                DeleteMode = false;
                btnRight.Enabled = true;
            }
            else DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// In delete mode this deletes the selection. Otherwise it runs the configuration dialog
        /// and then a RunningForm with the chosen module, unit and type.
        /// </summary>
        private void btnRight_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                DeleteSelected();
            }
            else
            {
                using (ConfigrationForm setup = new ConfigrationForm(null))
                {
                    // The screen locker stays on while the configuration and run dialogs are open,
                    // and the finally block turns it off even if a dialog throws.
                    ScreenLocker.Entity.Enabled = true;
                    try
                    {
                        if (setup.ShowDialog() == DialogResult.OK)
                        {
                            VALBERA.Module.Pressure.PressureModule module = setup._currentModule;
                            module.PUnit = setup._unit;
                            module.PType = setup._pType;
                            RunningForm runningForm = new RunningForm(module);
                            runningForm.ShowDialog();
                        }
                    }
                    finally
                    {
                        ScreenLocker.Entity.Enabled = false;
                    }
                }
                // The list and indicator are reloaded after the dialogs close, so any result files
                // written meanwhile appear.
                GetAllInfos();

                _pageList.TotalItemCount = _fileInfos.Count;
                _pageList.UpdateCurrentPage();
                pageIndicator.Visible = _pageList.TotalPageCount > 1;
                pageIndicator.TotalPageNo = _pageList.TotalPageCount;
                pageIndicator.Refresh();

            }
        }

        /// <summary>
        /// After confirmation this deletes the whole FilePath.SafetyValveTest tree recursively. It
        /// then recreates that folder and the three result folders, so GetFiles and the file paths
        /// used elsewhere still resolve.
        /// </summary>
        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {

            if (GlobalPopupManager.ShowMessagePopup( StringsManager.GetString("AskToDeleteAllItems"),
                    StringsManager.GetString("SafetyValveTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                DirectoryInfo di = new DirectoryInfo(FilePath.SafetyValveTest);
                di.Delete(true);
                if (!Directory.Exists(FilePath.SafetyValveTest))
                    Directory.CreateDirectory(FilePath.SafetyValveTest);
                if (!Directory.Exists(FilePath.SafetyValveTestData))
                    Directory.CreateDirectory(FilePath.SafetyValveTestData);
                if (!Directory.Exists(FilePath.SafetyValveTestHeader))
                    Directory.CreateDirectory(FilePath.SafetyValveTestHeader);
                if (!Directory.Exists(FilePath.SafetyValveTestImage))
                    Directory.CreateDirectory(FilePath.SafetyValveTestImage);
                GetAllInfos();
                this.SuspendLayout();
                _selectedAll = false;
              
                _pageList.TotalItemCount = _fileInfos.Count;
                _pageList.UpdateCurrentPage();
                pageIndicator.Visible = _pageList.TotalPageCount > 1;
                pageIndicator.TotalPageNo = _pageList.TotalPageCount;
                pageIndicator.Refresh();

                // Leaving delete mode clears any stale selection and restores the browse layout.
                DeleteMode = false;
                btnRight.Enabled = true;
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// The first tap enters delete mode. Later taps toggle select-all for the current page
        /// only, adding or removing by Name in _selectedInfos, so ticks on other pages are kept.
        /// </summary>
        private void btnLeft_Tapped(object sender, EventArgs e)
        {
            if (!DeleteMode)
            {
                DeleteMode = true;

            }
            else
            {
                //实现全选取消
                List<FileInfo> currentPageItems = pnlList_GetListPageData(_pageList.CurrentPageIndex);
                // An empty page has nothing to toggle, so the button state and image stay as they
                // are.
                if (currentPageItems.Count > 0)
                {
                    _selectedAll = !_selectedAll;
                    btnLeft.Image = _selectedAll ? ImagesManager.BottomWhiteButton.UnSelect : ImagesManager.BottomWhiteButton.AllSelect;
                    _pageList.CheckCurrentPageItems(_selectedAll);
                    // Enabled state here comes from the grid's own checked values, not from
                    // _selectedInfos.
                    btnRight.Enabled = _pageList.GetCheckedValues().Count() > 0;

                    for (int i = 0; i < currentPageItems.Count; i++)
                    {
                        if (_selectedAll)
                        {
                            if (!_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name))
                                _selectedInfos.Add(currentPageItems[i]);
                        }
                        else
                        {
                            if (_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name))
                                _selectedInfos.Remove(currentPageItems[i]);
                        }
                    }
                    titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);

                }
            }
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            SetPageNum();
        }

        /// <summary>
        /// The numeric box is 1-based and bounded by the page count, while the grid is 0-based:
        /// entering 3 selects page index 2.
        /// </summary>
        private void SetPageNum()
        {
            using (NewNumericBox pageBox = new NewNumericBox( 1, _pageList.TotalPageCount, 0, null))
            {
                pageBox.Title = StringsManager.GetString("PageNumber");
                pageBox.Style = TextStyle.Number;
                pageBox.Value = _pageList.CurrentPageIndex + 1;
                if (pageBox.ShowDialog() == DialogResult.OK)
                {
                    int page = (int)pageBox.Value;
                    _pageList.SetCurrentPage(page - 1);
                }
            }
        }

        /// <summary>
        /// Nothing happens without a selection or without confirmation. For each selected header,
        /// the matching data, header and image files are deleted when present. The list is then
        /// reloaded, and DeleteMode = false clears the selection and restores the buttons.
        /// </summary>
        private void DeleteSelected()
        {
            if (_selectedInfos.Count > 0)
            {
                if (GlobalPopupManager.ShowMessagePopup( StringsManager.GetString("AskToDeleteSelectedItems"),
                    StringsManager.GetString("PSVTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    foreach (var headerinfo in _selectedInfos)
                    {
                        string headerName = Path.GetFileNameWithoutExtension(headerinfo.FullName);
                        string dataName = DataPath + "\\" + headerName + ".txt";
                        string headerFile = HeaderPath + "\\" + headerName + ".json";
                        string imageName = ImagePath + "\\" + headerName + ".png";
                        if (System.IO.File.Exists(dataName))
                            System.IO.File.Delete(dataName);
                        if (System.IO.File.Exists(headerFile))
                            System.IO.File.Delete(headerFile);
                        if (System.IO.File.Exists(imageName))
                            System.IO.File.Delete(imageName);
                    }
                    GetAllInfos();
                    _pageList.TotalItemCount = _fileInfos.Count;
                    _pageList.UpdateCurrentPage();
                    pageIndicator.Visible = _pageList.TotalPageCount > 1;
                    pageIndicator.TotalPageNo = _pageList.TotalPageCount;
                    DeleteMode = false;
                }
            }

            
        }

        /// <summary>
        /// Disposes the designer container, if any, before the base form's cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 480x800 borderless layout, with the title at y=50, the indicator at
        /// y=705 and the bottom buttons at y=740. btnDeleteAll starts hidden and is shown by the
        /// DeleteMode setter.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnRight = new ucToolButton();
            this.btnLeft = new ucButton();
            this.btnDeleteAll = new ucButton();
            this.pageIndicator = new ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnRight
            // 
            this.btnRight.Location = new Point(240, 740);
            this.btnRight.Name = "btnMenu";
            this.btnRight.Size = new Size(240, 60);
            this.btnRight.TabIndex = 4;
            this.btnRight.TransParent = false;
            this.btnRight.Tapped += new EventHandler(this.btnRight_Tapped);
            // 
            // btnLeft
            // 
            this.btnLeft.CancelSelectedColor = false;
            this.btnLeft.Location = new Point(0, 740);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new Size(240, 60);
            this.btnLeft.TabIndex = 3;
            this.btnLeft.TextHeight = 50;
            this.btnLeft.TransParent = false;
            this.btnLeft.Tapped += new EventHandler(this.btnLeft_Tapped);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.CancelSelectedColor = false;
            this.btnDeleteAll.IsDefaultColorKey = true;
            this.btnDeleteAll.Location = new Point(320, 740);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new Size(160, 60);
            this.btnDeleteAll.TabIndex = 4;
            this.btnDeleteAll.TextHeight = 50;
            this.btnDeleteAll.Visible = false;
            this.btnDeleteAll.TextMarin = 0;
            this.btnDeleteAll.TransParent = false;
            this.btnDeleteAll.Tapped += new EventHandler(this.btnDeleteAll_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.pageIndicator.ForeColor = Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new Point(85, 705);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultMgrForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.btnLeft);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ResultMgrForm";
            this.Text = "ResultMgrForm";
            this.ResumeLayout(false);
        }
    }
}

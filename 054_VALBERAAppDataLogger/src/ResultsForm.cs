/*
 * Lists saved data-logger records as a paged two-column grid of the files in
 * FilePath.DataLoggerHeader, newest first, and lets the user open, create or delete them.
 * GetAllInfos refills _fileInfos; the grid pulls each page through pnlList_GetListPageData and
 * paints each cell through pnlList_DrawItem, and UpdateResults re-syncs the grid count and page
 * indicator after anything on disk changes. The DeleteMode setter switches the bottom buttons,
 * title and item style between browsing and multi-select, with _selectedInfos holding the checked
 * files. IsSeeMode applies a reduced button layout. On load, leftover temp data from an earlier
 * logging run is offered for saving through SaveLoggerData, or else deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Core;
using SelreFen.OS;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Core.Power;
using VALBERA.UI.Base;
using SelreFen.IO.Log;
using SelreFen.Application.Core;
using VALBERA.App.Airtightness;

namespace VALBERA.App.DataLogger
{
    public partial class ResultsForm : ucForm
    {
        private const int RESULTS_VERTIAL_INTERVEL = 21;
        private const int RESULTS_HORIZONTAL_INTERVEL = 5;
        /// <summary>
        /// Files checked while in delete mode; matched by Name, and cleared each time DeleteMode is
        /// set in either direction.
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Header files sorted by creation time, newest first; the grid addresses them by page
        /// offset, so this order is the on-screen order.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();
        /// <summary>
        /// Created in InitialPageList; the DeleteMode setter null-checks it because it only touches
        /// the grid's style when the grid exists.
        /// </summary>
        private ucPageGrid<FileInfo> _pnlList = null;
        /// <summary>
        /// True when every item on the current page is checked; decides whether the select-all
        /// button shows the AllSelect or UnSelect image.
        /// </summary>
        private bool _selectedAll = false;

        /// <summary>
        /// 说明：删除模式
        /// 值：
        /// true：点击列表中的条目是选择。
        /// false：点击列表中的条目打开条目
        /// </summary>
        private bool DeleteMode
        {
            // In delete mode the 480 px bottom row becomes three 160 px buttons: select-all at x
            // 0, Delete at x 160, delete-all at x 320, with Create hidden. Leaving delete mode
            // restores the 240/240 Delete and Create pair, unless IsSeeMode is set, in which case
            // SetSeeUI gives Delete the full width instead.
            set
            {
                _deleteMode = value;
                if (_deleteMode)
                {
                    btnDelete.Size = new Size(160, 60);
                    btnDelete.Location = new Point(160, 740);
                    btnDelete.Image = ImagesManager.File.File_Delete;
                    btnCreate.Visible = false;
                    btnSelecteAll.Visible = true;
                    btnDeleteAll.Visible = true;
                    btnSelecteAll.Image = ImagesManager.BottomWhiteButton.AllSelect;
                    _selectedInfos.Clear();
                    _selectedAll = false;
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.WithCheckBox;
                        _pnlList.UpdateCurrentPage();
                    }
                    // Title is the localized "Selected" text followed by the count, which is 0
                    // here because the selection was just cleared.
                    titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
                    titleBar.LeftButton.Image = ImagesManager.General.Back;

                }
                else
                {
                    btnDelete.Image = ImagesManager.BottomWhiteButton.Delete;
                    titleBar.LeftButton.Image = ImagesManager.General.Home;
                    if (!IsSeeMode)
                    {
                        btnDelete.Size = new Size(240, 60);
                        btnDelete.Location = new Point(0, 740);
                        btnDelete.Visible = true;
                        btnCreate.Visible = true;
                    }
                    else
                    {
                        SetSeeUI();
                    }

                    btnSelecteAll.Visible = false;
                    btnDeleteAll.Visible = false;
                    _selectedInfos.Clear();
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Normal;
                        _pnlList.UpdateCurrentPage();
                    }
                    titleBar.Title = StringsManager.GetString("DataLogger");
                }
            }
            get
            {
                return _deleteMode;
            }
        }
        private bool _deleteMode = false;
        /// <summary>
        /// Setting true applies the see layout at once; setting false changes no controls until
        /// DeleteMode is next set to false.
        /// </summary>
        public bool IsSeeMode
        {
            set
            {
                _isSeeMode = value;
                if (value)
                {
                    SetSeeUI();
                }
            }
            get { return _isSeeMode; }
        }
        private bool _isSeeMode = false;
        /// <summary>
        /// The four storage folders are created before GetAllInfos reads the header folder. The
        /// grid is built next, and only then is DeleteMode set to false, since that setter
        /// positions buttons and styles the grid. Layout is suspended so these changes are laid out
        /// together.
        /// </summary>
        public ResultsForm()
        {
            InitializeComponent();

            titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Home;
            titleBar.IsShowHome = false;
            titleBar.LeftButton.Tapped += new EventHandler(TopButton_Tapped);

            btnCreate.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Add;
            btnDeleteAll.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.File_Clear;
            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = ucPageIndicator_selectIndexChanged;

            if (!Directory.Exists(FilePath.DataLogger)) Directory.CreateDirectory(FilePath.DataLogger);
            if (!Directory.Exists(FilePath.DataLoggerData)) Directory.CreateDirectory(FilePath.DataLoggerData);
            if (!Directory.Exists(FilePath.DataLoggerHeader)) Directory.CreateDirectory(FilePath.DataLoggerHeader);
            if (!Directory.Exists(FilePath.DataLoggerImage)) Directory.CreateDirectory(FilePath.DataLoggerImage);

            SuspendLayout();

            GetAllInfos();
            InitialPageList();
            DeleteMode = false;

            ResumeLayout(false);
        }

        /// <summary>
        /// Takes every file in the header folder whatever its extension. Example: files created at
        /// 10:00 and 11:00 are listed as 11:00 then 10:00.
        /// </summary>
        private void GetAllInfos()
        {
            if (!Directory.Exists(FilePath.DataLoggerHeader)) Directory.CreateDirectory(FilePath.DataLoggerHeader);

            _fileInfos.Clear();
            DirectoryInfo directoryInfo = new DirectoryInfo(FilePath.DataLoggerHeader);
            FileInfo[] fs = directoryInfo.GetFiles();
            // The field is replaced by a new sorted list, so the Clear above only empties the
            // previous list object.
            _fileInfos = fs.ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        /// <summary>
        /// Configures a 2 by 5 grid in the area from y 120 to 720 and wires its callbacks.
        /// TotalItemCount must be set before TotalPageCount is read for the indicator, which stays
        /// hidden when everything fits on one page. The last call pushes the grid's current page
        /// into the indicator.
        /// </summary>
        private void InitialPageList()
        {
            if (_pnlList == null) _pnlList = new ucPageGrid<FileInfo>();
            _pnlList.Location = new Point(0, 120);
            _pnlList.Size = new Size(480, 600);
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
            _pnlList.Parent = this;
            pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Splits each cell into three equal bands, for name, operator and start time. Example: a
        /// 105 px tall cell gives bands at Top, Top+35 and Top+70. The header file is parsed again
        /// on every paint through LoggerHeader.LoadProfile; if that fails, only the icon is drawn.
        /// The font and brush are created per call and disposed at the end.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int height = itemRect.Height / 3;
            Font font = new Font("Arial", 16f, FontStyle.Regular);
            Image image = ImagesManager.Setup.DataManage_DataLoggerIcon;
            if(image!=null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(itemRect.Left + 10, itemRect.Top+10, image.Width, image.Height), Alignment.MiddleLeft);
            Brush brush = new SolidBrush(Color.White);

            LoggerHeader header;
            if (LoggerHeader.LoadProfile(obj.FullName, out header))
            {
                int flags = 0x48000 | 0x4;
                // The name band leaves 30 px more on the right while in delete mode, when items
                // are drawn with check boxes.
                Native.DrawText(g, header.Name, font, Color.White, new Rectangle(itemRect.Left + 10 + image.Width + 10, itemRect.Top, DeleteMode ? itemRect.Width - 40 - image.Width - 10 : itemRect.Width - 10 - image.Width - 10, height), flags);
                Native.DrawText(g, header.Operator == null ? string.Empty : header.Operator, font, Color.White, new Rectangle(itemRect.Left + 10 + image.Width + 10, itemRect.Top + height, itemRect.Width - 10 - image.Width - 10, height), flags);
                // The start time starts at the cell's left edge under the icon rather than beside
                // it.
                g.DrawString(header.StartTime.ToDateTimeString(" "), font, brush, new Rectangle(itemRect.Left + 10, itemRect.Top + height*2, itemRect.Left + itemRect.Width, height), ucGenericPageList<string, string>.MiddleLeftFormat);
            }
            font.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Returns the slice of _fileInfos for one page. Example: 23 files and 10 items per page
        /// give index 0 and count 23, so 10 items for page 0; page 2 gives index 20 and count 3, so
        /// the last 3 files.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int index = pageIndex * _pnlList.ItemsPerPage;
            int count = _fileInfos.Count - index;
            return _fileInfos.GetRange(index, (count < 0) ? 0 : (count < _pnlList.ItemsPerPage ? count : _pnlList.ItemsPerPage));
        }

        /// <summary>
        /// A new page can have a different number of checked items, so the select-all state is
        /// recomputed along with the indicator.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
            JudgeBtnSelectAllState();
        }

        /// <summary>
        /// In delete mode a tap toggles the file's membership in the selection, keyed by Name, and
        /// Delete is enabled only while something is selected. Otherwise the header JSON is read
        /// and ResultForm opens modally; the list is reloaded only when that form returns OK and
        /// reports a deletion.
        /// </summary>
        private void item_Click(FileInfo info)
        {
            if (DeleteMode)
            {
                if (_selectedInfos.Exists(x => x.Name == info.Name)) _selectedInfos.Remove(info);
                else _selectedInfos.Add(info);
                JudgeBtnSelectAllState();
                btnDelete.Enabled=(_selectedInfos.Count > 0);
                titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
            }
            else
            {
                // The base name without extension is the key shared by a record's header, data and
                // index files.
                string fileName = Path.GetFileNameWithoutExtension(info.FullName);
                StreamReader sr = new StreamReader(info.FullName);
                string headerStr = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                LoggerHeader header= Newtonsoft.Json.JsonConvert.DeserializeObject<LoggerHeader>(headerStr);
              
                using (Result.ResultForm result = new Result.ResultForm(fileName,header))
                {
                    if (result.ShowDialog() == DialogResult.OK && result.isDeleted)
                    {
                        GetAllInfos();
                        _pnlList.TotalItemCount = _fileInfos.Count;
                        _pnlList.UpdateCurrentPage();
                        UpdateResults();
                    }
                }
            }
        }

        /// <summary>
        /// Compares the number of items on the current page with the grid's checked count for that
        /// page. Example: 23 files, 10 per page, page 2 gives min(3, 10) = 3; if 3 are checked,
        /// _selectedAll becomes true and the button shows UnSelect. Outside delete mode nothing
        /// changes.
        /// </summary>
        private void JudgeBtnSelectAllState()
        {
            if (DeleteMode)
            {
                int count = Math.Min(_fileInfos.Count - _pnlList.CurrentPageIndex * _pnlList.ItemsPerPage, _pnlList.ItemsPerPage);
                if (_pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex) < count)
                {
                    _selectedAll = false;
                    btnSelecteAll.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.AllSelect;
                }
                else
                {
                    _selectedAll = true;
                    btnSelecteAll.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.UnSelect;
                }
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        private void UpdateResults()
        {
            // Rereads the folder, then recalculates the indicator's page total and visibility from
            // the grid. It is called after every create, save, delete or return from a record.
            GetAllInfos();
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.UpdateCurrentPage();
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            pageIndicator.Visible = pageIndicator.TotalPageNo > 1;

        }

        /// <summary>
        /// Hides Create, stretches Delete across the full 480 px row, and switches the left title
        /// button to Back with home shown.
        /// </summary>
        private void SetSeeUI()
        {
            btnCreate.Visible = false;
            btnDelete.Location = new Point(0, 740);
            btnDelete.Size = new Size(480, 60);
            titleBar.LeftButton.Image = ImagesManager.General.Back;
            titleBar.IsShowHome = true;

        }

        /// <summary>
        /// 保存设置的信息，并将缓存文件移走
        /// </summary>
        private void SaveLoggerData()
        {
            // Gets a name and operator from LoggerSaveForm; cancelling that dialog sets result to
            // false and skips the save loop. Exceptions are only written to the log as a stack
            // trace, so the form stays open.
            try
            {
                string name = string.Empty;
                string oper = string.Empty;
                bool result=true;
                using (LoggerSaveForm saveName = new LoggerSaveForm())
                {
                    if (saveName.ShowDialog() == DialogResult.OK)
                    {
                        name = saveName.LoggerName;
                        oper = saveName.LoggerOperator;
                    }
                    else
                    {
                        result = false;
                    }
                }

                bool saveSuccess = true;
                // Repeats Logger.Entity.SaveData until it returns true (break) or the user picks
                // Cancel in the retry popup, which clears saveSuccess.
                while (saveSuccess && result)
                {
                    bool re = Logger.Entity.SaveData(name, oper);
                    if (re)
                    {
                        break;
                    }
                    else
                    {
                        if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_SaveDataFailed"), StringsManager.GetString("DataLogger"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Cancel) saveSuccess = false;
                    }
                }

                // The temp files are removed whether the save succeeded, failed or was cancelled,
                // so the leftover run is discarded in each case; the list is then refreshed to
                // show any newly saved record.
                if (File.Exists(FilePath.DataLoggerTempHeader)) File.Delete(FilePath.DataLoggerTempHeader);
                if (File.Exists(FilePath.DataLoggerTempData)) File.Delete(FilePath.DataLoggerTempData);
                if (File.Exists(FilePath.DataLoggerTempImage)) File.Delete(FilePath.DataLoggerTempImage);
                if (File.Exists(FilePath.DataLoggerTempDataIndex)) File.Delete(FilePath.DataLoggerTempDataIndex);
                UpdateResults();
            }
            catch (Exception ex)
            {
                LogHelper.WriteInfo(typeof(ResultsForm), ex.StackTrace);
            }
        }


        /// <summary>
        /// In delete mode the left title button acts as Back: it leaves delete mode and re-enables
        /// Delete, which was disabled when delete mode was entered. Otherwise it closes the form
        /// with Cancel.
        /// </summary>
        private void TopButton_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                SuspendLayout();
                DeleteMode = false;
                btnDelete.Enabled = true;
                _pnlList.Update();
                ResumeLayout();
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// The save-or-discard prompt is queued with BeginInvoke, so it runs on the UI thread after
        /// OnLoad returns rather than inside the load handling.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Logger.Entity.CheckTempData())
            {
                UIThreadDelegate uiDelegate = new UIThreadDelegate(() =>
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("DataLogger_SaveLastData"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        SaveLoggerData();
                    }
                    else
                    {
                        // Declining discards the temp header, data and image files.
                        if (File.Exists(FilePath.DataLoggerTempHeader)) File.Delete(FilePath.DataLoggerTempHeader);
                        if (File.Exists(FilePath.DataLoggerTempData)) File.Delete(FilePath.DataLoggerTempData);
                        if (File.Exists(FilePath.DataLoggerTempImage)) File.Delete(FilePath.DataLoggerTempImage);
                    }
                });
                BeginInvoke(uiDelegate);
            }
        }

        /// <summary>
        /// The numeric box works with 1-based page numbers from 1 to TotalPageCount, while the grid
        /// is 0-based: entering 3 selects page index 2.
        /// </summary>
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox numericBox = new NewNumericBox(1, _pnlList.TotalPageCount, 0, null)
            {
                Style = TextStyle.Integer,
                Value = _pnlList.CurrentPageIndex + 1,
                Title = StringsManager.GetString("PageNumber")
            })
            {
                if (numericBox.ShowDialog() == DialogResult.OK)
                {
                    var index = (int)(numericBox.Value);
                    _pnlList.SetCurrentPage(index - 1);
                }
            }
        }

        /// <summary>
        /// Forwards page changes made on the indicator to the grid.
        /// </summary>
        private void ucPageIndicator_selectIndexChanged(int currentIndex, int count)
        {
            _pnlList.SetCurrentPage(currentIndex);
        }

        /// <summary>
        /// The first tap enters delete mode with Delete disabled until an item is checked; a tap
        /// while in delete mode deletes the selection after confirmation and, when
        /// EnabledBlockDataSecurity is on, a password check. With nothing selected the tap does
        /// nothing.
        /// </summary>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)//删除操作
            {
                if (_selectedInfos.Count > 0)
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        if (VALBERA.Core.AuthorityManager.EnabledBlockDataSecurity && !AuthorityManagerHelper.CheckPassword(Core.AuthorityManager.DataPassword, Core.AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                        {
                            return;
                        }
                        // Each record is three files sharing a base name: a header record
                        // run1.json leads to run1.json in the header folder plus run1.txt and
                        // run1Index.txt in the data folder.
                        foreach (var info in _selectedInfos)
                        {
                            string fileName = Path.GetFileNameWithoutExtension(info.FullName);
                            File.Delete(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, fileName));
                            File.Delete(string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, fileName));
                            File.Delete(string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, fileName));

                        }
                        // The list is refreshed before leaving delete mode, so the grid is
                        // restyled with the new file count.
                        UpdateResults();
                        DeleteMode = false;
                    }
                }
            }
            else
            {
                DeleteMode = true;
                btnDelete.Enabled = false;
            }
        }
        /// <summary>
        /// Toggles the check state of the current page only, and does nothing when the page is
        /// empty. Items on that page are added to or removed from _selectedInfos by Name without
        /// duplicates, so selections on other pages are kept.
        /// </summary>
        private void btnSelecteAll_Tapped(object sender, EventArgs e)
        {

            var currentPageItems = pnlList_GetListPageData(_pnlList.CurrentPageIndex);
            if (currentPageItems.Count > 0)
            {

                _selectedAll = !_selectedAll;
                btnSelecteAll.Image = _selectedAll ? ImagesManager.BottomWhiteButton.UnSelect : ImagesManager.BottomWhiteButton.AllSelect;
                _pnlList.CheckCurrentPageItems(_selectedAll);
                // Delete is enabled when the grid reports at least one checked value.
                btnDelete.Enabled=(_pnlList.GetCheckedValues().Count() > 0);
                for (int i = 0; i < currentPageItems.Count; i++)
                {
                    if (_selectedAll)
                    {
                        if (!_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name)) _selectedInfos.Add(currentPageItems[i]);
                    }
                    else
                    {
                        if (_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name)) _selectedInfos.Remove(currentPageItems[i]);
                    }
                }
                titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
            }
        }
        /// <summary>
        /// Auto-sleep is turned off while the modal DataLoggerForm runs and back on after it
        /// closes. The list is refreshed to pick up any new record, then the logger channels are
        /// cleared; if that fails an error sound plays.
        /// </summary>
        private void btnCreate_Tapped(object sender, EventArgs e)
        {
            using(DataLoggerForm form = new DataLoggerForm())
            {
                PowerManager.SetAutoSleepEnable(false);               
                form.ShowDialog();
                PowerManager.SetAutoSleepEnable(true);
                UpdateResults();
                if (!ChannelManager.Entity.DataLoggerClearChannels())
                {
                    Sound.Error();
                    return;
                }
            }

        }

        /// <summary>
        /// After confirmation and the optional password, the whole DataLogger folder is deleted
        /// recursively and its subfolders, including Temp, are recreated so later reads and writes
        /// find them. The form then returns to normal mode with Delete enabled.
        /// </summary>
        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteAllItems"), StringsManager.GetString("DataLogger"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                if (VALBERA.Core.AuthorityManager.EnabledBlockDataSecurity && !AuthorityManagerHelper.CheckPassword(Core.AuthorityManager.DataPassword, Core.AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                {
                    return;
                }
                DirectoryInfo dir = new DirectoryInfo(FilePath.DataLogger);
                dir.Delete(true);
                if (!Directory.Exists(FilePath.DataLogger)) Directory.CreateDirectory(FilePath.DataLogger);
                if (!Directory.Exists(FilePath.DataLoggerData)) Directory.CreateDirectory(FilePath.DataLoggerData);
                if (!Directory.Exists(FilePath.DataLoggerHeader)) Directory.CreateDirectory(FilePath.DataLoggerHeader);
                if (!Directory.Exists(FilePath.DataLoggerImage)) Directory.CreateDirectory(FilePath.DataLoggerImage);
                if (!Directory.Exists(FilePath.DataLoggerTemp)) Directory.CreateDirectory(FilePath.DataLoggerTemp);
                UpdateResults();
                DeleteMode = false;
                btnDelete.Enabled = true;
            }
        }

        /// <summary>
        /// Refreshes on Load as well, so the list reflects the folder at the moment the form is
        /// shown, not only at construction.
        /// </summary>
        private void ResultsForm_Load(object sender, EventArgs e)
        {
            UpdateResults();
        }
    }
}

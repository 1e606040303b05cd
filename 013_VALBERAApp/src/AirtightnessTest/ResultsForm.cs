/*
 * Lists saved airtightness test results as a paged two-column grid of header files, newest first.
 * From here the user can open a result in a details dialog, start a new test, or delete selected
 * or all results; on load it also offers to save leftover temporary test data. GetAllInfos reloads
 * _fileInfos from the header directory, and the grid pulls each page out of that list by index, so
 * any change on disk must be followed by UpdateResults. The DeleteMode setter switches the bottom
 * bar, title and item style between browsing and multi-select deletion, and _selectedInfos holds
 * the checked files across pages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Resources.Themes;
using VALBERA.App.AirtightnessTest;
using VALBERA.Core;
using SelreFen.OS;
using SelreFen.IO.Log;
using Newtonsoft.Json;
using SelreFen.Application.Core;
using VALBERA.App.AirtightnessTest.Form;
using VALBERA.UI.Components;
using VALBERA.App.AirtightnessTest.Result;
using VALBERA.App.Airtightness;
using VALBERA.Core.Power;
using static VALBERA.App.Airtightness.Logger;

namespace VALBERA.App.AirtightnessTest
{
    /// <summary>
    /// Full-screen result browser laid out for a 480×800 client area, with a title bar, a grid, a
    /// page indicator and a bottom button row.
    /// </summary>
    public class ResultsForm : VALBERA.Windows.Forms.ucForm
    {
        /// <summary>
        /// Files checked in delete mode, matched by Name when tested; cleared whenever DeleteMode
        /// is set, so the "Selected" count starts at zero.
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Header files sorted by descending CreationTime; replaced by GetAllInfos, and each grid
        /// page is a slice of it.
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();

        /// <summary>
        /// Setting true shrinks the delete button to 160 pixels at x 160, between select-all (x 0)
        /// and delete-all (x 320), hides create and switches items to checkboxes. Setting false
        /// restores the normal or see-mode layout.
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
                    btnDelete.Size = new System.Drawing.Size(160, 60);
                    btnDelete.Location = new Point(160, 740);
                    btnDelete.Image = VALBERA.Resources.ImagesManager.File.File_Delete;
                    btnCreate.Visible = false;
                    btnSelecteAll.Visible = true;
                    btnDeleteAll.Visible = true;
                    btnSelecteAll.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.AllSelect;
                    _selectedInfos.Clear();
                    _selectedAll = false;
                    // Guards the setter against running before InitialPageList has created the
                    // grid.
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.RectWithCheckBox;
                        _pnlList.UpdateCurrentPage();
                    }

                    titleBar.Title = string.Format("{0}{1}", VALBERA.Resources.StringsManager.GetString("Selected"), _selectedInfos.Count);
                    titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Back;
                }
                else
                {
                    btnDelete.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Delete;
                    titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Home;
                    // In see mode, SetSeeUI gives the delete button the full width instead of
                    // sharing the row with create.
                    if (!IsSeeMode)
                    {
                        btnDelete.Size = new System.Drawing.Size(240, 60);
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
                        _pnlList.ItemStyle = ListItemStyle.Rectangle;
                        _pnlList.UpdateCurrentPage();
                    }
                    titleBar.Title = VALBERA.Resources.StringsManager.GetString("Airtightness_Test");
                }
            }
        }
        /// <summary>
        /// Setting true applies the see-mode layout at once; setting false changes no layout until
        /// DeleteMode is next set to false.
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
                {
                    SetSeeUI();
                }
            }
        }

        private VALBERA.Windows.Forms.ucPageGrid<FileInfo> _pnlList = null;
        private bool _selectedAll = false;
        private bool _deleteMode = false;
        private bool _isSeeMode = false;
        private const int RESULTS_VERTIAL_INTERVEL = 21;
        private const int RESULTS_HORIZONTAL_INTERVEL = 5;

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private ucButton btnDelete;
        private ucButton btnSelecteAll;
        private ucAutoPageIndicator pageIndicator;
        private ucButton btnCreate;
        private ucButton btnDeleteAll;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Order matters: the directories must exist before GetAllInfos enumerates them, _fileInfos
        /// must be filled before InitialPageList reads its count, and DeleteMode is set last
        /// because its setter touches the grid.
        /// </summary>
        public ResultsForm()
        {
            this.InitializeComponent();

            this.titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Home;
            this.titleBar.IsShowHome = false;
            this.titleBar.LeftButton.Tapped += new EventHandler(this.TopButton_Tapped);

            this.btnCreate.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.Add;
            this.btnDeleteAll.Image = VALBERA.Resources.ImagesManager.BottomWhiteButton.File_Clear;

            this.pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            this.pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(ucPageIndicator_selectIndexChanged);

            if (!Directory.Exists(FilePath.AirTightness)) Directory.CreateDirectory(FilePath.AirTightness);
            if (!Directory.Exists(FilePath.AirTightnessData)) Directory.CreateDirectory(FilePath.AirTightnessData);
            if (!Directory.Exists(FilePath.AirTightnessHeader)) Directory.CreateDirectory(FilePath.AirTightnessHeader);
            if (!Directory.Exists(FilePath.AirTightnessImage)) Directory.CreateDirectory(FilePath.AirTightnessImage);

            this.SuspendLayout();

            this.GetAllInfos();
            
            this.InitialPageList();

            this.DeleteMode = false;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Re-creates the header directory if it is missing, for example after delete-all, then
        /// lists every file in it with the newest creation time first.
        /// </summary>
        private void GetAllInfos()
        {
            if (!Directory.Exists(FilePath.AirTightnessHeader)) Directory.CreateDirectory(FilePath.AirTightnessHeader);
            this._fileInfos.Clear();
            DirectoryInfo d = new DirectoryInfo(FilePath.AirTightnessHeader);
            FileInfo[] fs = d.GetFiles();
            _fileInfos = fs.ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        /// <summary>
        /// Builds a grid of 2 columns by 5 rows inside 480×600 at y 120 and wires its callbacks.
        /// The page indicator is shown only when there is more than one page, then it is synced to
        /// the current page.
        /// </summary>
        private void InitialPageList()
        {
            if (_pnlList == null)
                _pnlList = new VALBERA.Windows.Forms.ucPageGrid<FileInfo>();
            _pnlList.Location = new System.Drawing.Point(0, 120);
            _pnlList.Size = new System.Drawing.Size(480, 600);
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
            _pnlList.OnItemClicked += new VALBERA.Windows.Forms.ucGenericPageGrid<FileInfo, FileInfo>.OnItemClickedHandler(item_Click);
            _pnlList.OnPageIndexChanged += new VALBERA.Windows.Forms.ucGenericPageGrid<FileInfo, FileInfo>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pnlList.GetPageData += new VALBERA.Windows.Forms.ucGenericPageGrid<FileInfo, FileInfo>.GetPageDataHandler(pnlList_GetListPageData);
            _pnlList.OnDrawItem += new VALBERA.Windows.Forms.ucGenericPageGrid<FileInfo, FileInfo>.OnDrawItemHandler(pnlList_DrawItem);
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.Parent = this;
            this.pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Splits the item into three equal bands, for example 32 pixels each for a 96-pixel item.
        /// Name goes in the top band and operator in the middle, both right of the icon; start time
        /// goes in the bottom band. Only the icon is drawn if the header fails to load.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int heightInterval = itemRect.Height / 3;

            System.Drawing.Font font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);

            Image image = Resources.ImagesManager.Setup.DataManage_DataLoggerIcon;
            if (image != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(itemRect.Left + 10, itemRect.Top + 10, image.Width, image.Height), VALBERA.Windows.Forms.Alignment.MiddleCenter);
            Brush brush = new SolidBrush(System.Drawing.Color.White);
            LoggerHeader header = null;
            if (LoggerHeader.LoadProfile(obj.FullName, out header))
            {
                // The text flags are combined bitwise and passed unchanged to Native.DrawText for
                // both text bands.
                int drawTextFormatFlag = 0x48000;
                drawTextFormatFlag |= 0x4;
                // In delete mode the name band is 30 pixels narrower, while items use the checkbox
                // style.
                Native.DrawText(g, header.Name, font, System.Drawing.Color.White, new Rectangle(itemRect.Left + 10 + image.Width + 10, itemRect.Top, DeleteMode ? itemRect.Width - 40 - image.Width - 10 : itemRect.Width - 10 - image.Width - 10, heightInterval), drawTextFormatFlag);
                Native.DrawText(g, header.Operator == null ? string.Empty : header.Operator, font, System.Drawing.Color.White, new Rectangle(itemRect.Left + 10 + image.Width + 10, itemRect.Top + heightInterval, itemRect.Width - 10 - image.Width - 10, heightInterval), drawTextFormatFlag);
                g.DrawString(header.StartTime.ToDateTimeString(" "), font, brush, new Rectangle(itemRect.Left + 10, itemRect.Top + heightInterval * 2, itemRect.Left + itemRect.Width, heightInterval), ucGenericPageList<string, string>.MiddleLeftFormat);
            }

            // The font and brush are created for each item drawn, so they are released here.
            font.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Returns the slice for one page. With 23 files and 10 items per page, page 2 skips 20,
        /// leaves 3, and returns GetRange(20, 3); earlier pages return a full 10.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int skipCount = pageIndex * this._pnlList.ItemsPerPage;
            int leftCount = this._fileInfos.Count - skipCount;
            return this._fileInfos.GetRange(skipCount, leftCount < 0 ? 0 :
                leftCount < this._pnlList.ItemsPerPage ? leftCount : this._pnlList.ItemsPerPage);
        }

        /// <summary>
        /// Select-all state depends on the page, so it is re-evaluated whenever the page changes.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            this.pageIndicator.SelectedPageIndex = currentPage;
            this.JudgeBtnSelectAllState();
        }

        /// <summary>
        /// In delete mode a tap toggles the file in the selection. Otherwise the header JSON is
        /// read and ResultDetailsForm opens under the file's base name, the same base name that
        /// pairs the header with its data and image files.
        /// </summary>
        private void item_Click(FileInfo info)
        {
            if (DeleteMode)
            {
                if (this._selectedInfos.Exists(x => x.Name == info.Name)) this._selectedInfos.Remove(info);
                else this._selectedInfos.Add(info);
                this.JudgeBtnSelectAllState();

                // Delete stays disabled until at least one item is checked.
                this.btnDelete.Enabled = this._selectedInfos.Count > 0;
                titleBar.Title = string.Format("{0}{1}", VALBERA.Resources.StringsManager.GetString("Selected"), _selectedInfos.Count);
            }
            else
            {
                string fileName = Path.GetFileNameWithoutExtension(info.FullName);
                LoggerHeader finalHeader = null;
                try
                {
                    StreamReader stream = new StreamReader(info.FullName);
                    string text = stream.ReadToEnd();
                    stream.Close();
                    stream.Dispose();
                    finalHeader = JsonConvert.DeserializeObject<LoggerHeader>(text);
                }
                catch (Exception e)
                {
                    // An unreadable header is logged and the details form is not opened.
                    SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ResultsForm), e.StackTrace);
                    return;
                }
                
                try
                {
                    
                    using (ResultDetailsForm form = new ResultDetailsForm(fileName, finalHeader))
                    {
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            // The details form can delete the result itself; only then is the list
                            // reloaded from disk.
                            if (form.isDeleted)
                            {
                                GetAllInfos();
                                _pnlList.TotalItemCount = _fileInfos.Count;
                                _pnlList.UpdateCurrentPage();
                                UpdateResults();
                            }
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ResultDetailsForm), e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Compares checked items with the number on the current page. With 23 files, 10 per page,
        /// on page 2: min(23 - 20, 10) = 3. Fewer than 3 checked shows AllSelect; otherwise it
        /// shows UnSelect and sets _selectedAll, so the next select-all tap unchecks.
        /// </summary>
        private void JudgeBtnSelectAllState()
        {
            if (DeleteMode)
            {
                int currentPageItemCount = Math.Min(this._fileInfos.Count - this._pnlList.CurrentPageIndex * this._pnlList.ItemsPerPage, this._pnlList.ItemsPerPage);
                if (_pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex) < currentPageItemCount)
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
        /// Reloads from disk, resets the grid's item count, redraws the page and resizes the
        /// indicator, hiding it for a single page.
        /// </summary>
        private void UpdateResults()
        {
            this.GetAllInfos();

            this._pnlList.TotalItemCount = this._fileInfos.Count;
            this._pnlList.UpdateCurrentPage();
            this.pageIndicator.TotalPageNo = this._pnlList.TotalPageCount;
            this.pageIndicator.Visible = this.pageIndicator.TotalPageNo > 1;
        }

        /// <summary>
        /// Hides create, stretches delete across the full 480-pixel row and shows a back icon on
        /// the title bar.
        /// </summary>
        private void SetSeeUI()
        {
            btnCreate.Visible = false;
            btnDelete.Location = new Point(0, 740);
            btnDelete.Size = new System.Drawing.Size(480, 60);
            titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Back;
        }
        /// <summary>
        /// Asks for a name and operator, then retries Entity.SaveData until it succeeds or the user
        /// cancels the retry prompt. Cancelling the name dialog skips saving.
        /// </summary>
        private void SaveLoggerData()
        {
            String DataName = string.Empty;
            String DataOperator = string.Empty;
            bool IsNameSetOK = true;
            using (LoggerSaveForm dlg = new LoggerSaveForm())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    DataName = dlg.LoggerName;
                    DataOperator = dlg.LoggerOperator;
                }
                else
                {
                    IsNameSetOK = false;
                }
            }

            // The loop runs only when the name dialog returned OK.
            while (true && IsNameSetOK)
            {
                if (Entity.SaveData(DataName, DataOperator))
                {
                    break;
                }
                else
                {
                    if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("DataLogger_SaveDataFailed"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        break;
                }
            }
            // The temporary header, data and image files are deleted in every case, whether saving
            // succeeded, failed or was skipped, so the prompt is not raised again for the same
            // data.
            if (File.Exists(FilePath.AirTightnessTempHeader))
                File.Delete(FilePath.AirTightnessTempHeader);
            if (File.Exists(FilePath.AirTightnessTempData))
                File.Delete(FilePath.AirTightnessTempData);
            if (File.Exists(FilePath.AirTightnessTempImage))
                File.Delete(FilePath.AirTightnessTempImage);
            this.UpdateResults();

        }

        /// <summary>
        /// The left title button either leaves delete mode or closes the form with Cancel.
        /// </summary>
        private void TopButton_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                this.SuspendLayout();
                DeleteMode = false;
                // Entering delete mode disabled this button, so it is re-enabled on the way out.
                this.btnDelete.Enabled = true;
                this._pnlList.Update();
                this.ResumeLayout();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// When Entity.CheckTempData reports leftover data, the prompt is queued with BeginInvoke
        /// so it appears after loading finishes. OK saves the data; Cancel deletes the temporary
        /// files.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Entity.CheckTempData() == true)
            {
                BeginInvoke((UIThreadDelegate)(() =>
                {
                    if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("DataLogger_SaveLastData"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        SaveLoggerData();
                    }
                    else
                    {
                        if (File.Exists(FilePath.AirTightnessTempHeader))
                            File.Delete(FilePath.AirTightnessTempHeader);
                        if (File.Exists(FilePath.AirTightnessTempData))
                            File.Delete(FilePath.AirTightnessTempData);
                        if (File.Exists(FilePath.AirTightnessTempImage))
                            File.Delete(FilePath.AirTightnessTempImage);
                    }
                }
                ));
            }
        }
        /// <summary>
        /// After confirmation, deletes the whole AirTightness tree recursively and re-creates its
        /// subdirectories, including Temp, so later reads and saves find them. Then it refreshes
        /// and leaves delete mode.
        /// </summary>
        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {
            if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("AskToDeleteAllItems"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                DirectoryInfo d = new DirectoryInfo(FilePath.AirTightness);
                d.Delete(true);
                if (!Directory.Exists(FilePath.AirTightness)) Directory.CreateDirectory(FilePath.AirTightness);
                if (!Directory.Exists(FilePath.AirTightnessData)) Directory.CreateDirectory(FilePath.AirTightnessData);
                if (!Directory.Exists(FilePath.AirTightnessHeader)) Directory.CreateDirectory(FilePath.AirTightnessHeader);
                if (!Directory.Exists(FilePath.AirTightnessImage)) Directory.CreateDirectory(FilePath.AirTightnessImage);
                if (!Directory.Exists(FilePath.AirTightnessTemp)) Directory.CreateDirectory(FilePath.AirTightnessTemp);
                this.UpdateResults();
                DeleteMode = false;
                this.btnDelete.Enabled = true;
            }
        }

        /// <summary>
        /// The numeric box accepts 1-based page numbers from 1 to TotalPageCount, so the grid's
        /// 0-based index is shifted on the way in and out.
        /// </summary>
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            using (var nb = new VALBERA.UI.Components.NewNumericBox(1, this._pnlList.TotalPageCount))
            {
                nb.Style = VALBERA.Windows.Forms.TextStyle.Data;
                nb.Value = this._pnlList.CurrentPageIndex + 1;
                nb.Title = VALBERA.Resources.StringsManager.GetString("PageNumber");
                if (nb.ShowDialog() == DialogResult.OK)
                {
                    // calc page index
                    int pageNo = (int)(nb.Value);
                    this._pnlList.SetCurrentPage(pageNo - 1);
                }
            }
        }

        /// <summary>
        /// Keeps the grid on the page chosen in the indicator.
        /// </summary>
        private void ucPageIndicator_selectIndexChanged(int currentIndex, int count)
        {
            this._pnlList.SetCurrentPage(currentIndex);
        }

        /// <summary>
        /// The first tap enters delete mode with the button disabled until something is checked. A
        /// later tap, after confirmation, removes the header .json, data .txt and image .png that
        /// share each selected base name.
        /// </summary>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                if (_selectedInfos.Count > 0)
                {
                    if (VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("AskToDeleteSelectedItems"), VALBERA.Resources.StringsManager.GetString("Airtightness_Test"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        foreach (FileInfo item in _selectedInfos)
                        {
                            string fileName = Path.GetFileNameWithoutExtension(item.FullName);
                            // File.Delete does not throw for a missing file, so an absent data or
                            // image file does not stop the loop.
                            File.Delete(string.Format("{0}\\{1}.json", FilePath.AirTightnessHeader, fileName));
                            File.Delete(string.Format("{0}\\{1}.txt", FilePath.AirTightnessData, fileName));
                            File.Delete(string.Format("{0}\\{1}.png", FilePath.AirTightnessImage, fileName));
                        }
                        UpdateResults();
                        DeleteMode = false;
                    }
                }
            }
            else
            {
                DeleteMode = true;
                this.btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// Checks or unchecks only the current page. Selections made on other pages stay in
        /// _selectedInfos, so the title shows the total across all pages.
        /// </summary>
        private void btnSelecteAll_Tapped(object sender, EventArgs e)
        {
            List<FileInfo> currentPageItems = this.pnlList_GetListPageData(this._pnlList.CurrentPageIndex);
            if (currentPageItems.Count > 0)
            {
                _selectedAll = !_selectedAll;
                btnSelecteAll.Image = _selectedAll ? VALBERA.Resources.ImagesManager.BottomWhiteButton.UnSelect : VALBERA.Resources.ImagesManager.BottomWhiteButton.AllSelect;
                _pnlList.CheckCurrentPageItems(_selectedAll);
                // The enabled state comes from the grid's checked values, not from _selectedInfos.
                btnDelete.Enabled = this._pnlList.GetCheckedValues().Count() > 0;

                for (int i = 0; i < currentPageItems.Count; i++)
                {
                    if (_selectedAll)
                    {
                        // Matching by Name avoids adding the same file twice when a page is
                        // selected again.
                        if (!_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name)) _selectedInfos.Add(currentPageItems[i]);
                    }
                    else
                    {
                        if (_selectedInfos.Exists(x => x.Name == currentPageItems[i].Name)) _selectedInfos.Remove(currentPageItems[i]);
                    }
                }
                titleBar.Title = string.Format("{0}{1}", VALBERA.Resources.StringsManager.GetString("Selected"), _selectedInfos.Count);
            }
        }

        /// <summary>
        /// Auto-sleep is turned off while the test configuration dialog is open and turned back on
        /// afterwards. The list is then refreshed so a newly saved result appears.
        /// </summary>
        private void btnCreate_Tapped(object sender, EventArgs e)
        {
            using (var frm = new AirTightnessTestConfigForm())
            {
                PowerManager.SetAutoSleepEnable(false);

                frm.ShowDialog();

                PowerManager.SetAutoSleepEnable(true);
                this.UpdateResults();
            }
        }

        /// <summary>
        /// Refreshes the list once the form is loaded.
        /// </summary>
        private void ResultsForm_Load(object sender, EventArgs e)
        {
            this.UpdateResults();
        }

        /// <summary>
        /// Releases designer components before the base form disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Fixes the layout: title bar at y 50, page indicator at y 705, and a 60-pixel button row
        /// at y 740. Normally delete and create each take half the row; select-all and delete-all
        /// stay hidden until delete mode.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDelete = new VALBERA.Windows.Forms.ucButton();
            this.btnSelecteAll = new VALBERA.Windows.Forms.ucButton();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.btnCreate = new VALBERA.Windows.Forms.ucButton();
            this.btnDeleteAll = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftAndRight;
            this.titleBar.TabIndex = 1;
            // 
            // btnDelete
            // 
            this.btnDelete.CancelSelectedColor = false;
            this.btnDelete.IsDefaultColorKey = true;
            this.btnDelete.Location = new System.Drawing.Point(0, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(240, 60);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TextMarin = 0;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Tapped);
            // 
            // btnSelecteAll
            // 
            this.btnSelecteAll.CancelSelectedColor = false;
            this.btnSelecteAll.IsDefaultColorKey = true;
            this.btnSelecteAll.Location = new System.Drawing.Point(0, 740);
            this.btnSelecteAll.Name = "btnSelecteAll";
            this.btnSelecteAll.Size = new System.Drawing.Size(160, 60);
            this.btnSelecteAll.TabIndex = 3;
            this.btnSelecteAll.TextHeight = 50;
            this.btnSelecteAll.TextMarin = 0;
            this.btnSelecteAll.TransParent = false;
            this.btnSelecteAll.Visible = false;
            this.btnSelecteAll.Tapped += new System.EventHandler(this.btnSelecteAll_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.pageIndicator.Location = new System.Drawing.Point(85, 705);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // btnCreate
            // 
            this.btnCreate.CancelSelectedColor = false;
            this.btnCreate.IsDefaultColorKey = true;
            this.btnCreate.Location = new System.Drawing.Point(240, 740);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(240, 60);
            this.btnCreate.TabIndex = 4;
            this.btnCreate.TextHeight = 50;
            this.btnCreate.TextMarin = 0;
            this.btnCreate.TransParent = false;
            this.btnCreate.Tapped += new System.EventHandler(this.btnCreate_Tapped);
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.CancelSelectedColor = false;
            this.btnDeleteAll.IsDefaultColorKey = true;
            this.btnDeleteAll.Location = new System.Drawing.Point(320, 740);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(160, 60);
            this.btnDeleteAll.TabIndex = 4;
            this.btnDeleteAll.TextHeight = 50;
            this.btnDeleteAll.Visible = false;
            this.btnDeleteAll.TextMarin = 0;
            this.btnDeleteAll.TransParent = false;
            this.btnDeleteAll.Tapped += new System.EventHandler(this.btnDeleteAll_Tapped);
            // 
            // ResultsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSelecteAll);
            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.btnCreate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultsForm";
            this.Text = "ResultsForm";
            this.Load += new System.EventHandler(this.ResultsForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

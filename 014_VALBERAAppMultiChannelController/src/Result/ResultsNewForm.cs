/*
 * Lists the saved multi-channel configurations as a paged, two-column grid of tiles, newest first,
 * and lets the user open one, create one, or delete some or all of them. The files are read from
 * the headers folder into a list, and the grid pulls each page from that list through a callback
 * and draws each tile by loading the file's profile. The DeleteMode property is the shared switch:
 * it rearranges the bottom buttons, turns check boxes on or off and resets the selection, and
 * every tap handler branches on it. Opening a tile loads its channels, copies its identity into
 * the settings and closes the form with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using System.IO;
using System.Linq;

using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources.Themes;
using SelreFen.OS;
using VALBERA.UI.Base;

using VALBERA.App.MultiChannelController.Base;
using VALBERA.App.MultiChannelController.Form;
using SystemIO = System.IO;

namespace VALBERA.App.MultiChannelController.Result
{
    public class ResultsNewForm : ucForm
    {
        private const int RESULTS_VERTIAL_INTERVEL = 21;
        private const int RESULTS_HORIZONTAL_INTERVEL = 5;

        /// <summary>
        /// Files checked in delete mode, matched against tiles by Name; cleared on every change of
        /// DeleteMode.
        /// </summary>
        List<FileInfo> _selectedInfos = new List<FileInfo>();
        /// <summary>
        /// Backing list for the grid, sorted newest first by creation time; page data and item
        /// counts are all computed from it.
        /// </summary>
        List<FileInfo> _fileInfos = new List<FileInfo>();


        /// <summary>
        /// Created in InitialPageList; the DeleteMode setter checks for null because the setter can
        /// run before the grid exists.
        /// </summary>
        ucPageGrid<FileInfo> _pnlList = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// In delete mode the bottom row becomes three 160-wide buttons filling the 480-wide form:
        /// select-all at 0, delete at 160, delete-all at 320. Leaving it restores delete at 0 and
        /// create at 240, each 240 wide, or the see-mode layout.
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
                        _pnlList.ItemStyle = ListItemStyle.CHECKBOX;
                        _pnlList.UpdateCurrentPage();
                    }

                    // The title doubles as a live count of checked items, so it starts at zero
                    // here.
                    titleBar.Title = StringsManager.GetString(StringKey.Selected) + _selectedInfos.Count;
                    titleBar.LeftButton.Image = ImagesManager.General.Back;
                }
                else
                {
                    btnDelete.Image = ImagesManager.BottomWhiteButton.Delete;
                    titleBar.LeftButton.Image = ImagesManager.General.Back;
                    if (!IsSeeMode)
                    {
                        btnDelete.Size = new Size(240, 60);
                        btnDelete.Location = new Point(0, 740);

                        btnDelete.Visible = true;
                        btnCreate.Visible = true;
                    }
                    else
                    {
                        // See mode hides create and widens delete, so the normal two-button layout
                        // must not be applied.
                        SetSeeUI();
                    }


                    btnSelecteAll.Visible = false;
                    btnDeleteAll.Visible = false;

                    _selectedInfos.Clear();

                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.NONE;
                        _pnlList.UpdateCurrentPage();
                    }

                    titleBar.Title = StringsManager.GetString(StringKey.Multi_Config_List);
                }
            }
        }

        /// <summary>
        /// Tracks whether the current page is fully checked; JudgeBtnSelectAllState recomputes it
        /// after each page change or click.
        /// </summary>
        bool _selectedAll = false;
        bool _deleteMode = false;

        bool _isSeeMode = false;

        /// <summary>
        /// Only setting true changes the layout straight away; the DeleteMode setter re-applies it
        /// later when delete mode is left.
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
            get
            {
                return _isSeeMode;
            }
        }

        public ResultsNewForm()
        {
            InitializeComponent();
            titleBar.LeftButton.Image = ImagesManager.General.Back;
            titleBar.LeftButton.Tapped += new EventHandler(TopButton_Tapped);

            btnCreate.Image = ImagesManager.BottomWhiteButton.Add;
            btnDeleteAll.Image = ImagesManager.BottomWhiteButton.File_Clear;

            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(ucPageIndicator_selectIndexChanged);

            // Both folders are made up front so that GetAllInfos and the later delete-all code can
            // rely on them existing.
            if (!Directory.Exists(Core.FilePath.MultiChannelTester)) Directory.CreateDirectory(Core.FilePath.MultiChannelTester);
            if (!Directory.Exists(Core.FilePath.MultiChannelTesterHeaders)) Directory.CreateDirectory(Core.FilePath.MultiChannelTesterHeaders);
            SuspendLayout();

            // Files are loaded before the grid is built, because InitialPageList takes the item
            // count from _fileInfos.
            GetAllInfos();
           
            InitialPageList();

            // Assigning false runs the setter, which lays out the bottom buttons and sets the
            // title for normal mode.
            DeleteMode = false;

            ResumeLayout(false);
        }
        private void GetAllInfos()
        {
            // Without the folder, DirectoryInfo.GetFiles would throw DirectoryNotFoundException.
            if (!Directory.Exists(Core.FilePath.MultiChannelTesterHeaders)) Directory.CreateDirectory(Core.FilePath.MultiChannelTesterHeaders);
             _fileInfos.Clear();
             System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Core.FilePath.MultiChannelTesterHeaders);

             // Every file in the folder is listed, whatever its extension; the newest file gets
             // index 0 and so appears first on page one.
             _fileInfos = di.GetFiles().ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        private void InitialPageList()
        {
            // Reused if already built, so calling this again only re-applies layout and callbacks.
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

            _pnlList.RoundDiameter = 15;//  圆角矩形的圆角 如过大则显示为椭圆
            _pnlList.OnItemClicked = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;

            _pnlList.OnDrawItem = pnlList_DrawItem;

            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.Parent = this;

            // The indicator is hidden when all files fit on a single page.
            pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;

            // Called directly to sync the indicator and select-all state with the starting page.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Splits the tile into thirds: the icon and the name go in the top third and the creation
        /// time in the bottom one. For a tile 90 pixels high, the name box starts 5 below the top
        /// and is 30 high, while the time starts 60 below the top. If the profile does not load,
        /// only the icon is drawn.
        /// </summary>
        void pnlList_DrawItem(System.Drawing.Graphics g, System.IO.FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int itemHeight = itemRect.Height / 3;
           
            Font font = new Font("Arial", 16, FontStyle.Regular);
             Image image = ImagesManager.Menu.menuMultiNoSync;
            if (image != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(itemRect.Left + 10, itemRect.Top + 10, image.Width, image.Height), Alignment.MiddleLeft);
            // A font and brush are created for each tile and disposed at the end, so nothing is
            // held between draws.
            Brush currentBrush = new SolidBrush(ThemesManager.Theme.PageGridItemThirdColor);
            MultiChannelHeader   header = null;

            if (MultiChannelHeader.LoadProfile(obj.FullName, out header))
            {
                const int DT_WORD_ELLIPSIS = 0x00040000;

                const int DT_END_ELLIPSIS = 0x00008000;

                const int DT_VCENTER = 0x00000004;

                // Win32 DrawText flags: the name is cut with an ellipsis if too wide and centred
                // vertically in its box.
                int style = DT_WORD_ELLIPSIS | DT_END_ELLIPSIS;

                style |= DT_VCENTER;

                // In delete mode the name box is 30 pixels narrower than in normal mode, which
                // keeps the name clear of the tile's check box.
                SelreFen.OS.Native.DrawText(g, header.Name, font, Color.Orange, new Rectangle(itemRect.Left + 10 + image.Width + 10, itemRect.Top + 5, DeleteMode? itemRect.Width - 40 - image.Width - 10 : itemRect.Width - 10 - image.Width - 10 , itemHeight), style);
                g.DrawString(header.CreateTime.ToDateTimeString(" "), font, currentBrush, new Rectangle (itemRect.Left + 10, itemRect.Top + itemHeight *2, itemRect.Left+ itemRect.Width, itemHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
            }

            font.Dispose();

            currentBrush.Dispose();
        }

        /// <summary>
        /// Slices one page out of _fileInfos. With 23 files and 10 items per page, page 2 starts at
        /// index 20, count is 3, and GetRange(20, 3) returns the last three files.
        /// </summary>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            int startIndex = pageIndex * _pnlList.ItemsPerPage;
            int count = _fileInfos.Count - startIndex;
            return _fileInfos.GetRange(startIndex, count < 0 ? 0 : count < _pnlList.ItemsPerPage ? count : _pnlList.ItemsPerPage);
        }

        /// <summary>
        /// The grid reports its page changes here, and the indicator and select-all button follow
        /// them.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
            JudgeBtnSelectAllState();
        }
        /// <summary>
        /// In delete mode a tap toggles the file in the selection and refreshes the count and
        /// buttons. Otherwise it opens the configuration and closes the form with OK.
        /// </summary>
        private void item_Click(FileInfo info)
        {
            if (DeleteMode)
            {

                if (_selectedInfos.Exists(x => x.Name == info.Name)) _selectedInfos.Remove(info);
                else _selectedInfos.Add(info);

                JudgeBtnSelectAllState();

                // Delete stays disabled until at least one file is checked, so a second tap on it
                // cannot confirm an empty selection.
                btnDelete.Enabled = _selectedInfos.Count > 0;
                titleBar.Title = StringsManager.GetString(StringKey.Selected) + _selectedInfos.Count;
            }
            else
            {

                var fileName = SystemIO.Path.GetFileNameWithoutExtension(info.FullName);
                SystemIO.StreamReader sr = new SystemIO.StreamReader(info.FullName);
                string text = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                MultiChannelHeader header = null;
                try
                {
                    // A file that is not valid JSON only gets logged; header stays null and the
                    // tap does nothing.
                    header = Newtonsoft.Json.JsonConvert.DeserializeObject<MultiChannelHeader>(text);// 反序列化函数
                }
                catch (Newtonsoft.Json.JsonException ex)
                {
                    LogHelper.WriteDebug(typeof(ResultsNewForm), ex.StackTrace);
                }
                if (header != null)
                {

                    Guid id = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString(StringKey.Msg_Loading_MultiChannel), StringsManager.GetString(StringKey.Title_MultiChannelController));

                    try
                    {
                        // Channels holds comma-separated ids; each one is looked up and its
                        // channel loaded by function type.
                        var channels = header.Channels.Split(',');

                        foreach (var guid in channels)
                        {
                            var item = GlobalUtil.GetChannelData(guid);
                            ChannelManager.Entity.LoadChannel(item.FunctionType, null);
                        }

                    }
                    catch (Exception ex)
                    {

                        LogHelper.WriteDebug(typeof(ResultsNewForm), ex.StackTrace);
                    }

                    // Closed after the try/catch so the splash goes away even when a channel fails
                    // to load.
                    GlobalPopupManager.CloseSplashingPopup(id);

                    // The opened configuration becomes the current one in settings before the form
                    // returns OK.
                    Core.Settings.MultiChannelConfig.Channels = header.Channels;
                    Core.Settings.MultiChannelConfig.Name = header.Name;
                    Core.Settings.MultiChannelConfig.Guid = header.Guid.ToString();
                    DialogResult = DialogResult.OK;
           
                    Close();
                }

            }
        }

        private void JudgeBtnSelectAllState()
        {
            if (DeleteMode)
            {
                // The number of tiles actually on the current page: a full page gives
                // ItemsPerPage, and the last page gives what is left, e.g. 23 files at 10 per page
                // leaves 3 on page 2.
                int currentPageItemCount = Math.Min(_fileInfos.Count - _pnlList.CurrentPageIndex * _pnlList.ItemsPerPage, _pnlList.ItemsPerPage);

                // Fewer checked than shown means the button offers select-all; otherwise it offers
                // unselect.
                if (_pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex) < currentPageItemCount)
                {
                    _selectedAll = false;
                    btnSelecteAll.Image = ImagesManager.BottomWhiteButton.AllSelect;
                }
                else
                {
                    _selectedAll = true;
                    btnSelecteAll.Image = ImagesManager.BottomWhiteButton.UnSelect;
                }
            }
        }

        /// <summary>
        /// Re-reads the folder and resizes the grid and indicator; used after deletes and on form
        /// load.
        /// </summary>
        private void UpdateResults()
        {
           GetAllInfos();

            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.UpdateCurrentPage();
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            pageIndicator.Visible = pageIndicator.TotalPageNo > 1;
        }

        private void SetSeeUI()
        {
            btnCreate.Visible = false;
            btnDelete.Location = new Point(0, 740);
            btnDelete.Size = new Size(480, 60);
            titleBar.LeftButton.Image = ImagesManager.General.Back;
        }

        /// <summary>
        /// The back button first leaves delete mode; only a tap outside delete mode cancels the
        /// form.
        /// </summary>
        private void TopButton_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                this.SuspendLayout();
                DeleteMode = false;
                btnDelete.Enabled = true;
                _pnlList.Update();
                this.ResumeLayout();
            }
            else
            {
                DialogResult = DialogResult.Cancel;   
            }
        }


        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The picker works in pages 1 to TotalPageCount, while the grid counts from zero,
            // hence the plus and minus one.
            using (var frm = new NewNumericBox(1, _pnlList.TotalPageCount, 0, null))
            {
                frm.Style = TextStyle.SIMPLE;
                frm.Value = _pnlList.CurrentPageIndex + 1;
                frm.Title = (StringsManager.GetString(StringKey.PageNumber));

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    int index = (int)frm.Value;
                    _pnlList.SetCurrentPage(index - 1);
                }
            }
        }

        private void ucPageIndicator_selectIndexChanged(int currentIndex, int count)
        {
            _pnlList.SetCurrentPage(currentIndex);
        }

        /// <summary>
        /// The first tap only enters delete mode and disables the button until a tile is checked; a
        /// later tap with a selection asks before deleting.
        /// </summary>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                if (_selectedInfos.Count > 0)
                {
                    var result = GlobalPopupManager.ShowMessagePopup(
                        StringsManager.GetString(StringKey.AskToDeleteSelectedItems),
                        StringsManager.GetString(StringKey.Title_MultiChannelController),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question
                        );

                    if (result == DialogResult.Yes)
                    {
                        foreach (var info in _selectedInfos)
                        {
                            var fileName = SystemIO.Path.GetFileNameWithoutExtension(info.FullName);
                            // The path is rebuilt from the headers folder and the file name with a
                            // .json extension.
                            File.Delete(string.Format("{0}\\{1}.json", Core.FilePath.MultiChannelTesterHeaders, fileName)); // 执行删除文件
                            LogHelper.WriteDebug(typeof(ResultsNewForm), string.Format("name{0},1{1}", fileName, Core.Settings.MultiChannelConfig.Guid));

                            // The file name is compared with the current configuration's Guid; on
                            // a match the current settings are cleared so they don't point to a
                            // deleted file.
                            if (fileName.Equals(Core.Settings.MultiChannelConfig.Guid))
                            {
                                Core.Settings.MultiChannelConfig.Channels = "";
                                Core.Settings.MultiChannelConfig.Name = "";
                                Core.Settings.MultiChannelConfig.Guid = "";
                            }
                        }
                
                        // Reload before leaving delete mode so the grid redraws without the
                        // removed files.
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
        /// Toggles check state for the current page only. Files on other pages stay in
        /// _selectedInfos, so the title count can cover several pages.
        /// </summary>
        private void btnSelecteAll_Tapped(object sender, EventArgs e)
        {
            List<FileInfo> currentPageItems = this.pnlList_GetListPageData(_pnlList.CurrentPageIndex);
            if (currentPageItems.Count > 0)
            {
                _selectedAll = !_selectedAll;
                btnSelecteAll.Image = _selectedAll ? ImagesManager.BottomWhiteButton.UnSelect : ImagesManager.BottomWhiteButton.AllSelect;

                _pnlList.CheckCurrentPageItems(_selectedAll);

                // Enabled from the grid's own checked values, not from _selectedInfos.
                btnDelete.Enabled = _pnlList.GetCheckedValues().Count() > 0;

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

                titleBar.Title = StringsManager.GetString(StringKey.Selected) + _selectedInfos.Count;
            }
        }

        private void btnCreate_Tapped(object sender, EventArgs e)
        {
            using (var frm = new MultiChannelConfigEditForm())
            {
                if(frm.ShowDialog()==DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }


        }

        /// <summary>
        /// After confirmation this removes the whole tester folder, with its headers subfolder,
        /// recreates both empty folders and clears the current configuration.
        /// </summary>
        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {
            var result = GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString(StringKey.AskToDeleteAllItems),
                        StringsManager.GetString(StringKey.Title_MultiChannelController),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question
                        );


            if (DialogResult.Yes == result)
            {

                var directory = new System.IO.DirectoryInfo(Core.FilePath.MultiChannelTester);

                directory.Delete(true);

                if (!Directory.Exists(Core.FilePath.MultiChannelTester)) Directory.CreateDirectory(Core.FilePath.MultiChannelTester);
                if (!Directory.Exists(Core.FilePath.MultiChannelTesterHeaders)) Directory.CreateDirectory(Core.FilePath.MultiChannelTesterHeaders);


                Core.Settings.MultiChannelConfig.Channels = "";
                Core.Settings.MultiChannelConfig.Name = "";
                Core.Settings.MultiChannelConfig.Guid = "";
                UpdateResults();
                DeleteMode = false;
                // Re-enabled because the DeleteMode setter does not touch Enabled, and the first
                // tap on delete left it disabled.
                btnDelete.Enabled = true;
            }
        }
        /// <summary>
        /// Reloads the file list when the form loads, so the grid reflects the folder at the moment
        /// it appears.
        /// </summary>
        private void ResultsForm_Load(object sender, EventArgs e)
        {
            UpdateResults();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the title bar, page indicator and four bottom buttons on a borderless 480 by 800
        /// form, and wires their tap handlers and the Load event.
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
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.TITLEBAR_LEFT_BUTTON_AND_TITLE;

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
            this.btnDelete.TouchEnabled = false;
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
            this.btnSelecteAll.TouchEnabled = false;
            this.btnSelecteAll.TransParent = false;
            this.btnSelecteAll.Visible = false;
            this.btnSelecteAll.Tapped += new System.EventHandler(this.btnSelecteAll_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("宋体", 9F);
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
            this.btnCreate.TouchEnabled = false;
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
            this.btnDeleteAll.TextMarin = 0;
            this.btnDeleteAll.TouchEnabled = false;
            this.btnDeleteAll.TransParent = false;
            this.btnDeleteAll.Visible = false;
            this.btnDeleteAll.Tapped += new System.EventHandler(this.btnDeleteAll_Tapped);
            // 
            // ResultsNewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSelecteAll);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnDeleteAll);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultsNewForm";
            this.Text = "ResultsNewForm";
            this.Load += new System.EventHandler(this.ResultsForm_Load);
            this.ResumeLayout(false);

        }
        MainMenu mainMenu1;
       
        /// <summary>
        /// Controls created in InitializeComponent; the constructor sets their images and the
        /// DeleteMode setter moves them.
        /// </summary>
        ucTitleBar titleBar;
        ucButton btnDelete;
        ucButton btnSelecteAll;
        private ucAutoPageIndicator pageIndicator;
        private ucButton btnCreate;
        private ucButton btnDeleteAll;
    }
}

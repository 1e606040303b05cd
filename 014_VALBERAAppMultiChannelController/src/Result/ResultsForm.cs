/*
 * Shows the multi-channel header files stored in a folder as a paged two-column grid, newest
 * first, and lets the user open, create or delete them. The constructor makes sure the folders
 * exist, reads the file list, builds the grid and subscribes to the channel manager's running
 * event, which Closed removes again. The grid fetches each page through pnlList_GetListPageData
 * and draws each item with pnlList_DrawItem, while the page indicator and the grid keep each
 * other's page index in step. DeleteMode swaps the bottom buttons between create/delete and
 * select-all/delete/delete-all. After each create or delete, UpdateResults re-reads the folder and
 * resets the grid's item count.
 */
using VALBERA.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using OS = SelreFen.OS;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using System.Drawing;
using VALBERA.Windows;                 
using SelreFen.Application.Core;
using System;
using VALBERA.App.MultiChannelController.Form;
using System.Windows.Forms;
using ChannelManager = VALBERA.UI.Base.ChannelManager;
using VALBERA.UI.Base.MutilChannel;
using BaseChannels = VALBERA.Module.BaseChannels;
using SelreFen.Conversion;
using VALBERA.Core;
using VALBERA.Core.Power;
using System.Linq;
using VALBERA.App.MultiChannelController.Base;

namespace VALBERA.App.MultiChannelController.Result
{
    /// <summary>
    /// 结果列表界面
    /// </summary>
    public partial class ResultsForm : ucForm
    {
        /// <summary>
        /// Results数据显示列表垂直间隔
        /// </summary>
        private const Int32 RESULTS_VERTIAL_INTERVEL = 21;

        /// <summary>
        /// Results数据显示列表器水平间隔
        /// </summary>
        private const Int32 RESULTS_HORIZONTAL_INTERVEL = 5;

        /// <summary>
        /// DrawText 垂直居中
        /// </summary>
        private const Int32 DT_VCENTER = 0x4;

        /// <summary>
        /// DrawText 末尾省略
        /// </summary>
        private const Int32 DT_END_ELLIPSIS = 0x8000;

        /// <summary>
        /// DrawText 单词省略
        /// </summary>
        private const Int32 DT_WORD_ELLIPSIS = 0x40000;


        /// <summary>
        /// 已选中的Results数据
        /// </summary>
        private List<FileInfo> _selectedInfos = new List<FileInfo>();

        /// <summary>
        /// Results文件列表
        /// </summary>
        private List<FileInfo> _fileInfos = new List<FileInfo>();

        /// <summary>
        /// 结果数据列表显示控件
        /// </summary>
        private ucPageGrid<FileInfo> _pnlList = null;

        /// <summary>
        /// 全选标记
        /// </summary>
        private bool _selectedAll = false;

        /// <summary>
        /// 删除模式标记
        /// </summary>
        private bool _deleteMode = false;

        /// <summary>
        /// 查看模式，只显示列表，不能进行其他操作
        /// </summary>
        private bool _isSeeMode = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ResultsForm()
        {
            // Must run first, because every line below uses the controls it creates.
            InitializeComponent();
            titleBar.LeftButton.Image = ImagesManager.General.Home;
            titleBar.LeftButton.Tapped += new EventHandler(TopButton_Tapped);
            btnCreate.Image = ImagesManager.BottomWhiteButton.Add;
            btnDeleteAll.Image = ImagesManager.BottomWhiteButton.File_Clear;
            // Two routes to change page: tapping the indicator opens a number dialog, while the
            // indicator's own page change is forwarded to the grid.
            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = ucPageIndicator_selectIndexChanged;

            // Both folders are created before anything reads them; GetAllInfos would otherwise
            // enumerate a missing directory.
            if (!Directory.Exists(FilePath.MultiChannelTester))
                Directory.CreateDirectory(FilePath.MultiChannelTester);


            if (!Directory.Exists(FilePath.MultiChannelTesterHeaders))
                Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);

            // The order matters here: the file list must be loaded before InitialPageList reads
            // its count, and the grid must exist before DeleteMode = false sets its item style.
            SuspendLayout();
            GetAllInfos();
            // 初始化数据列表
            InitialPageList();
            // 设置为新建模式
            DeleteMode = false;
            // Subscribes to OnRunning once; ResultsForm_Closed calls RegisterEvents(false) to undo
            // it.
            RegisterEvents(true);
            ResumeLayout(false);
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        private void GetAllInfos()
        {
            if (!Directory.Exists(FilePath.MultiChannelTesterHeaders))
                Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);

            // The list is replaced by a new one just below, so this Clear only empties the old
            // instance.
            _fileInfos.Clear();
            // 创建文件路径
            DirectoryInfo direcInfo = new DirectoryInfo(FilePath.MultiChannelTesterHeaders);
            // 获取文件夹下的所有文件

            _fileInfos = direcInfo.GetFiles().ToList().OrderByDescending(x => x.CreationTime).ToList();
        }

        /// <summary>
        /// 初始化列表显示控件
        /// </summary>
        private void InitialPageList()
        {
            // Reuses an existing grid, so calling this again only re-applies layout and callbacks.
            if (_pnlList == null)
                _pnlList = new ucPageGrid<FileInfo>();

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
            // These four callbacks drive the grid: clicks go to item_Click, page changes to
            // pnlList_PageIndexChanged, page data comes from pnlList_GetListPageData, and item
            // painting is done by pnlList_DrawItem.
            _pnlList.OnItemClicked = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            // The grid works out its page count from this total, so it must be set before
            // TotalPageCount is read below.
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.Parent = this;

            // The indicator is hidden when everything fits on one page.
            pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            // Called once by hand so the indicator index and the select-all icon match the
            // starting page.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// listbox条目绘制函数
        /// </summary>
        /// <param name="g"></param>
        /// <param name="obj"></param>
        /// <param name="itemRect"></param>
        /// <param name="textFont"></param>
        /// <param name="textBrush"></param>
        private void pnlList_DrawItem(Graphics g, FileInfo obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Each item is split into three bands. For example, a 105 px high item gives 35: the
            // header name fills the top band and the creation time the bottom one, starting at Top
            // + 70.
            Int32 percent_33 = itemRect.Height / 3;
            Font font = new Font("Arial", 16, FontStyle.Regular);
            Image image = ImagesManager.Setup.DataManage_DataLoggerIcon;
            // The icon is drawn at a 10 px inset, and the name text starts 10 px to the right of
            // it.
            if (image != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, image,
                    new System.Drawing.Rectangle(itemRect.Left + 10, itemRect.Top + 10, image.Width, image.Height), Alignment.MiddleLeft);
            Brush titleBrush = new SolidBrush(Color.White);
            MultiChannelHeader header = null;
            // Items whose file cannot be loaded as a header show only the icon.
            if (MultiChannelHeader.LoadProfile(obj.FullName, out header))
            {
                // Combines the flags into one value for the native DrawText call: long names are
                // cut with an ellipsis and centred vertically in the top band.
                int multiLineFlag = DT_WORD_ELLIPSIS | DT_END_ELLIPSIS;
                multiLineFlag |= DT_VCENTER;

                // In delete mode the name area loses 40 px on the right instead of 10, leaving
                // room at the item's right edge.
                OS.Native.DrawText(g, header.Name, font, Color.White,
                    new Rectangle(itemRect.Left + 10 + image.Width + 10, itemRect.Top, DeleteMode ? itemRect.Width - 40 - image.Width - 10 : itemRect.Width - 10 - image.Width - 10, percent_33), multiLineFlag);


                g.DrawString(DateTimeEx.ToDateTimeString(header.CreateTime, " "), font, titleBrush,
                    new Rectangle(itemRect.Left + 10, itemRect.Top + percent_33 * 2, itemRect.Left + itemRect.Width, percent_33), ucGenericPageList<string, string>.MiddleLeftFormat);
            }
            // The font and brush are created on every draw call, so they are disposed here to
            // avoid leaking GDI objects.
            font.Dispose();
            titleBrush.Dispose();
        }

        /// <summary>
        /// 获取列表指定页中的数据
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <returns>数据</returns>
        private List<FileInfo> pnlList_GetListPageData(int pageIndex)
        {
            // Worked example: with 23 files and 10 items per page, page index 2 gives start 20 and
            // len 3, so GetRange(20, 3) returns the last three files.
            int start = pageIndex * _pnlList.ItemsPerPage;
            int len = _fileInfos.Count - start;
            // The count is clamped to the range 0..ItemsPerPage: a negative remainder becomes 0,
            // and a full page is capped at ItemsPerPage.
            return _fileInfos.GetRange(start, (len < 0 ? 0 : (len < _pnlList.ItemsPerPage) ? len : _pnlList.ItemsPerPage));
        }

        /// <summary>
        /// 页码改变事件
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="count"></param>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Keeps the indicator in step when the grid itself changes page, then refreshes the
            // select-all icon for the new page.
            pageIndicator.SelectedPageIndex = currentPage;
            JudgeBtnSelectAllState();
        }

        /// <summary>
        /// 页面显示模式
        /// </summary>
        private bool DeleteMode
        {
            get { return _deleteMode; }
            set
            {
                _deleteMode = value;
                // Delete layout: select-all at x 0, delete at x 160 and delete-all at x 320, each
                // 160 px wide. The create button is hidden.
                if (_deleteMode) // 删除模式
                {
                    btnDelete.Size = new Size(160, 60);
                    btnDelete.Location = new Point(160, 740);
                    btnDelete.Image = ImagesManager.File.File_Delete;
                    btnCreate.Visible = false;
                    btnSelecteAll.Visible = true;
                    btnDeleteAll.Visible = true;

                    btnSelecteAll.Image = ImagesManager.BottomWhiteButton.AllSelect;

                    // Each entry into delete mode starts with an empty selection and the
                    // select-all toggle off.
                    _selectedInfos.Clear();
                    _selectedAll = false;

                    // 更改数据显示模块显示方式
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Multiple;
                        // Redraws so the items switch to the multiple-selection style.
                        _pnlList.UpdateCurrentPage();
                    }
                    titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
                    titleBar.LeftButton.Image = ImagesManager.General.Back;
                }
                else
                {
                    btnDelete.Image = ImagesManager.BottomWhiteButton.Delete;
                    titleBar.LeftButton.Image = ImagesManager.General.Home;

                    // Normal layout puts delete (x 0) and create (x 240) side by side at 240 px
                    // each. In see mode SetSeeUI widens delete to the full 480 px instead.
                    if (!IsSeeMode)
                    {
                        btnDelete.Size = new Size(240, 60);
                        btnDelete.Location = new Point(0, 740);
                        // 非删除模式下显示创建按钮
                        btnDelete.Visible = true;
                        btnCreate.Visible = true;
                    }
                    else
                    {
                        SetSeeUI();
                    }

                    btnSelecteAll.Visible = false;
                    btnDeleteAll.Visible = false;
                    // Leaving delete mode drops any pending selection, so a cancelled delete
                    // forgets what was picked.
                    _selectedInfos.Clear();

                    // 更改数据显示模块显示方式
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Default;
                        _pnlList.UpdateCurrentPage();
                    }
                    titleBar.Title = StringsManager.GetString("Title_MultiChannelController");
                }
            }
        }

        /// <summary>
        /// 查看模式，此模式下只能查看历史数据，删除等操作均无法进行
        /// </summary>
        public bool IsSeeMode
        {
            get { return _isSeeMode; }
            set
            {
                _isSeeMode = value;
                // Setting false only stores the flag; the normal layout comes back the next time
                // DeleteMode is set to false.
                if (value == true)
                {
                    SetSeeUI();
                }

            }
        }

        /// <summary>
        /// 判断是否全选
        /// </summary>
        private void JudgeBtnSelectAllState()
        {
            // Only relevant in delete mode; in other modes the select-all button is hidden.
            if (DeleteMode)
            {
                // Counts the items actually on the current page. For example, with 23 files, 10
                // per page and page index 2, this is Math.Min(23 - 20, 10) = 3.
                int totalPagePerPage = Math.Min(_fileInfos.Count - _pnlList.CurrentPageIndex * _pnlList.ItemsPerPage, _pnlList.ItemsPerPage);
                // The toggle counts as "all selected" only when every item on the current page is
                // checked; the icon then offers unselect instead.
                if (_pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex) < totalPagePerPage)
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
        /// 更新显示结果信息
        /// </summary>
        private void UpdateResults()
        {
            // Re-reads the folder, updates the grid's total so its page count follows, and redraws
            // the current page.
            GetAllInfos();
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.UpdateCurrentPage();
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            // Indicator visibility follows the same rule as in InitialPageList: shown only when
            // there is more than one page.
            pageIndicator.Visible = pageIndicator.TotalPageNo > 1;
        }

        /// <summary>
        /// 设置界面显示为查看模式界面
        /// </summary>
        private void SetSeeUI()
        {
            // Hides create and stretches delete across the whole bottom bar; the left title button
            // becomes Back.
            btnCreate.Visible = false;
            btnDelete.Location = new Point(0, 740);
            btnDelete.Size = new Size(480, 60);
            titleBar.LeftButton.Image = ImagesManager.General.Back;
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="initial"></param>
        public void RegisterEvents(bool initial)
        {
            // 由于statitc事件直到程序关闭才释放，因此需要在结束时取消事件，否则会反复触发函数
            MultiChannelManager.Entity.OnRunning -= new OnRunningEventHandler(Running);
            // The handler is always removed first, so repeated calls never stack more than one
            // subscription; passing false leaves it removed.
            if (initial)
            {
                MultiChannelManager.Entity.OnRunning += new OnRunningEventHandler(Running);
            }
        }

        /// <summary>
        /// 单击左顶部按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TopButton_Tapped(object sender, EventArgs e)
        {
            // In delete mode the top-left button acts as Back and leaves delete mode. In other
            // modes it closes the dialog with Cancel.
            if (DeleteMode)
            {
                SuspendLayout();
                // 非删除模式
                DeleteMode = false;
                // Entering delete mode disabled the delete button, so it is re-enabled here for
                // normal mode.
                btnDelete.Enabled = true;
                _pnlList.Update();
                ResumeLayout();
                return;
            }
            DialogResult = DialogResult.Cancel;
        }

        #region Pagebar Event
        /// <summary>
        /// 点击PageIndicate时跳转到固定页面
        /// </summary>
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The dialog works with one-based page numbers from 1 to TotalPageCount, while the
            // grid is zero-based. For example, index 2 shows as 3, and entering 5 moves to index
            // 4.
            using (NewNumericBox dlg = new NewNumericBox(1, _pnlList.TotalPageCount))
            {
                dlg.Style = TextStyle.PhysicalKeyboard;
                dlg.Value = _pnlList.CurrentPageIndex + 1;
                dlg.Title = StringsManager.GetString("PageNumber");
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    int page = (int)dlg.Value;
                    _pnlList.SetCurrentPage(page - 1);
                }
            }
        }

        /// <summary>
        /// 顶栏指示器页码改变
        /// </summary>
        /// <param name="currentIndex"></param>
        /// <param name="count"></param>
        private void ucPageIndicator_selectIndexChanged(int currentIndex, int count)
        {
            // Forwards the indicator's zero-based page index to the grid.
            _pnlList.SetCurrentPage(currentIndex);
        }
        #endregion Pagebar Event

        #region ChangeMode
        /// <summary>
        /// 单击bol_Delete按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            // 如果处于DeleteMode，则执行删除操作
            if (DeleteMode)
            {
                // Does nothing when nothing is selected; the button stays disabled in that state
                // anyway.
                if (_selectedInfos.Count > 0)
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("Title_MultiChannelController"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        foreach (FileInfo info in _selectedInfos)
                        {
                            // 删除选中的Result文件
                            string name = Path.GetFileNameWithoutExtension(info.FullName);
                            // Only the file name without extension is kept, and the path is
                            // rebuilt as <headers folder>\<name>.json.
                            File.Delete(string.Format("{0}\\{1}.json", FilePath.MultiChannelTesterHeaders, name));
                        }

                        // The folder is re-read before leaving delete mode, so the grid no longer
                        // shows the deleted files.
                        UpdateResults();
                        DeleteMode = false;
                    }
                }

            }
            // 否则， 进入DeleteMode
            else
            {
                // The first tap only switches mode; the button stays disabled until item_Click or
                // select-all picks at least one file.
                DeleteMode = true;

                btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// 单击Item其中一项
        /// </summary>
        /// <param name="info">选中条目对应的数据</param>
        private void item_Click(FileInfo info)
        {
            // 如果是删除模式，则添加到要删除的信息列表中
            if (DeleteMode)
            {
                // Tapping an item toggles it: a file already in the selection (matched by name) is
                // removed, otherwise it is added.
                if (_selectedInfos.Exists(x => x.Name == info.Name))
                    _selectedInfos.Remove(info);
                else
                    _selectedInfos.Add(info);

                // 判断是否全选
                JudgeBtnSelectAllState();
                btnDelete.Enabled = _selectedInfos.Count > 0;
                // The title shows the "Selected" text followed by the running count, for example
                // the text then 3.
                titleBar.Title = string.Format("{0}{1}", StringsManager.GetString("Selected"), _selectedInfos.Count);
            }
            else
            {
                // Outside delete mode, a tap reads the whole file as JSON into a header. A parse
                // failure is only logged and leaves header null, so nothing is loaded.
                string id = Path.GetFileNameWithoutExtension(info.FullName);
                StreamReader reader = new StreamReader(info.FullName);
                string oStr = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
                MultiChannelHeader header = null;
                try
                {
                    header = Newtonsoft.Json.JsonConvert.DeserializeObject<MultiChannelHeader>(oStr);
                }
                catch (Newtonsoft.Json.JsonException ex)
                {
                    SelreFen.IO.Log.LogHelper.WriteDebug(typeof(ResultsForm), ex.StackTrace);
                }
                List<BaseChannels.BaseChannel> selectChannels = new List<BaseChannels.BaseChannel>();
                if (header != null)
                {
                    // A splash popup stays up while channels load and is closed through the same
                    // Guid after the try, even when loading throws.
                    Guid guid = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("Msg_Loading_MultiChannel"), StringsManager.GetString("Title_MultiChannelController"));
                    try
                    {
                        // Channels is a comma-separated list. Each entry is turned into a channel
                        // object and its function type is loaded through the channel manager. The
                        // first failure is logged and stops the loop.
                        string[] tmp = header.Channels.Split(',');
                        foreach (string strchannel in tmp)
                        {
                            BaseChannels.BaseChannel info_ = GlobalUtil.GetChannelData(strchannel);
                            ChannelManager.Entity.LoadChannel(info_.FunctionType, null);
                            selectChannels.Add(info_);
                        }
                    }
                    catch (Exception ex)
                    {
                        SelreFen.IO.Log.LogHelper.WriteDebug(typeof(ResultsForm), ex.StackTrace);
                    }
                    GlobalPopupManager.CloseSplashingPopup(guid);
                }
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelecteAll_Tapped(object sender, EventArgs e)
        {
            // Select-all works only on the current page; picks from other pages stay in
            // _selectedInfos.
            List<FileInfo> currentPageItems = pnlList_GetListPageData(_pnlList.CurrentPageIndex);
            if (currentPageItems.Count > 0)
            {
                _selectedAll = !_selectedAll;
                btnSelecteAll.Image = (_selectedAll) ? ImagesManager.BottomWhiteButton.UnSelect : ImagesManager.BottomWhiteButton.AllSelect;
                // The grid's check marks are switched first, and the delete button is enabled from
                // the grid's checked values, not from _selectedInfos.
                _pnlList.CheckCurrentPageItems(_selectedAll);
                btnDelete.Enabled = _pnlList.GetCheckedValues().Count() > 0;
                // Mirrors the page change into _selectedInfos, adding only names not already there
                // when selecting and removing present ones when clearing.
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
        #endregion ChangeMode

        private void btnCreate_Tapped(object sender, EventArgs e)
        {
            // Auto sleep is turned off only while the config dialog is open, and turned back on
            // once ShowDialog returns.
            using (MultiChannelConfigForm newResults = new MultiChannelConfigForm(true))
            {
                PowerManager.SetAutoSleepEnable(false);
                newResults.ShowDialog();
                PowerManager.SetAutoSleepEnable(true);
                // 更新Results文件列表
                UpdateResults();
                // 删除缓存中的没有的通道
                if (!ChannelManager.Entity.MutilChannelControllerClearChannels())
                {
                    // Gives an error sound when the channel manager reports a failure; the list
                    // has already been refreshed by then.
                    Sound.Error();
                    return;
                }
            }
        }

        /// <summary>
        /// 溶液配置界面中开始运行事件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isRun"></param>
        /// <param name="channels"></param>
        private void Running(string name, bool isRun, List<BaseChannels.BaseChannel> channels)
        {
            // Any exception from opening or running the test form is caught and only logged, so it
            // does not escape to the event source.
            try
            {
                // Refuses to start with no channels, or while a running form is already open,
                // giving an error sound instead.
                if ((channels.Count == 0) || (form != null))
                {
                    Sound.Error();
                    return;
                }
                if (form == null)
                {
                    form = new MultiChannelTestRunningForm(channels);
                    // The screen locker stays enabled only for the time the running form is shown;
                    // finally turns it off even if ShowDialog throws.
                    ScreenLocker.Entity.Enabled = true;
                    try
                    {
                        form.ShowDialog();
                    }
                    finally
                    {
                        ScreenLocker.Entity.Enabled = false;
                    }
                    // Cleared after the dialog closes so the next OnRunning event can open a new
                    // form.
                    form = null;
                }
            }
            catch (Exception e)
            {
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(MultiChannelConfigForm), e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Holds the running test form while its dialog is open and is null otherwise; Running uses
        /// it as a guard against opening a second form.
        /// </summary>
        MultiChannelTestRunningForm form = null;

        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {
            // After confirmation, deletes the whole results folder recursively, then recreates
            // both folders so GetAllInfos and later saves find them.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteAllItems"), StringsManager.GetString("Title_MultiChannelController"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                DirectoryInfo info = new DirectoryInfo(FilePath.MultiChannelTester);
                info.Delete(true);
                if (!Directory.Exists(FilePath.MultiChannelTester))
                    Directory.CreateDirectory(FilePath.MultiChannelTester);

                if (!Directory.Exists(FilePath.MultiChannelTesterHeaders))
                    Directory.CreateDirectory(FilePath.MultiChannelTesterHeaders);

                UpdateResults();
                // Leaves delete mode and re-enables the delete button, matching what
                // TopButton_Tapped does on Back.
                DeleteMode = false;
                btnDelete.Enabled = true;
            }
        }

        private void ResultsForm_Load(object sender, EventArgs e)
        {
            // Refreshes again when the form loads, so files written after construction are shown.
            UpdateResults();
        }


        private void ResultsForm_Closed(object sender, EventArgs e)
        {
            // Removes the OnRunning subscription so the handler does not fire after the form has
            // closed.
            RegisterEvents(false);
        }
    }
}

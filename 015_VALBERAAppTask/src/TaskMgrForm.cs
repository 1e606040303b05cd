/*
 * Lets the user page through the folders and tasks under one group in a two-column grid, open
 * them, add them and delete them. The grid pulls each page through pnlList_GetListPageData, which
 * reads from GroupTableManager, and paints each row with pnlList_DrawItem. Every add or delete
 * handler follows the same order: adjust _group's ChildGroupCount or ChildTaskCount, recompute
 * _childCount, copy it to the grid's TotalItemCount, then refresh a page. Opening a folder shows
 * another TaskMgrForm modally and re-reads this group's counts when it closes. DeleteMode swaps
 * the bottom buttons and collects tapped items in _selectedInfos, which leaving the mode clears.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.OS;

using VALBERA.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Helper;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using VALBERA.App.Task.Creation;
using VALBERA.App.Task.Search;
using VALBERA.Documenting.Common;

namespace VALBERA.App.Task
{
    /// <summary>
    /// 文件管理窗口
    /// </summary>
    public partial class TaskMgrForm : ucForm
    {
        /// <summary>
        /// 初始化界面对象
        /// </summary>
        /// <param name="group">所属分组</param>
        /// <param name="showSearchButtom">是否显示搜索按钮</param>
        public TaskMgrForm(Documenting.TGroup group, string parentTitle, bool showSearchButtom)
        {
            // InitializeComponent must run first because it creates every control that the
            // following lines give images, handlers and layout.
            this.InitializeComponent();

            _group = group;
            // For the root group the two child counts are queried from the group and instrument
            // tables here; any other group keeps the counts it was passed with.
            if (_group == TGroup.RootGroup)
            {
                _group.ChildGroupCount = GroupTableManager.GetGroupCountByParentID(_group.ID);
                _group.ChildTaskCount = InstrumentTableManager.GetInstrumentCountByGroupID(_group.ID);
            }
            // _childCount is the total number of rows the grid pages through, for example 3
            // folders plus 8 tasks gives 11.
            _childCount = _group.ChildGroupCount + _group.ChildTaskCount;

            this.SuspendLayout();

            this.btnAddTask.Image = ImagesManager.BottomWhiteButton.Add;
            this.btnAddDirection.Image = ImagesManager.BottomWhiteButton.FolderAdd;
            this.btnSearch.Image = ImagesManager.BottomWhiteButton.Search;
            this.btnDeleteMode.Image = ImagesManager.BottomWhiteButton.Delete;
            this.btnSelectAll.Image = ImagesManager.BottomWhiteButton.AllSelect;
            this.btnDelete.Image = ImagesManager.File.File_Delete;
            this.btnDeleteAll.Image = ImagesManager.BottomWhiteButton.File_Clear;     

            this.btnAddTask.Tapped += new EventHandler(this.btnAddTask_Tapped);
            this.btnAddDirection.Tapped += new EventHandler(this.btnAddGroup_Tapped);
            this.btnDeleteMode.Tapped += new EventHandler(this.btnDeleteMode_Tapped);
            this.btnSearch.Tapped += new EventHandler(this.btnSearch_Tapped);
            // The DeleteMode = false call at the end of this constructor sets btnSearch.Visible to
            // true again.
            this.btnSearch.Visible = showSearchButtom;
            _parentTitle = parentTitle;

            this.ucTitleBar.Style = TitleBarStyle.OnlyTC;
            // With DialogResult None, closing is left to CancelButton_Tapped, which first leaves
            // delete mode if it is on.
            this.ucTitleBar.LeftButton.DialogResult = DialogResult.None;
            // Level 0 gets the localized task title and a Home icon; deeper levels show the
            // group's own name and a Back icon.
            this.ucTitleBar.Title = _group.Level == 0 ? StringsManager.GetString("Task_Title") : _group.Name;
            this.ucTitleBar.LeftButton.Tapped += new EventHandler(this.CancelButton_Tapped);
            this.ucTitleBar.LeftButton.Image = _group.Level == 0 ? ImagesManager.General.Home : ImagesManager.General.Back;

            this.ucAutoPageIndicator.OnBtnPageTapped += new EventHandler(this.ucAutoPageIndicator_OnBtnPageTapped);
            // Picking a page on the indicator moves the grid through IndicatorPageIndexChanged;
            // the grid's own page changes come back through pnlList_PageIndexChanged.
            this.ucAutoPageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);
            InitialListBox();

            // Leaving delete mode lays out the bottom bar for this group's level and sets the
            // list's item style; it runs after InitialListBox so the grid exists to restyle.
            DeleteMode = false;
            this.ResumeLayout(false);
        }


        private void InitialListBox()
        {
            // The grid is created only once, so calling this again reconfigures the same control.
            if (_pnlList == null)
                _pnlList = new ucPageGrid<IDocumentItem>();
            _pnlList.Location = new Point(0, 120);
            _pnlList.Size = new Size(480, 580);
            _pnlList.ColumnCount = 2;
            _pnlList.LeftMargin = _pnlList.RightMargin = 5;
            // The grid owns paging and calls back into this form to click, fetch, draw and report
            // page changes.
            _pnlList.OnItemClicked = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.OnItemClickedHandler(item_Click);
            _pnlList.OnPageIndexChanged = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.OnPageIndexChangedHandler(this.pnlList_PageIndexChanged);
            _pnlList.GetPageData = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.GetPageDataHandler(this.pnlList_GetListPageData);
            _pnlList.OnDrawItem = new ucGenericPageGrid<IDocumentItem, IDocumentItem>.OnDrawItemHandler(pnlList_DrawItem);
            // TotalItemCount decides how many pages the grid has, and that page count drives the
            // indicator below.
            _pnlList.TotalItemCount = _childCount;
            _pnlList.Parent = this;

            // The indicator is shown only when there is more than one page.
            this.ucAutoPageIndicator.Visible = _pnlList.TotalPageCount > 1;
            this.ucAutoPageIndicator.TotalPageNo = _pnlList.TotalPageCount;

            // Called directly once so the select-all state and the indicator match the first page
            // before any page change happens.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            // The count argument is not needed; only the zero-based page index is forwarded.
            this._pnlList.SetCurrentPage(pageIndex);
        }


        void pnlList_DrawItem(Graphics g, IDocumentItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Each cell is split into three equal bands: name on top, serial number or folder
            // counts in the middle, creation time at the bottom; a cell 90 pixels high gives
            // 30-pixel bands.
            int height = itemRect.Height / 3;          
            Font wfont = new Font("Arial", 14, FontStyle.Regular);
            Brush whiteTextBrush = new SolidBrush(ThemesManager.Theme.PageGridItemFirstColor);
            Brush blackTextBrush = new SolidBrush(ThemesManager.Theme.PageGridItemSecondColor);
            Brush orangeTextBrush = new SolidBrush(Color.Orange);
            Brush grayTextBrush = new SolidBrush(ThemesManager.Theme.PageGridItemThirdColor);

            #region 绘制左侧窗口类型图标
            // The 60-pixel column on the left holds the category icon, so text starts at Left +
            // 65.
            Image img = DocumentHelper.GetInstrumentSmallImageByCategory(obj.ItemCategory);
            if (img != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, img, new Rectangle(itemRect.Left + 2, itemRect.Top + 2, 60, img.Height), Alignment.MiddleCenter);
            #endregion

            #region 绘制窗口名称
            // In delete mode the name box is 30 pixels narrower (Width - 95 instead of Width -
            // 65), leaving the right edge free; folder names are orange, other names use the
            // theme's first color.
            if (!DeleteMode)
                g.DrawString(obj.ItemName, wfont, obj.ItemCategory == InstrumentCategory.C_Folder ? orangeTextBrush : whiteTextBrush,
                    new Rectangle(itemRect.Left + 65, itemRect.Top, itemRect.Width - 65, height), ucGenericPageList<string, string>.MiddleLeftFormat);
            else
                g.DrawString(obj.ItemName, wfont,obj.ItemCategory == InstrumentCategory.C_Folder ? orangeTextBrush : whiteTextBrush,
                    new Rectangle(itemRect.Left + 65, itemRect.Top, itemRect.Width - 95, height), ucGenericPageList<string, string>.MiddleLeftFormat);
            #endregion

            if (obj.ItemCategory == InstrumentCategory.C_Folder)
            {   //绘制文件夹子项统计
                // A folder shows its child folder count in orange at Left + 65 and its child task
                // count 30 pixels further right.
                g.DrawString(obj.ItemChildGroupCount.ToString(), wfont, orangeTextBrush,
                   new Rectangle(itemRect.Left + 65, itemRect.Top + height, 50, height), ucGenericPageList<string, string>.MiddleLeftFormat);
                g.DrawString(obj.ItemChildTaskCount.ToString(), wfont, blackTextBrush,
                  new Rectangle(itemRect.Left + 95, itemRect.Top + height, 50, height), ucGenericPageList<string, string>.MiddleLeftFormat);
            }
            else
            {
                #region 绘制序列号
                g.DrawString(obj.ItemSN, wfont, blackTextBrush, new Rectangle(itemRect.Left + 65, itemRect.Top + height, itemRect.Width - 65, height),
                    ucGenericPageList<string, string>.MiddleLeftFormat);
                #endregion

                #region 绘制记录数
                // Items that are not folders are cast to DITTaskHeader to read ResultCount, drawn
                // under the icon from Top + 42, and hidden in delete mode.
                if (!DeleteMode)
                    g.DrawString((obj as DITTaskHeader).ResultCount.ToString(), wfont, orangeTextBrush, new Rectangle(itemRect.Left, itemRect.Top + 42, 40, itemRect.Height - 42),
                                     ucGenericPageList<string, string>.MiddleCenterFormat);
                #endregion
            }

            #region 绘制创建时间
            // The time uses the grid-supplied font and starts at Left + 30, below the icon, so it
            // can use more of the width.
            g.DrawString(obj.ItemCreationTime.ToDateTimeString(" "), textFont, grayTextBrush,
                    new Rectangle(itemRect.Left + 30, itemRect.Top + height * 2, itemRect.Width - 30, height), ucGenericPageList<string, string>.MiddleLeftFormat);
            #endregion

            // The font and brushes are created for every cell drawn, so each is disposed before
            // returning.
            wfont.Dispose();
            whiteTextBrush.Dispose();
            blackTextBrush.Dispose();
            grayTextBrush.Dispose();
            orangeTextBrush.Dispose();
        }

        List<IDocumentItem> pnlList_GetListPageData(int pageIndex)
        {
            // Reads only the rows of one page: with 10 items per page and _childCount 23, page 2
            // starts at 20 and reads 3, and page 3 would give -7, clamped to 0.
            int start = pageIndex * _pnlList.ItemsPerPage;

            int diffCount = _childCount - start;
            int readcount = diffCount < 0 ? 0 : diffCount < _pnlList.ItemsPerPage ? diffCount : _pnlList.ItemsPerPage;
            return GroupTableManager.LoadDocumentItems(_group.ID, start, readcount);
        }

        void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Each page is checked on its own, so the select-all image must be worked out again
            // whenever the page changes.
            CheckAllSelected();

            this.ucAutoPageIndicator.Visible = _pnlList.TotalPageCount > 1;
            this.ucAutoPageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            this.ucAutoPageIndicator.SelectedPageIndex = _pnlList.CurrentPageIndex;
        }


        void item_Click(IDocumentItem info)
        {
            int index;
            try
            {
                // In delete mode a tap toggles selection by ItemID, so an item stays listed once
                // even if a different object instance is tapped.
                if (DeleteMode)
                {
                    index = _selectedInfos.FindIndex(x => x.ItemID == info.ItemID);
                    if (index != -1)
                        _selectedInfos.RemoveAt(index);
                    else
                        _selectedInfos.Add(info);

                     CheckAllSelected();
                }
                else
                {
                    if (info.ItemCategory == InstrumentCategory.C_Folder)
                    {
                        // Opening a folder shows a nested manager for it modally, passing this
                        // title as its parent title and the same search-button setting.
                        using (TaskMgrForm frm = new TaskMgrForm((info as TGroup), ucTitleBar.Title, this._showSearchButton))
                        {
                            frm.ShowDialog();
                        }

                        // The nested form may have added or removed items, so the counts are read
                        // again: the root by table counts, any other group by reloading its row.
                        if (_group == TGroup.RootGroup)
                        {
                            _group.ChildGroupCount = GroupTableManager.GetGroupCountByParentID(_group.ID);
                            _group.ChildTaskCount = InstrumentTableManager.GetInstrumentCountByGroupID(_group.ID);
                        }
                        else
                            _group = GroupTableManager.Load(_group.ID);

                        _childCount = _group.ChildGroupCount + _group.ChildTaskCount;
                        _pnlList.TotalItemCount = _childCount;
                        // After a folder returns, the grid goes back to its first page.
                        _pnlList.UpdateFirstPage();

                    }
                    else
                    {     
                        // A task opens in VIEW mode in the instrument form for its category, and
                        // the dialog result tells what that form did to this group.
                        TTask task =new TTask(InstrumentTableManager.Load(info.ItemID));
                        InstrumentInfoForm frm = CategoryForm.CreateInstrumentForm(task, CreationMode.VIEW, _group.ID);
                       
                        DialogResult result = frm.ShowDialog();

                        // Abort means a task was added here, so the group gains one task; for a
                        // non-root group the update time is stamped and the row saved.
                        if (result == DialogResult.Abort)
                        {//new task
                            _group.ChildTaskCount += 1;

                            if (_group != TGroup.RootGroup)
                            {
                                _group.UpdateTime = DateTime.Now;
                                GroupTableManager.Update(_group);
                            }

                            _childCount++;
                            _pnlList.TotalItemCount = _childCount;
                            _pnlList.UpdateFirstPage();
                        }
                        else if (result == DialogResult.No)
                        {
                            // No and Ignore both remove one task from the counts, with the same
                            // save for a non-root group.
                            _group.ChildTaskCount -= 1;

                            if (_group != TGroup.RootGroup)
                            {
                                _group.UpdateTime = DateTime.Now;
                                GroupTableManager.Update(_group);
                            }

                            _childCount--;
                            _pnlList.TotalItemCount = _childCount;
                            _pnlList.UpdateFirstPage();
                        }
                        else if (result == DialogResult.Ignore)
                        {//Delete

                            _group.ChildTaskCount -= 1;

                            if (_group != TGroup.RootGroup)
                            {
                                _group.UpdateTime = DateTime.Now;
                                GroupTableManager.Update(_group);
                            }

                            _childCount--;
                            _pnlList.TotalItemCount = _childCount;
                            _pnlList.UpdateFirstPage();
                        }
                        else if (frm.TaskEdited)
                        {

                            // An edit that changes no counts only needs the current page redrawn.
                            _pnlList.UpdateCurrentPage();

                        }

                        frm.Dispose();

                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during a click is only logged with its stack trace, and the list is
                // left as it was.
                LogHelper.WriteDebug(typeof(TaskMgrForm), ex.StackTrace);
            }
        }

        Image GetTailImage(LBItem item)
        {
            // The same detail arrow is returned whatever item is passed.
            return ImagesManager.General.DetailArrow;
        }

        #region Event Handlers

        private void CheckAllSelected()
        {
            int count = 0;
            // Every page except the last is full; the last holds the remainder, so with 23 items,
            // 10 per page and 3 pages, page 2 holds 23 - 20 = 3.
            if (_pnlList.CurrentPageIndex < _pnlList.TotalPageCount - 1)
            {
                count = _pnlList.ItemsPerPage;
            }
            else
            {
                count = _pnlList.TotalItemCount - _pnlList.CurrentPageIndex * _pnlList.ItemsPerPage;
            }

            int pageCount = _pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex);
            // Select-all counts as on only when the grid's selected count for this page equals the
            // number of items the page holds; the setter also swaps the button image.
            if (pageCount == count)
            {
                this.SelectedAll = true;
            }
            else
            {
                this.SelectedAll = false;
            }

        }

        private void SetSeeUI()
        {
            // The delete-mode button is stretched across the full 480-pixel bar once the add and
            // search buttons are hidden.
            this.btnAddDirection.Visible = this.btnAddTask.Visible = this.btnSearch.Visible = false;
            btnDeleteMode.Size = new Size(480, 60);
            btnDeleteMode.Location = new Point(0, 740);
            this.ucTitleBar.LeftButton.Image = ImagesManager.General.Back;
            this.ucTitleBar.IsShowHome = true;
        }

        private void btnDeleteAll_Tapped(object sender, EventArgs e)
        {
            // Nothing is deleted unless the user confirms and, when task data security is enabled,
            // enters a valid data or manager password.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteAllItems"), StringsManager.GetString("DataLogger"),
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                if (AuthorityManager.EnabledTaskDataSecurity)
                {
                    if (!AuthorityManagerHelper.CheckPassword(AuthorityManager.DataPassword, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                    {
                        return;
                    }
                }

                try
                {
                    // Inside a subfolder only this group's contents are removed; a null group or
                    // level 0 clears every group and instrument in both tables.
                    if (_group != null && _group.Level != 0)
                    {
                        // Each direct child folder, loaded from index 0 up to ChildGroupCount, has
                        // its instruments deleted before its own group row.
                        if (_group.ChildGroupCount > 0)
                        {
                            //先备份父级节点GUID
                            Guid parentGUID = _group.ID;

                            //当前数据文件夹下存在子文件夹,依次查找里面的子文件夹
                            List<TGroup> groupinfo = GroupTableManager.LoadGroups(_group.ID, 0, _group.ChildGroupCount);
                           
                            foreach (TGroup info in groupinfo)
                            {
                                InstrumentTableManager.DeleteByGroupId(info.ID);                               
                                GroupTableManager.Delete(info.ID);
                                
                            }

                            //应用备份父级节点GUID
                            _group = GroupTableManager.Load(parentGUID);
                        }
                        // _group has already been reloaded by its saved ID, then this folder's own
                        // tasks are deleted and both child counts set to zero.
                        InstrumentTableManager.DeleteByGroupId(_group.ID);
                        _group.ChildGroupCount = 0;
                        _group.ChildTaskCount = 0;
                        _childCount = 0;
                    }
                    else
                    {
                        GroupTableManager.DeleteAll();
                        InstrumentTableManager.DeleteAll();
                        _childCount = 0;
                    }

                    // Leaving delete mode clears the selection and restores the normal buttons
                    // before the grid is emptied.
                    DeleteMode = false;
                    _pnlList.TotalItemCount = _childCount;
                    _pnlList.Update();
                    ucAutoPageIndicator.TotalPageNo = _pnlList.TotalItemCount;
                }
                catch (Exception ex)
                {
                    // A failure is only logged, and the counts set before it stay as they are.
                    LogHelper.WriteInfo(typeof(TaskMgrForm), ex.StackTrace);
                }
            }
        }

        private void btnAddTask_Tapped(object sender, EventArgs e)
        {
            using (CategoryForm frm = new CategoryForm(_group.ID))
            {
                // The counts change only when the category form returns OK and actually produced a
                // task.
                if (DialogResult.OK == frm.ShowDialog() && frm.NewTask != null)
                {
                    _group.ChildTaskCount += 1;
                    _childCount++;
                    _pnlList.TotalItemCount = _childCount;
                    // The page to show is the folder count divided by items per page, so 12
                    // folders with 10 per page gives index 1; if that page is already showing it
                    // is only redrawn.
                    int lastPageIndex = _group.ChildGroupCount / _pnlList.ItemsPerPage;
                    if (_pnlList.CurrentPageIndex != lastPageIndex)
                        _pnlList.SetCurrentPage(lastPageIndex);
                    else
                        _pnlList.UpdateCurrentPage();
                }
            }
        }

        private void btnAddGroup_Tapped(object sender, EventArgs e)
        {
            using (KeypadBox frm = new KeypadBox())
            {
                frm.Title = StringsManager.GetString("FolderName");
                frm.PadText = string.Empty;
                // Folder names are limited to 20 characters by the keypad.
                frm.MaxLength = 20;

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    //处理文件夹事务;
                    TGroup group = new TGroup(frm.PadText, (ushort)(_group.Level + 1), _group.ID);
                    // The new folder is one level below this group and records this group's ID as
                    // its parent.
                    GroupTableManager.Add(group);

                    _group.ChildGroupCount += 1;
                    _childCount++;

                    _pnlList.TotalItemCount = _childCount;
                    // The grid returns to its first page after a folder is added.
                    _pnlList.UpdateFirstPage();
                }
            }
        }

        private void btnSearch_Tapped(object sender, EventArgs e)
        {
            SearchSettingsForm frm = new SearchSettingsForm();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // When the settings ask to search everything, no result form is shown.
                if (frm.IsSearchAll)
                    return;

                using (SearchResultForm resultFrm = new SearchResultForm())
                    resultFrm.ShowDialog();
            }
            frm.Dispose();
        }

        private void btnDeleteMode_Tapped(object sender, EventArgs e)
        {
            // Delete mode is entered only when there is at least one item, and select-all starts
            // off.
            if (_childCount > 0)
            {
                DeleteMode = true;
                SelectedAll = false;
            }
        }

        private void CancelButton_Tapped(object sender, EventArgs e)
        {
            // The left title button first leaves delete mode; only outside it does the tap close
            // this form with Cancel.
            if (DeleteMode)
            {
                this.SuspendLayout();
                DeleteMode = false;
                _pnlList.Update();
                this.ResumeLayout();
            }
            else
                this.DialogResult = DialogResult.Cancel;
        }

        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            // Nothing happens without a selection; otherwise the same confirm and optional
            // password check as delete-all apply.
            if (_selectedInfos.Count > 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (AuthorityManager.EnabledTaskDataSecurity)
                    {
                        if (!AuthorityManagerHelper.CheckPassword(AuthorityManager.DataPassword, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                            return;
                    }
                    foreach (IDocumentItem info in _selectedInfos)
                    {
                        // A failed folder delete is caught per item, so the remaining selected
                        // items are still processed.
                        if (info.ItemCategory == InstrumentCategory.C_Folder)
                        {
                            try
                            {
                                GroupTableManager.Delete(info.ItemID);
                                _group.ChildGroupCount -= 1;
                            }
                            catch (Exception ex)
                            {
                                // A failed deletion is rolled back and leaves the count as it is.
                                LogHelper.WriteInfo(typeof(TaskMgrForm), ex.StackTrace);
                            }
                        }
                        else
                        {
                            InstrumentTableManager.Delete(info.ItemID);
                            _group.ChildTaskCount -= 1;
                        }
                    }

                    // The total is rebuilt from the two adjusted counts rather than by subtracting
                    // the selection size.
                    _childCount = _group.ChildGroupCount + _group.ChildTaskCount;
                    _pnlList.TotalItemCount = _childCount;
                    _pnlList.Update();
                    // This runs after the grid refresh and clears _selectedInfos through the
                    // DeleteMode setter.
                    DeleteMode = false;
                }
            }
        }

        private void btnSelectAll_Tapped(object sender, EventArgs e)
        {
            // The current page is read again from the table so that the rows added to or removed
            // from _selectedInfos match what the grid shows.
            List<IDocumentItem> currentPageItems = this.pnlList_GetListPageData(_pnlList.CurrentPageIndex);
            if (currentPageItems.Count > 0)
            {
                this.SelectedAll = !this.SelectedAll;
                // The grid's check marks follow the toggled state, and the loop below keeps
                // _selectedInfos in step.
                _pnlList.CheckCurrentPageItems(selectedAll);

                for (int i = 0; i < currentPageItems.Count; i++)
                {
                    if (this.SelectedAll)
                    {
                        // Adding checks ItemID first so an item already picked by tapping is not
                        // listed twice.
                        if (!_selectedInfos.Exists(x => x.ItemID == currentPageItems[i].ItemID))
                            _selectedInfos.Add(currentPageItems[i]);

                    }
                    else
                    {
                        // Removing drops only this page's items, so selections on other pages are
                        // kept.
                        int index = _selectedInfos.FindIndex(x => x.ItemID == currentPageItems[i].ItemID);
                        if (index != -1)
                            _selectedInfos.RemoveAt(index);
                    }
                }
            }
        }

        private void ucAutoPageIndicator_OnBtnPageTapped(object sender, EventArgs e)
        {
            using (NumericBox frm = new NumericBox())
            {
                frm.Style = TextStyle.Integer;
                frm.LowLimit = 1;
                frm.HighLimit = _pnlList.TotalPageCount;
                // The keypad works with 1-based page numbers from 1 to TotalPageCount, while the
                // grid is zero-based.
                frm.Value = _pnlList.CurrentPageIndex + 1;
                frm.Title = StringsManager.GetString("PageNumber");
                frm.RangeText = string.Format("({0}~{1})", (int)frm.LowLimit, (int)frm.HighLimit);

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    int index = (int)frm.Value;
                    // An entry of 3 moves the grid to index 2.
                    _pnlList.SetCurrentPage(index - 1);
                }
            }
        }
        #endregion
    }
}

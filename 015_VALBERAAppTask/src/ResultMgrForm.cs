/*
 * Shows the stored results of one task as a paged two-column grid and lets the user open or delete
 * them. The constructor sets up the title bar and bottom buttons, then creates the grid and gives
 * it callbacks that fetch a page of result headers, draw each item and react to taps. A tap either
 * opens a detail dialog, which can end in deleting that result, or, in delete mode, toggles the
 * item in a shared selection list. The selection list, the running total count and the delete-mode
 * flag are shared by these handlers. Every change to the total count is pushed to the grid before
 * the grid is refreshed.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataInterface.Base;
using VALBERA.Documenting.DataAccess;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Application.Core.Documents;

namespace VALBERA.App.Task
{
    public class ResultMgrForm : ucForm
    {
        #region InnerControls
        ucTitleBar titleBar;
        ucToolButton btnDeleteMode;
        ucToolButton btnSelectAll;
        ucToolButton btnDelete;
        #endregion InnerControls

        #region Properties
        /// <summary>
        /// Setting it only swaps the select-all button image: true shows the unselect image and
        /// false the select-all image. It does not check or uncheck any grid items.
        /// </summary>
        public bool SelectedAll
        {
            get
            {
                return selectedAll;
            }
            set
            {
                selectedAll = value;
                if(selectedAll)
                    btnSelectAll.Image = ImagesManager.BottomWhiteButton.UnSelect;
                else
                    btnSelectAll.Image = ImagesManager.BottomWhiteButton.AllSelect;
            }
        }

        /// <summary>
        /// Switches between the single delete-mode button and the select-all/delete pair, and sets
        /// the grid's item style so items are checkable only in delete mode. The grid is touched
        /// only once it exists.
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
                if(_deleteMode)
                {
                    btnDeleteMode.Visible = false;
                    btnDelete.Visible = btnSelectAll.Visible = true;
                    // The selection is cleared in both directions, so every delete session starts
                    // empty and leaving delete mode drops any pending choices.
                    _selectedInfos.Clear();

                    if(_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Checkable;
                        _pnlList.UpdateCurrentPage();
                    }
                }
                else
                {
                    btnDeleteMode.Visible = true;
                    btnDelete.Visible = btnSelectAll.Visible = false;
                    _selectedInfos.Clear();

                    if(_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Normal;
                        _pnlList.UpdateCurrentPage();
                    }
                }
            }
        }
        #endregion Properties

        #region Contructors
        public ResultMgrForm(TTask task)
        {
            InitializeComponent();
            _task                  = task;
            titleBar.Style         = TitleBarStyle.LeftButtonWithTitle;
            titleBar.Title         = StringsManager.GetString("Results");
            // DialogResult None stops the left button from closing the form on its own, so
            // LeftButton_Tapped can choose between leaving delete mode and closing.
            titleBar.LeftButton.DialogResult = DialogResult.None;
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);

            btnDelete.Image        = ImagesManager.File.File_Delete;
            btnDeleteMode.Image    = ImagesManager.BottomWhiteButton.Delete;
            btnSelectAll.Image     = ImagesManager.BottomWhiteButton.AllSelect;

            btnDelete.Tapped     += new EventHandler(btnDelete_Tapped);
            btnDeleteMode.Tapped += new EventHandler(btnDeleteMode_Tapped);
            btnSelectAll.Tapped  += new EventHandler(btnSelectAll_Tapped);

            // The grid must exist before DeleteMode is set so that the item style assignment
            // reaches it. Setting DeleteMode to false then fixes the initial button visibility.
            InitialPageList();
            DeleteMode = false;
        }
        #endregion Contructors

        #region Events

        /// <summary>
        /// In delete mode the left button returns to normal mode and keeps the form open. Otherwise
        /// it closes the form with Cancel. Layout is suspended so the visibility and style changes
        /// are applied together.
        /// </summary>
        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            if (DeleteMode)
            {
                SuspendLayout();
                DeleteMode = false;
                _pnlList.Update();
                ResumeLayout();
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        #endregion Events

        #region List Event
        private void InitialPageList()
        {
            // The total is read from storage only here. After this it is kept up to date locally
            // by subtracting deleted items.
            _totalCount = ResultTableManager.GetResultCountByInstrument(_task.ID);

            if (_pnlList == null)
                _pnlList = new ucPageGrid<DITRsultInfoHeader>();
            // The grid fills y 120 to 740, between the title bar and the bottom buttons placed at
            // y 740.
            _pnlList.Location         = new Point(0, 120);
            _pnlList.Size             = new Size(480, 620);
            _pnlList.ColumnCount      = 2;
            _pnlList.LeftMargin       = 5;
            _pnlList.RightMargin      = 5;
            _pnlList.OnItemClicked    = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            _pnlList.TotalItemCount = _totalCount;
            _pnlList.Parent = this;

            // Runs the page-change handler once for the starting page, as a later page switch
            // would.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        private void pnlList_DrawItem(Graphics g, DITRsultInfoHeader obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The item is split into three equal rows: result type, operator and execution time.
            // For example, a 90 px item gives 30 px rows. The first two rows are indented 65 px
            // and use Arial 14; the third is indented 30 px and uses the grid's font.
            int rowHeight             = itemRect.Height / 3;
            Font font                 = new Font("Arial", 14, FontStyle.Regular);
            Brush firstBrush          = new SolidBrush(ThemesManager.Theme.PageGridItemFirstColor);
            Brush secondBrush         = new SolidBrush(ThemesManager.Theme.PageGridItemSecondColor);
            Brush thirdBrush          = new SolidBrush(ThemesManager.Theme.PageGridItemThirdColor);

            // Any result type other than AsFound is labelled AsLeft.
            string text               = (obj.ResultType == ResultType.AsFound) ? StringsManager.GetString("AsFound") : StringsManager.GetString("AsLeft");

            g.DrawString(text, font, firstBrush, new Rectangle(itemRect.Left + 65, itemRect.Top, itemRect.Width - 65, rowHeight),
                ucGenericPageList<string, string>.MiddleLeftFormat);

            g.DrawString(obj.Operator, font, secondBrush, new Rectangle(itemRect.Left + 65, itemRect.Top + rowHeight, itemRect.Width - 65, rowHeight),
                ucGenericPageList<string, string>.MiddleLeftFormat);

            g.DrawString(obj.ExecuteDateTime.ToDateTimeString(" "), textFont, thirdBrush, new Rectangle(itemRect.Left + 30, itemRect.Top + rowHeight * 2, itemRect.Width - 30, rowHeight),
                ucGenericPageList<string, string>.MiddleLeftFormat);

            // A new font and new brushes are created for every item drawn, so they are released
            // here each time.
            font.Dispose();
            firstBrush.Dispose();
            secondBrush.Dispose();
            thirdBrush.Dispose();
        }

        private List<DITRsultInfoHeader> pnlList_GetListPageData(int pageIndex)
        {
            // The start index is the page number times the page size, and the count is clamped to
            // the range 0 to ItemsPerPage. For example, with 8 per page and 20 results, page 2
            // starts at 16 and returns 4 items, and page 3 gives -4, which is clamped to 0 and
            // returns an empty list. GetRange throws if the loaded list is shorter than the start
            // plus the clamped count.
            int idx1 = pageIndex * _pnlList.ItemsPerPage;
            int count = _totalCount - idx1;

            return ResultTableManager.LoadResultsByTaskID(_task.ID).GetRange(idx1, count < 0 ? 0 : count < _pnlList.ItemsPerPage ? count : _pnlList.ItemsPerPage);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
        }

        private void item_Click(DITRsultInfoHeader info)
        {
            // Membership is matched by ID rather than by reference, because page data is reloaded
            // and the same result can arrive as a new object.
            if (DeleteMode)
            {
                if (_selectedInfos.Exists(x => x.ID == info.ID))
                    _selectedInfos.RemoveAll(x => x.ID == info.ID);
                else
                    _selectedInfos.Add(info);
            }
            else
            {
                TResultInfo tResultInfo = ResultTableManager.Load(info.ID);
                if (tResultInfo != null)
                {
                    DialogResult result = DialogResult.None;

                    // Flow integrator instruments get their own detail form; every other
                    // instrument uses the generic one.
                    if (_task.Instrument is VALBERA.Documenting.Instruments.FlowIntegrator)
                    {
                        using (FlowIntegratorResultInfoForm form = new FlowIntegratorResultInfoForm((VALBERA.Documenting.Instruments.FlowIntegrator)_task.Instrument, tResultInfo))
                            result = form.ShowDialog();
                    }
                    else
                    {
                        using (ResultInfoForm form = new ResultInfoForm(_task.Instrument, tResultInfo))
                            result = form.ShowDialog();
                    }

                    // An OK result from the detail form is treated as a request to delete that
                    // result. The local count drops by one and the current page is reloaded.
                    if (result == DialogResult.OK)
                    {
                        ResultTableManager.Delete(tResultInfo);

                        _totalCount--;
                        _pnlList.TotalItemCount = _totalCount;
                        _pnlList.UpdateCurrentPage();
                    }
                }
            }
        }
        /// <summary>
        /// Moves to the previous page index.
        /// </summary>
        private void btnPageUp_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The box works with 1-based page numbers and the grid with 0-based indexes. For
            // example, on index 0 of 5 pages the box shows 1 with the range "(1~5)", and entering
            // 3 sets index 2.
            using (var pageBox = new NumericBox())
            {
                pageBox.Style = TextStyle.TextStyleBlue;
                pageBox.LowLimit = 1;
                pageBox.HighLimit = _pnlList.TotalPageCount;
                pageBox.Value = _pnlList.CurrentPageIndex + 1;
                pageBox.Title = StringsManager.GetString("PageNumber");
                pageBox.RangeText = string.Format("({0}~{1})", (int)pageBox.LowLimit, (int)pageBox.HighLimit);

                if (pageBox.ShowDialog() == DialogResult.OK)
                {
                    int idx = (int)pageBox.Value;
                    _pnlList.SetCurrentPage(idx - 1);
                }
            }
        }

        private void btnPageDown_Tapped(object sender, EventArgs e)
        {
            // Moves to the next page index.
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        private void btnDeleteMode_Tapped(object sender, EventArgs e)
        {
            DeleteMode = true;
        }

        /// <summary>
        /// Deleting needs a non-empty selection, a confirmation and, when task data security is on,
        /// a correct password. Cancelling at any of these steps leaves the selection and mode as
        /// they were.
        /// </summary>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            if (_selectedInfos.Count > 0)
            {
                if (GlobalPopupManager.ShowMessagePopup(
                    StringsManager.GetString("AskToDeleteSelectedItems"),
                    StringsManager.GetString("Task_Title"),
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (AuthorityManager.EnabledTaskDataSecurity)
                    {
                        if (!AuthorityManagerHelper.CheckPassword(AuthorityManager.DataPassword, AuthorityManager.ManagerPasswords, StringsManager.GetString("Password")))
                        {
                            return;
                        }
                    }

                    for (int i = 0; i < _selectedInfos.Count; i++)
                        ResultTableManager.Delete(_selectedInfos[i].ID);

                    // This must run before DeleteMode is set to false, because leaving delete mode
                    // clears the selection whose count is subtracted here.
                    _totalCount -= _selectedInfos.Count;
                    _pnlList.TotalItemCount = _totalCount;
                    _pnlList.Update();
                    DeleteMode = false;
                }
            }
        }

        /// <summary>
        /// Acts only on the current page. It flips the flag, checks or unchecks the visible items,
        /// and adds or removes those page items from the selection by ID, so selections on other
        /// pages stay. On an empty page nothing changes, including the flag.
        /// </summary>
        private void btnSelectAll_Tapped(object sender, EventArgs e)
        {
            List<DITRsultInfoHeader> currentPageItems = pnlList_GetListPageData(_pnlList.CurrentPageIndex);

            if (currentPageItems.Count > 0)
            {
                SelectedAll = !SelectedAll;
                // The field holds the value the property was just given.
                _pnlList.CheckCurrentPageItems(selectedAll);

                for (int i = 0; i < currentPageItems.Count; i++)
                {
                    if (SelectedAll)
                    {
                        // The existence check keeps an item from being added twice when it was
                        // already tapped by hand.
                        if (!_selectedInfos.Exists(x => x.ID == currentPageItems[i].ID))
                            _selectedInfos.Add(currentPageItems[i]);
                    }
                    else
                    {
                        int sequence = _selectedInfos.FindIndex(x => x.ID == currentPageItems[i].ID);
                        if (sequence != -1)
                            _selectedInfos.RemoveAt(sequence);
                    }
                }
            }
        }
        #endregion List Event

        #region InitializeComponent
        /// <summary>
        /// 清理所有正在使用的资源。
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDeleteMode = new VALBERA.Windows.Forms.ucToolButton();
            this.btnSelectAll = new VALBERA.Windows.Forms.ucToolButton();
            this.btnDelete = new VALBERA.Windows.Forms.ucToolButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Normal;
            this.titleBar.TabIndex = 0;
            // 
            // btnDeleteMode
            // 
            this.btnDeleteMode.CancelSelectedColor = false;
            this.btnDeleteMode.Location = new System.Drawing.Point(0, 740);
            this.btnDeleteMode.Name = "btnDeleteMode";
            this.btnDeleteMode.Size = new System.Drawing.Size(480, 60);
            this.btnDeleteMode.TabIndex = 1;
            this.btnDeleteMode.TextHeight = 50;
            this.btnDeleteMode.TransParent = false;
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.CancelSelectedColor = false;
            this.btnSelectAll.Location = new System.Drawing.Point(0, 740);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(240, 60);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.TextHeight = 50;
            this.btnSelectAll.TransParent = false;
            this.btnSelectAll.Visible = false;
            // 
            // btnDelete
            // 
            this.btnDelete.CancelSelectedColor = false;
            this.btnDelete.Location = new System.Drawing.Point(240, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(240, 60);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TransParent = false;
            this.btnDelete.Visible = false;
            // 
            // ResultMgrForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnDeleteMode);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnDelete);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultMgrForm";
            this.Text = "ResultMgrForm";
            this.ResumeLayout(false);

        }
        #endregion 
        #endregion InitializeComponent

        #region Fields
        VALBERA.Documenting.TTask           _task = null;

        /// <summary>
        /// Created once in InitialPageList and parented to this form.
        /// </summary>
        ucPageGrid<DITRsultInfoHeader>  _pnlList = null;

        /// <summary>
        /// Headers chosen in delete mode, compared by ID. The list is cleared whenever delete mode
        /// changes.
        /// </summary>
        List<DITRsultInfoHeader>        _selectedInfos = new List<DITRsultInfoHeader>();
        /// <summary>
        /// The item count the grid pages over. It starts from the stored count and is lowered after
        /// each deletion.
        /// </summary>
        int                             _totalCount = 0;
        bool                            selectedAll = false;
        bool                            _deleteMode = false;

        IContainer                      components = null;
        #endregion Fields
    }
}

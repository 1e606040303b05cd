/*
 * Shows the results of a task search as a paged, two-column grid, where the user can open items,
 * change the filter or delete items. The constructor reads the saved search settings into a
 * SearchCondition, counts the matches and builds the grid. The grid then fetches each page on
 * demand through pnlList_GetListPageData and draws each item through pnlList_DrawItem. _childCount
 * is the shared total: the grid's paging, the delete handler and the view handler all read and
 * adjust it. Delete mode swaps the bottom buttons, makes grid items selectable and collects picks
 * in _selectedInfos until the delete button removes them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.IO.Log;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Documenting.Search;
using VALBERA.UI.Base;
using VALBERA.Windows;
using VALBERA.Resources;
using VALBERA.Documenting.Helper;
using VALBERA.Documenting;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Instruments;
using VALBERA.UI.Components.PopupForms;
using VALBERA.App.Task.Creation;
using SelreFen.Application.Core;


namespace VALBERA.App.Task.Search
{
    public class SearchResultForm : ucForm
    {
        /// <summary>
        /// Items picked in delete mode, kept across page changes and matched by ItemID rather than
        /// by reference, because a page is reloaded as new objects each time it is shown.
        /// </summary>
        private List<IDocumentItem> _selectedInfos = new List<IDocumentItem>();
        /// <summary>
        /// Created on the first call to InitialPageList and reused on later calls, so a new search
        /// only reconfigures the existing grid.
        /// </summary>
        private ucPageGrid<IDocumentItem> _pnlList = null;
        /// <summary>
        /// Maps the integer value of a SearchCondition category to the label shown in the condition
        /// text. GetStrSearchCondition indexes it directly, so a category value with no key here
        /// makes the dictionary indexer throw.
        /// </summary>
        public Dictionary<int, String> instrumensStr = new Dictionary<int, string>()
        {
            {0, StringsManager.GetString("Task_All")},
            {1, StringsManager.GetString("PressureDialGauge")},
            {2, StringsManager.GetString("PressureDigitalGauge")},
            {3, StringsManager.GetString("PressureTransmitter")},
            {5, StringsManager.GetString("IPConverter")},
            {4, StringsManager.GetString("PressureSwitch")},
            {6, StringsManager.GetString("PressureSensor")},
            {10, StringsManager.GetString("Task_LoopDisplayer")},
            {11, StringsManager.GetString("SignalIsolator")},
            {12, StringsManager.GetString("Task_Sensors")},
            {13, StringsManager.GetString("Task_LimitSwitch")},
            {20, StringsManager.GetString("TemperatureIndicator")},
            {21, StringsManager.GetString("TemperatureTransmitter")},
            {22, StringsManager.GetString("TemperatureSwitch")},
            {23, StringsManager.GetString("TemperatureSwitchWithSensor")},
            {24, StringsManager.GetString("TemperatureTransmitterWithSensor")},
            {25, StringsManager.GetString("TemperatureIndicatorWithSensor")},
            {30, StringsManager.GetString("Task_DPFlowmeters")},
            {31, StringsManager.GetString("Task_InstantaneousFlowmeter")},
            {32, StringsManager.GetString("Task_FlowIntegrator")},
            {33, StringsManager.GetString("Task_VortexFlowmeter")},
            {40, StringsManager.GetString("ValveOpeningGauge")}
        };
        /// <summary>
        /// Total number of matches. It becomes the grid's TotalItemCount and so drives the page
        /// count and the size of the last page. Deletes and the view dialog adjust it by hand
        /// instead of counting again.
        /// </summary>
        private int _childCount = 0;
        private List<IDocumentItem> _item = new List<IDocumentItem>();
        /// <summary>
        /// Holds the last condition text built by GetStrSearchCondition.
        /// </summary>
        private string _strCondition = "";
        /// <summary>
        /// The active query. It is rebuilt from _searchSettings in the constructor and after each
        /// accepted settings dialog.
        /// </summary>
        private SearchCondition _settings;        
        public bool _isSearchAgain = false;
        private bool _deleteMode = false;
        private bool selectedAll = false;
        /// <summary>
        /// Group matches are counted and loaded only when this is set and no category filter is
        /// active. The count and the page loader apply the same test, so they agree on the total.
        /// </summary>
        private bool includeGroup = false;
        /// <summary>
        /// Persisted search settings. Load() must run before its fields are read, so that a
        /// SearchCondition is built from the latest saved values.
        /// </summary>
        private TaskSearchSettings _searchSettings;

        private System.ComponentModel.IContainer components = null;
        private ucTitleBar ucTitleBar1;
        private ucLabel lblCondition;
        private ucButton btnDeleteMgr;
        private ucAutoPageIndicator ucAutoPageIndicator;
        private ucButton btnDelete;
        private ucButton btnSelectAll;

        /// <summary>
        /// Switching either way resets SelectedAll and clears the picks, so selections never carry
        /// over between delete sessions.
        /// </summary>
        private bool DeleteMode
        {
            get { return _deleteMode; }
            set
            {
                _deleteMode = value;
                SelectedAll = false;
                // Delete mode hides the full-width btnDeleteMgr and shows btnSelectAll and
                // btnDelete, which share the same bottom row at half width each.
                if (_deleteMode)
                {
                    btnDeleteMgr.Visible = false;
                    btnDelete.Visible = true;
                    btnSelectAll.Visible = true;
                    _selectedInfos.Clear();
                    // The grid update is skipped when the grid does not exist yet. The current
                    // page is redrawn so that the item style change takes effect at once.
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Selected;
                        _pnlList.UpdateCurrentPage();
                    }
                }
                else
                {
                    btnDeleteMgr.Visible = true;
                    btnDelete.Visible = false;
                    btnSelectAll.Visible = false;
                    _selectedInfos.Clear();
                    if (_pnlList != null)
                    {
                        _pnlList.ItemStyle = ListItemStyle.Standard;
                        _pnlList.UpdateCurrentPage();
                    }
                }
            }
        }

        public bool SelectedAll
        {
            get { return selectedAll; }
            set
            {
                selectedAll = value;
                // The button shows the opposite action: when everything is selected, it offers to
                // deselect.
                btnSelectAll.Image = selectedAll ? ImagesManager.File.UnSelectAll : ImagesManager.File.SelectAll;
            }
        }

        public SearchResultForm()
        {
            // Settings are loaded before InitializeComponent, so the SearchCondition exists before
            // the counts and the condition text are built.
            _searchSettings = TaskSearchSettings.SearchSettings;
            _searchSettings.Load();
            // Trailing spaces are trimmed first, then the key is split on spaces and commas. For
            // example, "abc, def " becomes "abc, def" and splits into "abc", "" and "def", because
            // Split keeps empty entries.
            string key = _searchSettings.SearchKey.TrimEnd(' ');
            string[] keys = key.Split(' ', ',');
            _settings = new SearchCondition(keys, 
                _searchSettings.IsCategoryEnable, 
                _searchSettings.Category, 
                _searchSettings.IsExecute, 
                _searchSettings.IsExtcuteEnable,
                _searchSettings.CreationDateTime,
                _searchSettings.UpdateTime);
            
            InitializeComponent();

            btnSelectAll.Image = ImagesManager.File.SelectAll;
            btnDelete.Image = ImagesManager.File.Delete;
            // The count must be known before InitialPageList, because the grid takes it as
            // TotalItemCount to work out its pages.
            _childCount = InstrumentTableManager.GetSearchCount(_settings);
            if (!_settings.IsCategoryEnable && includeGroup)
                _childCount += GroupTableManager.GetSearchGroupCount(_settings);
            SuspendLayout();

            lblCondition.Text = GetStrSearchCondition(_settings);
                        
            btnDeleteMgr.Image = ImagesManager.BottomWhiteButton.Delete;

            ucTitleBar1.Title = StringsManager.GetString("Task_SearchResults");

            // With DialogResult set to None, tapping the back button does not end the form by
            // itself; TopButton_Tapped decides what the tap does.
            ucTitleBar1.LeftButton.DialogResult = DialogResult.None;
            ucTitleBar1.LeftButton.Tapped += new EventHandler(this.TopButton_Tapped);

            InitialPageList(true);

            // Setting DeleteMode last applies the normal-mode button visibility and the standard
            // item style, now that both the buttons and the grid exist.
            DeleteMode = false;
            ResumeLayout(false);
        }

        private void BottomButton_Tapped(object sender, EventArgs e)
        {
            // The handler does nothing outside delete mode, or when nothing is picked.
            if (DeleteMode)
            {
                if (_selectedInfos.Count > 0)
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("Task_Title"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Ordinary instruments are deleted in a first pass and groups in a second
                        // pass. Items of the Group or Virtual category are skipped in the first
                        // pass, and Virtual items are never deleted or counted down.
                        foreach (IDocumentItem info in _selectedInfos)
                        {
                            if (info != null && info.ItemCategory != InstrumentCategory.Group && info.ItemCategory != InstrumentCategory.Virtual)
                            {
                                InstrumentTableManager.Delete(info.ItemID);
                                _childCount--;
                            }
                        }
                        foreach (IDocumentItem info in _selectedInfos)
                        {
                            if (info != null && info.ItemCategory == InstrumentCategory.Group)
                            {
                                try
                                {
                                    GroupTableManager.Delete(info.ItemID);
                                    _childCount--;
                                }
                                catch (Exception ex)
                                {
                                    // A failed deletion is rolled back and leaves the count as it is.
                                    LogHelper.WriteInfo(typeof(SearchResultForm), ex.StackTrace);
                                }
                            }
                        }
                        // The grid gets the reduced total, so its page count shrinks before it
                        // redraws. Leaving delete mode then clears the selection.
                        _pnlList.TotalItemCount = _childCount;
                        _pnlList.Update();
                        DeleteMode = false;
                    }
                }
            }
        }

        private void TopButton_Tapped(object sender, EventArgs e)
        {
            // In delete mode, back cancels the deletion and stays on the results. Otherwise it
            // ends the form with Cancel.
            if (DeleteMode)
            {
                SuspendLayout();
                DeleteMode = false;
                _pnlList.Update();
                ResumeLayout();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private void btnDeleteMgr_Tapped(object sender, EventArgs e)
        {
            // Delete mode is not entered when there are no results, so the select and delete
            // buttons never appear over an empty grid.
            if (_childCount > 0)
                DeleteMode = true;
        }

        private void lblCondition_Tapped(object sender, EventArgs e)
        {
            using (SearchSettingsForm dlg = new SearchSettingsForm())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // When the settings dialog asks for a search over everything, this form ends
                    // with OK and lets its caller handle it instead of filtering here.
                    if (dlg.IsSearchAll)
                    {
                        this.DialogResult = DialogResult.OK;
                        return;
                    }
                    // Same rebuild as in the constructor: reload, split the keys, build the
                    // condition, then recount before the grid is reconfigured with the new total.
                    _searchSettings.Load();
                    string key = _searchSettings.SearchKey.TrimEnd(' ');
                    string[] keys = key.Split(' ', ',');
                    _settings = new SearchCondition(keys,
                       _searchSettings.IsCategoryEnable,
                       _searchSettings.Category,
                       _searchSettings.IsExecute,
                       _searchSettings.IsExtcuteEnable,
                       _searchSettings.CreationDateTime,
                       _searchSettings.UpdateTime);
                    _childCount = InstrumentTableManager.GetSearchCount(_settings);
                    if (!_settings.IsCategoryEnable && includeGroup)
                        _childCount += GroupTableManager.GetSearchGroupCount(_settings);
                    lblCondition.Text = GetStrSearchCondition(_settings);
                    InitialPageList(true);
                    DeleteMode = false;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds the one-line summary of the active filters. Each optional part is added only when
        /// its filter is on, and date filters are added only when they are not set to All.
        /// </summary>
        private string GetStrSearchCondition(SearchCondition settings)
        {
            _strCondition = StringsManager.GetString("Task_SearchKeys") + ":";
            // Each key is followed by a space, so "pump valve" shows as the keys label, then "pump
            // valve ".
            foreach (string str in _settings.SearchKeys)
            {
                _strCondition = _strCondition + str + " ";
            }
            if (_settings.IsCategoryEnable)
            {
                _strCondition = _strCondition + StringsManager.GetString("Task_Category") + ":";
                _strCondition = _strCondition + instrumensStr[(int)(_settings.Category)] + " ";
            }
            if (_settings.IsExtcuteEnable)
            {
                _strCondition = _strCondition + StringsManager.GetString("Task_isExecuted") + ":";
                _strCondition += (_settings.IsExecute ? StringsManager.GetString("Task_isExecuted_Yes") : StringsManager.GetString("Task_isExecuted_No")) + " ";
            }
            if (_settings.CreationTime != DateTimeInternal.All)
            {
                _strCondition = _strCondition + StringsManager.GetString("Task_CreationTime") + ":";
                // The enum's description attribute is used as a resource key, so the time range is
                // shown in the current language.
                _strCondition = _strCondition + StringsManager.GetString(EnumDescription.GetEnumDescription(_settings.CreationTime)) + " ";
            }
            if (_settings.UpdateTime != DateTimeInternal.All)
            {
                _strCondition = _strCondition + StringsManager.GetString("Task_UpdateTime") + ":";
                _strCondition += StringsManager.GetString(EnumDescription.GetEnumDescription(_settings.UpdateTime));
            }
            // The text is capped to fit the label. For example, a 62-character summary keeps its
            // first 50 characters plus "...", 53 in total.
            if (_strCondition.Length > 50)
                _strCondition = _strCondition.Substring(0, 50) + "...";
            return _strCondition;
        }

        /// <summary>
        /// Safe to call again after a new search. The grid is reused, its callbacks and total are
        /// reassigned, and the page indicator is synced to it.
        /// </summary>
        private void InitialPageList(bool islblConditionExits)
        {
            if (_pnlList == null)
                _pnlList = new ucPageGrid<IDocumentItem>();            

            // The grid sits at y 170, just below the condition label, which spans y 120 to 170.
            _pnlList.Location = new Point(0,170);
            _pnlList.Size = new Size(480, 520);
            _pnlList.ColumnCount = 2;
            _pnlList.OnItemClicked = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            _pnlList.TotalItemCount = _childCount;
            _pnlList.Parent = this;
            
            // Called by hand so that the page indicator and the select-all state match the grid's
            // starting page.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
            
            ucAutoPageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            // Removing the handler before adding it keeps a single subscription when this method
            // runs again after a new search.
            ucAutoPageIndicator.OnBtnPageTapped -= new EventHandler(ucAutoPageIndicator_OnBtnPageTapped);
            ucAutoPageIndicator.OnBtnPageTapped += new EventHandler(ucAutoPageIndicator_OnBtnPageTapped);
            ucAutoPageIndicator.SelectedPageIndex = _pnlList.CurrentPageIndex;
            ucAutoPageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);
        }

        /// <summary>
        /// Relays page changes made on the indicator to the grid, which then fetches that page
        /// through pnlList_GetListPageData.
        /// </summary>
        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            _pnlList.SetCurrentPage(pageIndex);
        }

        /// <summary>
        /// The dialog shows 1-based page numbers, while the grid uses 0-based indexes. For example,
        /// on index 2 the box shows 3, and entering 5 moves to index 4.
        /// </summary>
        private void ucAutoPageIndicator_OnBtnPageTapped(object sender, EventArgs e)
        {
            using (NumericBox numberBox = new NumericBox())
            {
                numberBox.Style = TextStyle.Integer;
                numberBox.LowLimit = 1;
                numberBox.HighLimit = _pnlList.TotalPageCount;                
                numberBox.Value = _pnlList.CurrentPageIndex+1;
                numberBox.Title = StringsManager.GetString("Skip");
                numberBox.RangeText = string.Format("({0} ~ {1})", numberBox.LowLimit, _pnlList.TotalPageCount);

                if (numberBox.ShowDialog() == DialogResult.OK)
                {
                    _pnlList.SetCurrentPage((int)numberBox.Value - 1);
                }
            }
        }

        /// <summary>
        /// Each cell is split into three rows of equal height h: name, then serial number or child
        /// counts, then creation time. With a 90-pixel cell, h is 30, so the rows start at top,
        /// top+30 and top+60.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, IDocumentItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int h = itemRect.Height / 3;
            // The font and brushes are created for each drawn item and disposed at the end of the
            // method.
            Font titleFont = new Font("Arial", 14, FontStyle.Regular);
            Brush taskNameBrush = new SolidBrush(ThemesManager.Theme.ToolBarBorderClr);
            Brush TaskCountBrush = new SolidBrush(ThemesManager.Theme.MenuActiveBackClr);
            Brush TaskCountOrangeBrush = new SolidBrush(Color.Orange);
            Brush dateTimeBrush = new SolidBrush(ThemesManager.Theme.LabelBoxActivedBackColor);

            //Draw Image
            Image instrumentImage = DocumentHelper.GetInstrumentSmallImageByCategory(obj.ItemCategory);
            if (instrumentImage != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, instrumentImage, new Rectangle(
                    itemRect.Left, itemRect.Top + 2, 40, instrumentImage.Height), Alignment.VCenter);
            //Draw Task Name 
            g.DrawString(obj.ItemName, titleFont, obj.ItemCategory == InstrumentCategory.Group ? TaskCountOrangeBrush : taskNameBrush, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, h), ucGenericPageList<string, string>.MiddleLeftFormat);
            //group
            if (obj.ItemCategory == InstrumentCategory.Group)
            {
                //Child Group Count
                g.DrawString(obj.ItemChildGroupCount.ToString(), titleFont, TaskCountOrangeBrush, new Rectangle(itemRect.Left + 45, itemRect.Top + h, 50, h), ucGenericPageList<string, string>.MiddleLeftFormat);
                //Child Task Count
                g.DrawString(obj.ItemChildTaskCount.ToString(), titleFont, TaskCountBrush, new Rectangle(itemRect.Left + 95, itemRect.Top + h, 50, h), ucGenericPageList<string, string>.MiddleLeftFormat);
            }
            else
                //Serial Number
                g.DrawString(obj.ItemSN, titleFont, TaskCountBrush, new Rectangle(itemRect.Left + 45, itemRect.Top + h, itemRect.Width - 45, h), ucGenericPageList<string, string>.MiddleLeftFormat);
            // The creation time uses the font passed in by the grid, not the title font.
            g.DrawString(obj.ItemCreationTime.ToString("yyyy-MM-dd HH:mm"), textFont, dateTimeBrush, new Rectangle(itemRect.Left + 45, itemRect.Top + h * 2, itemRect.Width - 45, h), ucGenericPageList<string, string>.MiddleLeftFormat);
            titleFont.Dispose();
            taskNameBrush.Dispose();
            TaskCountBrush.Dispose();
            dateTimeBrush.Dispose();
            TaskCountOrangeBrush.Dispose();
        }

        /// <summary>
        /// Works out the slice for one page. With 10 per page and 23 results, page 2 starts at 20
        /// and asks for 3 items, and page 3 would start at 30, giving a remainder of -7, which is
        /// clamped to 0.
        /// </summary>
        private List<IDocumentItem> pnlList_GetListPageData(int pageIndex)
        {
            int itemIndex = pageIndex * _pnlList.ItemsPerPage;
            int lessItemCount = _childCount - itemIndex;
            int itemCount = lessItemCount < 0 ? 0 : lessItemCount < _pnlList.ItemsPerPage ? lessItemCount : _pnlList.ItemsPerPage;
            return GroupTableManager.LoadSearchDocumentItems(_settings, itemIndex, itemCount, !_settings.IsCategoryEnable && includeGroup);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // A new page may be fully picked or not, so the select-all button is re-evaluated on
            // every page change.
            CheckAllSelected();
            ucAutoPageIndicator.SelectedPageIndex = _pnlList.CurrentPageIndex;
        }

        private void item_Click(IDocumentItem info)
        {
            // In delete mode, a tap toggles the item's presence in the picks by ItemID and then
            // rechecks whether the whole page is selected.
            if (DeleteMode)
            {
                int index = _selectedInfos.FindIndex(delegate(IDocumentItem x) { return x.ItemID == info.ItemID; });
                if (index != -1)
                    _selectedInfos.RemoveAt(index);
                else
                    _selectedInfos.Add(info);
                CheckAllSelected();
            }
            else
            {
                if (info.ItemCategory == InstrumentCategory.Group)
                {
                    using (TaskMgrForm m = new TaskMgrForm(info as TGroup,ucTitleBar1.Title, false))
                    {
                        m.ShowDialog();
                    }
                }
                else
                {
                    // The task is loaded fresh from the table by ID and opened in view mode,
                    // rather than the list item being shown directly.
                    VALBERA.Documenting.TTask task = new VALBERA.Documenting.TTask(InstrumentTableManager.Load(info.ItemID));
                    InstrumentInfoForm newTask = CategoryForm.CreateInstrumentForm(task ,VALBERA.App.Task.Creation.CreationMode.VIEW, info.ItemID);
                    DialogResult r = newTask.ShowDialog();
                    // Abort raises the total by one and No lowers it by one. Both jump to the
                    // first page, so the grid reloads with the new count.
                    if (r == DialogResult.Abort)
                    {
                        _childCount++;
                        _pnlList.TotalItemCount = _childCount;
                        _pnlList.UpdateFirstPage();
                    }

                    if (r == DialogResult.No)
                    {
                        _childCount--;
                        _pnlList.TotalItemCount = _childCount;
                        _pnlList.UpdateFirstPage();
                    }
                    // A task that was only edited keeps the total and refreshes just the visible
                    // page.
                    if (newTask.TaskEdited)
                    {
                        _pnlList.UpdateCurrentPage();
                    }
                    newTask.Dispose();
                }
            }
        }

        private void btnPageUp_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex - 1);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            using (NumericBox numberBox = new NumericBox())
            {
                numberBox.Style = TextStyle.Integer;
                numberBox.LowLimit = 1;
                numberBox.HighLimit = _pnlList.TotalPageCount;
                numberBox.Value = _pnlList.CurrentPageIndex + 1;
                numberBox.Title = StringsManager.GetString("PageNumber");
                numberBox.RangeText = string.Format("({0}~{1})", (int)(numberBox.LowLimit), (int)(numberBox.HighLimit));
                if (numberBox.ShowDialog() == DialogResult.OK)
                {
                    int pageIndex = (int)numberBox.Value;
                    _pnlList.SetCurrentPage(pageIndex - 1);
                }
            }
        }

        private void btnPageDown_Tapped(object sender, EventArgs e)
        {
            _pnlList.SetCurrentPage(_pnlList.CurrentPageIndex + 1);
        }

        /// <summary>
        /// Compares the number of checked items with the number of items on the current page. Every
        /// page but the last is full, and the last holds the remainder: with 23 results and 10 per
        /// page, the last page, index 2, holds 23 - 20 = 3.
        /// </summary>
        private void CheckAllSelected()
        {
            int currentCount = 0;
            if((_pnlList.CurrentPageIndex < _pnlList.TotalPageCount - 1))
            {
                currentCount = _pnlList.ItemsPerPage;                
            }
            else
            {
                currentCount = _pnlList.TotalItemCount - _pnlList.CurrentPageIndex * _pnlList.ItemsPerPage;
            }
            int selected = _pnlList.GetCurrentPageSelectedCount(_pnlList.CurrentPageIndex);
            if (selected == currentCount)
            {
                SelectedAll = true;
            }
            else
            {
                SelectedAll = false;
            }
        }

        private void btnSelectAll_Tapped(object sender, EventArgs e)
        {
            // The page is read again from the tables to get the item objects whose IDs are added
            // to or removed from the picks.
            List<IDocumentItem> currentPageItems = pnlList_GetListPageData(_pnlList.CurrentPageIndex);
            if (currentPageItems.Count > 0)
            {
                // Toggles the state first, then applies it to the grid's checks and to
                // _selectedInfos. An empty page leaves everything unchanged.
                SelectedAll = !SelectedAll;
                _pnlList.CheckCurrentPageItems(selectedAll);
                for (int i = 0; i < currentPageItems.Count; i++)
                {
                    if (SelectedAll)
                    {
                        // Items are added only if their ID is not already picked, so tapping
                        // select-all again after single taps creates no duplicates.
                        if (!_selectedInfos.Exists(delegate(IDocumentItem x) { return x.ItemID == currentPageItems[i].ItemID; }))
                            _selectedInfos.Add(currentPageItems[i]);
                    }
                    else
                    {
                        int index = _selectedInfos.FindIndex(delegate(IDocumentItem x) { return x.ItemID == currentPageItems[i].ItemID; });
                        if (index == -1) continue;
                        _selectedInfos.RemoveAt(index);
                    }
                }
            }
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
        /// Lays out a 480 by 800 screen. btnDeleteMgr covers the whole bottom row, and btnSelectAll
        /// and btnDelete split that same row; the DeleteMode setter decides which of them are
        /// visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar1 = new ucTitleBar();
            this.lblCondition = new ucLabel();
            this.btnDeleteMgr = new ucButton();
            this.ucAutoPageIndicator = new ucAutoPageIndicator();
            this.btnDelete = new ucButton();
            this.btnSelectAll = new ucButton();
            this.SuspendLayout();
            // 
            // ucTitleBar1
            // 
            this.ucTitleBar1.Location = new Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = TitleBarStyle.BackButton;
            this.ucTitleBar1.TabIndex = 0;
            // 
            // lblCondition
            // 
            this.lblCondition.Alignment = Alignment.Left;
            this.lblCondition.IsDefaultColorKey = false;
            this.lblCondition.Location = new Point(5, 120);
            this.lblCondition.Name = "lblCondition";
            this.lblCondition.Size = new Size(470, 50);
            this.lblCondition.TabIndex = 1;
            this.lblCondition.TextImageRelationStyle = TextImageRelationStyle.Overlay;
            this.lblCondition.Transparent = false;
            this.lblCondition.Tapped += new EventHandler(this.lblCondition_Tapped);
            // 
            // btnDeleteMgr
            // 
            this.btnDeleteMgr.CancelSelectedColor = false;
            this.btnDeleteMgr.Location = new Point(0, 740);
            this.btnDeleteMgr.Name = "btnDeleteMgr";
            this.btnDeleteMgr.Size = new Size(480, 60);
            this.btnDeleteMgr.TabIndex = 2;
            this.btnDeleteMgr.TextHeight = 50;
            this.btnDeleteMgr.TransParent = false;
            this.btnDeleteMgr.Tapped += new EventHandler(this.btnDeleteMgr_Tapped);
            // 
            // ucAutoPageIndicator
            // 
            this.ucAutoPageIndicator.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.ucAutoPageIndicator.ForeColor = Color.FromArgb(200, 200, 200);
            this.ucAutoPageIndicator.Location = new Point(85, 695);
            this.ucAutoPageIndicator.Name = "ucAutoPageIndicator";
            this.ucAutoPageIndicator.SelectedPageIndex = 0;
            this.ucAutoPageIndicator.Size = new Size(310, 35);
            this.ucAutoPageIndicator.TabIndex = 3;
            this.ucAutoPageIndicator.TotalPageNo = 1;
            // 
            // btnDelete
            // 
            this.btnDelete.CancelSelectedColor = false;
            this.btnDelete.Location = new Point(240, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(240, 60);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new EventHandler(this.BottomButton_Tapped);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.CancelSelectedColor = false;
            this.btnSelectAll.Location = new Point(0, 740);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new Size(240, 60);
            this.btnSelectAll.TabIndex = 2;
            this.btnSelectAll.TextHeight = 50;
            this.btnSelectAll.TransParent = false;
            this.btnSelectAll.Tapped += new EventHandler(this.btnSelectAll_Tapped);
            // 
            // SearchResultForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(480, 800);
            this.Controls.Add(this.ucAutoPageIndicator);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnDeleteMgr);
            this.Controls.Add(this.lblCondition);
            this.Controls.Add(this.ucTitleBar1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SearchResultForm";
            this.Text = "SearchResultForm";
            this.ResumeLayout(false);
        }
    }
}

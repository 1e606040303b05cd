/*
 * Shows the time-stamped channel records held by MultiChannelManager.Entity as a paged table
 * inside pnlData: a one-row header grid on top, a 13-row data grid below it, and a page indicator.
 * The constructor builds one column title per measure and source channel, sets up both grids, then
 * subscribes to onRecordValueChange so new records update the item and page counts on the UI
 * thread. Each data row travels as one comma-joined string, built in pnlList_GetListPageData and
 * split again in pnlList_DrawItem. The header and the rows share one layout: a 140-pixel time
 * column, then 340 pixels split evenly among the channel columns.
 */
using System; 
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.UI.Base.MutilChannel;
using VALBERA.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.App.MultiChannelController.Form
{
    public class ClockRecordForm : ucForm
    {
        private MainMenu mainMenu1;
        private ucTitleBar titleBar;
        private ucAutoPageIndicator pageIndicator;
        private ucPanel pnlData;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One title per channel column, measure channels first and then source channels; its count
        /// sets the column width and how many values each row draws.
        /// </summary>
        private List<string> _selectColumnList = new List<string>();
        /// <summary>
        /// The data grid, created in InitialPageList; the button and page handlers use it, so they
        /// rely on the constructor having run InitialDataPnl.
        /// </summary>
        ucPageGrid<string> _dataPageList = null;

        //数据列表头部
        ucPageGrid<string> _dataHeader = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Detaches the handler from the shared entity so new records no longer reach this form
            // after it is disposed.
            RegisterEvent(false);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.pageIndicator = new ucAutoPageIndicator();
            this.pnlData = new ucPanel();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.BackRightCustom;
            this.titleBar.TabIndex = 0;
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new Font("宋体", 9F, FontStyle.Regular);
            this.pageIndicator.ForeColor = Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new Point(85, 760);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new Size(310, 35);
            this.pageIndicator.TabIndex = 4;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // pnlData
            // 
            this.pnlData.AutoScroll = true;
            this.pnlData.Location = new Point(0, 120);
            this.pnlData.Name = "pnlData";
            this.pnlData.Size = new Size(480, 580);
            this.pnlData.Visible = true;
            // 
            // ClockRecordForm
            // 
            this.components = new System.ComponentModel.Container();
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.pnlData);
            this.FormBorderStyle = FormBorderStyle.None;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.ClientSize = new Size(480, 800);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClockRecordForm()
        {
            InitializeComponent();

            titleBar.Title = StringsManager.GetString("DataLogger_DataInfo");
            titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);
            titleBar.RightButton.Image = ImagesManager.File.DeleteAll;
            this.pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            // Indicator-to-grid direction: a page picked on the indicator moves the data grid;
            // pnlList_PageIndexChanged handles the reverse direction.
            this.pageIndicator.IndicatorPageChangeHander = OnPageIndexChanged;
            // Must run before RegisterEvent(true), so _dataPageList exists when the first record
            // event arrives.
            InitialDataPnl();
            RegisterEvent(true);
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // Clears the stored records, returns the grid to the first page and hides the
            // indicator, which has no pages left to show.
            MultiChannelManager.Entity.ClearTimeData();
            _dataPageList.SetCurrentPage(0);
            pageIndicator.TotalPageNo = 0;
            pageIndicator.Visible = false;
        }


        private void OnPageIndexChanged(int currentPageIndex, int Count)
        {
            _dataPageList.SetCurrentPage(currentPageIndex);
        }

        /// <summary>
        /// 页码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The dialog works with 1-based page numbers from 1 to TotalPageCount, while the grid
            // is 0-based. For example, grid index 2 is shown as 3, and entering 5 selects index 4.
            using (NewNumericBox input = new NewNumericBox(1, _dataPageList.TotalPageCount, 0, null))
            {
                input.Style = TextStyle.Integer;
                input.Value = _dataPageList.CurrentPageIndex + 1;
                input.Title = StringsManager.GetString("PageNumber");

                if (input.ShowDialog() == DialogResult.OK)
                {
                    int page = (int)input.Value;
                    _dataPageList.SetCurrentPage(page - 1);
                }
            }
        }

        //绘制表头
        void liDataHeader_OnDrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The pen and the StringFormat created here are disposed at the end of this method.
            Pen gridPen = new Pen(ThemesManager.Theme.LineClr);

            g.DrawString(StringsManager.GetString("MultiChannel_Time"), textFont, textBrush,
                new Rectangle(itemRect.Left, itemRect.Top, 140, itemRect.Height),
                ucGenericPageGrid<string, string>.MiddleCenterFormat);

            g.DrawLine(gridPen, 140, itemRect.Top, 140, itemRect.Bottom);


            // Zero columns fall back to a divisor of 1 so there is no division by zero. With 4
            // columns, w = 85 and the columns start at x 140, 225, 310 and 395, filling the
            // 480-pixel width.
            int w = 340 / (_selectColumnList.Count == 0 ? 1 : _selectColumnList.Count);
            int h = itemRect.Height / 2; StringFormat sf = new StringFormat();
            sf.FormatFlags = StringFormatFlags.NoClip;
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            bool isAdjust = true;
            List<string> adjustStrList = null;
            Font adjustFont; Size adjustSize;
            for (int i = 0; i < _selectColumnList.Count; i++)
            {
                isAdjust = GraphicsHelper.AutoAdjustRangeText(g, _selectColumnList[i], 
                    new Rectangle(itemRect.Left + 140 + (i * w), itemRect.Top, w, itemRect.Height),
                    textFont, 2, out adjustSize, out adjustFont, out adjustStrList);
                // When the helper reports that the title had to be adjusted, its returned lines
                // and font are drawn top-aligned 5 pixels down; otherwise the title is drawn
                // centered in the original font.
                if (isAdjust)
                    g.DrawString(GraphicsHelper.GetAdjustText(adjustStrList), adjustFont, textBrush,
                        new Rectangle(itemRect.Left + 140 + (i * w), itemRect.Top + 5, w, itemRect.Height), sf);
                else
                    g.DrawString(_selectColumnList[i], textFont, textBrush,
                        new Rectangle(itemRect.Left + 140 + (i * w), itemRect.Top, w, itemRect.Height),
                        ucGenericPageGrid<string, string>.MiddleCenterFormat);

                // Draws a separator at the left edge of each channel column.
                g.DrawLine(gridPen, (itemRect.Left + 140 + (i * w)), itemRect.Top,
                    (itemRect.Left + 140 + (i * w)), (itemRect.Bottom));
            }

            g.DrawLine(gridPen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);

            gridPen.Dispose();
            sf.Dispose();
        }

        //绘制collection的数据
        void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            try
            {
                // Field 0 is the time text and fields 1 onward are the channel values, in the same
                // order as _selectColumnList.
                string[] list = obj.Split(',');
                Font font = new Font("Lucida Sans Unicode", 12,  FontStyle.Regular);
                Pen gridPen = new Pen(ThemesManager.Theme.LineClr);

                if (list.Length < 1)
                {
                    return;
                }

                g.DrawString(list[0], font, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 140, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(gridPen, 140, itemRect.Top, 140, itemRect.Bottom);

                int w = 340 / (_selectColumnList.Count == 0 ? 1 : _selectColumnList.Count);
                // A row needs its time plus one value per column. With 3 columns it needs at least
                // 4 fields; a shorter row shows only its time.
                if (list.Length <= _selectColumnList.Count)
                    return;
                for (int i = 0; i < _selectColumnList.Count; i++)
                {
                    string valstr = list[i + 1];
                    g.DrawString(list[i + 1], font, textBrush, new Rectangle(itemRect.Left + 140 + (i * w), itemRect.Top, w, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);

                    g.DrawLine(gridPen, (itemRect.Left + 140 + (i * w)),
                        itemRect.Top, (itemRect.Left + 140 + (i * w)), (itemRect.Bottom));
                }

                g.DrawLine(gridPen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
                font.Dispose();
                gridPen.Dispose();
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace, and the row stays as far as it was
                // drawn.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ClockRecordForm),ex.StackTrace);
            }

        }

        //列表改变
        void pnlList_PageIndexChanged(int currentPage, int count)
        {
 
            // Grid-to-indicator direction: keeps the highlighted page in step with the grid.
            pageIndicator.SelectedPageIndex = currentPage;
        }
        //初始化记录数据
        private void InitialDataPnl()
        {
            if (MultiChannelManager.Entity.GetClockData().Count < 0)
                return;
            try
            {
                // Titles take the form FunctionType(UnitName), measure channels before source
                // channels; row values are matched to these titles by position.
                foreach (var item in MultiChannelManager.Entity.MeasureChannels)
                {
                    _selectColumnList.Add(item.FunctionType.ToString() + "(" + item.UnitName + ")");

                }
                foreach (var item in MultiChannelManager.Entity.SourceChannels)
                {
                    _selectColumnList.Add(item.FunctionType.ToString() + "(" + item.UnitName + ")");
                }
            }
            catch (Exception ex)
            {
                SelreFen.IO.Log.LogHelper.WriteDebug(typeof(ClockRecordForm), ex.StackTrace);

            }

            // The header is set up before the list; both are placed in pnlData.
            InitDataHeader();
            InitialPageList();
        }
        public void RegisterEvent(bool initial)
        {
            // Always removes the handler first, so calling with true twice does not attach it
            // twice, and false simply detaches it.
            MultiChannelManager.Entity.onRecordValueChange -= Entity_onRecordValueChange;
            if (initial)
            {
                MultiChannelManager.Entity.onRecordValueChange += Entity_onRecordValueChange;
            }
        }

        void Entity_onRecordValueChange()
        {
            // The first delegate refreshes the table; the second removes the handler.
            UIHelper.UIThread(this, delegate()
            {
                _dataPageList.TotalItemCount = MultiChannelManager.Entity.GetClockData().Count;
                // Re-selecting the current page makes the grid fetch its rows again, so newly
                // added records appear.
                _dataPageList.SetCurrentPage(_dataPageList.CurrentPageIndex);
                pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
                // The indicator is shown only when there is more than one page.
                pageIndicator.Visible = pageIndicator.TotalPageNo > 1;
            },
            delegate()
            {
                MultiChannelManager.Entity.onRecordValueChange -= Entity_onRecordValueChange;
            }
            );

        }
        #region 绘制表头 读取数据

        //初始化表头
        private void InitDataHeader()
        {
            // Reuses an existing header grid and only applies the settings again.
            if (_dataHeader == null)
            {
                _dataHeader = new ucPageGrid<string>();
            }
            // A single 480x50 cell at the top of pnlData; the data grid starts just below it at y
            // 50.
            _dataHeader.ColumnCount = 1;
            _dataHeader.RowCount = 1;
            _dataHeader.Location = new Point(0, 0);
            _dataHeader.Size = new Size(480, 50);
            _dataHeader.ItemStyle = ListItemStyle.None;
            _dataHeader.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            _dataHeader.HorizonGap = 1;
            _dataHeader.VerticalGap = 1;
            _dataHeader.LeftMargin = 1;
            _dataHeader.RightMargin = _dataHeader.LeftMargin;
            _dataHeader.BottomMargin = 1;
            _dataHeader.TopMargin = 0;

            _dataHeader.GetPageData = liDataHeader_OnGetPageData;
            _dataHeader.OnDrawItem = liDataHeader_OnDrawItem;

            // One placeholder item, "Header" from liDataHeader_OnGetPageData, makes the grid draw
            // once; liDataHeader_OnDrawItem ignores the item's text.
            _dataHeader.TotalItemCount = 1;
            _dataHeader.Parent = this.pnlData;
        }

        //header get data
        List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            List<string> data = new List<string>();
            data.Add("Header");
            return data;
        }


        /// <summary>
        /// 初始化页表
        /// </summary>
        private void InitialPageList()
        {

            if (_dataPageList == null) _dataPageList = new ucPageGrid<string>();

            _dataPageList.ColumnCount = 1;
            // Thirteen rows per page; pnlList_GetListPageData also caps a page at a literal 13, so
            // both values must change together.
            _dataPageList.RowCount = 13;
            _dataPageList.HorizonGap = 1;
            _dataPageList.VerticalGap = 1;
            _dataPageList.LeftMargin = 1;
            _dataPageList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            _dataPageList.RightMargin = _dataPageList.LeftMargin;
            _dataPageList.BottomMargin = 1;
            _dataPageList.TopMargin = 0;



            _dataPageList.Location = new Point(0, 50);
            _dataPageList.Size = new Size(480, 530);

            _dataPageList.ItemStyle = ListItemStyle.None;
            _dataPageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _dataPageList.GetPageData = pnlList_GetListPageData;
            _dataPageList.OnDrawItem = pnlList_DrawItem;
            // The grid works out TotalPageCount from this count and RowCount; the indicator is set
            // from it just below.
            _dataPageList.TotalItemCount = MultiChannelManager.Entity.GetClockData().Count;
            _dataPageList.Parent = this.pnlData;

            this.pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
            // Syncs the indicator to the grid's starting page.
            pnlList_PageIndexChanged(_dataPageList.CurrentPageIndex, _dataPageList.TotalPageCount);
        }

        //获取数据
        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            // First record index of the page; for example, page 2 starts at record 26.
            int startItem = pageIndex * _dataPageList.RowCount;

            //实际每页的数据总数量，用来判断最后一页是否有足够的数据行数
            int rowCount = (MultiChannelManager.Entity.GetClockData().Count - startItem) > 13 ? 13 : (MultiChannelManager.Entity.GetClockData().Count - startItem);

            List<string> colList = new List<string>();
            try
            {
                for (int i = 0; i < rowCount; i++)
                {
                    ClockTimeData item = MultiChannelManager.Entity.GetClockData()[i + startItem];
                    System.Text.StringBuilder value = new System.Text.StringBuilder();
                    // The time is written with three decimals, then ",value" for each data entry.
                    // For example, 1.5 with two values gives "1.500,4.02,12.1".
                    value.Append(item.Time.ToString("0.000"));

                    foreach (var temp in item.Data)
                    {
                        value.Append("," + temp.Value);
                    }
                    colList.Add(value.ToString());
                }
            }
            catch (Exception ex)
            {
                // On an exception, the rows built so far are still returned.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ClockRecordForm),ex.StackTrace);
            }

            return colList;
        }
        #endregion    
    }
}

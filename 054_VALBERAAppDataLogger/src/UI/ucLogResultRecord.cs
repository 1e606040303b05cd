/*
 * Shows a data logger's recorded samples as a paged table under a fixed header row, with a page
 * indicator below. InitPara stores the logger settings and calls InitialDataPnl, which reads the
 * title line, picks the columns to show and builds two ucPageGrid instances: a one-cell header
 * grid and a 13-row data grid. The data grid asks pnlList_GetListPageData for each page's lines,
 * which uses the position dictionary to start the reader near the first wanted record. The drawing
 * callbacks split each line with the same separator, and page changes are passed both ways between
 * the grid and the page indicator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VALBERA.Core;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.Windows;
using SelreFen.OS;
using SelreFen.IO.Log;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.App.Base;
using ucPageIndicator=VALBERA.Windows.Forms.ucPageIndicator;
using System.Globalization;
using SelreFen.Application.Core;

namespace VALBERA.App.DataLogger.UI
{
    public partial class ucLogResultRecord : ucUserControl
    {
        /// <summary>
        /// Names of the columns currently drawn. Both draw callbacks read this list on every
        /// repaint and split 340 pixels evenly between its entries.
        /// </summary>
        public List<string> SelectColumnList
        {
            get { return _selectColumnList; }
            set { _selectColumnList = value; }
        }
        /// <summary>
        /// Column names from the title line with its first field (the timestamp) removed, so a name
        /// at index k here is field k+1 of a record line.
        /// </summary>
        public List<string> AllColumnList
        {
            get { return _allColumnList; }
            set { _allColumnList = value; }
        }
        public List<BaseChannel> AllChannelList
        {
            get
            {
                return _allChannelList;
            }
            set
            {
                _allChannelList = value;
            }
        }
        ucPageGrid<string> _dataPageList = null;
        ucPageGrid<string> _dataHeader = null;
        /// <summary>
        /// Number of data records, not counting the title line; it sets the data grid's
        /// TotalItemCount and bounds how many lines a page requests.
        /// </summary>
        int _loggerCount = 0;
        private List<BaseChannel> _allChannelList = null;
        /// <summary>
        /// Reader cursor passed by ref to GetRecords; each page fetch resets it to 0 or to a stored
        /// position first.
        /// </summary>
        int pos = 0;
        #region 构造函数 Constructor
        string _titleLine = string.Empty;
        List<string> _allColumnList = new List<string>();
        List<string> _selectColumnList = new List<string>();
        /// <summary>
        /// Maps a record index to a reader position; pnlList_GetListPageData uses it to resume
        /// reading near a page's first record instead of from the start.
        /// </summary>
        private Dictionary<int, int> _positionDic;
        /// <summary>
        /// Chooses the field separator: a comma when it equals the dot symbol's AsciiIndex,
        /// otherwise a tab.
        /// </summary>
        private int decimalSymbolIndex = 0;
        private DateTimeFormatInfo dtFormat = new DateTimeFormatInfo();
        public ucLogResultRecord()
        {
            InitializeComponent();
            this.pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            this.pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(OnPageIndexChanged);
            // The timestamp in each record is parsed with this format info in pnlList_DrawItem.
            dtFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
        }
        private string _loggerName;
        #endregion

        #region 初始化标题栏
        /// <summary>
        /// Draws the single header cell: a 140-pixel "DateTime" column, then one cell per selected
        /// column, each with a left divider line and a bottom border across the row.
        /// </summary>
        private void liDataHeader_OnDrawItem(System.Drawing.Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Pen pen = new Pen(VALBERA.Resources.ThemesManager.Theme.LineClr);
            g.DrawString(StringsManager.GetString("DateTime_Title"), textFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 140, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
            g.DrawLine(pen, 140, itemRect.Top, 140, itemRect.Bottom);
            // The divisor is forced to at least 1 so an empty selection does not divide by zero;
            // three columns give 340 / 3 = 113 pixels each.
            int width = 340 / (_selectColumnList.Count == 0 ? 1 : _selectColumnList.Count);
            int textTop = itemRect.Height / 2;
            bool isadjust = false;
            List<string> strAdjusts = null;
            Font adjustFont;
            Size fontSize;
            StringFormat sf = new StringFormat();
            sf.FormatFlags = StringFormatFlags.NoWrap;
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            for (int i = 0; i < _selectColumnList.Count; i++)
            {
                // When the helper reports that a title must be adjusted to fit its cell, the
                // adjusted text is drawn with the helper's font, unwrapped and 5 pixels lower;
                // otherwise the title is centred in the normal font.
                isadjust = GraphicsHelper.AutoAdjustRangeText(g, _selectColumnList[i], new Rectangle(itemRect.Left + 140 + i * width, itemRect.Top, width, itemRect.Height), textFont, 2, out fontSize, out adjustFont, out strAdjusts);
                if (isadjust)
                {
                    g.DrawString(GraphicsHelper.GetAdjustText(strAdjusts), adjustFont, textBrush, new Rectangle(itemRect.Left + 140 + i * width, itemRect.Top + 5, width, itemRect.Height), sf);
                }
                else
                {
                    g.DrawString(_selectColumnList[i], textFont, textBrush, new Rectangle(itemRect.Left + 140 + i * width, itemRect.Top, width, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                }
                g.DrawLine(pen, itemRect.Left + 140 + i * width, itemRect.Top, itemRect.Left + 140 + i * width, itemRect.Bottom);
            }
            g.DrawLine(pen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            pen.Dispose();
            sf.Dispose();

        }
        #endregion


        /// <summary>
        /// 项目列表绘制子项目
        /// </summary>
        /// <param name="g"></param>
        /// <param name="obj"></param>
        /// <param name="itemRect"></param>
        /// <param name="textFont"></param>
        void pnlList_DrawItem(System.Drawing.Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            try
            {
                int textTop = itemRect.Height / 2;
                // Must match the separator used to split the title line in InitialDataPnl, or
                // field indexes would not line up with column names.
                char splitter = decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                string fline = obj;
                #region
                string[] strArr = fline.Split(new char[] { splitter });
                // Field 0 is the timestamp; it is reformatted and split on the space so the date
                // and the time go on separate halves of the 140-pixel cell. Lines that do not give
                // two parts are skipped.
                string[] strDate = DateTimeEx.ToLongDateTimeString(Convert.ToDateTime(strArr[0], dtFormat), " ").Split(new char[] { ' ' });
                if (strDate.Length < 2)
                    return;
                #endregion
                Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);
                Pen pen = new Pen(VALBERA.Resources.ThemesManager.Theme.LineClr);
                if (string.IsNullOrEmpty(strArr[0]))
                    return;
                g.DrawString(strDate[0], font, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 140, textTop), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawString(strDate[1], font, textBrush, new Rectangle(itemRect.Left, itemRect.Top + textTop, 140, textTop), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(pen, 140, itemRect.Top, 140, itemRect.Bottom);
                int width = 340 / (_selectColumnList.Count == 0 ? 1 : _selectColumnList.Count);
                int index = -1;
                #region 数据部分
                for (int i = 0; i < _selectColumnList.Count; i++)
                {
                    // Looks the selected name up in the full column list; +1 skips the timestamp
                    // field. With title fields Time,A,B,C and B selected, index is 1 and field 2
                    // is drawn.
                    index = _allColumnList.FindIndex(item => item == _selectColumnList[i]);
                    if (index > -1)
                    {
                        var str = strArr[index + 1];
                        g.DrawString(strArr[index + 1], font, textBrush, new Rectangle(itemRect.Left + 140 + i * width, itemRect.Top, width, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                        g.DrawLine(pen, itemRect.Left + 140 + i * width, itemRect.Top, itemRect.Left + 140 + i * width, itemRect.Bottom);
                    }
                }
                #endregion
                g.DrawLine(pen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
                font.Dispose();
                pen.Dispose();
            }
            catch (Exception e)
            {
                LogHelper.WriteInfo(typeof(ucLogResultRecord), e.StackTrace);
            }
        }

        /// <summary>
        /// 显示的记录条数改变处理
        /// </summary>
        void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Keeps the page indicator in step when the grid changes page.
            this.pageIndicator.SelectedPageIndex = currentPage;
        }
        void btnPage_Tapped(object sender, EventArgs e)
        {
            // Asks for a 1-based page number between 1 and the grid's page count, then converts it
            // back to the grid's 0-based index.
            using (NewNumericBox numericBox = new NewNumericBox(1, _dataPageList.TotalPageCount))
            {
                numericBox.Style = TextStyle.Integer;
                numericBox.Value = _dataPageList.CurrentPageIndex + 1;
                numericBox.Title = StringsManager.GetString("PageNumber");
                if (numericBox.ShowDialog() == DialogResult.OK)
                {
                    int pageIndex = (int)numericBox.Value;
                    _dataPageList.SetCurrentPage(pageIndex - 1);
                }
            }
        }

        private void OnPageIndexChanged(int currentPageIndex, int Count)
        {
            // Moves the grid when the indicator changes page, the other half of the two-way sync.
            _dataPageList.SetCurrentPage(currentPageIndex);
        }
        /// <summary>
        /// Entry point: must be called before Update, because the grids are only created here
        /// through InitialDataPnl.
        /// </summary>
        public void InitPara(string name, int count, int DecimalSymbolIndex, List<BaseChannel> channels, Dictionary<int, int> positionDic)
        {
            this._positionDic = positionDic;
            _loggerName = name;
            _loggerCount = count;
            decimalSymbolIndex = DecimalSymbolIndex;
            AllChannelList = channels;
            InitialDataPnl();
        }
        /// <summary>
        /// 用来初始化记录数据显示的Panel
        /// </summary>
        void InitialDataPnl()
        {
            // When this file is missing, only the "data not found" label is shown and neither grid
            // is built.
            string fileName = string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, _loggerName);
            lblDataNotExit.Text = StringsManager.GetString("DataLogger_DataNotFound"); //记录数据文件不存在
            if (!File.Exists(fileName))
            {
                lblDataNotExit.Visible = true;
            }
            else
            {
                lblDataNotExit.Visible = false;
                char splitter = decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                // Record 0 from the reader is the title line holding the column names.
                _titleLine = DataLoggerRecordReader.Entity.GetRecords(0, ref pos, 0, 1)[0];
                _allColumnList = _titleLine.Split(new char[] { splitter }).ToList();
                if (_allColumnList.Count > 0)
                {
                    // Drops the timestamp column name so the remaining names match data fields
                    // from index 1 on.
                    _allColumnList.RemoveAt(0);
                    // The initial selection is the first two data columns, or every data column
                    // when there are fewer than two.
                    if (_allColumnList.Count >= 2)
                        _selectColumnList = _allColumnList.GetRange(0, 2);
                    else
                        _selectColumnList.AddRange(_allColumnList);
                }
                InitDataHeader();
                InitialPageList();
            }
        }

        private void InitDataHeader()
        {
            if (_dataHeader == null)
            {
                _dataHeader = new ucPageGrid<string>();
            }
            _dataHeader.ColumnCount = 1;
            _dataHeader.RowCount = 1;
            _dataHeader.Location = new Point(0, 0);
            _dataHeader.Size = new Size(480, 50);
            _dataHeader.ItemStyle = ListItemStyle.Rectangle;
            _dataHeader.ItemBackgroundColor = VALBERA.Resources.ThemesManager.Theme.WorkspaceBackClr;
            _dataHeader.HorizonGap = 1;
            _dataHeader.VerticalGap = 1;
            _dataHeader.LeftMargin = 1;
            _dataHeader.RightMargin = _dataHeader.LeftMargin;
            _dataHeader.BottomMargin = 1;
            _dataHeader.TopMargin = 0;

            // The header grid has one item, and its page data is a single placeholder string; the
            // draw callback ignores that item and paints the titles from the column lists.
            _dataHeader.GetPageData = new ucGenericPageGrid<string, string>.GetPageDataHandler(liDataHeader_OnGetPageData);
            _dataHeader.OnDrawItem = new ucGenericPageGrid<string, string>.OnDrawItemHandler(liDataHeader_OnDrawItem);
            _dataHeader.TotalItemCount = 1;
            _dataHeader.Parent = pnlData;
        }

        List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            List<string> headerstutus = new List<string>();
            headerstutus.Add("Header");
            return headerstutus;
        }
        public void Update()
        {
            // Repaints both grids; both must already exist, so this depends on InitialDataPnl
            // having found the data file.
            _dataHeader.Update();
            _dataPageList.Update();
        }
        protected override void OnTap(EventArgs e)
        {
            // While the control is Locked, taps make no sound and are not passed on to the base
            // class.
            if (!this.Locked)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }

        /// <summary>
        /// 主容器初始化
        /// </summary>
        void InitialPageList()
        {
            if (_dataPageList == null)
                _dataPageList = new ucPageGrid<string>();
            _dataPageList.ColumnCount = 1;
            // Thirteen rows per page; pnlList_GetListPageData uses RowCount as both page size and
            // per-fetch limit.
            _dataPageList.RowCount = 13;
            _dataPageList.HorizonGap = 1;
            _dataPageList.VerticalGap = 1;
            _dataPageList.LeftMargin = 1;
            _dataPageList.ItemBackgroundColor = VALBERA.Resources.ThemesManager.Theme.WorkspaceBackClr;
            _dataPageList.RightMargin = _dataPageList.LeftMargin;
            _dataPageList.BottomMargin = 1;
            _dataPageList.TopMargin = 0;

            _dataPageList.Location = new Point(0, 50);
            _dataPageList.Size = new Size(480, 530);
            _dataPageList.ItemStyle = ListItemStyle.Rectangle;
            _dataPageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _dataPageList.GetPageData = pnlList_GetListPageData;
            _dataPageList.OnDrawItem = pnlList_DrawItem;
            // The page count follows from this item count and RowCount; 30 records give 3 pages.
            _dataPageList.TotalItemCount = _loggerCount;
            _dataPageList.Parent = pnlData;
            // The indicator is shown only when there is more than one page.
            this.pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
            pnlList_PageIndexChanged(_dataPageList.CurrentPageIndex, _dataPageList.TotalPageCount);
        }

        /// <summary>
        /// 主容器数据绑定
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        List<string> pnlList_GetListPageData(int pageIndex)
        {
            // Record 0 is the title line, so data for page p starts at p × 13 + 1. For example,
            // page 2 starts at 27.
            int startIndex = pageIndex * _dataPageList.RowCount + 1;
            // Records left from the start index; with 30 records and start 27 this is 4, which is
            // below 13, so 4 lines are requested. A negative value is clamped to 0.
            int needRecordCount = _loggerCount + 1 - startIndex;
            int startPosition = 0;
            List<string> lstRecords = null;
            try
            {
                if (this._positionDic != null && _positionDic.Count > 0)
                {
                    int index = 0;
                    // Scans keys in enumeration order until one exceeds the start index, then
                    // steps back one. With keys 0, 100, 200 and start 131, the loop stops at 200
                    // and index becomes 1, so reading resumes from key 100.
                    for (index = 0; index < _positionDic.Count; index++)
                    {
                        if (startIndex < _positionDic.Keys.ToList()[index])
                        {
                            index--;
                            break;
                        }
                    }
                    // Index is -1 when the very first key is already past the start, so reading
                    // begins at the start of the records.
                    if (index < 0)
                    {
                        startPosition = 0;
                        pos = 0;
                    }
                    else
                    {
                        // When no key exceeds the start index the loop ends at Count, and the last
                        // key is used.
                        if (index >= _positionDic.Count)
                        {
                            index = _positionDic.Count - 1;
                        }
                        startPosition = _positionDic.Keys.ToList()[index];
                        pos = _positionDic[startPosition];
                    }
                    lstRecords = DataLoggerRecordReader.Entity.GetRecords(startPosition, ref pos, startIndex, needRecordCount < 0 ? 0 : (needRecordCount < _dataPageList.RowCount ? needRecordCount : _dataPageList.RowCount));
                }
                else
                {
                    // Without a position map, every page is read from position 0.
                    pos = 0;
                    lstRecords = DataLoggerRecordReader.Entity.GetRecords(0, ref pos, startIndex, needRecordCount < 0 ? 0 : (needRecordCount < _dataPageList.RowCount ? needRecordCount : _dataPageList.RowCount));
                }
            }
            catch (Exception e)
            {
                // A failed read is logged and the method returns null.
                LogHelper.WriteInfo(typeof(ucLogResultRecord), e.StackTrace);
            }
            return lstRecords;
        }

        #region 资源清理
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Disposes the designer component container when it exists, then lets the base class
        /// release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}

/*
 * Shows the records of one logger's data file as a paged table: a fixed header row above a grid of
 * 13 records per page, each with a date-time column and the columns the user selected. The
 * decimal-symbol setting picks both the file encoding and the field separator (UTF-8 with comma,
 * or UTF-16 with tab), and every split in the form uses that same choice. InitialDataPnl opens the
 * file and reads the title line, after which the grids pull records on demand through a reader
 * that stays open until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using VALBERA.Core.Settings;

using SelreFen.Application.Core;

namespace VALBERA.App.DataLogger
{
    public class ResultDetailsForm : ucForm
    {
        private IContainer components = null;
        /// <summary>
        /// Grid of data records, created only when the data file exists and null otherwise.
        /// </summary>
        private ucPageGrid<string> _dataPageList = null;
        private ucPageGrid<string> _dataHeader = null;

        private int _loggerCount = 0;//记录仪记录的条目数
        private List<BaseChannel> _allChannelList = null;
        private string _loggerName;
        private string _titleLine = string.Empty;
        private List<string> _allColumnList = new List<string>();//从csv文档中读出的Columns
        private List<string> _selectColumnList = new List<string>();//用户选中的Columns
        /// <summary>
        /// Kept open for the life of the form because pages are read from it on demand. Record 0 is
        /// the title line and records 1 onward are data.
        /// </summary>
        private CSVReader _csvReader;
        private ucPanel pnlData;
        private ucLabel lblDataNotExit;
        private ucTitleBar titleBar;
        private ucAutoPageIndicator pageIndicator;
        /// <summary>
        /// Compared with iSymbolInfo.SIDot.AsciiIndex to choose UTF-8 with comma separators, or
        /// UTF-16 with tab separators.
        /// </summary>
        private int decimalSymbolIndex = 0;

        /// <summary>
        /// InitializeComponent must run first because the handlers attach to controls it creates.
        /// The fields are set before InitialDataPnl because it reads the logger name, record count
        /// and decimal symbol.
        /// </summary>
        public ResultDetailsForm(string name, int count, List<BaseChannel> channels, int DecimalSymbolIndex)
        {
            InitializeComponent();

            //设置标题栏
            this.titleBar.Style = TitleBarStyle.Mixed;
            this.titleBar.Title = StringsManager.GetString("LeakTest_ResultsDetail"); //结果详细信息
            this.titleBar.LeftButton.Image = ImagesManager.General.Back;
            this.titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);
            this.titleBar.RightButton.Image = ImagesManager.File.SelectAll;
            this.titleBar.RightButton.Tapped += new EventHandler(RightButton_Tapped);

            this.pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);

            _loggerName = name;
            _loggerCount = count;
            _allChannelList = channels;
            this.decimalSymbolIndex = DecimalSymbolIndex;
            InitialDataPnl();
        }

        private void InitialDataPnl()
        {
            string dataPath = string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, _loggerName);
            this.lblDataNotExit.Text = StringsManager.GetString("DataLogger_DataNotFound");
            // When the file is missing, only the not-found label shows, and neither the reader nor
            // the grids are created.
            if (!File.Exists(dataPath))
            {
                this.lblDataNotExit.Visible = true;
                this.pageIndicator.Visible = false;
            }
            else
            {
                this.lblDataNotExit.Visible = false;
                if (decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                    this._csvReader = new CSVReader(new FileStream(dataPath, FileMode.Open, FileAccess.Read), new System.Text.UTF8Encoding(SystemSettings.CSVWithBOM));
                else
                    this._csvReader = new CSVReader(new FileStream(dataPath, FileMode.Open, FileAccess.Read), new System.Text.UnicodeEncoding());

                this._titleLine = this._csvReader.GetRecords(0, 1)[0];//标题行
                
                char translation = decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
                _allColumnList = this._titleLine.Split(translation).ToList();
                if (_allColumnList.Count > 0)
                {
                    // The first title field is dropped because each row's first field goes in the
                    // fixed date-time column, so data fields sit one position past their title's
                    // index here. With titles Time,A,B,C the list becomes A,B,C and A is read from
                    // values[1].
                    _allColumnList.RemoveAt(0);
                    if (_allColumnList.Count >= 2)
                    {
                        // By default the first two remaining columns are selected, or all of them
                        // when fewer exist.
                        _selectColumnList = _allColumnList.GetRange(0, 2);
                    }
                    else
                    {
                        _selectColumnList.AddRange(_allColumnList);
                    }
                }
                InitDataHeader();
                InitialPageList();
            }
        }

        /// <summary>
        /// 列标题
        /// </summary>
        private void InitDataHeader()
        {
            if (_dataHeader == null)
            {
                _dataHeader = new ucPageGrid<string>();
            }
            _dataHeader.ColumnCount = 1;
            _dataHeader.RowCount = 1;
            _dataHeader.Location = new Point(0, 0);
            _dataHeader.Size = new System.Drawing.Size(480, 50);
            _dataHeader.ItemStyle = ListItemStyle.Button;
            _dataHeader.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;

            _dataHeader.HorizonGap = 1;
            _dataHeader.VerticalGap = 1;

            _dataHeader.LeftMargin = 1;
            _dataHeader.RightMargin = _dataHeader.LeftMargin;
            _dataHeader.BottomMargin = 1;
            _dataHeader.TopMargin = 0;


            _dataHeader.GetPageData = liDataHeader_OnGetPageData;
            _dataHeader.OnDrawItem = liDataHeader_OnDrawItem;
            // One item on one page; its value from liDataHeader_OnGetPageData is not drawn.
            _dataHeader.TotalItemCount = 1;
            _dataHeader.Parent = this.pnlData;
        }

        /// <summary>
        /// Draws the date-time title in the left 140 pixels and divides the remaining 340 among the
        /// selected columns; with three columns each gets 340 / 3 = 113 pixels. An empty selection
        /// uses divisor 1, so nothing is divided by zero and no column titles are drawn.
        /// </summary>
        private void liDataHeader_OnDrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Pen pen = new Pen(ThemesManager.Theme.LineClr);
            //绘制"日期-时间"的标题
            g.DrawString(
                StringsManager.GetString("DateTime_Title"), textFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 140, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);

            g.DrawLine(pen, 140, itemRect.Top, 140, itemRect.Bottom);
            //绘制用户选择要绘制的列标题
            int columnWidth = 340 / (_selectColumnList.Count == 0 ? 1 : _selectColumnList.Count);//总宽是340

            int rowHeight = itemRect.Height / 2;
            bool AutoAdjust = false;
            List<string> strings = null;
            Font tempFont;
            Size stringSize;
            StringFormat centerStringFormat = new StringFormat();
            centerStringFormat.FormatFlags = StringFormatFlags.NoWrap;
            centerStringFormat.Alignment = StringAlignment.Center;
            centerStringFormat.LineAlignment = StringAlignment.Near;
            for (int i = 0; i < _selectColumnList.Count; i++)
            {
                // When GraphicsHelper reports the title was adjusted to fit, the adjusted text is
                // drawn with the font it returned, top-aligned 5 pixels down; otherwise the title
                // is centred in its slot.
                AutoAdjust = GraphicsHelper.AutoAdjustRangeText(g, this._selectColumnList[i], new Rectangle(itemRect.Left + 140 + i * columnWidth, itemRect.Top, columnWidth, itemRect.Height), textFont, 2, out stringSize, out tempFont, out strings);
                if (AutoAdjust)
                {
                    g.DrawString(GraphicsHelper.GetAdjustText(strings), tempFont, textBrush, new Rectangle(itemRect.Left + 140 + i * columnWidth, itemRect.Top+ 5, columnWidth, itemRect.Height), centerStringFormat);
                }
                else
                {
                    g.DrawString(this._selectColumnList[i], textFont, textBrush, new Rectangle(itemRect.Left + 140 + i * columnWidth, itemRect.Top, columnWidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                }
                
                g.DrawLine(pen, itemRect.Left + 140 + i * columnWidth, itemRect.Top, itemRect.Left + 140 + i * columnWidth, itemRect.Bottom);
            }

            g.DrawLine(pen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            pen.Dispose();
            centerStringFormat.Dispose();
        }

        private List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            List<string> ret = new List<string>();
            ret.Add("Header");//只固定头部所以直接ADD就行
            return ret;
        }
        
        private void InitialPageList()
        {
            if (_dataPageList == null)
                _dataPageList = new ucPageGrid<string>();
            _dataPageList.ColumnCount = 1;
            // Thirteen rows per page, which pnlList_GetListPageData also uses as its page size.
            _dataPageList.RowCount = 13;
            _dataPageList.HorizonGap = 1;
            _dataPageList.VerticalGap = 1;

            _dataPageList.LeftMargin = 1;
            _dataPageList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;

            _dataPageList.RightMargin = _dataPageList.LeftMargin;
            _dataPageList.BottomMargin = 1;
            _dataPageList.TopMargin = 0;

            // Sits directly under the 50-pixel header grid inside pnlData.
            _dataPageList.Location = new Point(0, 50);
            _dataPageList.Size = new System.Drawing.Size(480, 590);

            _dataPageList.ItemStyle = ListItemStyle.Button;
            _dataPageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _dataPageList.GetPageData = pnlList_GetListPageData;
            _dataPageList.OnDrawItem = pnlList_DrawItem;
            // The count excludes the title line, which pnlList_GetListPageData skips.
            _dataPageList.TotalItemCount = _loggerCount;
            _dataPageList.Parent = this.pnlData;
            this.pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = this._dataPageList.TotalPageCount;
            this.pnlList_PageIndexChanged(_dataPageList.CurrentPageIndex, _dataPageList.TotalPageCount); // 更新页码显示 只有当ucPageGrid改变，通知改变数据的时候才正常使用
        }

        /// <summary>
        /// Splits the record with the same separator as the title line. values[0] must contain a
        /// space: the text before it fills the upper half of the date-time cell and the text after
        /// it the lower half. Each selected column is found by title in _allColumnList and read one
        /// position further on in values. A title not found there leaves its slot empty.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            int rowHeight = itemRect.Height / 2;
            char translation = decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            string[] values = obj.Split(translation);

            Font font = new System.Drawing.Font("Lucida Sans Unicode", 12F);
            Pen pen = new Pen(ThemesManager.Theme.LineClr);

            g.DrawString(values[0].Split(' ')[0], font, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 140, rowHeight), ucGenericPageGrid<string, string>.MiddleCenterFormat);
            g.DrawString(values[0].Split(' ')[1], font, textBrush, new Rectangle(itemRect.Left, itemRect.Top + rowHeight, 140, rowHeight), ucGenericPageGrid<string, string>.MiddleCenterFormat);
            g.DrawLine(pen, 140, itemRect.Top, 140, itemRect.Bottom);
            //绘制用户选择要绘制的列数据
            int columnWidth = 340 / (_selectColumnList.Count == 0 ? 1 : _selectColumnList.Count);//总宽是340
            int columnValueIndex = -1;
            for (int i = 0; i < _selectColumnList.Count; i++)
            {
                //找到_selectColum[i]在_allColumnList中的位置后面加1则是values中那个位置
                columnValueIndex = _allColumnList.FindIndex(delegate(string item) { return item == _selectColumnList[i]; });
                if (columnValueIndex > -1)
                {
                    string secondLine = values[columnValueIndex + 1];
                    g.DrawString(values[columnValueIndex + 1], font, textBrush, new Rectangle(itemRect.Left + 140 + i * columnWidth, itemRect.Top, columnWidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                    
                    g.DrawLine(pen, itemRect.Left + 140 + i * columnWidth, itemRect.Top, itemRect.Left + 140 + i * columnWidth, itemRect.Bottom);
                }
            }
            g.DrawLine(pen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);

            font.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Maps a zero-based page to file records, adding 1 to skip the title record. With 30
        /// records, page 2 starts at record 27 and total is 30 + 1 - 27 = 4, so 4 records are read;
        /// page 0 reads 13. A page past the end asks for 0 records.
        /// </summary>
        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            int startRow = pageIndex * _dataPageList.RowCount + 1;
            int total = this._loggerCount + 1 - startRow;
            return this._csvReader.GetRecords(startRow,
                total < 0 ? 0
                : total < this._dataPageList.RowCount ? total
                : this._dataPageList.RowCount);
        }

        /// <summary>
        /// Only mirrors the current page into the indicator; the count argument is unused.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
        }

        private void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            // The dialog gets all columns, the current selection and the channel list. On OK the
            // selection is replaced and Update is called on both grids, which read
            // _selectColumnList when they draw. The grids are null-checked because they do not
            // exist when the data file is missing.
            using (ResultDetailSelectForm form = new ResultDetailSelectForm(this._allColumnList, this._selectColumnList, this._allChannelList))
            {
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this._selectColumnList = form.SelectColumnList;
                    if (this._dataHeader != null)
                        this._dataHeader.Update();
                    if (this._dataPageList != null)
                        this._dataPageList.Update();
                }
            }
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // Accepts 1 to TotalPageCount and shows the current page one-based; the chosen value
            // is converted back to the grid's zero-based index.
            using (NewNumericBox NumBox = new NewNumericBox(1, this._dataPageList.TotalPageCount, 0, null))
            {
                NumBox.Style = TextStyle.Normal;
                NumBox.Value = (double)(_dataPageList.CurrentPageIndex + 1);
                NumBox.Title = StringsManager.GetString("PageNumber");
                if (NumBox.ShowDialog() == DialogResult.OK)
                {
                    int page = (int)NumBox.Value;
                    this._dataPageList.SetCurrentPage(page - 1);
                }
            }
        }


        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The reader stays open for paging, so it is only closed here, when disposing.
            if (disposing && (_csvReader != null))
            {
                // Closing the reader closes the data file it holds.
                _csvReader.Close();
                _csvReader = null;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlData = new VALBERA.Windows.Forms.ucPanel();
            this.lblDataNotExit = new VALBERA.Windows.Forms.ucLabel();
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.pnlData.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlData
            // 
            this.pnlData.AutoScroll = true;
            this.pnlData.Controls.Add(this.lblDataNotExit);
            this.pnlData.Location = new System.Drawing.Point(0, 120);
            this.pnlData.Name = "pnlData";
            this.pnlData.Size = new System.Drawing.Size(480, 630);
            // 
            // lblDataNotExit
            // 
            this.lblDataNotExit.IsDefaultColorKey = false;
            this.lblDataNotExit.Location = new System.Drawing.Point(136, 233);
            this.lblDataNotExit.Name = "lblDataNotExit";
            this.lblDataNotExit.Size = new System.Drawing.Size(200, 100);
            this.lblDataNotExit.TabIndex = 0;
            this.lblDataNotExit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Overlay;
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 60);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Caption;
            this.titleBar.TabIndex = 1;
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new System.Drawing.Point(85, 765);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pnlData);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultDetailsForm";
            this.Text = "ResultInfosForm";
            this.pnlData.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}

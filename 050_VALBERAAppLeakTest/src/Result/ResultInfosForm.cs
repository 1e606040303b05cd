/*
 * Shows one stored leak-test result in three panels that the bottom radio buttons switch between:
 * a summary table built from a JSON header file, a chart image loaded from a PNG, and a paged grid
 * of records read from a text data file. All three files are found by the logger name under
 * folders held by LeakTestLogger.Entity. The constructor must run the graphic-panel setup first,
 * because it loads the header into result and LoadResultSuccess, which the info table, the record
 * count and the data grid's separator and encoding choice all read. The data tab keeps a CSVReader
 * open so pages can be fetched on demand. The reader is closed by Dispose or by Delete, which also
 * removes all three files and closes the form with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.UI.Components.PopupForms;
using System.IO;
using System.Drawing;
using SelreFen.Conversion;
using Newtonsoft.Json;
using VALBERA.UI.Components;

namespace VALBERA.App.LeakTest.Result
{
    /// <summary>
    /// Dialog for a single saved result; callers can read isDeleted after it closes to learn
    /// whether the result's files were removed.
    /// </summary>
    public class ResultInfosForm : ucForm
    {
        /// <summary>
        /// last result
        /// </summary>
        private ucPictureBox _resultChartBox = null;

        /// <summary>
        /// file path and name
        /// </summary>
        private string _loggerName;

        /// <summary>
        /// csv file reader
        /// </summary>
        private CSVReader _csvReader;

        /// <summary>
        /// title of data
        /// </summary>
        private string _titleLine = string.Empty;

        /// <summary>
        /// Starts as an empty ResultInfo so the form can still build its panels when no header
        /// loads; ReadHeaderInfo replaces it with whatever LoadProfile returns through its out
        /// parameter.
        /// </summary>
        private ResultInfo result = new ResultInfo();

        /// <summary>
        /// read result success
        /// </summary>
        bool LoadResultSuccess = false;

        /// <summary>
        /// header of fields
        /// </summary>
        private ucPageGrid<string> _dataPageList = null;
        /// <summary>
        /// One-row grid above _dataPageList that draws the title record (record 0 of the data file)
        /// as column headings.
        /// </summary>
        private ucPageGrid<string> _dataHeader = null;

        /// <summary>
        /// fields number of file 
        /// </summary>
        private int _filedCount = 0;

        /// <summary>
        /// logger number of file
        /// </summary>
        private int _loggerCount = 0;

        /// <summary>
        /// value color in item of data
        /// </summary>
        private Color valueColor = Color.FromArgb(0, 206, 151);

        /// <summary>
        /// Dul back ground color of table
        /// </summary>
        private Color DulBackClr = Color.FromArgb(59, 78, 103);

        /// <summary>
        /// single back ground color of table
        /// </summary>
        private Color SingleBackClr = Color.FromArgb(96, 109, 134);

        /// <summary>
        /// Set only after the user confirms deletion and the three result files have been removed.
        /// </summary>
        public bool isDeleted = false;

        public ResultInfosForm(string loggername)
        {
            // Designer setup must come first, because every step below uses the controls it
            // creates.
            InitializeComponent();

            // Layout is suspended while images, handlers and panels are set up, and resumed once
            // at the end, so the form lays out once rather than after each change.
            this.SuspendLayout();

            this.titleBar.Title = StringsManager.GetString("LeakTest_ResultsDetail");
            this._loggerName = loggername;

            this.btnResultDetails.Image = ImagesManager.File.MoreFile;
            this.btnResultDetails.ActiveImage = ImagesManager.File.MoreFile_Active;
            this.btnSwitchView.Image = ImagesManager.File.Table;
            this.btnSwitchView.ActiveImage = ImagesManager.File.Table_Active;
            this.btnDelete.Image = ImagesManager.File.File_Delete;
            this.btnDelete.ActiveImage = ImagesManager.File.File_Delete_Active;
            this.btnChartIamge.Image = ImagesManager.File.Picture;
            this.btnChartIamge.ActiveImage = ImagesManager.File.Picture_Active;

            // Tapping the page number opens a numeric entry box; selecting a page in the indicator
            // moves the data grid to that page.
            this.pageIndicator.OnBtnPageTapped += new EventHandler(this.btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);

            // Besides the image, this call loads the JSON header, so it must run before
            // InitInfoPnl and before ActualCount is read below.
            this.InitialGraphicPnl();

            this.InitInfoPnl();

            // Record count of the data file as stored in the header; when no header loaded it is
            // whatever the default ResultInfo holds.
            this._loggerCount = result.ActualCount;
            this.InitialDataPnl();
            this.pnlGraphic.Visible = false;
            this.dataPanel.Visible = false;
            // The form opens on the summary table, with its button checked to match.
            this.pnlInfo.Visible = true;
            this.btnSwitchView.Checked = true;

            this.ResumeLayout(false);

        }

        #region initial and Initial Event

        /// <summary>
        /// Initial graphic Tab
        /// </summary>
        private void InitialGraphicPnl()
        {
            // The picture box is created in code at y = 70 inside the graphic panel and is given
            // the same 480-wide area as the panel.
            _resultChartBox = new ucPictureBox();
            _resultChartBox.Location = new Point(0, 70);
            _resultChartBox.Size = new Size(480, 420);
            _resultChartBox.SizeMode = PictureBoxSizeMode.CenterImage;
            _resultChartBox.Parent = this.pnlGraphic;

            lblImageNotExit.Text = StringsManager.GetString("LeakTest_ImageNotFound");
            // Image path is the image folder plus the logger name with a .png extension.
            string filename = string.Format("{0}\\{1}.png",LeakTestLogger.Entity._loggerImageFolder, _loggerName);
            
            if (File.Exists(filename))
            {
                Bitmap bit = null;
                try
                {
                    // The bytes are copied into a MemoryStream first, so the Bitmap does not keep
                    // the PNG file open; this lets btnDelete_Tapped delete it later while the form
                    // is still showing.
                    bit = new Bitmap(new MemoryStream(File.ReadAllBytes(filename)));
                    _resultChartBox.Image = bit;
                    _resultChartBox.Visible = true;
                    lblImageNotExit.Visible = false;
                }
                catch
                {
                    // An unreadable image is handled like a missing one: the "image not found"
                    // label is shown in place of the chart.
                    lblImageNotExit.Visible = true;
                    _resultChartBox.Visible = false;
                    ReadHeaderInfo();
                }
            }
            else
            {
                lblImageNotExit.Visible = true;
                _resultChartBox.Visible = false;
            }

            // Loads the header on every path, so result and LoadResultSuccess are set whether or
            // not the image exists.
            ReadHeaderInfo();
        }

        private void ReadHeaderInfo()
        {
            // Header path is the header folder plus the logger name with a .json extension.
            string fn = Path.GetFileNameWithoutExtension(_loggerName);
            fn = string.Format("{0}\\{1}.json", LeakTestLogger.Entity._loggerHeaderFolder, _loggerName);
            // LoadResultSuccess gates the info table in InitInfoPnl.
            LoadResultSuccess = ResultInfo.LoadProfile(fn, out result);
        }

        /// <summary>
        /// click status of buttons
        /// </summary>
        private void btnSwitchView_Tapped(object sender, EventArgs e)
        {
            // Each of the three view buttons shows its own panel and hides the other two, so only
            // one panel is ever visible; tapping the button of the panel already shown does
            // nothing.
            if (!this.pnlInfo.Visible)
            {
                this.pnlInfo.Visible = true;
                this.pnlGraphic.Visible = false;
                this.dataPanel.Visible = false;
            }

        }

        private void btnChartIamge_Tapped(object sender, EventArgs e)
        {
            if (!this.pnlGraphic.Visible)
            {
                this.pnlInfo.Visible = false;
                this.pnlGraphic.Visible = true;
                this.dataPanel.Visible = false;
            }

        }

        private void btnResultDetails_Tapped(object sender, EventArgs e)
        {
            if (!this.dataPanel.Visible)
            {
                this.dataPanel.Visible = true;
                this.pnlGraphic.Visible = false;
                this.pnlInfo.Visible = false;
            }

        }

        /// <summary>
        /// The table is only added and filled when the header file exists and loaded; otherwise
        /// pnlInfo keeps showing lblInfoNotExit.
        /// </summary>
        private void InitInfoPnl()
        {
            string filename = string.Format("{0}\\{1}.json", LeakTestLogger.Entity._loggerHeaderFolder, _loggerName);
            if (File.Exists(filename)&& LoadResultSuccess)
            {
                this.pnlInfo.Controls.Add(this.tableInfo);
                tableInfo.Visible = true;
                lblInfoNotExit.Visible = false;

                InitTabelInfo();
            }
        }

        /// <summary>
        /// Builds an 11-row, 4-column table: row 0 is a title row, and rows 1 to 10 each hold a
        /// localized label followed by its values from result.
        /// </summary>
        private void InitTabelInfo()
        {
            // Clearing first means the rows and columns below are always rebuilt from an empty
            // table.
            tableInfo.Clear();
            tableInfo.ColumnHeadAlwaysVisible = false;
            tableInfo.RowFont = new Font("Arial", 13, FontStyle.Regular);
            // A head height of zero hides the column captions; they exist only so the four column
            // widths (100, 100, 68, 200) can be set.
            tableInfo.ColumnHeadHeight = 0;
            tableInfo.AddColumn("RunningInfo", 100);
            tableInfo.AddColumn("value", 100);
            tableInfo.AddColumn("Temperatrue", 68);
            tableInfo.AddColumn("time", 200);
            
            // Row 0 is added empty here and later merged into the title cell.
            tableInfo.AddRow(50 ); 
            // Rows 1 to 4 hold the pressure at start, end, minimum and maximum: the value, then
            // the temperature with two decimals and its unit name, then the long date-time of that
            // reading. Back colors alternate between SingleBackClr and DulBackClr.
            tableInfo.AddRow(50, ForeColor, SingleBackClr
                ,StringsManager.GetString("LeakTest_StartPressure") + ":"
                , result.StartP 
                , TextConverter.Format(result.StartT, 2)+ Units.GetUnitById(result.TUnitId).Name
                , DateTimeEx.ToLongDateTimeString(result.StartPTime, " "));
            tableInfo.AddRow(50, ForeColor, DulBackClr
                ,StringsManager.GetString("LeakTest_EndPressure") + ":"
                , result.EndP 
                , TextConverter.Format(result.EndT, 2) + Units.GetUnitById(result.TUnitId).Name
                , DateTimeEx.ToLongDateTimeString(result.EndPTime, " "));
            tableInfo.AddRow(50, ForeColor, SingleBackClr
                ,StringsManager.GetString("LeakTest_MinPressure") + ":"
                , result.MinP 
                , TextConverter.Format(result.MinT, 2) + Units.GetUnitById(result.TUnitId).Name
                ,DateTimeEx.ToLongDateTimeString(result.MinPTime, " "));
            tableInfo.AddRow(50, ForeColor, DulBackClr
                ,StringsManager.GetString("LeakTest_MaxPressure")+":"
                , result.MaxP 
                , TextConverter.Format(result.MaxT, 2) + Units.GetUnitById(result.TUnitId).Name
                , DateTimeEx.ToLongDateTimeString(result.MaxPTime, " "));
            tableInfo.AddRow(50, ForeColor, SingleBackClr
                , StringsManager.GetString("LeakTest_Leakage") + ":"
                , result.LeakAge
                , "");
            // Row 6 gets an empty value here because its value cell is merged and filled
            // separately below.
            tableInfo.AddRow(50 , ForeColor, DulBackClr
                , StringsManager.GetString("LeakTest_LeakRate") + ":"
                , ""
                , "");
            tableInfo.AddRow(50 , ForeColor, SingleBackClr
                , StringsManager.GetString("Operator")+":"
                , result.Operator
                ,"");
            tableInfo.AddRow(50 , ForeColor, DulBackClr
               , StringsManager.GetString("Model") + ":"
               , result.Model
               ,"");
            tableInfo.AddRow(50 , ForeColor, SingleBackClr
                , StringsManager.GetString("SN") + ":"
                , result.Sn
                ,"");
            tableInfo.AddRow(50 , ForeColor, DulBackClr
                ,StringsManager.GetString("Note") + ":"
                , result.TestNotes
                ,"");

            // Turns the blank row 0 into one centered title cell holding the localized
            // "RunningInfo" text and the pressure unit in brackets.
            tableInfo.MergeCells(tableInfo[0, 0], 1, 4);
            tableInfo[0, 0].Alignment = Alignment.MiddleCenter;
            tableInfo.SetCellText(tableInfo[0, 0], string.Format("{0}({1})", StringsManager.GetString("RunningInfo"), Units.GetUnitById(result.UnitID)), new Font("Arial", 13, FontStyle.Regular), Color.White, VALBERA.Resources.ThemesManager.Theme.FormBackColor, true);

            BaseTableCell btc;
            // Merges the two middle cells of the leak-rate row (row 6), so the rate and its unit
            // can use the width of both the value and temperature columns.
            btc = tableInfo.MergeCells(tableInfo[6, 1], 1, 2);
            btc.BorderColor = DulBackClr;
            btc.Alignment = Alignment.MiddleLeft;
            btc.Font = tableInfo[0, 1].Font;
            //values
            tableInfo.SetCellText(tableInfo[6, 1], string.Format("{0}{1}", result.LeakRate,result.LeakRateUnit), btc.Font, valueColor, DulBackClr, true);

            tableInfo.RowBorderWidth = 0;
            // Runs over rows 1 to 10, skipping the title row: labels are right-aligned in white,
            // and values and times are left-aligned in valueColor.
            for (int r = 1; r < 11; r++)
            {
                tableInfo[r, 0].Alignment = Alignment.MiddleRight;
                tableInfo[r, 0].ForeColor = Color.White;

                tableInfo[r, 1].Alignment = Alignment.MiddleLeft;
                tableInfo[r, 1].ForeColor = valueColor;

                tableInfo[r, 2].Alignment = Alignment.MiddleLeft;
                tableInfo[r, 2].ForeColor = Color.White;

                tableInfo[r, 3].Alignment = Alignment.MiddleLeft;
                tableInfo[r, 3].ForeColor = valueColor;


            }
        }

        #endregion

        /// <summary>
        /// delete selected item
        /// </summary>
        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            // Nothing is deleted unless the user answers OK to the confirmation popup.
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("LeakTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // The reader holds the data file open through a read-only FileStream, which by
                // default lets other handles only read the file, so it is closed before the .txt
                // file is deleted.
                if (_csvReader != null)
                {
                    _csvReader.Close();
                    _csvReader = null;
                }
                // Removes the image, header and data files for this logger name. The form then
                // closes with OK and isDeleted set so the caller can react.
                File.Delete(string.Format("{0}\\{1}.png", LeakTestLogger.Entity._loggerImageFolder, this._loggerName));
                File.Delete(string.Format("{0}\\{1}.json", LeakTestLogger.Entity._loggerHeaderFolder, this._loggerName));
                File.Delete(string.Format("{0}\\{1}.txt", LeakTestLogger.Entity._loggerFileFolder, this._loggerName));
                this.isDeleted = true;
                base.DialogResult = DialogResult.OK;
            }
        }



        /// <summary>
        ///READ the file 
        /// </summary>
        private void InitialDataPnl()
        {
            // Data path is the data folder plus the logger name with a .txt extension.
            string filename = string.Format("{0}\\{1}.txt", LeakTestLogger.Entity._loggerFileFolder, this._loggerName);

            this.lblDataNotExit.Text = StringsManager.GetString("LeakTest_DataNotFound");
            // Without a data file the grid is never created, and only the "data not found" label
            // shows on the data tab.
            if (!File.Exists(filename))
            {
                lblDataNotExit.Visible = true;
                this.pageIndicator.Visible = false;
            }
            else
            {
                this.lblDataNotExit.Visible = false;

                // The header's decimal symbol decides the file format: with a dot decimal the file
                // is read as UTF-8, with the BOM setting taken from SystemSettings.CSVWithBOM;
                // otherwise it is read as UTF-16 (UnicodeEncoding). The draw methods choose the
                // field separator the same way.
                if (result.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                    this._csvReader = new CSVReader(new FileStream(filename, FileMode.Open, FileAccess.Read), new UTF8Encoding(SystemSettings.CSVWithBOM));
                else
                    this._csvReader = new CSVReader(new FileStream(filename, FileMode.Open, FileAccess.Read), new UnicodeEncoding());
                // Record 0 is the title line. It is kept for the header grid, and data paging
                // starts at record 1.
                this._titleLine = this._csvReader.GetRecords(0, 1)[0];
                InitDataHeader();
                
                InitialPageList();


            }
        }
        /// <summary>
        /// data header
        /// </summary>
        private void InitDataHeader()
        {

            // The grid is created only once; calling this again just re-applies its settings.
            if (_dataHeader == null)
            {

                _dataHeader = new ucPageGrid<string>();

            }
            this._dataHeader.ColumnCount = 1;
            this._dataHeader.RowCount = 1;
            this._dataHeader.Location = new Point(0, 0);
            this._dataHeader.Size = new Size(480, 40);
            this._dataHeader.ItemStyle = ListItemStyle.Single;
            this._dataHeader.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            this._dataHeader.HorizonGap = 1;
            this._dataHeader.VerticalGap = 1;
            this._dataHeader.LeftMargin = 1; 
            this._dataHeader.RightMargin = this._dataHeader.LeftMargin;
            this._dataHeader.BottomMargin = 1;
            this._dataHeader.GetPageData = this.liDataHeader_OnGetPageData;
            this._dataHeader.OnDrawItem = this.liDataHeader_OnDrawItem;
            // Exactly one item, the title line, over one row and one column, so the header grid
            // always has a single page.
            this._dataHeader.TotalItemCount = 1;
            this._dataHeader.TopMargin = 0;
            this._dataHeader.Parent = dataPanel;
        }

        /// <summary>
        /// Draw the header in data tab
        /// </summary>
        private void liDataHeader_OnDrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Fields are split on ',' when the decimal symbol is a dot and on tab otherwise, so a
            // comma used as a decimal mark does not split a value.
            char sp = result.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            string[] sparr = obj.Split(sp);
            Pen p = new Pen(ThemesManager.Theme.LineClr);
            // The first 210 pixels show a localized date-time caption in place of the first title
            // field.
            g.DrawString(StringsManager.GetString("DateTime_Title"), textFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 210, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
            // The remaining 270 pixels are shared equally by the other fields using integer
            // division; for example 4 fields give 3 columns of 90 pixels.
            int colwidth = 270 / (sparr.Length - 1);
            int vertical = itemRect.Height / 2;
            StringFormat sf = new StringFormat();
            sf.FormatFlags = StringFormatFlags.NoWrap;
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Near;
            // Each column gets its text and a vertical line on its left edge; one line along the
            // bottom closes the row.
            for (int i = 1; i < sparr.Length; i++)
            {
                g.DrawString(sparr[i], textFont, textBrush, new Rectangle(itemRect.Left + 210 + (i - 1) * colwidth, itemRect.Top, colwidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(p, itemRect.Left + 210 + (i - 1) * colwidth, itemRect.Top, itemRect.Left + 210 + (i - 1) * colwidth, itemRect.Bottom);
            }
            g.DrawLine(p, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            p.Dispose();
            sf.Dispose();
        }
        /// <summary>
        /// add header data
        /// </summary>
        private List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            // Ignores pageIndex and always returns the title line, since the header grid has only
            // one item.
            List<string> listData = new List<string>();
            listData.Add(this._titleLine);
            return listData;

        }

        /// <summary>
        /// initialize the data list
        /// </summary>
        private void InitialPageList()
        {
            // Reuses an existing grid; only the first call creates it.
            if (this._dataPageList == null)
                this._dataPageList = new ucPageGrid<string>();
            _dataPageList.ColumnCount = 1;
            // Ten records per page; the same RowCount is used by pnlList_GetListPageData to work
            // out which records a page holds.
            _dataPageList.RowCount = 10;
            _dataPageList.HorizonGap = 1;
            _dataPageList.VerticalGap = 1;
            _dataPageList.LeftMargin = 1;
            _dataPageList.RightMargin = _dataPageList.LeftMargin;
            _dataPageList.BottomMargin = 1;
            _dataPageList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            _dataPageList.Location = new Point(0, 40);
            _dataPageList.Size = new Size(480, 545);
            _dataPageList.TopMargin = 0;
            _dataPageList.ItemStyle = ListItemStyle.Single;
            _dataPageList.OnPageIndexChanged = this.pnlList_PageIndexChanged;
            _dataPageList.GetPageData = this.pnlList_GetListPageData;
            _dataPageList.OnDrawItem = this.pnlList_DrawItem;
            // Item count is the header's ActualCount, not a count of the file's lines, so paging
            // follows what the header says the file holds.
            _dataPageList.TotalItemCount = this._loggerCount;
            _dataPageList.Parent = this.dataPanel;

            // The indicator is only shown when there is more than one page, and is then synced to
            // the grid's starting page.
            this.pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
            this.pnlList_PageIndexChanged(_dataPageList.CurrentPageIndex, _dataPageList.TotalPageCount);
        }

        /// <summary>
        /// location of page index
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="count"></param>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Keeps the indicator's selected page in step whenever the grid changes page.
            pageIndicator.SelectedPageIndex = currentPage;
        }

        private void btnPageUp_Tapped(object sender, EventArgs e)
        {
            this._dataPageList.SetCurrentPage(this._dataPageList.CurrentPageIndex - 1);
        }

        void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            // Reverse direction of the sync: a page chosen on the indicator moves the grid.
            this._dataPageList.SetCurrentPage(pageIndex);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The numeric box accepts 1 to TotalPageCount, with the current page shown 1-based;
            // the chosen number is turned back into a 0-based index before the grid is moved.
            using (NewNumericBox nn = new NewNumericBox(1, _dataPageList.TotalPageCount, 0, null))
            {
                nn.Style = VALBERA.Windows.Forms.TextStyle.Digital;
                nn.Value = _dataPageList.CurrentPageIndex + 1;
                nn.Title = StringsManager.GetString("PageNumber");
                if (nn.ShowDialog() == DialogResult.OK)
                {
                    int number = (int)nn.Value;
                    _dataPageList.SetCurrentPage(number - 1);
                }
            }
        }

        private void btnPageDown_Tapped(object sender, EventArgs e)
        {
            this._dataPageList.SetCurrentPage(this._dataPageList.CurrentPageIndex + 1);
        }

        /// <summary>
        /// draw item of pagelist
        /// </summary>
        private void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Uses the same separator rule as the header, so each record's fields line up with the
            // title columns.
            char sp = result.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';
            string[] sparr = obj.Split(sp);
            Font tfont = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);
            Pen p = new Pen(ThemesManager.Theme.LineClr);
            // The first field fills the 210-pixel left column, matching where the header puts its
            // date-time caption.
            g.DrawString(sparr[0], tfont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 210, itemRect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
            // The other fields share 280 pixels with integer division; for example 3 value fields
            // give columns 93 pixels wide.
            int colwidth = 280 / (sparr.Length - 1);
            for (int i = 1; i < sparr.Length; i++)
            {
                g.DrawString(sparr[i], tfont, textBrush, new Rectangle(itemRect.Left + 210 + (i - 1) * colwidth, itemRect.Top, colwidth, itemRect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                g.DrawLine(p, itemRect.Left + 210 + (i - 1) * colwidth, itemRect.Top, itemRect.Left + 210 + (i - 1) * colwidth, itemRect.Bottom);
            }
            g.DrawLine(p, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            p.Dispose();
            // The font and pen are made for each item drawn and disposed here, since this runs
            // once per visible row.
            tfont.Dispose();
        }

        /// <summary>
        /// add data in pagelist
        /// </summary>
        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            // Record 0 is the title line, so page p starts at record p × RowCount + 1. The count
            // is capped to RowCount and floored at 0. With 25 records and 10 rows: page 0 reads
            // records 1–10, page 2 reads 21–25 (count 5), and a page past the end, such as page 3,
            // gets count −5 and reads nothing.
            int startIndex = pageIndex * this._dataPageList.RowCount + 1;
            int count = this._loggerCount + 1 - startIndex;
            return this._csvReader.GetRecords(startIndex, count < 0 ? 0 : (count < this._dataPageList.RowCount ? count : this._dataPageList.RowCount));
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Closes the reader that has kept the data file open since InitialDataPnl, but only on
            // an explicit dispose; it is cleared to null so a later Dispose or btnDelete_Tapped
            // does not close it again.
            if (disposing && _csvReader != null)
            {
                _csvReader.Close();
                _csvReader = null;
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.MainMenu mainMenu1;
        private ucTitleBar titleBar;
        private ucRadioButton btnSwitchView;
        private ucRadioButton btnResultDetails;
        private ucPanel pnlGraphic;
        private ucPanel pnlInfo;
        private ucLabel lblImageNotExit;
        private ucLabel lblInfoNotExit;
        private ucTable tableInfo;
        private ucToolButton btnDelete;
        private ucRadioButton btnChartIamge;
        private ucPanel dataPanel;
        private ucLabel lblDataNotExit;
        private ucAutoPageIndicator pageIndicator;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnSwitchView = new VALBERA.Windows.Forms.ucRadioButton();
            this.btnResultDetails = new VALBERA.Windows.Forms.ucRadioButton();
            this.pnlGraphic = new VALBERA.Windows.Forms.ucPanel();
            this.lblImageNotExit = new VALBERA.Windows.Forms.ucLabel();
            this.pnlInfo = new VALBERA.Windows.Forms.ucPanel();
            this.lblInfoNotExit = new VALBERA.Windows.Forms.ucLabel();
            this.tableInfo = new VALBERA.Windows.Forms.ucTable();
            this.btnDelete = new VALBERA.Windows.Forms.ucToolButton();
            this.btnChartIamge = new VALBERA.Windows.Forms.ucRadioButton();
            this.lblDataNotExit = new VALBERA.Windows.Forms.ucLabel();
            this.dataPanel = new VALBERA.Windows.Forms.ucPanel();
            this.pageIndicator =  new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.pnlGraphic.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.dataPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Second;
            // 
            // dataPanel
            // 
            this.dataPanel.Location = new System.Drawing.Point(0, 120);
            this.dataPanel.Size = new System.Drawing.Size(480, 620);
            this.dataPanel.AutoScroll = false;
            this.dataPanel.Controls.Add(this.pageIndicator);
            // 
            // lblDataNotExit
            // 
            this.lblDataNotExit.Font = new System.Drawing.Font("SimSun", 14F, System.Drawing.FontStyle.Regular);
            this.lblDataNotExit.Location = new System.Drawing.Point(140, 160);
            this.lblDataNotExit.Name = "lblDataNotExit";
            this.lblDataNotExit.Size = new System.Drawing.Size(200, 100);
            this.lblDataNotExit.TabIndex = 0;
            this.lblDataNotExit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Vertical;
            // 
            // btnChartIamge
            // 
            this.btnChartIamge.Location = new System.Drawing.Point(120, 740);
            this.btnChartIamge.Size = new System.Drawing.Size(120, 60);
            this.btnChartIamge.Tapped += new System.EventHandler(this.btnChartIamge_Tapped);
            // 
            // btnSwitchView
            // 
            this.btnSwitchView.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnSwitchView.Location = new System.Drawing.Point(0, 740);
            this.btnSwitchView.Name = "btnSwitchView";
            this.btnSwitchView.Size = new System.Drawing.Size(120, 60);
            this.btnSwitchView.TabIndex = 4;
            this.btnSwitchView.Tapped += new System.EventHandler(this.btnSwitchView_Tapped);
            // 
            // btnResultDetails
            // 
            this.btnResultDetails.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnResultDetails.Location = new System.Drawing.Point(240, 740);
            this.btnResultDetails.Name = "btnResultDetails";
            this.btnResultDetails.Size = new System.Drawing.Size(120, 60);
            this.btnResultDetails.TabIndex = 4;
            this.btnResultDetails.Tapped += new System.EventHandler(this.btnResultDetails_Tapped);
            // 
            // pnlGraphic
            // 
            this.pnlGraphic.AutoScroll = false;
            this.pnlGraphic.Controls.Add(this.lblImageNotExit);
            this.pnlGraphic.Location = new System.Drawing.Point(0, 125);
            this.pnlGraphic.Name = "pnlGraphic";
            this.pnlGraphic.Size = new System.Drawing.Size(480, 540);
            // 
            // lblImageNotExit
            // 
            this.lblImageNotExit.Font = new System.Drawing.Font("SimSun", 14F, System.Drawing.FontStyle.Regular);
            this.lblImageNotExit.Location = new System.Drawing.Point(140, 160);
            this.lblImageNotExit.Name = "lblImageNotExit";
            this.lblImageNotExit.Size = new System.Drawing.Size(200, 100);
            this.lblImageNotExit.TabIndex = 0;
            this.lblImageNotExit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Vertical;
            // 
            // pnlInfo
            // 
            this.pnlInfo.AutoScroll = false;
            this.pnlInfo.Controls.Add(this.lblInfoNotExit);
            this.pnlInfo.Location = new System.Drawing.Point(0, 120);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(480, 620);
            // 
            // lblInfoNotExit
            // 
            this.lblInfoNotExit.Font = new System.Drawing.Font("SimSun", 14F, System.Drawing.FontStyle.Regular);
            this.lblInfoNotExit.Location = new System.Drawing.Point(140, 160);
            this.lblInfoNotExit.Name = "lblInfoNotExit";
            this.lblInfoNotExit.Size = new System.Drawing.Size(200, 100);
            this.lblInfoNotExit.TabIndex = 0;
            this.lblInfoNotExit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Vertical;
            // 
            // tableInfo
            // 
            this.tableInfo.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.tableInfo.ColumnHeadAlwaysVisible = false;
            this.tableInfo.ColumnHeadHeight = 36;
            this.tableInfo.DefaultRowHeight = 30;
            this.tableInfo.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.tableInfo.HeadBorderWidth = 1;
            this.tableInfo.HeadFont =  new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Bold);
            this.tableInfo.Location = new System.Drawing.Point(0, 0);
            this.tableInfo.Name = "tableInfo";
            this.tableInfo.PaddingLeft = 0;
            this.tableInfo.PaddingTop = 0;
            this.tableInfo.RowBorderClr = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.tableInfo.RowBorderWidth = 0;
            this.tableInfo.RowFont =  new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Bold);
            this.tableInfo.Size = new System.Drawing.Size(480, 560);
            this.tableInfo.TabIndex = 12;
            this.tableInfo.Text = "ucTable1";
            // 
            // btnDelete
            // 
            this.btnDelete.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.btnDelete.Location = new System.Drawing.Point(360, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(120, 60);
            this.btnDelete.TabIndex = 7;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F,System.Drawing.FontStyle.Regular);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new System.Drawing.Point(85,585);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultInfosForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pnlGraphic);
            this.Controls.Add(this.pnlInfo);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSwitchView);
            this.Controls.Add(this.btnResultDetails);
            this.Controls.Add(this.btnChartIamge);
            this.Controls.Add(this.dataPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultInfosForm";
            this.pnlGraphic.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.dataPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}

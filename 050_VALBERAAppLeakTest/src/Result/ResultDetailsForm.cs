/*
 * Shows a leak-test log file as a paged table. The constructor stores the logger name and data row
 * count, then looks for "<folder>\<name>.txt". If the file is missing, a not-found label is shown.
 * Otherwise the file is opened read-only and stays open for the form's lifetime, and a CSVReader
 * over it supplies the header line plus each page's rows on demand through the page list's
 * GetPageData callback. The page indicator and the page-number dialog move the list with
 * SetCurrentPage, and the list's page change updates the indicator.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.LeakTest.Result
{
    public partial class ResultDetailsForm : ucForm
    {
        private string _loggerName;
        /// <summary>
        /// Created on first use in InitialPageList and parented to the form at runtime, below the
        /// header item.
        /// </summary>
        private ucPageList<string> _dataPageList = null;
        private CSVReader _csvReader;
        /// <summary>
        /// Kept open after loading so pages can be read lazily; it is closed in the Disposed
        /// handler.
        /// </summary>
        private FileStream _fileStream;
        private string _titleLine = string.Empty;
        /// <summary>
        /// Number of value columns: the header's field count minus the leading date/time field,
        /// e.g. "Time,P1,P2" gives 2.
        /// </summary>
        private int _filedCount = 0;
        /// <summary>
        /// Number of data rows, not counting the header line; it sets the list's TotalItemCount and
        /// bounds page reads.
        /// </summary>
        private int _loggerCount = 0;

        public ResultDetailsForm(string name, int count)
            : base()
        {
            InitializeComponent();
            titleBar.Title = StringsManager.GetString("LeakTest_ResultsDetail");
            _loggerName = name;
            _loggerCount = count;
            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);
            // Runs after InitializeComponent because it sets the visibility of the designer
            // controls.
            InitialDataPnl();
        }

        private void InitialDataPnl()
        {
            string filePath = string.Format("{0}\\{1}.txt", LeakTestLogger.Entity._loggerFileFolder, _loggerName);
            lblDataNotExit.Text = StringsManager.GetString("LeakTest_DataNotFound");
            if (!File.Exists(filePath))
            {
                lblDataNotExit.Visible = true;
                liDataHeader.Visible = false;
                pageIndicator.Visible = false;
                // The null check matters because the list is only created in the file-exists
                // branch.
                if (_dataPageList != null)
                    _dataPageList.Visible = false;

            }
            else
            {
                lblDataNotExit.Visible = false;
                liDataHeader.Visible = true;
                liDataHeader.OnDrawItem += new ucListItem.OnDrawItemHandler(liDataHeader_OnDrawItem);
                _fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                _csvReader = new CSVReader(_fileStream);
                // Ties closing the stream to the form's disposal, since the reader needs the
                // stream for every page fetch.
                this.Disposed += new EventHandler(ResultDetailsForm_Disposed);
                // Record 0 is the header line; data rows start at record 1.
                _titleLine = _csvReader.GetRecords(0, 1)[0];
                // The header needs at least two fields, because the drawing methods divide 250 by
                // this count.
                _filedCount = _titleLine.Split(',').Length - 1;
                InitialPageList();
            }
        }

        private void ResultDetailsForm_Disposed(object sender, EventArgs e)
        {
            if (_fileStream != null)
            {
                _fileStream.Close();
                _fileStream = null;
            }
        }

        private void InitialPageList()
        {
            if (_dataPageList == null)
                _dataPageList = new ucPageList<string>();
            _dataPageList.RowHeight = 35;
            _dataPageList.RowsPerPage = 16;
            // Placed at y 160, directly under the 40-pixel header item at y 120, so the rows line
            // up with the header columns.
            _dataPageList.Location = new Point(0, 160);
            _dataPageList.Size = new Size(480, 620);
            _dataPageList.ItemStyle = ListItemStyle.NumText;
            _dataPageList.OnPageIndexChanged = new ucGenericPageList<string, string>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _dataPageList.GetPageData = new ucGenericPageList<string, string>.GetDataHandler(pnlList_GetListPageData);
            _dataPageList.OnDrawItem = new ucGenericPageList<string, string>.OnDrawItemHandler(pnlList_DrawItem);
            _dataPageList.TotalItemCount = _loggerCount;
            _dataPageList.Parent = this;
            // The indicator is shown only when the list reports more than one page.
            pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
            // Called once by hand so the indicator shows the starting page before any page change
            // has happened.
            pnlList_PageIndexChanged(_dataPageList.CurrentPageIndex, _dataPageList.TotalPageCount);
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
        }

        private void btnPageUp_Tapped(object sender, EventArgs e)
        {
            _dataPageList.SetCurrentPage(_dataPageList.CurrentPageIndex - 1);
        }

        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            _dataPageList.SetCurrentPage(pageIndex);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The dialog works in 1-based page numbers from 1 to TotalPageCount. It is converted
            // to and from the list's 0-based index.
            using (NewNumericBox al = new NewNumericBox(1, _dataPageList.TotalPageCount, 0, null))
            {
                al.Style = TextStyle.Number;
                al.Value = _dataPageList.CurrentPageIndex + 1;
                al.Title = StringsManager.GetString("PageNumber");
                if (al.ShowDialog() == DialogResult.OK)
                {
                    int value = (int)al.Value;
                    _dataPageList.SetCurrentPage(value - 1);
                }
            }
        }

        private void btnPageDown_Tapped(object sender, EventArgs e)
        {
            _dataPageList.SetCurrentPage(_dataPageList.CurrentPageIndex + 1);
        }

        /// <summary>
        /// Draws one CSV line. The first field goes in a fixed 230-pixel column, and the remaining
        /// fields share the next 250 pixels equally.
        /// </summary>
        private void pnlList_DrawItem(System.Drawing.Graphics g, string obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Font secondtextFont, System.Drawing.Brush textBrush)
        {
            string[] txtData = obj.Split(',');
            Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);
            Pen _BorderPen = new Pen(ThemesManager.Theme.ListHeadForeClr);
            g.DrawString(txtData[0], font, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 230, itemRect.Height), ucPageList<string>.MiddleCenterFormat);
            g.DrawLine(_BorderPen, 230, itemRect.Top, 230, itemRect.Bottom);

            // A row with more fields than the header is drawn in blue.
            if (txtData.Length > _filedCount + 1)
                textBrush = new SolidBrush(Color.Blue);

            // Integer division, e.g. 2 value columns are 125 pixels each and 3 are 83 pixels each.
            int colWidth = 250 / _filedCount;
            for (int i = 1; i < txtData.Length; i++)
            {
                g.DrawString(txtData[i], font, textBrush, new Rectangle(itemRect.Left + 230 + (i - 1) * colWidth, itemRect.Top, colWidth, itemRect.Height), ucPageList<string>.MiddleCenterFormat);
                if (i < txtData.Length - 1)
                    g.DrawLine(_BorderPen, itemRect.Left + 230 + i * colWidth, itemRect.Top, itemRect.Left + 230 + i * colWidth, itemRect.Bottom);
            }
            _BorderPen.Dispose();
            font.Dispose();
        }

        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            // The +1 skips the header record. For example, with 16 rows per page, 40 rows and page
            // 2, the read starts at record 33, remain is 8, and 8 records are read. On page 0 it
            // starts at record 1 with remain 40 and reads 16.
            int startIndex = pageIndex * _dataPageList.RowsPerPage + 1;
            int remain = _loggerCount + 1 - startIndex;
            return _csvReader.GetRecords(startIndex, remain < 0 ? 0 : (remain < _dataPageList.RowsPerPage ? remain : _dataPageList.RowsPerPage));
        }

        /// <summary>
        /// Uses the same 230/250 column layout as the rows so the header lines up with the data.
        /// The first column shows the localized date/time title instead of the file's header text.
        /// </summary>
        private void liDataHeader_OnDrawItem(ucListItem item, Graphics g)
        {
            Rectangle _rect = new Rectangle(item.ClientRectangle.X, item.ClientRectangle.Y, item.ClientRectangle.Width, item.ClientRectangle.Height);
            Font _fontObj = item.TextFont;
            Brush _forestBrush = new SolidBrush(item.ForeColor);
            Pen _borderPen = new Pen(item.ForeColor);

            string[] _dataText = _titleLine.Split(','); ;
            g.DrawString(StringsManager.GetString("DateTime_Title"), _fontObj, _forestBrush, new Rectangle(_rect.Left, _rect.Top, 230, _rect.Height), ucPageList<string>.MiddleCenterFormat);
            g.DrawLine(_borderPen, 230, _rect.Top, 230, _rect.Bottom);

            int colWidth = 250 / _filedCount;
            for (int i = 1; i < _dataText.Length; i++)
            {
                g.DrawString(_dataText[i], _fontObj, _forestBrush, new Rectangle(_rect.Left + 230 + (i - 1) * colWidth, _rect.Top, colWidth, _rect.Height), ucPageList<string>.MiddleCenterFormat);
                if (i < _dataText.Length - 1)
                    g.DrawLine(_borderPen, _rect.Left + 230 + i * colWidth, _rect.Top, _rect.Left + 230 + i * colWidth, _rect.Bottom);
            }
        }
    }
}

/*
 * Shows one saved safety-valve test result, built from three files that share a base name: a JSON
 * header, a delimited text data file and a PNG chart. The constructor reads the header first. Its
 * decimal symbol index picks both the text encoding and the field separator used by every draw
 * callback, and its ActualCount sizes the paged data grid. Two radio buttons switch between the
 * info table with the chart and a data panel, which holds a one-row title grid above a ten-row
 * paged grid whose records are read from the open CSV reader on demand. Delete asks for
 * confirmation, releases the reader and sets DialogResult to No for the caller.
 */
namespace VALBERA.App.PSVTest
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Newtonsoft.Json;
    using VALBERA.Core;
    using VALBERA.Core.Settings;
    using Settings = VALBERA.Core.Settings;
    using VALBERA.Resources;
    using VALBERA.UI.Components;
    using VALBERA.UI.Components.PopupForms;
    using VALBERA.Windows.Forms;
    using SelreFen.Application.Core;
    using SelreFen.Conversion;

    public class ResultInfoForm : ucForm
    {
        #region Fields

        /// <summary>
        /// Opened in the constructor and kept open so pages can be read when they are shown; Delete
        /// and Dispose close it and set it to null, so Dispose skips it after a delete.
        /// </summary>
        private CSVReader _csvReader;
        private ucPageGrid<string> _dataPageList = null;
        private ucPageGrid<string> _dataHeader = null;
        private string _name;
        /// <summary>
        /// Record 0 of the data file (the column titles); drawn as the only item of the title grid.
        /// </summary>
        private string _titleLine = string.Empty;
        private PSVTestHeader _header = null;
        private Color P_COLOR = Color.FromArgb(0x00, 0x66, 0xff);
        private Color MAX_COLOR = Color.Orange;
        private Color valueColor = Color.FromArgb(0x00, 0xce, 0x97);
        /// <summary>
        /// Even rows of tbInfo use SingleBackClr and odd rows use this, giving alternating bands.
        /// </summary>
        private Color DulBackClr = Color.FromArgb(59, 78, 103);
        private Color SingleBackClr = Color.FromArgb(96, 109, 134);
        private ucTitleBar titleBar;
        private ucRadioButton btnViewDetail;
        private ucRadioButton btnViewData;
        private ucToolButton btnDelete;
        private ucPictureBox pictureBox;
        private ucAutoPageIndicator pageIndicator;
        private ucPanel dataPanel;
        private ucTable tbInfo;
        private System.ComponentModel.IContainer components = null;

        #endregion

        public ResultInfoForm(string fileName)
        {
            this.InitializeComponent();
            this._name = fileName;

            base.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("SafetyValveTest");
            this.titleBar.Style = TitleBarStyle.OnlyTitle;
            this.btnDelete.Image = ImagesManager.File.File_Delete;
            this.btnDelete.ActiveImage = ImagesManager.File.File_Delete_Active;

            this.btnViewDetail.Image = ImagesManager.File.MoreFile;
            this.btnViewDetail.ActiveImage = ImagesManager.File.MoreFile_Active;

            this.btnViewData.Image = ImagesManager.File.Table;
            this.btnViewData.ActiveImage = ImagesManager.File.Table_Active;

            this.pageIndicator.OnBtnPageTapped += lblPage_Tapped;
            this.pageIndicator.IndicatorPageChangeHander = this.IndicatorPageIndexChange;

            // Header, data and image files sit in separate folders but share this._name, e.g. "X"
            // gives HeaderPath\X.json, DataPath\X.txt and ImagePath\X.png.
            string headerPath = String.Format("{0}\\{1}.json", ResultMgrForm.HeaderPath, this._name);
            StreamReader sr = new StreamReader(headerPath, Encoding.UTF8);
            string headerJson = sr.ReadToEnd();
            sr.Close();

            sr.Dispose();
            // Everything below reads this._header, so it must be set before the reader, the info
            // table and the page list are built.
            this._header = JsonConvert.DeserializeObject(headerJson, typeof(PSVTestHeader)) as PSVTestHeader;

            // A dot decimal symbol means a comma-separated file read as UTF-8 (BOM per
            // SystemSettings.CSVWithBOM); any other symbol means a tab-separated UTF-16 file,
            // matching the ',' or '\t' split in the draw callbacks.
            if (this._header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex)
                this._csvReader = new CSVReader(new FileStream(String.Format("{0}\\{1}.txt", ResultMgrForm.DataPath, fileName), FileMode.Open, FileAccess.Read), new UTF8Encoding(Settings.SystemSettings.CSVWithBOM));
            else this._csvReader = new CSVReader(new FileStream(String.Format("{0}\\{1}.txt", ResultMgrForm.DataPath, fileName), FileMode.Open, FileAccess.Read), new UnicodeEncoding());

            // Data records therefore start at index 1, which pnlList_GetListPageData relies on
            // when it adds 1 to its start index.
            this._titleLine = this._csvReader.GetRecords(0, 1)[0];
            this.InitialTBInfo();
            // InitialPageList runs before InitDataHeader, so the list grid is parented to
            // dataPanel first; both need _header and _csvReader already set.
            this.InitialPageList();
            this.InitDataHeader();

            // The loaded bitmap is copied and the original disposed at once, because a GDI+ bitmap
            // built from a file keeps the file locked; the copy is released in Dispose.
            using (Bitmap fileBitmap = new Bitmap(String.Format("{0}\\{1}.png", ResultMgrForm.ImagePath, this._name)))
            {
                this.pictureBox.Image = new Bitmap(fileBitmap);
            }
            // The form opens on the chart and info view, with the data panel hidden and the detail
            // button checked.
            this.pictureBox.Visible = true;
            this.dataPanel.Visible = false;
            this.btnViewDetail.Checked = true;
            base.ResumeLayout(false);
        }

        private void InitialTBInfo()
        {
            this.tbInfo.RowBorderWidth = 0;
            this.tbInfo.ColumnHeadHeight = 0;
            this.tbInfo.ColumnHeadAlwaysVisible = true;

            this.tbInfo.AddColumn("runningInfo", 200);
            this.tbInfo.AddColumn("Value", 280);
            
            this.tbInfo.AddRow(38, this.ForeColor, this.SingleBackClr, new String[] { StringsManager.GetString("RunningTime") + ":",  Helper.GetTimeStr(this._header.TestTimeSeconds), "" });
            // Max pressure is formatted with the header's decimal count, followed by the unit
            // name, plus ".a" when PType is 1.
            this.tbInfo.AddRow(38, this.ForeColor, this.DulBackClr, new String[] { StringsManager.GetString("Calibration_Measure") + ":", TextConverter.Format(this._header.MaxP, this._header.Decimals) + String.Format("{0}{1}", Units.GetUnitById(this._header.UnitID).Name, this._header.PType == 1 ? ".a" : ""), "" });
            this.tbInfo.AddRow(38, this.ForeColor, this.SingleBackClr, new String[] { StringsManager.GetString("Name") + ":", this._header.Name, "" });
            // Null operator, model, serial number or notes show as an empty cell rather than
            // failing.
            this.tbInfo.AddRow(38, this.ForeColor, this.DulBackClr, new String[] { StringsManager.GetString("Operator") + ":", this._header.Operator == null ? "" : this._header.Operator, "" });
            this.tbInfo.AddRow(38, this.ForeColor, this.SingleBackClr, new String[] { StringsManager.GetString("Model") + ":", this._header.Model == null ? "" : this._header.Model, "" });
            this.tbInfo.AddRow(38, this.ForeColor, this.DulBackClr, new String[] { StringsManager.GetString("SN") + ":", this._header.Sn == null ? "" : this._header.Sn, "" });
            this.tbInfo.AddRow(38, this.ForeColor, this.SingleBackClr, new String[] { StringsManager.GetString("Note") + ":", this._header.TestNotes == null ? "" : this._header.TestNotes, "" });

            // Column 0 holds the white, top-right aligned labels and column 1 the values in
            // valueColor.
            for (int i = 0; i < this.tbInfo.RowCount; i++)
            {
                this.tbInfo[i, 0].ForeColor = Color.White;
                this.tbInfo[i, 0].Alignment = VALBERA.Windows.Forms.Alignment.TopRight;
                this.tbInfo[i, 1].ForeColor = this.valueColor;
            }
        }

        /// <summary>
        /// Wired to btnDelete's Tapped event in InitializeComponent.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            this.Delete();
        }

        /// <summary>
        /// Wired to btnViewDetail; it only acts while the data panel is showing and then restores
        /// the chart and info table.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if (this.dataPanel.Visible)
            {
                this.dataPanel.Visible = false;
                this.pictureBox.Visible = true;
                this.tbInfo.Visible = true;
            }
        }

        /// <summary>
        /// Wired to btnViewData; it only acts while the info table is showing, so repeated taps
        /// change nothing.
        /// </summary>
        private void dataPanel_Tapped(object sender, EventArgs e)
        {
            if (this.tbInfo.Visible)
            {
                this.dataPanel.Visible = true;
                this.pictureBox.Visible = false;
                this.tbInfo.Visible = false;
            }
        }

        /// <summary>
        /// Set as the page indicator's change handler, so picking a page there moves the data grid.
        /// </summary>
        private void IndicatorPageIndexChange(int pageIndex, int count)
        {
            this._dataPageList.SetCurrentPage(pageIndex);
        }

        /// <summary>
        /// Wired to the page indicator's page button; the box accepts 1 to TotalPageCount, while
        /// the grid uses a 0-based index.
        /// </summary>
        private void lblPage_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox page = new NewNumericBox(1, this._dataPageList.TotalPageCount))
            {
                page.Title = StringsManager.GetString("PageNumber");
                page.Style = TextStyle.Info;
                page.Value = this._dataPageList.CurrentPageIndex + 1;
                // Entering 3 calls SetCurrentPage(2), which with 10 rows per page reads records 21
                // to 30.
                if (page.ShowDialog() == DialogResult.OK)
                {
                    // A splash popup is shown while the grid reads the page from the file and is
                    // closed once SetCurrentPage returns.
                    Guid splashingPopupId = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("ReadingFile"), StringsManager.GetString("PSVTest"));
                    int pageNumber = (int)page.Value;
                    this._dataPageList.SetCurrentPage(pageNumber - 1);
                    GlobalPopupManager.CloseSplashingPopup(splashingPopupId);
                }
            }
        }

        private void ViewDetailData()
        {
            using (ResultDetailForm viewForm = new ResultDetailForm(this._name, this._header.DecimalSymbolIndex, this._header.ActualCount))
            {
                viewForm.ShowDialog();
            }
        }

        /// <summary>
        /// The reader is released before the result is set, so the data file is no longer held open
        /// when the form closes.
        /// </summary>
        private void Delete()
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteSelectedItems"), StringsManager.GetString("SafetyValveTest"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                this._csvReader.Close();
                this._csvReader.Dispose();
                this._csvReader = null;
                this.DialogResult = DialogResult.No;
            }
        }

        /// <summary>
        /// Splits the item's head text on the same separator as the data file and draws the first
        /// field in a 200-pixel column and later fields in 280-pixel columns, with divider lines
        /// between them.
        /// </summary>
        private void liTitle_OnDrawItem(ucListItem listItem, Graphics g)
        {
            string content = listItem.HeadText;
            Rectangle rect = listItem.ClientRectangle;
            if (!string.IsNullOrEmpty(content))
            {
                Font f = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
                Brush fontBrush = new SolidBrush(Color.White);
                Char ch = this._header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';

                string[] arr = content.Split(new Char[] { ch });
                int firstColumnWidth = 200;
                int colunmWidth = 280;
                Pen linePen = new Pen(ThemesManager.Theme.DarkLineClr);
                g.DrawString(arr[0], f, fontBrush, new Rectangle(rect.Left, rect.Top, firstColumnWidth, rect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                g.DrawString(arr[1], f, fontBrush, new Rectangle(rect.Left + firstColumnWidth, rect.Top, colunmWidth, rect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, firstColumnWidth, rect.Top, firstColumnWidth, rect.Bottom);

                for (int i = 1; i < arr.Length; i++)
                {
                    g.DrawString(arr[i], f, fontBrush, new Rectangle(rect.Left + firstColumnWidth + (i - 1) * colunmWidth, rect.Top, colunmWidth, rect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                    if (i < arr.Length - 1)
                        g.DrawLine(linePen, firstColumnWidth + i * colunmWidth, rect.Top, firstColumnWidth + i * colunmWidth, rect.Bottom);
                }
            }
        }

        /// <summary>
        /// Sets up a one-row, 480x40 grid at the top of dataPanel; with TotalItemCount 1 it has a
        /// single page whose data is the title line.
        /// </summary>
        private void InitDataHeader()
        {
            if (this._dataHeader == null)
            {
                this._dataHeader = new ucPageGrid<string>();
            }
            this._dataHeader.ColumnCount = 1;
            this._dataHeader.RowCount = 1;
            this._dataHeader.Location = new System.Drawing.Point(0, 0);
            this._dataHeader.Size = new System.Drawing.Size(480, 40);
            this._dataHeader.ItemStyle = ListItemStyle.NoneBorder;
            this._dataHeader.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            this._dataHeader.HorizonGap = 1;
            this._dataHeader.VerticalGap = 1;
            this._dataHeader.LeftMargin = 1;
            this._dataHeader.RightMargin = this._dataHeader.LeftMargin;
            this._dataHeader.BottomMargin = 1;

            this._dataHeader.GetPageData = this.liDataHeader_OnGetPageData;
            this._dataHeader.OnDrawItem = this.liDataHeader_OnDrawItem;

            this._dataHeader.TotalItemCount = 1;
            this._dataHeader.TopMargin = 0;

            this._dataHeader.Parent = this.dataPanel;
        }


        /// <summary>
        /// Ignores the first title field and draws the localized date/time caption in the first 210
        /// pixels, then the second field in the next 270, which matches the column widths of
        /// pnlList_DrawItem.
        /// </summary>
        private void liDataHeader_OnDrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Char ch = this._header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';

            string[] arr = obj.Split(new Char[] { ch });

            Pen linePen = new Pen(ThemesManager.Theme.LineClr);
            g.DrawString(StringsManager.GetString("DateTime_Title"), textFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 210, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
            int width = 270;
            int yPos = itemRect.Height / 2;
            StringFormat strFormat = new StringFormat();
            strFormat.FormatFlags = StringFormatFlags.NoWrap;
            strFormat.Alignment = StringAlignment.Center;
            strFormat.LineAlignment = StringAlignment.Near;
            // A title line without a separator yields one field, so only the caption and the
            // bottom line are drawn.
            if (arr.Length > 1)
            {
                g.DrawString(arr[1], textFont, textBrush, new Rectangle(itemRect.Left + 210, itemRect.Top, width, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, itemRect.Left + 210, itemRect.Top, itemRect.Left + 210, itemRect.Bottom);
            }

            g.DrawLine(linePen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            linePen.Dispose();
            strFormat.Dispose();
        }

        /// <summary>
        /// Returns the title line for any page index, since the header grid only ever has one item.
        /// </summary>
        private List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            List<string> list = new List<string>();
            list.Add(this._titleLine);
            return list;
        }

        /// <summary>
        /// Ten rows per page, placed at y 40 just under the 40-pixel title grid and 545 pixels
        /// high, which ends at y 585 where the page indicator sits.
        /// </summary>
        private void InitialPageList()
        {
            if (this._dataPageList == null)
                this._dataPageList = new ucPageGrid<string>();
            this._dataPageList.ColumnCount = 1;
            this._dataPageList.RowCount = 10;
            this._dataPageList.HorizonGap = 1;
            this._dataPageList.VerticalGap = 1;
            this._dataPageList.LeftMargin = 1;
            this._dataPageList.RightMargin = this._dataPageList.LeftMargin;
            this._dataPageList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            this._dataPageList.BottomMargin = 0;
            this._dataPageList.TopMargin = 1;
            this._dataPageList.Location = new System.Drawing.Point(0, 40);
            this._dataPageList.Size = new System.Drawing.Size(480, 545);
            this._dataPageList.ItemStyle = ListItemStyle.NoneBorder;
            this._dataPageList.OnPageIndexChanged = this.pnlList_PageIndexChanged;
            this._dataPageList.GetPageData = this.pnlList_GetListPageData;
            this._dataPageList.OnDrawItem = this.pnlList_DrawItem;

            // The item count comes from the header, not from the file, so paging relies on
            // ActualCount matching the number of data records.
            this._dataPageList.TotalItemCount = this._header.ActualCount;
            this._dataPageList.Parent = this.dataPanel;
            // The indicator is hidden when everything fits on one page, e.g. ActualCount 8 gives
            // one page.
            this.pageIndicator.Visible = this._dataPageList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = this._dataPageList.TotalPageCount;
            // Calling the change handler once puts the indicator on the grid's starting page.
            this.pnlList_PageIndexChanged(this._dataPageList.CurrentPageIndex, this._dataPageList.TotalPageCount);
        }

        /// <summary>
        /// Splits a data record on ',' or '\t' as chosen by the decimal symbol, drawing the first
        /// field in 210 pixels and each later field 270 pixels further right.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            Char ch = this._header.DecimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : '\t';

            string[] arr = obj.Split(new Char[] { ch });
            Font f2 = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);
            Pen linePen = new Pen(ThemesManager.Theme.LineClr);
            g.DrawString(arr[0], f2, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 210, itemRect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
            int width = 270;
            for (int i = 1; i < arr.Length; i++)
            {
                g.DrawString(arr[i], f2, textBrush, new Rectangle(itemRect.Left + 210 + (i - 1) * width, itemRect.Top, width, itemRect.Height), ucGenericPageList<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, itemRect.Left + 210, itemRect.Top, itemRect.Left + 210, itemRect.Bottom);
            }
            g.DrawLine(linePen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            linePen.Dispose();
            f2.Dispose();
        }

        /// <summary>
        /// Maps a 0-based page to file records, skipping record 0, and clamps the count to between
        /// 0 and RowCount.
        /// </summary>
        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            int startIndex = (pageIndex * this._dataPageList.RowCount) + 1;// 1 means the title line.
            // With ActualCount 25 and page 2, startIndex is 21 and count is 25 + 1 - 21 = 5, so
            // records 21 to 25 are read; on page 0 the count of 25 is cut to 10.
            int count = this._header.ActualCount + 1 - startIndex;

            return this._csvReader.GetRecords(startIndex, count < 0 ? 0 : (count < this._dataPageList.RowCount ? count : this._dataPageList.RowCount));
        }

        /// <summary>
        /// Set as the grid's OnPageIndexChanged, keeping the indicator on the grid's current page.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            this.pageIndicator.SelectedPageIndex = currentPage;
        }

        /// <summary>
        /// Along with the designer components, this releases the CSV reader unless Delete already
        /// did, and the copied chart bitmap.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            if (disposing && this._csvReader != null)
            {
                this._csvReader.Close();
                this._csvReader.Dispose();
                this._csvReader = null;
            }
            // The image is detached from the picture box before it is disposed, so the box never
            // holds a disposed image.
            if (disposing && this.pictureBox != null && this.pictureBox.Image != null)
            {
                Image chart = this.pictureBox.Image;
                this.pictureBox.Image = null;
                chart.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out a 480x800 borderless form: tbInfo and dataPanel both start at y 120 and take
        /// turns being visible, the chart sits below the table at y 393, and the three 160-pixel
        /// buttons fill the bottom row at y 740.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnViewDetail = new VALBERA.Windows.Forms.ucRadioButton();
            this.btnDelete = new VALBERA.Windows.Forms.ucToolButton();
            this.pictureBox = new VALBERA.Windows.Forms.ucPictureBox();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.dataPanel = new VALBERA.Windows.Forms.ucPanel();
            this.btnViewData = new VALBERA.Windows.Forms.ucRadioButton();
            this.tbInfo = new VALBERA.Windows.Forms.ucTable();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // tbInfo
            // 
            this.tbInfo.Location = new System.Drawing.Point(0, 120);
            this.tbInfo.Size = new System.Drawing.Size(480, 270);
            this.tbInfo.PaddingLeft = 0;
            this.tbInfo.PaddingTop = 0;
            this.tbInfo.RowFont = new System.Drawing.Font("Lucida Sans Unicode", 14F, System.Drawing.FontStyle.Bold);
            // 
            // dataPanel
            // 
            this.dataPanel.Location = new System.Drawing.Point(0, 120);
            this.dataPanel.Size = new System.Drawing.Size(480, 620);
            this.dataPanel.AutoScroll = false;
            this.dataPanel.TransParent = true;
            this.dataPanel.Controls.Add(this.pageIndicator);
            // 
            // btnViewDetail
            // 
            this.btnViewDetail.Location = new System.Drawing.Point(0, 740);
            this.btnViewDetail.Name = "btnMenu";
            this.btnViewDetail.Size = new System.Drawing.Size(160, 60);
            this.btnViewDetail.TabIndex = 6;
            this.btnViewDetail.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnViewData
            // 
            this.btnViewData.Location = new System.Drawing.Point(160, 740);
            this.btnViewData.Size = new System.Drawing.Size(160, 60);
            this.btnViewData.Tapped += new System.EventHandler(this.dataPanel_Tapped);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(320, 740);
            this.btnDelete.Name = "btnBack";
            this.btnDelete.Size = new System.Drawing.Size(160, 60);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(0, 393);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(480, 340);
            this.pictureBox.TabIndex = 0x17;
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new System.Drawing.Point(85, 585);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(dataPanel);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnViewDetail);
            this.Controls.Add(this.btnViewData);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.tbInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultInfoForm";
            this.Text = "ResultInfoForm";
            this.ResumeLayout(false);
        }
    }
}

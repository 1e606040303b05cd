/*
 * Shows airtightness test records as a paged table under a fixed header row. Two page grids share
 * the 480-pixel width: a one-row grid draws the column titles, and a seven-row grid below it asks
 * pnlList_GetListPageData for slices of airTightnessList and draws each record with
 * pnlList_DrawItem. AddAirTightnessItem appends a record, updates the item count, shows the page
 * indicator only when the grid reports more than one page, and redraws the current page. The
 * constructor must run InitializeComponent before the grid setup, because InitialPageList reads
 * and writes pageIndicator.
 */
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.Resources;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace VALBERA.App.AirtightnessTest.UI
{
    public class ucAirTightnessTablePage : ucUserControl
    {


        private ucAutoPageIndicator pageIndicator;



        /// <summary>
        /// Body grid whose rows are filled page by page from airTightnessList; it is also what
        /// decides the page count shown by pageIndicator.
        /// </summary>
        private ucPageGrid<AirTightnessItem> _dataPageList = null;
        private ucPageGrid<string> _dataHeader=null;

        /// <summary>
        /// Four column titles, each a localized string followed by its unit. The header loop reads
        /// indexes 0 to 3, and its length sets the data column width in pnlList_DrawItem (400 / 4 =
        /// 100).
        /// </summary>
        private string[] heads = new string[] {
            StringsManager.GetString("AirTightness_Pressure") + " Mpa",
             StringsManager.GetString("AirTightnessATM") + " Mpa", 
             StringsManager.GetString("AirTightness_Temperature") + " ℃",
             StringsManager.GetString("LeakageAirVolume") + " m3/24h" };
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new Font("SimSun", 9F, FontStyle.Regular);
            this.pageIndicator.ForeColor = Color.FromArgb(200, 200, 200);
            this.pageIndicator.Location = new Point(85, 765);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ucAirTightnessTablePage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ucAirTightnessTablePage";
            this.Controls.Add(this.pageIndicator);
            this.Size = new Size(480, 435);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Every record added so far, in insertion order; it only grows, through
        /// AddAirTightnessItem, and the grid reads it one page-sized slice at a time.
        /// </summary>
        List<AirTightnessItem> airTightnessList = new List<AirTightnessItem>();
        public ucAirTightnessTablePage()
        {
            // Must come first: pageIndicator is created here and InitialPageList sets its
            // visibility and page count.
            InitializeComponent();
            InitDataHeader();
            InitialPageList();
        }
        /// <summary>
        /// 画初始化化表头
        /// </summary>
        private void InitDataHeader()
        {
            // Reuses an existing header grid rather than creating a second one.
            if (_dataHeader == null)
            {
                _dataHeader = new ucPageGrid<string>();
            }
            _dataHeader.ColumnCount = 1;
            _dataHeader.RowCount = 1;
            _dataHeader.Location = new Point(0, 0);
            _dataHeader.Size = new Size(480, 70);
            _dataHeader.ItemStyle = ListItemStyle.Border;
            _dataHeader.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            _dataHeader.HorizonGap = 1;
            _dataHeader.VerticalGap = 1;
            _dataHeader.LeftMargin = 1;
            _dataHeader.RightMargin = _dataHeader.LeftMargin;
            _dataHeader.BottomMargin = 1;
            _dataHeader.IsAllowClick = false;
            _dataHeader.TopMargin = 0;


            // The header grid is fed a single placeholder string, and its draw handler ignores
            // that string and paints the fixed titles instead.
            _dataHeader.GetPageData = new ucGenericPageGrid<string, string>.GetPageDataHandler(liDataHeader_OnGetPageData);

            _dataHeader.OnDrawItem = new ucGenericPageGrid<string, string>.OnDrawItemHandler(liDataHeader_OnDrawItem);


            // One item, so the grid asks for and draws exactly one header cell.
            _dataHeader.TotalItemCount = 1;
            this.Controls.Add(_dataHeader);
        }

        /// <summary>
        /// Returns the same one-element list for any page index; the text is never drawn and only
        /// makes the grid call liDataHeader_OnDrawItem once.
        /// </summary>
        private List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            List<string> lis = new List<string>();
            lis.Add("Header");
            return lis;
        }


        /// <summary>
        /// 初始化表数据
        /// </summary>
        private void InitialPageList()
        {
            if (_dataPageList == null)
                _dataPageList = new ucPageGrid<AirTightnessItem>();

            _dataPageList.ColumnCount = 1;
            // Seven records per page; pnlList_GetListPageData uses RowCount as the page size.
            _dataPageList.RowCount = 7;
            _dataPageList.HorizonGap = 1;
            _dataPageList.VerticalGap = 1;
            _dataPageList.LeftMargin = 1;
            _dataPageList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            _dataPageList.RightMargin = _dataPageList.LeftMargin;
            _dataPageList.BottomMargin = 1;
            _dataPageList.TopMargin = 0;
            _dataPageList.IsAllowClick = false;
            // Starts at y = 70, directly below the 70-pixel-high header grid.
            _dataPageList.Location = new Point(0, 70);
            _dataPageList.Size = new Size(480, 330);
            _dataPageList.ItemStyle = ListItemStyle.Border;
            _dataPageList.OnPageIndexChanged = new ucGenericPageGrid<AirTightnessItem, AirTightnessItem>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _dataPageList.GetPageData = new ucGenericPageGrid<AirTightnessItem, AirTightnessItem>.GetPageDataHandler(pnlList_GetListPageData);
            _dataPageList.OnDrawItem = new ucGenericPageGrid<AirTightnessItem, AirTightnessItem>.OnDrawItemHandler(pnlList_DrawItem);

            // The grid starts empty; TotalPageCount read afterwards decides whether the indicator
            // is visible at all.
            _dataPageList.TotalItemCount = 0;
            this.Controls.Add(_dataPageList);
            pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
            // Brings the indicator's selected page in line with the grid's starting page.
            pnlList_PageIndexChanged(_dataPageList.CurrentPageIndex, _dataPageList.TotalPageCount);
        }
        /// <summary>
        /// 项表头
        /// </summary>
        /// <param name="g"></param>
        /// <param name="obj"></param>
        /// <param name="itemRect"></param>
        /// <param name="textFont"></param>
        /// <param name="textBrush"></param>
        private void liDataHeader_OnDrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Centers both ways; used for the time title and for any title that fits its cell.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            Pen linePen = new Pen(ThemesManager.Theme.LineClr);
            //绘制表头
            g.DrawString(StringsManager.GetString("DateTime_Time") + " h", textFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 80, itemRect.Height), format);
            // x = 80 is the right edge of the time column, where the first title cell begins.
            g.DrawLine(linePen, 80, itemRect.Top, 80, itemRect.Bottom);

            // 80 pixels for time plus 4 × 100 for the titles adds up to the 480-pixel control
            // width.
            int itemWidth = 100;
            //垂直中心
            int verticalCenter = itemRect.Height / 2;
            //是否超出显示范围
            bool isOutSize = true;
            List<string> lines = null;
            //调整字体
            Font adjustFont;
            //调整的区域大小
            Size adjustSize;
            //水平居中但顶部对齐
            StringFormat centerFormat = new StringFormat();
            // LineLimit draws only whole lines inside the rectangle, and Near places wrapped
            // titles from the top of the cell.
            centerFormat.FormatFlags = StringFormatFlags.LineLimit;
            centerFormat.Alignment = StringAlignment.Center;
            centerFormat.LineAlignment = StringAlignment.Near;

            for (int i = 0; i < 4; i++)
            {
                // Checks the title against its 100-pixel cell; for i = 2 the cell spans x = 280 to
                // 380. When the helper returns true, the adjusted font and the line split from its
                // out parameters are used instead of the original text.
                isOutSize = GraphicsHelper.AutoAdjustRangeText(g, heads[i], new Rectangle(itemRect.Left + 80 + i * itemWidth, itemRect.Top,
                    itemWidth, itemRect.Height), textFont, 2, out adjustSize, out adjustFont, out lines);

                if (isOutSize)
                {//如果超出最小高度重画
                    // Draws the split lines joined by GetAdjustText, in the adjusted font, 5
                    // pixels down from the top.
                    g.DrawString(GraphicsHelper.GetAdjustText(lines), adjustFont, textBrush, new Rectangle(itemRect.Left + 80 + i * itemWidth, itemRect.Top + 5, itemWidth, itemRect.Height), centerFormat);
                }
                else
                {
                    g.DrawString(heads[i], textFont, textBrush, new Rectangle(itemRect.Left + 80 + i * itemWidth, itemRect.Top, itemWidth, itemRect.Height), format);
                }
                // Left border of each title cell, at x = 80, 180, 280 and 380 when itemRect.Left
                // is 0.
                g.DrawLine(linePen, itemRect.Left + 80 + i * itemWidth, itemRect.Top, itemRect.Left + 80 + i * itemWidth, itemRect.Bottom);
            }

            // Bottom border across the full header width.
            g.DrawLine(linePen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);

            linePen.Dispose();
            centerFormat.Dispose();
        }


        /// <summary>
        /// 表数据
        /// </summary>
        /// <param name="g"></param>
        /// <param name="obj"></param>
        /// <param name="itemRect"></param>
        /// <param name="textFont"></param>
        /// <param name="textBrush"></param>
        private void pnlList_DrawItem(Graphics g, AirTightnessItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            try
            {
                int verticalCenter = itemRect.Height / 2;

                // A fixed 12-point font is created for each cell and used instead of the grid's
                // textFont; it is disposed at the end of the try block.
                Font font = new Font("Lucida Sans Unicode", 12F, FontStyle.Regular);
                Pen linePen = new Pen(ThemesManager.Theme.LineClr);

                g.DrawString(obj.Time.ToString(), font, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 80, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, 80, itemRect.Top, 80, itemRect.Bottom);


                // 400 / 4 = 100, so the value columns start at 80, 180, 280 and 380, matching the
                // header cells.
                int itemWidth = 400 / heads.Length;
                g.DrawString(obj.PressureText, font, textBrush, new Rectangle(itemRect.Left + 80, itemRect.Top, itemWidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, itemRect.Left + 80, itemRect.Top, itemRect.Left + 80, itemRect.Bottom);


                g.DrawString(obj.ATMText, font, textBrush, new Rectangle(itemRect.Left + 180, itemRect.Top, itemWidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, itemRect.Left + 180, itemRect.Top, itemRect.Left + 180, itemRect.Bottom);


                g.DrawString(obj.TemperatureText, font, textBrush, new Rectangle(itemRect.Left + 280, itemRect.Top, itemWidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, itemRect.Left + 280, itemRect.Top, itemRect.Left + 280, itemRect.Bottom);

                g.DrawString(obj.AirTightnessText, font, textBrush, new Rectangle(itemRect.Left + 380, itemRect.Top, itemWidth, itemRect.Height), ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(linePen, itemRect.Left + 380, itemRect.Top, itemRect.Left + 380, itemRect.Bottom);
                // Horizontal line under each record, separating the rows.
                g.DrawLine(linePen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
                font.Dispose();
                linePen.Dispose();
            }
            catch (Exception ex)
            {
                // Any exception while drawing is logged with its stack trace and not rethrown. The
                // cell keeps whatever had been drawn before the failure.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ucAirTightnessTablePage), ex.StackTrace);
            }
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Grid callback that keeps the indicator's highlighted page equal to the grid's page;
            // the count argument is not used.
            pageIndicator.SelectedPageIndex = currentPage;
        }
        private List<AirTightnessItem> pnlList_GetListPageData(int pageIndex)
        {
            // Example: page 2 with 7 rows gives offset 14; with 17 records readCount is 3, so
            // records 14 to 16 are returned.
            int offset = (pageIndex) * _dataPageList.RowCount;
            int readCount = airTightnessList.Count - offset;
            List<AirTightnessItem> list = new List<AirTightnessItem>();

            // Clamps to the range 0 to RowCount, so a page past the end returns an empty list and
            // a full page never returns more than seven records.
            readCount = readCount < 0 ? 0 : readCount < _dataPageList.RowCount ? readCount : _dataPageList.RowCount;


            for (int i = 0; i < readCount; i++)
            {
                list.Add(airTightnessList[i + offset]);
            }
            return list;
        }

        /// <summary>
        /// 添加U气密性记录数据
        /// </summary>
        /// <param name="item"></param>
        public void AddAirTightnessItem(AirTightnessItem item)
        {
            airTightnessList.Add(item);
            // Setting the count lets the grid recompute TotalPageCount, which the next two lines
            // read.
            _dataPageList.TotalItemCount = airTightnessList.Count;
            pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _dataPageList.TotalPageCount;
            // Redraws the page on screen so the new record appears if it falls on that page.
            _dataPageList.UpdateCurrentPage();
        }
    }
}

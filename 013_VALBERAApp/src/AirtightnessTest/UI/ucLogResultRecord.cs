/*
 * Shows a list of air-tightness readings as a paged table. A one-row header grid fills the top 70
 * pixels, a 17-row data grid sits below it, and a page indicator sits at the bottom. Both grids
 * pull rows through GetPageData callbacks and paint each row through OnDrawItem callbacks, so this
 * control holds only the reading list. InitPara replaces the list and recomputes paging, and grid
 * page changes are pushed to the indicator. Tapping the indicator opens a numeric box to jump
 * pages. Every row uses an 80-pixel time column followed by four 100-pixel columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.AirtightnessTest.UI
{
    public partial class ucLogResultRecord : ucUserControl
    {
        #region "Private Value"

        /// <summary>
        /// Its RowCount of 17 is also the page size used when slicing airTightnessList.
        /// </summary>
        private ucPageGrid<AirTightnessItem> _dataPageList = null;
        private ucPageGrid<string> _dataHeader = null;
        private string _titleLine = string.Empty;
        /// <summary>
        /// The list the data grid pages through; in this class only InitPara fills it.
        /// </summary>
        private System.Collections.Generic.List<AirTightnessItem> airTightnessList = new System.Collections.Generic.List<AirTightnessItem>();

        /// <summary>
        /// Localized once, when the control is created. The order must match the value columns in
        /// pnlList_DrawItem, and the count of four matches the header loop bound and gives the row
        /// cell width 400 / 4 = 100.
        /// </summary>
        private string[] heads = { StringsManager.GetString("AirTightness_Pressure") 
                                     + " Mpa", StringsManager.GetString("AirTightnessATM") + " Mpa",
                                     StringsManager.GetString("AirTightness_Temperature") + " ℃",
                                     StringsManager.GetString("LeakageAirVolume") + " m3/24h"};
        private System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();

        #endregion

        #region "Construction Methods"

        public ucLogResultRecord()
        {
            // This must run first, because it creates pageIndicator, which is subscribed here and
            // read by InitialPageList.
            this.InitializeComponent();
            this.pageIndicator.OnBtnPageTapped += new EventHandler(this.btnPage_Tapped);
            this.dtFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
            this.InitDataHeader();
            this.InitialPageList();
        }

        #endregion

        #region "Helper Methods"

        /// <summary>
        /// Sets the header grid to a single 480x70 cell with TotalItemCount 1, so only one
        /// placeholder item is requested and liDataHeader_OnDrawItem paints every heading into it.
        /// </summary>
        private void InitDataHeader()
        {
            if (this._dataHeader == null)
            {
                this._dataHeader = new ucPageGrid<string>();
            }
            this._dataHeader.ColumnCount = 1;
            this._dataHeader.RowCount = 1;
            this._dataHeader.Location = new Point(0, 0);
            this._dataHeader.Size = new Size(480, 70);
            this._dataHeader.ItemStyle = ListItemStyle.None;
            this._dataHeader.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            this._dataHeader.HorizonGap = 1;
            this._dataHeader.VerticalGap = 1;
            this._dataHeader.LeftMargin = 1;
            this._dataHeader.RightMargin = this._dataHeader.LeftMargin;
            this._dataHeader.BottomMargin = 1;
            this._dataHeader.TopMargin = 0;
            this._dataHeader.GetPageData = new ucGenericPageGrid<string, string>.GetPageDataHandler(this.liDataHeader_OnGetPageData);
            this._dataHeader.OnDrawItem = new ucGenericPageGrid<string, string>.OnDrawItemHandler(this.liDataHeader_OnDrawItem);
            this._dataHeader.TotalItemCount = 1;
            this.Controls.Add(this._dataHeader);
        }

        /// <summary>
        /// Returns the same placeholder for any pageIndex; the draw handler ignores it and paints
        /// fixed headings.
        /// </summary>
        private System.Collections.Generic.List<string> liDataHeader_OnGetPageData(int pageIndex)
        {
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();
            items.Add("Header");
            return items;
        }

        /// <summary>
        /// Places the data grid at y = 70, beneath the header. TotalItemCount starts at 0, so no
        /// rows appear until InitPara supplies readings.
        /// </summary>
        private void InitialPageList()
        {
            if (this._dataPageList == null)
                this._dataPageList = new ucPageGrid<AirTightnessItem>();
            this._dataPageList.ColumnCount = 1;
            this._dataPageList.RowCount = 17;
            this._dataPageList.HorizonGap = 1;
            this._dataPageList.VerticalGap = 1;
            this._dataPageList.LeftMargin = 1;
            this._dataPageList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            this._dataPageList.RightMargin = this._dataPageList.LeftMargin;
            this._dataPageList.BottomMargin = 1;
            this._dataPageList.TopMargin = 0;
            this._dataPageList.Location = new Point(0, 70);
            this._dataPageList.Size = new Size(480, 560);
            this._dataPageList.ItemStyle = ListItemStyle.None;
            this._dataPageList.OnPageIndexChanged = new ucGenericPageGrid<AirTightnessItem, AirTightnessItem>.OnPageIndexChangedHandler(this.pnlList_PageIndexChanged);
            this._dataPageList.GetPageData = new ucGenericPageGrid<AirTightnessItem, AirTightnessItem>.GetPageDataHandler(this.pnlList_GetListPageData);
            this._dataPageList.OnDrawItem = new ucGenericPageGrid<AirTightnessItem, AirTightnessItem>.OnDrawItemHandler(this.pnlList_DrawItem);
            this._dataPageList.TotalItemCount = 0;
            this.Controls.Add(this._dataPageList);
            // The indicator is shown only when there is more than one page; the direct call below
            // syncs its selected index.
            this.pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = this._dataPageList.TotalPageCount;
            this.pnlList_PageIndexChanged(this._dataPageList.CurrentPageIndex, this._dataPageList.TotalPageCount);
        }

        /// <summary>
        /// Paints the header: a time label centred in the first 80 pixels, then four headings in
        /// 100-pixel cells whose left edges are itemRect.Left + 80 + i * 100 (80, 180, 280 and 380
        /// when Left is 0). Each cell gets a divider at its left edge, and a line runs along the
        /// bottom.
        /// </summary>
        private void liDataHeader_OnDrawItem(System.Drawing.Graphics g, string obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush)
        {
            StringFormat textFormat = new StringFormat();
            textFormat.Alignment = StringAlignment.Center;
            textFormat.LineAlignment = StringAlignment.Center;
            Pen drawPen = new Pen(ThemesManager.Theme.LineClr);
            g.DrawString(StringsManager.GetString("DateTime_Time") + " h", textFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 80, itemRect.Height), 
                textFormat);
            g.DrawLine(drawPen, 80, itemRect.Top, 80, itemRect.Bottom);

            int x = 100;
            int y = itemRect.Height / 2;
            bool isDrawText = true;

            List<string> adjustText = null;
            Font drawFont;
            Size textSize;
            StringFormat gleft = new StringFormat();
            gleft.FormatFlags = StringFormatFlags.DisplayFormatControl;
            gleft.Alignment = StringAlignment.Center;
            gleft.LineAlignment = StringAlignment.Near;
            for (int i = 0; i < 4; ++i)
            {
                // When AutoAdjustRangeText returns true, the lines joined by GetAdjustText are
                // drawn in the font it returned, centred horizontally and placed 5 pixels below
                // the top. When it returns false, the heading is drawn unchanged in textFont,
                // centred both ways.
                isDrawText = GraphicsHelper.AutoAdjustRangeText(g, this.heads[i], new Rectangle(itemRect.Left + 80 + i * x, itemRect.Top, x, itemRect.Height),
                                    textFont, 2, out textSize, out drawFont, out adjustText);
                if (isDrawText)
                {
                    g.DrawString(GraphicsHelper.GetAdjustText(adjustText), drawFont, textBrush, new Rectangle(itemRect.Left + 80 + i * x, itemRect.Top + 5, x, itemRect.Height), gleft);
                }
                else
                {
                    g.DrawString(this.heads[i], textFont, textBrush, new Rectangle(itemRect.Left + 80 + i * x, itemRect.Top, x, itemRect.Height),
                        textFormat);
                }
                g.DrawLine(drawPen, itemRect.Left + 80 + i * x, itemRect.Top, itemRect.Left + 80 + i * x, itemRect.Bottom);
            }
            g.DrawLine(drawPen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
            drawPen.Dispose();
            gleft.Dispose();
        }

        /// <summary>
        /// Paints one reading: its Time in the 80-pixel column, then the pressure, atmospheric,
        /// temperature and leakage texts in 100-pixel cells, each with a left divider, plus a
        /// bottom line.
        /// </summary>
        private void pnlList_DrawItem(System.Drawing.Graphics g, AirTightnessItem obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush)
        {
            try
            {
                int itemHeight = itemRect.Height;
                Font drawFont = new Font("Lucida Sans Unicode", 12F, FontStyle.Regular);
                Pen drawPen = new Pen(ThemesManager.Theme.LineClr);
                g.DrawString(obj.Time.ToString(), drawFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, 80, itemHeight),
                   ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(drawPen, 80, itemRect.Top, 80, itemRect.Bottom);

                // dx is 400 / 4 = 100, while the cell offsets 80, 180, 280 and 380 are literals,
                // so both must stay in step with heads and with the header's 100-pixel step.
                int dx = 400 / this.heads.Length;
                //压力
                g.DrawString(obj.PressureText, drawFont, textBrush, new Rectangle(itemRect.Left + 80, itemRect.Top, dx, itemHeight),
                    ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(drawPen, itemRect.Left + 80, itemRect.Top, itemRect.Left + 80, itemRect.Bottom);
                //大气
                g.DrawString(obj.ATMText, drawFont, textBrush, new Rectangle(itemRect.Left + 180, itemRect.Top, dx, itemHeight),
                    ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(drawPen, itemRect.Left + 180, itemRect.Top, itemRect.Left + 180, itemRect.Bottom);
                //温度
                g.DrawString(obj.TemperatureText, drawFont, textBrush, new Rectangle(itemRect.Left + 280, itemRect.Top, dx, itemHeight),
                    ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(drawPen, itemRect.Left + 280, itemRect.Top, itemRect.Left + 280, itemRect.Bottom);
                //漏气量
                g.DrawString(obj.AirTightnessText, drawFont, textBrush, new Rectangle(itemRect.Left + 380, itemRect.Top, dx, itemHeight),
                    ucGenericPageGrid<string, string>.MiddleCenterFormat);
                g.DrawLine(drawPen, itemRect.Left + 380, itemRect.Top, itemRect.Left + 380, itemRect.Bottom);

                
                g.DrawLine(drawPen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);
                drawFont.Dispose();
                drawPen.Dispose();
            }
            catch (Exception e)
            {

                // Any exception while painting a row is logged with its stack trace and swallowed
                // instead of reaching the grid.
                SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ucLogResultRecord), e.StackTrace);
            }
        }

        /// <summary>
        /// The count argument is not used; TotalPageNo is set separately by InitPara and
        /// InitialPageList.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
        }

        /// <summary>
        /// Takes skip = pageIndex * RowCount and clamps the remainder to 0..RowCount. With 40
        /// readings and 17 rows, page 0 returns items 0..16. Page 2 gives skip 34 and 40 - 34 = 6
        /// items (34..39). A page past the end clamps its negative remainder to 0 and returns an
        /// empty list.
        /// </summary>
        private List<AirTightnessItem> pnlList_GetListPageData(int pageIndex)
        {
            int skip = pageIndex * this._dataPageList.RowCount;
            int i = this.airTightnessList.Count - skip;
            List<AirTightnessItem> items = new List<AirTightnessItem>();
            i = i < 0 ? 0 : i < this._dataPageList.RowCount ? i : this._dataPageList.RowCount;
            for (int j = 0; j < i; j++)
            {
                items.Add(this.airTightnessList[j + skip]);
            }
            return items;
        }

        /// <summary>
        /// The box shows and returns 1-based page numbers, so the current index is raised by one
        /// going in and lowered by one before SetCurrentPage. A cancelled box changes nothing.
        /// </summary>
        private void btnPage_Tapped(object sender, EventArgs e)
        {
            using (NewNumericBox pad = new NewNumericBox(1d, this._dataPageList.TotalPageCount, 0, null))
            {
                pad.Style = TextStyle.Integer;
                pad.Value = this._dataPageList.CurrentPageIndex + 1;
                pad.Title = StringsManager.GetString("PageNumber");
                if (pad.ShowDialog() == DialogResult.OK)
                {
                    int pageCurrent = (int)pad.Value;
                    this._dataPageList.SetCurrentPage(pageCurrent - 1);
                }
            }
        }

        /// <summary>
        /// Copies the entries of items over the old readings; a null list makes AddRange throw
        /// after the clear. It then resizes paging from the new count, shows the indicator only for
        /// more than one page, refreshes the grid's current page and syncs the indicator's selected
        /// index.
        /// </summary>
        public void InitPara(List<AirTightnessItem> items)
        {
            airTightnessList.Clear();
            airTightnessList.AddRange(items);
            this._dataPageList.TotalItemCount = this.airTightnessList.Count;
            this.pageIndicator.Visible = _dataPageList.TotalPageCount > 1;
            this.pageIndicator.TotalPageNo = this._dataPageList.TotalPageCount;
            this._dataPageList.UpdateCurrentPage();
            this.pnlList_PageIndexChanged(this._dataPageList.CurrentPageIndex, this._dataPageList.TotalPageCount);
        }

        #endregion
    }
}

/*
 * Shows a stored test result file as a paged table. The constructor opens the file named after the
 * result under ResultMgrForm.DataPath with a CSVReader and draws its first record as a fixed
 * header row. The remaining records go to a ucPageList that fetches eight rows per page through
 * pnlList_GetListPageData. The header and each row are split into columns by the same separator
 * rule, chosen from the decimal symbol index. A page indicator mirrors the current page and lets
 * the user jump to another page, and the reader stays open until the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Core;
using SelreFen.Application.Core;
using SelreFen.IO.Log;

using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;

namespace VALBERA.App.PSVTest
{
    public class ResultDetailForm : ucForm
    {
        private IContainer components = null;
        ucPageList<string> _pageList = null;
        ucListItem liTitle = null;
        ucTitleBar titleBar;
        ucToolButton btnMenu;
        ucToolButton btnBack;
        ucAutoPageIndicator pageIndicator;

        /// <summary>
        /// Held open for the form's lifetime because each page change reads records from it;
        /// OnClosing disposes it.
        /// </summary>
        CSVReader _csvReader;
        string _fileName;
        /// <summary>
        /// This is the number of data records after the header record; the paging arithmetic adds 1
        /// to skip the header.
        /// </summary>
        int _totalCount;
        int _decimalSymbolIndex;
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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnMenu = new VALBERA.Windows.Forms.ucToolButton();
            this.btnBack = new VALBERA.Windows.Forms.ucToolButton();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 15;
            this.btnMenu.TransParent = false;
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 14;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.pageIndicator.Location = new System.Drawing.Point(85, 765);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultDetailForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultDetailForm";
            this.Text = "ResultDetailForm";
            this.ResumeLayout(false);

        }



        /// <summary>
        /// The file must exist, because FileMode.Open throws otherwise and the form is not built.
        /// Record 0 becomes the header text, and InitialPageList then pages over the records from
        /// record 1 on.
        /// </summary>
        public ResultDetailForm(string name,int decimalSymbolIndex,  int count) : base()
        {
            InitializeComponent();
            _fileName = name;
            _totalCount = count;
            _decimalSymbolIndex = decimalSymbolIndex;

            _csvReader = new CSVReader(new System.IO.FileStream(string.Format("{0}\\{1}.txt", ResultMgrForm.DataPath, _fileName), System.IO.FileMode.Open, System.IO.FileAccess.Read));
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("SafetyValveTest");
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Function;
            this.pageIndicator.OnBtnPageTapped += btnPage_Tapped;



            liTitle = new ucListItem();
            liTitle.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.Default;
            liTitle.Size = new Size(480, 50);
            liTitle.Border = false;
            liTitle.Location = new Point(0, 125);
            liTitle.OnDrawItem += new ucListItem.OnDrawItemHandler(liTitle_OnDrawItem);
            liTitle.Parent = this;
            liTitle.HeadText = _csvReader.GetRecords(0, 1)[0];
            this.InitialPageList();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 指示器的页码变化事件处理
        /// </summary>
        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            _pageList.SetCurrentPage(pageIndex);
        }

        void liTitle_OnDrawItem(ucListItem listItem, System.Drawing.Graphics g)
        {
            string title = listItem.HeadText;
            Rectangle clientRect = listItem.ClientRectangle;
            if (!string.IsNullOrEmpty(title))
            {
                Font subHeadTextFont = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
                Brush subHeadTextBrush = new SolidBrush(ThemesManager.Theme.ActivedTextClr);
                // When the decimal symbol index equals the dot symbol's index, fields are split on
                // commas; any other index splits them on tabs. A line only breaks into columns
                // when its separator matches this choice.
                char splitChar = _decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : (char)Keys.Tab;

                string[] strs = title.Split(splitChar);
                // The first column is 180 pixels wide and each later column 185. With one or two
                // fields, the second column widens to 370.
                int firstWidth = 180;
                int otherWidth = 185;
                if (strs.Length <= 2)
                {
                    otherWidth = 370;
                }
                Pen linePen11 = new Pen(ThemesManager.Theme.DarkLineClr);

                g.DrawString(strs[0], subHeadTextFont, subHeadTextBrush, new Rectangle(clientRect.Left, clientRect.Top, firstWidth, clientRect.Height),
                    ucPageList<string>.MiddleCenterFormat);
                // A separator is drawn at each column's right edge except after the last column.
                // For three fields, lines fall at x = 180 and x = 365.
                g.DrawLine(linePen11, firstWidth, clientRect.Top, firstWidth, clientRect.Bottom);
                for (int i = 1; i < strs.Length; i++)
                {
                    g.DrawString(strs[i], subHeadTextFont, subHeadTextBrush, new Rectangle(clientRect.Left + firstWidth + (i - 1) * otherWidth, clientRect.Top, otherWidth, clientRect.Height),
                   ucPageList<string>.MiddleCenterFormat);

                    if (i < strs.Length - 1)
                        g.DrawLine(linePen11, firstWidth + i * otherWidth, clientRect.Top, firstWidth + i * otherWidth, clientRect.Bottom);
                }
            }
        }

        /// <summary>
        /// 初始化列表
        /// </summary>
        void InitialPageList()
        {
            if (_pageList == null)
                _pageList = new ucPageList<string>();
            _pageList.FirstBorder = true;
            _pageList.RowHeight = 50;
            _pageList.RowsPerPage = 8;
            _pageList.Location = new Point(0, 175);
            _pageList.Size = new Size(480, 410);
            _pageList.ItemStyle = ListItemStyle.Default;


            _pageList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pageList.GetPageData = pnlList_GetListPageData;
            _pageList.OnDrawItem = pnlList_DrawItem;
            _pageList.TotalItemCount = _totalCount;
            _pageList.Parent = this;


            // The indicator is hidden when everything fits on one page, and its page count and
            // selected page are then set from the list.
            pageIndicator.Visible = (_pageList.TotalPageCount > 1);
            pageIndicator.TotalPageNo = _pageList.TotalPageCount;
            pnlList_PageIndexChanged(_pageList.CurrentPageIndex, _pageList.TotalPageCount);
        }

        void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Font secondtextFont, Brush textBrush)
        {
            // The first field is split at spaces, and its first two parts go on the top and bottom
            // halves of the first column, so that field must contain a space. The other fields use
            // the full row height and the same column widths as the header.
            int halfHeight = itemRect.Height / 2;
            char splitChar = _decimalSymbolIndex == iSymbolInfo.SIDot.AsciiIndex ? ',' : (char)Keys.Tab;
            string[] strs = obj.Split(splitChar);
            int firstWidth = 180;
            int otherWidth = 185;
            if (strs.Length <= 2)
            {
                otherWidth = 370;
            }
            Pen linePen11 = new Pen(ThemesManager.Theme.LineClr);
            g.DrawString(strs[0].Split(' ')[0], secondtextFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top, firstWidth, halfHeight),
               ucPageList<string>.MiddleCenterFormat);
            g.DrawString(strs[0].Split(' ')[1], secondtextFont, textBrush, new Rectangle(itemRect.Left, itemRect.Top + halfHeight, firstWidth, halfHeight),
                ucPageList<string>.MiddleCenterFormat);

            g.DrawLine(linePen11, firstWidth, itemRect.Top, firstWidth, itemRect.Bottom);
            for (int i = 1; i < strs.Length; i++)
            {
                g.DrawString(strs[i], textFont, textBrush, new Rectangle(itemRect.Left + firstWidth + (i - 1) * otherWidth, itemRect.Top, otherWidth, itemRect.Height),
                   ucPageList<string>.MiddleCenterFormat);
                if (i < strs.Length - 1)
                    g.DrawLine(linePen11, firstWidth + i * otherWidth, itemRect.Top, firstWidth + i * otherWidth, itemRect.Bottom);
            }
        }

        /// <summary>
        /// 获取分页数据的处理程序
        /// </summary>
        /// <param name="pageIndex">页码</param>
        List<string> pnlList_GetListPageData(int pageIndex)
        {

            // Record 0 is the header, so page p starts at record p × 8 + 1. With 20 data records,
            // page 2 starts at 17 and readCount is 20 + 1 − 17 = 4, so four records are read. A
            // full page reads 8, and a start past the end reads 0.
            int startItemIndex = pageIndex * _pageList.RowsPerPage + 1;
            int readCount = _totalCount + 1 - startItemIndex;
            return _csvReader.GetRecords(startItemIndex, readCount < 0 ? 0 : (readCount < _pageList.RowsPerPage ? readCount : _pageList.RowsPerPage));
        }

        /// <summary>
        /// 列表的页码变化事件处理程序
        /// </summary>
        void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
        }

        void btnPage_Tapped(object sender, EventArgs e)
        {
            // The dialog works in one-based page numbers from 1 to the page count while the list
            // is zero-based, hence the +1 and −1. A splash popup stays up while the list changes
            // page.
            using (NewNumericBox form = new NewNumericBox(1, _pageList.TotalPageCount, 0, null))
            {
                form.Title = StringsManager.GetString("PageNumber");

                form.Style = TextStyle.Number;
                form.Value = _pageList.CurrentPageIndex + 1;

                if (form.ShowDialog() == DialogResult.OK)
                {
                    Guid popID = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("ReadingFile"), StringsManager.GetString("PSVTest"));
                    int pageIndex = (int)form.Value;
                    _pageList.SetCurrentPage(pageIndex - 1);
                    GlobalPopupManager.CloseSplashingPopup(popID);


                }
            }
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Setting the result closes the dialog, and the reader is then released in OnClosing.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Disposing here releases the file stream opened in the constructor, whichever way the
        /// form is closed.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            _csvReader.Dispose();
            base.OnClosing(e);
        }
    }
}

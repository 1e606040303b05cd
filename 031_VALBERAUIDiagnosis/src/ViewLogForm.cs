/*
 * Shows the lines of the main log file and one roll backup as a paged list in a full-screen form,
 * each file in reverse line order with the main log first. The constructor fills _fileInfos
 * through GetAllInfos, then builds a ucPageGrid that asks pnlList_GetListPageData for each page
 * and pnlList_DrawItem for each line. A ten-second timer and the delete button both go through
 * UpdateResults, which rereads the files and resets the grid count and page indicator. The
 * indicator and the page-number popup move the grid with SetCurrentPage, and the grid's page
 * changes are copied back to the indicator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VALBERA.Diagnosis;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Diagnosis
{
    /// <summary>
    /// 异常日志查看器用户界面显示类。
    /// </summary>
    public class ViewLogForm : ucForm
    {
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        #endregion
        #region 字段
        private const int RESULTS_VERTIAL_INTERVEL = 2;
        private const int RESULTS_HORIZONTAL_INTERVEL = 2;

        /// <summary>
        /// The list the grid pages through. It is rebuilt in place on each load, while logTxts and
        /// logIndexs are replaced by the lists GetLogs returns.
        /// </summary>
        private List<string> _fileInfos = new List<string>();
        private List<string> logTxts = new List<string>();
        private List<string> logIndexs = new List<string>();

            /// <summary>
            /// Stays null until InitialPageList runs in the constructor. Every handler below
            /// assumes it exists.
            /// </summary>
            private ucPageGrid<string> _pnlList = null;

        //Update the numbers of new exceptions comming..
        System.Windows.Forms.Timer refreshTimer = new System.Windows.Forms.Timer();
        #endregion

        #region 构造函数和释放方法
        /// <summary>
        /// ViewLogForm 构造函数。
        /// </summary>
        public ViewLogForm()
        {
            InitializeComponent();
            //设置标题文本。
            titleBar.Title = StringsManager.GetString("ExceptionLog");
            titleBar.LeftButton.Image = ImagesManager.General.Back;
            this.titleBar.LeftButton.Tapped += new EventHandler(TopButton_Tapped);

            btnDelete.Image = ImagesManager.BottomWhiteButton.Delete;
            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);
            pageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);

            // The grid is created, sized and parented while layout is suspended.
            // ResumeLayout(false) then lifts the suspension without forcing an immediate layout
            // pass.
            SuspendLayout();
            GetAllInfos();

            InitialPageList();

            // 10000 ms means both log files are reread every ten seconds, whether or not they
            // changed.
            refreshTimer.Interval = 10000;
            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            refreshTimer.Enabled = true;

            ResumeLayout(false);
        }
        
        private void GetAllInfos()
        {
            logTxts.Clear();
            // Reverse works in place, so the last line of the file becomes the first entry.
            logTxts = GetLogs(String.Format("{0}\\log.txt", RunningDiagnosisManager.LogDirectoryPath));
            logTxts.Reverse();
            // The backup is read only when the roll index is above zero. When the index is zero,
            // the backup list stays empty.
            logIndexs.Clear();
            if (DiagnosisParams.NotificationRollBackupIndex > 0)
            {
                logIndexs = GetLogs(String.Format("{0}\\log{1}.txt", RunningDiagnosisManager.LogDirectoryPath, DiagnosisParams.NotificationRollBackupIndex));
                logIndexs.Reverse();
            }

            // Example: main log lines a, b, c and backup lines d, e give _fileInfos = c, b, a, e,
            // d.
            _fileInfos.Clear();
            _fileInfos.AddRange(logTxts);
            _fileInfos.AddRange(logIndexs);
        }

        /// <summary>
        /// Returns an empty list when the file is missing or has zero length. FileShare.ReadWrite
        /// lets the file be read while another writer still has it open.
        /// </summary>
        private List<string> GetLogs(string path)
        {
            List<string> _reStr = new List<string>();

            if (File.Exists(path))
            {
                var fileInfo = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                if (fileInfo.Length > 0)
                {
                    var data = new byte[(int)fileInfo.Length];
                    fileInfo.Read(data, 0, data.Length);
                    var txt = Encoding.UTF8.GetString(data, 0, data.Length);
                    fileInfo.Close();
                    // CRLF becomes LF and trailing newlines are trimmed, so there is no empty last
                    // entry. Example: "a\r\nb\r\n\r\n" gives ["a", "b"]. Blank lines in the middle
                    // are kept as empty entries.
                    var items = txt.Replace("\r\n", "\n").TrimEnd('\n').Split(new char[] { '\r', '\n' });
                    foreach (var line in items)
                    {
                        _reStr.Add(line);
                    }
                }
                // Closes the stream again on the empty-file path. A second Close on an already
                // closed FileStream has no effect.
                fileInfo.Close();
            }
            return _reStr;
        }

        private void InitialPageList()
        {
            if (_pnlList == null) _pnlList = new ucPageGrid<string>();
            _pnlList.Location = new Point(0, 120);
            _pnlList.Size = new Size(480, 585);
            _pnlList.ColumnCount = 1;
            // One column of six rows per page. Each row shows one log line.
            _pnlList.RowCount = 6;
            _pnlList.RoundDiameter = 15;
            _pnlList.ItemBackgroundColor = ThemesManager.Theme.WorkspaceBackClr;
            _pnlList.HorizonGap = RESULTS_HORIZONTAL_INTERVEL;
            _pnlList.VerticalGap = RESULTS_VERTIAL_INTERVEL;
            _pnlList.OnPageIndexChanged = new ucPageGrid<string>.OnPageIndexChangedHandler(pnlList_PageIndexChanged);
            _pnlList.GetPageData = new ucPageGrid<string>.GetPageDataHandler(pnlList_GetListPageData);
            _pnlList.OnDrawItem = new ucPageGrid<string>.OnDrawItemHandler(pnlList_DrawItem);
            // Must be set after GetAllInfos so the grid works out TotalPageCount from the loaded
            // lines.
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.Parent = this;
            
            //初始化控件状态。
            pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            // The indicator is hidden when everything fits on one page.
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;

            // Called directly so the indicator starts on the grid's current page before any page
            // change happens.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        private void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The top fifth of the item holds the two header fields and the lower four fifths hold
            // the body. Example: a 100-pixel item gives a 20-pixel header band and an 80-pixel
            // body.
            int heightFractiion = itemRect.Height / 5;

            // The font and pen are created for every item drawn and disposed at the end of this
            // method.
            Font titleFont = new Font("Lucida Sans Unicode", 14.0f, FontStyle.Bold);

            // Each entry is split on the no-break character into exactly three fields: text drawn
            // top-right, text drawn in a 50-pixel box at top-left, and the body. A line with fewer
            // than two separators is drawn whole as the body.
            string[] strs = obj.Split('\u00A0');
            // Example: "disk error" has no separator, so it becomes ["", "", "disk error"] and is
            // drawn only in the body area.
            if (strs.Length < 3) strs = new string[] { "", "", obj };
            g.DrawString(strs[0],
                titleFont,
                textBrush,
                new Rectangle(itemRect.Left + itemRect.Width / 2,
                    itemRect.Top,
                    itemRect.Width / 2,
                    heightFractiion),
                    ucGenericPageList<ucListItem, ucListItem>.MiddleRightFormat);

            g.DrawString(strs[1],
                titleFont,
                new SolidBrush(Color.Blue),
                new Rectangle(itemRect.Left + 4,
                    itemRect.Top,
                    50,
                    heightFractiion),
                    ucGenericPageList<ucListItem, ucListItem>.MiddleLeftFormat);

            //日志内容
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.LineAlignment = StringAlignment.Near;
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            // NoWrap keeps the body on one line, so text wider than the item width minus one
            // header height is clipped.
            g.DrawString(strs[2], titleFont,
                textBrush,
                new Rectangle(itemRect.Left,
                        itemRect.Top + heightFractiion,
                        itemRect.Width - heightFractiion,
                        heightFractiion * 4),
                        stringFormat);

            //画间隔线
            Pen linePen = new Pen(ThemesManager.Theme.LineClr);
            // The separator line is drawn on the item's bottom edge.
            g.DrawLine(linePen, itemRect.Left, itemRect.Bottom, itemRect.Left + itemRect.Width, itemRect.Bottom);

            titleFont.Dispose();
            linePen.Dispose();
        }

        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            // Clamps the last page to the items that remain. Example: 14 lines at 6 per page, page
            // 2 gives start 12, count 2, so two lines are returned.
            int startIndex = pageIndex * _pnlList.ItemsPerPage;
            int count = _fileInfos.Count - startIndex;
            return _fileInfos.GetRange(
                startIndex,
                count < 0 ? 0 :
                    (count < _pnlList.ItemsPerPage ? count : _pnlList.ItemsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            // Keeps the indicator in step when the grid changes page itself.
            pageIndicator.SelectedPageIndex = currentPage;
        }

        private void UpdateResults()
        {
            // Reloads from disk but keeps the grid's current page, then redraws it with the new
            // lines.
            GetAllInfos();
            _pnlList.TotalItemCount = _fileInfos.Count;
            _pnlList.UpdateCurrentPage();

            pageIndicator.Visible = _pnlList.TotalPageCount > 1;
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
        }

        #endregion

        #region 更新方法
        /// <summary>
        /// 更新结果
        /// </summary>
        void refreshTimer_Tick(object sender, EventArgs e)
        {
            UpdateResults();
        }
        #endregion

        #region 事件处理
        void TopButton_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it is shown modally.
            this.DialogResult = DialogResult.Cancel;
        }

        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            _pnlList.SetCurrentPage(pageIndex);
        }

        private void btnPage_Tapped(object sender, EventArgs e)
        {
            // The popup works with 1-based page numbers limited to 1..TotalPageCount, and the
            // result is converted back to the grid's zero-based index.
            using (NewNumericBox inputbox = new NewNumericBox(1, _pnlList.TotalPageCount, 0, null))
            {
                inputbox.Style = TextStyle.IntegerOnly;
                inputbox.Value = _pnlList.CurrentPageIndex + 1;
                inputbox.Title = StringsManager.GetString("PageNumber");
                if (inputbox.ShowDialog() == DialogResult.OK)
                {
                    int pagNum = (int)inputbox.Value;
                    _pnlList.SetCurrentPage(pagNum - 1);
                }
            }
        }
        #endregion

        private void btnDelete_Tapped(object sender, EventArgs e)
        {
            if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("AskToDeleteAllItems"), StringsManager.GetString("ExceptionLog"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                RunningDiagnosisManager.FactoryClearLog(false);
                // Reloads right away, so the list reflects the clear without waiting up to ten
                // seconds for the timer.
                UpdateResults();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is unhooked, disposed and nulled whatever the value of disposing, so it
            // cannot reload logs into a disposed form. The null check also makes repeated Dispose
            // calls harmless.
            if (refreshTimer != null)
            {
                refreshTimer.Tick -= refreshTimer_Tick;
                refreshTimer.Dispose();
                refreshTimer = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnDelete = new VALBERA.Windows.Forms.ucButton();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.TitleOnly;
            this.titleBar.TabIndex = 0;
            // 
            // btnDelete
            // 
            this.btnDelete.CancelSelectedColor = false;
            this.btnDelete.Location = new System.Drawing.Point(0, 740);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(480, 60);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.TextHeight = 50;
            this.btnDelete.TransParent = false;
            this.btnDelete.Tapped += new System.EventHandler(this.btnDelete_Tapped);
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.pageIndicator.Location = new System.Drawing.Point(85, 703);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ViewLogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDelete);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ViewLogForm";
            this.Text = "ViewLogForm";
            this.ResumeLayout(false);
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucButton btnDelete;
        private VALBERA.Windows.Forms.ucAutoPageIndicator pageIndicator;
        #endregion
    }
}

/*
 * Shows the currently diagnosed exceptions as a paged, one-column list, each row with the error
 * code in red above its message. The constructor registers a callback with ExceptionManager, loads
 * the current exceptions and builds the grid. The grid then asks pnlList_GetListPageData for each
 * page's slice of _exitExceptions and pnlList_DrawItem to paint each row. The page indicator and
 * the grid keep each other's page index in step through two callbacks. Closing clears the
 * ExceptionManager callback.
 */
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using SelreFen.Application.ExceptionV2;
using VALBERA.Core;
using SelreFen.OS;

namespace VALBERA.UI.Diagnosis
{
    public class DiagnosisCenterForm : UI.Components.ucThreadForm
    {
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;
        private VALBERA.Windows.Forms.ucAutoPageIndicator ucAutoPageIndicator;

        /// <summary>
        /// The constructor changes itemHeight to 80 when the UI language is zh-CN.
        /// </summary>
        private int itemWidth = 480;
        private int itemHeight = 150;
        /// <summary>
        /// Holds the latest exception list from ExceptionManager; the grid's item count and page
        /// slices are read from it.
        /// </summary>
        private List<TException> _exitExceptions = new List<TException>();
        /// <summary>
        /// Items in this list are detached and disposed when the form closes.
        /// </summary>
        private List<ucListItem> _items = new List<ucListItem>();

        /// <summary>
        /// Stays null until InitialListBox runs, which is why ExceptionDiagnosed checks it before
        /// touching the grid.
        /// </summary>
        private ucPageGrid<TException> _pnlList = null;

        #region Constructors

        public DiagnosisCenterForm()
        {
            InitializeComponent();
            SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("DiagnosisCenter");
            ucAutoPageIndicator.OnBtnPageTapped += new EventHandler(ucAutoPageIndicator_OnBtnPageTapped);
            ucAutoPageIndicator.IndicatorPageChangeHander = new ucPageIndicator.OnPageIndexChangedHandler(IndicatorPageIndexChanged);
            if (VALBERA.Core.Helper.GetCurrentLanguageName()=="zh-CN")
            {
                itemHeight = 80;
            }
            // Plain assignment replaces any handler already registered rather than adding another;
            // DiagnosisCenterForm_Closing sets it back to null.
            ExceptionManager.OnExceptionDiagnosed = ExceptionDiagnosed;

            // The callback skips the grid while it is null. The count therefore reaches the grid
            // either through InitialListBox or, if the callback runs later, through the callback's
            // own grid update.
            ExceptionDiagnosed(ExceptionManager.DiagnosableExceptions);
            InitialListBox();
            InterceptHomeKey = false;
            ResumeLayout(false);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Places a 480x620 grid of 7 rows and 1 column at y=120 and connects its paging and
        /// drawing callbacks. The page indicator is shown only when there is more than one page.
        /// </summary>
        private void InitialListBox()
        {
            if (_pnlList == null)
                _pnlList = new ucPageGrid<TException>();
            _pnlList.Location = new Point(0, 120);
            _pnlList.Size = new Size(480, 620);
            _pnlList.RowCount = 7;
            _pnlList.ColumnCount = 1;
            _pnlList.IsRoundItem = true;
            _pnlList.RoundDiameter = 15;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            _pnlList.TotalItemCount = _exitExceptions.Count;
            _pnlList.Parent = this;

            ucAutoPageIndicator.Visible = _pnlList.TotalPageCount > 1;
            ucAutoPageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            // Pushes the grid's starting page to the indicator, since the grid has not raised a
            // page change yet.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        /// <summary>
        /// Handles indicator-to-grid page changes; pnlList_PageIndexChanged handles the opposite
        /// direction.
        /// </summary>
        private void IndicatorPageIndexChanged(int pageIndex, int count)
        {
            _pnlList.SetCurrentPage(pageIndex);
        }

        /// <summary>
        /// The numeric box counts pages from 1 while the grid counts from 0. For example, page
        /// index 2 is offered as 3, and an entry of 3 goes back as SetCurrentPage(2).
        /// </summary>
        private void ucAutoPageIndicator_OnBtnPageTapped(object sender, EventArgs e)
        {
            using (NewNumericBox mb = new NewNumericBox(1, _pnlList.TotalPageCount, 0, null))
            {
                mb.Style = TextStyle.Number;
                mb.Value = _pnlList.CurrentPageIndex + 1;
                mb.Title = StringsManager.GetString("Skip");
                if (mb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _pnlList.SetCurrentPage((int)mb.Value - 1);
                }
            }
        }

        /// <summary>
        /// Splits each row into a title band holding the error code, in a 50-pixel-wide box, and a
        /// message band below it. With integer division, an 88-pixel row gives 14 + 70 by sixths,
        /// or 29 + 58 by thirds for zh-CN.
        /// </summary>
        private void pnlList_DrawItem(Graphics g, TException obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The font passed in by the grid is replaced with a 14pt bold font for the error code.
            textFont = new Font("Lucida Sans Unicode", 14, FontStyle.Bold);
            var msgFont = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);

            int titleHeight = itemRect.Height / 6;
            int messageHeight = titleHeight * 5;
            if (VALBERA.Core.Helper.GetCurrentLanguageName() == "zh-CN")
            {
                titleHeight = itemRect.Height / 3;
                messageHeight = titleHeight * 2;
            }

            Brush msgBrush = new SolidBrush(ThemesManager.Theme.AlarmTextClr);
            g.DrawString(obj.ErrorCode.ToString(), textFont, new SolidBrush(Color.Red),
             new Rectangle(itemRect.Left + 4, itemRect.Top, 50, titleHeight), ucGenericPageList<ucListItem, ucListItem>.MiddleLeftFormat);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;
            // LineLimit lays out only whole lines, so a message taller than its band stops at the
            // last line that fits.
            sf.FormatFlags = StringFormatFlags.LineLimit;

            g.DrawString(obj.Message, msgFont, textBrush,
             new Rectangle(itemRect.Left + 4, itemRect.Top + titleHeight, itemRect.Width, messageHeight), sf);

            textBrush.Dispose();
            textFont.Dispose();
            msgBrush.Dispose();
            msgFont.Dispose();
        }

        /// <summary>
        /// Returns the page's slice of _exitExceptions, capped at ItemsPerPage. With 10 exceptions
        /// and 7 per page, page 1 gives offset 7 and remainder 3, so GetRange(7, 3).
        /// </summary>
        private List<TException> pnlList_GetListPageData(int pageIndex)
        {
            int offSetIndex = pageIndex * _pnlList.ItemsPerPage;
            int remainItems = _exitExceptions.Count - offSetIndex;
            return _exitExceptions.GetRange(offSetIndex, remainItems < 0 ? 0 : remainItems < _pnlList.ItemsPerPage ? remainItems : _pnlList.ItemsPerPage);
        }

        /// <summary>
        /// Keeps the indicator's highlighted page in step when the grid changes page.
        /// </summary>
        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            ucAutoPageIndicator.SelectedPageIndex = currentPage;
        }

        private void item_Click(TException info)
        {
        }

        private Image GetTailImage(LBItem item)
        {
            return ImagesManager.General.DetailArrow;
        }

        private void CheckAllSelected()
        {
        }

        #endregion

        /// <summary>
        /// Runs the update through UIHelper.UIThread so that list and control changes happen on the
        /// form's thread. Clear plus AddRange keeps the same list instance, and the page callbacks
        /// read from that instance.
        /// </summary>
        private void ExceptionDiagnosed(List<TException> exceptions)
        {
            UIHelper.UIThread(this,()=>
            {
                _exitExceptions.Clear();
                _exitExceptions.AddRange(exceptions);
                if (_pnlList != null)
                {
                    _pnlList.TotalItemCount = _exitExceptions.Count;
                    // Update paints any pending invalid regions; Refresh then invalidates and
                    // repaints the grid with the new count.
                    _pnlList.Update();
                    _pnlList.Refresh();
                    // The page count may have changed with the new list, so the indicator's
                    // visibility and total are recomputed.
                    ucAutoPageIndicator.Visible = _pnlList.TotalPageCount > 1;
                    ucAutoPageIndicator.TotalPageNo = _pnlList.TotalPageCount;
                }
            });
        }

        /// <summary>
        /// Uses the same title and message split as pnlList_DrawItem. Here both texts use a 16pt
        /// bold font, and the width is narrowed by 10 pixels.
        /// </summary>
        private void DrawItem(ucListItem item, Graphics g)
        {
            var exception = item.BindingObject as TException;
            Rectangle itemRect = new Rectangle(item.ClientRectangle.X, item.ClientRectangle.Y, item.ClientRectangle.Width - 10, item.ClientRectangle.Height);
            Font textFont = new Font("Lucida Sans Unicode", 16, FontStyle.Bold);
            Brush textBrush = new SolidBrush(item.ForeColor);

            int titleHeight = itemRect.Height / 6;
            int messageHeight = titleHeight * 5;
            if (VALBERA.Core.Helper.GetCurrentLanguageName() == "zh-CN")
            {
                titleHeight = itemRect.Height / 3;
                messageHeight = titleHeight * 2;
            }

            Brush msgBrush = new SolidBrush(ThemesManager.Theme.AlarmTextClr);
            g.DrawString(exception.ErrorCode.ToString(), textFont, new SolidBrush(Color.Red),
             new Rectangle(itemRect.Left + 4, itemRect.Top, 50, titleHeight), ucGenericPageList<ucListItem, ucListItem>.MiddleLeftFormat);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Near;
            sf.FormatFlags = StringFormatFlags.LineLimit;
            g.DrawString(exception.Message, textFont, textBrush,
             new Rectangle(itemRect.Left + 4, itemRect.Top + titleHeight, itemRect.Width, messageHeight), sf);

            textBrush.Dispose();
            textFont.Dispose();
            msgBrush.Dispose();
        }

        /// <summary>
        /// Clearing the callback stops ExceptionManager from calling into this form once it is
        /// closed.
        /// </summary>
        private void DiagnosisCenterForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ExceptionManager.OnExceptionDiagnosed = null;
            foreach (ucListItem item in _items)
            {
                item.Parent = null;
                item.Dispose();
            }
        }

        /// <summary>
        /// Opens the log viewer modally; the using block disposes it when the dialog returns.
        /// </summary>
        private void btnViewLog_Tapped(object sender, EventArgs e)
        {
            using (var f = new ViewLogForm())
            {
                f.ShowDialog();
            }
        }

        private void RightButton_Tapped(object sender, EventArgs e)
        {
            using (var f = new ViewLogForm())
            {
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Disposes designer components before the base class releases the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a borderless 480x800 form with the title bar at y=50, the page indicator near the
        /// bottom, and the Closing handler attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.ucAutoPageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.ExpandTip;
            this.titleBar.TabIndex = 0;
            // 
            // ucAutoPageIndicator
            // 
            this.ucAutoPageIndicator.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.ucAutoPageIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.ucAutoPageIndicator.Location = new System.Drawing.Point(85, 765);
            this.ucAutoPageIndicator.Name = "ucAutoPageIndicator";
            this.ucAutoPageIndicator.SelectedPageIndex = 0;
            this.ucAutoPageIndicator.Size = new System.Drawing.Size(310, 35);
            this.ucAutoPageIndicator.TabIndex = 1;
            this.ucAutoPageIndicator.TotalPageNo = 1;
            // 
            // DiagnosisCenterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.ucAutoPageIndicator);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DiagnosisCenterForm";
            this.Text = "DiagnosisCenterForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DiagnosisCenterForm_Closing);
            this.ResumeLayout(false);

        }
    }
}

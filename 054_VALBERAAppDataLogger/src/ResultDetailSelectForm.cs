/*
 * Shows a borderless dialog in which the user picks at most two column names from a paged,
 * two-column grid, each cell drawn with its 1-based position, a channel image and the name. The
 * constructor wires the title bar, the prompt and the page indicator, then builds the grid only
 * when both lists are present. The grid pulls each page through pnlList_GetListPageData, paints
 * cells through pnlList_DrawItem and asks pnlList_CheckChanging before each check toggles.
 * Accepted toggles edit the caller's own selection list in place.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Module.BaseChannels;
using System.Drawing;

namespace VALBERA.App.DataLogger
{
    public partial class ResultDetailSelectForm : ucForm
    {
        /// <summary>
        /// The same limit fills the prompt text and caps the checks in pnlList_CheckChanging.
        /// </summary>
        private const int MAX_SELECT_COUNT = 2;
        private List<string> _allColumnList = new List<string>();
        /// <summary>
        /// Holds the caller's list reference, so adds and removes made here are seen by the caller
        /// and through SelectColumnList.
        /// </summary>
        private List<string> selectColumnList;
        public List<string> SelectColumnList
        {
            get { return selectColumnList; }
            set { selectColumnList = value; }
        }
        /// <summary>
        /// Read in parallel with _allColumnList: the column at position i is drawn with the image
        /// of the channel at position i.
        /// </summary>
        private List<BaseChannel> _allChannelList = null;

        private ucPageGrid<string> _pnlList = null;

        public ResultDetailSelectForm(List<string> allColumns, List<string> selectColumns, List<BaseChannel> channels)
        {
            InitializeComponent();

            titleBar.Style = TitleBarStyle.Logo;
            titleBar.Title = StringsManager.GetString("DataLogger_DetailData_select");
            titleBar.LeftButton.Tapped += new EventHandler(LeftButton_Tapped);


            lbl_prompt.Text = string.Format(StringsManager.GetString("DataLogger_DetailData_select_prompt"), MAX_SELECT_COUNT);

            //绑定翻页条，点击翻页菜单按钮
            pageIndicator.OnBtnPageTapped += new EventHandler(btnPage_Tapped);

            _allColumnList = allColumns;
            selectColumnList = selectColumns;
            _allChannelList = channels;

            // With either list null the grid is never created, and the form shows only its title
            // bar, prompt and indicator.
            if (_allColumnList != null && selectColumnList!=null)
            {
                InitialPageList();
            }
        }

        private void InitialPageList()
        {
            if (_pnlList == null)
                _pnlList = new ucPageGrid<string>();

            _pnlList.Location = new Point(0, 120);
            _pnlList.Size = new Size(480, 585);
            _pnlList.ColumnCount = 2;
            _pnlList.RowCount = 6;
            _pnlList.LeftMargin = _pnlList.RightMargin = 15;
            _pnlList.VerticalGap = _pnlList.HorizonGap = 10;
            _pnlList.RoundDiameter = 15;
            _pnlList.IsRoundItem = true;
            _pnlList.ItemStyle = ListItemStyle.Detault;
            _pnlList.OnItemClicked = item_Click;
            _pnlList.OnPageIndexChanged = pnlList_PageIndexChanged;
            _pnlList.GetPageData = pnlList_GetListPageData;
            _pnlList.OnDrawItem = pnlList_DrawItem;
            _pnlList.OnCheckChanging = pnlList_CheckChanging;
            _pnlList.TotalItemCount = _allColumnList.Count;
            _pnlList.SetDefaultCheckd(selectColumnList);
            _pnlList.Parent = this;
            // A single page hides the indicator, but its page total is still kept in step with the
            // grid.
            pageIndicator.Visible = (_pnlList.TotalPageCount > 1);
            pageIndicator.TotalPageNo = _pnlList.TotalPageCount;
            // Pushes the grid's starting page into the indicator once, because the grid's callback
            // only fires on later page changes.
            pnlList_PageIndexChanged(_pnlList.CurrentPageIndex, _pnlList.TotalPageCount);
        }

        void pnlList_DrawItem(Graphics g, string obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The cell is cut into three equal bands: number and image start in the top band, and
            // the name fills the bottom band.
            int itemHeight = itemRect.Height / 3;
            Font serverNumberFont = new Font("Arial", 12F, FontStyle.Regular);
            Brush serverNumberFontColor = new SolidBrush(Color.White);

            // The lookup goes by value, so a repeated name always resolves to its first position.
            // Index 0 prints "1", and the image is drawn 65 px from the left edge.
            int index = _allColumnList.FindIndex(x => x == obj);
            if (index > -1)
            {
                g.DrawString((index + 1).ToString(), serverNumberFont, serverNumberFontColor, new Rectangle(itemRect.Left + 10, itemRect.Top, 40, itemHeight), ucGenericPageList<string, string>.MiddleLeftFormat);
                GraphicsHelper.DrawImageWithDefaultColorKey(g, _allChannelList[index].ActiveImage, itemRect.Left + 1 * 50 + 15, itemRect.Top);
            }

            g.DrawString(obj, serverNumberFont, serverNumberFontColor, new Rectangle(itemRect.Left+10, itemRect.Top + itemHeight * 2, itemRect.Width - 20, itemHeight), ucGenericPageList<string, string>.MiddleCenterFormat);

            // A new font and brush are made for each painted cell, so both are disposed here.
            serverNumberFont.Dispose();
            serverNumberFontColor.Dispose();
        }

        private List<string> pnlList_GetListPageData(int pageIndex)
        {
            // With 12 items per page and 15 columns, page 1 starts at 12 and leaves a range of 3,
            // so GetRange(12, 3) returns the short last page.
            int startIndex = pageIndex * _pnlList.ItemsPerPage;
            int range = _allColumnList.Count - startIndex;
            return _allColumnList.GetRange(startIndex, range < 0 ? 0 : (range < _pnlList.ItemsPerPage ? range : _pnlList.ItemsPerPage));
        }

        private void pnlList_PageIndexChanged(int currentPage, int count)
        {
            pageIndicator.SelectedPageIndex = currentPage;
        }

        private void item_Click(string info)
        {
        }

        /// <summary>
        /// Returning false vetoes the toggle. With two items already checked, a third is refused,
        /// but either checked item can still be unchecked. Each accepted toggle flips the sender's
        /// membership in selectColumnList.
        /// </summary>
        bool pnlList_CheckChanging(string sender, List<string> checkedList)
        {
            if (checkedList.Count == MAX_SELECT_COUNT)
            {
                if (!checkedList.Exists(x => x == sender))
                {
                    return false;
                }
            }

            if (selectColumnList.Exists(x => x == sender))
            {
                selectColumnList.Remove(sender);
            }
            else
            {
                selectColumnList.Add(sender);
            }
            return true;
        }

        #region Event Handler

        #region TitleBar事件
        void LeftButton_Tapped(object sender, EventArgs e)
        {
            // Closes with Cancel. The selection list has already been edited in place by any
            // toggles made before this.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        #endregion


        void btnPage_Tapped(object sender, EventArgs e)
        {
            // Asks for a page number from 1 to the page count, shown 1-based and stored 0-based.
            // For example, an entry of 3 moves the grid to index 2.
            using (NewNumericBox msgBox = new NewNumericBox(1,_pnlList.TotalPageCount, 0, null))
            {
                msgBox.Style = TextStyle.Digit;
                msgBox.Value = _pnlList.CurrentPageIndex + 1;
                msgBox.Title = StringsManager.GetString("PageNumber");

                if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    int newIndex = (int)msgBox.Value;
                    _pnlList.SetCurrentPage(newIndex - 1);
                }
            }
        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private Windows.Forms.ucLabel lbl_prompt;
        private Windows.Forms.ucAutoPageIndicator pageIndicator;

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.lbl_prompt = new VALBERA.Windows.Forms.ucLabel();
            this.pageIndicator = new VALBERA.Windows.Forms.ucAutoPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Logo;
            this.titleBar.TabIndex = 0;
            // 
            // lbl_prompt
            // 
            this.lbl_prompt.IsDefaultColorKey = false;
            this.lbl_prompt.Location = new System.Drawing.Point(90, 750);
            this.lbl_prompt.Name = "lbl_prompt";
            this.lbl_prompt.Size = new System.Drawing.Size(300, 50);
            this.lbl_prompt.TabIndex = 1;
            this.lbl_prompt.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            // 
            // pageIndicator
            // 
            this.pageIndicator.Font = new System.Drawing.Font("SimSun", 9F);
            this.pageIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.pageIndicator.Location = new System.Drawing.Point(85, 715);
            this.pageIndicator.Name = "pageIndicator";
            this.pageIndicator.SelectedPageIndex = 0;
            this.pageIndicator.Size = new System.Drawing.Size(310, 35);
            this.pageIndicator.TabIndex = 2;
            this.pageIndicator.TotalPageNo = 1;
            // 
            // ResultDetailSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pageIndicator);
            this.Controls.Add(this.lbl_prompt);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ResultDetailSelectForm";
            this.Text = "ResultDetailSelectForm";
            this.ResumeLayout(false);

        }
    }
}

/*
 * Shows a paged, two-column grid of names and lets the user pick one, closing as OK with the
 * choice in SelectedName. The grid pulls each page's slice of names through PageList_GetPageData
 * and draws each cell with PageList_OnDrawItem. The page indicator below the grid and the grid
 * itself keep each other on the same page through two handlers. Callers read SelectedName or
 * SelectedIndex, both based on the list passed as showStringList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.SensorLibrary
{
    public class SensorsRTDCopySelectForm : ucForm
    {
        #region
        private ucTitleBar titleBar;
        private ucPageIndicator ucPageIndicator;
        #endregion

        #region field
        private System.ComponentModel.IContainer components = null;

        private List<string> names = new List<string>();
        private List<string> vNames = new List<string>();

        private List<Object> sensorsList = new List<Object>();
        private ucPageGrid<string> pageList = new ucPageGrid<string>();

        private Dictionary<Object, string> HeadText = new Dictionary<Object, string>();
        #endregion

       #region property

        public string SelectedName { get; private set; }

        /// <summary>
        /// Position of the clicked name in names. It is -1 while SelectedName is not in the list,
        /// such as before any click, and with duplicate names it gives the first match.
        /// </summary>
        public int SelectedIndex { get { return names.IndexOf(SelectedName); } }

        #endregion property

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.ucPageIndicator = new VALBERA.Windows.Forms.ucPageIndicator();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.CenterJustified;
            this.titleBar.TabIndex = 0;
            // 
            // ucPageIndicator
            // 
            this.ucPageIndicator.Location = new System.Drawing.Point(50, 750);
            this.ucPageIndicator.SelectedPageIndex = 0;
            this.ucPageIndicator.Size = new System.Drawing.Size(380, 50);
            // 
            // SensorsRTDCopySelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.ucPageIndicator);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorsRTDCopySelectForm";
            this.Text = "SensorsRTDCopySelectForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The arrays are copied into new lists, so later changes to the caller's arrays do not
        /// reach the form.
        /// </summary>
        public SensorsRTDCopySelectForm(string title, string[] showStringList, object[] sensorsList,
            Dictionary<object, string> headText, string[] namesAll)
        {
            #region 一般初始化
            InitializeComponent();
            SuspendLayout();
            #endregion 一般初始化

            #region 私有变量初始化
            titleBar.Title = title;
            names = showStringList.ToList();
            this.sensorsList = sensorsList.ToList();
            HeadText = headText;
            vNames = namesAll.ToList();
            #endregion 私有变量初始化

            #region 配置pagelist
            pageList.ItemBorder = false;
            pageList.IsRoundItem = true;
            pageList.TopMargin = 15;
            pageList.BottomMargin = 15;
            pageList.Location = new System.Drawing.Point(0,120);
            pageList.Size = new System.Drawing.Size(480,640);
            pageList.VerticalGap = 8;
            pageList.LeftMargin = 15;
            pageList.RightMargin = 15;
            pageList.ColumnCount = 2;
            pageList.RowCount = 7;
            // TotalPageCount is read back from the grid further down, so the grid's layout and
            // item count are set before that read.
            pageList.TotalItemCount = names.Count;
            pageList.OnItemClicked = new ucGenericPageGrid<string,string>.OnItemClickedHandler(PageList_OnItemClicked);
            pageList.GetPageData = new ucGenericPageGrid<string, string>.GetPageDataHandler(PageList_GetPageData);
            pageList.OnDrawItem = new ucGenericPageGrid<string,string>.OnDrawItemHandler(PageList_OnDrawItem);
            pageList.OnPageIndexChanged = new ucGenericPageGrid<string, string>.OnPageIndexChangedHandler(PageList_OnPageIndexChanged);
            pageList.Parent = this;


            // The page numbers stay in step both ways: a tap on the indicator moves the grid here,
            // and a grid page change moves the indicator in PageList_OnPageIndexChanged.
            ucPageIndicator.TotalPageNo = pageList.TotalPageCount;
            ucPageIndicator.OnPageIndexChanged += new ucPageIndicator.OnPageIndexChangedHandler(ucPageIndicator_selectIndexChanged);
            #endregion 配置pagelist

            ResumeLayout(false);
        }

        //选择指示器改变,刷新界面
        private void ucPageIndicator_selectIndexChanged(int currentIndex, int count)
        {
            pageList.SetCurrentPage(currentIndex);
        }

        void PageList_OnItemClicked(string name)
        {
            SelectedName = name;
            // Setting DialogResult on a form shown with ShowDialog closes it, so one click both
            // records the choice and ends the dialog.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        List<string> PageList_GetPageData(int index)
        {
            // Returns one page's slice of names. For example, with 14 items per page and 20 names,
            // page 0 gives names 0–13, and page 1 starts at 14 with 6 remaining, so it returns 6
            // names. The count is capped at ItemsPerPage and floored at 0.
            int start = index * pageList.ItemsPerPage;
            int remaining = names.Count - start;
            return names.GetRange(index * pageList.ItemsPerPage, remaining > pageList.ItemsPerPage ? pageList.ItemsPerPage : remaining < 0 ? 0 : remaining);
        }

        void PageList_OnDrawItem(Graphics g, string name, Rectangle itemRect, Font textFont, Brush textBrush)
        {
           
            // Starts at 16 pt, and the loop below steps down 1 pt while the measured name is wider
            // than the space right of the icon less 8 px. It stops at 12 pt even if the name still
            // does not fit.
            Font font = new Font("Lucida Sans Unicode", 16f,FontStyle.Regular);
            int x = itemRect.Left + 11;
            int y = itemRect.Top + 11;
            Image image = ImagesManager.Application.rtd;
            // The icon sits 11 px in from the cell's top-left corner. The text area starts 10 px
            // after the icon and keeps 11 px clear on the right, top and bottom.
            VALBERA.Windows.Forms.GraphicsHelper.DrawImageWithDefaultColorKey(g, image, new Rectangle(x, y, image.Width, image.Height), VALBERA.Windows.Forms.Alignment.VCenter_HCenter);
            x = x + image.Width + 10;
            RectangleF rectangleF = new RectangleF(x, y, itemRect.Left + itemRect.Width - x - 11, itemRect.Height - 22);
            for (Size size = g.MeasureString(name, font).ToSize(); size.Width > ((itemRect.Left + itemRect.Width) - x) - 8 && font.Size > 12f; size = g.MeasureString(name, font).ToSize())
            {
                font = new Font(font.Name, font.Size - 1f, font.Style);
            }
            // The name is centred in the text rectangle at whatever size the loop reached.
            g.DrawString(name, font, textBrush, rectangleF, ucGenericPageList<string, string>.MiddleCenterFormat);
            font.Dispose();
        }

        void PageList_OnPageIndexChanged(int currentPageIndex, int Count)
        {
            ucPageIndicator.SelectedPageIndex = currentPageIndex;
        }
    }
}

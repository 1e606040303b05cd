/*
 * Shows a modal picker in which the user chooses a destination group from a paged two-column grid.
 * The constructor reads the group count once, sizes the grid and hands it three callbacks. GetData
 * supplies each page, OnDrawItem paints each cell and OnItemClicked records the choice. Page 0
 * always starts with the root group, which is not part of the stored count, so the offsets of
 * every later page are shifted by one. After ShowDialog returns OK, the caller reads
 * SelectedGroup.
 */
using VALBERA.App.Task.TestForm;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.DataInterface.Instruments;
using VALBERA.Documenting.Helper;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricS.Channels;
using VALBERA.Module.Common;
using VALBERA.Resources;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERA.App.Task.Creation
{
	public class DestGroupSelectForm : ucForm
	{
		private UI.Components.ucTitleBar titleBar;
		private ucPageGrid<TGroup> pageGrid;
		private System.ComponentModel.IContainer components = null;
		private int _totalCount = 0;
		
        /// <summary>
        /// Stays null until an item is clicked, so it only has a value when the dialog ends with
        /// OK.
        /// </summary>
        public TGroup SelectedGroup { get { return _group; } }
		private TGroup _group = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Blue;
            this.titleBar.TabIndex = 0;
            // 
            // DestGroupSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DestGroupSelectForm";
            this.Text = "DestGroupSelectForm";
            this.ResumeLayout(false);

		}
		
		public DestGroupSelectForm()
		{
			InitializeComponent();
			titleBar.Title = StringsManager.GetString("Shear");
			
			// The count is read only once, and both TotalItemCount and the bounds in GetData
			// depend on it, so groups added while the form is open are not paged in.
			_totalCount = GroupTableManager.GetGroupCount();
			
			this.pageGrid = new ucPageGrid<TGroup>();
			this.pageGrid.Size = new System.Drawing.Size(480, 680);
			this.pageGrid.Location = new System.Drawing.Point(0, 120);
			
			pageGrid.ColumnCount = 2;
			pageGrid.RowCount = 6;
			
			pageGrid.GetPageData = new ucGenericPageGrid<TGroup, TGroup>.GetPageDataHandler(GetData);
			pageGrid.OnDrawItem = new ucGenericPageGrid<TGroup, TGroup>.OnDrawItemHandler(OnDrawItem);
			pageGrid.OnItemClicked = new ucGenericPageGrid<TGroup, TGroup>.OnItemClickedHandler(OnItemClicked);
			
			// The extra item is the root group, which GetData inserts at the first slot of page 0
			// even though GroupTableManager does not count it.
			pageGrid.TotalItemCount = _totalCount + 1;
			pageGrid.Parent = this;
		}
		
        private List<TGroup> GetData(int pageIndex)
        {
			int first;
			int maxCount;
			List<TGroup> groups = new List<TGroup>();
			
			// Page 0 gives its first slot to the root group, so it loads at most ItemsPerPage - 1
			// stored groups starting at index 0. With 12 items per page, that is groups 0 to 10.
			if(pageIndex == 0){
				first = 0;
				maxCount = _totalCount - first;
				groups.Add(TGroup.RootGroup);
				groups.AddRange(GroupTableManager.LoadGroups(first, maxCount < 0 ? 0 : (maxCount < pageGrid.ItemsPerPage - 1 ? maxCount : pageGrid.ItemsPerPage - 1)));
			}else{
				// The offset is one less than a plain page multiple because the root group took a
				// slot on page 0. With 12 items per page, page 1 starts at group 11. If 15 groups
				// exist, maxCount is 4, so only 4 are loaded, and a negative remainder loads none.
				first = pageIndex * pageGrid.ItemsPerPage - 1;
				maxCount = _totalCount - first;
				groups.AddRange(GroupTableManager.LoadGroups(first, maxCount < 0 ? 0 : (maxCount < pageGrid.ItemsPerPage ? maxCount : pageGrid.ItemsPerPage)));
			}
			
			return groups;
        }
        

        private void OnDrawItem(Graphics g, TGroup obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // The cell is split into three equal bands. The name goes in the top band, the child
            // group and child task counts in the middle band, and the creation time in the bottom
            // band.
            int thirdHeight = itemRect.Height / 3;

            Font firstFont = new Font("Arial", 14, FontStyle.Regular);
            Brush numberBrush = new SolidBrush(ThemesManager.Theme.PageGridItemFirstColor);
            Brush bindingBrush = new SolidBrush(ThemesManager.Theme.PageGridItemSecondColor);
            Brush serialNumberBrush = new SolidBrush(Color.Orange);
            Brush timeBrush = new SolidBrush(ThemesManager.Theme.PageGridItemThirdColor);


            Image img = DocumentHelper.GetInstrumentSmallImageByCategory(obj.ItemCategory);

            if(img != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, img,
                new Rectangle(itemRect.Left + 2, itemRect.Top + 2, 60, img.Height), Alignment.MiddleLeft);

            g.DrawString(obj.ItemName,
                         firstFont,
                         numberBrush,
                         new Rectangle(itemRect.Left + 65, itemRect.Top, itemRect.Width - 65, thirdHeight),
                         ucPageList.MiddleLeftFormat);
            g.DrawString(obj.ItemChildGroupCount.ToString(), firstFont, serialNumberBrush,
                         new Rectangle(itemRect.Left + 65, itemRect.Top + thirdHeight, 50, thirdHeight),
                         ucPageList.MiddleLeftFormat);
            g.DrawString(obj.ItemChildTaskCount.ToString(), firstFont, bindingBrush,
                         new Rectangle(itemRect.Left + 115, itemRect.Top + thirdHeight, 50, thirdHeight),
                         ucPageList.MiddleLeftFormat);
            g.DrawString(obj.ItemCreationTime.ToString("yyyy-MM-dd HH:mm"), textFont, timeBrush,
                         new Rectangle(itemRect.Left + 30, itemRect.Top + thirdHeight * 2, itemRect.Width - 45, thirdHeight),
                         ucPageList.MiddleLeftFormat);

            // The font and brushes are created on every draw call, so they are disposed here to
            // avoid leaking GDI handles for each painted cell.
            firstFont.Dispose();
            numberBrush.Dispose();
            bindingBrush.Dispose();
            serialNumberBrush.Dispose();
            timeBrush.Dispose();
        }
        
        private void OnItemClicked(TGroup bindingObj)
        {
            _group = bindingObj;
        	// Setting DialogResult on a modal form closes it, so one click both chooses the group
        	// and ends the dialog.
        	this.DialogResult = DialogResult.OK;
        }
	}
}

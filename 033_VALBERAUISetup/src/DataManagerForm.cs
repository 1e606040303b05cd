using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VALBERA.Core.DataManager;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Setup
{
    /// <summary>
    /// Data management, opened by the home screen: one row for each data view that DataManagers
    /// loaded, in their index order, showing its name and usage; a tap opens the view.
    /// </summary>
    public class DataManagerForm : ucForm
    {
        private ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;

        public DataManagerForm()
        {
            this.InitializeComponent();
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("Setup_DataManagement");

            // Views is null until DataManagers has finished loading; the list is then empty.
            List<IDataView> views = DataManagers.Views;
            for (int i = 0; views != null && i < views.Count; i++)
            {
                ucListItem item = new ucListItem();
                item.Location = new System.Drawing.Point(0, 120 + i * 80);
                item.Size = new System.Drawing.Size(480, 80);
                item.HeadImage = views[i].DMImage;
                item.HeadText = views[i].DMName;
                item.TailText = views[i].ProgressText;
                item.BindingObject = views[i];
                item.Tapped += new EventHandler(item_Tapped);
                item.Parent = this;
            }
            this.ResumeLayout(false);
        }

        private void item_Tapped(object sender, EventArgs e)
        {
            IDataView view = (sender as ucListItem).BindingObject as IDataView;
            if (view != null) view.DMShow();
        }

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
            this.titleBar = new ucTitleBar();
            this.SuspendLayout();
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DataManagerForm";
            this.Text = "DataManagerForm";
            this.ResumeLayout(false);
        }
    }
}

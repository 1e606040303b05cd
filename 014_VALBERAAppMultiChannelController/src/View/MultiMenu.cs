using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.App.MultiChannelController.View
{
    /// <summary>
    /// The multi-channel test screen's menu: synchronised output on or off, the channel
    /// configuration (add or remove channels) and the list of saved configurations. The screen
    /// hooks each item's ClickedHandler; a tapped item hides the menu.
    /// </summary>
    public class MultiMenu : ucMenu
    {
        public ucMenuItem MenuMultiSync;
        public ucMenuItem MenuMultiAdd;
        public ucMenuItem MenuMultiManage;
        private System.ComponentModel.IContainer components = null;

        public MultiMenu()
        {
            InitializeComponent();
            this.SuspendLayout();
            this.MenuMultiSync.Image = ImagesManager.Menu.menuMultiNoSync;
            this.MenuMultiSync.ActiveImage = ImagesManager.Menu.menuMultiSync;
            this.MenuMultiAdd.Image = ImagesManager.General.Edit;
            this.MenuMultiAdd.ActiveImage = ImagesManager.General.Edit;
            this.MenuMultiManage.Image = ImagesManager.Menu.menuMultiNoSync;
            this.MenuMultiManage.ActiveImage = ImagesManager.Menu.menuMultiNoSync;
            this.IsMenuItemsFixed = true;
            this.ResumeLayout(false);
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
            this.MenuMultiSync = new ucMenuItem();
            this.MenuMultiAdd = new ucMenuItem();
            this.MenuMultiManage = new ucMenuItem();
            this.SuspendLayout();
            // 
            // MenuMultiSync
            // 
            this.MenuMultiSync.Border = true;
            this.MenuMultiSync.DownBorder = true;
            this.MenuMultiSync.IsDefaultColorKey = true;
            this.MenuMultiSync.Layout = TextImageLayout.ImageAndTitle;
            this.MenuMultiSync.LocalizableTextKeyword = "Multi_Sync_Output";
            this.MenuMultiSync.Location = new System.Drawing.Point(0, 0);
            this.MenuMultiSync.Name = "MenuMultiSync";
            this.MenuMultiSync.Size = new System.Drawing.Size(240, 75);
            this.MenuMultiSync.TabIndex = 0;
            this.MenuMultiSync.Text = "Multi_Sync_Output";
            // 
            // MenuMultiAdd
            // 
            this.MenuMultiAdd.Border = true;
            this.MenuMultiAdd.DownBorder = true;
            this.MenuMultiAdd.IsDefaultColorKey = true;
            this.MenuMultiAdd.Layout = TextImageLayout.ImageAndTitle;
            this.MenuMultiAdd.LocalizableTextKeyword = "Multi_Channel_Edit";
            this.MenuMultiAdd.Location = new System.Drawing.Point(0, 75);
            this.MenuMultiAdd.Name = "MenuMultiAdd";
            this.MenuMultiAdd.Size = new System.Drawing.Size(240, 75);
            this.MenuMultiAdd.TabIndex = 1;
            this.MenuMultiAdd.Text = "Multi_Channel_Edit";
            // 
            // MenuMultiManage
            // 
            this.MenuMultiManage.Border = true;
            this.MenuMultiManage.IsDefaultColorKey = true;
            this.MenuMultiManage.Layout = TextImageLayout.ImageAndTitle;
            this.MenuMultiManage.LocalizableTextKeyword = "Multi_Config_List";
            this.MenuMultiManage.Location = new System.Drawing.Point(0, 150);
            this.MenuMultiManage.Name = "MenuMultiManage";
            this.MenuMultiManage.Size = new System.Drawing.Size(240, 75);
            this.MenuMultiManage.TabIndex = 2;
            this.MenuMultiManage.Text = "Multi_Config_List";
            // 
            // MultiMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(240, 225);
            this.Controls.Add(this.MenuMultiSync);
            this.Controls.Add(this.MenuMultiAdd);
            this.Controls.Add(this.MenuMultiManage);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "MultiMenu";
            this.Text = "MultiMenu";
            this.ResumeLayout(false);
        }
    }
}

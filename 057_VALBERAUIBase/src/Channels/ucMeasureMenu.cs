using System;
using System.Windows.Forms;

using SelreFen.OS;
using VALBERA.Module.Base;
using VALBERA.Resources;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base.Channels
{
    /// <summary>
    /// The measure panel's "more" menu: the channel's settings and, on a HART channel, the
    /// connected device's HART menu. The screens that open HART and FF/PA forms are handed in by
    /// the program (ShowHartForms, ShowFFPAForms), since this part does not know them.
    /// </summary>
    public class ucMeasureMenu : ucMenu
    {
        public static ShowHartFormsEventHandler ShowHartForms = null;
        public static ShowPAFFFormEventHandler ShowFFPAForms = null;

        public ucMenuItem MenuSettingItem;
        public ucMenuItem MenuHartItem;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The measure panel whose channel the menu acts on.
        /// </summary>
        public ucMeasure Measure { get; set; }

        public ucMeasureMenu()
        {
            InitializeComponent();
            this.SuspendLayout();
            this.MenuSettingItem.ClickedHandler += new EventHandler(OnSettingItemClick);
            this.MenuHartItem.ClickedHandler += new EventHandler(OnHartItemClick);
            this.ChangeShowImgae();
            this.IsMenuItemsFixed = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the items the current channel has and stacks them from the top; the HART item
        /// only on a HART channel. (An item's Visible reads false while the menu is hidden, so
        /// the stack goes by what each item is set to.)
        /// </summary>
        public void InitializeMenu()
        {
            UIHelper.UIThread(this, () =>
            {
                this.SuspendLayout();
                bool hart = Measure != null && Measure.CurrentChannel != null && Measure.CurrentChannel.FunctionType == FunctionType.EMHART;
                this.MenuHartItem.Visible = hart;
                int top = 0;
                foreach (ucMenuItem item in hart ? new ucMenuItem[] { MenuSettingItem, MenuHartItem } : new ucMenuItem[] { MenuSettingItem })
                {
                    item.Top = top;
                    top = item.Bottom;
                }
                this.Height = top;
                this.ResumeLayout(false);
            }, () => { });
        }

        /// <summary>
        /// The HART menu needs a connected device.
        /// </summary>
        public void SetHartItemEnable(bool enabled)
        {
            UIHelper.UIThread(this, () => { this.MenuHartItem.Enabled = enabled; }, () => { });
        }

        /// <summary>
        /// Takes the items' pictures from the current theme again.
        /// </summary>
        public void ChangeShowImgae()
        {
            this.MenuSettingItem.Image = ImagesManager.Menu.menuChannelSetting;
            this.MenuSettingItem.ActiveImage = ImagesManager.Menu.menuChannelSetting;
            this.MenuHartItem.Image = ImagesManager.Menu.Communicator;
            this.MenuHartItem.ActiveImage = ImagesManager.Menu.Communicator;
        }

        private void OnSettingItemClick(object sender, EventArgs e)
        {
            this.Hide();
            if (!ChannelSettingFormsMannager.ShowSettingForm(Measure.CurrentChannel))
                VALBERA.Core.Sound.Error();
        }

        private void OnHartItemClick(object sender, EventArgs e)
        {
            this.Hide();
            if (ShowHartForms != null) ShowHartForms("MainMenuForm");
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
            this.MenuSettingItem = new ucMenuItem();
            this.MenuHartItem = new ucMenuItem();
            this.SuspendLayout();
            // 
            // MenuSettingItem
            // 
            this.MenuSettingItem.Border = true;
            this.MenuSettingItem.DownBorder = true;
            this.MenuSettingItem.IsDefaultColorKey = true;
            this.MenuSettingItem.Layout = TextImageLayout.ImageRightText;
            this.MenuSettingItem.LocalizableTextKeyword = "Setup";
            this.MenuSettingItem.Location = new System.Drawing.Point(0, 0);
            this.MenuSettingItem.Name = "MenuSettingItem";
            this.MenuSettingItem.Size = new System.Drawing.Size(200, 75);
            this.MenuSettingItem.TabIndex = 0;
            this.MenuSettingItem.Text = "Setup";
            // 
            // MenuHartItem
            // 
            this.MenuHartItem.Border = true;
            this.MenuHartItem.IsDefaultColorKey = true;
            this.MenuHartItem.Layout = TextImageLayout.ImageRightText;
            this.MenuHartItem.LocalizableTextKeyword = "HART";
            this.MenuHartItem.Location = new System.Drawing.Point(0, 75);
            this.MenuHartItem.Name = "MenuHartItem";
            this.MenuHartItem.Size = new System.Drawing.Size(200, 75);
            this.MenuHartItem.TabIndex = 1;
            this.MenuHartItem.Text = "HART";
            // 
            // ucMeasureMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new System.Drawing.Size(200, 150);
            this.Controls.Add(this.MenuHartItem);
            this.Controls.Add(this.MenuSettingItem);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "ucMeasureMenu";
            this.Text = "ucMeasureMenu";
            this.ResumeLayout(false);
        }
    }
}

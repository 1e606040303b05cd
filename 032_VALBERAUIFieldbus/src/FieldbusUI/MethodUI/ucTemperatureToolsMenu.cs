/*
 * Shows a single-column tools menu whose Setup item opens the settings form for the assigned
 * temperature channel. The constructor wires up the Setup click and images. InitializeMenu then
 * stacks the visible items from top to bottom, rounds only the outer corners and fits the menu
 * height to the stack. TemperatureChannel should be assigned before Setup is clicked, because
 * OnSettingBTNClick hands it to the settings form manager. A false result from that manager plays
 * the error sound.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using VALBERA.Module.Base;
using VALBERA.Module.Temperature;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using SelreFen.IO.Log;
using SelreFen.Conversion;

namespace VALBERA.UI.Fieldbus.FieldbusUI.MethodUI
{
    public class ucTemperatureToolsMenu : VALBERA.UI.Components.ucMenu
    {
        public ucMenuItem MenuSettingItem;

        private IContainer components;
        /// <summary>
        /// Backing field for TemperatureChannel. It stays null until a caller assigns it.
        /// </summary>
        private BaseChannel channelt = null;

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
            this.SuspendLayout();
            // 
            // MenuSettingItem
            // 
            this.MenuSettingItem.ActiveImage = null;
            this.MenuSettingItem.AutoAdjustmentFont = true;
            this.MenuSettingItem.Border = true;
            this.MenuSettingItem.BorderColor = Color.FromArgb(40, 40, 40);
            this.MenuSettingItem.BottomLeftRound = false;
            this.MenuSettingItem.BottomRightRound = false;
            this.MenuSettingItem.ClickedHandler = null;
            this.MenuSettingItem.IsDefaultColorKey = true;
            this.MenuSettingItem.Layout = TextImageLayout.ImageBeforeText;
            this.MenuSettingItem.LocalizableTextKeyword = "Setup";
            this.MenuSettingItem.Location = new Point(0, 0);
            this.MenuSettingItem.Name = "MenuSettingItem";
            this.MenuSettingItem.Size = new Size(200, 75);
            this.MenuSettingItem.TabIndex = 0;
            this.MenuSettingItem.Text = "Setup";
            this.MenuSettingItem.TopLeftRound = false;
            this.MenuSettingItem.TopRightRound = false;
            // 
            // ucTemperatureToolsMenu
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.ClientSize = new Size(200, 800);
            this.Controls.Add(this.MenuSettingItem);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucTMeasureMenu";
            this.Text = "ucTMeasureMenu";
            this.ResumeLayout(false);
        }

		/// <summary>
        /// 设置项菜单
		/// </summary>
        public ucTemperatureToolsMenu()
        {
            components = null;
            // Must run first so that MenuSettingItem exists before its handler and images are set.
            InitializeComponent();
            SuspendLayout();

            MenuSettingItem.ClickedHandler += new EventHandler(OnSettingBTNClick);
            MenuSettingItem.Image = ImagesManager.Menu.Settings;
            MenuSettingItem.ActiveImage = ImagesManager.Menu.Settings;
            MenuSettingItem.DownBorder = true;
            MenuSettingItem.Visible = true;

            IsMenuItemsFixed = true;
            InitializeMenu();
            ResumeLayout(false);
        }

        public BaseChannel TemperatureChannel
        {
            get { return channelt; }
            set { channelt = value; }
        }
        public void InitializeMenu()
        {
            //修复由Visible更改引起的InvalidOperationException异常问题。
            UIHelper.UIThread(this, delegate()
            {
                SuspendLayout();
                // Running bottom edge of the stack. Each visible item is placed at the previous
                // item's Bottom, so the final value equals the total height.
                int originalTop = 0;
                MenuItemCount = 0;//初始化
                var firstVisibleItem = -1;//将首个可见item的设为相应的(Top,Left)圆角
                var lastItemVisible = 0;

                // Walks Controls from the last index down, so the highest-index visible item goes
                // on top and the lowest-index one goes at the bottom. Every visible item is first
                // reset to square corners with a border.
                for (int i = Controls.Count - 1; i >= 0; i--)
                {
                    if ((Controls[i] as ucBaseControl).VisibleReal)
                    {
                        if (firstVisibleItem == -1)
                        {
                            firstVisibleItem = i;
                        }
                        MenuItemCount++;
                        Controls[i].Top = originalTop;
                        originalTop = Controls[i].Bottom;
                       

                        //先设置为没有圆角,开启边框
                        (Controls[i] as ucMenuItem).Round = false;
                        (Controls[i] as ucMenuItem).TopLeftRound = false;
                        (Controls[i] as ucMenuItem).TopRightRound = false;
                        (Controls[i] as ucMenuItem).BottomLeftRound = false;
                        (Controls[i] as ucMenuItem).BottomRightRound = false;
                        (Controls[i] as ucMenuItem).Border = true;

                        lastItemVisible = i;
                    }
                }
                // With only MenuSettingItem visible, both indices are 0, so that item gets all
                // four corners rounded, loses its border, and Height becomes 75. With nothing
                // visible, the height is left unchanged.
                if (MenuItemCount > 0)
                {
                    (Controls[firstVisibleItem] as ucMenuItem).TopLeftRound = true;
                    (Controls[firstVisibleItem] as ucMenuItem).TopRightRound = true;
                    (Controls[firstVisibleItem] as ucMenuItem).Round = true;


                    (Controls[lastItemVisible] as ucMenuItem).BottomLeftRound = true;
                    (Controls[lastItemVisible] as ucMenuItem).BottomRightRound = true;
                    (Controls[lastItemVisible] as ucMenuItem).Round = true;
                    (Controls[lastItemVisible] as ucMenuItem).Border = false;
                    Height = originalTop;
                }
                ResumeLayout(false);

            }, delegate() { });
        }

        /// <summary>
        /// Number of items that the last InitializeMenu run counted as visible.
        /// </summary>
        public int MenuItemCount { get; set; }

        public static ShowHartFormsEventHandler ShowHartForms = null;

        private void OnSettingBTNClick(object sender, EventArgs e)
        {

            // Passes whatever TemperatureChannel currently holds, and plays the error sound when
            // ShowSettingForm returns false.
            if (!Base.Channels.ChannelSettingFormsMannager.ShowSettingForm(TemperatureChannel))
                Core.Sound.Error();
        }

    }
}

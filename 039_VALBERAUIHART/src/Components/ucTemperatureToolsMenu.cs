/*
 * Builds a vertical menu with one Setup item that opens the settings form for TemperatureChannel.
 * The constructor wires the item's click and images, then calls InitializeMenu. That method stacks
 * every visible child from top to bottom, counts them into MenuItemCount, rounds the outer corners
 * of the stack and shrinks the menu height to fit. A settings form that fails to open plays the
 * error sound.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.UI.Base;
using System;


using System.Drawing;
using System.Windows.Forms;
using VALBERA.Resources;
using SelreFen.OS;
using VALBERA.UI.Base.Channels;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.HART.Components
{
    public partial class ucTemperatureToolsMenu : VALBERA.UI.Components.ucMenu
    {
        private BaseChannel _TemperatureChannel;
        /// <summary>
        /// This is the channel passed to the settings form on a Setup click, so it should be
        /// assigned before the item is clicked.
        /// </summary>
        public BaseChannel TemperatureChannel
        {
            get { return _TemperatureChannel; }
            set { _TemperatureChannel = value; }
        }


        #region 构造函数
        public ucTemperatureToolsMenu()
        {
            InitializeComponent();
            this.SuspendLayout();

            
            this.MenuSettingItem.ClickedHandler += new EventHandler(OnSettingBTNClick);
            this.MenuSettingItem.Image = ImagesManager.Menu.Settings;
            this.MenuSettingItem.ActiveImage = ImagesManager.Menu.Settings;
            this.MenuSettingItem.DownBorder = true;

            this.MenuSettingItem.Visible = true;

            this.IsMenuItemsFixed = true;
            this.InitializeMenu();
            this.ResumeLayout(false);
        }
        #endregion

        #region 公开函数

        public void InitializeMenu()
        {
            UIHelper.UIThread(this, () =>
            {
                this.SuspendLayout();
                int _top = 0;
                MenuItemCount = 0;
                int _firstControlIndex = -1;
                int _endControlIndex = 0;
                // Walks Controls from the highest index down, so the last child added sits on top;
                // each visible child is placed at the previous one's Bottom and has its rounding
                // reset.
                for (int index = this.Controls.Count - 1; index >= 0; index--)
                {
                    // Each child must be both a ucBaseControl and a ucMenuItem, because both casts
                    // are used without checks.
                    if ((this.Controls[index] as ucBaseControl).VisibleReal)
                    {
                        if (_firstControlIndex == -1)
                        {
                            _firstControlIndex = index;
                        }
                        MenuItemCount++;
                        this.Controls[index].Top = _top;
                        _top = this.Controls[index].Bottom;

                        (this.Controls[index] as ucMenuItem).Round = false;
                        (this.Controls[index] as ucMenuItem).TopLeftRound = false;
                        (this.Controls[index] as ucMenuItem).TopRightRound = false;
                        (this.Controls[index] as ucMenuItem).BottomLeftRound = false;
                        (this.Controls[index] as ucMenuItem).BottomRightRound = false;
                        (this.Controls[index] as ucMenuItem).Border = true;

                        _endControlIndex = index;
                    }
                }
                // The first visible child met (highest index) rounds its top corners, and the last
                // one (lowest index) rounds its bottom corners and drops its border; with one item
                // both are the same control. With none visible, the height is left unchanged.
                if (MenuItemCount > 0)
                {
                    (this.Controls[_firstControlIndex] as ucMenuItem).TopLeftRound = true;
                    (this.Controls[_firstControlIndex] as ucMenuItem).TopRightRound = true;
                    (this.Controls[_firstControlIndex] as ucMenuItem).Round = true;

                    (this.Controls[_endControlIndex] as ucMenuItem).BottomLeftRound = true;
                    (this.Controls[_endControlIndex] as ucMenuItem).BottomRightRound = true;
                    (this.Controls[_endControlIndex] as ucMenuItem).Round = true;
                    (this.Controls[_endControlIndex] as ucMenuItem).Border = false;

                    // Height becomes the Bottom of the lowest item, e.g. 75 for the single Setup
                    // item at its design size.
                    this.Height = _top;
                }
                this.ResumeLayout(false);
            }, () => { });
        }
        #endregion

        private int _buttonCount = 0;
        public int MenuItemCount
        {
            get { return _buttonCount; }
            set { _buttonCount = value; }
        }


        private void OnSettingBTNClick(object sender, EventArgs e)
        {
            if (!ChannelSettingFormsMannager.ShowSettingForm(TemperatureChannel))
                VALBERA.Core.Sound.Error();
        }

        public static ShowHartFormsEventHandler ShowHartForms = null;
    }
}

/*
 * Builds the pop-up menu for the airtightness measure page from three items: Setup, module
 * information and wire help. Each item acts on the current channel of the ucAirTightnessMeasure
 * held in Measure. Measure must be set before InitializeMenu runs or an item is tapped, because
 * every one of these paths reads Measure.CurrentChannel. InitializeMenu hides every item and shows
 * again only those that fit the channel. It then stacks the visible items from the top, rounds the
 * outer corners of the first and last, and shrinks the menu's height to fit them.
 */
using System;
using System.Windows.Forms;

using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.Pressure;
using static VALBERA.Module.Pressure.ExternalModules;
using VALBERA.UI.Components;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Base.ModuleInformation;
using VALBERA.UI.WireHelper;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.OS;

namespace VALBERA.App.AirtightnessTest.UI
{
    /// <summary>
    /// 功能选择界面-菜单
    /// </summary>
    public partial class ucChannelMenu : ucMenu
    {
        /// <summary>
        /// 气密测试菜单
        /// </summary>
        public ucChannelMenu()
        {
            InitializeComponent();

            this.SuspendLayout();

            MenuSettingItem.ClickedHandler += new EventHandler(OnSettingBTNClick);
            MenuSettingItem.Image = ImagesManager.Menu.Settings;
            MenuSettingItem.ActiveImage = ImagesManager.Menu.Settings;

            MenuModuleInformation.ClickedHandler += new System.EventHandler(this.OnInfoClick);
            MenuModuleInformation.Image = ImagesManager.Menu.menuModuleInformation;
            MenuModuleInformation.ActiveImage = ImagesManager.Menu.menuModuleInformation;

            this.MenuWireHelper.Image = ImagesManager.Menu.WireHelp;
            this.MenuWireHelper.ActiveImage = ImagesManager.Menu.WireHelp;

            // Each child is cast to ucMenuItem. All three children added by InitializeComponent
            // are menu items; a child of any other type would make the cast yield null and throw
            // here.
            foreach (var item in this.Controls)
                (item as ucMenuItem).DownBorder = true;

            this.ResumeLayout(false);
        }

        private void OnInfoClick(object sender, EventArgs e)
        {
            // Module information is shown only for exit and wall adapter modules; for any other
            // module type a tap does nothing. The channel is read as a PressureModule for its
            // serial number and software version.
            if (this.Measure.CurrentChannel.ModuleType == ModuleType.ExitAdapter || this.Measure.CurrentChannel.ModuleType == ModuleType.WallAdapter)
            {
                // The using block disposes the dialog once ShowDialog returns.
                using (ModuleInformationForm ModuleInfo = new ModuleInformationForm(this.Measure.CurrentChannel as PressureModule,
                    (this.Measure.CurrentChannel as PressureModule).SN, (this.Measure.CurrentChannel as PressureModule).SWVersion.ToString()))
                {
                    if (ModuleInfo.ShowDialog() == DialogResult.OK)
                    {

                    }
                }
            }
        }

        private void OnSettingBTNClick(object sender, EventArgs e)
        {
            // ShowSettingForm returns false when it shows no settings form for this channel, and
            // the user then hears the error sound.
            if (!ChannelSettingFormsMannager.ShowSettingForm(this.Measure.CurrentChannel))
                Sound.Error();
        }

        private void OnWireHelperTapped(object sender, EventArgs e)
        {
            // Only pressure and external pressure channels open a help group, both at index 0. Any
            // other function type falls through and nothing happens.
            switch (this.Measure.CurrentChannel.FunctionType)
            {
                case VALBERA.Module.Base.FunctionType.PRESSURE:
                    HelperNew.show(HelperGroupType.PressureChannel, 0);
                    break;
                case VALBERA.Module.Base.FunctionType.EXTPRESSURE:
                    HelperNew.show(HelperGroupType.ExPressureModule, 0);
                    break;
            }
        }

        public ucAirTightnessMeasure Measure
        {
            get
            {
                return _measure;
            }
            set
            {
                _measure = value;
            }
        }

        /// <summary>
        /// 菜单显示项总数
        /// </summary>
        public int MenuItemCount
        {
            get
            {
                return _menuItemCount;
            }
            set
            {
                _menuItemCount = value;
            }
        }
        /// <summary>
        /// 初始化菜单
        /// </summary>
        public void InitializeMenu()
        {
            UIHelper.UIThread(this, () =>
            {
                this.SuspendLayout();

                // Every item is hidden first, so an item that was shown for the previous channel
                // does not stay on screen.
                foreach (var item in this.Controls)
                    (item as ucBaseControl).Visible = false;

                // Setup is shown for four function types: external pressure, pressure, gas and
                // heater.
                if (Measure.CurrentChannel.FunctionType == FunctionType.EXTPRESSURE || Measure.CurrentChannel.FunctionType == FunctionType.PRESSURE
                    || Measure.CurrentChannel.FunctionType == FunctionType.GAS || Measure.CurrentChannel.FunctionType == FunctionType.HEATER)
                    MenuSettingItem.Visible = true;

                // Module information is shown only when the current channel is one of the two
                // external pressure entities.
                if (this.Measure.CurrentChannel == Entity.ExtPA || this.Measure.CurrentChannel == Entity.ExtPB)
                {
                    this.MenuModuleInformation.Visible = true;
                    this.MenuWireHelper.Visible = false;
                }

                if (Measure.CurrentChannel.ZeroEnable)
                    Measure.btnZero.Visible = true;
                else
                    Measure.btnZero.Visible = false;

                int Tmp = 0;
                MenuItemCount = 0;
                int TopControl = -1;
                int BottomControl = 0;

                // The loop runs from the last child to the first. Children were added in the order
                // wire help, module information, setup, so setup ends up at the top. Tmp holds the
                // Top for the next visible item. Example with setup and module information
                // visible, each 75 high: setup gets Top 0 and Bottom 75, module information gets
                // Top 75 and Bottom 150, and the menu ends 150 high. TopControl keeps the first
                // visible index found and BottomControl the last.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    if ((this.Controls[i] as ucBaseControl).VisibleReal)
                    {
                        if (TopControl == -1)
                            TopControl = i;

                        MenuItemCount++;
                        this.Controls[i].Top = Tmp;
                        Tmp = this.Controls[i].Bottom;
                        (this.Controls[i] as ucMenuItem).Round = false;
                        (this.Controls[i] as ucMenuItem).TopLeftRound = false;
                        (this.Controls[i] as ucMenuItem).TopRightRound = false;
                        (this.Controls[i] as ucMenuItem).BottomLeftRound = false;
                        (this.Controls[i] as ucMenuItem).BottomRightRound = false;
                        (this.Controls[i] as ucMenuItem).Border = true;
                        BottomControl = i;
                    }
                }

                // With no visible items, the corners and the height are left as they were. With
                // one visible item, it gets both top and bottom rounding. The bottom item has its
                // border turned off.
                if (MenuItemCount > 0)
                {
                    (this.Controls[TopControl] as ucMenuItem).TopLeftRound = true;
                    (this.Controls[TopControl] as ucMenuItem).TopRightRound = true;
                    (this.Controls[TopControl] as ucMenuItem).Round = true;

                    (this.Controls[BottomControl] as ucMenuItem).BottomLeftRound = true;
                    (this.Controls[BottomControl] as ucMenuItem).BottomRightRound = true;
                    (this.Controls[BottomControl] as ucMenuItem).Round = true;
                    (this.Controls[BottomControl] as ucMenuItem).Border = false;
                    this.Height = Tmp;
                }

                this.ResumeLayout(false);

            }, () =>
            {
            });

        }
        private ucAirTightnessMeasure _measure;
        private int _menuItemCount;
    }
}

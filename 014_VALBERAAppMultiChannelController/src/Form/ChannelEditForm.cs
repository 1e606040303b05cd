/*
 * Lets the user pick which channels to use, one check button per channel, spread over four flip
 * pages (measurement, source, other modules, temperature) that four radio buttons at the bottom
 * switch between. The constructor copies the caller's channel list, builds the pages, fills them
 * with LoadChannels, and subscribes to status changes of eight external pressure modules. Each tap
 * on a channel button goes through ChangeChannelsList, which adds or removes the channel in the
 * matching public list and unchecks buttons that may not stay selected together. When a pressure
 * module's status changes, the four public lists are cleared and every page is rebuilt on the UI
 * thread.
 */
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using System.Collections.Generic;
using System;
using System.Windows.Forms;
using SelreFen.OS;
using VALBERA.App.MultiChannelController.View;
using TitleBarStyle = VALBERA.UI.Components.TitleBarStyle;

namespace VALBERA.App.MultiChannelController.Form
{
    /// <summary>
    /// Full-screen 480×800 selection form. The four public channel lists are its result and hold
    /// what is currently checked on each page.
    /// </summary>
    public class ChannelEditForm : ucForm
    {
        #region 字段

        /// <summary>
        /// Created in InitializeComponent. The constructor configures it afterwards, so
        /// InitializeComponent must run first.
        /// </summary>
        private ucTitleBar ucTitleBar1;
        /// <summary>
        /// The four pages share one rectangle at (0,120) of size 480×620, and Bottom_Tappad keeps
        /// exactly one of them visible.
        /// </summary>
        private ucFlipTabPage _MeasurePage = null;

        private ucFlipTabPage _SourcePage = null;

        private ucFlipTabPage _ExtPage = null;

        private ucFlipTabPage _TemperaturePage = null;


        /// <summary>
        /// Bottom tab buttons. Their Tapped handlers map to page indexes 1 to 4 in Bottom_Tappad.
        /// </summary>
        private ucRadioButton _btMeasure = null;

        private ucRadioButton _btSource = null;

        private ucRadioButton _btExt = null;

        private ucRadioButton _btTemperature = null;

        /// <summary>
        /// Copy of the list passed to the constructor. Taps never change it, so every LoadChannels
        /// derives its initial check states from it.
        /// </summary>
        private List<BaseChannel> _channelList = new List<BaseChannel>();
        private List<ModuleType> usedModules = new List<ModuleType>();

        /// <summary>
        /// Filled by LoadChannels from the initial selection and then kept up to date by
        /// ChangeChannelsList. LoadChannels only appends to it, so it must be cleared before a
        /// rebuild.
        /// </summary>
        public List<BaseChannel> MeasureChannels = new List<BaseChannel>();

        public List<BaseChannel> SourceChannels = new List<BaseChannel>();

        public List<BaseChannel> ExtChannel = new List<BaseChannel>();

        public List<BaseChannel> TemperatureChannels = new List<BaseChannel>();

        /// <summary>
        /// Every channel shown on the pages, rebuilt from scratch on each LoadChannels.
        /// </summary>
        private List<BaseChannel> allChannels = new List<BaseChannel>();

        private System.ComponentModel.IContainer components = null;

        #endregion
        /// <summary>
        /// Order matters here. InitView creates the pages before LoadChannels fills them, and
        /// events are registered last so that a status change cannot reload pages that do not exist
        /// yet.
        /// </summary>
        public ChannelEditForm(List<BaseChannel> channels)
        {
            InitializeComponent();

            ucTitleBar1.LocalizableTitleKeyword = "LeakTest_ModuleType";
            ucTitleBar1.IsShowHome = true; 
            // Back hands the checked channels on: the configuration screen takes them on OK.
            ucTitleBar1.LeftButton.DialogResult = DialogResult.OK;
            // The entries are copied into a private list, so later changes to the caller's list do
            // not affect this form.
            _channelList.AddRange(channels);
            InitView();
            LoadChannels();
            RegisterPEvent(true);
        }

        #region 方法

        private void InitView()
        {
            this.Controls.Add(ucTitleBar1);

            _btMeasure = new ucRadioButton();
            _btMeasure.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular);
            // The four tab buttons sit side by side at y 740 and are 120 wide each, filling the
            // 480-wide bottom strip down to 800. The screen order is Measure at 0, Source at 120,
            // Temperature at 240 and Other at 360.
            _btMeasure.Location = new System.Drawing.Point(0, 740);
            _btMeasure.Name = "_btMeasure";
            _btMeasure.Size = new System.Drawing.Size(120, 60);
            _btMeasure.TabIndex = 0;
            _btMeasure.Text = StringsManager.GetString("Measure");
            _btMeasure.Checked = true;
            _btMeasure.Tapped += new System.EventHandler(btMeasure_Tapped);
            this.Controls.Add(_btMeasure);

            _btSource = new ucRadioButton();
            _btSource.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular);
            _btSource.Location = new System.Drawing.Point(120, 740);
            _btSource.Name = "_btSource";
            _btSource.Size = new System.Drawing.Size(120, 60);
            _btSource.TabIndex = 1;
            _btSource.Text = StringsManager.GetString("Source");
            _btSource.Checked = false;
            _btSource.Tapped += new System.EventHandler(btSource_Tapped);
            this.Controls.Add(_btSource);

            _btExt = new ucRadioButton();
            _btExt.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular);
            _btExt.Location = new System.Drawing.Point(360, 740);
            _btExt.Name = "_btExt";
            _btExt.Size = new System.Drawing.Size(120, 60);
            _btExt.TabIndex = 0;
            _btExt.Text = StringsManager.GetString("Multi_Other");
            _btExt.Checked = false;
            _btExt.Tapped += new System.EventHandler(btExt_Tapped);
            this.Controls.Add(_btExt);

            _btTemperature = new ucRadioButton();
            _btTemperature.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular);
            _btTemperature.Location = new System.Drawing.Point(240, 740);
            _btTemperature.Name = "_btClock";
            _btTemperature.Size = new System.Drawing.Size(120, 60);
            _btTemperature.TabIndex = 0;
            _btTemperature.Text = StringsManager.GetString("Temperature");
            _btTemperature.Checked = false;
            _btTemperature.Tapped += new System.EventHandler(btClock_Tapped);
            this.Controls.Add(_btTemperature);


            // Each page spans y 120 to 740, between the title area and the tab strip. Only the
            // measurement page starts visible, matching _btMeasure being checked.
            _MeasurePage = new ucFlipTabPage();
            _MeasurePage.Parent = this;
            _MeasurePage.Location = new System.Drawing.Point(0, 120);
            _MeasurePage.Size = new System.Drawing.Size(480, 620);
            _MeasurePage.Visible = true;

            _SourcePage = new ucFlipTabPage();
            _SourcePage.Parent = this;
            _SourcePage.Location = new System.Drawing.Point(0, 120);
            _SourcePage.Size = new System.Drawing.Size(480, 620);
            _SourcePage.Visible = false;

            _ExtPage = new ucFlipTabPage();
            _ExtPage.Parent = this;
            _ExtPage.Location = new System.Drawing.Point(0, 120);
            _ExtPage.Size = new System.Drawing.Size(480, 620);
            _ExtPage.Visible = false;

            _TemperaturePage = new ucFlipTabPage();
            _TemperaturePage.Parent = this;
            _TemperaturePage.Location = new System.Drawing.Point(0, 120);
            _TemperaturePage.Size = new System.Drawing.Size(480, 620);
            _TemperaturePage.Visible = false;
        }

        /// <summary>
        /// Rebuilds all four pages: it removes their buttons, then adds one check button per
        /// channel from the channel manager plus the constructor's list.
        /// </summary>
        private void LoadChannels()
        {
            // Clearing first keeps a rebuild from stacking new buttons on top of old ones.
            _MeasurePage.Controls.Clear();
            _SourcePage.Controls.Clear();
            _ExtPage.Controls.Clear();
            _TemperaturePage.Controls.Clear();

            ucCheckButton btn = null;
            int i = 0;
            int s = 0;
            int ex = 0;
            int t = 0;
            int buttonCount = 0;

            allChannels.Clear();
            // Starts from the channel manager's current list, so channels that appear or disappear
            // after a module status change show up here.
            allChannels.AddRange(ChannelManager.Entity.GetChannelList(-2));

            //添加菜单列表中没有的的通道
            foreach (var channel in _channelList)
            {
                // A channel from the caller's list that the manager does not return is still
                // shown. The List.Contains test stops one that is already present from being added
                // twice.
                if (!allChannels.Contains(channel))
                {
                    allChannels.Add(channel);
                }
            }
            // A null entry gets no button. A channel whose ModuleType matches no case below gets a
            // button that is never placed on any page.
            foreach (var channel in allChannels)
            {
                if (channel != null)
                {
                    //通道按钮
                    btn = new ucCheckButton();
                    btn.ActiveImage = channel.ActiveImage;
                    btn.Image = channel.ActiveImage;
                    btn.TextImageRelationStyle = TextImageRelationStyle.Vertical;
                    btn.Text = channel.Name;
                    btn.Tapped += btn_Tapped;
                    btn.Size = new System.Drawing.Size(232, 100);
                    btn.Tag = channel;

                    switch (channel.ModuleType)
                    {
                        case ModuleType.PT:
                        case ModuleType.PRTD:
                            // Two-column grid with a separate counter per page. Example: the
                            // fourth measurement button has i = 3, so x = 242 (odd index, right
                            // column) and y = (3/2)·(100+5)+5 = 110, the second row.
                            btn.Location = new System.Drawing.Point(i % 2 == 0 ? 5 : 242, (i / 2) * (btn.Height + 5) + 5);
                            i++;
                            _MeasurePage.Controls.Add(btn);
                            // The match is by FunctionType, not by the same object. Every shown
                            // channel whose FunctionType occurs in the caller's list starts
                            // selected, even if several share it.
                            if (_channelList.Exists(x => x.FunctionType == channel.FunctionType)) MeasureChannels.Add(channel);
                            break;

                        case ModuleType.PTEMP:
                            btn.Location = new System.Drawing.Point(t % 2 == 0 ? 5 : 242, (t / 2) * (btn.Height + 5) + 5);
                            t++;
                            _TemperaturePage.Controls.Add(btn);
                            if (_channelList.Exists(x => x.FunctionType == channel.FunctionType)) TemperatureChannels.Add(channel);
                            break;

                        case ModuleType.Heart:
                        case ModuleType.PCounter:
                        case ModuleType.Counter:
                        case ModuleType.Valve:
                        case ModuleType.Relay:
                        case ModuleType.Switch:
                        case ModuleType.Encoder:
                        case ModuleType.Brake:
                        case ModuleType.Sensor:
                            btn.Location = new System.Drawing.Point(ex % 2 == 0 ? 5 : 242, (ex / 2) * (btn.Height + 5) + 5);
                            ex++;
                            _ExtPage.Controls.Add(btn);
                            if (_channelList.Exists(x => x.FunctionType == channel.FunctionType)) ExtChannel.Add(channel);
                            break;

                        case ModuleType.Source:
                            btn.Location = new System.Drawing.Point(s % 2 == 0 ? 5 : 242, (s / 2) * (btn.Height + 5) + 5);
                            s++;
                            _SourcePage.Controls.Add(btn);
                            if (_channelList.Exists(x => x.FunctionType == channel.FunctionType)) SourceChannels.Add(channel);
                            break;
                    }
                    buttonCount++;
                    // The check state uses the same FunctionType test as the list entries above,
                    // so the buttons and the public lists start out in agreement.
                    if (_channelList.Exists(x => x.FunctionType == channel.FunctionType))
                    {
                        btn.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// 注册压力模块状态改变事件
        /// </summary>
        private void RegisterPEvent(bool Initial)
        {
            //检测到压力通道模组操作消息
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            // Handlers are always removed before they are added. Calling this with true more than
            // once leaves exactly one subscription per module, and calling it with false only
            // unsubscribes.
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.OnModuleStatusChanged -= ExtP_OnModuleStatusChanged;

            //检测到压力通道模组操作消息
            if (Initial)
            {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.OnModuleStatusChanged += ExtP_OnModuleStatusChanged;
            }
        }

        /// <summary>
        /// 压力模块状态改变回调
        /// </summary>
        private void ExtP_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            // The first delegate runs the rebuild. The lists are cleared before LoadChannels
            // because LoadChannels only appends, so skipping the clear would duplicate entries.
            // The second delegate unregisters all eight module handlers. Any taps made before the
            // rebuild are lost, because checks are restored from the constructor's list.
            UIHelper.UIThread(this,
                () =>
                {
                    TemperatureChannels.Clear();
                    SourceChannels.Clear();
                    ExtChannel.Clear();
                    MeasureChannels.Clear();

                    LoadChannels();
                },
                () =>
                {
                    //取消注册压力模块状态改变事件
                    RegisterPEvent(false);
                }
                );
        }

        /// <summary>
        /// The button's Checked state at the time of the event decides whether its tagged channel
        /// is added or removed.
        /// </summary>
        private void btn_Tapped(object sender, System.EventArgs e)
        {
            ucCheckButton btn = sender as ucCheckButton;

            if (btn != null)
            {
                if (btn.Checked)
                {
                    ChangeChannelsList(true, btn.Tag as BaseChannel);
                }
                else
                {
                    ChangeChannelsList(false, btn.Tag as BaseChannel);
                }
            }
        }

        /// <summary>
        /// Updates the public list for the channel's page. On an add, it first unchecks and removes
        /// any selection that conflicts with the new one. On a remove, it only drops the channel.
        /// </summary>
        private void ChangeChannelsList(bool isAdd, BaseChannel channel)
        {
            switch (channel.ModuleType)
            {
                case ModuleType.PT:
                case ModuleType.PRTD:
                    if (!isAdd)
                    {
                        MeasureChannels.Remove(channel);
                    }
                    else
                    {
                        // Measurement page rule: within one ModuleType, only one FunctionType
                        // stays checked. The first checked button of the same ModuleType with a
                        // different FunctionType is unchecked, and the loop stops there. Example:
                        // PT with function A checked, tap PT with function B, and A is cleared.
                        foreach (object item in _MeasurePage.Controls)
                        {
                            ucCheckButton btn = item as ucCheckButton;
                            if (btn != null)
                            {
                                if (channel.ModuleType == (btn.Tag as BaseChannel).ModuleType && btn.Checked == true)
                                {
                                    if ((btn.Tag as BaseChannel).FunctionType != channel.FunctionType)
                                    {
                                        btn.Checked = false;
                                        MeasureChannels.Remove(btn.Tag as BaseChannel);
                                        break;
                                    }
                                }
                            }
                        }
                        // The tapped channel is appended after the conflicting one has been
                        // removed.
                        MeasureChannels.Add(channel);
                    }
                    break;

                case ModuleType.PTEMP:
                    if (!isAdd)
                    {
                        TemperatureChannels.Remove(channel);
                    }
                    else
                    { 
                        // Temperature page rules depend on the tapped channel's FunctionType. The
                        // loop does not break, so every conflicting button is cleared.
                        foreach (object item in _TemperaturePage.Controls)
                        {
                            ucCheckButton btn = item as ucCheckButton;
                            switch (channel.FunctionType)
                            {
                                // PvT and PvT_PLUS exclude each other. Tapping PvT unchecks any
                                // checked PvT_PLUS button.
                                case FunctionType.PvT:
                                    if (btn != null)
                                    {
                                        if (((btn.Tag as BaseChannel).FunctionType == FunctionType.PvT
                                            || (btn.Tag as BaseChannel).FunctionType == FunctionType.PvT_PLUS) && btn.Checked == true)
                                        {
                                            if ((btn.Tag as BaseChannel).FunctionType != channel.FunctionType)
                                            {
                                                btn.Checked = false;
                                                TemperatureChannels.Remove(btn.Tag as BaseChannel);
                                            }
                                        }
                                    }
                                    
                                    break;

                                // PvT_PLUS stands alone. Every button whose FunctionType is not
                                // PvT_PLUS is unchecked and its channel removed, whether or not it
                                // was checked.
                                case FunctionType.PvT_PLUS:
                                    if ((btn.Tag as BaseChannel).FunctionType != FunctionType.PvT_PLUS)
                                    {
                                        btn.Checked = false;
                                        TemperatureChannels.Remove(btn.Tag as BaseChannel);
                                    }
                                    break;

                                // PvTemp and PvTemp_PLUS exclude each other in the same way that
                                // PvT and PvT_PLUS do.
                                case FunctionType.PvTemp:
                                case FunctionType.PvTemp_PLUS:
                                    if (btn != null)
                                    {
                                        if (((btn.Tag as BaseChannel).FunctionType == FunctionType.PvTemp
                                            || (btn.Tag as BaseChannel).FunctionType == FunctionType.PvTemp_PLUS) && btn.Checked == true)
                                        {
                                            if ((btn.Tag as BaseChannel).FunctionType != channel.FunctionType)
                                            {
                                                btn.Checked = false;
                                                TemperatureChannels.Remove(btn.Tag as BaseChannel);
                                            }
                                        }
                                    }

                                    // Selecting either PvTemp variant also drops a PvT_PLUS
                                    // selection. Example: PvT_PLUS checked, tap PvTemp, and
                                    // PvT_PLUS is unchecked. A PvT selection is left alone.
                                    if ((btn.Tag as BaseChannel).FunctionType == FunctionType.PvT_PLUS)
                                    {
                                        btn.Checked = false;
                                        TemperatureChannels.Remove(btn.Tag as BaseChannel);
                                    }

                                    break;
                            }                     
                        }
                        // Any other temperature FunctionType unchecks nothing and is simply added.
                        TemperatureChannels.Add(channel);
                    }
                    break;

                case ModuleType.Heart:
                case ModuleType.PCounter:
                case ModuleType.Counter:
                case ModuleType.Valve:
                case ModuleType.Relay:
                case ModuleType.Switch:
                case ModuleType.Encoder:
                case ModuleType.Brake:
                case ModuleType.Sensor:
                    if (!isAdd)
                    {
                        ExtChannel.Remove(channel);
                    }
                    else
                    {
                        // The Other page uses the same rule as the measurement page: one
                        // FunctionType per ModuleType, and only the first conflict found is
                        // cleared.
                        foreach (object item in _ExtPage.Controls)
                        {
                            ucCheckButton btn = item as ucCheckButton;
                            if (btn != null)
                            {
                                if (channel.ModuleType == (btn.Tag as BaseChannel).ModuleType && btn.Checked == true)
                                {
                                    if ((btn.Tag as BaseChannel).FunctionType != channel.FunctionType)
                                    {
                                        btn.Checked = false;
                                        ExtChannel.Remove(btn.Tag as BaseChannel);
                                        break;
                                    }
                                }
                            }
                        }
                        ExtChannel.Add(channel);
                    }
                    break;

                case ModuleType.Source:
                    if (!isAdd)
                    {
                        SourceChannels.Remove(channel);
                    }
                    else
                    {
                        // GV and GA stand alone among source channels. Every other checked source
                        // button is unchecked, with no early exit.
                        if (channel.FunctionType == FunctionType.GV || channel.FunctionType == FunctionType.GA)
                        {
                            foreach (object item in _SourcePage.Controls)
                            {
                                ucCheckButton btn = item as ucCheckButton;
                                if (btn != null)
                                {
                                    if (channel.ModuleType == (btn.Tag as BaseChannel).ModuleType && btn.Checked == true)
                                    {
                                        if ((btn.Tag as BaseChannel).FunctionType != channel.FunctionType)
                                        {
                                            btn.Checked = false;
                                            SourceChannels.Remove(btn.Tag as BaseChannel);
                                        }
                                    }
                                }
                            }
                        }
                        else if (channel.FunctionType == FunctionType.W_Multi && SourceChannels.Count > 0)
                        {
                            // W_Multi may join an existing selection unless the first selected
                            // source is GA or GV. In that case the first button carrying that
                            // FunctionType is unchecked and removed. If SourceChannels is empty,
                            // W_Multi falls through to the general branch below.
                            if (SourceChannels[0].FunctionType == FunctionType.GA || SourceChannels[0].FunctionType == FunctionType.GV)
                            {
                                foreach (object item in _SourcePage.Controls)
                                {
                                    ucCheckButton btn = item as ucCheckButton;
                                    if ((btn.Tag as BaseChannel).FunctionType == SourceChannels[0].FunctionType)
                                    {
                                        btn.Checked = false;
                                        SourceChannels.Remove(btn.Tag as BaseChannel);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other source function replaces every other checked source
                            // function except W_Multi, so W_Multi can pair with one other
                            // non-GA/GV source.
                            foreach (object item in _SourcePage.Controls)
                            {
                                ucCheckButton btn = item as ucCheckButton;
                                if (btn != null)
                                {
                                    if (channel.ModuleType == (btn.Tag as BaseChannel).ModuleType && btn.Checked == true)
                                    {
                                        if ((btn.Tag as BaseChannel).FunctionType != channel.FunctionType)
                                        {
                                            if ((btn.Tag as BaseChannel).FunctionType != FunctionType.W_Multi)
                                            {
                                                btn.Checked = false;
                                                SourceChannels.Remove(btn.Tag as BaseChannel);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Reached on every add path for source channels, including a W_Multi add
                        // that cleared nothing.
                        SourceChannels.Add(channel);
                    }
                    break;
            }
        }

        #endregion        

        #region Page切换

        void btMeasure_Tapped(object sender, System.EventArgs e)
        {
            Bottom_Tappad(1);
        }

        void btSource_Tapped(object sender, System.EventArgs e)
        {
            Bottom_Tappad(2);
        }

        void btExt_Tapped(object sender, System.EventArgs e)
        {
            Bottom_Tappad(3);
        }

        void btClock_Tapped(object sender, System.EventArgs e)
        {
            Bottom_Tappad(4);
        }

        /// <summary>
        /// Makes only the page for the index visible: 1 measurement, 2 source, 3 other, 4
        /// temperature. Any other index changes nothing.
        /// </summary>
        void Bottom_Tappad(int index)
        {
            switch (index)
            {
                case 1:
                    _MeasurePage.Visible = true;
                    _SourcePage.Visible = false;
                    _ExtPage.Visible = false;
                    _TemperaturePage.Visible = false;
                    break;
                case 2:
                    _MeasurePage.Visible = false;
                    _SourcePage.Visible = true;
                    _ExtPage.Visible = false;
                    _TemperaturePage.Visible = false;
                    break;
                case 3:
                    _MeasurePage.Visible = false;
                    _SourcePage.Visible = false;
                    _ExtPage.Visible = true;
                    _TemperaturePage.Visible = false;
                    break;
                case 4:
                    _MeasurePage.Visible = false;
                    _SourcePage.Visible = false;
                    _ExtPage.Visible = false;
                    _TemperaturePage.Visible = true;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Releases the components container when disposing managed resources, then lets the base
        /// form do its own cleanup.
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
        /// Builds the back-style title bar at (0,50) and sets a borderless, DPI-scaled 480×800
        /// client area with scrolling enabled. The constructor relies on ucTitleBar1 existing when
        /// this returns.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar1 = new ucTitleBar();
            this.SuspendLayout();
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = TitleBarStyle.Back;
            this.ucTitleBar1.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ucTitleBar1);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ChannelEditForm";
            this.Text = "ChannelEditForm";
            this.ResumeLayout(false);
        }
    }
}

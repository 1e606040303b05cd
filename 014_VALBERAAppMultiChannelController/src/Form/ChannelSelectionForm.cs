/*
 * Shows the given channels as buttons sorted onto four overlapping pages, and closes with
 * DialogResult OK once one is tapped or the title bar's left button is used. The caller reads
 * SelectedIndex afterwards: it holds the tapped button's position in the channel list, or -1 if
 * the form was left without choosing. Four bottom radio buttons call Bottom_Tappad, which makes
 * exactly one page visible. Buttons are disabled when their channel's module type matches a
 * channel that ChannelManager reports as current. While the form is alive it listens to status
 * changes of eight external pressure modules and rebuilds every button from a freshly fetched
 * channel list; Dispose detaches those listeners.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Module.Base;
using System.Drawing;
using SelreFen.OS;

namespace VALBERA.App.MultiChannelController.Form
{
    public class ChannelSelectionForm : VALBERA.Windows.Forms.ucForm
    {
        private const int TOTAL_ITEM_PER_PAGE = 10;

        private VALBERA.UI.Components.ucTitleBar ucTitleBar1;

        /// <summary>
        /// Backing value of SelectedIndex; the constructor sets it to -1 and only btn_Tapped
        /// changes it.
        /// </summary>
        private int _selectedIndex;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing ) {
            // The event listeners are detached before base disposal because the external module
            // objects hold delegates to this form, and a status change arriving later would
            // otherwise rebuild buttons on a disposed form.
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            //解注册外部模块状态事件监听
            RegisterPEvent( false );
            base.Dispose( disposing );
        }

       

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.ucTitleBar1 = new ucTitleBar();
            this.SuspendLayout();
            this.ucTitleBar1.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar1.Name = "ucTitleBar1";
            this.ucTitleBar1.Style = TitleBarStyle.Normal;
            this.ucTitleBar1.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.Controls.Add(this.ucTitleBar1);
            base.AutoScroll = true;
            base.ClientSize = new System.Drawing.Size(480, 800);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "ChannelSelectionForm";
            this.Text = "ChannelSelectionForm";
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// All four pages share the same bounds, from y 120 down to the radio strip at y 740.
        /// Bottom_Tappad keeps exactly one of them visible.
        /// </summary>
        private ucFlipTabPage _firstPage = null;
        private ucFlipTabPage _secondPage = null;
        private ucFlipTabPage _ExtPage = null;
        private ucFlipTabPage _clockPage = null;

        /// <summary>
        /// Each of the four radio buttons is 120 pixels wide, so together they span the full
        /// 480-pixel client width. Button order matches page order 1 to 4 in Bottom_Tappad.
        /// </summary>
        private ucRadioButton _btMeasure = null;
        private ucRadioButton _btSource = null;
        private ucRadioButton _btExt = null;
        private ucRadioButton _btClock = null;

        /// <summary>
        /// Button tags index into this list. It starts as the caller's list, but a module status
        /// change replaces it with the list from ChannelManager.GetChannelList(-2), after which
        /// tags refer to that list.
        /// </summary>
        private List<VALBERA.Module.BaseChannels.BaseChannel> _channelList = new List<VALBERA.Module.BaseChannels.BaseChannel>();
        
        /// <summary>
        /// Holds the module types of the channels ChannelManager lists as current, not of unused
        /// channels. It is filled once in the constructor and not refreshed when LoadChannels
        /// reruns, so the set of disabled types stays as it was at construction.
        /// </summary>
        private List<ModuleType> unusedModules = new List<ModuleType>();

        /// <summary>
        /// The order matters. The title bar must exist before its tap handler is hooked,
        /// unusedModules must be filled before LoadChannels reads it, and InitView must create the
        /// pages before LoadChannels adds buttons to them.
        /// </summary>
        public ChannelSelectionForm( List<VALBERA.Module.BaseChannels.BaseChannel> channelList ) {
            InitializeComponent();
            // -1 is what the caller sees if the form is closed through the title bar's left button
            // instead of a channel button.
            SelectedIndex = -1;
            ucTitleBar1.LocalizableTitleKeyword = "LeakTest_ModuleType";
            ucTitleBar1.LeftButton.Tapped += new EventHandler( LeftButton_Tapped );
            _channelList = channelList;
            List<VALBERA.Module.BaseChannels.BaseChannel> channelsInUse = VALBERA.UI.Base.ChannelManager.Entity.CurrentChannels;
            foreach( VALBERA.Module.BaseChannels.BaseChannel channel in channelsInUse ) {
                unusedModules.Add( channel.ModuleType );
            }
            InitView();
            LoadChannels();
            //注册外部模块状态事件监听
            RegisterPEvent( true );
        }

        /// <summary>
        /// Builds the bottom radio strip and the four pages at fixed pixel positions for the
        /// 480x800 client area; this is separate from InitializeComponent.
        /// </summary>
        private void InitView() {
            this.Controls.Add(this.ucTitleBar1);
            this._btMeasure=new ucRadioButton();
            this._btMeasure.Font = new Font("宋体", 18F, FontStyle.Regular);
            this._btMeasure.Location = new System.Drawing.Point(0, 740);
            this._btMeasure.Name = "_btMeasure";
            this._btMeasure.Size = new System.Drawing.Size(120, 60);
            this._btMeasure.TabIndex = 0;
            this._btMeasure.Text = VALBERA.Resources.StringsManager.GetString("Measure");
            // Measure starts checked to match _firstPage, the only page created visible.
            this._btMeasure.Checked = true;
            this._btMeasure.Tapped += new EventHandler(btMeasure_Tapped);
            this.Controls.Add(this._btMeasure);

            _btSource = new ucRadioButton();
            this._btSource.Font = new Font("宋体", 18F, FontStyle.Regular);
            this._btSource.Location = new System.Drawing.Point(120, 740);
            this._btSource.Name = "_btSource";
            this._btSource.Size = new System.Drawing.Size(120, 60);
            this._btSource.TabIndex = 1;
            this._btSource.Text = VALBERA.Resources.StringsManager.GetString("Source");
            this._btSource.Checked = false;
            this._btSource.Tapped += new EventHandler(btSource_Tapped);
            this.Controls.Add(this._btSource);

            this._btExt = new ucRadioButton();
            this._btExt.Font = new Font("宋体", 18F, FontStyle.Regular);
            this._btExt.Location = new System.Drawing.Point(240, 740);
            this._btExt.Name = "_btExt";
            this._btExt.Size = new System.Drawing.Size(120, 60);
            this._btExt.TabIndex = 0;
            this._btExt.Text = VALBERA.Resources.StringsManager.GetString("Sensor_TCExt");
            this._btExt.Checked = false;
            this._btExt.Tapped += new EventHandler(btExt_Tapped);
            this.Controls.Add(this._btExt);

            this._btClock = new ucRadioButton();
            this._btClock.Font = new Font("宋体", 18F, FontStyle.Regular);
            this._btClock.Location = new System.Drawing.Point(360, 740);
            this._btClock.Name = "_btClock";
            this._btClock.Size = new System.Drawing.Size(120, 60);
            this._btClock.TabIndex = 0;
            this._btClock.Text = VALBERA.Resources.StringsManager.GetString("MultiChannel_Time");
            this._btClock.Checked = false;
            this._btClock.Tapped += new EventHandler(btClock_Tapped);
            this.Controls.Add(this._btClock);

            _firstPage = new ucFlipTabPage();
            _firstPage.Parent = this;
            _firstPage.Location = new System.Drawing.Point(0, 120);
            _firstPage.Size = new System.Drawing.Size(480, 620);
            _firstPage.Visible = true;

            _secondPage = new ucFlipTabPage();
            _secondPage.Parent = this;
            _secondPage.Location = new System.Drawing.Point(0, 120);
            _secondPage.Size = new System.Drawing.Size(480, 620);
            _secondPage.Visible = false;

            _ExtPage = new ucFlipTabPage();
            _ExtPage.Parent = this;
            _ExtPage.Location = new System.Drawing.Point(0, 120);
            _ExtPage.Size = new System.Drawing.Size(480, 620);
            _ExtPage.Visible = false;

            _clockPage = new ucFlipTabPage();
            _clockPage.Parent = this;
            _clockPage.Location = new System.Drawing.Point(0, 120);
            _clockPage.Size = new System.Drawing.Size(480, 620);
            _clockPage.Visible = false;

        }

        /// <summary>
        /// Rebuilds every channel button from _channelList. All four pages are cleared first, so
        /// the method can run again after a status change without leaving old buttons behind. Each
        /// page keeps its own counter so it lays out its buttons from the top-left slot.
        /// </summary>
        private void LoadChannels() {
            _firstPage.Controls.Clear();
            _secondPage.Controls.Clear();
            _ExtPage.Controls.Clear();
            _clockPage.Controls.Clear();
            ucButton ucbtn = null;
            int index = 0;
            int firstpagecount = 0;
            int secondpagecount = 0;
            int thirdpagecount = 0;
            foreach( VALBERA.Module.BaseChannels.BaseChannel channel in _channelList ) {
                if( channel != null ) {
                    ucbtn = new ucButton();
                    ucbtn.ActiveImage = channel.ActiveImage;
                    ucbtn.Image = channel.ActiveImage;
                    ucbtn.TextImageRelationStyle = TextImageRelationStyle.ImageAboveText;
                    ucbtn.Text = channel.Name;
                    ucbtn.Tapped += new EventHandler( btn_Tapped );
                    // Two columns fit the 480-pixel width: 480 / 2 - 2 * 4 = 232 pixels wide, 100
                    // high.
                    ucbtn.Size = new System.Drawing.Size( 480 / 2 - 2 * 4, 100 );
                    // The tag is the channel's position in _channelList, and it becomes
                    // SelectedIndex, which the caller looks up in the list it passed.
                    ucbtn.Tag = index;
                    switch( channel.ModuleType ) {
                        case ModuleType.HighVoltage:
                        case ModuleType.HighVoltage_TestMaster:
                        case ModuleType.HighVoltage_TestSlave:
                            // Slot n goes to the left column (x 5) when n is even and to the right
                            // column (x 242) when n is odd, in row n / 2 with a 105-pixel row
                            // pitch. For example, the fourth button (count 3) lands at x 242, y 1
                            // * 105 + 5 = 110.
                            ucbtn.Location = new System.Drawing.Point( ( firstpagecount % 2 == 0 ) ? 5 : 242, ( firstpagecount / 2 ) * ( ucbtn.Height + 5 ) + 5 );
                            firstpagecount++;
                            _firstPage.Controls.Add( ucbtn );
                            break;
                        case ModuleType.PowerMeter:
                            // Power meters are split by function: Power and ACSource sit with the
                            // high-voltage channels on the first page, and every other function
                            // goes to the second page.
                            if( channel.FunctionType == FunctionType.Power || channel.FunctionType == FunctionType.ACSource ) {
                                ucbtn.Location = new System.Drawing.Point( ( firstpagecount % 2 == 0 ) ? 5 : 242, ( firstpagecount / 2 ) * ( ucbtn.Height + 5 ) + 5 );
                                firstpagecount++;
                                _firstPage.Controls.Add( ucbtn );
                            } else {
                                ucbtn.Location = new System.Drawing.Point( ( secondpagecount % 2 == 0 ) ? 5 : 242, ( secondpagecount / 2 ) * ( ucbtn.Height + 5 ) + 5 );
                                secondpagecount++;
                                _secondPage.Controls.Add( ucbtn );
                            }
                            break;
                        // All measurement-input, external and HART variants share the third page
                        // and its counter.
                        case ModuleType.ADMeasurementInput:
                        case ModuleType.External:
                        case ModuleType.ADMeasurementInput_SourceOut:
                        case ModuleType.ADMeasurementInput_SourceIn:
                        case ModuleType.ADMeasurementInput_SourceIn_TestMaster:
                        case ModuleType.ADMeasurementInput_SourceIn_TestSlave:
                        case ModuleType.HART_TestMaster:
                        case ModuleType.HART_TestSlave:
                            ucbtn.Location = new System.Drawing.Point( ( thirdpagecount % 2 == 0 ) ? 5 : 242, ( thirdpagecount / 2 ) * ( ucbtn.Height + 5 ) + 5 );
                            thirdpagecount++;
                            _ExtPage.Controls.Add( ucbtn );
                            break;
                        // Only a clock whose function is Clock goes to the clock page, placed at
                        // the origin without a counter. A clock module with any other function
                        // joins the second page's grid.
                        case ModuleType.Clock:
                            if( channel.FunctionType == FunctionType.Clock ) {
                                ucbtn.Location = new System.Drawing.Point( 0, 0);
                                _clockPage.Controls.Add( ucbtn );
                            } else {
                                ucbtn.Location = new System.Drawing.Point( ( secondpagecount % 2 == 0 ) ? 5 : 242, ( secondpagecount / 2 ) * ( ucbtn.Height + 5 ) + 5 );
                                secondpagecount++;
                                _secondPage.Controls.Add( ucbtn );
                            }
                            break;

                    }
                    // This runs after placement, so a disabled channel still takes a grid slot and
                    // appears greyed out rather than being left off the page.
                    if( unusedModules.Contains( channel.ModuleType ) ) {
                        ucbtn.Enabled = false;
                    }
                }
                // The index advances for every entry, nulls and module types that match no case
                // included (such a channel gets a button that appears on no page), which keeps
                // later tags aligned with list order.
                index++;
            }
        }

        /// <summary>
        /// Closes with OK but does not touch SelectedIndex, so the caller tells a cancel from a
        /// choice by the -1 set in the constructor.
        /// </summary>
        private void LeftButton_Tapped( object sender, EventArgs e ) {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// The setter is private so only a tapped channel button can change the value; callers read
        /// it after the dialog returns.
        /// </summary>
        public int SelectedIndex {
            get { return _selectedIndex; }
            private set { _selectedIndex = value; }
        }

        /// <summary>
        /// Each of the eight module events is unsubscribed first, whatever the argument. Calling
        /// with true therefore leaves exactly one subscription per event even if it was already
        /// registered, and calling with false only removes. Removal works because delegates built
        /// from the same target and method compare equal, and removing an absent handler has no
        /// effect.
        /// </summary>
        private void RegisterPEvent( bool Initial ) {
            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.OnModuleStatusChanged -=
                new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );


            // Only the true path re-adds the handler, to the same eight events that were just
            // cleared.
            if( Initial ) {
                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPA.OnModuleStatusChanged +=
                    new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtPB.OnModuleStatusChanged +=
                    new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusA.OnModuleStatusChanged +=
                  new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtBusB.OnModuleStatusChanged +=
                    new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCA.OnModuleStatusChanged +=
                   new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCCB.OnModuleStatusChanged +=
                    new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOA.OnModuleStatusChanged +=
                    new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

                VALBERA.Module.Pressure.ExternalModules.Entity.ExtCOB.OnModuleStatusChanged +=
                    new OnModuleStatusChangedEventHandler( ExtP_OnModuleStatusChanged );

            }
        }

        /// <summary>
        /// The module events can be raised off the UI thread, so the rebuild is passed to
        /// UIHelper.UIThread with this form as the target control. The second delegate given to it
        /// detaches all eight listeners.
        /// </summary>
        private void ExtP_OnModuleStatusChanged( VALBERA.Module.Base.IModule sender, ModuleStatus status ) {
            UIHelper.UIThread( this, delegate() {
                // The refetched list replaces _channelList before LoadChannels runs, so the new
                // buttons' tags point into this list rather than into the one passed to the
                // constructor.
                _channelList = VALBERA.UI.Base.ChannelManager.Entity.GetChannelList( -2 );
                LoadChannels();
            }, delegate() {
                RegisterPEvent( false );
            } );

        }

        private void btn_Tapped( object sender, EventArgs e ) {

            ucButton ucbtn = sender as ucButton;
            if( ucbtn != null ) {
                // The cast cannot see another tag type, because LoadChannels sets every channel
                // button's Tag to an int index.
                this.SelectedIndex = (int)ucbtn.Tag;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void btMeasure_Tapped(object sender, EventArgs e) {

            Bottom_Tappad(1);
        }

        private void btSource_Tapped(object sender, EventArgs e) {

            Bottom_Tappad(2);
        }

        private void btExt_Tapped(object sender, EventArgs e) {

            Bottom_Tappad(3);
        }

        void btClock_Tapped(object sender, EventArgs e) {
            Bottom_Tappad(4);
        }

        /// <summary>
        /// Values 1 to 4 select the first, second, external and clock pages in that order; any
        /// other value leaves visibility unchanged. Each case sets all four pages, so exactly one
        /// stays visible whichever page was showing before.
        /// </summary>
        private void Bottom_Tappad(int index) {
            switch (index) {
                case 1:
                    this._firstPage.Visible = true;
                    this._secondPage.Visible = false;
                    this._ExtPage.Visible = false;
                    this._clockPage.Visible = false;
                    break;
                case 2:
                    this._firstPage.Visible = false;
                    this._secondPage.Visible = true;
                    this._ExtPage.Visible = false;
                    this._clockPage.Visible = false;
                    break;
                case 3:
                    this._firstPage.Visible = false;
                    this._secondPage.Visible = false;
                    this._ExtPage.Visible = true;
                    this._clockPage.Visible = false;
                    break;
                case 4:
                    this._firstPage.Visible = false;
                    this._secondPage.Visible = false;
                    this._ExtPage.Visible = false;
                    this._clockPage.Visible = true;
                    break;
            }
        }
    }
}

/*
 * Displays one measurement channel as a touch control: a large value label with its unit and item
 * text, a statistics bar, a feature icon bar, and zero, reset, menu and HART search controls. It
 * works through two layers of subscriptions. RegisterEvents listens to the module singletons for
 * events that switch the active channel and sends each one to OnChannelChanged, which assigns
 * CurrentChannel. The CurrentChannel setter then detaches from the old channel, attaches to the
 * new one through RegisterModuleEvents and replays its present state into the labels. Event-driven
 * updates are marshalled through UIHelper.UIThread, and Dispose tears down both layers.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.Resources;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricM.Channels;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.ADCurrent.Channels;
using VALBERA.Core;
using VALBERA.UI.Base;
using VALBERA.Module.Functions;
using static VALBERA.Module.Pressure.ExternalModules;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.FieldBus.HART.Device;
using SelreFen.Application.Core;
using SelreFen.OS;
using OnChannelChangedEventHandler = VALBERA.Module.ElectricM.OnChannelChangedEventHandler;
namespace VALBERA.UI.Base.Channels
{
    public partial class ucMeasure : ucUserControl
    { 
        /// <summary>
        /// Cached singleton instances of the measurement modules. RegisterEvents subscribes to
        /// their channel-switch events and hands them to the handlers when it replays the active
        /// channel.
        /// </summary>
        private Module.ElectricM.ElectricityM _electricityM = ElectricityM.Entity;
        private Temperature _temperature = Temperature.Entity;
        private ADCurrent _acm = ADCurrent.Entity;
        /// <summary>
        /// External pressure gauges A and B and the differential module. RegisterEvents passes them
        /// to the matching handlers when the current function type is one of the external pressure
        /// types.
        /// </summary>
        private PressureModule _epmA = ExternalModules.Entity.ExtPA;
        private PressureModule _epmB = ExternalModules.Entity.ExtPB;
        private DifferentialPressureModule _epmDiff = ExternalModules.Entity.ExtDiff;

        /// <summary>
        /// Popup menu opened from btnMenu. It gets this control as its Measure target and is
        /// rebuilt with InitializeMenu whenever the channel configuration changes.
        /// </summary>
        private ucMeasureMenu menu = new ucMeasureMenu();
        #region ChannelChangedEvent
        /// <summary>
        /// Raised at the end of the CurrentChannel setter. By then labels and subscriptions already
        /// reflect the new channel, so listeners can read its state.
        /// </summary>
        public delegate void ChannelChangedHandler();
        public event ChannelChangedHandler ChannelChangedEvent;
        #endregion

        #region ValueColor
        /// <summary>
        /// Images shown in the statistics bar for a switch action, chosen by whether that action
        /// left the switch opened or closed.
        /// </summary>
        private Image switchOn = ImagesManager.MainScreen.SwitchOpenAction;
        /// <summary>
        /// Default value colour, taken from the theme. The overrange, stabled and offline handlers
        /// fall back to it.
        /// </summary>
        private Color valueColor = ThemesManager.Theme.ForeColor;
        private Image switchOff = ImagesManager.MainScreen.SwitchClosedAction;
        /// <summary>
        /// Setting the colour repaints lblValue at once. Later overrange, stabled or HART handlers
        /// may override it with alarm or stabled colours.
        /// </summary>
        public Color ValueColor
        {
            get
            {
                return valueColor;
            }
            set
            {
                valueColor = value;
                lblValue.ForeColor = value;
            }
        }
        #endregion ValueColor

        #region CurrentChannel
        /// <summary>
        /// Backing field for CurrentChannel. It starts null, so the first
        /// RegisterModuleEvents(false) call from the setter skips the detach.
        /// </summary>
        private BaseChannel _currentChannel = null;
        /// <summary>
        /// Write-only shortcut that overwrites the item label. The next configuration change or
        /// channel switch replaces it with the channel's own ItemText.
        /// </summary>
        public string ChannelRangeText
        {
           set
            {
                lblItem.Text = value;
            }
        }
        public BaseChannel CurrentChannel
        {
            get
            {
                return this._currentChannel;
            }
            set
            {         
                // Detach from the previous channel before the field changes, because
                // RegisterModuleEvents works on _currentChannel. Reversing these two steps would
                // leave the old channel's handlers attached and still writing into this control.
                this.RegisterModuleEvents(false);          
                this._currentChannel = value;
                // The new value is read straight after assignment, so the setter needs a non-null
                // channel.
                this.lblItemImg.Image = CurrentChannel.ActiveImage;
                this.lblItem.Text = CurrentChannel.ItemText;
                this.lblUnit.Text = CurrentChannel.UnitName;
                this.lblValue.ForeColor = this.ValueColor;
                // Attaching also replays overrange, filter, scale, tare, configuration and value
                // state. The labels are therefore filled before the first live event arrives.
                this.RegisterModuleEvents(true);
                // Only ACM channels get the tap on the secondary statistics value, which toggles
                // the ACM target setting.
                this.RegisterSVTappedEvent(this.CurrentChannel.FunctionType == FunctionType.ACM);
                if (ChannelChangedEvent != null) { ChannelChangedEvent(); } 
            }
        }
        /// <summary>
        /// Write-only; forwards the function type to the item menu opened from the item label.
        /// </summary>
        public FunctionType CurrentSChannelType
        {
            set
            {
                this._itemMenu.CurrentSChannelType = value;
            }
        }

        /// <summary>
        /// Forwards to the item menu's ExtStatusChange, so callers can refresh it without holding
        /// the menu.
        /// </summary>
        public void RefreshChannelMenu()
        {
            this._itemMenu.ExtStatusChange();
        }
        /// <summary>
        /// Hides the item menu on the UI thread. The second delegate is empty, so nothing is
        /// detached here.
        /// </summary>
        public void HideChannelMenu()
        {
            UIHelper.UIThread(this, () => 
            {
                this._itemMenu.Hide();
            },
           () => { 
           });
        }
        /// <summary>
        /// Large switch images placed in lblValue for EMS channels instead of numeric text.
        /// </summary>
        private Image ImageSwitchOpened = ImagesManager.MainScreen.SwitchOpen;
        private Image ImageSwitchClosed = ImagesManager.MainScreen.SwitchClosed;
        /// <summary>
        /// Function-selection popup opened by tapping the item text or its icon. In DataLogger mode
        /// the index constructor sets its ChannelNo to the clamped slot index.
        /// </summary>
        private ucMeasureItemsMenu _itemMenu = new ucMeasureItemsMenu();
        #endregion

        /// <summary>
        /// Designer container; Dispose disposes it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Default constructor. It styles the controls, shows the first channel from ChannelManager
        /// and always subscribes to module channel switches, whatever the manager mode.
        /// </summary>
        public ucMeasure()
        {
            InitializeComponent();
            // Layout is suspended across the styling so the many size and font changes end in a
            // single layout pass at ResumeLayout.
            this.SuspendLayout();
             btnReset.Image = ImagesManager.General.Reset;
             ucAnimationBox.Images = ImagesManager.Animation.Searchings;
             lblItem.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
             lblValue.Font = new System.Drawing.Font("Arial", 68F, System.Drawing.FontStyle.Bold);
             lblValue.ForeColor = valueColor;
             lblUnit.Font = new System.Drawing.Font("Arial", 22F, System.Drawing.FontStyle.Bold);
             lblUnit.AutoAdjustmentFont = true;
             btnMenu.Image = ImagesManager.Menu.More;
             btnMenu.ActiveImage = ImagesManager.Menu.More_Active;
             btnZero.Image = ImagesManager.General.Zero;
             btnZero.ActiveImage = ImagesManager.General.Zero_Active;
             // btnZero's tap is wired here rather than in InitializeComponent, so each constructor
             // must add this subscription itself.
             this.btnZero.Tapped += new EventHandler(btnZero_Tapped);
             // The menu needs its Measure back-reference before InitializeMenu runs below.
             menu.Measure = this;
             // Requires CurrentChannels to hold at least one entry. The assignment attaches to
             // that channel's events through the setter.
             CurrentChannel = ChannelManager.Entity.CurrentChannels[0];
             menu.InitializeMenu();
             // Subscribing also replays the active channel of the module that matches
             // CurrentChannel's function type. That replay may immediately replace channel 0
             // through OnChannelChanged.
             RegisterEvents(true);
             this.ResumeLayout(false);
        }
        /// <summary>
        /// Handles taps on the secondary statistics value; it is attached only for ACM channels. It
        /// builds a fresh ACMConfig from the current PV setting and ACM type. For the three-wire DD
        /// type the PV target flips, e.g. _4mATarget becomes _20mATarget and back; for other types
        /// the same settings are sent unchanged.
        /// </summary>
        private void lblSVValue_Tapped(object sender, EventArgs e)
        {
            if (this.CurrentChannel.FunctionType == FunctionType.ACM)
            {
                ACMConfig acmConfig = new ACMConfig();
                acmConfig.PVSetting = (this.CurrentChannel.CurrentConfig as ACMConfig).PVSetting;
                acmConfig.ACMtype = (this.CurrentChannel.CurrentConfig as ACMConfig).ACMtype;
                if (acmConfig.ACMtype == ACMType.ThreeWireDD)
                    acmConfig.PVSetting = acmConfig.PVSetting == ACMPV._4mATarget ? ACMPV._20mATarget : ACMPV._4mATarget;
                // SetConfig returning false plays the error sound; no message is shown.
                if (!CurrentChannel.SetConfig(acmConfig)) Sound.Error();            
            }
        }

        /// <summary>
        /// Per-slot constructor whose behaviour depends on ChannelManager's mode. DataLogger gets
        /// the tall layout, item-menu binding, module subscriptions and menu setup.
        /// AnologTransmitter gets a read-only layout without module subscriptions, and any other
        /// mode gets neither.
        /// </summary>
        public ucMeasure(int index)
        {
            InitializeComponent();
            this.SuspendLayout();
            btnReset.Image = ImagesManager.General.Reset;
            ucAnimationBox.Images = ImagesManager.Animation.Searchings;
            lblItem.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            // Uses a 70-point value font here, against 68 in the default constructor.
            lblValue.Font = new System.Drawing.Font("Arial", 70F, System.Drawing.FontStyle.Bold);            
            this.lblValue.ForeColor = valueColor;
            lblUnit.Font = new System.Drawing.Font("Arial", 22F, System.Drawing.FontStyle.Bold);
            btnMenu.Image = ImagesManager.Menu.More;
            btnMenu.ActiveImage = ImagesManager.Menu.More_Active;
            btnZero.Image = ImagesManager.General.Zero;
            btnZero.ActiveImage = ImagesManager.General.Zero_Active;
            this.btnZero.Tapped += new EventHandler(btnZero_Tapped);
            menu.Measure = this;
            // Out-of-range indexes fall back to the first channel. With three channels, index 5 or
            // -1 both select entry 0, while index 2 selects entry 2.
            CurrentChannel = ChannelManager.Entity.CurrentChannels[index > ChannelManager.Entity.CurrentChannels.Count - 1 ? 0 : index < 0 ? 0 : index];
            if (ChannelManager.Entity.Mode == ManagerMode.DataLogger)
            {
                LayoutForDataLogger();            
                // Same clamp as above, so the item menu targets the same slot that is displayed.
                _itemMenu.ChannelNo = index > ChannelManager.Entity.CurrentChannels.Count - 1 ? 0 : index < 0 ? 0 : index;
                RegisterEvents(true);
                menu.InitializeMenu();        
            }
            else if (ChannelManager.Entity.Mode == ManagerMode.AnologTransmitter)
            {
                // No RegisterEvents call in this branch, so in this mode the control keeps the
                // channel chosen here and does not follow module switches.
                LayoutForAnologTransmitter();
            }       
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Turns the control into a read-only display. Taps on the item, icon, unit and menu are
        /// removed, and the menu, search animation and zero buttons are hidden. Channels that
        /// support statistics get a disabled DataStatisticsConfig, which switches collection off.
        /// </summary>
        private void LayoutForAnologTransmitter()
        {
            lblItem.Tapped -= lblItem_Tapped;
            btnMenu.Tapped -= btnMenu_Tapped;
            lblUnit.Tapped -= lblUnit_Tapped;
            lblItemImg.Tapped -= lblItem_Tapped;
            btnMenu.Visible = false;
            ucAnimationBox.Visible = false;
            btnZero.Visible = false;
            if (CurrentChannel.StatisticSupport)
            {
                CurrentChannel.ChannelSettings.DataStatisticsConfig = new DataStatisticsConfig(false);
            }
        }
        /// <summary>
        /// Stretches the control to 480 by 680 and arranges its parts around a vertically centred
        /// value. With the designer height of 120, lblValue.Top becomes 340 - 60 = 280. The
        /// manual-search hint then sits at 280 - 65 = 215, and the animation and polling address at
        /// 280.
        /// </summary>
        private void LayoutForDataLogger()
        {          
            this.Size = new Size(480, 680); 
            this.lblValue.Top = this.Height / 2 - this.lblValue.Height / 2;  
            this.lblUnit.Top = (lblValue.Top - lblItem.Bottom) / 2;
            this.lblUnit.Location = new Point(170, 66);
            this.lblUnit.Size = new Size(250, 70);
            this.lblUnit.AutoAdjustmentFont = true; 
            this.Iconbar.Visible = false;
            // Computed from this.Bottom. With the control at the top of its parent, the bar's top
            // is 680 - 10 - 55 = 615 and btnZero's is 615 - 10 - 48 = 557.
            this.StatisticBar.Top = this.Bottom - 10 - StatisticBar.Height;

            this.btnZero.Top = StatisticBar.Top - 10 - btnZero.Height;
            this.ucManualSearch.Top = lblValue.Top - 65;
            this.ucAnimationBox.Top = lblValue.Top;
            this.lblFieldBusDeviceType.Top = this.StatisticBar.Top;
            this.hartPollingAddress.Top = ucAnimationBox.Top;
            // The zero button shows only where the channel allows zeroing.
            this.btnZero.Visible = CurrentChannel.ZeroEnable;
            // The differential gauge type gets neither the search animation nor the menu button.
            if (this.CurrentChannel.FunctionType == FunctionType.EPMDIFFGauge)
            {
                this.ucAnimationBox.Visible = false;
                this.btnMenu.Visible = false;
            }
        }

        #region RegisterEvents
        /// <summary>
        /// Detaches all seven module-level channel-switch handlers first, so calling this twice
        /// never doubles a subscription and false only unsubscribes. With true it re-attaches them
        /// and replays the current module channel for CurrentChannel's function type. The display
        /// then matches the module without waiting for the next switch event.
        /// </summary>
        public void RegisterEvents(bool initial)
        {
            _electricityM.OnChannelChanged -= new OnChannelChangedEventHandler(_electricityM_OnChannelChanged);
            _temperature.OnMChannelChanged -= new OnMChannelChangedEventHandler(_temperature_OnMChannelChanged);            
            ChannelManager.Entity.OnEPMAMChanged -= new OnEPMAMChangedEventHandler(this.ChannelManager_OnEPMAMChanged);
            ChannelManager.Entity.OnEPMBMChanged -= new OnEPMBMChangedEventHandler(this.ChannelManager_OnEPMBMChanged);
            ChannelManager.Entity.OnEPMDIFFChanged -= new OnEPMDIFFChangedEventHandler(this.ChannelManager_OnEPMDMChanged);
            ChannelManager.Entity.OnACMChanged -= new OnACMChangedEvnetHandler(this.Entity_OnACMChanged);
            ChannelManager.Entity.OnNullMChanged -= new OnNullMeasureChangedEvnetHandler(this.Entity_OnNullMChanged);
            if (initial)
            {
                _electricityM.OnChannelChanged += new OnChannelChangedEventHandler(_electricityM_OnChannelChanged);
                _temperature.OnMChannelChanged += new OnMChannelChangedEventHandler(_temperature_OnMChannelChanged);
                ChannelManager.Entity.OnACMChanged += new OnACMChangedEvnetHandler(this.Entity_OnACMChanged);
                ChannelManager.Entity.OnEPMAMChanged += new OnEPMAMChangedEventHandler(this.ChannelManager_OnEPMAMChanged);
                ChannelManager.Entity.OnEPMBMChanged += new OnEPMBMChangedEventHandler(this.ChannelManager_OnEPMBMChanged);
                ChannelManager.Entity.OnEPMDIFFChanged += new OnEPMDIFFChangedEventHandler(this.ChannelManager_OnEPMDMChanged);
                ChannelManager.Entity.OnNullMChanged += new OnNullMeasureChangedEvnetHandler(this.Entity_OnNullMChanged);  


                // Function types not listed here, such as NONE, get no replay. All electrical
                // types, including switch and HART, replay ElectricityM's channel. ACM passes the
                // ADCurrent module's current channel rather than the module object.
                switch (CurrentChannel.FunctionType)
                {
                    case FunctionType.EMVL:
                    case FunctionType.EMCR:
                    case FunctionType.EMVH:
                    case FunctionType.EMVAL:
                    case FunctionType.EMVAH:                        
                    case FunctionType.EMS:
                        _electricityM_OnChannelChanged(_electricityM);
                        break;
                    case FunctionType.EMHART:
                        _electricityM_OnChannelChanged(_electricityM);
                        break;
                    case FunctionType.EPMGaugeA:
                        this.ChannelManager_OnEPMAMChanged(_epmA); 
                        break;
                    case FunctionType.EPMGaugeB:
                        this.ChannelManager_OnEPMBMChanged(_epmB); 
                        break;
                    case FunctionType.ACM:
                        this.Entity_OnACMChanged(_acm.CurrentChannel); 
                        break;
                    case FunctionType.EPMDIFF:
                        this.ChannelManager_OnEPMDMChanged(_epmDiff);
                        break;
                    case FunctionType.TM:
                    case FunctionType.TM_2W:
                        _temperature_OnMChannelChanged(_temperature);                        
                        break;
                }
            }
        }

        /// <summary>
        /// In DataLogger mode the value always keeps the normal colour. Elsewhere an overrange
        /// channel shows the alarm colour, and an in-range one shows the stabled colour when
        /// stabled is true, else the normal colour.
        /// </summary>
        void CurrentChannel_OnStabledStatusChanged(IChannel sender, bool stabled)
        {
            UIHelper.UIThread(this, () =>
            {
                if(CurrentChannel.IsOverRange) lblValue.ForeColor = ChannelManager.Entity.Mode == ManagerMode.DataLogger ? valueColor : ThemesManager.Theme.AlarmTextClr;
                else lblValue.ForeColor = ChannelManager.Entity.Mode == ManagerMode.DataLogger ? valueColor : stabled ? ThemesManager.Theme.StabledTextClr : valueColor;
            },
                  () =>
                  {
                      this.RegisterModuleEvents(false);
                  });
        }

        /// <summary>
        /// Detaches every channel-level handler from _currentChannel, plus the type-specific
        /// switch, external-module status and HART service handlers. With initial true it attaches
        /// them again and pushes the channel's present state through the handlers. Nothing happens
        /// when no channel is set or its type is NONE, so a NONE channel receives no live updates.
        /// </summary>
        private void RegisterModuleEvents(bool initial)
        {
            if (_currentChannel != null && CurrentChannel.FunctionType != FunctionType.NONE)
            { 
                // Removing before adding keeps at most one copy of each handler, however often
                // this runs.
                _currentChannel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                _currentChannel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_currentChannel_OnOverrangeChanged);
                _currentChannel.OnChannelFeatureStateChanged -= new OnChannelFeatureStateChangedEventHandler(_currentChannel_OnChannelFeatureStateChanged);
                _currentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(_currentChannel_OnProcessValueChanged);
                _currentChannel.OnChannelConfigChanged -= new OnConfigChangedEventHandler(_currentChannel_OnChannelConfigChanged);
                _currentChannel.OnChannelUnitChanged -= new OnUnitChangedEventHandler(_currentChannel_OnChannelUnitChanged);
                // The switch-status event exists only on EMSwitchChannel, so it is removed through
                // a cast guarded by the function type.
                if (CurrentChannel.FunctionType == FunctionType.EMS)
                {
                    (_currentChannel as EMSwitchChannel).OnSwitchStatusChanged -= new OnSwitchStatusChangedEventHandler(ucMeasure_OnSwitchStatusChanged);
                }
                if (CurrentChannel.FunctionType == FunctionType.EPMGaugeA)
                {
                    ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                }

                if (CurrentChannel.FunctionType == FunctionType.EPMGaugeB)
                {
                    ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                }

                if (CurrentChannel.FunctionType == FunctionType.EPMDIFF)
                {
                    ExternalModules.Entity.ExtDiff.OnModuleStatusChanged -= new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                }
                // HART service handlers belong to the global service, so they are removed only
                // when the current channel is the HART channel.
                if (CurrentChannel.FunctionType == FunctionType.EMHART)
                {
                    HartService.Entity.OnHartPollingAddressChanged -= new OnHartPollingAddressChangedEventHandler(Entity_OnHartPollingAddressChanged);
                    HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);       
                    HartService.Entity.OnHartProcessItemChanged -= new OnHartProcessItemChangedEventHandler(Entity_OnHartProcessItemChanged);
                    HartService.Entity.OnNotifyDeviceOffline -= new OnNotifyDeviceOfflineEvetHandler(Entity_OnNotifyDeviceOffline);
                }
                if (initial)
                {
                    _currentChannel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(_currentChannel_OnOverrangeChanged);
                    _currentChannel.OnStabledStatusChanged += new OnStabledStatusChangedEventHandler(CurrentChannel_OnStabledStatusChanged);
                    _currentChannel.OnChannelUnitChanged += new OnUnitChangedEventHandler(_currentChannel_OnChannelUnitChanged);
                    _currentChannel.OnChannelFeatureStateChanged += new OnChannelFeatureStateChangedEventHandler(_currentChannel_OnChannelFeatureStateChanged);
                    _currentChannel.OnChannelConfigChanged += new OnConfigChangedEventHandler(_currentChannel_OnChannelConfigChanged);
                    // Replays the overrange state at once, so the value colour is right before any
                    // event fires.
                    _currentChannel_OnOverrangeChanged(CurrentChannel, CurrentChannel.IsOverRange);
                    // Missing filter, scale or tare configuration objects are reported as
                    // disabled. The icon bar then shows each feature as off rather than keeping
                    // the previous channel's state.
                    if (_currentChannel.ChannelSettings.FilterConfig != null) _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.FilterCFG, _currentChannel.ChannelSettings.FilterConfig.Enable);
                    else { _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.FilterCFG, false); };
                    if (_currentChannel.ChannelSettings.ScaleConfig != null) _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.ChannelScale, _currentChannel.ChannelSettings.ScaleConfig.ScaleEnable);
                    else { _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.ChannelScale, false); };
                    if (_currentChannel.ChannelSettings.TareConfig != null) _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.TareCFG, _currentChannel.ChannelSettings.TareConfig.Enable);
                    else { _currentChannel_OnChannelFeatureStateChanged(null, FeatureType.TareCFG, false); }
                    // Replaying the configuration refreshes unit, item text, statistic rows, menu,
                    // value, colours and unit tap for the new channel.
                    _currentChannel_OnChannelConfigChanged(_currentChannel, _currentChannel.CurrentConfig);
                    // Switch channels show their state through the switch-status event and never
                    // subscribe to process values. Every other type takes the process-value path.
                    if (CurrentChannel.FunctionType == FunctionType.EMS)
                    {
                        EMSwitchChannel tmp = _currentChannel as EMSwitchChannel;
                        tmp.OnSwitchStatusChanged += new OnSwitchStatusChangedEventHandler(ucMeasure_OnSwitchStatusChanged);
                        // The explicit null action list makes the handler clear both switch
                        // history rows.
                        ucMeasure_OnSwitchStatusChanged(tmp.CurrentStatus, null);
                    }
                    else
                    {                        
                        _currentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(_currentChannel_OnProcessValueChanged);
                        _currentChannel_OnProcessValueChanged(_currentChannel);
                    }
                    if (CurrentChannel.FunctionType == FunctionType.EMHART)
                    {
                        // Removed again before adding so repeated attaches leave exactly one
                        // subscription to each HART service event.
                        HartService.Entity.OnHartPollingAddressChanged -= new OnHartPollingAddressChangedEventHandler(Entity_OnHartPollingAddressChanged);
                        HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                        HartService.Entity.OnHartProcessItemChanged -= new OnHartProcessItemChangedEventHandler(Entity_OnHartProcessItemChanged);
                        HartService.Entity.OnNotifyDeviceOffline -= new OnNotifyDeviceOfflineEvetHandler(Entity_OnNotifyDeviceOffline);
                        HartService.Entity.OnHartPollingAddressChanged += new OnHartPollingAddressChangedEventHandler(Entity_OnHartPollingAddressChanged);
                        HartService.Entity.OnHartDeviceConnected += new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                        HartService.Entity.OnHartProcessItemChanged += new OnHartProcessItemChangedEventHandler(Entity_OnHartProcessItemChanged);
                        HartService.Entity.OnNotifyDeviceOffline += new OnNotifyDeviceOfflineEvetHandler(Entity_OnNotifyDeviceOffline);
                    }
                    // The matching external module's status event lets the display blank itself
                    // when that module goes offline.
                    if (CurrentChannel.FunctionType == FunctionType.EPMGaugeA)
                    {
                        ExternalModules.Entity.ExtPA.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                    }

                    if (CurrentChannel.FunctionType == FunctionType.EPMGaugeB)
                    {
                        ExternalModules.Entity.ExtPB.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                    }

                    if (CurrentChannel.FunctionType == FunctionType.EPMDIFF)
                    {
                        ExternalModules.Entity.ExtDiff.OnModuleStatusChanged += new OnModuleStatusChangedEventHandler(ExtP_OnModuleStatusChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Reacts only to the OffLine status. The value becomes a dash placeholder in the default
        /// colour and the measure menu is hidden. Other statuses change nothing until new values
        /// arrive.
        /// </summary>
        void ExtP_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this, () =>
            {
                if (status == ModuleStatus.OffLine)
                {
                    lblValue.Text = "-----";
                    lblValue.ForeColor = valueColor;
                    menu.Visible = false;
                }
            },
                  () =>
                  {
                      this.RegisterModuleEvents(false);
                  });
        }
        #endregion RegisterChannelEvetns

        #region ChannelEventHandler

        /// <summary>
        /// Overrange turns the value to the alarm colour only in DataLogger mode; in every other
        /// mode it stays ValueColor.
        /// </summary>
        void _currentChannel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            UIHelper.UIThread(this, () =>
                {
                    lblValue.ForeColor = ChannelManager.Entity.Mode == ManagerMode.DataLogger ? (isOverrange ? ThemesManager.Theme.AlarmTextClr : ValueColor) : ValueColor;
                },
                 () =>
                 {
                     this.RegisterModuleEvents(false);
                 });
        }

        /// <summary>
        /// Refreshes the unit text and re-wires the unit tap. The handler is removed first and
        /// added back only when the channel offers unit options, so it is never attached twice.
        /// </summary>
        void _currentChannel_OnChannelUnitChanged(IChannel sender, Unit unit)
        {
            UIHelper.UIThread(this, () =>
            {
                lblUnit.Text = CurrentChannel.UnitName;
                lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                if (_currentChannel.UnitOptions != null)
                {
                    lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
                }
            },
             () =>
             {
                 this.RegisterModuleEvents(false);
             });

        }
        /// <summary>
        /// Shows the EMS switch state as a large opened or closed image in place of value text.
        /// Calls for other function types are ignored.
        /// </summary>
        void ucMeasure_OnSwitchStatusChanged(SwitchStatus status, params SwitchAction[] swActions)
        {
            UIHelper.UIThread(this, () =>
            {
                if (CurrentChannel.FunctionType == FunctionType.EMS)
                {
                    lblValue.Image = status == SwitchStatus.Opened ? ImageSwitchOpened : ImageSwitchClosed;
                    lblValue.Text = string.Empty;

                    // With an action list, the previous latest action moves from the SV row to the
                    // TV row and SV shows the new one, so the bar keeps the last two actions. A
                    // null list clears both rows.
                    if (swActions != null)
                    {
                        StatisticBar.lblTVValue.Image = StatisticBar.lblSVValue.Image;
                        StatisticBar.lblTVValue.Text = StatisticBar.lblSVValue.Text;

                        // Only the first element of the action list is used.
                        StatisticBar.lblSVValue.Image = swActions[0].Status == SwitchStatus.Opened ? switchOn : switchOff;
                        StatisticBar.lblSVValue.Text = swActions[0].ToString();
                    }
                    else
                    {
                        StatisticBar.lblTVValue.Image = null;
                        StatisticBar.lblTVValue.Text = string.Empty;
                        StatisticBar.lblTVValue.SecondText = string.Empty;

                        StatisticBar.lblSVValue.SecondText = string.Empty;
                        StatisticBar.lblSVValue.Image = null;
                        StatisticBar.lblSVValue.Text = string.Empty;
                    }
                    JudgeVisible();
                }
            },
                   () =>
                   {
                       this.RegisterModuleEvents(false);
                   });
        }
        /// <summary>
        /// Updates the feature icon and the menu image, then recomputes statistic-row visibility.
        /// The icon bar and menu calls run on the calling thread; only JudgeVisible marshals to the
        /// UI thread.
        /// </summary>
        void _currentChannel_OnChannelFeatureStateChanged(IChannel sender, FeatureType item, bool isRunning)
        {
            Iconbar.OnChannelFeatureStateChanged(item, isRunning);
            menu.ChangeShowImgae();
            JudgeVisible();
        }
        /// <summary>
        /// Pushes the channel's five row flags to the statistics bar in the order SV, TV, FV,
        /// fifth, sixth.
        /// </summary>
        private void JudgeVisible()
        {
           UIHelper.UIThread(this, () =>
           {
               StatisticBar.ChangeVisible(new bool[] { CurrentChannel.SVVisible, CurrentChannel.TVVisible, CurrentChannel.FVVisible, CurrentChannel.FifthVVisible, CurrentChannel.SixthVVisible });

               // Fixed positions: 215 when the bar reports two pages, 272 otherwise, whatever
               // layout the constructor applied.
               btnZero.Top = StatisticBar.HasTowPage ? 215 : 272;
               // The reset button shows only when the channel supports statistics and collection
               // is enabled.
               if (CurrentChannel.StatisticSupport)
               {
                   btnReset.Visible = CurrentChannel.ChannelSettings.DataStatisticsConfig.Enable;
               }
               else
               {
                   btnReset.Visible = false;
               }
           },
               () =>
               {
                   this.RegisterModuleEvents(false);
               });
        }

        /// <summary>
        /// Events from other channels are ignored. For the current channel it rebuilds labels, row
        /// visibility and the measure menu. It then re-runs the value, overrange and, for pressure
        /// channels, stabled handlers so the new configuration shows at once.
        /// </summary>
        void _currentChannel_OnChannelConfigChanged(IChannel sender, ChannelConfig config)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender == CurrentChannel)
                {

                    lblUnit.Text = CurrentChannel.UnitName;
                    lblItem.Text = CurrentChannel.ItemText;
                    JudgeVisible();
                    menu.InitializeMenu();               

                    _currentChannel_OnProcessValueChanged(sender);
                    _currentChannel_OnOverrangeChanged(sender, CurrentChannel.IsOverRange);
                    // Only pressure channels expose a Stabled flag; other types keep the colour
                    // just set by the overrange handler.
                    if (CurrentChannel is PressureChannel) CurrentChannel_OnStabledStatusChanged(sender, (CurrentChannel as PressureChannel).Stabled);
                    lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                    if (_currentChannel.UnitOptions != null)
                    {
                        lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
                    }
                }
            },
                () =>
                {
                    this.RegisterModuleEvents(false);
                });
        }
        /// <summary>
        /// Writes PVText into the value label, except for switch channels, whose value is an image.
        /// Each statistics row is refreshed only while its label is really visible.
        /// </summary>
        void _currentChannel_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, () =>
            {
                if (sender == CurrentChannel)
                {
                    if (CurrentChannel.FunctionType != FunctionType.EMS)
                    {             
                        lblValue.Text = CurrentChannel.PVText;
                    }
                    // For the SV and TV rows, HART channels and the external differential module
                    // also take visibility from the sender's flags. Those rows can therefore
                    // reappear even when they were hidden.
                    if (StatisticBar.lblSVValue.VisibleReal)
                    {
                        if (CurrentChannel.FunctionType == FunctionType.EMHART)
                        {
                            StatisticBar.lblSVValue.Visible = sender.SVVisible;
                        }
                        StatisticBar.lblSVValue.Text = CurrentChannel.SVItemText;
                        StatisticBar.lblSVValue.SecondText = CurrentChannel.SVText;
                    }
                    else if (sender == ExternalModules.Entity.ExtDiff)
                    {
                        StatisticBar.lblSVValue.Visible = sender.SVVisible;
                        StatisticBar.lblSVValue.Text = CurrentChannel.SVItemText;
                        StatisticBar.lblSVValue.SecondText = CurrentChannel.SVText;
                    }
                    else if (CurrentChannel.FunctionType == FunctionType.EMHART)
                    {
                        StatisticBar.lblSVValue.Visible = sender.SVVisible;
                        StatisticBar.lblSVValue.Text = CurrentChannel.SVItemText;
                        StatisticBar.lblSVValue.SecondText = CurrentChannel.SVText;
                    }
                    if (StatisticBar.lblTVValue.VisibleReal)
                    {
                        if (CurrentChannel.FunctionType == FunctionType.EMHART)
                        {
                            StatisticBar.lblTVValue.Visible = sender.TVVisible;
                        }
                        StatisticBar.lblTVValue.Text = CurrentChannel.TVItemText;
                        StatisticBar.lblTVValue.SecondText = CurrentChannel.TVText;
                    }
                    else if (sender == ExternalModules.Entity.ExtDiff)
                    {
                        StatisticBar.lblTVValue.Visible = sender.TVVisible;
                        StatisticBar.lblTVValue.Text = CurrentChannel.TVItemText;
                        StatisticBar.lblTVValue.SecondText = CurrentChannel.TVText;
                    }
                    else if (CurrentChannel.FunctionType == FunctionType.EMHART)
                    {
                        StatisticBar.lblTVValue.Visible = sender.TVVisible;
                        StatisticBar.lblTVValue.Text = CurrentChannel.TVItemText;
                        StatisticBar.lblTVValue.SecondText = CurrentChannel.TVText;
                    }
                    // The fourth to sixth rows only follow the visibility set by JudgeVisible;
                    // their text is written only while shown.
                    if (StatisticBar.lblFVValue.VisibleReal)
                    {
                        StatisticBar.lblFVValue.Text = CurrentChannel.FVItemText;
                        StatisticBar.lblFVValue.SecondText = CurrentChannel.FVText;
                    }
                    if (StatisticBar.lblFifVValue.VisibleReal)
                    {
                        StatisticBar.lblFifVValue.Text = CurrentChannel.FifthVItemText;
                        StatisticBar.lblFifVValue.SecondText = CurrentChannel.FifthVText;
                    }
                    if (StatisticBar.lblSixVValue.VisibleReal)
                    {
                        StatisticBar.lblSixVValue.Text = CurrentChannel.SixthVItemText;
                        StatisticBar.lblSixVValue.SecondText = CurrentChannel.SixthVText;
                    }
                }                
            },
              () =>
              {
                  this.RegisterModuleEvents(false);
              });
        }

        #endregion EventHandler

        #region OtherEventHandler
        /// <summary>
        /// 通道改变（切换功能）
        /// </summary>
        /// <param name="channel"></param>
        private void OnChannelChanged(BaseChannel channel)
        {

            // Assigning CurrentChannel rewires the channel events. The common layout is then reset
            // before the per-type switch adjusts it. The search hint, IPIR button, polling
            // address, animation and device type are hidden. Value, unit, statistics bar and menu
            // are shown, HART menu items enabled, and the SV and TV rows set to 120 by 55. The
            // second delegate here is empty.
            UIHelper.UIThread(this, () =>
                {
                    CurrentChannel = channel;
                    ucManualSearch.Visible = false;
                    btnIPIR.Visible = false;
                    hartPollingAddress.Visible = false;
                    ucAnimationBox.Visible = false;
                    this.lblFieldBusDeviceType.Visible = false;
                    StatisticBar.Visible = true;
                    lblValue.Visible = true;
                    lblUnit.Visible = true;
                    btnMenu.Visible = true;
                    this.menu.SetHartItemEnable(true);
                    ucCoupletLabel tv = StatisticBar.lblTVValue;
                    ucCoupletLabel sv = StatisticBar.lblSVValue;
                    Size s = new Size(120, 55);
                    sv.Size = s;
                    tv.Size = s;

                    switch (CurrentChannel.FunctionType)
                    {
                        // Switch channels widen the two history rows to 150 by 55, clear all
                        // second texts, and replace the unit and numeric value with the switch
                        // image.
                        case FunctionType.EMS:
                            ucCoupletLabel tvLabel = StatisticBar.lblTVValue;
                            ucCoupletLabel svLabel = StatisticBar.lblSVValue;
                            ucCoupletLabel labelFiv = StatisticBar.lblFifVValue;
                            ucCoupletLabel labelFour = StatisticBar.lblFVValue;
                            StatisticBar.lblSixVValue.SecondText = labelFour.SecondText = labelFiv.SecondText = svLabel.SecondText = tvLabel.SecondText = string.Empty;
                            tv = StatisticBar.lblTVValue;
                            sv = StatisticBar.lblSVValue;
                            s = new Size(150, 55);
                            sv.Size = s;
                            tv.Size = s;
                            JudgeVisible();
                            lblUnit.Visible = false;
                            lblValue.Text = string.Empty;
                            lblValue.Image = (CurrentChannel as EMSwitchChannel).CurrentStatus == SwitchStatus.Opened ? ImageSwitchOpened : ImageSwitchClosed;
                            break;
                        // HART channels start with an empty unit and replay the service's
                        // connection state, which chooses between the device view and the search
                        // view.
                        case FunctionType.EMHART:
                            lblUnit.Text = string.Empty;
                            lblUnit.Visible = true;
                            lblValue.Image = null;
                            StatisticBar.lblSVValue.Image = StatisticBar.lblTVValue.Image = null;                            
                            Entity_OnHartDeviceConnected(HartService.Entity.HART.OnlineHartDDDevice, HartService.Entity.IsHartConnected);
                            break;                           
                        // A NONE channel has no live subscriptions, so its PVText is written once
                        // here and the statistics and action buttons are hidden.
                        case FunctionType.NONE:
                            ucAnimationBox.Visible = false;
                            btnIPIR.Visible = false;
                            lblValue.Image = null;
                            StatisticBar.Visible = false;  
                            btnReset.Visible = false;
                            btnZero.Visible = false;
                            btnMenu.Visible = false;                    
                            lblValue.Text = CurrentChannel.PVText;
                            break;
                        default:
                            ucAnimationBox.Visible = false;
                            btnIPIR.Visible = false;
                            lblValue.Image = null;
                            StatisticBar.lblSVValue.Image = StatisticBar.lblTVValue.Image = null;
                            break;
                    }
                    lblUnit.Tapped -= new EventHandler(lblUnit_Tapped);
                    if (_currentChannel.UnitOptions != null)
                    {
                        lblUnit.Tapped += new EventHandler(lblUnit_Tapped);
                    }
                },
                 () =>
                 {

                 });
        }

        /// <summary>
        /// Each module-level switch handler sends the new channel to OnChannelChanged. Its second
        /// delegate drops both the module and the channel subscriptions.
        /// </summary>
        void Entity_OnNullMChanged(NullChannel nullMeasureChannel)
        {
            UIHelper.UIThread(this, () =>
            {
                OnChannelChanged(nullMeasureChannel);
            },
                () =>
                {
                    this.RegisterEvents(false);
                    this.RegisterModuleEvents(false);
                });
        }
       
        /// <summary>
        /// The electricity module covers every electrical type, so its CurrentChannel may be a
        /// switch, HART or plain electrical channel.
        /// </summary>
        void _electricityM_OnChannelChanged(ElectricityM electricity)
        {
            UIHelper.UIThread(this, () =>
            {
                OnChannelChanged(electricity.CurrentChannel);
            },
                () =>
                {                   
                    this.RegisterEvents(false);
                    this.RegisterModuleEvents(false);
                });
        }

        /// <summary>
        /// Reads the singleton's CurrentMChannel rather than using the passed instance.
        /// </summary>
        void _temperature_OnMChannelChanged(Temperature entity)
        {
            UIHelper.UIThread(this, () =>
            { 
                OnChannelChanged(Temperature.Entity.CurrentMChannel);
            },
                () =>
                {   
                    this.RegisterEvents(false);
                    this.RegisterModuleEvents(false);
                });
        }

        /// <summary>
        /// The external pressure module object itself is the channel shown.
        /// </summary>
        void ChannelManager_OnEPMAMChanged(PressureModule pm)
        {
            UIHelper.UIThread(this, () =>
            {
                OnChannelChanged(pm);
            },
                () =>
                {                   
                    this.RegisterEvents(false);
                    this.RegisterModuleEvents(false);
                });
        }

        void ChannelManager_OnEPMBMChanged(PressureModule pm)
        {
            UIHelper.UIThread(this, () =>
            {
                OnChannelChanged(pm);             
            },
                () =>
                {  
                    this.RegisterEvents(false);
                    this.RegisterModuleEvents(false);
                });
        }

        void ChannelManager_OnEPMDMChanged(DifferentialPressureModule pm)
        {
            UIHelper.UIThread(this, () =>
            {
                OnChannelChanged(pm);
            },
                () =>
                {
                    this.RegisterEvents(false);
                    this.RegisterModuleEvents(false);
                });
        }
        /// <summary>
        /// ACM switches pass the new channel directly.
        /// </summary>
        private void Entity_OnACMChanged(ACMChannel acmChannel)
        {
            UIHelper.UIThread(this, () =>
            {
                OnChannelChanged(acmChannel);
            },
                 () =>
                 {                     
                     this.RegisterEvents(false);
                     this.RegisterModuleEvents(false);
                 });
        }

        /// <summary>
        /// Zeroing requires the channel to be online. Any failed condition, or Zero returning
        /// false, plays the error sound.
        /// </summary>
        private void btnZero_Tapped(object sender, EventArgs e)
        {
            if (CurrentChannel.IsOnline)
            {
                if (CurrentChannel == ExternalModules.Entity.ExtDiff)
                {
                    // For the differential module, both gauges A and B must also be online, and
                    // the user must confirm the popup with OK; any other answer aborts silently.
                    if (!ExternalModules.Entity.ExtPA.IsOnline || !ExternalModules.Entity.ExtPB.IsOnline)
                    {
                        Sound.Error();
                        return;
                    }
                    if(VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(
                        StringsManager.GetString("ZeroMarkedInfo"), 
                        StringsManager.GetString("DifferentailPressureModule"), 
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) != DialogResult.OK) return;
                    
                }
                if (!CurrentChannel.Zero()) Sound.Error(); 
            }
            else
            {
                Sound.Error();
            }
        }
        /// <summary>
        /// Clears the collected statistics. It does nothing when the channel is offline or has no
        /// statistics function.
        /// </summary>
        private void btnReset_Tapped(object sender, EventArgs e)
        {
            if (!CurrentChannel.IsOnline)
                return;
            if (CurrentChannel.DataStatisticFunc != null)
                CurrentChannel.DataStatisticFunc.Reset();
        }
        /// <summary>
        /// Opens a unit picker and applies the choice through SetUnit, sounding an error if it is
        /// rejected. The using blocks dispose each form after its dialog closes.
        /// </summary>
        private void lblUnit_Tapped(object sender, EventArgs e)
        {    //单位切换
            // Pressure gauges and the differential module must be online. They get the extended
            // picker with the custom-unit count and the gauge's pressure range; other channels use
            // the plain picker, with no online check.
            if (CurrentChannel.FunctionType == FunctionType.EPMGaugeA || CurrentChannel.FunctionType == FunctionType.EPMGaugeB || CurrentChannel.FunctionType == FunctionType.EPMDIFF)
            {
                if (!CurrentChannel.IsOnline) return;
                using (SelectionsBoxForm frm = new SelectionsBoxForm(_currentChannel.UnitOptions, _currentChannel.Unit, CustomUnitEditForm.CUSTOM_COUNT,true,(CurrentChannel as PressureChannel).PRange))
                {
                    frm.Title = StringsManager.GetString("UnitSelect");

                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        if (!_currentChannel.SetUnit(frm.unit)) Sound.Error();
                    }
                }
            }
            else
            {
                using (SelectionsBoxForm frm = new SelectionsBoxForm(_currentChannel.UnitOptions, _currentChannel.Unit))
                {
                    frm.Title = StringsManager.GetString("UnitSelect");

                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        if (!_currentChannel.SetUnit(frm.unit)) Sound.Error();
                    }
                }    
            }                      
        }
        /// <summary>
        /// Shared by the item text and its icon; the function menu always drops down from the icon.
        /// </summary>
        private void lblItem_Tapped(object sender, EventArgs e)
        {//功能切换
            _itemMenu.Show(lblItemImg, MenuPopupDirection.TopToBottom);
        }
        /// <summary>
        /// Taps are ignored while the channel is offline.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if(CurrentChannel.IsOnline)
                menu.Show(btnMenu, MenuPopupDirection.BottomToTop);
        }

        /// <summary>
        /// Runs the HART supply dialog through the static ShowHartForms hook when one is set. On OK
        /// the IPIR image is refreshed from the HART channel and the service rereads process
        /// information.
        /// </summary>
        private void btnIPIR_Tapped(object sender, EventArgs e)
        {
            if(ucMeasureMenu.ShowHartForms!=null && (DialogResult)ucMeasureMenu.ShowHartForms("SupplyConfig") == DialogResult.OK)
            {
                btnIPIR.Image = (CurrentChannel as EMHartChannel).IsIPIR ? ImagesManager.Wiring.HART_IPIR_Small :
                    ImagesManager.Wiring.HART_Not_IPIR_Small;
                HartService.Entity.StartToReadHartProcessInfo();
            }
        }
        
        /// <summary>
        /// The search hint opens the polling dialog. OK starts a fresh HART read with false;
        /// cancel, or a missing hook, only rereads process information.
        /// </summary>
        private void OnSearchClick(object sender, EventArgs e)
        {
            if (ucMeasureMenu.ShowHartForms != null && (DialogResult)ucMeasureMenu.ShowHartForms("PollingForm") == DialogResult.OK)
            {
                HartService.Entity.StartToReadHart(false);
            }
            else { 
                HartService.Entity.StartToReadHartProcessInfo();
            }
        
        }
        #endregion OtherEventHandler

        /// <summary>
        /// Removes the SV tap handler first so it is never added twice, then re-adds it only for
        /// ACM channels when initial is true.
        /// </summary>
        private void RegisterSVTappedEvent(bool initial)
        {
            this.StatisticBar.lblSVTappedHandler -= new EventHandler(this.lblSVValue_Tapped);
            if (initial)
            {
                if (this.CurrentChannel.FunctionType == FunctionType.ACM)
                {
                    this.StatisticBar.lblSVTappedHandler += new EventHandler(this.lblSVValue_Tapped);
                }
            }
        }

        #region HART
          /// <summary>
          /// Copies the HART service's process item text into the item label and the current
          /// channel's unit name into the unit label.
          /// </summary>
          private void Entity_OnHartProcessItemChanged(HartUniversalDevice sender, HartProcessItem item)
        {

            UIHelper.UIThread(this, () =>
            {
                lblItem.Text = HartService.Entity.ProccessItemText;
                lblUnit.Text = CurrentChannel.Unit.Name;                                
            },
                () =>
                {                    
                    // Unlike the channel handlers, this second delegate detaches only this single
                    // HART subscription.
                    HartService.Entity.OnHartProcessItemChanged -= new OnHartProcessItemChangedEventHandler(Entity_OnHartProcessItemChanged);
                });
        }
        /// <summary>
        /// Acts only for the HART channel. When connected with an online device, it shows value,
        /// unit, device type and IPIR button, hides the search views and re-enables HART menu
        /// items. Otherwise it clears the device type, shows the channel's range text and switches
        /// to the search view with animation, polling address and hint, while disabling HART menu
        /// items.
        /// </summary>
        void Entity_OnHartDeviceConnected(HartUniversalDevice sender, bool connected)
        {
            UIHelper.UIThread(this, () =>
            {
                if (CurrentChannel.FunctionType == FunctionType.EMHART)
                {
                    if (connected && HartService.Entity.HART.OnlineHartDDDevice!=null)
                    {
                        lblValue.ForeColor = ChannelManager.Entity.Mode == ManagerMode.DataLogger ? (CurrentChannel.IsOverRange ? ThemesManager.Theme.AlarmTextClr : ValueColor) : ValueColor;
                        lblValue.Visible = true;
                        lblUnit.Visible = true;
                        lblFieldBusDeviceType.Visible = true;

                        lblFieldBusDeviceType.Text = ((HartUniversalDevice)HartService.Entity.HART.OnlineHartDDDevice).DeviceType;                       
                        // The unit comes from the electricity module's HART channel rather than
                        // from CurrentChannel.
                        lblUnit.Text = _electricityM.HARTChannel.Unit.Name;
                        lblItem.Text = HartService.Entity.ProccessItemText;                     

                        ucManualSearch.Visible = false;
                        hartPollingAddress.Visible = false;
                        btnIPIR.Image = (CurrentChannel as EMHartChannel).IsIPIR ? ImagesManager.Wiring.HART_IPIR_Small :
                            ImagesManager.Wiring.HART_Not_IPIR_Small;
                        btnIPIR.Visible = true;
                        ucAnimationBox.Visible = false;
                        this.menu.SetHartItemEnable(true);
                        this.JudgeVisible();
                    }
                    else
                    {
                        lblFieldBusDeviceType.Text = string.Empty;

                        lblItem.Text = _electricityM.HARTChannel.RangeText;
                        
                        if (CurrentChannel.FunctionType == FunctionType.EMHART)
                        {
                            lblUnit.Text = string.Empty;
                            lblUnit.Visible = false;
                            lblValue.Visible = false;
                            btnIPIR.Image = (CurrentChannel as EMHartChannel).IsIPIR ? ImagesManager.Wiring.HART_IPIR_Small :
                              ImagesManager.Wiring.HART_Not_IPIR_Small;
                            btnIPIR.Visible = true;
                            ucManualSearch.Visible = true;
                            hartPollingAddress.Visible = true;
                            ucAnimationBox.Visible = true;
                            this.menu.SetHartItemEnable(false);
                        }                      
                    }
                }               
              },
                () =>
                {
                    HartService.Entity.OnHartDeviceConnected -= new OnDeviceConnectedEventHandler(Entity_OnHartDeviceConnected);
                });
        }
        /// <summary>
        /// The polling address is written only while its label is visible, which the disconnected
        /// HART view arranges.
        /// </summary>
        void Entity_OnHartPollingAddressChanged(int pollingAddress)
        {

            UIHelper.UIThread(this, () =>
            {
                if (hartPollingAddress.Visible)
                    hartPollingAddress.Text = pollingAddress.ToString();
            },
                () =>
                {
                    HartService.Entity.OnHartPollingAddressChanged -= new OnHartPollingAddressChangedEventHandler(Entity_OnHartPollingAddressChanged);
                });
        }
        
        /// <summary>
        /// Plays the error sound and shows an information popup naming the offline device type; the
        /// second delegate is empty.
        /// </summary>
        void Entity_OnNotifyDeviceOffline(string deviceType)
        {

            UIHelper.UIThread(this, () =>
            {
                 
                    Sound.Error();
                    string msg = string.Format(StringsManager.GetString("Msg_HART_Device_Offline"),deviceType);
                    GlobalPopupManager.ShowMessagePopup(msg,
                        StringsManager.GetString("HART"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information,
                         8000);
                             

            },
                () =>
                {                    
                });
        }
        #endregion HART
    

        /// <summary>
        /// When disposing, releases the designer container and both popup menus, skipping menus
        /// already disposed. It detaches module and channel handlers in every case, so the
        /// singleton publishers no longer hold delegates pointing at this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (menu != null && !menu.IsDisposed))
                menu.Dispose();
            if (disposing && (this._itemMenu != null && !this._itemMenu.IsDisposed))
                this._itemMenu.Dispose();

            RegisterEvents(false);
            RegisterModuleEvents(false);
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            lblItem = new VALBERA.Windows.Forms.ucLabel();
            lblValue = new VALBERA.Windows.Forms.ucNumericLabel();
            btnMenu = new VALBERA.Windows.Forms.ucButton();
            lblUnit = new VALBERA.Windows.Forms.ucLabel();
            hartPollingAddress = new VALBERA.Windows.Forms.ucLabel(); 
            Iconbar = new VALBERA.UI.Components.Components.Iconbar();
            btnReset = new VALBERA.Windows.Forms.ucButton(); 
            StatisticBar = new VALBERA.UI.Components.Components.ucStatistic(); 
            btnIPIR = new VALBERA.Windows.Forms.ucButton();
            ucAnimationBox = new VALBERA.Windows.Forms.ucAnimation();
            lblFieldBusDeviceType = new VALBERA.Windows.Forms.ucLabel();
            lblItemImg = new VALBERA.Windows.Forms.ucLabel();
            ucManualSearch = new VALBERA.Windows.Forms.ucLabel();
            btnZero = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();             
            // 
            // lblItem
            // 
            this.lblItem.Alignment = VALBERA.Windows.Forms.Alignment.VCenter;
            this.lblItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lblItem.IsDefaultColorKey = false;
            this.lblItem.Location = new System.Drawing.Point(65, 15);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(165, 50);
            this.lblItem.TabIndex = 0; 
            this.lblItem.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageBeforeText;
            this.lblItem.Tapped += new System.EventHandler(this.lblItem_Tapped);
            this.lblItem.FormatTextAsRange = true;
            // 
            // lblValue
            // 
            this.lblValue.Alignment = VALBERA.Windows.Forms.Alignment.Center;
            this.lblValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.lblValue.IsDefaultColorKey = false;
            this.lblValue.Location = new System.Drawing.Point(0, 117);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(420,120);
            this.lblValue.TabIndex = 1; 
            this.lblValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage; 
            // 
            // btnMenu
            // 
            this.btnMenu.CancelSelectedColor = false;
            this.btnMenu.Location = new System.Drawing.Point(420, 15);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(48, 48);
            this.btnMenu.TabIndex = 2; 
            this.btnMenu.TextHeight = 50;
            this.btnMenu.TransParent = true;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // lblUnit
            // 
            this.lblUnit.AutoAdjustmentFont = true;
            this.lblUnit.Alignment = VALBERA.Windows.Forms.Alignment.Center;
            this.lblUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lblUnit.IsDefaultColorKey = false;
            this.lblUnit.Location = new System.Drawing.Point(195, 66);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(225, 50);
            this.lblUnit.TabIndex = 3; 
            this.lblUnit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.lblUnit.Tapped += new System.EventHandler(this.lblUnit_Tapped);
            // 
            // hartPollingAddress
            // 
            this.hartPollingAddress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.hartPollingAddress.IsDefaultColorKey = false;
            this.hartPollingAddress.Location = new System.Drawing.Point(90, 150);
            this.hartPollingAddress.Name = "hartPollingAddress";
            this.hartPollingAddress.Size = new System.Drawing.Size(60, 40);
            this.hartPollingAddress.TabIndex = 6;
            this.hartPollingAddress.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.hartPollingAddress.Visible = false;  
            //
            // Iconbar
            //
            this.Iconbar.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular);
            this.Iconbar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.Iconbar.Location = new System.Drawing.Point(285, 20);
            this.Iconbar.Name = "Iconbar";
            this.Iconbar.Size = new System.Drawing.Size(118, 50);
            this.Iconbar.TabIndex = 7;
            //
            // btnReset
            // 
            this.btnReset.CancelSelectedColor = false;
            this.btnReset.Location = new System.Drawing.Point(230,15);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(50, 50);
            this.btnReset.TabIndex = 2;
            this.btnReset.TextHeight = 50;
            this.btnReset.TransParent = true;
            this.btnReset.Tapped += new System.EventHandler(this.btnReset_Tapped);
            // 
            // StatisticBar
            //
            this.StatisticBar.Font = new System.Drawing.Font("Lucida Sans Unicode", 16F, System.Drawing.FontStyle.Regular);
            this.StatisticBar.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.StatisticBar.Location = new System.Drawing.Point(0, 270);
            this.StatisticBar.Name = "StatisticBar";
            this.StatisticBar.Size = new System.Drawing.Size(480, 55);
            this.StatisticBar.TabIndex = 8;
            //
            // btnIPIR
            //
            this.btnIPIR.CancelSelectedColor = false;
            this.btnIPIR.Location = new System.Drawing.Point(300, 20);
            this.btnIPIR.Name = "btnIPIR";
            this.btnIPIR.Size = new System.Drawing.Size(80, 40);
            this.btnIPIR.TabIndex = 9;
            this.btnIPIR.TextHeight = 50;
            this.btnIPIR.TransParent = false; this.btnIPIR.IsDefaultColorKey = false;
            this.btnIPIR.Visible = false;
            this.btnIPIR.Tapped += new System.EventHandler(this.btnIPIR_Tapped);
            // 
            // ucAnimation
            //
            this.ucAnimationBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.ucAnimationBox.Location = new System.Drawing.Point(50, 150);
            this.ucAnimationBox.Name = "ucAnimationBox";
            this.ucAnimationBox.Size = new System.Drawing.Size(39, 39);
            this.ucAnimationBox.TabIndex = 10;
            //
            // lblFieldBusDeviceType
            //
            this.lblFieldBusDeviceType.Alignment = VALBERA.Windows.Forms.Alignment.Center;
            this.lblFieldBusDeviceType.IsDefaultColorKey = false;
            this.lblFieldBusDeviceType.Location = new System.Drawing.Point(260, 273);
            this.lblFieldBusDeviceType.Name = "lblFieldBusDeviceType";
            this.lblFieldBusDeviceType.Size = new System.Drawing.Size(200, 55);
            this.lblFieldBusDeviceType.TabIndex = 11;
            this.lblFieldBusDeviceType.Text = "ucLabel1";
            this.lblFieldBusDeviceType.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.lblFieldBusDeviceType.Visible = false;
            // 
            // lblItemImg
            // 
            this.lblItemImg.Alignment = VALBERA.Windows.Forms.Alignment.VCenter;
            this.lblItemImg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lblItemImg.IsDefaultColorKey = false;
            this.lblItemImg.Location = new System.Drawing.Point(15, 15);
            this.lblItemImg.Name = "lblItemImg";
            this.lblItemImg.Size = new System.Drawing.Size(50,50);
            this.lblItemImg.TabIndex = 0; 
            this.lblItemImg.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageBeforeText;
            this.lblItemImg.Tapped += new System.EventHandler(this.lblItem_Tapped);
            // 
            // ucManualSearch
            //   
            this.ucManualSearch.IsDefaultColorKey = false;
            this.ucManualSearch.LocalizableTextKeyword = "HART_ManuSearch_Info";
            this.ucManualSearch.Location = new System.Drawing.Point(160, 73);
            this.ucManualSearch.Name = "ucManualSearch";
            this.ucManualSearch.Size = new System.Drawing.Size(305, 185);
            this.ucManualSearch.TabIndex = 12;
            this.ucManualSearch.Text = "HART_ManuSearch_Info";
            this.ucManualSearch.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.TextBeforeImage;
            this.ucManualSearch.Visible = false;
            this.ucManualSearch.Tapped += new EventHandler(this.OnSearchClick);

            btnZero.CancelSelectedColor = false;
            btnZero.Location = new System.Drawing.Point(420, 215);
            btnZero.Name = "btnZero";
            btnZero.Size = new System.Drawing.Size(48, 48);
            btnZero.TabIndex = 13;
            btnZero.TextHeight = 50;
            btnZero.TransParent = true;            
            // 
            // ucMeasure
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblFieldBusDeviceType);
            this.Controls.Add(this.ucAnimationBox);
            this.Controls.Add(this.btnIPIR);
            this.Controls.Add(this.StatisticBar);
            this.Controls.Add(this.Iconbar);
            this.Controls.Add(this.hartPollingAddress);
            this.Controls.Add(this.btnMenu); 
            this.Controls.Add(this.btnReset); 
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblItemImg);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.ucManualSearch);
            this.Controls.Add(this.btnZero); 
            this.Name = "ucMeasure";
            this.Size = new System.Drawing.Size(480, 340);
            this.ResumeLayout(false);
        }

        #endregion

        private VALBERA.Windows.Forms.ucLabel lblItem;
        /// <summary>
        /// Numeric label holding the main value; for switch channels it carries an image instead of
        /// text.
        /// </summary>
        private VALBERA.Windows.Forms.ucNumericLabel lblValue;
        private VALBERA.Windows.Forms.ucButton btnMenu;
        private VALBERA.Windows.Forms.ucButton btnReset;
        /// <summary>
        /// Statistics bar with up to five value rows. For EMS channels, SV and TV also serve as the
        /// switch action history.
        /// </summary>
        private VALBERA.UI.Components.Components.ucStatistic StatisticBar;
        private VALBERA.Windows.Forms.ucLabel lblUnit;
        private VALBERA.Windows.Forms.ucLabel hartPollingAddress;
        private VALBERA.UI.Components.Components.Iconbar Iconbar;
        private VALBERA.Windows.Forms.ucButton btnIPIR;
        private VALBERA.Windows.Forms.ucAnimation ucAnimationBox;
        private VALBERA.Windows.Forms.ucLabel lblFieldBusDeviceType;
        private VALBERA.Windows.Forms.ucLabel lblItemImg;
        /// <summary>
        /// Hint label shown in the disconnected HART view; tapping it runs OnSearchClick.
        /// </summary>
        private VALBERA.Windows.Forms.ucLabel ucManualSearch;
        /// <summary>
        /// Public, unlike the other controls; its Tapped handler is added in the constructors
        /// rather than in InitializeComponent.
        /// </summary>
        public VALBERA.Windows.Forms.ucButton btnZero;
       
    }
}

/*
 * Shows a full-screen control panel whose tiles mirror live readings (clock, battery, pressure and
 * temperature from BMP.Entity, and the electrical, temperature, current-loop and external pressure
 * channels), with quick buttons for the screen lock, Bluetooth, 24 V loop power, snapshots and the
 * diagnosis center. The constructor builds either a lock-only layout or the full tile grid. OnLoad
 * then calls RegisterEvents and RegisterModule, which subscribe to the data sources and call each
 * handler once so the tiles show current values straight away. Each data-source handler does its
 * UI work through UIHelper.UIThread and passes a second delegate that unsubscribes handlers. Host
 * code tunes behaviour through the static callbacks and the SetTapped... methods, and closing or
 * disposing the form detaches the system-level events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using VALBERA.UI.Components;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Application.ExceptionV2;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Module.BaseChannels;
using System.IO;
using VALBERA.UI.Base.ModuleInformation;
using VALBERA.Core.Settings;
using Configs = VALBERA.Core.Settings.Configs;
using VALBERA.Core.Power;
using VALBERA.BGM111;
using VALBERA.Resources;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.Module.ElectricS;
using VALBERA.Module.ElectricM;
using VALBERA.Core;
using System.Collections.Generic;


namespace VALBERA.UI.Base
{
    /// <summary>
    /// 显示各种通道数值的窗口
    /// </summary>
    public class ucControlCenter : ucThreadForm
    {
        /// <summary>
        /// Static, so one host-supplied callback serves every instance. _Info_Tapped hands it a
        /// tile's value text and treats a true result as a successful copy.
        /// </summary>
        public static OnGetItemValueTextEventHandler OnGetItemValueText = null;
        /// <summary>
        /// Also static, and read on every SupportCopy access. Its answer when the constructor runs
        /// decides whether the value tiles copy their text or open module information.
        /// </summary>
        public static OnGetSupportCopyEventHandler OnGetSupportCopy = null;
        public static event EventHandler OnLockClickEvent = null;

        /// <summary>
        /// Raised when the date/time tile is tapped, unless SetTappedDataTimeEventEnable(false) was
        /// called. Being a static field, it is shared by all instances, so the last assignment
        /// receives taps from every control center.
        /// </summary>
        public static EventHandler OnSystemDateTimeInfoTapped = null;
        /// <summary>
        /// Raised from the notify button with no extra gating. The battery callback below is gated
        /// by isTappedBatteryEventEnable.
        /// </summary>
        public static EventHandler OnDiagnosisCenterTapped = null;
        public static EventHandler OnBatteryInfoTapped = null;

        public bool _isSDCControlCenter = false;
        
        /// <summary>
        /// Returns false when no OnGetSupportCopy callback is set; otherwise it asks the callback
        /// on each read, with no caching. The constructor reads it once to wire tap handlers, so
        /// later changes in the callback's answer do not rewire existing tiles.
        /// </summary>
        public bool SupportCopy 
        { 
            get 
            {
                bool _SupportCopy = false;
                if (OnGetSupportCopy != null)
                {
                    _SupportCopy =  OnGetSupportCopy();
                }    

                return _SupportCopy;
            } 
        }


       

        /// <summary>
        /// Protected so derived forms can use it. Dispose disables and releases it whenever it is
        /// non-null.
        /// </summary>
        protected System.Windows.Forms.Timer _Timer = null;

        /// <summary>
        /// Tiles are laid out in two 218-pixel columns at x 15 and x 247, with rows every 90 pixels
        /// starting at y 70. Only the non-lock constructor path configures them and adds them to
        /// the form.
        /// </summary>
        private VALBERA.UI.Components.Components.ucBatteryButton _BatteryInfo = new VALBERA.UI.Components.Components.ucBatteryButton();
        private ucRuningInfoButton _ATMInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _DateTimeInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _TempInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _EMInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _ESInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _TMInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _TSInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _ACMInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _EPAInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _EPBInfo = new ucRuningInfoButton();
        private ucRuningInfoButton _EPDiffInfo = new ucRuningInfoButton();
        /// <summary>
        /// temperature units
        /// </summary>
        private Dictionary<Unit, bool> Tempunits = new Dictionary<Unit, bool>() {
            {TemperatureUnit.K,true },
            {TemperatureUnit.F,true },
            {TemperatureUnit.C,true }
        };
        /// <summary>
        /// Gates the pressure unit dialog in _ATMInfo_Tapped. SetTappedATMEnable keeps it in step
        /// with the tile's Enabled state.
        /// </summary>
        private bool _ChangeATMUnitEnable = true;



        /// <summary>
        /// Checked at tap time, so changing it after construction takes effect at once without
        /// rewiring handlers.
        /// </summary>
        private bool isTappedDataTimeEventEnable = true;
        private bool isTappedBatteryEventEnable = true;
        private static readonly string NotValueString = "------";
        /// <summary>
        /// Unit placeholder shown by the temperature tiles when LoadChannelCode excludes their
        /// channel.
        /// </summary>
        private static readonly string NotUnitString = "---";
        #region UI Designer Generated

        /// <summary>
        /// When lockEnabled is true, the result is a lock-only panel: btnLock is enlarged to 200 by
        /// 200 and centred, no tiles are added, and the other buttons stay hidden as
        /// InitializeComponent left them. When false, the full tile grid and toggle buttons are
        /// built. In both cases a tap on the bare form background closes the panel, and Disposed is
        /// hooked to detach events.
        /// </summary>
        public ucControlCenter(bool lockEnabled)
        {
            this.InitializeComponent();

            // Layout is suspended so the many control additions and moves below are applied in one
            // pass at ResumeLayout.
            base.SuspendLayout();

            this.BackColor = Color.FromArgb(49, 59, 77);
            this.StatusBarVisible = false;
            this.SDCStatusBarVisible = false;

            this.btnBack.Image = Resources.ImagesManager.ControlCenter.Collapse;
            // Any click on the form background, not only on btnBack, closes the panel.
            this.Click += BtnBack_Click;
            if (lockEnabled)
            {
                this.btnLock.Size = new Size(200, 200);
                this.btnLock.TransParent = true;
                this.btnLock.CancelSelectedColor = true;
                // Centring uses the form's current size. At the designed 480 by 800 this places
                // the 200-pixel button at (140, 300).
                this.btnLock.Location = new Point((this.Width - this.btnLock.Width) / 2, (this.Height - this.btnLock.Height) / 2);
                this.btnLock.Image = Resources.ImagesManager.ControlCenter.UnlockDisabled;
                this.btnLock.ActiveImage = Resources.ImagesManager.ControlCenter.Unlock;
            }
            else
            {
                this._DateTimeInfo.HeaderImage = Resources.ImagesManager.ControlCenter.DateTime;
                this._DateTimeInfo.Location = new Point(15, 70);
                this._DateTimeInfo.Size = new Size(218, 80);
                this._DateTimeInfo.Enabled = true;
                this._DateTimeInfo.IsDefaultColorKey = true;
                this._DateTimeInfo.ValueColor = ThemesManager.Theme.LabelBoxValueTextForeClr;
                this._DateTimeInfo.Tapped += _DateTimeInfo_Tapped;
                this.Controls.Add(this._DateTimeInfo);
          


                this._BatteryInfo.HeaderImage = Resources.ImagesManager.ControlCenter.Battery;
                this._BatteryInfo.Location = new Point(15, 160);
                this._BatteryInfo.Size = new Size(218, 80);
                this._BatteryInfo.IsDefaultColorKey = true;
                this._BatteryInfo.Enabled = true;
                this._BatteryInfo.Tapped += _BatteryInfo_Tapped;
                this.Controls.Add(this._BatteryInfo);
               

                this._TempInfo.HeaderImage = Resources.ImagesManager.ControlCenter.Temp;
                this._TempInfo.Location = new Point(15, 250);
                this._TempInfo.Size = new Size(218, 80);
                this._TempInfo.IsDefaultColorKey = true;
                this._TempInfo.Enabled = true;
                this._TempInfo.Tapped += _TempInfo_Tapped;
                this.Controls.Add(this._TempInfo);
               

                this._ATMInfo.HeaderImage = Resources.ImagesManager.ControlCenter.ATM;
                this._ATMInfo.Location = new Point(15, 340);
                this._ATMInfo.Size = new Size(218, 80);
                this._ATMInfo.IsDefaultColorKey = true;
                this._ATMInfo.Enabled = true;
                this._ATMInfo.Tapped += _ATMInfo_Tapped;
                this.Controls.Add(this._ATMInfo);

                // The current-loop tile is visible only when the host enables that module. It
                // stays disabled in both branches below, so it never responds to taps.
                this._ACMInfo.HeaderImage = ADCurrent.Entity.CurrentChannel.ActiveImage;
                this._ACMInfo.Location = new Point(15, 610);
                this._ACMInfo.Size = new Size(218, 80);
                this._ACMInfo.IsDefaultColorKey = true;
                this._ACMInfo.Enabled = false;
                this._ACMInfo.Visible = VALBERAHost.ACMEnable;
                this.Controls.Add(this._ACMInfo);
                


                // The electrical, temperature and external pressure tiles start disabled. The
                // SupportCopy branch below decides which of them become tappable.
                this._EMInfo.HeaderImage = ElectricityM.Entity.CurrentChannel.ActiveImage;
                this._EMInfo.Location = new Point(15, 430);
                this._EMInfo.Size = new Size(218, 80);
                this._EMInfo.IsDefaultColorKey = true;
                this._EMInfo.Enabled = false;
                this.Controls.Add(this._EMInfo);
                

                this._ESInfo.HeaderImage = ElectricityS.Entity.CurrentChannel.ActiveImage;
                this._ESInfo.Location = new Point(247, 430);
                this._ESInfo.IsDefaultColorKey = true;
                this._ESInfo.Size = new Size(218, 80);
                this._ESInfo.Enabled = false;
                this.Controls.Add(this._ESInfo);
               

                this._TMInfo.HeaderImage = Temperature.Entity.CurrentMChannel.ActiveImage;
                this._TMInfo.Location = new Point(15, 520);
                this._TMInfo.IsDefaultColorKey = true;
                this._TMInfo.Size = new Size(218, 80);
                this._TMInfo.Enabled = false;
                this.Controls.Add(this._TMInfo);
                

                this._TSInfo.HeaderImage = Temperature.Entity.CurrentSChannel.ActiveImage;
                this._TSInfo.Location = new Point(247, 520);
                this._TSInfo.IsDefaultColorKey = true;
                this._TSInfo.Size = new Size(218, 80);
                this._TSInfo.Enabled = false;
                this.Controls.Add(this._TSInfo);
                

                // After load, the external tiles' visibility is driven by the module status
                // handlers. _EPDiffInfo can be moved away from this default slot by RelayoutACM.
                this._EPAInfo.HeaderImage = ExternalModules.Entity.ExtPA.ActiveImage;
                this._EPAInfo.Location = new Point(247, 610);
                this._EPAInfo.IsDefaultColorKey = true;
                this._EPAInfo.Size = new Size(218, 80);
                this._EPAInfo.Enabled = false;
                this.Controls.Add(this._EPAInfo);
               

                this._EPBInfo.HeaderImage = ExternalModules.Entity.ExtPB.ActiveImage;
                this._EPBInfo.Location = new Point(15, 700);
                this._EPBInfo.IsDefaultColorKey = true;
                this._EPBInfo.Size = new Size(218, 80);
                this._EPBInfo.Enabled = false;
                this.Controls.Add(this._EPBInfo);
               

                this._EPDiffInfo.HeaderImage = ExternalModules.Entity.ExtDiff.ActiveImage;
                this._EPDiffInfo.Location = new Point(247, 700);
                this._EPDiffInfo.IsDefaultColorKey = true;
                this._EPDiffInfo.Size = new Size(218, 80);
                this._EPDiffInfo.Enabled = false;
                this.Controls.Add(this._EPDiffInfo);
                
                // These four buttons are hidden in InitializeComponent and appear only in the full
                // layout.
                this.btnBlueTooth.Visible = true;
                this.btn24V.Visible = true;
                this.btnNotify.Visible = true;
                this.btnSnapShot.Visible = true;

                btnSnapShot.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnSnapShot.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;
                btn24V.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btn24V.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;
                btnNotify.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnNotify.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;
                btnBlueTooth.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnBlueTooth.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;
                btnLock.BackColor = ThemesManager.Theme.ucRunningInfoBackClr;
                btnLock.ActivedBackColor = ThemesManager.Theme.LabelBoxActivedBackColor;

                btnSnapShot.Round = btn24V.Round = btnNotify.Round = btnBlueTooth.Round = btnLock.Round = true;
                this.btnNotify.Image = Resources.ImagesManager.ControlCenter.Notify;
                this.btnNotify.Tapped += btnNotify_Tapped;

                this.btnLock.Image = Resources.ImagesManager.ControlCenter.LockDisabled;
                this.btnLock.ActiveImage = Resources.ImagesManager.ControlCenter.Lock;
                this.btnLock.TransParent = false;

                // These are initial images only. RegisterEvents soon replaces the 24 V and
                // Bluetooth images with ones that match the actual loop power and BLE state.
                this.btn24V.Image = Resources.ImagesManager.ControlCenter.V24On;
                this.btnBlueTooth.Image = Resources.ImagesManager.ControlCenter.BlueToothOff;
                this.btnSnapShot.Image = Resources.ImagesManager.ControlCenter.SnapShot;

                // Without Bluetooth, the 24 V button grows to 100 by 170 and moves up to (247,
                // 250). There it fills both the hidden Bluetooth slot and its own slot at y 340.
                if (!VALBERAHost.BTEnable)
                {
                    this.btnBlueTooth.Visible = false;
                    this.btn24V.Size = new Size(100, 170);
                    this.btn24V.Location = new Point(247, 250);
                }
                // With copying supported, every value tile except the current-loop one routes taps
                // to _Info_Tapped and is enabled. Removing the module-info handlers first is
                // harmless, since removing a delegate that was never added does nothing, and it
                // keeps a tile from holding both handlers.
                if (SupportCopy)
                {
                    this._EMInfo.Tapped += _Info_Tapped;
                    this._ESInfo.Tapped += _Info_Tapped;
                    this._TMInfo.Tapped += _Info_Tapped;
                    this._TSInfo.Tapped += _Info_Tapped;
                    this._EPAInfo.Tapped -= ShowPAInfo;
                    this._EPBInfo.Tapped -= ShowPBInfo;
                    this._EPDiffInfo.Tapped -= ShowDiffInfo;
                    this._EPAInfo.Tapped += _Info_Tapped;
                    this._EPBInfo.Tapped += _Info_Tapped;
                    this._EPDiffInfo.Tapped += _Info_Tapped;
                    this._EMInfo.Enabled = this._ESInfo.Enabled = this._TMInfo.Enabled = this._TSInfo.Enabled = this._EPAInfo.Enabled = this._EPBInfo.Enabled = this._EPDiffInfo.Enabled = true;
                }
                else
                {
                    // Without copying, only the three external pressure tiles become tappable,
                    // each opening its module information. The electrical and temperature tiles
                    // stay disabled.
                    this._EPAInfo.Tapped -= _Info_Tapped;
                    this._EPBInfo.Tapped -= _Info_Tapped;
                    this._EPDiffInfo.Tapped -= _Info_Tapped;
                    this._EPAInfo.Tapped += ShowPAInfo;
                    this._EPBInfo.Tapped += ShowPBInfo;
                    this._EPDiffInfo.Tapped += ShowDiffInfo;
                    this._EPAInfo.Enabled = this._EPBInfo.Enabled = this._EPDiffInfo.Enabled = true;
                }
            }

            // Hooking Disposed means the events registered by RegisterEvents are also detached on
            // disposal, not only in OnClosing.
            this.Disposed += ucRunningInfoForm_Disposed;

            base.ResumeLayout();
        }

        /// <summary>
        /// Counts the entries returned by GetFiles in the snapshots folder, but only when the SD
        /// card path exists. A missing card returns 0, and so does any exception while listing,
        /// such as a missing snapshots folder.
        /// </summary>
        private int GetSnapshotCount()
        {
            if (Directory.Exists(FilePath.SDCard))
            {
                var folder = new DirectoryInfo(FilePath.Snapshots);
                try
                {
                    var files = folder.GetFiles();
                    return files.Length;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Opens a unit picker over Tempunits (K, F and C, all marked true) with the current
        /// temperature unit preselected. The choice is applied only when the dialog returns OK.
        /// </summary>
        private void _TempInfo_Tapped(object sender, EventArgs e)
        {
            UIHelper.UIThread(this,
             delegate
             {
                 // The using block disposes the dialog once it closes, whatever the result.
                 using (SelectionsBoxForm _Dialog = new SelectionsBoxForm(Tempunits, BMP.Entity.TemperatureVar.Unit))
                 {
                     _Dialog.Title = StringsManager.GetString("UnitSelect");
                     if (_Dialog.ShowDialog() == DialogResult.OK)
                     {
                         BMP.Entity.SetTemperatureUnit(_Dialog.unit as TemperatureUnit);
                     }
                 }
             }
            , delegate { _ATMInfo.Tapped -= _ATMInfo_Tapped; }
            );
        }
        /// <summary>
        /// Does nothing once SetTappedATMEnable(false) has cleared _ChangeATMUnitEnable. Otherwise
        /// it shows a unit picker built from BMP.Entity's unit options, current unit and pressure
        /// range, plus the custom unit count. Any exception raised while showing the dialog is
        /// logged instead of propagating.
        /// </summary>
        private void _ATMInfo_Tapped(object sender, EventArgs e)
        {
            UIThreadDelegate iFunc;

            if (_ChangeATMUnitEnable)
            {   
                iFunc = delegate
                {
                    try
                    {
                        using (SelectionsBoxForm _Dialog = new SelectionsBoxForm(BMP.Entity.UnitOptions, BMP.Entity.Unit, CustomUnitEditForm.CUSTOM_COUNT, true, BMP.Entity.PRange))
                        {
                            _Dialog.Title = StringsManager.GetString("UnitSelect");
                            if (_Dialog.ShowDialog() == DialogResult.OK)
                            {
                                // SetUnit reports rejection by returning false. The dialog has
                                // already closed, so the only feedback is the error sound.
                                if (!BMP.Entity.SetUnit(_Dialog.unit))
                                    Sound.Error();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        LogHelper.WriteInfo(typeof(int), "~~" + exp.Message.ToString());
                    }
                };
                UIHelper.UIThread(this, iFunc,
                    delegate { _ATMInfo.Tapped -= _ATMInfo_Tapped; });
            }
        }

        /// <summary>
        /// Registration happens before base.OnLoad runs, so the tiles already hold current values
        /// by then.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.RegisterEvents(true);
            this.RegisterModule(true);

            base.OnLoad(e);
        }

        /// <summary>
        /// Always unsubscribes first and resubscribes only when isRegister is true. Repeated calls
        /// therefore never attach a handler twice, and a call with false fully detaches. After each
        /// subscription the handler is called once with the current state, so the display does not
        /// wait for the next event.
        /// </summary>
        private void RegisterEvents(bool isRegister)
        {
            SystemClock.OnDateTimeChanged -= new OnDateTimeChangedHandler(SystemClock_OnDateTimeChanged);

            PowerManager.OnBatteryStatusInfoChanged -= new OnBatteryStatusInfoChangedHandler(PowerManager_OnBatteryStatusInfoChanged);

            BLEService.Instance.OnStatusChanged -= new BLEService.OnStatusChangedHandle(Entity_OnBLEStateChanged);
            BMP.Entity.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(ATM_OnPVChanged);
            ExceptionManager.OnExceptionDiagnosingStatusChanged -= new OnExeptionDiagnosingStatusChangedHandlder(ExceptionDiagnosingStatusChanged);
            ElectricityM.Entity.OnLoopPowerEnabledChanged -= new OnLoopPowerEnabledChangedEventHandler(Entity_OnLoopPowerEnabledChanged);

            if (isRegister)
            {
                SystemClock.OnDateTimeChanged += new OnDateTimeChangedHandler(SystemClock_OnDateTimeChanged);
                SystemClock_OnDateTimeChanged(this, DateTimeEx.Now);

                PowerManager.OnBatteryStatusInfoChanged += new OnBatteryStatusInfoChangedHandler(PowerManager_OnBatteryStatusInfoChanged);
                PowerManager_OnBatteryStatusInfoChanged(null, PowerManager.BatteryInfo);

                BMP.Entity.OnTaredVarChanged += new OnTaredVarChangedEventHandler(ATM_OnPVChanged);
                // ATM_OnPVChanged ignores both arguments and reads BMP.Entity directly, so passing
                // nulls is enough to refresh the pressure and temperature tiles.
                ATM_OnPVChanged(null, null);
                ElectricityM.Entity.OnLoopPowerEnabledChanged += new OnLoopPowerEnabledChangedEventHandler(Entity_OnLoopPowerEnabledChanged);
                Entity_OnLoopPowerEnabledChanged(ElectricityM.Entity, ElectricityM.Entity.LoopPowerEnabled);

                if (VALBERAHost.BTEnable)
                {
                    BLEService.Instance.OnStatusChanged += new BLEService.OnStatusChangedHandle(Entity_OnBLEStateChanged);
                    // The current status is passed as both the current and the previous state.
                    // Only the current one affects the image.
                    this.Entity_OnBLEStateChanged(BLEService.Instance.Status, BLEService.Instance.Status);
                }
                else
                {
                    // When the host disables Bluetooth, the button is forced to the off image and
                    // disabled, and no BLE subscription is made.
                    btnBlueTooth.Image = Resources.ImagesManager.ControlCenter.BlueToothOff;
                    btnBlueTooth.Enabled = false;
                }

                ExceptionManager.OnExceptionDiagnosingStatusChanged += new OnExeptionDiagnosingStatusChangedHandlder(ExceptionDiagnosingStatusChanged);
                // The alarm image is shown at load when any diagnosable exception is already
                // recorded.
                ExceptionDiagnosingStatusChanged(ExceptionManager.DiagnosableExceptions.Count > 0);
            }
        }

        /// <summary>
        /// Applies the same unsubscribe-then-resubscribe pattern as RegisterEvents to the channel
        /// value events and the external module status events. Each handler is primed once after it
        /// subscribes.
        /// </summary>
        private void RegisterModule(bool isRegister)
        {
            ADCurrent.Entity.CurrentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(ACM_OnProcessValueChanged);
            ElectricityM.Entity.CurrentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(EM_OnProcessValueChanged);
            ElectricityS.Entity.CurrentChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(ES_OnProcessValueChanged);
            Temperature.Entity.CurrentMChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(TM_OnProcessValueChanged);
            Temperature.Entity.CurrentSChannel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(TS_OnProcessValueChanged);
            ExternalModules.Entity.ExtPA.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(EPA_OnProcessValueChanged);
            ExternalModules.Entity.ExtPB.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(EPB_OnProcessValueChanged);
            ExternalModules.Entity.ExtDiff.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(EPDiff_OnProcessValueChanged);
            ExternalModules.Entity.ExtPB.OnModuleStatusChanged -= ExtPB_OnModuleStatusChanged;
            ExternalModules.Entity.ExtPA.OnModuleStatusChanged -= ExtPA_OnModuleStatusChanged;
            ExternalModules.Entity.ExtDiff.OnModuleStatusChanged -= ExtDiff_OnModuleStatusChanged;

            if (isRegister)
            {
                ADCurrent.Entity.CurrentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(ACM_OnProcessValueChanged);
                ACM_OnProcessValueChanged(null);

                ElectricityM.Entity.CurrentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(EM_OnProcessValueChanged);
                EM_OnProcessValueChanged(null);

                ElectricityS.Entity.CurrentChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(ES_OnProcessValueChanged);
                ES_OnProcessValueChanged(null);

                Temperature.Entity.CurrentMChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(TM_OnProcessValueChanged);
                TM_OnProcessValueChanged(null);

                Temperature.Entity.CurrentSChannel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(TS_OnProcessValueChanged);
                TS_OnProcessValueChanged(null);

                ExternalModules.Entity.ExtPA.OnProcessValueChanged += new OnProcessValueChangedEventHandler(EPA_OnProcessValueChanged);
                EPA_OnProcessValueChanged(null);

                ExternalModules.Entity.ExtPB.OnProcessValueChanged += new OnProcessValueChangedEventHandler(EPB_OnProcessValueChanged);
                EPB_OnProcessValueChanged(null);

                ExternalModules.Entity.ExtDiff.OnProcessValueChanged += new OnProcessValueChangedEventHandler(EPDiff_OnProcessValueChanged);
                EPDiff_OnProcessValueChanged(null);

                ExternalModules.Entity.ExtPB.OnModuleStatusChanged += ExtPB_OnModuleStatusChanged;
                // The status handlers are primed after the value handlers, so the external tiles
                // are shown, hidden and positioned according to their status at load.
                ExtPB_OnModuleStatusChanged(ExternalModules.Entity.ExtPB, ExternalModules.Entity.ExtPB.ModuleStatus);

                ExternalModules.Entity.ExtPA.OnModuleStatusChanged += ExtPA_OnModuleStatusChanged;
                ExtPA_OnModuleStatusChanged(ExternalModules.Entity.ExtPA, ExternalModules.Entity.ExtPA.ModuleStatus);

                ExternalModules.Entity.ExtDiff.OnModuleStatusChanged += ExtDiff_OnModuleStatusChanged;
                ExtDiff_OnModuleStatusChanged(ExternalModules.Entity.ExtDiff, ExternalModules.Entity.ExtDiff.ModuleStatus);
            }
        }

        /// <summary>
        /// Positions the differential tile from the online state of external A and B. With both
        /// online it sits after B at (247, 700). With only A online it takes B's slot at (15, 700).
        /// With A offline it takes A's slot at (247, 610), whatever B's state.
        /// </summary>
        private void RelayoutACM()
        {

            // Unlike the data handlers, this call passes an empty second delegate, so that path
            // unsubscribes nothing.
            UIHelper.UIThread(this
              , delegate
              {
                  if (ExternalModules.Entity.ExtPA.IsOnline && ExternalModules.Entity.ExtPB.IsOnline)
                  {
                      this._EPDiffInfo.Location = new Point(247, 700);
                  }
                  else
                      this._EPDiffInfo.Location = ExternalModules.Entity.ExtPA.IsOnline ? new Point(15, 700) : new Point(247, 610);
              }
              , delegate
              { }
              );
        }

        /// <summary>
        /// Copies the current-loop channel's unit name and formatted value into its tile. The
        /// sender is unused, which is why RegisterModule can prime it with null. Its second
        /// delegate removes all module subscriptions, not just this one.
        /// </summary>
        private void ACM_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    this._ACMInfo.UnitText = ADCurrent.Entity.CurrentChannel.UnitName;
                    this._ACMInfo.ValueText = ADCurrent.Entity.CurrentChannel.PVText;
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        /// <summary>
        /// Here the unit is taken from the channel's PV variable, unlike the current-loop tile,
        /// which reads UnitName from the channel itself.
        /// </summary>
        private void EM_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    this._EMInfo.UnitText = ElectricityM.Entity.CurrentChannel.PV.UnitName;
                    this._EMInfo.ValueText = ElectricityM.Entity.CurrentChannel.PVText;
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        private void ES_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    this._ESInfo.UnitText = ElectricityS.Entity.CurrentChannel.PV.UnitName;
                    this._ESInfo.ValueText = ElectricityS.Entity.CurrentChannel.PVText;
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        /// <summary>
        /// Shows the main temperature channel when LoadChannelCode is at most 2, and placeholders
        /// otherwise. Together with TS_OnProcessValueChanged, code 2 shows both tiles, codes below
        /// 2 show only this one, and codes above 2 show only the secondary one. The header image is
        /// re-read on each update.
        /// </summary>
        private void TM_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    if (Temperature.Entity.LoadChannelCode <= 2)
                    {
                        this._TMInfo.UnitText = Temperature.Entity.CurrentMChannel.PV.UnitName;
                        this._TMInfo.ValueText = Temperature.Entity.CurrentMChannel.PVText;
                        this._TMInfo.HeaderImage = Temperature.Entity.CurrentMChannel.ActiveImage;
                    }
                    else
                    {
                        this._TMInfo.UnitText = NotUnitString;
                        this._TMInfo.ValueText = "---";
                    }
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        /// <summary>
        /// Mirror of TM_OnProcessValueChanged with the condition reversed (at least 2). The
        /// placeholder branch leaves the previous header image in place.
        /// </summary>
        private void TS_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {

                    if (Temperature.Entity.LoadChannelCode >= 2)
                    {
                        this._TSInfo.HeaderImage = Temperature.Entity.CurrentSChannel.ActiveImage;
                        this._TSInfo.UnitText = Temperature.Entity.CurrentSChannel.PV.UnitName;
                        this._TSInfo.ValueText = Temperature.Entity.CurrentSChannel.PVText;
                    }
                    else
                    {
                        this._TSInfo.UnitText = NotUnitString;
                        this._TSInfo.ValueText = "---";
                    }
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        /// <summary>
        /// Fills the external A tile from its PV unit and formatted value. Visibility is handled
        /// separately by ExtPA_OnModuleStatusChanged.
        /// </summary>
        private void EPA_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    this._EPAInfo.UnitText = ExternalModules.Entity.ExtPA.PV.UnitName;
                    this._EPAInfo.ValueText = ExternalModules.Entity.ExtPA.PVText;
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        /// <summary>
        /// Shows the external A tile only for ModuleStatus.ONLINE and hides it for every other
        /// status. It then repositions the differential tile, whose slot depends on A and B.
        /// RelayoutACM reads IsOnline rather than this status argument.
        /// </summary>
        private void ExtPA_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this,
                delegate {
                    if (status == ModuleStatus.ONLINE)
                    {
                        this._EPAInfo.Show();
                    }
                    else
                    {
                        this._EPAInfo.Hide();
                    }
                    RelayoutACM();
                },
                delegate
                {
                    this.RegisterModule(false);
                }
            );
        }

        private void EPB_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    this._EPBInfo.UnitText = ExternalModules.Entity.ExtPB.PV.UnitName;
                    this._EPBInfo.ValueText = ExternalModules.Entity.ExtPB.PVText;
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }

        /// <summary>
        /// Same show/hide rule for the external B tile, followed by the same relayout of the
        /// differential tile.
        /// </summary>
        private void ExtPB_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    if (status == ModuleStatus.ONLINE)
                    {
                        this._EPBInfo.Show();
                    }
                    else
                    {
                        this._EPBInfo.Hide();
                    }
                    RelayoutACM();
                },
                delegate
                {
                    this.RegisterModule(false);
                }
            );
        }

        private void EPDiff_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this
                , delegate
                {
                    this._EPDiffInfo.UnitText = ExternalModules.Entity.ExtDiff.PV.UnitName;
                    this._EPDiffInfo.ValueText = ExternalModules.Entity.ExtDiff.PVText;
                }
                , delegate
                {
                    this.RegisterModule(false);
                }
                );
        }
        /// <summary>
        /// The differential tile's visibility follows its own status, while its position is
        /// recomputed from the A and B modules.
        /// </summary>
        private void ExtDiff_OnModuleStatusChanged(IModule sender, ModuleStatus status)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    if (status == ModuleStatus.ONLINE)
                    {
                        this._EPDiffInfo.Show();
                    }
                    else
                    {
                        this._EPDiffInfo.Hide();
                    }
                    RelayoutACM();
                },
                delegate
                {
                    this.RegisterModule(false);
                }
            );
        }

        /// <summary>
        /// Wired only when SupportCopy was true at construction. It hands the tapped tile's
        /// ValueText to the host callback, and on a true result shows a "copied" message and closes
        /// the panel. Nothing happens when no callback is set or the sender is not a running-info
        /// tile.
        /// </summary>
        private void _Info_Tapped(object sender, EventArgs e)
        {
            if (OnGetItemValueText != null && sender is ucRuningInfoButton)
            {
                ucRuningInfoButton _RunningInfo = (ucRuningInfoButton)sender;
                bool isCopy = false;
                if (OnGetItemValueText(_RunningInfo.ValueText))
                {
                    isCopy = true;
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("RunningInfo_Coppied")
                        , StringsManager.GetString("RunningInfo")
                        , MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                if (isCopy)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Opens the module information dialog modally for external A, passing its serial number
        /// and software version text. It does this only while the module is online; a tap while
        /// offline does nothing.
        /// </summary>
        private void ShowPAInfo(object sender, EventArgs e)
        {
            if (ExternalModules.Entity.ExtPA.IsOnline)
            {
                var _ExtPA = ExternalModules.Entity.ExtPA;
                using (ModuleInformationForm _ModuleInformation = new ModuleInformationForm(_ExtPA, _ExtPA.SN, _ExtPA.SWVersion.ToString()))
                {
                    _ModuleInformation.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Same as ShowPAInfo, but for external B.
        /// </summary>
        private void ShowPBInfo(object sender, EventArgs e)
        {
            if (ExternalModules.Entity.ExtPB.IsOnline)
            {
                var _ExtPB = ExternalModules.Entity.ExtPB;
                using (ModuleInformationForm _ModuleInformation = new ModuleInformationForm(_ExtPB, _ExtPB.SN, _ExtPB.SWVersion.ToString()))
                {
                    _ModuleInformation.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Unlike ShowPAInfo and ShowPBInfo, this is gated on the differential pressure config
        /// being enabled rather than on the module being online, and it passes only the module.
        /// </summary>
        private void ShowDiffInfo(object sender, EventArgs e)
        {
            if (DifferentialPressureModuleConfig.Enable)
            {
                var _ExtDiff = ExternalModules.Entity.ExtDiff;
                using (ModuleInformationForm _ModuleInformation = new ModuleInformationForm(_ExtDiff))
                {
                    _ModuleInformation.ShowDialog();
                }
            }
        }

        /// <summary>
        /// The date goes into the tile's unit line and the time into its value line.
        /// </summary>
        private void SystemClock_OnDateTimeChanged(object sender, DateTimeEx dateTimeEx)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    this._DateTimeInfo.UnitText = dateTimeEx.ToDateString();
                    this._DateTimeInfo.ValueText = dateTimeEx.ToTimeString();
                },
                delegate
                {
                    this.RegisterEvents(false);
                }
            );
        }

        /// <summary>
        /// Forwards the tap to the static host callback unless SetTappedDataTimeEventEnable(false)
        /// disabled it or no callback is set.
        /// </summary>
        private void _DateTimeInfo_Tapped(object sender, EventArgs e)
        {
            if (isTappedDataTimeEventEnable)
            {
                if (OnSystemDateTimeInfoTapped != null)
                    OnSystemDateTimeInfoTapped(sender, e);
            }
        }

        /// <summary>
        /// Writes only the charge percentage, into the unit line; for example, LifePercent 85
        /// becomes "85% " with a trailing space. The value line is never set here.
        /// </summary>
        private void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo batInfo)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    this._BatteryInfo.UnitText = batInfo.LifePercent.ToString() + "% ";
                },
                delegate
                {
                    this.RegisterEvents(false);
                }
            );
        }

        private void _BatteryInfo_Tapped(object sender, EventArgs e)
        {
            if (isTappedBatteryEventEnable)
            {
                if (OnBatteryInfoTapped != null)
                {
                    OnBatteryInfoTapped(sender, e);
                }
            }
        }

        /// <summary>
        /// Subscribed to BMP.Entity's tared-variable event, but it refreshes both the pressure and
        /// temperature tiles from that entity, so one event keeps both current.
        /// </summary>
        private void ATM_OnPVChanged(IChannel sender, TVar value)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    this._ATMInfo.UnitText = BMP.Entity.UnitName;
                    this._ATMInfo.ValueText = BMP.Entity.PVText;
                    this._TempInfo.UnitText = BMP.Entity.TemperatureVar.UnitName;
                    this._TempInfo.ValueText = BMP.Entity.TemperatureVar.ValueText;
                },
                delegate
                {
                    this.RegisterEvents(false);
                }
            );
        }

        /// <summary>
        /// Toggles the global screen lock and closes the panel. Exceptions are logged under this
        /// type instead of reaching the UI. If setting Locked throws, Close is skipped and the
        /// panel stays open.
        /// </summary>
        private void btnLock_Tapped(object sender, EventArgs e)
        {

            try
            {
                ScreenLocker.Entity.Locked = !ScreenLocker.Entity.Locked;
                this.Close();
            }
            catch (Exception exp)
            {
                LogHelper.WriteInfo(typeof(ucControlCenter), exp.ToString());
            }
        }

        /// <summary>
        /// Broadcasting and Connected each have their own image; every other status shows the off
        /// image.
        /// </summary>
        private void Entity_OnBLEStateChanged(BLEServiceStatus curStatus, BLEServiceStatus preStatus)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    if (curStatus == BLEServiceStatus.Broadcasting)
                        this.btnBlueTooth.Image = Resources.ImagesManager.ControlCenter.BlueToothOn;
                    else if (curStatus == BLEServiceStatus.Connected)
                        this.btnBlueTooth.Image = Resources.ImagesManager.ControlCenter.BlueToothConnected;
                    else
                        this.btnBlueTooth.Image = Resources.ImagesManager.ControlCenter.BlueToothOff;
                },
                delegate { this.RegisterEvents(false); }
            );

        }

        /// <summary>
        /// A tap while connected or broadcasting stops broadcasting and stores Bluetooth as closed
        /// in the BLE settings. Any other status starts broadcasting and stores it as opened. This
        /// handler leaves the button image alone; Entity_OnBLEStateChanged sets it when the status
        /// event arrives.
        /// </summary>
        private void btnBlueTooth_Tapped(object sender, EventArgs e)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    if (BLEService.Instance.Status == BLEServiceStatus.Connected || BLEService.Instance.Status == BLEServiceStatus.Broadcasting)
                    {
                        BLEService.Instance.StopBroadcasting();
                        Configs.BLESettings.IsOpened = false;
                    }
                    else
                    {
                        BLEService.Instance.StartBroadcasting();
                        Configs.BLESettings.IsOpened = true;
                    }
                },
                delegate { this.RegisterEvents(false); }
            );
        }
        /// <summary>
        /// The image follows the flag passed by the event: the on image when enabled, the off image
        /// otherwise.
        /// </summary>
        private void Entity_OnLoopPowerEnabledChanged(ElectricityM electricity, bool enabled)
        {

            UIHelper.UIThread(this,
                delegate
                {
                    this.btn24V.Image = enabled ? Resources.ImagesManager.ControlCenter.V24On : Resources.ImagesManager.ControlCenter.V24Off;
                },
                delegate { this.RegisterEvents(false); }
            );
        }
        /// <summary>
        /// Created once per instance and passed to GlobalPopupManager.ShowMessagePopup as the
        /// identifier of the HART warning popup.
        /// </summary>
        private Guid _HARTIPIR_CLOSE24V_FORMID = Guid.NewGuid();
        /// <summary>
        /// Toggles loop power, with one exception. With a HART channel in IPIR mode and power
        /// already on, it refuses to switch off and shows a warning popup instead. Switching on is
        /// always allowed; for example, HART, IPIR and power off leads to SetLoopPower(true). The
        /// button image changes only through Entity_OnLoopPowerEnabledChanged.
        /// </summary>
        private void btn24V_Tapped(object sender, EventArgs e)
        {
            if (ElectricityM.Entity.CurrentChannel.FunctionType == FunctionType.HART)
            {
                if (ElectricityM.Entity.HARTChannel.IsIPIR&&ElectricityM.Entity.LoopPowerEnabled == true)
                {
                    GlobalPopupManager.ShowMessagePopup(_HARTIPIR_CLOSE24V_FORMID, StringsManager.GetString("HART_IPIR_Close24V"), StringsManager.GetString("HART"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                    ElectricityM.Entity.SetLoopPower(!ElectricityM.Entity.LoopPowerEnabled);
            }
            else
                ElectricityM.Entity.SetLoopPower(!ElectricityM.Entity.LoopPowerEnabled);
        }

        /// <summary>
        /// Closes the panel first, then lets a one-shot 200 ms WinForms timer perform the screen
        /// copy. The capture therefore runs from the message loop after Close has been handled, not
        /// inside this tap. The tick disables and disposes its own timer, so it fires only once.
        /// </summary>
        private void btnSnapshot_Click(object sender, EventArgs e)
        {
            this.Close();
            var shot = new System.Windows.Forms.Timer();
            shot.Tick += (s, a) =>
            {
                shot.Enabled = false;
                // Tells the snapshot service whether this instance was opened as the SDC control
                // center.
                Snapshot.Entity.isSDC = this.IsSDCControlCenter;
                Snapshot.Entity.CopyScreen();
                shot.Dispose();
            };
            shot.Interval = 200;
            shot.Enabled = true;
        }

        private void btnNotify_Tapped(object sender, EventArgs e)
        {
            if (OnDiagnosisCenterTapped != null)
                OnDiagnosisCenterTapped(sender, e);
        }

        /// <summary>
        /// Shows the alarm image when diagnosed is true and the normal notify image otherwise.
        /// </summary>
        private void ExceptionDiagnosingStatusChanged(bool diagnosed)
        {
            UIHelper.UIThread(this,
                delegate
                {
                    if (diagnosed)
                    {
                        this.btnNotify.Image = Resources.ImagesManager.ControlCenter.NotifyAlarm;
                    }
                    else
                    {
                        this.btnNotify.Image = Resources.ImagesManager.ControlCenter.Notify;
                    }
                },
                delegate
                {
                    this.RegisterEvents(false);
                }
            );
        }

        /// <summary>
        /// Detaches the system-level events on disposal. Calling it after OnClosing already did is
        /// harmless, because RegisterEvents(false) only removes handlers.
        /// </summary>
        private void ucRunningInfoForm_Disposed(object sender, EventArgs e)
        {
            this.RegisterEvents(false);
        }

        /// <summary>
        /// Clock, battery, pressure, BLE, loop power and diagnosis events are detached before the
        /// base closing logic runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.RegisterEvents(false);

            base.OnClosing(e);
        }

        /// <summary>
        /// Wired both to btnBack's Tapped event and to the form's own Click.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public void SetTappedDataTimeEventEnable(bool enable)
        {
            this.isTappedDataTimeEventEnable = enable;
        }

        public void SetTappedBatteryEventEnable(bool enable)
        {
            this.isTappedBatteryEventEnable = enable;
        }

        /// <summary>
        /// Sets both the dialog flag and the tile's Enabled state, so the pressure tile is disabled
        /// as well as ignoring taps.
        /// </summary>
        public void SetTappedATMEnable(bool enable)
        {
            this._ChangeATMUnitEnable = enable;
            this._ATMInfo.Enabled = enable;
        }
        /// <summary>
        /// Backing field for IsSDCControlCenter, which btnSnapshot_Click copies into the snapshot
        /// service.
        /// </summary>
        bool bz = false;
        public bool IsSDCControlCenter { get =>bz ; set => bz = value; }
       

        #region Windows Form Designer generated code

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-created buttons. All except btnLock and btnBack start hidden and are shown only
        /// by the non-lock constructor path.
        /// </summary>
        private VALBERA.Windows.Forms.ucButton btnLock;
        private VALBERA.Windows.Forms.ucButton btnBlueTooth;
        private VALBERA.Windows.Forms.ucButton btn24V;
        private VALBERA.Windows.Forms.ucButton btnNotify;
        /// <summary>
        /// Spans the full 480-pixel width across the top, 56 pixels high, and closes the panel when
        /// tapped.
        /// </summary>
        private VALBERA.Windows.Forms.ucButton btnBack;
        private VALBERA.Windows.Forms.ucButton btnSnapShot;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // 窗口退出时，释放防止后台执行的资源
            if (_Timer != null)
            {
                _Timer.Enabled = false;
                _Timer.Dispose();
                // Cleared so a second Dispose call skips this block.
                _Timer = null;
            }


            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBlueTooth = new VALBERA.Windows.Forms.ucButton();
            this.btnLock = new VALBERA.Windows.Forms.ucButton();
            this.btn24V = new VALBERA.Windows.Forms.ucButton();
            this.btnNotify = new VALBERA.Windows.Forms.ucButton();
            this.btnBack = new VALBERA.Windows.Forms.ucButton();
            this.btnSnapShot = new ucButton();
            this.SuspendLayout();
            // 
            // btnBlueTooth
            // 
            this.btnBlueTooth.Location = new System.Drawing.Point(247, 250);
            this.btnBlueTooth.Name = "btnBlueTooth";
            this.btnBlueTooth.Size = new System.Drawing.Size(100, 80);
            this.btnBlueTooth.TabIndex = 1;
            this.btnBlueTooth.TextHeight = 50;
            this.btnBlueTooth.TransParent = false;
            this.btnBlueTooth.Tapped += new System.EventHandler(this.btnBlueTooth_Tapped);
            this.btnBlueTooth.Visible = false;
            // 
            // btnLock
            // 
            this.btnLock.Location = new System.Drawing.Point(247, 70);
            this.btnLock.Name = "btnLock";
            this.btnLock.Size = new System.Drawing.Size(100, 170);
            this.btnLock.TabIndex = 0;
            this.btnLock.TextHeight = 50;
            this.btnLock.TransParent = false;
            this.btnLock.Tapped += new System.EventHandler(this.btnLock_Tapped);
            // 
            // btn24V
            // 
            this.btn24V.Location = new System.Drawing.Point(247, 340);
            this.btn24V.Name = "btn24V";
            this.btn24V.Size = new System.Drawing.Size(100, 80);
            this.btn24V.TabIndex = 1;
            this.btn24V.TextHeight = 50;
            this.btn24V.TransParent = false;
            this.btn24V.Tapped += new System.EventHandler(this.btn24V_Tapped);
            this.btn24V.Visible = false;
            // 
            // btnNotify
            // 
            this.btnNotify.Location = new System.Drawing.Point(365, 250);
            this.btnNotify.Name = "btnNotify";
            this.btnNotify.Size = new System.Drawing.Size(100, 170);
            this.btnNotify.TabIndex = 1;
            this.btnNotify.TextHeight = 50;
            this.btnNotify.TransParent = false;
            this.btnNotify.Visible = false;
            // 
            // btnSnapShot
            // 
            this.btnSnapShot.Location = new System.Drawing.Point(365, 70);
            this.btnSnapShot.Size = new System.Drawing.Size(100, 170);
            this.btnSnapShot.Name = "btnSnapShot";
            this.btnSnapShot.TransParent = false;
            this.btnSnapShot.Tapped += new EventHandler(btnSnapshot_Click);
            this.btnSnapShot.Visible = false;

            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 0);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(480, 56);
            this.btnBack.TabIndex = 0;
            this.btnBack.TextHeight = 50;
            this.btnBack.TransParent = true;
            this.btnBack.Tapped += new System.EventHandler(this.BtnBack_Click);

            // 
            // ucControlCenter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.btnNotify);
            this.Controls.Add(this.btn24V);
            this.Controls.Add(this.btnBlueTooth);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnLock);
            this.Controls.Add(this.btnSnapShot);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucControlCenter";
            this.StatusBarVisible = false;
            this.Text = "ucControlCenter";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}

/*
 * MainForm is the touch-screen home form. It builds a paged 3×3 grid of buttons from
 * Applications.Apps, and it opens the calibrator on its first activation. It watches battery
 * status to warn once and then start a timed low-power shutdown. It answers PowerManager's sleep,
 * resume and shutdown callbacks by putting the measurement modules to sleep or waking them. It
 * also wires the SDC/HART hooks, so that a CalibratorForm can be raised over the SDC screen and
 * the shared SDC status bar follows the active form. The constructor registers all events. OnLoad
 * then starts a polling timer, and that timer subscribes to battery changes only once the form is
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;

using VALBERA.SDC;
using VALBERA.Core;
using VALBERA.Core.Power;
using VALBERA.Core.Platform;
using VALBERA.Core.Settings;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.Resources;
using VALBERA.App.Base;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Temperature;
using VALBERA.Module.ADCurrent;
using SelreFen.OS;
using SelreFen.IO.Log;
using VALBERA.UI.Calibrator;
using VALBERA.UI.Setup;
using VALBERA.UI.Base;
using VALBERA.UI.Base.Channels;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.HART;
using VALBERA.UI.Fieldbus;
using VALBERA.SDCControls;
using VALBERA.SDCControls.Forms;
using VALBERA.SDCControls.BaseComponent;
using VALBERA.Module.Pressure;



namespace VALBERA.UI
{
	public partial class MainForm : ucWndProcForm
	{
		/// <summary>
		/// Refers to the calibrator dialog only while btnCalibrator_Tapped shows it modally, and is
		/// null otherwise; OpenCalibrator and CloseCalibratorForm test it to avoid opening a second
		/// one or closing a missing one.
		/// </summary>
		private VALBERA.UI.Calibrator.CalibratorForm CalibratorForm = null;
		/// <summary>
		/// Set true at the end of the constructor and cleared by the first OnActivated, so the
		/// calibrator opens automatically exactly once.
		/// </summary>
		private bool _isFirstShow = false;
		/// <summary>
		/// Polls every 500 ms until the form is visible, then is disposed and set back to null.
		/// </summary>
		private System.Windows.Forms.Timer delayTimer = null;
		/// <summary>
		/// Created lazily when the shutdown limit is reached; while enabled it ticks every 120000
		/// ms, which is two minutes.
		/// </summary>
		private System.Windows.Forms.Timer lowPowerShutdownTimer = null;
		/// <summary>
		/// These three fields keep the battery state last recorded while the battery was low; a
		/// change in any of them re-arms the low-battery warning.
		/// </summary>
		private bool lastBatteryIsLow = false;
		private bool lastIsACOnline = false;
		private bool lastIsBatteryOk = false;
		/// <summary>
		/// Set when the low-battery warning has been shown. While it stays set, later low-battery
		/// events skip the warning and go on to the shutdown-limit check.
		/// </summary>
		private bool isBatterAlarmAlramed = false;
		private bool isShutdownAlarmed = false;
		/// <summary>
		/// Lets OnPowerToShutdownEvent block its caller until the UI thread has closed the
		/// power-off popup.
		/// </summary>
		private AutoResetEvent powerOffEvent = new AutoResetEvent(false);

		public MainForm()
		{
            InitializeComponent();

            // The form list and _ForegroundForm are shared with other ucForm code, so both are
            // changed under FormListLocker.
            lock (ucForm.FormListLocker)
            {
                ucForm._ucFormList.Add(this);
                _ForegroundForm = this;
            }

			base.SuspendLayout();

            btnCalibrator.Image = ImagesManager.Setup.Calibrator;
            btnDataManager.Image = ImagesManager.Setup.DataManager;
            btnSetup.Image = ImagesManager.Setup.SetupImg;

            btnCalibrator.ActiveImage = ImagesManager.Setup.Calibrator_Active;
            btnDataManager.ActiveImage = ImagesManager.Setup.DataManager_Active;
            btnSetup.ActiveImage = ImagesManager.Setup.Setup_Active;

            btnCalibrator.Font = new System.Drawing.Font("Lucida Sans Unicode", 16.0F, System.Drawing.FontStyle.Bold);
            btnDataManager.Font = new System.Drawing.Font("Lucida Sans Unicode", 16.0F, System.Drawing.FontStyle.Bold);
            btnSetup.Font = new System.Drawing.Font("Lucida Sans Unicode", 16.0F, System.Drawing.FontStyle.Bold);

            // The chained assignments give all three buttons the same alignment and TextHeight,
            // and they replace the designer's text heights of 58 and 60 with 70.
            btnCalibrator.Alignment = btnDataManager.Alignment = btnSetup.Alignment = Alignment.BottomCenter;
            btnCalibrator.TextHeight = btnDataManager.TextHeight = btnSetup.TextHeight = 70;

			pnl.BackColor = ThemesManager.Theme.PanelBackClr;

            // All four modules report to the same OnModuleInitialized handler, which acts only
            // when every module's finished flag is true.
            ElectricityM.OnElectricityMInitialized += new ElectricityM.OnElectricityMInitializedHandle(OnModuleInitialized);
            ElectricityS.OnElectricitySInitialized += new ElectricityS.OnElectricitySInitializedHandle(OnModuleInitialized);
            Temperature.OnTemperatureInitialized += new Temperature.OnTemperatureInitializedHandle(OnModuleInitialized);
            ADCurrent.OnADCurrentInitialized += new ADCurrent.OnADCurrentInitializedHandle(OnModuleInitialized);

            InterceptHomeKey = true;

			// OnPowerToShutdown is assigned rather than added, so it replaces any handler set
			// earlier; resume and sleep are subscribed with +=.
			PowerManager.OnPowerToShutdown = OnPowerToShutdownEvent;
			PowerManager.OnPowerResumed += this.PowerManager_OnPowerResumed;
			PowerManager.OnPowerToSleeped += this.PowerManager_OnPowerToSleeped;

            this.RegisterHartEvents(true);

			// Adds the app grid as a child of this form while layout is still suspended.
			this.InitialTabApps();

			_isFirstShow = true;
			base.ResumeLayout();
		}

        /// <summary>
        /// Closes out the startup form on its own thread by setting its DialogResult to Cancel and
        /// clearing the shared Entity. The null check on delayTimer keeps a second OnLoad from
        /// creating a second timer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            UIHelper.UIThread(StartingUpForm.Entity,
                () =>
                {
                    StartingUpForm.Entity.DialogResult = DialogResult.Cancel;
                    StartingUpForm.Entity = null;
                });

            if (delayTimer == null)
            {
                delayTimer = new System.Windows.Forms.Timer();
                delayTimer.Interval = 500;
                delayTimer.Tick += new EventHandler(tmr_Tick);
                delayTimer.Enabled = true;
            }

            base.OnLoad(e);
        }

		/// <summary>
		/// The timer is disposed before subscribing, so the battery handler is attached only once.
		/// The handler is then called directly with the current BatteryInfo, so the present state
		/// is judged without waiting for the next change event.
		/// </summary>
		private void tmr_Tick(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				delayTimer.Enabled = false;
				delayTimer.Dispose();
				delayTimer = null;

				PowerManager.OnBatteryStatusInfoChanged += PowerManager_OnBatteryStatusInfoChanged;
				PowerManager_OnBatteryStatusInfoChanged(null, PowerManager.BatteryInfo);
			}
		}

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The first activation after construction opens the calibrator; later activations do
            // nothing here.
            if (_isFirstShow)
            {
                _isFirstShow = false;
                this.OpenCalibrator();
            }
        }

		/// <summary>
		/// Lays out the apps in pages of nine, as a 3×3 grid of 160×180 cells. The tab control
		/// spans y 50 to 620, which is where the bottom button panel begins. The app index i
		/// carries across pages, so page p holds apps 9p through 9p+8.
		/// </summary>
		private void InitialTabApps()
		{
			this.tabApps = new ucFlipTabControl();
			this.tabApps.Size = new System.Drawing.Size(480, 570);
			this.tabApps.Location = new System.Drawing.Point(0, 50);
			this.tabApps.Parent = this;
			this.tabApps.FooterHeight = 30;

			int appCount = Applications.Apps.Count;
			// This is a ceiling division. For example, 10 apps give 10 % 9 = 1, so totalPage =
			// 10/9 + 1 = 2: the second page holds one button at (0,0). 18 apps give exactly 2
			// pages, and 0 apps give 0 pages.
			int totalPage = (appCount % 9 == 0 ? appCount / 9 : (appCount / 9 + 1));
			for (int p = 0, i = 0; p < totalPage; p++)
			{
				ucFlipTabPage page = new ucFlipTabPage();
				this.tabApps.Controls.Add(page);

				for (int y = 0; y < 3; y++)
				{
					// The i < appCount test stops filling partway through the last page's rows.
					for (int x = 0; (x < 3) && (i < appCount); x++)
					{
						try
						{
							ucButton btn = new ucButton();
							btn.Text = Applications.Apps[i].AppName;
							btn.Image = Applications.Apps[i].AppImage;
							btn.TransParent = true;
							btn.Font = new System.Drawing.Font("Lucida Sans Unicode", 16.0F, System.Drawing.FontStyle.Bold);
							btn.ActiveImage = Applications.Apps[i].AppActiveImage;
							btn.Alignment = Alignment.BottomCenter;
							btn.TextImageRelationStyle = TextImageRelationStyle.ImageAboveText;
							btn.TextHeight = 70;
							btn.Size = new System.Drawing.Size(160, 180);

							// Each cell's position comes from its column and row. For example,
							// x=2, y=1 places the button at (320, 180).
							btn.Location = new System.Drawing.Point(x * 160, y * 180);
							// The bound application object is what btnApp_Tapped reads back to
							// know which app to open.
							btn.BindingObject = Applications.Apps[i];
							btn.Parent = page;
							btn.Tapped += new EventHandler(btnApp_Tapped);

							i++;
						}
						catch (Exception ex)
						{
							LogHelper.WriteDebug(typeof(MainForm), ex.StackTrace);
						}
					}
				}
			}

			this.tabApps.SelectedIndex = 0;
		}

		/// <summary>
		/// Any sender whose BindingObject is not an IApplication gives null and does nothing.
		/// Exceptions thrown by Open are logged with the "APP:--" prefix instead of propagating.
		/// </summary>
		private void btnApp_Tapped(object sender, EventArgs e)
		{
			try
			{
				IApplication app = (sender as ucButton).BindingObject as IApplication;
				if (app != null)
				{
					app.Open(); 
				}
			}
			catch (Exception ex)
			{
                LogHelper.WriteError(typeof(MainForm), "APP:--" + ex.Message + ex.StackTrace);
			}
		}

        public void OpenCalibrator()
        {
            // Runs on the UI thread and only when no calibrator is showing, so repeated calls do
            // not stack dialogs.
            if (this.CalibratorForm == null) UIHelper.UIThread(this, () => { btnCalibrator_Tapped(null, null); });
        }

        public void CloseCalibratorForm()
        {
            // Setting DialogResult ends the ShowDialog call inside btnCalibrator_Tapped, which
            // then clears the field and restores normal mode.
            if (this.CalibratorForm != null) UIHelper.UIThread(this, () => { this.CalibratorForm.DialogResult = DialogResult.Cancel; });
        }

		/// <summary>
		/// Switches ChannelManager to CalibratorMode for as long as the modal calibrator is open.
		/// The screen locker is enabled meanwhile and is turned off in a finally block, even when
		/// ShowDialog throws.
		/// </summary>
		private void btnCalibrator_Tapped(object sender, EventArgs e)
		{
            ChannelManager.Entity.Mode = ManagerMode.CalibratorMode;
			using (CalibratorForm frm = new CalibratorForm())
			{
                ScreenLocker.Entity.Enabled = true;
				CalibratorForm = frm;
                // Hands the HART and Fieldbus form launchers to the measure menu, so the menu can
                // open those forms from inside the calibrator.
                ucMeasureMenu.ShowHartForms = HartFormManager.ShowHartForms;
                ucMeasureMenu.ShowFFPAForms = FieldbusFormManager.ShowFieldbusForms;
                try
                {
                    frm.ShowDialog();
                }
                finally
                {
                    ScreenLocker.Entity.Enabled = false;
                }
                this.CalibratorForm = null;
            }
            ChannelManager.Entity.Mode = ManagerMode.NormalMode;
		}

		/// <summary>
		/// Failures while creating or showing the data manager are logged with the "DATAM:--"
		/// prefix and are not rethrown.
		/// </summary>
		private void btnDataManager_Tapped(object sender, EventArgs e)
		{
			try
			{
				using (DataManagerForm frm = new DataManagerForm())
				{
					frm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
                LogHelper.WriteError(typeof(MainForm), "DATAM:--" + ex.Message + ex.StackTrace);
			}
		}

		private void btnSetup_Tapped(object sender, EventArgs e)
		{
			using (SetupForm frm = new SetupForm())
			{
				frm.ShowDialog();
			}
		}

		void PowerManager_OnBatteryStatusInfoChanged(object sender, BatteryStatusInfo batteryStatus)
		{
			// The whole evaluation runs through UIHelper.UIThreadSafe on this form's thread, and
			// any exception is logged.
			UIHelper.UIThreadSafe(this, () =>
			{
				try
				{
					Boolean batteryIsLow = PowerManager.IsBatteryLowPower(batteryStatus);

                    // When the battery is low and the low, AC or battery-ok state differs from the
                    // last recorded one, the warning flag is reset. For example, the first low
                    // event on battery finds lastBatteryIsLow false, clears the flag and records
                    // the state, and the warning below then fires.
                    if (batteryIsLow)
                    {
                        if (lastBatteryIsLow != batteryIsLow || lastIsACOnline != batteryStatus.IsACOnline || lastIsBatteryOk != batteryStatus.IsBatteryOk)
                        {
                            this.isBatterAlarmAlramed = false;
                            this.lastBatteryIsLow = batteryIsLow;
                            this.lastIsACOnline = batteryStatus.IsACOnline;
                            this.lastIsBatteryOk = batteryStatus.IsBatteryOk;
                        }
                    }

					// Only running on a healthy battery without AC counts as an alarm. The first
					// such event beeps and shows the warning. Each later event with an unchanged
					// state instead tests the shutdown limit.
					if (!batteryStatus.IsACOnline && batteryStatus.IsBatteryOk && batteryIsLow)
					{
						if (!isBatterAlarmAlramed) //one alarm is enough.
						{
							this.isBatterAlarmAlramed = true;

                            Sound.Prompt();

							GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Battery_Msg_LowEnergy"), StringsManager.GetString("Battery_Title"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						else //Battery Low
						{
                            if (PowerManager.IsBatteryShutDownLimit(batteryStatus))
                            {
                                // Once the limit is hit, the power manager is disabled and the
                                // two-minute timer is started. The tick is then called at once, so
                                // the first power-off attempt happens immediately rather than
                                // after two minutes.
                                if (!isShutdownAlarmed)
                                {
                                    isShutdownAlarmed = true;
                                    PowerManager.SetPowerManagerEnabled(false);
                                    if (this.lowPowerShutdownTimer == null)
                                    {
                                        this.lowPowerShutdownTimer = new System.Windows.Forms.Timer();
                                        this.lowPowerShutdownTimer.Interval = 120000;
                                        this.lowPowerShutdownTimer.Tick += new EventHandler(this.lowPowerShutdownTimer_Tick);
                                    }

                                    this.lowPowerShutdownTimer.Enabled = true;
                                    this.lowPowerShutdownTimer_Tick(null, new EventArgs());
                                }
                            }
                        }

					}
					else
					{
						// Alarms clear only when AC returns or the battery is no longer low. A
						// state that is low, off AC and not battery-ok reaches this branch but
						// keeps its flags.
						if ((isBatterAlarmAlramed || isShutdownAlarmed) && (batteryStatus.IsACOnline || (!batteryIsLow)))
						{
							this.isBatterAlarmAlramed = false;
							this.isShutdownAlarmed = false;

							PowerManager.SetPowerManagerEnabled(true);

							if (this.lowPowerShutdownTimer != null)
							{
								this.lowPowerShutdownTimer.Enabled = false;
							}
						}
					}
				}
				catch (Exception ex)
				{
                    LogHelper.WriteError(typeof(MainForm), "@@PowerManager_OnBatteryStatusInfoChanged@@ -- " + ex.Message + ex.StackTrace);                    
				}
			});
		}

		/// <summary>
		/// While AC stays off, each tick calls the power-off callback again, every two minutes. If
		/// AC has come back, the timer stops itself.
		/// </summary>
		private void lowPowerShutdownTimer_Tick(object sender, EventArgs e)
		{
			if (!PowerManager.BatteryInfo.IsACOnline)
			{
				PowerManager.PowerOffTimerCallback(null);
			}
			else
			{
				this.lowPowerShutdownTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Blocks the calling thread on powerOffEvent until the popup shown on the UI thread
		/// returns. Power-off proceeds only if the popup result is OK; any other result reports
		/// false.
		/// </summary>
		void OnPowerToShutdownEvent(out bool bpowerOff)
		{
			Sound.Touch();

			DialogResult result = DialogResult.None;

			UIHelper.UIThread(this,
			() =>
			{
				Utils.TouchEnabled = true;

				result = PowerOffWaitingForm.Show();

				powerOffEvent.Set();
			});

			powerOffEvent.WaitOne();

			bpowerOff = result == DialogResult.OK;
		}

		/// <summary>
		/// bInitOk is not examined. Each module's event re-checks all four finished flags, so
		/// WakingUpForm is hidden only when the last module finishes.
		/// </summary>
		void OnModuleInitialized(bool bInitOk)
		{
			if (ElectricityM.IsElectricityInitializedFinish &&
				ElectricityS.IsElectricityInitializedFinish &&
				Temperature.IsTemperatureInitializedFinish &&
				ADCurrent.IsADCurrentInitializedFinish
				)
			{
				UIHelper.UIThread(this, () => WakingUpForm.Entity.Hide());
			}
		}

		/// <summary>
		/// Shows WakingUpForm, which stays up until OnModuleInitialized sees all four modules
		/// finished. It then wakes the external modules and the four measurement modules, restores
		/// the backlight from the saved brightness, and reports false.
		/// </summary>
		void PowerManager_OnPowerResumed(out bool bIntoSleep)
		{
			UIHelper.UIThread(this, () => { Utils.TouchEnabled = true; WakingUpForm.Entity.Show(); });
			ExternalModules.WakeUp();
			ElectricityS.WakeUp();
			ElectricityM.WakeUp();
			Temperature.WakeUp();
			ADCurrent.WakeUp();
			BackLight.SetBackLightPercent(SystemSettings.Brightness);
			bIntoSleep = false;
		}

		void PowerManager_OnPowerToSleeped(out bool bIntoSleep)
		{
			// Puts the modules to sleep in the same order that resume wakes them. Touch is
			// disabled before the backlight is switched off, and the method reports true.
			ExternalModules.PowerSleep();
			ElectricityS.PowerSleep();
			ElectricityM.PowerSleep();
			Temperature.PowerSleep();
			ADCurrent.PowerSleep();
			UIHelper.UIThread(this,
				() =>
				{
					// Touch input is disabled while asleep. Waking up and OnPowerToShutdownEvent
					// (before showing its popup) turn it back on.
					Utils.TouchEnabled = false;
                },
			    () =>
                {}
            );
			BackLight.SetBackLightOff();
			bIntoSleep = true;
		}

        #region methods for SDC
        /// <summary>
        /// Removing each handler before adding it means repeated registration leaves exactly one
        /// subscription. The single-delegate hooks are assigned, so they replace earlier values.
        /// </summary>
        protected void RegisterHartEvents(bool isRegister)
        {
            if (isRegister)
            {
                SDCManager.OnRegisterSDCMainformShowDialog = OnSDCMainformShowDialog;
                SDCManager.OnZOrderChangedEvent -= new OnZOrderChangedEventHandler(OnZOrderChanged);
                SDCManager.OnZOrderChangedEvent += new OnZOrderChangedEventHandler(OnZOrderChanged);
                SDCManager.OnSynchronizeXmlHartParams -= new OnSynchronizeXmlHartParamsEventHandler(this.OnShowHartParamsSynchronizeForm);
                SDCManager.OnSynchronizeXmlHartParams += new OnSynchronizeXmlHartParamsEventHandler(this.OnShowHartParamsSynchronizeForm);
                ucControlCenter.OnGetItemValueText = this.OnCopyValueText;
                ucControlCenter.OnGetSupportCopy = this.OnGetIsSupportCopy;
            }
            else
            {
                SDCManager.OnRegisterSDCMainformShowDialog = null;
                SDCManager.OnSynchronizeXmlHartParams -= new OnSynchronizeXmlHartParamsEventHandler(this.OnShowHartParamsSynchronizeForm);
                ucControlCenter.OnGetItemValueText = null;
                ucControlCenter.OnGetSupportCopy = null;
            }
        }

        /// <summary>
        /// A static calibrator instance used only for the SDC path, and separate from the
        /// CalibratorForm field. OnZOrderChanged creates it, and unregistering the SDC disposes it.
        /// </summary>
        static VALBERA.UI.Calibrator.CalibratorForm calibratorForm = null;
        /// <summary>
        /// On registration it installs the activate and closing hooks that move the SDC status bar.
        /// On unregistration it ends and disposes the static calibrator on its own thread, removes
        /// the hooks, and disposes the status bar if it was created.
        /// </summary>
        public static void OnSDCMainformShowDialog(bool isRegister)
        {
            if (isRegister)
            {
                ucForm.OnSDCucFormActivated = OnSDCucFormActivated;
                ucForm.OnSDCucFormClosing = OnSDCucFormClosing;
            }
            else
            {
                if (calibratorForm != null)
                {
                    UIHelper.UIThread(calibratorForm,
                        () =>
                        {
                            calibratorForm.DialogResult = DialogResult.OK;
                            calibratorForm.Dispose();
                            calibratorForm = null;
                        },
                        () => { }
                        );
                }
                ucForm.OnSDCucFormActivated = null;
                ucForm.OnSDCucFormClosing = null;
                if (ucStatusBar.SDCStatusBarCreated) ucStatusBar.SDCEntity.Dispose();
            }
        }

        /// <summary>
        /// Moves the single shared SDC status bar onto the newly activated form. Old keyboard
        /// bindings are reset first, then the bindings for that form's StatusBarRow are applied.
        /// </summary>
        private static void OnSDCucFormActivated(ucForm form)
        {
            ucStatusBar.SDCEntity.ResetFormKeyboardFunctions();
            ucStatusBar.SDCEntity.Parent = form;
            ucStatusBar.SDCEntity.SetKeyboardFunctions(form.StatusBarRow);
        }

        /// <summary>
        /// Skips the last entry and walks backwards to the nearest form that shows the status bar.
        /// For example, with the list [A, B, C], it checks B and then A. With fewer than two forms,
        /// the bar is not reparented.
        /// </summary>
        private static void OnSDCucFormClosing()
        {
            ucStatusBar.SDCEntity.ResetFormKeyboardFunctions();
            List<ucForm> formList = ucThreadForm.SDCFormList;
            if (formList.Count > 1)
            {
                for (int index = formList.Count - 2; index >= 0; index--)
                {
                    if(formList[index].SDCStatusBarVisible)
                    {
                        ucStatusBar.SDCEntity.Parent = formList[index];
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Copying counts as supported exactly when ucDPCSDCBaseForm has a copy handler set.
        /// </summary>
        protected bool OnGetIsSupportCopy()
        {
            return (ucDPCSDCBaseForm.OnCopyValueText != null);
        }

        /// <summary>
        /// Returns false when no handler is set; otherwise it returns the handler's own result.
        /// </summary>
        protected bool OnCopyValueText(string valueText)
        {
            bool isSuccess = false;
            if (ucDPCSDCBaseForm.OnCopyValueText != null)
            {
                isSuccess = ucDPCSDCBaseForm.OnCopyValueText(valueText);
            }
            return isSuccess;
        }

        /// <summary>
        /// Clears IsShowingSDC, then on the UI thread either creates and modally shows the static
        /// calibrator, or reactivates the last ucForm if the calibrator already exists. The title
        /// bar's left button is rewired to BackToSDC, using -= before += to avoid duplicates. Its
        /// DialogResult is set to None so that tapping it does not close the dialog.
        /// </summary>
        protected void OnZOrderChanged()
        {
            bool hasShow = true;
            SDCMainForm.IsShowingSDC = false;
            UIHelper.UIThread(this, new UIThreadDelegate(
                () =>
                {
                    if (MainForm.calibratorForm == null)
                    {
                        MainForm.calibratorForm = new CalibratorForm();
                        hasShow = false;
                    }
                    MainForm.calibratorForm.titleBar.LeftButton.Tapped -= new EventHandler(this.BackToSDC);
                    MainForm.calibratorForm.titleBar.LeftButton.Tapped += new EventHandler(this.BackToSDC);
                    MainForm.calibratorForm.titleBar.LeftButton.DialogResult = DialogResult.None;
                    MainForm.calibratorForm.titleBar.LeftButton.Image = VALBERA.Resources.ImagesManager.General.Back;
                    if (!hasShow) MainForm.calibratorForm.ShowDialog();
                    else
                    {
                        ucForm._ForegroundForm = ucForm.ucFormList.Last();
                        GraphicsHelper.Activate(ucForm._ForegroundForm);
                    }
                }
            ));
            
        }

        /// <summary>
        /// Runs on the SDC main form's thread and brings the most recent SDC form to the
        /// foreground. If no SDC instance exists, it only logs.
        /// </summary>
        protected void BackToSDC(object sender, EventArgs e)
        {
            SDCMainForm sdcInstance = SDCMainForm.SDCMainFormInstanceRunTime;
            if (sdcInstance != null)
            {
                sdcInstance.Invoke(new VALBERA.SDCControls.Forms.MethodInvoker(delegate
                {
                    ucForm._ForegroundForm = ucThreadForm.SDCFormList.Last();                                
                    GraphicsHelper.Activate(ucForm._ForegroundForm);
                    SDCMainForm.IsShowingSDC = true;
                }));

            }
            else
            {
                LogHelper.WriteError(base.GetType(), "SDCMainform is null in BackToSDC");
            }
        }

        /// <summary>
        /// Shows the hart params synchronize form.
        /// </summary>
        /// <param name="isSynchronizing">if set to <c>true</c> [is synchronizing].</param>
        public void OnShowHartParamsSynchronizeForm(bool isSynchronizing)
        {
            // The same popup ID is used to show and close the splash. When synchronizing ends,
            // ChannelManager returns to the mode held in preMode.
            if (isSynchronizing)
            {
                GlobalPopupManager.ShowSplashingPopup(_SDCSynchronizingPopupID
                    , StringsManager.GetString("SDC_Synchronizing")
                    , StringsManager.GetString("HART"));
            }
            else
            {
                ChannelManager.Entity.Mode = ChannelManager.Entity.preMode;
                GlobalPopupManager.CloseSplashingPopup(_SDCSynchronizingPopupID);
            }

        }

        /// <summary>
        /// Generated once per MainForm, so the show and close calls always refer to the same popup.
        /// </summary>
        private Guid _SDCSynchronizingPopupID = Guid.NewGuid();

        #endregion
    }
}

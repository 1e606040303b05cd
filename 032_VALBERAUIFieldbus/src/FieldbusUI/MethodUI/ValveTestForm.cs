/*
 * Lets the user move a fieldbus device's control setpoint through a calibration session. The
 * constructor builds the layout and subscribes to the service's offline events. It then runs
 * InitialForm, which checks that the device is online, loads a ucSensorTrimDUTChannelControl,
 * resolves the control parameter and its decimals, reads the current value and unit, and calls
 * BeforeSensorTrim. Each setpoint change, whether typed, stepped or sent, goes through
 * SetControlPoint and then SendSetValueToDevice, with the channel's worker paused around the
 * write. Stepping uses LRV, URV, _StepPercent and _ManualPointsList, which ReCalculatePoints keeps
 * in step. Closing runs ExitFormProc, which sends AfterSensorTrim, and removes the event handlers.
 */
#region Using directives.

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using SelreFen.IO.Log;
using VALBERA.Core;
using VALBERA.Module.Fieldbus;
using SelreFen.Formulae;
using VALBERA.UI.Components.PopupForms;
using SelreFen.OS;
using SelreFen.Conversion;

#endregion
namespace VALBERA.UI.Fieldbus.FieldbusUI.MethodUI
{
    public class ValveTestForm : ucForm
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private ucTitleBar titleBar;
        private System.ComponentModel.IContainer components = null;
        private ucLabel lblHint;
        private ucButton btnSend;
        public ucNumericLabel lblValue;
        protected ucLabel lblUnit;
        protected ucLabel lblSetPointName;
        /// <summary>
        /// Starts at 3. InitialForm first replaces it with the channel's Decimals, then with a
        /// match from the resolution table. It sets the decimals used for the value label, the
        /// range label and the entry boxes.
        /// </summary>
        private Int32 _SPDecimals = 3;
        private ucButton btnMenu;
        private ucButton btnPreStep;
        private ucButton btnNextStep;
        private ucLabel lblRange;

        /// <summary>
        /// Filled by InitializeControlParam. While it is null, SetControlPoint refuses every write
        /// and InitialForm skips reading the current value.
        /// </summary>
        private Param ControlParam = null;
        /// <summary>
        /// Identifies this form's initialization splash. The device-offline handler closes it too,
        /// so an offline event during start-up does not leave the splash open.
        /// </summary>
        private Guid _FieldbusSensorInitPopupID = Guid.NewGuid();
        /// <summary>
        /// The step buttons set this to false so that SendSetValueToDevice skips its own writing
        /// splash while lblHint shows progress. They set it back to true afterwards.
        /// </summary>
        private bool ShowSplashingPopupFlag = true;
        /// <summary>
        /// Static, so every instance of this form opens and closes the writing splash under the
        /// same id.
        /// </summary>
        private static Guid _WritingPopupID = Guid.NewGuid();

        #region Protected method.
        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Lays out a 480x800 borderless form. lblHint and btnSend start hidden, and lblHint is
        /// shown only while a step write runs. btnSend's Tapped handler is attached in the
        /// constructor, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.lblHint = new ucLabel();
            this.btnSend = new ucButton();
            this.lblValue = new ucNumericLabel();
            this.lblUnit = new ucLabel();
            this.lblSetPointName = new ucLabel();
            this.btnMenu = new ucButton();
            this.btnPreStep = new ucButton();
            this.btnNextStep = new ucButton();
            this.lblRange = new ucLabel();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = TitleBarStyle.LeftTextAndRight2Buttons;
            this.titleBar.TabIndex = 0;
            // 
            // lblHint
            // 
            this.lblHint.Location = new System.Drawing.Point(0, 680);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(480, 40);
            this.lblHint.TabIndex = 1;
            this.lblHint.Text = StringsManager.GetString("Fieldbus_Please ensure that the current external pressure is zero");
            this.lblHint.TextImageRelationStyle = TextImageRelationStyle.Horz;
            this.lblHint.Alignment = Alignment.BottomCenter;
            this.lblHint.Visible = false;
            this.btnSend.Visible = false;
            this.btnSend.Location = new System.Drawing.Point(5, 725);
            this.btnSend.Size = new System.Drawing.Size(470, 70);
            this.btnSend.Alignment = Alignment.BottomCenter;
            this.btnSend.Font = new System.Drawing.Font("Arial", 26, System.Drawing.FontStyle.Regular);
            this.btnSend.ForeColor = System.Drawing.Color.White;
            this.btnSend.Name = "Reset Zero";
            this.btnSend.Image = ImagesManager.General.SendNew;
            this.btnSend.Visible = false;
            //
            // lblUnit
            //
            this.lblUnit.Location = new System.Drawing.Point(300, 400);
            this.lblUnit.Size = new System.Drawing.Size(180, 50);
            this.lblUnit.TabIndex = 5;
            this.lblUnit.Font = new System.Drawing.Font("Arial", 22);
            this.lblUnit.Alignment = Alignment.BottomCenter;
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Text = "%";
            //
            // lblSetPointName
            //
            this.lblSetPointName.LocalizableTextKeyword = "Fieldbus_Label_SP";
            this.lblSetPointName.Location = new System.Drawing.Point(1, 340);
            this.lblSetPointName.Size = new System.Drawing.Size(100, 50);
            this.lblSetPointName.TabIndex = 5;
            this.lblSetPointName.Font = new System.Drawing.Font("Arial", 22);
            this.lblSetPointName.Alignment = Alignment.BottomCenter;
            this.lblSetPointName.Name = "lblSetPointName";
            // 
            // btnMenu
            // 
            this.btnMenu.CancelSelectedColor = false;
            this.btnMenu.Location = new System.Drawing.Point(420, 340);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(50, 50);
            this.btnMenu.TabIndex = 2;
            this.btnMenu.TextHeight = 50;
            this.btnMenu.TransParent = true;
            this.btnMenu.Visible = true;
            this.btnMenu.Tapped += new EventHandler(btnMenu_Tapped);
            this.btnMenu.Image = ImagesManager.Menu.More;
            this.btnMenu.ActiveImage = ImagesManager.Menu.More_Active;
            //
            // lblValue
            //
            this.lblValue.Location = new System.Drawing.Point(0, 450);
            this.lblValue.Alignment = Alignment.BottomCenter;
            this.lblValue.Name = "lblValue";
            this.lblValue.Font = new System.Drawing.Font("Arial", 51);
            this.lblValue.Size = new System.Drawing.Size(480, 100);
            this.lblValue.Tapped += new EventHandler(lblValue_Tapped);

            // 
            // btnPreStep
            // 
            this.btnPreStep.CancelSelectedColor = false;
            this.btnPreStep.IsDefaultColorKey = true;
            this.btnPreStep.Location = new System.Drawing.Point(10, 725);
            this.btnPreStep.Name = "btnPreStep";
            this.btnPreStep.Size = new System.Drawing.Size(100, 52);
            this.btnPreStep.TabIndex = 0;
            this.btnPreStep.Text = "25%";
            this.btnPreStep.TextHeight = 50;
            this.btnPreStep.TextMarin = 0;
            this.btnPreStep.TransParent = false;
            this.btnPreStep.Tapped += new EventHandler(btnPreStep_Click);
            this.btnPreStep.Alignment = Alignment.BottomCenter;
            this.btnPreStep.Image = ImagesManager.General.ManaulStepLeftButton;
            this.btnPreStep.ActiveImage = ImagesManager.General.ManaulStepLeftButton;
            this.btnPreStep.TransParent = true;
            this.btnPreStep.Visible = true;
            //
            // btnNextStep
            //
            this.btnNextStep.CancelSelectedColor = false;
            this.btnNextStep.IsDefaultColorKey = true;
            this.btnNextStep.Location = new System.Drawing.Point(370, 725);
            this.btnNextStep.Name = "btnNextStep";
            this.btnNextStep.Size = new System.Drawing.Size(100, 52);
            this.btnNextStep.TabIndex = 0;
            this.btnNextStep.Text = "25%";
            this.btnNextStep.TextHeight = 50;
            this.btnNextStep.TextMarin = 0;
            this.btnNextStep.TransParent = false;
            this.btnNextStep.Tapped += new EventHandler(btnNextStep_Click);
            this.btnNextStep.Alignment = Alignment.BottomCenter;
            this.btnNextStep.Image = ImagesManager.General.ManaulStepRightButton;
            this.btnNextStep.ActiveImage = ImagesManager.General.ManaulStepRightButton;
            this.btnNextStep.TransParent = true;
            this.btnNextStep.Visible = true;
            //
            //lblRange
            //
            this.lblRange.AutoAdjustmentFont = true;
            this.lblRange.IsDefaultColorKey = false;
            this.lblRange.Location = new System.Drawing.Point(115, 725);
            this.lblRange.Name = "lblRange";
            this.lblRange.Size = new System.Drawing.Size(250, 50);
            this.lblRange.TabIndex = 2;
            this.lblRange.Text = "ucLabel1";
            this.lblRange.TextImageRelationStyle = TextImageRelationStyle.Horz;
            this.lblRange.Tapped += new EventHandler(lblRange_Tapped);
            this.lblRange.Text = "0~100";
            this.lblRange.Visible = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lblHint);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblSetPointName);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.lblRange);
            this.Controls.Add(this.btnNextStep);
            this.Controls.Add(this.btnPreStep);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SensorZeroTrimForm";
            this.Text = "SensorZeroTrimForm";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// HART 和 FF
        /// </summary>
        public ValveTestForm(FieldbusType fieldbusType, T_CalibrationItem item)
        {
            // Must run first, because titleBar and the other controls only exist after it.
            InitializeComponent();

            // CalInfo is assigned before the title line, since the title's resource key is built
            // from CalInfo.ToString().
            this.CalInfo = item;
            this.fieldbusType = fieldbusType;
            this.titleBar.Title = StringsManager.GetString("Fieldbus_Label_" + CalInfo.ToString());
            btnSend.Tapped += new EventHandler(btnSend_Tapped);
            // Removing before adding ensures each handler is attached at most once for this
            // instance.
            FieldbusService.Entity.OnNotifyDeviceOfflineEvent -= OnNotifyFieldbusDeviceOffline;
            FieldbusService.Entity.OnNotifyFieldbusModuleOfflineEvent -= OnNotifyFieldbusModuleOffline;
            FieldbusService.Entity.OnNotifyDeviceOfflineEvent += OnNotifyFieldbusDeviceOffline;
            FieldbusService.Entity.OnNotifyFieldbusModuleOfflineEvent += OnNotifyFieldbusModuleOffline;
            // Runs last, because it needs fieldbusType, CalInfo and the event wiring above.
            InitialForm();
        }

        /// <summary>
        /// Runs the alert on the UI thread. It closes the initialization splash in case the event
        /// arrives mid start-up, beeps, and shows the offline message with the device type put into
        /// the localized format string.
        /// </summary>
        private void OnNotifyFieldbusDeviceOffline(string deviceType)
        {
            this.UIThread(delegate
            {
                GlobalPopupManager.CloseSplashingPopup(this._FieldbusSensorInitPopupID);
                LogHelper.WriteInfo(this.GetType(), "OnNotifyFieldbusDeviceOffline() Excute-----");
                Sound.Error();
                string mess = string.Format(StringsManager.GetString("Fieldbus_Device_Offline"), deviceType);
                GlobalPopupManager.ShowMessagePopup(mess, FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, 8000);
            }, delegate
            {
                // This second delegate given to UIThread removes the handler from the service
                // event.
                FieldbusService.Entity.OnNotifyDeviceOfflineEvent -= OnNotifyFieldbusDeviceOffline;
            });

        }

        /// <summary>
        /// Handles loss of the whole fieldbus module. It clears the service's connected devices and
        /// the channel's list, shows the offline tip, and sets DialogResult to Abort, which ends
        /// the form when it is shown as a dialog.
        /// </summary>
        private void OnNotifyFieldbusModuleOffline(string notifyInfo)
        {
            try
            {
                this.UIThread(delegate
                  {
                      LogHelper.WriteInfo(this.GetType(), "OnNotifyFieldbusModuleOffline() Excute-----");
                      FieldbusService.Entity.ClearConnectedDevices();
                      if (this.FFStandardChannel != null)
                      {
                          this.FFStandardChannel.ucSensorTrimDUTChannelControl_WorkerClearList();
                      }
                      SearchingForm.ShowMessagePopupFieldbusOfflineTip(notifyInfo);
                      this.DialogResult = DialogResult.Abort;
                  }, delegate
                  {
                      FieldbusService.Entity.OnNotifyFieldbusModuleOfflineEvent -= OnNotifyFieldbusModuleOffline;
                  });
            }
            catch (Exception)
            {
                // If marshalling or the handler body throws, the handler is removed so it cannot
                // fire again, and the failure is only beeped and logged.
                FieldbusService.Entity.OnNotifyFieldbusModuleOfflineEvent -= OnNotifyFieldbusModuleOffline;
                Sound.Error();
                LogHelper.WriteDebug(this.GetType(), "OnNotifyFieldbusModuleOffline Excute Faield!---");
            }

        }

        /// <summary>
        /// ExitFormProc's result is discarded here; the call only ends the trim session. Removing
        /// the handlers afterwards stops the long-lived FieldbusService.Entity from keeping a
        /// reference to this closed form.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ExitFormProc();
            FieldbusService.Entity.OnNotifyDeviceOfflineEvent -= OnNotifyFieldbusDeviceOffline;
            FieldbusService.Entity.OnNotifyFieldbusModuleOfflineEvent -= OnNotifyFieldbusModuleOffline;
            base.OnClosing(e);
        }

        /// <summary>
        /// Returns Cancel when the channel never loaded or its value label is empty or "---", and
        /// in that case no end-of-trim call is made. Otherwise it returns OK even if
        /// AfterSensorTrim fails or is skipped. So OK means a session existed, not that it ended
        /// cleanly.
        /// </summary>
        private DialogResult ExitFormProc()
        {
            if (this.FFStandardChannel == null || string.IsNullOrEmpty(this.FFStandardChannel.lblValue.Text) || this.FFStandardChannel.lblValue.Text == "---")
            {
                return DialogResult.Cancel;
            }

            // The end call is sent only while the module is online and
            // NotifyFieldbusDeviceOfflineTip returns false.
            if (FieldbusService.Entity.FieldbusModuleIsOnline
                && !MainMenuForm.NotifyFieldbusDeviceOfflineTip())
            {
                T_CaliServiceReq req = new T_CaliServiceReq(
                    CalInfo.currAddress,
                    CalInfo.FuncNum,
                    fieldbusType);
                T_CaliServiceRes res = new T_CaliServiceRes();
                try
                {
                    FieldbusIpcMethod.AfterSensorTrim(ref req, ref res);
                    // A non-zero rc is reported with its localized detail text. The result stays
                    // OK.
                    if (res.rc != 0)
                    {
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(res.GetDetail()), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    Sound.Error();
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(ex.Message), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            return DialogResult.OK;

        }

        private void titleBarLeftButton_Tapped(object sender, EventArgs e)
        {
            this.DialogResult = ExitFormProc();
        }

        /// <summary>
        /// Each early return before the splash opens leaves the form empty, with FFStandardChannel
        /// null and no step menu. Once the splash is shown, every failure path closes it before
        /// returning. The order matters: OnlineDevice must be set before the channel is built,
        /// because conformUnit reads it.
        /// </summary>
        private void InitialForm()
        {
            if (!FieldbusService.Entity.FieldbusModuleIsOnline) return;

            if (MainMenuForm.NotifyFieldbusDeviceOfflineTip())
            {
                return;
            }

            // Caches the device record for CalInfo.currAddress. conformUnit depends on this field.
            OnlineDevice = FieldbusService.Entity.dictOnlineDevice[CalInfo.currAddress];
            if (OnlineDevice.deviceStatus != DeviceStatus.Online)
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus_DeviceOffline"), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            GlobalPopupManager.ShowSplashingPopup(_FieldbusSensorInitPopupID, StringsManager.GetString("Profibus_Procedure_Initializing"), FieldbusService.ShowMessagePopupTitle);
            T_CaliServiceReq req = new T_CaliServiceReq(
                 CalInfo.currAddress,
                 CalInfo.FuncNum,
                 fieldbusType);
            T_CalDisplayItem calDisplayItem = new T_CalDisplayItem();
            // A non-zero return means the display items could not be read, so no channel is
            // created.
            if (FieldbusIpcMethod.GetCalDisplayItems(ref req, ref calDisplayItem) != 0)
            {
                GlobalPopupManager.CloseSplashingPopup(_FieldbusSensorInitPopupID);
                return;
            }

            // conformUnit picks the channel's unit from the device type: °C for temperature, kPa
            // otherwise, and null when the device is offline or of unknown type.
            FFStandardChannel = new ucSensorTrimDUTChannelControl(fieldbusType, conformUnit);
            bool ret = true;
            ret = FFStandardChannel.InitializeControl(calDisplayItem);
            if (!ret)
            {
                Sound.Error();
                GlobalPopupManager.CloseSplashingPopup(_FieldbusSensorInitPopupID);
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("FF Standard Component Loading Failed"), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The channel's decimals are only a default. The resolution lookup below may override
            // them.
            this._SPDecimals = FFStandardChannel.Decimals;
            ret = true;
            ret = InitializeControlParam();
            if (!ret)
            {
                Sound.Error();
                GlobalPopupManager.CloseSplashingPopup(_FieldbusSensorInitPopupID);
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Fieldbus_Param_Initialization_Failed"), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            String curval = null;
            String unit = null;
            if (ControlParam != null)
            {
                try
                {
                    // First tries the full parameter name. Otherwise it tries the segment after
                    // the first dot, so "A.B" looks up "B" and "A.B.C" also looks up "B". Any
                    // exception leaves the decimals as they were.
                    if (FieldbusService.Entity.dictProcessVariableResolution.ContainsKey(ControlParam.strName))
                    {
                        _SPDecimals = FieldbusService.Entity.dictProcessVariableResolution[ControlParam.strName];
                        LogHelper.WriteInfo(this.GetType(), ControlParam.strName + " Decimals :" + _SPDecimals.ToString());
                    }
                    else if (ControlParam.strName.Contains("."))
                    {
                        string[] ss = ControlParam.strName.Split('.');
                        if (ss.Length > 1 && !string.IsNullOrEmpty(ss[1]))
                        {
                            if (FieldbusService.Entity.dictProcessVariableResolution.ContainsKey(ss[1]))
                            {
                                _SPDecimals = FieldbusService.Entity.dictProcessVariableResolution[ss[1]];
                                LogHelper.WriteInfo(this.GetType(), ss[1] + " Decimals :" + _SPDecimals.ToString());
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }


                // The read uses the service-wide fieldbus type and the currently connected device
                // address, not CalInfo.currAddress.
                Int16 errorRet = FieldbusIpcApi.GetParamValue(
                                                        FieldbusService.fieldbusType,
                                                        FieldbusService.Entity.CurrentConnectDeviceAddr,
                                                        ControlParam.strName, ref curval);
                if (errorRet == 0 && !string.IsNullOrEmpty(curval))
                {
                    // The device returns the value as text. It is parsed and reformatted to
                    // _SPDecimals, which is the text the step buttons later parse back.
                    this.lblValue.Text = TextFormat.Format(float.Parse(curval), _SPDecimals);
                    errorRet = FieldbusIpcApi.GetParamUnit(fieldbusType,
                                                           FieldbusService.Entity.CurrentConnectDeviceAddr,
                                                           ControlParam.strName, ref unit);
                    if (errorRet == 0 && !string.IsNullOrEmpty(curval))
                    {
                        this.lblUnit.Text = unit;
                    }
                    else
                        LogHelper.WriteInfo(this.GetType(), "read FUNC1_SP unit faield-----");
                }
                else
                    LogHelper.WriteInfo(this.GetType(), "read FUNC1_SP value faield-----");
            }
            else
                LogHelper.WriteInfo(this.GetType(), "get FUNC1_SP param faield-----");

            LogHelper.WriteInfo(this.GetType(), "FFStandardChannel.InitializeControl OK-----");
            // The calibration session is opened only after the channel and the control parameter
            // are ready. If it fails, the step menu and points are never built.
            if (!BeforeSensorTrim())
            {
                GlobalPopupManager.CloseSplashingPopup(_FieldbusSensorInitPopupID);
                return;
            }
            IntitialManualStepMenu();
            // With the defaults (range 0 to 100, step 0.25) this gives the points 0, 25, 50, 75
            // and 100.
            ReCalculatePoints(_StepPercent);
            this.lblRange.Text = string.Format("{0}~{1}", TextConverter.Format(LRV, _SPDecimals, false), TextConverter.Format(URV, _SPDecimals, false));
            SetChannelStyle();
            GlobalPopupManager.CloseSplashingPopup(_FieldbusSensorInitPopupID);
        }

        /// <summary>
        /// Asks the service for the control parameter of this calibration function, using 64-byte
        /// name and value buffers. It builds a Param from the returned name and fills its unit by
        /// ref. It returns true only when GetControlParam returns 0 and a Param was built.
        /// </summary>
        private bool InitializeControlParam()
        {
            bool ret = false;
            T_CaliServiceReq req = new T_CaliServiceReq(
                 CalInfo.currAddress,
                 CalInfo.FuncNum,
                 fieldbusType);
            T_ParamResponse res = new T_ParamResponse() { m_strName = new Byte[64], m_strValueBuffer = new Byte[64] };
            if (FieldbusIpcMethod.GetControlParam(ref req, ref res) == 0)
            {
                ControlParam = FieldbusIpcMethod.InitialParam(fieldbusType, req.Address, res.GetName());
                if (ControlParam != null)
                {
                    FieldbusIpcMethod.GetParamUnitEx(fieldbusType, CalInfo.currAddress, ControlParam.strName, ref ControlParam.strUnit);
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Opens the calibration session for this address and function. A non-zero rc makes it show
        /// the trimmed detail text and return false.
        /// </summary>
        private bool BeforeSensorTrim()
        {
            Boolean ret = true;
            T_CaliServiceReq req = new T_CaliServiceReq(
                 CalInfo.currAddress,
                 CalInfo.FuncNum,
                 fieldbusType);
            T_CaliServiceRes res = new T_CaliServiceRes();
            FieldbusIpcMethod.BeforeSensorTrim(ref req, ref res);
            if (res.rc != 0)
            {
                ret = false;
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(res.GetDetail().Trim()), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return ret;
        }

        /// <summary>
        /// Removing before adding keeps a single copy of the channel in Controls if this runs
        /// again. The channel is placed at the top of the form, at 120 pixels down.
        /// </summary>
        private void SetChannelStyle()
        {
            this.SuspendLayout();
            this.Controls.Remove(this.FFStandardChannel);

            if (this.FFStandardChannel == null)
            {
                return;
            }

            this.FFStandardChannel.Location = new System.Drawing.Point(0, 120);
            this.Controls.Add(this.FFStandardChannel); //添加进来新通道
            this.ResumeLayout();
        }

        /// <summary>
        /// Sends only the session step. It does not set a control point first.
        /// </summary>
        void btnSend_Tapped(object sender, EventArgs e)
        {
            SendSetValueToDevice();
        }

        /// <summary>
        /// Second half of every setpoint change. It writes nothing itself; it calls
        /// SensorTrimProceed for the session after SetControlPoint has staged the value. It returns
        /// false at once when the module or device is offline or the channel shows no reading. The
        /// channel's worker is paused for the call and restarted afterwards on both success and
        /// failure. The result is true only when rc is 0.
        /// </summary>
        bool SendSetValueToDevice()
        {
            bool ret = false;
            if (!FieldbusService.Entity.FieldbusModuleIsOnline) return false;
            if (MainMenuForm.NotifyFieldbusDeviceOfflineTip())
            {
                return false;
            } if (string.IsNullOrEmpty(this.FFStandardChannel.lblValue.Text) || this.FFStandardChannel.lblValue.Text == "---") return false;
            if (this.FFStandardChannel != null)
            {
                this.FFStandardChannel.ucSensorTrimDUTChannelControl_WorkerPauseThread();
            }
            // The writing splash is shown only when no step handler has switched it off.
            if (ShowSplashingPopupFlag) GlobalPopupManager.ShowSplashingPopup(_WritingPopupID, StringsManager.GetString("Fieldbus_WriteParam"), FieldbusService.ShowMessagePopupTitle);
            T_CaliServiceReq req = new T_CaliServiceReq(
                CalInfo.currAddress,
                CalInfo.FuncNum,
                fieldbusType);
            T_CaliServiceRes res = new T_CaliServiceRes();
            FieldbusIpcMethod.SensorTrimProceed(ref req, ref res);
            if (ShowSplashingPopupFlag) GlobalPopupManager.CloseSplashingPopup(_WritingPopupID);
            if (res.rc != 0)
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(res.GetDetail()), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                ret = true;
            if (this.FFStandardChannel != null)
            {
                this.FFStandardChannel.ucSensorTrimDUTChannelControl_WorkerRestartThread();
            }
            return ret;
        }

        /// <summary>
        /// Opens an entry box limited to LRV..URV at _SPDecimals and seeded from the current label.
        /// The label is updated only when both the staging call and the send succeed. Any
        /// exception, such as label text that cannot be parsed as a number, ends the tap silently.
        /// </summary>
        void lblValue_Tapped(object sender, EventArgs e)
        {
            try
            {
                using (NewNumericBox valueInputForm = new NewNumericBox(LRV, URV, _SPDecimals, "%"))
                {

                    valueInputForm.Value = float.Parse(this.lblValue.Text);
                    valueInputForm.TextSelected = true;
                    valueInputForm.Title = this.lblSetPointName.Text;
                    if (valueInputForm.ShowDialog() == DialogResult.OK)
                    {
                        this.ShowSplashingPopupFlag = true;
                        if (SetControlPoint(valueInputForm.Value))
                        {
                            if (SendSetValueToDevice())
                                this.lblValue.Text = TextFormat.Format(valueInputForm.Value, _SPDecimals);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设定控制点
        /// </summary>
        private bool SetControlPoint(Double currentRefValue)
        {
            if (this.ControlParam == null)
            {
                return false;
            }

            T_CaliServiceReq req = new T_CaliServiceReq(
                CalInfo.currAddress,
                CalInfo.FuncNum,
                fieldbusType);
            T_ParamRequest control = new T_ParamRequest(
                fieldbusType,
                CalInfo.currAddress, (byte)0, ControlParam.index);
            control.SetParamName(ControlParam.strName);
            control.SetParamValue(currentRefValue.ToString());
            control.SetParamUnit(ControlParam.strUnit);
            T_CaliServiceRes res = new T_CaliServiceRes();
            try
            {
                FieldbusIpcMethod.SetControlPoint(ref req, ref control, ref res);

                if (res.rc != 0)
                {
                    Sound.Error();
                    GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(res.GetDetail()), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            catch (Exception e)
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString(e.Message), FieldbusService.ShowMessagePopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The menu exists only after InitialForm completes, so this button does nothing when
        /// initialization failed.
        /// </summary>
        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            if (manualStepMenu == null) return;
            manualStepMenu.Show(btnMenu, MenuPopupDirection.RightDown);
        }

        /// <summary>
        /// 上一个点
        /// </summary>
        private void btnPreStep_Click(object sender, EventArgs e)
        {
            if (this._StepPercent == 0) return;
            if (string.IsNullOrEmpty(this.lblValue.Text)) return;
            var currentValue = double.Parse(this.lblValue.Text);
            //get next point
            var next = this.URV;
            int index = 0;
            for (index = this._ManualPointsList.Count - 1; index >= 0; index--)
            {
                //size pressure
                if (LRV < URV && this._ManualPointsList[index] < currentValue)
                {
                    next = this._ManualPointsList[index];
                    break;
                }
                //size negative
                if (LRV > URV && this._ManualPointsList[index] > currentValue)
                {
                    next = this._ManualPointsList[index];
                    break;
                }
            }
            //not break before
            if (index < 0)
            {
                index = this._ManualPointsList.Count - 1;
            }

            // Both step buttons are disabled during the write so taps cannot overlap. lblHint
            // replaces the writing splash.
            this.btnPreStep.Enabled = false;
            this.btnNextStep.Enabled = false;
            this.lblHint.Visible = true;
            this.lblHint.Text = "Set " + next.ToString() + " to device ...";
            if (SetControlPoint(next))
            {
                ShowSplashingPopupFlag = false;
                if (SendSetValueToDevice())
                    this.lblValue.Text = TextFormat.Format(next, _SPDecimals);
                ShowSplashingPopupFlag = true;
            }
            else
                Sound.Error();
            this.btnPreStep.Enabled = true;
            this.btnNextStep.Enabled = true;
            this.lblHint.Visible = false;
        }

        /// <summary>
        /// 下一个点
        /// </summary>
        private void btnNextStep_Click(object sender, EventArgs e)
        {
            if (this._StepPercent == 0) return;
            if (string.IsNullOrEmpty(this.lblValue.Text)) return;
            var currentValue = double.Parse(this.lblValue.Text);
            //get next point
            var next = this.LRV;
            int index = 0;
            for (index = 0; index < this._ManualPointsList.Count; index++)
            {
                if (LRV < URV && this._ManualPointsList[index] > currentValue)
                {
                    next = this._ManualPointsList[index];
                    break;
                }
                if (LRV > URV && this._ManualPointsList[index] < currentValue)
                {
                    next = this._ManualPointsList[index];
                    break;
                }
            }
            if (index >= this._ManualPointsList.Count)
            {
                index = 0;
            }

            this.btnPreStep.Enabled = false;
            this.btnNextStep.Enabled = false;
            this.lblHint.Visible = true;
            this.lblHint.Text = "Set " + next.ToString() + " to device ...";
            if (SetControlPoint(next))
            {
                ShowSplashingPopupFlag = false;
                if (SendSetValueToDevice())
                    this.lblValue.Text = TextFormat.Format(next, _SPDecimals);
                ShowSplashingPopupFlag = true;
            }
            else
                Sound.Error();
            this.btnPreStep.Enabled = true;
            this.btnNextStep.Enabled = true;
            this.lblHint.Visible = false;
        }

        /// <summary>
        /// 修改当前设置点的最小和最大
        /// </summary>
        private void lblRange_Tapped(object sender, EventArgs e)
        {
            if (this.FFStandardChannel == null) return;
            var decimals = _SPDecimals;
            using (var numBox = new NewNumericRangeBox(StringsManager.GetString("Model_Range"), LRV, URV, TextConverter.Format(LRV, decimals, false), TextConverter.Format(URV, decimals, false), -25, 125, decimals, decimals, false, this.FFStandardChannel.ConformTrimUnit))
            {
                if (numBox.ShowDialog() == DialogResult.OK)
                {
                    LRV = numBox.Lower;
                    URV = numBox.Upper;
                    ReCalculatePoints(_StepPercent);
                    this.lblRange.Text = string.Format("{0}~{1}", TextConverter.Format(LRV, decimals, false), TextConverter.Format(URV, decimals, false));
                }
            }
        }

        //manual step
        Double LRV = 0;
        Double URV = 100;
        /// <summary>
        /// Step size as a fraction of the span, so 0.25 means 25 %. The step buttons do nothing
        /// while it is 0.
        /// </summary>
        Double _StepPercent = 0.25;
        /// <summary>
        /// Setpoints the step buttons walk through. Only ReCalculatePoints rebuilds this list.
        /// </summary>
        List<double> _ManualPointsList = new List<double>();
        ucMenu manualStepMenu;
        ucMenuItem customItem;

        /// <summary>
        /// Builds three 75-pixel items stacked in a 200x225 menu; the second Size setting replaces
        /// the first. Their Tags 0, 1 and 2 select 25 %, 100 % and a custom step in Item_Tapped.
        /// </summary>
        public void IntitialManualStepMenu()
        {
            manualStepMenu = new ucMenu();
            manualStepMenu.Size = new System.Drawing.Size(60, 60);
            manualStepMenu.Location = new System.Drawing.Point(415, 210);
            manualStepMenu.Size = new System.Drawing.Size(200, 225);

            //item0
            var item = new ucMenuItem();
            item.Size = new System.Drawing.Size(200, 75);
            item.Location = new System.Drawing.Point(0, 0 * 75);
            item.Parent = manualStepMenu;
            item.LocalizableTextKeyword = "Go_To_Percent_25";
            item.TopLeftRound = true;
            item.Round = true;
            item.TopRightRound = true;
            item.Border = true;
            item.DownBorder = true;
            item.ClickedHandler = Item_Tapped;
            item.Tag = 0;
            //item1
            var item1 = new ucMenuItem();
            item1.Size = new System.Drawing.Size(200, 75);
            item1.Location = new System.Drawing.Point(0, 1 * 75);
            item1.Parent = manualStepMenu;
            item1.LocalizableTextKeyword = "Go_To_Percent_100";
            item1.DownBorder = true;
            item1.Border = true;
            item1.ClickedHandler = Item_Tapped;
            item1.Tag = 1;
            //item2
            customItem = new ucMenuItem();
            customItem.Size = new System.Drawing.Size(200, 75);
            customItem.Location = new System.Drawing.Point(0, 2 * 75);
            customItem.Parent = manualStepMenu;
            customItem.LocalizableTextKeyword = "StepMode_Custom";
            customItem.DownBorder = true;
            customItem.BottomLeftRound = true;
            customItem.Round = true;
            customItem.BottomRightRound = true;
            customItem.ClickedHandler = Item_Tapped;
            customItem.Tag = 2;
        }

        /// <summary>
        /// Switches on the item's Tag as text. A custom entry of 0 to 100 percent is divided by
        /// 100, so 10 becomes 0.1. Cancelling keeps the old step. The points and both button
        /// captions are refreshed in every case; for 0.1 the captions read "10%".
        /// </summary>
        void Item_Tapped(object sender, EventArgs e)
        {
            var txt = (sender as ucMenuItem).Tag.ToString();
            switch (txt)
            {
                case "0":
                    _StepPercent = 0.25;
                    break;
                case "1":
                    _StepPercent = 1;
                    break;
                case "2":
                    using (var numBox = new NewNumericBox(0.00, 100.00, _SPDecimals, "%"))
                    {
                        numBox.Style = TextStyle.HideTitleBar;
                        numBox.Title = StringsManager.GetString("StepMode_Custom");
                        numBox.Value = _StepPercent * 100;
                        if (numBox.ShowDialog() == DialogResult.OK)
                        {
                            this._StepPercent = numBox.Value / 100;
                        }
                    }
                    break;
            }
            ReCalculatePoints(_StepPercent);
            this.btnNextStep.Text = (_StepPercent * 100).ToString() + "%";
            this.btnPreStep.Text = (_StepPercent * 100).ToString() + "%";
        }

        /// <summary>
        /// Builds the points LRV + i × step × span for i from 0 to 1/step, each rounded to 2
        /// decimals whatever _SPDecimals is. URV is appended when the step does not divide 1
        /// evenly. With step 0.3 on 0..100 this gives 0, 30, 60, 90 and 100. With step 0.25 on
        /// 100..0 the negative span gives 100, 75, 50, 25 and 0. A zero step or an equal LRV and
        /// URV leaves the old list unchanged.
        /// </summary>
        private void ReCalculatePoints(double stepPercent)
        {
            if (stepPercent == 0) return;
            if (URV == LRV) return;
            _ManualPointsList.Clear();
            Double Span = URV - LRV;
            for (int i = 0; i <= 1 / stepPercent; i++)
            {
                _ManualPointsList.Add(Math.Round(Span * stepPercent * i + LRV, 2));
            }
            if (1 % stepPercent != 0)
            {
                _ManualPointsList.Add(URV);
            }
        }

        /// <summary>
        /// Returns °C for temperature devices and kPa for every other known device type. It returns
        /// null when the device is not online or its type is unknown. It reads OnlineDevice, so it
        /// is valid only after InitialForm has set that field.
        /// </summary>
        public SelreFen.Application.Core.Unit conformUnit
        {
            get
            {
                if (OnlineDevice.deviceStatus != DeviceStatus.Online)
                {
                    return null;
                }
                if (OnlineDevice.deviceType == DeviceCategory.Unknown)
                {
                    return null;
                }
                if (OnlineDevice.deviceType == DeviceCategory.Temperature)
                {
                    return SelreFen.Application.Core.TemperatureUnit.C;
                }
                //如果传感器，直接转换单位
                return SelreFen.Application.Core.PressureUnit.kPa;
            }
        }
        /// <summary>
        /// fieldbusType and CalInfo are set once in the constructor. Every service request in this
        /// form carries CalInfo's address and function number with this type.
        /// </summary>
        private FieldbusType fieldbusType;
        private T_CalibrationItem CalInfo;
        /// <summary>
        /// Stays null until InitialForm creates it. ExitFormProc, the offline handler,
        /// SetChannelStyle and lblRange_Tapped all check it for null.
        /// </summary>
        ucSensorTrimDUTChannelControl FFStandardChannel;
        FieldbusDevice OnlineDevice;
    }
}

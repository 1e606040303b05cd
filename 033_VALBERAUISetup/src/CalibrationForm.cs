/*
 * Presents a calibration menu with one list item per measuring module or external channel, and
 * opens the matching calibration dialog when an item is tapped. The constructor sets localized
 * titles, then hides items whose module is disabled, unsupported or excluded for the role, moving
 * the following items up into the freed 70-pixel slot. The role given at construction is kept and
 * passed into every dialog opened from here. Tap handlers for built-in modules check the module's
 * online state first and show a warning popup instead of a dialog when it is offline. The two
 * external-channel handlers stop the channel's burst before opening the dialog and try to start it
 * again afterward.
 */
using System;
using VALBERA.Core;
using VALBERA.Core.Settings;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.UI.Setup.Calibration;
using VALBERA.UI.Setup.Calibration.Calibration;
using VALBERA.UI.Setup.Calibration.Calibration.ExtClamp;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using System.Threading;

namespace VALBERA.UI.Setup
{
    public class CalibrationForm : ucForm
    {
        private System.ComponentModel.IContainer components = null;

        private ucTitleBar ucTitleBar;
        private ucListItem liEm;
        private ucListItem liES;
        private ucListItem liTMS;
        private ucListItem liATM;
        private ucListItem liExtA;
        private ucListItem liAC;
        private ucListItem liExtB;
        private ucListItem liCalibrationInfo;

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base form release
        /// its own resources; on the finalizer path only the base call runs.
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
        /// Creates the nine controls, places them at fixed designer coordinates and wires each list
        /// item's Tapped event to its handler. The constructor later overrides several Top values
        /// and visibilities. Starting tops are Em 120, ES 190, TMS 260, AC 330, ATM 400, ExtA and
        /// ExtB both 470, and the date item 610, each 70 high.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new ucTitleBar();
            this.liEm = new ucListItem();
            this.liES = new ucListItem();
            this.liTMS = new ucListItem();
            this.liATM = new ucListItem();
            this.liExtA = new ucListItem();
            this.liAC = new ucListItem();
            this.liExtB = new ucListItem();
            this.liCalibrationInfo = new ucListItem();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = TitleBarStyle.Normal;
            this.ucTitleBar.TabIndex = 0;
            // 
            // liEm
            // 
            this.liEm.LocalizableHeadTextKeyword = "";
            this.liEm.Location = new System.Drawing.Point(0, 120);
            this.liEm.Name = "liEm";
            this.liEm.Size = new System.Drawing.Size(480, 70);
            this.liEm.TabIndex = 1;
            this.liEm.Text = "ucListItem1";
            this.liEm.Tapped += new System.EventHandler(this.liEm_Tapped);
            // 
            // liES
            // 
            this.liES.LocalizableHeadTextKeyword = "";
            this.liES.Location = new System.Drawing.Point(0, 190);
            this.liES.Name = "liES";
            this.liES.Size = new System.Drawing.Size(480, 70);
            this.liES.TabIndex = 2;
            this.liES.Text = "ucListItem1";
            this.liES.Tapped += new System.EventHandler(this.liES_Tapped);
            // 
            // liTMS
            // 
            this.liTMS.LocalizableHeadTextKeyword = "";
            this.liTMS.Location = new System.Drawing.Point(0, 260);
            this.liTMS.Name = "liTMS";
            this.liTMS.Size = new System.Drawing.Size(480, 70);
            this.liTMS.TabIndex = 3;
            this.liTMS.Text = "ucListItem1";
            this.liTMS.Tapped += new System.EventHandler(this.liTMS_Tapped);
            // 
            // liATM
            // 
            this.liATM.LocalizableHeadTextKeyword = "";
            this.liATM.Location = new System.Drawing.Point(0, 400);
            this.liATM.Name = "liATM";
            this.liATM.Size = new System.Drawing.Size(480, 70);
            this.liATM.TabIndex = 4;
            this.liATM.Text = "ucListItem1";
            this.liATM.Tapped += new System.EventHandler(this.liATM_Tapped);
            // 
            // liExtA
            // 
            this.liExtA.LocalizableHeadTextKeyword = "";
            this.liExtA.Location = new System.Drawing.Point(0, 470);
            this.liExtA.Name = "liExtA";
            this.liExtA.Size = new System.Drawing.Size(480, 70);
            this.liExtA.TabIndex = 5;
            this.liExtA.Text = "ucListItem1";
            this.liExtA.Tapped += new System.EventHandler(this.liExtA_Tapped);
            // 
            // liAC
            // 
            this.liAC.LocalizableHeadTextKeyword = "";
            this.liAC.Location = new System.Drawing.Point(0, 330);
            this.liAC.Name = "liAC";
            this.liAC.Size = new System.Drawing.Size(480, 70);
            this.liAC.TabIndex = 6;
            this.liAC.Text = "ucListItem1";
            this.liAC.Tapped += new System.EventHandler(this.liAC_Tapped);
            // 
            // liExtB
            // 
            this.liExtB.LocalizableHeadTextKeyword = "";
            this.liExtB.Location = new System.Drawing.Point(0, 470);
            this.liExtB.Name = "liExtB";
            this.liExtB.Size = new System.Drawing.Size(480, 70);
            this.liExtB.TabIndex = 7;
            this.liExtB.Text = "ucListItem1";
            this.liExtB.Tapped += new System.EventHandler(this.liExtB_Tapped);
            // 
            // liCalibrationInfo
            // 
            this.liCalibrationInfo.LocalizableHeadTextKeyword = "";
            this.liCalibrationInfo.Location = new System.Drawing.Point(0, 610);
            this.liCalibrationInfo.Name = "liCalibrationInfo";
            this.liCalibrationInfo.Size = new System.Drawing.Size(480, 70);
            this.liCalibrationInfo.TabIndex = 8;
            this.liCalibrationInfo.Text = "ucListItem1";
            this.liCalibrationInfo.Tapped += new System.EventHandler(this.liCalibrationInfo_Tapped);
            this.liCalibrationInfo.Visible = true;
            // 
            // CalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liExtB);
            this.Controls.Add(this.liAC);
            this.Controls.Add(this.liExtA);
            this.Controls.Add(this.liATM);
            this.Controls.Add(this.liTMS);
            this.Controls.Add(this.liES);
            this.Controls.Add(this.liEm);
            this.Controls.Add(this.liCalibrationInfo);
            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CalibrationForm";
            this.Text = "CalibrationModuleSelectForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Role chosen by the caller, passed unchanged to every dialog opened here; it also decides
        /// whether some external items and the calibration-date item are shown.
        /// </summary>
        private CalibrationRole Role { get; set; }

        public CalibrationForm(CalibrationRole role)
        {
            // InitializeComponent must run first, because all the layout code below reads and
            // moves the controls it creates.
            InitializeComponent();
            Role = role;

            // Layout is suspended so the many Top and Visible changes below are applied in one
            // pass when ResumeLayout runs at the end.
            this.SuspendLayout();
            ucTitleBar.Title = StringsManager.GetString("Services_Calibration");
            ucTitleBar.Style = TitleBarStyle.BackOnly;

            liEm.HeadText = StringsManager.GetString("Calibration_ElectricityM");
            liES.HeadText = StringsManager.GetString("Calibration_ElectricityS");
            liTMS.HeadText = StringsManager.GetString("Temperature");
            liATM.HeadText = StringsManager.GetString("Calibration_ATM");
            liAC.HeadText = StringsManager.GetString("Calibration_ACM");
            liExtA.HeadText = StringsManager.GetString("ExtA");
            liExtB.HeadText = StringsManager.GetString("ExtB");
            liCalibrationInfo.HeadText = StringsManager.GetString("CalibrationDate"); ;

            // Each of the next three blocks places an item directly below the previous one, and if
            // the previous module is disabled it hides that one and takes its slot instead.
            // Example: with temperature disabled and the others enabled, AC moves to 260, ATM to
            // 330 and ExtA to 400.
            liAC.Top = liTMS.Bottom;
            if (!VALBERAHost.TemperatureEnable)
            {
                liAC.Top = liTMS.Top;
                liTMS.Visible = false;
            }

            liATM.Top = liAC.Bottom;
            if (!VALBERAHost.ACMEnable)
            {
                liATM.Top = liAC.Top;
                liAC.Visible = false;
            }

            liExtA.Top = liATM.Bottom;
            // Hiding does not change ATM's Top, so ExtA still takes the slot ATM would have used.
            if (!VALBERAHost.IsSupportPTypeChange)
            {
                liATM.Visible = false;
                liExtA.Top = liATM.Top;
            }

            // ExtA is shown only if side A is online and nothing else claims it: a pressure module
            // of model CMU, CLU or EHU, an online bus module, or an online serial client
            // configured for side A. The first matching condition decides.
            bool IsVisibleExtA;
            if (!ExternalModules.Entity.ExtA_Online)
                IsVisibleExtA = false;
            else if (ExternalModules.Entity.ExtPA.IsOnline && (ExternalModules.Entity.ExtPA.Model == PressureModelCategory.CMU || ExternalModules.Entity.ExtPA.Model == PressureModelCategory.CLU || ExternalModules.Entity.ExtPA.Model == PressureModelCategory.EHU))
                IsVisibleExtA = false;
            else if (ExternalModules.Entity.ExtBusA.IsOnline)
                IsVisibleExtA = false;
            else if (ExternalModules.Entity.ExtSerial.IsOnline && SerialClientConfig.IsA)
                IsVisibleExtA = false;
            else
                IsVisibleExtA = true;

            // ExtB always follows ExtA: when ExtA is hidden it takes ExtA's slot, otherwise it
            // sits right below it, so ExtA at 470 puts ExtB at 540.
            if (!IsVisibleExtA)
            {
                liExtA.Visible = false;
                liExtB.Top = liExtA.Top;
            }
            else
            {
                // A technician does not see ExtA when an online pressure module there does not
                // allow factory calibration; this check looks only at the pressure module.
                if(Role == CalibrationRole.Technician && ExternalModules.Entity.ExtPA.IsOnline && !ExternalModules.Entity.ExtPA.IsFactoryCalibrationEnable)
                {
                    liExtA.Visible = false;
                    liExtB.Top = liExtA.Top;
                }
                else
                    liExtB.Top = liExtA.Bottom;
            }

            // Same rules as for side A, except the serial client blocks side B when it is not
            // configured for side A.
            bool IsVisibleExtB;
            if (!ExternalModules.Entity.ExtB_Online)
                IsVisibleExtB = false;
            else if (ExternalModules.Entity.ExtPB.IsOnline && (ExternalModules.Entity.ExtPB.Model == PressureModelCategory.CMU || ExternalModules.Entity.ExtPB.Model == PressureModelCategory.CLU || ExternalModules.Entity.ExtPB.Model == PressureModelCategory.EHU))
                IsVisibleExtB = false;
            else if (ExternalModules.Entity.ExtBusB.IsOnline)
                IsVisibleExtB = false;
            else if (ExternalModules.Entity.ExtSerial.IsOnline && !SerialClientConfig.IsA)
                IsVisibleExtB = false;
            else
                IsVisibleExtB = true;

            // ExtB is the last movable item before the date entry, so hiding it needs no further
            // repositioning here.
            if (!IsVisibleExtB)
            {
                liExtB.Visible = false;
            }
            else
            {
                if (Role == CalibrationRole.Technician && ExternalModules.Entity.ExtPB.IsOnline && !ExternalModules.Entity.ExtPB.IsFactoryCalibrationEnable)
                {
                    liExtB.Visible = false;
                }
            }

            // The calibration-date item is shown for every role except Factory. With both external
            // items hidden it takes ExtA's slot; with only ExtA visible it takes ExtB's slot just
            // below ExtA; with only ExtB visible 70 is subtracted from its current Top, e.g. 610
            // becomes 540. With both visible it keeps its current Top.
            if (role != CalibrationRole.Factory)
            {
                liCalibrationInfo.Visible = true;

                if (!liExtA.Visible && !liExtB.Visible)
                    liCalibrationInfo.Top = liExtA.Top;
                else if (liExtA.Visible && !liExtB.Visible)
                    liCalibrationInfo.Top = liExtB.Top;
                else if (!liExtA.Visible && liExtB.Visible)
                    liCalibrationInfo.Top -= 70;
            }
            else
            {
                liCalibrationInfo.Visible = false;
            }

            this.ResumeLayout(false);
        }

        /// <summary>
        /// If the module reports offline, a warning popup is shown and no dialog opens; otherwise a
        /// modal item-selection dialog is built for the role and this module, and the using block
        /// disposes it once ShowDialog returns.
        /// </summary>
        private void liEm_Tapped(object sender, EventArgs e)
        {
            if (!ElectricityM.Entity.IsOnline)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            using (var form = new CalibrationItemSelectForm(Role, ElectricityM.Entity))
            {
                form.Title = StringsManager.GetString("Calibration_ElectricityM");
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Same flow as liEm_Tapped, but for the ElectricityS module entity and its own title.
        /// </summary>
        private void liES_Tapped(object sender, EventArgs e)
        {
            if (!ElectricityS.Entity.IsOnline)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            using (var form = new CalibrationItemSelectForm(Role, ElectricityS.Entity))
            {
                form.Title = StringsManager.GetString("Calibration_ElectricityS");
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Checks the temperature module and opens the temperature item dialog, which receives only
        /// the role.
        /// </summary>
        private void liTMS_Tapped(object sender, EventArgs e)
        {
            if (!Temperature.Entity.IsOnline)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            using (TMSCaliItemSelectForm form = new TMSCaliItemSelectForm(Role))
            {
                form.Title = StringsManager.GetString("Temperature");
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Gated on the ADCurrent module's online state; the dialog receives only the role and no
        /// title is set here.
        /// </summary>
        private void liAC_Tapped(object sender, EventArgs e)
        {
            if (!ADCurrent.Entity.IsOnline)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            using (var form = new TMSCalibrationSelectForm(Role))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Gated on the BMP module's online state and opens its selection dialog with the role.
        /// </summary>
        private void liATM_Tapped(object sender, EventArgs e)
        {
            if (!BMP.Entity.IsOnline)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            using (var form = new BMPCalSelectForm(Role))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike the other items there is no online check; the date dialog opens for whatever role
        /// this form was created with.
        /// </summary>
        private void liCalibrationInfo_Tapped(object sender, EventArgs e)
        {
            using (var form = new VALBERA.UI.Setup.Calibration.Calibration.CalibrationDateInfoForm(this.Role))
            {
                form.ShowDialog();
            }
        }

        

        /// <summary>
        /// Before a side-A channel dialog opens, the channel's burst is stopped. Up to three
        /// StopBurst attempts are made, sleeping 50 ms after each failure, so the calling thread
        /// may block for about 150 ms. If no attempt succeeds, Sound.Error is called and no dialog
        /// opens.
        /// </summary>
        private void liExtA_Tapped(object sender, EventArgs e)
        {
            if (!ExternalModules.Entity.ExtA_Online)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            bool blBreak = false;
            for (int i = 0; i < 3; i++)
            {
                bool bln = false;
                // The channel object is picked from the online type; a type not listed leaves bln
                // false, so that attempt counts as a failure.
                switch (ExternalModules.Entity.ExtA_Online_Type)
                {
                    case FunctionType.PressureChannelExtA:
                        bln = ExternalModules.Entity.ExtPA.StopBurst();
                        break;
                    case FunctionType.ClampCurrentChannelExtA:
                        bln = ExternalModules.Entity.ExtCCA.StopBurst();
                        break;
                    case FunctionType.OutputCurrentChannelExtA:
                        bln = ExternalModules.Entity.ExtCOA.StopBurst();
                        break;
                    default:
                        break;
                }
                if (bln) { blBreak = true; break; }
                Thread.Sleep(50);
            }

            if (blBreak)
            {
                // The dialog type follows the same online type as the stop loop, each bound to the
                // matching side-A channel object; only the pressure and output dialogs get the
                // ExtA title here.
                ucForm form = null;
                switch (ExternalModules.Entity.ExtA_Online_Type)
                {
                    case FunctionType.PressureChannelExtA:
                        form = new CaliSelectForm(this.Role, ExternalModules.Entity.ExtPA);
                        (form as CaliSelectForm).Title = StringsManager.GetString("ExtA");
                        break;
                    case FunctionType.ClampCurrentChannelExtA:
                        form = new CaliClampSelectForm(this.Role, ExternalModules.Entity.ExtCCA);
                        break;
                    case FunctionType.OutputCurrentChannelExtA:
                        form = new CaliOutputSelectForm(this.Role, ExternalModules.Entity.ExtCOA);
                        (form as CaliOutputSelectForm).Title = StringsManager.GetString("ExtA");
                        break;
                    default:
                        break;
                }
                using (form)
                {
                    form.ShowDialog();
                }

                // After the dialog closes, the burst is restarted only if side A is still online.
                // Up to three StartBurst attempts run back to back without a delay, and a final
                // failure is not reported.
                if (ExternalModules.Entity.ExtA_Online)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        bool bln = false;
                        switch (ExternalModules.Entity.ExtA_Online_Type)
                        {
                            case FunctionType.PressureChannelExtA:
                                bln = ExternalModules.Entity.ExtPA.StartBurst();
                                break;
                            case FunctionType.ClampCurrentChannelExtA:
                                bln = ExternalModules.Entity.ExtCCA.StartBurst();
                                break;
                            case FunctionType.OutputCurrentChannelExtA:
                                bln = ExternalModules.Entity.ExtCOA.StartBurst();
                                break;
                            default:
                                break;
                        }
                        if (bln) { break; }
                    }
                }
            }
            else { Sound.Error(); }
        }

        /// <summary>
        /// Mirrors liExtA_Tapped for side B, using the B channel objects, the ExtB title and the
        /// same three-attempt stop and restart loops.
        /// </summary>
        private void liExtB_Tapped(object sender, EventArgs e)
        {
            if (!ExternalModules.Entity.ExtB_Online)
            {
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ModuleOffLine"), StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }

            bool blBreak = false;
            for (int i = 0; i < 3; i++)
            {
                bool bln = false;
                switch (ExternalModules.Entity.ExtB_Online_Type)
                {
                    case FunctionType.PressureChannelExtB:
                        bln = ExternalModules.Entity.ExtPB.StopBurst();
                        break;
                    case FunctionType.ClampCurrentChannelExtB:
                        bln = ExternalModules.Entity.ExtCCB.StopBurst();
                        break;
                    case FunctionType.OutputCurrentChannelExtB:
                        bln = ExternalModules.Entity.ExtCOB.StopBurst();
                        break;
                    default:
                        break;
                }
                if (bln) { blBreak = true; break; }
                // The 50 ms pause comes only after a failed attempt; success leaves the loop at
                // once.
                Thread.Sleep(50);
            }

            if (blBreak)
            {
                ucForm form = null;
                switch (ExternalModules.Entity.ExtB_Online_Type)
                {
                    case FunctionType.PressureChannelExtB:
                        form = new CaliSelectForm(this.Role, ExternalModules.Entity.ExtPB);
                        (form as CaliSelectForm).Title = StringsManager.GetString("ExtB");
                        break;
                    case FunctionType.ClampCurrentChannelExtB:
                        form = new CaliClampSelectForm(this.Role, ExternalModules.Entity.ExtCCB);
                        break;
                    case FunctionType.OutputCurrentChannelExtB:
                        form = new CaliOutputSelectForm(this.Role, ExternalModules.Entity.ExtCOB);
                        (form as CaliOutputSelectForm).Title = StringsManager.GetString("ExtB");
                        break;
                    default:
                        break;
                }
                using (form)
                {
                    form.ShowDialog();
                }

                if (ExternalModules.Entity.ExtB_Online)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        bool bln = false;
                        switch (ExternalModules.Entity.ExtB_Online_Type)
                        {
                            case FunctionType.PressureChannelExtB:
                                bln = ExternalModules.Entity.ExtPB.StartBurst();
                                break;
                            case FunctionType.ClampCurrentChannelExtB:
                                bln = ExternalModules.Entity.ExtCCB.StartBurst();
                                break;
                            case FunctionType.OutputCurrentChannelExtB:
                                bln = ExternalModules.Entity.ExtCOB.StartBurst();
                                break;
                            default:
                                break;
                        }
                        if (bln) { break; }
                    }
                }
            }
            else { Sound.Error(); }
        }
    }
}

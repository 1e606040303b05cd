/*
 * Builds the calibration menu for one channel, offering cancel-zero, multi-point calibration,
 * restore or clear, and for one frequency item a linear-correction entry, above a wiring picture.
 * The constructor picks which list items are visible and moves them up to close gaps, based on the
 * role, the channel's zero support, its module type and the item id. Each tap handler either asks
 * for confirmation and runs a module command, reporting the outcome with a popup, or opens a modal
 * sub-form. The picture comes from mapping the channel's function type to a helper image, and it
 * is released when the form closes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using System.Drawing;
using VALBERA.Module.Base;
using VALBERA.Module;
using VALBERA.Resources;
using VALBERA.Core;
using System.ComponentModel;
using VALBERA.UI.WireHelper;
using VALBERA.Module.BaseChannels;

namespace VALBERA.UI.Setup.Calibration
{
    public class CalibrationSelectForm : ucForm
    {

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucListItem liCancelZero;
        private VALBERA.Windows.Forms.ucListItem liRestore;
        private VALBERA.Windows.Forms.ucListItem liCalibration;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set once in the constructor; a Service role shows "Restore" rather than "Clear", keeps
        /// the restore item for current modules, and is passed on to sub-forms and clear commands.
        /// </summary>
        private SelreFen.Application.Core.CalibrationRole Role { get; set; }


        /// <summary>
        /// Write-only; the tap handlers copy titleBar.Title to every sub-form so they all show the
        /// same caption.
        /// </summary>
        public string Title
        {
            set
            {
                this.titleBar.Title = value;
            }
        }
        /// <summary>
        /// May be null; in that case the cancel-zero item is hidden and no picture is loaded.
        /// </summary>
        private VALBERA.Module.Base.IChannel channel;

        /// <summary>
        /// Its ItemId both picks special cases (item 9 is the frequency item) and tells the clear
        /// commands which data to erase.
        /// </summary>
        private CalibrationItemInfo calInfo;

        private VALBERA.Windows.Forms.ucPictureBox pictureBox;
        private VALBERA.Windows.Forms.ucListItem liLinearCorrect;


        public CalibrationSelectForm(SelreFen.Application.Core.CalibrationRole role,VALBERA.Module.Base.IChannel ch,CalibrationItemInfo info)
        {
            // Must run first because every statement below uses the designer-created controls.
            InitializeComponent();

            this.Role = role;
            this.channel = ch;
            this.calInfo = info;

            // Batches the visibility and position changes below into one layout pass, closed by
            // ResumeLayout(false).
            this.SuspendLayout();

            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Setting;

            this.liCancelZero.HeadText = StringsManager.GetString("Calibration_CancelZero");
            this.liCalibration.HeadText = StringsManager.GetString("Calibration_MultiplePoints");
            this.liRestore.HeadText = role == SelreFen.Application.Core.CalibrationRole.Service ? StringsManager.GetString("Calibration_Restore") : StringsManager.GetString("Calibration_Clear");

            // Hiding cancel-zero shifts the others up one slot: with designer tops 120/180/240,
            // restore takes 180 and calibration takes 120. Restore must be moved before
            // calibration, since it reads calibration's old top.
            if (this.channel == null || this.channel.ZeroEnable==false)
			{
				this.liCancelZero.Visible = false;
                liRestore.Top = liCalibration.Top;
                liCalibration.Top = liCancelZero.Top;
			}
            // 电流高速单独处理清除按键
            if (channel != null && channel.ModuleType == ModuleType.AD_CURRENT && role !=  SelreFen.Application.Core.CalibrationRole.Service) 
            {
                // High-speed current modules lose the clear item for non-service roles.
                liRestore.Visible = false;
            }
            // 电量-频率的特殊处理
            if (info.ItemId==9&&role != SelreFen.Application.Core.CalibrationRole.Service && channel is VALBERA.Module.ElectricS.Channels.ElectricSChannel)
            {
                // Stacks linear-correct directly under calibration and restore under that, e.g.
                // calibration 180 to 240, linear 240 to 300, restore 300.
                this.liLinearCorrect.Visible = true;
                this.liLinearCorrect.Top = liCalibration.Bottom;
                this.liRestore.Top = liLinearCorrect.Bottom;
            }
            if (info.ItemId == 9 && channel is VALBERA.Module.ElectricS.Channels.ElectricSChannel)
            {
                // For item 9 on this channel type, restore is hidden in every role, including
                // Service, after being positioned above.
                liRestore.Visible = false;
            }

            
            // SetPicture casts the channel, so it is only called with a real channel.
            if (channel != null)
                this.SetPicture(channel);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// 取消清零
        /// </summary>
        private void liCancelZero_Tapped(object sender, EventArgs e)
        {
            // Only an OK answer proceeds; Cancel leaves the zero untouched.
            if (GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Calibration_Msg_AskCancelZero"), VALBERA.Resources.StringsManager.GetString("Services_Calibration"), System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
            {
                // Rechecks the condition the constructor used to hide this item.
                if (this.channel != null && this.channel.ZeroEnable)
                {
                    // CancelZero's boolean result chooses the success or failure popup.
                    if ((channel as BaseChannel).CancelZero())
                    {
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_CancelZeroSuccessed"),StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }else
                    {
                        // Failure plays the error sound before the warning popup.
                        Sound.Error();
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_CancelZeroFailed"),StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                }
            }
        }

        /// <summary>
        /// 校准
        /// </summary>
        private void liCalibration_Tapped(object sender, EventArgs e)
        {
            // Without both a channel and item info, the tap does nothing.
            if (this.channel != null && this.calInfo != null)
            {
                // Current modules get a DC correction form that receives only the role.
                // Single-phase item 9 gets the frequency sine form. Every other module gets the
                // general calibration form. All of them run modally and are disposed when they
                // close.
                if (channel.ModuleType == ModuleType.AD_CURRENT)
                {
                    using (DCCorrectProcessForm f = new DCCorrectProcessForm(this.Role))
                    {
                        f.Title = this.titleBar.Title;
                        f.ShowDialog();
                    }
                }
                else if (channel.ModuleType == ModuleType.EM_SINGLEIPHASE && calInfo.ItemId == 9)
                {
                    using (ESFrenquencySineCorrectForm f = new ESFrenquencySineCorrectForm(this.Role, this.channel.ModuleType, this.calInfo))
                    {
                        f.Title = this.titleBar.Title;
                        f.ShowDialog();
                    }
                }
                else
                {
                    using (ElectricCalibrationForm f = new ElectricCalibrationForm(this.Role, this.channel.ModuleType, this.calInfo))
                    {
                        f.Title = this.titleBar.Title;
                        f.ShowDialog();
                    }
                }
            }
        }

        private void liLinearCorrect_Tapped(object sender, EventArgs e)
        {
            // Fetches a separate item description for linear correction from the current function
            // type and item id, rather than reusing calInfo.
            VALBERA.Module.CalibrationItemInfo info = VALBERA.Module.ElectricS.ElectricityS.GetLinearCorrectInfo(calInfo.FunType, calInfo.ItemId);
            using (CalibrationLinearCorrectForm form = new CalibrationLinearCorrectForm(this.channel.ModuleType, info))
            {
                form.Title = this.titleBar.Title;
                form.ShowDialog();
            }

        }

        /// <summary>
        /// 恢复或者清除
        /// </summary>
        private void liRestore_Tapped(object sender, EventArgs e)
        {
            // The same confirmation text is used whether the item reads "Restore" or "Clear".
            if (GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Calibration_Msg_AskToResotre"), VALBERA.Resources.StringsManager.GetString("Services_Calibration"),MessageBoxButtons.OKCancel,MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
            {
                // Stays false for any module type not listed below, so those types report failure.
                bool rt = false;
                if (this.channel != null && this.calInfo != null)
                {
                    // Each module family has its own command set. The current module differs: it
                    // calls a restore command with the item id cast to int, and no role is passed.
                    if (this.channel.ModuleType == ModuleType.EM_SINGLEPHASE)
                    {
                        rt = VALBERA.Module.ElectricM.ElectricityM.Commands.ClearCalibrationData(this.Role, calInfo.ItemId);
                    }
                    else if (this.channel.ModuleType == ModuleType.EM_SINGLEIPHASE)
                    {
                        rt = VALBERA.Module.ElectricS.ElectricityS.Commands.ClearCalibrationData(this.Role, calInfo.ItemId);
                    }
                    else if (this.channel.ModuleType == ModuleType.TEMPERATURE)//温度模块时 通讯模块的命令和其他类型的起始命令不一样  所以需要增加温度模块命令的 写数据函数
                    {
                        rt = VALBERA.Module.Temperature.Temperature.Commands.ClearCalibrationData(this.Role, calInfo.ItemId);
                    }
                    else if (this.channel.ModuleType == ModuleType.AD_CURRENT)//是电流模块
                    {
                        // 据说电流模块有清空单个端口的功能，实际没有
                        rt = VALBERA.Module.ADCurrent.ADCurrent.Commands.RestoreCalibrationData((int)(this.calInfo.ItemId));
                    }
                    // The outcome is always reported: success with a popup, failure with the error
                    // sound plus a warning.
                    if (rt)
                    {
                        VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Calibration_Msg_RestoreSucceed"), VALBERA.Resources.StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        VALBERA.Core.Sound.Error();
                        VALBERA.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(VALBERA.Resources.StringsManager.GetString("Calibration_Msg_RestoreFailed"), VALBERA.Resources.StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the image in two stages: first the electric wiring table, then, if no electric
        /// type matched, the temperature table. If neither matches, the picture box keeps no image.
        /// </summary>
        private void SetPicture(VALBERA.Module.Base.IChannel channel)
        {

            VALBERA.UI.WireHelper.HelperType type = VALBERA.UI.WireHelper.HelperType.Unknown;

            // Requires the channel to be a BaseChannel; the direct cast throws otherwise.
            switch (((BaseChannel)channel).FunctionType)
            {
                // Voltage A maps explicitly to Unknown, so it falls through to the temperature
                // lookup, which has no case for it either.
                case FunctionType.ElectricMRativeVoltageA:
                    type = VALBERA.UI.WireHelper.HelperType.Unknown;
                    break;
                case FunctionType.ElectricMRativeCurentA:
                    type = VALBERA.UI.WireHelper.HelperType.EM_ActiveCurrentA;
                    break;
                case FunctionType.ElectricMRativeVoltageB:
                case FunctionType.ElectricMRativeCurentB:
                case FunctionType.ElectricMRativeVoltageC:
                case FunctionType.ElectricMRativeCurentC:
                    type = VALBERA.UI.WireHelper.HelperType.EM_ActiveCurrentBorC;
                    break;

                case FunctionType.ElectricMFrequency:
                    type = VALBERA.UI.WireHelper.HelperType.EM_Frequency;
                    break;

                // 单相 
                case FunctionType.ElectricMRativeReGulersa:
                case FunctionType.ElectricMRativeReGulersb:
                case FunctionType.ElectricMRativeReGulerSc:
                case FunctionType.ElectricMRativeReGulerSo:
                case FunctionType.ElectricMRativeReGulerSe:
                case FunctionType.ElectricMRativeReGulerSf:
                    type = VALBERA.UI.WireHelper.HelperType.EM_ActiveSingePhaseVoltageCurrentFrequency;
                    break;
                // Leaves type as Unknown, so this function type also falls through to the
                // temperature lookup.
                case FunctionType.ElectricMRativeReACCURIENCY:
                    break;
                case FunctionType.ElectricMRativeReRegularv:
                    type = VALBERA.UI.WireHelper.HelperType.EM_ActiveSingePhaseReRegularv;
                    break;
                default:
                    break;
            }
            // Unknown doubles as the "not an electric function" signal that triggers the
            // temperature lookup.
            if (type != VALBERA.UI.WireHelper.HelperType.Unknown)
            {
                this.pictureBox.Image = VALBERA.UI.WireHelper.HelperNew.channelWires[type].GetImage();       
            }
            else
            {
                VALBERA.UI.WireHelper.HelperTemperatureCalType myType = VALBERA.UI.WireHelper.HelperTemperatureCalType.Unknown;
                switch (((BaseChannel)channel).FunctionType)
                {
                    case FunctionType.TemperatureResistance:
                        myType = HelperTemperatureCalType.MCU_Resistance;
                        break;
                    case FunctionType.TemperatureAD:
                        myType = HelperTemperatureCalType.AD_Temperature;
                        break;
                    case FunctionType.TemperatureAD_8:
                        myType = HelperTemperatureCalType.AD_Temperature_8;
                        break;
                    case FunctionType.TemperatureAD_4:
                        myType = HelperTemperatureCalType.AD_Temperature_4;
                        break;
                    default:
                        break;
                }
                // The temperature table is only indexed for a matched type.
                if (myType != VALBERA.UI.WireHelper.HelperTemperatureCalType.Unknown)
                {
                    this.pictureBox.Image = VALBERA.UI.WireHelper.HelperNew.temperatureWires[myType].GetImage();
                }
            }
        }

        /// <summary>
        /// Drops the image reference once base closing handling has run.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            this.pictureBox.Image = null;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 480x800 borderless form with 60-pixel list items at tops 120, 180 and 240.
        /// Linear-correct shares top 240 with restore and starts hidden, and its head text is a
        /// fixed literal. The constructor later replaces the other head texts and repositions
        /// items.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liCancelZero = new VALBERA.Windows.Forms.ucListItem();
            this.liRestore = new VALBERA.Windows.Forms.ucListItem();
            this.liCalibration = new VALBERA.Windows.Forms.ucListItem();
            this.pictureBox = new VALBERA.Windows.Forms.ucPictureBox();
            this.liLinearCorrect = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();

            // liLinearCorrect
            //
            this.liLinearCorrect.Location = new System.Drawing.Point(0, 240);
            this.liLinearCorrect.Size = new System.Drawing.Size(480, 60);
            this.liLinearCorrect.Visible = false;
            this.liLinearCorrect.Tapped += new EventHandler(liLinearCorrect_Tapped);
            this.liLinearCorrect.HeadText = "LinearCorrect";

            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.Calibration;
            this.titleBar.TabIndex = 0;
            // 
            // liCancelZero
            // 
            this.liCancelZero.LocalizableHeadTextKeyword = "";
            this.liCancelZero.Location = new System.Drawing.Point(0, 120);
            this.liCancelZero.Name = "liCancelZero";
            this.liCancelZero.Size = new System.Drawing.Size(480, 60);
            this.liCancelZero.TabIndex = 1;
            this.liCancelZero.Text = "ucListItem1";
            this.liCancelZero.Tapped += new System.EventHandler(this.liCancelZero_Tapped);
            // 
            // liRestore
            // 
            this.liRestore.LocalizableHeadTextKeyword = "";
            this.liRestore.Location = new System.Drawing.Point(0, 240);
            this.liRestore.Name = "liRestore";
            this.liRestore.Size = new System.Drawing.Size(480, 60);
            this.liRestore.TabIndex = 2;
            this.liRestore.Text = "ucListItem1";
            this.liRestore.Tapped += new EventHandler(liRestore_Tapped);
            // 
            // liCalibration
            // 
            this.liCalibration.LocalizableHeadTextKeyword = "";
            this.liCalibration.Location = new System.Drawing.Point(0, 180);
            this.liCalibration.Name = "liCalibration";
            this.liCalibration.Size = new System.Drawing.Size(480, 60);
            this.liCalibration.TabIndex = 3;
            this.liCalibration.Text = "ucListItem1";
            this.liCalibration.Tapped += new System.EventHandler(this.liCalibration_Tapped);
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(50, 375);
            this.pictureBox.Size = new System.Drawing.Size(380,400);
            this.pictureBox.BackColor = ThemesManager.Theme.FormBackColor;
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // CalibrationSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liCalibration);
            this.Controls.Add(this.liRestore);
            this.Controls.Add(this.liCancelZero);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.liLinearCorrect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CalibrationSelectForm";
            this.Text = "CalibrationSelectForm";
            this.ResumeLayout(false);

        }
 
    }
}

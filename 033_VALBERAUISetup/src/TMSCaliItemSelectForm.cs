/*
 * Offers a menu of temperature calibration items and opens the calibration dialog for the one
 * tapped. The items are cold-junction compensation, thermocouple millivolt measure and source, and
 * 400Ω and 4KΩ RTD measure and source. The constructor sets each row's heading from localized
 * strings and its icon from the temperature module's measure or source channel dictionaries. Each
 * non-CJC row asks Temperature.GetCalItemInfo for its item and loads the matching channel with a
 * fixed thermocouple or RTD configuration through ChannelManager.Entity. It then opens
 * CalibrationSelectForm with the stored role, the channel and the item. The CJC row skips the
 * channel load and opens CJCCalProcessForm instead; a missing item or failed load elsewhere ends
 * in an error sound and a warning popup.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using VALBERA.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Fieldbus;
using VALBERA.Resources;
using VALBERA.UI.Base;
using VALBERA.UI.Setup.Calibration;
using VALBERA.Windows.Forms;
using SelreFen.Formulae;
using SelreFen.Formulae.Temperature;

using VALBERA.Module.Temperature;
using VALBERA.Module.Common;
using VALBERA.UI.Components.PopupForms;

using System.Text;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;
using RTDS = SelreFen.Formulae.Temperature.RTDS;
using TCS = SelreFen.Formulae.Temperature.TCS;
using VALBERA.Module.ADCurrent;
using VALBERA.Module.ADCurrent.Channels;
using VALBERA.Module.ExternalModules;
using VALBERA.UI.Components;

#endregion

namespace VALBERA.UI.Setup
{
    public class TMSCaliItemSelectForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucListItem liTMCjc;
        private ucListItem liTM400;  //TM RTD 4W 400Ω
        private ucListItem liTM4K;   //TM RTD 4W 4KΩ
        private ucListItem liTS400;  //TS RTD 2W 400Ω
        private ucListItem liTS4K;   //TS RTD 2W 4KΩ
        private ucListItem liTSmV;   //TC mV Source
        private ucListItem liTMmV;   //TC mV Measure
        /// <summary>
        /// Set once by the constructor and passed unchanged to every calibration dialog this form
        /// opens.
        /// </summary>
        CalibrationRole Role;
        /// <summary>
        /// Write-only; lets the caller replace the heading the constructor sets on the title bar.
        /// </summary>
        public string Title { set { titleBar.Title = value; } }

        #region --Windows 窗体设计器生成的代码--
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Rows are 70 pixels high and stacked from y=120 in the order TM400, TM4K, TS400, TS4K,
        /// TMmV, TSmV, TMCjc, which differs from their tab order.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.liTMCjc = new VALBERA.Windows.Forms.ucListItem();
            this.liTM400 = new VALBERA.Windows.Forms.ucListItem();
            this.liTM4K = new VALBERA.Windows.Forms.ucListItem();
            this.liTS400 = new VALBERA.Windows.Forms.ucListItem();
            this.liTS4K = new VALBERA.Windows.Forms.ucListItem();
            this.liTSmV = new VALBERA.Windows.Forms.ucListItem();
            this.liTMmV = new VALBERA.Windows.Forms.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.LeftAndRightButton;
            this.titleBar.TabIndex = 0;
            // 
            // liTMCjc
            // 
            this.liTMCjc.LocalizableHeadTextKeyword = "";
            this.liTMCjc.Location = new System.Drawing.Point(0, 540);
            this.liTMCjc.Name = "liTMCjc";
            this.liTMCjc.Size = new System.Drawing.Size(480, 70);
            this.liTMCjc.TabIndex = 1;
            this.liTMCjc.Tapped += new System.EventHandler(this.liTMCjc_Tapped);
            // 
            // liTM400
            // 
            this.liTM400.LocalizableHeadTextKeyword = "";
            this.liTM400.Location = new System.Drawing.Point(0, 120);
            this.liTM400.Name = "liTM400";
            this.liTM400.Size = new System.Drawing.Size(480, 70);
            this.liTM400.TabIndex = 2;
            this.liTM400.Tapped += new System.EventHandler(this.liTM400_Tapped);
            // 
            // liTM4K
            // 
            this.liTM4K.LocalizableHeadTextKeyword = "";
            this.liTM4K.Location = new System.Drawing.Point(0, 190);
            this.liTM4K.Name = "liTM4K";
            this.liTM4K.Size = new System.Drawing.Size(480, 70);
            this.liTM4K.TabIndex = 3;
            this.liTM4K.Tapped += new System.EventHandler(this.liTM4K_Tapped);
            // 
            // liTS400
            // 
            this.liTS400.LocalizableHeadTextKeyword = "";
            this.liTS400.Location = new System.Drawing.Point(0, 260);
            this.liTS400.Name = "liTS400";
            this.liTS400.Size = new System.Drawing.Size(480, 70);
            this.liTS400.TabIndex = 4;
            this.liTS400.Tapped += new System.EventHandler(this.liTS400_Tapped);
            // 
            // liTS4K
            // 
            this.liTS4K.LocalizableHeadTextKeyword = "";
            this.liTS4K.Location = new System.Drawing.Point(0, 330);
            this.liTS4K.Name = "liTS4K";
            this.liTS4K.Size = new System.Drawing.Size(480, 70);
            this.liTS4K.TabIndex = 5;
            this.liTS4K.Tapped += new System.EventHandler(this.liTS4K_Tapped);
            // 
            // liTSmV
            // 
            this.liTSmV.LocalizableHeadTextKeyword = "";
            this.liTSmV.Location = new System.Drawing.Point(0, 470);
            this.liTSmV.Name = "liTSmV";
            this.liTSmV.Size = new System.Drawing.Size(480, 70);
            this.liTSmV.TabIndex = 6;
            this.liTSmV.Tapped += new System.EventHandler(this.liTSmV_Tapped);
            // 
            // liTcmV
            // 
            this.liTMmV.LocalizableHeadTextKeyword = "";
            this.liTMmV.Location = new System.Drawing.Point(0, 400);
            this.liTMmV.Name = "liTcmV";
            this.liTMmV.Size = new System.Drawing.Size(480, 70);
            this.liTMmV.TabIndex = 7;
            this.liTMmV.Tapped += new System.EventHandler(this.liTMmV_Tapped);
            // 
            // TMSCaliItemSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.liTMmV);
            this.Controls.Add(this.liTSmV);
            this.Controls.Add(this.liTS4K);
            this.Controls.Add(this.liTS400);
            this.Controls.Add(this.liTM4K);
            this.Controls.Add(this.liTM400);
            this.Controls.Add(this.liTMCjc);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TMSCaliItemSelectForm";
            this.Text = "TMSCaliItemSelectForm";
            this.ResumeLayout(false);

        }
        #endregion

        public TMSCaliItemSelectForm(CalibrationRole role)
        {
            InitializeComponent();
            Role = role;


            // With LeftButton only the left button is shown; this form attaches no right-button
            // handler.
            titleBar.Style = TitleBarStyle.LeftButton;
            titleBar.Title = StringsManager.GetString("");
            liTMCjc.HeadText = StringsManager.GetString("CJC");
            liTMmV.HeadText = string.Format("TC mV{0}", StringsManager.GetString("Measure"));
            liTM400.HeadText = string.Format("RTD 4W 400Ω {0}", StringsManager.GetString("Measure"));
            liTM4K.HeadText = string.Format("RTD 4W 4KΩ {0}", StringsManager.GetString("Measure"));
            liTS400.HeadText = string.Format("RTD 2W 400Ω {0}", StringsManager.GetString("Source"));
            liTS4K.HeadText = string.Format("RTD 2W 4KΩ {0}", StringsManager.GetString("Source"));
            liTSmV.HeadText = string.Format("TC mV{0}", StringsManager.GetString("Source"));

            // Rows share icons by kind: both TC rows and the CJC row take the CJC channel images,
            // and both RTD measure or source rows take the matching 400 channel image.
            liTMCjc.HeadImage = VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasureCJC].ActiveImage;
            liTMmV.HeadImage = VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasureCJC].ActiveImage;
            liTM400.HeadImage = VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasure400].ActiveImage;
            liTM4K.HeadImage = VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasure400].ActiveImage;
            liTS400.HeadImage = VALBERA.Module.Temperature.Temperature.SChannelDic[FunctionType.TemperatureSource400].ActiveImage;
            liTS4K.HeadImage = VALBERA.Module.Temperature.Temperature.SChannelDic[FunctionType.TemperatureSource400].ActiveImage;
            liTSmV.HeadImage = VALBERA.Module.Temperature.Temperature.SChannelDic[FunctionType.TemperatureSourceCJC].ActiveImage;

            liTMCjc.HeadImageVisible = liTMmV.HeadImageVisible = liTM400.HeadImageVisible = liTM4K.HeadImageVisible = liTS400.HeadImageVisible = liTS4K.HeadImageVisible = liTSmV.HeadImageVisible = true;
        }

        private void liTMCjc_Tapped(object sender, EventArgs e)
        {
            // Only this call passes true as the third argument, and its item goes straight to
            // CJCCalProcessForm without loading a channel.
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureMeasureCJC, false, true);

            // When no item comes back, nothing is shown and no error is signalled.
            if (item is null) { return; }

            // The using block disposes the dialog once ShowDialog returns.
            using (var frm = new CJCCalProcessForm(Role, item))
            {
                frm.Title = liTMCjc.HeadText;
                frm.ShowDialog();
            }
        }

        private void liTMmV_Tapped(object sender, EventArgs e)
        {
            // Same function type as the CJC row, differing only in the third argument.
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureMeasureCJC, false, false);
            // Millivolt thermocouple configuration for measuring, with EmbeddedOffset
            // cold-junction type and two wires.
            TCConfig thermocouple = new TCConfig(TCS.TC.mV, null, 3, CJCType.EmbeddedOffset, 0, null, Wires.Two);

            // The && short-circuits, so LoadChannel runs only when an item exists; the dialog
            // opens only if loading this configuration for the item's FunType returned true.
            if ((item != null) && ChannelManager.Entity.LoadChannel(item.FunType, thermocouple))
            {
                // The dialog receives the measure channel for TemperatureMeasureCJC from
                // MChannelDic together with the item.
                using (var frm = new CalibrationSelectForm(Role, VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasureCJC], item))
                {
                    frm.Title = liTMmV.HeadText;
                    frm.ShowDialog();
                }
            }
            else
            {
                // A missing item and a rejected load both reach this branch and show the same
                // message.
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void liTM400_Tapped(object sender, EventArgs e)
        {
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureMeasure400, false, false);
            // Four-wire 400Ω RTD in Celsius; the 4KΩ row differs in RTD type and in the last
            // argument, 2 instead of 3.
            RTDConfig RTD400 = new RTDConfig(RTDS.RTD.RTD_R400, TemperatureUnit.C, Wires.Four, 3);

            if ((item != null) && ChannelManager.Entity.LoadChannel(item.FunType, RTD400))
            {
                using (var frm = new CalibrationSelectForm(Role, VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasure400], item))
                {
                    frm.Title = liTM400.HeadText;
                    frm.ShowDialog();
                }
            }
            else
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void liTM4K_Tapped(object sender, EventArgs e)
        {
            // Same function type as the 400Ω row with the second argument set to true, so both
            // ranges hand the TemperatureMeasure400 channel to the dialog below.
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureMeasure400, true, false);
            RTDConfig RTD4K = new RTDConfig(RTDS.RTD.RTD_R4k, TemperatureUnit.C, Wires.Four, 2);

            if ((item != null) && ChannelManager.Entity.LoadChannel(item.FunType, RTD4K))
            {
                using (var frm = new CalibrationSelectForm(Role, VALBERA.Module.Temperature.Temperature.MChannelDic[FunctionType.TemperatureMeasure400], item))
                {
                    frm.Title = liTM4K.HeadText;
                    frm.ShowDialog();
                }
            }
            else
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void liTS400_Tapped(object sender, EventArgs e)
        {
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureSource400, false, false);
            // Same as the 400Ω measure configuration except for two wires, matching the 2W source
            // heading.
            RTDConfig RTD400 = new RTDConfig(RTDS.RTD.RTD_R400, TemperatureUnit.C, Wires.Two, 3);

            if ((item != null) && ChannelManager.Entity.LoadChannel(item.FunType, RTD400))
            {
                using (var frm = new CalibrationSelectForm(Role, VALBERA.Module.Temperature.Temperature.SChannelDic[FunctionType.TemperatureSource400], item))
                {
                    frm.Title = liTS400.HeadText;
                    frm.ShowDialog();
                }
            }
            else
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void liTS4K_Tapped(object sender, EventArgs e)
        {
            // Like the 4KΩ measure row, the 4KΩ source reuses the TemperatureSource400 function
            // type and channel, differing by the second argument.
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureSource400, true, false);
            RTDConfig RTD4K = new RTDConfig(RTDS.RTD.RTD_R4k, TemperatureUnit.C, Wires.Two, 2);

            if ((item != null) && ChannelManager.Entity.LoadChannel(item.FunType, RTD4K))
            {
                using (var frm = new CalibrationSelectForm(Role, VALBERA.Module.Temperature.Temperature.SChannelDic[FunctionType.TemperatureSource400], item))
                {
                    frm.Title = liTS4K.HeadText;
                    frm.ShowDialog();
                }
            }
            else
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void liTSmV_Tapped(object sender, EventArgs e)
        {
            CalibrationItemInfo item = VALBERA.Module.Temperature.Temperature.GetCalItemInfo(FunctionType.TemperatureSourceCJC, false, false);
            // Differs from the measure millivolt configuration in its Celsius unit, third argument
            // 4 and InternalRef cold-junction type.
            TCConfig thermocouple = new TCConfig(TCS.TC.mV, TemperatureUnit.C, 4, CJCType.InternalRef, 0, null, Wires.Two);

            if ((item != null) && ChannelManager.Entity.LoadChannel(item.FunType, thermocouple))
            {
                // Source rows take their channel from SChannelDic, measure rows from MChannelDic.
                using (var frm = new CalibrationSelectForm(Role, VALBERA.Module.Temperature.Temperature.SChannelDic[FunctionType.TemperatureSourceCJC], item))
                {
                    frm.Title = liTSmV.HeadText;
                    frm.ShowDialog();
                }
            }
            else
            {
                Sound.Error();
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_ChannelLoadFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

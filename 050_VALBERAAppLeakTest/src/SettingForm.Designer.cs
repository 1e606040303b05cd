using SelreFen.OS;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components;
namespace VALBERA.App.LeakTest
{
    partial class SettingForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnEXTA = new VALBERA.Windows.Forms.ucRadioButton();
            this.btnEXTB = new VALBERA.Windows.Forms.ucRadioButton();
            this.btnEXTDiff = new VALBERA.Windows.Forms.ucRadioButton();
            this.pnlSettings = new VALBERA.Windows.Forms.ucPanel();
            this.lcLeakRateUnit = new VALBERA.Windows.Forms.ucListComboItem();
            this.lblWaitTime = new VALBERA.Windows.Forms.ucListItem();
            this.lblPressureUnit = new VALBERA.Windows.Forms.ucListItem();
            this.lblTestTime = new VALBERA.Windows.Forms.ucListItem();
            this.lcPressureType = new VALBERA.Windows.Forms.ucListComboItem();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Style = TitleBarStyle.Style6;
            //
            // btnEXTA
            // 
            this.btnEXTA.Image = null;
            this.btnEXTA.IsImageTransparent = true;
            this.btnEXTA.Location = new System.Drawing.Point(0, 125);
            this.btnEXTA.Name = "btnEXTA";
            this.btnEXTA.Size = new System.Drawing.Size(480, 70);
            this.btnEXTA.TabIndex = 11;
            this.btnEXTA.Text = "EXTA";
            this.btnEXTA.TextImageRelationStyle = TextImageRelationStyle.ImageLeftTextRight;
            this.btnEXTA.Tapped += new System.EventHandler(this.btnPressureModule_Tapped);
            // 
            // btnEXTB
            // 
            this.btnEXTB.Image = null;
            this.btnEXTB.IsImageTransparent = true;
            this.btnEXTB.Location = new System.Drawing.Point(0, 200);
            this.btnEXTB.Name = "btnEXTB";
            this.btnEXTB.Size = new System.Drawing.Size(480, 70);
            this.btnEXTB.TabIndex = 12;
            this.btnEXTB.Text = "EXTB";
            this.btnEXTB.TextImageRelationStyle = TextImageRelationStyle.ImageLeftTextRight;
            this.btnEXTB.Tapped += new System.EventHandler(this.btnPressureModule_Tapped);
            // 
            // btnEXTDiff
            // 
            this.btnEXTB.Image = null;
            this.btnEXTDiff.IsImageTransparent = true;
            this.btnEXTDiff.Location = new System.Drawing.Point(0, 275);
            this.btnEXTDiff.Name = "btnEXTDiff";
            this.btnEXTDiff.Size = new System.Drawing.Size(480, 70);
            this.btnEXTDiff.TabIndex = 15;
            this.btnEXTDiff.Text = "ucRadioButton1";
            this.btnEXTDiff.TextImageRelationStyle = TextImageRelationStyle.ImageLeftTextRight;
            this.btnEXTDiff.Tapped += new System.EventHandler(this.btnPressureModule_Tapped);
            //
            // pnlSettings
            // 
            this.pnlSettings.Controls.Add(this.lcLeakRateUnit);
            this.pnlSettings.Controls.Add(this.lblWaitTime);
            this.pnlSettings.Controls.Add(this.lblPressureUnit);
            this.pnlSettings.Controls.Add(this.lblTestTime);
            this.pnlSettings.Controls.Add(this.lcPressureType);
            this.pnlSettings.Location = new System.Drawing.Point(0, 120);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new System.Drawing.Size(480, 500);
            // 
            // lcLeakRateUnit
            // 
            this.lcLeakRateUnit.LocalizableHeadTextKeyword = "";
            this.lcLeakRateUnit.LocalizeableOptionsTextKeywords = null;
            this.lcLeakRateUnit.Location = new System.Drawing.Point(0, 300);
            this.lcLeakRateUnit.Name = "lcLeakRateUnit";
            this.lcLeakRateUnit.OptionsTexts = null;
            this.lcLeakRateUnit.Size = new System.Drawing.Size(480, 70);
            this.lcLeakRateUnit.TabIndex = 12;
            this.lcLeakRateUnit.Text = "ucComboButton1";
            this.lcLeakRateUnit.Alignment = Alignment.Left;
            this.lcLeakRateUnit.HeadTextAlignment = Alignment.MiddleLeft;
            this.lcLeakRateUnit.HeadTextWidth = 240;
            this.lcLeakRateUnit.TailTextColor = System.Drawing.Color.White;
            this.lcLeakRateUnit.Tapped += new System.EventHandler(this.lcLeakRateUnit_OnOptionsSelectedChanged);
            // 
            // lblWaitTime
            // 
            this.lblWaitTime.Location = new System.Drawing.Point(0, 150);
            this.lblWaitTime.Name = "lblWaitTime";
            this.lblWaitTime.Size = new System.Drawing.Size(480, 70);
            this.lblWaitTime.TabIndex = 9;
            this.lblWaitTime.Text = "ucLabelButton1";
            this.lblWaitTime.Tapped += new System.EventHandler(this.lblWaitTime_Tapped);
            // 
            // lblPressureUnit
            // 
            this.lblPressureUnit.Location = new System.Drawing.Point(0, 75);
            this.lblPressureUnit.Name = "lblPressureUnit";
            this.lblPressureUnit.Size = new System.Drawing.Size(480, 70);
            this.lblPressureUnit.TabIndex = 10;
            this.lblPressureUnit.Text = "ucLabelButton1";
            this.lblPressureUnit.Tapped += new System.EventHandler(this.lblPressureUnit_Tapped);
            // 
            // lblTestTime
            // 
            this.lblTestTime.Location = new System.Drawing.Point(0, 225);
            this.lblTestTime.Name = "lblTestTime";
            this.lblTestTime.Size = new System.Drawing.Size(480, 70);
            this.lblTestTime.TabIndex = 11;
            this.lblTestTime.Text = "ucLabelButton1";
            this.lblTestTime.Tapped += new System.EventHandler(this.lblTestTime_Tapped);
            // 
            // lcPressureType
            // 
            this.lcPressureType.LocalizableHeadTextKeyword = "";
            this.lcPressureType.LocalizeableOptionsTextKeywords = null;
            this.lcPressureType.Location = new System.Drawing.Point(0, 0);
            this.lcPressureType.Name = "lcPressureType";
            this.lcPressureType.OptionsTexts = null;
            this.lcPressureType.Size = new System.Drawing.Size(480, 70);
            this.lcPressureType.TabIndex = 13;
            this.lcPressureType.Text = "ucComboButton1";
            this.lcPressureType.Alignment = Alignment.Left;
            this.lcPressureType.HeadTextAlignment = Alignment.MiddleLeft;
            this.lcPressureType.HeadTextWidth = 240;
            this.lcPressureType.TailTextColor = System.Drawing.Color.White;
            this.lcPressureType.OnOptionsSelectedChanged += new OnOptionsSelectedChangedHandler(this.lcPressureType_OnOptionsSelectedChanged);
            // 
            // SettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.pnlSettings);
            this.Controls.Add(this.titleBar);

            this.Controls.Add(this.btnEXTA);
            this.Controls.Add(this.btnEXTB);
            this.Controls.Add(this.btnEXTDiff);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SettingForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SettingForm_Closing);
            this.pnlSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucRadioButton btnEXTA;
        private VALBERA.Windows.Forms.ucRadioButton btnEXTB;
        private VALBERA.Windows.Forms.ucRadioButton btnEXTDiff;
        private VALBERA.Windows.Forms.ucPanel pnlSettings;
        private VALBERA.Windows.Forms.ucListItem lblWaitTime;
        private VALBERA.Windows.Forms.ucListItem lblPressureUnit;
        private VALBERA.Windows.Forms.ucListItem lblTestTime;
        private VALBERA.Windows.Forms.ucListComboItem lcLeakRateUnit;
        private VALBERA.Windows.Forms.ucListComboItem lcPressureType;
    }
}

/*
 * A borderless popup panel that offers sensor-type buttons, each carrying a SensorsCheck value in
 * its Tag. The constructor creates every button, hides them all, then shows and moves only those
 * that belong to the requested SensorsGroup. The full-width button at the top hides the panel when
 * tapped. Show calls GraphicsHelper.NotifyActivedFormWeakened, re-enables the panel and then
 * displays it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SelreFen.SensorLib;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using VALBERA.Module;


namespace VALBERA.UI.Base.SensorLibrary
{
    public class SensorMgrFormPanel : ucForm
    {
        public SensorMgrFormPanel(SensorsGroup sensorsGroup, bool isNeedCustomTC)
        {
            InitializeComponent();
            btnHide.Image = ImagesManager.General.Collapse;
            this.StatusBarVisible = false;
            
            // Every control added in InitializeComponent is a ucButton, so this cast holds. Hiding
            // them all first lets each case below only switch on its own buttons.
            foreach(ucButton item in Controls)
                item.Visible = false;

            btnHide.Visible = true;

            switch (sensorsGroup)
            { 
                case SensorsGroup.all:
                    foreach (ucButton item in Controls)
                        item.Visible = true;
                    // In the all group, the custom TC button depends on the flag like every other
                    // group that offers it.
                    itemCustomTC.Visible = isNeedCustomTC;
                    break;
                case SensorsGroup.RTD:
                    itemIndustryRTD.Visible = true;
                    itemCVD.Visible = true;
                    itemSPRT.Visible = true;
                    itemCustemRTD.Visible = true;
                    // The designer positions assume every button is visible. These moves pack the
                    // visible ones into two columns (x = 8 and 244) and rows spaced 68 apart,
                    // starting at y = 68, so no gaps are left.
                    this.itemSPRT.Location = new Point(244, 68);
                    this.itemCVD.Location = new Point(8, 136);
                    this.itemCustemRTD.Location = new Point(244, 136);
                    break;
                case SensorsGroup.TC:
                    this.itemIndustryTC.Location = new Point(8, 68);
                    this.itemStandardTC.Location = new Point(244, 68);
                    this.itemCustomTC.Location = new Point(8, 136);
                    itemIndustryTC.Visible = true;
                    itemStandardTC.Visible = true;
                    itemCustomTC.Visible = isNeedCustomTC;
                    break;
                // Shows only the two industry buttons, side by side in the first row.
                case SensorsGroup.NoUserCustom:
                    this.itemIndustryTC.Location = new Point(8, 68);
                    this.itemIndustryRTD.Location = new Point(244, 68);
                    itemIndustryTC.Visible = true;
                    itemIndustryRTD.Visible = true;
                    break;
            }
        }
        /// <summary>
        /// Enabled is set back to true before the base Show so the panel can respond once it is
        /// displayed.
        /// </summary>
        public void Show()
        {
            VALBERA.Windows.Forms.GraphicsHelper.NotifyActivedFormWeakened();
            this.Enabled = true;
            base.Show();
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码

        public ucButton itemSPRT;
        public ucButton itemCVD;
        public ucButton itemCustemRTD;
        public ucButton itemStandardTC;
        public ucButton itemIndustryTC;
        public ucButton itemIndustryRTD;
        public ucButton itemCustomTC;
        public ucButton btnHide;
        private void InitializeComponent()
        {
            this.itemSPRT = new VALBERA.Windows.Forms.ucButton();
            this.itemCVD = new VALBERA.Windows.Forms.ucButton();
            this.itemIndustryTC = new VALBERA.Windows.Forms.ucButton();
            this.itemIndustryRTD = new VALBERA.Windows.Forms.ucButton();
            this.itemCustemRTD = new VALBERA.Windows.Forms.ucButton();
            this.itemStandardTC = new VALBERA.Windows.Forms.ucButton();
            this.itemCustomTC = new VALBERA.Windows.Forms.ucButton();
            this.btnHide = new VALBERA.Windows.Forms.ucButton();
            this.SuspendLayout();
            // 
            // btnHide
            // 
            this.btnHide.Size = new System.Drawing.Size(480, 60);
            this.btnHide.Location = new System.Drawing.Point(0, 0);
            this.btnHide.Tapped += new System.EventHandler(this.btnExit_Tapped);
            this.btnHide.IsDefaultColorKey = true;
            this.btnHide.TransParent = true;
            // 
            // itemSPRT
            // 
            this.itemSPRT.ActiveImage = null;
            this.itemSPRT.AutoAdjustmentFont = true;
            this.itemSPRT.Border = false;
            this.itemSPRT.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemSPRT.IsDefaultColorKey = false;
            this.itemSPRT.LocalizableTextKeyword = "Sensor_SPRT";
            this.itemSPRT.Location = new System.Drawing.Point(8, 136);
            this.itemSPRT.Name = "itemSPRT";
            this.itemSPRT.Round = true;
            this.itemSPRT.Size = new System.Drawing.Size(228, 60);
            this.itemSPRT.TabIndex = 0;
            this.itemSPRT.Text = "SPRT";
            this.itemSPRT.Border = false;
            this.itemSPRT.Tag = SensorsCheck.SPRTs;
            this.itemSPRT.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemSPRT.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemSPRT.Round = true;
            // 
            // itemCustomTC
            // 
            this.itemCustomTC.ActiveImage = null;
            this.itemCustomTC.AutoAdjustmentFont = true;
            this.itemCustomTC.Border = false;
            this.itemCustomTC.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemCustomTC.IsDefaultColorKey = false;
            this.itemCustomTC.LocalizableTextKeyword = "Sensor_CustomTC";
            this.itemCustomTC.Location = new System.Drawing.Point(8, 272);
            this.itemCustomTC.Name = "itemSPRT";
            this.itemCustomTC.Round = true;
            this.itemCustomTC.Size = new System.Drawing.Size(228, 60);
            this.itemCustomTC.TabIndex = 0;
            this.itemCustomTC.Text = "SPRT";
            this.itemCustomTC.Border = false;
            this.itemCustomTC.Tag = SensorsCheck.CustomTC;
            this.itemCustomTC.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemCustomTC.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemCustomTC.Round = true;
            // 
            // itemCVD
            // 
            this.itemCVD.ActiveImage = null;
            this.itemCVD.AutoAdjustmentFont = true;
            this.itemCVD.Border = false;
            this.itemCVD.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemCVD.IsDefaultColorKey = false;
            this.itemCVD.LocalizableTextKeyword = "Sensor_CVD";
            this.itemCVD.Location = new System.Drawing.Point(244, 136);
            this.itemCVD.Name = "itemSPRT";
            this.itemCVD.Round = true;
            this.itemCVD.Size = new System.Drawing.Size(228, 60);
            this.itemCVD.TabIndex = 0;
            this.itemCVD.Text = "CVD";
            this.itemCVD.Border = false;
            this.itemCVD.Tag = SensorsCheck.CVDs;
            this.itemCVD.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemCVD.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemCVD.Round = true;
            // 
            // itemCustemRTD
            // 
            this.itemCustemRTD.ActiveImage = null;
            this.itemCustemRTD.AutoAdjustmentFont = true;
            this.itemCustemRTD.Border = false;
            this.itemCustemRTD.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemCustemRTD.IsDefaultColorKey = false;
            this.itemCustemRTD.LocalizableTextKeyword = "Sensor_RTD";
            this.itemCustemRTD.Location = new System.Drawing.Point(8, 204);
            this.itemCustemRTD.Name = "itemSPRT";
            this.itemCustemRTD.Round = true;
            this.itemCustemRTD.Size = new System.Drawing.Size(228, 60);
            this.itemCustemRTD.TabIndex = 0;
            this.itemCustemRTD.Text = "CustemRTD";
            this.itemCustemRTD.Border = false;
            this.itemCustemRTD.Tag = SensorsCheck.RTDs;
            this.itemCustemRTD.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemCustemRTD.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemCustemRTD.Round = true;
            // 
            // itemStandardTC
            // 
            this.itemStandardTC.ActiveImage = null;
            this.itemStandardTC.AutoAdjustmentFont = true;
            this.itemStandardTC.Border = false;
            this.itemStandardTC.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemStandardTC.IsDefaultColorKey = false;
            this.itemStandardTC.LocalizableTextKeyword = "Sensor_StandardTC";
            this.itemStandardTC.Location = new System.Drawing.Point(244, 204);
            this.itemStandardTC.Name = "itemSPRT";
            this.itemStandardTC.Round = false;
            this.itemStandardTC.Size = new System.Drawing.Size(228, 60);
            this.itemStandardTC.TabIndex = 0;
            this.itemStandardTC.Text = "StandardTC";
            this.itemStandardTC.Border = false;
            this.itemStandardTC.Tag = SensorsCheck.StandardTCs;
            this.itemStandardTC.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemStandardTC.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemStandardTC.Round = true;
            // 
            // itemIndustryRTD
            // 
            this.itemIndustryRTD.ActiveImage = null;
            this.itemIndustryRTD.AutoAdjustmentFont = true;
            this.itemIndustryRTD.Border = false;
            this.itemIndustryRTD.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemIndustryRTD.IsDefaultColorKey = false;
            this.itemIndustryRTD.LocalizableTextKeyword = "IndustryRTD";
            this.itemIndustryRTD.Location = new System.Drawing.Point(8, 68);
            this.itemIndustryRTD.Name = "itemSPRT";
            this.itemIndustryRTD.Round = true;
            this.itemIndustryRTD.Size = new System.Drawing.Size(228, 60);
            this.itemIndustryRTD.TabIndex = 0;
            this.itemIndustryRTD.Text = "IndustryRTD";
            this.itemIndustryRTD.Border = false;
            this.itemIndustryRTD.Tag = SensorsCheck.RTD;
            this.itemIndustryRTD.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemIndustryRTD.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemIndustryRTD.Round = true;
            // 
            // itemIndustryTC
            // 
            this.itemIndustryTC.ActiveImage = null;
            this.itemIndustryTC.AutoAdjustmentFont = true;
            this.itemIndustryTC.Border = false;
            this.itemIndustryTC.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemIndustryTC.IsDefaultColorKey = false;
            this.itemIndustryTC.LocalizableTextKeyword = "IndustryTC";
            this.itemIndustryTC.Location = new System.Drawing.Point(244, 68);
            this.itemIndustryTC.Name = "itemAllDelete";
            this.itemIndustryTC.Round = true;
            this.itemIndustryTC.Size = new System.Drawing.Size(228, 60);
            this.itemIndustryTC.TabIndex = 1;
            this.itemIndustryTC.Text = "IndustryTC";
            this.itemIndustryTC.Border = false;
            this.itemIndustryTC.Tag = SensorsCheck.TC;
            this.itemIndustryTC.BackColor = ThemesManager.Theme.PageGridItemBackClr;
            this.itemIndustryTC.ActivedBackColor = ThemesManager.Theme.PageGridItemActiveBackClr;
            this.itemIndustryTC.Round = true;
            // 
            // SensorMgrFormMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = false;
            this.Controls.Add(this.itemIndustryTC);
            this.Controls.Add(this.itemIndustryRTD);
            this.Controls.Add(this.itemCVD);
            this.Controls.Add(this.itemStandardTC);
            this.Controls.Add(this.itemSPRT);
            this.Controls.Add(this.itemCustemRTD);
            this.Controls.Add(this.itemCustomTC);
            this.Controls.Add(this.btnHide);
            this.ClientSize = new System.Drawing.Size(480, 350);
            this.Location = new System.Drawing.Point(0,450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorMgrFormMenu";
            this.Text = "SensorMgrFormMenu";
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Hides the panel instead of closing it, so the same instance can be shown again through
        /// Show.
        /// </summary>
        private void btnExit_Tapped(object sender, EventArgs e)
        {
            this.Hide();
        }
    }
    
}

namespace VALBERA.App.PSVTest
{
    partial class ConfigrationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALBERA.UI.Components.ucTitleBar();
            this.btnMenu = new VALBERA.Windows.Forms.ucToolButton();
            this.btnBack = new VALBERA.Windows.Forms.ucToolButton();
            this.liPType = new VALBERA.Windows.Forms.ucListComboItem();
            this.liPUnit = new VALBERA.Windows.Forms.ucListItem();
            this.liTestTime = new VALBERA.Windows.Forms.ucListItem();
            this.btnEXTA = new VALBERA.Windows.Forms.ucRadioButton();
            this.btnEXTB = new VALBERA.Windows.Forms.ucRadioButton();
            this.panel = new VALBERA.Windows.Forms.ucPanel();
            this.SuspendLayout();
            // 
            // btnEXTA
            // 
            this.btnEXTA.Image = null;
            this.btnEXTA.Location = new System.Drawing.Point(0, 120);
            this.btnEXTA.Size = new System.Drawing.Size(480, 70);
            this.btnEXTA.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageBeforeText;
            this.btnEXTA.IsImageTransparent = true;
            this.btnEXTA.Tapped += new System.EventHandler(this.btnPressureModule_Tapped);
            // 
            // btnEXTB
            // 
            this.btnEXTB.Image = null;
            this.btnEXTB.Location = new System.Drawing.Point(0, 200);
            this.btnEXTB.Size = new System.Drawing.Size(480, 70);
            this.btnEXTB.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.ImageBeforeText;
            this.btnEXTB.IsImageTransparent = true;
            this.btnEXTB.Tapped += new System.EventHandler(this.btnPressureModule_Tapped);
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 50);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Style = VALBERA.UI.Components.TitleBarStyle.TitleAndRightButton;
            this.titleBar.Title = "";
            // 
            // liPType
            // 
            this.liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            this.liPType.LocalizeableOptionsTextKeywords = null;
            this.liPType.Location = new System.Drawing.Point(0, 0);
            this.liPType.Name = "lcPressureType";
            this.liPType.OptionsTexts = null;
            this.liPType.Size = new System.Drawing.Size(480, 70);
            this.liPType.TabIndex = 13;
            this.liPType.Text = "ucComboButton1";
            this.liPType.Alignment = VALBERA.Windows.Forms.Alignment.MiddleRight;
            this.liPType.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.liPType.HeadTextWidth = 240;
            this.liPType.TailTextColor = System.Drawing.Color.White;
            this.liPType.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.liPType_OnOptionsSelectedChanged);
            // 
            // liPUnit
            // 
            this.liPUnit.Location = new System.Drawing.Point(0, 75);
            this.liPUnit.Size = new System.Drawing.Size(480, 70);
            this.liPUnit.LocalizableHeadTextKeyword = "Unit";
            this.liPUnit.Tapped += new System.EventHandler(this.liPUnit_Tapped);
            // 
            // liTestTime
            // 
            this.liTestTime.Location = new System.Drawing.Point(0, 150);
            this.liTestTime.Size = new System.Drawing.Size(480, 70);
            this.liTestTime.LocalizableHeadTextKeyword = "RunningTime";
            this.liTestTime.Tapped += new System.EventHandler(this.liTestTime_Tapped);
            this.liTestTime.Visible = false;
            // 
            // panel
            // 
            this.panel.Location = new System.Drawing.Point(0, 120);
            this.panel.Size = new System.Drawing.Size(480, 560);
            this.panel.AutoScroll = false;
            this.panel.Controls.Add(this.liPUnit);
            this.panel.Controls.Add(this.liPType);
            this.panel.Controls.Add(this.liTestTime);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 11;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // ConfigrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.ControlBox = false;
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.btnEXTA);
            this.Controls.Add(this.btnEXTB);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ConfigrationForm";
            this.Text = "ConfigrationForm";
            this.ResumeLayout(false);
        }

        private VALBERA.UI.Components.ucTitleBar titleBar;
        private VALBERA.Windows.Forms.ucToolButton btnMenu;
        private VALBERA.Windows.Forms.ucToolButton btnBack;
        private VALBERA.Windows.Forms.ucListItem liPUnit;
        private VALBERA.Windows.Forms.ucListComboItem liPType;
        private VALBERA.Windows.Forms.ucListItem liTestTime;
        private VALBERA.Windows.Forms.ucPanel panel;
        private VALBERA.Windows.Forms.ucRadioButton btnEXTA;
        private VALBERA.Windows.Forms.ucRadioButton btnEXTB;
    }
}

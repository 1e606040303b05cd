
namespace VALBERA.UI.Base.SensorLibrary
{
    public class SensorMgrFormMenu : VALBERA.UI.Components.ucMenu
    {
        public VALBERA.Windows.Forms.ucMenuItem itemSPRT;
        public VALBERA.Windows.Forms.ucMenuItem itemCVD;
        private System.ComponentModel.IContainer components = null;
        public VALBERA.Windows.Forms.ucMenuItem itemCustemRTD;
        public VALBERA.Windows.Forms.ucMenuItem itemStandardTC;
        public VALBERA.Windows.Forms.ucMenuItem itemIndustryTC;
        public VALBERA.Windows.Forms.ucMenuItem itemIndustryRTD;
        public VALBERA.Windows.Forms.ucMenuItem itemCustomTC;
        /// <summary>
        /// 센서 목록에 따라 해당 메뉴를 출력하도록 한다.
        /// </summary>
        /// <param name="sensorsGroup">센서 목록</param>
        /// <param name="isNeedCustomTC">Custom TC가 필요한지 체크하는 bool값</param>
        public SensorMgrFormMenu(SensorsGroup sensorsGroup, bool isNeedCustomTC)
        {
            InitializeComponent();

            // 공통으로_ 처음에는 모든 menuItem을 감춘다.
            foreach (VALBERA.Windows.Forms.ucMenuItem menu in this.Controls)
                menu.Visible = false;

            switch (sensorsGroup)
            {
                case SensorsGroup.all:
                    foreach (VALBERA.Windows.Forms.ucMenuItem menu in this.Controls)
                        menu.Visible = true;
                    if (isNeedCustomTC)
                    {
                        itemCustomTC.BottomLeftRound = true;
                        itemCustomTC.BottomRightRound = true;
                        itemCustomTC.DownBorder = true;
                    }       //CustomTC 가 있으니 센서 목록에 따라 버튼과 보더색은 바닥에
                    else
                    {
                        itemCustomTC.Visible = false;
                        itemIndustryTC.BottomLeftRound = true;
                        itemIndustryTC.BottomRightRound = true;
                        itemIndustryTC.DownBorder = true;
                    }       //CustomTC 가 없으니 센서 목록에 따라 버튼과 보더색은 바닥에
                    break;
                case SensorsGroup.RTD:
                    this.itemSPRT.Location = new System.Drawing.Point(0, 75);
                    this.itemCVD.Location = new System.Drawing.Point(0, 150);
                    this.itemCustemRTD.Location = new System.Drawing.Point(0, 225);
                    this.itemIndustryRTD.Location = new System.Drawing.Point(0, 0);
                    itemSPRT.Visible = true;
                    itemCVD.Visible = true;
                    itemCustemRTD.Visible = true;
                    itemIndustryRTD.Visible = true;
                    itemCustemRTD.BottomLeftRound = true;
                    itemCustemRTD.BottomRightRound = true;
                    itemCustemRTD.DownBorder = false;   // 마지막에는 보더 없음
                    break;
                case SensorsGroup.TC:
                    this.itemStandardTC.Location = new System.Drawing.Point(0, 75);
                    this.itemIndustryTC.Location = new System.Drawing.Point(0, 0);
                    this.itemCustomTC.Location = new System.Drawing.Point(0, 150);
                    this.itemIndustryTC.Visible = true;
                    this.itemStandardTC.Visible = true;
                    if (isNeedCustomTC)
                    {
                        this.itemCustomTC.Visible = true;
                        this.itemCustomTC.BottomLeftRound = true;
                        this.itemCustomTC.BottomRightRound = true;
                        this.itemCustomTC.DownBorder = true;   // 마지막에는 보더 있음
                        this.itemStandardTC.DownBorder = true;
                    }
                    else
                    {
                        this.itemStandardTC.BottomLeftRound = true;
                        this.itemStandardTC.BottomRightRound = true;
                        this.itemStandardTC.DownBorder = true;   // 마지막에는 보더 있음
                    }
                    break;
            }

        }

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.itemSPRT = new VALBERA.Windows.Forms.ucMenuItem();
            this.itemCVD = new VALBERA.Windows.Forms.ucMenuItem();
            this.itemIndustryTC = new VALBERA.Windows.Forms.ucMenuItem();
            this.itemIndustryRTD = new VALBERA.Windows.Forms.ucMenuItem();
            this.itemCustemRTD = new VALBERA.Windows.Forms.ucMenuItem();
            this.itemStandardTC = new VALBERA.Windows.Forms.ucMenuItem();
            this.itemCustomTC = new VALBERA.Windows.Forms.ucMenuItem();
            this.SuspendLayout();
            // 
            // itemSPRT
            // 
            this.itemSPRT.LocalizableTextKeyword = "Sensor_SPRT";
            this.itemSPRT.ActiveImage = null;
            this.itemSPRT.AutoAdjustmentFont = true;
            this.itemSPRT.Border = false;
            this.itemSPRT.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemSPRT.BottomLeftRound = false;
            this.itemSPRT.BottomRightRound = false;
            this.itemSPRT.ClickedHandler = null;
            this.itemSPRT.IsDefaultColorKey = false;
            this.itemSPRT.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemSPRT.Location = new System.Drawing.Point(0, 150);
            this.itemSPRT.Name = "itemSPRT";
            this.itemSPRT.Round = true;
            this.itemSPRT.TopLeftRound = false;
            this.itemSPRT.TopRightRound = false;
            this.itemSPRT.Size = new System.Drawing.Size(200, 75);
            this.itemSPRT.TabIndex = 0;
            this.itemSPRT.Text = "SPRT";
            this.itemSPRT.Border = true;
            this.itemSPRT.Tag = SensorsCheck.SPRTs;
            this.itemSPRT.DownBorder = true;
            // 
            // itemCustomTC
            // 
            this.itemCustomTC.LocalizableTextKeyword = "Sensor_CustomTC";
            this.itemCustomTC.ActiveImage = null;
            this.itemCustomTC.AutoAdjustmentFont = true;
            this.itemCustomTC.Border = false;
            this.itemCustomTC.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemCustomTC.BottomLeftRound = false;
            this.itemCustomTC.BottomRightRound = false;
            this.itemCustomTC.ClickedHandler = null;
            this.itemCustomTC.IsDefaultColorKey = false;
            this.itemCustomTC.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemCustomTC.Location = new System.Drawing.Point(0, 450);
            this.itemCustomTC.Name = "itemSPRT";
            this.itemCustomTC.Round = true;
            this.itemCustomTC.TopLeftRound = false;
            this.itemCustomTC.TopRightRound = false;
            this.itemCustomTC.Size = new System.Drawing.Size(200, 75);
            this.itemCustomTC.TabIndex = 0;
            this.itemCustomTC.Text = "SPRT";
            this.itemCustomTC.Border = true;
            this.itemCustomTC.Tag = SensorsCheck.CustomTC;
            this.itemCustomTC.DownBorder = true;
            // 
            // itemCVD
            // 
            this.itemCVD.LocalizableTextKeyword = "Sensor_CVD";
            this.itemCVD.ActiveImage = null;
            this.itemCVD.AutoAdjustmentFont = true;
            this.itemCVD.Border = false;
            this.itemCVD.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemCVD.BottomLeftRound = false;
            this.itemCVD.BottomRightRound = false;
            this.itemCVD.ClickedHandler = null;
            this.itemCVD.IsDefaultColorKey = false;
            this.itemCVD.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemCVD.Location = new System.Drawing.Point(0, 225);
            this.itemCVD.Name = "itemSPRT";
            this.itemCVD.Round = true;
            this.itemCVD.TopLeftRound = false;
            this.itemCVD.TopRightRound = false;
            this.itemCVD.Size = new System.Drawing.Size(200, 75);
            this.itemCVD.TabIndex = 0;
            this.itemCVD.Text = "CVD";
            this.itemCVD.Border = true;
            this.itemCVD.Tag = SensorsCheck.CVDs;
            this.itemCVD.DownBorder = true;
            // 
            // itemCustemRTD
            // 
            this.itemCustemRTD.LocalizableTextKeyword = "Sensor_RTD";
            this.itemCustemRTD.ActiveImage = null;
            this.itemCustemRTD.AutoAdjustmentFont = true;
            this.itemCustemRTD.Border = false;
            this.itemCustemRTD.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemCustemRTD.BottomLeftRound = false;
            this.itemCustemRTD.BottomRightRound = false;
            this.itemCustemRTD.ClickedHandler = null;
            this.itemCustemRTD.IsDefaultColorKey = false;
            this.itemCustemRTD.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemCustemRTD.Location = new System.Drawing.Point(0, 300);
            this.itemCustemRTD.Name = "itemSPRT";
            this.itemCustemRTD.Round = true;
            this.itemCustemRTD.TopLeftRound = false;
            this.itemCustemRTD.TopRightRound = false;
            this.itemCustemRTD.Size = new System.Drawing.Size(200, 75);
            this.itemCustemRTD.TabIndex = 0;
            this.itemCustemRTD.Text = "CustemRTD";
            this.itemCustemRTD.Border = true;
            this.itemCustemRTD.Tag = SensorsCheck.RTDs;
            this.itemCustemRTD.DownBorder = true;
            // 
            // itemStandardTC
            // 
            this.itemStandardTC.LocalizableTextKeyword = "Sensor_StandardTC";
            this.itemStandardTC.ActiveImage = null;
            this.itemStandardTC.AutoAdjustmentFont = true;
            this.itemStandardTC.Border = false;
            this.itemStandardTC.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemStandardTC.BottomLeftRound = true;
            this.itemStandardTC.BottomRightRound = true;
            this.itemStandardTC.ClickedHandler = null;
            this.itemStandardTC.IsDefaultColorKey = false;
            this.itemStandardTC.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemStandardTC.Location = new System.Drawing.Point(0, 375);
            this.itemStandardTC.Name = "itemSPRT";
            this.itemStandardTC.Round = false;
            this.itemStandardTC.TopLeftRound = false;
            this.itemStandardTC.TopRightRound = false;
            this.itemStandardTC.Size = new System.Drawing.Size(200, 75);
            this.itemStandardTC.TabIndex = 0;
            this.itemStandardTC.Text = "StandardTC";
            this.itemStandardTC.Border = true;
            this.itemStandardTC.Tag = SensorsCheck.StandardTCs;
            this.itemStandardTC.DownBorder = false;
            // 
            // itemIndustryRTD
            // 
            this.itemIndustryRTD.LocalizableTextKeyword = "IndustryRTD";
            this.itemIndustryRTD.ActiveImage = null;
            this.itemIndustryRTD.AutoAdjustmentFont = true;
            this.itemIndustryRTD.Border = false;
            this.itemIndustryRTD.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemIndustryRTD.BottomLeftRound = false;
            this.itemIndustryRTD.BottomRightRound = false;
            this.itemIndustryRTD.ClickedHandler = null;
            this.itemIndustryRTD.IsDefaultColorKey = false;
            this.itemIndustryRTD.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemIndustryRTD.Location = new System.Drawing.Point(0, 0);
            this.itemIndustryRTD.Name = "itemSPRT";
            this.itemIndustryRTD.Round = true;
            this.itemIndustryRTD.TopLeftRound = true;
            this.itemIndustryRTD.TopRightRound = true;
            this.itemIndustryRTD.Size = new System.Drawing.Size(200, 75);
            this.itemIndustryRTD.TabIndex = 0;
            this.itemIndustryRTD.Text = "IndustryRTD";
            this.itemIndustryRTD.Border = true;
            this.itemIndustryRTD.Tag = SensorsCheck.RTD;
            this.itemIndustryRTD.DownBorder = true;
            // 
            // itemIndustryTC
            // 
            this.itemIndustryTC.LocalizableTextKeyword = "IndustryTC";
            this.itemIndustryTC.ActiveImage = null;
            this.itemIndustryTC.AutoAdjustmentFont = true;
            this.itemIndustryTC.Border = false;
            this.itemIndustryTC.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40)))));
            this.itemIndustryTC.ClickedHandler = null;
            this.itemIndustryTC.IsDefaultColorKey = false;
            this.itemIndustryTC.Layout = VALBERA.Windows.Forms.TextImageLayout.LeftRight;
            this.itemIndustryTC.Location = new System.Drawing.Point(0, 75);
            this.itemIndustryTC.Name = "itemAllDelete";
            this.itemIndustryTC.Round = true;
            this.itemIndustryTC.Size = new System.Drawing.Size(200, 75);
            this.itemIndustryTC.TabIndex = 1;
            this.itemIndustryTC.Text = "IndustryTC";
            this.itemIndustryTC.TopLeftRound = false;
            this.itemIndustryTC.TopRightRound = false;
            this.itemIndustryTC.BottomLeftRound = false;
            this.itemIndustryTC.BottomRightRound = false;
            this.itemIndustryTC.Border = true;
            this.itemIndustryTC.Tag = SensorsCheck.TC;
            this.itemIndustryTC.DownBorder = true;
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
            this.ClientSize = new System.Drawing.Size(200, 525);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SensorMgrFormMenu";
            this.Text = "SensorMgrFormMenu";
            this.ResumeLayout(false);

        }

        #endregion
    }
}

using VALBERA.UI.Components;
using VALBERA.Windows.Forms;

namespace VALBERA.UI.Base
{
    partial class RTDSettingForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            base.Dispose(disposing);
        }

        #region Windows Form 设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.ucTitleBar = new ucTitleBar();
            this.lbSensorType = new ucListItem();
            this.TemperatureUnitOptionsItem = new ucListComboItem();
            this.lbRangeOptions = new ucListComboItem();
            this.lbResolution = new ucListComboItem();
            this.lbWireOptions = new ucListComboItem();
            this.SuspendLayout();
            // 
            // ucTitleBar
            // 
            this.ucTitleBar.LocalizableTitleKeyword = "Setup";
            this.ucTitleBar.Location = new System.Drawing.Point(0, 50);
            this.ucTitleBar.Name = "ucTitleBar";
            this.ucTitleBar.Style = VALBERA.UI.Components.TitleBarStyle.Content;
            // The back is this screen's only way out: it keeps what was set (the caller applies it on OK).
            this.ucTitleBar.LeftButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ucTitleBar.TabIndex = 0;
            this.ucTitleBar.Title = "RTD_Settings";
            // 
            // lbSensorType
            // 
            this.lbSensorType.LocalizableHeadTextKeyword = "Sensor_Type";
            this.lbSensorType.Location = new System.Drawing.Point(0, 120);
            this.lbSensorType.Name = "lbSensorType";
            this.lbSensorType.Size = new System.Drawing.Size(480, 75);
            this.lbSensorType.TabIndex = 1;
            this.lbSensorType.Text = "Sensor_Type";
            this.lbSensorType.TailText = "Ω";
            this.lbSensorType.Tapped += new System.EventHandler(this.SensorType_Tapped);
            // 
            // TemperatureUnitOptionsItem
            // 
            this.TemperatureUnitOptionsItem.HeadText = "TemperatureUnit";
            this.TemperatureUnitOptionsItem.LocalizableHeadTextKeyword = "TemperatureUnit";
            this.TemperatureUnitOptionsItem.LocalizeableOptionsTextKeywords = null;
            this.TemperatureUnitOptionsItem.Location = new System.Drawing.Point(0, 270);
            this.TemperatureUnitOptionsItem.Name = "TemperatureUnitOptionsItem";
            this.TemperatureUnitOptionsItem.OptionsTexts = new string[]{SelreFen.Application.Core.TemperatureUnit.C.Name, 
            SelreFen.Application.Core.TemperatureUnit.F.Name, 
            SelreFen.Application.Core.TemperatureUnit.K.Name};
            this.TemperatureUnitOptionsItem.Size = new System.Drawing.Size(480, 75);
            this.TemperatureUnitOptionsItem.TabIndex = 3;
            this.TemperatureUnitOptionsItem.Alignment = VALBERA.Windows.Forms.Alignment.BottomLeft;
            this.TemperatureUnitOptionsItem.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.TemperatureUnitOptionsItem.HeadTextWidth = 240;
            this.TemperatureUnitOptionsItem.TailTextColor = System.Drawing.Color.White;
            this.TemperatureUnitOptionsItem.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.TemperatureUnitOptionsItem_Tapped);

            // 
            // lbRangeOptions
            // 
            this.lbRangeOptions.HeadText = "Model_Range";
            this.lbRangeOptions.LocalizableHeadTextKeyword = "Model_Range";
            this.lbRangeOptions.LocalizeableOptionsTextKeywords = null;
            this.lbRangeOptions.Location = new System.Drawing.Point(0, 270);
            this.lbRangeOptions.Name = "lbRangeOptions";
            this.lbRangeOptions.Size = new System.Drawing.Size(480, 75);
            this.lbRangeOptions.TabIndex = 4;
            this.lbRangeOptions.Alignment = VALBERA.Windows.Forms.Alignment.BottomLeft;
            this.lbRangeOptions.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbRangeOptions.HeadTextWidth = 240;
            this.lbRangeOptions.TailTextColor = System.Drawing.Color.White;
            this.lbRangeOptions.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.RangeOptionsItem_OnOptionsSelectedChanged);
            // 
            // lbResolution
            // 
            this.lbResolution.HeadText = "Resolution";
            this.lbResolution.LocalizableHeadTextKeyword = "Resolution";
            this.lbResolution.LocalizeableOptionsTextKeywords = null;
            this.lbResolution.Location = new System.Drawing.Point(0, 345);
            this.lbResolution.Name = "lbResolution";
            this.lbResolution.OptionsTexts = new string[] {"0", "0.1", "0.01", "0.001"};
            this.lbResolution.Size = new System.Drawing.Size(480, 75);
            this.lbResolution.TabIndex = 5;
            this.lbResolution.Text = "ucListComboItem1";
            this.lbResolution.Alignment = VALBERA.Windows.Forms.Alignment.BottomLeft;
            this.lbResolution.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbResolution.HeadTextWidth = 240;
            this.lbResolution.TailTextColor = System.Drawing.Color.White;
            this.lbResolution.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.Resolution_OnOptionsSelectedChanged);
            // 
            // lbWireOptions
            // 
            this.lbWireOptions.HeadText = "Sensor_Wires";
            this.lbWireOptions.LocalizableHeadTextKeyword = "Sensor_Wires";
            this.lbWireOptions.LocalizeableOptionsTextKeywords = null;
            this.lbWireOptions.Location = new System.Drawing.Point(0, 195);
            this.lbWireOptions.Name = "lbWireOptions";
            this.lbWireOptions.OptionsTexts = new string[] {"2", "3", "4"};
            this.lbWireOptions.Size = new System.Drawing.Size(480, 75);
            this.lbWireOptions.TabIndex = 6;
            this.lbWireOptions.Text = "ucListComboItem1";
            this.lbWireOptions.Alignment = VALBERA.Windows.Forms.Alignment.BottomLeft;
            this.lbWireOptions.HeadTextAlignment = VALBERA.Windows.Forms.Alignment.MiddleLeft;
            this.lbWireOptions.HeadTextWidth = 240;
            this.lbWireOptions.TailTextColor = System.Drawing.Color.White;
            this.lbWireOptions.OnOptionsSelectedChanged += new VALBERA.Windows.Forms.OnOptionsSelectedChangedHandler(this.WireOptionsItem_OnOptionsSelectedChanged);
            // 
            // RTDSettingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(480, 800);
            this.Controls.Add(this.lbWireOptions);
            this.Controls.Add(this.lbResolution);
            this.Controls.Add(this.lbRangeOptions);
            this.Controls.Add(this.TemperatureUnitOptionsItem);
            this.Controls.Add(this.lbSensorType);
            this.Controls.Add(this.ucTitleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RTDSettingForm";
            this.Text = "RTDSetting";
            this.ResumeLayout(false);
        }

        #endregion

        private ucTitleBar ucTitleBar;
        private ucListItem lbSensorType;
        private ucListComboItem TemperatureUnitOptionsItem;
        private ucListComboItem lbRangeOptions;
        private ucListComboItem lbResolution;
        private ucListComboItem lbWireOptions;
    }
}

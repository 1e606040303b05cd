namespace VALBERA.App.AirtightnessTest.UI
{
    partial class ucPressureChartPage 
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lbPressureUnit = new VALBERA.Windows.Forms.ucLabel();
            this.lbPressureValue = new VALBERA.Windows.Forms.ucLabel();
            this.liAirTightness = new VALBERA.Windows.Forms.ucListItem();
            this.loggerChart = new VALBERA.App.DataLogger.DataLoggerChart();
            this.SuspendLayout();
            // 
            // lbPressureUnit
            // 
            this.lbPressureUnit.Alignment = VALBERA.Windows.Forms.Alignment.LeftMiddle;
            this.lbPressureUnit.AutoAdjustmentFont = true;
            this.lbPressureUnit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbPressureUnit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(23)))), ((int)(((byte)(59)))));
            this.lbPressureUnit.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lbPressureUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbPressureUnit.IsDefaultColorKey = false;
            this.lbPressureUnit.IsGrayed = false;
            this.lbPressureUnit.Location = new System.Drawing.Point(5, 10);
            this.lbPressureUnit.Name = "lbPressureUnit";
            this.lbPressureUnit.Size = new System.Drawing.Size(235, 40);
            this.lbPressureUnit.TabIndex = 6;
            this.lbPressureUnit.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lbPressureUnit.TouchEnabled = false;
            // 
            // lbPressureValue
            // 
            this.lbPressureValue.Alignment = VALBERA.Windows.Forms.Alignment.RightMiddle;
            this.lbPressureValue.AutoAdjustmentFont = true;
            this.lbPressureValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.lbPressureValue.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(23)))), ((int)(((byte)(59)))));
            this.lbPressureValue.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
            this.lbPressureValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.lbPressureValue.IsDefaultColorKey = false;
            this.lbPressureValue.IsGrayed = false;
            this.lbPressureValue.Location = new System.Drawing.Point(240, 10);
            this.lbPressureValue.Name = "lbPressureValue";
            this.lbPressureValue.Size = new System.Drawing.Size(235, 40);
            this.lbPressureValue.TabIndex = 5;
            this.lbPressureValue.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Default;
            this.lbPressureValue.TouchEnabled = false;
            // 
            // liAirTightness
            // 
            this.liAirTightness.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.liAirTightness.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(160)))), ((int)(((byte)(160)))), ((int)(((byte)(160)))));
            this.liAirTightness.HeadText = "LeakageAirVolume";
            this.liAirTightness.ItemStyle = VALBERA.Windows.Forms.ListItemStyle.SingleLine;
            this.liAirTightness.LocalizableHeadTextKeyword = "LeakageAirVolume";
            this.liAirTightness.Location = new System.Drawing.Point(0, 360);
            this.liAirTightness.Name = "liAirTightness";
            this.liAirTightness.Size = new System.Drawing.Size(480, 75);
            this.liAirTightness.TabIndex = 4;
            this.liAirTightness.TouchEnabled = false;
            // 
            // loggerChart
            // 
            this.loggerChart.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(19)))), ((int)(((byte)(23)))));
            this.loggerChart.Font = new System.Drawing.Font("宋体", 9F);
            this.loggerChart.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.loggerChart.GridArea = new System.Drawing.Size(0, 70);
            this.loggerChart.Location = new System.Drawing.Point(0, 50);
            this.loggerChart.Name = "loggerChart";
            this.loggerChart.RightYGridVisibel = false;
            this.loggerChart.Size = new System.Drawing.Size(480, 300);
            this.loggerChart.TabIndex = 3;
            this.loggerChart.YAxisGridCount = 5;
            this.loggerChart.YAxisGridPixels = 280;
            // 
            // ucPressureChartPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.loggerChart);
            this.Controls.Add(this.liAirTightness);
            this.Controls.Add(this.lbPressureValue);
            this.Controls.Add(this.lbPressureUnit);
            this.Name = "ucPressureChartPage";
            this.Size = new System.Drawing.Size(480, 435);
            this.ResumeLayout(false);

        }

        #endregion

        private VALBERA.Windows.Forms.ucLabel lbPressureUnit;
        private VALBERA.App.DataLogger.DataLoggerChart loggerChart;
        private VALBERA.Windows.Forms.ucLabel lbPressureValue;
        private VALBERA.Windows.Forms.ucListItem liAirTightness;
    }
}

using VALBERA.UI.Components.Chart;
using VALBERA.Resources;
using static VALBERA.App.Airtightness.Logger;
using VALBERA.UI.Components;
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.OS;
using VALBERA.Windows.Forms;
using VALBERA.Core;
using VALBERA.Module.Base;
namespace VALBERA.App.AirtightnessTest.UI
{
    public partial class ucAirTightnessChartPage : ucUserControl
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
        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbUnit = new VALBERA.Windows.Forms.ucLabel();
            this.SuspendLayout();
            // 
            // lbUnit
            // 
            this.lbUnit.IsDefaultColorKey = false;
            this.lbUnit.IsGrayed = false;
            this.lbUnit.Location = new System.Drawing.Point(4, 4);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(480, 30);
            this.lbUnit.TabIndex = 0;
            this.lbUnit.Text = "ucLabel1";
            this.lbUnit.TextImageRelationStyle = TextImageRelationStyle.None;
            this.lbUnit.Alignment = Alignment.Right;
            this.lbUnit.Font = new System.Drawing.Font("Lucida Sans Unicode", 14f, System.Drawing.FontStyle.Regular);
            this.lbUnit.TouchEnabled = false;
            // 
            // ucAirTightnessChartPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lbUnit);
            this.Name = "ucAirTightnessChartPage";
            this.Size = new System.Drawing.Size(480, 435);
            this.ResumeLayout(false);

        }
        #endregion

        private VALBERA.Windows.Forms.ucLabel lbUnit;

        /// <summary>
        /// 定义压力颜色
        /// </summary>
        Color P_COLOR = Color.FromArgb(0, 102, 255);
        Color MAX_COLOR = Color.Orange;
        /// <summary>
        /// 分割线无效区域颜色
        /// </summary>
        Color chartGridColr = ThemesManager.Theme.SwitchChartGridClr;
        /// <summary>
        /// 图表边框色板
        /// </summary>
        Color chartBorderColor = ThemesManager.Theme.SwitchChartBorderClr;
        /// <summary>
        /// 记录曲线色板
        /// </summary>
        Color chartLineColor = ThemesManager.Theme.SwitchChartLineClr;
        /// <summary>
        /// 分割线有效区域颜色
        /// </summary>
        Color spliteLineColor = ThemesManager.Theme.SwitchChartBorderClr;
        /// <summary>
        /// 扩散检漏配置
        /// </summary>
        Airtightness.LoggerEntity.LoggerConfig config;
        /// <summary>
        /// 记录图
        /// </summary>
        ucLogChart _loggerChart = null;
        /// <summary>
        /// 记录图表
        /// </summary>
        public ucAirTightnessChartPage(Airtightness.LoggerEntity.LoggerConfig config)
        {
            InitializeComponent();
            this.config = config;
            this.lbUnit.Text = "m3/24h";
            this._loggerChart = new ucLogChart();
            this._loggerChart.Size = new System.Drawing.Size(480, 340);
            this._loggerChart.Location = new Point(0, 30);
            this._loggerChart.SplitEnable = false;
            this.Controls.Add(this._loggerChart);
            InitialChart();
        }
        /// <summary>
        /// 初始化绘图
        /// </summary>
        private void InitialChart()
        {
            UIHelper.UIThread(this, () =>
            {
                this._loggerChart.Visible = true;
                Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Bold);
                string temp = new String('0', 5);
                System.Drawing.Size size = this.CreateGraphics().MeasureString(temp, font).ToSize();
                font.Dispose();

                this._loggerChart.BorderPenClr = chartBorderColor;
                this._loggerChart.BorderPenWidth = 1;
                this._loggerChart.GridPenClr = chartGridColr;
                this._loggerChart.GridPenWidth = 1;
                this._loggerChart.SpliteLineColor = spliteLineColor;
                this._loggerChart.Margins = new VALBERA.UI.Components.Chart.Margin(size.Width, 5, 10, 30);

                int xMax = this.config.TotalHour + 5 - this.config.TotalHour % 5;
                this._loggerChart.XAxis = new DAxis("", this._loggerChart.GridArea.Width, 5, 0, xMax, 1);

                this._loggerChart.IsTimeXAxis = false;
                this._loggerChart.LeftAxisYForeColor = P_COLOR;
                this._loggerChart.YAxisLeft = new DAxis("", this._loggerChart.GridArea.Height, 4, 0, 1, 2);
                this._loggerChart.YAxisRightVisiable = false;
            }
            );
        }

        /// <summary>
        /// 设置微漏曲线
        /// </summary>
        public void UpdateChart()
        {
            if (Entity._dataCollector.Max > 1 || Entity._dataCollector.Min < 0)
                this._loggerChart.YAxisLeft = new DAxis("", this._loggerChart.GridArea.Height, 5, Entity._dataCollector.Min * 0.9, Entity._dataCollector.Max * 1.1, 2);
            this._loggerChart.AddOrUpdateLine("A", P_COLOR, 2, true, Entity._dataCollector.GetDisplayPoints());
            this._loggerChart.Refresh();
        }

    }
}

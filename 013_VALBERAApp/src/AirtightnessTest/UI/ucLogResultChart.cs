/*
 * Shows a list of airtightness readings as a single line chart under a unit label. The constructor
 * places a chart below the label. InitPara copies the readings and the header, then calls
 * InitialChart, which sets margins and an X axis sized from the header's count. It then calls
 * UpdateChart, which turns each reading into a point, widens the left Y axis when values leave 0
 * to 1, and redraws. Both chart steps run on the control's UI thread through UIHelper.UIThread,
 * and InitialChart needs the header set first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.Module.BaseChannels;

using SelreFen.OS;
using VALBERA.Windows;
using VALBERA.Windows.Forms;
using VALBERA.UI.Components.Chart;
using DPoint = VALBERA.Apps.Chart.DPoint;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.App.Airtightness;

namespace VALBERA.App.AirtightnessTest.UI
{
    public partial class ucLogResultChart : ucUserControl
    {
        #region 变量
        /// <summary>
        /// Used for both the plotted line and the left Y axis text, so the axis labels match the
        /// line colour.
        /// </summary>
        private Color P_COLOR = Color.FromArgb(0, 102, 255);
        private Color MAX_COLOR = Color.Orange;
        private Color chartGridColr = VALBERA.Resources.ThemesManager.Theme.SwitchChartGridClr;
        private Color chartBorderColor = VALBERA.Resources.ThemesManager.Theme.SwitchChartBorderClr;
        private Color chartLineColor = VALBERA.Resources.ThemesManager.Theme.SwitchChartLineClr;
        private Color spliteLineColor = VALBERA.Resources.ThemesManager.Theme.SwitchChartBorderClr;
        private LoggerHeader _header = null;
        /// <summary>
        /// UpdateChart replaces this with a new collector on every call, so points never pile up
        /// across redraws.
        /// </summary>
        public DataCollector _dataCollector = new DataCollector();
        /// <summary>
        /// Kept as a private copy: InitPara clears it and refills it, so later edits to the
        /// caller's list do not reach the chart.
        /// </summary>
        private List<AirTightnessItem> airTightnessList = new List<AirTightnessItem>();
        #endregion 变量
        public ucLogResultChart(): base()
        {
            InitializeComponent();
            lbUnit.Text = "m3/24h";
            // The chart sits at y 30, directly below the 30-pixel-high unit label, and fills the
            // top 340 pixels of the 620-pixel control.
            _loggerChart = new ucLogChart();
            _loggerChart.Size = new Size(480, 340);
            _loggerChart.Location = new Point(0, 30);
            _loggerChart.SplitEnable = false;
            Controls.Add(_loggerChart);
        }

        private ucLogChart _loggerChart = null;

        /// <summary>
        /// 载入初始化参数
        /// </summary>
        /// <param name="airTightnessList">气密性数据列表</param>
        /// <param name="header">记录头信息</param>
        public void InitPara(List<AirTightnessItem> airTightnessList, LoggerHeader header){
            // InitialChart has to run before UpdateChart, because UpdateChart keeps the default
            // 0-to-1 Y axis that InitialChart sets unless the data falls outside it.
            this.airTightnessList.Clear();
            this.airTightnessList.AddRange(airTightnessList);
            _header = header;
            InitialChart();
            UpdateChart();
        }


        public LoggerHeader Header
        {
            set { _header = value; }
        }

        protected override void OnTap(EventArgs e)
        {
            // A tap while Locked is swallowed: no sound plays and no Tap event is raised.
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }

        /// <summary>
        /// 初始化图表
        /// </summary>
        private void InitialChart() {
            UIHelper.UIThread(this, () =>
            {
                _loggerChart.Visible = true;
                Font F = new Font("Lucida Sans Unicode", 12, FontStyle.Bold);
                // The left margin is the width of five zeros in 12 pt bold, which leaves room for
                // Y labels up to five characters wide.
                string Largest = new string('0', 5);
                Size sz = this.CreateGraphics().MeasureString(Largest, F).ToSize();
                F.Dispose();
                _loggerChart.BorderPenClr = this.chartBorderColor;
                _loggerChart.BorderPenWidth = 1;
                _loggerChart.GridPenClr = this.chartGridColr;
                _loggerChart.GridPenWidth = 1;
                _loggerChart.SpliteLineColor = this.spliteLineColor;

                //note:因为内部使用了VerticalTextUnit单位，所以把左边的距离增大下.
                _loggerChart.Margins = new Margin(sz.Width, 5, 10, 30);
                // Rounds the count up to the next multiple of 5 strictly above it: 23 gives 23 + 5
                // - 3 = 25, and 25 gives 30.
                int X = _header.ActualCount + 5 - _header.ActualCount % 5;
                _loggerChart.XAxis = new DAxis("", _loggerChart.GridArea.Width, 5, 0, X, 1); 
                _loggerChart.IsTimeXAxis = false;                //非日期类型
                _loggerChart.LeftAxisYForeColor = P_COLOR;          //需要与实际的折线颜色一样
                _loggerChart.YAxisLeft = new DAxis("", _loggerChart.GridArea.Height, 4, 0, 1, 2);
                _loggerChart.YAxisRightVisiable = false;

            });
        }

        /// <summary>
        /// 更新图表
        /// </summary>
        public void UpdateChart() {
            UIHelper.UIThread(this, () => {
                
                //添加数据
                _dataCollector = new DataCollector();
                foreach (AirTightnessItem item in airTightnessList)
                {
                    // Time becomes the X value. Text that double.Parse cannot read throws inside
                    // the UI-thread delegate, and no line is drawn.
                    DPoint point = new DPoint(item.Time, double.Parse(item.AirTightnessText));
                    _dataCollector.AddPoint(point);
                }

                //更新Y轴智能显示范围
                if (_dataCollector.Max > 1 || _dataCollector.Min < 0)
                {
                    // Example: Min 2 and Max 10 give an axis from 1.8 to 11. When every value
                    // stays within 0 to 1, the axis set last is kept.
                    _loggerChart.YAxisLeft = new DAxis("", _loggerChart.GridArea.Height, 5,
                                                                           _dataCollector.Min * 0.9, _dataCollector.Max * 1.1, 2);
                }
                //添加折线
                _loggerChart.AddOrUpdateLine("A", P_COLOR, 2, true, _dataCollector.GetDisplayPoints());
                //刷新控件
                _loggerChart.Refresh();
            });
               
        }
    }
}

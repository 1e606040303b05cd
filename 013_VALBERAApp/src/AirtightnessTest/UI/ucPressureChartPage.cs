/*
 * Plots live readings of one pressure module. The constructor registers the channel with
 * DataLoggerManager and subscribes to DataPickingManager's X-axis event. Each UpdateData call
 * classifies the current reading as normal, NaN or overload, appends it as the next point, and
 * redraws the line with a Y range rounded by DataPickingManager. Disposing through IDisposable
 * removes the event subscription. UpdateAirTightness only copies a leakage text into the list
 * item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALBERA.App.AirtightnessTest.LoggerEntity;
using VALBERA.Apps.Chart;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.Pressure;
using VALBERA.UI;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;
using SelreFen.IO.Log;
using VALBERA.App.Airtightness.LoggerEntity;
using VALBERA.App.DataLogger.LoggerEntity;


namespace VALBERA.App.AirtightnessTest.UI
{
    public partial class ucPressureChartPage : ucUserControl, IDisposable
    {
        /// <summary>
        /// Sets the number of Y grid divisions on the chart; RefreshChart also uses it to derive
        /// the top of the Y range.
        /// </summary>
        private int tableCount = 5;
        private PressureModule _pressureChannel;
        List<String> visibleLines = null;
        /// <summary>
        /// Gives the X value of the next point, so consecutive UpdateData calls are one unit apart.
        /// It is also published as CurrentSamplesCount.
        /// </summary>
        int LoggedCount = 0;
        List<VALBERA.Module.BaseChannels.BaseChannel> channels = new List<VALBERA.Module.BaseChannels.BaseChannel>();
        /// <summary>
        /// The chart is laid out before the event is subscribed, and the channel list is
        /// initialised with the caller's samples.
        /// </summary>
        public ucPressureChartPage(PressureModule pressureChannel, int samples)
        {
            InitializeComponent();
            _pressureChannel = pressureChannel;
            this.lbPressureUnit.Text = pressureChannel.PV.UnitName;
            channels.Add(pressureChannel);
            InitialChart();
            loggerChart.RightYGridVisibel = false;
            RegisterEvents(true);
            DataLoggerManager.Entity.Init(channels, 1000, samples);
        }
        void Entity_XAixIntervalChanged(int startTime, int interval)
        {
            // The redraw goes through UIHelper.UIThread. The second delegate it receives
            // unsubscribes this handler from the event.
            UIHelper.UIThread(this, delegate()
            {
                loggerChart.X1AndX2Visiable(false);
                // The X range spans GridCount intervals from startTime. For example, a start of 0
                // with 5 grids and an interval of 60 gives 0 to 300.
                loggerChart.UpdateXAxis(startTime, startTime + loggerChart.XAxis.GridCount * interval);
                loggerChart.Refresh();
            }, delegate()
            {
                DataPickingManager.Entity.XAixIntervalChanged -= new DataPickingManager.XAixIntervalChangedHandler(Entity_XAixIntervalChanged);
            });
        }
        /// <summary>
        /// The grid area is 460×270 inside a 480×300 chart. The Y grid uses the full grid height,
        /// and the X axis runs from 0 to DataPickingManager's time span.
        /// </summary>
        private void InitialChart()
        {
            loggerChart.Clear();
            loggerChart.Size = new Size(480, 360 - 60);
            loggerChart.Margins = new Margin(10, 0, 10, 30);
            loggerChart.GridArea = new Size(480 - 20, 360 - 60 - 30);
            loggerChart.YAxisGridCount = tableCount;
            loggerChart.YAxisGridPixels = loggerChart.GridArea.Height;
            int totalSeconds = DataPickingManager.Entity.GetTimeSpan();
            loggerChart.XAxis = new DAxis("Time", loggerChart.GridArea.Width, 5, 0, totalSeconds, 1);
        }
        public void UpdateData()
        {
            double value = _pressureChannel.PV.Value;
            string displayValue = _pressureChannel.PVText;
            DPointType pointType = DPointType.Normal;
            Module.Common.TRange measureRange = _pressureChannel.Range;
            double minValue, maxValue;
            DataLoggerManager.Entity.GetMinMax(0, out minValue, out maxValue);
            if (double.IsNaN(value))
            {
                pointType = DPointType.NaN;
                displayValue = "------";
            }
            else if (double.IsPositiveInfinity(value))
            {
                pointType = DPointType.PlusMaxValue;
                displayValue = "OL";
            }
            else if (double.IsNegativeInfinity(value))
            {
                pointType = DPointType.MinusMaxVlue;
                displayValue = "OL";
            }
            else
            {
                // A "+OL" text is shown as "OL". The point is marked PlusOL only when the value
                // exceeds the logged maximum, so with a max of 50 a value of 55 is PlusOL and a
                // value of 40 stays Normal.
                if (displayValue == "+OL")
                {
                    displayValue = "OL";
                    if (TextConverter.Compare(value, maxValue) == 1)
                    {
                        pointType = DPointType.PlusOL;
                    }
                    else
                    {
                        pointType = DPointType.Normal;
                    }
                }
                else if (displayValue == "-OL")
                {
                    // This mirrors the "+OL" case: a "-OL" reading is marked MinusOL only below
                    // the logged minimum.
                    displayValue = "OL";
                    if (TextConverter.Compare(value, minValue) == -1)
                    {
                        pointType = DPointType.MinusOL;
                    }
                    else
                    {
                        pointType = DPointType.Normal;
                    }
                }
            }
            DPoint dpoint = new DPoint(LoggedCount, value, displayValue, pointType);
            bool displaybit = DataLoggerManager.Entity.AddPoint(0, dpoint);
            LoggedCount++;
            // Publishes the new sample count to DataPickingManager.
            DataPickingManager.Entity.CurrentSamplesCount = LoggedCount;

           
            this.lbPressureValue.Text = displayValue;
            RefreshChart();
        }
        private void RefreshChart()
        {
            try
            {
                visibleLines = loggerChart.GetVisibleLinesNames();
                double displayValueMin, displayValueMax;
                string lineName = string.Format("ch{0}", 0);
                List<DPoint> points = new List<DPoint>();
                // When no display line is available, the chart is cleared instead of drawn.
                if (DataLoggerManager.Entity.GetDisplayLine(0, out displayValueMin, out displayValueMax, ref points))
                {
                    BaseChannel cChn =_pressureChannel;
                    double minValue = displayValueMin, maxValue = displayValueMax;
                    // The initial min and max are overwritten. The interval and a rounded minimum
                    // come from the display range, and the maximum is set to min + interval × grid
                    // count, for example 0 + 20 × 5 = 100.
                    double interval = DataPickingManager.GetDimIntervalValue(displayValueMin, displayValueMax, loggerChart.YAxisGridCount, out minValue);
                    maxValue = minValue + interval * loggerChart.YAxisGridCount;
                    loggerChart.AddOrUpdateLine(lineName, VALBERA.App.Airtightness.Logger.Entity.colorOptions[0], 2, points, minValue, maxValue);
                }
                else
                {
                    loggerChart.Clear();
                }
                loggerChart.Refresh();
            }
            catch (Exception ex)
            {
                // Drawing errors are logged and swallowed, so UpdateData still updates the value
                // label.
                LogHelper.WriteInfo(typeof(int), ex.ToString());
            }
        }

        public void RegisterEvents(bool register)
        {
            if (register)
            {
                // Removing the handler before adding it means repeated registration leaves a
                // single subscription.
                DataPickingManager.Entity.XAixIntervalChanged -= new DataPickingManager.XAixIntervalChangedHandler(Entity_XAixIntervalChanged);
                DataPickingManager.Entity.XAixIntervalChanged += new DataPickingManager.XAixIntervalChangedHandler(Entity_XAixIntervalChanged);
            }
            else
            {
                DataPickingManager.Entity.XAixIntervalChanged -= new DataPickingManager.XAixIntervalChangedHandler(Entity_XAixIntervalChanged);
            }
        }
        public void  UpdateAirTightness(AirTightnessItem item)
        {
            this.liAirTightness.TailAdditionalText = item.AirTightnessText;
        }

        void IDisposable.Dispose()
        {
           // The event belongs to the static DataPickingManager.Entity, so unsubscribing stops it
           // from calling into this control after disposal.
           RegisterEvents(false);
          
        }
    }
}

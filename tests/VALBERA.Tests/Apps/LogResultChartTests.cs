using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using SelreFen.Application.Core;
using VALBERA.App.DataLogger;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.UI;
using VALBERA.Apps.Chart;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// A saved log's chart page, opened as its result screen opens it: the reader on the log's
    /// file, the chart given the header and the index (record 1's offset, as the logger writes it);
    /// and the bounds the charts take for a range below zero.
    /// </summary>
    public class LogResultChartTests
    {
        [Fact]
        public void TheChartReadsEveryRecordOfTheLog()
        {
            string name = Guid.NewGuid().ToString("N");
            string data = string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, name);
            Directory.CreateDirectory(FilePath.DataLoggerData);
            StringBuilder file = new StringBuilder("Time,V(-30.00 ~ 30.00)V\n");
            for (int i = 1; i <= 6; i++)
                file.AppendFormat("2024-01-01 10:00:0{0},{0}.00\n", i);
            File.WriteAllText(data, file.ToString(), new UTF8Encoding(false));
            LoggerHeader header = new LoggerHeader
            {
                Name = "log", IntervalMilliSeconds = 1000, Samples = 6, ActualCount = 6,
                DecimalSymbolIndex = iSymbolInfo.SIDot.AsciiIndex,
                Channels = "EM_V", ChannelColors = "0", ChannelMinMaxs = "1.00,6.00,3.50,5.00,1.71"
            };
            try
            {
                DataLoggerRecordReader.Entity.Open(data, header.DecimalSymbolIndex);
                ucLogResultChart chart = new ucLogResultChart();
                chart.InitPara(header, name, new Dictionary<int, int> { { 1, "Time,V(-30.00 ~ 30.00)V\n".Length } });

                FieldInfo field = typeof(ucLogResultChart).GetField("dpoints", BindingFlags.Instance | BindingFlags.NonPublic);
                List<DPoint> points = null;
                for (int i = 0; i < 100 && (points == null || points.Count < 6); i++)
                {
                    Thread.Sleep(100);
                    List<DPoint>[] lines = (List<DPoint>[])field.GetValue(chart);
                    points = lines == null ? null : lines[0];
                }
                Thread.Sleep(300);
                Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6 }, points.Select(p => p.Y));
                Assert.Equal(new double[] { 0, 1, 2, 3, 4, 5 }, points.Select(p => p.X));
            }
            finally
            {
                DataLoggerRecordReader.Entity.Close();
                File.Delete(data);
            }
        }

        [Fact]
        public void ANegativeReadingInsideItsRangeStaysOnTheLiveChart()
        {
            // The measure module's V channel, (-30 ~ 30) V, logging -29 V.
            MoveChartData live = new MoveChartData(new List<BaseChannel> { ElectricityM.ChannelDic[FunctionType.EM_V] }, 500, 10);
            try
            {
                double lower = 0, upper = 0;
                live.GetYMinMax(0, ref lower, ref upper, new[] { new DPoint(0, -29), new DPoint(1, -25) });
                Assert.True(lower <= -29, lower.ToString());
            }
            finally
            {
                live.Clear();
            }
        }

        [Fact]
        public void AnAxisOverNegativeValuesStartsBelowTheLowest()
        {
            double start;
            double step = DataPickingManager.GetDimIntervalValue(-22, 15, 5, out start);
            Assert.True(start <= -22 && start + 5 * step >= 15, start + " " + step);
        }

        [Fact]
        public void TheStatisticBarsAreCountedForEveryTimeBaseBeforeAnyZoom()
        {
            // 1000 samples a second apart: 20 s the smallest step, up to four zoom levels.
            DataPickingManager.Entity.init(1000, 1000, 5);
            Dictionary<int, List<int>> bars = DataPickingManager.Entity.GenerateStatisticDic(1, 1000);
            Assert.Equal(4, bars.Count);
            Assert.True(DataPickingManager.Entity.GetStatisticSegmentLeng() > 0);
        }
    }
}

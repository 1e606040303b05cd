using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SelreFen.Application.Core;
using VALBERA.App.DataLogger;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Apps.Chart;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Module.Temperature;
using Xunit;
using Logger = VALBERA.App.Airtightness.Logger;
using OnDataLoggerRunningStateChangedEventHandler = VALBERA.App.Airtightness.OnDataLoggerRunningStateChangedEventHandler;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The data logger's job: two channels logged for the configured samples, the log saved, and
    /// read back the way the result screens read it (header, channel list, data pages, chart line).
    /// </summary>
    public class DataLoggerJobTests
    {
        /// <summary>A channel that reads a fixed value.</summary>
        private class Reading : BaseChannel
        {
            public Reading(string name, FunctionType type, Unit unit, double lrv, double urv, double value, bool online = true)
                : base(Guid.NewGuid(), name, type, null, null)
            {
                Range = new TRange(name, 6, 2, lrv, urv, unit);
                PV = new TVar(value, unit, 6, 2, 6);
                IsOnline = online;
            }
        }

        /// <summary>
        /// Logs the channels for the samples (50 ms apart) and saves the log; returns its file name.
        /// </summary>
        private static string Log(List<BaseChannel> channels, int samples)
        {
            List<LogChConfig> colours = channels.Select((c, i) => new LogChConfig(ModuleType.None, c.FunctionType, i * 3)).ToList();
            LoggerConfig config = new LoggerConfig { IntervalMilliSeconds = 50, Samples = samples, TotalSeconds = 1 };
            ManualResetEvent stopped = new ManualResetEvent(false);
            OnDataLoggerRunningStateChangedEventHandler onState = running => { if (!running) stopped.Set(); };
            Logger.Entity.OnDataLoggerRunningStateChanged += onState;
            try
            {
                DataLoggerManager.Entity.Init(channels, config.IntervalMilliSeconds, config.Samples);
                Logger.Entity.Start(config, DateTime.Now, channels, colours);
                Assert.True(stopped.WaitOne(10000));
                string name = Guid.NewGuid().ToString("N");
                Assert.True(Logger.Entity.SaveData(name, "me"));
                LoggerHeader header = null;
                return Path.GetFileNameWithoutExtension(Directory.GetFiles(FilePath.DataLoggerHeader).First(f => LoggerHeader.LoadProfile(f, out header) && header.Name == name));
            }
            finally
            {
                Logger.Entity.OnDataLoggerRunningStateChanged -= onState;
            }
        }

        private static void Delete(string name)
        {
            DataLoggerRecordReader.Entity.Close();
            DataLoggerManager.Entity.Clear();
            // The temp files go as the running screen removes them after its save: the logger
            // offers a log they hold to the next list screen that opens (the airtightness
            // test's too), as a power cut's leftover.
            Logger.Entity.NormalSaveProcess = false;
            foreach (string temp in new[] { FilePath.DataLoggerTempHeader, FilePath.DataLoggerTempData, FilePath.DataLoggerTempDataIndex })
                File.Delete(temp);
            if (name == null)
                return;
            File.Delete(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, name));
            File.Delete(string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, name));
            File.Delete(string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, name));
        }

        [Fact]
        public void TwoChannelsAreLoggedSavedAndReadBack()
        {
            string name = null;
            try
            {
                name = Log(new List<BaseChannel>
                {
                    new Reading("(-30~30)V", FunctionType.EM_V, ElectricUnit.V, -30, 30, 1.5),
                    new Reading("TC", FunctionType.TM_TC, TemperatureUnit.C, -270, 1372, 25)
                }, 4);

                // The chart line holds every point, at its time.
                double lower, upper;
                List<DPoint> points = new List<DPoint>();
                Assert.True(DataLoggerManager.Entity.GetDisplayLine(0, out lower, out upper, ref points));
                Assert.Equal(new[] { 0, 0.05, 0.1, 0.15 }, points.Select(p => Math.Round(p.X, 2)));
                Assert.All(points, p => Assert.Equal(1.5, p.Y));

                LoggerHeader header;
                Assert.True(LoggerHeader.LoadProfile(string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, name), out header));
                Assert.Equal(4, header.ActualCount);
                Assert.Equal("me", header.Operator);
                Assert.Equal("0,3", header.ChannelColors);
                Assert.Equal("1.50,1.50,1.50,0.00,0.00;25.00,25.00,25.00,0.00,0.00", header.ChannelMinMaxs);
                // The result screens find each logged channel's module channel by its name.
                string[] logged = header.Channels.Split(',');
                Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_V], GlobalUtil.GetChannelData(logged[0]));
                Assert.Same(Temperature.MChannelDic[FunctionType.TC_Measure], GlobalUtil.GetChannelData(logged[1]));

                // The record pages: a title (scale and unit in each column), then a row a sample;
                // the index tells where record 1 begins.
                DataLoggerRecordReader.Entity.Open(string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, name), header.DecimalSymbolIndex);
                int pos = 0;
                string[] title = DataLoggerRecordReader.Entity.GetRecords(0, ref pos, 0, 1)[0].Split(',');
                Assert.Equal(new[] { "V(-30.00 ~ 30.00)V", "TC(-270.00 ~ 1372.00)°C" }, title.Skip(1));
                string index = File.ReadAllText(string.Format("{0}\\{1}Index.txt", FilePath.DataLoggerData, name)).Trim();
                Assert.StartsWith("1:", index);
                pos = int.Parse(index.Substring(2));
                List<string> rows = DataLoggerRecordReader.Entity.GetRecords(1, ref pos, 1, 10);
                Assert.Equal(4, rows.Count);
                Assert.All(rows, r => Assert.EndsWith(",1.50,25.00", r));
            }
            finally
            {
                Delete(name);
            }
        }

        /// <summary>
        /// The logger serves both apps, and a log a power cut left unsaved is saved among its own
        /// app's results, whichever list asks: the data logger's when only it is left, the
        /// airtightness test's first when both are.
        /// </summary>
        [Fact]
        public void APowerCutsLeftoverIsSavedAmongItsOwnAppsResults()
        {
            Guid log = Guid.NewGuid(), test = Guid.NewGuid();
            string logHeader = string.Format("{0}\\{1}.json", FilePath.DataLoggerHeader, log);
            string testHeader = string.Format("{0}\\{1}.json", FilePath.AirTightnessHeader, test);
            foreach (string folder in new[] { FilePath.DataLoggerTemp, FilePath.AirTightnessTemp, FilePath.AirTightnessHeader, FilePath.AirTightnessData })
                Directory.CreateDirectory(folder);
            File.Delete(FilePath.AirTightnessTempHeader);
            File.WriteAllText(FilePath.DataLoggerTempHeader, "{}\n" + Newtonsoft.Json.JsonConvert.SerializeObject(new LoggerHeader { Guid = log, ActualCount = 1 }));
            File.WriteAllText(FilePath.DataLoggerTempData, "Time,V\n2026-01-01 00:00:00,1.50\n");
            Logger.Entity.NormalSaveProcess = false;
            try
            {
                Assert.True(Logger.Entity.CheckTempData());
                Assert.True(Logger.Entity.SaveData("left", "me"));
                Assert.True(File.Exists(logHeader));

                File.WriteAllText(FilePath.AirTightnessTempHeader, Newtonsoft.Json.JsonConvert.SerializeObject(new VALBERA.App.Airtightness.LoggerHeader { Guid = test, ActualCount = 2 }));
                File.WriteAllText(FilePath.AirTightnessTempData, "0,0.012,0.101,25.00,0\n");
                Assert.True(Logger.Entity.SaveData("test", "me"));
                Assert.True(File.Exists(testHeader));
                Assert.Equal("test", Newtonsoft.Json.JsonConvert.DeserializeObject<VALBERA.App.Airtightness.LoggerHeader>(File.ReadAllText(testHeader)).Name);
            }
            finally
            {
                foreach (string file in new[] { logHeader, string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, log), FilePath.DataLoggerTempHeader, FilePath.DataLoggerTempData,
                    testHeader, string.Format("{0}\\{1}.txt", FilePath.AirTightnessData, test), FilePath.AirTightnessTempHeader, FilePath.AirTightnessTempData })
                    File.Delete(file);
            }
        }

        /// <summary>
        /// A reading that is not a number is logged as a marker the result chart knows: an offline
        /// channel as NaN, an infinite value as +Inf; the chart gets the matching point types.
        /// </summary>
        [Fact]
        public void UnreadableValuesAreLoggedAsMarkers()
        {
            string name = null;
            try
            {
                name = Log(new List<BaseChannel>
                {
                    new Reading("(-30~30)V", FunctionType.EM_V, ElectricUnit.V, -30, 30, 1.5, false),
                    new Reading("TC", FunctionType.TM_TC, TemperatureUnit.C, -270, 1372, double.PositiveInfinity)
                }, 2);

                double lower, upper;
                List<DPoint> points = new List<DPoint>();
                Assert.True(DataLoggerManager.Entity.GetDisplayLine(0, out lower, out upper, ref points));
                Assert.All(points, p => Assert.Equal(DPointType.NaN, p.PointType));
                Assert.True(DataLoggerManager.Entity.GetDisplayLine(1, out lower, out upper, ref points));
                Assert.All(points, p => Assert.Equal(DPointType.PlusMaxValue, p.PointType));

                string[] rows = File.ReadAllLines(string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, name));
                Assert.Equal(3, rows.Length);
                Assert.All(rows.Skip(1), r => Assert.EndsWith(",NaN,+Inf", r));
            }
            finally
            {
                Delete(name);
            }
        }

        /// <summary>
        /// A log's channel list names each channel's function, in this program's names or the
        /// older logger's (a numbered copy read without its number); the result screens take the
        /// module channel of that function.
        /// </summary>
        [Fact]
        public void ChannelNamesOfALogFindTheirModuleChannels()
        {
            Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_V], GlobalUtil.GetChannelData("ChV"));
            Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_mA], GlobalUtil.GetChannelData("ChIC"));
            Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_mV], GlobalUtil.GetChannelData("ChIV2"));
            Assert.Same(Temperature.MChannelDic[FunctionType.TC_Measure], GlobalUtil.GetChannelData("TcT1"));
            Assert.Same(ElectricityM.ChannelDic[FunctionType.EM_V], GlobalUtil.GetChannelData(string.Empty));
            Assert.Null(GlobalUtil.GetChannelData("None"));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.DataLogger;
using VALBERA.App.DataLogger.Result;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Apps.DataLogger;
using VALBERA.Core;
using VALBERA.Module.Base;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.ElectricM;
using VALBERA.Module.ElectricS;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using VALBERA.UI.Components;
using VALBERA.Windows.Forms;
using Xunit;
using Logger = VALBERA.App.Airtightness.Logger;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The data logger run from its app against the simulated modules (run.sh, as the airtightness
    /// job): the add row picks the measure module's V (which reads the 5 V the source module
    /// outputs), the temperature module's RTD and module A's 200kPa, four samples 0.5 s apart are
    /// logged and saved under a name, and the log is read back as the result screens read it; then
    /// opened from the list, its record page's column picker takes taps. Prints one line a step.
    /// </summary>
    public static class SimulatedDataLoggerJob
    {
        public static void Run(string bin)
        {
            typeof(global::SelreFen.OS.Utility).GetField("_StartupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, bin);
            // The modules come up as the start brings them up.
            Temperature.Initializer();
            ElectricityM.Initializer();
            ElectricityS.Initializer();
            ExternalModules.Entity.Start();
            for (int i = 0; i < 300 && !(ElectricityM.Entity.IsOnline && ElectricityS.Entity.IsOnline && Temperature.Entity.IsOnline && ExternalModules.Entity.ExtPA.IsOnline); i++)
                Thread.Sleep(100);
            ElectricityS.Entity.LoadChannel(FunctionType.ES_V, false, true);
            ElectricityS.Entity.CurrentChannel.StartOutput(5);

            Directory.CreateDirectory(FilePath.SDCard);
            LoggerConfig config;
            LoggerConfig.LoadProfile(out config);
            config.ChSettings.Clear();
            config.Samples = 4;
            config.TotalSeconds = 2;
            LoggerConfig.SaveProfile(config);

            Thread ui = AppUi.Open(() => new DataLoggerApp().Open());
            ResultsForm results = AppUi.WaitFor<ResultsForm>();
            AppUi.Tap((Control)AppUi.Field(results, "btnCreate"));
            DataLoggerForm channels = AppUi.WaitFor<DataLoggerForm>();
            Pick(channels, ElectricityM.ChannelDic[FunctionType.EM_V]);
            Pick(channels, Temperature.MChannelDic[FunctionType.TM_RTD]);
            Pick(channels, ExternalModules.Entity.ExtPA);
            AppUi.Tap((Control)AppUi.Field(channels, "btnDataLoggerControl"));
            AppUi.Tap((Control)AppUi.Field(AppUi.WaitFor<DataSampleConfigForm>(), "btnStart"));
            AppUi.WaitFor<DataLoggerRunningForm>();
            Console.WriteLine("running");

            LoggerSaveForm save = AppUi.WaitFor<LoggerSaveForm>();
            typeof(LoggerSaveForm).GetField("_loggerName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(save, "job");
            AppUi.Tap(((VALBERA.UI.Components.ucTitleBar)AppUi.Field(save, "titleBar")).RightButton);
            for (int i = 0; i < 100 && ((List<FileInfo>)AppUi.Field(results, "_fileInfos")).Count == 0; i++)
                Thread.Sleep(100);

            // The list's log, read as its result screens read it: the header, then the record
            // pages, the title first, then from where the index says record 1 begins.
            foreach (FileInfo file in (List<FileInfo>)AppUi.Field(results, "_fileInfos"))
            {
                LoggerHeader header;
                LoggerHeader.LoadProfile(file.FullName, out header);
                Console.WriteLine("saved {0} {1} {2}", header.Name, header.ActualCount, header.ChannelMinMaxs);
                Console.WriteLine("channels {0}", header.Channels.Split(',').Select(GlobalUtil.GetChannelData)
                    .SequenceEqual(new BaseChannel[] { ElectricityM.ChannelDic[FunctionType.EM_V], Temperature.MChannelDic[FunctionType.TM_RTD], ExternalModules.Entity.ExtPA }));
                string data = string.Format("{0}\\{1}.txt", FilePath.DataLoggerData, Path.GetFileNameWithoutExtension(file.Name));
                DataLoggerRecordReader.Entity.Open(data, header.DecimalSymbolIndex);
                int pos = 0;
                string title = DataLoggerRecordReader.Entity.GetRecords(0, ref pos, 0, 1)[0];
                Console.WriteLine("title {0}", title.Substring(title.IndexOf(',')));
                pos = int.Parse(File.ReadAllText(data.Replace(".txt", "Index.txt")).Trim().Substring(2));
                List<string> rows = DataLoggerRecordReader.Entity.GetRecords(1, ref pos, 1, 10);
                Console.WriteLine("rows {0} {1}", rows.Count, rows.Last().Substring(rows.Last().IndexOf(',')));
                DataLoggerRecordReader.Entity.Close();
            }

            // The record page shows two columns, the first two; its picker keeps two checked.
            AppUi.TapItem((ucPageGrid<FileInfo>)AppUi.Field(results, "_pnlList"), 0);
            ResultForm result = AppUi.WaitFor<ResultForm>();
            AppUi.Tap((Control)AppUi.Field(AppUi.Field(result, "_bottomControl"), "bt_record"));
            AppUi.Tap(((ucTitleBar)AppUi.Field(result, "titleBar")).RightButton);
            ResultDetailSelectForm picker = AppUi.WaitFor<ResultDetailSelectForm>();
            foreach (int column in new[] { 2, 0, 2 })
            {
                AppUi.TapItem((ucPageGrid<string>)AppUi.Field(picker, "_pnlList"), column);
                string shown = null;
                picker.Invoke(new MethodInvoker(() => shown = string.Join(";", picker.SelectColumnList.Select(c => c.Substring(0, c.IndexOf('('))))));
                Console.WriteLine("columns {0}", shown);
            }
            AppUi.Close(picker);
            AppUi.Close(result);
            AppUi.Close(results);
            ui.Join(10000);
        }

        /// <summary>Taps the add row, then the channel's button in the list it opens.</summary>
        private static void Pick(DataLoggerForm form, BaseChannel channel)
        {
            AppUi.Tap((Control)AppUi.Field(form, "btnAdd"));
            ChannelSelectionForm list = AppUi.WaitFor<ChannelSelectionForm>();
            int index = ((List<BaseChannel>)AppUi.Field(list, "_channelList")).IndexOf(channel);
            Control page = (Control)AppUi.Field(list, index < 10 ? "_firstPage" : "_secondPage");
            AppUi.Tap(page.Controls.OfType<ucButton>().First(b => (int)b.Tag == index));
            for (int i = 0; i < 100 && !list.IsDisposed; i++)
                Thread.Sleep(100);
        }
    }

    public class DataLoggerJobTests
    {
        [Fact]
        public void ThreeModuleChannelsAreLoggedSavedReadBackAndPickedForTheRecordPage()
        {
            string bin = Path.GetDirectoryName(typeof(DataLoggerJobTests).Assembly.Location);
            string userdata = Path.GetFullPath(Path.Combine(bin, "../userdata/DataManagement/DataLogger"));
            if (Directory.Exists(userdata))
                Directory.Delete(userdata, true);
            string printed = Simulated.Run(typeof(SimulatedDataLoggerJob), "", 120000, "VALBERA.App.DataLogger.dll");
            Assert.Contains("running", printed);
            // Each channel's min, max, average, peak to peak and deviation, in its decimals.
            Assert.Contains("saved job 4 5.000000,5.000000,5.000000,0.000000,0.000000;24.99,24.99,24.99,0.00,0.00;12.470,12.470,12.470,0.000,0.000", printed);
            Assert.Contains("channels True", printed);
            // A column's title holds its range and unit; a row a sample.
            Assert.Contains("title ,V(-30.000000 ~ 30.000000)V,RTD(-200.00 ~ 850.00)°C,200kPa(-100.000 ~ 200.000)kPa", printed);
            Assert.Contains("rows 4 ,5.000000,24.99,12.470", printed);
            // With two checked, a third is refused; a checked one unchecks, then the third is taken.
            Assert.Contains("columns V;RTD\ncolumns RTD\ncolumns RTD;200kPa\n", printed.Replace("\r", ""));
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

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.Airtightness;
using VALBERA.App.AirtightnessTest;
using VALBERA.App.AirtightnessTest.Form;
using VALBERA.App.AirtightnessTest.UI;
using VALBERA.Core;
using VALBERA.Module.Pressure;
using VALBERA.Module.Temperature;
using Xunit;
using AirtightnessConfig = VALBERA.App.Airtightness.LoggerEntity.LoggerConfig;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The airtightness test run from its app against the simulated pressure and temperature
    /// modules (modsim through run.sh, in Mono's C# shell, as SimulatedFieldbusJob): a one-hour
    /// test (its two readings 30 s apart) started from the setup screen, saved under a name, and
    /// its result read back. Prints one line per step.
    /// </summary>
    public static class SimulatedAirtightnessJob
    {
        public static void Run(string bin)
        {
            typeof(global::SelreFen.OS.Utility).GetField("_StartupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, bin);
            Temperature.Initializer();
            ExternalModules.Entity.Start();
            VALBERA.Core.Platform.BMP.BMP388.Initialize();
            ((PressureModule)BMP.Entity).Initialize();
            BMP.Entity.Start();
            for (int i = 0; i < 300 && !(ExternalModules.Entity.ExtPA.IsOnline && Temperature.Entity.IsOnline); i++)
                Thread.Sleep(100);
            Console.WriteLine("modules {0}", ExternalModules.Entity.ExtPA.IsOnline);

            // The storage card the results go to.
            Directory.CreateDirectory(FilePath.SDCard);
            AirtightnessConfig config;
            AirtightnessConfig.LoadProfile(out config);
            config.TotalHour = 1;
            AirtightnessConfig.SaveProfile(config);

            Thread ui = AppUi.Open(() => new AirtightnessTestApp().Open());
            ResultsForm results = AppUi.WaitFor<ResultsForm>();
            AppUi.Tap((Control)AppUi.Field(results, "btnCreate"));
            AirTightnessTestConfigForm setup = AppUi.WaitFor<AirTightnessTestConfigForm>();
            ucAirTightnessMeasure temperature = (ucAirTightnessMeasure)AppUi.Field(setup, "temperatureMeasure");
            for (int i = 0; i < 300 && double.IsNaN(temperature.CurrentChannel.PV.Value); i++)
                Thread.Sleep(100);
            Console.WriteLine("temperature {0}", temperature.CurrentChannel.PVText);
            AppUi.Tap((Control)AppUi.Field(setup, "btnDataLoggerControl"));
            AppUi.WaitFor<AirTightnessRunnigForm>();
            Console.WriteLine("running");

            LoggerSaveForm save = null;
            for (int i = 0; i < 120 && save == null; i++)
            {
                try { save = AppUi.WaitFor<LoggerSaveForm>(); }
                catch (TimeoutException) { }
            }
            save.Invoke(new MethodInvoker(() =>
            {
                typeof(LoggerSaveForm).GetField("_loggerName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(save, "job");
                save.DialogResult = DialogResult.OK;
            }));
            for (int i = 0; i < 200 && (!Directory.Exists(FilePath.AirTightnessHeader) || Directory.GetFiles(FilePath.AirTightnessHeader).Length == 0); i++)
                Thread.Sleep(100);
            foreach (string file in Directory.GetFiles(FilePath.AirTightnessHeader))
            {
                LoggerHeader header = Newtonsoft.Json.JsonConvert.DeserializeObject<LoggerHeader>(File.ReadAllText(file));
                string[] rows = File.ReadAllLines(Path.Combine(FilePath.AirTightnessData, Path.GetFileNameWithoutExtension(file) + ".txt"));
                Console.WriteLine("saved {0} {1} {2} {3}", header.Name, header.TotalHour, header.ActualCount, rows.Length);
                Console.WriteLine("last {0}", rows.Last());
            }
            AppUi.Close(AppUi.WaitFor<ResultsForm>());
            ui.Join(10000);
        }
    }

    public class AirtightnessJobTests
    {
        [Fact]
        public void AOneHourTestIsRunToItsResult()
        {
            string bin = Path.GetDirectoryName(typeof(AirtightnessJobTests).Assembly.Location);
            string userdata = Path.GetFullPath(Path.Combine(bin, "../userdata/DataManagement/AirTightness"));
            if (Directory.Exists(userdata))
                Directory.Delete(userdata, true);
            string printed = Simulated.Run(typeof(SimulatedAirtightnessJob), "", 180000, "VALBERA.App.DataLogger.dll", "VALBERA.App.AirtightnessTest.dll");
            Assert.Contains("modules True", printed);
            Assert.Contains("temperature 25.00", printed);
            Assert.Contains("running", printed);
            // The start's reading and the hour's: a title and two rows, the leak worked out
            // from the pressure, barometer and temperature of both.
            Assert.Contains("saved job 1 2 3", printed);
            Assert.Contains("last 1,0.012,0.101,25.00,0.000", printed);
        }
    }
}

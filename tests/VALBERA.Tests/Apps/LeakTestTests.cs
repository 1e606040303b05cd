using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.LeakTest;
using VALBERA.App.LeakTest.Result;
using VALBERA.Core;
using VALBERA.Module.Pressure;
using VALBERA.UI.Components.Chart;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// A leak test run from its screen against the simulated pressure module A (modsim through
    /// run.sh, as SimulatedAirtightnessJob): 1 s wait, 2 s test, started as the run button starts
    /// it. Prints the chart's state while the test runs and once it is complete.
    /// </summary>
    public static class SimulatedLeakTestJob
    {
        public static void Run(string bin)
        {
            typeof(global::SelreFen.OS.Utility).GetField("_StartupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, bin);
            ExternalModules.Entity.Start();
            for (int i = 0; i < 300 && !ExternalModules.Entity.ExtPA.IsOnline; i++)
                Thread.Sleep(100);
            PressureModule module = ExternalModules.Entity.ExtPA;
            LeakTest.Entity.TestConfig = new LeakTestConfig(module, module.PType, module.PUnit, 1, 2, LeakRateUnitType.PerSecond);

            AppUi.Open(() => new MainForm().ShowDialog());
            MainForm form = AppUi.WaitFor<MainForm>();
            form.BeginInvoke(new MethodInvoker(() => form.btnStart_Tapped(null, EventArgs.Empty)));
            Thread.Sleep(2000);
            Print(form, "running");
            for (int i = 0; i < 100 && LeakTest.Entity.TestState != LeakTestState.Complete; i++)
                Thread.Sleep(100);
            Print(form, "complete");
        }

        /// <summary>Whether the chart shows, and the points of its curve.</summary>
        private static void Print(MainForm form, string when)
        {
            form.Invoke(new MethodInvoker(() =>
            {
                ucLogChart chart = (ucLogChart)AppUi.Field(form, "ucChart");
                IDictionary lines = (IDictionary)AppUi.Field(chart, "_lines");
                int points = lines.Contains("line1") ? ((DLine)lines["line1"]).Data.Count : 0;
                Console.WriteLine("{0} {1} {2}", when, chart.Visible && chart.Parent.Visible, points);
            }));
        }
    }

    public class LeakTestTests
    {
        [Fact]
        public void TheRunsCurveShowsOnTheChart()
        {
            string printed = Simulated.Run(typeof(SimulatedLeakTestJob), "", 60000, "VALBERA.App.LeakTest.dll");
            // The start's reading, then one a second of the wait and the test: 4 in all.
            Assert.Contains("running True", printed);
            Assert.Contains("complete True 4", printed);
        }

        // A saved result whose data file is gone, on the results screens.
        [Fact]
        public void TheResultsScreensStayUsable()
        {
            string header = FilePath.LeakTestHeader + "\\results.json";
            Directory.CreateDirectory(FilePath.LeakTestHeader);
            ResultInfo.SaveProfile(header, new ResultInfo { Name = "results", StartTime = DateTime.Now, UnitID = global::SelreFen.Application.Core.PressureUnit.kPa.Id, TUnitId = 1001 });
            try
            {
                // Delete mode, all of the page chosen and then none, then back: Run starts a test again.
                using (ResultsForm list = new ResultsForm(true))
                {
                    list.Show();
                    Control left = (Control)AppUi.Field(list, "btnLeft"), run = (Control)AppUi.Field(list, "btnRight");
                    foreach (Control button in new[] { left, left, left, ((VALBERA.UI.Components.ucTitleBar)AppUi.Field(list, "titleBar")).LeftButton })
                    {
                        AppUi.Tap(button);
                        Application.DoEvents();
                    }
                    Assert.True(run.Enabled);
                }
                // With no data to page through, the data view shows no page indicator to tap.
                using (ResultInfosForm info = new ResultInfosForm("results"))
                {
                    info.Show();
                    AppUi.Tap((Control)AppUi.Field(info, "btnResultDetails"));
                    Application.DoEvents();
                    Assert.False(((Control)AppUi.Field(info, "pageIndicator")).Visible);
                }
            }
            finally
            {
                File.Delete(header);
            }
        }
    }
}

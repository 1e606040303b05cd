using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VALBERA.App.LeakTest;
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
    }
}

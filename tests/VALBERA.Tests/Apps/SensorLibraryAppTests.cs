using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;
using VALBERA.App.Base;
using VALBERA.UI.Base.SensorLibrary;
using Xunit;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class SensorLibraryAppTests
    {
        /// <summary>
        /// The app, created as the registry creates it, opens the sensor categories.
        /// </summary>
        [Fact]
        public void OpensTheSensorCategories()
        {
            Type type = Type.GetType("VALBERA.App.SensorLibrary.SensorLibraryApp, VALBERA.App.SensorLibrary", true);
            IApplication app = (IApplication)Activator.CreateInstance(type, true);
            Form shown = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                foreach (Form f in Application.OpenForms)
                    shown = shown ?? f as SensorTypeSelectForm;
                shown.Close();
            };
            timer.Start();
            app.Open();
            Assert.NotNull(shown);
        }

        /// <summary>
        /// Choosing a resistance thermometer offers the instrument's RTDs and the library's RTD and
        /// SPRT records but no thermocouple; choosing a thermocouple the reverse.
        /// </summary>
        [Fact]
        public void GroupsOfferTheirOwnKindFromInstrumentAndLibrary()
        {
            string db = Path.Combine(Path.GetTempPath(), "sensors-" + Guid.NewGuid().ToString("N") + ".db");
            string old = TableUUTSensor.DataBasePath;
            TableUUTSensor.DataBasePath = db;
            try
            {
                TableUUTSensor.AddSensor(new RTDSensor(Guid.NewGuid(), "Probe 7", DateTime.Today, 365, "SN-7", "", 100.2, RTD.Pt100_385));
                TableUUTSensor.AddSensor(new SPRTSensor(Guid.NewGuid(), "Standard", 1281, 1001, 0, 420, DateTime.Today, 365, "S1", "",
                    25.5, 0, 0, 0, 0, 0, 0, 0, true, 0, 0));

                var rtds = SensorMgrForm.GetSensors(SensorMgrForm.GetChecks(SensorsGroup.RTD, true)).Select(s => s.Name).ToList();
                Assert.Contains(RTD.Pt100_385.Name, rtds);
                Assert.Contains("Probe 7", rtds);
                Assert.Contains("Standard", rtds);
                Assert.DoesNotContain(TC.K.Name, rtds);

                var tcs = SensorMgrForm.GetSensors(SensorMgrForm.GetChecks(SensorsGroup.TC, false)).Select(s => s.Name).ToList();
                Assert.Contains(TC.K.Name, tcs);
                Assert.DoesNotContain("Probe 7", tcs);
                Assert.DoesNotContain(RTD.Pt100_385.Name, tcs);
            }
            finally
            {
                TableUUTSensor.DataBasePath = old;
                File.Delete(db);
            }
        }
    }
}

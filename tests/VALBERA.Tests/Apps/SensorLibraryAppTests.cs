using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Thread = System.Threading.Thread;
using System.Windows.Forms;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.SensorLib;
using SelreFen.SensorLib.DataAccess;
using SelreFen.SensorLib.Sensors;
using VALBERA.App.Base;
using VALBERA.Core.Module;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Temperature.Channels;
using VALBERA.UI.Base.SensorLibrary;
using VALBERA.UI.Components;
using VALBERA.UI.Components.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.Windows.Forms;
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
    

        /// <summary>
        /// A new sensor may not take a name (or, shown by SN, a serial number) that a sensor of its
        /// kind already has.
        /// </summary>
        [Fact]
        public void ANewSensorMayNotRepeatTheNameOfOneOfItsKind()
        {
            WithLibrary(() =>
            {
                TableUUTSensor.AddSensor(new SPRTSensor(Guid.NewGuid(), "Standard", 1281, 1001, 0, 420, DateTime.Today, 365, "S1", "",
                    25.5, 0, 0, 0, 0, 0, 0, 0, true, 0, 0));
                Assert.False(SensorMgrForm.NameRepetitionCheck("Standard", "S9", VALBERA.Core.Settings.SensorDisplay.Name, SensorsCheck.SPRTs));
                Assert.True(SensorMgrForm.NameRepetitionCheck("Standard", "S9", VALBERA.Core.Settings.SensorDisplay.SN, SensorsCheck.SPRTs));
                Assert.False(SensorMgrForm.NameRepetitionCheck("Other", "S1", VALBERA.Core.Settings.SensorDisplay.SN, SensorsCheck.SPRTs));
                Assert.True(SensorMgrForm.NameRepetitionCheck("Standard", "S1", VALBERA.Core.Settings.SensorDisplay.Name, SensorsCheck.RTDs));
            });
        }

        private static void WithLibrary(Action body)
        {
            string db = Path.Combine(Path.GetTempPath(), "sensors-" + Guid.NewGuid().ToString("N") + ".db");
            string old = TableUUTSensor.DataBasePath;
            TableUUTSensor.DataBasePath = db;
            try
            {
                body();
            }
            finally
            {
                TableUUTSensor.DataBasePath = old;
                File.Delete(db);
            }
        }

        private static List<TemperatureSensorInfo> Stored()
        {
            return TableUUTSensor.GetSensorInfo(new SearchCondition { SearchAll = true });
        }

        private static void WaitUntil(Func<bool> condition, string what)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException(what);
                Thread.Sleep(100);
            }
        }

        private static string[] Listed(SensorMgrForm list)
        {
            string[] names = null;
            list.Invoke(new MethodInvoker(() => names = ((List<TemperatureSensor>)AppUi.Field(list, "sensors")).Select(s => s.Name).ToArray()));
            return names;
        }

        private static void Enter(Form form, string item, string text)
        {
            form.Invoke(new MethodInvoker(() => ((ucListItem)AppUi.Field(form, item)).TailText = text));
        }

        private static Control OkButton(Form form)
        {
            return ((ucTitleBar)AppUi.Field(form, "titleBar")).RightButton;
        }

        private static void Answer(DialogResult answer)
        {
            PopupForm popup = AppUi.WaitFor<PopupForm>();
            AppUi.Tap(popup.Controls.OfType<ucLabel>().First(l => Equals(l.Tag, answer)));
            WaitUntil(() => !popup.Visible || popup.IsDisposed, "the message stayed open");
        }

        /// <summary>
        /// The SPRT list opened for editing, as the app opens it: its add button opens a new SPRT in
        /// its info form; a save without the serial number is refused and stores nothing, the save
        /// with it stores the sensor and the list shows it; opened from the list the sensor shows
        /// what was entered, and its delete takes it out of the library and the list.
        /// </summary>
        [Fact]
        public void AnSprtAddedInItsInfoFormIsListedAndItsDeleteTakesItOut()
        {
            WithLibrary(() =>
            {
                Thread ui = AppUi.Open(() => { using (var f = new SensorMgrForm(SensorsCheck.SPRTs, false)) f.ShowDialog(); });
                SensorMgrForm list = AppUi.WaitFor<SensorMgrForm>();
                AppUi.Tap(OkButton(list));
                SensorsSPRTInfoForm info = AppUi.WaitFor<SensorsSPRTInfoForm>();
                Enter(info, "liName", "Standard 1");
                Enter(info, "liRtp", "25.5");
                AppUi.Tap(OkButton(info));
                Answer(DialogResult.OK);
                Assert.Empty(Stored());

                Enter(info, "liSN", "S-1");
                AppUi.Tap(OkButton(info));
                WaitUntil(() => Listed(list).Contains("Standard 1"), "the new SPRT is not listed");
                SPRTSensor stored = (SPRTSensor)Stored().Single();
                Assert.Equal("S-1", stored.SN);
                Assert.Equal(25.5, stored.Rtp);

                var grid = (ucPageGrid<TemperatureSensor>)AppUi.Field(list, "sensorGrid");
                list.BeginInvoke(new MethodInvoker(() => grid.OnItemClicked(grid.GetPageData(0)[0])));
                info = AppUi.WaitFor<SensorsSPRTInfoForm>();
                string rtp = null;
                info.Invoke(new MethodInvoker(() => rtp = ((ucListItem)AppUi.Field(info, "liRtp")).TailText));
                Assert.Equal("25.5", rtp);
                AppUi.Tap((Control)AppUi.Field(info, "btnDelete"));
                Answer(DialogResult.OK);
                WaitUntil(() => Listed(list).Length == 0, "the deleted SPRT is still listed");
                Assert.Empty(Stored());
                AppUi.Close(list);
                Assert.True(ui.Join(10000));
            });
        }

        /// <summary>
        /// The RTD list's add button starts from an RTD chosen in the copy form: the new RTD takes
        /// the chosen one's kind and R0 and its own name and serial number, and its save lists it.
        /// </summary>
        [Fact]
        public void AnRtdStartedFromAnotherInTheCopyFormKeepsItsKindAndR0()
        {
            WithLibrary(() =>
            {
                TableUUTSensor.AddSensor(new RTDSensor(Guid.NewGuid(), "Probe 7", DateTime.Today, 365, "SN-7", "", 100.2, RTD.Pt100_385));
                Thread ui = AppUi.Open(() => { using (var f = new SensorMgrForm(SensorsCheck.RTDs, false)) f.ShowDialog(); });
                SensorMgrForm list = AppUi.WaitFor<SensorMgrForm>();
                AppUi.Tap(OkButton(list));
                SensorsRTDCopySelectForm copy = AppUi.WaitFor<SensorsRTDCopySelectForm>();
                var names = (ucPageGrid<string>)AppUi.Field(copy, "pageList");
                copy.BeginInvoke(new MethodInvoker(() => names.OnItemClicked("Probe 7")));
                SensorsRTDInfoForm info = AppUi.WaitFor<SensorsRTDInfoForm>();
                Enter(info, "liName", "Probe 8");
                Enter(info, "liSN", "SN-8");
                AppUi.Tap(OkButton(info));
                WaitUntil(() => Listed(list).Contains("Probe 8"), "the new RTD is not listed");
                RTDSensor stored = Stored().OfType<RTDSensor>().Single(s => s.Name == "Probe 8");
                Assert.Equal(100.2, stored.R0);
                Assert.Equal(RTD.Pt100_385.OfficalName, stored.BaseSensorName);
                AppUi.Close(list);
                Assert.True(ui.Join(10000));
            });
        }

        /// <summary>
        /// A new RTD saved after its temperature range is entered keeps that range, and its
        /// resistance limits are those of the range.
        /// </summary>
        [Fact]
        public void ANewRtdKeepsTheTemperatureRangeEntered()
        {
            WithLibrary(() =>
            {
                TableUUTSensor.AddSensor(new RTDSensor(Guid.NewGuid(), "Probe 7", DateTime.Today, 365, "SN-7", "", 100, RTD.Pt100_385));
                Thread ui = AppUi.Open(() => { using (var f = new SensorMgrForm(SensorsCheck.RTDs, false)) f.ShowDialog(); });
                SensorMgrForm list = AppUi.WaitFor<SensorMgrForm>();
                AppUi.Tap(OkButton(list));
                SensorsRTDCopySelectForm copy = AppUi.WaitFor<SensorsRTDCopySelectForm>();
                var names = (ucPageGrid<string>)AppUi.Field(copy, "pageList");
                copy.BeginInvoke(new MethodInvoker(() => names.OnItemClicked("Probe 7")));
                SensorsRTDInfoForm info = AppUi.WaitFor<SensorsRTDInfoForm>();
                Enter(info, "liName", "Probe 8");
                Enter(info, "liSN", "SN-8");
                AppUi.Tap((Control)AppUi.Field(info, "liTRange"));
                NewNumericRangeBox range = AppUi.WaitFor<NewNumericRangeBox>();
                range.Invoke(new MethodInvoker(() => { range.Lower = 0; range.Upper = 200; range.DialogResult = DialogResult.OK; }));
                WaitUntil(() => range.IsDisposed || !range.Visible, "the range pad stayed open");
                AppUi.Tap(OkButton(info));
                WaitUntil(() => Listed(list).Contains("Probe 8"), "the new RTD is not listed");
                RTDSensor stored = Stored().OfType<RTDSensor>().Single(s => s.Name == "Probe 8");
                Assert.Equal(0, stored.TMin, 6);
                Assert.Equal(200, stored.TMax, 6);
                Assert.Equal(RTD.Pt100_385.ConvertToElectrical(200), stored.eMax, 3);
                AppUi.Close(list);
                Assert.True(ui.Join(10000));
            });
        }

        /// <summary>
        /// The restart case: an RTD with its own R0 and an SPRT of the library, each chosen for the
        /// RTD channels (the profile keeps its name), are the sensor of the channels built anew
        /// from the profile, whose readings are the sensor's, not Pt100(385)'s; once deleted from
        /// the library, the channel built anew falls back to Pt100(385).
        /// </summary>
        [Fact]
        public void ALibrarySensorChosenForTheRtdChannelsIsTheirSensorAfterARestart()
        {
            RTDConfig measure = TMChannelProfile.MRTDConfig, source = TMChannelProfile.SRTDConfig;
            string measureName = TMChannelProfile.MRTDName, sourceName = TMChannelProfile.SRTDName;
            WithLibrary(() =>
            {
                try
                {
                    var rtd = new RTDSensor(Guid.NewGuid(), "myrtd", DateTime.Today, 365, "SN-1", "", 105, RTD.Pt100_385);
                    var sprt = new SPRTSensor(Guid.NewGuid(), "Standard", 1281, 1001, 0, 420, DateTime.Today, 365, "S1", "",
                        25.5, 0, 0, 0, 0, 0, 0, 0, 0, 0);
                    foreach (TemperatureSensorInfo info in new TemperatureSensorInfo[] { rtd, sprt })
                    {
                        TableUUTSensor.AddSensor(info);
                        TemperatureSensor chosen = SensorInfosMgr.GetSensor(info);
                        TMChannelProfile.MRTDConfig = new RTDConfig(chosen, measure.TUnit, measure.Wire, measure.DecimalsForSensor);
                        TMChannelProfile.SRTDConfig = new RTDConfig(chosen, source.TUnit, source.Wire, source.DecimalsForSensor, source.AutoRTD);

                        RTD_MChannel measuring = new RTD_MChannel();
                        Assert.Equal(info.Name, measuring.Sensor.Name);
                        measuring.SetProcessValues(109.73, 109.73);
                        Assert.Equal(chosen.ConvertToTemperature(109.73), measuring.PV.Value, 6);
                        Assert.True(Math.Abs(measuring.PV.Value - RTD.Pt100_385.ConvertToTemperature(109.73)) > 1);

                        RTD_SChannel sourcing = new RTD_SChannel();
                        Assert.Equal(info.Name, sourcing.Sensor.Name);
                        sourcing.SetProcessValues(109.73);
                        Assert.Equal(chosen.ConvertToTemperature(109.73), sourcing.PV.Value, 6);
                    }
                    Assert.True(TableUUTSensor.DeleteSensor(sprt.Id));
                    Assert.Same(RTD.Pt100_385, new RTD_MChannel().Sensor);
                    Assert.Same(RTD.Pt100_385, new RTD_SChannel().Sensor);
                }
                finally
                {
                    TMChannelProfile.MRTDName = measureName;
                    TMChannelProfile.SRTDName = sourceName;
                }
            });
        }
    }
}

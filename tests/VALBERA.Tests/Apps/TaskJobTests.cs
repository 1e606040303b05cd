using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.App.Task.RunningSettings;
using VALBERA.App.Task.TestForm;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Helper;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Instruments.Valve;
using VALBERA.Documenting.Search;
using VALBERA.Module.BaseChannels;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM.Hart;
using VALBERA.Module.Functions;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Apps
{
    /// <summary>
    /// The Task app's jobs through its own classes: a task created and saved, run point by point
    /// in the app's test form with the readings an operator enters, its verdict computed from the
    /// readings and its result saved; the search by date range; and the rules the results rest on.
    /// </summary>
    [Collection("UI")]
    public class TaskJobTests
    {
        private static TError Accuracy(TRange range, double percent)
        {
            return new TError(new SegmentError(ErrorType.Span, new SegmentInfo(range.LRV, range.URV, range.Unit),
                new SpanErrorTolerance(new TValue(percent, 3))));
        }

        private static List<TPoint> EvenPoints(TRange range, int count)
        {
            List<TPoint> points = new List<TPoint>();
            for (int i = 0; i < count; i++)
                points.Add(new TPoint(range.LRV + i * range.Span / (count - 1), range.Decimals));
            return points;
        }

        private static void WaitUntil(Func<bool> condition, string what)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                    throw new TimeoutException(what);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs a task in the app's test form as an operator does: Run, then each point's reading
        /// of the instrument entered and taken with Next, then Save in the save form. Returns the
        /// verdict the test form showed.
        /// </summary>
        private static bool RunAndSave(TTask task, IndicationChannel input, IndicationChannel output, double[] readings)
        {
            DialGaugeRunInfoSettings settings = DialGaugeRunInfoSettings.DialGaugeRunInfo;
            TRunningPointList points = new TRunningPointList(EvenPoints(task.Instrument.InputRange, readings.Length), settings.Stroke,
                settings.Repeat, 0, 1, 0, (TValue)double.NegativeInfinity, (TValue)double.PositiveInfinity);
            TRunningInfo runInfo = new TRunningInfo(null, task, points, input, output);

            TypicalTestForm form = null;
            DialogResult result = DialogResult.None;
            Thread ui = AppUi.Open(() =>
            {
                form = new TypicalTestForm(runInfo);
                result = form.ShowDialog();
            });
            AppUi.WaitFor<TypicalTestForm>();
            AppUi.Tap((Control)AppUi.Field(form, "btnF3"));
            WaitUntil(() => runInfo.RunningState == RunningState.AutoRunning, "the test did not start");
            for (int i = 0; i < readings.Length; i++)
            {
                int taken = i;
                form.Invoke(new MethodInvoker(() => output.SetProcessValues(readings[taken])));
                AppUi.Tap((Control)AppUi.Field(form, "btnF4"));
                WaitUntil(() => runInfo.ProcessRunningResultPointList[points[0][taken]] != null, "reading " + taken + " was not taken");
            }
            WaitUntil(() => runInfo.RunningState == RunningState.Finished, "the test did not finish");
            bool passed = (bool)AppUi.Field(form, "_inspection");

            // Each point's row keeps the output read there, not the next point's nominal output.
            string[] shown = new string[readings.Length];
            form.Invoke(new MethodInvoker(() =>
            {
                ucTable table = (ucTable)AppUi.Field(form, "normalDataTable");
                for (int i = 0; i < readings.Length; i++)
                    shown[i] = table[((TableRow)points[0][i].BindingObject).Number, 2].Text;
            }));
            Assert.Equal(readings, shown.Select(double.Parse).ToArray());

            AppUi.Tap((Control)AppUi.Field(form, "btnF4"));
            SaveInfoForm save = AppUi.WaitFor<SaveInfoForm>();
            AppUi.Tap(((VALBERA.UI.Components.ucTitleBar)AppUi.Field(save, "titleBar")).RightButton);
            Assert.True(ui.Join(20000));
            Assert.Equal(DialogResult.OK, result);
            return passed;
        }

        private static void WithTaskData(Action body)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            TSQLiteHelper.DataBasePath = file;
            try
            {
                body();
            }
            finally
            {
                TSQLiteHelper.Close();
                File.Delete(file);
            }
        }

        [Fact]
        public void APressureGaugeTaskRunWithReadingsWithinItsAccuracyPassesAndItsResultIsSaved()
        {
            WithTaskData(() =>
            {
                TRange range = new TRange("", 5, 4, 0, 10, PressureUnit.kPa);
                PressureDialGauge gauge = new PressureDialGauge("PG-1", "G1", "", "", "", "", "", CreationFlag.Created, range,
                    Accuracy(range, 0.1), null, TGroup.RootGroup.ID, 0, new TaskFuzzySearchKey("PG-1", "G1", "", "", "", ""),
                    PressureType.Gauge, 0.01);
                InstrumentTableManager.Add(gauge);
                TTask task = new TTask(InstrumentTableManager.Load(gauge.ID));

                // The reference is entered by hand (no pressure module): the set point is the input.
                bool passed = RunAndSave(task, new IndicationChannel("PG-1", range), new IndicationChannel("PG-1", range),
                    new[] { 0.002, 2.505, 5.004, 7.495, 10.003 });

                Assert.True(passed);
                var header = ResultTableManager.LoadResultsByTaskID(gauge.ID).Single();
                TResultInfo saved = ResultTableManager.Load(header.ID);
                Assert.True(saved.IsPassed);
                Assert.Equal(5, saved.ResultData.ProcessPointList[0].Count);
                Assert.Equal(1, InstrumentTableManager.Load(gauge.ID).ResultCount);
            });
        }

        [Fact]
        public void ATransmitterTaskWhoseOutputIsOffByMoreThanItsAccuracyFails()
        {
            WithTaskData(() =>
            {
                TRange input = new TRange("", 5, 4, 0, 10, PressureUnit.kPa);
                TRange output = new TRange("", 5, 4, 4, 20, ElectricUnit.mA);
                PressureTransmitter pt = new PressureTransmitter("PT-1", "T1", "", "", "", "", "", CreationFlag.Created, input, output,
                    new TStandardXferFunction(XferFunType.Linear, input, output), new TError(ErrorCalType.OutSelfCal,
                        new SegmentError(ErrorType.Span, new SegmentInfo(input.LRV, input.URV, input.Unit), new SpanErrorTolerance(new TValue(0.1, 3)))),
                    null, TGroup.RootGroup.ID, 0, null, PressureType.Gauge, TransmitterType.Analog, HARTProcessType.PV);
                InstrumentTableManager.Add(pt);
                TTask task = new TTask(InstrumentTableManager.Load(pt.ID));

                // 12.05 mA at mid range is 0.05 / 16 = 0.31 % of the span off, over the 0.1 %.
                bool passed = RunAndSave(task, new IndicationChannel("PT-1", input), new IndicationChannel("PT-1", output),
                    new[] { 4.001, 8.0, 12.05, 16.002, 19.999 });

                Assert.False(passed);
                TResultInfo saved = ResultTableManager.Load(ResultTableManager.LoadResultsByTaskID(pt.ID).Single().ID);
                Assert.False(saved.IsPassed);
                TResultProcessPoint mid = saved.ResultData.ProcessPointList[0][2];
                ErrorResult error = mid.GetErrorResult(pt);
                Assert.True(error.IsOver);
                Assert.Equal(0.3125, error.RealError.Value, 6);
                Assert.False(saved.ResultData.ProcessPointList[0][1].GetErrorResult(pt).IsOver);
            });
        }

        [Fact]
        public void TheTaskSearchFindsTasksCreatedWithinTheChosenRange()
        {
            WithTaskData(() =>
            {
                TRange range = new TRange("", 5, 4, 0, 10, PressureUnit.kPa);
                PressureDialGauge recent = new PressureDialGauge("Recent", "R1", "", "", "", "", "", CreationFlag.Created, range,
                    Accuracy(range, 0.1), null, TGroup.RootGroup.ID, 0, new TaskFuzzySearchKey("Recent", "R1", "", "", "", ""), PressureType.Gauge, 0.01);
                PressureDialGauge older = new PressureDialGauge("Older", "O1", "", "", "", "", "", CreationFlag.Created, range,
                    Accuracy(range, 0.1), null, TGroup.RootGroup.ID, 0, new TaskFuzzySearchKey("Older", "O1", "", "", "", ""), PressureType.Gauge, 0.01);
                older.CreateTime = DateTime.Now.AddHours(-2);
                recent.CreateTime = DateTime.Now.AddMinutes(-5);
                InstrumentTableManager.Add(recent);
                InstrumentTableManager.Add(older);

                Func<DateTimeInternal, string[]> found = created => InstrumentTableManager.Search(new SearchCondition(new string[0], false,
                    InstrumentCategory.All, false, false, created, DateTimeInternal._All), 0, 10).Select(t => t.ItemName).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "Recent" }, found(DateTimeInternal._15Mins));
                Assert.Equal(new[] { "Recent" }, found(DateTimeInternal._1Hr));
                Assert.Equal(new[] { "Older", "Recent" }, found(DateTimeInternal._1Day));
                Assert.Equal(new[] { "Older", "Recent" }, found(DateTimeInternal._All));
            });
        }

        [Fact]
        public void TheSearchFormsTimeListReachesBackFifteenMinutesAnHourADayAWeekAMonthThreeMonthsOrAllTime()
        {
            DateTimeInternal[] options = (DateTimeInternal[])typeof(VALBERA.App.Task.Search.SearchSettingsForm)
                .GetField("TimeOptions", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            DateTime now = new DateTime(2024, 3, 31, 12, 0, 0);
            DateTime?[] starts = options.Select(o => SearchCondition.GetStartTime(o, now)).ToArray();
            Assert.Equal(new DateTime?[] { now.AddMinutes(-15), now.AddHours(-1), now.AddDays(-1), now.AddDays(-7), now.AddMonths(-1),
                now.AddMonths(-3), null }, starts);
            // The ranges' stored numbers stay as they were.
            Assert.Equal(0, (int)DateTimeInternal._1Day);
            Assert.Equal(6, (int)DateTimeInternal._All);
        }

        /// <summary>
        /// Taps a creation form's row and takes its number box with the number typed over the one
        /// it opened with.
        /// </summary>
        private static void EnterNumber(Form form, string row, Func<double, double> typed)
        {
            AppUi.Tap((Control)AppUi.Field(form, row));
            VALBERA.UI.Components.NewNumericBox box = AppUi.WaitFor<VALBERA.UI.Components.NewNumericBox>();
            box.Invoke(new MethodInvoker(() => { box.Value = typed(box.Value); box.DialogResult = DialogResult.OK; }));
            for (int i = 0; i < 100 && !box.IsDisposed && box.Visible; i++) Thread.Sleep(100);
        }

        [Fact]
        public void AFlowIntegratorSavedWithZeroTotalFlowAndKParamKeepsADefinedRange()
        {
            WithTaskData(() =>
            {
                VALBERA.App.Task.Creation.FlowIntegratorForm form = null;
                Thread ui = AppUi.Open(() =>
                {
                    form = new VALBERA.App.Task.Creation.FlowIntegratorForm("Task_FlowIntegrator",
                        VALBERA.App.Task.Creation.CreationMode.NEW, null, TGroup.RootGroup.ID);
                    form.ShowDialog();
                });
                AppUi.WaitFor<VALBERA.App.Task.Creation.FlowIntegratorForm>();
                EnterNumber(form, "lbTotalFlow", shown => 0);
                EnterNumber(form, "lbKParam", shown => 0);
                form.Invoke(new MethodInvoker(() => ((ucListItem)AppUi.Field(form, "lbSN")).TailText = "F1"));
                AppUi.Tap((Control)AppUi.Field(form, "btnSave"));
                Assert.True(ui.Join(20000));

                // The error segment spans the input range; 0 / 0 pulses must not make it NaN.
                Instrument saved = InstrumentTableManager.Load(form.RefTask.Instrument.ID);
                Assert.Equal(99999, saved.TError.Errors[0].SegmentInfo.Upper.Value);
                // The loaded integrator works its input range out again from the same values.
                Assert.Equal(99999, ((FlowIntegrator)saved).InputRange.URV);
            });
        }

        [Fact]
        public void ATemperatureSwitchsFixedCjcValueTakenUnchangedInAFahrenheitRangeStaysTheSame()
        {
            TRange range = new TRange("", 5, 1, 32, 212, TemperatureUnit.F);
            TemperatureSwitch ts = new TemperatureSwitch("TS-1", "S1", "", "", "", "", "", CreationFlag.Created, range, Accuracy(range, 0.5),
                null, TGroup.RootGroup.ID, 0, null, true, "K", "", false, VALBERA.Module.ChannelConfigs.CJCType.Fixed, "", "", 25f,
                Wires.Two, new TValue(100, 1), SwitchSetActionType.Closed, SwitchCategory.NPN, 0, 1, 0u);
            VALBERA.App.Task.Creation.TemperatureSwitchForm form = null;
            Thread ui = AppUi.Open(() =>
            {
                form = new VALBERA.App.Task.Creation.TemperatureSwitchForm("TemperatureSwitch",
                    VALBERA.App.Task.Creation.CreationMode.EDIT, new TTask(ts), TGroup.RootGroup.ID);
                form.ShowDialog();
            });
            AppUi.WaitFor<VALBERA.App.Task.Creation.TemperatureSwitchForm>();

            // 25 °C opens as 77 °F, and OK on what the box shows keeps 25 °C.
            EnterNumber(form, "liCjcValue", shown => shown);
            Assert.Equal(25, (float)AppUi.Field(form, "_CjcFixed"), 3);
            AppUi.Close(form);
            Assert.True(ui.Join(20000));
        }

        [Fact]
        public void TheSearchSettingsOpenAgainOnTheTemperatureCategoryTheyKept()
        {
            var stored = VALBERA.App.Task.Search.TaskSearchSettings.SearchSettings;
            stored.Load();
            bool enabled = stored.IsCategoryEnable;
            InstrumentCategory category = stored.Category;
            try
            {
                stored.IsCategoryEnable = true;
                stored.Category = InstrumentCategory.TemperatureTransmitter;
                stored.Save();
                using (var form = new VALBERA.App.Task.Search.SearchSettingsForm())
                {
                    Assert.True((bool)AppUi.Field(form, "_isCategoryEnable"));
                    Assert.Equal(VALBERA.Resources.StringsManager.GetString("TemperatureTransmitter"), ((ucListItem)AppUi.Field(form, "lbTaskCategoryItem")).TailText);
                }
            }
            finally
            {
                stored.IsCategoryEnable = enabled;
                stored.Category = category;
                stored.Save();
            }
        }

        [Fact]
        public void ClearingTheErrorGraphForANewRunBringsItsScaleBackToTheDefault()
        {
            using (var graph = new VALBERA.App.Task.TestForm.Components.ucErrorGraph())
            {
                graph.AddErrorGraphPoint(0.37, 50, true, ProcessDirection.UP);
                Assert.Equal(0.37, graph.ErrorLimit, 6);
                graph.ClearErrorGraphPoints();
                Assert.Equal(0.01, graph.ErrorLimit, 6);
            }
        }

        [Fact]
        public void InTheSearchResultsDeleteModeATapUnselectsATaskThatSelectAllPicked()
        {
            WithTaskData(() =>
            {
                TRange range = new TRange("", 5, 4, 0, 10, PressureUnit.kPa);
                foreach (string name in new[] { "Kept", "Gone" })
                    InstrumentTableManager.Add(new PressureDialGauge(name, name, "", "", "", "", "", CreationFlag.Created, range, Accuracy(range, 0.1),
                        null, TGroup.RootGroup.ID, 0, new TaskFuzzySearchKey(name, name, "", "", "", ""), PressureType.Gauge, 0.01));
                var stored = VALBERA.App.Task.Search.TaskSearchSettings.SearchSettings;
                stored.Load();
                var saved = new { stored.SearchKey, stored.IsCategoryEnable, stored.IsExtcuteEnable, stored.CreationDateTime, stored.UpdateTime };
                try
                {
                    stored.SearchKey = "";
                    stored.IsCategoryEnable = stored.IsExtcuteEnable = false;
                    stored.CreationDateTime = stored.UpdateTime = DateTimeInternal._All;
                    stored.Save();
                    VALBERA.App.Task.Search.SearchResultForm form = null;
                    Thread ui = AppUi.Open(() => { form = new VALBERA.App.Task.Search.SearchResultForm(); form.ShowDialog(); });
                    AppUi.WaitFor<VALBERA.App.Task.Search.SearchResultForm>();
                    AppUi.Tap((Control)AppUi.Field(form, "btnDeleteMgr"));
                    AppUi.Tap((Control)AppUi.Field(form, "btnSelectAll"));
                    AppUi.TapItem((ucPageGrid<IDocumentItem>)AppUi.Field(form, "_pnlList"), 0);
                    form.Invoke(new MethodInvoker(() => { }));
                    Assert.Single((List<IDocumentItem>)AppUi.Field(form, "_selectedInfos"));
                    AppUi.Close(form);
                    Assert.True(ui.Join(20000));
                }
                finally
                {
                    stored.SearchKey = saved.SearchKey;
                    stored.IsCategoryEnable = saved.IsCategoryEnable;
                    stored.IsExtcuteEnable = saved.IsExtcuteEnable;
                    stored.CreationDateTime = saved.CreationDateTime;
                    stored.UpdateTime = saved.UpdateTime;
                    stored.Save();
                }
            });
        }

        /// <summary>
        /// HART > Search on a form, confirmed in the polling form, with no device on the loop: the
        /// search ends with the service's report that it found none (as its search gives it), and
        /// the form's search comes back; false when it is still waiting after 10 s.
        /// </summary>
        private static bool HartSearchWithNoDeviceEnds(Form form)
        {
            ManualResetEvent ended = new ManualResetEvent(false);
            form.BeginInvoke(new MethodInvoker(() =>
            {
                form.GetType().GetMethod("HARTSearchClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
                ended.Set();
            }));
            VALBERA.UI.HART.PollingForm polling = AppUi.WaitFor<VALBERA.UI.HART.PollingForm>();
            AppUi.Tap(((VALBERA.UI.Components.ucTitleBar)AppUi.Field(polling, "titleBar")).RightButton);
            WaitUntil(() => polling.IsDisposed, "the polling form did not close");
            typeof(HartService).GetMethod("RaiseConnected", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(HartService.Entity, new object[] { null, false });
            return ended.WaitOne(10000);
        }

        [Fact]
        public void AHartSearchThatFindsNoDeviceEndsTheWaitForIt()
        {
            TRange input = new TRange("", 5, 2, 0, 100, GeneralUnit.Percent);
            TRange output = new TRange("", 5, 4, 4, 20, ElectricUnit.mA);
            ValveOpening valve = new ValveOpening("VO-1", "V1", "", "", "", "", "", CreationFlag.Created, input, output,
                new TStandardXferFunction(XferFunType.Linear, input, output), Accuracy(input, 0.5), null, TGroup.RootGroup.ID, 0, null,
                TransmitterType.HART, HARTProcessType.PV);
            var opens = new List<Func<Form>>
            {
                () => new VALBERA.App.Task.Creation.TemperatureTransmitterForm("TemperatureTransmitter", VALBERA.App.Task.Creation.CreationMode.NEW, null, TGroup.RootGroup.ID),
                () => new VALBERA.App.Task.Creation.TemperatureTransmitterWithSensorForm("TemperatureTransmitterWithSensor", VALBERA.App.Task.Creation.CreationMode.NEW, null, TGroup.RootGroup.ID),
                () => new VALBERA.App.Task.Creation.TransmitterForm("PressureTransmitter", VALBERA.App.Task.Creation.CreationMode.NEW, null, TGroup.RootGroup.ID),
                () => new VALBERA.App.Task.RunningInfoForm.ValveOpeningRunInfoForm(new TTask(valve)),
            };
            foreach (Func<Form> open in opens)
            {
                Form form = null;
                Thread ui = AppUi.Open(() => { form = open(); form.ShowDialog(); });
                WaitUntil(() => form != null && form.IsHandleCreated && form.Visible, "the form did not open");
                Assert.True(HartSearchWithNoDeviceEnds(form), form.GetType().Name);
                AppUi.Close(form);
                Assert.True(ui.Join(20000));
            }
        }

        [Fact]
        public void ASwitchChannelShowsTheStateItsContactReports()
        {
            using (var panel = new VALBERA.App.Task.TestForm.Components.ucTestChannel())
            {
                var changed = typeof(VALBERA.App.Task.TestForm.Components.ucTestChannel).GetMethod("TestCH_OnSwitchStatusChanged",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                var shown = (ucLabel)AppUi.Field(panel, "lblSwitchStatus");
                changed.Invoke(panel, new object[] { null, SwitchStatus.Closed, new VALBERA.Module.Base.SwitchAction() });
                Assert.Same(VALBERA.Resources.ImagesManager.MainScreen.SwitchClosed_Middle, shown.Image);
                changed.Invoke(panel, new object[] { null, SwitchStatus.Open, new VALBERA.Module.Base.SwitchAction() });
                Assert.Same(VALBERA.Resources.ImagesManager.MainScreen.SwitchOpen_Middle, shown.Image);
            }
        }

        [Fact]
        public void AHartTransmitterEditedOnAUnitWithHartButNoFieldbusStaysHart()
        {
            var host = new global::SelreFen.IO.Profile.iProfile(VALBERA.Core.FilePath.Profiles + @"\VALBERA.Host");
            string fieldbus = host.GetValue("Features", "FieldbusEnable");
            host.SetValue("Features", "FieldbusEnable", false);
            try
            {
                TRange input = new TRange("", 5, 2, 0, 100, TemperatureUnit.C);
                TRange output = new TRange("", 5, 4, 4, 20, ElectricUnit.mA);
                TStandardXferFunction xfer = new TStandardXferFunction(XferFunType.Linear, input, output);
                TRange pressure = new TRange("", 5, 4, 0, 10, PressureUnit.kPa);
                var opens = new List<Func<Form>>
                {
                    () => new VALBERA.App.Task.Creation.TemperatureTransmitterForm("TemperatureTransmitter", VALBERA.App.Task.Creation.CreationMode.EDIT,
                        new TTask(new TemperatureTransmitter("TT-1", "T1", "", "", "", "", "", CreationFlag.Created, input, output, xfer, Accuracy(input, 0.5), null,
                            TGroup.RootGroup.ID, 0, null, true, "K", "", false, VALBERA.Module.ChannelConfigs.CJCType.Fixed, "", "", 25f, Wires.Two,
                            TransmitterType.HART, HARTProcessType.PV)), TGroup.RootGroup.ID),
                    () => new VALBERA.App.Task.Creation.TemperatureTransmitterWithSensorForm("TemperatureTransmitterWithSensor", VALBERA.App.Task.Creation.CreationMode.EDIT,
                        new TTask(new TemperatureTransmitterWithSensor("TT-2", "T2", "", "", "", "", "", CreationFlag.Created, input, output, xfer, Accuracy(input, 0.5), null,
                            TGroup.RootGroup.ID, 0, null, true, "K", "", false, VALBERA.Module.ChannelConfigs.CJCType.Fixed, "", "", 25f, Wires.Two,
                            TransmitterType.HART, HARTProcessType.PV)), TGroup.RootGroup.ID),
                    () => new VALBERA.App.Task.Creation.TransmitterForm("PressureTransmitter", VALBERA.App.Task.Creation.CreationMode.EDIT,
                        new TTask(new PressureTransmitter("PT-1", "T1", "", "", "", "", "", CreationFlag.Created, pressure, output,
                            new TStandardXferFunction(XferFunType.Linear, pressure, output), Accuracy(pressure, 0.5), null, TGroup.RootGroup.ID, 0, null, PressureType.Gauge, TransmitterType.HART, HARTProcessType.PV)), TGroup.RootGroup.ID),
                };
                foreach (Func<Form> open in opens)
                {
                    Form form = null;
                    Thread ui = AppUi.Open(() => { form = open(); form.ShowDialog(); });
                    WaitUntil(() => form != null && form.IsHandleCreated && form.Visible, "the form did not open");
                    // The type it saves back is the HART the unit can still use.
                    Assert.Equal(TransmitterType.HART, (TransmitterType)AppUi.Field(form, "transmitterType"));
                    AppUi.Close(form);
                    Assert.True(ui.Join(20000));
                }
            }
            finally
            {
                if (string.IsNullOrEmpty(fieldbus)) host.DeleteKey("Features", "FieldbusEnable");
                else host.SetValue("Features", "FieldbusEnable", fieldbus);
            }
        }

        [Fact]
        public void AnErrorDividedInPercentOfTheRangeTakesTheToleranceOfTheSegmentItsInputFallsIn()
        {
            TRange input = new TRange("", 5, 3, 0, 200, PressureUnit.kPa);
            TError error = new TError(ErrorDivideType.Percent, ErrorCalType.Output, new List<SegmentError>
            {
                new SegmentError(ErrorType.Span, new SegmentInfo(0, 50, PressureUnit.kPa), new SpanErrorTolerance(new TValue(0.5, 2))),
                new SegmentError(ErrorType.Span, new SegmentInfo(50, 100, PressureUnit.kPa), new SpanErrorTolerance(new TValue(0.2, 2))),
            });
            PressureDialGauge gauge = new PressureDialGauge("", "", "", "", "", "", "", CreationFlag.Created, input, error, null,
                Guid.Empty, 0, null, PressureType.Gauge, 0.1);

            // 60 kPa is 30 % of the range: the first segment, 0.5 % of the span (1 kPa).
            Assert.Equal(0.5, ((SpanErrorTolerance)error.GetSegmentError(60, input).Tolerace).Accuracy.Value, 6);
            Assert.Equal(0.2, ((SpanErrorTolerance)error.GetSegmentError(160, input).Tolerace).Accuracy.Value, 6);
            Func<double, double, bool> over = (set, reading) => new TResultProcessPoint(0, new TValue(set, 3), ProcessDirection.UP,
                new List<TValue> { new TValue(set, 3) }, new List<TValue> { new TValue(reading, 3) }, null).GetErrorResult(gauge).IsOver;
            Assert.False(over(60, 60.8));
            Assert.True(over(160, 160.8));
            Assert.False(over(160, 160.3));
        }
    }
}

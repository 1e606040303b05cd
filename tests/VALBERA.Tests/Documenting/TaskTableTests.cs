using System;
using System.Collections.Generic;
using System.IO;
using SelreFen.Application.Core;
using VALBERA.Documenting;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.DataAccess;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Helper;
using VALBERA.Documenting.Instruments;
using VALBERA.Documenting.Search;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using Xunit;

namespace VALBERA.Tests.Documenting
{
    public class TaskTableTests
    {
        [Fact]
        public void ATaskSavedInAGroupIsReadBackFoundAndMoved()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            TSQLiteHelper.DataBasePath = file;
            try
            {
                TGroup plant = new TGroup("Plant A", 1, TGroup.RootGroup.ID);
                TGroup spare = new TGroup("Spares", 1, TGroup.RootGroup.ID);
                GroupTableManager.Add(plant);
                GroupTableManager.Add(spare);

                TRange input = new TRange("", 5, 2, 4, 20, ElectricUnit.mA);
                TRange output = new TRange("", 5, 1, 0, 100, PressureUnit.kPa);
                TError error = new TError(new SegmentError(ErrorType.ABSOLUTE, new SegmentInfo(input.LRV, input.URV, input.Unit),
                    new SpanErrorTolerance(new TValue(0.25, 2))));
                TTestInfo testInfo = new TTestInfo(false, new TProcessTestSettings(2, Stroke.NUpNDown, 3, 5, 1,
                    new List<TPoint> { new TPoint(4, 2), new TPoint(12, 2), new TPoint(20, 2) }));
                SignalIsolator isolator = new SignalIsolator("PT-101 isolator", "PT-101", "", "Acme", "Utilities", "Boiler room", "SI-2",
                    CreationFlag.Local, input, output, new TStandardXferFunction(XferFunType.Linear, input, output), error, testInfo,
                    plant.ID, 0, new TaskFuzzySearchKey("PT-101 isolator", "PT-101", "Utilities", "Boiler room", "", "Acme"));
                InstrumentTableManager.Add(isolator);

                Assert.Equal(1, GroupTableManager.Load(plant.ID).ChildTaskCount);
                TTask task = new TTask(InstrumentTableManager.Load(isolator.ID));
                SignalIsolator read = Assert.IsType<SignalIsolator>(task.Instrument);
                Assert.Equal("PT-101", task.SN);
                Assert.Equal(20, read.InputRange.URV);
                Assert.Equal(PressureUnit.kPa, read.OutputRange.Unit);
                Assert.Equal(50, read.XferFunction.GetNominalOutput(12), 6);
                double lower, upper;
                read.TError.Errors[0].Tolerace.GetAbsoluteTolerance(read.InputRange.Span, 12, out lower, out upper);
                Assert.Equal(0.04, upper, 6);
                Assert.Equal(3, read.TestInfo.ProcessSetting.TestPointList.Count);

                SearchCondition boiler = new SearchCondition(new[] { "boiler", "acme" }, false, InstrumentCategory.Unkown, false, false,
                    DateTimeInternal.aDay, DateTimeInternal.allTime);
                Assert.Equal(1, InstrumentTableManager.GetSearchCount(boiler));
                SearchCondition tested = new SearchCondition(new[] { "boiler" }, true, InstrumentCategory.SignalIsolator, true, true,
                    DateTimeInternal.allTime, DateTimeInternal.allTime);
                Assert.Empty(InstrumentTableManager.Search(tested, 0, 10));

                TRange tRange = new TRange("", 5, 1, 0, 150, TemperatureUnit.C);
                TemperatureSwitchWithSensor tswitch = new TemperatureSwitchWithSensor("TS-7", "TS-7", "", "", "", "", "", CreationFlag.Local,
                    tRange, error, null, plant.ID, 0, null, true, "K", "K-01", false, CJCType.Fixed, "", "", 21.5f, Wires.Two,
                    new TValue(80, 1), SwitchSetActionType.Closed, SwitchCategory.NPN, 2, 5, 100u);
                InstrumentTableManager.Add(tswitch);
                TemperatureSwitchWithSensor readSwitch = Assert.IsType<TemperatureSwitchWithSensor>(InstrumentTableManager.Load(tswitch.ID));
                Assert.Equal(80, readSwitch.SetPoint.Value);
                Assert.Equal(21.5f, readSwitch.CjcFixedValue);
                Assert.Equal(SwitchCategory.NPN, readSwitch.SwitchCategory);
                InstrumentTableManager.Delete(tswitch.ID);

                TResultProcessPointList points = new TResultProcessPointList();
                points.AddPoint(new TResultProcessPoint(0, new TValue(12, 2), ProcessDirection.UP, new List<TValue> { new TValue(12, 3) },
                    new List<TValue> { new TValue(50.1, 2), new TValue(50.2, 2) }, null));
                TResultInfo result = new TResultInfo(isolator.ID, ResultType.AsFound, true, "Lee", 23, TemperatureUnit.C, 40, testInfo,
                    null, null, new TResultData(points, null), "");
                ResultTableManager.Add(result);
                Assert.Equal(1, InstrumentTableManager.Load(isolator.ID).ResultCount);
                Assert.Equal(1, InstrumentTableManager.GetSearchCount(new SearchCondition(new[] { "lee" }, false, InstrumentCategory.Unkown,
                    true, true, DateTimeInternal.allTime, DateTimeInternal.allTime)));
                Assert.Equal("Lee", ResultTableManager.LoadResultsByTaskID(isolator.ID)[0].Operator);
                TResultInfo readResult = ResultTableManager.Load(result.ID);
                Assert.Equal(2, readResult.ResultData.ProcessPointList[0][0].ReadingCount);
                Assert.Equal(50.15, readResult.ResultData.ProcessPointList[0][0].OutputValue.Value, 6);
                ResultTableManager.Delete(isolator.ID);
                Assert.Equal(0, ResultTableManager.GetResultCountByInstrument(isolator.ID));
                Assert.Equal(0, InstrumentTableManager.Load(isolator.ID).ResultCount);

                InstrumentTableManager.UpdateGroupID(isolator.ID, plant.ID, spare.ID);
                Assert.Empty(InstrumentTableManager.LoadTasks(plant.ID));
                Assert.Equal(isolator.ID, InstrumentTableManager.LoadTasks(spare.ID)[0].ID);
                Assert.Equal(0, GroupTableManager.Load(plant.ID).ChildTaskCount);

                GroupTableManager.Delete(spare.ID);
                Assert.Null(InstrumentTableManager.Load(isolator.ID));
            }
            finally
            {
                TSQLiteHelper.Close();
                File.Delete(file);
            }
        }
    }
}

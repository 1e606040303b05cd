using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SelreFen.Application.ExceptionV2;
using VALBERA.Core.Power;
using VALBERA.Diagnosis;
using VALBERA.Diagnosis.Log;
using VALBERA.Diagnosis.Type;
using VALBERA.Tests.Apps;
using VALBERA.UI.Diagnosis;
using Xunit;

namespace VALBERA.Tests.Diagnosis
{
    [Collection("UI")]
    public class DiagnosisManagerTests
    {
        [Fact]
        public void APeriodicItemRaisesItsFaultOnceAtItsIntervalAndClearsIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            bool faulty = true;
            int runs = 0;
            DiagnosisItem item = new DiagnosisItem(BoardType.MainBoard, 9001, 10000, delegate (DiagnosisItem i)
            {
                runs++;
                i.DiagResult = new SingleDiagnosisResult(faulty
                    ? new TException(9001, TExceptionOption.Diagnosis | TExceptionOption.Log, true, "3V3 out of range")
                    : new TException(9001));
                return !faulty;
            });
            List<IDiagnosisable> items = new List<IDiagnosisable>();
            DiagnosisManager.Register(items);
            items.Add(item);
            using (DiagnosisLogger logger = new DiagnosisLogger(dir, 2, 1 << 20, false))
            {
                DiagnosisManager.Logger = logger;
                try
                {
                    DiagnosisManager.RunDueItems(1000);
                    DiagnosisManager.RunDueItems(2000);
                    DiagnosisManager.RunDueItems(11000);
                    Assert.Equal(2, runs);
                    Assert.Contains(ExceptionManager.DiagnosableExceptions, e => e.ErrorCode == 9001);

                    faulty = false;
                    DiagnosisManager.RunDueItems(21000);
                    Assert.DoesNotContain(ExceptionManager.DiagnosableExceptions, e => e.ErrorCode == 9001);
                }
                finally
                {
                    DiagnosisManager.Logger = null;
                    items.Clear();
                }
            }
            string[] lines = File.ReadAllLines(Path.Combine(dir, "log.txt"));
            Assert.Single(lines);
            string[] fields = lines[0].Split('\u00A0');
            Assert.Equal("9001", fields[1]);
            Assert.Equal("3V3 out of range", fields[2]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TheLogViewDrawsAnEntryBesideABlankLine()
        {
            string path = RunningDiagnosisManager.LogDirectoryPath + "\\log.txt";
            Directory.CreateDirectory(RunningDiagnosisManager.LogDirectoryPath);
            string kept = File.Exists(path) ? File.ReadAllText(path) : null;
            File.WriteAllText(path, "12:00\u00A09001\u00A03V3 out of range\n\n12:01\u00A09002\u00A05V out of range\n");
            try
            {
                using (var form = new ViewLogForm())
                using (var bitmap = new Bitmap(480, 585))
                {
                    var grid = (Control)AppUi.Field(form, "_pnlList");
                    Assert.Null(Record.Exception(() => grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size))));
                }
            }
            finally
            {
                if (kept == null) File.Delete(path); else File.WriteAllText(path, kept);
            }
        }

        [Fact]
        public void ALowBatteryFaultClearsOnceTheChargeRecovers()
        {
            FieldInfo battery = typeof(PowerManager).GetField("_batteryInfo", BindingFlags.Static | BindingFlags.NonPublic);
            var items = (List<IDiagnosisable>)typeof(MainBoardMapping).GetField("_diagItems", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            IDiagnosisable item = items.Find(i => i.Code == 0x6e);
            try
            {
                battery.SetValue(null, new BatteryStatusInfo(false, true, 100, 3000, 3700, 0));
                for (int i = 0; i < 2; i++)
                    item.Execute();
                for (int i = 0; i < 3; i++)
                    Assert.Contains(((MultiDiagnosisResult)item.Execute()).Exceptions, e => e.ErrorCode == 0x70 && e.Active);

                battery.SetValue(null, new BatteryStatusInfo(false, true, 2000, 3000, 3900, 0));
                Assert.DoesNotContain(((MultiDiagnosisResult)item.Execute()).Exceptions, e => e.Active);
            }
            finally
            {
                battery.SetValue(null, null);
            }
        }

        [Fact]
        public void ASupplyOutOfRangeStaysRaisedWhileItLasts()
        {
            var items = (List<IDiagnosisable>)typeof(MainBoardMapping).GetField("_diagItems", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            IDiagnosisable item = items.Find(i => i.Code == 0x75);
            MainBoardMapping.LiveData = new MainBoardLiveData { Voltage_SystemSource = 1 };
            try
            {
                for (int i = 0; i < 2; i++)
                    item.Execute();
                for (int i = 0; i < 4; i++)
                    Assert.True(((SingleDiagnosisResult)item.Execute()).Exception.Active);
                MainBoardMapping.LiveData.Voltage_SystemSource = 5;
                Assert.False(((SingleDiagnosisResult)item.Execute()).Exception.Active);
            }
            finally
            {
                MainBoardMapping.LiveData = null;
                MainBoardMapping.CountSystemSource = 0;
            }
        }
    }
}

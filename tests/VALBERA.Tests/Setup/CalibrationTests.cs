using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.ElectricM;
using VALBERA.Tests.Apps;
using VALBERA.UI.Base;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.Setup;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.Setup
{
    /// <summary>
    /// A user's calibration of the EM module's voltage range, as the Setup screens run it, against
    /// the module simulator (run in a process started through run.sh, as SimulatedMeasureJob is):
    /// Run, Next at each point, OK to save; then the item opened again by the user and by a
    /// manufacturer. Prints one line per screen: who, the date label, the result table's points.
    /// </summary>
    public static class SimulatedCalibrationJob
    {
        public static void Run()
        {
            if (!ElectricityM.Entity.Initialize())
            {
                Console.WriteLine("offline");
                return;
            }
            ElectricityM.Entity.Start();
            ChannelManager.Entity.Mode = ManagerMode.ChannelCalibration;
            CalibrationItemInfo item = ElectricityM.GetCalItemInfo(FunctionType.EM_V);
            if (!ChannelManager.Entity.LoadChannel(item.FunType, null))
                throw new InvalidOperationException("the voltage range did not load");

            Thread screen = AppUi.Open(() => { using (var f = new ElectricCalibrationForm(CalibrationRole.User, ModuleType.ElectricM, item)) f.ShowDialog(); });
            ElectricCalibrationForm form = AppUi.WaitFor<ElectricCalibrationForm>();
            Control next = (Control)AppUi.Field(form, "btnright");
            for (int tap = 0; tap <= item.DefaultCalPoints.Length; tap++)
            {
                AppUi.Tap(next);
                Thread.Sleep(600);
            }
            PopupForm ask = AppUi.WaitFor<PopupForm>();
            AppUi.Tap(ask.Controls.OfType<ucLabel>().First(l => Equals(l.Tag, DialogResult.OK)));
            screen.Join(20000);

            Print("user", CalibrationRole.User, item);
            Print("manufacturer", CalibrationRole.Manufacturer, item);
            ElectricityM.Entity.Stop();
        }

        private static void Print(string who, CalibrationRole role, CalibrationItemInfo item)
        {
            Thread screen = AppUi.Open(() => { using (var f = new ElectricCalibrationForm(role, ModuleType.ElectricM, item)) f.ShowDialog(); });
            ElectricCalibrationForm form = AppUi.WaitFor<ElectricCalibrationForm>();
            string line = null;
            form.Invoke(new MethodInvoker(() =>
            {
                ucTable table = (ucTable)AppUi.Field(form, "tbResult");
                line = string.Format("{0} {1} {2}", who, ((Control)AppUi.Field(form, "lblTime")).Text,
                    string.Join(",", Enumerable.Range(0, table.RowCount).Select(r => table[r, 0].Text).ToArray()));
            }));
            Console.WriteLine(line);
            AppUi.Close(form);
            screen.Join(20000);
        }
    }

    [Collection("UI")]
    public class CalibrationTests
    {
        [Fact]
        public void AUserCalibrationIsKeptByTheModuleAndShownWithItsDateToTheUserOnly()
        {
            string printed = Simulated.Run(typeof(SimulatedCalibrationJob), "", 120000, "System.Windows.Forms");
            // The module hands the saved points back with today's date; data of the kind a
            // user writes is not a manufacturer's to see.
            string today = DateTime.Today.ToString(DateTimeEx.FinalDateFormat);
            Assert.Contains(string.Format("user {0} -30.000000,0.000000,30.000000", today), printed);
            Assert.Contains(string.Format("manufacturer {0} ----,----,----", DateTimeEx.FinalDateFormat), printed);
        }

        /// <summary>
        /// The telegram the calibration commands send and read: item, type, points, actual values
        /// and the date come back as written; a buffer cut short, or one whose date is no date,
        /// gives no data.
        /// </summary>
        [Fact]
        public void ACalibrationTelegramKeepsItsPointsAndDateAndAShortOrUndatedOneGivesNothing()
        {
            DateTime date = new DateTime(2024, 3, 15);
            CalibrationData data = new CalibrationData(3, (byte)CalibrationType.Calibration, 3,
                new double[] { -30, 0, 30 }, new double[] { -29.98, 0.01, 30.02 }, date);
            byte[] telegram = CalibrationData.ConvertToTelegram(data);
            Assert.Equal(3 + 12 + 12 + 4, telegram.Length);

            CalibrationData back = CalibrationData.ConvertToData(telegram);
            Assert.Equal(3, back.ItemID);
            Assert.Equal((byte)CalibrationType.Calibration, back.DataType);
            Assert.Equal(new float[] { -30, 0, 30 }, back.CalibrationPoints);
            Assert.Equal(new float[] { -29.98f, 0.01f, 30.02f }, back.ActualsPoints);
            Assert.Equal(date, back.CalibrationDate);

            Assert.Null(CalibrationData.ConvertToData(telegram.Take(telegram.Length - 2).ToArray()));
            Assert.Null(CalibrationData.ConvertToData(new byte[64]));
        }
    }
}

using System.Reflection;
using System.Threading;
using SelreFen.Application.Core;
using VALBERA.App.DifferentialPressureModule;
using VALBERA.Module.Base;
using VALBERA.Module.Common;
using VALBERA.Module.Pressure;
using VALBERA.Windows.Forms;
using Xunit;
using Config = VALBERA.Core.Settings.DifferentialPressureModuleConfig;

namespace VALBERA.Tests.Apps
{
    [Collection("UI")]
    public class DifferentialPressureAppTests
    {
        private static double RealDataKpa(DifferentialPressureModuleForm form, double a, double b)
        {
            MethodInfo m = typeof(DifferentialPressureModuleForm).GetMethod("GetRealDataKpa", BindingFlags.Instance | BindingFlags.NonPublic);
            return (double)form.Invoke(new System.Func<object>(() => m.Invoke(form, new object[]
            {
                new TVar(PressureUnit.kPa, 7, 3) { Value = a }, new TVar(PressureUnit.kPa, 7, 3) { Value = b }
            })));
        }

        /// <summary>
        /// The module's screen from its app: the reading is A minus B less the zero offset; turning
        /// the calculation to B minus A turns the reading and the offset over, and closing the
        /// screen after the change hands the module back to be initialized from the new settings.
        /// </summary>
        [Fact]
        public void TurningTheCalculationOverTurnsTheReadingAndReinitializesTheModule()
        {
            bool atob = Config.IsATOB;
            double offset = Config.ZeroOffset;
            DifferentialPressureModule diff = ExternalModules.Entity.ExtDiff;
            try
            {
                Config.IsATOB = true;
                Config.ZeroOffset = 0.5;
                diff.SetModuleStatus(ModuleStatus.Running);
                Thread ui = AppUi.Open(() => new DifferentialPressureModuleApp().Open());
                DifferentialPressureModuleForm form = AppUi.WaitFor<DifferentialPressureModuleForm>();
                Assert.Equal(9.5, RealDataKpa(form, 12.5, 2.5), 9);

                AppUi.Tap((ucBaseControl)AppUi.Field(form, "CalcTypeItem"));
                SpinWait.SpinUntil(() => !Config.IsATOB && Config.ZeroOffset < 0, 5000);
                Assert.False(Config.IsATOB);
                Assert.Equal(-0.5, Config.ZeroOffset, 9);
                Assert.Equal(-9.5, RealDataKpa(form, 12.5, 2.5), 9);

                AppUi.Close(form);
                Assert.True(ui.Join(10000));
                Assert.Equal(ModuleStatus.Init, diff.ModuleStatus);
                Assert.False(diff.OverRangeAlarmEnabled);
            }
            finally
            {
                Config.IsATOB = atob;
                Config.ZeroOffset = offset;
            }
        }
    }
}

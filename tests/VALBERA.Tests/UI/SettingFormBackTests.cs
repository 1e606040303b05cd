using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;
using VALBERA.Module.ChannelConfigs;
using VALBERA.Module.Common;
using VALBERA.Tests.Apps;
using VALBERA.UI.Base;
using VALBERA.UI.Components;
using VALBERA.UI.Setup.DataProtection;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class SettingFormBackTests
    {
        /// <summary>
        /// A channel's settings screen whose only way out is its back (the dispatcher applies
        /// what it gives on OK): the back keeps what was set.
        /// </summary>
        [Fact]
        public void TheBackOfAThermocoupleSetupKeepsTheUnitChosenThere()
        {
            var config = new TCConfig(TC.K, TemperatureUnit.C, 2, CJCType.Inner, 0, RTD.Pt100_385, Wires.Two);
            TCSettingForm form = null;
            DialogResult result = DialogResult.None;
            var ui = AppUi.Open(() =>
            {
                form = new TCSettingForm(config, true);
                result = form.ShowDialog();
            });
            AppUi.WaitFor<TCSettingForm>();
            AppUi.Tap((Control)AppUi.Field(form, "lbTemperatureUnitOptions"));
            AppUi.Tap(((ucTitleBar)AppUi.Field(form, "ucTitleBar")).LeftButton);
            Assert.True(ui.Join(20000));
            Assert.Equal(DialogResult.OK, result);
            Assert.Same(TemperatureUnit.F, form.Config.TUnit);
            form.Dispose();
        }

        /// <summary>
        /// The password change: each field takes what is typed on its keypad, and Done gives the
        /// new password to the data protection screen.
        /// </summary>
        [Fact]
        public void ThePasswordChangeGivesTheNewPasswordTypedInBothFields()
        {
            ModifyPasswordForm form = null;
            DialogResult result = DialogResult.None;
            var ui = AppUi.Open(() =>
            {
                form = new ModifyPasswordForm();
                result = form.ShowDialog();
            });
            AppUi.WaitFor<ModifyPasswordForm>();
            foreach (string field in new[] { "tvNewPasswore", "tbConfirmPassword" })
            {
                AppUi.Tap((Control)AppUi.Field(form, field));
                NewNumericBox box = AppUi.WaitFor<NewNumericBox>();
                box.Invoke(new MethodInvoker(() => { box.ValueText = "1234"; box.DialogResult = DialogResult.OK; }));
                for (int i = 0; i < 100 && !box.IsDisposed; i++) System.Threading.Thread.Sleep(100);
            }
            AppUi.Tap((Control)AppUi.Field(form, "btConfirm"));
            Assert.True(ui.Join(20000));
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("1234", form.NewPassword);
            form.Dispose();
        }
    }
}

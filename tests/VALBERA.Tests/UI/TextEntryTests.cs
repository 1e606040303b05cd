using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALBERA.Module.Common;
using VALBERA.Tests.Apps;
using VALBERA.UI.Base.ManualStep;
using VALBERA.UI.Components;
using VALBERA.UI.Components.PopupForms;
using VALBERA.UI.HART.Service;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.UI
{
    [Collection("UI")]
    public class TextEntryTests
    {
        /// <summary>Types keys into the open number box as its keypad hands them on, then takes it with OK.</summary>
        private static void TypeAndTake(params string[] keys)
        {
            NewNumericBox box = AppUi.WaitFor<NewNumericBox>();
            ucTextBox text = (ucTextBox)AppUi.Field(box, "textBox");
            box.Invoke(new MethodInvoker(() =>
            {
                foreach (string key in keys)
                    text.InputChar(key);
                box.DialogResult = DialogResult.OK;
            }));
            for (int i = 0; i < 100 && !box.IsDisposed && box.Visible; i++) Thread.Sleep(100);
            Assert.True(box.IsDisposed || !box.Visible);
        }

        /// <summary>
        /// The manual-step bar's custom step: its box opens with the step in use (25), Back
        /// deletes from its end and the digits typed follow what is left.
        /// </summary>
        [Fact]
        public void TheCustomStepIsTheNumberTypedAfterBackingOverTheOneShown()
        {
            ucManualStep bar = null;
            Thread ui = AppUi.Open(() =>
            {
                bar = new ucManualStep();
                bar.OpenManualStep(null, new TRange("", 5, 4, 0, 15, ElectricUnit.V), "0", false);
                bar.stepMenuForm.Controls.OfType<ucMenuItem>().Last().ClickedHandler(null, EventArgs.Empty);
            });
            TypeAndTake("Back", "Back", "5", "0");
            Assert.True(ui.Join(20000));
            Assert.Equal("50%", ((Control)AppUi.Field(bar, "btnNextStep")).Text);
            bar.Dispose();
        }

        /// <summary>
        /// HART rerange: the value typed into the box at its foot, decimals and all, over the one
        /// it opens with, is the value the screen writes.
        /// </summary>
        [Fact]
        public void TheRerangeValueIsTheNumberTypedWithItsDecimals()
        {
            ReRangeService form = null;
            Thread ui = AppUi.Open(() =>
            {
                form = new ReRangeService(false, null, null);
                form.Value = 5;
                form.ShowDialog();
            });
            AppUi.WaitFor<ReRangeService>();
            Control input = (Control)AppUi.Field(form, "ucInputBox");
            AppUi.Tap((Control)AppUi.Field(input, "lblValue"));
            TypeAndTake("Back", "2", ".", "5");
            // with no device on the loop the screen says there is nothing to write
            AppUi.Close(AppUi.WaitFor<PopupForm>());
            double value = double.NaN;
            form.Invoke(new MethodInvoker(() => value = form.Value));
            Assert.Equal(2.5, value);
            AppUi.Close(form);
            Assert.True(ui.Join(20000));
            form.Dispose();
        }

        /// <summary>
        /// The airtightness test's save form: OK with no name says so and stays open; once a name
        /// is given OK closes it with that name.
        /// </summary>
        [Fact]
        public void TheAirtightnessSaveFormStaysOpenUntilItHasAName()
        {
            VALBERA.App.AirtightnessTest.LoggerSaveForm form = null;
            DialogResult result = DialogResult.None;
            Thread ui = AppUi.Open(() =>
            {
                form = new VALBERA.App.AirtightnessTest.LoggerSaveForm();
                result = form.ShowDialog();
            });
            AppUi.WaitFor<VALBERA.App.AirtightnessTest.LoggerSaveForm>();
            ucTitleBar bar = (ucTitleBar)AppUi.Field(form, "titleBar");
            AppUi.Tap(bar.RightButton);
            AppUi.Close(AppUi.WaitFor<PopupForm>());
            Assert.False(ui.Join(1000));

            AppUi.Tap((Control)AppUi.Field(form, "lblName"));
            KeypadBox keypad = AppUi.WaitFor<KeypadBox>();
            keypad.Invoke(new MethodInvoker(() => { keypad.PadText = "vessel 1"; keypad.DialogResult = DialogResult.OK; }));
            for (int i = 0; i < 100 && !keypad.IsDisposed; i++) Thread.Sleep(100);
            AppUi.Tap(bar.RightButton);
            Assert.True(ui.Join(20000));
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("vessel 1", form.LoggerName);
            form.Dispose();
        }
    }
}
